/*
 * Keeps the screen in landscape and controls keyboard rotation on non-Android platforms, using
 * static state shared by every caller. Awake allows landscape keyboard rotation and keeps the
 * object across scene loads. After frame 30, Update turns keyboard rotation off and marks setup
 * done; from then on it makes the screen follow the device's landscape orientation each frame.
 * Push and Pop nest through a counter, so only the first push and the last pop change rotation. On
 * Android both do nothing, and setup completes on the first Update.
 */
using System;
using UnityEngine;

[Serializable]
public class ScreenOrientationAdjuster : MonoBehaviour
{
	private static bool isInitialized;

	/// <summary>
	/// Number of unmatched pushes; keyboard rotation stays enabled while this is above zero.
	/// </summary>
	private static int keyboardHackStack;

	public static void PushKeyboardHack()
	{
		// Before initialization finishes, pushes are ignored and not counted; a pop that comes
		// after initialization then finds the count at zero.
		if (Application.platform != RuntimePlatform.Android && isInitialized)
		{
			if (keyboardHackStack == 0)
			{
				NordeniaSystemUtils.iOSKeyboardRotationHack(true);
				iPhoneKeyboard.autorotateToPortrait = false;
				iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
				iPhoneKeyboard.autorotateToLandscapeLeft = true;
				iPhoneKeyboard.autorotateToLandscapeRight = true;
			}
			keyboardHackStack = checked(keyboardHackStack + 1);
		}
	}

	public static void PopKeyboardHack()
	{
		if (Application.platform != RuntimePlatform.Android && isInitialized)
		{
			// On underflow the error is logged and the counter stays at zero, so the next push
			// enables rotation again.
			if (keyboardHackStack <= 0)
			{
				Debug.LogError("Stack underflow in PopKeyboardHack");
				return;
			}
			keyboardHackStack = checked(keyboardHackStack - 1);
			if (keyboardHackStack == 0)
			{
				NordeniaSystemUtils.iOSKeyboardRotationHack(false);
				iPhoneKeyboard.autorotateToPortrait = false;
				iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
				iPhoneKeyboard.autorotateToLandscapeLeft = false;
				iPhoneKeyboard.autorotateToLandscapeRight = false;
			}
		}
	}

	public virtual void Awake()
	{
		if (isInitialized)
		{
			Debug.LogError("Duplicate ScreenOrientationAdjuster Object!");
		}
		if (Application.platform != RuntimePlatform.Android)
		{
			iPhoneKeyboard.autorotateToPortrait = false;
			iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
			iPhoneKeyboard.autorotateToLandscapeLeft = true;
			iPhoneKeyboard.autorotateToLandscapeRight = true;
		}
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public virtual void Update()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			if (isInitialized)
			{
				// Only the two landscape device orientations are followed; portrait, face up or
				// face down leave the current screen orientation as it is.
				if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
				{
					Screen.orientation = ScreenOrientation.LandscapeLeft;
				}
				if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
				{
					Screen.orientation = ScreenOrientation.LandscapeRight;
				}
			}
			else if (Time.frameCount > 30)
			{
				// Setup finishes on the first frame after frame 30; until then only the settings
				// from Awake apply.
				iPhoneKeyboard.autorotateToPortrait = false;
				iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
				iPhoneKeyboard.autorotateToLandscapeLeft = false;
				iPhoneKeyboard.autorotateToLandscapeRight = false;
				NordeniaSystemUtils.iOSKeyboardRotationHack(false);
				isInitialized = true;
			}
		}
		else if (!isInitialized)
		{
			isInitialized = true;
		}
	}
}
