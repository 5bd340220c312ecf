/*
 * Shows the build version in the attached TextMesh on iPhone and Android players, and a fixed
 * placeholder version on other platforms.
 */
using UnityEngine;

[System.Serializable]
public class VersionText : MonoBehaviour
{
	public virtual void Start ()
	{
		var text = gameObject.GetComponent<TextMesh>();
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			text.text = "Version: " + NordeniaSystemUtils.GetBuildVersion();	
		else
			text.text = "Version: 00.00.00";
	}
}
