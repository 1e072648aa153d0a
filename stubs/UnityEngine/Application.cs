// Stand-in for the game engine's Application, SceneManager, PlayerPrefs, Debug, SystemInfo,
// attributes, CrashReporting and AndroidJavaClass. Settings (environment variables):
// GAME_DATA_PATH is Application.persistentDataPath (PlayerPrefs and saved files live there).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceType { Desktop }

	public static class Application
	{
		public static string loadedLevelName = "";
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always LinuxPlayer, whatever machine runs it, where Unity reports the platform the
		/// running player is actually on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cooking-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The truth of this machine: a local network when an interface other than loopback is up.</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
					&& n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
				// Only the local-network value or NotReachable comes out here, never
				// ReachableViaCarrierDataNetwork, which Unity can give on a phone using mobile
				// data.
				return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		public static void LoadLevel(string name) { Engine.LoadScene(name); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		/// <summary>Typed values, read from the file under persistentDataPath again whenever that folder changes.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
						: new Dictionary<string, object>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every set rewrites the whole file at once, where Unity keeps changes in memory until
			// PlayerPrefs.Save or a normal quit.
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, (long)value); }
		public static void SetFloat(string key, float value) { Set(key, (double)value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is double ? (float)(double)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static void DeleteAll()
		{
			Values.Clear();
			File.WriteAllText(FilePath, "{}");
		}

		/// <summary>Every key with its value, for the host's prefs command.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(p => p.Key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
		public static void LogException(Exception e)
		{
			string[] stack = (e.StackTrace ?? "").Split('\n');
			Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + string.Join(" ", stack.Take(2).Select(s => s.Trim())));
		}
		public static void Break() { Console.WriteLine("[log] Debug.Break: the editor would pause here"); }
	}

	public static class SystemInfo
	{
		/// <summary>This machine's id (/etc/machine-id), or its name where there is none.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = "/etc/machine-id";
				return File.Exists(file) ? File.ReadAllText(file).Trim() : Environment.MachineName;
			}
		}
		public static string deviceModel { get { return Environment.OSVersion.VersionString; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// min and max are dropped, unlike Unity's RangeAttribute, which keeps them in its min and
		/// max fields for the Inspector's slider.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped, so nothing gets added for it, unlike Unity, which adds the required
		/// component when the script is added.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	/// <summary>The Java bridge exists only on Android; this machine is not one.</summary>
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className) { throw new PlatformNotSupportedException("No Java VM outside Android: " + className); }
		public T CallStatic<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}

namespace UnityEngine.CrashLog
{
	/// <summary>No crash reporting service: it logs what it was given.</summary>
	public static class CrashReporting
	{
		public static void Init(string projectId, string version, string userId)
		{
			Debug.Log("CrashReporting.Init project " + projectId + " version " + version);
		}
	}
}
