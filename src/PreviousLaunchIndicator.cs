/*
 * Shows an arrow at the position and angle of the last launch recorded in this scene. Set stores x
 * and angle in static fields that outlive the scene, tagged with the level index, and Show places
 * the arrow there.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PreviousLaunchIndicator : MonoBehaviour
{
	public PackedSprite ArrowSprite;
	
	static private int lastLevel = -1;
	
	static private float lastPosition;
	static private float lastAngle;

	static public bool HadPreviousLaunch() { return lastLevel == Application.loadedLevel; }
	
	private SquashStretch arrowBoing;
	
	public virtual void Show() {
		if(!isShowing)
		{
			Vector3 position = gameObject.transform.position;
			position.x = lastPosition;
			gameObject.transform.position = position;
			// The arrow is turned 90 degrees past the stored angle; a stored angle of 0 gives 90
			// degrees about z.
			gameObject.transform.eulerAngles = new Vector3(0, 0, lastAngle + 90.0f);
			ArrowSprite.Hide(false);
			arrowBoing.Boing();
			isShowing = true;
		}
	}

	/// <summary>
	/// Starts true so that Hide in Start actually hides the sprite.
	/// </summary>
	private bool isShowing = true;

	public virtual void Hide() {
		if(isShowing)
		{
			ArrowSprite.Hide(true);
			isShowing = false;
		}
	}


	public virtual void SetHeight(float height) {
		Vector3 position = gameObject.transform.position;
		position.y = height;
		gameObject.transform.position = position;
	}


	public virtual void Set(float position, float angle) {
		lastPosition = position;
		lastAngle = angle;
		lastLevel = Application.loadedLevel;
	}

	public virtual void Awake() {
		arrowBoing = ArrowSprite.gameObject.GetComponent<SquashStretch>();
	}
	
	public virtual void Start() {
		Hide();
	}

	public virtual void Update () {
	}
}
