// Stand-in for the Unity engine's immediate-mode GUI: GUI (colour, depth, DrawTexture). Nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
