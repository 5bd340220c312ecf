/*
 * Makes myself jump away from the monster the first time it enters this trigger: this object is
 * unparented, myself's rigidbody gets jumpForce upward plus jumpForce sideways away from the
 * monster, its sprite plays Fly and theClip sounds.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerMsBlackLevel : MonoBehaviour
{
	public Collider monster;
	public GameObject myself;
	public AudioClip theClip;
	public float theVolume = 1;
	public float jumpForce = 10000;
	private bool jumped;
	private PackedSprite e_Sprite;
	
	public void Awake () {
		e_Sprite = myself.GetComponentInChildren<PackedSprite>();
	}
	
	public void OnTriggerEnter (Collider other) {
		// ignore triggers from children
		if( other.transform.IsChildOf( this.transform ) )
			return;

		if(other == monster) {
			if(!jumped) {
				jumped = true;
				// Unparents this trigger's transform; myself moves only through the forces below.
				transform.parent = null;
				
				// A positive difference means myself is right of the monster, so it is pushed
				// right; an equal x pushes left. Example: jumpForce 10000 adds (10000, 10000, 0)
				// in total.
				if(myself.transform.position.x - other.transform.position.x > 0) {
					myself.transform.rigidbody.AddForce(Vector3.right * jumpForce);
					myself.transform.rigidbody.AddForce(Vector3.up * jumpForce);
				} else {
					myself.transform.rigidbody.AddForce(Vector3.left * jumpForce);
					myself.transform.rigidbody.AddForce(Vector3.up * jumpForce);
				}

					e_Sprite.StopAnim();
					e_Sprite.PlayAnim("Fly");
					SoundManager.PlayOnce(theClip, theVolume, 1 );
			}
		}
	}
	
	public void Main () {
	}
}
