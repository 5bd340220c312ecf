/*
 * In Awake, registers OnPress with a button_generic_tap on the same GameObject and caches the
 * scene's FadeInOut. OnPress fades to LevelName only after BrameTra reports a login and no
 * existing registration; otherwise it shows a popup.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_enter_registration_screen : MonoBehaviour
{
    public string LevelName;
    private FadeInOut fadeScript;
    public virtual void Awake()
    {
        // Needs a button_generic_tap on this same GameObject and "Fade_Graphics" in the scene when
        // Awake runs.
        button_generic_tap btn_gen_tap = (button_generic_tap)gameObject.GetComponent(typeof(button_generic_tap));
        btn_gen_tap.SetDelegate(new CompilerGenerated.NoArgCallable(OnPress));
        GameObject Fadeobj = GameObject.Find("Fade_Graphics");
        fadeScript = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
    }
    
    public virtual void OnPress()
    {
        if (!(BrameTra.IsLoggedIn()))
        {
            PopupMgr.ShowPopup("Whoops...", "Sorry, Registration Server Cannot be\nContacted. Please Try Again Later!", PopupMgrStyle.oops);
        }
        else
        {
            // GameDebug.AllowReRegister lets an already registered player reach the screen again.
            if (BrameTra.IsRegisteredWithBrameTra() && !(GameDebug.AllowReRegister))
            {
                PopupMgr.ShowPopup("Whoops...", "It appears that you have already registered!", PopupMgrStyle.oops);
            }
            else
            {
                // A null or empty LevelName only logs a warning, and the scene stays as it is.
                if (LevelName != null && LevelName != String.Empty)
                {
                    fadeScript.LoadLevelName = LevelName;
                    fadeScript.fadeOut();
                }
                else
                {
                    Debug.LogWarning("No LevelName specified for button.");
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
