/*
 * Plays a fading squash-and-stretch on Sprite. Boing restarts the wave, and each Update scales x
 * by 1 + offset and y by 1 - offset, where offset is sin(Timer) times the shrinking Wychylenie.
 * When Wychylenie reaches zero, it is restored from the value saved at Start, the scale returns to
 * 1 and the effect stops.
 */
using System;
using UnityEngine;

[Serializable]
public class SquashStretch : MonoBehaviour
{
    private float Timer;

    public GameObject Sprite;

    public float Wychylenie;

    public float Zmiana;

    public bool doTheBoing;

    private float StartWychylenie;

    public SquashStretch()
    {
        Zmiana = 1f;
    }

    public virtual void Start()
    {
        StartWychylenie = Wychylenie;
    }

    public virtual void Update()
    {
        if (doTheBoing)
        {
            // Zmiana sets the sine speed. Wychylenie drops by 1 per second, so an amplitude of 0.5
            // dies out in half a second.
            Timer += Time.deltaTime * Zmiana;
            var offset = Mathf.Sin(Timer) * Wychylenie;
            Wychylenie -= Time.deltaTime;
            if (!(Wychylenie > 0))
            {
                Wychylenie = StartWychylenie;
                doTheBoing = false;
                offset = 0;
            }
            var scale = Sprite.transform.localScale;
            scale.x = 1 + offset;
            Sprite.transform.localScale = scale;
            var scale2 = Sprite.transform.localScale;
            scale2.y = 1 - offset;
            Sprite.transform.localScale = scale2;
        }
    }

    public virtual void Boing()
    {
        // Wychylenie is not restored here, so a call mid-wave continues from the current, smaller
        // amplitude.
        doTheBoing = true;
        Timer = 0;
    }

    public virtual void Main()
    {
    }
}
