// Stands in for NordeniaSystemUtils, the device's native helper: device facts as plain settable values, the
// player's last answer to the rating dialog (settable), and a record of the videos, dialogs and pages asked for.
using System;
using System.Collections.Generic;

public static class NordeniaSystemUtils
{
    public enum AppRatingResponse { NoAnswer, Later, Never }

    public static string buildVersion = "1.0";
    public static string osVersion = Environment.OSVersion.VersionString;
    public static string manufacturer = "Unknown";
    public static string modelMajor = "Unknown";
    public static string modelMinor = "0";
    public static string openGLVersion = "2.0";
    public static AppRatingResponse lastAppRatingResponse = AppRatingResponse.NoAnswer;

    public static readonly List<string> ratingDialogs = new List<string>();
    public static readonly List<string> videos = new List<string>();
    public static readonly List<string> webPages = new List<string>();
    public static bool keyboardRotationHack;

    public static string GetBuildVersion() { return buildVersion; }
    public static string GetOSVersion() { return osVersion; }
    public static string GetManufacturer() { return manufacturer; }
    public static string GetModelMajor() { return modelMajor; }
    public static string GetModelMinor() { return modelMinor; }
    public static string GetOpenGLVersion() { return openGLVersion; }
    public static AppRatingResponse GetLastAppRatingResponse() { return lastAppRatingResponse; }

    public static void ShowAppRatingDialog(string link) { ratingDialogs.Add(link); }
    public static void PlayVideo(string fileName, string originalFileName, bool allowCancel, bool muted) { videos.Add(fileName); }
    public static void OpenPageInWebView(string url, int wideScreen) { webPages.Add(url); }
    public static void iOSKeyboardRotationHack(bool enable) { keyboardRotationHack = enable; }
}
