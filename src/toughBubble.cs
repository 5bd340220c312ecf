/*
 * Plays theClip at volume 1 on every collision whose relative speed exceeds 1, each time and not
 * just the first.
 */
using System;
using UnityEngine;

[Serializable]
public class toughBubble : MonoBehaviour
{
	public AudioClip theClip;
	private bool onceOnly;
	
	
	
	public void Update () {
	
	}
	
	public void OnCollisionEnter (Collision collision) {
		if(collision.relativeVelocity.magnitude > 1) {
			SoundManager.PlayOnce(theClip, 1, 1);
			onceOnly = true;
		}
	}
	
	public void Main () {
	}
}
