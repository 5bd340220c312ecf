/*
 * Navigation for one or two world buttons. On release of the first button, WorldNumber picks the
 * menu to open: 3 and 1 both lead to the world 2 menu, and 2 leads to the world 3 menu. Each uses
 * its "_alt" variant when saved score sums fall short of World1 or World2 and
 * GameDebug.UnlockAllLevels is off. The choice overwrites levelToLoad and is faded to through the
 * scene's FadeInOut. When isDualButton is set, a second hitObject and sprite fade to levelToLoad2
 * without any point check.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_change_world : MonoBehaviour
{
    public string levelToLoad = "wpisz nazwe levelu";
    public string levelToLoad2 = "wpisz nazwe levelu";
    public GameObject hitObject;
    public GameObject hitObject2;
    public PackedSprite sprite;
    public PackedSprite sprite2;
    /// <summary>
    /// Only 1, 2 and 3 choose a menu; any other value leaves levelToLoad as set in the inspector.
    /// </summary>
    public int WorldNumber = 1;
    public bool isDualButton;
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
                if (objState == ButtonUtil.BUTTON_RELEASED)
                {
                    // This runs on every release, so for WorldNumber 1, 2 or 3 the inspector value
                    // of levelToLoad is replaced on the first release.
                    if (WorldNumber == 3)
                    {
                        int IntMaps = UserData.GetInt("World_1_1_CompleteSum");
                        int IntMaps2 = UserData.GetInt("World_1_2_CompleteSum");
                        int IntMaps3 = UserData.GetInt("World_1_3_CompleteSum");
                        // Example: world 1 sums of 30, 30 and 10 leave 75 - 70 = 5 short, choosing
                        // "world_2_menu_alt"; a total of 75 or more chooses "world_2_menu".
                        int Tofucount = World1 - IntMaps - IntMaps2 - IntMaps3;
                        if (Tofucount > 0 && !(GameDebug.UnlockAllLevels))
                        {
                            levelToLoad = "world_2_menu_alt";
                        }
                        else
                        {
                            levelToLoad = "world_2_menu";
                        }
                    }
                    else
                    {
                        if (WorldNumber == 2)
                        {
                            int IntMaps = UserData.GetInt("World_2_1_CompleteSum");
                            int IntMaps2 = UserData.GetInt("World_2_2_CompleteSum");
                            int IntMaps3 = UserData.GetInt("World_2_3_CompleteSum");
                            int IntMaps4 = UserData.GetInt("World_1_1_CompleteSum");
                            int IntMaps5 = UserData.GetInt("World_1_2_CompleteSum");
                            int IntMaps6 = UserData.GetInt("World_1_3_CompleteSum");
                            // 150 is compared with all six level sums of worlds 1 and 2;
                            // collecting exactly 150 gives 0 and picks "world_3_menu".
                            int Tofucount = World2 - IntMaps - IntMaps2 - IntMaps3 - IntMaps4 - IntMaps5 - IntMaps6;
                            if (Tofucount > 0 && !(GameDebug.UnlockAllLevels))
                            {
                                levelToLoad = "world_3_menu_alt";
                            }
                            else
                            {
                                levelToLoad = "world_3_menu";
                            }
                        }
                        else
                        {
                            if (WorldNumber == 1)
                            {
                                int IntMaps = UserData.GetInt("World_1_1_CompleteSum");
                                int IntMaps2 = UserData.GetInt("World_1_2_CompleteSum");
                                int IntMaps3 = UserData.GetInt("World_1_3_CompleteSum");
                                int Tofucount = World1 - IntMaps - IntMaps2 - IntMaps3;
                                if (Tofucount > 0 && !(GameDebug.UnlockAllLevels))
                                {
                                    levelToLoad = "world_2_menu_alt";
                                }
                                else
                                {
                                    levelToLoad = "world_2_menu";
                                }
                            }
                        }
                    }
                    // Every fade path here expects an object named "Fade_Graphics" carrying
                    // FadeInOut.
                    GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                    FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                    fadecomp.LoadLevelName = levelToLoad;
                    fadecomp.fadeOut();
                }
            }
        }
        // The second button is polled after the first in the same Update, so both can react in one
        // frame.
        if (isDualButton)
        {
            int obj2State = ButtonUtil.State(hitObject2);
            if (obj2State == ButtonUtil.BUTTON_PRESSED)
            {
                sprite2.StopAnim();
                sprite2.PlayAnim("Push2");
            }
            else
            {
                if (obj2State == ButtonUtil.BUTTON_ABORTED)
                {
                    // An aborted press on the second button returns from Update at once; sprite2
                    // is not switched back here.
                    return;
                }
                else
                {
                    if (obj2State == ButtonUtil.BUTTON_RELEASED)
                    {
                        GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                        FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                        // levelToLoad2 is used exactly as set, with no "_alt" substitution.
                        fadecomp.LoadLevelName = levelToLoad2;
                        fadecomp.fadeOut();
                    }
                }
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
