// Stand-in for the Unity engine's Time and Input: the values the frame loop and the host's part (EngineHost) set.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, levelTime, fixedNow;
        internal static float frameDelta, smooth;
        internal static bool inFixedStep;

        public static float fixedDeltaTime = 0.02f, timeScale = 1f;
        // Inside FixedUpdate, deltaTime and time give the fixed step and fixedTime, as in Unity.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float fixedTime => (float)fixedNow;
        public static float smoothDeltaTime => smooth;
        public static float timeSinceLevelLoad => (float)levelTime;
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Escape, Menu }

    public static class Input
    {
        internal static bool down, held, up;
        internal static int button; // the mouse button that the host pressed last (0 left, 1 right)
        internal static Vector3 mouse;
        internal static Touch[] touchList = new Touch[0];
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 acceleration;
        public static DeviceOrientation deviceOrientation;
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => button == Input.button && held;
        public static bool GetMouseButtonDown(int button) => button == Input.button && down;
        public static bool GetMouseButtonUp(int button) => button == Input.button && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
    }
}
