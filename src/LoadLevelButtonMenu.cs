/*
 * Runs a main-menu button. Start fades in toward levelToLoad and stores "menu_menu" as
 * Total_Level. Update plays "Push" or "Unpush" on press or abort, and on release acts by its
 * flags. The Game Center button shows achievements; other buttons write the same start values as
 * map buttons and fade out, and the start button either resumes the last played level or opens the
 * intro.
 */
using UnityEngine;
[System.Serializable]
public class LoadLevelButtonMenu : MonoBehaviour {

	public string levelToLoad= "wpisz nazwe levelu";
	RaycastHit hit;
	public GameObject hitObject;
	public int MapsInArea = 10;
	public GameObject BubbleObject;
	public PackedSprite sprite;
	float Timer;
	bool FirstTime =true;
	
	public bool isStartButton;
	public bool isTofuButton;
	public bool isGameCenterButt;
	public bool isBonusMenu;
	// Use this for initialization
	public void Start () {
		GameObject tGo = GameObject.Find("Fade_Graphics");

         FadeInOut tFade = tGo.GetComponent<FadeInOut> ();
    	 tFade.LoadLevelName=levelToLoad;
    	 tFade.fadeIn();
    	 UserData.SetString("Total_Level",("menu_menu"));
    	 // The Game Center button deactivates itself and its children when GameCenterBinding
    	 // reports Game Center available.
    	 if(isGameCenterButt && GameCenterBinding.isGameCenterAvailable())
    	 {
    	 	gameObject.active = false;
    	 	gameObject.SetActiveRecursively(false);
    	 }
	}
	
	// Update is called once per frame
	public void Update () {
		int buttonstate =  ButtonUtil.State(hitObject);	//returns one of the three button util states
		if(buttonstate == ButtonUtil.BUTTON_PRESSED){
			sprite.StopAnim();
			sprite.PlayAnim("Push");
		} else if(buttonstate == ButtonUtil.BUTTON_ABORTED){
			sprite.StopAnim();
			sprite.PlayAnim("Unpush");
		} else if(buttonstate == ButtonUtil.BUTTON_RELEASED)
			{
				if(isGameCenterButt)
					GameCenterBinding.showAchievements();
				else{
				UserData.SetFloat("PlayerLevelX", 2.9f);
			    UserData.SetFloat("PlayerLevelY", 17.0f);
			    UserData.SetFloat("PlayerLevelZ", 0.0f);
			    UserData.SetInt("MoveCamera", 0);
			    GameObject tGo = GameObject.Find("Fade_Graphics");

                FadeInOut tFade = tGo.GetComponent<FadeInOut> ();
    	 		tFade.LoadLevelName=levelToLoad;
			    if(isTofuButton)
			    {
			       UserData.SetString("Total_Level",("menu_menu"));
			       tFade.fadeOut();
			       }
			    if(isStartButton)
			    {
			    	// A bonus-menu start button fades to levelToLoad. Otherwise a saved
			    	// Total_Last_Played is resumed, and when there is none the intro plays through
			    	// BlackToIntro.
			    	if(isBonusMenu)
			    	tFade.fadeOut();
					else if(UserData.GetString("Total_Last_Played") != string.Empty)
			        {
			        
			       
			       tFade.LoadLevelName = UserData.GetString("Total_Last_Played");
			       if(DeviceInfo.IsFirstGen)
			       {
			       // First-generation devices go through "menu_memory" with the level kept in
			       // FadeLevel; others load the last played level directly.
			       UserData.SetString("FadeLevel",tFade.LoadLevelName);
			       tFade.LoadLevelName = "menu_memory";
			 	   tFade.fadeOut();
			 	   }
			 	   else
			 	   Application.LoadLevel(tFade.LoadLevelName);
			      }
			     else
			     tFade.BlackToIntro();
			     }
			     else
			       tFade.fadeOut();

}
			}
}
}
