/*
 * Keeps an object at a fixed distance from the nearer top or bottom edge of its camera's view as
 * aspect or camera size change. The first Update that finds a camera records the object's offset
 * from the camera and its distance from that edge. Later frames reposition only when aspect or
 * size differ from the last placement, and they also subtract the camera's top-trim offset from
 * DynamicLayout_Camera.
 */
using UnityEngine;

[System.Serializable]
public class DynamicLayout_ScreenElement : MonoBehaviour {
	
	public float DriftScalarX = 1.0f;
	public float DriftScalarY = 1.0f;
	
	//All of the parameters we need to position this correctly
	private float mLastAspect = 0.0f;
	private float mLastOrthoSize = 0.0f;
	private Vector3 mOriginalLocalPos;
	/// <summary>
	/// Distance from the nearer edge, measured on the side given by the sign of the original
	/// offset.
	/// </summary>
	private float mOriginalDistFromEdge;
	
	public Camera	RenderCamera;
	
	public bool Disable = false;
	
	private bool mIsInitialized = false;
	
	private DynamicLayout_Camera dynCam;
	
	// Update is called once per frame
	public virtual void Update () {
	
		if ( !mIsInitialized )
		{
			if ( !RenderCamera )
			{			
				// Camera choice: the assigned one, else a child PackedSprite's render camera, else
				// Camera.main.
				PackedSprite sprite = GetComponentInChildren(typeof(PackedSprite)) as PackedSprite;
				
				if ( sprite != null && sprite.renderCamera != null)
					RenderCamera = sprite.renderCamera;
				else
					RenderCamera = Camera.main;
			}
			
			if ( RenderCamera )
			{
				mOriginalLocalPos = this.gameObject.transform.position - RenderCamera.transform.position;
				
				// When the camera's size follows DynamicLayout_Camera's formula, this product
				// equals the camera's original size at any aspect.
				float componentSize = RenderCamera.orthographicSize * (RenderCamera.aspect * DynamicLayout_Camera.BaseAspectRatioDenominator/DynamicLayout_Camera.BaseAspectRatioNumerator );	
				
				float obj_sign = (mOriginalLocalPos.y >= 0) ? 1.0f : -1.0f;
				mOriginalDistFromEdge = componentSize - (obj_sign * mOriginalLocalPos.y);
				dynCam = RenderCamera.gameObject.GetComponent<DynamicLayout_Camera>();
				mIsInitialized = true;
			}
			else
			{
				// Initialization is retried on each frame until a camera is found, logging each
				// time.
				Debug.LogError("Failed to iniitialize screen element dynamic layout!");
			}
		}
		
		// mLastAspect and mLastOrthoSize start at 0, so the first initialized frame always places
		// the object.
		if ( !Disable && mIsInitialized )
		{
			//See if we need to update our position
			if ( RenderCamera.aspect != mLastAspect || RenderCamera.orthographicSize != mLastOrthoSize )
			{
				float componentSize = RenderCamera.orthographicSize * (RenderCamera.aspect * DynamicLayout_Camera.BaseAspectRatioDenominator/DynamicLayout_Camera.BaseAspectRatioNumerator );	
				float curEdgeDist = RenderCamera.orthographicSize;				
				
				float obj_sign = (mOriginalLocalPos.y >= 0) ? 1.0f : -1.0f;
				
				// Example: edge distance 2 above centre; at size 11.25 the object sits 9.25 above
				// the camera, minus the trim.
				float fixedYPos = RenderCamera.transform.position.y + (obj_sign * (curEdgeDist - mOriginalDistFromEdge)) - dynCam.GetVertReposition();
				Vector3 temp = this.gameObject.transform.position;
				temp.y = fixedYPos;
				this.gameObject.transform.position = temp;
				
				mLastAspect = RenderCamera.aspect;
				mLastOrthoSize = RenderCamera.orthographicSize;
			}
		}
	}
}
