// Stand-in for the game engine's player loop: script messages (Awake, OnEnable, Start, Update,
// OnGUI, OnDisable, OnDestroy), coroutines, Invoke, delayed Destroy, scene switching and the
// clock. The host calls Engine.Frame() once a frame and registers a builder for each scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Seconds of game time one frame lasts at a time scale of 1.</summary>
		public const float FrameStep = 1f / 30f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Component> pendingWake = new List<Component>();
		static int deferDepth;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;

		/// <summary>Builds the named scene's objects; the host sets it. False for an unknown scene.</summary>
		public static Func<string, bool> SceneBuilder;

		class Invocation { public MonoBehaviour target; public string method; public float at; }

		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root.transform)) yield return go;
		}
		static IEnumerable<GameObject> Walk(Transform t)
		{
			if (t.destroyed) yield break;
			yield return t.gameObject;
			foreach (Transform child in t.children.ToArray())
				foreach (GameObject go in Walk(child)) yield return go;
		}
		static IEnumerable<MonoBehaviour> Scripts(GameObject under)
		{
			IEnumerable<GameObject> all = under == null ? AllObjects() : Walk(under.transform);
			return all.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		/// <summary>Holds back Awake and OnEnable until EndBuild, while a scene or clone is put together.</summary>
		public static void BeginBuild() { deferDepth++; }
		public static void EndBuild()
		{
			if (--deferDepth > 0) return;
			Component[] pending = pendingWake.ToArray();
			pendingWake.Clear();
			foreach (Component c in pending) Wake(c);
		}

		internal static void Created(Component c)
		{
			if (deferDepth > 0) pendingWake.Add(c);
			else Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.awoken || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
			if (mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "OnEnable", null);
		}

		internal static List<Behaviour> LiveBehaviours(GameObject go)
		{
			return Scripts(go).Where(b => b.awoken && b.isActiveAndEnabled).Cast<Behaviour>().ToList();
		}

		/// <summary>After an object was activated, deactivated, enabled or moved: wakes, enables and disables its scripts.</summary>
		internal static void Refresh(GameObject go, List<Behaviour> before)
		{
			foreach (MonoBehaviour mb in Scripts(go).ToArray())
			{
				if (mb.destroyed || pendingWake.Contains(mb)) continue;
				if (!mb.awoken) { Wake(mb); continue; }
				bool live = mb.isActiveAndEnabled;
				if (live && !before.Contains(mb)) Call(mb, "OnEnable", null);
				if (!live && before.Contains(mb)) Call(mb, "OnDisable", null);
				if (!mb.gameObject.activeInHierarchy) coroutines.RemoveAll(co => co.owner == mb);
			}
		}

		/// <summary>Finds the method by name on the most derived class first, private ones included.</summary>
		static MethodInfo Method(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount) ?? candidates.FirstOrDefault();
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message on a script; false when it has no such method.</summary>
		internal static bool Call(Component target, string name, object[] args)
		{
			MethodInfo m = Method(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) return false;
			object result = Run(target, m, args);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, routine, name);
			return true;
		}

		internal static object Invoke(Component target, string name, object[] args)
		{
			MethodInfo m = Method(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) throw new MissingMethodException(target.GetType().Name, name);
			return Run(target, m, args);
		}

		static object Run(Component target, MethodInfo m, object[] args)
		{
			int wanted = m.GetParameters().Length;
			object[] given = wanted == 0 ? null : args != null && args.Length == wanted ? Convert(m, args) : new object[wanted];
			try
			{
				return m.Invoke(target, given);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static object[] Convert(MethodInfo m, object[] args)
		{
			Type p = m.GetParameters()[0].ParameterType;
			object a = args[0];
			if (a != null && !p.IsInstanceOfType(a))
				a = a is IConvertible && typeof(IConvertible).IsAssignableFrom(p) ? System.Convert.ChangeType(a, p, System.Globalization.CultureInfo.InvariantCulture) : null;
			return new[] { a };
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.methodName == name).ToArray())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		/// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			co.waiting = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				co.waiting = y;
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null) co.resumeAt = Time.time + wait.seconds;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.waiting is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (co.waiting is WaitForSeconds) return Time.time >= co.resumeAt;
			if (co.waiting is WWW) return ((WWW)co.waiting).isDone;
			if (co.waiting is Coroutine) return ((Coroutine)co.waiting).done;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && coroutines.Contains(co) && !co.owner.destroyed && Ready(co, endOfFrame)) Step(co);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay });
		}
		internal static void CancelInvokes(MonoBehaviour target) { invokes.RemoveAll(i => i.target == target); }

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			destroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled) Call(c, "OnDisable", null);
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			List<GameObject> all = Walk(go.transform).ToList();
			foreach (MonoBehaviour mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
			{
				if (mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable", null);
			}
			foreach (MonoBehaviour mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
				if (mb.awoken) Call(mb, "OnDestroy", null);
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			Transform parent = go.transform.parent;
			if (parent != null) parent.children.Remove(go.transform);
			roots.Remove(go);
			coroutines.RemoveAll(co => co.owner.destroyed);
			invokes.RemoveAll(i => i.target.destroyed);
		}

		static readonly List<System.Threading.Thread> work = new List<System.Threading.Thread>();

		/// <summary>Real work of the machine (network) on a worker thread, finished before the next frame.</summary>
		internal static void Work(Action job)
		{
			System.Threading.Thread thread = new System.Threading.Thread(() => job()) { IsBackground = true };
			lock (work) work.Add(thread);
			thread.Start();
		}

		static void FinishWork()
		{
			System.Threading.Thread[] running;
			lock (work) { running = work.ToArray(); work.Clear(); }
			// Each frame waits here for all worker threads started since the last frame, up to 30
			// seconds each, so network work ends before scripts run; Unity never blocks its loop
			// on a download, which finishes over later frames.
			foreach (System.Threading.Thread t in running) t.Join(TimeSpan.FromSeconds(30));
		}

		internal static void LoadScene(string name) { pendingScene = name; }

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
		public static void SwitchScene(string name)
		{
			pendingScene = null;
			foreach (GameObject root in roots.ToArray())
				if (!root.keepOnLoad) DestroyNow(root);
			destroys.RemoveAll(d => d.Value == null);
			Application.loadedLevelName = name;
			BeginBuild();
			bool known = SceneBuilder != null && SceneBuilder(name);
			EndBuild();
			if (!known) Debug.LogError("Scene '" + name + "' couldn't be loaded: the host has no builder for it");
		}

		/// <summary>Removes every object and pending call, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear(); coroutines.Clear(); destroys.Clear(); invokes.Clear(); pendingWake.Clear();
			pendingScene = null; deferDepth = 0;
			Time.time = 0; Time.timeScale = 1;
			Random.Reseed();
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Frame()
		{
			FinishWork();
			Time.unscaledDeltaTime = FrameStep;
			// Every frame counts as exactly 1/30 s scaled by timeScale, however long it really
			// took, where Unity measures the real time between frames; at timeScale 0.5 a frame
			// adds about 0.0167 s to Time.time.
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;

			Input.DeliverMouse();

			// Scripts created or enabled by a Start start in the same pass, before this frame's Update.
			MonoBehaviour[] starting;
			while ((starting = Scripts(null).Where(mb => !mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled).ToArray()).Length > 0)
				foreach (MonoBehaviour mb in starting)
					if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
					{
						mb.started = true;
						Call(mb, "Start", null);
					}
			// Only Update is sent in this pass; this loop never sends FixedUpdate or LateUpdate,
			// which Unity's loop also calls on scripts.
			foreach (MonoBehaviour mb in Scripts(null).ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update", null);

			foreach (Invocation i in invokes.Where(i => Time.time >= i.at).ToArray())
			{
				invokes.Remove(i);
				// A method the target lacks makes Invoke throw MissingMethodException out of Frame
				// here, where Unity only logs an error that the Invoke couldn't be called and goes
				// on.
				if (!i.target.destroyed) Invoke(i.target, i.method, null);
			}
			ResumeCoroutines(false);

			GUI.BeginFrame();
			// Each live script gets one OnGUI call a frame, where Unity calls OnGUI once per GUI
			// event, at least a layout and a repaint pass each frame.
			foreach (MonoBehaviour mb in Scripts(null).ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "OnGUI", null);
			GUI.EndFrame();
			ResumeCoroutines(true);

			foreach (KeyValuePair<float, Object> d in destroys.Where(d => Time.time >= d.Key).ToArray())
			{
				destroys.Remove(d);
				DestroyNow(d.Value);
			}
			Input.EndFrame();
			if (pendingScene != null) SwitchScene(pendingScene);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float timeScale = 1f;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
