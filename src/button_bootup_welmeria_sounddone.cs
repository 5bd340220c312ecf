/*
 * Tap button whose release sets a flag that other code can poll through IsSoundDone. Press and
 * abort only switch the sprite between its "Push" and "Unpush" animations, and Show hides or
 * reveals the sprite.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_bootup_welmeria_sounddone : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    /// <summary>
    /// Set on the first release and never cleared in this class, so IsSoundDone stays true from
    /// then on.
    /// </summary>
    private bool isSoundDone;
    public virtual void Show(bool show)
    {
        // Passing false hides the sprite; Update keeps polling hitObject either way.
        sprite.Hide(!(show));
    }
    
    public virtual bool IsSoundDone()
    {
        return isSoundDone;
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
                    isSoundDone = true;
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
