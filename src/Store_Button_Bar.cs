/*
 * Makes the child store buttons act as a group: toggling one on turns the others off, and the bar
 * shows either a placeholder item or a close button. Start gathers the child Store_Item_Button
 * components and gives each an adapter that calls ButtonPushedDelegate; Awake gives the close
 * button one that calls StoreItemClosed. On its first Update, the bar toggles on the button named
 * by SetStartupButton if one was set, and otherwise shows the placeholder created from
 * AllUnselectedItemPrefab.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Store_Button_Bar : MonoBehaviour
{
	/// <summary>
	/// Wraps a parameterless method as a Boo ICallable so the close button can call it; any
	/// arguments are ignored.
	/// </summary>
	private class ClosedCallable : ICallable
	{
		private readonly Action handler;

		public ClosedCallable(Action handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler();
			return null;
		}
	}

	private class PushedCallable : ICallable
	{
		private readonly Action<bool, GameObject> handler;

		public PushedCallable(Action<bool, GameObject> handler)
		{
			this.handler = handler;
		}

		/// <summary>
		/// Expects args[0] to be the toggle state and args[1] the button's GameObject; other types
		/// make the casts throw.
		/// </summary>
		public object Call(object[] args)
		{
			handler((bool)args[0], (GameObject)args[1]);
			return null;
		}
	}

	public GameObject AllUnselectedItemPrefab;

	public button_generic_tap StoreItemCloseButton;

	private Store_Item_Button[] Buttons;

	private Store_Item_Base AllUnselectedItem;

	/// <summary>
	/// Static, so SetStartupButton can set it before this bar exists; it is cleared only when a
	/// matching button is found.
	/// </summary>
	private static string startupButtonName = null;

	private bool firstTime = true;

	private static object curButtonName = null;

	public static void SetStartupButton(string startupButton)
	{
		startupButtonName = startupButton;
	}

	public virtual void Awake()
	{
		curButtonName = null;
		StoreItemCloseButton.SetDelegate(new ClosedCallable(StoreItemClosed));
	}

	public virtual void Start()
	{
		Buttons = gameObject.GetComponentsInChildren<Store_Item_Button>();
		Store_Item_Button[] buttons = Buttons;
		int i = 0;
		int count = buttons.Length;
		while (i < count)
		{
			buttons[i].SetStoreItemShowingDelegate(new PushedCallable(ButtonPushedDelegate));
			checked
			{
				i++;
			}
		}
		if (AllUnselectedItemPrefab != null)
		{
			GameObject allUnselectedObject = (GameObject)GameObject.Instantiate(AllUnselectedItemPrefab);
			AllUnselectedItem = allUnselectedObject.GetComponent<Store_Item_Base>();
		}
		StoreItemCloseButton.Show(false);
	}

	public virtual void Update()
	{
		if (!firstTime)
		{
			return;
		}
		if (startupButtonName != null)
		{
			bool found = false;
			Store_Item_Button[] buttons = Buttons;
			int i = 0;
			int count = buttons.Length;
			while (i < count)
			{
				Store_Item_Button store_Item_Button = buttons[i];
				// Matches a substring of the object name, so the first button in child order whose
				// name contains the text is the one toggled.
				if (store_Item_Button.gameObject.name.Contains(startupButtonName))
				{
					store_Item_Button.ForceToggle(true);
					startupButtonName = null;
					found = true;
					break;
				}
				checked
				{
					i++;
				}
			}
			if (!found)
			{
				Debug.LogError("Couldn't find the given startup button with a name containing: " + startupButtonName);
			}
		}
		else if (AllUnselectedItem != null)
		{
			AllUnselectedItem.Show(true);
		}
		firstTime = false;
	}

	public virtual void ButtonPushedDelegate(bool toggled, GameObject buttonObject)
	{
		if (toggled)
		{
			Store_Item_Button[] buttons = Buttons;
			int i = 0;
			int count = buttons.Length;
			while (i < count)
			{
				Store_Item_Button store_Item_Button = buttons[i];
				if (store_Item_Button.gameObject != buttonObject)
				{
					store_Item_Button.ForceToggle(false);
				}
				checked
				{
					i++;
				}
			}
			if (AllUnselectedItem != null)
			{
				AllUnselectedItem.Show(false);
			}
			StoreItemCloseButton.Show(true);
		}
		else if (AllUnselectedItem != null)
		{
			// The placeholder returns and the close button hides only when no button is left
			// toggled on; without a placeholder nothing changes here.
			bool anyToggled = false;
			Store_Item_Button[] buttons2 = Buttons;
			int j = 0;
			int count2 = buttons2.Length;
			while (j < count2)
			{
				if (buttons2[j].IsToggled())
				{
					anyToggled = true;
					break;
				}
				checked
				{
					j++;
				}
			}
			if (!anyToggled)
			{
				AllUnselectedItem.Show(true);
				StoreItemCloseButton.Show(false);
			}
		}
	}

	public virtual void StoreItemClosed()
	{
		Store_Item_Button[] buttons = Buttons;
		int i = 0;
		int count = buttons.Length;
		while (i < count)
		{
			buttons[i].ForceToggle(false);
			checked
			{
				i++;
			}
		}
		if (AllUnselectedItem != null)
		{
			AllUnselectedItem.Show(true);
		}
		StoreItemCloseButton.Show(false);
	}
}
