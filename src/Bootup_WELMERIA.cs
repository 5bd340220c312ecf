/*
 * Waits for the sound-done button to report completion. It then destroys that button, moves the
 * sound button far along x, hides both social buttons, grants a one-time tofu bonus and starts the
 * loading screens. Setting SoundDoneButton to null makes this sequence run only once.
 */
using System;
using UnityEngine;

[Serializable]
public class Bootup_WELMERIA : MonoBehaviour
{
    public button_bootup_welmeria_sounddone SoundDoneButton;

    public button_sound SoundChangeButton;

    public button_generic_tap FaceBookButton;

    public button_generic_tap TwitterButton;

    public LoadLevelWithLoadingScreen LoadLevelScreens;

    public Bootup_WELMERIA()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (SoundDoneButton != null)
        {
            if (SoundDoneButton.IsSoundDone())
            {
                Destroy(SoundDoneButton.gameObject);
                SoundDoneButton = null;
                var position = SoundChangeButton.gameObject.transform.position;
                position.x = 9999f;
                SoundChangeButton.gameObject.transform.position = position;
                FaceBookButton.Show(false);
                TwitterButton.Show(false);
                // The saved flag means the 1000 tofu is granted once per saved data, not once per
                // launch.
                if (!UserData.GetBoolean("HasGivenFreeTofu"))
                {
                    UserData.AddToInt("TotalTofu", 1000);
                    UserData.SetBoolean("HasGivenFreeTofu", true);
                }
                LoadLevelScreens.BeginScreens();
            }
        }
    }

    public virtual void Main()
    {
    }
}
