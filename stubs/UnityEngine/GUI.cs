// Stand-in for the Unity engine (UnityEngine): immediate GUI and GUI elements. Nothing is rendered:
// each draw is recorded with where it lands on the screen after the GUI matrix.
using System.Numerics;

namespace UnityEngine
{
	public class Drawn
	{
		public string Kind;
		public string Name;
		public Rect Area;
		public float Alpha;
	}

	public enum EventType
	{
		Repaint,
	}

	/// <summary>
	/// OnGUI runs once a frame here, for the repaint.
	/// </summary>
	public class Event
	{
		public static readonly Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public enum TextAnchor
	{
		UpperCenter,
		MiddleLeft,
		MiddleCenter,
	}

	public enum FontStyle
	{
		Normal,
		Bold,
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
	}

	public static class GUI
	{
		internal static Matrix3x2 matrix = Matrix3x2.Identity;
		private static Rect? scrollArea;
		private static Vector2 scrollPosition;

		public static Color color = Color.white;
		/// <summary>
		/// Stored but not used, so draws stay in call order, whereas Unity draws GUI with a lower
		/// depth on top.
		/// </summary>
		public static int depth;

		internal static void Reset()
		{
			matrix = Matrix3x2.Identity;
			color = Color.white;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null)
			{
				Record("texture", image.name, position);
			}
		}

		/// <summary>
		/// The style is ignored here; Unity uses it for font, colour and alignment.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("label", text, position);
		}

		/// <summary>
		/// True for a click inside the button as the GUI matrix places it.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect area = Record("button", style.normal.background == null ? text : style.normal.background.name, position);
			return Engine.MouseDown && area.Contains(Engine.MousePosition);
		}

		/// <summary>
		/// No scrollbar is drawn or dragged, and a nested view replaces the outer one, where Unity
		/// nests them.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, System.Math.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, System.Math.Max(0, viewRect.height - position.height));
			scrollArea = position;
			GUI.scrollPosition = scrollPosition;
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			scrollArea = null;
		}

		private static Rect Record(string kind, string name, Rect position)
		{
			if (scrollArea != null)
			{
				Rect area = scrollArea.Value;
				position.x += area.x - scrollPosition.x;
				position.y += area.y - scrollPosition.y;
				if (position.x >= area.x + area.width || position.x + position.width <= area.x || position.y >= area.y + area.height || position.y + position.height <= area.y)
				{
					return new Rect();
				}
			}
			System.Numerics.Vector2 a = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(position.x, position.y), matrix);
			System.Numerics.Vector2 b = System.Numerics.Vector2.Transform(new System.Numerics.Vector2(position.x + position.width, position.y + position.height), matrix);
			System.Numerics.Vector2 min = System.Numerics.Vector2.Min(a, b);
			System.Numerics.Vector2 max = System.Numerics.Vector2.Max(a, b);
			Rect screen = new Rect(min.X, Screen.height - max.Y, max.X - min.X, max.Y - min.Y);
			Engine.Draws.Add(new Drawn { Kind = kind, Name = name, Area = screen, Alpha = color.a });
			return screen;
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			GUI.matrix *= Matrix3x2.CreateScale(scale.x, scale.y, new System.Numerics.Vector2(pivotPoint.x, pivotPoint.y));
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix *= Matrix3x2.CreateRotation(angle * (float)System.Math.PI / 180, new System.Numerics.Vector2(pivotPoint.x, pivotPoint.y));
		}
	}

	public class GUITexture : Behaviour
	{
		internal bool hovered;

		public Texture texture;
		public Rect pixelInset;

		/// <summary>
		/// Where the element shows, origin bottom left: its position times the screen size, plus the inset.
		/// </summary>
		public Rect GetScreenRect()
		{
			// localScale is ignored here, whereas Unity's GUITexture also adds localScale times
			// the screen size to the rect's size.
			return new Rect(transform.position.x * Screen.width + pixelInset.x, transform.position.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}

		public bool HitTest(Vector3 screenPosition)
		{
			return GetScreenRect().Contains(screenPosition);
		}
	}

	public class GUIText : Behaviour
	{
		public string text;
		public Vector2 pixelOffset;
		public Font font;
		public Material material = new Material();
		public TextAnchor anchor;
	}
}
