/*
 * Counts hard hits on this platform by the monster in the shared g_TargetNumber counter and
 * completes SLIP_N__SLIDE on the hundredth. Start must find the object named g_TargetNumber before
 * any hit can be counted.
 */
using System;
using UnityEngine;

[Serializable]
public class platforma_slimy : MonoBehaviour
{
	public Collider monster;
	 private g_TargetNumber targetNumber;



	public void Start () {
		 GameObject go = GameObject.Find( "g_TargetNumber" );
		targetNumber = go.GetComponent<g_TargetNumber>();
	}

	public void OnCollisionEnter (Collision collision) {
		 if(collision.relativeVelocity.magnitude > 1 ) {
			 // The monster is matched by the assigned collider or by the name sp_Monster; the
			 // count grows only while the achievement is incomplete, and the equality test fires
			 // at exactly 100.
			 if(collision.collider == monster || collision.collider.name == "sp_Monster")
			 if( AchievementsManager.instance && AchievementsManager.instance.IsAchievementCompleted( ACHIEVEMENTS.SLIP_N__SLIDE ) == false)
			if(++targetNumber.SlimeyPlatformCount == 100)
				AchievementsManager.instance.SetAchievementCompleted( ACHIEVEMENTS.SLIP_N__SLIDE );
		 }
	}
	
	public void Main () {
	}
}
