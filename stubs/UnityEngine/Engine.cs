// A stand-in for the Unity engine, not Unity: the host sets the screen, the frame's time and the mouse.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here; in Unity, Screen.width and Screen.height are read-only and give the
        /// real window's size.
        /// </summary>
        public static int width = 480;
        public static int height = 800;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        // Pixels from the bottom-left, as in Unity.
        public static Vector3 mousePosition;

        // Set by the host for the one frame in which it presses or releases the left button.
        public static bool LeftButtonDown;
        public static bool LeftButtonUp;

        /// <summary>
        /// Only button 0 ever answers here; in Unity, buttons 1 and 2 report the right and middle
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && LeftButtonDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && LeftButtonUp;
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2}, {3})", this.x, this.y, this.width, this.height);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1F)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", this.r, this.g, this.b, this.a);
        }
    }

    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture2D
    {
        private readonly int Width;
        private readonly Color[] Pending;
        public readonly Color[] Pixels;

        /// <summary>
        /// The format and mipmap arguments are ignored here, unlike in Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.Width = width;
            this.Pending = new Color[width * height];
            this.Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            this.Pending[y * this.Width + x] = color;
        }

        // What SetPixel wrote is drawn only once applied, as in Unity.
        public void Apply()
        {
            this.Pending.CopyTo(this.Pixels, 0);
        }
    }
}
