// Stand-in of the Unity engine's camera, renderer and immediate-mode GUI: blank placeholders
// that draw nothing. GUI keeps what OnGUI drew in the last frame for the host to print, and a
// Button is true in the frame in which a tap is released inside its rect. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(string name) : base(name) { }
    }

    public sealed class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public sealed class Renderer : Component
    {
        public Material material;
    }

    public sealed class Camera : Component
    {
        public float orthographicSize = 5f;

        // The active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        // Orthographic: size 5 shows y from -5 to 5 around the camera, x from -3 to 3 at 480 x 800.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * halfWidth, c.y + (p.y / Screen.height * 2f - 1f) * halfHeight, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / halfWidth + 1f) * Screen.width / 2f, ((w.y - c.y) / halfHeight + 1f) * Screen.height / 2f, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public sealed class GUISkin
    {
        public Font font;
    }

    public struct GUIItem
    {
        public string kind, text, image;
        public Rect rect;
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static int depth;
        public static GUISkin skin = new GUISkin();

        static List<GUIItem> drawing = new List<GUIItem>();
        static bool tapTaken;

        // What OnGUI drew in the last frame.
        public static IReadOnlyList<GUIItem> Drawn { get; private set; } = new List<GUIItem>();

        internal static void BeginFrame()
        {
            drawing = new List<GUIItem>();
            tapTaken = false;
        }

        internal static void EndFrame() { Drawn = drawing; }

        static void Draw(string kind, Rect rect, string text, Texture image)
        {
            drawing.Add(new GUIItem { kind = kind, rect = rect, text = text, image = image == null ? null : image.name });
        }

        public static bool Button(Rect position, string text) { return Button(position, text, null); }

        // True when a tap pressed and released inside the rect ends this frame; the first such button takes it.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("Button", position, text, style == null ? null : style.normal.background);
            if (tapTaken || !Input.GetMouseButtonUp(0)) return false;
            if (!position.Contains(ToGui(Input.mousePosition)) || !position.Contains(ToGui(Input.pressPosition))) return false;
            tapTaken = true;
            return true;
        }

        static Vector2 ToGui(Vector2 screen)
        {
            return matrix.InverseMultiplyPoint(new Vector2(screen.x, Screen.height - screen.y));
        }

        public static void Box(Rect position, string text) { Box(position, text, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", position, text, style == null ? null : style.normal.background); }
        public static void DrawTexture(Rect position, Texture image) { Draw("Texture", position, "", image); }
    }
}
