/*
 * Each time the main menu starts, it runs the achievements manager's initialization check once per
 * process. It retries restoring purchases until that check returns true, then may show the
 * app-rating dialog. Off iOS, the back button opens an exit confirmation.
 */
using UnityEngine;

[System.Serializable]
public class MenuMain : MonoBehaviour
{
    /// <summary>
    /// Being static, these flags keep their values across menu reloads.
    /// </summary>
    private static bool mHasRestoredPurchases = false;
	private static bool mFirstTime = true;
	
    void Start()
    {
		if (mFirstTime)
		{
			if (null != AchievementsManager.instance)
				AchievementsManager.instance.CheckOrInitializeOpenFeint();
			
			mFirstTime = false;
		}
		
        if (!mHasRestoredPurchases) {
            if (null != AchievementsManager.instance)
                mHasRestoredPurchases = AchievementsManager.instance.CheckForProductsToRestore();
        }

        AppRating.DisplayDialogIfAppropriate();
    }
	
	void Update() {
        if (Application.platform != RuntimePlatform.IPhonePlayer && InputManager.isBackButtonPressed() && !PopupMgr.IsPopupShowing()) {
			PopupMgr.ShowPopup("Exit The Mooniacs?", "Are you sure you want to exit?", PopupMgrStyle.confirm, new CompilerGenerated.BoolArgCallable(OnExitDialog));
		}
	}
	
	// called by confirm dialog popup
	public void OnExitDialog(bool result) {
		if (result) {
			Debug.Log("Quitting The Mooniacs...");
			Application.Quit();
		}
	}
}
