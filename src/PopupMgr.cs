/*
 * Shows one modal popup at a time through static methods that drive the single scene instance
 * registered in Awake. ShowPopup fills in title and text, plays the title animation named after
 * the style, enlarges the blocking collider and shows that style's buttons; the stored callback
 * later gets true from Ok or Yes and false from X or No. With no instance, ShowPopup reports false
 * to the callback at once. Hiding shrinks the collider to zero and records the frame number.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class PopupMgr : MonoBehaviour
{
	public PackedSprite Background;
	
	public PackedSprite Title;
	
	public TextMesh Text;
	public TextMesh TitleText;
	
	public button_generic_tap YesButton;
	public button_generic_tap NoButton;
	public button_generic_tap OkButton;
	
	public button_generic_tap XButton;
	
	public PopupMgr_Gears Gears;
	
	/////////

	static private PopupMgr instance;
	static private bool isPopupShowing;
	static private bool isUsingSpinner;
	static private PopupMgrStyle popupSytle;
	static private ICallable callbackFunc;
	
	static private int frameNumberClosed = -1;
	static public bool IsPopupShowing() { return isPopupShowing; }
	
	/// <summary>
	/// Also true during the frame in which the popup was hidden, because frameNumberClosed holds
	/// that frame's rendered frame count.
	/// </summary>
	static public bool WasPopupShowingThisFrame() { return isPopupShowing || frameNumberClosed == Time.renderedFrameCount; }
	
	static public void ShowPopup(string title, string text, PopupMgrStyle style, ICallable callback) {
		// A second request while one is showing is dropped, and its callback is never called.
		if(isPopupShowing) {
			Debug.LogError("Popup already showing!");
			return;
		}
	
		if(instance != null) {
			instance.Title.StopAnim();
			instance.Title.PlayAnim(style.ToString());
			instance.TitleText.text = title;
			instance.Text.text = text;
			
			// The process style leaves the title sprite hidden from the last Hide and relies on
			// the gears instead.
			if(style != PopupMgrStyle.process) instance.Title.Hide(false);
			
			instance.Background.Hide(false);
			// Restores the collider to its size captured in Awake; Hide shrinks it to zero, so it
			// blocks only while a popup shows.
			instance.blockingCollider.size = instance.blockingColliderSize;
			
			switch(style) {
				case PopupMgrStyle.help:
					instance.XButton.Show(true);
				    break;
				case PopupMgrStyle.oops:
					instance.XButton.Show(true);
				    break;
				case PopupMgrStyle.confirm:
					instance.XButton.Show(true);
					instance.YesButton.Show(true);
					instance.NoButton.Show(true);
				    break;
				case PopupMgrStyle.done:
					instance.XButton.Show(true);
					instance.OkButton.Show(true);
				    break;
				case PopupMgrStyle.process:
					instance.Gears.Show(true);
				    break;
			}
			
			callbackFunc = callback;
			popupSytle = style;
			
			frameNumberClosed = -1;
			
			isPopupShowing = true;
		}
		else {
			frameNumberClosed = Time.renderedFrameCount;
			isPopupShowing = false;
			
			if(callback != null) callback.Call(new object[] { false });
		}
	}
	
	static public void ShowPopup(string title, string text, PopupMgrStyle style) {
		ShowPopup(title, text, style, null);
	}
	
	static public void HidePopup() {
		if(isPopupShowing) {
			if(instance != null) instance.Hide();
			else {
				isPopupShowing = false;
				frameNumberClosed = Time.renderedFrameCount;				
			}
		}
	}
	
	private BoxCollider blockingCollider;
	private Vector3 blockingColliderSize;
	
	public virtual void Awake() {
		instance = gameObject.GetComponent<PopupMgr>(); 
	
		// Requires a BoxCollider on this object; its size at Awake becomes the shown size.
		blockingCollider = this.collider as BoxCollider;
		blockingColliderSize = blockingCollider.size;
		
		XButton.SetDelegate(new DelegateCallable(delegate() { NoCallback(); } ));
		OkButton.SetDelegate(new DelegateCallable(delegate() { YesCallback(); } ));
		YesButton.SetDelegate(new DelegateCallable(delegate() { YesCallback(); } ));
		NoButton.SetDelegate(new DelegateCallable(delegate() { NoCallback(); } ));
	}
	
	public virtual void OnDestroy() {
		instance = null;
	}
	
	public virtual void Start() {
		// Starts hidden; this also clears the static flags, which otherwise keep their values from
		// an earlier scene.
		Hide();
		isPopupShowing = false;
	}

	public virtual void Hide() {
		Title.Hide(true); Background.Hide(true);
		
		Text.text = String.Empty;  TitleText.text = String.Empty;
		
		Gears.Show(false);
		
		blockingCollider.size = Vector3.zero;
		
		XButton.Show(false); OkButton.Show(false); YesButton.Show(false); NoButton.Show(false);
		
		isPopupShowing = false;
		frameNumberClosed = Time.renderedFrameCount;
	}

	/// <summary>
	/// Hide runs before the callback, so the callback may open a new popup. The field is cleared
	/// before the call, so a callback that new popup stores is kept.
	/// </summary>
	public virtual void HideAndCallCallback(bool callbackResult) {
		Hide();
		
		ICallable callback = callbackFunc;
		if(callback != null) {
			callbackFunc = null;
			callback.Call(new object[] { callbackResult });
		}
	}
	
	public virtual void YesCallback() { HideAndCallCallback(true); }
	public virtual void NoCallback() { HideAndCallCallback(false); }

	/// <summary>
	/// Adapts a parameterless Action to ICallable so the buttons can reach YesCallback or
	/// NoCallback; arguments are ignored and null is returned.
	/// </summary>
	private sealed class DelegateCallable : ICallable
	{
		private readonly Action action;

		public DelegateCallable(Action action) { this.action = action; }

		public object Call(object[] args) {
			action();
			return null;
		}
	}
}
