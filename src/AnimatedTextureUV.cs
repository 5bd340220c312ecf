/*
 * Each frame, sets the sprite's static-frame top-left x offset and the renderer material's main
 * texture offset to fixed values.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimatedTextureUV : MonoBehaviour
{
    public int uvAnimationTileX;

    public PackedSprite sprite;

    public int uvAnimationTileY;

    public float framesPerSecond;

    public AnimatedTextureUV()
    {
        uvAnimationTileX = 20;
        uvAnimationTileY = 1;
        framesPerSecond = 10f;
    }

    public virtual void Update()
    {
        sprite.staticFrameInfo.topLeftOffset.x = 20;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(100f, 0f));
    }

    public virtual void Main()
    {
    }
}
