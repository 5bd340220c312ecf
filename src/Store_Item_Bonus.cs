/*
 * Wires the bonus-pack store entry's buttons. Awake binds both buy buttons to Buy and the visit
 * button to VisitSyrorex. Start marks the Store_Item_Base on the same GameObject as unavailable
 * when no AchievementsManager exists or it lacks in-app purchase support. Buy either requests the
 * purchase or shows a popup saying the pack is already owned.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Store_Item_Bonus : MonoBehaviour
{
	public button_generic_tap BuyBonusButton;
	public button_generic_tap BuyBonusButton_TextVersion;
	public button_generic_tap VisitSyrorexButton;
	public int BonusPackNumber;
	
	public Store_Item_Bonus ()
	{
		BonusPackNumber = 1;
	}

	public virtual void Awake()
	{
		BuyBonusButton.SetDelegate(new CompilerGenerated.NoArgCallable(this.Buy));
		BuyBonusButton_TextVersion.SetDelegate(new CompilerGenerated.NoArgCallable(this.Buy));
		VisitSyrorexButton.SetDelegate(new CompilerGenerated.NoArgCallable(this.VisitSyrorex));
	}

	public virtual void Start()
	{
		// A missing manager and a platform without in-app purchases both disable the item;
		// Store_Item_Base is expected on this same GameObject.
		if( (UnityEngine.Object) AchievementsManager.instance == (UnityEngine.Object) null || !AchievementsManager.instance.SupportsIAP() )
		{
			Store_Item_Base storeItemBase = (Store_Item_Base)gameObject.GetComponent<Store_Item_Base>();
			storeItemBase.SetStoreItemAvailable(false);
		}
	}

	public virtual void Buy()
	{
		if( (bool) AchievementsManager.instance )
		{
			// The purchase is requested only while bonus pack 2 is still locked; otherwise the
			// player gets an already-purchased popup instead.
			if( !AchievementsManager.instance.IsBonusPackUnlocked(2) )
				AchievementsManager.instance.BuyProduct( 0, 1, (Boo.Lang.ICallable) null );
			else
				PopupMgr.ShowPopup("Whoops...", "You have already purchased\nThe Second Bonus Pack!", PopupMgrStyle.oops);
		}
	}
	
	public virtual void VisitSyrorex()
	{
		Application.OpenURL("http://www.studio.example/");
	}
	
	public virtual void Main()
	{
	}
}
