/*
 * Bounces any rigidbody entering the trigger. Each velocity component is first clamped to plus or
 * minus 20, then a force is added: 200 times the x velocity, and upward either 300 times the
 * falling speed or 100 times the rising speed.
 */
using System;
using UnityEngine;
[Serializable]


public class triggerSpring : MonoBehaviour
{	
	private float xVelocity;
	private float yVelocity;

	
	

	
	public void Update () {
	
	}
	
	public void OnTriggerEnter (Collider other) {
		if(Mathf.Abs(other.rigidbody.velocity.x) > 20) {
			float xnew = Mathf.Sign(other.rigidbody.velocity.x) * 20;
			var xnewvec = other.rigidbody.velocity;
			xnewvec.x = xnew;
			other.rigidbody.velocity = xnewvec;
		}

		if(Mathf.Abs(other.rigidbody.velocity.y) > 20) {
			float ynew = Mathf.Sign(other.rigidbody.velocity.y) * 20;
			var ynewvec = other.rigidbody.velocity;
			ynewvec.y = ynew;
			other.rigidbody.velocity = ynewvec;
		}

		// Example: velocity (25, -10) clamps to (20, -10) and gives force (4000, 3000, 0), so a
		// falling object is thrown upward.
		xVelocity = other.rigidbody.velocity.x * 200;
		if( other.rigidbody.velocity.y < 0)
			yVelocity = -other.rigidbody.velocity.y * 300;
		else
			yVelocity = other.rigidbody.velocity.y * 100;
		
		other.rigidbody.AddForce(xVelocity, yVelocity, 0);
	}
	
	public void Main () {
	}
}
