/*
 * Shows a text debug menu in this object's GUIText, opened and closed by a right click or a
 * multi-touch tap. While open, each frame rebuilds the text and flips a GameDebug switch when its
 * row is clicked on the left half of the screen. The static flag lets other code check whether the
 * menu is open.
 */
using UnityEngine;

[System.Serializable]
public class GameDebugMenu : MonoBehaviour
{
	private bool showMenu = false;
	
	private string menuStr = string.Empty;
	
	/// <summary>
	/// Static so other code can query it; Awake resets it on each load.
	/// </summary>
	private static bool isDebugMenuActive = false;
	
	public static bool IsDebugMenuActive()
	{
		return isDebugMenuActive;
	}
	
	public virtual void Awake()
	{
		GameDebugMenu.isDebugMenuActive = false;
	}
	
	public virtual void Update()
	{
		if ( HasMenuToggle() )
		{
			showMenu = !showMenu;
			
			if ( showMenu )
			{
				GameDebugText.Hide(true);
				
				isDebugMenuActive = true;
				
				// Adds 10000 to TotalTofu each time the menu opens while this switch is on.
				if ( GameDebug.EarnJujubeesOnMenuOpen )
					UserData.AddToInt("TotalTofu", 10000);
			}
			else
			{
				this.guiText.text = string.Empty;
				GameDebugText.Hide(false);
				menuStr = string.Empty;
				
				isDebugMenuActive = false;
			}
		}
		
		if ( showMenu )
		{
			// The text is rebuilt every frame; count gives each item its row index.
			menuStr = string.Empty;
			
			int count = 0;
			
			GameDebug.ShowDebugText     	 = AddMenuItem("Show Debug Text", GameDebug.ShowDebugText, count++);
			
			GameDebug.ShowFPS     			 = AddMenuItem("Show FPS", GameDebug.ShowFPS, count++);
			
			GameDebug.ShowMonsterLaunchInfo     			 = AddMenuItem("Show Monster Launch", GameDebug.ShowMonsterLaunchInfo, count++);
			
			GameDebug.UnlockAllLevels     	 = AddMenuItem("Unlock all Levels", GameDebug.UnlockAllLevels, count++);
			
			GameDebug.EarnJujubeesOnMenuOpen = AddMenuItem("Earn Jbees on dmenu open", GameDebug.EarnJujubeesOnMenuOpen, count++);
			
			GameDebug.UnlockBonusLevelButtons = AddMenuItem("Unlock Bonus Level Buttons", GameDebug.UnlockBonusLevelButtons, count++);
			
			GameDebug.HintCostCheat			 = AddMenuItem("Hint Cost Cheat", GameDebug.HintCostCheat, count++);
			
			GameDebug.AllowReRegister = AddMenuItem("Allow Re-Register", GameDebug.AllowReRegister, count++);
			
			GameDebug.UseNormalPlayerPrefs = AddMenuItem("UseNormalPlayerPrefs", GameDebug.UseNormalPlayerPrefs, count++);
			
			this.gameObject.guiText.text = menuStr;
		}
	}
	
	public virtual bool HasMenuToggle()
	{
		bool retval = false;
		
		if ( DeviceInfo.IsTouchDevice )
		{
			// Three touches on iPhone, two elsewhere; the toggle fires when the last of them ends.
			int touchesNeeded = (Application.platform != RuntimePlatform.IPhonePlayer) ? 2 : 3;
			
			int touches = Input.touchCount;
		
			if ( touches == touchesNeeded )
			{
				Touch touch = Input.GetTouch( touchesNeeded - 1 );
				
				if ( touch.phase == TouchPhase.Ended )
				{
					retval = true;
				}
			}
		}
		else
		{
			if ( Input.GetMouseButtonDown( 1 ) )
			{
				retval = true;
			}
		}
		
		return retval;
	}
	
	public virtual bool AddMenuItem( object str, bool isOn, int menuCount )
	{
		bool selected = isOn;
		
		bool largeScreen = (Screen.width >= 512);
		
		int itemHeight = 15;
		
		// Row height (15 + lineSpacing) times 2, or times 3 when the screen is at least 512 wide,
		// matching the two or three newlines added per item.
		float lineSpacing = (itemHeight + this.guiText.lineSpacing) * (!largeScreen ? 2.0f : 3.0f );
		
		if ( Input.GetMouseButtonUp( 0 ) )
		{
			// The GUIText's y is a viewport fraction, so this is the row's top in pixels. Example:
			// y 0.9, height 480, row spacing 32: row 2 spans 336–368.
			float top = (this.transform.position.y * Screen.height) - ((menuCount) * lineSpacing);
			
			if ( Input.mousePosition.y <= top )
			{
				if ( Input.mousePosition.y > top- lineSpacing )
				{
					if ( Input.mousePosition.x < Screen.width/2 )
					{
						selected = !isOn;
					}
				}
			}
		}
		
		// The prefix shows the state before this frame's click; a toggle shows up on the next
		// frame.
		if ( isOn )
			menuStr += "*";
		else
			menuStr += "_";
		
		menuStr += str;
		
		menuStr += !largeScreen ? "\n\n" : "\n\n\n";
		
		return selected;
	}
}
