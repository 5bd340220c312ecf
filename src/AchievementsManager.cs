/*
 * Tracks achievement unlocks, pending leaderboard scores and unlocked level packs, and saves them
 * as newline-separated text in UserData. It uploads them to Game Center on iOS or OpenFeint on
 * Android, one item at a time, from Update. Start wires the platform callbacks, loads the
 * identifier lines from achievements.csv, allocates the tables, restores the saved state and sets
 * up Facebook and the store product ids; methods that touch those tables depend on Start having
 * run. Unlocking an achievement queues a popup texture that Update slides in from the top of the
 * screen, marks the achievement for upload and may post to Facebook. Purchases go through StoreKit
 * or Google IAB, and their callbacks grant the item, save, and call the buyer's callback once.
 */
using System;
using System.Collections;
using UnityEngine;        // Base Unity Namespace
using UnityScript.Lang;

using Boo.Lang;

/// <summary>
/// Values are used as indexes into ScoresToPost and LeaderboardNames, so SCORE is slot 1; slot 0
/// only gets a value if NONE is passed to UpdateLeaderboardScore.
/// </summary>
public enum LEADERBOARDNAMES
{
	NONE,
	SCORE
};

[Serializable]
public class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it stays null until Start has run.
	/// </summary>
	public static AchievementsManager instance;
	
	/// <summary>
	/// Indexed by ACHIEVEMENTS value; true means unlocked on this device.
	/// </summary>
	bool[] AchievementsTable;
	/// <summary>
	/// True for achievements that are unlocked but not yet confirmed by the online service;
	/// SendAwaitingAchievementsAndScores clears entries as uploads succeed.
	/// </summary>
	bool[] AwaitingAchievementsTable;
	int CompletedMainGameAchievementsCount;
	/// <summary>
	/// Raised on each AddAwaitingAchievement call and lowered when an awaiting entry is cleared;
	/// the upload loop only scans the table while this is above zero.
	/// </summary>
	int AwaitingAchievementsCount;
	
	/// <summary>
	/// Maps achievement index to its raw csv line. The fields are split on '|': field 0 is the key
	/// used for the Game Center id and the popup texture, field 1 is the OpenFeint id, fields 2, 3
	/// and 4 are the Facebook caption, message and image link, and a "+" in field 5 enables
	/// auto-posting.
	/// </summary>
	Hashtable AchievementsGCIdentifiers;
	/// <summary>
	/// Prefix joined to field 0 to form the Game Center achievement id.
	/// </summary>
	string AchievementsGCIdentifierPrepend;
	
	/// <summary>
	/// FIFO of texture names; Update shows the front entry and removes it.
	/// </summary>
	UnityScript.Lang.Array PopUps;
	/// <summary>
	/// -1 means no iOS upload is in flight; any other value is the index waiting for the Game
	/// Center callback, which keeps achievement uploads to one at a time.
	/// </summary>
	int CurrentSentAchievementNumber = -1;
	/// <summary>
	/// Same scheme as CurrentSentAchievementNumber, but holding a leaderboard index.
	/// </summary>
	int CurrentSentScore = -1;
	
	/// <summary>
	/// While set, StorePurchaseSuccessful skips its thank-you popup.
	/// </summary>
	bool IsRestoringPurchases;
	
	/// <summary>
	/// Store ids in PRODUCTS name order. StorePurchaseSuccessful and BuyProduct index it by the
	/// PRODUCTS value, so the enum values must run 0, 1, 2… in declaration order.
	/// </summary>
	UnityScript.Lang.Array ProductsArray;
	/// <summary>
	/// Set only when BuyProduct starts a purchase; StorePurchaseSuccessful or NoPurchase calls it
	/// once and then clears it.
	/// </summary>
	ICallable buyProductCallback;
	
	
	GameObject CurrentPopUp;
	bool CanTakeNextPopUp;
	/// <summary>
	/// Peak downward travel of the popup, in world units, reached when the sine phase hits π/2.
	/// </summary>
	float MoveDist = 16f;
	/// <summary>
	/// MoveTimer advances by deltaTime / MoveTime, so a full π of phase takes about 6.3 seconds
	/// with the value 2.
	/// </summary>
	float MoveTime = 2f;
	/// <summary>
	/// Phase of the popup animation, from 0 up to π.
	/// </summary>
	float MoveTimer;
	/// <summary>
	/// Sine offset applied on the previous frame; each frame moves the popup by the difference, not
	/// by the total.
	/// </summary>
	float LastValue;
	
	/// <summary>
	/// Gates automatic Facebook posts of achievements; it is saved and loaded with the rest of the
	/// state.
	/// </summary>
	bool SecretSendToFacebook = true;
	bool SecretSendToTwitter = true;
	
	
	/// <summary>
	/// Unity's built-in plane mesh is 10 units across, so a scale of popupWidth / 10 makes it
	/// popupWidth wide.
	/// </summary>
	static float DefaultPlaneWidth = 10f;		//they are squares so this should be the same for both axis
	static float DefaultPlaneHeight = 10f;
	
	/// <summary>
	/// Fraction of the visible screen width the popup spans; 0.5 gives half the width.
	/// </summary>
	public float RatioOfPopupWidthToScreenWidth = 0.5f;
	
	//use this to change the plane
	public GameObject AchievementPlanePrefab;
	
	
	/// <summary>
	/// Sets the size of LevelPacks and the number of pack lines that SaveState writes and LoadState
	/// reads, so changing it changes the save layout.
	/// </summary>
	static int MaxLevelPacks = 254;				//this means we can have 254 sets of levels with achievements
	bool[] LevelPacks;
	int CompletedLevelsCount;
	
	/// <summary>
	/// Copied from the last SendFacebookMessage call so that FacebookPostSuccess knows whether to
	/// count that post.
	/// </summary>
	bool LastFacebookPostCountsTowardsSocialScore;
	
	/// <summary>
	/// Holds TotalTofu between ResetAll and AfterResetAllData.
	/// </summary>
	int tmpTofuForReset;
	
	//leaderboards
	static int NumLeaderboards = 2;
	/// <summary>
	/// Pending score per leaderboard; 0 means nothing to send, so only positive scores are ever
	/// uploaded.
	/// </summary>
	int[] ScoresToPost;
	string[] LeaderboardNames;
	
	/// <summary>
	/// Updated by the Google IAB billing-supported event; BuyProduct and CheckForProductsToRestore
	/// refuse to start while it is false.
	/// </summary>
	bool GoogleIABIsAvailable;
	/// <summary>
	/// Tells Update to start the billing check once the internet is reachable.
	/// </summary>
	bool GoogleIABRestart;
	bool IsiOSCompatible;
	bool IsAndroidCompatible;
	
	bool UsingGoogleIAB;
	bool SkipIAPProgressDialog;
	/// <summary>
	/// True only on Google IAB builds, so iOS purchases show no result popups here.
	/// </summary>
	bool ShowPurchaseResultsPopup;
	
	bool BuildSupportsIAP;
	OpenFeintFacade OpenFeintAndroid;
	
	public void Awake()
	{
		// Both flags are false in the editor and on other platforms, which turns most online calls
		// into no-ops.
		IsiOSCompatible = Application.platform == RuntimePlatform.IPhonePlayer;
		IsAndroidCompatible = Application.platform == RuntimePlatform.Android;
	}
	
	public void Start()
	{
		ConfigData amgrConfig = ConfigData.GetRootConfig("amgr");
		ConfigData leaderboardsConfig = amgrConfig.GetSubConfig("leaderboards");
		// Picks the leaderboard sub-config whose key is the enum name "SCORE".
		ConfigData leaderboardConfig = leaderboardsConfig.GetSubConfig("leaderboard", LEADERBOARDNAMES.SCORE.ToString());
				
		//Assign functions that native iphone code can call
		if( IsiOSCompatible )
		{
			BuildSupportsIAP = true;
			// The lambdas drop the event's result argument and go to the shared handlers.
			GameCenterManager.reportAchievementFinished += (result) => AchievementReported();
			GameCenterManager.reportAchievementFailed += AchievementReportFailed;
			GameCenterManager.reportScoreFinished += (result) => ScoreReported();
			GameCenterManager.reportScoreFailed += ScoreReportFailed;
			
			SocialNetworkingManager.facebookDialogCompleted += FacebookPostSuccess_IOS;
			SocialNetworkingManager.facebookLogin += FacebookLogin_IOS;
			StoreKitManager.purchaseSuccessful += StorePurchaseSuccessful_IOS;
			StoreKitManager.purchaseFailed += StorePurchaseFailed_IOS;
			StoreKitManager.purchaseCancelled += StorePurchaseCancelled_IOS;
		} 
		
		if( IsAndroidCompatible )
		{
			FacebookAndroidManager.dialogDidSucceedEvent += FacebookPostSuccess_Android;	
			FacebookAndroidManager.authDidSucceedEvent += FacebookLogin_Android;
			
			// Only Google-distributed Android builds get IAP; other Android builds keep
			// BuildSupportsIAP false.
			if( DeviceInfo.AppDistributor == AppDistributor.Google )
			{
				UsingGoogleIAB = true;
				BuildSupportsIAP = true;
				ShowPurchaseResultsPopup = true;

				IABAndroidManager.billingSupportedEvent += CheckBillingIsAvailable_GoogleIAB;
				IABAndroidManager.purchaseSucceededEvent += StorePurchaseSuccessful_GoogleIAB;
				IABAndroidManager.purchaseFailedEvent += StorePurchaseFailed_GoogleIAB;
				// The cancel event's argument is dropped; it is routed into the same no-purchase
				// path as a failure.
				IABAndroidManager.purchaseCancelledEvent += (result) => StorePurchaseCancelled_GoogleIAB();	//equivalent of an error
				IABAndroidManager.transactionsRestoredEvent += RestorePurchasesSuceeded_GoogleIAB;
				IABAndroidManager.transactionRestoreFailedEvent += RestorePurchasesFailed_GoogleIAB;
			}
			
			//create the openfeint class
			OpenFeintAndroid = new OpenFeintFacade();
		}
		
		//id info for the score leaderboard
		LeaderboardNames = new string[NumLeaderboards];
		
		// On platforms other than iOS and Android the SCORE name stays null.
		if( IsiOSCompatible )
			LeaderboardNames[(int)LEADERBOARDNAMES.SCORE] = leaderboardConfig.GetString("gcid");
		
		if( IsAndroidCompatible )
			LeaderboardNames[(int)LEADERBOARDNAMES.SCORE] = leaderboardConfig.GetString("ofid");
		
		//Init the Achievements identification
		AchievementsGCIdentifiers = new Hashtable();
		// Needs the Hashtable allocated on the line above.
		InitializeAchievementsIdentifiers();	//Load the Identifiers from csv/text file
		
		//init variables
		instance = FindObjectOfType(typeof(AchievementsManager)) as AchievementsManager;
		// Keeps this manager and its queues alive across scene loads.
		DontDestroyOnLoad (this);
		
		//setup achievements
		AchievementsTable = new bool[(int)ACHIEVEMENTS.ACHIEVEMENT_MAX];
		AwaitingAchievementsTable = new bool[(int)ACHIEVEMENTS.ACHIEVEMENT_MAX];
		
		//setup levelpacks
		LevelPacks = new bool[MaxLevelPacks];
		
		//setup leaderboards
		ScoresToPost = new int[NumLeaderboards];

		CompletedMainGameAchievementsCount = 0;
		
		PopUps = new UnityScript.Lang.Array();
		CurrentPopUp = null;
		CanTakeNextPopUp = true;
		
		//load product ids
		ProductsArray = new UnityScript.Lang.Array();
	
		// Order matters: LoadState fills the arrays allocated above, and InitStoreStuff pushes
		// into the ProductsArray created just before.
		LoadState();
		InitSocialStuff();
		InitStoreStuff();
	}
	
	public void InitStoreStuff()
	{
		ConfigData iapConfig = ConfigData.GetRootConfig("amgr").GetSubConfig("store");
		ConfigData itemsConfig = iapConfig.GetSubConfig("items");
	
		// Names come in declaration order, so entry i of ProductsArray holds the id of the i-th
		// product.
		string[] PRODUCTLIST = System.Enum.GetNames(typeof(PRODUCTS));
		for( int i = 0; i < PRODUCTLIST.Length; i++ )
		{
			ConfigData pConfig = itemsConfig.GetSubConfig("item", PRODUCTLIST[i]);
			
			// Each platform reads a different id field; elsewhere "notset" keeps the positions
			// aligned.
			if( IsiOSCompatible )
				ProductsArray.Push(pConfig.GetString("appleid"));
			else if( IsAndroidCompatible )
				ProductsArray.Push(pConfig.GetString("googleid"));
			else				//a non android nor iphone based game
				ProductsArray.Push("notset");
		}
		
		if( IsAndroidCompatible && UsingGoogleIAB )
		{
			//get public key
			IABAndroid.init(iapConfig.GetSubConfig("googleiab").GetString("publickey"));
			
			// The billing check itself is started from Update once a connection exists.
			GoogleIABRestart = true;
		}
	}
	
	public void InitSocialStuff()
	{
		//init facebook with the particular app id for your app
		ConfigData FBConfig = ConfigData.GetRootConfig("facebook");
		string FBAppID = FBConfig.GetString("appid");
	
		InitFacebook(FBAppID);
		
		if( IsiOSCompatible )
		{
			// Authentication is only attempted when Game Center reports it is available.
			if( GameCenterBinding.isGameCenterAvailable() )
				GameCenterBinding.authenticateLocalPlayer();
		}
	}
	
	/// <summary>
	/// Returns true when not on Android or when OpenFeint is already initialized. The call that
	/// starts initialization returns false, so callers such as ViewAchievements act on a later
	/// call. Initialization needs the internet and a non-empty "openfeint" config.
	/// </summary>
	public bool CheckOrInitializeOpenFeint()
	{
		bool retVal = true;
		
		if( IsAndroidCompatible )
		{
			if( !OpenFeintAndroid.isInitialized() )
			{
				retVal = false;
				
				if( Application.internetReachability != NetworkReachability.NotReachable )
				{
					ConfigData ofconfig = ConfigData.GetRootConfig("amgr").GetSubConfig("openfeint");
					
					//only do this if we've got a non-empty valid config
					if( !ofconfig.IsEmpty )
						OpenFeintAndroid.Init(ofconfig.GetString("title"), ofconfig.GetString("key"), ofconfig.GetString("secret"), ofconfig.GetString("id"), 0);
				}
			}
		}
		
		return retVal;
	}
	
	public void InformAboutMissingConnection()
	{
		PopupMgr.ShowPopup("Connection Error!","Internet is currently unavailable.\nPlease try again later...", PopupMgrStyle.oops);
	}
	
//LevelPackCompletionData
	public int GetCompletedLevelsCount()
	{
		return CompletedLevelsCount;
	}
	
	public void AddCompletedLevelsCount()
	{
		CompletedLevelsCount++;
	}
	
	/// <summary>
	/// Clears the in-memory tables without saving, and leaves LevelPacks and CompletedLevelsCount's
	/// saved form untouched. Call AfterResetAllData afterwards to persist the cleared state and
	/// restore TotalTofu.
	/// </summary>
	public void ResetAll()
	{
		AchievementsTable = new bool[(int)ACHIEVEMENTS.ACHIEVEMENT_MAX];
		AwaitingAchievementsTable = new bool[(int)ACHIEVEMENTS.ACHIEVEMENT_MAX];
		ScoresToPost = new int[NumLeaderboards];
		
		CompletedLevelsCount = 0;
		CompletedMainGameAchievementsCount = 0;
		AwaitingAchievementsCount = 0;
		
		CurrentSentAchievementNumber = -1;
		CurrentSentScore = -1;
		
		PopUps = new UnityScript.Lang.Array();
		
		SecretSendToFacebook = true;
		SecretSendToTwitter = true;
		
		//keep the tofu so it can be reapplied after the reset
		tmpTofuForReset = UserData.GetInt("TotalTofu");
	}
	
	public void AfterResetAllData()
	{
		// Writes the cleared tables first; TotalTofu is then set back, so the value captured in
		// ResetAll survives.
		SaveState();
		
		//reapply the kept tofu
		UserData.SetInt("TotalTofu",tmpTofuForReset);	
		tmpTofuForReset = 0;
	}
	
	//call when appropriate to set an achievement of the number
	public void SetAchievementCompleted(int number)
	{
		if( number >= (int)ACHIEVEMENTS.ACHIEVEMENT_MAX )
			Debug.Log("Achievement number is too high");
		
		// Only the first completion counts, posts and saves; repeat calls skip this block.
		if( !IsAchievementCompleted(number) )
		{
			AchievementsTable[number] = true;	//set the achievement
			
			if( IsMainGameAchievement(number) )
				CompletedMainGameAchievementsCount++;
			
			PostAchievement(number);
			SaveState();
		}
		
		// Indexes 0–45 make 46 main-game achievements, so a count of 45 means one is left and the
		// meta achievement is granted. For the nested call to stop recursing, that achievement
		// must itself be a main-game index so that unlocking it raises the count to 46.
		if( CompletedMainGameAchievementsCount == 46 - 1 )		//ensure this is the last needed to complete
			SetAchievementCompleted(ACHIEVEMENTS.MOONIACS_MANIAC);
	}
	
	//for completing bonus packs
	public bool IsMainGameAchievement(int achievementNumber)
	{
		// Indexes below 46 count toward the main-game total used by SetAchievementCompleted.
		if( achievementNumber < 46 )
			return true;
			
		return false;
	}
	
	public bool IsAchievementCompleted(int number)
	{
		if( number >= (int)ACHIEVEMENTS.ACHIEVEMENT_MAX )
		{
			Debug.Log("Achievement number is too high");
		}
		
		return AchievementsTable[number];
	}
	
	public void SetAchievementCompleted(ACHIEVEMENTS number) { SetAchievementCompleted((int)number); }
	public void SetAchievementCompleted(ACHIEVEMENTNAMES number) { SetAchievementCompleted((int)number); }
	public bool IsAchievementCompleted(ACHIEVEMENTS number) { return IsAchievementCompleted((int)number); }
	
	public void PostAchievement(int number)
	{
		string achievementInfoData = AchievementsGCIdentifiers[number] as string;
		// Splits the csv line into its '|' fields; field 0 is used below as the event id and as
		// the texture name.
		string[] nameAndData = achievementInfoData.Split(Convert.ToChar("|"));
		string key = nameAndData[0];
		
		string tex = key;
			
		// The key is placed unquoted into the JSON-like event body.
		BrameTra.PostEvent("achievement", string.Empty, "{ event_id : " + key + "}", BrameTraEventQueue.Critical);
			
		// The popup texture is the key plus "_HD"; for a key "ach_a" Update loads the Resources
		// texture "ach_a_HD".
		tex += "_HD";
			
		// The in-game popup is skipped only on Android when an OpenFeint user is logged in.
		if( !IsAndroidCompatible || (IsAndroidCompatible && !OpenFeintAndroid.isUserLoggedIn()) )
		{
			AddPopUp(tex);
		}
		
		// Queued for upload whether or not the popup is shown.
		AddAwaitingAchievement(number);
		
		if (IsFacebookLoggedIn() && SecretSendToFacebook)
		{
		   // Auto-posting needs at least six fields with "+" in field 5. It posts without a dialog
		   // and does not count toward the social-post achievements.
		   if (nameAndData.Length > 5 && nameAndData[5] == "+")
		   {
		      SendFacebookMessage(nameAndData[3], nameAndData[4], nameAndData[2], false, false);
		   }
		}
	}
	
	//queue the achievement to be sent to the online service
	public void AddAwaitingAchievement(int number)
	{
		// SendAwaitingAchievementsAndScores, called from Update, drains this queue.
		AwaitingAchievementsTable[number] = true;
		AwaitingAchievementsCount++;
	}

	
	//called on update to constantly try to send achievements and scores
	public void SendAwaitingAchievementsAndScores()
	{
		//no internet, no can do!!
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return;
		}
		
		//no gamecenter, no can do!
		if( IsiOSCompatible )
		{
			// Returns until the player is authenticated; nothing is dropped, so the queue is sent
			// later.
			if( !GameCenterBinding.isGameCenterAvailable() || !GameCenterBinding.isPlayerAuthenticated() )
			{
				return;
			}
		}
		
		//no openfeint, no can do
		if( IsAndroidCompatible )
		{
			if( !OpenFeintAndroid.isUserLoggedIn() )
			{
				return;
			}
		}
		
		int i;
		// A new achievement is only picked while nothing is in flight, and the table is scanned in
		// index order.
		if( AwaitingAchievementsCount > 0 && CurrentSentAchievementNumber == -1 )
		{
			//send 1 at a time until we have no more.
			for( i = 0; i < AwaitingAchievementsTable.Length; i++ )
			{
				if( AwaitingAchievementsTable[i] )
				{
					string achievementInfoData = AchievementsGCIdentifiers[i] as string;
					string[] nameAndData = achievementInfoData.Split(Convert.ToChar("|"));
					
					if( IsiOSCompatible )
					{
						CurrentSentAchievementNumber = i;
						
						// Reports 100 percent on Game Center. The entry stays awaiting until
						// AchievementReported confirms it.
						GameCenterBinding.reportAchievement(AchievementsGCIdentifierPrepend + nameAndData[0], 100f);
					}
					
					if( IsAndroidCompatible )
					{
						// Field 1 must parse as an integer. OpenFeint gets no confirmation
						// callback here, so the entry is cleared as soon as it is submitted.
						int achid = int.Parse(nameAndData[1]);
						OpenFeintAndroid.SubmitAchievement(achid);
						
						AwaitingAchievementsTable[i] = false;
						AwaitingAchievementsCount--;
					}
					break;
				}
			}
		}
		else if( CurrentSentScore == -1)
		{
			for( i = 0; i < NumLeaderboards; i++ )
			{
				// Scores of 0 or below are treated as nothing pending.
				if( ScoresToPost[i] > 0 )
				{
					if( IsiOSCompatible )
					{
						CurrentSentScore = i;
						
						//send the score, cleared once it is confirmed
						GameCenterBinding.reportScore(ScoresToPost[i], LeaderboardNames[i]);
					}
					
					if( IsAndroidCompatible )					
					{
						OpenFeintAndroid.SubmitScore(LeaderboardNames[i], ScoresToPost[i]);
						
						// Cleared right away on Android, as with achievements.
						ScoresToPost[i] = 0;
					}
					break;
				}
			}
		}
	}
	
	//both these functions are called by the native iphone code
	public void AchievementReported()
	{
		// The -1 check ignores callbacks that arrive with no upload in flight.
		if( CurrentSentAchievementNumber > -1 )
		{
			//clear this achievement from the awaiting queue
			AwaitingAchievementsTable[CurrentSentAchievementNumber] = false; 
			AwaitingAchievementsCount--;
			CurrentSentAchievementNumber = -1;
		}
	}
	
	//the achievement couldn't be sent, so don't clear it
	public void AchievementReportFailed(string err)
	{
		//ignore, but unsend... picked up on the next update
		CurrentSentAchievementNumber = -1;
	}
	
	public void ScoreReported()
	{
		if( CurrentSentScore > -1 )
		{
			// Clears the slot that was sent; a new score set while the upload was in flight would
			// also be cleared here.
			ScoresToPost[CurrentSentScore] = 0;		//reset this
			CurrentSentScore = -1;
		}
	}
	
	public void ScoreReportFailed(string err)
	{
		//ignore, but unsend... picked up on the next update
		CurrentSentScore = -1;
	}
	
	//Save all the achievement data
	public void SaveState ()
	{
		// The layout is: achievement count N, N unlock flags, the main-game count, N again, N
		// awaiting flags, the awaiting count, the Facebook flag, 254 pack flags and 2 scores, one
		// per line. With N achievements that makes 2N + 261 values. LoadState reads them back in
		// the same order, so both methods must change together.
		bool IS_UNLOCKED = true;
		
		string saveData = "";
			
		int numAchievements = AchievementsTable.Length;
		saveData += string.Empty + numAchievements + "\n";
		
		for( int i = 0; i < AchievementsTable.Length; i++ )
			saveData += string.Empty + ((AchievementsTable[i] == IS_UNLOCKED) ? 1 : 0) + "\n";
		
		saveData += string.Empty + CompletedMainGameAchievementsCount + "\n";
		
		saveData += string.Empty + numAchievements + "\n";
		for( int i = 0; i < AwaitingAchievementsTable.Length; i++ )
			saveData += string.Empty + ((AwaitingAchievementsTable[i] == IS_UNLOCKED) ? 1 : 0) + "\n";
		
		saveData += string.Empty + AwaitingAchievementsCount + "\n";
		saveData += (SecretSendToFacebook ? "1" : "0") + "\n";
		
		for( int i = 0; i < LevelPacks.Length; i++ )
			saveData += string.Empty + ((LevelPacks[i] == IS_UNLOCKED) ? 1 : 0) + "\n";
		
		for( int i = 0; i < NumLeaderboards; i++ )
			saveData += string.Empty + ScoresToPost[i] + "\n";
		
		// Stored under one key; every value ends with "\n", so splitting gives one trailing empty
		// element.
		UserData.SetString("AchievementsSav5",saveData);
			
		Debug.Log("AchievementManager: Saved");
	}
	
	//Load the saved achievement data
	public void LoadState ()
	{
		Debug.Log("loading start");
		
		string loadData = UserData.GetString("AchievementsSav5");
		
		// Parses the SaveState layout by walking a single index through the split lines.
		string[] split = loadData.Split(Convert.ToChar("\n"));
		
		// With more than one element, a save exists; otherwise the defaults set in Start remain.
		if( split.Length > 1 )
		{
			int idx = 0;
			// The achievement count comes from the saved data, while the pack count below comes
			// from MaxLevelPacks.
			int numAchs = UnityBuiltins.parseInt(split[idx]);
			idx++;

			int i = 0;
			int val = 0;
			for( i = 0; i < numAchs; i++ )
			{
				val = UnityBuiltins.parseInt(split[idx]);
				AchievementsTable[i] = (val == 0) ? false : true;
				idx++;
			}
			
			// The counters are restored as saved, not recounted from the flags.
			CompletedMainGameAchievementsCount = UnityBuiltins.parseInt(split[idx]);
			idx++;

			numAchs = UnityBuiltins.parseInt(split[idx]);
			idx++;
			//do this for awaiting achievements
			for( i = 0; i < numAchs; i++ )
			{
				val = UnityBuiltins.parseInt(split[idx]);
				AwaitingAchievementsTable[i] = (val == 0) ? false : true;
				idx++;
			}
			
			AwaitingAchievementsCount = UnityBuiltins.parseInt(split[idx]);
			idx++;
		
			val = UnityBuiltins.parseInt(split[idx]);
			SecretSendToFacebook = (val == 0) ? false : true;
			idx++;
			
			for( i = 0; i < MaxLevelPacks; i++ )
			{
				val = UnityBuiltins.parseInt(split[idx]);
				LevelPacks[i] = (val == 0) ? false : true;
				idx++;
			}
			
			// Restored pending scores are uploaded by Update like fresh ones.
			for( i = 0; i < NumLeaderboards; i++ )
			{
				val = UnityBuiltins.parseInt(split[idx]);
				ScoresToPost[i] = val;
				idx++;
			}
		}
	}
	
	//we need an achievements.csv file in the resources folder

	public void InitializeAchievementsIdentifiers()
	{
		// Line i of achievements.csv becomes the identifier line for achievement i.
		AchievementsGCIdentifierPrepend = ConfigData.GetRootConfig("amgr").GetSubConfig("achievements").GetString("gcid_prepend");
		
		string data = Utils.LoadTextFromResources("achievements.csv");
		
		if( data != null )
		{
			string[] lines = data.Split(Convert.ToChar("\n"));
			
			// Every index from 0 to ACHIEVEMENT_MAX - 1 gets an entry; missing or empty lines are
			// stored as an empty string.
			for( int i = 0; i < (int)ACHIEVEMENTS.ACHIEVEMENT_MAX; i++ )
			{
				if( i <= lines.Length-1 && lines[i] != null && lines[i] != string.Empty )
				{
					AchievementsGCIdentifiers.Add(i, (string.Empty + lines[i]));
				}
				else
				{
					AchievementsGCIdentifiers.Add(i, string.Empty);
				}	
			}
		}
		else
		{
			// If the file fails to load, the Hashtable stays empty and later lookups find no
			// lines.
			Debug.LogError("Could not load achievements file!  Bad things will happen...");
		}
	}
	
	public void AddPopUp(string tex)
	{
		Debug.Log(tex);
		// The name is resolved to a texture only when Update takes it from the front of the queue.
		PopUps.Push(tex);
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// Starts one billing check per InitStoreStuff call, once a connection exists; the result
		// arrives via CheckBillingIsAvailable_GoogleIAB.
		if (UsingGoogleIAB && GoogleIABRestart)
		{
			//if connection...
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				IABAndroid.startCheckBillingAvailableRequest();
				
				GoogleIABRestart = false;
			}
		}
		
		
		SendAwaitingAchievementsAndScores();
		
		
		// Only one popup is on screen at a time; queued ones wait until the current one is
		// destroyed.
		if( CurrentPopUp || PopUps.Count > 0 )
		{
			// popupHeight is popupWidth divided by this fixed aspect ratio.
			float Ratio = 6.095238f;
			// An orthographic camera shows 2 × size × aspect world units across; with size 5 and
			// aspect 1.5 that is 15, giving a 7.5-wide popup about 1.23 high.
			float width = Camera.main.orthographicSize * Camera.main.aspect * 2;
			
			float popupWidth = width * RatioOfPopupWidthToScreenWidth;
			float popupHeight = popupWidth / Ratio;
			
			if( CurrentPopUp )
			{
				// Runs for half a sine period: the offset rises to MoveDist at π/2 and falls back
				// to 0 at π.
				if( MoveTimer < Mathf.PI )
				{
					float yVal = Camera.main.orthographicSize - popupHeight /2 - 1;
				
					MoveTimer += Time.deltaTime/MoveTime;
					
					float sine = Mathf.Sin(MoveTimer) * MoveDist;
				
					// Moves down by the change in the sine since last frame, so the popup descends
					// and then returns. For example, after one second the phase is 0.5 and the
					// total drop is sin(0.5) × 16 ≈ 7.67.
					float yMove = CurrentPopUp.transform.position.y - (sine - LastValue);
					Vector3 position = CurrentPopUp.transform.position;
					position.y = yMove;
					CurrentPopUp.transform.position = position;
				
					Vector3 localPosition = CurrentPopUp.transform.localPosition;
					// Local y may not go below yVal, a point just inside the top edge, so the
					// popup holds there while the sine is high.
					localPosition.y = Mathf.Max(CurrentPopUp.transform.localPosition.y, yVal);
					CurrentPopUp.transform.localPosition = localPosition;
				
					LastValue = sine;
				}
				else 		//once its done... clean it up...
				{
					// The next queued popup is created on a later frame, after this one is gone.
					DestroyObject(CurrentPopUp);
					CurrentPopUp = null;
				}
			}
			else if( PopUps.Count > 0 && !CurrentPopUp )
			{
				// Reached only when no popup exists, so the queue front is shown next.
				CurrentPopUp = Instantiate(AchievementPlanePrefab) as GameObject;
				//load the image from the resources file... named the same as the achievement IDs
				CurrentPopUp.renderer.material.mainTexture = Resources.Load(PopUps[0] as string, typeof(Texture2D)) as Texture2D;
				
				Vector3 startPosition = CurrentPopUp.transform.position;
				startPosition.z = 1;
				CurrentPopUp.transform.position = startPosition;
				
				//start just above the top of the screen
				startPosition = CurrentPopUp.transform.position;
				// Starts fully above the visible area, at half its height plus one unit past the
				// top edge.
				startPosition.y = Camera.main.orthographicSize + popupHeight /2 + 1;
				CurrentPopUp.transform.position = startPosition;
				
				Vector3 scale = CurrentPopUp.transform.localScale;
				// The plane mesh lies in its local XZ plane, so x sets the width and z sets the
				// height.
				scale.x = popupWidth / DefaultPlaneWidth;
				CurrentPopUp.transform.localScale = scale;
				
				scale = CurrentPopUp.transform.localScale;
				scale.z = popupHeight / DefaultPlaneHeight;
				CurrentPopUp.transform.localScale = scale;

				CurrentPopUp.transform.localRotation = Quaternion.Euler(90,180,0);
				
				//order plane as a child so that it moves along with the camera...
				Utils.AttachLocal(Camera.main.transform, CurrentPopUp.transform);
				
				PopUps.RemoveAt(0);
				
				CanTakeNextPopUp = false;
				
				// Resets the animation state for the new popup.
				MoveTimer = 0;
				LastValue = 0;
			}
		}
	}
	
	//display the achievements window of the online service
	public bool ViewAchievements()
	{
		// Returns true only when a service UI was opened. On iOS an unauthenticated player
		// triggers a login instead and false is returned.
		bool success = false;
		
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			if( IsiOSCompatible && GameCenterBinding.isGameCenterAvailable() )
			{
				if( GameCenterBinding.isPlayerAuthenticated() )
				{
					GameCenterBinding.showAchievements();
					success = true;
				}
				else
					GameCenterBinding.authenticateLocalPlayer();
			}
			
			// The first call on Android may only start OpenFeint initialization and return false.
			if( IsAndroidCompatible && CheckOrInitializeOpenFeint() )
			{
				OpenFeintAndroid.LaunchAchievements();
				success = true;
			}
		}
		else
		{
			string servName = "Service";
			if( IsiOSCompatible )
				servName = "Game Center";
			if( IsAndroidCompatible )
				servName = "OpenFeint";
			
			PopupMgr.ShowPopup("Connection Error!", servName + " is currently unavailable.\nPlease try again later...",PopupMgrStyle.oops);
		}
		
		return success;
	}
	
	//store an updated value to the data of this leaderboard
	public void UpdateLeaderboardScore(LEADERBOARDNAMES leaderboardName, int score)
	{
		// Overwrites any pending value for that leaderboard; it is uploaded on a later Update and
		// saved only when SaveState next runs.
		ScoresToPost[(int)leaderboardName] = score;
	}
	
	/// <summary>
	/// Same flow as ViewAchievements, opening the all-time leaderboard.
	/// </summary>
	public bool ViewLeaderboards()
	{
		bool success = false;
		
		//check for internet connection
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			if( IsiOSCompatible && GameCenterBinding.isGameCenterAvailable() )
			{
				if( GameCenterBinding.isPlayerAuthenticated() )
				{
					GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
					success = true;
				}
				else
				{
					GameCenterBinding.authenticateLocalPlayer();
				}
			}
					
			
			if( IsAndroidCompatible && CheckOrInitializeOpenFeint() )
			{
				OpenFeintAndroid.LaunchLeaderboards();
				success = true;
			}
		}
		else
		{
			string servName = "Service";
			if( IsiOSCompatible )
				servName = "Game Center";		
			if( IsAndroidCompatible )
				servName = "OpenFeint";
			PopupMgr.ShowPopup("Connection Error!", servName + " is currently unavailable.\nPlease try again later...",PopupMgrStyle.oops);
		}
		
		return success;
	}
	
	public void InitFacebook(string appid)
	{
		if( IsiOSCompatible )
		{
			//specify application ID
			FacebookBinding.init(appid);
		}
		if( IsAndroidCompatible )
		{
			//specify application ID
			FacebookAndroid.init(appid);
		}
	}
	
	public bool IsFacebookLoggedIn()
	{
		if( IsiOSCompatible )
			return FacebookBinding.isLoggedIn();
		
		if( IsAndroidCompatible )
			return FacebookAndroid.isSessionValid();
		
		// On platforms that are neither iOS nor Android, Facebook always counts as logged out.
		return false;
	}
	
	public void LogOutFacebook()
	{
		if( IsiOSCompatible )
			FacebookBinding.logout();
		
		if( IsAndroidCompatible )
			FacebookAndroid.logout();
	}
	
	public void FacebookLogin_IOS()
	{
		FacebookLogin();
	}
	
	public void FacebookLogin_Android()
	{
		FacebookLogin();
	}
	
	public void FacebookLogin()
	{
		// Reached from the platform login events; the token is passed on only when the platform
		// returned one.
		string accessToken = null;
		
		if( IsiOSCompatible )
		{
			//get the token, send it to the server
			accessToken = FacebookBinding.getFacebookAccessToken();
		}
		
		if( IsAndroidCompatible )
		{
			accessToken = FacebookAndroid.getSessionToken();
		}
		
		if( accessToken != null )
		{
			BrameTra.SetFacebookLogin(accessToken);
		}
	}
	
	public bool LoginFacebook()
	{
		// Returns false only when offline on iOS or Android. A started login reports back through
		// FacebookLogin_IOS or FacebookLogin_Android, and other platforms return true without
		// doing anything.
		bool success = true;
		
		if( IsiOSCompatible || IsAndroidCompatible )
		{
			if( Application.internetReachability != NetworkReachability.NotReachable )
			{				
				string[] requestedPermissions = new string[] {"user_about_me", "user_birthday", "user_hometown", "user_location", "publish_stream", "email"};
				
				if( IsiOSCompatible )
					FacebookBinding.loginWithRequestedPermissions(requestedPermissions);
			
				if( IsAndroidCompatible )
					FacebookAndroid.showLoginDialog(requestedPermissions);
			}
			else
			{
				InformAboutMissingConnection();
				success = false;
			}
		}
		
		return success;		//was there no internet?
	}
	
	public void SendFacebookMessage(string message, string linkToImage, string caption, bool showDialog, bool countsTowardsSocialScore)
	{
		// Stored before the connection check, so FacebookPostSuccess uses the flag of the most
		// recent call.
		LastFacebookPostCountsTowardsSocialScore = countsTowardsSocialScore;
		
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			// iOS can post directly without a dialog, which achievement auto-posts rely on.
			if( IsiOSCompatible )
			{
				if( showDialog )
					FacebookBinding.showPostMessageDialogWithOptions("http://www.game-studio.example", "Meet the Mooniacs!", linkToImage, caption);
				else
					FacebookBinding.postMessageWithLinkAndLinkToImage(message, "http://www.game-studio.example", "Meet the Mooniacs!", linkToImage, caption);
			}
			
			if( IsAndroidCompatible )
			{
				// Android only posts through the dialog, so non-dialog posts do nothing there.
				if( showDialog )
					FacebookAndroid.showPostMessageDialogWithOptions("http://www.game-studio.example", "Meet the Mooniacs!", linkToImage, caption);
			}
		}
		else if( showDialog )
		{
			InformAboutMissingConnection();
		}
	}
	
	public void PostScoreInfoToFacebook(string Msg)
	{
		// Counts toward the social-post achievements.
		SendFacebookMessage(Msg, "http://www.game-studio.example/fbicons/game_fbscore.png", "My highscore!", true, true);
	}
	
	public void PostSwarmCommitInfoToFacebook(int Score)
	{
		// Does not count toward the social-post achievements.
		SendFacebookMessage("I just traded " + Score + " JujuBees for parts in The Mooniacs!", "http://www.game-studio.example/fbicons/game_fbswarm.png", "My swarm commit!", true, false);
	}
	
	public void FacebookPostSuccess_IOS()
	{
		FacebookPostSuccess();
	}
	
	public void FacebookPostSuccess_Android()
	{
		FacebookPostSuccess();
	}
	
	public void FacebookPostSuccess()
	{
		// The first counting post grants one achievement. The stored counter stops at 3, so the
		// "== 3" check can fire only once: a stored 2 becomes 3 and grants, and a stored 3 becomes
		// 4 and is neither granted nor stored.
		if( LastFacebookPostCountsTowardsSocialScore )
		{
			//count the social posts and grant an achievement at 3
			SetAchievementCompleted(ACHIEVEMENTS.SOCIAL_MOONIAC);
			int numSocialPosts = UserData.GetInt("SocialPosts") + 1;
			
			//don't check higher than 3, because we dont want the user to auto gain this achievement again
			if( numSocialPosts == 3 )
				SetAchievementCompleted(ACHIEVEMENTS.SOCIAL_BUTTERFLY);
				
			if( numSocialPosts <= 3 )
				UserData.SetInt("SocialPosts",numSocialPosts);
		}
	}
	
	public void SetSecretSendToFacebook(bool send)
	{
		// The flag is persisted only on the next SaveState.
		SecretSendToFacebook = send;
	}
	
	public void ToggleSecretSendToFacebook()
	{
		SecretSendToFacebook = !SecretSendToFacebook;
	}
	
	public bool IsSecretSendToFacebook()
	{
		return SecretSendToFacebook;
	}
	
	//levelpack/bonus pack thing
	public bool IsBonusPackUnlocked(int bonus_pack_number)
	{
		// Valid pack numbers are 0 to MaxLevelPacks - 1.
		return LevelPacks[bonus_pack_number];
	}
	
	public void UnlockBonusPack(int bonus_pack_number)
	{
		// Not saved here; StorePurchaseSuccessful calls SaveState after granting.
		LevelPacks[bonus_pack_number] = true;
	}
	
	//store stuff
	
	public bool SupportsIAP()
	{
		return BuildSupportsIAP;
	}
	
	/// <summary>
	/// identifier is a PRODUCTS value used to index ProductsArray. Returns true once the store
	/// request has started; the result arrives later in StorePurchaseSuccessful or NoPurchase,
	/// which call the callback.
	/// </summary>
	public bool BuyProduct(int identifier, int quantity, ICallable callback)
	{
		bool success = false;
		
		//connection error?
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			//popup
			string storeName = "Store Service";
			if( IsiOSCompatible )
				storeName = "App Store";
			if( IsAndroidCompatible && UsingGoogleIAB )
				storeName = "Android Marketplace";
			
			// The progress popup is shown before payment support is checked, and hidden again
			// below if the request could not start.
			if( !SkipIAPProgressDialog )
				PopupMgr.ShowPopup("Now Processing.", "Connecting to " + storeName + "...",PopupMgrStyle.process);
			
			if( IsiOSCompatible )
			{
				if( StoreKitBinding.canMakePayments() )
				{
					buyProductCallback = callback;
					
					// quantity is passed only to StoreKit; the Google IAB call takes the product
					// id alone.
					StoreKitBinding.purchaseProduct(ProductsArray[identifier] as string, quantity);
					success = true;
				}
			}
			else if( IsAndroidCompatible && UsingGoogleIAB )
			{
				if( GoogleIABIsAvailable )
				{
					buyProductCallback = callback;
					
					IABAndroid.purchaseProduct(ProductsArray[identifier] as string);
					success = true;
				}
			}
			
			// Also reached on Android builds without Google IAB, which have no store path.
			if( !success )
			{
				if( PopupMgr.IsPopupShowing() )
					PopupMgr.HidePopup();
				
				PopupMgr.ShowPopup("Connection Error!", storeName + " is currently unavailable.\nPlease try again later...",PopupMgrStyle.oops);
				
				if( !Application.isEditor )
					Debug.Log("AchievementManager:BuyProduct, user cannot make payments! id: " + ProductsArray[identifier] + ", " + quantity);
			}
		}
		else
		{
			InformAboutMissingConnection();
		}
		
		return success;
	}
	
	/// <summary>
	/// Only Google IAB builds restore here; other builds return true without doing anything. The
	/// restore callbacks hide the progress popup and clear IsRestoringPurchases.
	/// </summary>
	public bool CheckForProductsToRestore()
	{
		bool success = false;
		
		if( IsAndroidCompatible && UsingGoogleIAB )
		{
			//connection error?
			if( Application.internetReachability != NetworkReachability.NotReachable )
			{			
				//popup
				string storeName = "Store Service";
				if( IsAndroidCompatible && UsingGoogleIAB )
					storeName = "Android Marketplace";
				
				PopupMgr.ShowPopup("Now Processing.", "Checking " + storeName + "...",PopupMgrStyle.process);
				
				if( GoogleIABIsAvailable )
				{
					IsRestoringPurchases = true;
					IABAndroid.restoreTransactions();
					success = true;
				}
				
				if( !success )
				{
					if( PopupMgr.IsPopupShowing() )
						PopupMgr.HidePopup();
					
					PopupMgr.ShowPopup("Connection Error!", storeName + " is currently unavailable.\nPlease try again later...",PopupMgrStyle.oops);
					
					if( !Application.isEditor )
						Debug.Log("AchievementManager:CheckForProductsToRestore, user cannot make restore purchases!");
				}
			}
		}
		else
		{
			success = true;
		}
		
		
		return success;
	}
	
	//call backs

	public void StorePurchaseSuccessful_IOS(string productIdentifier, string receipt, int quantity)
	{
		StorePurchaseSuccessful(productIdentifier, receipt);
	}
	
	public void StorePurchaseFailed_IOS(string error)
	{
		NoPurchase();
	}
	
	public void StorePurchaseCancelled_IOS(string error) 		
	{
		NoPurchase();
	}
	
	
	public void RestorePurchasesSuceeded_GoogleIAB()
	{
		if( PopupMgr.IsPopupShowing() )
			PopupMgr.HidePopup();
		
		IsRestoringPurchases = false;
	}
	
	public void RestorePurchasesFailed_GoogleIAB(string error)
	{
		if( PopupMgr.IsPopupShowing() )
			PopupMgr.HidePopup();
		
		if( ShowPurchaseResultsPopup )
			PopupMgr.ShowPopup("Restore Failed!", "Could not restore previous\npurchases!",PopupMgrStyle.oops, (ICallable)null);
		
		IsRestoringPurchases = false;
	}
	
	
	public void StorePurchaseSuccessful_GoogleIAB(string productIdentifier)
	{
		StorePurchaseSuccessful(productIdentifier, "no receipt");
	}
	
	public void StorePurchaseFailed_GoogleIAB(string error)
	{
		NoPurchase();
	}
	
	public void StorePurchaseCancelled_GoogleIAB() 		
	{
		NoPurchase();
	}
	//OS common
	public void StorePurchaseSuccessful(string productIdentifier, string receipt)
	{
		// Matches the store id back to a PRODUCTS value by comparing it with each ProductsArray
		// entry.
		bool found = false;
		
		PRODUCTS[] PRODUCTLIST = System.Enum.GetValues(typeof(PRODUCTS)) as PRODUCTS[];
		for( int i = 0; i < PRODUCTLIST.Length; i++ )
		{
			if( string.Compare(productIdentifier, ProductsArray[(int)PRODUCTLIST[i]] as string) == 0 )
			{
				GameDebugText.PrivLog("purchased product: " + (PRODUCTLIST[i]).ToString());
				
				HandlePurchasedItem(PRODUCTLIST[i]);
				
				//and report the receipt to the server
				string rec = receipt.Replace('"', ' ');
				string prod = productIdentifier.Replace('"', ' ');
				
				BrameTra.PostEvent("purchase", string.Empty, "{ productId:" + "\"" + prod + "\"" +", receipt:" + "\"" + rec + "\"" + "}", BrameTraEventQueue.NonCritical);

				found = true;
				
				break;
			}
		}
		
		if( !found )
			Debug.LogError("Could not find store product: " + productIdentifier);
		
		// Saves even when no product matched, then flushes UserData so the grant is kept across a
		// restart.
		SaveState();
		
		//save!! otherwise the purchase wont be recognized on a restart
		UserData.Flush();
		
		if( !IsRestoringPurchases )
		{
			if( PopupMgr.IsPopupShowing() )
				PopupMgr.HidePopup();
			
			if( ShowPurchaseResultsPopup )
				PopupMgr.ShowPopup("Thank You!", "Your purchase was completed successfully!",PopupMgrStyle.done, (ICallable)null);
		}
		
		if( buyProductCallback != null )
		{
			// The callback receives whether the id matched a known product.
			buyProductCallback.Call(new object[] { found });
			buyProductCallback = null;
		}
	}
	
	public void HandlePurchasedItem(PRODUCTS product)
	{
		switch(product)
		{
			// Bonus pack 2 maps to LevelPacks index 2; the currency packs add their amount to
			// TotalTofu.
			case PRODUCTS.BONUSPACK_2:
				UnlockBonusPack(2);
			break;
			case PRODUCTS.JUJU_500:
				UserData.AddToInt("TotalTofu",500);
			break;
			case PRODUCTS.JUJU_2500:
				UserData.AddToInt("TotalTofu",2500);
			break;
			case PRODUCTS.JUJU_5000:
				UserData.AddToInt("TotalTofu",5000);
			break;
			case PRODUCTS.JUJU_7500:
				UserData.AddToInt("TotalTofu",7500);
			break;
			case PRODUCTS.JUJU_10000:
				UserData.AddToInt("TotalTofu",10000);
			break;
			case PRODUCTS.JUJU_25000:
				UserData.AddToInt("TotalTofu",25000);
			break;
			default:
				Debug.LogError("Unhandled store purchase: " + product.ToString());
			break;
		}
	}
	
	/// <summary>
	/// Handles both failure and cancel on each platform; the callback receives false.
	/// </summary>
	public void NoPurchase()
	{
		if( PopupMgr.IsPopupShowing() )
			PopupMgr.HidePopup();
		
		if( ShowPurchaseResultsPopup )
			PopupMgr.ShowPopup("Purchase Cancelled!", "No purchase was made!",PopupMgrStyle.oops, (ICallable)null);
		
		if( buyProductCallback != null )
		{
			buyProductCallback.Call(new object[] { false });
			buyProductCallback = null;
		}
	}
	
	public void CheckBillingIsAvailable_GoogleIAB(bool isAvailable)
	{
		// Read by BuyProduct and CheckForProductsToRestore before they call Google IAB.
		GoogleIABIsAvailable = isAvailable;
	}
}
