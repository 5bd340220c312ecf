/*
 * Back button that returns to the world menu stored under "Total_Level" in UserData. It
 * substitutes an alternate menu when the player's saved score sums fall short of the World1 or
 * World2 threshold. Press and abort only swap the sprite animation. A release, or a back key not
 * taken by a popup, resolves the target; first-generation devices then fade to it, and other
 * devices load it directly.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_back_to_tofu : MonoBehaviour
{
    public string levelToLoad = "wpisz nazwe levelu";
    public GameObject hitObject;
    public PackedSprite sprite;
    /// <summary>
    /// Score thresholds: World1 is compared with world 1's three level sums, and World2 with those
    /// plus world 2's three.
    /// </summary>
    private int World1 = 75;
    private int World2 = 150;
    public virtual void Awake()
    {
    }
    
    public virtual void Update()
    {
        int objState = ButtonUtil.State(hitObject);
        if (objState == ButtonUtil.BUTTON_PRESSED)
        {
            sprite.StopAnim();
            sprite.PlayAnim("Push");
        }
        else
        {
            if (objState == ButtonUtil.BUTTON_ABORTED)
            {
                sprite.StopAnim();
                sprite.PlayAnim("Unpush");
            }
            else
            {
                if (objState == ButtonUtil.BUTTON_RELEASED || (InputManager.isBackButtonPressed() && !PopupMgr.WasPopupShowingThisFrame()))
                {
                    GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                    FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                    // The fade component holds the resolved level name, which is read again below
                    // on both device paths.
                    fadecomp.LoadLevelName = UserData.GetString("Total_Level");
                    if (fadecomp.LoadLevelName == "world_2_menu")
                    {
                        int world1_1Sum = UserData.GetInt("World_1_1_CompleteSum");
                        int world1_2Sum = UserData.GetInt("World_1_2_CompleteSum");
                        int world1_3Sum = UserData.GetInt("World_1_3_CompleteSum");
                        // Example: sums of 30, 25 and 15 give 75 - 70 = 5 points short, so
                        // "world_2_menu_alt" is chosen. Sums totalling 75 or more keep
                        // "world_2_menu".
                        int pointsShort = World1 - world1_1Sum - world1_2Sum - world1_3Sum;
                        if (pointsShort > 0)
                        {
                            fadecomp.LoadLevelName = "world_2_menu_alt";
                        }
                        else
                        {
                            fadecomp.LoadLevelName = "world_2_menu";
                        }

                    }
                    else
                    {
                        if (fadecomp.LoadLevelName == "world_3_menu")
                        {
                            int world2_1Sum = UserData.GetInt("World_2_1_CompleteSum");
                            int world2_2Sum = UserData.GetInt("World_2_2_CompleteSum");
                            int world2_3Sum = UserData.GetInt("World_2_3_CompleteSum");
                            int world1_1Sum = UserData.GetInt("World_1_1_CompleteSum");
                            int world1_2Sum = UserData.GetInt("World_1_2_CompleteSum");
                            int world1_3Sum = UserData.GetInt("World_1_3_CompleteSum");
                            // All six level sums of worlds 1 and 2 count toward World2 (150); for
                            // example, 140 collected leaves 10 short and picks "world_3_menu_alt".
                            // Any other stored name is used as read.
                            int pointsShort = World2 - world2_1Sum - world2_2Sum - world2_3Sum - world1_1Sum - world1_2Sum - world1_3Sum;
                            if (pointsShort > 0)
                            {
                                fadecomp.LoadLevelName = "world_3_menu_alt";
                            }
                            else
                            {
                                fadecomp.LoadLevelName = "world_3_menu";
                            }

                        }
                    }
                    // Unlike the plain back button, first-generation devices fade straight to the
                    // chosen menu and do not go through "menu_memory".
                    if (DeviceInfo.IsFirstGen)
                    {
                        fadecomp.fadeOut();
                    }
                    else
                    {
                        Application.LoadLevel(fadecomp.LoadLevelName);
                    }
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
