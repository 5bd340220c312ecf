/*
 * On screens narrower than 512 pixels, shifts the quality level one step: from Good down to Simple
 * when IsFullHD is set, and from Simple up to Good when it is not.
 */
using UnityEngine;

public class HDQualityConfig : MonoBehaviour 
{
	public bool IsFullHD = true;

	public virtual void Awake()
	{
		if (Screen.width < 512)
		{
			if (IsFullHD)
			{
				if (QualitySettings.currentLevel == QualityLevel.Good)
				{
					QualitySettings.currentLevel = QualityLevel.Simple;
					Debug.Log("Stepping down quality level for HD scene");
				}
			}
			else
			{
				if (QualitySettings.currentLevel == QualityLevel.Simple)
				{
					QualitySettings.currentLevel = QualityLevel.Good;
					Debug.Log("Stepping up quality level for non-HD scene");
				}
			}
		}
	}
}
