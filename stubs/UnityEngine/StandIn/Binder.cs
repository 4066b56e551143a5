// Rule 4 (serialized fields): when the stand-in adds a script (scene, prefab, GetComponent), a public
// or [SerializeField] field of type GameObject or a component that is null and that no game code ever
// assigns (only a scene could fill it) is bound to a child named after the field (created if missing).
// As Unity's serializer does, null serialized strings become "" and null arrays/lists empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine.StandIn
{
	static class Binder
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Assembly, HashSet<(Module, int)>> stores = new Dictionary<Assembly, HashSet<(Module, int)>>();
		static int depth;

		internal static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

		internal static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f)) list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		internal static void Bind(MonoBehaviour m)
		{
			if (depth > 3) return;
			depth++;
			try
			{
				foreach (var f in Fields(m.GetType()))
				{
					var ft = f.FieldType;
					var v = f.GetValue(m);
					if (ft == typeof(string)) { if (v == null) f.SetValue(m, ""); continue; }
					if (ft.IsArray) { if (v == null) f.SetValue(m, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(m, Activator.CreateInstance(ft)); continue; }
					if (ft != typeof(GameObject) && !Engine.CanAutoAdd(ft)) continue;
					if (v is Object o && o || Stored(f)) continue;
					var child = Engine.FindChild(m.transform, f.Name).gameObject;
					f.SetValue(m, ft == typeof(GameObject) ? child : child.Get(ft) ?? Engine.Add(child, ft, true));
				}
			}
			finally { depth--; }
		}

		// Whether any method of the game (constructors aside) stores to the field, read from the IL.
		static bool Stored(FieldInfo f)
		{
			var asm = f.Module.Assembly;
			if (!stores.TryGetValue(asm, out var set)) stores[asm] = set = Scan(asm);
			return set.Contains((f.Module, f.MetadataToken));
		}

		static OpCode[] one, two;
		static HashSet<(Module, int)> Scan(Assembly asm)
		{
			if (one == null)
			{
				one = new OpCode[256]; two = new OpCode[256];
				foreach (var fi in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					var op = (OpCode)fi.GetValue(null);
					if (op.Size == 1) one[op.Value & 0xff] = op; else two[op.Value & 0xff] = op;
				}
			}
			var set = new HashSet<(Module, int)>();
			Type[] types;
			try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (var t in types)
			{
				if (t == null) continue;
				foreach (var mb in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					byte[] il;
					try { il = mb.GetMethodBody()?.GetILAsByteArray(); } catch { continue; }
					if (il == null) continue;
					for (int i = 0; i < il.Length;)
					{
						var op = il[i] == 0xFE && i + 1 < il.Length ? two[il[++i]] : one[il[i]];
						i++;
						int size = op.OperandType switch
						{
							OperandType.InlineNone => 0,
							OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
							OperandType.InlineVar => 2,
							OperandType.InlineI8 or OperandType.InlineR => 8,
							OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
							_ => 4,
						};
						if (op == OpCodes.Stfld || op == OpCodes.Ldflda)
							try
							{
								var fld = mb.Module.ResolveField(BitConverter.ToInt32(il, i), t.IsGenericType ? t.GetGenericArguments() : null, mb.IsGenericMethod ? mb.GetGenericArguments() : null);
								set.Add((fld.Module, fld.MetadataToken));
							}
							catch { }
						i += size;
					}
				}
			}
			return set;
		}
	}
}
