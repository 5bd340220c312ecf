/*
 * Polls the monster every physics step and, the first time its x or y velocity exceeds 0.01,
 * unparents myself and pushes it with jumpForce along the monster's direction of motion, then
 * plays Fly and theClip.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerMsBlackforMrU : MonoBehaviour
{
	public Collider monster;
	public GameObject myself;
	public AudioClip theClip;
	public float theVolume = 1;
	public float jumpForce = 10000;
	private bool jumped;
	private Vector3 myVector;
	private PackedSprite e_Sprite;
	
	public void Awake () {
		e_Sprite = myself.GetComponentInChildren<PackedSprite>();
	}

	public void FixedUpdate () {
		// Only positive components count, so a monster moving only left or down never triggers the
		// jump.
		if((monster.transform.rigidbody.velocity.x > 0.01f) || (monster.transform.rigidbody.velocity.y > 0.01f)) {
			if(!jumped) {
				myself.transform.parent = null;
				jumped = true;
				myVector = Vector3.Normalize(monster.transform.rigidbody.velocity);
				myself.transform.rigidbody.AddForce(myVector * jumpForce);
					e_Sprite.StopAnim();
					e_Sprite.PlayAnim("Fly");
					SoundManager.PlayOnce(theClip, theVolume, 1 );				
			}
		}
	}
	
	public void Main () {
	}
}
