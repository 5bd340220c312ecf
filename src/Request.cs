/*
 * Holds the data for a single request: its RequestType, an ICallable callback, and session, event
 * and user fields.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class Request
{
    public RequestType requestType;
    public ICallable callback;
    public string sessionId;
    public int eventCount;
    public string eventName;
    public string eventStatus;
    public string eventDataJson;
    public int eventTimeStamp;
    public uint sessionStart;
    public uint sessionEnd;
    public string userId;
    public string userEmail;
    public string userName;
    public string userPassword;
    public string userBirthdate;
    public string userFBAccessTok;
    /// <summary>
    /// The session and event strings start out empty rather than null, while the user strings stay
    /// null until they are set.
    /// </summary>
    public Request()
    {
        this.sessionId = string.Empty;
        this.eventName = string.Empty;
        this.eventStatus = string.Empty;
        this.eventDataJson = string.Empty;
    }
}
