/*
 * Launches the monster once, when it enters this trigger: its velocity is cut to a tenth on x and
 * y, a large upward force is added, the sprite under myself switches to Idle, and the objects
 * holding this object's box collider and rigidbody and M_Box's sphere collider are deactivated.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerMrUforMrCube : MonoBehaviour
{
	public Collider monster;
	public GameObject myself;
	public AudioClip theClip;
	public float theVolume = 1;
	public float theForce = 50;
	private bool jumped;
	public GameObject M_Box = null;
	public BoxCollider pCollider = null;
	public Rigidbody rCollider = null;
	public SphereCollider sCollider = null;
	

	public void Awake () {
		// Caches colliders from this object and M_Box; when M_Box is null, sCollider keeps
		// whatever the inspector assigned.
		pCollider =  transform.GetComponent<BoxCollider>();
		rCollider = transform.GetComponent<Rigidbody>();
		if ( M_Box != null )
			sCollider = M_Box.GetComponent<SphereCollider>();		
	}
	
	public void OnTriggerEnter (Collider other) {
	
		// ignore triggers from children
		if( other.transform.IsChildOf( this.transform ) )
			return;

		if(other == monster) {
			// jumped limits the launch to one per instance.
			if(!jumped) {
				jumped = true;
				// Example: velocity (30, -8, 0) becomes (3, -0.8, 0) before the force is applied.
				var xSlowed = other.transform.rigidbody.velocity;
				xSlowed.x = other.transform.rigidbody.velocity.x / 10;
				other.transform.rigidbody.velocity = xSlowed;
				var ySlowed = other.transform.rigidbody.velocity;
				ySlowed.y = other.transform.rigidbody.velocity.y / 10;
				other.transform.rigidbody.velocity = ySlowed;
				// theForce 50 gives an upward force of 500000 in the default force mode.
				other.transform.rigidbody.AddForce(Vector3.up * theForce * 10000);
					
					PackedSprite MrU_ps = myself.GetComponentInChildren( typeof(PackedSprite) ) as PackedSprite;
					MrU_ps.StopAnim();
					MrU_ps.PlayAnim("Idle");
					// pCollider and rCollider both come from this object, so deactivating either
					// disables this trigger's own GameObject.
					if ( pCollider )
						pCollider.gameObject.active = false;
					if ( rCollider )
						rCollider.gameObject.active = false;
					if ( sCollider )
						sCollider.gameObject.active = false;
			}
		}
	}
	
	public void Main () {
	}
}
