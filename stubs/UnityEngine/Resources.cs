// Stand-in for the game engine's Resources: prefabs that the host registers by path, and the
// game's data assets and placeholder art from the Resources folder beside the game assembly
// (NAME.json holds a scriptable object's serialised fields with its class in "$class"; NAME.png
// is a texture or sprite). Paths are matched without regard to case, as the engine does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static string Folder { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

		/// <summary>A new prefab, kept at a path when one is given: an asset, never in a scene, so its
		/// scripts do not run until it is instantiated.</summary>
		public static GameObject Prefab(string path, string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.asset = true;
			Engine.roots.Remove(prefab);
			if (path != null) loaded[path] = prefab;
			return prefab;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type type)
		{
			Object found;
			string key = path + "|" + type.Name;
			if (loaded.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
			if (loaded.TryGetValue(key, out found)) return found;
			string file = FindFile(path);
			if (file == null) return null;
			if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				found = type == typeof(Sprite) ? (Object)new Sprite(name) : new Texture2D { name = name, png = File.ReadAllBytes(file) };
			}
			else found = ReadAsset(file);
			if (found != null && !type.IsInstanceOfType(found)) return null;
			loaded[key] = found;
			return found;
		}

		public static T[] LoadAll<T>(string folder) where T : Object
		{
			string dir = Path.Combine(Folder, folder);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
				.OrderBy(n => n, StringComparer.Ordinal).Select(n => Load<T>(folder + "/" + n)).Where(a => a != null).ToArray();
		}

		public static void UnloadUnusedAssets() { }

		/// <summary>The file of a path under the Resources folder, each part matched without regard to case.</summary>
		static string FindFile(string path)
		{
			string dir = Folder;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length && dir != null; i++)
			{
				if (!Directory.Exists(dir)) return null;
				if (i < parts.Length - 1)
					dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				else
					return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase));
			}
			return null;
		}

		static Object ReadAsset(string file)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			string className = (string)json["$class"];
			json.Remove("$class");
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (type == null) throw new UnityException("Unknown asset class " + className + " in " + file);
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileNameWithoutExtension(file);
			Fill(json, asset);
			return asset;
		}

		/// <summary>Fills the fields the engine serialises (public ones and [SerializeField] private ones).</summary>
		public static void Fill(JObject json, object target)
		{
			JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = new SerialisedFields(),
				Converters = { new SpriteByName() },
				MissingMemberHandling = MissingMemberHandling.Error,
			});
			using (JsonReader reader = json.CreateReader()) serializer.Populate(reader, target);
		}

		class SerialisedFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> fields = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)));
				return fields;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}
		}

		/// <summary>A sprite in an asset is named by its placeholder art: a blank sprite of that name.</summary>
		class SpriteByName : JsonConverter
		{
			public override bool CanConvert(Type t) { return t == typeof(Sprite); }
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
			{
				return reader.Value == null ? null : Load<Sprite>((string)reader.Value) ?? new Sprite((string)reader.Value);
			}
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) { writer.WriteValue(((Sprite)value).name); }
		}
	}
}
