using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 (registration and login screen) and 11 (account and analytics client), against the game-server stand-in.</summary>
public class AccountTests : GameTest
{
    public AccountTests()
    {
        GameServerStandIn.Start();
        GameServerStandIn.Reset();
        iPhoneKeyboard.area = default;
    }

    // The account client keeps its state in statics; a new run of the app starts with none.
    static BrameTra Client()
    {
        var client = (BrameTra)new GameObject("BrameTra").AddComponent(typeof(BrameTra));
        client.ResetAllInternal();
        return client;
    }

    /// <summary>
    /// The test fails unless RunWithServer returns true for the condition.
    /// </summary>
    static void Wait(Func<bool> done) => Assert.True(RunWithServer(done));

    /// <summary>
    /// This is looked up each time it is read, so it finds the popup manager of whichever scene is
    /// loaded at that moment.
    /// </summary>
    static PopupMgr Popup => (PopupMgr)UnityEngine.Object.FindObjectOfType(typeof(PopupMgr));

    // What a menu screen holds: the camera, the fade and the popup manager with its buttons in front.
    static void Menu()
    {
        MainCamera();
        Fade();
        PopupManager();
    }

    // The registration scene: text fields in a grid, their indicator and background sprites, the buttons, the
    // screen's own input-blocking collider and the keyboard blocker in front of the fields.
    static RegistrationScreen Registration()
    {
        var go = new GameObject("Registration");
        go.transform.position = new Vector3(0, 0, -2);
        ((BoxCollider)go.AddComponent(typeof(BoxCollider))).size = new Vector3(30, 20, 1);
        var screen = (RegistrationScreen)go.AddComponent(typeof(RegistrationScreen));
        int n = 0;
        // Reflection fills every public PackedSprite field with a new sprite and gives every
        // public textfield_generic field an object of its own, so fields added to the screen need
        // no change here.
        foreach (var f in typeof(RegistrationScreen).GetFields())
        {
            if (f.FieldType == typeof(PackedSprite)) f.SetValue(screen, new GameObject(f.Name).AddComponent(typeof(PackedSprite)));
            if (f.FieldType != typeof(textfield_generic)) continue;
            var field = new GameObject(f.Name);
            // Text fields go in rows of seven, 4 units apart. For example, the ninth field (n = 8)
            // goes to x = -12 + 4·1 = -8 and y = 6 - 4·1 = 2. Each has its own collider, so a tap
            // reaches one field only.
            field.transform.position = new Vector3(-12 + 4 * (n % 7), 6 - 4 * (n++ / 7), 0);
            field.AddComponent(typeof(BoxCollider));
            var text = (textfield_generic)field.AddComponent(typeof(textfield_generic));
            // This object is the one Type taps to open the field's keyboard.
            text.colliderObj = field;
            text.textMesh = (TextMesh)field.AddComponent(typeof(TextMesh));
            f.SetValue(screen, text);
        }
        // The buttons sit in a row at y -4, below the first two rows of fields.
        screen.RegistrationButton = Button<button_generic_tap>("RegisterButton", new Vector3(-12, -4, 0));
        screen.LoginButton = Button<button_generic_tap>("LoginButton", new Vector3(-8, -4, 0));
        screen.ModeToggleButton = Button<button_generic_toggle>("ModeToggle", new Vector3(-4, -4, 0));
        // The blocker's collider is the same size as the screen's. The first test expects the
        // blocker to be scaled to one while a keyboard area is set, and to zero once the area is
        // cleared.
        var blocker = new GameObject("KeyboardBlocker");
        blocker.transform.position = new Vector3(0, 0, -3);
        ((BoxCollider)blocker.AddComponent(typeof(BoxCollider))).size = new Vector3(30, 20, 1);
        ((KeyboardGUIBlocker)go.AddComponent(typeof(KeyboardGUIBlocker))).GuiBlockingCollider = blocker;
        return screen;
    }

    // Taps a text field, types into the on-screen keyboard it opens and closes it.
    static void Type(textfield_generic field, string text)
    {
        Tap(field.colliderObj);
        // The text is set while the keyboard is still active. Closing the keyboard and running a
        // frame then ends the edit before the next field is tapped.
        EngineHost.Keyboard.text = text;
        EngineHost.Keyboard.active = false;
        EngineHost.Frame();
    }

    static void Fill(RegistrationScreen s, string user, string email, string password, string verify, string year)
    {
        Type(s.Field_UserName, user);
        Type(s.Field_Email, email);
        Type(s.Field_Password, password);
        Type(s.Field_PasswordVerify, verify);
        // Day 2 and month 1 are fixed, so a year of 1990 is expected to reach the server as
        // 1/2/1990 (month/day/year), as the first test asserts.
        Type(s.Field_bd_day, "2");
        Type(s.Field_bd_month, "1");
        Type(s.Field_bd_year, year);
        // One more frame runs after the last field, before callers read the indicators.
        EngineHost.Frame();
    }

    [Fact]
    public void RegistrationScreenRegistersTheAccountThenShowsItRegistered()
    {
        Client();
        // The options scene holds an Enter button whose button_enter_registration_screen names the
        // registration scene to load.
        EngineHost.RegisterLevel("menu_options", () =>
        {
            Menu();
            var enter = Button<button_generic_tap>("Enter", new Vector3(4, 2, 0));
            ((button_enter_registration_screen)enter.gameObject.AddComponent(typeof(button_enter_registration_screen))).LevelName = "menu_registration";
        });
        EngineHost.RegisterLevel("menu_registration", () => { Menu(); Registration(); });
        EngineHost.Frame(); // the boot scene's frame: the client keeps itself for the session
        EngineHost.LoadLevelNow("menu_options");
        // The screen is used only after the client has logged in with the server.
        Wait(BrameTra.IsLoggedIn);

        Tap(GameObject.Find("Enter"));
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_registration", 10));
        EngineHost.Frame();
        var screen = (RegistrationScreen)UnityEngine.Object.FindObjectOfType(typeof(RegistrationScreen));
        // The screen opens in Register mode, so the login-only field is hidden.
        Assert.False(screen.Field_EmailOrUserName.IsShowing());

        // While the on-screen keyboard is up, the blocker covers the screen.
        Tap(screen.Field_UserName.colliderObj);
        // A keyboard 160 high at y 160 covers the lower half of the 480x320 screen reported in the
        // device test below.
        iPhoneKeyboard.area = new Rect(0, 160, 480, 160);
        EngineHost.Frame();
        Assert.Equal(Vector3.one, GameObject.Find("KeyboardBlocker").transform.localScale);
        EngineHost.Keyboard.active = false;
        iPhoneKeyboard.area = default;
        EngineHost.Frame();
        Assert.Equal(Vector3.zero, GameObject.Find("KeyboardBlocker").transform.localScale);

        Fill(screen, "moonfan", "fan@example.com", "secret_1", "secret_1", "1990");
        // A valid entry marks each checked field correct before anything is sent.
        Assert.All(new[] { screen.FieldIndicator_UserName, screen.FieldIndicator_Email, screen.FieldIndicator_bd_year }, s => Assert.Equal("correct", s.animName));

        Tap(screen.RegistrationButton.gameObject);
        // The processing popup is already up when the tap returns, before any answer from the
        // server.
        Assert.Equal("Now Processing", Popup.TitleText.text);
        Wait(() => Popup.TitleText.text == "Success!");
        Assert.Equal("Thank you for Registering!", Popup.Text.text);
        var user = GameServerStandIn.Users.Single(u => u.Username == "moonfan");
        Assert.Equal(("fan@example.com", "secret_1", "1/2/1990"), (user.Email, user.Password, user.BirthDate));
        Assert.True(BrameTra.IsRegisteredWithBrameTra());

        // OK returns to the options scene. Entering again then shows the already-registered popup
        // in place of the form.
        Tap(Popup.OkButton.gameObject);
        Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "menu_options", 10));
        EngineHost.Frame();
        Tap(GameObject.Find("Enter"));
        Assert.Equal("It appears that you have already registered!", Popup.Text.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RegistrationFieldChecksStopTheRequestWithTheirPopup()
    {
        // No account client is created here: each check is expected to stop at its popup before
        // any request is made.
        Menu();
        var screen = Registration();
        EngineHost.Frame();

        // A harmless mistake: the user name left empty. Its indicator asks for it, the others show correct.
        Fill(screen, "", "fan@example.com", "secret_1", "secret_1", "1990");
        Assert.Equal("required", screen.FieldIndicator_UserName.animName);
        Assert.Equal("correct", screen.FieldIndicator_PasswordVerify.animName);
        // Each step corrects the previous mistake and then makes the next one, so exactly one
        // check fails per tap. For example, day 31 with month 2 fails the day check only after the
        // passwords match again.
        var checks = new (Action type, string popup, PackedSprite indicator, string shown)[]
        {
            (() => { }, "You must provide a\nUsername!", screen.FieldIndicator_UserName, "required"),
            (() => { Type(screen.Field_UserName, "moon fan"); }, "You can only use numbers, letters,\n and '_' or '-' in your Username!", screen.FieldIndicator_UserName, "error"),
            (() => { Type(screen.Field_UserName, "moonfan"); Type(screen.Field_Email, "fan@example"); }, "You must provide an\nEmail Address!", screen.FieldIndicator_Email, "error"),
            (() => { Type(screen.Field_Email, "fan@example.com"); Type(screen.Field_PasswordVerify, "secret_2"); }, "Your passwords do not Match!", screen.FieldIndicator_PasswordVerify, "error"),
            (() => { Type(screen.Field_PasswordVerify, "secret_1"); Type(screen.Field_bd_day, "31"); Type(screen.Field_bd_month, "2"); }, "Please Enter a Valid Birthday Day!", screen.FieldIndicator_bd_day, "error"),
            // Under 13: every indicator shows an error and the age popup comes, whatever the e-mail holds.
            (() => { Type(screen.Field_bd_day, "28"); Type(screen.Field_Email, ""); Type(screen.Field_bd_year, (DateTime.Today.Year - 5).ToString()); },
                "Sorry, but you must be 13 years\nor older to Register!", screen.FieldIndicator_Email, "error"),
        };
        // Each pass taps Register, reads the popup and the indicator, then closes the popup with X
        // and checks that none is left showing.
        foreach (var check in checks)
        {
            check.type();
            Tap(screen.RegistrationButton.gameObject);
            Assert.Equal(check.popup, Popup.Text.text);
            Assert.Equal(check.shown, check.indicator.animName);
            Tap(Popup.XButton.gameObject);
            Assert.False(PopupMgr.IsPopupShowing());
        }
        // The user name was corrected two steps earlier, but the under-13 case marks every
        // indicator as an error, this one included.
        Assert.Equal("error", screen.FieldIndicator_UserName.animName);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EmailCheckWantsNameAtDomainDotTld()
    {
        Assert.True(RegistrationScreen.IsGoodEmailSpecific("fan.club@mail.example.com"));
        foreach (var bad in new[] { "fan@example", "fan.example.com", "fan@@example.com", "fan @example.com", "@example.com", "fan@example." })
            Assert.False(RegistrationScreen.IsGoodEmailSpecific(bad), bad);
    }

    [Fact]
    public void TakenNameIsRefusedThenThatAccountLogsIn()
    {
        GameServerStandIn.Users.Add(new GameServerStandIn.User { Id = "99", AuthToken = "token99", Email = "taken@example.com", Username = "taken", Password = "secret_9" });
        Client();
        Menu();
        var screen = Registration();
        Wait(BrameTra.IsLoggedIn);

        // "Taken" is refused against the stored "taken", so the test expects the name check to
        // ignore case.
        Fill(screen, "Taken", "new@example.com", "secret_1", "secret_1", "1990");
        Tap(screen.RegistrationButton.gameObject);
        Wait(() => Popup.TitleText.text == "Whoops...");
        Assert.Equal("That name is taken, please\nchoose another Leaderboard name.", Popup.Text.text);
        Assert.False(BrameTra.IsRegisteredWithBrameTra());
        Tap(Popup.XButton.gameObject);

        // The toggle reads on as Register, off as Login; the screen opened in Register with the toggle off.
        Tap(screen.ModeToggleButton.gameObject);
        Tap(screen.ModeToggleButton.gameObject);
        // After two taps the screen is in Login mode: the login field shows and the user name
        // field is hidden.
        Assert.True(screen.Field_EmailOrUserName.IsShowing());
        Assert.False(screen.Field_UserName.IsShowing());
        Type(screen.Field_EmailOrUserName, "taken");
        Type(screen.Field_LoginPassword, "secret_9");
        EngineHost.Frame();
        Assert.Equal(("correct", "correct"), (screen.FieldIndicator_EmailOrUserName.animName, screen.FieldIndicator_LoginPassword.animName));
        Tap(screen.LoginButton.gameObject);
        Wait(() => Popup.TitleText.text == "Success!");
        Assert.Equal("Thank you for Logging In!", Popup.Text.text);
        Assert.Equal("taken", BrameTra.GetUserName());
        Assert.True(BrameTra.IsRegisteredWithBrameTra());

        // A wrong password on the registered client is a failed login: the account stays as it was.
        PopupMgr.HidePopup();
        // Emptying the password turns its indicator back to required.
        Type(screen.Field_LoginPassword, "");
        EngineHost.Frame();
        Assert.Equal("required", screen.FieldIndicator_LoginPassword.animName);
        Type(screen.Field_LoginPassword, "secret_8");
        Tap(screen.LoginButton.gameObject);
        Wait(() => Popup.TitleText.text == "Incorrect Password");
        Assert.Equal("taken", BrameTra.GetUserName());
        // The failed login leaves both flags as the earlier good login set them.
        Assert.True(BrameTra.IsRegisteredWithBrameTra() && BrameTra.IsLoggedIn());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AccountClientSendsDeviceAndEventsThenResendsTheSavedSessionNextRun()
    {
        // The platform and the client's GUID are set before the client starts, because the device
        // id and the Flurry key are expected to come from them.
        Application.platform = RuntimePlatform.Android;
        BrameTraREST.brameTraGuid = string.Empty;
        // Flurry is static, so its key and its events from earlier tests are cleared first.
        Flurry.UnInitialize();
        Flurry.loggedEvents.Clear();
        EngineHost.RegisterLevel("menu_main", () =>
        {
            var analytics = (LevelAnalytics)new GameObject("Analytics").AddComponent(typeof(LevelAnalytics));
            analytics.enableFlurry = analytics.enableElteRo = true;
        });
        Client();
        new GameObject("Flurry").AddComponent(typeof(FlurryInitializer));
        EngineHost.Frame();
        EngineHost.LoadLevelNow("menu_main");
        // On Android the initializer is expected to use the Android key.
        Assert.Equal("YOUR_FLURRY_ANDROID_KEY", Flurry.apiKey);

        // Anonymous login, then the device's information, signed and with the login's token.
        Wait(() => GameServerStandIn.Devices.Count == 1);
        var device = GameServerStandIn.Devices[0];
        var user = GameServerStandIn.Users.Single(u => u.AuthToken == device.AuthToken);
        // The GUID is stored in UserData and becomes part of the device id, Android_<guid>_…; the
        // next run is expected to send the same id.
        string guid = UserData.GetString("BrameTra_GUID");
        Assert.NotEqual("", guid);
        Assert.StartsWith("Android_" + guid + "_", device.Fields["deviceId"]);
        Assert.Equal(("Android", "480x320"), (device.Fields["platform"], device.Fields["resolution"]));

        // Leaving the screen logs it to Flurry and posts it as an event.
        EngineHost.LoadLevelNow("menu_options");
        Assert.Contains(Flurry.loggedEvents, e => e.Key == "AScreen_menu_main" && e.Value.StartsWith("type:Menu;name:menu_main;"));
        Wait(() => GameServerStandIn.Events.Count == 1);
        // Posted with an empty status, the event arrives with status "none". It carries the id of
        // the user the anonymous login created.
        Assert.Equal(("screen", "none", user.Id), (GameServerStandIn.Events[0].Fields["name"], GameServerStandIn.Events[0].Fields["status"], GameServerStandIn.Events[0].Fields["userId"]));

        // Sending stopped (as during a level load), an event queued, and the app goes away: queues and session are saved.
        BrameTra.EnableBrameTraCommunication(false);
        BrameTra.PostEvent("launch", string.Empty, "{ level:7 }", BrameTraEventQueue.Spam);
        // Pausing the app is the point at which the queued event and the session must already be
        // saved, since nothing else writes them before the reset.
        EngineHost.ApplicationPause(true);
        Assert.Empty(EngineHost.Exceptions);

        // The next run logs back in as the same user from the same device id, then sends the last session and the queued event.
        EngineHost.Reset(dataPath);
        Application.platform = RuntimePlatform.Android;
        BrameTraREST.brameTraGuid = string.Empty;
        Client();
        // The second event is the launch event queued while sending was off. The session is
        // expected to go out with it.
        Wait(() => GameServerStandIn.Events.Count == 2);
        Assert.Equal(device.Fields["deviceId"], GameServerStandIn.Devices.Last().Fields["deviceId"]);
        var session = GameServerStandIn.Sessions.Single();
        Assert.Equal(user.AuthToken, session.AuthToken);
        Assert.StartsWith("Android_" + guid, session.Fields["sessionId"]);
        // Both times are in seconds, and the whole first run took less than a minute.
        Assert.InRange(long.Parse(session.Fields["dateEnded"]) - long.Parse(session.Fields["dateStarted"]), 0, 60);
        Assert.Equal(("launch", "7"), (GameServerStandIn.Events[1].Fields["name"], GameServerStandIn.Events[1].Fields["level"]));
        // Once the saved session has been sent, its stored record is emptied.
        Assert.Equal("", UserData.GetString("BrameTraSession"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void QueuesKeepTheNewestAndReloadOnlyInTheirVersion()
    {
        Client();
        // i runs from 0 to 2048, which is 2049 events. With a limit of 2048 only e0 is dropped, so
        // the oldest one kept is e1.
        for (int i = 0; i <= 2048; i++) BrameTra.PostEvent("e" + i, string.Empty, "{ n:" + i + " }", BrameTraEventQueue.NonCritical);
        BrameTra.PostEvent("crash", "fatal", "{ text:\"a, b: c\" }", BrameTraEventQueue.Critical);
        BrameTra.SaveQueues();

        // The non-critical queue drops its oldest past 2048; saved and read back, each request keeps its fields.
        var kept = BrameTra.DeSerializeRequests(UserData.GetString("BrameTraNonCritical"));
        Assert.Equal(2048, kept.Count);
        // An empty status reads back as "none", and the JSON survives the save and load unchanged.
        Assert.Equal(("e1", "none", "{ n:1 }"), (kept.Peek().eventName, kept.Peek().eventStatus, kept.Peek().eventDataJson));
        var crash = BrameTra.DeSerializeRequests(UserData.GetString("BrameTraCritical")).Single();
        Assert.Equal((RequestType.Evnt, "crash", "fatal", "{ text:\"a, b: c\" }"), (crash.requestType, crash.eventName, crash.eventStatus, crash.eventDataJson));
        // Event counts run across all queues: the crash, posted right after e2048, carries the
        // next number.
        Assert.Equal(kept.Last().eventCount + 1, crash.eventCount);

        // A queue saved by another version of the client is dropped on load; an empty queue saves as nothing.
        UserData.SetString("BrameTraSpam", (BrameTra.RequestVersion - 1) + "\n" + BrameTra.SerializeRequest(crash) + "\n");
        BrameTra.LoadQueues();
        BrameTra.SaveQueues();
        Assert.Equal("", UserData.GetString("BrameTraSpam"));
        Assert.Equal(2048, BrameTra.DeSerializeRequests(UserData.GetString("BrameTraNonCritical")).Count);

        // The session record round-trips with its times, in UTC seconds whatever the device's time zone.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        // The finally block puts the time zone back even when saving throws, so later tests run in
        // the usual zone.
        try { BrameTra.SaveSession(); }
        finally { Environment.SetEnvironmentVariable("TZ", null); TimeZoneInfo.ClearCachedData(); }
        var session = BrameTra.DeSerializeRequest(UserData.GetString("BrameTraSession"));
        Assert.Equal(RequestType.Session, session.requestType);
        Assert.InRange(session.sessionEnd, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }

    [Fact]
    public void ClientJsonIsQuotedThenParsed()
    {
        // Bare words and numbers are put in quotes, an empty value becomes "", and text already in
        // quotes is left as it is, escaped quotes included. For example, n:-1.5 becomes
        // "n":"-1.5".
        string json = BrameTraREST.jsonQuotes("{ type:anonymous, email:, data : { deviceId:\"iOS 4\", n:-1.5, list:[a, \"b \\\"c\\\"\"]} }");
        Assert.Equal("{ \"type\":\"anonymous\", \"email\":\"\", \"data\" : { \"deviceId\":\"iOS 4\", \"n\":\"-1.5\", \"list\":[\"a\", \"b \\\"c\\\"\"]} }", json);
        var obj = JsonObj.Create(json);
        Assert.True(obj.IsValid());
        Assert.Equal(("anonymous", ""), (obj.GetString("type"), obj.GetString("email")));
        Assert.Equal(("iOS 4", "-1.5"), (obj.GetObj("data").GetString("deviceId"), obj.GetObj("data").GetString("n")));
        // Array items are read as strings, with their escaped quotes undone.
        Assert.Equal(new[] { "a", "b \"c\"" }, obj.GetObj("data").GetArray("list"));

        // What the user typed stays whole in the registration and the login, commas, colons, braces and quotes included.
        var typed = new Request { userName = "moon fan", userEmail = "a,b@c.d", userPassword = "p:{\"1\"}", userBirthdate = "1/2/1990" };
        var user = JsonObj.Create(BrameTra.CreateBrameTraRegisterJson(typed)).GetObj("user");
        var login = JsonObj.Create(BrameTra.CreateJbLoginJson(typed)).GetObj("data");
        Assert.Equal(("moon fan", "a,b@c.d", "p:{\"1\"}"), (user.GetString("username"), user.GetString("email"), user.GetString("password")));
        Assert.Equal(("a,b@c.d", "p:{\"1\"}"), (login.GetString("email"), login.GetString("password")));

        // Broken JSON is invalid up to the root; an answer is an error when its message holds "error".
        Assert.False(JsonObj.Create("{ \"a\": { \"b\": \"c\" }").IsValid());
        // The test expects an array that holds an object to make the whole document invalid.
        Assert.False(JsonObj.Create("{ \"a\": [ { } ] }").IsValid());
        // Text without an enclosing object is invalid.
        Assert.False(JsonObj.Create("\"a\": \"b\"").IsValid());
        Assert.True(BrameTraREST.isErrorJson("{\"message\":\"error.login.invalidPassword\"}"));
        Assert.False(BrameTraREST.isErrorJson("{\"auth_token\":\"t\",\"id\":\"1\"}"));
        // Text that is not JSON is not counted as an error answer.
        Assert.False(BrameTraREST.isErrorJson("not json"));
    }
}
