/*
 * Fades a PackedSprite marker in and out and pulses its scale, driven by a phase number that
 * Update advances: 0 hidden, 1 fading in, 2 resting pulse, 3 matched pulse, 4 fading out. FadeIn,
 * FadeOut and MatchThenFadeOut only request phase changes. timer holds the remaining fade time in
 * phases 1 and 4 and the elapsed pulse time in phases 2 and 3. curAlpha records the last alpha
 * set, so an interrupted fade resumes from the current opacity. Start must run before any request,
 * since it fetches the sprite.
 */
using UnityEngine;

public class HintIndicatorComponent : MonoBehaviour
{
    public Color BaseColor;

    public float FadeInTime = 1;
    public float FadeOutTime = 1;
    public float RestPulseRate = 1;
    public float RestPulseAmount = 0.25f;
    public float MatchedPulseRate = 0.5f;
    public float MatchedPulseAmount = 0.30f;
    public float MatchedPulseTime = 1.5f;

    PackedSprite sprite;
    int curPhase;
    float timer;
    float curAlpha;

    public virtual void FadeIn()
    {
        // Ignored while already fading in or pulsing, so repeated calls each frame don't restart
        // the fade.
        if (curPhase == 0 || curPhase == 4)
        {
            sprite.Hide(false);

            // Starts the fade partway through, e.g. BaseColor.a 0.8 and curAlpha 0.2 give t 0.75,
            // so the first Update sets alpha 0.8 × 0.25 = 0.2 and carries on from there.
            float t = Mathf.Clamp01(BaseColor.a - curAlpha) / BaseColor.a;
            timer = FadeInTime * t;
            curPhase = 1;
        }
    }

    public virtual void FadeOut()
    {
        if (curPhase != 4)
        {
            sprite.Hide(false);

            // A half-visible marker fades out in half of FadeOutTime, e.g. curAlpha 0.4 of 0.8
            // gives timer FadeOutTime × 0.5.
            float t = curAlpha / BaseColor.a;
            timer = FadeOutTime * t;
            curPhase = 4;
        }
    }

    public virtual void MatchThenFadeOut()
    {
        // From fading in or resting, this snaps to full alpha and starts the matched pulse. An
        // ongoing matched pulse is left to run, and a hidden or fading marker goes through
        // FadeOut.
        if (curPhase == 1 || curPhase == 2)
        {
            UpdateAlpha(BaseColor.a);
            timer = 0;
            curPhase = 3;
        }
        else if (curPhase != 3)
            FadeOut();
    }

    public virtual void Start()
    {
        sprite = gameObject.GetComponent<PackedSprite>();
        sprite.Hide(true);
        UpdateAlpha(0);
    }

    public virtual void Update()
    {
        switch (curPhase)
        {
            case 1:
                timer = Mathf.Max(0, timer - Time.deltaTime);
                if (timer == 0)
                {
                    UpdateAlpha(BaseColor.a);
                    curPhase = 2;
                }
                else
                {
                    UpdateAlpha(BaseColor.a * Mathf.Clamp01((FadeInTime - timer) / FadeInTime));
                }
                break;

            case 2:
                timer += Time.deltaTime;
                // Scale swings 1 ± RestPulseAmount, e.g. 0.75 to 1.25 for the default 0.25. Time
                // is divided by RestPulseRate, so a larger value pulses more slowly.
                float pulse = 1 + (Mathf.Sin(timer * (1 / RestPulseRate)) * RestPulseAmount);
                Vector3 scale = transform.localScale;
                scale.x = pulse;
                scale.y = scale.x;
                transform.localScale = scale;
                break;

            case 3:
                timer += Time.deltaTime;
                float pulse2 = 1 + (Mathf.Sin(timer * (1 / MatchedPulseRate)) * MatchedPulseAmount);
                Vector3 scale2 = transform.localScale;
                scale2.x = pulse2;
                scale2.y = scale2.x;
                transform.localScale = scale2;

                // After MatchedPulseTime seconds, the scale returns to 1 and a full-length
                // fade-out starts from full alpha.
                if (timer > MatchedPulseTime)
                {
                    scale2.x = 1;
                    scale2.y = 1;
                    transform.localScale = scale2;

                    timer = FadeOutTime;
                    curPhase = 4;
                }
                break;

            case 4:
                timer = Mathf.Max(0, timer - Time.deltaTime);
                if (timer == 0)
                {
                    UpdateAlpha(0);
                    sprite.Hide(true);
                    timer = 0;
                    curPhase = 0;
                }
                else
                {
                    UpdateAlpha(BaseColor.a * Mathf.Clamp01(timer / FadeOutTime));
                }
                break;
        }
    }

    public virtual void UpdateAlpha(float alpha)
    {
        sprite.SetColor(new Color(BaseColor.r, BaseColor.g, BaseColor.b, alpha));
        curAlpha = alpha;
    }
}
