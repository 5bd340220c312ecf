/*
 * Shows a chain of full-screen images on an extra camera while a level loads in the background,
 * and cross-fades each image into the next. Each image is held for its display time, or until a
 * tap if it is skippable, then fades over its fade time. Async loading of LevelToLoad starts when
 * the chosen image becomes current, or at once if there are no images. The images and this object
 * survive the level change. Once loading has finished and every image has been shown, all of them
 * are destroyed. Nothing runs until BeginScreens is called, either by AutoBegin or by another
 * script.
 */
using System;

using UnityEngine;
using System.Collections;

[Serializable]
public class LoadLevelWithLoadingScreen : MonoBehaviour
{
    public string LevelToLoad = string.Empty;
    public bool AutoBegin = true;
	public float LoadingScreenZ = 3;
	public PackedSprite[] Images;
	/// <summary>
	/// The three per-image arrays run parallel to Images and must match its length, which Awake
	/// checks.
	/// </summary>
	public float[] ImageDisplayTimes;
	public float[] ImageFadeOutTimes;
	public bool[] ImageSkippable;
	public int ImageIndexToStartLoadingLevel;
	
	private int Idle = 0;
	private int NotLoading = 1;
	private int Loading = 2;
	private int DoneLoading = 3;
	
	/// <summary>
	/// Starts at 0, which is Idle, so Update does nothing before BeginScreens.
	/// </summary>
	private int mLoadScreenState = 0;
	private bool mIsBlending = false;
	private float mImageTimer = 0.0f;
	/// <summary>
	/// The index of the image now showing. It reaches Images.Length once the last image has had its
	/// display time.
	/// </summary>
	private int mImageIndex = 0;
	private Camera mCamera;
	
	public void BeginScreens()
	{
		mLoadScreenState = NotLoading;
		// Drawn above the main camera at depth+1, with the same rect, clip planes and orthographic
		// size, so the sprites line up with the main view.
		mCamera = gameObject.AddComponent("Camera") as Camera;
		mCamera.depth = Camera.mainCamera.depth+1;
		mCamera.rect = Camera.mainCamera.rect;
		mCamera.backgroundColor = Color.black;
		mCamera.clearFlags = CameraClearFlags.SolidColor;
		mCamera.farClipPlane = Camera.mainCamera.farClipPlane;
		mCamera.nearClipPlane = Camera.mainCamera.nearClipPlane;
		mCamera.orthographic = true;
		mCamera.orthographicSize = Camera.mainCamera.orthographicSize;
		
		for (int i = 0; i < Images.Length; ++i)
		{
			Images[i].SetCamera(mCamera);
		}
		
		if (Images.Length > 0)
		{
			Images[0].Hide(false);
			Vector3 firstPosition = Images[0].transform.position;
			firstPosition.z = LoadingScreenZ;
			Images[0].transform.position = firstPosition;
			Images[0].SetColor(new Color(1,1,1,1));
			
			if (ImageIndexToStartLoadingLevel==0)
				StartLoading();
		}
		else
			StartLoading();
	}
	
	void Awake()
	{
		if (ImageDisplayTimes.Length != Images.Length ||
			ImageFadeOutTimes.Length != Images.Length ||
			ImageSkippable.Length != Images.Length)
			Debug.LogError("Some image parameter lengths do not match!");
		
		if (Images.Length > 0 && ImageIndexToStartLoadingLevel >= Images.Length)
			Debug.LogError("ImageIndexToStartLoadingLevel must be set to a valid image indexes!");
	}
	
	void Start()
	{
		for (int i = 0; i < Images.Length; ++i)
		{
			// Without this, the async level load would destroy the images and this loader partway
			// through.
			DontDestroyOnLoad(Images[i].gameObject);
			Images[i].Hide(true);
		}
		
		DontDestroyOnLoad(gameObject);
		
		if (AutoBegin)
			BeginScreens();
	}
	
	void Update()
	{
		// Both conditions must hold. If the images finish first, neither branch runs, and the last
		// image stays up until loading is done.
		if (mLoadScreenState == DoneLoading && mImageIndex >= Images.Length)
		{
			for (int i = 0; i < Images.Length; ++i)
			{
				Destroy(Images[i].gameObject);
				Images[i] = null;
			}
			
			Destroy(gameObject);
		}
		else if (mLoadScreenState != Idle && Images.Length > 0 && mImageIndex < Images.Length)
		{
			mImageTimer += Time.deltaTime;
			
			if (!mIsBlending)
			{
				// A tap only counts for images flagged as skippable.
				bool skipTapped = ImageSkippable[mImageIndex] && GetSafeTouch();
				if (mImageTimer >= ImageDisplayTimes[mImageIndex] || skipTapped)
				{
					if (mImageIndex+1 < Images.Length)
					{
						Images[mImageIndex+1].Hide(false);
						Vector3 nextPosition = Images[mImageIndex+1].transform.position;
						// The incoming image sits one unit apart on z from the current one and
						// starts fully transparent.
						nextPosition.z = LoadingScreenZ-1;
						Images[mImageIndex+1].transform.position = nextPosition;
						Images[mImageIndex+1].SetColor(new Color(1,1,1,0));
						
						mIsBlending = true;
					}
					else
					{
						// No more blending to do because this is the last image.
						mImageIndex++;
					}
					
					// The same timer now measures the fade, or restarts the hold.
					mImageTimer = 0.0f;
				}
			}
			else
			{
				if (mImageTimer >= ImageFadeOutTimes[mImageIndex])
				{
					Images[mImageIndex].Hide(true);
					Images[mImageIndex].SetColor(new Color(1,1,1,0));
					
					mImageIndex++;
					Vector3 currentPosition = Images[mImageIndex].transform.position;
					currentPosition.z = LoadingScreenZ;
					Images[mImageIndex].transform.position = currentPosition;
					Images[mImageIndex].SetColor(new Color(1,1,1,1));
					
					// If the chosen index is 0, loading has already started in BeginScreens.
					if (mImageIndex == ImageIndexToStartLoadingLevel)
						StartLoading();
					
					mIsBlending = false;
					mImageTimer = 0.0f;
				}
				else
				{
					// For a 2 s fade at 0.5 s, the incoming image has alpha 0.25, and the outgoing
					// one is tinted to 0.75 grey while staying opaque.
					float opacity = mImageTimer/ImageFadeOutTimes[mImageIndex];
					Images[mImageIndex+1].SetColor(new Color(1,1,1,opacity));
					
					float invOpacity = 1.0f-opacity;
					Images[mImageIndex].SetColor(new Color(invOpacity,invOpacity,invOpacity,1.0f));
				}
			}
		}
	}
	
	/// <summary>
	/// On touch devices, this is true when the first touch ended this frame. Elsewhere, it is true
	/// when the left mouse button was released.
	/// </summary>
	public virtual bool GetSafeTouch()
	{
		return DeviceInfo.IsTouchDevice ? (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) : Input.GetMouseButtonUp(0);
	}
	
	public void StartLoading()
	{
		// may not necessarily be called after BeginScreens is called, be safe.
		mLoadScreenState = Loading;
		StartCoroutine("LevelLoader");
	}
	
	public IEnumerator LevelLoader()
	{
		// Waits until the async load completes before marking loading done.
		yield return Application.LoadLevelAsync(LevelToLoad);
		
		mLoadScreenState = DoneLoading;
	}
}
