/*
 * Fades a full-screen overlay sprite, plus loading text and a tip, in or out, and loads the next
 * scene when a fade to black ends. The public trigger methods arm a fade only when all four state
 * flags are false, and Update advances it each frame. When TechFade is false, alpha animates over
 * time; otherwise the three sprites are hidden and any armed fade finishes at once. The refade
 * variants keep the loading text hidden. A finished fade-out may first play a movie, then loads
 * the scene one frame later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeInOut : MonoBehaviour {
	
	
	
	public bool AutoStart = false;
	
	/// <summary>
	/// Fade-out rate per second; at 2.0 a full fade-out takes half a second.
	/// </summary>
	private float fadeSpeed = 2.0f;
	private float alpha = 1.0f;
	private float loadingAlpha = 1.0f;
	/// <summary>
	/// -1 lowers alpha (fade in), +1 raises it (fade out).
	/// </summary>
	private int fadeDir = -1;
	
	private bool isFadeInDone = false;
	private bool isFadeOutDone = false;
	private bool isDoingFadeIn = false;
	private bool isDoingFadeOut = false;
	/// <summary>
	/// Marks a refade: a doubled fade-in rate, loading text held at 0, and the tip hidden unless
	/// the stored WDA value is 1.
	/// </summary>
	private bool isRefadeIn = false;
	/// <summary>
	/// Pending movie requests, consumed and cleared when a fade-out finishes.
	/// </summary>
	private bool tut = false;
	private bool intro = false;
	private bool outro1 = false;
	
	public PackedSprite Dot_Pixel;
	public PackedSprite Loading_Tex;
	public PackedSprite Tip;
	
	/// <summary>
	/// Scene loaded after a fade-out; Awake overwrites it from target when one is set.
	/// </summary>
	public string LoadLevelName = string.Empty;
	
	public g_TargetNumber target;
	
	private bool TechFade = false;
	
	public virtual void Awake()
	{
		if ( target != null )
			LoadLevelName = target.NextLevelName;
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Recomputed every frame, so the branch below can change while a fade is running.
		TechFade = !DeviceInfo.IsFirstGen;
		
		if(!TechFade)
		{
			if(isDoingFadeIn) //alpha from 1 to 0
			{
				// Overlay alpha drops at 1.7/s, or 3.4/s on a refade; loadingAlpha drops twice as fast,
				// so the loading text and tip clear first.
				alpha += fadeDir * (fadeSpeed-0.3f) * (!isRefadeIn ? 1 : 2) * Time.deltaTime;
				loadingAlpha += fadeDir * (fadeSpeed-0.3f) * ((!isRefadeIn ? 2 : 4) * Time.deltaTime);
				// Clamping and clearing all four flags returns to idle, so another trigger can
				// arm.
				if( alpha <= 0 )
				{
					alpha = 0;
					isFadeInDone = false;
					isFadeOutDone = false;
					isDoingFadeIn = false;
					isDoingFadeOut = false;
				}
				if( Dot_Pixel != null )
					SetAlpha( Dot_Pixel, alpha );
				if(!isRefadeIn)
				{
					if( Loading_Tex != null )
						SetAlpha( Loading_Tex, loadingAlpha );
					if( Tip != null )
						SetAlpha( Tip, loadingAlpha );
				}
				else
				{
					if( Loading_Tex != null )
						SetAlpha( Loading_Tex, 0 );
					// With WDA stored as 1 the tip is left as it is during a refade.
					if( UserData.GetInt("WDA") != 1 )
						if( Tip != null )
							SetAlpha( Tip, 0 );
				}
			}

			if(isDoingFadeOut) //alpha from 0 to 1
			{
				alpha += fadeDir * fadeSpeed * Time.deltaTime;
				// The overlay is clamped once alpha passes 1, and the scene load is queued in that
				// same frame.
				if( alpha > 1 )
				{
					alpha = 1;
					isFadeInDone = false;
					isFadeOutDone = false;
					isDoingFadeIn = false;
					isDoingFadeOut = false;
					if(tut == true)
					{
						// Tutorial path: the real destination is stored under FadeLevel, and
						// menu_memory is loaded instead.
						MovieUtils.Play("tutorial.mp4", false);
						UserData.SetString("FadeLevel",LoadLevelName);
						LoadLevelName = "menu_memory";
					}
					if(intro == true)
						MovieUtils.Play("intro.mp4", false);
					if(outro1 == true)
						MovieUtils.Play("outro1.mp4", true);
					
					// Cleared so a later fade-out does not replay a movie.
					tut=false;
					intro=false;
					outro1=false;
					
					StartCoroutine(LoadLevelDelayed(LoadLevelName));
				}
				if( Dot_Pixel != null )
					SetAlpha( Dot_Pixel, alpha );
				
				if(!isRefadeIn)
				{
					if( Loading_Tex != null )
						SetAlpha( Loading_Tex, alpha );
					if( Tip != null )
						SetAlpha( Tip, alpha );
				}
				else
				{
					if( Loading_Tex != null )
						SetAlpha( Loading_Tex, 0 );
					if( UserData.GetInt("WDA") != 1 )
						if( Tip != null )
							SetAlpha( Tip, 0 );
				}
			}
		}
		else
		{
			// In this branch the sprites are hidden every frame, and armed fades complete
			// instantly below.
			if( Tip != null )
				SetAlpha( Tip, 0 );
			if( Loading_Tex != null )
				SetAlpha( Loading_Tex, 0 );
			if( Dot_Pixel != null )
				SetAlpha( Dot_Pixel, 0 );		
			
			if(isDoingFadeIn) //alpha from 1 to 0
			{
				alpha = 0;
				isFadeInDone = false;
				isFadeOutDone = false;
				isDoingFadeIn = false;
				isDoingFadeOut = false;
				
				if( Dot_Pixel != null )
					SetAlpha( Dot_Pixel, 0 );
				if(!isRefadeIn)
				{
					if( Loading_Tex != null )
						SetAlpha( Loading_Tex, 0 );
					if( Tip != null )
						SetAlpha( Tip, 0 );
				}
				else
				{
					if( Loading_Tex != null )
						SetAlpha( Loading_Tex, 0 );
					if( UserData.GetInt("WDA") != 1 )
						if( Tip != null )
							SetAlpha( Tip, 0 );
				}
			}
			
			// Same movie and scene handling as the animated fade-out, without waiting for alpha.
			if(isDoingFadeOut) //alpha from 0 to 1
			{
				if(tut == true)
				{
					MovieUtils.Play("tutorial.mp4", false);
					UserData.SetString("FadeLevel",LoadLevelName);
					LoadLevelName = "menu_memory";
				}
				if(intro == true)
					MovieUtils.Play("intro.mp4", false);
				if(outro1 == true)
					MovieUtils.Play("outro1.mp4", true);
				
				tut=false;
				intro=false;
				outro1=false;
				
				StartCoroutine(LoadLevelDelayed(LoadLevelName));
			}
			
			// Flags are cleared every frame here, so each trigger lasts at most one frame.
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = false;
		}
	}
	
	public virtual IEnumerator LoadLevelDelayed(string levelName)
	{
		// Waiting one frame puts the load after the current Update's sprite and movie calls.
		yield return null;
		Application.LoadLevel(levelName);
	}
	
	public virtual void fadeIn()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 1;
			loadingAlpha = 1;
			fadeDir = -1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = true;
			isDoingFadeOut = false;
			isRefadeIn = false;
		}
	}
	
	/// <summary>
	/// Starts the loading-text alpha at 0, unlike fadeIn.
	/// </summary>
	public virtual void RefadeIn()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 1;
			loadingAlpha = 0;
			fadeDir = -1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = true;
			isDoingFadeOut = false;
			isRefadeIn = true;
		}
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	public virtual void fadeOut()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 0;
			fadeDir = 1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = true;
			isRefadeIn = false;
		}
		
		// Runs even when the guard above rejected the call, so a new tip is rolled anyway.
		Randomize();
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	public virtual void RefadeOut()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 0;
			fadeDir = 1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = true;
			isRefadeIn = true;
		}
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	/// <summary>
	/// Same effect as RefadeOut: arms a refade fade-out without rolling a new tip.
	/// </summary>
	public virtual void RefadeOut2()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 0;
			fadeDir = 1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = true;
			isRefadeIn = true;
		}
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	public virtual void Start()
	{
		Vector3 dotPos = Dot_Pixel.transform.localPosition;
		dotPos.x = 21;
		Dot_Pixel.transform.localPosition = dotPos;
		
		if( AutoStart )
		fadeIn();
		
		// A stored tip of 0 is treated as tip 1 and written back, then the animation named by the
		// number plays.
		int tip = UserData.GetInt("Tip");
		if(tip == 0)
			tip = 1;
		UserData.SetInt("Tip", tip);
		if(Tip != null)
			Tip.StopAnim();
		if(Tip != null)
			Tip.PlayAnim(""+tip);
		
		if ( Application.loadedLevelName == "world_3_1_menu" )
		{
			AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.WORLD_EXPLORER);
		}

		if ( Application.loadedLevelName == "world_1_3_menu" )
		{
			if (UserData.GetInt("first_review") == 0) //only show first time
			{
				AppRating.DisplayDialogIfAppropriate();
			}
		}
	}
	
	public virtual void BlackToTutorial()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 0;
			fadeDir = 1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = true;
			isRefadeIn = false;
		}
		
		// Set outside the guard, so if a fade is already running, the request waits for the next
		// completed fade-out.
		tut = true;
		
		Randomize();
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	public virtual void BlackToIntro()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 0;
			fadeDir = 1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = true;
			isRefadeIn = false;
		}
		
		intro= true;
		
		Randomize();
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	public virtual void BlackToOutro1()
	{
		if( isFadeInDone == false && isFadeOutDone == false && isDoingFadeIn == false && isDoingFadeOut == false)
		{
			alpha = 0;
			fadeDir = 1;
			isFadeInDone = false;
			isFadeOutDone = false;
			isDoingFadeIn = false;
			isDoingFadeOut = true;
			isRefadeIn = false;
		}
		
		outro1= true;
		
		Randomize();
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	public virtual void Randomize()
	{
		// Random.Range with ints excludes the upper bound, giving 0 to 3; 0 folds into 1, so tip 1
		// is twice as likely as 2 or 3.
		int tip = Random.Range(0,4);
		if(tip == 0)
			tip = 1;
		if(tip == 4)
			tip = 3;
		if(Tip != null)
			Tip.StopAnim();
		if(Tip != null)
			Tip.PlayAnim(""+tip);
		UserData.SetInt("Tip", tip);
	}
	
	/// <summary>
	/// Tints white with the given alpha; the sprite is hidden at 0 or below and shown again only if
	/// it was hidden.
	/// </summary>
	public static void SetAlpha(PackedSprite sprite, float alpha) //for PackedSprite
	{
		sprite.SetColor(new Color(1, 1, 1, alpha));
		if(alpha <= 0)
			sprite.Hide(true);
		else if( sprite.IsHidden() == true)
			sprite.Hide(false);
	}
}
