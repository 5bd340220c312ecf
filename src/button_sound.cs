using System;
using UnityEngine;
/// <summary>
/// Sound on/off button: a release switches the game's sound through SoundManager.EnableSound. The
/// sprite shows the state: "On_Unpush" or "Off_Unpush", and "On_Push" or "Off_Push" while pressed.
/// </summary>
[Serializable]
public class button_sound : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    public virtual void Start()
    {
        PlayState("_Unpush");
    }
    
    public virtual void Update()
    {
        int objState = ButtonUtil.State(hitObject);
        if (objState == ButtonUtil.BUTTON_PRESSED)
        {
            PlayState("_Push");
        }
        else if (objState == ButtonUtil.BUTTON_ABORTED)
        {
            PlayState("_Unpush");
        }
        else if (objState == ButtonUtil.BUTTON_RELEASED)
        {
            SoundManager.EnableSound(!(SoundManager.IsSoundEnabled()));
            PlayState("_Unpush");
        }
    }
    
    private void PlayState(string push)
    {
        sprite.StopAnim();
        sprite.PlayAnim((SoundManager.IsSoundEnabled() ? "On" : "Off") + push);
    }
    
    public virtual void Main()
    {
    }
}
