/*
 * Plays movies, picking an HD file on larger screens, and plays ending movies only once
 * MovieDownloadsInstaller has stored them, otherwise showing a popup that depends on connectivity.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MovieUtils : MonoBehaviour
{
    static public void Play(string fileName, bool allowCancel)
    {
        var originalFileName = fileName;

        // Example: "outro1.mp4" splits into "outro1" and "mp4" and becomes "outro1_hd.mp4"; only
        // the first two dot-separated pieces are used.
        if(Screen.currentResolution.width > 512) {
            string[] pieces = fileName.Split('.');
            fileName = pieces[0] + "_hd." + pieces[1];
        }

        NordeniaSystemUtils.PlayVideo(fileName, originalFileName, allowCancel, !SoundManager.IsSoundEnabled());
    }

    static public void PlayEnding(string fileName, int achievementNum) {
        // Only the base file name is checked, not the HD name that Play may choose.
        if(MovieDownloadsInstaller.MovieDownloaded(fileName)) {
            Play(fileName, true);
             if(AchievementsManager.instance != null) AchievementsManager.instance.SetAchievementCompleted(achievementNum);
        }
        else if(Application.internetReachability != NetworkReachability.NotReachable) {
            PopupMgr.ShowPopup("Please be Patient!", "Your movie will be\ndownloaded shortly...", PopupMgrStyle.oops, null);
        }
        else { //no internet, but we haven't downloaded!
            PopupMgr.ShowPopup("Connection Error!", "Please connect to the internet\nin order to download your\nmovie...", PopupMgrStyle.oops, null);
        }        
    }
}
