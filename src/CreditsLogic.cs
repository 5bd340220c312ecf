/*
 * Runs the credits screen. It scrolls two text objects upward until each passes its stop height,
 * cycles three images with a sine fade, and polls taps on the eye. Timer drives both the fade and
 * the cycle, and Index picks which image shows. Achievements are set when the main credits finish
 * scrolling and when the eye is tapped while image 1 is showing.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditsLogic : MonoBehaviour
{
    public PackedSprite graph1;

    public PackedSprite graph2;

    public PackedSprite graph3;

    public PackedSprite graphEye;

    public GameObject credits;

    public GameObject credits_website;

    public GameObject eye;

    private float Timer;

    private int Index;

    private float Alpha;

    private bool CreditsDone;

    private bool CreditsWebDone;

    private RaycastHit hit;

    public GameObject hitObject;

    public CreditsLogic()
    {
        Index = 1;
    }

    public virtual void Start()
    {
        // Start places both texts at fixed starting heights and makes every image fully
        // transparent before the first fade.
        var creditsPosition = credits.transform.position;
        creditsPosition.y = -133.0718f;
        credits.transform.position = creditsPosition;
        var websitePosition = credits_website.transform.position;
        websitePosition.y = -120f;
        credits_website.transform.position = websitePosition;
        graph1.SetColor(new Color(0f, 0f, 0f, 0f));
        graph2.SetColor(new Color(0f, 0f, 0f, 0f));
        graph3.SetColor(new Color(0f, 0f, 0f, 0f));
        graphEye.SetColor(new Color(0f, 0f, 0f, 0f));
        // A saved value of 1 deactivates the eye object from the start.
        if (UserData.GetInt("lobejrzane2") == 1)
        {
            eye.active = false;
        }
    }

    public virtual void Update()
    {
        Timer += Time.deltaTime;
        // Alpha is sin(Timer) for Timer from 0 to 3.14, about half a period. Each image therefore
        // fades from 0 up to 1 and back to near 0 in about 3.14 seconds before Index advances
        // 1→2→3→1.
        Alpha = Mathf.Sin(Timer);
        if (Timer >= 3.14f)
        {
            ++Index;
            if (Index > 3)
            {
                Index = 1;
            }
            Timer = 0;
        }
        if (Index == 1)
        {
            // Each step zeroes the previous image's alpha, which was left at its last, near-zero
            // value when Index changed.
            graph3.SetColor(new Color(1f, 1f, 1f, 0f));
            graph1.SetColor(new Color(1f, 1f, 1f, Alpha));
            graphEye.SetColor(new Color(1f, 1f, 1f, Alpha));
        }
        if (Index == 2)
        {
            graph1.SetColor(new Color(1f, 1f, 1f, 0f));
            graphEye.SetColor(new Color(1f, 1f, 1f, 0f));
            graph2.SetColor(new Color(1f, 1f, 1f, Alpha));
        }
        if (Index == 3)
        {
            graph2.SetColor(new Color(1f, 1f, 1f, 0f));
            graph3.SetColor(new Color(1f, 1f, 1f, Alpha));
        }
        // Both texts rise 4 units per second. The credits climb from -133.07 past 100 in about 58
        // seconds, and the website text climbs from -120 past 25 in about 36 seconds.
        var scrollStep = 4 * Time.deltaTime;
        if (!CreditsDone)
        {
            var creditsY = credits.transform.position.y + scrollStep;
            var position = credits.transform.position;
            position.y = creditsY;
            credits.transform.position = position;
            if (credits.transform.position.y > 100)
            {
                CreditsDone = true;
                if (AchievementsManager.instance != null)
                {
                    AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.IT_S_NEVER_REALLY_OVER);
                }
            }
        }
        if (!CreditsWebDone)
        {
            var websiteY = credits_website.transform.position.y + scrollStep;
            var position = credits_website.transform.position;
            position.y = websiteY;
            credits_website.transform.position = position;
            if (credits_website.transform.position.y > 25)
            {
                CreditsWebDone = true;
            }
        }
        // The eye is polled only while image 1 is up. Each release hides graphEye and sets the
        // achievement again.
        if (Index == 1)
        {
            var eyeState = ButtonUtil.State(eye);
            if (eyeState == ButtonUtil.BUTTON_RELEASED)
            {
                graphEye.Hide(true);
                if (AchievementsManager.instance != null)
                {
                    AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.A_POKE_IN_THE_EYE);
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
