// Stand-in for the game engine's input, screen and immediate-mode GUI. The host types input in;
// it is delivered one frame at a time. Mouse presses are ray-cast from Camera.main as the engine
// does, and the GUI controls drawn in the last frame are kept for the host to print.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode { Backspace = 8, Tab = 9, Return = 13, Mouse0 = 323 }

	public static class Screen
	{
		public static int width = 768;
		public static int height = 1024;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static string inputString = "";
		static bool held, down, up;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static GameObject pressed, hovered;

		/// <summary>The host's input for the next frame.</summary>
		public static void MouseDown(Vector3 position) { mousePosition = position; held = down = true; keysDown.Add(KeyCode.Mouse0); }
		public static void MouseUp(Vector3 position) { mousePosition = position; held = false; up = true; }
		public static void MoveMouse(Vector3 position) { mousePosition = position; }
		public static void KeyDown(KeyCode key) { keysDown.Add(key); }
		public static void Type(string text) { inputString += text; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		static GameObject UnderMouse()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit, Mathf.Infinity, ~(1 << 2))) return null;
			return hit.collider.gameObject;
		}

		static void Send(GameObject target, string message)
		{
			if (target == null) return;
			foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToArray())
				if (mb.isActiveAndEnabled) Engine.Call(mb, message, null);
		}

		/// <summary>The mouse messages of this frame, sent before the scripts' Update.</summary>
		internal static void DeliverMouse()
		{
			GameObject over = UnderMouse();
			if (hovered != null && hovered != over) Send(hovered, "OnMouseExit");
			hovered = over;
			if (down) { pressed = over; Send(pressed, "OnMouseDown"); }
			else if (held && pressed != null) Send(pressed, "OnMouseDrag");
			if (up && pressed != null)
			{
				GameObject released = pressed;
				pressed = null;
				Send(released, "OnMouseUp");
				if (released == over) Send(released, "OnMouseUpAsButton");
			}
			if (over != null) Send(over, "OnMouseOver");
		}

		internal static void EndFrame()
		{
			down = up = false;
			keysDown.Clear();
			inputString = "";
		}
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
	}

	public static class GUI
	{
		public class Control
		{
			public string kind, text;
			public Rect rect;
			public override string ToString() { return kind + " \"" + text + "\" at (" + rect.x + ", " + rect.y + ", " + rect.width + " x " + rect.height + ")"; }
		}

		public static GUISkin skin = new GUISkin();
		/// <summary>The controls drawn in the last frame.</summary>
		public static List<Control> drawn = new List<Control>();
		static List<Control> drawing = new List<Control>();
		static string clickLabel;
		static Vector2? clickPoint;
		static bool typedTaken;

		/// <summary>The host's click on a GUI button, by its label or at a point (GUI y runs from the top).</summary>
		public static void Click(string label) { clickLabel = label; }
		public static void Click(Vector2 point) { clickPoint = point; }

		internal static void BeginFrame() { drawing = new List<Control>(); typedTaken = false; }
		internal static void EndFrame() { drawn = drawing; clickLabel = null; clickPoint = null; }

		static void Record(string kind, Rect rect, string text) { drawing.Add(new Control { kind = kind, rect = rect, text = text }); }

		public static bool Button(Rect rect, string text)
		{
			Record("Button", rect, text);
			return clickLabel == text || (clickPoint.HasValue && rect.Contains(clickPoint.Value));
		}

		public static void Box(Rect rect, string text) { Record("Box", rect, text); }

		/// <summary>Takes the frame's typed characters (backspace deletes, Enter is not text), capped at maxLength.</summary>
		public static string TextField(Rect rect, string text, int maxLength, GUIStyle style)
		{
			StringBuilder result = new StringBuilder(text ?? "");
			if (!typedTaken)
			{
				typedTaken = true;
				foreach (char c in Input.inputString)
				{
					if (c == '\b') { if (result.Length > 0) result.Length--; }
					else if (c != '\n' && c != '\r' && result.Length < maxLength) result.Append(c);
				}
			}
			Record("TextField", rect, result.ToString());
			return result.ToString();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}
}
