/*
 * Drives three ending-movie TVs, each unlocked once the saved TotalParts count reaches its
 * threshold. Awake caches the button labels and wires the tap and show callbacks, so it must run
 * before Show. Start then applies ShowOnLevelStart, and an optional Store_Item_Base can call Show
 * later.
 */
using UnityEngine;

[System.Serializable]
public class ViewEndings : MonoBehaviour
{
	public bool ShowOnLevelStart = true;
	public PackedSprite Tv1;
	public PackedSprite Tv2;
	public PackedSprite Tv3;
	public button_generic_tap TvButton1;
	public button_generic_tap TvButton2;
	public button_generic_tap TvButton3;
	/// <summary>
	/// Starts false, so Show(false) before any Show(true) does nothing, and lock states are
	/// recomputed only on a change from hidden to shown.
	/// </summary>
	private bool isShowing;
	
	private TextMesh TvButton1Text, TvButton2Text, TvButton3Text;
	/// <summary>
	/// Static, so these thresholds are shared by every instance.
	/// </summary>
	public static int PartsNeededForEnding1 = 100;
	public static int PartsNeededForEnding2 = 200;
	public static int PartsNeededForEnding3 = 300;

	public virtual void Show(bool show)
	{
		if(show != isShowing)
		{
			if(show)
			{
				int totalParts = UserData.GetInt("TotalParts");
		
				SetDisabled(TvButton1, TvButton1Text, Tv1, PartsNeededForEnding1, totalParts);
				SetDisabled(TvButton2, TvButton2Text, Tv2, PartsNeededForEnding2, totalParts);
				SetDisabled(TvButton3, TvButton3Text, Tv3, PartsNeededForEnding3, totalParts);
			}
			
			isShowing = show;
		}
	}
	
	public virtual void Awake()
	{
		TvButton1Text = TvButton1.gameObject.GetComponentInChildren<TextMesh>();
		TvButton2Text = TvButton2.gameObject.GetComponentInChildren<TextMesh>();
		TvButton3Text = TvButton3.gameObject.GetComponentInChildren<TextMesh>();
		
		TvButton1.SetDelegate(new CompilerGenerated.NoArgCallable(Tv1Play));
		TvButton2.SetDelegate(new CompilerGenerated.NoArgCallable(Tv2Play));
		TvButton3.SetDelegate(new CompilerGenerated.NoArgCallable(Tv3Play));
		
		// The show callback is wired only when this object also carries a Store_Item_Base.
		var buttonBar = gameObject.GetComponent<Store_Item_Base>();
		if(buttonBar != null)
			buttonBar.SetShowDelegate(new CompilerGenerated.BoolArgCallable(Show));
	}
	
	public virtual void Start ()
	{	
		Show(ShowOnLevelStart);
	}
	
	public virtual void Tv1Play()
	{
		// Each TV plays its own outro file and passes its matching achievement id as an int.
		MovieUtils.PlayEnding("outro1.mp4", (int)ACHIEVEMENTS.HAPPILY_EVER_AFTER);
	}
	public virtual void Tv2Play()
	{
		MovieUtils.PlayEnding("outro2.mp4", (int)ACHIEVEMENTS.BIG_BAD_MAMMA);
	}
	public virtual void Tv3Play()
	{
		MovieUtils.PlayEnding("outro3.mp4", (int)ACHIEVEMENTS.THE_CLIFFHANGER);
	}
	
	public virtual void SetDisabled(button_generic_tap button, TextMesh buttonText, PackedSprite tv, int partsNeeded, int totalParts)
	{
		// A TV is locked only below its threshold; e.g. 150 parts against 200 needed shows
		// "150/200" and Locked, while exactly 200 unlocks it.
		var disabled = partsNeeded > totalParts;
		
		if(disabled)
		{
			buttonText.text = totalParts.ToString() + "/" + partsNeeded.ToString();
			tv.PlayAnim("Locked");
		}else
		{
			buttonText.text = string.Empty;
			tv.PlayAnim("UnLocked");
		}
		
		button.SetDisabled(disabled);
	}
}
