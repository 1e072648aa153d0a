// The host's show command: the active objects of the scene as a tree, with what a player would
// see of each (texts, sprite names, colour alpha, position), and the GUI drawn in the last frame.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Show
	{
		public static void Print(TextWriter output, string name)
		{
			// The time is printed in seconds, to two decimals.
			output.WriteLine("scene " + Application.loadedLevelName + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s");
			// With a name, only that object's subtree is printed. Find throws when no active
			// object matches. Without one, every root object is printed.
			IEnumerable<GameObject> roots = name.Length > 0 ? new[] { Program.Find(name) }
				: Engine.AllObjects().Where(g => g.transform.parent == null).ToArray();
			foreach (GameObject root in roots) Print(output, root.transform, "");
			// The GUI list is whatever was drawn in the last frame, not redrawn here.
			foreach (GUI.Control control in GUI.drawn) output.WriteLine("GUI " + control);
		}

		static void Print(TextWriter output, Transform t, string indent)
		{
			// An inactive object is skipped together with all its children.
			if (!t.gameObject.activeInHierarchy) return;
			output.WriteLine(indent + t.name + Describe(t.gameObject) + " at " + t.position);
			foreach (Transform child in t.Cast<Transform>()) Print(output, child, indent + "  ");
		}

		/// <summary>What a player sees of an object.</summary>
		public static string Describe(GameObject go)
		{
			List<string> parts = new List<string>();
			Renderer renderer = go.GetComponent<Renderer>();
			// A disabled renderer marks the object "hidden", while its sprite or text is still
			// listed.
			bool hidden = renderer != null && !renderer.enabled;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is tk2dBaseSprite)
				{
					tk2dBaseSprite s = (tk2dBaseSprite)c;
					parts.Add("sprite " + (s.CurrentSprite == null ? "(none)" : s.CurrentSprite.name) + Alpha(s.color));
				}
				else if (c is SpriteRenderer)
				{
					SpriteRenderer s = (SpriteRenderer)c;
					parts.Add("sprite " + (s.sprite == null ? "(none)" : s.sprite.name) + Alpha(s.color));
				}
				else if (c is Image && ((Image)c).sprite != null) parts.Add("image " + ((Image)c).sprite.name);
				else if (c is tk2dTextMesh) parts.Add("text \"" + ((tk2dTextMesh)c).shownText + "\"" + Alpha(((tk2dTextMesh)c).color));
				else if (c is TextMesh) parts.Add("text \"" + ((TextMesh)c).text + "\"" + Alpha(((TextMesh)c).color));
				else if (c is Text) parts.Add("text \"" + ((Text)c).text + "\"");
				else if (c is AudioSource && ((AudioSource)c).isPlaying) parts.Add("playing " + ((AudioSource)c).clip.name);
			}
			if (hidden) parts.Add("hidden");
			if (go.transform.localScale != Vector3.one) parts.Add("scale " + go.transform.localScale);
			// Only a changed scale and the rotation about z are added. An unrotated object gets
			// neither.
			if (go.transform.localRotation.eulerAngles != Vector3.zero) parts.Add("angle " + go.transform.localRotation.eulerAngles.z.ToString("F1", CultureInfo.InvariantCulture));
			// An object with nothing to show gets no brackets at all.
			return parts.Count == 0 ? "" : " [" + string.Join(", ", parts) + "]";
		}

		/// <summary>
		/// Alpha is reported only below 1, so 0.5 adds " alpha 0.50" and full opacity adds nothing.
		/// </summary>
		static string Alpha(Color c) { return c.a < 1 ? " alpha " + c.a.ToString("F2", CultureInfo.InvariantCulture) : ""; }
	}
}
