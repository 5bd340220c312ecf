/*
 * Runs one level button on a map. Start points the FadeInOut on "Fade_Graphics" at levelToLoad and
 * fades in. On the first Update it reads the level's saved Vector3, keyed by levelToLoad, to set
 * Unlocked and choose the status animation; a locked button shows "Lock" and hides its bubble. An
 * active bubble wobbles every frame. Releasing an unlocked button writes start values to UserData
 * and opens the tutorial, "menu_memory" or the level itself.
 */
using UnityEngine;
[System.Serializable]
public class LoadLevelButton : MonoBehaviour {
	public string levelToLoad= "wpisz nazwe levelu";
	public GameObject hitObject;
	public int MapsInArea = 10;
	public GameObject BubbleObject;
	/// <summary>
	/// Sine phase for the bubble wobble; Awake starts it at a random integer from 0 to 29.
	/// </summary>
	float Timer;
	bool Unlocked;
	public PackedSprite StatusObject;
	bool FirstTime = true;
	public bool AllwaysActive;
	public GameObject LoadingLvl;
	public void  Awake (){
	Timer = Random.Range(0,30);
}

public void  Start (){
	GameObject tGo = GameObject.Find("Fade_Graphics");

    FadeInOut tFade = tGo.GetComponent<FadeInOut> ();
    	 tFade.LoadLevelName=levelToLoad;
     tFade.fadeIn();
}

public void Update(){
	if(FirstTime)
	{
	Unlocked = false;
	Vector3 levelRecord;
	levelRecord = UserData.GetVector3(levelToLoad);
	// Record x of 1 means unlocked, and y picks the animation: y of 3 plays "3Star", while a y
	// outside 0 to 4 changes nothing.
	if(levelRecord.x == 1 || AllwaysActive || GameDebug.UnlockAllLevels)
	Unlocked = true;
	else
	Unlocked = false;
	if(Unlocked)
	{
	if(levelRecord.y == 0)
	{
		StatusObject.StopAnim();
	    StatusObject.PlayAnim("Tofu");
	}
	if(levelRecord.y == 1)
	{
		StatusObject.StopAnim();
	    StatusObject.PlayAnim("1Star");
	}
	if(levelRecord.y == 2)
	{
		StatusObject.StopAnim();
	    StatusObject.PlayAnim("2Star");
	}
	if(levelRecord.y == 3)
	{
		StatusObject.StopAnim();
	    StatusObject.PlayAnim("3Star");
	}
	if(levelRecord.y == 4)
	{
		StatusObject.StopAnim();
	    StatusObject.PlayAnim("Superstar");
	}
	}
	else
	{
	StatusObject.StopAnim();
	 StatusObject.PlayAnim("Lock");
	 BubbleObject.active = false;
	}
	FirstTime = false;
	}

	if(BubbleObject.active == true)
	{
	Timer += Time.smoothDeltaTime;
			
		Timer += Time.smoothDeltaTime*3;
			// Across both lines the phase grows by four times smoothDeltaTime per frame; modif
			// stays within ±0.02, so at phase π/2 the scale is 1.02 by 0.98.
			float modif = Mathf.Sin(Timer)*0.02f;
			Vector3 bubbleScale = BubbleObject.transform.localScale;
			bubbleScale.x = 1+modif;
			bubbleScale.y = 1-modif;
			BubbleObject.transform.localScale = bubbleScale;
	}
	if(Unlocked)
	{
	int buttonstate =  ButtonUtil.State(hitObject);	//returns one of the three button util states
	

	if(buttonstate == ButtonUtil.BUTTON_RELEASED)
			{
				UserData.SetFloat("PlayerLevelX", 2.9f);
			    UserData.SetFloat("PlayerLevelY", 17.0f);
			    UserData.SetFloat("PlayerLevelZ", 0.0f);
			    UserData.SetInt("MoveCamera", 0);
				GameObject tGo = GameObject.Find("Fade_Graphics");

                FadeInOut tFade = tGo.GetComponent<FadeInOut> ();
    	 		tFade.LoadLevelName=levelToLoad;
                // The tutorial is chosen only for "world_1_1_01" while Total_Last_Played is still
                // empty.
                if(levelToLoad =="world_1_1_01" &&  UserData.GetString("Total_Last_Played") == string.Empty)
                {
                	  tFade.BlackToTutorial();}
                else
                {
                // FadeLevel keeps the chosen level. First-generation devices fade out to
                // "menu_memory"; others load FadeLevel at once and move LoadingLvl to a z of 5.
                UserData.SetString("FadeLevel",tFade.LoadLevelName);
                tFade.LoadLevelName = "menu_memory";
			       if(DeviceInfo.IsFirstGen)
			 	 tFade.fadeOut();
			 	  else
			 	  {
			 	  	Application.LoadLevel(UserData.GetString("FadeLevel"));
			 	  	 Vector3 temp = LoadingLvl.transform.position;
			   	 temp.z = 5;
 					LoadingLvl.transform.position=temp;
			 	  }
			       
}
			}
}
}
}
