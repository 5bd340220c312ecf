/*
 * Shows or hides the popup's gear sprites and spins the three gears while shown.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PopupMgr_Gears : MonoBehaviour
{
	public PackedSprite SmallGear;
	public PackedSprite MiddleGear;
	public PackedSprite LargeGear;
	public PackedSprite JujuSpr;

	public float SmallGearSpeed = 100;
	public float MiddleGearSpeed = 100;
	public float LargeGearSpeed = 100;
	
	/// <summary>
	/// Starts true, so the gears spin until the first Show(false).
	/// </summary>
	private bool isShowing = true;

	public virtual void Show(bool show) {
		SmallGear.Hide(!show);
		MiddleGear.Hide(!show);
		LargeGear.Hide(!show);
		JujuSpr.Hide(!show);
		
		isShowing = show;		
	}
	
	public virtual void Update() {
		if(isShowing) {
			// The angle is set from total time since level load, not added per frame: at speed 100
			// after 3 s the gear sits at 300 degrees.
			SmallGear.gameObject.transform.rotation = Quaternion.Euler(0, 0, Time.timeSinceLevelLoad * SmallGearSpeed);
			MiddleGear.gameObject.transform.rotation = Quaternion.Euler(0, 0, Time.timeSinceLevelLoad * MiddleGearSpeed);
			LargeGear.gameObject.transform.rotation = Quaternion.Euler(0, 0, Time.timeSinceLevelLoad * LargeGearSpeed);			
		}
	}
	
}
