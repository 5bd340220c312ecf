/*
 * When this object is destroyed, logs the level's analytics type, its name and the seconds since
 * it loaded. Flurry gets two events, and BrameTra gets a screen event; each depends on its own
 * flag.
 */
using UnityEngine;

[System.Serializable]
public class LevelAnalytics : MonoBehaviour
{
    public bool enableFlurry;
    public bool enableElteRo;
    public LevelTypeForAnalytics levelType = LevelTypeForAnalytics.Menu;
	
	void OnDestroy()
	{
		// Flurry is skipped until it is initialized, even when enabled.
		if (enableFlurry && Flurry.IsInitialized()) {
			string logString = "type:"+levelType+";name:"+Application.loadedLevelName+";time:"+Time.timeSinceLevelLoad;
			Flurry.LogEvent("AScreen_"+Application.loadedLevelName, logString);
			Flurry.LogEvent("Screen", logString);
		}
		
		if (enableElteRo) {
			string json = "{ type:"+levelType+", name:"+Application.loadedLevelName+", time:"+Time.timeSinceLevelLoad+"}";
			BrameTra.PostEvent("screen", string.Empty, json, BrameTraEventQueue.Spam);
		}
	}
}
