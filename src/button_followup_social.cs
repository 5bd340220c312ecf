/*
 * Opens a web page in a web view when the tap handler registered in Start fires. Click checks
 * reachability and picks a URL from the first set flag, in the order Facebook, Twitter, more
 * games. The more-games address depends on the iPhone platform and the Google distributor. The URL
 * is then passed to NordeniaSystemUtils.OpenPageInWebView.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_followup_social : MonoBehaviour
{
    public bool isFacebookButton;
    public bool isTwitterButton;
    public bool isMoreGamesButton;
    public virtual void Start()
    {
        button_generic_tap btn_gen_tap = (button_generic_tap)gameObject.GetComponent(typeof(button_generic_tap));
        // Requires a button_generic_tap on the same GameObject when Start runs.
        btn_gen_tap.SetDelegate(new CompilerGenerated.NoArgCallable(Click));
    }
    
    public virtual void Click()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Uses the device's current resolution, not the window size; a width above 512 passes
            // 1 as the second argument, otherwise 0.
            bool wideScreen = (Screen.currentResolution.width > 512) ? true : false;
            string url = null;
            // Only the first true flag counts; with no flag set, url stays null and nothing opens.
            if (isFacebookButton)
            {
                url = "http://www.facebook.com/TheMooniacs";
            }
            else
            {
                if (isTwitterButton)
                {
                    url = "http://twitter.com/#!/TheMooniacs";
                }
                else
                {
                    if (isMoreGamesButton)
                    {
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            url = "http://www.publisher.example/ios";
                        }
                        else
                        {
                            if (DeviceInfo.AppDistributor == AppDistributor.Google)
                            {
                                url = "https://market.android.com/developer?pub=Sample+Studio&start=0&num=12";
                            }
                            else
                            {
                                url = "http://www.publisher.example/mobile";
                            }
                        }
                    }
                }
            }
            if (url != null)
            {
                NordeniaSystemUtils.OpenPageInWebView(url, wideScreen ? 1 : 0);
            }
        }
        else if (AchievementsManager.instance != null)
        {
            // Without a connection, the user is informed only if an AchievementsManager instance
            // exists; otherwise the tap does nothing.
            AchievementsManager.instance.InformAboutMissingConnection();
        }
    }
    
    public virtual void Main()
    {
    }
}
