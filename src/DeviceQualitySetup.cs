/*
 * At Start, chooses a quality level from the platform and, on iOS, the device generation, then
 * applies it to QualitySettings and logs it. Each per-device level is a field that defaults to
 * Good. Android, and iOS generations not matched, pick an HD or standard level by comparing the
 * screen width with MaxSDResolution. Editor players keep their current quality, and unmatched
 * platforms get Quality_Default.
 */
using System;
using UnityEngine;

[Serializable]
public class DeviceQualitySetup : MonoBehaviour
{
    public QualityLevel Quality_Desktop;

    public QualityLevel Quality_iPhone;

    public QualityLevel Quality_iPhone3G;

    public QualityLevel Quality_iPhone3GS;

    public QualityLevel Quality_iPhone4;

    public QualityLevel Quality_iPod1Gen;

    public QualityLevel Quality_iPod2Gen;

    public QualityLevel Quality_iPod3Gen;

    public QualityLevel Quality_iPod4Gen;

    public QualityLevel Quality_iPad1Gen;

    public QualityLevel Quality_Android;

    public QualityLevel Quality_AndroidHD;

    public QualityLevel Quality_Default;

    public QualityLevel Quality_DefaultHD;

    /// <summary>
    /// Widths strictly above this count as HD. With 512, a 480-wide screen gets the standard level
    /// and a 640-wide screen gets HD.
    /// </summary>
    public int MaxSDResolution;

    public DeviceQualitySetup()
    {
        Quality_Desktop = QualityLevel.Good;
        Quality_iPhone = QualityLevel.Good;
        Quality_iPhone3G = QualityLevel.Good;
        Quality_iPhone3GS = QualityLevel.Good;
        Quality_iPhone4 = QualityLevel.Good;
        Quality_iPod1Gen = QualityLevel.Good;
        Quality_iPod2Gen = QualityLevel.Good;
        Quality_iPod3Gen = QualityLevel.Good;
        Quality_iPod4Gen = QualityLevel.Good;
        Quality_iPad1Gen = QualityLevel.Good;
        Quality_Android = QualityLevel.Good;
        Quality_AndroidHD = QualityLevel.Good;
        Quality_Default = QualityLevel.Good;
        Quality_DefaultHD = QualityLevel.Good;
        MaxSDResolution = 512;
    }

    public virtual void Start()
    {
        var quality = Quality_Default;
        // Only the editor branch clears this, so play mode in the editor does not change the
        // current quality level.
        var applyQuality = true;
        var platform = Application.platform;
        if (platform == RuntimePlatform.IPhonePlayer)
        {
            var generation = iPhoneSettings.generation;
            if (generation == iPhoneGeneration.iPhone)
            {
                quality = Quality_iPhone;
            }
            else if (generation == iPhoneGeneration.iPhone3G)
            {
                quality = Quality_iPhone3G;
            }
            else if (generation == iPhoneGeneration.iPhone3GS)
            {
                quality = Quality_iPhone3GS;
            }
            else if (generation == iPhoneGeneration.iPhone4)
            {
                quality = Quality_iPhone4;
            }
            else if (generation == iPhoneGeneration.iPodTouch1Gen)
            {
                quality = Quality_iPod1Gen;
            }
            else if (generation == iPhoneGeneration.iPodTouch2Gen)
            {
                quality = Quality_iPod2Gen;
            }
            else if (generation == iPhoneGeneration.iPodTouch3Gen)
            {
                quality = Quality_iPod3Gen;
            }
            else if (generation == iPhoneGeneration.iPodTouch4Gen)
            {
                quality = Quality_iPod4Gen;
            }
            else if (generation == iPhoneGeneration.iPad1Gen)
            {
                quality = Quality_iPad1Gen;
            }
            else if (Screen.width > MaxSDResolution)
            {
                quality = Quality_DefaultHD;
            }
            else
            {
                quality = Quality_Default;
            }
        }
        else if (platform == RuntimePlatform.Android)
        {
            if (Screen.width > MaxSDResolution)
            {
                quality = Quality_AndroidHD;
            }
            else
            {
                quality = Quality_Android;
            }
        }
        else if (platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor)
        {
            applyQuality = false;
        }
        else if (platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.WindowsPlayer)
        {
            quality = Quality_Desktop;
        }
        if (applyQuality)
        {
            QualitySettings.currentLevel = quality;
            Debug.Log("Player Quality set to : " + quality);
        }
    }

    public virtual void Main()
    {
    }
}
