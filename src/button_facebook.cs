/*
 * Toggle button that logs in or out through AchievementsManager.instance, depending on the current
 * login state. The sprite uses "In_" clips for the logged-out state and "Out_" clips for the
 * logged-in state. Start picks the resting clip, and Update re-reads the login state every frame
 * to choose push or unpush clips. A release calls LoginFacebook or LogOutFacebook; afterwards the
 * resting clip is replayed each untouched frame so that it follows the login state.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_facebook : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    public int isSoundActive;
    private bool isDoingFacebookStuff = false;
    public virtual void Start()
    {
        if (!(AchievementsManager.instance) || !(AchievementsManager.instance.IsFacebookLoggedIn()))
        {
            sprite.StopAnim();
            sprite.PlayAnim("In_Unpush");
        }
        else
        {
            sprite.StopAnim();
            sprite.PlayAnim("Out_Unpush");
        }
    }
    
    public virtual void Update()
    {
        // A missing AchievementsManager instance counts as logged out.
        bool isLoggedIn = AchievementsManager.instance && AchievementsManager.instance.IsFacebookLoggedIn();
        int objState = ButtonUtil.State(hitObject);
        if (objState == ButtonUtil.BUTTON_PRESSED)
        {
            // Cleared while the finger is down, so the untouched branch below does not restart the
            // resting clip.
            isDoingFacebookStuff = false;
            sprite.StopAnim();
            if (!(isLoggedIn))
            {
                sprite.PlayAnim("In_Push");
            }
            else
            {
                sprite.PlayAnim("Out_Push");
            }
        }
        else
        {
            if (objState == ButtonUtil.BUTTON_ABORTED)
            {
                // An abort also sets the flag, so the resting clip is refreshed from then on, just
                // as after a release.
                isDoingFacebookStuff = true;
                sprite.StopAnim();
                if (!(isLoggedIn))
                {
                    sprite.PlayAnim("In_Unpush");
                }
                else
                {
                    sprite.PlayAnim("Out_Unpush");
                }
            }
            else
            {
                if (objState == ButtonUtil.BUTTON_RELEASED)
                {
                    isDoingFacebookStuff = true;
                    sprite.StopAnim();
                    if (!(isLoggedIn))
                    {
                        sprite.PlayAnim("In_Unpush");
                        AchievementsManager.instance.LoginFacebook();
                    }
                    else
                    {
                        sprite.PlayAnim("Out_Unpush");
                        AchievementsManager.instance.LogOutFacebook();
                    }
                }
                else
                {
                    // Replays the resting clip every frame while the flag is set, restarting it
                    // through StopAnim each time. The sprite therefore switches between
                    // "In_Unpush" and "Out_Unpush" as soon as the login state changes.
                    if (objState == ButtonUtil.BUTTON_UNTOUCHED && isDoingFacebookStuff)
                    {
                        sprite.StopAnim();
                        if (!(isLoggedIn))
                        {
                            sprite.PlayAnim("In_Unpush");
                        }
                        else
                        {
                            sprite.PlayAnim("Out_Unpush");
                        }
                    }
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
