/*
 * Button that jumps to another world's menu. Awake hides it unless the value saved under
 * levelToCheck shows enough progress. On release it starts from levelToLoad and swaps
 * "world_2_1_menu" or "world_3_1_menu" for the alternate world menu when saved score sums fall
 * short of World1 (75) or World2 (150). The swap is skipped when GameDebug.UnlockAllLevels is set.
 * First-generation devices are then routed through "menu_memory" with a fade; other devices load
 * the level directly.
 */
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class button_change_little_world : MonoBehaviour
{
    public string levelToLoad = "wpisz nazwe levelu";
    /// <summary>
    /// Full UserData key read in Awake. It is used exactly as written, with no numbers filled in.
    /// </summary>
    public string levelToCheck = "World_WorldNumber_WorldLevel_Complete";
    public bool alwaysActive;
    public GameObject hitObject;
    public PackedSprite sprite;
    private int World1 = 75;
    private int World2 = 150;
    public virtual void Awake()
    {
        // A value below 9 deactivates the sprite's GameObject unless alwaysActive or the
        // unlock-all override is set; 9 or more keeps the button shown.
        if (UserData.GetInt(levelToCheck) < 9 && !(alwaysActive) && !(GameDebug.UnlockAllLevels))
        {
            sprite.gameObject.active = false;
        }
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
                    GameObject Fadeobj = GameObject.Find("Fade_Graphics");
                    FadeInOut fadecomp = (FadeInOut)Fadeobj.GetComponent(typeof(FadeInOut));
                    fadecomp.LoadLevelName = levelToLoad;
                    if (!GameDebug.UnlockAllLevels)
                    {
                        if (fadecomp.LoadLevelName == "world_2_1_menu")
                        {
                            int IntMaps = UserData.GetInt("World_1_1_CompleteSum");
                            int IntMaps2 = UserData.GetInt("World_1_2_CompleteSum");
                            int IntMaps3 = UserData.GetInt("World_1_3_CompleteSum");
                            // Example: world 1 sums of 25, 25 and 20 leave 75 - 70 = 5 short, so
                            // "world_2_menu_alt" replaces "world_2_1_menu". When no points are
                            // short, the name stays "world_2_1_menu".
                            int Tofucount = World1 - IntMaps - IntMaps2 - IntMaps3;
                            if (Tofucount > 0)
                            {
                                fadecomp.LoadLevelName = "world_2_menu_alt";
                            }
                        }
                        else
                        {
                            if (fadecomp.LoadLevelName == "world_3_1_menu")
                            {
                                int IntMaps = UserData.GetInt("World_2_1_CompleteSum");
                                int IntMaps2 = UserData.GetInt("World_2_2_CompleteSum");
                                int IntMaps3 = UserData.GetInt("World_2_3_CompleteSum");
                                int IntMaps4 = UserData.GetInt("World_1_1_CompleteSum");
                                int IntMaps5 = UserData.GetInt("World_1_2_CompleteSum");
                                int IntMaps6 = UserData.GetInt("World_1_3_CompleteSum");
                                // The world 3 check subtracts all six level sums of worlds 1 and 2
                                // from 150.
                                int Tofucount = World2 - IntMaps - IntMaps2 - IntMaps3 - IntMaps4 - IntMaps5 - IntMaps6;
                                if (Tofucount > 0)
                                {
                                    fadecomp.LoadLevelName = "world_3_menu_alt";
                                }
                            }
                        }
                    }
                    // The real destination is saved under "FadeLevel" before the fade target is
                    // switched to "menu_memory", the same handoff button_back uses.
                    if (DeviceInfo.IsFirstGen)
                    {
                        UserData.SetString("FadeLevel", fadecomp.LoadLevelName);
                        fadecomp.LoadLevelName = "menu_memory";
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
