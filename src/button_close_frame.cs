/*
 * On release of hitObject, moves the frame sprite to z 100 and calls Reload on the three
 * button_play_movie references. There is no press or abort animation.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_close_frame : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    public button_play_movie butt1;
    public button_play_movie butt2;
    public button_play_movie butt3;
    public virtual void Awake()
    {
    }
    
    public virtual void Update()
    {
        int objState = ButtonUtil.State(hitObject);
        if (objState == ButtonUtil.BUTTON_RELEASED)
        {
            Vector3 pos = sprite.gameObject.transform.position;
            // Only z changes; x and y keep their values. All three movie buttons must be assigned
            // before the first release.
            pos.z = 100;
            sprite.gameObject.transform.position = pos;
            butt1.Reload();
            butt2.Reload();
            butt3.Reload();
        }
    }
    
    public virtual void Main()
    {
    }
}
