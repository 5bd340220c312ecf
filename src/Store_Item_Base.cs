/*
 * Shows or hides a store item by moving it between the position recorded in Awake and a distant
 * point, optionally hiding its child sprites as well. Show and SetStoreItemAvailable act, and
 * notify their delegates, only when the state actually changes.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Store_Item_Base : MonoBehaviour
{
	public bool showOrHideAllSprites;

	private ICallable ShowDelegate;

	private ICallable AvailDelegate;

	private PackedSprite[] sprites;

	private Vector3 originalPos;

	/// <summary>
	/// Starts true so the Show(false) in Awake is a real change and every item begins hidden.
	/// </summary>
	private bool isShowing = true;

	private bool isAvailable = true;

	public virtual void Show(bool show)
	{
		if (show != isShowing)
		{
			if (showOrHideAllSprites)
			{
				ShowAllSprites(show);
			}
			if (show)
			{
				gameObject.transform.position = originalPos;
			}
			else
			{
				gameObject.transform.position = new Vector3(999999f, 999999f, 0f);
			}
			if (!RuntimeServices.EqualityOperator(ShowDelegate, null))
			{
				ShowDelegate.Call(new object[1] { show });
			}
			isShowing = show;
		}
	}

	public virtual bool IsShowing()
	{
		return isShowing;
	}

	public virtual void SetStoreItemAvailable(bool available)
	{
		if (available != isAvailable)
		{
			if (!RuntimeServices.EqualityOperator(AvailDelegate, null))
			{
				AvailDelegate.Call(new object[1] { available });
			}
			isAvailable = available;
		}
	}

	public virtual void SetShowDelegate(ICallable @delegate)
	{
		ShowDelegate = @delegate;
	}

	public virtual void SetAvailabilityDelegate(ICallable @delegate)
	{
		AvailDelegate = @delegate;
	}

	public virtual void Awake()
	{
		// Recorded before hiding, since Show(false) moves the object away and Show(true) returns
		// it to this point.
		originalPos = gameObject.transform.position;
		sprites = gameObject.GetComponentsInChildren<PackedSprite>();
		Show(false);
	}

	public virtual void ShowAllSprites(bool show)
	{
		PackedSprite[] array = sprites;
		int i = 0;
		int count = array.Length;
		while (i < count)
		{
			PackedSprite packedSprite = array[i];
			packedSprite.Hide(!show);
			checked
			{
				i++;
			}
		}
	}
}
