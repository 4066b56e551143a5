// Stand-in for Unity's player loop: one frame = WWW completion, scene load, Start,
// Update, Invoke, coroutines, LateUpdate, Destroy, end-of-frame coroutines. Message methods
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy; any visibility) are found by
// reflection and cached per type. Script exceptions are printed and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		/// <summary>
		/// Only these messages are looked up and sent; Unity also sends FixedUpdate, OnGUI,
		/// collision and trigger messages and others, none of which run here.
		/// </summary>
		internal sealed class Msgs { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy; }
		internal sealed class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, float at)> destroyQ = new List<(Object, float)>();
		static readonly Dictionary<Type, Msgs> msgCache = new Dictionary<Type, Msgs>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static bool endPhase;

		/// <summary>Where logs and script exceptions are printed (standard output unless redirected).</summary>
		public static TextWriter Out = Console.Out;
		public static int Frame { get; private set; }
		public static bool QuitRequested { get; internal set; }

		/// <summary>Drops every object and all engine state (the game's own statics are not touched).</summary>
		public static void Reset()
		{
			roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQ.Clear();
			Frame = 0; QuitRequested = false; Application.targetFrameRate = -1;
			Time.Reset(); Input.Reset(); Random.Reset(); Net.Reset(); Scenes.Reset(); PlayerPrefs.Reset();
		}

		public static void RunFrame()
		{
			Frame++;
			Time.Advance();
			Net.CompletePending();
			Scenes.ProcessPending();
			behaviours.RemoveAll(b => b.destroyed);
			var snap = behaviours.ToArray();
			foreach (var m in snap)
				if (!m.started && m.isActiveAndEnabled && !m.destroyed) { m.started = true; Call(m, Msg(m).Start); }
			foreach (var m in snap)
				if (m.started && m.isActiveAndEnabled && !m.destroyed) Call(m, Msg(m).Update);
			RunInvokes();
			RunCoroutines(false);
			foreach (var m in snap)
				if (m.started && m.isActiveAndEnabled && !m.destroyed) Call(m, Msg(m).LateUpdate);
			ProcessDestroys();
			endPhase = true;
			RunCoroutines(true);
			endPhase = false;
			ProcessDestroys();
			Input.EndFrame();
		}

		/// <summary>Runs the frames of that many seconds at the frame rate (unscaled, so a paused game still ends).</summary>
		public static void RunSeconds(float seconds)
		{
			int n = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30));
			for (int i = 0; i < n && !QuitRequested; i++) RunFrame();
		}

		public static void Log(string text) { lock (Out) Out.WriteLine(text); }

		// ---- messages
		static Msgs Msg(MonoBehaviour m)
		{
			var t = m.GetType();
			if (!msgCache.TryGetValue(t, out var r))
				msgCache[t] = r = new Msgs
				{
					Awake = FindMessage(t, "Awake"), OnEnable = FindMessage(t, "OnEnable"), Start = FindMessage(t, "Start"),
					Update = FindMessage(t, "Update"), LateUpdate = FindMessage(t, "LateUpdate"),
					OnDisable = FindMessage(t, "OnDisable"), OnDestroy = FindMessage(t, "OnDestroy"),
				};
			return r;
		}
		static MethodInfo FindMessage(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var r)) return r;
			return methodCache[(type, name)] = FindMessage(type, name);
		}
		internal static void Call(MonoBehaviour m, MethodInfo mi)
		{
			if (mi == null) return;
			try
			{
				var r = mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
				// Any method called through here that returns an IEnumerator, Update included, is
				// run as a coroutine, unlike Unity, which rejects an Update written as a coroutine
				// with a script error.
				if (r is IEnumerator e && !m.destroyed) StartCoroutine(m, e);
			}
			catch (Exception ex) { Debug.LogException(ex); }
		}

		// ---- life cycle
		internal static Component Add(GameObject go, Type t, bool standIn)
		{
			if (typeof(Transform).IsAssignableFrom(t)) return go.tr;
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
			c.go = go;
			go.comps.Add(c);
			if (standIn && c is MonoBehaviour m) Binder.Bind(m);
			if (go.live) Sync(c);
			return c;
		}
		internal static bool CanAutoAdd(Type t) =>
			typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
			&& t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && !typeof(Transform).IsAssignableFrom(t);
		internal static bool CanAddOnDemand(Type t) => t.Assembly == typeof(Object).Assembly && CanAutoAdd(t);

		static void Sync(Component c)
		{
			if (c.destroyed) return;
			bool live = c.go.live;
			if (!(c is MonoBehaviour m)) { if (live) c.awoken = true; return; }
			if (live && !m.awoken)
			{
				m.awoken = true;
				var ms = Msg(m);
				if (ms.Start != null || ms.Update != null || ms.LateUpdate != null) behaviours.Add(m);
				Call(m, ms.Awake);
			}
			bool want = m.go.live && m.on && m.awoken && !m.destroyed;
			if (want && !m.enabledSent) { m.enabledSent = true; Call(m, Msg(m).OnEnable); }
			else if (!want && m.enabledSent) { m.enabledSent = false; Call(m, Msg(m).OnDisable); }
			if (!m.go.live) StopCoroutines(m, _ => true);
		}
		internal static void EnabledChanged(MonoBehaviour m) { if (m.go != null && m.awoken) Sync(m); }
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (var g in Walk(go, true))
				foreach (var c in g.comps.ToArray()) Sync(c);
		}
		/// <summary>Puts a tree built off-scene (scene content, a clone) into the scene and wakes it.</summary>
		internal static void Attach(GameObject root)
		{
			foreach (var g in Walk(root, true)) g.asset = false;
			if (root.tr.parentT == null && !roots.Contains(root.tr)) roots.Add(root.tr);
			if (root.live) ActiveChanged(root, true);
		}

		// ---- tree helpers
		internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
		{
			if (go == null || go.destroyed || !includeInactive && !go.activeInHierarchy) yield break;
			var stack = new Stack<Transform>();
			stack.Push(go.tr);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				yield return t.go;
				for (int i = t.children.Count - 1; i >= 0; i--)
					if (includeInactive || t.children[i].go.self) stack.Push(t.children[i]);
			}
		}
		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var r in roots.ToArray())
				foreach (var g in Walk(r.go, true)) yield return g;
		}
		public static IReadOnlyList<Transform> Roots => roots;

		static Transform Child(Transform t, string name, bool activeOnly)
		{
			foreach (var c in t.children) if (c.go.name == name && (!activeOnly || c.go.self)) return c;
			return null;
		}
		internal static Transform FindChild(Transform t, string path, bool lookup = false)
		{
			foreach (var seg in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				var c = Child(t, seg, false);
				if (c == null && lookup && Scenes.IsUnlistedSlot(t, seg)) return null;
				t = c ?? new GameObject(seg, t, t.go.asset).tr;
			}
			return t;
		}
		static Transform Descend(Transform t, string[] segs, int from, int to, bool activeOnly)
		{
			for (int i = from; i < to && t != null; i++) t = Child(t, segs[i], activeOnly);
			return t;
		}
		/// <summary>The object at a '/'-path as GameObject.Find sees it (first segment anywhere unless the
		/// path starts with '/'; roots first), without creating.</summary>
		public static GameObject Lookup(string path, bool activeOnly = true) => Lookup(path.Split('/', StringSplitOptions.RemoveEmptyEntries), path.StartsWith("/"), activeOnly);
		static GameObject Lookup(string[] segs, bool absolute, bool activeOnly, int count = -1)
		{
			if (count < 0) count = segs.Length;
			if (count == 0) return null;
			foreach (var r in roots.ToArray())
				if (r.go.name == segs[0] && (!activeOnly || r.go.self) && Descend(r, segs, 1, count, activeOnly) is Transform t) return t.go;
			if (!absolute)
				foreach (var g in SceneObjects())
					if (g.tr.parentT != null && g.name == segs[0] && (!activeOnly || g.activeInHierarchy) && Descend(g.tr, segs, 1, count, activeOnly) is Transform t) return t.go;
			return null;
		}
		// Creates what is missing of the path, unless an inactive object is there (Find gives null, as in
		// Unity), a scene or prefab makes the missing object (Scenes.IsNamed) or it is a further numbered
		// slot (Scenes.IsUnlistedSlot). Roots created before the first scene loads belong to the boot
		// scene and are kept like it.
		internal static GameObject FindOrCreate(string path)
		{
			var segs = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			bool abs = path.StartsWith("/");
			var found = Lookup(segs, abs, true);
			if (found != null || segs.Length == 0 || Lookup(segs, abs, false) != null) return found;
			int k = segs.Length - 1;
			Transform t = null;
			for (; k > 0 && t == null; k--) t = Lookup(segs, abs, true, k)?.tr;
			k = t == null ? 0 : k + 1;
			if (Scenes.IsNamed(t, segs[k]) || t != null && Scenes.IsUnlistedSlot(t, segs[k])) return null;
			if (t == null) { t = new GameObject(segs[0]).tr; t.go.keep = Scenes.active == ""; k = 1; }
			for (; k < segs.Length; k++) t = new GameObject(segs[k], t, false).tr;
			return t.go;
		}

		// ---- destroy
		internal static void Destroy(Object o, float t)
		{
			if (!Object.IsNull(o)) destroyQ.Add((o, Time.time + t));
		}
		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				var due = destroyQ.FindAll(d => d.at <= Time.time + 1e-4f);
				if (due.Count == 0) return;
				destroyQ.RemoveAll(d => d.at <= Time.time + 1e-4f);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				var all = new List<GameObject>(Walk(go, true));
				foreach (var g in all)
					foreach (var c in g.comps.ToArray())
						if (c is MonoBehaviour m && m.enabledSent) { m.enabledSent = false; Call(m, Msg(m).OnDisable); }
				foreach (var g in all)
					foreach (var c in g.comps.ToArray())
						if (c is MonoBehaviour m && m.awoken && !m.destroyed) Call(m, Msg(m).OnDestroy);
				foreach (var g in all)
				{
					g.destroyed = true;
					foreach (var c in g.comps) { c.destroyed = true; if (c is MonoBehaviour m) Forget(m); }
				}
				if (go.tr.parentT != null) go.tr.parentT.children.Remove(go.tr); else roots.Remove(go.tr);
			}
			else if (o is Component c)
			{
				// Destroying a Transform silently does nothing here, unlike Unity, which logs an
				// error that destroying the transform component is not permitted.
				if (c is Transform) return;
				if (c is MonoBehaviour m)
				{
					if (m.enabledSent) { m.enabledSent = false; Call(m, Msg(m).OnDisable); }
					if (m.awoken) Call(m, Msg(m).OnDestroy);
					Forget(m);
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void Forget(MonoBehaviour m)
		{
			StopCoroutines(m, _ => true);
			invokes.RemoveAll(i => i.owner == m);
		}

		// ---- coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator e)
		{
			if (e == null) return null;
			if (m.go == null || !m.go.live)
			{
				Debug.LogError($"Coroutine couldn't be started because the game object '{m.name}' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = m, Root = e };
			c.stack.Push(e);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour m, Predicate<Coroutine> which)
		{
			foreach (var c in coroutines) if (c.owner == m && !c.done && which(c)) c.done = true;
		}
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						foreach (var k in coroutines.ToArray()) if (!k.done && k.wait == c && k.frame <= Frame) Step(k);
						return;
					}
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator n) { c.stack.Push(n); continue; }
				c.wait = y;
				c.frame = y is WaitForEndOfFrame && !endPhase ? Frame : Frame + 1;
				c.until = y is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0f;
				return;
			}
		}
		static bool Ready(Coroutine c, bool end)
		{
			if (Frame < c.frame || !c.owner.go.live) return false;
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return end;
				case WaitForSeconds _: return !end && Time.time >= c.until;
				case WWW w: return !end && w.isDone;
				case AsyncOperation a: return !end && a.isDone;
				case Coroutine k: return !end && k.done;
				default: return !end;
			}
		}
		static void RunCoroutines(bool end)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && !c.owner.destroyed && Ready(c, end)) Step(c);
			coroutines.RemoveAll(c => c.done);
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (!i.owner.go.live || Time.time + 1e-4f < i.at) continue;
				if (i.repeat < 0) invokes.Remove(i); else i.at += Math.Max(i.repeat, 1e-3f);
				var mi = FindMethod(i.owner.GetType(), i.method);
				if (mi == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
				else Call(i.owner, mi);
			}
		}
	}
}
