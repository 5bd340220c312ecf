/*
 * Back button for the credits scene, with the same press, abort and back-key handling as the plain
 * back button. The destination comes from the "Total_Credits_Level" string in UserData, which
 * button_credits sets to "menu_options" before it opens the credits.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_back_credits : MonoBehaviour
{
    public string levelToLoad = "wpisz nazwe levelu";
    public GameObject hitObject;
    public PackedSprite sprite;
    public virtual void Awake()
    {
    }
    
    public virtual void Update()
    {
        int objState = ButtonUtil.State(hitObject);
        if (objState == ButtonUtil.BUTTON_PRESSED)
        {
            sprite.StopAnim();
            sprite.PlayAnim("Push");
        }
        else
        {
            if (objState == ButtonUtil.BUTTON_ABORTED)
            {
                sprite.StopAnim();
                sprite.PlayAnim("Unpush");
            }
            else
            {
                if (objState == ButtonUtil.BUTTON_RELEASED || (InputManager.isBackButtonPressed() && !PopupMgr.WasPopupShowingThisFrame()))
                {
                    // First-generation devices fade out through the scene's FadeInOut to the
                    // stored level; other devices load that level directly and skip the fade.
                    if (DeviceInfo.IsFirstGen)
                    {
                        GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                        FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                        fadecomp.LoadLevelName = UserData.GetString("Total_Credits_Level");
                        fadecomp.fadeOut();
                    }
                    else
                    {
                        Application.LoadLevel(UserData.GetString("Total_Credits_Level"));
                    }
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
