using System;
using Boo.Lang;
using UnityEngine;
/// <summary>
/// Tap button that calls its delegate, with no arguments, when released on it. Hidden or disabled,
/// it ignores taps; hiding also shrinks a box collider on hitObject so it does not cover others.
/// </summary>
[Serializable]
public class button_generic_tap : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    private ICallable buttonDelegate;
    private bool isShowing = true;
    private bool isDisabled;
    private BoxCollider box;
    private Vector3 boxSize;
    public virtual void SetDelegate(ICallable @delegate)
    {
        buttonDelegate = @delegate;
    }
    
    public virtual void Show(bool show)
    {
        sprite.Hide(!(show));
        if (box == null)
        {
            box = hitObject.GetComponent<BoxCollider>();
            if (box != null)
            {
                boxSize = box.size;
            }
        }
        if (box != null)
        {
            box.size = show ? boxSize : Vector3.zero;
        }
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
                if (objState == ButtonUtil.BUTTON_RELEASED && buttonDelegate != null)
                {
                    buttonDelegate.Call(new object[0]);
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
