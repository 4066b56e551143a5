// Rule 1 (Instantiate): copies a tree with its components as Unity's serializer does: each component
// is made anew and gets the serialized fields of the original (engine components: all their state,
// minus runtime event listeners); references to objects inside the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			// Other objects are copied field by field with MemberwiseClone, so any arrays, lists
			// and class instances they hold are shared with the original, unlike Unity, which
			// gives the copy its own serialized data.
			if (go == null) { var a = original.Clone(); a.name = original.name + "(Clone)"; return a; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = Node(go, null, map);
			root.name = go.name + "(Clone)";
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c)
					foreach (var f in Fields(c.GetType())) f.SetValue(kv.Value, Map(f.GetValue(c), map));
			Engine.Attach(root);
			return (Object)map[original];
		}

		static GameObject Node(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, parent, true) { self = src.self, layer = src.layer, tag = src.tag, listed = src.listed };
			map[src] = dst;
			map[src.tr] = dst.tr;
			foreach (var c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = dst;
				dst.comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in src.tr.children) Node(ch.go, dst.tr, map);
			return dst;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (cache.TryGetValue(type, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != engine) continue;
					if (t.Assembly == engine ? !typeof(UnityEventBase).IsAssignableFrom(f.FieldType) : Binder.Serialized(f) && Serializable(f.FieldType))
						list.Add(f);
				}
			return cache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
		}

		static object Map(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) n.Add(Map(e, map));
				return n;
			}
			return v;
		}
	}
}
