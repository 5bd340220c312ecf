/*
 * On any collision with relative speed above 1, detaches mrU from its parent, destroys myJoint and
 * deactivates myHand.
 */
using System;
using UnityEngine;

[Serializable]
public class letGo : MonoBehaviour
{
	public GameObject mrU;
	public HingeJoint myJoint;
	public GameObject myHand;

	
	
	public void Update () {
	
	}
	
	public void OnCollisionEnter (Collision collision) {
		if(collision.relativeVelocity.magnitude > 1) {
			mrU.transform.parent = null;
			UnityEngine.Object.Destroy(myJoint);
			myHand.active = false;
		}
	}
	
	public void Main () {
	}
}
