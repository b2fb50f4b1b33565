// Stands in for the Unity engine: the player loop, scene loading, the object registry and the script messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Every frame advances the clock by this fixed amount, while Unity's frame time follows
		/// real elapsed time.
		/// </summary>
		public static float FrameTime = 0.02f;
		public static bool QuitRequested { get; set; }
		public static bool Loading { get; private set; }
		// Script exceptions are logged and the loop goes on, as in the engine; tests may want them thrown.
		public static bool RethrowExceptions;
		public static Exception LastException { get; private set; }

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<(Object obj, double due)> delayedDestroy = new List<(Object, double)>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static long invokeSeq;
		internal static int cloning;
		internal static int loadedLevel;
		internal static int? pendingLevel;

		class InvokeEntry { public MonoBehaviour b; public string name; public double due; public long seq; }

		public static void RegisterScene(int index, Action build) => scenes[index] = build;

		public static void Start(int scene = 0)
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); colliders.Clear();
			pendingDestroy.Clear(); delayedDestroy.Clear(); invokes.Clear(); pendingLevel = null;
			QuitRequested = false;
			Time.Reset(); Input.Reset(); Physics2D.Reset();
			LoadScene(scene);
			FlushDestroys();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) RunFrame(); }

		public static void RunFrame()
		{
			FlushDestroys(); // what was destroyed between frames is gone before the next one begins
			Time.BeginFrame(FrameTime);
			while (Time.BeginFixedStep())
			{
				try { StartPending(); Each("FixedUpdate"); Physics2D.Step(); }
				finally { Time.EndFixedStep(); }
			}
			StartPending();
			Each("Update");
			RunInvokes();
			Each("LateUpdate");
			foreach (var d in delayedDestroy.Where(d => d.due <= Time.timeD + 1e-9).ToList()) { delayedDestroy.Remove(d); pendingDestroy.Add(d.obj); }
			FlushDestroys();
			Input.EndFrame();
			if (pendingLevel.HasValue)
			{
				int level = pendingLevel.Value; pendingLevel = null;
				foreach (var go in SceneObjects().ToArray())
					if (go.transform.parent == null) DestroyNow(go);
				LoadScene(level);
				FlushDestroys();
			}
		}

		// Marks root and everything under it (and what is added later) as a prefab asset.
		public static GameObject MakePrefab(GameObject root)
		{
			root.prefabRoot = true;
			foreach (var c in root.GetComponentsInChildren<Component>(true)) c.isOn = false;
			return root;
		}

		static void LoadScene(int index)
		{
			if (!scenes.TryGetValue(index, out var build)) { Debug.LogError($"Scene '{index}' couldn't be loaded because it has not been registered."); return; }
			loadedLevel = index;
			Loading = true;
			try { build(); } finally { Loading = false; }
			foreach (var go in SceneObjects().ToArray())
				foreach (var c in go.components.ToArray()) RefreshComponent(c);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < objects.Count; i++)
				if (!objects[i].destroyed && !objects[i].isPrefab) yield return objects[i];
		}

		internal static void Register(GameObject go) => objects.Add(go);
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour b) behaviours.Add(b);
			if (c is Collider2D col) colliders.Add(col);
		}

		// Awake and OnEnable/OnDisable as the object's state asks for (nothing while loading or cloning).
		internal static void RefreshComponent(Component c)
		{
			if (Loading || cloning > 0 || !Object.Alive(c) || !Object.Alive(c.go)) return;
			bool Active() => Object.Alive(c) && c.go.activeInHierarchy && !c.go.isPrefab;
			if (!c.awoken && Active()) { c.awoken = true; if (c is MonoBehaviour) Send(c, "Awake"); }
			bool on = c.awoken && Active() && (!(c is Behaviour b) || b.enabled);
			if (on == c.isOn) return;
			c.isOn = on;
			if (on) { c.EngineEnable(); if (c is MonoBehaviour) Send(c, "OnEnable"); }
			else { c.EngineDisable(); if (c is MonoBehaviour) Send(c, "OnDisable"); }
		}

		internal static void RefreshTree(GameObject go)
		{
			if (Loading || cloning > 0) return;
			foreach (var c in go.components.ToArray()) RefreshComponent(c);
			foreach (Transform child in go.transform) RefreshTree(child.gameObject);
		}

		static bool Runs(MonoBehaviour b) => Object.Alive(b) && b.enabled && b.go.activeInHierarchy && !b.go.isPrefab;

		// Start for each script due one. The engine runs them before a frame's UI events: the start calls this before delivering UI input.
		public static void StartPending()
		{
			foreach (var b in behaviours.ToArray())
				if (!b.started && b.awoken && Runs(b)) { b.started = true; Send(b, "Start"); }
		}

		static void Each(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.started && Runs(b)) Send(b, message);
		}

		// ---- messages by reflection ----
		static readonly Dictionary<(Type, string), (MethodInfo m, int args)> methods = new Dictionary<(Type, string), (MethodInfo, int)>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static (MethodInfo m, int args) Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			found = (null, 0);
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found.m == null; t = t.BaseType)
				foreach (var m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = (m, m.GetParameters().Length); if (found.args == 0) break; }
			return methods[(type, name)] = found;
		}

		internal static void Send(Component c, string name, object arg = null)
		{
			var (m, args) = Method(c.GetType(), name);
			if (m == null || (args == 1 && arg == null)) return;
			// A message method that returns IEnumerator is only called here, so its body never
			// runs; Unity would run such a Start or message as a coroutine.
			try { m.Invoke(c, args == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		internal static void Report(Exception e)
		{
			LastException = e;
			if (RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
			// Only the first frame and the first frame outside this assembly are printed, while
			// Unity logs the exception with its whole stack trace.
			var frames = new System.Diagnostics.StackTrace(e).GetFrames().Select(f => f.GetMethod()?.DeclaringType == null ? null : f.GetMethod())
				.Where(m => m != null && !m.DeclaringType.Assembly.GetName().Name.StartsWith("System")).ToList();
			var shown = frames.Take(1).Concat(frames.Where(m => m.DeclaringType.Assembly != typeof(EngineHost).Assembly).Take(1)).Distinct();
			var at = frames.Count == 0 ? "" : " (at " + string.Join(" <- ", shown.Select(m => m.DeclaringType.Name + "." + m.Name)) + ")";
			Console.Out.WriteLine($"{e.GetType().Name}: {e.Message}{at}");
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour b, string name, float delay)
		{
			if (Method(b.GetType(), name).m == null) { Debug.LogError($"Trying to Invoke method: {b.GetType().Name}.{name} couldn't be called."); return; }
			invokes.Add(new InvokeEntry { b = b, name = name, due = Time.Now + Math.Max(0f, delay), seq = invokeSeq++ });
		}

		static void RunInvokes()
		{
			for (int guard = 0; guard < 10000; guard++)
			{
				var e = invokes.Where(i => i.due <= Time.timeD + 1e-9).OrderBy(i => i.due).ThenBy(i => i.seq).FirstOrDefault();
				if (e == null) return;
				invokes.Remove(e);
				if (!Object.Alive(e.b)) continue;
				Send(e.b, e.name);
			}
		}

		// ---- Destroy ----
		internal static void ScheduleDestroy(Object o, float t)
		{
			if (t <= 0f) pendingDestroy.Add(o); else delayedDestroy.Add((o, Time.Now + t));
		}

		static void FlushDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray(); pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject go)
			{
				var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
				foreach (var g in all) foreach (var c in g.components.ToArray()) Shutdown(c);
				foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
				go.transform.parent?.children.Remove(go.transform);
				foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component comp)
			{
				Shutdown(comp);
				if (comp.awoken && comp is MonoBehaviour) Send(comp, "OnDestroy");
				comp.go.components.Remove(comp);
				comp.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Shutdown(Component c)
		{
			if (!c.isOn) return;
			c.isOn = false;
			c.EngineDisable();
			if (c is MonoBehaviour) Send(c, "OnDisable");
		}
	}
}
