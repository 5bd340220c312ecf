/*
 * Drives whole levels and single level objects through the test engine host. Build assembles a
 * level scene in code and is registered under a level name, so every Load, retry or level change
 * runs it again and rebinds the fields below to the new scene's objects. Tests feed input through
 * Mouse, Touch and Tap, and advance time with EngineHost frames. They stand in for physics by
 * moving the body, setting rigidbody velocities and sending trigger and collision messages by
 * name. Results are read from g_TargetNumber, the scene's sprites and the values kept in UserData,
 * and the extras action lets a test add its own objects at the end of Build.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 4 (play a level) and 5 (level objects): a level built as its scene holds it, played with mouse or touch;
/// the engine's physics part (positions, sleep, trigger and collision messages) is done here by hand.</summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// The default level; the rank and save tests read its UserData entry, and world_1_1_02 is
    /// taken as the level after it.
    /// </summary>
    const string Level = "world_1_1_01";
    /// <summary>
    /// These are set anew by every Build, so after a reload they point at the latest scene; the
    /// retry test keeps the old tn to see it replaced.
    /// </summary>
    Camera cam;
    Transform hud;
    g_TargetNumber tn;
    Thrower thrower;
    GameObject body;
    ColliderObj[] bees;
    /// <summary>
    /// Run at the end of Build when set. Because Build runs again on every load of a registered
    /// level, the same extra objects come back after a retry or a level change.
    /// </summary>
    Action extras;

    /// <summary>
    /// Creates a named object under parent at local (x, y, 0) and returns its T. A Transform is
    /// already on every GameObject and comes back through GetComponent; any other type is added, so
    /// C&lt;Transform&gt; makes empty holders such as hud.
    /// </summary>
    static T C<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.GetComponent<T>() ?? (T)go.AddComponent(typeof(T));
    }

    /// <summary>A sprite with its SquashStretch, and a collider when it is touched.</summary>
    static PackedSprite Spr(string name, Transform parent = null, float x = 0, float y = 0, bool hit = false)
    {
        // The SquashStretch is pointed back at the sprite's own object. The collider is added only
        // for the result buttons that the tests tap.
        var s = C<PackedSprite>(name, parent, x, y);
        ((SquashStretch)s.gameObject.AddComponent(typeof(SquashStretch))).Sprite = s.gameObject;
        if (hit) s.gameObject.AddComponent(typeof(BoxCollider));
        return s;
    }

    static TextMesh Text(string name, Transform parent)
    {
        // A TextMesh with a Renderer beside it, used for the hint button's cost and the hint
        // menu's text.
        var t = C<TextMesh>(name, parent);
        t.gameObject.AddComponent(typeof(Renderer));
        return t;
    }

    /// <summary>
    /// Button&lt;T&gt; builds at the origin, and the button is then hung under parent and moved to
    /// the local (x, y), so HUD buttons keep their place as the camera moves.
    /// </summary>
    T Btn<T>(string name, Transform parent, float x, float y) where T : MonoBehaviour
    {
        var b = Button<T>(name, Vector3.zero);
        b.transform.parent = parent;
        b.transform.localPosition = new Vector3(x, y, 0);
        return b;
    }

    /// <summary>
    /// The level is registered with Build before loading, so any name works, as the results-frame
    /// theory shows with world_1_1_10 and world_3_3_10.
    /// </summary>
    void Load(string level = Level)
    {
        EngineHost.RegisterLevel(level, Build);
        EngineHost.LoadLevelNow(level);
    }

    /// <summary>The level scene: camera with the HUD in front of it, managers, g_TargetNumber with its results frame and
    /// hint manager, the thrower "Mr U" with monster, bubble and crosshair, the floor, and five jujubees (one x2).</summary>
    void Build()
    {
        // The hud is the camera's child 40 units in front of it, so every result and hint element
        // pans with the camera.
        cam = MainCamera();
        cam.transform.position = new Vector3(0, 40, -50);
        cam.gameObject.AddComponent(typeof(DynamicLayout_Camera));
        hud = C<Transform>("hud", cam.transform);
        hud.localPosition = new Vector3(0, 0, 40);
        // These are the managers and the fade the level scene holds; the invisible floor is a
        // wide, flat box.
        C<SceneManager>("SceneManager");
        C<InputManager>("InputManager");
        C<FadeInOut>("Fade_Graphics").Dot_Pixel = Spr("Dot_Pixel");
        C<BoxCollider>("invisiblefloor").size = new Vector3(100, 1, 1);
        Btn<button_generic_tap>("SendToFacebook", hud, -12, 8);

        // The five result buttons are stacked 3 units apart on the right of the hud, each with a
        // collider for Tap; the counters and marks below have none.
        tn = C<g_TargetNumber>("g_TargetNumber");
        tn.NextLevelButton = Spr("Next", hud, 12, 6, true).gameObject;
        tn.RetryButton = Spr("Retry", hud, 12, 3, true).gameObject;
        tn.OkButton = Spr("Ok", hud, 12, 0, true).gameObject;
        tn.BackToMenu = Spr("Back", hud, 12, -3, true).gameObject;
        tn.Frame = Spr("Frame", hud, 12, -6, true).gameObject;
        tn.TofuCounter = Spr("TofuCounter", hud).gameObject;
        tn.HighScoreCounter = Spr("HighScoreCounter", hud).gameObject;
        tn.LevelDone = Spr("LevelDone", hud).gameObject;
        tn.NapisObject = Spr("Napis", hud);
        tn.MarkObject = Spr("Mark", hud);
        tn.NewHighScore = Spr("NewHighScore", hud);
        tn.highscoremark = Spr("mark", hud);
        tn.HighScoreMark = Spr("Mark2", hud);
        // Every public Score_Manager field of g_TargetNumber, such as points_score, time_score and
        // highscore_counter1, gets its own object under the hud, named after the field.
        foreach (var f in typeof(g_TargetNumber).GetFields().Where(f => f.FieldType == typeof(Score_Manager)))
            f.SetValue(tn, C<Score_Manager>(f.Name, hud));
        // points_score gets six digit sprites in sprite1 to sprite6, and Digits reads the same
        // fields back, so a score of 2600 should read 002600.
        for (int i = 1; i <= 6; i++)
            typeof(Score_Manager).GetField("sprite" + i).SetValue(tn.points_score, C<PackedSprite>("digit", tn.points_score.transform));
        // The arrow is built in the scene and then made a prefab for g_TargetNumber to copy.
        var arrow = C<PreviousLaunchIndicator>("PreviousLaunch");
        arrow.ArrowSprite = Spr("Arrow", arrow.transform);
        tn.PreviousLaunchIndicatorPrefab = EngineHost.Prefab(arrow.gameObject);
        Hints((HintMgr)tn.gameObject.AddComponent(typeof(HintMgr)));

        // The thrower's own object is the body: the tests move it, sleep its rigidbody and send
        // its 0.8 sphere as the monster's collider.
        thrower = C<Thrower>("Mr U");
        body = thrower.gameObject;
        body.AddComponent(typeof(Rigidbody));
        ((SphereCollider)body.AddComponent(typeof(SphereCollider))).radius = 0.8f;
        // The monster child's 2 by 2 box is the part the portal test sends, and the bubble is a
        // 2.5 sphere.
        thrower.Monster = Spr("Monster", body.transform).gameObject;
        ((BoxCollider)thrower.Monster.AddComponent(typeof(BoxCollider))).size = new Vector3(2, 2, 1);
        thrower.Bubble = C<SphereCollider>("Bubble", body.transform).gameObject;
        thrower.Bubble.GetComponent<SphereCollider>().radius = 2.5f;
        thrower.Celownik = Spr("Celownik", body.transform);
        thrower.Cien = new GameObject("Cien");
        ((AwakeCamera)cam.gameObject.AddComponent(typeof(AwakeCamera))).mrU = body;

        // The bees stand at x -10 to 10 in steps of 5, at height 30, tagged tofu. Only index 1
        // gets ScoreMultiplier 2 and the Xx sprite.
        bees = new ColliderObj[5];
        for (int i = 0; i < 5; i++)
        {
            var bee = bees[i] = C<ColliderObj>("jujubee", null, -10 + 5 * i, 30);
            bee.gameObject.tag = "tofu";
            bee.Packed = Spr("jujubee", bee.transform);
            if (i == 1) { bee.ScoreMultiplier = 2; bee.Xx = Spr("Xx", bee.transform); }
        }
        // This runs last so that extra objects can use body, thrower and the bubble already made.
        extras?.Invoke();
    }

    /// <summary>The hint manager's prefabs: two-marker indicator, and the hint menu with its three buttons.</summary>
    void Hints(HintMgr hints)
    {
        // The indicator has two markers, and only the position marker also gets
        // HintIndicatorPosition.
        var hint = C<HintIndicator>("Hint");
        hint.hintPosition = Spr("pos", hint.transform).gameObject.AddComponent(typeof(HintIndicatorComponent)) as HintIndicatorComponent;
        hint.hintPosition.gameObject.AddComponent(typeof(HintIndicatorPosition));
        hint.hintAngle = Spr("angle", hint.transform).gameObject.AddComponent(typeof(HintIndicatorComponent)) as HintIndicatorComponent;
        hints.HintPrefab = EngineHost.Prefab(hint.gameObject);
        var button = C<HintMenuButton>("HintButton");
        button.TextCost = Text("cost", button.transform);
        button.Background = Spr("bg", button.transform);
        var menu = C<HintMenu>("HintMenu");
        var t = menu.transform;
        ((SquashStretch)menu.gameObject.AddComponent(typeof(SquashStretch))).Sprite = menu.gameObject;
        // Built in the scene, the button and the menu are turned into prefabs; the three numbered
        // children are where the menu places its hint buttons.
        menu.HintButtonPrefab = EngineHost.Prefab(button.gameObject);
        menu.ButtonLocationHint1 = C<Transform>("1", t).gameObject;
        menu.ButtonLocationHint2 = C<Transform>("2", t).gameObject;
        menu.ButtonLocationHint3 = C<Transform>("3", t).gameObject;
        menu.Background = Spr("bg", t);
        menu.BuyHintGfx = Spr("buy", t);
        menu.SelectButton = Btn<button_generic_tap>("select", t, 0, 0);
        menu.CloseButton = Btn<button_generic_tap>("close", t, 0, 0);
        menu.Text = Text("text", t);
        (menu.JujubeesCounter = C<counter_generic>("jujubees", t)).NumberOfDigits = 0;
        hints.HintMenuPrefab = EngineHost.Prefab(menu.gameObject);
        hints.HintMenuLocation = hud.gameObject;
        // The toggle button sits on the hud, 3 units above SendToFacebook.
        hints.MenuToggleButton = Btn<button_generic_toggle>("HintToggle", hud, -12, 5);
    }

    /// <summary>
    /// Screen position of the world point (x, y, 0), for feeding input.
    /// </summary>
    static Vector3 At(float x, float y) => EngineHost.WorldToScreen(new Vector3(x, y, 0));

    /// <summary>
    /// Press, move and release each get a frame of their own, three frames in all, so the game sees
    /// the drag over separate updates.
    /// </summary>
    static void Mouse(Vector3 from, Vector3 to)
    {
        EngineHost.MouseDown(from); EngineHost.Frame();
        EngineHost.MouseMove(to); EngineHost.Frame();
        EngineHost.MouseUp(to); EngineHost.Frame();
    }

    /// <summary>
    /// The same three-frame gesture as a single touch: each frame holds only that touch, in phase
    /// Began, then Moved, then Ended. The z of the points is dropped.
    /// </summary>
    static void Touch(Vector3 from, Vector3 to)
    {
        foreach (var (phase, at) in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
        {
            EngineHost.SetTouches(new Touch { phase = phase, position = new Vector2(at.x, at.y) });
            EngineHost.Frame();
        }
    }

    /// <summary>
    /// The test fails unless the tofu counter shows within 300 frames of 0.05 s. On a first load
    /// that span covers the intro pan.
    /// </summary>
    void WaitForHud() => Assert.True(EngineHost.RunUntil(() => tn.TofuCounter.active, 300, 0.05f));

    /// <summary>Aims from the monster by (dx, dy) with the mouse and lets go; the launch lands on the next fixed step.</summary>
    void Launch(float dx, float dy)
    {
        var at = thrower.transform.position;
        Mouse(At(at.x, at.y), At(at.x + dx, at.y + dy));
        EngineHost.Frames(3);
    }

    /// <summary>
    /// Joins the animName of sprite1 to sprite6, one character each.
    /// </summary>
    static string Digits(Score_Manager s) =>
        string.Concat(Enumerable.Range(1, 6).Select(i => ((PackedSprite)typeof(Score_Manager).GetField("sprite" + i).GetValue(s)).animName));

    [Fact]
    public void ALevelIsPlayedScoredSavedAndLeftForTheNextOne()
    {
        Load();
        WaitForHud(); // the intro pan comes down to the thrower before the HUD shows
        Assert.Equal(AwakeCamera.min_Cam, cam.transform.position.y);

        Mouse(At(2.9f, 15.3f), At(6.9f, 15.3f)); // slide the bubble along the launch line
        // The thrower's x follows the drag's end, 6.9, checked to three places.
        Assert.Equal(6.9f, body.transform.position.x, 3);
        Launch(-2f, -2f); // pulled down-left past drawDistance: full power, up-right
        // Read one fixed step after the release: 10 * 0.02 * 0.7071 gives 0.1414 on both axes,
        // positive because the pull was down and left.
        var rb = body.rigidbody;
        // Launching makes the body dynamic; after landing it is expected to be kinematic again.
        Assert.False(rb.isKinematic);
        Near(0.1414f, 0.1414f, rb.velocity); // speed 10 over one fixed step, at 45 degrees
        Assert.Equal("Fly", thrower.Monster.GetComponent<PackedSprite>().animName);
        Assert.False(thrower.Bubble.active);

        body.transform.position = new Vector3(8, 45, 0); // in flight: the camera follows
        EngineHost.Frame();
        Assert.Equal(45f, cam.transform.position.y);
        // Bees 0 to 3 are entered, the x2 one included. Bee 4 is left, so the shot does not take
        // every jujubee.
        foreach (var bee in bees.Take(4)) Send(bee, "OnTriggerEnter", body.collider);
        EngineHost.Frames(2);
        Assert.All(bees.Take(4), b => Assert.Equal("1", b.Packed.animName));
        Assert.Equal("2", bees[1].Xx.animName); // the x2 jujubee doubles the multiplier
        Assert.True(tn.LevelDone.active);
        Assert.True(EngineHost.RunUntil(() => tn.NextLevelButton.active));

        // With no physics, a landing is played by putting the body down and sleeping its
        // rigidbody; the results frame follows that.
        body.transform.position = new Vector3(8, 12, 0); // landed
        rb.Sleep();
        Assert.True(EngineHost.RunUntil(() => tn.Frame.active));
        // For example, with timer 0.5 this is 1400 + (20 - 0.5) * 100 = 1400 + 1950 = 3350.
        int score = 200 * 7 + (int)((20 - tn.timer) * 100); // 1 + 2 + 2 + 2 jujubee points, and 100 a second left
        Assert.True(EngineHost.RunUntil(() => !tn.NapisObject.IsHidden(), 200)); // the score counted in
        Assert.Equal(score, tn.points_score.score);
        Assert.Equal(score.ToString("D6"), Digits(tn.points_score));
        Assert.Equal("4", tn.MarkObject.animName); // 7 reaches the awesome number 6
        Assert.False(tn.NewHighScore.IsHidden());
        Assert.True(rb.isKinematic);
        // The level's entry is (1, rank, score), and the next level's entry gets x 1.
        Assert.Equal(new Vector3(1, 4, score), UserData.GetVector3(Level));
        Assert.Equal(1f, UserData.GetVector3("world_1_1_02").x);
        Assert.Equal(8, UserData.GetInt("TotalTofu")); // 3 plain and the x2 one counting 5
        Assert.Equal(score, UserData.GetInt("TotalScore"));
        // The last-played value names the world menu, not the level itself.
        Assert.Equal("World_1_1_menu", UserData.GetString("Total_Last_Played"));

        // Ok leads straight on to world_1_1_02, within 10 frames.
        Tap(tn.OkButton);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_1_02", 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WithTouchTheShotCanBeRetriedFromWhereTheThrowerWasLeftAndBackGoesToTheWorldMenu()
    {
        // The platform is switched before Load, and every gesture in this test is a touch.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Load();
        WaitForHud();
        Touch(At(-10, 25), At(-10, 20)); // a swipe down on the sky flings the camera up to its top
        Assert.True(EngineHost.RunUntil(() => cam.transform.position.y == AwakeCamera.max_Cam, 60));
        Touch(At(-10, 60), At(-10, 65)); // and back down
        Assert.True(EngineHost.RunUntil(() => cam.transform.position.y == AwakeCamera.min_Cam, 60));
        // Slides the thrower from 2.9 to -3 along the launch line; after the retry it is expected
        // back at -3.
        Touch(At(2.9f, 15.3f), At(-3f, 15.3f));
        Touch(At(-3f, 17f), At(-3f, 16f)); // straight down by 1 of 1.5: two thirds of full power, straight up
        EngineHost.Frames(3);
        Assert.Equal(0f, body.rigidbody.velocity.x, 4);
        // The velocity is thrower.speed * 2/3 * fixedDeltaTime upward, and x stays 0 to four
        // places.
        Assert.Equal(thrower.speed * 2 / 3f * Time.fixedDeltaTime, body.rigidbody.velocity.y, 4);
        Assert.True(EngineHost.RunUntil(() => tn.RetryButton.active, 60)); // in flight for half a second

        // The reload rebuilds g_TargetNumber, so a tn that differs from the kept one shows the
        // retry took place.
        var first = tn;
        Tap(tn.RetryButton);
        Assert.True(EngineHost.RunUntil(() => tn != first, 10));
        EngineHost.Frames(2);
        Assert.Equal(-3f, body.transform.position.x, 3);
        Assert.True(tn.TofuCounter.active); // no intro pan on a retry
        Assert.Equal(AwakeCamera.min_Cam, cam.transform.position.y);
        // The retry is counted in UserData.
        Assert.Equal(1, UserData.GetInt("SavedRetryCount"));

        Tap(tn.BackToMenu);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "world_1_1_menu", 5));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Trail_DotsFollowTheLaunchAndReplayOnlyInTheSameLevel()
    {
        // Three prefabs: the trail dot, tagged so Dots can find it, the replay, tagged replay, and
        // a fake one with no tag.
        var dot = EngineHost.Prefab(new GameObject("dot") { tag = "dot" });
        var replayed = EngineHost.Prefab(new GameObject("lastTrail") { tag = "replay" });
        var fake = EngineHost.Prefab(new GameObject("fakeTrail"));
        // Trail goes on the body and createTrail into the scene, with both prefabs. As part of
        // Build, they come back after the retry and the level change.
        extras = () =>
        {
            ((Trail)body.AddComponent(typeof(Trail))).trail = dot;
            var replay = C<createTrail>("TrailReplay");
            (replay.trail, replay.trailFake) = (replayed, fake);
        };
        // Positions of all dots now in the scene.
        Vector3[] Dots() => GameObject.FindGameObjectsWithTag("dot").Select(d => d.transform.position).ToArray();
        // With no physics, flight is stepped by hand: the body moves by (dx, dy), then one frame
        // runs, frames times.
        void Fly(float dx, float dy, int frames)
        {
            for (int i = 0; i < frames; i++) { body.transform.position += new Vector3(dx, dy, 0); EngineHost.Frame(); }
        }
        Load();
        WaitForHud();
        Assert.Empty(GameObject.FindGameObjectsWithTag("replay")); // no trail drawn here yet
        Launch(-1.2f, -1.6f); // launched up-right along (3, 4)
        var from = body.transform.position;
        Fly(1.2f, 1.6f, 3); // a dot every two units along the launch line
        var dots = Dots();
        Assert.Equal(3, dots.Length);
        // Dot i lies (i + 1) steps of (1.2, 1.6), each 2 long, from the start, so this flight
        // drops one dot a frame.
        Assert.True(dots.Select((d, i) => d == from + new Vector3(1.2f, 1.6f, 0) * (i + 1)).All(b => b));
        // The trail's level is saved; the replay is shown only in that same level.
        Assert.Equal(Level, UserData.GetString("thisTrailLevel"));
        Send(body.transform, "OnCollisionEnter", new Collision(null, new Vector3(0, 5, 0))); // a hard hit ends the trail
        Fly(1.2f, 1.6f, 3);
        // Three more frames after the hit add no dots.
        Assert.Equal(3, Dots().Length);

        Assert.True(EngineHost.RunUntil(() => tn.RetryButton.active, 60));
        Tap(tn.RetryButton); // a retry shows the last trail again; a new flight stops at ten dots
        // The reload removes the old dots, and one replay object shows the previous trail.
        Assert.True(EngineHost.RunUntil(() => GameObject.FindGameObjectsWithTag("replay").Length == 1, 10));
        Assert.Empty(Dots());
        WaitForHud();
        // A pull straight down by 1 sends the body up.
        Launch(0, -1f);
        Fly(0, 3, 10); // three units a frame owes two dots every other frame
        Assert.Equal(10, Dots().Length);
        // world_1_1_02 is built by the same Build, yet the saved trail belongs to the other level,
        // so no replay shows and TrailReplay itself is gone.
        EngineHost.RegisterLevel("world_1_1_02", Build);
        EngineHost.LoadLevelNow("world_1_1_02");
        Assert.Empty(GameObject.FindGameObjectsWithTag("replay"));
        Assert.Null(GameObject.Find("TrailReplay"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EveryJujubeeCollectedRightAfterTheLaunchStillEndsTheShot()
    {
        Load();
        WaitForHud();
        Launch(-2f, -2f);
        // All five bees are entered right after the launch, before the first half second has
        // passed.
        foreach (var bee in bees) Send(bee, "OnTriggerEnter", body.collider);
        body.rigidbody.Sleep();
        Assert.True(EngineHost.RunUntil(() => tn.Frame.active, 100)); // waits out the first half second only
        Assert.True(tn.OkButton.active);
        // 1940 to 1950 is 20 s less 0.6 to 0.5 s, at 100 points a second.
        Assert.InRange(tn.time_score.score, 1940, 1950);
    }

    /// <summary>
    /// Sets the hit, x2 and multiplier counts straight on g_TargetNumber and opens the results
    /// frame, skipping the flight, so the rank and saves can be read at once.
    /// </summary>
    void Finish(int hit, int fat, int multi)
    {
        tn.LocalTofuCounter = hit;
        tn.LocalFatTofuCounter = fat;
        tn.MultiTofuCounter = multi;
        tn.ShowFrame();
    }

    [Theory]
    [InlineData(2, 0, 2, 0)] // below the target of 3: nothing saved
    [InlineData(2, 2, 6, 0)] // two x2 jujubees reach the awesome number 6, but not the target
    [InlineData(3, 0, 3, 1)] // just the target
    [InlineData(4, 0, 4, 2)]
    [InlineData(5, 0, 5, 3)] // every jujubee of the level
    [InlineData(4, 1, 7, 4)] // the awesome number 6 reached
    public void TheRankComesFromTheTargetEveryJujubeeAndTheAwesomeNumber(int hit, int fat, int multi, int rank)
    {
        Load();
        // Two frames let the level start; no shot is played.
        EngineHost.Frames(2);
        Finish(hit, fat, multi);
        Assert.Equal(rank.ToString(), tn.MarkObject.animName);
        Assert.Equal(rank > 0, tn.OkButton.active);
        // The saved score is 200 per multiplier point plus 2000, which is 20 s at 100 a second,
        // since the timer has barely run. For the row (4, 1, 7) this gives 1400 + 2000 = 3400.
        Assert.Equal(rank == 0 ? Vector3.zero : new Vector3(1, rank, 200 * multi + 2000), UserData.GetVector3(Level));
        Assert.Equal(rank == 0 ? 0 : 1, UserData.GetVector3("world_1_1_02").x);
        Assert.Equal(rank, UserData.GetInt("World_1_1_CompleteSum"));
        // A plain bee counts 1 and an x2 bee counts 5, hence hit + 4 * fat: 4 + 4 = 8 for the row
        // (4, 1, 7).
        Assert.Equal(rank == 0 ? 0 : hit + 4 * fat, UserData.GetInt("TotalTofu"));
    }

    [Fact]
    public void ReplaysKeepTheBestRankAndScoreAndAddOnlyTheGain()
    {
        Load();
        EngineHost.Frames(2);
        // The results frame opens without waiting out the HUD, as the next load starts right away.
        Finish(3, 0, 3); // rank 1, 2600
        Load();
        WaitForHud();
        Assert.Equal(2600, tn.highscore_counter1.score); // the best so far shows with the jujubee counter
        Finish(4, 1, 7); // rank 4, 3400
        Assert.False(tn.NewHighScore.IsHidden());
        Load();
        EngineHost.Frames(2);
        Finish(4, 0, 4); // rank 2, 2800: not a new best
        Assert.True(tn.NewHighScore.IsHidden());
        // The level entry keeps the best rank 4 and score 3400, not the last 2800.
        Assert.Equal(new Vector3(1, 4, 3400), UserData.GetVector3(Level));
        // TotalScore was 2600 and then grew by the 800 gain only; the worse replay added nothing.
        Assert.Equal(3400, UserData.GetInt("TotalScore"));
        // CompleteSum went from 1 up by 3 to the best rank 4, and stayed there.
        Assert.Equal(4, UserData.GetInt("World_1_1_CompleteSum"));
        Assert.Equal(1, UserData.GetInt("World_1_1_Complete")); // the next level was unlocked once
        // Tofu is added on every pass that ranks: 3, then 4 + 4, then 4.
        Assert.Equal(3 + 8 + 4, UserData.GetInt("TotalTofu"));
    }

    [Theory]
    [InlineData(Level, false, 2, Level, "")] // below the target: the level again
    [InlineData("world_1_1_10", false, 3, "inst_1", "inst_1")] // every tenth level shows its instructions scene
    [InlineData("world_1_1_10", true, 3, "menu_memory", "inst_1")] // first-generation devices go through the memory scene
    [InlineData("world_3_3_10", false, 5, "menu_fake", "")] // the last level: credits, game complete
    public void TheResultsFrameLeadsOnByTheLevelAndTheResult(string level, bool firstGen, int hit, string next, string fadeLevel)
    {
        // Set before Load so the level already sees the device kind.
        DeviceInfo.IsFirstGen = firstGen;
        Load(level);
        EngineHost.Frames(60); // the fade-in is over
        // Equal hit and multiplier: no x2 bees.
        Finish(hit, 0, hit);
        var old = tn;
        Tap(tn.Frame);
        // old == null uses Unity's check for a destroyed object: the old scene must be gone and
        // the next level loaded within 200 frames.
        Assert.True(EngineHost.RunUntil(() => old == null && Application.loadedLevelName == next, 200));
        Assert.Equal(fadeLevel, UserData.GetString("FadeLevel"));
        // MoveCamera is 1 only when the same level starts again.
        Assert.Equal(next == Level ? 1 : 0, UserData.GetInt("MoveCamera"));
        Assert.Equal(next == "menu_fake" ? 1 : 0, UserData.GetInt("GameComplete"));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// SendMessage calls the named method on every script of the receiver's object, which is how
    /// the tests play the engine's physics callbacks.
    /// </summary>
    static void Send(Component to, string message, object arg) => to.gameObject.SendMessage(message, arg);

    /// <summary>
    /// Compares x and y to three places; z is not checked.
    /// </summary>
    static void Near(float x, float y, Vector3 v)
    {
        Assert.Equal(x, v.x, 3);
        Assert.Equal(y, v.y, 3);
    }

    [Fact]
    public void LevelObjectsBouncePushCountAndBreakUnderTheMonster()
    {
        var am = C<AchievementsManager>("AchievementsManager"); // kept from the boot on: the counters run while it lives
        // One frame before Load lets the manager start ahead of the level.
        am.AchievementPlanePrefab = EngineHost.Prefab(C<Renderer>("popup").gameObject);
        EngineHost.Frame();
        // Declared out here so the extras lambda can set them during Build and the test can read
        // them afterwards.
        Trampolina tramp = null; triggerSpring spring = null; Wind wind = null;
        wall hard = null; WoodBarier wood = null; LastBubble last = null; triggerGravity gravity = null;
        extras = () =>
        {
            tramp = C<Trampolina>("Trampolina");
            tramp.gameObject.AddComponent(typeof(PackedSprite));
            tramp.monster = body.collider;
            spring = C<triggerSpring>("spring");
            wind = C<Wind>("Wind");
            wind.MonsterGO = body;
            wind.Bubble = thrower.Bubble;
            wind.Direction = new Vector3(-50, 0, 0);
            wind.WindHelper = C<WindObject>("leaf", C<Transform>("leaves")).transform.parent.gameObject;
            (hard = C<wall>("wall")).monster = body.collider;
            wood = (WoodBarier)Spr("wood").gameObject.AddComponent(typeof(WoodBarier));
            last = C<LastBubble>("LastBubble");
            last.monster = body.collider;
            last.myBubble = Spr("bubble", last.transform).gameObject;
            last.monsterBubble = C<SphereCollider>("monsterBubble").gameObject;
            last.monsterBubble.collider.isTrigger = true;
            last.monsterBubble.active = false;
            gravity = C<triggerGravity>("gravity");
            C<Rigidbody>("inside", gravity.transform).useGravity = false;
            Spr("sp_Bubble", gravity.transform);
        };
        Load();
        WaitForHud();
        // A launch straight up at full power leaves the body in flight with a dynamic rigidbody
        // before each object acts on it.
        Launch(0, -1.5f);
        var rb = body.rigidbody;
        var monster = body.collider;
        float dt = Time.fixedDeltaTime;

        rb.velocity = new Vector3(4, -8, 0); // falls onto the upright trampoline: sent back up, mirrored
        Send(tramp, "OnTriggerEnter", monster);
        // (4, -8) normalized is (0.4472, -0.8944); with y mirrored this is the expected direction.
        Near(0.4472f, 0.8944f, Vector3.Normalize(rb.velocity));
        Assert.Equal("push", tramp.GetComponent<PackedSprite>().animName);
        Assert.Equal(1, tn.TrampolinaJumps);

        rb.velocity = new Vector3(30, -10, 0); // a spring caps each axis at 20, then pushes 200 across and 300 up per unit
        Send(spring, "OnTriggerEnter", monster);
        // With dt 0.02 the expected velocity is (20 + 80, -10 + 60) = (100, 50).
        Near(20 + 4000 * dt, -10 + 3000 * dt, rb.velocity);

        // From rest, the wind's direction (-50, 0, 0) should leave the body moving only to the
        // left, and the leaf under WindHelper should have moved.
        rb.velocity = Vector3.zero;
        var leaf = wind.WindHelper.GetComponentInChildren<WindObject>().transform;
        var leafAt = leaf.position;
        Send(wind, "OnTriggerEnter", monster);
        EngineHost.Frames(12);
        Assert.True(rb.velocity.x < 0 && rb.velocity.y == 0);
        Assert.NotEqual(leafAt, leaf.position);

        Send(hard, "OnCollisionEnter", new Collision(monster, new Vector3(0, 0.5f, 0))); // too soft to count
        Send(hard, "OnCollisionEnter", new Collision(monster, new Vector3(0, 5, 0)));
        Assert.Equal(1, tn.WallBounceCount);

        // The wood turns to After at once and is destroyed within twelve frames; wood == null uses
        // Unity's destroyed check.
        Send(wood, "OnCollisionEnter", new Collision(monster, new Vector3(0, 5, 0)));
        Assert.Equal("After", wood.GetComponent<PackedSprite>().animName);
        EngineHost.Frames(12);
        Assert.True(wood == null);
        Assert.Equal(1, tn.BrokenWoodCount);

        Send(last, "OnTriggerEnter", monster); // the last bubble becomes the monster's, and solid
        Assert.False(last.myBubble.active);
        Assert.True(last.monsterBubble.active && !last.monsterBubble.collider.isTrigger);

        Send(gravity, "OnTriggerEnter", monster); // the bubble bursts and what it held falls
        Assert.True(gravity.GetComponentInChildren<Rigidbody>().useGravity);
        Assert.False(gravity.transform.Find("sp_Bubble").gameObject.active);
        // Bursting this bubble completes BUBBLE_TROUBLE through the manager made before Load.
        Assert.True(am.IsAchievementCompleted(ACHIEVEMENTS.BUBBLE_TROUBLE));
        EngineHost.Frames(2);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void APortalCarriesTheMonstersGroupAndReopensOnlyAfterItWasLeft()
    {
        // Each portal points at the other through Portal1: a at (-10, 10), b at (15, 30).
        Portal a = null, b = null;
        extras = () =>
        {
            a = C<Portal>("Portal", null, -10, 10);
            (a.Portal1 = b = C<Portal>("Portal", null, 15, 30)).Portal1 = a;
        };
        Load();
        EngineHost.Frame();
        var part = thrower.Monster.GetComponent<BoxCollider>(); // a collider on a child: its whole group travels
        // The child's collider enters a, and the whole body lands on b.
        Send(a, "OnTriggerEnter", part);
        Near(15, 30, body.transform.position);
        // Leaving b starts its closed time. 40 frames of 0.02 s is 0.8 s, still closed; 15 more
        // make 1.1 s, and entering then carries the body back to a.
        Send(b, "OnTriggerExit", part);
        EngineHost.Frames(40, 0.02f);
        Send(b, "OnTriggerEnter", part); // 0.8 s after leaving: still closed
        Near(15, 30, body.transform.position);
        EngineHost.Frames(15, 0.02f);
        Send(b, "OnTriggerEnter", part);
        Near(-10, 10, body.transform.position);

        var bubble = C<SphereCollider>("sp_Bubble", null, 15, 30); // bubbles never travel
        Send(b, "OnTriggerEnter", bubble);
        Near(15, 30, bubble.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MonsterPairTriggersActOnceAndOnlyForTheMonster()
    {
        float dt = Time.fixedDeltaTime;
        // No level is loaded here; each object is made by hand, and one frame lets their scripts
        // start.
        var monster = C<SphereCollider>("Mr Cube");
        var mrb = (Rigidbody)monster.gameObject.AddComponent(typeof(Rigidbody));
        var stone = C<SphereCollider>("stone");
        var mrU = Spr("Mr U", null, 10, 0).transform;
        var box = C<triggerMrUforMrCube>("box", mrU); // Mr U's box: Mr Cube landing in it is thrown up
        box.gameObject.AddComponent(typeof(BoxCollider));
        box.monster = monster;
        box.myself = mrU.gameObject;
        var msBlack = C<Rigidbody>("Ms Black", null, 5, 0);
        var jump = C<triggerMsBlackLevel>("jump", msBlack.transform); // Ms Black jumps away from the monster
        jump.monster = monster;
        jump.myself = msBlack.gameObject;
        Spr("sprite", msBlack.transform);
        var follower = C<Rigidbody>("Ms Black 2", null, -5, 0);
        var go = C<triggerMsBlackforMrU>("go", follower.transform); // follows once the monster moves right or up
        go.monster = monster;
        go.myself = follower.gameObject;
        Spr("sprite", follower.transform);
        EngineHost.Frame();

        // A stone entering the box changes nothing; only the monster's own collider counts.
        mrb.velocity = new Vector3(10, -20, 0);
        Send(box, "OnTriggerEnter", stone);
        Near(10, -20, mrb.velocity);
        Send(box, "OnTriggerEnter", monster);
        // The expected velocity is a tenth of (10, -20) plus 50 * 10000 * dt upward, (1, 9998) at
        // dt 0.02. After that the box is switched off.
        Near(1, -2 + 50 * 10000 * dt, mrb.velocity);
        Assert.Equal("Idle", mrU.GetComponent<PackedSprite>().animName);
        Assert.False(box.gameObject.active);

        // Sent twice, yet the velocity is 10000 * dt on each axis, (200, 200) at dt 0.02, so the
        // jump acts only once. The trigger is then unparented and the sprite flies.
        Send(jump, "OnTriggerEnter", monster);
        Send(jump, "OnTriggerEnter", monster);
        Near(10000 * dt, 10000 * dt, msBlack.velocity);
        Assert.Null(jump.transform.parent);
        Assert.Equal("Fly", msBlack.GetComponentInChildren<PackedSprite>().animName);

        // Moving left and down leaves the follower at rest. (3, 4) sets it off along (0.6, 0.8) at
        // 10000 * dt, and the later (0, 10) does not change that.
        mrb.velocity = new Vector3(-5, -1, 0);
        EngineHost.Frames(3);
        Near(0, 0, follower.velocity);
        mrb.velocity = new Vector3(3, 4, 0);
        EngineHost.Frames(3);
        mrb.velocity = new Vector3(0, 10, 0);
        EngineHost.Frames(3);
        Near(0.6f * 10000 * dt, 0.8f * 10000 * dt, follower.velocity);

        // Ms Smile catches Mr U by the hand and lets go on a hard hit
        var smile = C<triggerMrUforMsSmile>("catch");
        smile.monster = monster;
        smile.monsterBody = mrb;
        smile.mrU = mrU.gameObject;
        smile.myHand = new GameObject("hand") { active = false };
        smile.myJoint = C<HingeJoint>("hinge");
        (smile.jointToBreak = C<FixedJoint>("rope")).connectedBody = mrb;
        var release = C<letGo>("letGo");
        release.mrU = mrU.gameObject;
        release.myJoint = smile.myJoint;
        release.myHand = smile.myHand;
        EngineHost.Frame();
        Send(smile, "OnTriggerEnter", monster);
        Assert.True(smile.myHand.active);
        Assert.Equal(monster.transform, mrU.parent);
        Assert.Equal(mrb, smile.myJoint.connectedBody);
        Assert.Null(smile.jointToBreak.connectedBody);
        // Mr U, a child of the monster since the catch, moves from (10, 0) to (10, 4). The hand
        // sits half way from the monster at (0, 4), at (5, 4).
        monster.transform.position = new Vector3(0, 4, 0);
        EngineHost.Frames(3);
        Near(5, 4, smile.myHand.transform.position); // half way between them, Mr U carried along
        // A 0.5 hit keeps the hold. The 3 hit breaks it: Mr U is unparented, the hinge destroyed
        // and the hand hidden.
        Send(release, "OnCollisionEnter", new Collision(stone, new Vector3(0.5f, 0, 0)));
        Assert.Equal(monster.transform, mrU.parent);
        Send(release, "OnCollisionEnter", new Collision(stone, new Vector3(3, 0, 0)));
        EngineHost.Frame();
        Assert.Null(mrU.parent);
        Assert.True(smile.myJoint == null);
        Assert.False(smile.myHand.active);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheDampenerStopsASlowBodySpinningAfterTwoSecondsUntilItIsFastOrHit()
    {
        // The body carries the dampener. Speed 4 is half the threshold, which puts the threshold
        // at 8.
        var dampener = C<AngularVelocityDampener>("Mr U");
        var rb = (Rigidbody)dampener.gameObject.AddComponent(typeof(Rigidbody));
        rb.angularDrag = 0.5f;
        rb.velocity = new Vector3(4, 0, 0);
        EngineHost.Frames(90, 0.02f);
        Assert.Equal(0.5f, rb.angularDrag); // 1.8 s slow: not yet
        EngineHost.Frames(15, 0.02f);
        // 0.5 + 8 = 8.5.
        Assert.Equal(0.5f + 16 * 0.5f, rb.angularDrag); // half the threshold speed: half the extra drag
        // A collision takes the extra drag off at once.
        Send(dampener, "OnCollisionEnter", new Collision(null, Vector3.zero));
        Assert.Equal(0.5f, rb.angularDrag);
        EngineHost.Frame(0.02f); // still slow: on again at once
        Assert.Equal(8.5f, rb.angularDrag);
        // Speed 9 is above the threshold and turns the extra drag off, and the next slow frame
        // starts the two seconds from zero.
        rb.velocity = new Vector3(9, 0, 0);
        EngineHost.Frame(0.02f);
        Assert.Equal(0.5f, rb.angularDrag);
        rb.velocity = new Vector3(4, 0, 0);
        EngineHost.Frame(0.02f); // slow again: the two seconds start over
        Assert.Equal(0.5f, rb.angularDrag);
    }
}
