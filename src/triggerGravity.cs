/*
 * When something outside this object's hierarchy enters the trigger, turns on gravity for every
 * child rigidbody, plays theClip only the first time, and deactivates the child named sp_Bubble.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerGravity : MonoBehaviour
{
	public AudioClip theClip;
	private bool onceOnly;
	
	
	
	public void Update () {
	}
	
	public void OnTriggerEnter (Collider other) {
		// ignore triggers from children
		if( other.transform.IsChildOf( this.transform ) )
			return;

		// GetComponentsInChildren also returns this object's own rigidbody; BUBBLE_TROUBLE is set
		// inside the loop, so only when at least one rigidbody exists.
		Component[] rigidbodies = this.gameObject.GetComponentsInChildren(typeof(Rigidbody));
		foreach (Rigidbody body in rigidbodies) {
			body.useGravity = true;
			 if( AchievementsManager.instance )
		 	AchievementsManager.instance.SetAchievementCompleted( ACHIEVEMENTS.BUBBLE_TROUBLE );
		}

		if (onceOnly == false) {
			SoundManager.PlayOnce(theClip, 1, 1);
			onceOnly = true;
		}	
		
		// transform.Find searches only this object's children for that name.
		Transform hideTransform = transform.Find("sp_Bubble");
		GameObject HideMe = hideTransform.gameObject;
		HideMe.SetActiveRecursively(false);		
	}
	
	public void Main () {
	}
}
