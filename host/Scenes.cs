// The host's scene builders: each scene holds only the objects its scripts look up, with the
// fields the scripts read filled in, as the engine's scene files would. Art is blank: sprites are
// named entries of sprite collections.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		static readonly Dictionary<string, Func<bool>> builders = new Dictionary<string, Func<bool>>
		{
			{ "Ads", Ads },
			{ "Splash", Splash },
			{ "Lobby", Lobby },
		};

		/// <summary>Builds the named scene; false when the host has no such scene.</summary>
		public static bool Build(string name)
		{
			Func<bool> build;
			return builders.TryGetValue(name, out build) && build();
		}

		static readonly Dictionary<string, tk2dSpriteCollectionData> collections = new Dictionary<string, tk2dSpriteCollectionData>();

		/// <summary>A shared collection of blank sprites, all of one size.</summary>
		public static tk2dSpriteCollectionData Collection(string name, float width, float height, params string[] sprites)
		{
			tk2dSpriteCollectionData c;
			if (!collections.TryGetValue(name, out c)) collections[name] = c = new tk2dSpriteCollectionData(name, new Vector2(width, height), sprites);
			return c;
		}

		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static tk2dSprite Sprite(GameObject go, tk2dSpriteCollectionData collection, string sprite)
		{
			go.AddComponent<MeshRenderer>();
			tk2dSprite s = go.AddComponent<tk2dSprite>();
			s.Collection = collection;
			s.spriteId = collection.GetSpriteIdByName(sprite);
			return s;
		}

		/// <summary>The orthographic main camera: one world unit a pixel, the screen centred on the origin.</summary>
		static void Camera()
		{
			GameObject cam = Obj("Main Camera", null, 0, 0, -100);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().orthographicSize = UnityEngine.Screen.height / 2f;
		}

		static bool Ads()
		{
			Camera();
			GameObject go = Obj("Admob");
			go.AddComponent<AdmobBanner>().adUnitId = new AdmobBanner.Platforms { android = "interstitial-android", ios = "interstitial-ios" };
			Fields.Set(go.AddComponent<UnityPerformance>(), "projectID", "cooking-game", "version", "1.0");
			return true;
		}

		static bool Splash()
		{
			Camera();
			GameObject go = Obj("Splash");
			tk2dSprite sprite = Sprite(go, Collection("splash", 768, 1024, "splash_studio", "splash_game"), "splash_studio");
			go.AddComponent<SplashScreenManager>().splashes = sprite;
			return true;
		}

		static bool Lobby()
		{
			Camera();
			GameObject theme = Obj("SoundTheme");
			AudioSource music = theme.AddComponent<AudioSource>();
			music.clip = new AudioClip("lobby_theme", 60f);
			music.loop = true;
			music.Play();
			theme.AddComponent<PersistentSoundTheme>();
			GameObject logo = Obj("Logo", null, 0, 300);
			Sprite(logo, Collection("lobby", 400, 200, "logo"), "logo");
			logo.AddComponent<Rotationer>();
			return true;
		}
	}
}

namespace Host
{
	/// <summary>Sets a script's serialised private fields, as the engine fills them from a scene file.</summary>
	public static class Fields
	{
		public static void Set(object target, params object[] namesAndValues)
		{
			for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			{
				string name = (string)namesAndValues[i];
				System.Reflection.FieldInfo f = null;
				for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
					f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (f == null) throw new ArgumentException("no field " + name + " on " + target.GetType().Name);
				f.SetValue(target, namesAndValues[i + 1]);
			}
		}
	}
}
