/*
 * Opens "menu_credits" on release after the usual "Push"/"Unpush" feedback, fading out through the
 * scene's FadeInOut.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_credits : MonoBehaviour
{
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
                if (objState == ButtonUtil.BUTTON_RELEASED)
                {
                    // Stored first so that button_back_credits, which reads "Total_Credits_Level",
                    // returns to "menu_options". This path fades on every device, with no
                    // first-generation check.
                    UserData.SetString("Total_Credits_Level", "menu_options");
                    GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                    FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                    fadecomp.LoadLevelName = "menu_credits";
                    fadecomp.fadeOut();
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
