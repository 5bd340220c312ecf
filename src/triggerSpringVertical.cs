/*
 * Clamps each velocity component of an entering rigidbody to plus or minus 20, then adds a force
 * of 100 times the y velocity and minus 100 times the x velocity, reversing horizontal motion and
 * reinforcing vertical motion.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerSpringVertical : MonoBehaviour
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

		// Example: velocity (5, -30) clamps to (5, -20) and gives force (-500, -2000, 0).
		yVelocity = other.rigidbody.velocity.y * 100;
		xVelocity = -other.rigidbody.velocity.x * 100;

		other.rigidbody.AddForce(xVelocity, yVelocity, 0);
	}
	
	public void Main () {
	}
}
