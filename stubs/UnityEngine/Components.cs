// Stand-in for the game engine's built-in components and assets (renderers, colliders, camera,
// text mesh, audio, animator, particles, sprites, textures, materials): headless, each keeps what
// the scripts set so the host can print it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Something with a size in world units at scale 1: the placeholder art of a sprite.</summary>
	public interface ISized { Vector2 Size { get; } }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }

		/// <summary>The placeholder art's size times the object's scale, around its position.</summary>
		public Bounds bounds
		{
			get
			{
				ISized art = gameObject.components.OfType<ISized>().FirstOrDefault();
				Vector2 size = art == null ? Vector2.zero : art.Size;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer, ISized
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 Size { get { return sprite == null ? Vector2.zero : sprite.size; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>Size in world units at scale 1: the art's when the collider was added, unless the
		/// scene sets it.</summary>
		public Vector2 size;

		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
			}
		}
	}

	public class BoxCollider : Collider { }
	public class BoxCollider2D : Collider { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 512f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				return Engine.AllObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			return new Ray(origin, Vector3.forward);
		}
	}

	public static class Physics
	{
		/// <summary>The nearest active, enabled collider along the ray whose layer is in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hit = new RaycastHit();
			Collider best = null;
			float bestDistance = float.MaxValue;
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.components.OfType<Collider>())
				{
					if (!c.enabled) continue;
					Bounds b = c.bounds;
					float distance = b.center.z - ray.origin.z;
					if (distance < 0 || distance > maxDistance || !b.Contains2D(ray.origin) || distance >= bestDistance) continue;
					best = c;
					bestDistance = distance;
				}
			}
			if (best == null) return false;
			hit.collider = best;
			hit.distance = bestDistance;
			hit.point = new Vector3(ray.origin.x, ray.origin.y, ray.origin.z + bestDistance);
			return true;
		}
	}

	public static class LayerMask
	{
		/// <summary>Layer names of the scenes; the host adds its own.</summary>
		public static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Block" };
		public static int NameToLayer(string name) { return names.IndexOf(name); }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public string lastTrigger;
		public void SetTrigger(string name) { lastTrigger = name; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class Sprite : Object
	{
		public Vector2 size = new Vector2(100, 100);
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class Texture2D : Object
	{
		internal byte[] png;

		/// <summary>The image as PNG: the placeholder art is stored as a PNG file already.</summary>
		public byte[] EncodeToPNG() { return (byte[])png.Clone(); }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetColor(string name, Color value) { properties[name] = value; }
	}
}
