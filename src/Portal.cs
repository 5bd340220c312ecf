/*
 * Teleports objects entering this trigger to the x and y of the linked Portal1, keeping z, then
 * blocks Portal1 so the arrival does not send the object straight back. Portal1 accepts teleports
 * again DeactivateFor seconds after something leaves its trigger. Red and blue uses are counted on
 * the scene's g_TargetNumber object.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Portal : MonoBehaviour
{
	public Portal Portal1;
	public float DeactivateFor = 1;
	public PortalColorEnum PortalColor = PortalColorEnum.Red;
	
	private bool CanTeleport = true;
	
	private g_TargetNumber targetNumber;

	public virtual void Start () {
		GameObject go = GameObject.Find("g_TargetNumber");
		targetNumber = go.GetComponent<g_TargetNumber>();
	}
	
	public virtual void Update () {
	
	}
	
	public virtual void OnTriggerEnter( Collider other ) {	
		if(other.transform.name == "sp_Bubble") return;
	
		if(CanTeleport) {
			// A collider with a parent moves by moving the parent, except under an object named
			// "FallingBloke", where only the collider's own transform moves.
			if(other.transform.parent != null && other.transform.parent.name != "FallingBloke") {
				Vector3 parentPosition = other.transform.parent.position;
				parentPosition.x = Portal1.transform.position.x;
				parentPosition.y = Portal1.transform.position.y;
				other.transform.parent.position = parentPosition;
			}
			else {
				Vector3 otherPosition = other.transform.position;
				otherPosition.x = Portal1.transform.position.x;
				otherPosition.y = Portal1.transform.position.y;
				other.transform.position = otherPosition;
			}
			
			if(AchievementsManager.instance != null) {
				if(PortalColor == PortalColorEnum.Red) {
					// Counts grow only while an AchievementsManager exists; the equality test
					// fires on the third use alone, not on later ones.
					if(++targetNumber.RedPortalCount == 3) AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.BP2_PORTAL_RED_PUREBRED);
				}
				else if(PortalColor == PortalColorEnum.Blue) {
					if(++targetNumber.BluePortalCount == 3) AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.BP2_PORTAL_BLUE_KUNG_FU);
				}
			}
			

			Portal1.StopCollision();
		}
	}

	public virtual IEnumerator OnTriggerExit( Collider other ) {
		yield return new WaitForSeconds(DeactivateFor);
		CanTeleport = true;
	}

	public virtual void StopCollision() {
		CanTeleport = false;
	}
	
}
