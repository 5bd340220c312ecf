/*
 * Tests the bought hints in a play level, the achievement manager's unlocks, reports and saved
 * state, and the store's tabs and purchases. Scenes are built in code: Wire gives a component's
 * unset parts child objects, PlayLevel assembles a full play level whose indicator, hint, menu and
 * menu-button pieces are registered as prefabs, and Store builds a tab bar whose tabs clone page
 * prefabs. Tests tap and drag at world points turned into screen points. They then check UserData,
 * sprite visibility, popup texts and what the platform bindings recorded.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6 (hints), 7 (achievements) and 8 (store), and the rules they rest on.</summary>
public class HintAchievementStoreTests : GameTest
{
    const string Level = "world_1_1_01"; // hints.csv: position -8, angle -106, power 1.2, time 6

    /// <summary>
    /// Runs after the GameTest constructor has put static fields back to their first-run values, so
    /// the Google distributor holds for every test in this class.
    /// </summary>
    public HintAchievementStoreTests()
    {
        DeviceInfo.AppDistributor = AppDistributor.Google;
    }

    // ---------- scene pieces ----------

    static T Add<T>(GameObject g) where T : Component => (T)g.AddComponent(typeof(T));

    /// <summary>
    /// The child is parented first, so x, y and z are offsets from the parent.
    /// </summary>
    static GameObject Child(string name, Component parent, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>Gives every unset part of a component (objects, sprites, texts, counters, buttons) an object of its
    /// own under it, as the scene wires them.</summary>
    static T Wire<T>(T c) where T : Component
    {
        // Only fields whose type is exactly one of these count; a subclass of a listed type is not
        // matched.
        var parts = new[] { typeof(GameObject), typeof(PackedSprite), typeof(TextMesh), typeof(SquashStretch), typeof(Score_Manager),
            typeof(button_generic_tap), typeof(PopupMgr_Gears), typeof(counter_generic) };
        // The UnityEngine.Object cast treats both null and destroyed objects as unset; fields that
        // already hold a live object are left alone.
        foreach (var f in c.GetType().GetFields().Where(f => parts.Contains(f.FieldType) && !(f.GetValue(c) as UnityEngine.Object)))
        {
            var g = Child(f.Name, c);
            // A text gets a Renderer and no sprite or SquashStretch.
            if (f.FieldType == typeof(TextMesh)) { Add<Renderer>(g); f.SetValue(c, Add<TextMesh>(g)); continue; }
            // Every other part's object gets a sprite and a SquashStretch that points at that same
            // object, whatever the field's type.
            var sprite = Add<PackedSprite>(g);
            Add<SquashStretch>(g).Sprite = g;
            // GameObject fields get the child itself, PackedSprite and SquashStretch fields get
            // the components just added, and any other type gets a new component of that type on
            // the child.
            var part = f.FieldType == typeof(GameObject) ? g : f.FieldType == typeof(PackedSprite) ? sprite
                : f.FieldType == typeof(SquashStretch) ? g.GetComponent<SquashStretch>() : (object)g.AddComponent(f.FieldType);
            f.SetValue(c, part);
            // Buttons get a collider to be tapped and their own object and sprite as hitObject and
            // sprite.
            if (part is button_generic_tap tap) { Add<BoxCollider>(g); tap.hitObject = g; tap.sprite = sprite; }
            // Gears and counters have parts of their own, so they are wired in turn.
            if (part is PopupMgr_Gears || part is counter_generic) Wire((Component)part);
        }
        return c;
    }

    /// <summary>The manager the boot scene keeps for the whole session, with its popup plane.</summary>
    static AchievementsManager Achievements()
    {
        // The plane, with a Renderer, becomes the prefab the manager clones for each achievement
        // popup. One frame runs before the manager is returned.
        var plane = new GameObject("AchievementPlane");
        Add<Renderer>(plane);
        var manager = Add<AchievementsManager>(new GameObject("AchievementsManager"));
        manager.AchievementPlanePrefab = EngineHost.Prefab(plane);
        EngineHost.Frame();
        return manager;
    }

    /// <summary>A play level as its scene holds it: camera, input, fade, the monster on its thrower, one jujubee, and
    /// g_TargetNumber with the hint manager, its menu, its two hint indicators and the previous-launch arrow.</summary>
    static void PlayLevel()
    {
        var cam = MainCamera();
        cam.transform.position = new Vector3(0, 0, -50); // outside the monster's deep touch box
        Add<DynamicLayout_Camera>(cam.gameObject);
        Add<InputManager>(new GameObject("InputManager"));
        Add<SceneManager>(new GameObject("SceneManager"));
        Wire(Add<FadeInOut>(new GameObject("Fade_Graphics")));
        // Far to the side, out of the way of taps near the monster.
        Button<button_generic_tap>("SendToFacebook", new Vector3(100, 0, 0));
        Add<BoxCollider>(new GameObject("invisiblefloor"));
        // A jujubee tagged "tofu" above the play area.
        new GameObject("Jujubee") { tag = "tofu" }.transform.position = new Vector3(10, 40, 0);

        var mrU = new GameObject("Mr U");
        Add<Rigidbody>(mrU);
        var thrower = Add<Thrower>(mrU);
        thrower.Monster = Child("Monster", mrU.transform);
        // The monster's box is 2 x 2 and the bubble's is 6 x 6, so the drag in the first hint
        // test, which starts 2.5 above the monster, lands on the bubble.
        Add<BoxCollider>(thrower.Monster).size = new Vector3(2, 2, 1);
        Add<PackedSprite>(thrower.Monster);
        thrower.Bubble = Child("Bubble", mrU.transform);
        Add<BoxCollider>(thrower.Bubble).size = new Vector3(6, 6, 1);
        thrower.Cien = new GameObject("Cien");
        thrower.Celownik = Add<PackedSprite>(new GameObject("Celownik"));

        var arrow = new GameObject("PreviousLaunch");
        Wire(Add<PreviousLaunchIndicator>(arrow));
        var gt = new GameObject("g_TargetNumber");
        var hints = Add<HintMgr>(gt);
        var level = Add<g_TargetNumber>(gt);
        // Set before Wire, which fills only unset fields, so the prefab is kept.
        level.PreviousLaunchIndicatorPrefab = EngineHost.Prefab(arrow);
        Wire(level);
        Add<BoxCollider>(level.RetryButton);
        // Parented to the camera, so it stays at the same spot on screen.
        level.RetryButton.transform.parent = cam.transform;
        level.RetryButton.transform.localPosition = new Vector3(12, 7, 5);

        var hint = new GameObject("Hint");
        var indicator = Add<HintIndicator>(hint);
        indicator.hintPosition = Marker("HintPosition", indicator);
        // Only the position marker has HintIndicatorPosition; the angle marker is a plain marker.
        Add<HintIndicatorPosition>(indicator.hintPosition.gameObject);
        indicator.hintAngle = Marker("HintAngle", indicator);
        hints.HintPrefab = EngineHost.Prefab(hint);

        var choice = new GameObject("HintChoice");
        Add<BoxCollider>(choice).size = new Vector3(3, 2, 1);
        var menu = Add<HintMenu>(new GameObject("HintMenu"));
        Add<SquashStretch>(menu.gameObject).Sprite = menu.gameObject;
        // The choice button is wired before it becomes a prefab, so every clone carries its cost
        // text and other parts.
        menu.HintButtonPrefab = EngineHost.Prefab(Wire(Add<HintMenuButton>(choice)).gameObject);
        // Three slots 6 apart; a bought-hint choice is cloned under each, which is the path Price
        // and the taps use.
        menu.ButtonLocationHint1 = Child("Choice1", menu, -6);
        menu.ButtonLocationHint2 = Child("Choice2", menu, 0);
        menu.ButtonLocationHint3 = Child("Choice3", menu, 6);
        // Wire returns the menu, so its new SelectButton can be placed below the choices; the
        // close button goes to the upper right.
        Wire(menu).SelectButton.transform.localPosition = new Vector3(0, -3, 0);
        menu.CloseButton.transform.localPosition = new Vector3(8, 3, 0);
        hints.HintMenuPrefab = EngineHost.Prefab(menu.gameObject);
        hints.HintMenuLocation = Child("HintMenuLocation", cam, 0, 5, 5);
        hints.MenuToggleButton = Button<button_generic_toggle>("HintToggle", new Vector3(-12, 7, 5));
        hints.MenuToggleButton.transform.parent = cam.transform;
    }

    static HintIndicatorComponent Marker(string name, Component parent)
    {
        var g = Child(name, parent);
        Add<PackedSprite>(g);
        var marker = Add<HintIndicatorComponent>(g);
        // Alpha 0.8 is the level the first hint test expects while the aim marker pulses.
        marker.BaseColor = new Color(1, 1, 1, 0.8f);
        return marker;
    }

    /// <summary>
    /// ownedHint is the hint level already bought for this level (0 for none); jujubees become
    /// TotalTofu.
    /// </summary>
    void StartLevel(int jujubees, int ownedHint = 0)
    {
        UserData.SetInt("TotalTofu", jujubees);
        UserData.SetInt(Level + "_HintLevel", ownedHint);
        UserData.SetInt("MoveCamera", 1); // a replay: no intro pan
        // The saved player spot that the level starts from.
        UserData.SetFloat("PlayerLevelX", 2.9f);
        UserData.SetFloat("PlayerLevelY", 17f);
        EngineHost.RegisterLevel(Level, PlayLevel);
        EngineHost.LoadLevelNow(Level);
        EngineHost.Frames(3);
    }

    static void TapNamed(string path) => Tap(GameObject.Find(path));
    /// <summary>
    /// Reads the cost text on the choice cloned under slot n.
    /// </summary>
    static string Price(int level) => GameObject.Find("Choice" + level + "/HintChoice(Clone)/TextCost").GetComponent<TextMesh>().text;
    /// <summary>
    /// The indicators are private HintMgr fields, such as "Hint1" and "Hint2", read through
    /// reflection.
    /// </summary>
    static HintIndicator Indicator(string field) =>
        (HintIndicator)typeof(HintMgr).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObject.Find("g_TargetNumber").GetComponent<HintMgr>());
    static PackedSprite Sprite(HintIndicatorComponent marker) => marker.GetComponent<PackedSprite>();

    /// <summary>
    /// Presses at from for one frame, then moves to to and holds for holdFrames frames of 0.1 s.
    /// The caller releases.
    /// </summary>
    static void Drag(Vector3 from, Vector3 to, int holdFrames)
    {
        EngineHost.MouseDown(EngineHost.WorldToScreen(from)); EngineHost.Frame();
        EngineHost.MouseMove(EngineHost.WorldToScreen(to)); EngineHost.Frames(holdFrames, 0.1f);
    }

    /// <summary>
    /// Returns the point power away from at, at the given angle in degrees. For example, angle -106
    /// and power 1.2 give an offset of about (-0.33, -1.15).
    /// </summary>
    static Vector3 Aim(Vector3 at, float angle, float power) =>
        at + new Vector3((float)Math.Cos(angle * Math.PI / 180), (float)Math.Sin(angle * Math.PI / 180)) * power;

    // ---------- job 6: hints ----------

    [Fact]
    public void BoughtBigHintGuidesSlideAndAimAndTheLastLaunchShowsOnRetry()
    {
        // With 3000 and no hint owned, buying the big hint (choice 2) leaves 1000, so it cost
        // 2000.
        StartLevel(3000);
        TapNamed("HintToggle");
        TapNamed("Choice2/HintChoice(Clone)");
        TapNamed("SelectButton");
        EngineHost.Frames(2);
        Assert.Equal(1000, UserData.GetInt("TotalTofu"));
        Assert.Equal(2, UserData.GetInt(Level + "_HintLevel"));
        // TotalHints grows by the levels gained, 0 to 2 here; the price test goes from 1 to 2 and
        // adds 1.
        Assert.Equal(2, UserData.GetInt("TotalHints"));
        Assert.False(GameObject.Find("g_TargetNumber").GetComponent<g_TargetNumber>().GameMenuIsShowing);

        var hint = Indicator("Hint2");
        var place = Sprite(hint.hintPosition);
        var aim = Sprite(hint.hintAngle);
        Assert.False(place.IsHidden());
        Assert.Equal(new Vector3(-8, 17, 0), hint.hintPosition.transform.position);
        // Until the bubble has been slid to the hinted spot, only the position marker shows.
        Assert.True(aim.IsHidden());

        // Slide the bubble to the hinted spot: the aim marker comes in.
        Drag(new Vector3(2.9f, 19.5f, 0), new Vector3(-8, 19.5f, 0), 1);
        EngineHost.MouseUp(EngineHost.WorldToScreen(new Vector3(-8, 19.5f, 0))); EngineHost.Frame();
        var mrU = GameObject.Find("Mr U");
        Assert.Equal(-8f, mrU.transform.position.x, 3);
        Assert.False(aim.IsHidden());

        // Aim wide of the hint: the aim marker stays. Aim on it: both markers pulse and go.
        var at = new Vector3(-8, 17, 0);
        // Held 40 frames (4 s) aimed at -60, off the hinted -106: the position marker has gone,
        // but the aim marker stays.
        Drag(at, Aim(at, -60, 1.2f), 40);
        Assert.False(aim.IsHidden());
        Assert.True(place.IsHidden());
        // The aim marker has rested longer than a matched pulse lasts; its pulse still runs in full, at full alpha.
        EngineHost.MouseMove(EngineHost.WorldToScreen(Aim(at, -106, 1.2f))); EngineHost.Frames(12, 0.1f);
        // 1.2 s into the matched pulse, the marker is at its BaseColor alpha of 0.8; 1.8 s later
        // it is hidden.
        Assert.Equal(0.8f, aim.color.a);
        EngineHost.Frames(18, 0.1f);
        Assert.True(aim.IsHidden());

        EngineHost.MouseUp(EngineHost.WorldToScreen(Aim(at, -106, 1.2f))); EngineHost.Frame();
        var level = GameObject.Find("g_TargetNumber").GetComponent<g_TargetNumber>();
        // Releasing launches the monster; the retry button shows once the shot is over.
        Assert.True(EngineHost.RunUntil(() => level.RetryButton.active, 100));
        Tap(level.RetryButton);
        EngineHost.Frames(4);

        var arrow = GameObject.Find("PreviousLaunch(Clone)");
        // Retry reloads the level, so a new "Mr U" exists, and the arrow marks the last launch
        // spot and angle.
        Assert.NotEqual(mrU, GameObject.Find("Mr U"));
        Assert.Equal(-8f, arrow.transform.position.x, 3);
        Assert.Equal(344f, (arrow.transform.eulerAngles.z + 360) % 360, 1); // the launch angle -106, turned a quarter
        Assert.False(arrow.GetComponent<PreviousLaunchIndicator>().ArrowSprite.IsHidden());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BoughtCheatReloadsTheLevelAndLaunchesTheHintedShotByItself()
    {
        // With 6000, buying the cheat (choice 3) leaves 1000, so it cost 5000.
        StartLevel(6000);
        TapNamed("HintToggle");
        TapNamed("Choice3/HintChoice(Clone)");
        TapNamed("SelectButton");
        EngineHost.Frames(4);
        Assert.Equal(1000, UserData.GetInt("TotalTofu"));
        Assert.Equal(3, UserData.GetInt(Level + "_HintLevel"));

        var body = GameObject.Find("Mr U").rigidbody;
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.True(EngineHost.RunUntil(() => body.velocity != Vector3.zero, 200, 0.05f));
        // The shot goes off about 6 s after load, the hint time in the hint row.
        Assert.InRange(Time.timeSinceLevelLoad, 5.9f, 6.2f);
        Assert.Equal(-8f, body.transform.position.x, 3);
        // -106 + 180 = 74: the monster flies opposite to the drag direction.
        Assert.Equal(74f, (float)(Math.Atan2(body.velocity.y, body.velocity.x) * 180 / Math.PI), 1); // opposite the drag
        Assert.Equal("Fly", GameObject.Find("Mr U/Monster").GetComponent<PackedSprite>().animName);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HintPricesChargeTheUpgradeDifferenceReplayOwnedHintsAndBlockWhatCannotBePaid()
    {
        StartLevel(1600, ownedHint: 1);
        TapNamed("HintToggle");
        // Owning level 1, choice 1 is a free replay. Choice 2 costs 2000 - 500 = 1500. Choice 3
        // costs 5000 - 500 = 4500, which is 2900 more than the 1600 held.
        Assert.Equal("Replay\nHint", Price(1));
        Assert.Equal("Trade 1500\nJujuBees", Price(2));
        Assert.Equal("You Need 2900\nJujuBees", Price(3));
        var select = GameObject.Find("SelectButton").GetComponent<PackedSprite>();
        TapNamed("Choice3/HintChoice(Clone)");
        // A choice that cannot be paid for hides the select button.
        Assert.True(select.IsHidden());

        TapNamed("Choice2/HintChoice(Clone)");
        // Picking choice 2 previews the balance: 1600 - 1500 = 100.
        Assert.Equal(100, GameObject.Find("JujubeesCounter").GetComponent<counter_generic>().GetNumber());
        TapNamed("SelectButton");
        EngineHost.Frame();
        Assert.Equal(100, UserData.GetInt("TotalTofu"));
        Assert.Equal(2, UserData.GetInt(Level + "_HintLevel"));
        Assert.Equal(1, UserData.GetInt("TotalHints"));

        TapNamed("HintToggle");
        // The bought level is now a replay. Choice 1, below it, is also replayed for free: the
        // balance and the owned level stay the same, and the small hint's marker shows in place of
        // the big one's.
        Assert.Equal("Replay\nHint", Price(2));
        TapNamed("Choice1/HintChoice(Clone)");
        TapNamed("SelectButton");
        EngineHost.Frames(20, 0.1f); // the big hint's marker fades out
        Assert.Equal(100, UserData.GetInt("TotalTofu"));
        Assert.Equal(2, UserData.GetInt(Level + "_HintLevel"));
        Assert.False(Sprite(Indicator("Hint1").hintPosition).IsHidden());
        Assert.True(Sprite(Indicator("Hint2").hintPosition).IsHidden());
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---------- job 7: achievements ----------

    [Fact]
    public void UnlockShowsItsPopupReportsToGameCenterPostsAndOutlivesARestart()
    {
        // iPhone, a signed-in Game Center and a Facebook token, so unlocks are both reported and
        // posted.
        Application.platform = RuntimePlatform.IPhonePlayer;
        GameCenterBinding.isAvailable = GameCenterBinding.isAuthenticated = true;
        FacebookBinding.accessToken = "signed in";
        MainCamera();
        var manager = Achievements();
        EngineHost.RegisterLevel("world_3_1_menu", () => { MainCamera(); Wire(Add<FadeInOut>(new GameObject("Fade_Graphics"))); });
        EngineHost.LoadLevelNow("world_3_1_menu"); // reaching world 3 unlocks WORLD_EXPLORER
        EngineHost.Frames(2);
        Assert.True(manager.IsAchievementCompleted(ACHIEVEMENTS.WORLD_EXPLORER));
        var popup = GameObject.Find("AchievementPlane(Clone)");
        // The popup uses the achievement's "_HD" texture and is parented to the main camera.
        Assert.Equal("WORLD_EXPLORER_HD", popup.renderer.material.mainTexture.name);
        Assert.Equal(Camera.main.transform, popup.transform.parent);
        Assert.Equal(new[] { "YOUR_GAMECENTER_ACHIEVEMENT_PREFIX_WORLD_EXPLORER" }, GameCenterBinding.reportedAchievements);
        // WORLD_EXPLORER is not marked for posting, so nothing is posted.
        Assert.Empty(FacebookBinding.posts);

        // A level group completed: marked '+' in achievements.csv, so it is posted; the score follows the queue.
        manager.SetAchievementCompleted(ACHIEVEMENTNAMES.COMPLETED_WORLD_1_1);
        manager.UpdateLeaderboardScore(LEADERBOARDNAMES.SCORE, 1234);
        EngineHost.Frames(3);
        var post = FacebookBinding.posts.Single();
        // Only the post's first two entries and the ones after index 3 are checked.
        Assert.Equal(new[] { "Completed world 1-1.", "http://www.game-studio.example" }, post.Take(2));
        Assert.Equal(new[] { "http://www.game-studio.example/achievements/UP_UP_AND_AWAY.png", "Up Up and Away" }, post.Skip(3));
        // The group name COMPLETED_WORLD_1_1 reports as the achievement UP_UP_AND_AWAY.
        Assert.Equal("YOUR_GAMECENTER_ACHIEVEMENT_PREFIX_UP_UP_AND_AWAY", GameCenterBinding.reportedAchievements[1]);
        Assert.Equal(("YOUR_GAMECENTER_LEADERBOARD_ID", 1234L), (GameCenterBinding.reportedScores.Single().Key, GameCenterBinding.reportedScores.Single().Value));
        // Popups show one after another; the second one's texture is waited for, for up to 10 s.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("AchievementPlane(Clone)")?.renderer.material.mainTexture.name == "UP_UP_AND_AWAY_HD", 100, 0.1f));
        Assert.Empty(EngineHost.Exceptions);

        // The save folder is kept, so both unlocks reload; SHARPSHOOTER was never set.
        EngineHost.Reset(dataPath); // the game starts again
        Application.platform = RuntimePlatform.IPhonePlayer;
        var again = Achievements();
        Assert.True(again.IsAchievementCompleted(ACHIEVEMENTS.WORLD_EXPLORER));
        Assert.True(again.IsAchievementCompleted(ACHIEVEMENTS.UP_UP_AND_AWAY));
        Assert.False(again.IsAchievementCompleted(ACHIEVEMENTS.SHARPSHOOTER));
    }

    [Fact]
    public void SavedStateKeepsUnsentReportsBonusPacksAndSettingsUntilOpenFeintTakesThem()
    {
        Application.platform = RuntimePlatform.Android;
        MainCamera();
        var manager = Achievements();
        // Signed out, so these wait in the saved state rather than being sent.
        manager.SetSecretSendToFacebook(false);
        manager.UnlockBonusPack(2);
        manager.UpdateLeaderboardScore(LEADERBOARDNAMES.SCORE, 4321);
        manager.SetAchievementCompleted(ACHIEVEMENTS.YOU_RE_DOING_IT_WRONG);
        EngineHost.Frames(3);
        Assert.Empty(OpenFeintFacade.submittedAchievements); // signed out: kept queued

        EngineHost.Reset(dataPath);
        Application.platform = RuntimePlatform.Android;
        // After the restart the service is signed in, and the queued achievement and score are
        // submitted within three frames.
        OpenFeintFacade.initialized = OpenFeintFacade.userLoggedIn = true;
        MainCamera();
        var again = Achievements();
        EngineHost.Frames(3);
        Assert.Equal(new[] { 1007 }, OpenFeintFacade.submittedAchievements);
        Assert.Equal(new[] { ("YOUR_OPENFEINT_LEADERBOARD_ID", 4321) }, OpenFeintFacade.submittedScores.Select(s => (s.Key, s.Value)));
        Assert.True(again.IsAchievementCompleted(ACHIEVEMENTS.YOU_RE_DOING_IT_WRONG));
        Assert.True(again.IsBonusPackUnlocked(2));
        Assert.False(again.IsSecretSendToFacebook());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LastMainGameAchievementAlsoGrantsTheAllMainAchievementsOne()
    {
        MainCamera();
        var manager = Achievements();
        // The ids 0 to 45 without MOONIACS_MANIAC. The first 44 are set, then a bonus-pack trophy
        // that must not count, then the last one, which grants MOONIACS_MANIAC.
        var main = Enumerable.Range(0, 46).Where(n => n != (int)ACHIEVEMENTS.MOONIACS_MANIAC).ToList();
        main.Take(44).ToList().ForEach(manager.SetAchievementCompleted);
        manager.SetAchievementCompleted(ACHIEVEMENTS.BP1_ALL_TROPHIES); // bonus packs do not count
        Assert.False(manager.IsAchievementCompleted(ACHIEVEMENTS.MOONIACS_MANIAC));
        manager.SetAchievementCompleted(main.Last());
        Assert.True(manager.IsAchievementCompleted(ACHIEVEMENTS.MOONIACS_MANIAC));
    }

    // ---------- job 8: store ----------

    /// <summary>The store screen: a tab bar with a tab for the bonus pack and one for jujubees, each opening its page.</summary>
    static void Store()
    {
        // Builds a page at (0, -2, 0) with Store_Item_Base and, for a page type other than the
        // base, that script wired, and registers it as a prefab.
        GameObject Page<T>(string name) where T : MonoBehaviour
        {
            var g = new GameObject(name);
            g.transform.position = new Vector3(0, -2, 0);
            Add<Store_Item_Base>(g);
            if (typeof(T) != typeof(Store_Item_Base)) Wire(Add<T>(g));
            return EngineHost.Prefab(g);
        }
        var bar = Add<Store_Button_Bar>(new GameObject("Store"));
        bar.AllUnselectedItemPrefab = Page<Store_Item_Base>("StoreWelcome");
        bar.StoreItemCloseButton = Button<button_generic_tap>("StoreClose", new Vector3(12, 8, 0));
        // Two toggle tabs at x -8 and 8 on row y = 8, placed under the bar; each tab's
        // Store_Item_Button holds the page it opens.
        foreach (var (tab, x, page) in new[] { ("BonusTab", -8f, Page<Store_Item_Bonus>("BonusPage")), ("JujuTab", 8f, Page<Store_Item_JujuBees>("JujuPage")) })
        {
            var button = Button<button_generic_toggle>(tab, new Vector3(x, 8, 0));
            button.transform.parent = bar.transform;
            Add<Store_Item_Button>(button.gameObject).StoreItemPrefab = page;
        }
        EngineHost.Frames(3);
    }

    /// <summary>
    /// A page counts as shown only at the spot it was built at. The clone must exist and be active,
    /// because Find's result is used directly.
    /// </summary>
    static bool Showing(string page) => GameObject.Find(page + "(Clone)").transform.position == new Vector3(0, -2, 0);

    [Fact]
    public void StoreTabsOpenTheirPagesAndTheBonusPackIsUnlockedOnlyWhenPaid()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        MainCamera();
        var popups = PopupManager();
        var manager = Achievements();
        Store();
        Assert.True(Showing("StoreWelcome"));
        Assert.False(Showing("BonusPage") || Showing("JujuPage"));

        TapNamed("BonusTab");
        Assert.True(Showing("BonusPage"));
        TapNamed("JujuTab");
        Assert.True(Showing("JujuPage"));
        Assert.False(Showing("BonusPage") || Showing("StoreWelcome"));
        // Choosing the JujuBees tab untoggles the bonus tab: only one tab is selected at a time.
        Assert.False(GameObject.Find("BonusTab").GetComponent<button_generic_toggle>().IsToggled());
        TapNamed("StoreClose");
        Assert.True(Showing("StoreWelcome"));
        Assert.False(Showing("JujuPage"));

        TapNamed("BonusTab");
        // The buy button's local position is set before it is tapped.
        GameObject.Find("BonusPage(Clone)/BuyBonusButton").transform.localPosition = new Vector3(-4, 0, 0);
        TapNamed("BonusPage(Clone)/BuyBonusButton");
        Assert.Equal(new[] { "YOUR_APPLE_ID_BONUSPACK_2" }, StoreKitBinding.purchaseRequests);
        // The request alone unlocks nothing and shows no popup; only a completed purchase unlocks
        // the pack.
        Assert.False(manager.IsBonusPackUnlocked(2)); // the App Store answered unpaid
        Assert.False(PopupMgr.IsPopupShowing());

        StoreKitBinding.CompletePurchaseForTest("YOUR_APPLE_ID_BONUSPACK_2");
        Assert.True(manager.IsBonusPackUnlocked(2));
        // Buying a pack already owned sends no second request and shows the "Whoops..." popup.
        TapNamed("BonusPage(Clone)/BuyBonusButton");
        Assert.Single(StoreKitBinding.purchaseRequests);
        Assert.Equal("Whoops...", popups.TitleText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GoogleBillingAnswersUnpaidThenCreditsWhatWasPaidAndRestores()
    {
        Application.platform = RuntimePlatform.Android;
        MainCamera();
        var popups = PopupManager();
        var manager = Achievements();
        EngineHost.Frame(); // the billing check
        bool? paid = null;
        // BuyProduct returns true once the request is sent; the callback then receives false for
        // the unpaid answer, and no jujubees are added.
        Assert.True(manager.BuyProduct((int)PRODUCTS.JUJU_2500, 1, new CompilerGenerated.BoolArgCallable(ok => paid = ok)));
        Assert.Equal(new[] { "YOUR_GOOGLE_ID_JUJU_2500" }, IABAndroid.purchaseRequests);
        Assert.False(paid);
        Assert.Equal("Purchase Cancelled!", popups.TitleText.text);
        Assert.Equal(0, UserData.GetInt("TotalTofu"));

        // Completing the purchase credits its 2500 and shows the thanks popup.
        IABAndroid.CompletePurchaseForTest("YOUR_GOOGLE_ID_JUJU_2500");
        Assert.Equal(2500, UserData.GetInt("TotalTofu"));
        Assert.Equal("Thank You!", popups.TitleText.text);

        PopupMgr.HidePopup();
        // Restore reports success and shows no popup.
        Assert.True(manager.CheckForProductsToRestore());
        Assert.False(PopupMgr.IsPopupShowing());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StoreThatCannotSellSaysSo()
    {
        MainCamera();
        var popups = PopupManager();
        Store(); // no in-app purchases on this build
        // On a build that cannot sell, the tab shows a popup, stays untoggled and opens no page.
        TapNamed("BonusTab");
        Assert.Equal("Store Item Not Available!", popups.Text.text);
        Assert.False(GameObject.Find("BonusTab").GetComponent<button_generic_toggle>().IsToggled());
        Assert.False(Showing("BonusPage"));

        PopupMgr.HidePopup();
        Application.platform = RuntimePlatform.Android;
        // Android with billing unsupported: buying fails at once with the marketplace message, and
        // nothing is requested.
        IABAndroid.billingSupported = false;
        var manager = Achievements();
        EngineHost.Frame();
        Assert.False(manager.BuyProduct((int)PRODUCTS.JUJU_500, 1, null));
        Assert.Equal("Android Marketplace is currently unavailable.\nPlease try again later...", popups.Text.text);
        PopupMgr.HidePopup();
        // Restore fails and shows the connection error title.
        Assert.False(manager.CheckForProductsToRestore());
        Assert.Equal("Connection Error!", popups.TitleText.text);
        Assert.Empty(IABAndroid.purchaseRequests);
        Assert.Empty(EngineHost.Exceptions);
    }
}
