/*
 * Counts hard hits by the monster against this wall in WallBounceCount on the object found by the
 * name g_TargetNumber, and completes BALLS_TO_THE_WALL on exactly the hundredth hit. Every wall
 * that finds the same object adds to one shared count.
 */
using System;
using UnityEngine;

[Serializable]
public class wall : MonoBehaviour
{
	public Collider monster;
	 private g_TargetNumber targetNumber;



	public void Start () {
		 GameObject go = GameObject.Find( "g_TargetNumber" );
		targetNumber = go.GetComponent<g_TargetNumber>();
	}

	public void OnCollisionEnter (Collision collision) {
		 if(collision.relativeVelocity.magnitude > 1 ) {
			 // Counting stops once the achievement is completed, and also while no
			 // AchievementsManager instance exists.
			 if(collision.collider == monster || collision.collider.name == "sp_Monster")
			if( AchievementsManager.instance && AchievementsManager.instance.IsAchievementCompleted( ACHIEVEMENTS.BALLS_TO_THE_WALL ) == false)
			if(++targetNumber.WallBounceCount == 100)
				AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.BALLS_TO_THE_WALL );
		 }
	}
	
	public void Main () {
	}
}
