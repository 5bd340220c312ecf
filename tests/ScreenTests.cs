/*
 * Tests screen-level game components, each building its scene from bare GameObjects, stepping the
 * engine through EngineHost frames and then checking component state, UserData values and the
 * platform calls recorded on static lists. The helpers at the top create single components (Add),
 * parent sprites (Spr), assemble the fade object (Fade), write private statics by reflection
 * (SetStatic) and record callbacks (Calls). Static state such as SoundManager flags, debug
 * switches and the rating and video lists lives outside any one test, so the tests that depend on
 * it reset it first. Most tests end by checking that the engine recorded no exceptions while they
 * ran.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14 (sound), 15 (debug menu), 16 (screen adaptation), 17 (app rating), 18 (fades and movies),
/// 20 (decorations) and 21 (counter and popups).</summary>
public class ScreenTests : GameTest
{
    /// <summary>A callable handed to the game's widgets; keeps the first argument of every call.</summary>
    class Calls : ICallable
    {
        /// <summary>
        /// Holds the first argument of each call, in call order; a call with no arguments records
        /// null, so it still counts.
        /// </summary>
        public readonly List<object> got = new List<object>();
        /// <summary>
        /// One-shot action that runs after the argument is recorded and is then cleared, so the
        /// next call does not repeat it; the popup test uses it to open a second popup from inside
        /// an answer.
        /// </summary>
        public System.Action then;
        /// <summary>
        /// Always returns null, so the widget under test gets no value back from its callback.
        /// </summary>
        public object Call(object[] args) { got.Add(args.Length > 0 ? args[0] : null); then?.Invoke(); then = null; return null; }
    }

    /// <summary>
    /// Looks the field up by its exact name whatever its visibility, so names such as isInitiliazed
    /// must be spelled as the field is; an unknown name gives a null FieldInfo and SetValue then
    /// throws.
    /// </summary>
    static void SetStatic(System.Type type, string field, object value) =>
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).SetValue(null, value);

    /// <summary>
    /// Each call makes a new GameObject holding just this one component; the cast is needed because
    /// AddComponent(Type) returns a plain Component.
    /// </summary>
    static T Add<T>(string name) where T : Component => (T)new GameObject(name).AddComponent(typeof(T));

    static PackedSprite Spr(string name, GameObject parent)
    {
        var sprite = Add<PackedSprite>(name);
        // Parenting keeps the sprite under the fade object, so it moves with it.
        sprite.transform.parent = parent.transform;
        return sprite;
    }

    /// <summary>The "Fade_Graphics" object of every screen: FadeInOut with its dot, loading text and tip sprites.</summary>
    static FadeInOut Fade(bool autoStart)
    {
        var fade = Add<FadeInOut>("Fade_Graphics");
        // True lets the fade start by itself when the scene runs; false leaves it idle until the
        // test calls BlackToTutorial.
        fade.AutoStart = autoStart;
        fade.Dot_Pixel = Spr("Dot_Pixel", fade.gameObject);
        fade.Loading_Tex = Spr("Loading_Tex", fade.gameObject);
        fade.Tip = Spr("Tip", fade.gameObject);
        return fade;
    }

    [Fact]
    public void Sound_ButtonSwitchesMusicAndPooledSoundsOffAndOn()
    {
        // Clearing the flag makes this test build its own source pool even if an earlier test
        // already built one; the enabled flag makes the button start in its On state.
        SetStatic(typeof(SoundManager), "isInitiliazed", false); // the pool is made once per run of the game
        SetStatic(typeof(SoundManager), "isSoundEnabled", true);
        MainCamera();
        var music = Add<GameMusicInit>("Music");
        music.MusicClip = new AudioClip { name = "theme", length = 30 };
        music.theVolume = 0.6f;
        var button = Button<button_sound>("Sound", Vector3.zero);
        // One frame lets GameMusicInit start its clip on the music source at the given volume.
        EngineHost.Frame();
        // The object name ends with a space, and Find needs the exact name.
        var musicSource = GameObject.Find("SoundManager Music Source ").GetComponent<AudioSource>();
        Assert.True(musicSource.isPlaying);
        Assert.Equal(("theme", 0.6f), (musicSource.clip.name, musicSource.volume));
        Assert.Equal("On_Unpush", button.sprite.animName);

        var pop = new AudioClip { name = "pop", length = 1 };
        // Nine sounds go to a pool of eight; the check below only needs all eight sources to be
        // busy.
        for (int i = 0; i < 9; i++) SoundManager.PlayOnce(pop, 0.8f); // eight sources: the ninth sound is dropped
        var pool = Enumerable.Range(0, 8).Select(i => GameObject.Find("SoundManager AudioSource " + i).GetComponent<AudioSource>()).ToList();
        Assert.All(pool, s => Assert.True(s.isPlaying));

        // Each tap flips the global sound flag, swaps the button sprite and mutes or unmutes the
        // pooled sources and the music source together.
        Tap(button.gameObject);
        Assert.False(SoundManager.IsSoundEnabled());
        Assert.Equal("Off_Unpush", button.sprite.animName);
        Assert.All(pool.Append(musicSource), s => Assert.True(s.mute));
        Assert.True(musicSource.isPlaying); // muted, not stopped
        Tap(button.gameObject);
        Assert.True(SoundManager.IsSoundEnabled());
        Assert.All(pool.Append(musicSource), s => Assert.False(s.mute));

        EngineHost.LoadLevelNow("world_1_1_menu"); // the sources live through level loads
        EngineHost.Frames(60);
        // The first operand uses Unity's object truthiness, so a destroyed source fails here
        // rather than throwing on isPlaying.
        Assert.True(musicSource && musicSource.isPlaying);
        SoundManager.PlayOnce(pop, 0.3f, 1.5f); // the one-shots are over: a source is free again
        // Source 0 is the one reused, and it takes the new volume and pitch from this call.
        Assert.Equal((true, 0.3f, 1.5f), (pool[0].isPlaying, pool[0].volume, pool[0].pitch));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Debug_MenuTogglesSwitchesAndOverlayShowsFpsAndLastLogs()
    {
        // Android with a touch device selects the two-finger toggle that ToggleMenu drives.
        Application.platform = RuntimePlatform.Android;
        DeviceInfo.IsTouchDevice = true;
        // All four switches start off, so each row tap must be the thing that turns one on.
        GameDebug.ShowDebugText = GameDebug.ShowFPS = GameDebug.EarnJujubeesOnMenuOpen = GameDebug.UnlockAllLevels = false;
        GameDebugText.Hide(false);
        var menu = new GameObject("DebugMenu");
        var menuText = (GUIText)menu.AddComponent(typeof(GUIText));
        menu.AddComponent(typeof(GameDebugMenu));
        menu.transform.position = new Vector3(0, 1, 0); // GUIText at the top of the screen
        var overlay = new GameObject("DebugText");
        var text = (GUIText)overlay.AddComponent(typeof(GUIText));
        overlay.AddComponent(typeof(GameDebugText));
        Add<FramesPerSecond>("FPS");
        EngineHost.Frame();

        void ToggleMenu() // two fingers on Android; it toggles when the second lifts
        {
            // One finger held and one lifted in the same frame.
            EngineHost.SetTouches(new Touch { phase = TouchPhase.Stationary }, new Touch { phase = TouchPhase.Ended });
            EngineHost.Frame();
        }
        void TapRow(int row) // rows are 32 pixels high on a small screen
        {
            // Rows count down from the top of a 320-pixel-high screen and the tap hits a row's
            // middle: row 0 at y = 320 - 0 - 16 = 304, row 1 at 272, row 4 at 176.
            EngineHost.MouseUp(new Vector3(100, 320 - 32 * row - 16, 0));
            EngineHost.Frame();
        }
        ToggleMenu();
        Assert.True(GameDebugMenu.IsDebugMenuActive());
        Assert.StartsWith("_Show Debug Text\n\n_Show FPS", menuText.text);
        // Rows 0, 1 and 4 turn on ShowDebugText, ShowFPS and EarnJujubeesOnMenuOpen;
        // UnlockAllLevels is not tapped and stays off.
        TapRow(0);
        TapRow(1);
        TapRow(4);
        Assert.True(GameDebug.ShowDebugText && GameDebug.ShowFPS && GameDebug.EarnJujubeesOnMenuOpen);
        Assert.False(GameDebug.UnlockAllLevels);
        ToggleMenu();
        Assert.False(GameDebugMenu.IsDebugMenuActive());
        // A closed menu leaves its GUIText empty.
        Assert.Equal("", menuText.text);
        // Opening the menu again with EarnJujubeesOnMenuOpen on credits tofu, checked as a
        // TotalTofu of 10000.
        ToggleMenu();
        ToggleMenu();
        Assert.Equal(10000, UserData.GetInt("TotalTofu"));

        // Seven messages are logged but the overlay shows only five.
        for (int i = 1; i <= 7; i++) GameDebugText.Log("m" + i);
        // Runs up to 60 frames until the FPS counter reports 60 in the overlay.
        Assert.True(EngineHost.RunUntil(() => text.text.Contains("FPS: 60"), 60));
        Assert.EndsWith("---------\nm3\nm4\nm5\nm6\nm7", text.text); // the five newest logs, oldest first
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Screen_DeviceGetsItsQualityPlacementOrientationAndLayout()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        // A first-generation iPhone 3G with Game Center available selects the 3G quality field and
        // shows the Game Center button.
        iPhoneSettings.generation = iPhoneGeneration.iPhone3G;
        DeviceInfo.IsFirstGen = true;
        GameCenterBinding.isAvailable = true;
        // Resetting both statics makes the adjuster initialise again and start its keyboard push
        // count at zero.
        SetStatic(typeof(ScreenOrientationAdjuster), "isInitialized", false);
        SetStatic(typeof(ScreenOrientationAdjuster), "keyboardHackStack", 0);
        var cam = MainCamera();
        ((DynamicLayout_Camera)cam.gameObject.AddComponent(typeof(DynamicLayout_Camera))).Dynamic = true;
        var top = Add<DynamicLayout_ScreenElement>("Title").transform;
        top.position = new Vector3(0, 8, 0);
        var bottom = Add<DynamicLayout_ScreenElement>("Buttons").transform;
        bottom.position = new Vector3(0, -8, 0);
        // Only the 3G quality is set, so Fastest can come from no other field.
        Add<DeviceQualitySetup>("Quality").Quality_iPhone3G = QualityLevel.Fastest;
        var gameCenter = new GameObject("GameCenterButton");
        gameCenter.transform.position = new Vector3(5, 6, 0);
        // SetButtonPosition moves myButton to the given y; only y is checked.
        var placement = Add<SetButtonPosition>("Placement");
        placement.myButton = gameCenter;
        placement.myYPos = -7;
        Add<ScreenOrientationAdjuster>("Orientation");
        EngineHost.Frame();
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Assert.Equal(-7f, gameCenter.transform.position.y);
        // At the 3:2 base the camera keeps size 10, so the title at y 8 sits 2 units under the top
        // edge.
        Assert.Equal((10f, 8f), (cam.orthographicSize, top.position.y)); // 3:2 is the base layout

        Screen.width = 1024; // the view resized to 4:3: the width stays, elements keep their distance from the edge
        Screen.height = 768;
        EngineHost.Frame();
        // Height over width goes from 2/3 to 3/4, so the size grows by 0.75 / 0.6667: 10 × 1.125 =
        // 11.25.
        Assert.Equal(11.25f, cam.orthographicSize, 3);
        // The title keeps its 2-unit gap from the new top edge: 11.25 - 2 = 9.25, and the bottom
        // buttons mirror it at -9.25.
        Assert.Equal(9.25f, top.position.y, 3);
        Assert.Equal(-9.25f, bottom.position.y, 3);

        Input.deviceOrientation = DeviceOrientation.LandscapeRight;
        // 32 frames give the adjuster time to pick up the device orientation and turn the screen.
        EngineHost.Frames(32);
        Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
        // Pushes and pops nest: after two pushes and one pop the hack is still on, and only the
        // second pop turns it off.
        ScreenOrientationAdjuster.PushKeyboardHack();
        ScreenOrientationAdjuster.PushKeyboardHack();
        ScreenOrientationAdjuster.PopKeyboardHack();
        Assert.True(NordeniaSystemUtils.keyboardRotationHack && iPhoneKeyboard.autorotateToLandscapeRight);
        ScreenOrientationAdjuster.PopKeyboardHack();
        Assert.False(NordeniaSystemUtils.keyboardRotationHack || iPhoneKeyboard.autorotateToLandscapeRight);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Screen_QualityLevelFollowsPlatformAndScreenWidth()
    {
        // Each call adds a new setup component and first sets the level to Beautiful, so a
        // Beautiful result means nothing changed it.
        QualityLevel Chosen(RuntimePlatform platform, int width)
        {
            Application.platform = platform;
            Screen.width = width;
            QualitySettings.currentLevel = QualityLevel.Beautiful;
            var setup = Add<DeviceQualitySetup>("Quality");
            setup.Quality_Default = QualityLevel.Fastest;
            setup.Quality_DefaultHD = QualityLevel.Fast;
            setup.Quality_Android = QualityLevel.Simple;
            setup.Quality_AndroidHD = QualityLevel.Fantastic;
            EngineHost.Frame();
            return QualitySettings.currentLevel;
        }
        Assert.Equal(QualityLevel.Fastest, Chosen(RuntimePlatform.IPhonePlayer, 480)); // an iOS device not listed
        // An iPhone at 960 wide takes the HD default and at 480 the plain one; for Android the
        // split lies between 512 and 800.
        Assert.Equal(QualityLevel.Fast, Chosen(RuntimePlatform.IPhonePlayer, 960));
        Assert.Equal(QualityLevel.Simple, Chosen(RuntimePlatform.Android, 512));
        Assert.Equal(QualityLevel.Fantastic, Chosen(RuntimePlatform.Android, 800));
        Assert.Equal(QualityLevel.Beautiful, Chosen(RuntimePlatform.OSXEditor, 800)); // the editor keeps its own

        Screen.width = 480; // a small screen steps an HD scene down
        QualitySettings.currentLevel = QualityLevel.Good;
        // With IsFullHD left as created, a 480-wide screen takes Good down to Simple.
        Add<HDQualityConfig>("HD");
        EngineHost.Frame();
        Assert.Equal(QualityLevel.Simple, QualitySettings.currentLevel);
        Add<HDQualityConfig>("SD").IsFullHD = false;
        EngineHost.Frame();
        Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
    }

    [Fact]
    public void AppRating_WorldMenuAsksForARatingFiveHoursAfterTheFirstVisit()
    {
        Application.platform = RuntimePlatform.Android;
        NordeniaSystemUtils.ratingDialogs.Clear();
        // Each load of this level builds a self-starting fade in it.
        EngineHost.RegisterLevel("world_1_3_menu", () => Fade(true));
        // Taken before the load, so the stored time minus now is 18000 seconds, five hours, plus a
        // little slack.
        long now = Utils.GetTimeStamp();
        EngineHost.LoadLevelNow("world_1_3_menu");
        Assert.Empty(NordeniaSystemUtils.ratingDialogs); // the first visit starts the timer
        Assert.InRange(UserData.GetInt("RateApp_NextTimeToAsk") - now, 18000, 18010);
        EngineHost.LoadLevelNow("world_1_3_menu");
        Assert.Empty(NordeniaSystemUtils.ratingDialogs);

        // A stored time one second in the past makes the next menu visit due to ask.
        UserData.SetInt("RateApp_NextTimeToAsk", (int)now - 1); // five hours later
        EngineHost.LoadLevelNow("world_1_3_menu");
        Assert.Equal(new[] { "market://details?id=YOUR_ANDROID_PACKAGE_NAME" }, NordeniaSystemUtils.ratingDialogs);
        Assert.Equal("1.0", UserData.GetString("RateApp_LastBuildVersion"));
        // Once asked, the next ask is set 79200 seconds, 22 hours, later.
        Assert.InRange(UserData.GetInt("RateApp_NextTimeToAsk") - now, 79200, 79210);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AppRating_AnswerBuildAndPlatformDecideWhetherToAskAgain()
    {
        NordeniaSystemUtils.ratingDialogs.Clear();
        void AskWhenDue(NordeniaSystemUtils.AppRatingResponse lastAnswer)
        {
            NordeniaSystemUtils.lastAppRatingResponse = lastAnswer;
            // A stored time of 1 is always in the past, so only the answer, the build and the
            // platform decide.
            UserData.SetInt("RateApp_NextTimeToAsk", 1);
            AppRating.DisplayDialogIfAppropriate();
        }
        AskWhenDue(NordeniaSystemUtils.AppRatingResponse.NoAnswer); // a desktop player has no store to rate in
        Assert.Empty(NordeniaSystemUtils.ratingDialogs);
        Application.platform = RuntimePlatform.IPhonePlayer;
        AskWhenDue(NordeniaSystemUtils.AppRatingResponse.NoAnswer);
        Assert.StartsWith("itms-apps://", Assert.Single(NordeniaSystemUtils.ratingDialogs));
        // A later answer for the same build adds no dialog; the Single check below covers both
        // this call and the next.
        AskWhenDue(NordeniaSystemUtils.AppRatingResponse.Later); // answered for this build
        NordeniaSystemUtils.buildVersion = "1.1";
        AskWhenDue(NordeniaSystemUtils.AppRatingResponse.Never); // never, even for a new build
        Assert.Single(NordeniaSystemUtils.ratingDialogs);
        // With the build now 1.1, a later answer asks again and stores the new build version.
        AskWhenDue(NordeniaSystemUtils.AppRatingResponse.Later); // a new build asks again
        Assert.Equal(2, NordeniaSystemUtils.ratingDialogs.Count);
        Assert.Equal("1.1", UserData.GetString("RateApp_LastBuildVersion"));
    }

    [Fact]
    public void Fades_FadeInThenButtonsPlayTheTutorialAndFadeOutToWallpapers()
    {
        DeviceInfo.IsFirstGen = true; // these devices get the animated fade
        NordeniaSystemUtils.videos.Clear();
        MainCamera();
        var fade = Fade(true);
        var tutorial = Button<button_tutorial>("Tutorial", new Vector3(-4, 0, 0));
        var wallpaper = Button<button_wallpaper>("Wallpaper", new Vector3(4, 0, 0));
        // After ten frames the dot is still mostly opaque while the tip has already faded further.
        EngineHost.Frames(10);
        Assert.InRange(fade.Dot_Pixel.color.a, 0.6f, 0.8f);
        Assert.True(fade.Tip.color.a < fade.Dot_Pixel.color.a); // the tip and loading text clear first
        Assert.Equal("1", fade.Tip.animName);
        // Allows up to 40 more frames for the fade-in to finish and hide the dot.
        Assert.True(EngineHost.RunUntil(() => fade.Dot_Pixel.IsHidden(), 40));

        Tap(tutorial.gameObject);
        Assert.Equal(new[] { "tutorial.mp4" }, NordeniaSystemUtils.videos);
        // The wallpaper button starts a fade-out before it loads its level, so the dot shows again
        // and a new tip is picked and stored under Tip.
        Tap(wallpaper.gameObject);
        EngineHost.Frames(10);
        Assert.False(fade.Dot_Pixel.IsHidden());
        Assert.InRange(fade.Dot_Pixel.color.a, 0.2f, 0.9f);
        Assert.Equal(UserData.GetInt("Tip").ToString(), fade.Tip.animName); // a new tip for the next screen
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_wallpapers", 30));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Fades_TutorialFadeParksTheTargetAndBackFadeLoadsItsButtonsLevel()
    {
        NordeniaSystemUtils.videos.Clear();
        var fade = Fade(false);
        fade.LoadLevelName = "world_1_1_01";
        EngineHost.Frame();
        // Loads menu_memory within five frames, plays the tutorial video and stores LoadLevelName
        // under FadeLevel for later.
        fade.BlackToTutorial();
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_memory", 5));
        Assert.Equal(new[] { "tutorial.mp4" }, NordeniaSystemUtils.videos);
        Assert.Equal("world_1_1_01", UserData.GetString("FadeLevel"));

        var back = Button<button_back>("Back", Vector3.zero);
        back.levelToLoad = "menu_main";
        var backFade = Add<button_back_fade>("BackFade");
        backFade.target = back;
        EngineHost.Frames(30);
        // Alpha starts at 1 and falls 0.3 a second; 30 frames at 60 per second are half a second,
        // so 1 - 0.3 × 0.5 = 0.85.
        Assert.Equal(0.85f, backFade.alpha, 2); // fades in at fadeSpeed, 0.3 a second
        // The remaining 0.85 takes about 2.83 seconds, inside the 180 frames allowed.
        Assert.True(EngineHost.RunUntil(() => backFade.alpha == 0, 180));
        backFade.fadeOut();
        // fadeOut ends by loading the target button's levelToLoad.
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_main", 210));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Decorations_MoveWithTimeAndTilt()
    {
        var clouds = Add<Clouds>("Clouds");
        clouds.sprite = (Sprite)clouds.gameObject.AddComponent(typeof(Sprite));
        clouds.sprite.lowerLeftPixel = new Vector2(100, 50);
        // At 20 pixels a second for one second the sprite's x goes from 100 to 80; y is untouched.
        clouds.scroll_speed = 20;
        var tofu = Add<MenuTofu>("Tofu");
        tofu.transform.position = new Vector3(2, 3, 0);
        // The tofu bobs only in y and stays within 0.5 of its start, so x stays 2.
        tofu.change = 0.5f;
        var portal = Add<PortalSegmentRotator>("Portal");
        var segments = Enumerable.Range(1, 6).Select(i => new GameObject("segment" + i)).ToArray();
        (portal.segment1, portal.segment2, portal.segment3, portal.segment4, portal.segment5, portal.segment6) =
            (segments[0], segments[1], segments[2], segments[3], segments[4], segments[5]);
        var paralax = Add<ParalaxMgr>("Paralax");
        paralax.Background = new GameObject("Sky");
        var near = new GameObject("Bush");
        near.transform.position = new Vector3(1, 1, 0);
        paralax.ParalaxObjects_Near = new[] { near };
        paralax.ParalaxObjects_Far = new[] { new GameObject("Hills") };
        paralax.object_start_Near = new Vector3[1];
        paralax.object_start_Far = new Vector3[1];
        var lava = Add<AnimatedTextureUV>("Lava");
        lava.gameObject.AddComponent(typeof(Renderer));
        lava.sprite = (PackedSprite)lava.gameObject.AddComponent(typeof(PackedSprite));
        Input.acceleration = new Vector3(0, 1.5f, 0.25f); // device tilted

        var bob = new List<float>();
        for (int i = 0; i < 100; i++) // one second
        {
            // 100 frames of 0.01 seconds make exactly one second.
            EngineHost.Frame(0.01f);
            bob.Add(tofu.transform.position.y);
        }
        Assert.Equal(80f, clouds.sprite.lowerLeftPixel.x, 3);
        Assert.Equal(50f, clouds.sprite.lowerLeftPixel.y);
        Assert.Equal(2f, tofu.transform.position.x);
        Assert.InRange(bob.Min(), 2.5f, 3.5f);
        Assert.InRange(bob.Max(), 2.5f, 3.5f);
        Assert.True(bob.Max() - bob.Min() > 0.05f);
        Assert.Equal(new[] { 60f, 120f, 120f, 180f, 180f, 180f }, segments.Select(s => (float)System.Math.Round(s.transform.eulerAngles.z)));
        // Background and far layers move with the tilt, near ones against it, each capped on the positive side.
        (double, double) XY(GameObject g) => (System.Math.Round(g.transform.position.x, 3), System.Math.Round(g.transform.position.y, 3));
        Assert.Equal((10, 8.5), XY(paralax.Background));
        Assert.Equal((8, 8.75), XY(near));
        Assert.Equal((9, 8.25), XY(paralax.ParalaxObjects_Far[0]));
        Assert.Equal(100f, lava.renderer.material.mainTextureOffset.x);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Counter_ShowsDigitsTakesDragsAndSpins()
    {
        MainCamera();
        var digit = new GameObject("digit");
        digit.AddComponent(typeof(PackedSprite));
        // The digit object becomes the prefab the counter copies for each of its places.
        EngineHost.Prefab(digit);
        var counter = Add<counter_generic>("Counter");
        counter.NumberPrefab = digit;
        // Four places 2 units apart, starting at x 3.
        counter.NumberOfDigits = 4;
        counter.NumberSpacing = 2;
        counter.NumbersStart = new Vector3(3, 0, 0);
        counter.AllowUserInput = true;
        counter.UserInputScrollHeight = 2;
        var changes = new Calls();
        counter.SetDelegate(changes);
        EngineHost.Frame();
        var digits = counter.GetComponentsInChildren<PackedSprite>(); // the ones first, each further left
        // Reverses the children so the leftmost place comes first, as the number is read.
        string Shown() => string.Concat(digits.Reverse().Select(d => d.animName));
        counter.SetNumber(4721, 0);
        Assert.Equal("4721", Shown());

        void Drag(int place, float dy)
        {
            // The drag starts on the place's screen position and ends dy pixels above or below it.
            var at = EngineHost.WorldToScreen(digits[place].transform.position);
            EngineHost.MouseDown(at);
            EngineHost.Frame();
            EngineHost.MouseUp(at + new Vector3(0, dy, 0));
            EngineHost.Frame();
        }
        Drag(1, 20); // up: the tens go 2 -> 3
        Drag(3, -20); // down: the thousands go 4 -> 3
        Assert.Equal("3731", Shown());
        // The delegate gets the whole new number after each drag, not the changed place.
        Assert.Equal(new object[] { 4731, 3731 }, changes.got);

        EngineHost.Frames(10);
        // While spinning, each of the four places shows the frame named "10".
        counter.SetNumber(58, 0.1f); // digits spin, then stop one by one from the right
        Assert.Equal("10101010", Shown());
        // Each pair of 0.11-second frames stops two more places, counting from the right.
        EngineHost.Frames(2, 0.11f);
        Assert.Equal("101058", Shown());
        EngineHost.Frames(2, 0.11f);
        // Without trimming, leading places show "0".
        Assert.Equal("0058", Shown());

        // Trimmed, the ones stay on the right and only the leading places hide; a hidden counter stays hidden,
        // and a spin shows every place again.
        string Visible() => string.Concat(digits.Reverse().Select(d => d.IsHidden() ? "_" : d.animName));
        counter.TrimLeadingZeros = true;
        counter.SetNumber(42, 0);
        // Trimming hides the two leading places of 42 while its digits stay on the right.
        Assert.Equal("__42", Visible());
        counter.Hide(true);
        counter.SetNumber(7, 0);
        // A hidden counter stays hidden when its number changes.
        Assert.Equal("____", Visible());
        counter.Hide(false);
        counter.SetNumber(42, 0);
        counter.SetNumber(1234, 0.1f);
        Assert.Equal("10101010", Visible());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Popup_ConfirmAnswersThroughButtonsProcessTurnsGearsAndNoManagerAnswersNo()
    {
        MainCamera();
        var popup = PopupManager();
        var blocker = (BoxCollider)popup.GetComponent(typeof(BoxCollider));
        EngineHost.Frame();
        // Before any popup all parts are hidden and the blocker has zero size, so taps reach the
        // screen behind it.
        Assert.True(popup.Background.IsHidden() && popup.YesButton.sprite.IsHidden() && popup.Gears.SmallGear.IsHidden());
        Assert.Equal(Vector3.zero, blocker.size);

        var answers = new Calls();
        PopupMgr.ShowPopup("Quit?", "Leave the game?", PopupMgrStyle.confirm, answers);
        // A popup is already showing, so this second call is dropped and the confirm texts stay.
        PopupMgr.ShowPopup("Oops", "Dropped", PopupMgrStyle.oops, answers); // one popup at a time
        Assert.Equal(("confirm", "Quit?", "Leave the game?"), (popup.Title.animName, popup.TitleText.text, popup.Text.text));
        Assert.False(popup.YesButton.sprite.IsHidden() || popup.NoButton.sprite.IsHidden() || popup.XButton.sprite.IsHidden());
        Assert.True(popup.OkButton.sprite.IsHidden());
        // While a popup shows, the blocker grows to 30 × 20 × 1 and catches taps aimed behind it.
        Assert.Equal(new Vector3(30, 20, 1), blocker.size);
        var next = new Calls();
        // The yes answer opens a new popup from inside its own callback.
        answers.then = () => PopupMgr.ShowPopup("Sure?", "Really leave?", PopupMgrStyle.confirm, next);
        Tap(popup.YesButton.gameObject);
        // Yes answers true.
        Assert.Equal(new object[] { true }, answers.got);
        Tap(popup.NoButton.gameObject); // the popup that the answer opened keeps its own callback
        Assert.Equal(new object[] { false }, next.got);
        Assert.False(PopupMgr.IsPopupShowing());
        Assert.True(popup.Background.IsHidden() && popup.YesButton.sprite.IsHidden());

        // The process style takes no callback and hides the title.
        PopupMgr.ShowPopup("", "Please wait", PopupMgrStyle.process, null);
        Assert.True(popup.Title.IsHidden());
        EngineHost.Frames(30);
        Assert.False(popup.Gears.LargeGear.IsHidden());
        // The small gear turns 100 degrees per second since the level loaded, wrapped to 0–360.
        Assert.Equal(Time.timeSinceLevelLoad * 100f % 360f, popup.Gears.SmallGear.transform.eulerAngles.z, 1);
        PopupMgr.HidePopup();
        Assert.True(popup.Gears.LargeGear.IsHidden());

        // Destroying the manager and running a frame leaves the screen with no popup manager.
        Object.Destroy(popup.gameObject); // a screen without a popup manager: the caller gets "no" at once
        EngineHost.Frame();
        PopupMgr.ShowPopup("Oops", "No popup here", PopupMgrStyle.oops, answers);
        // The new answer false is appended after the earlier true.
        Assert.Equal(new object[] { true, false }, answers.got);
        Assert.False(PopupMgr.IsPopupShowing());
        Assert.Empty(EngineHost.Exceptions);
    }
}
