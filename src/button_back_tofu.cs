/*
 * Back button that returns to the menu stored under "Total_Level", swapping it for an alternate
 * when the saved world score sums fall below World1 or World2. First-generation devices fade to
 * the result; other devices load it directly. Only the switch to the alternate is written here;
 * when enough points exist, the name read from UserData is kept as it is.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_back_tofu : MonoBehaviour
{
    public string levelToLoad = "wpisz nazwe levelu";
    public GameObject hitObject;
    public PackedSprite sprite;
    /// <summary>
    /// Point thresholds for leaving world 1 (three level sums) and world 2 (six level sums across
    /// both worlds).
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
                    fadecomp.LoadLevelName = UserData.GetString("Total_Level");
                    if (fadecomp.LoadLevelName == "world_2_menu")
                    {
                        int world1_1Sum = UserData.GetInt("World_1_1_CompleteSum");
                        int world1_2Sum = UserData.GetInt("World_1_2_CompleteSum");
                        int world1_3Sum = UserData.GetInt("World_1_3_CompleteSum");
                        // Example: sums of 20, 20 and 20 leave 75 - 60 = 15 short, so the
                        // alternate world 2 menu is loaded. A total of 80 gives -5 and keeps
                        // "world_2_menu".
                        int pointsShort = World1 - world1_1Sum - world1_2Sum - world1_3Sum;
                        if (pointsShort > 0)
                        {
                            fadecomp.LoadLevelName = "world_2_menu_alt";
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
                            // All six level sums of worlds 1 and 2 must add up to at least 150 to
                            // keep "world_3_menu".
                            int pointsShort = World2 - world2_1Sum - world2_2Sum - world2_3Sum - world1_1Sum - world1_2Sum - world1_3Sum;
                            if (pointsShort > 0)
                            {
                                fadecomp.LoadLevelName = "world_3_menu_alt";
                            }
                        }
                    }
                    // Both paths read fadecomp.LoadLevelName, so the substitution above applies
                    // whether or not the device fades.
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
