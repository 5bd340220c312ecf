/*
 * Queues analytics events, logins, registration, device details and session records in memory, and
 * sends them one at a time as JSON over HTTP from a coroutine. The static Post, Set and ResetAll
 * calls only build a Request and enqueue it. ProcessRequestsLoop then picks the next queue by
 * priority, and ProcessNextRequest builds the body and awaits SendRequest, which leaves the reply
 * in httpJsonResult. HandleRequestResult then retries, drops or reports that reply through the
 * request's callback. Start must run before anything is sent: it opens the session, reloads the
 * saved queues, queues a login and starts the loop. The event and session queues are written to
 * UserData on pause and read back on the next start.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Component that owns the request loop. All queues and login state are static, so every instance
/// and every static caller share them, but only instances whose Start has run drive the loop.
/// </summary>
[System.Serializable]
public class BrameTra : MonoBehaviour
{
	/// <summary>
	/// Built once in Start from the device id and start timestamp, wrapped in quote characters. It
	/// is copied into each event and session request when the request is created, so the id is
	/// fixed at enqueue time.
	/// </summary>
	private static string curSessionId;

	/// <summary>
	/// Sequence number stamped on each posted event. It is never reset, including by
	/// ResetAllInternal, and the checked increment throws OverflowException past int.MaxValue.
	/// </summary>
	private static int eventCount = 0;

	/// <summary>
	/// Written as the first line of each saved queue. Saved data whose first line holds a different
	/// number is discarded on load rather than parsed.
	/// </summary>
	public static int RequestVersion = 6;

	/// <summary>
	/// Cap for the non-critical and spam queues only. When a queue is full, the oldest request is
	/// dropped to make room, so the newest 2048 are kept.
	/// </summary>
	private static int MaxPendingRequests = 2048;

	private static Queue<Request> pendingRequestsSpam = new Queue<Request>();

	private static Queue<Request> pendingRequestsNonCritical = new Queue<Request>();

	private static Queue<Request> pendingRequestsCritical = new Queue<Request>();

	private static Queue<Request> pendingRequestsImmediate = new Queue<Request>();

	/// <summary>
	/// Served before every other queue on each pass of the loop, so resets and logins overtake any
	/// pending traffic.
	/// </summary>
	private static Queue<Request> pendingRequestsLogin = new Queue<Request>();

	private static bool wasEnabledAtPause = false;

	private static bool isInitialized = false;

	private static int sessionStart = 0;

	private static string authToken;

	private static string userId;

	private static string userEmail = string.Empty;

	private static string userName = string.Empty;

	private static string sessionId;

	private static bool hasRegisteredWithBrametra = false;

	/// <summary>
	/// Set to LoggedIn by a successful login, to Failed when a send gets no reply, and to
	/// NotLoggedIn by a reset. Every queue except the login queue waits on LoggedIn.
	/// </summary>
	private static ConnectState connectState;

	/// <summary>
	/// Reply slot shared between SendRequest and its callers. It is read right after the send
	/// coroutine finishes, which works only because the loop runs one request at a time.
	/// </summary>
	private string httpJsonResult;

	/// <summary>
	/// Gate checked at the top of each loop pass. While it is false, nothing is sent and the loop
	/// polls every half second.
	/// </summary>
	private static bool processPendingRequests = false;

	public static void PostEvent(string eventName, string eventStatus, string eventDataJson, BrameTraEventQueue queue)
	{
		if ((UnityEngine.Debug.isDebugBuild ? RuntimeServices.EqualityOperator(JsonObj.Create(BrameTraREST.jsonQuotes(eventDataJson)), null) : false))
		{
		}
		// The event is stamped now with the current session id and sequence number, but the user
		// id and send date are filled in only when CreateEventJson runs at send time.
		Request request = new Request();
		request.requestType = RequestType.Evnt;
		request.sessionId = BrameTra.curSessionId;
		request.eventCount = BrameTra.eventCount;
		BrameTra.eventCount = checked(BrameTra.eventCount + 1);
		request.eventName = eventName;
		// An empty status becomes "none", while a null status passes through unchanged.
		request.eventStatus = ((!(eventStatus != string.Empty)) ? "none" : eventStatus);
		request.eventDataJson = eventDataJson;
		// The checked cast throws OverflowException if the timestamp does not fit an int.
		request.eventTimeStamp = checked((int)BrameTraREST.GetTimeStamp());
		// Critical events have no cap here. Non-critical and spam events drop their oldest entry
		// at 2048. Any queue value other than Critical or NonCritical lands in the spam queue.
		if (queue == BrameTraEventQueue.Critical)
		{
			BrameTra.pendingRequestsCritical.Enqueue(request);
		}
		else if (queue == BrameTraEventQueue.NonCritical)
		{
			if (BrameTra.pendingRequestsNonCritical.Count >= BrameTra.MaxPendingRequests)
			{
				BrameTra.pendingRequestsNonCritical.Dequeue();
			}
			BrameTra.pendingRequestsNonCritical.Enqueue(request);
		}
		else
		{
			if (BrameTra.pendingRequestsSpam.Count >= BrameTra.MaxPendingRequests)
			{
				BrameTra.pendingRequestsSpam.Dequeue();
			}
			BrameTra.pendingRequestsSpam.Enqueue(request);
		}
	}

	public static void SetFacebookLogin(string accessToken)
	{
		Request request = new Request();
		request.requestType = RequestType.Login;
		// Only the token is set. CreateLoginJson picks the token branch whenever this field is
		// non-null, and it adds the current userId if one is known.
		request.userFBAccessTok = accessToken;

		BrameTra.pendingRequestsLogin.Enqueue(request);
	}

	public static void SetBrameTraLogin(string newUserId, string email, string username, string password, ICallable callback)
	{
		Request request = new Request();
		request.callback = callback;
		request.requestType = RequestType.Login;
		// A null id falls back to the last known user id. Null email, name and password become
		// empty strings, so the request carries non-null name and password and, without a token,
		// builds the jb login body.
		request.userId = ((!(newUserId != null)) ? BrameTra.userId : newUserId);
		request.userEmail = ((!(email != null)) ? string.Empty : email);
		request.userName = ((!(username != null)) ? string.Empty : username);
		request.userPassword = ((!(password != null)) ? string.Empty : password);

		BrameTra.pendingRequestsLogin.Enqueue(request);
	}

	public static void SetAnonymousLogin(ICallable callback)
	{
		Request request = new Request();
		request.requestType = RequestType.Login;
		request.callback = callback;
		// With no token, name or password set by this call, CreateLoginJson falls through to the
		// anonymous body.
		BrameTra.pendingRequestsLogin.Enqueue(request);
	}

	public static void PostBrametraRegistration(string email, string username, string password, string birthdate, ICallable callback)
	{
		Request request = new Request();
		request.requestType = RequestType.Register;
		request.callback = callback;
		request.sessionId = BrameTra.curSessionId;
		request.userEmail = email;
		request.userName = username;
		request.userPassword = password;
		request.userBirthdate = birthdate;
		// Immediate requests are sent only while logged in. Otherwise the loop dequeues and drops
		// them, calling the callback with a single null argument, so a registration posted before
		// login completes fails at once.
		BrameTra.pendingRequestsImmediate.Enqueue(request);
	}

	public static void PostDeviceInformation()
	{
		Request request = new Request();
		request.requestType = RequestType.DeviceInfo;
		// Uses the user id and auth token current when it is sent, not when it is queued.
		BrameTra.pendingRequestsImmediate.Enqueue(request);
	}

	public static bool IsLoggedIn()
	{
		return BrameTra.connectState == ConnectState.LoggedIn;
	}

	public static bool IsRegisteredWithBrameTra()
	{
		return BrameTra.hasRegisteredWithBrametra;
	}

	public static string GetUserName()
	{
		return BrameTra.userName;
	}

	public static void EnableBrameTraCommunication(bool enable)
	{
		BrameTra.processPendingRequests = enable;
	}

	public static void ResetAll(ICallable callback)
	{
		Request request = new Request();
		request.requestType = RequestType.Reset;
		request.callback = callback;
		// Goes through the login queue so the reset runs ahead of any waiting immediate, event or
		// session traffic.
		BrameTra.pendingRequestsLogin.Enqueue(request);
	}

	public static void AfterResetAllData()
	{
		// Writes the in-memory GUID back under its key, so the stored value matches the one still
		// in use.
		BrameTra.ResaveBrameTraGUID();
	}

	public static bool IsInitialized()
	{
		return BrameTra.isInitialized;
	}

	public static void SaveState()
	{
		// Stores a single session record plus all three event queues. The immediate and login
		// queues are not saved.
		BrameTra.SaveSession();
		BrameTra.SaveQueues();
		UserData.SetString("BrameTra_UserId", BrameTra.userId);
	}

	// Going to the background saves the session and queues, to be sent on the next start.
	public virtual void OnApplicationPause(bool paused)
	{
		if (paused)
			BrameTra.SaveState();
	}

	public virtual void Start()
	{
		// Step order matters. LoadQueues replaces the event queue objects, so events must be
		// queued after it, and EnqueueSavedSession must follow it so the previous session record
		// is added to the loaded queue rather than lost.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		BrameTra.RestoreBrameTraGUID();
		BrameTra.sessionStart = checked((int)BrameTraREST.GetTimeStamp());
		// The session id is the device id followed by the timestamp, with a quote character added
		// on each side.
		BrameTra.curSessionId = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\"", BrameTraREST.GetDeviceId()), BrameTraREST.GetTimeStamp()), "\"") as string));
		BrameTra.LoadQueues();
		// Cleared so a stored id, if present, is the only source. An empty stored id leads to an
		// anonymous login, and any other value to a jb login for that id.
		BrameTra.userId = string.Empty;
		string savedUserId = UserData.GetString("BrameTra_UserId");
		if (savedUserId == string.Empty)
		{
			BrameTra.SetAnonymousLogin(null);
		}
		else
		{
			BrameTra.SetBrameTraLogin(savedUserId, null, null, null, null);
		}
		BrameTra.PostDeviceInformation();
		// The coroutine starts while the gate is still closed. It only begins sending once
		// EnableBrameTraCommunication(true) runs on the next line.
		StartCoroutine_Auto(ProcessRequestsLoop());
		BrameTra.EnableBrameTraCommunication(true);
		BrameTra.EnqueueSavedSession();
		BrameTra.isInitialized = true;
	}

	public static void RestoreBrameTraGUID()
	{
		// On other platforms brameTraGuid is left as it is. On Android a missing stored value is
		// replaced by a fresh GUID, which is saved at once so later starts reuse it.
		if (Application.platform == RuntimePlatform.Android)
		{
			BrameTraREST.brameTraGuid = UserData.GetString("BrameTra_GUID");
			if (BrameTraREST.brameTraGuid.Length == 0)
			{
				BrameTraREST.brameTraGuid = Guid.NewGuid().ToString();
				UserData.SetString("BrameTra_GUID", BrameTraREST.brameTraGuid);
			}
		}
	}

	public static void ResaveBrameTraGUID()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			UserData.SetString("BrameTra_GUID", BrameTraREST.brameTraGuid);
		}
	}

	public virtual IEnumerator ProcessRequestsLoop()
	{
		// Each pass sends at most one login-queue request and then at most one other request, so
		// an unending stream of posts cannot starve logins.
		for (;;)
		{
			if (!BrameTra.processPendingRequests)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			if (BrameTra.pendingRequestsLogin.Count > 0)
			{
				yield return StartCoroutine_Auto(ProcessNextRequest(BrameTra.pendingRequestsLogin));
			}
			// While immediate requests wait, the event queues are skipped on that pass, even when
			// logged in.
			if (BrameTra.pendingRequestsImmediate.Count > 0)
			{
				if (BrameTra.connectState == ConnectState.LoggedIn)
				{
					yield return StartCoroutine_Auto(ProcessNextRequest(BrameTra.pendingRequestsImmediate));
				}
				else
				{
					Request req;
					req = BrameTra.pendingRequestsImmediate.Dequeue();
					if (!RuntimeServices.EqualityOperator(req.callback, null))
					{
						req.callback.Call(new object[1]);
					}
				}
			}
			else if (BrameTra.connectState == ConnectState.LoggedIn)
			{
				if (BrameTra.pendingRequestsCritical.Count > 0)
				{
					yield return StartCoroutine_Auto(ProcessNextRequest(BrameTra.pendingRequestsCritical));
				}
				else if (BrameTra.pendingRequestsNonCritical.Count > 0)
				{
					yield return StartCoroutine_Auto(ProcessNextRequest(BrameTra.pendingRequestsNonCritical));
				}
				else if (BrameTra.pendingRequestsSpam.Count > 0)
				{
					yield return StartCoroutine_Auto(ProcessNextRequest(BrameTra.pendingRequestsSpam));
				}
				else
				{
					yield return new WaitForSeconds(1f);
				}
			}
			else
			{
				// Five-second backoff while not logged in. The state is rechecked after the wait,
				// and a login is queued only if none is already pending, so retries do not pile up
				// in the login queue.
				yield return new WaitForSeconds(5f);
				if (BrameTra.connectState != ConnectState.LoggedIn ? BrameTra.pendingRequestsLogin.Count == 0 : false)
				{
					// Retries reuse the last known user id, or log in anonymously if no id is
					// known.
					if (BrameTra.userId == string.Empty)
					{
						BrameTra.SetAnonymousLogin(null);
					}
					else
					{
						BrameTra.SetBrameTraLogin(BrameTra.userId, null, null, null, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs one request from the given queue and leaves retries to HandleRequestResult, which may
	/// put the request back at the tail of that same queue.
	/// </summary>
	public virtual IEnumerator ProcessNextRequest(Queue<Request> queue)
	{
		Request req;
		req = queue.Dequeue();
		RequestType reqType;
		reqType = req.requestType;
		if (reqType == RequestType.Login)
		{
			// Login is sent without an auth token, and HandleRequestResult gets processCallback
			// false, so the callbacks for login are handled here instead.
			yield return StartCoroutine_Auto(SendRequest(JujuHttpCmd.POST, "account/login", BrameTra.CreateLoginJson(req), null));
			if (HandleRequestResult(httpJsonResult, req, queue, false))
			{
				JsonObj loginResult;
				loginResult = JsonObj.Create(httpJsonResult);
				BrameTra.authToken = loginResult.GetString("auth_token");
				BrameTra.userId = loginResult.GetString("id");
				BrameTra.userEmail = loginResult.GetString("email");
				BrameTra.userName = loginResult.GetString("username");
				BrameTra.connectState = ConnectState.LoggedIn;
				// The account counts as registered when the server returns a non-empty email or
				// username.
				if (BrameTra.userEmail != string.Empty ? true : BrameTra.userName != string.Empty)
				{
					BrameTra.hasRegisteredWithBrametra = true;
				}
				if (!RuntimeServices.EqualityOperator(req.callback, null))
				{
					req.callback.Call(new object[1]
					{
						httpJsonResult
					});
				}
			}
			else if (httpJsonResult == null ? false : httpJsonResult.Length <= 0)
			{
				UnityEngine.Debug.LogWarning("BrameTra: resubmitting login...");
			}
			else if (!RuntimeServices.EqualityOperator(req.callback, null))
			{
				req.callback.Call(new object[1]
				{
					httpJsonResult
				});
			}
		}
		else if (reqType == RequestType.Reset)
		{
			// Replaces every queue, including the one this request came from, and drops all
			// pending traffic. Stored queues are untouched until the next SaveState.
			ResetAllInternal();
			if (!RuntimeServices.EqualityOperator(req.callback, null))
			{
				req.callback.Call(new object[1]
				{
					string.Empty
				});
			}
		}
		else if (reqType == RequestType.DeviceInfo)
		{
			yield return StartCoroutine_Auto(SendRequest(JujuHttpCmd.PUT, "users/devices", BrameTra.CreateDeviceInfoJson(BrameTra.userId), BrameTra.authToken));
			HandleRequestResult(httpJsonResult, req, queue, true);
		}
		else if (reqType == RequestType.Evnt)
		{
			yield return StartCoroutine_Auto(SendRequest(JujuHttpCmd.POST, "analytics/events", BrameTra.CreateEventJson(req, BrameTra.userId), BrameTra.authToken));
			HandleRequestResult(httpJsonResult, req, queue, true);
		}
		else if (reqType == RequestType.Session)
		{
			yield return StartCoroutine_Auto(SendRequest(JujuHttpCmd.POST, "analytics/sessions", BrameTra.CreateSessionJson(req), BrameTra.authToken));
			HandleRequestResult(httpJsonResult, req, queue, true);
		}
		else if (reqType == RequestType.Register)
		{
			yield return StartCoroutine_Auto(SendRequest(JujuHttpCmd.POST, "account/register", BrameTra.CreateBrameTraRegisterJson(req), BrameTra.authToken));
			HandleRequestResult(httpJsonResult, req, queue, true);
		}
		// Yields once more before the coroutine ends, after every request type.
		yield return new WaitForSeconds(0f);
	}

	/// <summary>
	/// Returns true only for a non-empty, non-error reply. A null reply, meaning a timeout or HTTP
	/// error, is retried only when the request has no callback; otherwise the callback gets one
	/// null argument, if processCallback allows it. Either way the state becomes Failed. An empty
	/// reply is always requeued, and an error reply is never requeued.
	/// </summary>
	public virtual bool HandleRequestResult(string result, Request req, Queue<Request> queue, bool processCallback)
	{
		bool retVal;
		retVal = true;
		if (result == null)
		{
			if (!RuntimeServices.EqualityOperator(req.callback, null))
			{
				// With a callback present but processCallback false, the request is neither
				// reported nor requeued here. The caller must handle it, as the login branch does.
				if (processCallback)
				{
					req.callback.Call(new object[1]);
				}
			}
			else
			{
				queue.Enqueue(req);
			}
			BrameTra.connectState = ConnectState.Failed;
			retVal = false;
		}
		else if (result.Length == 0)
		{
			// Requeued at the tail, so it goes after everything already waiting in that queue.
			queue.Enqueue(req);
			retVal = false;
		}
		else if (BrameTraREST.isErrorJson(result))
		{
			if (!RuntimeServices.EqualityOperator(req.callback, null))
			{
				if (processCallback)
				{
					req.callback.Call(new object[1]
					{
						result
					});
				}
			}
			retVal = false;
		}
		else if (!RuntimeServices.EqualityOperator(req.callback, null))
		{
			if (processCallback)
			{
				req.callback.Call(new object[1]
				{
					result
				});
			}
		}
		return retVal;
	}

	/// <summary>
	/// Leaves eventCount, curSessionId, the GUID and the communication gate as they are. It clears
	/// only login state and the in-memory queues.
	/// </summary>
	public virtual void ResetAllInternal()
	{
		BrameTra.sessionStart = 0;
		BrameTra.authToken = string.Empty;
		BrameTra.userId = string.Empty;
		BrameTra.sessionId = string.Empty;
		BrameTra.userEmail = string.Empty;
		BrameTra.userName = string.Empty;
		BrameTra.hasRegisteredWithBrametra = false;
		BrameTra.connectState = ConnectState.NotLoggedIn;
		BrameTra.pendingRequestsSpam = new Queue<Request>();
		BrameTra.pendingRequestsNonCritical = new Queue<Request>();
		BrameTra.pendingRequestsCritical = new Queue<Request>();
		BrameTra.pendingRequestsImmediate = new Queue<Request>();
		BrameTra.pendingRequestsLogin = new Queue<Request>();
		httpJsonResult = null;
	}

	public static string CreateLoginJson(Request eventReq)
	{
		// A non-null token wins. Otherwise both name and password must be non-null for the jb
		// body, and failing that the anonymous body is used.
		return (eventReq.userFBAccessTok == null) ? ((!(eventReq.userName != null ? eventReq.userPassword != null : false)) ? CreateAnonymousLoginJson() : CreateJbLoginJson(eventReq)) : CreateFbLoginJson(eventReq.userFBAccessTok);
	}

	public static string CreateAnonymousLoginJson()
	{
		string str;
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{ type:anonymous, data : { deviceId:", BrameTraREST.GetDeviceId()), ", titleSKU:"), BrameTraREST.GetTitleSKU()), "} }") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	public static string CreateFbLoginJson(string accessToken)
	{
		string str;
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{ type:facebook, data : { access_token:", accessToken), (!(userId != string.Empty)) ? string.Empty : RuntimeServices.op_Addition(", userId:", userId)), ", deviceId:"), BrameTraREST.GetDeviceId()), ", titleSKU:"), BrameTraREST.GetTitleSKU()), "} }") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	public static string CreateJbLoginJson(Request eventReq)
	{
		string str;
		// Only email, username and password pass through jsonString. userId, deviceId and titleSKU
		// are inserted as they stand before jsonQuotes runs on the whole text.
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{ type:jb, data : { userId:", eventReq.userId), ", email:"), BrameTraREST.jsonString(eventReq.userEmail)), ", username:"), BrameTraREST.jsonString(eventReq.userName)), ", password:"), BrameTraREST.jsonString(eventReq.userPassword)), ", deviceId:"), BrameTraREST.GetDeviceId()), ", titleSKU:"), BrameTraREST.GetTitleSKU()), "} }") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	public static string CreateDeviceInfoJson(string userId)
	{
		string str;
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{ userId:", userId), ","), "deviceId:"), BrameTraREST.GetDeviceId()), ","), "platform:"), BrameTraREST.GetPlatform()), ","), "softwareVersion:"), BrameTraREST.GetSoftwareVersion()), ","), "manufacturer:"), BrameTraREST.GetManufacturer()), ","), "model_major:"), BrameTraREST.GetModel_Major()), ","), "model_minor:"), BrameTraREST.GetModel_Minor()), ","), "resolution:"), BrameTraREST.GetResolution()), ","), "graphicsAPI:"), BrameTraREST.GetGraphicsAPI()), ","), "graphicsAPIVersion:"), BrameTraREST.GetGraphicsAPIVersion()), "}") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	public static string CreateEventJson(Request eventReq, string userId)
	{
		string str;
		// The date field is read at send time, and eventTimeStamp is not written here.
		// sessionEventCount is the per-process counter from PostEvent.
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{ userId:", userId), ","), "sessionId:"), eventReq.sessionId), ","), "sessionEventCount:"), eventReq.eventCount), ","), "name:"), eventReq.eventName), ","), "status:"), eventReq.eventStatus), ","), "platform:"), BrameTraREST.GetPlatform()), ","), "titleId:"), BrameTraREST.GetTitleId()), ","), "date:"), BrameTraREST.GetTimeStamp()), ","), "payload:"), eventReq.eventDataJson), "}") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	public static string CreateSessionJson(Request eventReq)
	{
		string str;
		// The user id comes from the current static userId, not from the request, so a session
		// saved by one user is reported under whoever is logged in when it is sent.
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{", "sessionId:"), eventReq.sessionId), ","), "userId:"), userId), ","), "platform:"), BrameTraREST.GetPlatform()), ","), "deviceType:"), BrameTraREST.GetDeviceType()), ","), "deviceId:"), BrameTraREST.GetDeviceId()), ","), "titleId:"), BrameTraREST.GetTitleId()), ","), "titleSKUId:"), BrameTraREST.GetTitleSKUId()), ","), "dateStarted:"), eventReq.sessionStart), ","), "dateEnded:"), eventReq.sessionEnd), "}") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	public static string CreateBrameTraRegisterJson(Request eventReq)
	{
		string str;
		// birthDate is inserted without jsonString, unlike the name, email and password fields.
		str = ((RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("{type:jb, user:{", "id:"), userId), ","), "username:"), BrameTraREST.jsonString(eventReq.userName)), ","), "email:"), BrameTraREST.jsonString(eventReq.userEmail)), ","), "password:"), BrameTraREST.jsonString(eventReq.userPassword)), ","), "birthDate:"), eventReq.userBirthdate), "}, device:{"), "deviceId:"), BrameTraREST.GetDeviceId()), ", titleSKU:"), BrameTraREST.GetTitleSKU()), "}}") as string));
		return BrameTraREST.jsonQuotes(str);
	}

	/// <summary>
	/// Only one session record is kept. Each call overwrites the previous one with the same start
	/// time and a later end time. After a reset, sessionStart is 0, and the checked uint casts
	/// throw on negative values.
	/// </summary>
	public static void SaveSession()
	{
		Request request;
		request = new Request();
		request.requestType = RequestType.Session;
		request.sessionId = BrameTra.curSessionId;
		request.sessionStart = checked((uint)BrameTra.sessionStart);
		request.sessionEnd = checked((uint)BrameTraREST.GetTimeStamp());
		UserData.SetString("BrameTraSession", BrameTra.SerializeRequest(request));
	}

	public static void EnqueueSavedSession()
	{
		string savedSession;
		savedSession = UserData.GetString("BrameTraSession");
		// The saved record is sent at most once, because the slot is cleared right after the
		// record is queued, subject to the same cap and oldest-first drop as PostEvent.
		if (savedSession != string.Empty)
		{
			Request request;
			request = BrameTra.DeSerializeRequest(savedSession);
			if (BrameTra.pendingRequestsNonCritical.Count >= BrameTra.MaxPendingRequests)
			{
				BrameTra.pendingRequestsNonCritical.Dequeue();
			}
			BrameTra.pendingRequestsNonCritical.Enqueue(request);
			UserData.SetString("BrameTraSession", string.Empty);
		}
	}

	public static void LoadQueues()
	{
		string criticalData;
		string nonCriticalData;
		string spamData;
		criticalData = UserData.GetString("BrameTraCritical");
		nonCriticalData = UserData.GetString("BrameTraNonCritical");
		spamData = UserData.GetString("BrameTraSpam");
		BrameTra.pendingRequestsCritical = BrameTra.DeSerializeRequests(criticalData);
		BrameTra.pendingRequestsNonCritical = BrameTra.DeSerializeRequests(nonCriticalData);
		BrameTra.pendingRequestsSpam = BrameTra.DeSerializeRequests(spamData);
		// Saved data may exceed the cap, and trimming from the front keeps the newest requests.
		// The critical queue is loaded whole.
		while (BrameTra.pendingRequestsNonCritical.Count > BrameTra.MaxPendingRequests)
		{
			BrameTra.pendingRequestsNonCritical.Dequeue();
		}
		while (BrameTra.pendingRequestsSpam.Count > BrameTra.MaxPendingRequests)
		{
			BrameTra.pendingRequestsSpam.Dequeue();
		}
	}

	public static void SaveQueues()
	{
		string criticalData;
		string nonCriticalData;
		string spamData;
		// An empty queue serializes to an empty string, which DeSerializeRequests reads back as an
		// empty queue.
		criticalData = BrameTra.SerializeRequests(BrameTra.pendingRequestsCritical);
		nonCriticalData = BrameTra.SerializeRequests(BrameTra.pendingRequestsNonCritical);
		spamData = BrameTra.SerializeRequests(BrameTra.pendingRequestsSpam);
		UserData.SetString("BrameTraCritical", criticalData);
		UserData.SetString("BrameTraNonCritical", nonCriticalData);
		UserData.SetString("BrameTraSpam", spamData);
		UnityEngine.Debug.Log("BrameTra: Queues Saved");
	}

	public virtual IEnumerator SendRequest(JujuHttpCmd cmd, string name, string json, string authToken)
	{
		httpJsonResult = null;
		string urlstr;
		// The path becomes the base URL, a slash, the name and ".json", for example
		// "<base>/account/login.json".
		urlstr = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(BrameTraREST.GetBaseURL(), "/"), name), ".json");
		GameDebugText.PrivLog(RuntimeServices.op_Addition("BrameTra HTTP url: ", urlstr));
		byte[] bytes;
		bytes = BrameTraREST.strToBytes(json);
		HTTPLite http;
		// Every call goes out as an HTTP POST. The intended verb travels in the X_JB_HTTP_METHOD
		// header, for example "PUT" for device info.
		http = new HTTPLite("POST", urlstr, "application/json", bytes);
		http.addHeader("X_JB_HTTP_METHOD", cmd.ToString());
		if (authToken != null ? authToken != string.Empty : false)
		{
			http.addHeader("X_JB_AUTH_TOKEN", authToken);
		}
		http.addHeader("X_JB_API_KEY", BrameTraREST.GetAPIKey());
		http.addHeader("X_JB_SIGNATURE", BrameTraREST.GenerateSignature(json));
		http.Send();
		float stopTime;
		stopTime = Time.time + 30f;
		// The request is polled once a second for up to 30 seconds of Time.time. After that it is
		// aborted and httpJsonResult stays null.
		while (!http.IsDone && Time.time < stopTime)
		{
			yield return new WaitForSeconds(1f);
		}
		if (!http.IsDone)
		{
			http.Abort();
			GameDebugText.PrivWarning("BadJuju HTTP was aborted");
		}
		else if (http.HasError)
		{
			GameDebugText.PrivWarning(RuntimeServices.op_Addition("BadJuju HTTP error: ", http.Error));
		}
		else
		{
			// Only a completed request without error sets a result. It may be an empty string,
			// which HandleRequestResult treats as retryable.
			httpJsonResult = http.Message;
			GameDebugText.PrivLog("BadJuju HTTP got a response");
		}
	}

	public static string SerializeRequests(Queue<Request> reqs)
	{
		string str;
		str = string.Empty;
		if (reqs.Count > 0)
		{
			Request[] ary;
			ary = new Request[reqs.Count];
			reqs.CopyTo(ary, 0);
			// Layout is the version on the first line, then one tab-separated request per line.
			// Two events give "6\n<req1>\n<req2>\n".
			str = RuntimeServices.op_Addition(BrameTra.RequestVersion.ToString(), "\n");
			for (int i = 0; i < ary.Length; i = checked(i + 1))
			{
				str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition(BrameTra.SerializeRequest(ary[i]), "\n"));
			}
		}
		return str;
	}

	public static Queue<Request> DeSerializeRequests(string str)
	{
		Queue<Request> queue;
		queue = new Queue<Request>();
		if (str != string.Empty)
		{
			string[] ary;
			// The trailing newline yields a final empty element, which the loop skips. A
			// non-numeric first line makes int.Parse throw.
			ary = str.Split("\n"[0]);
			int version;
			version = int.Parse(ary[0]);
			if (version == BrameTra.RequestVersion)
			{
				for (int i = 1; i < Extensions.get_length(ary); i = checked(i + 1))
				{
					if (ary[i] != string.Empty)
					{
						queue.Enqueue(BrameTra.DeSerializeRequest(ary[i]));
					}
				}
			}
		}
		return queue;
	}

	public static string SerializeRequest(Request req)
	{
		// Stores nine fields in a fixed order: type, session id, count, name, status, payload,
		// timestamp, start and end. No callback or user fields are kept, which is enough for the
		// event and session requests these queues hold. Field values must not contain tabs or
		// newlines, since those separate fields and records.
		return (RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(req.requestType.ToString(), "\t"), req.sessionId), "\t"), req.eventCount), "\t"), req.eventName), "\t"), req.eventStatus), "\t"), req.eventDataJson), "\t"), req.eventTimeStamp), "\t"), req.sessionStart), "\t"), req.sessionEnd) as string);
	}

	public static Request DeSerializeRequest(string str)
	{
		string[] ary;
		ary = str.Split("\t"[0]);
		Request request;
		request = new Request();
		request.requestType = BrameTra.ConvertType(ary[0]);
		request.sessionId = ary[1];
		request.eventCount = int.Parse(ary[2]);
		request.eventName = ary[3];
		request.eventStatus = ary[4];
		request.eventDataJson = ary[5];
		request.eventTimeStamp = int.Parse(ary[6]);
		// Both session times are parsed as int and then cast checked, so a negative value throws
		// OverflowException.
		request.sessionStart = checked((uint)int.Parse(ary[7]));
		request.sessionEnd = checked((uint)int.Parse(ary[8]));
		return request;
	}

	/// <summary>
	/// Only "Evnt" and "Session" are recognized, and any other text maps to Evnt. The saved queues
	/// receive only events from PostEvent and session records from EnqueueSavedSession.
	/// </summary>
	public static RequestType ConvertType(string str)
	{
		RequestType retVal;
		retVal = RequestType.Evnt;
		if (string.Compare(str, "Evnt") == 0)
		{
			retVal = RequestType.Evnt;
		}
		else if (string.Compare(str, "Session") == 0)
		{
			retVal = RequestType.Session;
		}
		return retVal;
	}
}
