/*
 * Text input field built on a TextMesh and a tappable collider: a release on colliderObj opens the
 * on-screen iPhone keyboard, and each frame its text is truncated and pushed through Set until the
 * keyboard closes. Set validates, truncates, masks and displays the string while keeping the
 * unmasked value in realString, which Get returns. Show hides the field by zeroing the collider
 * and clearing the text, then restores both from realString. Awake must run before Show or
 * AdjustTextMesh because it captures the collider size and original x scale.
 */
using System;
using UnityEngine;

[Serializable]
public class textfield_generic : MonoBehaviour
{
	public int MaxCharacters = 32;
	public int MaxFullSizeCharacters;
	public bool NumbersOnly = false;
	public bool PrintAsterix = false;
	public iPhoneKeyboardType KeyboardType = iPhoneKeyboardType.Default;
	public string defaultString = String.Empty;
	public string emptyFieldText = String.Empty;
	public TextMesh textMesh;
	public GameObject colliderObj;
	public bool[] autoRotSettings = new bool[ 4 ];
	private iPhoneKeyboard keyboard;
	private String realString = String.Empty;
	private bool isShowing = true;
	private BoxCollider boxCollider = null;
	private Vector3 origColliderSize;
	private float originalScale;
	
	/// <summary>
	/// If NumbersOnly is set and any character is not a digit, the whole string is rejected and the
	/// field stays unchanged; an empty string passes. With no keyboard open, empty input shows
	/// emptyFieldText as a placeholder; otherwise input is cut to MaxCharacters and displayed with
	/// one asterisk per character when PrintAsterix is set.
	/// </summary>
	public void Set (String str) {
		bool Valid = true;
		if(NumbersOnly)
		{
			foreach ( char ch in str )
			{
				if ( Char.IsDigit( ch ) ==  false )
				{
					Valid = false;
					break;
				}
			}
		}
		
		if( Valid )
		{
			if ( str == String.Empty && keyboard == null )
			{
				textMesh.text = emptyFieldText;
				AdjustTextMesh();
			}
			else
			{
				if( str.Length > MaxCharacters )
					str = str.Remove( MaxCharacters );
			
				textMesh.text = ( PrintAsterix ? MakeStrOfLen( "*", str.Length ) : str );
				AdjustTextMesh();
			}
			
			// realString keeps the unmasked, truncated value, so masking affects only the display.
			realString = str;
		}
	}
	
	public String Get () {
		return realString;
	}
	
	/// <summary>
	/// Hiding zeroes the collider size so the field can't be tapped; showing restores the size
	/// captured in Awake and redraws from realString.
	/// </summary>
	public void Show (bool show) {
		if ( show )
		{
			boxCollider.size = origColliderSize;
			Set( realString );
		}
		else
		{
			boxCollider.size = Vector3.zero;
			textMesh.text = String.Empty;
			AdjustTextMesh();
		}
			
		isShowing = show;
	}
	
	public bool IsShowing () {
		return isShowing;
	}
	
	public void Awake () {
		boxCollider = colliderObj.GetComponent<BoxCollider>();
		origColliderSize = boxCollider.size;
		// Captures the x scale that AdjustTextMesh shrinks from; it must be set before Set below
		// calls AdjustTextMesh.
		originalScale = textMesh.gameObject.transform.localScale.x;
		Set( defaultString );
		// Each field pushes once here and pops once in OnDestroy, so pushes and pops stay paired.
		ScreenOrientationAdjuster.PushKeyboardHack();
	}
	
	public void OnDestroy () {
		ScreenOrientationAdjuster.PopKeyboardHack();
	}
	
	public void Update () {
		if( keyboard != null )
		{
			// Truncates the keyboard's own text as well as the displayed copy.
			if( keyboard.text.Length > MaxCharacters )
				keyboard.text = keyboard.text.Remove( MaxCharacters );
			Set( keyboard.text );
			// When the keyboard closes, the reference is dropped and Set runs again with keyboard
			// null, so an empty value now shows emptyFieldText.
			if ( keyboard.active == false )
			{
				keyboard = null;
				Set( realString );
			}
		}
		else
		{
			// Only a BUTTON_RELEASED state opens the keyboard; it is seeded with realString, and
			// its secure flag follows PrintAsterix.
			int myState = ButtonUtil.State( colliderObj );
		
			if( myState == ButtonUtil.BUTTON_RELEASED )
			{
				keyboard = iPhoneKeyboard.Open( realString, KeyboardType, false, false, PrintAsterix, false, emptyFieldText );
				// Set runs with keyboard now non-null, so an empty value shows blank instead of
				// the placeholder.
				Set( realString );
			}
		}
	}
	
	/// <summary>
	/// Squeezes the text horizontally so it is no wider than MaxFullSizeCharacters characters at
	/// full scale; zero or less disables scaling. Example: 20 characters with a limit of 10 and
	/// original scale 1 give an x scale of 0.5, and 8 characters restore 1.
	/// </summary>
	public void AdjustTextMesh () {
		if( MaxFullSizeCharacters > 0 )
		{
			if ( textMesh.text.Length > MaxFullSizeCharacters )
			{
				float Count = textMesh.text.Length;
				float Max = MaxFullSizeCharacters;
				var Perc = Max/Count;
				var Scale = Perc * originalScale;
				var Scalar = textMesh.gameObject.transform.localScale;
				Scalar.x = Scale;
				textMesh.gameObject.transform.localScale = Scalar;
			}
			else
			{
				var Scalar = textMesh.gameObject.transform.localScale;
				Scalar.x = originalScale;
				textMesh.gameObject.transform.localScale = Scalar;
			}
		}
	}
	
	/// <summary>
	/// Repeats character numChars times; zero or a negative count gives an empty string.
	/// </summary>
	public static string MakeStrOfLen( string character, int numChars ) {
		var newStr = String.Empty;
		
		for ( var i = 0; i < numChars; i++ ) 
			newStr += character;

		return newStr;	
	}
	
	public void Main () {
	}
}
