/*
 * Static helpers for reparenting a transform, wiping PlayerPrefs while keeping chosen keys,
 * loading a text asset from Resources, and reading a whole-second clock value.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Utils : MonoBehaviour
{
	// attach a child transform to a parentTransform, keeping transforms locally
	public static void AttachLocal( Transform parentTransform, Transform childTransform )
	{
		// The child's world position and rotation are reused as its local ones, so after attaching
		// it sits at that same offset from the parent; e.g. a world position of (5,0,0) ends up 5
		// units along the parent's x axis.
		Vector3 localPosition = childTransform.position;
		Vector3 localScale = childTransform.localScale;
		Quaternion localRotation = childTransform.rotation;

		childTransform.position = Vector3.zero;
		childTransform.localScale = Vector3.zero;
		childTransform.rotation = Quaternion.identity;
		childTransform.parent = parentTransform;
		childTransform.localPosition = localPosition;
		childTransform.localScale = localScale;
		childTransform.localRotation = localRotation;
	}
	
	// erase all pref values except valueNames
	public static void ErasePlayerPrefsExcept( string[] valueNames ) {
		string[] backupValues = null;
		
		if ( valueNames != null && valueNames.Length > 0 ) {
			backupValues = new string[valueNames.Length];
			
			for( var i = 0; i < valueNames.Length; i++ ) {
				// Only string values are kept, because each key is read with GetString and
				// rewritten with SetString.
				backupValues[i] = PlayerPrefs.GetString( valueNames[i] );
			}
		}
		
		PlayerPrefs.DeleteAll();
		
		if ( backupValues != null ) {
			for( var i = 0; i < valueNames.Length; i++ ) {
				PlayerPrefs.SetString( valueNames[i], backupValues[i] );
			}
		}
	}
	
	public static string LoadTextFromResources( string fileName ) {
		string returnString = null;

		// Returns null and logs a warning when no TextAsset exists at that Resources path.
		TextAsset textAsset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
		if ( textAsset != null ) {
			returnString = textAsset.text;
		} else {
			Debug.LogWarning( "*** Couldn't not open file: " + fileName);
		}
		
		return returnString;
	}
	
	public static long GetTimeStamp()
	{
		// Counts whole seconds from the Unix epoch to the local clock time, because DateTime.Now
		// is local rather than UTC.
		System.DateTime dt1970 = new System.DateTime(1970,1,1,0,0,0);
		System.DateTime current = System.DateTime.Now;
		System.TimeSpan span = new System.TimeSpan(current.Ticks - dt1970.Ticks);
		return span.Ticks/System.TimeSpan.TicksPerSecond;
	}
}
