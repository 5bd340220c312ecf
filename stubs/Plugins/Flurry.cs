// Stands in for the Flurry analytics plug-in: records the session key, the logging switch and every event logged.
using System.Collections.Generic;

public static class Flurry
{
    public static string apiKey;
    public static bool eventLoggingEnabled = true;
    /// <summary>Each LogEvent call: event name and its parameter string.</summary>
    public static readonly List<KeyValuePair<string, string>> loggedEvents = new List<KeyValuePair<string, string>>();

    public static void Initialize(string key) { apiKey = key; }
    public static bool IsInitialized() { return apiKey != null; }
    public static void UnInitialize() { apiKey = null; }
    public static void SetEventLoggingEnabled(bool enabled) { eventLoggingEnabled = enabled; }
    public static void LogEvent(string eventName, string parameters) { loggedEvents.Add(new KeyValuePair<string, string>(eventName, parameters)); }
}
