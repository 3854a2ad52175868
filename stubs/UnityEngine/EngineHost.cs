// Stand-in for the Unity engine: the player loop that Unity runs by itself. EngineHost (not a Unity
// class) holds the scene builders and runs the frames for the start and the tests; it sends the
// messages (Awake, OnEnable, Start, Update, ...) by name, keeps the Invokes and the deferred destroys.
// Time is the engine's clock, which moves only with frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();

		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static Scene activeScene = new Scene("", -1);
		static string pendingScene;
		static bool inFrame, loading;

		class Pending { public Object obj; public double at; }
		static readonly List<Pending> destroys = new List<Pending>();

		class Invocation { public MonoBehaviour target; public string method; public double at; public long seq; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static long invokeSeq;

		// ---- the fixed host API ----

		public static void RegisterScene(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// One frame: Start (once, before the first Update) then Update, LateUpdate, due Invokes, trigger
		// messages, deferred destroys, and a scene load asked for during the frame.
		public static void Frame()
		{
			if (inFrame || loading) return;
			inFrame = true;
			try
			{
				Time.Advance();
				Input.BeginFrame();
				MonoBehaviour[] snap = behaviours.ToArray();
				foreach (MonoBehaviour b in snap)
					if (!b.destroyed && b.isOn && !b.started) { b.started = true; Call(b, "Start"); }
				foreach (MonoBehaviour b in snap)
					if (!b.destroyed && b.isOn && b.started) Call(b, "Update");
				foreach (MonoBehaviour b in snap)
					if (!b.destroyed && b.isOn && b.started) Call(b, "LateUpdate");
				RunInvokes();
				Physics.SendTriggers();
				RunDestroys();
			}
			finally { inFrame = false; }
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadNow(s);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		// For tests: every object goes (no messages), scenes, Invokes, clock, Input and the engine's
		// statics are forgotten, PlayerPrefs are read again from PLAYERPREFS_FILE.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear();
			scenes.Clear();
			activeScene = new Scene("", -1);
			pendingScene = null;
			inFrame = loading = false;
			destroys.Clear(); invokes.Clear();
			SceneManager.ClearEvents();
			Physics.Reset();
			Time.Reset();
			Input.Clear();
			StandInStatics.Reset();
			PlayerPrefs.Reload();
		}

		// A prefab asset: it and what is under it get no messages, are not found, survive scene loads.
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.assetRoot = true;
			return go;
		}

		// Calls the method on every live MonoBehaviour of an active GameObject that has it.
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy && !b.gameObject.inAsset)
					Call(b, message, args ?? new object[0]);
		}

		// ---- objects and messages ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			else if (c is Collider col) colliders.Add(col);
			else if (c is Camera cam) cameras.Add(cam);
		}

		// Awake when its object is first active (and not a prefab asset), then OnEnable/OnDisable
		// whenever "enabled and active" changes.
		internal static void Refresh(MonoBehaviour b)
		{
			GameObject go = b.gameObject;
			if (b.destroyed || go == null) return;
			bool live = go.activeInHierarchy && !go.inAsset;
			if (live && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				if (b.destroyed) return;
				live = go.activeInHierarchy && !go.inAsset;
			}
			bool on = live && b.isEnabled;
			if (on == b.isOn) return;
			b.isOn = on;
			Call(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform ch in go.transform.children.ToArray()) RefreshTree(ch.gameObject);
		}

		// Live objects of the type on active GameObjects, no prefab assets, in creation order.
		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.inAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			destroys.Add(new Pending { obj = obj, at = Time.now + delay });
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				Transform p = go.transform.parentT;
				DestroyTree(go);
				if (p != null) p.children.Remove(go.transform);
			}
			else if (obj is Transform) Debug.LogError("Destroying the Transform component is not allowed (" + obj.name + ")");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b) Farewell(b);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
			CancelInvoke(obj, null);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b) Farewell(b);
				c.destroyed = true;
				CancelInvoke(c, null);
			}
			go.destroyed = true;
		}

		static void Farewell(MonoBehaviour b)
		{
			if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
			if (b.awoken) Call(b, "OnDestroy");
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<Pending> due = destroys.FindAll(d => d.at <= Time.now + 1e-6);
				if (due.Count == 0) return;
				destroys.RemoveAll(d => due.Contains(d));
				foreach (Pending d in due) DestroyNow(d.obj);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, at = Time.now + Math.Max(0f, delay), seq = ++invokeSeq });
		}

		internal static void CancelInvoke(Object target, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			List<Invocation> due = invokes.FindAll(i => i.at <= Time.now + 1e-6);
			due.Sort((a, b) => a.at != b.at ? a.at.CompareTo(b.at) : a.seq.CompareTo(b.seq));
			foreach (Invocation i in due)
			{
				if (!invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (i.target.destroyed) continue;
				if (!Call(i.target, i.method))
					Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- scenes ----

		internal static void LoadScene(string name)
		{
			if (inFrame || loading) pendingScene = name;
			else LoadNow(name);
		}

		internal static void LoadScene(int index)
		{
			if (index >= 0 && index < scenes.Count) LoadScene(scenes[index].Key);
			else Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not registered.");
		}

		// Destroys the roots not kept with DontDestroyOnLoad; runs the builder; the scene becomes the
		// active one; then sceneLoaded, OnLevelWasLoaded and the destroys that came due.
		static void LoadNow(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
			loading = true;
			try
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parentT == null && !go.kept && !go.assetRoot) DestroyNow(go);
				activeScene = new Scene(name, index);
				Guard(scenes[index].Value);
				SceneManager.RaiseLoaded(activeScene);
				Broadcast("OnLevelWasLoaded", index);
				RunDestroys();
			}
			finally { loading = false; }
		}

		// ---- calling by name ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// The instance methods of that name (private and inherited too, an override once), cached.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			MethodInfo[] ms;
			if (methodCache.TryGetValue(key, out ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		// Calls the method by name (private and inherited too) with these arguments; missing trailing
		// parameters that are optional get their defaults, numbers are converted to the parameter's type,
		// and a method without parameters takes a call with an argument. False if there is none.
		// An exception is printed as one error line and the game goes on, unless ENGINE_THROW=1.
		internal static bool Call(object target, string method, params object[] args)
		{
			MethodInfo pick = null;
			object[] callArgs = null;
			foreach (MethodInfo m in Methods(target.GetType(), method))
				if ((callArgs = Fit(m.GetParameters(), args)) != null) { pick = m; break; }
			if (pick == null)
				foreach (MethodInfo m in Methods(target.GetType(), method))
					if (m.GetParameters().Length == 0) { pick = m; callArgs = new object[0]; break; }
			if (pick == null) return false;
			try { pick.Invoke(target, callArgs); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e, target, method); }
			return true;
		}

		static object[] Fit(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length < args.Length) return null;
			var res = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				if (i >= args.Length)
				{
					if (!ps[i].IsOptional) return null;
					res[i] = ps[i].HasDefaultValue && ps[i].DefaultValue != null ? ps[i].DefaultValue
						: pt.IsValueType ? Activator.CreateInstance(pt) : null;
				}
				else if (args[i] == null) { if (pt.IsValueType) return null; }
				else if (pt.IsInstanceOfType(args[i])) res[i] = args[i];
				else if (args[i] is IConvertible && (pt.IsPrimitive || pt.IsEnum || pt == typeof(string)))
				{
					try { res[i] = pt.IsEnum ? Enum.ToObject(pt, Convert.ToInt64(args[i])) : Convert.ChangeType(args[i], pt, System.Globalization.CultureInfo.InvariantCulture); }
					catch (Exception) { return null; }
				}
				else return null;
			}
			return res;
		}

		// Runs a delegate of the game or a builder; an exception is reported as for a message.
		internal static void Guard(Delegate d, params object[] args)
		{
			try { d.DynamicInvoke(args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e, d.Target, d.Method.Name); }
		}

		internal static void Report(Exception e, object target, string method)
		{
			if (Environment.GetEnvironmentVariable("ENGINE_THROW") == "1") ExceptionDispatchInfo.Capture(e).Throw();
			string where = "";
			foreach (StackFrame f in new StackTrace(e, true).GetFrames())
				if (f.GetFileName() != null) { where = " at " + System.IO.Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber(); break; }
			string owner = target is Component c && c.gameObject != null ? " on '" + c.gameObject.name + "'" : "";
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + (target == null ? "" : target.GetType().Name + ".") + method + owner + where + ")");
		}
	}

	// Game time moves only with frames: deltaTime is a fixed 1/30 s; a physics step is Unity's 0.02 s.
	public static class Time
	{
		internal static double now;
		static int frames;

		public static float deltaTime { get { return EngineHost.FrameTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get { return (float)now; } }
		public static int frameCount { get { return frames; } }

		internal static void Advance()
		{
			frames++;
			now += 1 / 30.0;
		}

		internal static void Reset()
		{
			now = 0;
			frames = 0;
		}
	}
}
