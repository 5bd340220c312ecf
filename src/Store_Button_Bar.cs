using System;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// A tab bar where at most one store item button stays toggled. When none is toggled, the optional
/// "all unselected" item is shown and the close button is hidden.
/// </summary>
[Serializable]
public class Store_Button_Bar : MonoBehaviour
{
	/// <summary>
	/// Adapts a C# method to the ICallable delegate interface. The pushed callable expects args[0]
	/// as a bool and args[1] as a GameObject.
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
	/// Static, so the store can be opened on a given tab by a call made before the scene loads. It
	/// is cleared once used.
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
		int num = 0;
		int num2 = ((Array)buttons).Length;
		while (num < num2)
		{
			buttons[num].SetStoreItemShowingDelegate(new PushedCallable(ButtonPushedDelegate));
			checked
			{
				num++;
			}
		}
		if (AllUnselectedItemPrefab != null)
		{
			GameObject gameObject = (GameObject)GameObject.Instantiate(AllUnselectedItemPrefab);
			AllUnselectedItem = gameObject.GetComponent<Store_Item_Base>();
		}
		StoreItemCloseButton.Show(false);
	}

	/// <summary>
	/// Runs only on the first frame, after every child button's Start has run, so that ForceToggle
	/// hits ready buttons.
	/// </summary>
	public virtual void Update()
	{
		if (!firstTime)
		{
			return;
		}
		if (startupButtonName != null)
		{
			bool flag = false;
			Store_Item_Button[] buttons = Buttons;
			int num = 0;
			int num2 = ((Array)buttons).Length;
			while (num < num2)
			{
				Store_Item_Button store_Item_Button = buttons[num];
				// Matches by substring, so the first button whose name contains the text wins.
				if (((UnityEngine.Object)store_Item_Button.gameObject).name.Contains(startupButtonName))
				{
					store_Item_Button.ForceToggle(true);
					startupButtonName = null;
					flag = true;
					break;
				}
				checked
				{
					num++;
				}
			}
			if (!flag)
			{
				// The name is kept when no match is found, so a later bar would try the same name
				// again.
				Debug.LogError(RuntimeServices.op_Addition("Couldn't find the given startup button with a name containing: ", startupButtonName));
			}
		}
		else if (AllUnselectedItem != null)
		{
			AllUnselectedItem.Show(true);
		}
		firstTime = false;
	}

	public virtual void ButtonPushedDelegate(bool toggled, GameObject obj)
	{
		// Toggling a button on turns all the others off. ForceToggle(false) may call back into
		// this method with toggled = false.
		if (toggled)
		{
			Store_Item_Button[] buttons = Buttons;
			int num = 0;
			int num2 = ((Array)buttons).Length;
			while (num < num2)
			{
				Store_Item_Button store_Item_Button = buttons[num];
				if ((UnityEngine.Object)store_Item_Button.gameObject != (UnityEngine.Object)obj)
				{
					store_Item_Button.ForceToggle(false);
				}
				checked
				{
					num++;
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
			bool flag = false;
			Store_Item_Button[] buttons2 = Buttons;
			int num3 = 0;
			int num4 = ((Array)buttons2).Length;
			while (num3 < num4)
			{
				if (buttons2[num3].IsToggled())
				{
					flag = true;
					break;
				}
				checked
				{
					num3++;
				}
			}
			// The default view returns only when no button remains toggled.
			if (!flag)
			{
				AllUnselectedItem.Show(true);
				StoreItemCloseButton.Show(false);
			}
		}
	}

	public virtual void StoreItemClosed()
	{
		Store_Item_Button[] buttons = Buttons;
		int num = 0;
		int num2 = ((Array)buttons).Length;
		while (num < num2)
		{
			buttons[num].ForceToggle(false);
			checked
			{
				num++;
			}
		}
		if (AllUnselectedItem != null)
		{
			AllUnselectedItem.Show(true);
		}
		StoreItemCloseButton.Show(false);
	}
}
