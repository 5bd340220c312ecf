/*
 * Tests for the boot, main menu, world select and level select screens, and for the readers of the
 * game's data files, all run on the engine host. Each test registers builders that put a level's
 * scene together in code when it loads: camera, fade, buttons made by Button, and parts filled in
 * by Fill. The test then loads a level, taps objects or presses keys, and checks saved UserData,
 * sprite animation names and which level ends up loaded. The fields facebook and screens are set
 * inside the boot builder, so they are only valid after that level has loaded. Every test ends by
 * checking that the engine logged no exceptions.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 (boot), 2 (main menu) and 3 (world and level select), and the game's data files.</summary>
public class BootMenuTests : GameTest
{
    /// <summary>
    /// Puts the object at (x, y, 0) and returns the one component T added to it, so callers can set
    /// its fields directly.
    /// </summary>
    static T New<T>(string name, float x = 0, float y = 0) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    // Gives every unset public object field a fresh object, as the scene's prefab holds them; buttons get a collider and
    // a sprite and stand 3 apart on the row y.
    static T Fill<T>(T c, float y) where T : Component
    {
        // The row starts at -12 and moves 3 before each unset field, so the first unset field sits
        // at x -9 and the next at -6. A null field of a type that gets nothing, such as a string,
        // still moves x.
        float x = -12;
        foreach (var f in c.GetType().GetFields())
        {
            var t = f.FieldType;
            // Fields that already hold a value are skipped and do not move x; value-type fields
            // box to non-null, so ints and floats are always skipped.
            if (f.GetValue(c) != null) continue;
            x += 3;
            // Any type with a public hitObject field counts as a button. GameTest.Button is
            // protected static and generic, so it is called through reflection with the field's
            // type, and it gets a collider and sprite at (x, y). Other component types get a bare
            // object of their own with no parent.
            if (t == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
            else if (t.GetField("hitObject") != null)
                f.SetValue(c, typeof(GameTest).GetMethod("Button", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(t).Invoke(null, new object[] { f.Name, new Vector3(x, y, 0) }));
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, new GameObject(f.Name).AddComponent(t));
        }
        // Returns the same component, so calls can nest as Popup does.
        return c;
    }

    static void Popup()
    {
        // The popup sits at (0, 8) with a collider. Its unset fields become buttons on row -8,
        // named after the fields (so YesButton and NoButton can be found by those names). Its
        // Gears part is then filled on row 0; the inner Fill must run first, because Gears is null
        // until it does.
        var popup = New<PopupMgr>("Popup", 0, 8);
        popup.gameObject.AddComponent<BoxCollider>();
        Fill(Fill(popup, -8).Gears, 0);
    }

    /// <summary>
    /// Runs one frame before the tap, so the loaded scene has had an update. Tap reads
    /// target.transform, so a name that finds no active object throws.
    /// </summary>
    static void Press(string button) { EngineHost.Frame(); Tap(GameObject.Find(button)); }

    // Loads a screen, taps one of its buttons and returns the level that it leads to.
    static string Leave(string screen, string button)
    {
        EngineHost.LoadLevelNow(screen);
        Press(button);
        // Waits up to 60 frames for any other level. If none loads, the screen's own name is
        // returned, and the caller's assertion shows that the tap went nowhere.
        EngineHost.RunUntil(() => Application.loadedLevelName != screen, 60);
        return Application.loadedLevelName;
    }

    /// <summary>
    /// Uses UnityEngine.Object's bool conversion, which is false for destroyed objects as well as
    /// for null. A destroyed component counts as gone even though the C# reference remains.
    /// </summary>
    static bool Gone(Object o) => !o;

    // ---- Job 1: boot ----

    button_generic_tap facebook;
    /// <summary>
    /// Both are assigned inside the boot builder when "boot" loads, so the test can reach objects
    /// the builder made.
    /// </summary>
    LoadLevelWithLoadingScreen screens;

    void RegisterBoot()
    {
        // The boot scene: the sound-done, sound, Facebook and Twitter buttons, and a
        // loading-screen component that holds two splash images.
        EngineHost.RegisterLevel("boot", () =>
        {
            MainCamera();
            var boot = New<Bootup_WELMERIA>("Bootup");
            boot.SoundDoneButton = Button<button_bootup_welmeria_sounddone>("SoundDone", new Vector3(0, -5, 0));
            boot.SoundChangeButton = Button<button_sound>("Sound", new Vector3(8, 6, 0));
            boot.FaceBookButton = facebook = Button<button_generic_tap>("Facebook", new Vector3(-8, 6, 0));
            boot.TwitterButton = Button<button_generic_tap>("Twitter", new Vector3(-5, 6, 0));
            boot.LoadLevelScreens = screens = New<LoadLevelWithLoadingScreen>("Loading");
            // The loading screens must not start on their own; the test expects them to start only
            // after SoundDone is pressed.
            screens.AutoBegin = false;
            screens.LevelToLoad = "preload";
            // Two splash images, each shown 1 s with a 0.5 s fade and neither skippable. Loading
            // of "preload" starts at index 1, the second image.
            screens.Images = new[] { New<PackedSprite>("Splash1"), New<PackedSprite>("Splash2") };
            screens.ImageDisplayTimes = new[] { 1f, 1f };
            screens.ImageFadeOutTimes = new[] { 0.5f, 0.5f };
            screens.ImageSkippable = new[] { false, false };
            screens.ImageIndexToStartLoadingLevel = 1;
        });
        // These levels hold only their scripts; the test relies on PlayIntro leading to "boot" and
        // Preload leading to "menu_menu".
        EngineHost.RegisterLevel("intro", () => New<PlayIntro>("Intro"));
        EngineHost.RegisterLevel("preload", () => New<Preload>("Preload"));
    }

    [Fact]
    public void Boot_SoundDoneGivesTheGiftOnce_ThenTheLoadingScreensLoadTheMenu()
    {
        RegisterBoot();
        EngineHost.LoadLevelNow("boot");
        Press("SoundDone");
        // After one more frame the gift is saved, the SoundDone button is destroyed, the sound
        // button has moved to x 9999 off screen, the Facebook sprite is hidden, and the first
        // splash shows while the level is still "boot".
        EngineHost.Frame();

        Assert.Equal(1000, UserData.GetInt("TotalTofu"));
        Assert.True(UserData.GetBoolean("HasGivenFreeTofu"));
        Assert.Null(GameObject.Find("SoundDone"));
        Assert.Equal(9999f, GameObject.Find("Sound").transform.position.x);
        Assert.True(facebook.sprite.IsHidden());
        var images = screens.Images;
        Assert.False(images[0].IsHidden());
        Assert.True(images[1].IsHidden());
        Assert.Equal("boot", Application.loadedLevelName);

        // The level loads from the second image on; the screens outlive it and go when the last image is done.
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_menu", 200, 0.05f));
        // Once "menu_menu" has loaded, the second splash is still visible, so the loading screens
        // have survived the level change.
        Assert.False(images[1].IsHidden());
        Assert.True(EngineHost.RunUntil(() => Gone(screens), 100, 0.05f));
        Assert.True(Gone(images[0]) && Gone(images[1]));

        // The player starts the game again: the intro leads to the boot, and the gift is not given twice.
        EngineHost.Reset(dataPath);
        RegisterBoot();
        EngineHost.LoadLevelNow("intro");
        // Up to 120 frames of 0.1 s, which is 12 s of game time, for the intro to finish.
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "boot", 120, 0.1f));
        Press("SoundDone");
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_menu", 200, 0.05f));
        Assert.Equal(1000, UserData.GetInt("TotalTofu"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---- Job 2: main menu ----

    static void RegisterMenu()
    {
        // The main menu: the Start button continues the saved world, the Tofu button opens the
        // store screen, Credits opens the credits, and a popup serves the exit question.
        EngineHost.RegisterLevel("menu_menu", () =>
        {
            MainCamera();
            Fade();
            New<MenuMain>("MenuMain");
            var start = Button<LoadLevelButtonMenu>("Start", new Vector3(-6, 0, 0));
            start.isStartButton = true;
            start.levelToLoad = "world_1_1_menu";
            var tofu = Button<LoadLevelButtonMenu>("Tofu", new Vector3(0, 0, 0));
            tofu.isTofuButton = true;
            tofu.levelToLoad = "menu_tofu";
            Button<LoadLevelButtonMenu>("Credits", new Vector3(6, 0, 0)).levelToLoad = "menu_credits";
            Popup();
        });
        EngineHost.RegisterLevel("menu_memory", () => New<Memory>("Memory"));
    }

    [Fact]
    public void MainMenu_StartContinuesTheLastWorld_ButtonsFadeToTheirLevel_BackKeyAsksToExit()
    {
        RegisterMenu();
        // A null builder makes the level exist but load empty; it is only a destination.
        EngineHost.RegisterLevel("world_2_1_menu", null);
        // The saved name is capitalised while the level the test expects is all lower case, so
        // Start must lower the name before loading it.
        UserData.SetString("Total_Last_Played", "World_2_1_menu");

        Assert.Equal("world_2_1_menu", Leave("menu_menu", "Start"));
        Assert.Equal("menu_tofu", Leave("menu_menu", "Tofu"));
        // Leaving through Tofu saves "menu_menu" as Total_Level, the screen to come back to.
        Assert.Equal("menu_menu", UserData.GetString("Total_Level"));
        Assert.Equal("menu_credits", Leave("menu_menu", "Credits"));

        EngineHost.LoadLevelNow("menu_menu");
        // The default platform has no back key, so Escape must not open the popup.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.False(PopupMgr.IsPopupShowing()); // a desktop player has no back key
        Application.platform = RuntimePlatform.Android;
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.True(PopupMgr.IsPopupShowing());
        Assert.Equal("Are you sure you want to exit?", GameObject.Find("Text").GetComponent<TextMesh>().text);
        // NoButton and YesButton are the popup's fields, given objects of those names by Fill.
        Tap(GameObject.Find("NoButton"));
        Assert.False(PopupMgr.IsPopupShowing());
        Assert.False(Application.quitRequested);
        EngineHost.PressKey(KeyCode.Escape);
        // Press runs a frame after the Escape, so the popup is showing again before YesButton is
        // tapped.
        Press("YesButton");
        Assert.True(Application.quitRequested);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MainMenuStart_PlaysTheIntroTheFirstTime_AndTakesFirstGenDevicesThroughMemory()
    {
        RegisterMenu();
        EngineHost.RegisterLevel("world_1_3_menu", null);
        // videos records every movie the game asks to play; clearing it makes the count below
        // exact.
        NordeniaSystemUtils.videos.Clear();

        // With no saved last world, Start falls back to its levelToLoad and plays the intro movie
        // first.
        Assert.Equal("world_1_1_menu", Leave("menu_menu", "Start"));
        Assert.Equal(new[] { "intro.mp4" }, NordeniaSystemUtils.videos);

        UserData.SetString("Total_Last_Played", "World_1_3_menu");
        // A first-generation device goes to "menu_memory" before the target level, which Memory
        // then loads within 10 frames.
        DeviceInfo.IsFirstGen = true;
        EngineHost.LoadLevelNow("menu_menu");
        EngineHost.Frames(60); // the fade in ends first; a fade out asked for before then is ignored
        Press("Start");
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_memory", 120));
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_3_menu", 10));
        // The intro is not played again, so the list still holds only the first entry.
        Assert.Single(NordeniaSystemUtils.videos);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---- Job 3: world and level select ----

    static LoadLevelButtonWorldSelect World(int world, int level, float x, float y = 0)
    {
        // For world 1, level 2 the object is named "World12" and loads "world_1_2_menu"; its
        // number and status sprites are where the screen shows the count and the stars.
        var b = Button<LoadLevelButtonWorldSelect>("World" + world + level, new Vector3(x, y, 0));
        b.WorldNumber = world;
        b.WorldLevel = level;
        b.levelToLoad = "world_" + world + "_" + level + "_menu";
        b.NumberObject = New<PackedSprite>("Number");
        b.StatusObject = New<PackedSprite>("Status");
        return b;
    }

    static LoadLevelButton Level(string name, float x, float y = 0)
    {
        // The button's object is named after the level it loads; the bubble and loading objects
        // are the parts the script switches on and off.
        var b = Button<LoadLevelButton>(name, new Vector3(x, y, 0));
        b.levelToLoad = name;
        b.StatusObject = New<PackedSprite>("Status");
        b.BubbleObject = new GameObject("Bubble");
        b.LoadingLvl = new GameObject("Loading");
        return b;
    }

    static Score_Manager Points(int world)
    {
        var s = New<Score_Manager>("Points" + world);
        // SelfCount makes it work out the points itself for WorldNumber. sprite5 and sprite6 are
        // the tens and units digits.
        s.SelfCount = true;
        s.WorldNumber = world;
        s.sprite5 = New<PackedSprite>("Tens");
        s.sprite6 = New<PackedSprite>("Units");
        return s;
    }

    /// <summary>
    /// Joins the two digits' animation names; for example, tens "4" and units "0" read "40".
    /// </summary>
    static string Shown(Score_Manager s) => s.sprite5.animName + s.sprite6.animName;

    static void Sums(params int[] sums)
    {
        // Index i maps to World_(1 + i/3)_(1 + i%3): i 0 to 2 are world 1's groups 1 to 3, and i 3
        // to 5 are world 2's. For example, i = 4 sets World_2_2_CompleteSum. At least six values
        // must be given.
        for (int i = 0; i < 6; i++) UserData.SetInt("World_" + (1 + i / 3) + "_" + (1 + i % 3) + "_CompleteSum", sums[i]);
    }

    [Fact]
    public void WorldSelect_ShowsStarsLocksAndPoints_AndOpensOnlyUnlockedLevels()
    {
        LoadLevelButtonWorldSelect w11 = null, w12 = null, w13 = null;
        LoadLevelButton first = null, second = null;
        Score_Manager points = null;
        EngineHost.RegisterLevel("world_1_menu", () =>
        {
            MainCamera();
            Fade();
            w11 = World(1, 1, -6); w12 = World(1, 2, 0); w13 = World(1, 3, 6);
            points = Points(1);
        });
        EngineHost.RegisterLevel("world_1_2_menu", () =>
        {
            MainCamera();
            Fade();
            first = Level("world_1_2_01", -4);
            second = Level("world_1_2_02", 4);
        });
        // Group 1-1 has all 10 levels done with a sum of 35, and every other group is at 0.
        UserData.SetInt("World_1_1_Complete", 10);
        Sums(35, 0, 0, 0, 0, 0);
        // The saved vector's y is the level's rank, here 2; level 02 has no saved vector at all.
        UserData.SetVector3("world_1_2_01", new Vector3(1, 2, 0));

        EngineHost.LoadLevelNow("world_1_menu");
        EngineHost.Frame();
        Assert.Equal("3star", w11.StatusObject.animName);
        Assert.Equal("10", w11.NumberObject.animName);
        Assert.Equal("tofu", w12.StatusObject.animName); // world 1-1 has all ten levels done
        Assert.Equal("Lock", w13.StatusObject.animName);
        // World 1 needs 75 points and has 35, so 75 - 35 = 40 still shows.
        Assert.Equal("40", Shown(points)); // points still needed for world 2
        Tap(w13.hitObject);
        // A locked button takes no tap: three frames later the level has not changed.
        EngineHost.Frames(3);
        Assert.Equal("world_1_menu", Application.loadedLevelName);
        Tap(w12.hitObject);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_2_menu", 10));

        EngineHost.Frame();
        Assert.Equal("2Star", first.StatusObject.animName);
        Assert.Equal("Lock", second.StatusObject.animName);
        // A locked level keeps its bubble switched off.
        Assert.False(second.BubbleObject.active);
        Tap(second.hitObject);
        EngineHost.Frames(3);
        Assert.Equal("world_1_2_menu", Application.loadedLevelName);
        Tap(first.hitObject);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_2_01", 10));
        // Entering a level saves its name as FadeLevel.
        Assert.Equal("world_1_2_01", UserData.GetString("FadeLevel"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Ratings_FollowTheSavedScores_AndTheFirstLevelStartsWithTheTutorial()
    {
        var w = new LoadLevelButtonWorldSelect[6];
        var l = new LoadLevelButton[5];
        EngineHost.RegisterLevel("world_menu", () =>
        {
            MainCamera();
            Fade();
            // i/3 and i%3 give the worlds 2-1, 2-2, 2-3, 3-1, 3-2 and 3-3 along the row y = 6, 4
            // apart from x -12.
            for (int i = 0; i < 6; i++) w[i] = World(2 + i / 3, 1 + i % 3, -12 + 4 * i, 6);
            w[5].AlwaysActive = true;
            // The first level button is world_1_1_01 and the others are world_4_1_01 to 04, on row
            // y = -6.
            for (int i = 0; i < 5; i++) l[i] = Level(i == 0 ? "world_1_1_01" : "world_4_1_0" + i, -12 + 4 * i, -6);
            l[4].AllwaysActive = true;
        });
        EngineHost.RegisterLevel("menu_memory", () => New<Memory>("Memory"));
        // World sums 5, 15, 25, 40; then 0 with the group before at 9 of 10 levels; then 0 but always active.
        int[] sums = { 5, 15, 25, 40, 0, 0 };
        // Sums 5, 15, 25 and 40 map to "tofu", "1star", "2star" and "superstar". With group 3-1 at
        // 9 of 10 levels, 3-2 shows "Lock" and cannot be clicked. 3-3 has the same zero sum but is
        // AlwaysActive.
        for (int i = 0; i < 6; i++) UserData.SetInt("World_" + (2 + i / 3) + "_" + (1 + i % 3) + "_CompleteSum", sums[i]);
        UserData.SetInt("World_3_1_Complete", 9);
        // Level ranks 0, 1, 3 and 4 where unlocked; the last is locked but always active.
        float[] ranks = { 0, 1, 3, 4 };
        // Ranks 0, 1, 3 and 4 map to "Tofu", "1Star", "3Star" and "Superstar". The fifth level has
        // no saved vector but is AllwaysActive, so it shows "Tofu". The world and level buttons
        // use different letter case for their names.
        for (int i = 0; i < 4; i++) UserData.SetVector3(i == 0 ? "world_1_1_01" : "world_4_1_0" + i, new Vector3(1, ranks[i], 0));
        NordeniaSystemUtils.videos.Clear();

        EngineHost.LoadLevelNow("world_menu");
        EngineHost.Frame();
        Assert.Equal(new[] { "tofu", "1star", "2star", "superstar", "Lock", "tofu" }, System.Array.ConvertAll(w, b => b.StatusObject.animName));
        Assert.Equal(new[] { true, true, true, true, false, true }, System.Array.ConvertAll(w, b => b.CanClick));
        Assert.Equal(new[] { "Tofu", "1Star", "3Star", "Superstar", "Tofu" }, System.Array.ConvertAll(l, b => b.StatusObject.animName));

        // Nothing played yet: the first level goes through the tutorial movie, then the memory screen.
        Tap(l[0].hitObject);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_1_01", 10));
        Assert.Equal(new[] { "tutorial.mp4" }, NordeniaSystemUtils.videos);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WorldChanges_NeedSeventyFiveAndHundredFiftyPoints()
    {
        Score_Manager points1 = null, points2 = null;
        EngineHost.RegisterLevel("world_menu", () =>
        {
            MainCamera();
            Fade();
            // Each world-change button leads to the next world's menu when enough points are
            // saved, and to its "_alt" version when they are not.
            Button<button_change_world>("ChangeWorld1", new Vector3(-9, -6, 0)).WorldNumber = 1;
            Button<button_change_world>("ChangeWorld2", new Vector3(-3, -6, 0)).WorldNumber = 2;
            var little = Button<button_change_little_world>("LittleWorld", new Vector3(3, -6, 0));
            little.levelToLoad = "world_3_1_menu";
            // The little-world button checks group 2-3's completed count both to show itself and
            // to open.
            little.levelToCheck = "World_2_3_Complete";
            Button<button_back_to_tofu>("BackToTofu", new Vector3(9, -6, 0));
            Button<button_back_tofu>("BackTofu", new Vector3(9, 6, 0));
            points1 = Points(1);
            points2 = Points(2);
        });
        UserData.SetInt("World_2_3_Complete", 8);
        EngineHost.LoadLevelNow("world_menu");
        // GameObject.Find skips inactive objects, so null means the button was switched off at
        // load.
        Assert.Null(GameObject.Find("LittleWorld")); // hidden until world 2-3 has nine levels done
        UserData.SetInt("World_2_3_Complete", 9);

        Sums(30, 30, 14, 30, 30, 15); // one point short of 75 in world 1 and of 150 in worlds 1 and 2
        EngineHost.LoadLevelNow("world_menu");
        Assert.Equal("01", Shown(points1));
        Assert.Equal("01", Shown(points2));
        // With 74 and 149 points, each button, including LittleWorld, goes to the "_alt" level.
        Assert.Equal("world_2_menu_alt", Leave("world_menu", "ChangeWorld1"));
        Assert.Equal("world_3_menu_alt", Leave("world_menu", "ChangeWorld2"));
        Assert.Equal("world_3_menu_alt", Leave("world_menu", "LittleWorld"));
        // The back buttons build their target from Total_Level, adding "_alt" while points are
        // short.
        UserData.SetString("Total_Level", "world_2_menu");
        Assert.Equal("world_2_menu_alt", Leave("world_menu", "BackToTofu"));
        Assert.Equal("world_2_menu_alt", Leave("world_menu", "BackTofu"));

        // 30 + 30 + 15 = 75 in world 1 and 150 in all, which exactly meets both limits; the count
        // shows "00", not a negative number.
        Sums(30, 30, 15, 30, 30, 15);
        EngineHost.LoadLevelNow("world_menu");
        Assert.Equal("00", Shown(points1));
        Assert.Equal("world_2_menu", Leave("world_menu", "ChangeWorld1"));
        Assert.Equal("world_3_menu", Leave("world_menu", "ChangeWorld2"));
        Assert.Equal("world_3_1_menu", Leave("world_menu", "LittleWorld"));
        UserData.SetString("Total_Level", "world_3_menu");
        Assert.Equal("world_3_menu", Leave("world_menu", "BackToTofu"));
        Assert.Equal("world_3_menu", Leave("world_menu", "BackTofu"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BackButton_OnTapOrBackKey_NotWhileAPopupShows_AndThroughMemoryOnFirstGen()
    {
        EngineHost.RegisterLevel("world_1_2_menu", () =>
        {
            MainCamera();
            Fade();
            Popup();
            Button<button_back>("Back", new Vector3(-12, -4, 0)).levelToLoad = "world_1_menu";
        });
        EngineHost.RegisterLevel("menu_memory", () => New<Memory>("Memory"));
        // On the default platform, a tap on Back loads its levelToLoad.
        Assert.Equal("world_1_menu", Leave("world_1_2_menu", "Back"));

        Application.platform = RuntimePlatform.Android;
        EngineHost.LoadLevelNow("world_1_2_menu");
        EngineHost.Frame();
        PopupMgr.ShowPopup("Oops", "text", PopupMgrStyle.oops);
        // While a popup shows, the back key is ignored: three frames later the level is unchanged.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frames(3);
        Assert.Equal("world_1_2_menu", Application.loadedLevelName);
        PopupMgr.HidePopup();
        EngineHost.Frame();
        // Once the popup is hidden, Escape alone leads back.
        EngineHost.PressKey(KeyCode.Escape);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_menu", 10));

        DeviceInfo.IsFirstGen = true;
        EngineHost.LoadLevelNow("world_1_2_menu");
        // Lets the fade in end, so the tap's fade out is not ignored.
        EngineHost.Frames(60);
        Press("Back");
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_memory", 120));
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_menu", 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---- the data files ----

    [Fact]
    public void DataFiles_LevelRowHintRowAndAchievementLine_ReadThroughTheGameReaders()
    {
        Application.platform = RuntimePlatform.Android;
        // A signed-in service makes SendAwaitingAchievementsAndScores submit the achievement at
        // once.
        OpenFeintFacade.initialized = OpenFeintFacade.userLoggedIn = true;
        OpenFeintFacade.submittedAchievements.Clear();
        // The level's name is what g_TargetNumber looks up; loading it also starts
        // AchievementsManager.instance.
        EngineHost.RegisterLevel("world_3_1_01", () => New<AchievementsManager>("AchievementsManager"));
        EngineHost.LoadLevelNow("world_3_1_01");
        // The fade object and the Facebook button are made after the load, under the names the
        // level script looks for.
        New<FadeInOut>("Fade_Graphics");
        Button<button_generic_tap>("SendToFacebook", Vector3.zero);
        var go = new GameObject("g_TargetNumber");
        var hints = go.AddComponent<HintMgr>();
        var level = Fill(go.AddComponent<g_TargetNumber>(), 0);

        // Awake and Start are called by hand, in the engine's order, because this g_TargetNumber
        // was made outside a level builder. The hint values are read after the level is set up.
        level.Awake();
        level.Start();
        hints.LoadHintValues();
        AchievementsManager.instance.SendAwaitingAchievementsAndScores();

        // All seven values read from the level's row are compared as one tuple, so a single
        // mismatch shows the whole row.
        Assert.Equal((20f, 61, 5, "world_3_1_02", 3, 1, 8),
            (level.TimeLimit, level.level_number, level.targetNumber, level.NextLevelName, level.WorldNumber, level.WorldLevel, level.AwesomeNumber));
        Assert.Equal("World_3_1_menu", UserData.GetString("Total_Last_Played"));
        Assert.Equal((-8f, -106f, 1.2f, 6f), (hints.Hint1Position, hints.Hint1Angle, hints.Hint1Power, hints.Hint1Time));
        // Reaching world 3-1 unlocks UP_AND_COMING, whose line gives OpenFeint id 1041.
        Assert.True(AchievementsManager.instance.IsAchievementCompleted(ACHIEVEMENTS.UP_AND_COMING));
        Assert.Equal(new[] { 1041 }, OpenFeintFacade.submittedAchievements);
        Assert.Empty(EngineHost.Exceptions);
    }
}
