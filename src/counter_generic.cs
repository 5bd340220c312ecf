/*
 * Draws a non-negative integer as a row of digit sprites, one per place, with the ones place in
 * sprites[0]. Awake builds the row. SetNumber shows a value at once, or starts a spin that shows
 * animation "10" on every digit; Update then reveals one place per interval, from the ones place
 * upward. When input is allowed and no spin runs, pressing a digit and releasing above or below
 * the press point steps it up or down, stores the number and passes it to the delegate.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class counter_generic : MonoBehaviour
{
    public GameObject NumberPrefab;

    public int NumberOfDigits = 1;

    public Vector2 NumberSize;

    public Vector3 NumbersStart;

    public float NumberSpacing;

    public bool AllowUserInput;

    /// <summary>
    /// The lowest place the user may change; lower places change only through SetNumber.
    /// </summary>
    public int UserInputDigitStart;

    public float UserInputScrollHeight = 1;

    public bool TrimLeadingZeros;

    private ICallable NumberModifiedDelegate;

    private int curNumber;

    private PackedSprite[] sprites;

    private bool isHidden;

    /// <summary>
    /// The place waiting to be revealed by a spin, or -1 when no spin runs; input is read only
    /// while it is -1.
    /// </summary>
    private int curSpinDigit = -1;

    private float curSpinDigitTime;

    private float curSpinDigitMaxTime;

    private float spinnerPressedYPos;

    /// <summary>
    /// The place under the last press, or -1 after a release is handled, so a release changes only
    /// the digit it started on.
    /// </summary>
    private int spinnerPressedDigit = -1;

    private int firstUpdateCount;

    public virtual void SetNumber(int number, float spinDigitTime)
    {
        // Negative input is logged and shown as 0.
        if (number < 0)
        {
            Debug.LogWarning("Counter value cannot be less than 0!: value is: " + number);
            number = 0;
        }

        PackedSprite sprite;

        if (spinDigitTime == 0)
        {
            int amountPadding = 0;

            if (TrimLeadingZeros)
            {
                // With six sprites and number 42, the four leftmost sprites are hidden and the two
                // on the right are drawn.
                amountPadding = Math.Max(0, sprites.Length - GetNumberOfDigits(number));
            }

            // Padding counts down from the last sprite, which holds the highest place.
            for (int i = 0; i < amountPadding; i++)
            {
                sprite = sprites[sprites.Length - 1 - i];
                sprite.Hide(true);
            }

            int maxDigits = sprites.Length - amountPadding;

            for (int i = 0; i < maxDigits; i++)
            {
                // Digit i of the number goes to sprite i, the ones place first, so the high indexes
                // are the hidden padding. A hidden counter keeps its digits hidden.
                sprite = sprites[i];
                sprite.StopAnim();
                sprite.PlayAnim(DigitFromNumber(number, i).ToString());
                sprite.Hide(isHidden);
            }

            curSpinDigit = -1;
        }
        else
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprite = sprites[i];
                sprite.StopAnim();
                sprite.PlayAnim("10");
                sprite.Hide(isHidden);
            }

            // curNumber is already the target, so Update reads each revealed digit from it.
            curSpinDigit = 0;
            curSpinDigitMaxTime = spinDigitTime;
            curSpinDigitTime = 0;
        }

        curNumber = number;
    }

    public virtual int GetNumber()
    {
        return curNumber;
    }

    public virtual void ForceStopSpin()
    {
        SetNumber(curNumber, 0);
    }

    public virtual void Hide(bool hide)
    {
        // The sprites change only when the flag changes; SetNumber reads isHidden, so later
        // updates keep this state.
        if (hide != isHidden)
        {
            var enumerator = sprites.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PackedSprite sprite = (PackedSprite)enumerator.Current;
                sprite.Hide(hide);
            }

            isHidden = hide;
        }
    }

    public virtual void SetDelegate(ICallable @delegate)
    {
        NumberModifiedDelegate = @delegate;
    }

    // Awake is called when the script instance is being loaded.
    public virtual void Awake()
    {
        sprites = new PackedSprite[NumberOfDigits];

        Vector3 curPos = NumbersStart;
        for (int i = 0; i < NumberOfDigits; i++)
        {
            GameObject instance = Instantiate(NumberPrefab) as GameObject;
            instance.transform.position = curPos;

            PackedSprite spriteCmp = instance.GetComponent<PackedSprite>();
            spriteCmp.PlayAnim("0");

            if (NumberSize.x != 0 && NumberSize.y != 0)
            {
                spriteCmp.SetSize(NumberSize.x, NumberSize.y);
            }

            if (AllowUserInput)
            {
                // The collider makes the digit pressable: NumberSpacing wide,
                // UserInputScrollHeight tall and 2 deep.
                BoxCollider collider = instance.AddComponent(typeof(BoxCollider)) as BoxCollider;
                Vector3 colliderSize = collider.size;
                colliderSize.x = NumberSpacing;
                collider.size = colliderSize;

                colliderSize = collider.size;
                colliderSize.y = UserInputScrollHeight;
                collider.size = colliderSize;

                colliderSize = collider.size;
                colliderSize.z = 2f;
                collider.size = colliderSize;
            }

            Utils.AttachLocal(gameObject.transform, instance.transform);

            sprites[i] = spriteCmp;

            // Each higher place sits NumberSpacing further left, so the ones place stays at
            // NumbersStart.
            curPos.x -= NumberSpacing;
        }

    }

    // Update is called once per frame
    public virtual void Update()
    {
        // For the first ten frames, curNumber is re-applied with no spin, which also ends any spin
        // begun in that time.
        if (firstUpdateCount < 10)
        {
            SetNumber(curNumber, 0);
            firstUpdateCount++;
        }

        if (curSpinDigit > -1)
        {
            curSpinDigitTime += Time.deltaTime;

            // After each interval the current place gets its real digit and the spin moves up one
            // place, ending after the last sprite; with three sprites and 0.1 seconds, the full
            // number shows after about 0.3 seconds.
            if (curSpinDigitTime > curSpinDigitMaxTime)
            {
                PackedSprite sprite = sprites[curSpinDigit];
                sprite.StopAnim();
                sprite.PlayAnim(DigitFromNumber(curNumber, curSpinDigit).ToString());

                if (curSpinDigit + 1 < sprites.Length)
                    curSpinDigit++;
                else
                    curSpinDigit = -1;

                curSpinDigitTime = 0;
            }
        }
        else if (AllowUserInput)
        {
            for (int i = UserInputDigitStart; i < sprites.Length; i++)
            {
                PackedSprite sprite = sprites[i];
                int state = ButtonUtil.State(sprite.gameObject);

                if (state == ButtonUtil.BUTTON_PRESSED)
                {
                    spinnerPressedYPos = Input.mousePosition.y;
                    spinnerPressedDigit = i;
                }
                else if (Input.GetMouseButtonUp(0) && spinnerPressedDigit == i)
                {
                    int newDigit;

                    // A release at or above the press height counts up and one below counts down;
                    // 9 up gives 0 and 0 down gives 9.
                    if (Input.mousePosition.y >= spinnerPressedYPos)
                        newDigit = (DigitFromNumber(curNumber, i) + 1) % 10;
                    else
                        newDigit = (DigitFromNumber(curNumber, i) <= 0) ? 9 : DigitFromNumber(curNumber, i) - 1;

                    sprite.StopAnim();
                    sprite.PlayAnim(newDigit.ToString());

                    // Only this place changes: 305 with place 1 set to 1 gives 315.
                    curNumber = ReplaceDigit(curNumber, i, newDigit);

                    if (NumberModifiedDelegate != null)
                        NumberModifiedDelegate.Call(new object[] { curNumber });

                    spinnerPressedDigit = -1;
                }
            }
        }
    }

    /// <summary>
    /// Divides by 10 to the power place and keeps the last digit; for 4725, place 2 gives 7.
    /// </summary>
    public static int DigitFromNumber(int number, int place)
    {
        int digitMult = 1;
        for (int i = 0; i < place; i++)
        {
            digitMult *= 10;
        }

        return (number / digitMult) % 10;
    }

    /// <summary>
    /// Adds the new digit minus the old one, times the place value, so other places stay:
    /// ReplaceDigit(4725, 2, 3) gives 4325. An out-of-range digit is logged but still applied.
    /// </summary>
    public static int ReplaceDigit(int number, int place, int placeValue)
    {
        if (placeValue < 0 || placeValue > 9)
            Debug.LogError("invalid place value");

        int digitMult = 1;
        for (int i = 0; i < place; i++)
        {
            digitMult *= 10;
        }

        return number + (placeValue - DigitFromNumber(number, place)) * digitMult;
    }

    /// <summary>
    /// Counts places by repeated division; 0 and negative numbers count as one digit, so trimming
    /// still leaves one sprite showing.
    /// </summary>
    public static int GetNumberOfDigits(int number)
    {
        int numDigits = 0;
        if (number > 0)
        {
            for (; number != 0; number /= 10)
            {
                numDigits++;
            }
        }
        else
        {
            numDigits = 1;
        }

        return numDigits;
    }
}
