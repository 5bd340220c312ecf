/*
 * Back button that plays "Push" or "Unpush" on its sprite as hitObject is pressed or the press is
 * aborted. It leaves for levelToLoad on release or on the device back key. The back key counts
 * only when PopupMgr reports that no popup was showing this frame.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_back : MonoBehaviour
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
                    // On first-generation devices the real target is saved under "FadeLevel" and
                    // the fade goes to "menu_memory" first. Other devices load levelToLoad at
                    // once, with no fade.
                    if (DeviceInfo.IsFirstGen)
                    {
                        GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                        FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                        fadecomp.LoadLevelName = levelToLoad;
                        UserData.SetString("FadeLevel", fadecomp.LoadLevelName);
                        fadecomp.LoadLevelName = "menu_memory";
                        fadecomp.fadeOut();
                    }
                    else
                    {
                        Application.LoadLevel(levelToLoad);
                    }
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
