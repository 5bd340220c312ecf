using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine and a fresh save folder, and the scene pieces the game's screens are made of.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    // The game's and the plug-ins' static fields as a new run of the app has them, taken before any test runs.
    static readonly List<(FieldInfo field, object value)> firstRun = typeof(UserData).Assembly.GetTypes()
        .Concat(new[] { typeof(GameCenterManager), typeof(GameCenterBinding), typeof(SocialNetworkingManager), typeof(FacebookBinding),
            typeof(FacebookAndroidManager), typeof(FacebookAndroid), typeof(OpenFeintFacade), typeof(StoreKitManager), typeof(StoreKitBinding),
            typeof(IABAndroidManager), typeof(IABAndroid), typeof(NordeniaSystemUtils), typeof(Flurry) })
        .Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<"))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral)
        .Select(f => (f, f.GetValue(null))).ToList();

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        EngineHost.Reset(dataPath);
        foreach (var (field, value) in firstRun)
        {
            if (!field.IsInitOnly) field.SetValue(null, value);
            value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
        }
        // ButtonUtil tracks the touch per frame by time since level load; a new engine starts that clock again.
        typeof(ButtonUtil).GetField("lastTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1f);
        ButtonUtil.State(new GameObject("reset")); // nothing held: clears the tracked touch
    }

    public virtual void Dispose()
    {
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    /// <summary>An orthographic main camera looking at the origin, as every screen has.</summary>
    protected static Camera MainCamera()
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 0, -10);
        var cam = (Camera)go.AddComponent(typeof(Camera));
        cam.orthographic = true;
        cam.orthographicSize = 10f;
        return cam;
    }

    /// <summary>A button script on its own object, with a collider to touch and a sprite, set in the fields
    /// hitObject and sprite as the button_* scripts name them.</summary>
    protected static T Button<T>(string name, Vector3 position) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent(typeof(BoxCollider));
        var sprite = go.AddComponent(typeof(PackedSprite));
        var button = (T)go.AddComponent(typeof(T));
        typeof(T).GetField("hitObject")?.SetValue(button, go);
        typeof(T).GetField("sprite")?.SetValue(button, sprite);
        return button;
    }

    static PackedSprite Sprite(string name) => (PackedSprite)new GameObject(name).AddComponent(typeof(PackedSprite));

    /// <summary>The "Fade_Graphics" object of every screen: FadeInOut with its dot sprite.</summary>
    protected static FadeInOut Fade()
    {
        var fade = (FadeInOut)new GameObject("Fade_Graphics").AddComponent(typeof(FadeInOut));
        fade.Dot_Pixel = Sprite("Dot_Pixel");
        return fade;
    }

    /// <summary>The popup window a screen holds: its collider blocks the screen while a popup shows, its buttons stand
    /// in front along the bottom.</summary>
    protected static PopupMgr PopupManager()
    {
        var go = new GameObject("Popup");
        go.transform.position = new Vector3(0, 0, -4);
        ((BoxCollider)go.AddComponent(typeof(BoxCollider))).size = new Vector3(30, 20, 1);
        var popup = (PopupMgr)go.AddComponent(typeof(PopupMgr));
        popup.Background = Sprite("PopupBackground");
        popup.Title = Sprite("PopupTitle");
        popup.Text = (TextMesh)new GameObject("PopupText").AddComponent(typeof(TextMesh));
        popup.TitleText = (TextMesh)new GameObject("PopupTitleText").AddComponent(typeof(TextMesh));
        popup.YesButton = Button<button_generic_tap>("Yes", new Vector3(-10, -8, -6));
        popup.NoButton = Button<button_generic_tap>("No", new Vector3(-6, -8, -6));
        popup.OkButton = Button<button_generic_tap>("Ok", new Vector3(6, -8, -6));
        popup.XButton = Button<button_generic_tap>("X", new Vector3(10, -8, -6));
        popup.Gears = (PopupMgr_Gears)new GameObject("Gears").AddComponent(typeof(PopupMgr_Gears));
        popup.Gears.SmallGear = Sprite("SmallGear");
        popup.Gears.MiddleGear = Sprite("MiddleGear");
        popup.Gears.LargeGear = Sprite("LargeGear");
        popup.Gears.JujuSpr = Sprite("JujuGear");
        return popup;
    }

    /// <summary>Runs frames of 0.1 s, each after 10 ms of real time, while answers come from the server stand-in over
    /// real HTTP: the client gives up on a request after 30 s of game time, at least 3 s here.</summary>
    protected static bool RunWithServer(Func<bool> done) =>
        EngineHost.RunUntil(() => { System.Threading.Thread.Sleep(10); return done(); }, 3000, 0.1f);

    /// <summary>Taps an object on screen: press and release over it.</summary>
    protected static void Tap(GameObject target) => EngineHost.Click(EngineHost.WorldToScreen(target.transform.position));
}
