// The host: does the engine's part for the game's scripts. It builds each scene's objects
// (Scenes.cs), runs the frame loop and reads typed commands, one a line, from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public const string Usage = "commands: scene NAME | wait SECONDS | click OBJECT | tap X Y | drag OBJECT DY | key KEY | type TEXT | swipe left|right|up|down | gui LABEL | show [OBJECT] | prefs | add COMPONENT field=value ... | quit";

		public static int Main(string[] args)
		{
			// Without an argument, the first scene is "Ads".
			Start(args.Length > 0 ? args[0] : "Ads");
			// Start has already filled in this variable when it was empty, so this prints the URL
			// actually in use.
			Console.WriteLine("score server: " + Environment.GetEnvironmentVariable("GAME_SERVER_URL"));
			Console.WriteLine(Usage);
			string line;
			// Commands are read until input ends or a line is exactly "quit" (spaces aside).
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				Run(line, Console.Out);
			}
			return 0;
		}

		/// <summary>
		/// The server is kept across Start calls so that a restart can dispose of the previous one.
		/// </summary>
		static ScoreServer server;

		/// <summary>Resets the engine, starts the score server stand-in unless GAME_SERVER_URL names
		/// another server, and loads the first scene.</summary>
		public static void Start(string firstScene)
		{
			Engine.Reset();
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			// A new local server is started only when no URL is set, or when the URL is the one
			// this host's earlier server published. Any other URL is left alone and no local
			// server runs.
			if (string.IsNullOrEmpty(url) || (server != null && url == server.Url))
			{
				if (server != null) server.Dispose();
				server = new ScoreServer(Application.persistentDataPath);
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			}
			// The builder must be set before SwitchScene, which uses it to build the first scene.
			Engine.SceneBuilder = Scenes.Build;
			Engine.SwitchScene(firstScene);
		}

		static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

		/// <summary>Runs one typed command.</summary>
		public static void Run(string line, TextWriter output)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			// Rest keeps the inner spaces of the command, so "type hello world" types "hello
			// world".
			string rest = line.Trim().Substring(words[0].Length).Trim();
			try
			{
				switch (words[0])
				{
					case "scene": Engine.SwitchScene(rest); Frames(1); break;
					// Seconds become whole frames, rounded up and at least 1. With a step of 0.02
					// s, "wait 0.05" runs ceil(2.5) = 3 frames, and "wait 0" still runs 1.
					case "wait": Frames(Math.Max(1, (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.FrameStep))); break;
					case "click": Click(Screen(Find(rest))); break;
					case "tap":
						Vector3 point = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
						// GUI coordinates count y from the top. With a screen height of 1024, "tap
						// 100 200" clicks the GUI at (100, 824).
						GUI.Click(new Vector2(point.x, UnityEngine.Screen.height - point.y));
						// The same point is then clicked for the scene's colliders.
						Click(point);
						break;
					case "drag": Drag(Find(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
					case "key": Key(rest); break;
					case "type": Input.Type(rest); Frames(1); break;
					case "swipe": Swipe(rest); Frames(1); break;
					case "gui": GUI.Click(rest); Frames(1); break;
					case "show": Show.Print(output, rest); break;
					case "prefs":
						foreach (var pair in PlayerPrefs.All()) output.WriteLine(pair.Key + " = " + pair.Value);
						break;
					case "add": Add(words); Frames(1); break;
					default: output.WriteLine("unknown command '" + words[0] + "'; " + Usage); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				output.WriteLine("error: " + e.Message);
			}
		}

		/// <summary>An active object by name or path ("a/b/c").</summary>
		public static GameObject Find(string name)
		{
			// The first path part is matched against every active object's name, and the rest is
			// looked up under it. If the path is absent or inactive under one object of that name,
			// the next one is tried.
			string[] parts = name.Split('/');
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			// An ArgumentException, so Run reports it instead of stopping.
			throw new ArgumentException("no active object named '" + name + "'");
		}

		/// <summary>Where a player sees the object: its collider's (or art's) centre on the screen.</summary>
		static Vector3 Screen(GameObject go)
		{
			Collider collider = go.GetComponent<Collider>();
			// A collider gives the point a player would press. Without one, the transform's
			// position is used.
			Vector3 centre = collider != null ? collider.bounds.center : go.transform.position;
			if (Camera.main == null) throw new ArgumentException("the scene has no main camera");
			Vector3 p = Camera.main.WorldToScreenPoint(centre);
			// Depth is dropped so that the point is a plain screen position.
			return new Vector3(p.x, p.y, 0);
		}

		static void Click(Vector3 point)
		{
			// Press and release fall in separate frames, so scripts see the mouse go down and come
			// up.
			Input.MouseDown(point);
			Frames(1);
			Input.MouseUp(point);
			Frames(1);
		}

		static void Drag(GameObject go, float dy)
		{
			Vector3 start = Screen(go);
			Input.MouseDown(start);
			Frames(1);
			// The pointer moves in 10 even steps, one frame each. With dy 100 it passes y+10, y+20
			// and so on to y+100, then releases there, 12 frames in all.
			const int steps = 10;
			for (int i = 1; i <= steps; i++)
			{
				Input.MoveMouse(start + new Vector3(0, dy * i / steps, 0));
				Frames(1);
			}
			Input.MouseUp(start + new Vector3(0, dy, 0));
			Frames(1);
		}

		static void Key(string name)
		{
			// Enter and Backspace also type their character for text fields. Other names are
			// parsed as KeyCode regardless of case, so "space" gives Space. An unknown name throws
			// ArgumentException.
			if (name == "Enter" || name == "Return") { Input.KeyDown(KeyCode.Return); Input.Type("\n"); }
			else if (name == "Backspace") { Input.KeyDown(KeyCode.Backspace); Input.Type("\b"); }
			else Input.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
			Frames(1);
		}

		/// <summary>Sends OnSwipe to the active scripts that listen for it, as the gesture recogniser does.</summary>
		static void Swipe(string direction)
		{
			SwipeGesture gesture = new SwipeGesture((FingerGestures.SwipeDirection)Enum.Parse(typeof(FingerGestures.SwipeDirection), direction, true));
			// ToArray takes a snapshot, so objects made or destroyed by an OnSwipe handler don't
			// change the loop. Only active, enabled scripts declaring an OnSwipe method are
			// called.
			foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy).ToArray())
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (mb.isActiveAndEnabled && mb.GetType().GetMethod("OnSwipe", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
						mb.SendMessage("OnSwipe", gesture);
		}

		/// <summary>A new object with the named script, its fields set, as one drops it into a scene.</summary>
		static void Add(string[] words)
		{
			// The name must be a full type name in the assembly holding the game's scripts, and
			// the type must be a MonoBehaviour.
			Type type = typeof(LevelManager).Assembly.GetType(words[1]);
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) throw new ArgumentException("no game script named '" + words[1] + "'");
			// The finally block ensures EndBuild follows BeginBuild even when a field assignment
			// throws.
			Engine.BeginBuild();
			try
			{
				Component script = new GameObject(words[1]).AddComponent(type);
				foreach (string pair in words.Skip(2))
				{
					// The split is at the first "=" only, so a value may contain "=". With
					// "speed=3", the text "3" is converted to the field's type using invariant
					// culture.
					string[] kv = pair.Split(new[] { '=' }, 2);
					FieldInfo field = type.GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					// A field that is missing, or a word without "=", is reported as an
					// ArgumentException.
					if (field == null || kv.Length < 2) throw new ArgumentException("no field '" + kv[0] + "' on " + type.Name);
					field.SetValue(script, Convert.ChangeType(kv[1], field.FieldType, CultureInfo.InvariantCulture));
				}
			}
			finally { Engine.EndBuild(); }
		}
	}
}
