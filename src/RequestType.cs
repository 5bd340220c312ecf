/*
 * Seven request kinds from Login to LeaderboardName, valued zero through six.
 */
using System;
using UnityEngine;

[Serializable]
public enum RequestType {
	Login,
	Reset,
	DeviceInfo,
	Evnt,
	Session,
	Register,
	LeaderboardName
}
