// Rule 4 (scene content): Resources/prefabs.txt (beside the program, or in the folder named by the
// setting GAME_RESOURCES_DIR) holds one line `path<TAB>Class[,Class]` per object; `#` starts a comment.
// A scene is the entries under its name (root object named after the scene); a prefab is the entries
// under its Resources path, built once as a template that is not in the scene; an asset bundle's
// prefab is looked up as `<bundle name>/<asset name>`. Anything else is a placeholder. A class
// name is looked up in the engine's load context: its assemblies and those they reference, loaded into it.
// GameObject.Find creates a missing object only when the file never names it under that parent (a
// first path segment: anywhere in the file or a load): a named object is made by its scene or prefab
// (so Find gives null while that is not there).
// Numbered slots: the children the file lists under one parent as one name and a number (CardSprite1,
// CardSprite2, ...) are all of them; a lookup of another number there finds nothing and makes nothing.
// `Class(field=value;...)` gives a script's inspector values (enum, number, text or bool fields; a
// built-in component's properties); a field of type GameObject or a component takes a path under the
// root of the scene or prefab (`Home(goStaminaBar=UI_Canvas/Header/StaminaBar)`): the object there, or
// its component of the field's type;
// `tag=NAME` the object's tag.
// The entry `inactive` among the classes makes the object start inactive: a template that the code copies
// or shows itself (a prefab that a field refers to, a hidden row).
// An untyped load (Resources.Load(path), LoadAsset(name)) asks for the kind of asset that its extension
// names (.png/.jpg sprite, .wav/.mp3/.ogg sound), else the folder nearest the name (Sound/Audio,
// Animation/Animator, Texture, Sprite, Font, Material, Prefab; case and a plural s ignored), else a prefab.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	public static class Scenes
	{
		static List<(string path, string[] classes)> entries;
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Queue<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new Queue<(string, LoadSceneMode, AsyncOperation)>();
		internal static string active = "";
		static readonly HashSet<string> named = new HashSet<string>();

		internal static void Reset() { entries = null; assets.Clear(); named.Clear(); pending.Clear(); active = ""; }

		/// <summary>The prefabs file in use.</summary>
		public static string FilePath =>
			Path.Combine(Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") is string d && d != "" ? d : Path.Combine(AppContext.BaseDirectory, "Resources"), "prefabs.txt");

		static List<(string, string[])> Entries()
		{
			if (entries != null) return entries;
			entries = new List<(string, string[])>();
			if (!File.Exists(FilePath)) { Debug.LogWarning("No scene file at " + FilePath); return entries; }
			foreach (var raw in File.ReadAllLines(FilePath))
			{
				var line = raw.Split('#')[0].TrimEnd();
				if (line.Trim() == "") continue;
				var parts = line.Split('\t', 2);
				var classes = parts.Length > 1 ? parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) : new string[0];
				entries.Add((parts[0].Trim().Trim('/'), classes));
			}
			foreach (var (p, _) in entries)
			{
				var segs = p.Split('/');
				named.UnionWith(segs);
				for (int i = 1; i < segs.Length; i++) named.Add(segs[i - 1] + "/" + segs[i]);
			}
			return entries;
		}

		static Type Resolve(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			// The assemblies of the engine's load context and, loaded into it, those they reference.
			var alc = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Scenes).Assembly);
			var queue = new Queue<System.Reflection.Assembly>(alc.Assemblies);
			var seen = new HashSet<string>();
			while (t == null && queue.Count > 0)
			{
				var asm = queue.Dequeue();
				if (!seen.Add(asm.GetName().Name)) continue;
				t = asm.GetType(name);
				foreach (var r in asm.GetReferencedAssemblies())
					if (!seen.Contains(r.Name) && !r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft"))
						try { queue.Enqueue(alc.LoadFromAssemblyName(r)); } catch (Exception) { }
			}
			if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError($"prefabs.txt: no component class '{name}'"); t = null; }
			return types[name] = t;
		}

		/// <summary>Builds the entries under path as an off-scene tree, or null when the file names none.</summary>
		static GameObject Build(string path)
		{
			GameObject root = null;
			var added = new List<Component>();
			var values = new List<(Component, string)>();
			foreach (var (p, classes) in Entries())
			{
				if (p != path && !p.StartsWith(path + "/")) continue;
				root ??= new GameObject(path.Substring(path.LastIndexOf('/') + 1), null, true);
				var go = p == path ? root : Engine.FindChild(root.tr, p.Substring(path.Length + 1)).gameObject;
				for (Transform t = go.tr; t != null; t = t.parentT) t.go.listed = true;
				foreach (var c in classes)
					if (c == "inactive") go.self = false;
					else if (c.StartsWith("tag=")) go.tag = c.Substring(4);
					else if (Resolve(c.Split('(')[0].Trim()) is Type t)
					{
						added.Add(Engine.Add(go, t, false));
						if (c.Contains('(')) values.Add((added[^1], c.Substring(c.IndexOf('(') + 1).TrimEnd(')')));
					}
			}
			// Values and fields are set once every object and script of the tree is there.
			foreach (var (c, spec) in values) SetFields(c, spec, root);
			foreach (var c in added) if (c is MonoBehaviour m) Binder.Bind(m);
			return root;
		}

		// "Class(field=value;...)": the inspector values of the script's fields (enum, number, text, bool,
		// an object of the tree as a path under its root), or of a built-in component's properties.
		static void SetFields(Component comp, string spec, GameObject root)
		{
			foreach (var kv in spec.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = kv.Split('=', 2);
				var f = comp?.GetType().GetField(parts[0].Trim(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				// A built-in component's inspector values are its properties (a Slider's maxValue).
				var p = f == null ? comp?.GetType().GetProperty(parts[0].Trim()) : null;
				var t = f?.FieldType ?? (p?.CanWrite == true ? p.PropertyType : null);
				if (t == null || parts.Length < 2) { Debug.LogError($"prefabs.txt: no field '{kv}' on {comp?.GetType().Name}"); continue; }
				string v = parts[1].Trim();
				object value = t == typeof(GameObject) ? Engine.FindChild(root.tr, v).gameObject
					: typeof(Component).IsAssignableFrom(t) ? Engine.FindChild(root.tr, v).gameObject.GetComponent(t)
					: t.IsEnum ? Enum.Parse(t, v) : Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
				if (value == null) Debug.LogError($"prefabs.txt: no {t.Name} at '{v}' for {comp.GetType().Name}.{parts[0].Trim()}");
				if (f != null) f.SetValue(comp, value); else p.SetValue(comp, value);
			}
		}

		internal static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			type ??= Guess(path);
			bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string key = path + "|" + (prefab ? "" : type.Name);
			if (!assets.TryGetValue(key, out var a) || Object.IsNull(a))
			{
				if (prefab) named.Add(path.Substring(path.LastIndexOf('/') + 1));
				assets[key] = a = prefab ? Build(path) ?? new GameObject(path.Substring(path.LastIndexOf('/') + 1), null, true)
					: Placeholder(type, path.Substring(path.LastIndexOf('/') + 1));
			}
			return prefab && type != typeof(GameObject) ? ((GameObject)a).Get(type) : a;
		}

		internal static Object BundleAsset(AssetBundle bundle, string name, Type type)
		{
			type ??= Guess(name);
			var n = Path.GetFileNameWithoutExtension(name);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				return Load(Path.GetFileNameWithoutExtension(bundle.name) + "/" + n, type);
			return Placeholder(type, n);
		}

		internal static bool IsUnlistedSlot(Transform parent, string name)
		{
			var stem = name.TrimEnd("0123456789".ToCharArray());
			if (stem.Length == name.Length) return false;
			foreach (var c in parent.children)
				if (c.go.listed && c.go.name.Length > stem.Length && c.go.name.StartsWith(stem, StringComparison.Ordinal)
					&& c.go.name.TrimEnd("0123456789".ToCharArray()).Length == stem.Length) return true;
			return false;
		}

		/// <summary>Whether the file or a load names this object: then a scene or prefab makes it, not a lookup.</summary>
		internal static bool IsNamed(Transform parent, string name) { Entries(); return named.Contains(parent == null ? name : parent.name + "/" + name); }

		// The asset kinds that a folder or an extension names (see the top).
		static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
		{
			["sound"] = typeof(AudioClip), ["audio"] = typeof(AudioClip), ["animation"] = typeof(RuntimeAnimatorController),
			["animator"] = typeof(RuntimeAnimatorController), ["texture"] = typeof(Texture2D), ["sprite"] = typeof(Sprite),
			["font"] = typeof(Font), ["material"] = typeof(Material), ["prefab"] = typeof(GameObject),
			[".png"] = typeof(Sprite), [".jpg"] = typeof(Sprite), [".wav"] = typeof(AudioClip), [".mp3"] = typeof(AudioClip), [".ogg"] = typeof(AudioClip),
		};
		static Type Guess(string path)
		{
			if (kinds.TryGetValue(Path.GetExtension(path), out var t)) return t;
			var segs = path.Split('/');
			for (int i = segs.Length - 2; i >= 0; i--)
				if (kinds.TryGetValue(segs[i].TrimEnd('s', 'S'), out t)) return t;
			return typeof(GameObject);
		}

		internal static Object Placeholder(Type type, string name)
		{
			Object o;
			if (type == typeof(Sprite)) o = new Sprite();
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D();
			else if (type == typeof(AudioClip)) o = new AudioClip();
			else if (type == typeof(Font)) o = new Font();
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(RuntimeAnimatorController)) o = new RuntimeAnimatorController();
			else if (type == typeof(TextAsset)) o = new TextAsset();
			else if (type == typeof(Shader)) o = new Shader();
			else return null;
			o.name = name;
			return o;
		}

		// ---- scenes
		internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			pending.Enqueue((name, mode, op));
			return op;
		}

		internal static void ProcessPending()
		{
			while (pending.Count > 0) Process(pending.Dequeue());
		}
		static void Process((string name, LoadSceneMode mode, AsyncOperation op) p)
		{
			var (name, mode, op) = p;
			if (mode == LoadSceneMode.Single)
			{
				foreach (var r in Engine.roots.ToArray())
					if (!r.go.keep) Engine.DestroyNow(r.go);
				active = name;
			}
			var root = Build(name);
			if (root != null) Engine.Attach(root);
			op.done = true;
		}

		/// <summary>Loads a scene at once (the start uses this for the first scene).</summary>
		public static void LoadNow(string name) { RequestLoad(name, LoadSceneMode.Single); ProcessPending(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		internal bool valid;
		public string name { get; internal set; }
		public bool IsValid() => valid;
	}
	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = StandIn.Scenes.active, valid = true };
		public static void LoadScene(string sceneName) => StandIn.Scenes.RequestLoad(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => StandIn.Scenes.RequestLoad(sceneName, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName) => StandIn.Scenes.RequestLoad(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => StandIn.Scenes.RequestLoad(sceneName, mode);
	}
}
