// Stand-in for UnityEngine.GUI, the immediate-mode GUI of OnGUI: keeps its colour and depth; draws nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
