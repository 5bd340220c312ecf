using UnityEngine;
[System.Serializable]
public class WoodBarier : MonoBehaviour {

	PackedSprite Sprite;
	bool CountTime;
	float Timer;
	g_TargetNumber targetNumber;
	// Use this for initialization
	public void Start () {
		Sprite = transform.GetComponent(typeof(PackedSprite)) as PackedSprite;
	    if(!Sprite)
       	 Debug.Log("No PackedSprite connected to: "+name);
		 // Requires an object named g_TargetNumber in the scene; otherwise the next line throws.
		 GameObject targetNumberObject = GameObject.Find("g_TargetNumber");
		 targetNumber = targetNumberObject.GetComponent<g_TargetNumber>();
	}
	public void FixedUpdate(){
		if(CountTime)
		{
			Timer = Timer + Time.fixedDeltaTime;
			if(Timer >= 0.15f)
			{
			CountTime = false;
			Timer = 0;
			Destroy(gameObject);
			}
		}
	}
	public void OnCollisionEnter(Collision collision) {
	    if(Sprite) 
		{ Sprite.StopAnim();
		  Sprite.PlayAnim("After"); }
		  // The count lives on the shared g_TargetNumber, so all barriers in the scene add to one
		  // total.
		  // A barrier counts once, on its first collision.
		  if(!CountTime)
		  	targetNumber.BrokenWoodCount++;
		  // Exact match, so the achievement fires once, on the sixth break only.
		  if(targetNumber.BrokenWoodCount==6)
		  {
		  	if(AchievementsManager.instance != null) 
			{
				AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.BP2_BREAKING_WOOD);
			}
	   }
		 // Each further collision before destruction sets this again but does not count again.
		 CountTime = true;
	}
}
