// Stands in for the sprite package (SpriteManager 2: SpriteBase, PackedSprite, Sprite): a plain renderer that draws
// nothing and remembers what it was told (animation, hidden, colour, size, camera, pixel offsets) so a test can read it.
using UnityEngine;

public class SpriteBase : MonoBehaviour
{
    public Camera renderCamera;
    public Color color = Color.white;
    public float width;
    public float height;
    public bool hidden;

    public void Hide(bool tf) { hidden = tf; }
    public bool IsHidden() { return hidden; }
    public void SetColor(Color c) { color = c; }
    public void SetSize(float w, float h) { width = w; height = h; }
    public void SetCamera(Camera c) { renderCamera = c; }
}

/// <summary>One frame of a packed atlas; topLeftOffset is where the frame sits inside the sprite, in pixels.</summary>
public struct CSpriteFrame
{
    public Vector2 topLeftOffset;
}

public class PackedSprite : SpriteBase
{
    public CSpriteFrame staticFrameInfo;
    /// <summary>The animation last asked for.</summary>
    public string animName;

    public void PlayAnim(string name) { animName = name; }
    public void StopAnim() { }
}

public class Sprite : SpriteBase
{
    public Vector2 lowerLeftPixel;

    public void SetLowerLeftPixel(Vector2 lowerLeft) { lowerLeftPixel = lowerLeft; }
}
