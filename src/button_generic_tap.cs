/*
 * Polls ButtonUtil.State for hitObject once per frame in Update and turns each press, abort or
 * release into a sprite animation, calling the delegate given to SetDelegate only on a release.
 */
using System;
using Boo.Lang;
using UnityEngine;
/// <summary>
/// Tap button that calls its delegate, with no arguments, when released on it. Hidden or disabled,
/// it ignores taps.
/// </summary>
[Serializable]
public class button_generic_tap : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    private ICallable buttonDelegate;
    private bool isShowing = true;
    private bool isDisabled;
    public virtual void SetDelegate(ICallable @delegate)
    {
        buttonDelegate = @delegate;
    }
    
    public virtual void Show(bool show)
    {
        sprite.Hide(!(show));
        isShowing = show;
    }
    
    public virtual void SetDisabled(bool disabled)
    {
        isDisabled = disabled;
    }
    
    public virtual void Update()
    {
        if (isShowing && !(isDisabled))
        {
            int objState = ButtonUtil.State(hitObject);
            if (objState == ButtonUtil.BUTTON_PRESSED)
            {
                sprite.StopAnim();
                sprite.PlayAnim("Push");
            }
            else if (objState == ButtonUtil.BUTTON_ABORTED || objState == ButtonUtil.BUTTON_RELEASED)
            {
                sprite.StopAnim();
                sprite.PlayAnim("Unpush");
                // An aborted press plays "Unpush" but never calls the delegate; with no delegate
                // set, a release only animates.
                if (objState == ButtonUtil.BUTTON_RELEASED && buttonDelegate != null)
                {
                    // The empty argument array needs a callable that reads no arguments, such as
                    // NoArgCallable.
                    buttonDelegate.Call(new object[0]);
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
