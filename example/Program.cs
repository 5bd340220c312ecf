// The example: does the engine's part for one play session, through the game's own classes. It builds the boot scene
// and one level as Unity's scene files would hold them, gives mouse input, tells the jujubees on the flight path that
// the monster entered them (the engine's physics part), steps frames and prints what the game's code computed.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
    const string Level = "world_1_1_01";
    const float LaunchX = 5.9f, LaunchY = 17f; // where the player slides the monster to; its launch height

    static void Main()
    {
        string dataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"))).FullName;
        GameServerStandIn.Start(); // the account client logs in from the boot on
        EngineHost.Reset(dataPath);
        EngineHost.RegisterLevel("bootup_welmeria", BuildBoot);
        EngineHost.RegisterLevel(Level, BuildLevel);
        EngineHost.LoadLevelNow("bootup_welmeria");
        // The account client talks to the server in real time: the welcome screen runs at 60 frames a second meanwhile.
        EngineHost.RunUntil(() => { Thread.Sleep(16); return BrameTra.IsLoggedIn(); }, 600);
        Console.WriteLine("== Boot: account client logged in: " + BrameTra.IsLoggedIn() + " (server has " + GameServerStandIn.Users.Count
            + " user(s)); TotalTofu " + UserData.GetInt("TotalTofu") + "; pressing the sound-done button");
        EngineHost.Click(EngineHost.WorldToScreen(GameObject.Find("SoundDone").transform.position));
        EngineHost.RunUntil(() => Application.loadedLevelName == Level);
        Console.WriteLine("   gift granted: TotalTofu " + UserData.GetInt("TotalTofu") + ", HasGivenFreeTofu " + UserData.GetBoolean("HasGivenFreeTofu")
            + "; level loaded: " + Application.loadedLevelName);

        var target = GameObject.Find("g_TargetNumber").GetComponent<g_TargetNumber>();
        var thrower = GameObject.Find("Mr U").GetComponent<Thrower>();
        EngineHost.RunUntil(() => target.TofuCounter.active); // the camera's intro pan ends, the HUD shows
        Console.WriteLine("== Level " + target.level_number + " (" + Level + "): target " + target.targetNumber + ", awesome "
            + target.AwesomeNumber + ", time limit " + target.TimeLimit + " s, next " + target.NextLevelName);

        // Slide the bubble to the right, then pull the monster back down-left and let go.
        Drag(thrower.transform.position + new Vector3(1.8f, 0, 0), new Vector3(LaunchX + 1.8f, LaunchY, 0));
        Console.WriteLine("   slid the monster to x " + thrower.transform.position.x.ToString("0.00"));
        Drag(thrower.Monster.transform.position, new Vector3(LaunchX - 1, LaunchY - 1, 0));
        EngineHost.Frames(3);
        var impulse = (Vector2)typeof(Thrower).GetField("launch_Impulse", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(thrower);
        Console.WriteLine("   launched: impulse (" + impulse.x.ToString("0.00") + ", " + impulse.y.ToString("0.00") + "), shots so far " + target.ShootCount);

        // The engine's physics: the monster flies through the jujubees on its path, then comes to rest.
        var monsterCollider = thrower.Monster.GetComponent<BoxCollider>();
        foreach (var jujubee in GameObject.FindGameObjectsWithTag("tofu")) { EngineHost.Frames(15); jujubee.SendMessage("OnTriggerEnter", monsterCollider); }
        EngineHost.Frames(15);
        thrower.rigidbody.Sleep();
        EngineHost.RunUntil(() => target.Frame.active);
        EngineHost.Frames(120); // the results frame counts its numbers in

        Vector3 record = UserData.GetVector3(Level), next = UserData.GetVector3(target.NextLevelName);
        Console.WriteLine("== Results frame");
        Console.WriteLine("   jujubees hit " + target.LocalTofuCounter + " of " + target.AllTofusNumber + " (x2 jujubees " + target.LocalFatTofuCounter
            + "), with multipliers " + target.MultiTofuCounter + ", flight time " + target.timer.ToString("0.00") + " s");
        Console.WriteLine("   score " + target.points_score.score + " = jujubees " + target.tofu_score.score + " + time " + target.time_score.score
            + "; stars " + target.MarkObject.animName);
        Console.WriteLine("   saved level record (unlocked, rank, best score): " + record + "; next level unlocked: " + (next.x == 1));
        Console.WriteLine("   TotalTofu " + UserData.GetInt("TotalTofu") + ", TotalScore " + UserData.GetInt("TotalScore"));
        Console.WriteLine("   errors in the game's scripts: " + EngineHost.Exceptions.Count);

        GameServerStandIn.Stop();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    // Mouse press at one world point, move to another, release there (a frame each).
    static void Drag(Vector3 from, Vector3 to)
    {
        EngineHost.MouseDown(EngineHost.WorldToScreen(from)); EngineHost.Frame();
        EngineHost.MouseMove(EngineHost.WorldToScreen(to)); EngineHost.Frame();
        EngineHost.MouseUp(EngineHost.WorldToScreen(to)); EngineHost.Frame();
    }

    static void BuildBoot()
    {
        MainCamera(0, 0, 10);
        Add<BrameTra>(Obj("BrameTra"));
        Add<AchievementsManager>(Obj("AchievementsManager")).AchievementPlanePrefab = EngineHost.Prefab(WithRenderer(Obj("AchievementPlane")));
        var boot = Add<Bootup_WELMERIA>(Obj("Bootup"));
        boot.SoundDoneButton = Button<button_bootup_welmeria_sounddone>("SoundDone", 0, 0);
        boot.SoundChangeButton = Button<button_sound>("Sound", 6, -6);
        boot.FaceBookButton = Button<button_generic_tap>("Facebook", -6, -6);
        boot.TwitterButton = Button<button_generic_tap>("Twitter", -3, -6);
        Add<button_followup_social>(boot.FaceBookButton.gameObject).isFacebookButton = true;
        Add<button_followup_social>(boot.TwitterButton.gameObject).isTwitterButton = true;
        var loading = boot.LoadLevelScreens = Add<LoadLevelWithLoadingScreen>(Obj("LoadingScreens"));
        loading.LevelToLoad = Level; loading.AutoBegin = false; // the welcome screen begins it
        loading.Images = new[] { Sprite("Splash") }; loading.ImageDisplayTimes = new[] { 1f };
        loading.ImageFadeOutTimes = new[] { 0.5f }; loading.ImageSkippable = new[] { false };
    }

    static void BuildLevel()
    {
        var cam = MainCamera(3, 21, 20);
        Add<DynamicLayout_Camera>(cam.gameObject);
        Add<SceneManager>(Obj("SceneManager")); Add<InputManager>(Obj("InputManager"));
        Add<BoxCollider>(Obj("invisiblefloor", null, 3, 5)).size = new Vector3(100, 1, 1);
        var fade = Add<FadeInOut>(Obj("Fade_Graphics")); fade.Dot_Pixel = Sprite("Dot_Pixel", fade.gameObject);

        // The monster: the thrower's body, the monster sprite with its collider, the bubble to slide it by, the crosshair.
        var mrU = Obj("Mr U", null, 2.9f, LaunchY);
        Add<Rigidbody>(mrU); var thrower = Add<Thrower>(mrU);
        thrower.Monster = Obj("Monster", mrU);
        Add<BoxCollider>(thrower.Monster).size = new Vector3(2, 2, 1); Add<PackedSprite>(thrower.Monster);
        thrower.Bubble = Obj("Bubble", mrU);
        Add<SphereCollider>(thrower.Bubble).radius = 2.5f;
        thrower.Celownik = Sprite("Celownik", mrU); thrower.Cien = Obj("Cien", mrU);
        Add<AwakeCamera>(cam.gameObject).mrU = mrU;

        // The level's HUD and results frame, as g_TargetNumber's fields name them.
        var g = Obj("g_TargetNumber"); var t = Add<g_TargetNumber>(g);
        t.NextLevelButton = Boingy("NextLevelButton").gameObject; t.RetryButton = Boingy("RetryButton").gameObject;
        t.OkButton = Sprite("OkButton").gameObject; t.BackToMenu = Sprite("BackToMenu").gameObject;
        t.Frame = Boingy("Frame").gameObject; t.TofuCounter = Boingy("TofuCounter").gameObject;
        t.HighScoreCounter = Boingy("HighScoreCounter").gameObject; t.LevelDone = Boingy("LevelDone").gameObject;
        t.NapisObject = Boingy("Napis"); t.NewHighScore = Boingy("NewHighScore");
        t.MarkObject = Sprite("Mark", t.Frame);
        t.HighScoreMark = t.highscoremark = Sprite("HighScoreMark", t.HighScoreCounter);
        t.tofu_counter2 = Counter("TofuCount", t.TofuCounter); t.highscore_counter1 = Counter("HighScore", t.HighScoreCounter);
        t.time_score = Counter("TimeScore", t.Frame); t.tofu_score = Counter("TofuScore", t.Frame);
        t.tofu_count1 = Counter("TofuHit", t.Frame); t.tofu_count2 = Counter("TofuAll", t.Frame);
        t.points_score = Counter("Points", t.Frame); t.level_number_m = Counter("LevelNumber", t.Frame);
        Button<button_generic_tap>("SendToFacebook", -40, 0);
        var arrow = Boingy("PreviousLaunchIndicator");
        Add<PreviousLaunchIndicator>(arrow.gameObject).ArrowSprite = arrow;
        t.PreviousLaunchIndicatorPrefab = EngineHost.Prefab(arrow.gameObject);

        // The hint manager beside it: hint markers, the hint menu with its three buttons, the menu's toggle button.
        var hints = Add<HintMgr>(g);
        var hint = Add<HintIndicator>(Obj("Hint"));
        hint.hintPosition = Add<HintIndicatorComponent>(Sprite("Position", hint.gameObject).gameObject);
        Add<HintIndicatorPosition>(hint.hintPosition.gameObject);
        hint.hintAngle = Add<HintIndicatorComponent>(Sprite("Angle", hint.gameObject).gameObject);
        hints.HintPrefab = EngineHost.Prefab(hint.gameObject);
        var menuButton = Add<HintMenuButton>(Obj("HintMenuButton"));
        menuButton.TextCost = Text(menuButton.gameObject); menuButton.Background = Sprite("Background", menuButton.gameObject);
        var menu = Add<HintMenu>(Obj("HintMenu"));
        menu.HintButtonPrefab = EngineHost.Prefab(menuButton.gameObject);
        menu.ButtonLocationHint1 = Obj("Hint1", menu.gameObject); menu.ButtonLocationHint2 = Obj("Hint2", menu.gameObject);
        menu.ButtonLocationHint3 = Obj("Hint3", menu.gameObject); menu.Text = Text(menu.gameObject);
        menu.Background = Sprite("Background", menu.gameObject); menu.BuyHintGfx = Sprite("BuyHint", menu.gameObject);
        (menu.SelectButton = Button<button_generic_tap>("Select", 0, 0)).transform.parent = menu.transform;
        (menu.CloseButton = Button<button_generic_tap>("Close", 0, 0)).transform.parent = menu.transform;
        hints.HintMenuPrefab = EngineHost.Prefab(menu.gameObject); hints.HintMenuLocation = Obj("HintMenuLocation");
        hints.MenuToggleButton = Button<button_generic_toggle>("HintButton", -40, 10);

        // A few jujubees up along the flight path; the second one doubles.
        for (int k = 1; k <= 4; k++)
        {
            var jujubee = Obj("jujubee" + k, null, LaunchX + 3 * k, LaunchY + 3 * k);
            jujubee.tag = "tofu";
            var c = Add<ColliderObj>(jujubee); c.Packed = Sprite("sprite", jujubee);
            if (k == 2) { c.ScoreMultiplier = 2; c.Xx = Boingy("x2", jujubee); }
        }
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        if (parent) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();
    static GameObject WithRenderer(GameObject g) { Add<Renderer>(g); return g; }
    static PackedSprite Sprite(string name, GameObject parent = null) => Add<PackedSprite>(Obj(name, parent));
    static TextMesh Text(GameObject parent) => Add<TextMesh>(WithRenderer(Obj("Text", parent)));
    static Score_Manager Counter(string name, GameObject parent) => Add<Score_Manager>(Obj(name, parent));

    // A sprite with the squash-and-stretch the game plays on it.
    static PackedSprite Boingy(string name, GameObject parent = null)
    {
        var s = Sprite(name, parent);
        var boing = Add<SquashStretch>(s.gameObject); boing.Sprite = s.gameObject; boing.Wychylenie = 0.2f;
        return s;
    }

    static Camera MainCamera(float x, float y, float size)
    {
        var g = Obj("Main Camera", null, x, y); g.tag = "MainCamera";
        g.transform.position = new Vector3(x, y, -100); // behind the monster's deep collider, so mouse rays hit it
        var cam = Add<Camera>(g);
        cam.orthographic = true; cam.orthographicSize = size;
        return cam;
    }

    // A button script on an object with a collider to touch and a sprite, set in its hitObject and sprite fields.
    static T Button<T>(string name, float x, float y) where T : MonoBehaviour
    {
        var g = Obj(name, null, x, y);
        Add<BoxCollider>(g); var button = Add<T>(g);
        typeof(T).GetField("hitObject").SetValue(button, g);
        typeof(T).GetField("sprite").SetValue(button, Add<PackedSprite>(g));
        return button;
    }
}
