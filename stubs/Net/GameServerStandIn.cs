// Stands in for the game's own server: the account and analytics service that BrameTra calls
// (account/login, account/register, users/devices, analytics/events, analytics/sessions).
// A plain HTTP server on 127.0.0.1 (System.Net.HttpListener) at the brametra url of Resources/config.xml;
// users are kept in memory, the calls it got are kept in public lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;

public static class GameServerStandIn
{
	public class User
	{
		public string Id, AuthToken, DeviceId, Email = "", Username = "", Password = "", BirthDate = "";
	}

	public class Call
	{
		public string Name, AuthToken;
		public Dictionary<string, string> Fields;
	}

	// The salt the client signs with (BrameTraREST.GetApplicationId); the server knows it too.
	const string ApplicationId = "YOUR_APPLICATION_ID";

	static readonly Dictionary<string, string> Verbs = new Dictionary<string, string>
	{
		{ "account/login", "POST" }, { "account/register", "POST" }, { "users/devices", "PUT" },
		{ "analytics/events", "POST" }, { "analytics/sessions", "POST" },
	};

	public static readonly List<User> Users = new List<User>();
	public static readonly List<Call> Events = new List<Call>();
	public static readonly List<Call> Sessions = new List<Call>();
	public static readonly List<Call> Devices = new List<Call>();

	static readonly object gate = new object();
	static HttpListener listener;
	static string apiKey;
	static string basePath;

	public static string Url { get; private set; }

	public static void Start()
	{
		lock (gate)
		{
			if (listener != null) return;
			XElement config = XDocument.Load(AppContext.BaseDirectory + "Resources/config.xml").Root.Element("brametra");
			Url = config.Element("url").Value.Trim();
			apiKey = config.Element("apiKey").Value.Trim();
			basePath = new Uri(Url + "/").AbsolutePath;
			HttpListener own = new HttpListener();
			own.Prefixes.Add(Url + "/");
			own.Start();
			listener = own;
			Task.Run(() => Serve(own));
		}
	}

	public static void Stop()
	{
		lock (gate)
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}
	}

	public static void Reset()
	{
		lock (gate)
		{
			Users.Clear();
			Events.Clear();
			Sessions.Clear();
			Devices.Clear();
		}
	}

	static async Task Serve(HttpListener own)
	{
		while (own.IsListening)
		{
			HttpListenerContext context;
			try { context = await own.GetContextAsync(); }
			catch (Exception) { return; }
			int status = 200;
			string answer;
			try
			{
				lock (gate) answer = Handle(context.Request, ref status);
			}
			catch (Exception e)
			{
				status = 500;
				answer = Json("message", "server.error", "detail", e.Message);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static string Handle(HttpListenerRequest request, ref int status)
	{
		string path = request.Url.AbsolutePath;
		string name = path.StartsWith(basePath) && path.EndsWith(".json") ? path.Substring(basePath.Length, path.Length - basePath.Length - 5) : "";
		string verb;
		if (!Verbs.TryGetValue(name, out verb)) { status = 404; return Json("message", "request.error.notFound"); }
		if (request.HttpMethod != "POST" || request.Headers["X_JB_HTTP_METHOD"] != verb) { status = 405; return Json("message", "request.error.method"); }

		// The body is the client's strToBytes: one byte per char, signed with the application id after it.
		MemoryStream body = new MemoryStream();
		request.InputStream.CopyTo(body);
		byte[] raw = body.ToArray();
		string signed = Convert.ToHexStringLower(SHA1.HashData(Concat(raw, Encoding.Latin1.GetBytes(ApplicationId))));
		if (request.Headers["X_JB_API_KEY"] != apiKey || request.Headers["X_JB_SIGNATURE"] != signed) { status = 401; return Json("message", "auth.error.signature"); }

		Call call = new Call { Name = name, AuthToken = request.Headers["X_JB_AUTH_TOKEN"], Fields = Fields(Encoding.Latin1.GetString(raw)) };
		if (name == "account/login") return Login(call.Fields, ref status);

		User user = Users.Find(u => u.AuthToken == call.AuthToken);
		if (user == null) { status = 401; return Json("message", "auth.error.token"); }
		if (name == "account/register") return Register(user, call.Fields);
		(name == "users/devices" ? Devices : name == "analytics/events" ? Events : Sessions).Add(call);
		return Json("success", "true");
	}

	static string Login(Dictionary<string, string> f, ref int status)
	{
		User user;
		if (Get(f, "type") == "jb")
		{
			string email = Get(f, "email"), username = Get(f, "username");
			List<User> found = Users.FindAll(u => email != "" ? Same(u.Email, email) : username != "" ? Same(u.Username, username) : u.Id == Get(f, "userId"));
			if (found.Count == 0) return Json("message", "error.login.userNotFound");
			// A stored user id alone logs back in; an e-mail or user name needs its password.
			user = email == "" && username == "" ? found[0] : found.Find(u => u.Password == Get(f, "password"));
			if (user == null) return Json("message", "error.login.invalidPassword");
		}
		else
		{
			// Anonymous (and Facebook) login: the user of this device, made on its first login.
			user = Users.Find(u => u.Id == Get(f, "userId")) ?? Users.Find(u => u.DeviceId == Get(f, "deviceId"));
			if (user == null)
			{
				user = new User { Id = (Users.Count + 1).ToString(), AuthToken = Guid.NewGuid().ToString("N"), DeviceId = Get(f, "deviceId") };
				Users.Add(user);
			}
		}
		return Json("auth_token", user.AuthToken, "id", user.Id, "email", user.Email, "username", user.Username);
	}

	static string Register(User user, Dictionary<string, string> f)
	{
		string email = Get(f, "email"), username = Get(f, "username");
		List<string> errors = new List<string>();
		// Under-age players all register with the e-mail "underage".
		if (email != "underage" && Users.Exists(u => u != user && Same(u.Email, email))) errors.Add("user.emailExists");
		if (Users.Exists(u => u != user && Same(u.Username, username))) errors.Add("user.usernameExists");
		if (errors.Count > 0) return "{\"success\":\"false\",\"message\":\"registration.error.validation\",\"additional_errors\":[\"" + string.Join("\",\"", errors) + "\"]}";
		user.Email = email;
		user.Username = username;
		user.Password = Get(f, "password");
		user.BirthDate = Get(f, "birthDate");
		return Json("id", user.Id, "email", user.Email, "username", user.Username, "password", user.Password);
	}

	static bool Same(string a, string b)
	{
		return a != "" && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	static string Get(Dictionary<string, string> f, string key)
	{
		string value;
		return f.TryGetValue(key, out value) ? value : "";
	}

	static byte[] Concat(byte[] a, byte[] b)
	{
		byte[] all = new byte[a.Length + b.Length];
		a.CopyTo(all, 0);
		b.CopyTo(all, a.Length);
		return all;
	}

	// A flat JSON object of quoted strings; empty values are left out (a missing field reads as empty).
	static string Json(params string[] pairs)
	{
		List<string> parts = new List<string>();
		for (int i = 0; i < pairs.Length; i += 2)
		{
			if (!string.IsNullOrEmpty(pairs[i + 1])) parts.Add("\"" + pairs[i] + "\":\"" + pairs[i + 1].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
		}
		return "{" + string.Join(",", parts) + "}";
	}

	// Every key with a plain value, at any depth, the first of a name kept.
	static Dictionary<string, string> Fields(string json)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		Collect(JsonDocument.Parse(json).RootElement, fields);
		return fields;
	}

	static void Collect(JsonElement e, Dictionary<string, string> fields)
	{
		if (e.ValueKind == JsonValueKind.Array)
			foreach (JsonElement item in e.EnumerateArray()) Collect(item, fields);
		if (e.ValueKind != JsonValueKind.Object) return;
		foreach (JsonProperty p in e.EnumerateObject())
		{
			if (p.Value.ValueKind == JsonValueKind.Object || p.Value.ValueKind == JsonValueKind.Array) Collect(p.Value, fields);
			else fields.TryAdd(p.Name, p.Value.ToString());
		}
	}
}
