/*
 * Shows one level slot on a world-select screen and starts that level when its button is released.
 * Start hands levelToLoad to the scene's FadeInOut and begins a fade-in. The first Update reads
 * the slot's saved completion count and score sum from UserData, picks the number, status and
 * chapter sprite animations, and decides CanClick, including an unlock when the previous level's
 * count is 10. Every later Update only polls hitObject through ButtonUtil. While CanClick is true,
 * a release writes fixed player and camera values to UserData and then fades out toward
 * levelToLoad.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class LoadLevelButtonWorldSelect : MonoBehaviour
{
    public string levelToLoad = "wpisz nazwe levelu";
    public GameObject hitObject;
    public int MapsInArea = 10;
    public PackedSprite NumberObject;
    public PackedSprite StatusObject;
    public PackedSprite ChapterObject;
    /// <summary>
    /// Cleared on the first Update, so saved progress is read and the sprites are set up once per
    /// scene load; later changes to UserData are not picked up until the object is recreated.
    /// </summary>
    private bool isFirst = true;
    public int WorldNumber = 1;
    public int WorldLevel = 1;
    public bool AlwaysActive;
    public bool CanClick = true;
    public virtual void Awake()
    {
    }
    
    /// <summary>
    /// Needs an object named "Fade_Graphics" with a FadeInOut component in the scene; the fade-in
    /// starts with this button's levelToLoad already set as the load target.
    /// </summary>
    public virtual void Start()
    {
        GameObject Fadeobj = GameObject.Find("Fade_Graphics");
        FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
        fadecomp.LoadLevelName = levelToLoad;
        fadecomp.fadeIn();
    }
    
    public virtual void Update()
    {
        if (isFirst)
        {
            isFirst = false;
            // Keys follow "World_<WorldNumber>_<WorldLevel>_Complete" and the same with "Sum"
            // appended; for WorldNumber 2 and WorldLevel 3 they are "World_2_3_Complete" and
            // "World_2_3_CompleteSum".
            string idString = "World_" + WorldNumber + "_" + WorldLevel + "_Complete";
            string idStringSum = "World_" + WorldNumber + "_" + WorldLevel + "_CompleteSum";
            int levelComplete = UserData.GetInt(idString);
            int levelScoreSum = UserData.GetInt(idStringSum);
            // The completion count is used directly as the animation name, so a count of 7 plays
            // the clip "7" on NumberObject.
            string numberText = levelComplete.ToString();
            NumberObject.StopAnim();
            NumberObject.PlayAnim(numberText);
            // A slot is locked only when its score sum is 0 and neither AlwaysActive nor the
            // global GameDebug.UnlockAllLevels override is set. A zero-sum slot that is forced
            // active falls into the else branch and shows "tofu".
            if (levelScoreSum == 0 && !AlwaysActive && !GameDebug.UnlockAllLevels)
            {
                StatusObject.StopAnim();
                StatusObject.PlayAnim("Lock");
                CanClick = false;
                if (ChapterObject != null)
                {
                    ChapterObject.StopAnim();
                    ChapterObject.PlayAnim("0");
                }
            }
            else
            {
                // Tiers by score sum: below 10 shows tofu, 10-19 one star, 20-29 two stars, 30-39
                // three stars, and exactly 40 superstar. Each of these sets the chapter sprite to
                // "1". A sum above 40 matches no branch and leaves StatusObject and ChapterObject
                // as they were.
                if (levelScoreSum < 10)
                {
                    StatusObject.StopAnim();
                    StatusObject.PlayAnim("tofu");
                    if (ChapterObject != null)
                    {
                        ChapterObject.StopAnim();
                        ChapterObject.PlayAnim("1");
                    }
                }
                else
                {
                    if (levelScoreSum >= 10 && levelScoreSum < 20)
                    {
                        StatusObject.StopAnim();
                        StatusObject.PlayAnim("1star");
                        if (ChapterObject != null)
                        {
                            ChapterObject.StopAnim();
                            ChapterObject.PlayAnim("1");
                        }
                    }
                    else
                    {
                        if (levelScoreSum >= 20 && levelScoreSum < 30)
                        {
                            StatusObject.StopAnim();
                            StatusObject.PlayAnim("2star");
                            if (ChapterObject != null)
                            {
                                ChapterObject.StopAnim();
                                ChapterObject.PlayAnim("1");
                            }
                        }
                        else
                        {
                            if (levelScoreSum >= 30 && levelScoreSum < 40)
                            {
                                StatusObject.StopAnim();
                                StatusObject.PlayAnim("3star");
                                if (ChapterObject != null)
                                {
                                    ChapterObject.StopAnim();
                                    ChapterObject.PlayAnim("1");
                                }
                            }
                            else
                            {
                                if (levelScoreSum == 40)
                                {
                                    StatusObject.StopAnim();
                                    StatusObject.PlayAnim("superstar");
                                    if (ChapterObject != null)
                                    {
                                        ChapterObject.StopAnim();
                                        ChapterObject.PlayAnim("1");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Uses the same lock conditions as above plus WorldLevel above 1, so the first level
            // of a world is never unlocked this way. Example: WorldLevel 3 with sum 0 reads
            // "World_<n>_2_Complete". A value of exactly 10 switches the status to tofu and
            // re-enables clicks, while the chapter sprite keeps the "0" set by the lock branch.
            if (!AlwaysActive && !GameDebug.UnlockAllLevels && levelScoreSum == 0 && WorldLevel > 1)
            {
                string previousIdString = "World_" + WorldNumber + "_" + (WorldLevel - 1) + "_Complete";
                int previousLevelComplete = UserData.GetInt(previousIdString);
                if (previousLevelComplete == 10)
                {
                    StatusObject.StopAnim();
                    StatusObject.PlayAnim("tofu");
                    CanClick = true;
                }
            }
        }
        // Polled every frame after setup; a locked slot ignores presses entirely and shows no push
        // animation.
        if (CanClick == true)
        {
            int objState = ButtonUtil.State(hitObject);
            if (objState == ButtonUtil.BUTTON_RELEASED)
            {
                // These values are stored before the fade-out starts, so they are already saved
                // when levelToLoad is loaded.
                UserData.SetFloat("PlayerLevelX", 2.9f);
                UserData.SetFloat("PlayerLevelY", 17f);
                UserData.SetFloat("PlayerLevelZ", 0);
                UserData.SetInt("MoveCamera", 0);
                GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                fadecomp.LoadLevelName = levelToLoad;
                fadecomp.fadeOut();
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
