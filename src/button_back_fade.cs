/*
 * Full-screen fade overlay drawn with immediate-mode GUI; it loads button_back's levelToLoad once
 * a fade-out finishes. fadeIn and fadeOut set the starting alpha, the direction and the active
 * phase flag. OnGUI then changes alpha by fadeDir times fadeSpeed times Time.deltaTime, clamps it
 * at 0 or 1, and draws the textures while any opacity remains. Start begins with a fade-in, so the
 * scene opens fully covered and clears.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_back_fade : MonoBehaviour
{
    public Texture2D fadeOutTexture;
    public Texture2D fadeInTexture;
    public Texture2D LoadingTexture;
    public float fadeSpeed = 0.3f;
    public int drawDepth = -1000;
    public float alpha = 1f;
    /// <summary>
    /// Sign of the alpha step: -1 clears the screen and +1 covers it.
    /// </summary>
    public int fadeDir = -1;
    private bool isFadeInDone;
    private bool isFadeOutDone;
    private bool isDoingFadeIn;
    private bool isDoingFadeOut;
    private bool tex;
    public button_back target;
    public virtual void OnGUI()
    {
        if (isDoingFadeIn)
        {
            // The fade-in runs at fadeSpeed, as the fade-out does.
            alpha += fadeDir * (fadeSpeed) * Time.deltaTime;
            if (alpha <= 0)
            {
                alpha = 0;
                isDoingFadeIn = false;
                isFadeInDone = true;
            }
        }
        if (isDoingFadeOut)
        {
            alpha += fadeDir * (fadeSpeed) * Time.deltaTime;
            // Reaching full cover ends the fade-out and loads target.levelToLoad, which requires
            // target to be assigned. With fadeSpeed 0.3, going from alpha 0 to 1 takes about 3.3
            // seconds.
            if (alpha >= 1)
            {
                alpha = 1;
                isDoingFadeOut = false;
                isFadeOutDone = true;
                Application.LoadLevel(target.levelToLoad);
            }
        }
        // Nothing is drawn at alpha 0. When drawing, the alpha set on GUI.color applies to both
        // textures.
        if (alpha > 0)
        {
            Color color = GUI.color;
            color.a = alpha;
            GUI.color = color;
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
            // The loading texture is a fixed 256-pixel square at (112, 32), whatever the screen
            // size.
            GUI.DrawTexture(new Rect(112, 32, 256, 256), LoadingTexture);
        }
    }
    
    public virtual void fadeIn()
    {
        alpha = 1;
        fadeDir = -1;
        isFadeInDone = false;
        isFadeOutDone = false;
        isDoingFadeIn = true;
        isDoingFadeOut = false;
        tex = true;
    }
    
    public virtual void fadeOut()
    {
        alpha = 0;
        fadeDir = 1;
        isFadeInDone = false;
        isFadeOutDone = false;
        isDoingFadeIn = false;
        isDoingFadeOut = true;
        tex = false;
    }
    
    /// <summary>
    /// Starting with fadeIn sets alpha to 1, so the first OnGUI draws a fully opaque cover.
    /// </summary>
    public virtual void Start()
    {
        fadeIn();
    }
    
    public virtual void Main()
    {
    }
}
