/*
 * Tests for the jujubee trade screen, the endings store tab, the credits screen, the Facebook and
 * follow-up links and the reset of all saved data. Each test builds its scene in a level builder
 * registered with EngineHost, loads it, and steps frames until the scene's Start logic has run. It
 * then drives the scene with taps, key presses and UserData edits and asserts on sprite animation
 * names, saved values, completed achievements and the recorded videos, web pages and posts. Every
 * test ends by checking that EngineHost caught no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 (jujubee trade and endings), 12 (credits), 13 (social) and 19 (reset of all data).</summary>
public class TradeSocialTests : GameTest
{
    /// <summary>
    /// The scene fields are set only inside the level builders, so they hold objects once a level
    /// has loaded, and they are replaced on each reload.
    /// </summary>
    button_facebook fb;
    GameObject fbPage, twitter, moreGames;
    AchievementsManager am;
    PopupMgr popups;

    /// <summary>
    /// Google is the distributor for every test unless a test sets another one, as the More Games
    /// test does before its second tap.
    /// </summary>
    public TradeSocialTests() { DeviceInfo.AppDistributor = AppDistributor.Google; }

    /// <summary>
    /// Creates a fresh GameObject with the given name and adds a component of type T to it, so each
    /// helper object lives on its own GameObject.
    /// </summary>
    static T Add<T>(string name) where T : Component => (T)new GameObject(name).AddComponent(typeof(T));

    static PackedSprite Sprite(string name) => Add<PackedSprite>(name);

    /// <summary>A six-digit counter as the screens hold it: one sprite per digit.</summary>
    static Score_Manager Digits(string name)
    {
        // Each digit sprite is named after the counter plus its position, so the digit objects of
        // two counters never share a name.
        var s = Add<Score_Manager>(name);
        s.sprite1 = Sprite(name + "1"); s.sprite2 = Sprite(name + "2"); s.sprite3 = Sprite(name + "3");
        s.sprite4 = Sprite(name + "4"); s.sprite5 = Sprite(name + "5"); s.sprite6 = Sprite(name + "6");
        return s;
    }

    /// <summary>
    /// Joins the animation names of the six digit sprites from first to last, so a counter showing
    /// 357 reads as "000357".
    /// </summary>
    static string Shown(Score_Manager s) => string.Concat(new[] { s.sprite1, s.sprite2, s.sprite3, s.sprite4, s.sprite5, s.sprite6 }.Select(p => p.animName));

    /// <summary>The achievements manager with the plane it shows its popups on.</summary>
    static AchievementsManager Achievements()
    {
        // The plane gets a Renderer before it is made into a prefab, which the popups shown on it
        // will need.
        var plane = new GameObject("AchievementPlane");
        plane.AddComponent(typeof(Renderer));
        var manager = Add<AchievementsManager>("AchievementsManager");
        manager.AchievementPlanePrefab = EngineHost.Prefab(plane);
        return manager;
    }

    /// <summary>
    /// Builds the credits scene: the graphics, the scrolling credits and website objects, a
    /// clickable eye and a Back button.
    /// </summary>
    static void Credits()
    {
        var c = Add<CreditsLogic>("CreditsLogic");
        c.graph1 = Sprite("graph1"); c.graph2 = Sprite("graph2"); c.graph3 = Sprite("graph3"); c.graphEye = Sprite("graphEye");
        c.credits = new GameObject("credits");
        c.credits_website = new GameObject("credits_website");
        c.eye = new GameObject("eye");
        // The eye needs a position and a BoxCollider so that Tap can hit it.
        c.eye.transform.position = new Vector3(-6, 4, 0);
        c.eye.AddComponent(typeof(BoxCollider));
        Button<button_back_credits>("Back", new Vector3(-12, -8, 0));
    }

    /// <summary>The options screen with the Facebook button and the follow-up links.</summary>
    void Social()
    {
        // Reloading menu_options runs this builder again, so the fields always point at the newest
        // buttons.
        EngineHost.RegisterLevel("menu_options", () =>
        {
            MainCamera();
            am = Achievements();
            popups = PopupManager();
            fb = Button<button_facebook>("Facebook", new Vector3(-8, 4, 0));
            // Each link is a generic tap button that gets a button_followup_social component, and
            // one flag on that component picks which page it opens.
            button_followup_social Link(string name, float x) => Button<button_generic_tap>(name, new Vector3(x, -3, 0)).gameObject.AddComponent<button_followup_social>();
            Link("FacebookPage", -6).isFacebookButton = true;
            Link("Twitter", 0).isTwitterButton = true;
            Link("MoreGames", 6).isMoreGamesButton = true;
            // The links are found by name after they are created, because the local function
            // returns the follow-up component and not the object.
            fbPage = GameObject.Find("FacebookPage"); twitter = GameObject.Find("Twitter"); moreGames = GameObject.Find("MoreGames");
        });
        EngineHost.LoadLevelNow("menu_options");
        EngineHost.Frames(2);
    }

    [Fact]
    public void TofuScreenTradesJujubeesForPartsAndPlaysTheEndingTheyUnlock()
    {
        // 357 jujubees is enough for three whole hundreds, and 98 parts sits just under the 100
        // the test expects the first ending to need.
        UserData.SetInt("TotalTofu", 357);
        UserData.SetInt("TotalParts", 98);
        UserData.SetInt("TotalScore", 4200);
        // Only the first ending's movie is written to the data folder.
        File.WriteAllText(Path.Combine(dataPath, "outro1.mp4"), "movie");
        Score_Manager tofu = null, parts = null, yours = null, send = null;
        PackedSprite frame = null, sendButton = null;
        button_close_frame close = null;
        button_play_movie[] tvs = null;
        EngineHost.RegisterLevel("menu_tofu", () =>
        {
            MainCamera();
            am = Achievements();
            Add<TofuScore>("TofuScore").ScoreObject = tofu = Digits("tofu");
            Add<PartsScore>("PartsScore").ScoreObject = parts = Digits("parts");
            Add<YourScore>("YourScore").ScoreObject = yours = Digits("yours");
            frame = Sprite("CompleteFrame");
            frame.gameObject.AddComponent<SquashStretch>().Sprite = frame.gameObject;
            send = Add<Score_Manager>("SendTofu");
            send.SendingTofu = true;
            send.Sprite = frame;
            send.Score1 = Digits("spent");
            send.Score2 = Digits("gained");
            send.butt = sendButton = Sprite("SendButton");
            sendButton.transform.position = new Vector3(0, 6, 0);
            sendButton.gameObject.AddComponent<BoxCollider>();
            send.part_napis = parts;
            // Three TV buttons at x = -8, 0 and 8. Only the second and third are configured here:
            // i = 1 gives outro2.mp4, 200 parts and achievement 44, and i = 2 gives outro3.mp4,
            // 300 parts and achievement 43.
            tvs = new[] { -8, 0, 8 }.Select((x, i) => Button<button_play_movie>("Tv" + (i + 1), new Vector3(x, -5, 0))).ToArray();
            for (int i = 1; i < 3; i++) { tvs[i].movieName = "outro" + (i + 1) + ".mp4"; tvs[i].partsNeeded = 100 * (i + 1); tvs[i].achievementNumber = 45 - i; }
            var logic = Add<TofuScreenLogic>("TofuScreenLogic");
            logic.CompleteFrame = frame;
            logic.Tv1 = tvs[0].sprite; logic.Tv2 = tvs[1].sprite; logic.Tv3 = tvs[2].sprite;
            close = Button<button_close_frame>("Close", new Vector3(10, 6, 0));
            close.sprite = frame;
            // The close button gets the frame and all three TVs, which lets it hide the frame and
            // refresh the locks in one tap.
            close.butt1 = tvs[0]; close.butt2 = tvs[1]; close.butt3 = tvs[2];
        });
        EngineHost.LoadLevelNow("menu_tofu");
        EngineHost.Frames(2);
        Assert.Equal("000357", Shown(tofu));
        Assert.Equal("000098", Shown(parts));
        Assert.Equal("004200", Shown(yours));
        // A z of 100 keeps the completion frame hidden behind the camera, and a z of 15 brings it
        // into view.
        Assert.Equal(100f, frame.transform.position.z);
        Assert.Equal("Locked", tvs[0].sprite.animName);

        // The send button: the digits count in, then whole hundreds of jujubees become parts.
        Tap(sendButton.gameObject);
        // The send button hides itself once the count-in ends, so its inactive state marks the end
        // of the trade.
        Assert.True(EngineHost.RunUntil(() => !sendButton.gameObject.active, 100, 0.1f));
        // Worked example: 357 jujubees trade 300 for 3 parts, which leaves 57 jujubees and raises
        // the parts to 98 + 3 = 101.
        Assert.Equal(57, UserData.GetInt("TotalTofu"));
        Assert.Equal(101, UserData.GetInt("TotalParts"));
        Assert.Equal("000300", Shown(send.Score1));
        Assert.Equal("000003", Shown(send.Score2));
        Assert.Equal("000101", Shown(parts));
        Assert.Equal(15f, frame.transform.position.z);

        Tap(close.gameObject);
        Assert.Equal(100f, frame.transform.position.z);
        // With 101 parts only the first TV unlocks, since the others need 200 and 300.
        Assert.Equal(new[] { "UnLocked", "Locked", "Locked" }, tvs.Select(t => t.sprite.animName));

        // The second TV is still locked and plays nothing, and the first plays its movie and
        // completes achievement 45.
        Tap(tvs[1].gameObject);
        Tap(tvs[0].gameObject);
        Assert.Equal(new[] { "outro1.mp4" }, NordeniaSystemUtils.videos);
        Assert.True(am.IsAchievementCompleted(45));

        // A later visit shows totals past the counters' caps as the caps and keeps them saved.
        UserData.SetInt("TotalTofu", 25000);
        UserData.SetInt("TotalParts", 300);
        EngineHost.LoadLevelNow("menu_tofu");
        EngineHost.Frames(2);
        Assert.Equal("009999", Shown(tofu));
        Assert.Equal("000099", Shown(parts));
        Assert.Equal((25000, 300), (UserData.GetInt("TotalTofu"), UserData.GetInt("TotalParts")));
        Assert.Equal(new[] { "UnLocked", "UnLocked", "UnLocked" }, tvs.Select(t => t.sprite.animName));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EndingsUnlockAtTheirPartsAndPlayOnlyOnceDownloaded()
    {
        // 150 parts unlocks the first ending and leaves the second short of 200 and the third
        // short of 300.
        UserData.SetInt("TotalParts", 150);
        // At this screen width the test expects the first ending to play from its "_hd" file name.
        Screen.width = 1024;
        File.WriteAllText(Path.Combine(dataPath, "outro1.mp4"), "movie");
        ViewEndings ends = null;
        EngineHost.RegisterLevel("menu_store", () =>
        {
            MainCamera();
            am = Achievements();
            popups = PopupManager();
            ends = Add<ViewEndings>("Endings");
            ends.Tv1 = Sprite("Tv1"); ends.Tv2 = Sprite("Tv2"); ends.Tv3 = Sprite("Tv3");
            button_generic_tap TvButton(int i)
            {
                var b = Button<button_generic_tap>("TvButton" + i, new Vector3(8 * i - 16, -5, 0));
                Add<TextMesh>("Text").transform.parent = b.transform;
                return b;
            }
            ends.TvButton1 = TvButton(1); ends.TvButton2 = TvButton(2); ends.TvButton3 = TvButton(3);
        });
        EngineHost.LoadLevelNow("menu_store");
        EngineHost.Frames(2);
        var buttons = new[] { ends.TvButton1, ends.TvButton2, ends.TvButton3 };
        // An unlocked ending shows no progress text, and a locked one shows current parts over the
        // parts it needs.
        Assert.Equal(new[] { "", "150/200", "150/300" }, buttons.Select(b => b.GetComponentInChildren<TextMesh>().text));
        Assert.Equal(new[] { "UnLocked", "Locked", "Locked" }, new[] { ends.Tv1, ends.Tv2, ends.Tv3 }.Select(t => t.animName));

        // Tapping a locked ending neither plays a movie nor shows a popup.
        Tap(ends.TvButton2.gameObject);
        Assert.Empty(NordeniaSystemUtils.videos);
        Assert.False(PopupMgr.IsPopupShowing());
        Tap(ends.TvButton1.gameObject);
        Assert.Equal(new[] { "outro1_hd.mp4" }, NordeniaSystemUtils.videos);
        Assert.True(am.IsAchievementCompleted(45));

        // The store shows the tab again after more parts were traded; the movie is not on disk yet.
        UserData.SetInt("TotalParts", 200);
        // Hiding and showing the tab again re-reads TotalParts, so 200 parts now unlocks the
        // second ending.
        ends.Show(false);
        ends.Show(true);
        Assert.Equal("UnLocked", ends.Tv2.animName);
        // The second movie is not on disk, so tapping it shows a wait popup while online and a
        // connection error while offline. Neither case plays a movie or completes achievement 44.
        Tap(ends.TvButton2.gameObject);
        Assert.Equal("Please be Patient!", popups.TitleText.text);
        PopupMgr.HidePopup();
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(ends.TvButton2.gameObject);
        Assert.Equal("Connection Error!", popups.TitleText.text);
        Assert.Single(NordeniaSystemUtils.videos);
        Assert.False(am.IsAchievementCompleted(44));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CreditsOpenFromTheOptionsScrollToTheirAchievementAndGoBack()
    {
        EngineHost.RegisterLevel("menu_options", () =>
        {
            MainCamera();
            Fade();
            am = Achievements();
            Button<button_credits>("Credits", new Vector3(4, 0, 0));
        });
        // The credits builder also adds the camera and the fade that the level change uses.
        EngineHost.RegisterLevel("menu_credits", () => { MainCamera(); Fade(); Credits(); });
        EngineHost.RegisterLevel("menu_outro", () => { MainCamera(); Fade(); Add<IntroToCredits>("IntroToCredits"); });
        EngineHost.LoadLevelNow("menu_options");
        EngineHost.Frames(2);
        Tap(GameObject.Find("Credits"));
        // The credits button loads the credits through a fade, so the test waits up to ten frames
        // for the level change.
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_credits", 10));
        EngineHost.Frames(2);

        // The eye can be poked while the first graphic shows.
        Tap(GameObject.Find("eye"));
        // Tapping the eye hides the eye graphic and completes achievement 8.
        Assert.True(GameObject.Find("graphEye").GetComponent<PackedSprite>().IsHidden());
        Assert.True(am.IsAchievementCompleted(8));

        // Achievement 32 completes at the end of the scroll, which the test expects within 1000
        // frames of 0.1 s. By then the credits are at y 100 to 101 and the website line is at y 25
        // to 26.
        Assert.True(EngineHost.RunUntil(() => am.IsAchievementCompleted(32), 1000, 0.1f));
        Assert.InRange(GameObject.Find("credits").transform.position.y, 100f, 101f);
        Assert.InRange(GameObject.Find("credits_website").transform.position.y, 25f, 26f);

        // The test expects Back to return to the options screen one frame after the tap.
        Tap(GameObject.Find("Back"));
        EngineHost.Frame();
        Assert.Equal("menu_options", Application.loadedLevelName);

        // After the ending, the outro screen fades straight into the credits.
        EngineHost.LoadLevelNow("menu_outro");
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_credits", 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CreditsBackKeyWaitsForPopupsAndFadesBackOnFirstGenDevices()
    {
        Application.platform = RuntimePlatform.Android;
        DeviceInfo.IsFirstGen = true;
        // The stored level name is where the credits' back key leads.
        UserData.SetString("Total_Credits_Level", "menu_options");
        EngineHost.RegisterLevel("menu_credits", () => { MainCamera(); Fade(); Credits(); popups = PopupManager(); });
        EngineHost.LoadLevelNow("menu_credits");
        EngineHost.Frames(2);

        // While a help popup is showing, Escape belongs to the popup and must not leave the
        // credits.
        PopupMgr.ShowPopup("Help", "text", PopupMgrStyle.help);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        PopupMgr.HidePopup();   // the key that closed the popup does not leave the screen too
        EngineHost.PressKey(KeyCode.Escape);
        // The test expects this press too to leave the screen unchanged over ten frames.
        EngineHost.Frames(10, 0.1f);
        Assert.Equal("menu_credits", Application.loadedLevelName);

        // Only this press starts the way back, and the fade takes longer than two frames of 0.1 s
        // before the options load.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frames(2, 0.1f);
        Assert.Equal("menu_credits", Application.loadedLevelName);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_options", 20, 0.1f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FacebookButtonLogsInAScoreIsPostedLinksOpenAndItLogsOut()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        // With the binding available, the button starts in the logged-out state "In_Unpush" and
        // shows "Out_Unpush" once logged in.
        FacebookBinding.isAvailable = true;
        Social();
        Assert.Equal("In_Unpush", fb.sprite.animName);

        Tap(fb.gameObject);
        EngineHost.Frame();
        Assert.True(FacebookBinding.isLoggedIn());
        Assert.Equal("Out_Unpush", fb.sprite.animName);

        // What the results frame's Facebook button sends (g_TargetNumber.SendHighScoreToFaceBook).
        AchievementsManager.instance.PostScoreInfoToFacebook("New High Score on Level 1: 120!");
        // Only the last two fields of the recorded post are checked: the picture and the caption
        // of a high-score post.
        var post = Assert.Single(FacebookBinding.posts);
        Assert.Equal(new[] { "http://www.game-studio.example/fbicons/game_fbscore.png", "My highscore!" }, post.Skip(3));
        // The first score post sets SocialPosts to 1 and completes achievement 18.
        Assert.Equal(1, UserData.GetInt("SocialPosts"));
        Assert.True(am.IsAchievementCompleted(18));

        Tap(fbPage);
        Tap(twitter);
        // Only the host of each opened page is compared, in the order of the taps.
        Assert.Equal(new[] { "www.facebook.com", "twitter.com" }, NordeniaSystemUtils.webPages.Select(url => new Uri(url).Host));

        Tap(fb.gameObject);
        EngineHost.Frame();
        Assert.False(FacebookBinding.isLoggedIn());
        Assert.Equal("In_Unpush", fb.sprite.animName);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OnlyScorePostsCountTowardsTheSocialAchievementsAndOfflinePostsWarn()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        // A preset access token lets posts go out without a tap on the Facebook button first.
        FacebookBinding.accessToken = "token";
        Social();

        // A swarm-commit post is sent but leaves SocialPosts and the achievements untouched.
        am.PostSwarmCommitInfoToFacebook(300);
        Assert.Equal("My swarm commit!", FacebookBinding.posts.Single()[4]);
        Assert.Equal(0, UserData.GetInt("SocialPosts"));
        Assert.False(am.IsAchievementCompleted(18));

        // Score posts count: the third completes achievement 19, and the counter stays at 3 after
        // a fourth. The list holds 5 posts, the swarm commit plus four scores.
        am.PostScoreInfoToFacebook("1");
        am.PostScoreInfoToFacebook("2");
        Assert.False(am.IsAchievementCompleted(19));
        am.PostScoreInfoToFacebook("3");
        Assert.True(am.IsAchievementCompleted(19));
        am.PostScoreInfoToFacebook("4");
        Assert.Equal(3, UserData.GetInt("SocialPosts"));
        Assert.Equal(5, FacebookBinding.posts.Count);

        // Offline, the post is not recorded and a connection-error popup shows instead.
        Application.internetReachability = NetworkReachability.NotReachable;
        am.PostScoreInfoToFacebook("5");
        Assert.Equal(5, FacebookBinding.posts.Count);
        Assert.Equal("Connection Error!", popups.TitleText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MoreGamesLinkFollowsThePlatformAndLinksWarnOffline()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        Social();
        // The link depends on the platform and distributor at the moment of the tap, so the iPhone
        // tap and the Android tap with Amazon open different pages.
        Tap(moreGames);
        Application.platform = RuntimePlatform.Android;
        DeviceInfo.AppDistributor = AppDistributor.Amazon;
        Tap(moreGames);
        Assert.Equal(new[] { "http://www.publisher.example/ios", "http://www.publisher.example/mobile" }, NordeniaSystemUtils.webPages);

        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, the Twitter link opens nothing and shows the connection-error popup.
        Tap(twitter);
        Assert.Equal(2, NordeniaSystemUtils.webPages.Count);
        Assert.Equal("Connection Error!", popups.TitleText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ResetOfAllDataKeepsJujubeesPurchasesAndTheDeviceThenLogsInAfresh()
    {
        // The server is cleared so that the user count checked at the end starts from zero.
        GameServerStandIn.Start();
        GameServerStandIn.Reset();
        Application.platform = RuntimePlatform.Android;
        UserData.SetInt("TotalTofu", 700);
        UserData.SetInt("TotalParts", 12);
        // The level position, the parts and achievement 32 are game progress that the reset must
        // clear. The jujubees, the rate-app version and the bonus pack must survive.
        UserData.SetVector3("world_1_1_01", new Vector3(1, 3, 0));
        UserData.SetString("RateApp_LastBuildVersion", "1.0");
        BrameTra client = null;
        EngineHost.RegisterLevel("menu_options", () =>
        {
            MainCamera();
            am = Achievements();
            client = Add<BrameTra>("BrameTra");
            // The account client's state is cleared on load so that this test starts logged out.
            client.ResetAllInternal(); // the account client's state from earlier tests
        });
        EngineHost.LoadLevelNow("menu_options");
        Assert.True(RunWithServer(BrameTra.IsLoggedIn));
        am.SetAchievementCompleted(32);
        am.UnlockBonusPack(2);
        // The device GUID saved at login must survive the reset for the next login to reuse the
        // account.
        string guid = UserData.GetString("BrameTra_GUID");
        Assert.NotEqual("", guid);

        bool done = false;
        // Order matters: the achievements are reset first, and then the account client's reset
        // runs the callback. The callback erases the saved data except the listed key and lets
        // both managers restore what they keep.
        am.ResetAll();
        BrameTra.ResetAll(new CompilerGenerated.NoArgCallable(() =>
        {
            Utils.ErasePlayerPrefsExcept(new[] { "RateApp_LastBuildVersion" });
            AchievementsManager.instance.AfterResetAllData();
            BrameTra.AfterResetAllData();
            done = true;
        }));
        Assert.True(RunWithServer(() => done));
        Assert.False(BrameTra.IsLoggedIn());
        // Jujubees and the bonus pack survive while parts, progress and achievement 32 are
        // cleared, and the saved achievements entry is not empty.
        Assert.Equal(700, UserData.GetInt("TotalTofu"));
        Assert.Equal(0, UserData.GetInt("TotalParts"));
        Assert.Equal(Vector3.zero, UserData.GetVector3("world_1_1_01"));
        Assert.Equal("1.0", UserData.GetString("RateApp_LastBuildVersion"));
        Assert.Equal(guid, UserData.GetString("BrameTra_GUID"));
        Assert.False(am.IsAchievementCompleted(32));
        Assert.True(am.IsBonusPackUnlocked(2));
        Assert.NotEqual("", UserData.GetString("AchievementsSav5"));

        // After the reset the client logs in again by itself, and the single server user shows
        // that it reused the same account.
        Assert.True(RunWithServer(BrameTra.IsLoggedIn));
        Assert.Single(GameServerStandIn.Users);
        Assert.Empty(EngineHost.Exceptions);
    }
}
