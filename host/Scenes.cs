// The host's scene builders: each scene holds only the objects its scripts look up, with the
// fields the scripts read filled in, as the engine's scene files would. Art is blank: sprites are
// named entries of sprite collections.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// RecipeSelect0 to RecipeSelect3 share one builder. MainSceneMatch3 and MainScene share
		/// GameScene, told apart by its flag.
		/// </summary>
		static readonly Dictionary<string, Func<bool>> builders = new Dictionary<string, Func<bool>>
		{
			{ "Ads", Ads },
			{ "Splash", Splash },
			{ "Lobby", Lobby },
			{ "StageSelect", StageSelect },
			{ "RecipesBookSelect", RecipesBookSelect },
			{ "RecipeSelect", RecipeSelect },
			{ "RecipeSelect0", RecipeSelect },
			{ "RecipeSelect1", RecipeSelect },
			{ "RecipeSelect2", RecipeSelect },
			{ "RecipeSelect3", RecipeSelect },
			{ "Recipes", Recipes },
			{ "Intro", Intro },
			{ "MainSceneMatch3", () => GameScene(true) },
			{ "MainScene", () => GameScene(false) },
			{ "Ranking", Ranking },
			{ "Trophies", Trophies },
		};

		/// <summary>Builds the named scene; false when the host has no such scene.</summary>
		public static bool Build(string name)
		{
			Func<bool> build;
			// An unknown name returns false without building anything. Otherwise the result is the
			// builder's own return value.
			return builders.TryGetValue(name, out build) && build();
		}

		/// <summary>
		/// The cache is static, so collections of the same name are shared by every scene built in
		/// this run.
		/// </summary>
		static readonly Dictionary<string, tk2dSpriteCollectionData> collections = new Dictionary<string, tk2dSpriteCollectionData>();

		/// <summary>A shared collection of blank sprites, all of one size, holding at least the named ones.</summary>
		public static tk2dSpriteCollectionData Collection(string name, float width, float height, params string[] sprites)
		{
			tk2dSpriteCollectionData c;
			// The width and height apply only to sprites added now. A sprite already in the
			// collection keeps the size it got first.
			if (!collections.TryGetValue(name, out c)) collections[name] = c = new tk2dSpriteCollectionData(name);
			foreach (string sprite in sprites)
				if (c.GetSpriteIdByName(sprite) < 0) c.spriteDefinitions.Add(new tk2dSpriteDefinition { name = sprite, size = new Vector2(width, height) });
			return c;
		}

		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			// The parent is set before the position, so x, y and z are relative to the parent.
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static tk2dSprite Sprite(GameObject go, tk2dSpriteCollectionData collection, string sprite)
		{
			// The renderer is added before the sprite component. A sprite name absent from the
			// collection gives a negative id, the same test Collection uses.
			go.AddComponent<MeshRenderer>();
			tk2dSprite s = go.AddComponent<tk2dSprite>();
			s.Collection = collection;
			s.spriteId = collection.GetSpriteIdByName(sprite);
			return s;
		}

		/// <summary>A 2D Toolkit text.</summary>
		public static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "")
		{
			tk2dTextMesh mesh = Obj(name, parent, x, y, -1).AddComponent<tk2dTextMesh>();
			mesh.text = text;
			// The text is committed after it is set.
			mesh.Commit();
			return mesh;
		}

		/// <summary>A 2D Toolkit sprite button whose click sends message to target (to its own scripts when target is null).</summary>
		public static GameObject TkButton(string name, Transform parent, float x, float y, tk2dSpriteCollectionData collection, string sprite, GameObject target, string message)
		{
			return TkButton(Obj(name, parent, x, y, -1), collection, sprite, target, message);
		}

		static GameObject TkButton(GameObject go, tk2dSpriteCollectionData collection, string sprite, GameObject target, string message)
		{
			Sprite(go, collection, sprite);
			go.AddComponent<BoxCollider>();
			tk2dButton button = go.AddComponent<tk2dButton>();
			// A null target makes the button message its own object.
			button.targetObject = target ?? go;
			button.messageName = message;
			return go;
		}

		/// <summary>The orthographic main camera: one world unit a pixel, the screen centred on the origin.</summary>
		static void Camera()
		{
			GameObject cam = Obj("Main Camera", null, 0, 0, -100);
			cam.tag = "MainCamera";
			// The orthographic size is half the screen height, so one unit is one pixel. A screen
			// 1024 high gives size 512, and the view spans y from -512 to 512 around the camera at
			// the origin.
			cam.AddComponent<Camera>().orthographicSize = UnityEngine.Screen.height / 2f;
		}

		static bool Ads()
		{
			Camera();
			GameObject go = Obj("Admob");
			go.AddComponent<AdmobBanner>().adUnitId = new AdmobBanner.Platforms { android = "interstitial-android", ios = "interstitial-ios" };
			// These fields are set through Fields.Set, which reaches private fields by reflection
			// and sets them as they would be filled from a scene file.
			Fields.Set(go.AddComponent<UnityPerformance>(), "projectID", "cooking-game", "version", "1.0");
			return true;
		}

		static bool Splash()
		{
			Camera();
			GameObject go = Obj("Splash");
			// The splash starts on "splash_studio". Both splash sprites are in the collection.
			tk2dSprite sprite = Sprite(go, Collection("splash", 768, 1024, "splash_studio", "splash_game"), "splash_studio");
			go.AddComponent<SplashScreenManager>().splashes = sprite;
			return true;
		}

		/// <summary>A sprite shown by a SpriteRenderer, with blank art of that size.</summary>
		public static SpriteRenderer Art(GameObject go, string sprite, float width, float height)
		{
			SpriteRenderer r = go.AddComponent<SpriteRenderer>();
			r.sprite = new Sprite(sprite) { size = new Vector2(width, height) };
			return r;
		}

		static SpriteButton.Sprites.SpriteConfig Config(string sprite)
		{
			// A null name gives a config with no sprite.
			return new SpriteButton.Sprites.SpriteConfig { sprite = sprite == null ? null : new Sprite(sprite) };
		}

		/// <summary>A button whose click sends message to target.</summary>
		public static GameObject Button(string name, Transform parent, float x, float y, string sprite, GameObject target, string message)
		{
			GameObject go = Obj(name, parent, x, y, -1);
			Art(go, sprite, 160, 70);
			go.AddComponent<BoxCollider>();
			return Clickable(go, sprite, target, message);
		}

		/// <summary>Makes an object with art and a collider send message to target when clicked.</summary>
		static GameObject Clickable(GameObject go, string sprite, GameObject target, string message)
		{
			go.AddComponent<AudioSource>();
			SpriteButton button = go.AddComponent<SpriteButton>();
			// Only the pressed state gets a sprite, named after the art with "_down" added. The
			// other states have none.
			button.sprites = new SpriteButton.Sprites { up = Config(null), down = Config(sprite + "_down"), hover = Config(null), disabled = Config(null) };
			button.animations = new SpriteButton.AnimationElements { onClick = SpriteButton.AnimationStyle.PUNCH };
			// The click event starts with an empty sendParams list, so ParamButton can add to it.
			button.onClick = new SpriteButton.ButtonEvent
			{
				target = target, message = message, sound = new AudioClip("click", 0.3f),
				sendParams = new List<SpriteButton.ButtonEvent.ButtonEventParam>(),
			};
			return go;
		}

		static GameObject Popup(string name, Transform parent, float z, string sprite, float width, float height)
		{
			GameObject go = Obj(name, parent, 0, 0, z);
			Art(go, sprite, width, height);
			go.AddComponent<BoxCollider>();
			// Each popup starts inactive. It has a collider so that it can take clicks once shown.
			go.SetActive(false);
			return go;
		}

		static bool Lobby()
		{
			Camera();
			LobbyBooks();
			GameObject theme = Obj("SoundTheme");
			AudioSource music = theme.AddComponent<AudioSource>();
			music.clip = new AudioClip("lobby_theme", 60f);
			music.loop = true;
			// The theme plays from the start, so show lists the SoundTheme object as playing
			// "lobby_theme".
			music.Play();
			theme.AddComponent<PersistentSoundTheme>();
			GameObject logo = Obj("Logo", null, 0, 300);
			Sprite(logo, Collection("lobby", 400, 200, "logo"), "logo");
			logo.AddComponent<Rotationer>();
			Obj("DatabaseManager").AddComponent<DatabaseManager>();
			Obj("Analytics").AddComponent<StartAlertAnalytics>().screenName = "/lobby";

			GameObject options = Obj("Options");
			OptionsPopup popup = options.AddComponent<OptionsPopup>();
			NamePopup name = options.AddComponent<NamePopup>();
			Button("OptionsButton", null, 300, 450, "options_button", options, "GoToOptions");

			popup.background = Popup("Background", options.transform, -10, "background_black", 768, 1024);
			// The background is fully transparent yet keeps its collider. A click on it sends
			// CloseCurrentPopup, and show reports it as "alpha 0.00".
			popup.background.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
			Clickable(popup.background, "background_black", options, "CloseCurrentPopup");

			popup.optionsPopup = Popup("OptionsPopup", options.transform, -20, "options_panel", 500, 600);
			Transform panel = popup.optionsPopup.transform;
			GameObject playerName = Obj("PlayerName", panel, 0, 220, -1);
			popup.playerName = playerName.AddComponent<TextMesh>();
			// The sound button starts with the "sound on" art.
			popup.soundButton = Button("SoundButton", panel, 0, 100, "sound_on_up", options, "ToggleSound");
			popup.soundSprites = new OptionsPopup.SoundSprites
			{
				soundOn = new OptionsPopup.SoundSprites.Sprites { up = new Sprite("sound_on_up"), down = new Sprite("sound_on_down") },
				soundOff = new OptionsPopup.SoundSprites.Sprites { up = new Sprite("sound_off_up"), down = new Sprite("sound_off_down") },
			};
			Button("ChangeNameButton", panel, 0, 0, "change_name", options, "ChangeName");
			Button("EraseButton", panel, 0, -100, "erase_data", options, "EraseData");
			Button("CloseButton", panel, 200, 260, "close", options, "CloseOptions");

			popup.confirmErasePopup = Popup("ConfirmErase", options.transform, -30, "confirm_panel", 400, 300);
			// Scale zero keeps the panel invisible even once it is activated.
			popup.confirmErasePopup.transform.localScale = Vector3.zero;
			Button("YesButton", popup.confirmErasePopup.transform, -90, -60, "yes", options, "EraseConfirmYes");
			Button("NoButton", popup.confirmErasePopup.transform, 90, -60, "no", options, "EraseConfirmNo");

			// Both scripts share one tooltip object.
			popup.tooltip = name.tooltip = Popup("Tooltip", options.transform, -30, "tooltip_name", 400, 120);
			// Only y moves, to -300; z stays -30.
			popup.tooltip.transform.localPosition = new Vector3(0, -300, -30);
			popup.namePopup = name;

			name.myPopup = Popup("NamePopup", options.transform, -40, "name_panel", 500, 300);
			name.myPopup.transform.localScale = Vector3.zero;
			name.GUIPosition = Obj("NameField", name.myPopup.transform, -200, 40, -1).transform;
			Button("OkButton", name.myPopup.transform, 0, -90, "ok", options, "ClosePopup");
			name.style = new GUIStyle { fontSize = 40 };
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
			// The arguments come as name and value pairs. A trailing name without a value is
			// ignored, since the loop needs both i and i+1.
			for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			{
				string name = (string)namesAndValues[i];
				System.Reflection.FieldInfo f = null;
				// Base types are searched too, because GetField on a derived type does not return
				// private fields declared in its base classes.
				for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
					f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (f == null) throw new ArgumentException("no field " + name + " on " + target.GetType().Name);
				// The value is stored as given, without conversion, so it must already match the
				// field's type.
				f.SetValue(target, namesAndValues[i + 1]);
			}
		}
	}
}
