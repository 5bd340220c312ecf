/*
 * Shows two on-screen hint indicators and a hint-purchase menu for the current scene, and stores
 * what the player has bought. Awake reads this scene's row from hints.csv, then builds the menu
 * and both indicators. Start connects the toggle button. Each frame, Update watches the open menu
 * for a chosen level, charges the tofu difference and shows the chosen indicator or turns on
 * autoplay. Purchased level and autoplay-used flag are packed into one per-scene UserData integer.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class HintMgr : MonoBehaviour
{
    public float Hint1Position;
    public float Hint1Angle;
    public float Hint1Power;
    public float Hint1Time;
    public float Hint2Position;
    public float Hint2Angle;
    public float Hint2Power;
    public float Hint2Time;
    public GameObject HintPrefab;
    public GameObject HintMenuPrefab;
    public GameObject HintMenuLocation;
    /// <summary>
    /// Its callback is HintButtonToggled, set in Start. It stays hidden until Enable(true).
    /// </summary>
    public button_generic_toggle MenuToggleButton;
    private HintIndicator Hint1;
    private HintIndicator Hint2;
    private HintMenu hintMenu;
    /// <summary>
    /// 0 means no hint, 1 means Hint1, 2 means Hint2, and 3 means autoplay. Notify routes both 2
    /// and 3 to Hint2.
    /// </summary>
    private int curHint;
    private bool isEnabled;
    private bool autoPlay;
    /// <summary>
    /// Called with a single boxed bool whenever this class opens or closes the menu. It may be
    /// null, so every call site checks it first.
    /// </summary>
    private ICallable MenuIsDisplayedDelegate;
    private int playerValue_purchasedHintLevel;
    private int playerValue_totalTofu;
    private bool playerValue_autoPlayHintUsed;
    private float yPosition;
    private int gameLevelNumber;
    public HintMgr() {}
    public virtual void SetHeight(float height)
    {
        // Both indicators get the same height.
        this.Hint1.SetHeight(height);
        this.Hint2.SetHeight(height);
    }
    public virtual void Notify(float curPosition, float curAngle, float curPower)
    {
        // Only the active indicator receives the current shot parameters. With curHint at 0,
        // nothing is forwarded.
        if (this.curHint == 1)
        {
            this.Hint1.Notify(curPosition, curAngle, curPower);
        }
        else if (this.curHint == 2
            || this.curHint == 3)
        {
            this.Hint2.Notify(curPosition, curAngle, curPower);
        }
    }
    public virtual void Enable(bool enable)
    {
        // Repeated calls with the current state do nothing, so the delegate is not called twice.
        if ((enable != this.isEnabled))
        {
            if (enable)
            {
                // Enabling only shows the toggle button; the indicators stay hidden until a hint
                // level is chosen.
                this.MenuToggleButton.Show(true);
            }
            else
            {
                this.Hint1.Show(false);
                this.Hint2.Show(false);
                // The listener is told the menu closed only if it was actually open.
                if (this.hintMenu.IsShowing()
                    && this.MenuIsDisplayedDelegate != null)
                {
                    this.MenuIsDisplayedDelegate.Call(new object[] {false});
                }

                this.hintMenu.Hide();
                this.MenuToggleButton.Show(false);
            }

            this.isEnabled = enable;
        }
    }
    public virtual void MarkAutoPlayHintUsed()
    {
        // Level data is read again before the flag is set. Post writes the purchased level and the
        // flag together, so without this read a stale level could overwrite the stored one.
        if ((!this.playerValue_autoPlayHintUsed))
        {
            this.PullInPlayerValues_LevelData();
            this.playerValue_autoPlayHintUsed = true;
            this.PostPlayerValues_LevelData();
        }
    }
    public virtual bool HasAutoPlayHintBeenUsed()
    {
        return this.playerValue_autoPlayHintUsed;
    }
    public virtual bool AutoPlaySelected()
    {
        return this.autoPlay;
    }
    public virtual void SetMenuIsDisplayedDelegate(ICallable @delegate)
    {
        this.MenuIsDisplayedDelegate = @delegate;
    }
    public virtual void SetGameLevelNumber(int levelNum)
    {
        this.gameLevelNumber = levelNum;
    }
    public virtual void Awake()
    {
        // This must come before Setup below, which uses the position, angle and power loaded from
        // the CSV.
        this.LoadHintValues();
        GameObject menuGO = UnityEngine.Object.Instantiate(this.HintMenuPrefab) as GameObject;
        Utils.AttachLocal(this.HintMenuLocation.transform, menuGO.transform);
        this.hintMenu = menuGO.GetComponent<HintMenu>();
        int levelMonster = FindLevelMonster();
        GameObject hint1 = UnityEngine.Object.Instantiate(this.HintPrefab) as GameObject;
        GameObject hint2 = UnityEngine.Object.Instantiate(this.HintPrefab) as GameObject;
        this.Hint1 = hint1.GetComponent<HintIndicator>();
        this.Hint2 = hint2.GetComponent<HintIndicator>();
        // Both indicators get the same values and the same monster index; only the last argument
        // differs, false for Hint1 and true for Hint2.
        this.Hint1.Setup(this.Hint1Position, this.Hint1Angle, this.Hint1Power, levelMonster, false);
        this.Hint2.Setup(this.Hint2Position, this.Hint2Angle, this.Hint2Power, levelMonster, true);
        // Loads the stored level and autoplay flag so HasAutoPlayHintBeenUsed is correct before
        // the menu is first opened.
        this.PullInPlayerValues_LevelData();
    }
    public virtual void Start()
    {
        this.MenuToggleButton.SetDelegate(
                    new ToggleCallable(
                        this.HintButtonToggled));
        this.MenuToggleButton.Show(false);
    }

    #region Inner Classes

    /// <summary>
    /// Adapts an Action&lt;bool&gt; to ICallable so the button can call HintButtonToggled. Call
    /// reads args[0] as a bool, so a missing or non-bool argument throws, and it always returns
    /// null.
    /// </summary>
    class ToggleCallable : ICallable {
        Action<bool> method;
        public ToggleCallable (
                  Action<bool> method)
        {
            this.method = method;
        }
        public object Call(object[] args) {
            method((bool)args[0]);
            return null;
        }
    }

    #endregion
    public virtual void Update()
    {
        // Runs only once the open menu reports a selection. Both indicators are hidden and the
        // state is reset first, so switching levels never leaves two hints on screen.
        if (this.isEnabled
            && this.hintMenu.IsShowing()
            && this.hintMenu.HasSelectedAHintLevel())
        {
            this.Hint1.Show(false);
            this.Hint2.Show(false);
            this.autoPlay = false;
            this.curHint = 0;
            int hintLvlPurchased = (int)this.hintMenu.GetLastSelectedHintLevel();
            if (hintLvlPurchased > 0)
            {
                // A level above 3 is logged, but it still goes on to the purchase check below; no
                // show branch matches it, so curHint stays 0.
                if (hintLvlPurchased > 3)
                {
                    GameDebugText.LogError("HintMgr: hint level too high: " + hintLvlPurchased);
                }

                if (hintLvlPurchased == 1)
                {
                    this.Hint1.Show(true);
                    this.curHint = 1;
                }
                else if (hintLvlPurchased == 2)
                {
                    this.Hint2.Show(true);
                    this.curHint = 2;
                }
                else if (hintLvlPurchased == 3)
                {
                    this.autoPlay = true;
                    this.curHint = 3;
                }

                // Choosing a level at or below the owned one costs nothing. Only the price
                // difference is charged, for example HintLevel2Cost(3) minus HintLevel2Cost(1)
                // when level 1 is owned.
                if (hintLvlPurchased > this.playerValue_purchasedHintLevel)
                {
                    // checked makes an overflowing difference throw OverflowException instead of
                    // wrapping.
                    int cost = checked(HintCommon.HintLevel2Cost(hintLvlPurchased) - HintCommon.HintLevel2Cost(this.playerValue_purchasedHintLevel));
                    int hintLevelsGained = 0;
                    if ((cost <= this.playerValue_totalTofu))
                    {
                        int jbTotalSent = UserData.AddToInt("TotalTofuSent", cost);
                        BrameTra.PostEvent("hint_purchased", string.Empty, "{level:" + this.gameLevelNumber + ", prev_hint:" + this.playerValue_purchasedHintLevel + ", new_hint:" + hintLvlPurchased + ", cost:" + cost + "}", BrameTraEventQueue.Spam);
                        BrameTra.PostEvent("jujubees_sent", string.Empty, "{ sent:" + cost + ",total_sent:" + jbTotalSent + "}", BrameTraEventQueue.NonCritical);
                        this.playerValue_totalTofu = checked(this.playerValue_totalTofu - cost);
                        // hintLevelsGained counts the levels bought, e.g. 1 to 3 adds 2 to
                        // TotalHints; it stays 0 when the purchase is refused.
                        hintLevelsGained = checked(hintLevelsGained + (hintLvlPurchased - this.playerValue_purchasedHintLevel));
                        this.playerValue_purchasedHintLevel = hintLvlPurchased;
                    }
                    else
                    {
                        // When the purchase is refused, the owned level and the tofu stay as they
                        // were.
                        GameDebugText.LogError("HintMgr: menu must have messed up: " + cost + ", " + this.playerValue_totalTofu);
                    }

                    // Runs on both paths. A refused purchase writes back the unchanged values and
                    // adds 0 to TotalHints.
                    this.PostPlayerValues();
                    UserData.AddToInt("TotalHints", hintLevelsGained);
                }
            }

            this.hintMenu.Hide();
            if (this.MenuIsDisplayedDelegate != null)
            {
                this.MenuIsDisplayedDelegate.Call(new object[] {false});
            }

            // Puts the button back in its off state so it matches the menu hidden just above.
            this.MenuToggleButton.ForceToggle(false);
        }
    }

    public virtual void HintButtonToggled(bool toggled)
    {
        // Acts only when the requested state differs from the menu's current state.
        if ((toggled != this.hintMenu.IsShowing()))
        {
            if (toggled)
            {
                // Fresh values are read just before the menu opens, so it shows the current owned
                // level and tofu balance.
                this.PullInPlayerValues();
                this.hintMenu.Show(this.playerValue_purchasedHintLevel, this.playerValue_totalTofu);
                if (this.MenuIsDisplayedDelegate != null)
                {
                    this.MenuIsDisplayedDelegate.Call(new object[] {true});
                }
            }
            else
            {
                this.hintMenu.Hide();
                if (this.MenuIsDisplayedDelegate != null)
                {
                    this.MenuIsDisplayedDelegate.Call(new object[] {false});
                }
            }
        }
    }

    public virtual void PullInPlayerValues()
    {
        this.PullInPlayerValues_LevelData();
        this.playerValue_totalTofu = UserData.GetInt("TotalTofu");
    }
    public virtual void PostPlayerValues()
    {
        this.PostPlayerValues_LevelData();
        UserData.SetInt("TotalTofu", this.playerValue_totalTofu);
    }
    public virtual void PullInPlayerValues_LevelData()
    {
        int packedLevelData = UserData.GetInt(Application.loadedLevelName + "_HintLevel");
        // The low 8 bits hold the purchased level, and any nonzero higher bits mean autoplay was
        // used. For example, 258 gives level 258 & 255 = 2 and flag 258 >> 8 = 1, so true.
        this.playerValue_purchasedHintLevel = ((packedLevelData & 255));
        this.playerValue_autoPlayHintUsed = ((packedLevelData >> 8) != 0);
    }
    public virtual void PostPlayerValues_LevelData()
    {
        // The inverse of the read above: level 2 with autoplay used packs to 2 | (1 << 8) = 258.
        int packedLevelData = (this.playerValue_purchasedHintLevel | ((!this.playerValue_autoPlayHintUsed ? 0 : 1) << 8));
        UserData.SetInt(Application.loadedLevelName + "_HintLevel", packedLevelData);
    }
    public virtual void LoadHintValues()
    {
        string hintsTxt = Utils.LoadTextFromResources("hints.csv");
        
        if (hintsTxt != null)
        {
            // Each line is one record split on commas: scene name, position, angle, power, time
            // and an integer level. A matching row with fewer than six fields throws
            // IndexOutOfRangeException.
            string[] records = hintsTxt.Split('\n');
            foreach (string record in records)
            {
            	string[] fields = record.Split(',');
                // Every row is scanned, so if several rows match the scene, the last one wins.
                if ((fields[0] == Application.loadedLevelName))
                {
                    float hint_pos = UnityBuiltins.parseFloat(fields[1]);
                    float hint_angle = UnityBuiltins.parseFloat(fields[2]);
                    float hint_power = UnityBuiltins.parseFloat(fields[3]);
                    float hint_time = UnityBuiltins.parseFloat(fields[4]);
                    int lvl = UnityBuiltins.parseInt(fields[5]);
                    this.Hint2Time = hint_time;
                    this.Hint1Time = hint_time;
                    this.Hint2Power = hint_power;
                    this.Hint1Power = hint_power;
                    this.Hint2Angle = hint_angle;
                    this.Hint1Angle = hint_angle;
                    this.Hint1Position = ((this.Hint2Position = hint_pos));
                }
            }
        }
        else
        {
            // Without the file, the hint fields keep whatever values were set in the inspector.
            Debug.LogError("*** Could not open hints file!  Bad things will happen!");
        }

    }
    public static int FindLevelMonster()
    {
        int levelMonster = 0;
        // The root objects are checked in this order and the first one found decides the index: 0,
        // 1 or 2. If none is found, the result falls back to 0.
        if ((GameObject.Find("/Mr U") != null))
        {
            levelMonster = 0;
        }
        else if ((GameObject.Find("/Mr Cube") != null))
        {
            levelMonster = 1;
        }
        else if ((GameObject.Find("/MsSmile") != null))
        {
            levelMonster = 2;
        }
        else
        {
            GameDebugText.LogError("HintMgr couldn\'t find monster type! using Mr. U");
            levelMonster = 0;
        }

        return levelMonster;
    }
}
