// Stand-in for Unity's immediate-mode GUI. Nothing is drawn: each call of a frame is recorded in GUI.drawn
// (kind, rect on the screen, and the texture's name, the text or the style) so that the host can show it, and
// a Button answers true when the frame's click, set by the host, lies inside it.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperCenter,
		MiddleLeft
	}

	public enum ScaleMode
	{
		ScaleToFit
	}

	public class RectOffset
	{
		public int top;
		public int left;
		public int right;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle window = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static int depth;
		public static List<string> drawn = new List<string>();
		// The frame's click, in GUI points from the top left.
		public static Vector2? click;
		private static Vector2 Origin;

		private static Rect Record(string kind, Rect position, string what)
		{
			Rect onScreen = new Rect(position.x + Origin.x, position.y + Origin.y, position.width, position.height);
			drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.#},{2:0.#},{3:0.#},{4:0.#} {5}",
				kind, onScreen.x, onScreen.y, onScreen.width, onScreen.height, what.Replace("\n", "\\n")));
			return onScreen;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("DrawTexture", position, image.name);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			DrawTexture(position, image);
		}

		public static void Box(Rect position, Texture image)
		{
			Record("Box", position, image.name);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("Label", position, text);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Texture2D background = style.normal.background;
			Rect onScreen = Record("Button", position, style.name + (background == null ? "" : " " + background.name));
			return click.HasValue && onScreen.Contains(click.Value);
		}

		// Calls the window's function at once, its GUI calls placed relative to the window.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Record("Window", clientRect, style.name);
			Vector2 outer = Origin;
			Origin = new Vector2(outer.x + clientRect.x, outer.y + clientRect.y);
			func(id);
			Origin = outer;
			return clientRect;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.drawn.Add(string.Format(CultureInfo.InvariantCulture, "RotateAroundPivot {0:0.#} at {1:0.#},{2:0.#}", angle, pivotPoint.x, pivotPoint.y));
		}
	}
}
