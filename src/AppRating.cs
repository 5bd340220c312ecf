/*
 * Decides whether to show a rate-this-app dialog and builds the store link it opens.
 * DisplayDialogIfAppropriate needs a link for the current platform and skips players whose last
 * answer was Never. Otherwise it needs either a new build or an unanswered earlier prompt, and
 * then CheckTime gates on a saved timestamp. Saved user data holds the last build version and the
 * next time to ask.
 */
using System;
using UnityEngine;

[Serializable]
public class AppRating : MonoBehaviour
{
    public AppRating()
    {
    }

    /// <summary>
    /// Delays in seconds: 18000 is 5 hours before the first prompt, and 79200 is 22 hours between
    /// later prompts.
    /// </summary>
    public static int secondsToInitialDisplay = 18000;

    public static int secondsToSubsequentDisplay = 79200;

    public static string GetAppRatingLink()
    {
        // Stays null on other platforms and on Android when the distributor is not Google, so
        // DisplayDialogIfAppropriate does nothing there.
        string link = null;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            link = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_STORE_ID";
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android && DeviceInfo.AppDistributor == AppDistributor.Google)
            {
                var packageName = "YOUR_ANDROID_PACKAGE_NAME";
                link = "market://details?id=" + packageName;
            }
        }
        return link;
    }

    public static void DisplayDialogIfAppropriate()
    {
        var link = GetAppRatingLink();
        if (link != null)
        {
            var lastAppRatingResponse = NordeniaSystemUtils.GetLastAppRatingResponse();
            if (lastAppRatingResponse != NordeniaSystemUtils.AppRatingResponse.Never)
            {
                var isNewBuild = CheckForNewBuildVersion();
                if (isNewBuild || lastAppRatingResponse == NordeniaSystemUtils.AppRatingResponse.NoAnswer)
                {
                    var timeToDisplay = CheckTime();
                    if (timeToDisplay)
                    {
                        NordeniaSystemUtils.ShowAppRatingDialog(link);
                        if (isNewBuild)
                        {
                            // The build version is saved only after a dialog has been shown, so a
                            // new build keeps qualifying until its prompt actually appears.
                            SetBuildVersion();
                        }
                    }
                }
            }
        }
    }

    private static bool CheckForNewBuildVersion()
    {
        var buildVersion = NordeniaSystemUtils.GetBuildVersion();
        var lastBuildVersion = UserData.GetString("RateApp_LastBuildVersion");
        // Any mismatch counts as a new build, which also lets an earlier answer other than Never
        // prompt again.
        return buildVersion != lastBuildVersion;
    }

    private static void SetBuildVersion()
    {
        var buildVersion = NordeniaSystemUtils.GetBuildVersion();
        UserData.SetString("RateApp_LastBuildVersion", buildVersion);
    }

    private static bool CheckTime()
    {
        var timeToDisplay = false;
        var currentTime = (int) Utils.GetTimeStamp();
        var timeToAskAgain = UserData.GetInt("RateApp_NextTimeToAsk");
        // A stored 0 is treated as "not scheduled yet". This first call only schedules and never
        // shows, so the earliest prompt comes one initial delay later.
        if (timeToAskAgain == 0)
        {
            UserData.SetInt("RateApp_NextTimeToAsk", currentTime + secondsToInitialDisplay);
        }
        else
        {
            if (currentTime >= timeToAskAgain)
            {
                timeToDisplay = true;
                // Showing reschedules from now. For example, a prompt at time 100000 sets the next
                // earliest time to 179200.
                UserData.SetInt("RateApp_NextTimeToAsk", currentTime + secondsToSubsequentDisplay);
            }
        }
        return timeToDisplay;
    }

    public virtual void Main()
    {
    }
}
