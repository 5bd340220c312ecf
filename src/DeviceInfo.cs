/*
 * Holds static device facts that the static constructor computes once, before any static member is
 * first used. It records whether the player is an iPhone or Android build and whether the iOS
 * generation is one of four early iPhone and iPod models. It also fills the Facebook key and
 * secret fields and the distributor, which AppRating checks before building a Google market link.
 */
using System;
using UnityEngine;

[Serializable]
public class DeviceInfo : MonoBehaviour
{
    public static bool IsTouchDevice;

    public static bool IsFirstGen;

    public static bool IsHiDef;

    public static string FacebookAppKey;

    public static string FacebookAppSecret;

    public static AppDistributor AppDistributor;

    public DeviceInfo()
    {
    }

    static DeviceInfo()
    {
        var isTouchPlatform = Application.platform == RuntimePlatform.IPhonePlayer;
        if (!isTouchPlatform)
        {
            isTouchPlatform = Application.platform == RuntimePlatform.Android;
        }
        IsTouchDevice = isTouchPlatform;
        var isFirstGeneration = iPhoneSettings.generation == iPhoneGeneration.iPhone;
        if (!isFirstGeneration)
        {
            isFirstGeneration = iPhoneSettings.generation == iPhoneGeneration.iPhone3G;
        }
        if (!isFirstGeneration)
        {
            isFirstGeneration = iPhoneSettings.generation == iPhoneGeneration.iPodTouch1Gen;
        }
        if (!isFirstGeneration)
        {
            isFirstGeneration = iPhoneSettings.generation == iPhoneGeneration.iPodTouch2Gen;
        }
        IsFirstGen = isFirstGeneration;
        FacebookAppKey = "YOUR_FACEBOOK_APP_KEY";
        FacebookAppSecret = "YOUR_FACEBOOK_APP_SECRET";
        // Fixed to Google, so AppRating builds a market link on every Android player.
        AppDistributor = AppDistributor.Google;
    }

    public virtual void Main()
    {
    }
}
