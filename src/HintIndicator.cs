/*
 * Guides a shot toward a stored target position, angle and power using two HintIndicatorComponent
 * markers. Setup stores the target and picks the position marker's monster sprite. Show places
 * both markers at the target x, and Notify, fed the player's current values, decides which marker
 * fades in, pulses as matched or fades out. In test mode Start shows the hint and Update feeds the
 * mouse's world x with a fixed angle of 23 and zero power.
 */
using UnityEngine;

public class HintIndicator : MonoBehaviour
{
    public float PositionArea = 1.0f;
    public float AngleArea = 1.0f;
    public float PowerArea = 0.25f;
    
    public HintIndicatorComponent hintPosition;
    public HintIndicatorComponent hintAngle;

    bool showAngle = true;

    bool isShowing;

    float position;
    float angle;
    float power;

    public bool testMode;

    public virtual void Setup(float thePosition, float theAngle, float thePower, int hintPositionMonster, bool showTheAngleIndicator)
    {
        position = thePosition;
        angle = theAngle;
        power = thePower;
        showAngle = showTheAngleIndicator;
        SetupMonster(hintPositionMonster);
    }

    /// <summary>
    /// Changes only y, so the x placed by Show is kept.
    /// </summary>
    public virtual void SetHeight(float height)
    {
        Vector3 v3Temp;
        v3Temp = hintPosition.gameObject.transform.position;
        v3Temp.y = height;
        hintPosition.gameObject.transform.position = v3Temp;

        v3Temp = hintAngle.gameObject.transform.position;
        v3Temp.y = height;
        hintAngle.gameObject.transform.position = v3Temp;
    }

    public virtual void Show(bool show)
    {
        // Repeated calls with the same value do nothing, so targets changed by Setup while shown
        // only reach the markers after Show(false) and then Show(true).
        if (show != isShowing)
        {
            isShowing = show;

            if (isShowing)
            {
                Vector3 v3Temp;
                v3Temp = hintPosition.gameObject.transform.position;
                v3Temp.x = position;
                hintPosition.gameObject.transform.position = v3Temp;

                v3Temp = hintAngle.gameObject.transform.position;
                v3Temp.x = position;
                hintAngle.gameObject.transform.position = v3Temp;

                hintAngle.gameObject.transform.eulerAngles = new Vector3(0, 0, angle + 90);

                hintPosition.FadeIn();
                // The angle marker starts out faded; Notify brings it in once the position lies in
                // range.
                hintAngle.FadeOut();
            }
            else
            {
                hintPosition.FadeOut();
                hintAngle.FadeOut();
            }
        }
    }

    public virtual void Notify(float curPosition, float curAngle, float curPower)
    {
        if (isShowing)
        {
            // Outside the position window only the position marker shows, e.g. target 4 with
            // PositionArea 1 accepts 3 to 5.
            if (curPosition < position - PositionArea || curPosition > position + PositionArea)
            {
                hintAngle.FadeOut();
                hintPosition.FadeIn();
            }
            else
            {
                // In position but off in angle or power, the angle marker takes over and the
                // position marker pulses as matched. With showAngle false, position alone counts
                // as a full match.
                if (showAngle && (curAngle < angle - AngleArea || curAngle > angle + AngleArea ||
                                  curPower < power - PowerArea || curPower > power + PowerArea))
                {
                    hintAngle.FadeIn();
                    hintPosition.MatchThenFadeOut();
                }
                else
                {
                    hintAngle.MatchThenFadeOut();
                    hintPosition.MatchThenFadeOut();
                }
            }
        }
    }

    public virtual void Start()
    {
        if (testMode)
        {
            Show(true);
        }
    }

    public virtual void Update()
    {
        if (testMode && isShowing)
        {
            float mouseX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            Notify(mouseX, 23, 0);
        }
    }

    /// <summary>
    /// Needs a HintIndicatorPosition on the position marker's object.
    /// </summary>
    public virtual void SetupMonster(int monsterNum)
    {
        HintIndicatorPosition positionIndicator = hintPosition.gameObject.GetComponent<HintIndicatorPosition>();
        positionIndicator.SetupMonster(monsterNum);
    }
}
