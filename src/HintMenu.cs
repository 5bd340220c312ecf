/*
 * Runs the hint purchase menu: three HintMenuButton toggles built from a prefab in Awake, a
 * description text, select and close buttons, and a counter that previews the player's currency
 * after a purchase. Show resets the selection and labels each button through ShowHint from the
 * purchased level and currency. Update keeps at most one toggle on and updates the text, the cost
 * preview and the select button. The caller polls HasSelectedAHintLevel and
 * GetLastSelectedHintLevel, then calls Hide. Showing and hiding also slide the object to x 0 or
 * 1000.
 */
using UnityEngine;

public class HintMenu : MonoBehaviour 
{
    public string DescriptionNoHint = "Start Hint Text";
    public string DescriptionHint1 = "Places your character for the optimal first move.";
    public string DescriptionHint2 = "Shows how to beat a level with a trophy achievement";
    public string DescriptionHint3 = "Beats the level automatically for you with a trophy achievement";
    public string ButtonLabelHint1 = "Little Hint";
    public string ButtonLabelHint2 = "Big Hint";
    public string ButtonLabelHint3 = "Cheat";

    public GameObject HintButtonPrefab;
    public GameObject ButtonLocationHint1;
    public GameObject ButtonLocationHint2;
    public GameObject ButtonLocationHint3;

    public PackedSprite Background;
    public PackedSprite BuyHintGfx;

    public button_generic_tap SelectButton;
    public button_generic_tap CloseButton;
    public TextMesh Text;

    public counter_generic JujubeesCounter;

    /// <summary>
    /// Survives Hide; only Show, turning a toggle off or the close button reset it to NoHint.
    /// </summary>
    HintLevel selectedHintLevel = HintLevel.NoHint;
    HintMenuButton hintButton1;
    HintMenuButton hintButton2;
    HintMenuButton hintButton3;

    bool isShowing;
    /// <summary>
    /// Set by both select and close; close also clears the selection, so the caller reads NoHint.
    /// Show clears it.
    /// </summary>
    bool hasSelectedAHintLevel;
    /// <summary>
    /// Currency count captured at Show; every cost preview subtracts from this copy, not from a
    /// live value.
    /// </summary>
    int tofu;
    /// <summary>
    /// Highest hint level already bought, 0 when none. HintLevel2Cost(0) is 0, so buying from
    /// nothing costs the full price.
    /// </summary>
    int purchasedLevel;
    SquashStretch boing;

    public virtual void Show(int curPurchasedHintLevel, int curNumTofu)
    {
        selectedHintLevel = HintLevel.NoHint;

        //fade in the bcg
        Background.Hide(false);
        Text.renderer.enabled = true;
        Text.text = DescriptionNoHint;

        ShowHint(hintButton1, 1, curPurchasedHintLevel, curNumTofu, ButtonLabelHint1);
        ShowHint(hintButton2, 2, curPurchasedHintLevel, curNumTofu, ButtonLabelHint2);
        ShowHint(hintButton3, 3, curPurchasedHintLevel, curNumTofu, ButtonLabelHint3);

        tofu = curNumTofu;
        purchasedLevel = curPurchasedHintLevel;


        // The select button stays hidden until a hint is toggled on.
        SelectButton.Show(false);
        BuyHintGfx.Hide(true);

        //move into position
        // The menu is shown by moving it to x 0 and hidden by moving it out to x 1000.
        Vector3 temp = gameObject.transform.localPosition;
        temp.x = 0;
        gameObject.transform.localPosition = temp;
        hasSelectedAHintLevel = false;

        // Plays the entry bounce animation from the SquashStretch component.
        boing.Boing();

        isShowing = true;
    }

    /// <summary>
    /// Button toggle states are not cleared here; HintMenuButton.Show clears them on the next Show.
    /// </summary>
    public virtual void Hide()
    {
        Background.Hide(true);
        Text.renderer.enabled = false;
        hintButton1.Hide();
        hintButton2.Hide();
        hintButton3.Hide();
        SelectButton.Show(false);
        BuyHintGfx.Hide(true);

        Vector3 temp = gameObject.transform.localPosition;
        temp.x = 1000;
        gameObject.transform.localPosition = temp;

        isShowing = false;
    }

    public virtual bool HasSelectedAHintLevel()
    {
        return hasSelectedAHintLevel;
    }

    public virtual HintLevel GetLastSelectedHintLevel()
    {
        return selectedHintLevel;
    }

    public virtual void SelectButtonPressed()
    {
        hasSelectedAHintLevel = true;
    }

    public virtual void CloseButtonPressed()
    {
        selectedHintLevel = HintLevel.NoHint;
        hasSelectedAHintLevel = true;
    }

    public virtual bool IsShowing()
    {
        return isShowing;
    }

    public virtual void Awake()
    {
        //get handles to hint buttons
        GameObject button1 = Instantiate(HintButtonPrefab) as GameObject;
        GameObject button2 = Instantiate(HintButtonPrefab) as GameObject;
        GameObject button3 = Instantiate(HintButtonPrefab) as GameObject;

        hintButton1 = button1.GetComponent<HintMenuButton>();
        hintButton2 = button2.GetComponent<HintMenuButton>();
        hintButton3 = button3.GetComponent<HintMenuButton>();

        //attach them to content gameobjects
        Utils.AttachLocal(ButtonLocationHint1.transform, button1.transform);
        Utils.AttachLocal(ButtonLocationHint2.transform, button2.transform);
        Utils.AttachLocal(ButtonLocationHint3.transform, button3.transform);

        //these guys don't support a void multicast delegate assignment syntax
        SelectButton.SetDelegate(new CallableAction(this.SelectButtonPressed));
        CloseButton.SetDelegate(new CallableAction(this.CloseButtonPressed));
        boing = gameObject.GetComponent<SquashStretch>();

        isShowing = true;
    }

    public virtual void Start()
    {
        // Starts hidden and off-screen; Awake has already created the buttons that Hide touches.
        Hide();
    }

    public virtual void Update()
    {
        if (isShowing)
        {
            //if select is toggled, that means it's turning on (by press in/release) or turning off (press in only)
            if (hintButton1.CheckToggle())
            {
                //turn the other toggles off
                if (hintButton1.IsToggled())
                {
                    Text.text = DescriptionHint1;

                    //toggle the other boxes off
                    hintButton2.UnToggle();
                    hintButton3.UnToggle();

                    //display the correct jujubee cost
                    if (purchasedLevel < 1)
                        JujubeesCounter.SetNumber(tofu - HintCommon.HintLevel2Cost(1), 0);

                    selectedHintLevel = HintLevel.Hint1;
                }
                else
                {
                    Text.text = DescriptionNoHint;
                    selectedHintLevel = HintLevel.NoHint;
                }

                //show the select button, or hide it, depending if we are selecting a hint or not
                SelectButton.Show(selectedHintLevel != HintLevel.NoHint);
                BuyHintGfx.Hide(selectedHintLevel == HintLevel.NoHint);
            }
            else if (hintButton2.CheckToggle())
            {
                if (hintButton2.IsToggled())
                {
                    Text.text = DescriptionHint2;

                    //toggle the other boxes off
                    hintButton1.UnToggle();
                    hintButton3.UnToggle();

                    //display the correct jujubee cost
                    if (purchasedLevel < 2)
                        JujubeesCounter.SetNumber(tofu - (HintCommon.HintLevel2Cost(2) - HintCommon.HintLevel2Cost(purchasedLevel)), 0);

                    selectedHintLevel = HintLevel.Hint2;
                }
                else
                {
                    Text.text = DescriptionNoHint;
                    selectedHintLevel = HintLevel.NoHint;
                }

                SelectButton.Show(selectedHintLevel != HintLevel.NoHint);
                BuyHintGfx.Hide(selectedHintLevel == HintLevel.NoHint);
            }
            else if (hintButton3.CheckToggle())
            {
                if (hintButton3.IsToggled())
                {
                    Text.text = DescriptionHint3;

                    //toggle the other boxes off
                    hintButton1.UnToggle();
                    hintButton2.UnToggle();

                    //display the correct jujubee cost
                    if (purchasedLevel < 3)
                        JujubeesCounter.SetNumber(tofu - (HintCommon.HintLevel2Cost(3) - HintCommon.HintLevel2Cost(purchasedLevel)), 0);

                    selectedHintLevel = HintLevel.Hint3;
                }
                else
                {
                    Text.text = DescriptionNoHint;
                    selectedHintLevel = HintLevel.NoHint;
                }

                SelectButton.Show(selectedHintLevel != HintLevel.NoHint);
                BuyHintGfx.Hide(selectedHintLevel == HintLevel.NoHint);
            }

            // With nothing toggled on, the counter returns to the held amount, e.g. after a
            // preview is deselected.
            if (!hintButton1.IsToggled() && !hintButton2.IsToggled() && !hintButton3.IsToggled()
                && tofu != JujubeesCounter.GetNumber())
            {
                //reset the displayed jujubee count
                JujubeesCounter.SetNumber(tofu, 0);
            }
        }
    }

    /// <summary>
    /// Owned levels show as replay with no cost. Higher levels cost the price gap, e.g. purchased
    /// 1, 1000 held, level 3: 5000 − 500 = 4500 exceeds 1000, so the button shows "You Need 3500"
    /// and is disabled.
    /// </summary>
    public static void ShowHint(HintMenuButton hintButton, int hintLevel, int purchasedHintLevel, int curTofu, string label)
    {
        //If the level required for the hint is greater than the one we purchased, show the button as trade for tofu
        if (hintLevel > purchasedHintLevel)
        {
            int hintCost = HintCommon.HintLevel2Cost(hintLevel) - HintCommon.HintLevel2Cost(purchasedHintLevel);
            if (hintCost > curTofu)
                hintButton.Show(hintLevel, label, "You Need " + (hintCost - curTofu) + "\nJujuBees", true);
            else
                hintButton.Show(hintLevel, label, "Trade " + hintCost + "\nJujuBees", false);
        }
        //otherwise show it as replay
        else
            hintButton.Show(hintLevel, label, "Replay\nHint", false);
    }

    /// <summary>
    /// Adapts a parameterless System.Action to Boo's ICallable; Call ignores its arguments and
    /// returns null.
    /// </summary>
    class CallableAction : Boo.Lang.ICallable
    {
        readonly System.Action action;

        public CallableAction(System.Action theAction)
        {
            action = theAction;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }
}
