/*
 * Starts a fade-out as soon as the scene begins, setting FadeInOut's LoadLevelName to menu_credits
 * first.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class IntroToCredits : MonoBehaviour
{
    public IntroToCredits() {}
    public virtual void Start()
    {
        GameObject fadeGO = GameObject.Find("Fade_Graphics");
        FadeInOut fade = fadeGO.GetComponent<FadeInOut>();
        fade.LoadLevelName = "menu_credits";
        fade.fadeOut();
    }
}
