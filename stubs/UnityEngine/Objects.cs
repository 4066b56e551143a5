// Stand-in for Unity's object model: Object with Unity's null semantics for destroyed objects,
// GameObject/Transform tree in memory, Component lookups. Rule 4: a lookup (GameObject.Find,
// Transform.Find/FindChild) of an object nobody made creates it, empty and active, at that path,
// except a further number of slots the prefabs file lists (Scenes.IsUnlistedSlot); GetComponent<T>()
// of a concrete engine component (UnityEngine's own: Text, Image, Animator, ...) the object lacks adds
// it. The game's and plug-ins' scripts come only from prefabs.txt, AddComponent or a bound field.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";
		public virtual string name { get => _name; set => _name = value; }

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// The type is named without its namespace here (for example "Player (GameObject)"), unlike
		/// Unity, whose ToString gives the full type name, such as "Player
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => $"{name} ({GetType().Name})";
		internal Object Clone() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		public static Object Instantiate(Object original) => Cloner.Instantiate(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.comps)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly RectTransform tr;
		[NonSerialized] internal readonly List<Component> comps = new List<Component>();
		[NonSerialized] internal bool self = true, keep, asset, listed;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, false) { }
		internal GameObject(string name, Transform parent, bool asset)
		{
			this.name = name;
			this.asset = asset;
			tr = new RectTransform();
			tr.go = this;
			comps.Add(tr);
			if (parent != null) { tr.parentT = parent; parent.children.Add(tr); }
			else if (!asset) Engine.roots.Add(tr);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		internal bool inScene => !tr.root.go.asset;
		public SceneManagement.Scene scene => new SceneManagement.Scene { name = inScene ? Scenes.active : "", valid = inScene };
		internal bool live => activeInHierarchy && inScene && !destroyed;

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = live;
			self = value;
			if (was != live) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T), false);
		public Component AddComponent(Type type) => Engine.Add(this, type, false);

		internal Component Get(Type t)
		{
			foreach (var c in comps) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			var c = Get(typeof(T));
			if (c == null && Engine.CanAddOnDemand(typeof(T))) c = Engine.Add(this, typeof(T), true);
			return c is T t ? t : default;
		}
		public T[] GetComponents<T>() => tr.GetComponents<T>();
		public Component GetComponent(Type type) => Get(type) ?? (Engine.CanAddOnDemand(type) ? Engine.Add(this, type, true) : null);
		public T GetComponentInChildren<T>() => tr.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => tr.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => tr.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => tr.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => tr.GetComponentInParent<T>();

		public static GameObject Find(string path) => Engine.FindOrCreate(path);
		/// <summary>
		/// A tag that no object carries gives an empty array in this stub, unlike Unity, which
		/// throws a UnityException when the tag is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (var go in Engine.SceneObjects()) if (go.activeInHierarchy && go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in go.comps) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		// The object's own components count even while it is inactive (the game walks hidden objects
		// with GetComponentInChildren<Transform>()); children only when active, unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (var c in go.comps) if (c is T t && !c.destroyed) return t;
			foreach (var g in Engine.Walk(go, true))
				if (g != go && (includeInactive || g.activeInHierarchy))
					foreach (var c in g.comps) if (c is T t && !c.destroyed) return t;
			return default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (var g in Engine.Walk(go, includeInactive))
				foreach (var c in g.comps) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parentT)
				foreach (var c in t.go.comps) if (c is T r && !c.destroyed) return r;
			return default;
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get => on;
			set { if (on == value) return; on = value; if (this is MonoBehaviour m) Engine.EnabledChanged(m); }
		}
		public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetAsLastSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Add(this); } }
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 position
		{
			// The world position here adds the parent's position and the local position scaled per
			// axis by the parent's scale, ignoring the parent's rotation, unlike Unity, which also
			// rotates the local offset by the parents' rotation.
			get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
			set
			{
				if (parentT == null) { localPosition = value; return; }
				Vector3 s = parentT.lossyScale, d = value - parentT.position;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT || destroyed) return;
			Vector3 pos = position, s = lossyScale;
			bool was = go.live;
			if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this); else if (!go.asset) Engine.roots.Add(this);
			// Only the world position and scale are kept here, not the world rotation, unlike
			// Unity, where worldPositionStays also keeps the object's world rotation.
			if (worldPositionStays)
			{
				position = pos;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			if (was != go.live) Engine.ActiveChanged(go, !was);
		}

		public Transform Find(string path) => Engine.FindChild(this, path, true);
		public Transform FindChild(string path) => Engine.FindChild(this, path, true);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		/// <summary>
		/// The rect here comes from sizeDelta and pivot alone, unlike Unity, where stretched
		/// anchors (anchorMin differing from anchorMax) also add a share of the parent's size.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}

	/// <summary>
	/// The constructor ignores the type, so adding a script adds no required component here, unlike
	/// Unity, whose AddComponent also adds the components a RequireComponent names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
