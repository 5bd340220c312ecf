/*
 * Runs one level's end-of-level flow. On load it finds this scene's row in a comma-separated
 * resource (time limit, level number, target count, next scene, world, world level, awesome
 * threshold) and restores persisted counters. Each frame it shows how many items are still needed
 * and polls the result buttons. ShowFrame scores the run, calls Save to store best rank, best
 * score, totals, unlocks and achievements through UserData, then starts a reporting coroutine. The
 * collected counts and timer it scores from are public fields that this class reads but never
 * advances.
 */
using System;
using System.Collections;
using UnityEngine;


[System.Serializable]
public class g_TargetNumber : MonoBehaviour
{
	/// <summary>
	/// Resource read in Start; each line is expected as
	/// name,timeLimit,levelNumber,target,nextLevel,world,worldLevel,awesome.
	/// </summary>
	string fileName="import.csv";
	/// <summary>
	/// Only a default until Start finds the level's row. Time score is (TimeLimit - timer) * 100,
	/// clamped at zero: 10 - 6.5 gives 350.
	/// </summary>
	public float TimeLimit=10;
	public bool two_moonsters=false;
	public int level_number;
	public int targetNumber;
	public string NextLevelName;
	public int WorldNumber=1;
	public int WorldLevel=1;
	public int AwesomeNumber;
	RaycastHit hit;
	public GameObject NextLevelButton;
	public GameObject RetryButton;
	
	public button_generic_tap SendToFaceBook;
	
	public GameObject Frame;
	public GameObject OkButton;
	public GameObject BackToMenu;
	
	public GameObject TofuCounter;
	public GameObject HighScoreCounter;
	
	public GameObject LevelDone;
	public SquashStretch LevelDoneBoing;
	public PackedSprite NapisObject;
	public PackedSprite MarkObject;
	
	public PackedSprite NewHighScore;
	public SquashStretch NewHighScoreBoing;
	
	string thisLevelName;
	
	/// <summary>
	/// LocalTofuCounter must reach targetNumber to pass; LocalFatTofuCounter items are worth 5 each
	/// in the stored total; MultiTofuCounter gives 200 points each and is compared against
	/// AwesomeNumber for rank 4.
	/// </summary>
	public int LocalTofuCounter;
	public int LocalFatTofuCounter;
	public int MultiTofuCounter;
	
	int state;
	/// <summary>
	/// Defers counting tagged items to the first Update, after every object's Start has run.
	/// </summary>
	bool isFirst=true;
	
	
	
	public Score_Manager time_score;
	public Score_Manager tofu_score;
	public Score_Manager tofu_count1;
	public Score_Manager tofu_count2;
	public Score_Manager points_score;
	public Score_Manager level_number_m;
	public Score_Manager tofu_counter2;
	public Score_Manager highscore_counter1;
	public PackedSprite highscoremark;
	
	public AudioClip theClip;
	public AudioClip theClip2;
	public AudioClip theClip3;
	public float theVolume=1.0f;
	/// <summary>
	/// Keeps the result sound to one play per instance.
	/// </summary>
	bool soundPlayed=false;
	
	public int AllTofusNumber;
	
	/// <summary>
	/// Set once the results frame opens: it arms the OK and frame release handling in Update and
	/// stops Next from opening the frame again.
	/// </summary>
	bool pushed=false;
	
	public float timer;
	
	/// <summary>
	/// Set when the remaining count reaches zero; freezes the counter and keeps ShowTofuCounter
	/// from showing it again.
	/// </summary>
	bool level_done=false;
	
	public PackedSprite HighScoreMark;
	
	public int oldScore;
	
	PackedSprite OkButtonSprite;
	PackedSprite RetryButtonSprite;
	PackedSprite NextLevelButtonSprite;
	PackedSprite BackToMenuSprite;
	
	FadeInOut FadeSprite;
	
	HintMgr hintMgr;
	public GameObject PreviousLaunchIndicatorPrefab;
	PreviousLaunchIndicator previousLaunchIndicator;
	
	public bool GameMenuIsShowing = false;	
	
	/// <summary>
	/// Static, so it survives a scene reload. Update sets it before reloading for autoplay, Awake
	/// of the new instance copies it, and Start clears it, so only the next load sees it.
	/// </summary>
	public static bool AutoPlayHintOnLoad = false;
	
	/// <summary>
	/// Target count from the "world_3_3_10" row, read whatever level is loaded; Save compares that
	/// level's stored score against it.
	/// </summary>
	int level90Target;
	
	public int Fat3Counter;
	
	/// <summary>
	/// These counters are loaded in Awake and written back in OnDestroy under the same keys, so
	/// they carry across scene loads.
	/// </summary>
	public int WallBounceCount;
	public int SlimeyPlatformCount;
	
	public int ShootCount;
	public int TrampolinaJumps;
	
	public int BrokenWoodCount;
	
	public int RedPortalCount;
	public int BluePortalCount;
	
	/// <summary>
	/// Persisted like the counters above; reset to fixed values when OK is released after the frame
	/// opened.
	/// </summary>
	public Vector3 ShootPosition;
	
	// used for juju reporting
	private float launchData_Position;
	private float launchData_Angle;
	private float launchData_Power;
	private float launchData_Time;
	private bool launchData_WasAutoplay;
	
	/// <summary>
	/// Values are kept only for SendInfoToDatabases; if never called they are reported as 0.
	/// </summary>
	public virtual void SetLaunchData(float position, float angle, float power, float time)
	{
		launchData_Position = position;
		launchData_Angle    = angle;
		launchData_Power    = power;
		launchData_Time     = time;
	}
	
	/// <summary>
	/// Needs Awake to have run, since both targets are assigned there.
	/// </summary>
	public virtual void SetMonsterHeight(float height)
	{
		hintMgr.SetHeight(height);
		previousLaunchIndicator.SetHeight(height);
	}
	
	
	/// <summary>
	/// Makes Save write progress at most once per instance.
	/// </summary>
	bool LevelWasSaved=false;
	bool scoreOnce = false;
	bool awesomeOnce = false;
	/// <summary>
	/// Zero until SetLevelScore sees the target met; Save skips all progress writes while it is
	/// zero.
	/// </summary>
	int saveLevelRank;
	int numStarsEarned;
	/// <summary>
	/// Best score as stored at load, before Save can raise it; ShowFrame uses it to detect a new
	/// high score.
	/// </summary>
	int prevScoreInLevel;
	
	/// <summary>
	/// Hides all result UI and moves the frame, high score counter and mark to z 105, the depth the
	/// Hide methods also use.
	/// </summary>
	public virtual void Awake()
	{
		thisLevelName=Application.loadedLevelName;
		
		NextLevelButton.active=false;
		RetryButton.active=false;
		OkButton.active=false;
		TofuCounter.SetActiveRecursively(false);
		BackToMenu.active=false;
		NapisObject.Hide(true);
		Frame.gameObject.active=false;				
		Vector3 framePosition=Frame.gameObject.transform.position;
		framePosition.z=105;
		Frame.gameObject.transform.position=framePosition;
		Vector3 highscorePosition=highscore_counter1.gameObject.transform.position;
		highscorePosition.z=105;
		highscore_counter1.gameObject.transform.position=highscorePosition;
		Vector3 markPosition=highscoremark.gameObject.transform.position;
		markPosition.z=105;
		highscoremark.gameObject.transform.position=markPosition;
		
		HighScoreCounter.active=false;
		LevelDone.active=false;
		
		NewHighScore.Hide(true);
		
		// create the previous launch indicator
		GameObject go = Instantiate(PreviousLaunchIndicatorPrefab) as GameObject;
		previousLaunchIndicator = go.GetComponent<PreviousLaunchIndicator>();
		
		// get the hint mgr component
		hintMgr = GetComponent<HintMgr>();
		// Lets the hint manager report its menu visibility into GameMenuIsShowing.
		hintMgr.SetMenuIsDisplayedDelegate(new CompilerGenerated.BoolArgCallable(HintMenuIsDisplayed));
		
		// record whether we are doing autoplay
		launchData_WasAutoplay = AutoPlayHintOnLoad;
		
		WallBounceCount	   = UserData.GetInt("100_wall");
		SlimeyPlatformCount = UserData.GetInt("100_slimy");
		ShootCount         = UserData.GetInt("ShootCount");
		TrampolinaJumps    = UserData.GetInt("TrampolinaJump");
	
		ShootPosition.x    = UserData.GetFloat("PlayerLevelX");
		ShootPosition.y    = UserData.GetFloat("PlayerLevelY");
		ShootPosition.z    = UserData.GetFloat("PlayerLevelZ");
	}
	
	public virtual void OnDestroy()
	{
		UserData.SetInt("100_wall", WallBounceCount);
		UserData.SetInt("100_slimy", SlimeyPlatformCount);
		UserData.SetInt("ShootCount", ShootCount);
		UserData.SetInt("TrampolinaJump", TrampolinaJumps);
		
		UserData.SetFloat("PlayerLevelX", ShootPosition.x);
		UserData.SetFloat("PlayerLevelY", ShootPosition.y);
		UserData.SetFloat("PlayerLevelZ", ShootPosition.z);
	}
	
	/// <summary>
	/// Runs after every Awake, so clearing the static autoplay flag here does not affect
	/// launchData_WasAutoplay.
	/// </summary>
	public virtual void Start()
	{	
		AutoPlayHintOnLoad = false;
		
		OkButtonSprite =OkButton.GetComponent<PackedSprite>();
		RetryButtonSprite =RetryButton.GetComponent<PackedSprite>();
		NextLevelButtonSprite =NextLevelButton.GetComponent<PackedSprite>();
		BackToMenuSprite =BackToMenu.GetComponent<PackedSprite>();
		
		LevelDoneBoing = LevelDone.GetComponent<SquashStretch>();
		
		NewHighScoreBoing= NewHighScore.GetComponent<SquashStretch>();
		
		SetupFacebookButton();
		
		SendToFaceBook.Show(false);
		
		level_done=false;
		
		string text = Utils.LoadTextFromResources(fileName);
		
		if(text!=null)
		{
			
			// "\n"[0] and ","[0] are the char overloads of Split. A later row with the same name
			// overwrites an earlier one; with no match, the field defaults remain.
			string[] lines=text.Split("\n"[0]);
			
			foreach(string item in lines)
			{
				string[] elements=item.Split(","[0]);
				
				if(elements[0]==thisLevelName)
				{
					TimeLimit=float.Parse(elements[1]);
					level_number=int.Parse(elements[2]);
					targetNumber=int.Parse(elements[3]);
					NextLevelName=elements[4];
					WorldNumber=int.Parse(elements[5]);
					WorldLevel=int.Parse(elements[6]);
					AwesomeNumber=int.Parse(elements[7]);
				}
				if(elements[0] == "world_3_3_10")
				{
					level90Target = int.Parse(elements[3]);
				}
			}
		}
		else
		{
			// Without the file, defaults such as TimeLimit 10 and WorldNumber 1 stay in use.
			Debug.LogError("*** Could not open the import file!  Bad stuff will happen!"); 
		}
		
		if(NextLevelName=="world_3_1_02")
		{
			if(AchievementsManager.instance)
				AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.REALLY_LONG_GAME);
		}
		
		// Retry counting is keyed by this level's NextLevelName: a different level resets the
		// count to 0, loading the same level again adds one. Only exactly 20, 50 or 100 award, so
		// each fires once per streak.
		string levelName=UserData.GetString("SavedRetryLevel");
		if(levelName!=NextLevelName)
		{
			UserData.SetString("SavedRetryLevel", NextLevelName);
			UserData.SetInt("SavedRetryCount", 0);
		}
		else
		{
			int tryCount=UserData.GetInt("SavedRetryCount");
			++tryCount;
			
			if(tryCount==20)
			{
				if(AchievementsManager.instance)
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.PARDON_ME_TRY_20_TIMES);
			}
			else if(tryCount==50)
			{
				if(AchievementsManager.instance)
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.OH_YOUR_STILL_HERE_TRY_50_TIMES);
			}
			else if(tryCount==100)
			{
				if(AchievementsManager.instance)
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.DUDE_DID_YOU_UNDERSTAND_THE_INSTRUCTIONS_TRY_100_TIMES);
			}
			UserData.SetInt("SavedRetryCount", tryCount);
		}
		
		
		// Per-scene record: x is the unlocked flag, y the best rank (0 to 4), z the best score.
		// Rank 4 selects mark animation "1".
		Vector3 vect=UserData.GetVector3(Application.loadedLevelName);
		if(vect.y==4)
		{
			HighScoreMark.StopAnim();
			HighScoreMark.PlayAnim("1");
		}
		else
		{
			HighScoreMark.StopAnim();
			HighScoreMark.PlayAnim("0");
		}
		prevScoreInLevel=(int)vect.z;
		
		level_number_m.score=level_number;
		level_number_m.Restart();
		
		tofu_counter2.score=targetNumber;
		tofu_counter2.Restart();
		
		Vector3 counterPosition=tofu_counter2.gameObject.transform.position;
		counterPosition.z=105;
		tofu_counter2.gameObject.transform.position=counterPosition;
		
		
		// Last played menu is stored only for worlds 1 to 3.
		if(WorldNumber<4)
		{
			UserData.SetString("Total_Last_Played", "World_"+WorldNumber+"_"+WorldLevel+"_menu");
		}
		
		Fat3Counter=0;

		// The scene must contain "Fade_Graphics"; every scene change below goes through this fader
		// except the direct LoadLevel calls.
		GameObject fadeObject=GameObject.Find("Fade_Graphics");
		FadeSprite=fadeObject.GetComponent<FadeInOut>();
		
		hintMgr.SetGameLevelNumber(level_number);
		
		
		BrameTra.EnableBrameTraCommunication(false); // prevent juju from blocking on the menu scene load
	}
	
	/// <summary>
	/// Replaces the inspector reference with the scene object found by name and routes its tap to
	/// SendHighScoreToFaceBook.
	/// </summary>
	public virtual void SetupFacebookButton()
	{
		GameObject go=GameObject.Find("SendToFacebook");
		SendToFaceBook=go.GetComponent<button_generic_tap>();		
		SendToFaceBook.SetDelegate(new CompilerGenerated.NoArgCallable(SendHighScoreToFaceBook));
	}
	
	public virtual void Update()
	{
		if(isFirst)
		{
			// The total number of items present at the start; shown on the results frame and used
			// for rank 3.
			GameObject[] tofus = GameObject.FindGameObjectsWithTag("tofu");
			AllTofusNumber=tofus.Length;
			isFirst=false;
			LocalTofuCounter=0;
			MultiTofuCounter=0;
			
			pushed=false;
		}
		
		if(TofuCounter.active){
			if(!level_done)
			{
				// Remaining count, e.g. target 5 with 3 collected shows 2. At zero or below it
				// clamps to 0 and swaps the counter for the LevelDone banner.
				tofu_counter2.score=targetNumber-LocalTofuCounter;
				if(tofu_counter2.score<=0)
				{
					level_done=true;
					
					HideTofuCounter();
					tofu_counter2.score=0;
					LevelDone.active=true;
					LevelDoneBoing.Boing();
				}
				tofu_counter2.Restart();
			}
		}
		
		// Autoplay reloads the same scene; the static flag marks the new instance's run as
		// autoplay.
		if(hintMgr.AutoPlaySelected())
		{
			AutoPlayHintOnLoad = true;
			
			int move;
		
			move=UserData.GetInt("MoveCamera");
			++move;
			UserData.SetInt("MoveCamera", move);
			FadeSprite.LoadLevelName=thisLevelName;
			FadeSprite.RefadeOut2();
		}
	
		// Each button is polled every frame: PRESSED plays "Push", ABORTED plays "Unpush",
		// RELEASED acts.
		int OkState=ButtonUtil.State(OkButton);
		int RetryState=ButtonUtil.State(RetryButton);
		int NextLevelState=ButtonUtil.State(NextLevelButton);
		int BackToMenuState=ButtonUtil.State(BackToMenu);
		int FrameState=ButtonUtil.State(Frame);
		
		if(OkState==ButtonUtil.BUTTON_PRESSED)
		{
			SceneManager.instance.isFinger=false;
			
			OkButtonSprite.PlayAnim("Push");
		}
		
		if(RetryState==ButtonUtil.BUTTON_PRESSED)
		{
			SceneManager.instance.isFinger=false;
			
			RetryButtonSprite.PlayAnim("Push");
		}
		
		if(NextLevelState==ButtonUtil.BUTTON_PRESSED)
		{
			SceneManager.instance.isFinger=false;
			
			NextLevelButtonSprite.PlayAnim("Push");
		}
		
		if(BackToMenuState==ButtonUtil.BUTTON_PRESSED)
		{
			SceneManager.instance.isFinger=false;
			
			BackToMenuSprite.PlayAnim("Push");
		}
		
		if(OkState==ButtonUtil.BUTTON_ABORTED)
		{
			OkButtonSprite.StopAnim();
			OkButtonSprite.PlayAnim("Unpush");
		}
		
		if(RetryState==ButtonUtil.BUTTON_ABORTED)
		{
			RetryButtonSprite.StopAnim();
			RetryButtonSprite.PlayAnim("Unpush");
		}
		
		if(NextLevelState==ButtonUtil.BUTTON_ABORTED)
		{
			NextLevelButtonSprite.StopAnim();
			NextLevelButtonSprite.PlayAnim("Unpush");
		}
		
		if(BackToMenuState==ButtonUtil.BUTTON_ABORTED)
		{
			BackToMenuSprite.StopAnim();
			BackToMenuSprite.PlayAnim("Unpush");
		}
		
		
		// Tapping the frame counts as OK, but only after ShowFrame set pushed.
		if(OkState==ButtonUtil.BUTTON_RELEASED||FrameState == ButtonUtil.BUTTON_RELEASED)
		{
			if(pushed)
			{
				SceneManager.instance.isFinger=false;
				
				ShootPosition.x = 2.9f;
				ShootPosition.y = 17;
				ShootPosition.z = 0;
				
				int move;
				
				// MoveCamera is reset to 0 here, so a failed run reloads with it at 1.
				UserData.SetInt("MoveCamera", 0);
		
				if(LocalTofuCounter<targetNumber)
				{
					move=UserData.GetInt("MoveCamera");
					++move;
					UserData.SetInt("MoveCamera", move);
					FadeSprite.LoadLevelName=Application.loadedLevelName;
					FadeSprite.RefadeOut();
				}
				else
				{
					// Every tenth level of worlds 1 to 3 leaves the normal chain: 90 ends the
					// game, 100 returns to the main menu, others go to "inst_" plus level/10, e.g.
					// level 30 loads "inst_3".
					if((level_number%10)==0 && WorldNumber <= 3)
					{
						if(level_number==90)
						{
							FadeSprite.LoadLevelName="menu_fake";
							UserData.SetString("Total_Credits_Level", "menu_menu");
							UserData.SetInt("GameComplete", 1);
							FadeSprite.fadeOut();
						}
						else if(level_number==100)
						{
							FadeSprite.LoadLevelName="menu_menu";
							FadeSprite.fadeOut();
						}
						else if (DeviceInfo.IsFirstGen)
						{
							FadeSprite.LoadLevelName="menu_memory";
							UserData.SetString("FadeLevel", "inst_"+(level_number/10));
							UserData.SetString("Total_Level", NextLevelName);
							FadeSprite.fadeOut();
						} else {
							FadeSprite.LoadLevelName="menu_memory";
							UserData.SetString("FadeLevel", "inst_"+(level_number/10));
							UserData.SetString("Total_Level", NextLevelName);
							Application.LoadLevel("inst_"+(level_number/10));
						}
					}
					else 
					{

						FadeSprite.LoadLevelName=NextLevelName;
						FadeSprite.fadeOut();
					}
				}
				// Stops Retry and Back from also acting in the same frame.
				return;
			}
		}
		
		if(RetryState==ButtonUtil.BUTTON_RELEASED)
		{
			SceneManager.instance.isFinger=false;
			
			int move;
			// Retrying below the awesome threshold breaks the five-level awesome streak.
			if(MultiTofuCounter<AwesomeNumber)
			{
				UserData.SetInt("5AwesomeCount", 0);
			}

			move=UserData.GetInt("MoveCamera");
			++move;
			UserData.SetInt("MoveCamera", move);
			FadeSprite.LoadLevelName=thisLevelName;
			FadeSprite.RefadeOut2();
		}
		else if(NextLevelState==ButtonUtil.BUTTON_RELEASED && !pushed)
		{
			{
				SceneManager.instance.isFinger=false;
			
			ShowFrame();
			NextLevelButtonSprite.StopAnim();
			NextLevelButtonSprite.PlayAnim("Unpush");
			
			pushed=true;
			}
		}
		else if(BackToMenuState==ButtonUtil.BUTTON_RELEASED
			|| InputManager.isBackButtonPressed() && !PopupMgr.WasPopupShowingThisFrame())
		{
			SceneManager.instance.isFinger=false;
			
			// Turned back on before leaving, undoing the switch-off in Start.
			BrameTra.EnableBrameTraCommunication(true);
			if(DeviceInfo.IsFirstGen)
			{
				FadeSprite.LoadLevelName="menu_memory";
				UserData.SetString("FadeLevel", "world_"+WorldNumber+"_"+WorldLevel+"_menu");
				FadeSprite.fadeOut();
			}
			else
			{
				// E.g. world 2, level 3 loads "world_2_3_menu".
				Application.LoadLevel("world_"+WorldNumber+"_"+WorldLevel+"_menu");
			}
		}
	
	}
	
	/// <summary>
	/// Guarded by Frame.active so it scores once per opening. Save runs first, so the record read
	/// below already holds its updates.
	/// </summary>
	public virtual void ShowFrame()
	{
		if(!Frame.active)
		{
			Save();// saves the score in the game
		
			int TotalScore=0;
			
			Frame.gameObject.active=true;
			
			Vector3 framePosition=Frame.gameObject.transform.position;
			framePosition.z=5;
			Frame.gameObject.transform.position=framePosition;
		
			// E.g. 3 multi items give 600; TimeLimit 10 with timer 4.2 gives 580; total 1180. The
			// time achievement needs at least 10 seconds left.
			tofu_score.score=200*MultiTofuCounter;
		
			time_score.score=(int)((TimeLimit-timer<=0 ? 0 : TimeLimit-timer)*100);

			
			if (time_score.score >= 1000 && AchievementsManager.instance)
			{
				AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.SPEED_OF_LIGHT);			
			}
			
			tofu_count1.score=LocalTofuCounter;
			tofu_count2.score=AllTofusNumber;
			tofu_score.Restart();
			time_score.Restart();
			tofu_count1.Restart();
			tofu_count2.Restart();
			
			TotalScore=(tofu_score.score+time_score.score);
			
			// Compared with the best score at load, not the one Save just wrote, and only for a
			// passed run. Autoplay runs get no share button.
			if(TotalScore>prevScoreInLevel && LocalTofuCounter>=targetNumber)
			{
				LevelDone.active=false;
			
				NewHighScore.Hide(false);
			
				NewHighScoreBoing.Boing();
				
				if(!launchData_WasAutoplay)
				SendToFaceBook.Show(true);
				
			}
			
		
			points_score.score=TotalScore;
			points_score.StartCount();
			
			Vector3 vect=UserData.GetVector3(Application.loadedLevelName);
			
			int star=0;
			
			// Rank order: awesome and passed gives 4, exactly the target 1, below target 0, all
			// items 3, else 2. With target 5 and 8 items: 5 gives 1, 8 gives 3, 6 gives 2, 4 gives
			// 0. When the target equals the total, a full clear rates 1.
			if(MultiTofuCounter>=AwesomeNumber && LocalTofuCounter>=targetNumber)
			{
				if(two_moonsters && AchievementsManager.instance)
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.A_BUNCH_OF_MOONSTERS);
					
				GameObject windObject=GameObject.Find("Wind");
		
				if(windObject!=null && AchievementsManager.instance)
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.BETTER_SECRET_LEVEL);
				
				//zdobyto 5 gwyazdek
				if(UserData.GetInt("5Awesome")==0)
				{
					// The streak counts rank-4 finishes on different levels in a row; finishing
					// the same level again resets it to 0. On the fifth the achievement fires.
					if(UserData.GetString("LastSavedAwesomeLevel")!=Application.loadedLevelName)
					{
						int awesomeCount=UserData.GetInt("5AwesomeCount");
						++awesomeCount;
						if(awesomeCount==5)
						{
							if(AchievementsManager.instance!=null)
							AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.LOTS_OF_MOONSTERS);							
						}
						else
						{
							UserData.SetString("LastSavedAwesomeLevel", Application.loadedLevelName);
							UserData.SetInt("5AwesomeCount", awesomeCount);
						}
					}
					else
					{
						UserData.SetString("LastSavedAwesomeLevel", Application.loadedLevelName);
						UserData.SetInt("5AwesomeCount", 0);
					}
				}
				star=4;
				
				MarkObject.StopAnim();
				MarkObject.PlayAnim("4");
		
				NapisObject.StopAnim();
				NapisObject.PlayAnim("4");
				
				// The stored rank is only raised, never lowered: a stored 3 stays 3 after a rank 1
				// run.
				if(vect.y<=4)
				{				
					vect.y=4;
				}
			}
			else if(LocalTofuCounter==targetNumber)
			{
				star=1;
				MarkObject.StopAnim();
				MarkObject.PlayAnim("1");
		
				NapisObject.StopAnim();
				NapisObject.PlayAnim("1");
				if(vect.y<=1)
				{
					vect.y=1;
				}
				
				// Any rank below 4 breaks the awesome streak, as in the remaining branches.
				UserData.SetString("LastSavedAwesomeLevel", Application.loadedLevelName);
				UserData.SetInt("5AwesomeCount", 0);
			}
			else if(LocalTofuCounter<targetNumber)
			{
				star=0;
				MarkObject.StopAnim();
				MarkObject.PlayAnim("0");
		
				NapisObject.StopAnim();
				NapisObject.PlayAnim("0");
				if(AchievementsManager.instance)
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.AGAIN);
				
				UserData.SetString("LastSavedAwesomeLevel", Application.loadedLevelName);
				UserData.SetInt("5AwesomeCount", 0);
			}
			else if(LocalTofuCounter==AllTofusNumber)
			{
				UserData.SetString("LastSavedAwesomeLevel", Application.loadedLevelName);
				UserData.SetInt("5AwesomeCount", 0);
				
				star=3;
				MarkObject.StopAnim();
				MarkObject.PlayAnim("3");
		
				NapisObject.StopAnim();
				NapisObject.PlayAnim("3");
				if(vect.y<=3)
				{
					vect.y=3;
				}
			}
			else
			{
				UserData.SetString("LastSavedAwesomeLevel", Application.loadedLevelName);
				UserData.SetInt("5AwesomeCount", 0);
				
				star=2;
				MarkObject.StopAnim();
				MarkObject.PlayAnim("2");
		
				NapisObject.StopAnim();
				NapisObject.PlayAnim("2");
				if(vect.y<=2)
				{
					vect.y=2;
				}
			}
			
			UserData.SetVector3(Application.loadedLevelName, vect);
			
			// OK appears only on a pass; a failed run can still tap the frame, which reloads the
			// level.
			if(LocalTofuCounter>=targetNumber)
			{
				OkButton.active=true;
			}
			
			// Rank 4 plays theClip2, rank 0 theClip3, ranks 1 to 3 theClip.
			if(!soundPlayed)
			{
				soundPlayed = true;
				if(star==4)
				{
					SoundManager.PlayOnce(theClip2,theVolume);
				}
				else if(star==0)
				{
					SoundManager.PlayOnce(theClip3,theVolume);
				}
				else
				{
					SoundManager.PlayOnce(theClip,theVolume);
				}
			}
			
			numStarsEarned = star;
			
			SquashStretch boing=Frame.GetComponent(typeof(SquashStretch)) as SquashStretch;
			boing.Boing();
			
			NapisObject.Hide(true);
			
			// Arms the OK and frame release handling in Update.
			pushed=true;
			
			GameMenuIsShowing = true;
		
			//save the game data to our servers
			StartCoroutine(SendInfoToDatabases(TotalScore));
		}
		
		
	}
	
	/// <summary>
	/// z 105 matches the depth set in Awake.
	/// </summary>
	public virtual void HideFrame()
	{
		Frame.gameObject.active=false;
		Vector3 framePosition=Frame.gameObject.transform.position;
		framePosition.z=105;
		Frame.gameObject.transform.position=framePosition;
	}
	
	/// <summary>
	/// Shown only while hidden and before the level is done; the best score part appears only when
	/// a stored score exists.
	/// </summary>
	public virtual void ShowTofuCounter()
	{
		
		if(!TofuCounter.active)
		{
			if(!level_done)
			{
				TofuCounter.SetActiveRecursively(true);
			
				SquashStretch boing=TofuCounter.GetComponent(typeof(SquashStretch)) as SquashStretch;
				boing.Boing();
			
				Vector3 counterPosition=tofu_counter2.gameObject.transform.position;
				counterPosition.z=30;
				tofu_counter2.gameObject.transform.position=counterPosition;
			
				Vector3 vect=UserData.GetVector3(thisLevelName);
	
				if(vect.z!=0)
				{
					highscore_counter1.score=(int)vect.z;
		
					if(vect.y==4)
					{
						HighScoreMark.StopAnim();
						HighScoreMark.PlayAnim("1");
					}
					else
					{
						HighScoreMark.StopAnim();
						HighScoreMark.PlayAnim("0");
					}
					highscore_counter1.Restart();
			
					HighScoreCounter.active=true;
					boing=HighScoreCounter.GetComponent(typeof(SquashStretch)) as SquashStretch;
					boing.Boing();
				
					Vector3 highscorePosition=highscore_counter1.gameObject.transform.position;
					highscorePosition.z=30;
					highscore_counter1.gameObject.transform.position=highscorePosition;
					Vector3 markPosition=HighScoreMark.gameObject.transform.position;
					markPosition.z=30;
					HighScoreMark.gameObject.transform.position=markPosition;
				}
			}
		}

	}
	
	public virtual void HideTofuCounter()
	{
		TofuCounter.active=false;
		Vector3 counterPosition=tofu_counter2.gameObject.transform.position;
		counterPosition.z=105;
		tofu_counter2.gameObject.transform.position=counterPosition;
	}
	
	public virtual void ShowBackToMenu()
	{
		BackToMenu.active=true;
	}
	
	public virtual void HideBackToMenu()
	{
		BackToMenu.active=false;
	}
	
	/// <summary>
	/// The squash animation plays only on the first showing.
	/// </summary>
	public virtual void ShowRetryButton()
	{
		if(!RetryButton.active)
		{
			RetryButton.active=true;
			SquashStretch boing=RetryButton.GetComponent(typeof(SquashStretch)) as SquashStretch;
			boing.Boing();
		}
	}
	
	public virtual void HideRetryButton()
	{
		RetryButton.active=false;
	}
	
	public virtual void ShowNextButton()
	{
		if(!NextLevelButton.active)
		{
			NextLevelButton.active=true;
			SquashStretch boing=NextLevelButton.GetComponent(typeof(SquashStretch)) as SquashStretch;
			boing.Boing();
		}
	}
	
	public virtual void ShowNapis()
	{
		if(NapisObject.IsHidden())
		{
			NapisObject.Hide(false);
			
			SquashStretch boing=NapisObject.GetComponent(typeof(SquashStretch)) as SquashStretch;
			boing.Boing();
			
		}
	}
	
	public virtual void HideNextButton()
	{
		NextLevelButton.active=false;
	}
	
	/// <summary>
	/// Shown only when a previous launch was recorded.
	/// </summary>
	public virtual void ShowPreviousLaunchIndicator()
	{
		if(PreviousLaunchIndicator.HadPreviousLaunch())
			previousLaunchIndicator.Show();
		else
			previousLaunchIndicator.Hide();
	}
	
	public virtual void HidePreviousLaunchIndicator()
	{
		previousLaunchIndicator.Hide();
	}
	
	public virtual void SetPreviousLaunchIndicator(float position, float angle)
	{
		previousLaunchIndicator.Set(position, angle);
	}
	
	public virtual void HintMenuIsDisplayed(bool isShowing) 
	{
		GameMenuIsShowing = isShowing;
	}
	
	/// <summary>
	/// All reporting is skipped for autoplay runs. The form post is the only branch that yields.
	/// </summary>
	public virtual System.Collections.IEnumerator SendInfoToDatabases(int scoreToSend)
	{
		if(!launchData_WasAutoplay)
		{
		if(Flurry.IsInitialized())
		{
			// record level ended event to flurry
			string lvlStr = null;
			// Levels above 20 are grouped in fives: level 23 gives base (22/5)*5 = 20 and "21-25";
			// level 26 gives "26-30".
			if(level_number <= 20)
				lvlStr = "" + (level_number);
			else
			{
				int levelIncr = 5;
				int lvlBase = ((level_number-1)/levelIncr) * levelIncr;
				lvlStr = "" + (lvlBase + 1) + "-" + (lvlBase + levelIncr);
			}
			string Param = ("world:" + WorldNumber + 
							";level:"+ level_number + 
							";jujubees:"+ LocalTofuCounter + 
							";score:" + scoreToSend + 
							";launch_time:" + launchData_Time);
			// The same parameters go to a grouped event and an ungrouped one.
			Flurry.LogEvent("ALevelEnded_" + lvlStr, Param);
			Flurry.LogEvent("LevelEnded", Param);
		}
				
		
		
		string json = " { position:" 	+ launchData_Position + 
						", angle:"		+ launchData_Angle +
						", power:"		+ launchData_Power +
						", time:"		+ launchData_Time +
						", world:" 		+ WorldNumber + 
						", level:" 		+ level_number + 
						", jujubees:"	+ LocalTofuCounter + 
						", score:" 		+ scoreToSend +
						", stars:" 		+ numStarsEarned + " }";
		// Posted on every non-autoplay finish, with launch data from SetLaunchData and the rank
		// from ShowFrame.
		BrameTra.PostEvent("launch", string.Empty, json, BrameTraEventQueue.Spam);

		// Debug-only form post; the coroutine waits until the request finishes.
		if (GameDebug.ShowMonsterLaunchInfo)
		{
			
			// Now create the monster score to submit
			string submitHighScoreURL = "http://dev.gamestudio.example/submithighscore.php";
			
	        WWWForm submitForm = new WWWForm();
	        
			submitForm.AddField("LaunchedPosition", 	launchData_Position.ToString());
			submitForm.AddField("LaunchedAngle", 		launchData_Angle.ToString());
			submitForm.AddField("LaunchedPower", 		launchData_Power.ToString());
			submitForm.AddField("LaunchedTime", 		launchData_Time.ToString());
			submitForm.AddField("JujuBees_Collected", 	MultiTofuCounter);
			submitForm.AddField("JujuBees_ForAwesome", 	AwesomeNumber);
			submitForm.AddField("RedPortalCount",  		RedPortalCount);
			submitForm.AddField("BluePortalCount", 		BluePortalCount);
			submitForm.AddField("device",        iPhoneSettings.generation.ToString());
			submitForm.AddField("build",         NordeniaSystemUtils.GetBuildVersion());
			submitForm.AddField("unity",         Application.unityVersion);
			submitForm.AddField("timestamp",     Utils.GetTimeStamp().ToString());
			submitForm.AddField("GameWorld",     WorldNumber);
			submitForm.AddField("GameLevel",     Application.loadedLevelName);
			submitForm.AddField("GameScore",     scoreToSend);
			submitForm.AddField("LevelNumStars", numStarsEarned);
			
	       	WWW submitHighScoreWWW = new WWW(submitHighScoreURL, submitForm);
			yield return submitHighScoreWWW;
		}
		}
	}
	
	
	/// <summary>
	/// Writes progress once and only for a passed run; UserData is flushed on every call made
	/// before that.
	/// </summary>
	public virtual void Save()
	{
		if(!LevelWasSaved)
		{
			SetLevelScore();
			
			if(saveLevelRank>0)
			{
				LevelWasSaved=true;
				
				
				int tofuScore=200*MultiTofuCounter;
				int timeScore=(int)((TimeLimit-timer<=0 ? 0 : TimeLimit-timer)*100);
				
				Vector3 v=UserData.GetVector3(Application.loadedLevelName);
				
				int TotalScore=timeScore+tofuScore;
				// The first write keeps the higher score; v remains the old record so the gain can
				// be computed.
				UserData.SetVector3(Application.loadedLevelName, new Vector3(1,v.y,Math.Max(TotalScore, v.z)));
				
				int total;
				
				// Only the improvement is added: stored 900 and new 1180 add 280; a lower score
				// adds nothing.
				if(TotalScore>v.z)
				{
					total=UserData.AddToInt("TotalScore", (int)(TotalScore-v.z));
					v.z=TotalScore;
					
					if(AchievementsManager.instance!=null)
					{
						AchievementsManager.instance.UpdateLeaderboardScore(LEADERBOARDNAMES.SCORE,total);
					}
					
					BrameTra.PostEvent("new_high_score", string.Empty, "{level:" + level_number + ", total_score:" + total + "}", BrameTraEventQueue.NonCritical);
				}
				
				{
					int tofuToAdd;
					// Items are added unless this run is autoplay and the hint was already used,
					// so a first autoplay run still counts. With 7 collected and 2 fat: 7 - 2 + 10
					// = 15.
					if((!launchData_WasAutoplay) || (!hintMgr.HasAutoPlayHintBeenUsed()))
					{
						tofuToAdd=LocalTofuCounter;
						tofuToAdd=tofuToAdd-LocalFatTofuCounter+LocalFatTofuCounter*5;					
						UserData.AddToInt("TotalTofu", tofuToAdd);
					}
				}
				
				if(launchData_WasAutoplay)
					hintMgr.MarkAutoPlayHintUsed();
				
				if(!scoreOnce)
				{
					// Holds the rank stored before this save.
					oldScore=(int)v.y;
					scoreOnce=true;
				}
				
				string complete="World_"+WorldNumber+"_"+WorldLevel+"_Complete";
				string completeSum="World_"+WorldNumber+"_"+WorldLevel+"_CompleteSum";
				
				// The world sum grows by rank gains only: stored 1 and new 4 add 3. It therefore
				// totals the best ranks of the world's levels.
				if(saveLevelRank>v.y)
				{
					int rankSum=UserData.GetInt(completeSum);
					rankSum+=(saveLevelRank-(int)v.y);
					
					UserData.SetInt(completeSum, rankSum);
				}
				
				// v.z already holds the new best score if it improved.
				UserData.SetVector3(Application.loadedLevelName, new Vector3(1,Math.Max(v.y, saveLevelRank),v.z));
				
				// An x of 0 means the next level is still locked; unlocking it counts this level
				// as complete once, and levels up to 90 also raise the achievement count.
				if(UserData.GetVector3(NextLevelName).x==0)
				{
					UserData.SetVector3(NextLevelName, new Vector3(1,0,0));
				
					int completeCount=UserData.GetInt(complete);
					++completeCount;
					UserData.SetInt(complete, completeCount);
					
					if(level_number <= 90)
					{
						if(AchievementsManager.instance!=null)
						{
							AchievementsManager.instance.AddCompletedLevelsCount();
						}
					}
				}
				
				int complete_world_count=0; // number of worlds completed
				
				int w11sum=UserData.GetInt("World_1_1_CompleteSum");
				int w12sum=UserData.GetInt("World_1_2_CompleteSum");
				int w13sum=UserData.GetInt("World_1_3_CompleteSum");
				
				int w21sum=UserData.GetInt("World_2_1_CompleteSum");
				int w22sum=UserData.GetInt("World_2_2_CompleteSum");
				int w23sum=UserData.GetInt("World_2_3_CompleteSum");
				
				int w31sum=UserData.GetInt("World_3_1_CompleteSum");
				int w32sum=UserData.GetInt("World_3_2_CompleteSum");
				int w33sum=UserData.GetInt("World_3_3_CompleteSum");
				int w41sum=UserData.GetInt("World_4_1_CompleteSum");
				int w51sum=UserData.GetInt("World_5_1_CompleteSum");
				int w52sum=UserData.GetInt("World_5_2_CompleteSum");
				
				// A world counts when its sum is exactly 40. Only worlds 1-1 to 3-3 add to
				// complete_world_count, so all nine are needed for the all-levels achievement.
				if(w11sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_1_1);
					complete_world_count++;
				}
				
				if(w12sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_1_2);
					complete_world_count++;
				}
				
				if(w13sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_1_3);
					complete_world_count++;
				}
				
				if(w21sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_2_1);
					complete_world_count++;
				}
				
				if(w22sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_2_2);
					complete_world_count++;
				}
				
				if(w23sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_2_3);
					complete_world_count++;
				}
				
				if(w31sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_3_1);
					complete_world_count++;
				}
				
				if(w32sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_3_2);
					complete_world_count++;
				}
				
				if(w33sum==40)
				{
					if(AchievementsManager.instance)
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_3_3);
					complete_world_count++;
				}
				
				if(w41sum==40)
				{
					if(AchievementsManager.instance!=null)
					{
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_4_1);
					}
				}
				
				if(w51sum==40)
				{
					if(AchievementsManager.instance!=null)
					{
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_5_1);
					}
				}
				
				if(w52sum==40)
				{
					if(AchievementsManager.instance!=null)
					{
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_5_2);
					}
				}
				
				if(complete_world_count==9)
				{
					if(AchievementsManager.instance!=null)
					{
						AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_ALL_LEVELS);
					}
				}
				
				// Rank-average achievements need the stored score of "world_3_3_10" to reach its
				// target.
				Vector3 evolve_vect=UserData.GetVector3("world_3_3_10");
				
				if(evolve_vect.z>=level90Target)
				{
					int suma=w11sum+w12sum+w13sum+w21sum+w22sum+w23sum+w31sum+w32sum+w33sum;
					// Integer division: a sum of 280 gives 3, 269 gives 2.
					suma=suma/90;
					
					if(AchievementsManager.instance!=null)
					{
						if(suma>=3 && UserData.GetInt("All_Levels_Superowo")==0)
						{
							AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.ALL_LEVELS_3_STARS);
						}
						
						if(suma>=2 && UserData.GetInt("2_starsaa")==0)
						{
							AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.ALL_LEVELS_2_STARS);
						}
						
						if(suma>=1 && UserData.GetInt("Just_Fineaa")==0)
						{
							AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTNAMES.ALL_LEVELS);
						}
					}
				}
			}
			
			UserData.Flush();
		}
	}
	
	/// <summary>
	/// Leaves saveLevelRank untouched below the target; the branch order matches ShowFrame.
	/// </summary>
	public virtual void SetLevelScore()
	{
		if(LocalTofuCounter>=targetNumber)
		{
			if(MultiTofuCounter>=AwesomeNumber)
			{
				saveLevelRank=4;
			}
			else if(LocalTofuCounter==targetNumber)
			{
				saveLevelRank=1;
			}
			else if(LocalTofuCounter==AllTofusNumber)
			{
				saveLevelRank=3;
			}
			else 
			{
				saveLevelRank=2;
			}
		}
	}
	
	public virtual void SendHighScoreToFaceBook()
	{
		if(AchievementsManager.instance!=null)
		{
			string txt = "Level " + level_number;
			
			// E.g. "New High Score on Level 12: 1180!".
			string message = "New High Score on " + txt + ": " + points_score.score + "!";
			
			AchievementsManager.instance.PostScoreInfoToFacebook(message);
		}
	}
}
