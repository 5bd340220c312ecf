using System;
using Boo.Lang;
using UnityEngine;
/// <summary>
/// Toggle button: a release on it flips the state and calls the delegate with the new state. The
/// sprite shows "Push" while toggled on and "Unpush" while off.
/// </summary>
[Serializable]
public class button_generic_toggle : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    private ICallable toggleDelegate;
    private bool isToggled;
    private bool isShowing = true;
    public virtual void SetDelegate(ICallable @delegate)
    {
        toggleDelegate = @delegate;
    }
    
    public virtual void Show(bool show)
    {
        sprite.Hide(!(show));
        isShowing = show;
    }
    
    public virtual bool IsToggled()
    {
        return isToggled;
    }
    
    // Sets the state; the delegate is called only when the state changes.
    public virtual void ForceToggle(bool toggle)
    {
        if (toggle != isToggled)
        {
            isToggled = toggle;
            PlayState(isToggled);
            if (toggleDelegate != null)
            {
                toggleDelegate.Call(new object[] { isToggled });
            }
        }
    }
    
    public virtual void Update()
    {
        if (isShowing)
        {
            int objState = ButtonUtil.State(hitObject);
            if (objState == ButtonUtil.BUTTON_PRESSED)
            {
                PlayState(!(isToggled));
            }
            else if (objState == ButtonUtil.BUTTON_ABORTED)
            {
                PlayState(isToggled);
            }
            else if (objState == ButtonUtil.BUTTON_RELEASED)
            {
                ForceToggle(!(isToggled));
            }
        }
    }
    
    private void PlayState(bool down)
    {
        sprite.StopAnim();
        sprite.PlayAnim(down ? "Push" : "Unpush");
    }
    
    public virtual void Main()
    {
    }
}
