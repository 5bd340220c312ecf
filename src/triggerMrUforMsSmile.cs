/*
 * Attaches mrU to the monster the first time the monster enters this trigger: it clears
 * jointToBreak, reparents mrU under the monster, hinges myJoint to monsterBody, shows myHand,
 * switches mrU's sprite to Fly, plays theClip and completes LOVE_AT_FIRST_SIGHT. From then on
 * FixedUpdate keeps myHand at the x and y midpoint between mrU and the monster, rotated 90 degrees
 * about z.
 */
using System;
using UnityEngine;

[Serializable]
public class triggerMrUforMsSmile : MonoBehaviour
{
	public Collider monster;
	public Rigidbody monsterBody;
	public HingeJoint myJoint;
	public FixedJoint jointToBreak;
	public GameObject myHand;
	public GameObject mrU;
	public GameObject myself;
	public AudioClip theClip;
	public float theVolume = 1;
	private bool jumped;
	private float x1;
	private float x2;
	private float y1;
	private float y2;



	/// <summary>
	/// Runs only after jumped is set; z is left unchanged. Example: mrU at (2, 4) and the monster
	/// at (6, 0) put the hand at (4, 2).
	/// </summary>
	public void FixedUpdate () {
		if(jumped) {
			myHand.transform.localEulerAngles = new Vector3(0, 0, 90);

			float X = 0.5f * (mrU.transform.position.x + monsterBody.transform.position.x);
			var myX = myHand.transform.position;
			myX.x = X;
			myHand.transform.position = myX;

			float Y = 0.5f * (mrU.transform.position.y + monsterBody.transform.position.y);
			var myY = myHand.transform.position;
			myY.y = Y;
			myHand.transform.position = myY;
		}
	}

	public void OnTriggerEnter (Collider other) {
		// ignore triggers from children
		if( other.transform.IsChildOf( this.transform ) )
			return;

		if(other == monster) {
			if(!jumped) {
				jumped = true;
				myHand.active = true;

				// Places the hand at the midpoint right away, so it is correct before the next
				// FixedUpdate runs.
				x1 = mrU.transform.position.x;
				x2 = monsterBody.transform.position.x;
				float X = 0.5f * (x1+x2);
				var myX = myHand.transform.position;
				myX.x = X;
				myHand.transform.position = myX;

				y1 = mrU.transform.position.y;
				y2 = monsterBody.transform.position.y;
				float Y = 0.5f * (y1+y2);
				var myY = myHand.transform.position;
				myY.y = Y;
				myHand.transform.position = myY;

				// With connectedBody null, Unity anchors jointToBreak to the world; the hinge is
				// then linked to the monster's body.
				jointToBreak.connectedBody = null;
				mrU.transform.parent = monster.transform;
				myJoint.connectedBody = monsterBody;
				PackedSprite MrU_ps = mrU.GetComponentInChildren( typeof(PackedSprite) ) as PackedSprite;
				MrU_ps.StopAnim();
				MrU_ps.PlayAnim("Fly");
				SoundManager.PlayOnce(theClip, theVolume, 1 );
				 if( AchievementsManager.instance )
	 			AchievementsManager.instance.SetAchievementCompleted( ACHIEVEMENTS.LOVE_AT_FIRST_SIGHT );
			}
		}
	}
	
	public void Main () {
	}
}
