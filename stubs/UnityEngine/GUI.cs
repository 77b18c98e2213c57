// A stand-in for Unity's immediate-mode GUI, not Unity: in place of painting, each call adds what it
// draws to the current frame's elements, which the host reads and clears.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle
    {
        Bold = 1
    }

    public class Font
    {
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public GUIStyleState normal = new GUIStyleState();
        public Font font;

        public GUIStyle(string name)
        {
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle("button");
        public GUIStyle textField = new GUIStyle("textfield");
        public GUIStyle label = new GUIStyle("label");
        public Font font = new Font();
    }

    public static class GUI
    {
        public class Element
        {
            public string Kind;
            public Rect Rect;
            public string Text;

            public override string ToString()
            {
                return this.Kind + " " + this.Rect + " " + this.Text;
            }
        }

        public static GUISkin skin = new GUISkin();

        public static readonly List<Element> Elements = new List<Element>();

        public static void Box(Rect position, string text)
        {
            Add("Box", position, text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Add("Box", position, text);
        }

        public static void Label(Rect position, string text)
        {
            Add("Label", position, text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Add("Label", position, text);
        }

        public static bool Button(Rect position, string text)
        {
            Add("Button", position, text);

            // GUI coordinates run from the top-left; the mouse's from the bottom-left.
            var X = Input.mousePosition.x;
            var Y = Screen.height - Input.mousePosition.y;

            // Here a release inside the rect is enough; Unity also needs the press to have begun
            // on the same button.
            return Input.GetMouseButtonUp(0) && X >= position.x && X < position.x + position.width && Y >= position.y && Y < position.y + position.height;
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, text);
        }

        public static string TextField(Rect position, string text)
        {
            Add("TextField", position, text);

            // The text comes back unchanged because no keys reach it here; in Unity it returns
            // what the user typed.
            return text;
        }

        public static void DrawTexture(Rect position, Texture2D image)
        {
            // Only the first pixel is recorded; Unity draws the whole texture scaled into the
            // rect.
            Add("Texture", position, image.Pixels[0].ToString());
        }

        private static void Add(string Kind, Rect Rect, string Text)
        {
            Elements.Add(new Element { Kind = Kind, Rect = Rect, Text = Text });
        }
    }
}
