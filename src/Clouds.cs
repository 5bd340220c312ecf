/*
 * Scrolls a sprite's texture region left by moving its lower-left pixel by scroll_speed per
 * second, starting from the sprite's value at Start.
 */
using System;
using UnityEngine;

[Serializable]
public class Clouds : MonoBehaviour
{
    public Sprite sprite;

    public Vector2 _real;

    public int scroll_speed;

    public Clouds()
    {
        _real = new Vector2(0f, 0f);
        scroll_speed = 1;
    }

    public virtual void Start()
    {
        _real = sprite.lowerLeftPixel;
    }

    public virtual void Update()
    {
        _real.x = _real.x - Time.deltaTime * scroll_speed;
        sprite.SetLowerLeftPixel(_real);
    }

    public virtual void Main()
    {
    }
}
