/*
 * Global debug switches, all off by default, toggled by GameDebugMenu and readable from anywhere
 * as statics.
 */
using UnityEngine;

[System.Serializable]
public class GameDebug : MonoBehaviour
{
	public static bool	UnlockAllLevels = false;
	
	public static bool  EarnJujubeesOnMenuOpen = false;
	
	public static bool	UnlockBonusLevelButtons = false;
	
	public static bool	HintCostCheat = false;
	public static bool 	AllowReRegister = false;
	
	public static bool 	UseNormalPlayerPrefs = false;
	
	public static bool  ShowDebugText = false;
	public static bool  ShowFPS = false;
	public static bool  ShowMonsterLaunchInfo = false;
}
