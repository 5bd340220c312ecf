/*
 * Plays theClip at theVolume whenever a collision's relative speed exceeds 1, so light touches
 * stay silent.
 */
using System;
using UnityEngine;

[Serializable]
public class lvlNineZero : MonoBehaviour
{
	public AudioClip theClip;
	public float theVolume = 1;

	public void OnCollisionEnter (Collision collision) {
		if(collision.relativeVelocity.magnitude > 1) SoundManager.PlayOnce( theClip, theVolume, 1 );
	}
	
	public void Main () {
	}
}
