// Stands in for the Facebook plug-ins: iOS (FacebookBinding with SocialNetworkingManager's events) and Android
// (FacebookAndroid with FacebookAndroidManager's events). Signed out until a test sets accessToken, or sets
// isAvailable so that a log-in request succeeds; a post succeeds, and raises the game's event, only when signed in.
using System;
using System.Collections.Generic;

public static class SocialNetworkingManager
{
    public static event Action facebookLogin;
    public static event Action facebookDialogCompleted;

    internal static void LoggedIn() { facebookLogin?.Invoke(); }
    internal static void DialogCompleted() { facebookDialogCompleted?.Invoke(); }
}

public static class FacebookBinding
{
    public static string appId;
    /// <summary>A log-in request succeeds only when set.</summary>
    public static bool isAvailable;
    /// <summary>The session's token; null while signed out.</summary>
    public static string accessToken;
    /// <summary>Posts that went out: message (null for a dialog), link, link name, image link, caption.</summary>
    public static readonly List<string[]> posts = new List<string[]>();

    public static void init(string applicationId) { appId = applicationId; }
    public static bool isLoggedIn() { return accessToken != null; }
    public static string getFacebookAccessToken() { return accessToken; }
    public static void logout() { accessToken = null; }

    public static void loginWithRequestedPermissions(string[] permissions)
    {
        if (!isAvailable) return;
        accessToken = Guid.NewGuid().ToString("N");
        SocialNetworkingManager.LoggedIn();
    }

    public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
    {
        postMessageWithLinkAndLinkToImage(null, link, linkName, linkToImage, caption);
    }

    public static void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption)
    {
        if (!isLoggedIn()) return;
        posts.Add(new[] { message, link, linkName, linkToImage, caption });
        SocialNetworkingManager.DialogCompleted();
    }
}

public static class FacebookAndroidManager
{
    public static event Action authDidSucceedEvent;
    public static event Action dialogDidSucceedEvent;

    internal static void AuthSucceeded() { authDidSucceedEvent?.Invoke(); }
    internal static void DialogSucceeded() { dialogDidSucceedEvent?.Invoke(); }
}

public static class FacebookAndroid
{
    public static string appId;
    /// <summary>A log-in request succeeds only when set.</summary>
    public static bool isAvailable;
    /// <summary>The session's token; null while signed out.</summary>
    public static string accessToken;
    /// <summary>Post dialogs that went out: link, link name, image link, caption.</summary>
    public static readonly List<string[]> posts = new List<string[]>();

    public static void init(string applicationId) { appId = applicationId; }
    public static bool isSessionValid() { return accessToken != null; }
    public static string getSessionToken() { return accessToken; }
    public static void logout() { accessToken = null; }

    public static void showLoginDialog(string[] permissions)
    {
        if (!isAvailable) return;
        accessToken = Guid.NewGuid().ToString("N");
        FacebookAndroidManager.AuthSucceeded();
    }

    public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
    {
        if (!isSessionValid()) return;
        posts.Add(new[] { link, linkName, linkToImage, caption });
        FacebookAndroidManager.DialogSucceeded();
    }
}
