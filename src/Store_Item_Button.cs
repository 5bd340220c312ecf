/*
 * Toggle button that opens and closes a store item panel. Start finds the button_generic_toggle on
 * the same GameObject and routes its toggles to ButtonDelegate. It also instantiates the prefab,
 * whose Store_Item_Base reports availability back through StoreItemIsAvailable. ButtonDelegate
 * shows or hides the panel. It refuses to open an unavailable item, showing a popup and forcing
 * the toggle back off, and then notifies the optional showing delegate.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Store_Item_Button : MonoBehaviour
{
	public GameObject StoreItemPrefab;
	public string StoreNotAvailableTitle;
	public string StoreNotAvailableText;
	
	private button_generic_toggle button;
	private Store_Item_Base storeItem;
	/// <summary>
	/// Starts true, so the item counts as available until its Store_Item_Base reports otherwise
	/// through StoreItemIsAvailable.
	/// </summary>
	private bool storeItemIsAvailable;
	private Boo.Lang.ICallable StoreItemShowingDelegate;
	
	public Store_Item_Button ()
	{
		StoreNotAvailableTitle = "oops";
		StoreNotAvailableText = "Store Item Not Available!";
		storeItemIsAvailable = true;
	}

	public virtual void SetStoreItemShowingDelegate(Boo.Lang.ICallable @delegate)
	{
		StoreItemShowingDelegate = @delegate;
	}
	
	public virtual void ForceToggle(bool toggle)
	{
		button.ForceToggle(toggle);
	}
	
	public virtual bool IsToggled()
	{
		return button.IsToggled();
	}
	
	public virtual void Start()
	{
		button = gameObject.GetComponent<button_generic_toggle>();
		button.SetDelegate(new CompilerGenerated.BoolArgCallable(this.ButtonDelegate));
		
		if (StoreItemPrefab != null)
		{			
			GameObject StoreItemObj = Instantiate(StoreItemPrefab) as GameObject;
			storeItem = StoreItemObj.GetComponent<Store_Item_Base>();
			
			storeItem.SetAvailabilityDelegate(new CompilerGenerated.BoolArgCallable(this.StoreItemIsAvailable));
		}
	}
	
	public virtual void ButtonDelegate(bool toggled)
	{
		if (storeItem != null)
		{
			if (toggled)
			{
				if (storeItemIsAvailable)
				{
					storeItem.Show(toggled);
				}
				else
				{
					PopupMgr.ShowPopup(StoreNotAvailableTitle, StoreNotAvailableText, PopupMgrStyle.oops);
					ForceToggle(false);
				}
			}
			else
				storeItem.Show(toggled);
		}
		
		// The showing delegate receives the toggle state and this GameObject. An opening refused
		// for unavailability is not reported, while every closing is.
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(StoreItemShowingDelegate, null))
		{
			if (!toggled || storeItemIsAvailable)
			{
				StoreItemShowingDelegate.Call(new object[] {toggled, gameObject});
			}
		}
	}
	
	public virtual void StoreItemIsAvailable(bool available)
	{
		storeItemIsAvailable = available;
	}
	
	public virtual void Main()
	{
	}
}
