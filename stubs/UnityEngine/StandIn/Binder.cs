// Rule 4 (serialized fields): when the stand-in adds a script (scene, prefab, GetComponent), a public
// or [SerializeField] field of type GameObject or a component that is null and that no game code ever
// assigns (only a scene could fill it) is bound to a child named after the field (created if missing).
// An array of those whose elements are null (sized by the game) gets element i bound to the child named
// after the field and i (bonusIcons0, bonusIcons1, ...), unless game code stores elements through the field.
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
		static readonly Dictionary<Assembly, HashSet<(Module, int, bool)>> stores = new Dictionary<Assembly, HashSet<(Module, int, bool)>>();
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
					if (ft.IsArray)
					{
						var et = ft.GetElementType();
						if (v == null) f.SetValue(m, Array.CreateInstance(et, 0));
						else if (Bindable(et) && !Stored(f, true))
							for (int i = 0; i < ((Array)v).Length; i++)
								if (!(((Array)v).GetValue(i) is Object e && e)) ((Array)v).SetValue(Child(m, f.Name + i, et), i);
						continue;
					}
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(m, Activator.CreateInstance(ft)); continue; }
					if (!Bindable(ft) || v is Object o && o || Stored(f, false)) continue;
					f.SetValue(m, Child(m, f.Name, ft));
				}
			}
			finally { depth--; }
		}

		static bool Bindable(Type t) => t == typeof(GameObject) || Engine.CanAutoAdd(t);
		static object Child(MonoBehaviour m, string name, Type t)
		{
			var child = Engine.FindChild(m.transform, name).gameObject;
			return t == typeof(GameObject) ? child : child.Get(t) ?? Engine.Add(child, t, true);
		}

		// Whether any method of the game (constructors aside) stores to the field, or (elements) into
		// the array it holds, read from the IL.
		static bool Stored(FieldInfo f, bool elements)
		{
			var asm = f.Module.Assembly;
			if (!stores.TryGetValue(asm, out var set)) stores[asm] = set = Scan(asm);
			return set.Contains((f.Module, f.MetadataToken, elements));
		}

		static OpCode[] one, two;
		static HashSet<(Module, int, bool)> Scan(Assembly asm)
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
			var set = new HashSet<(Module, int, bool)>();
			Type[] types;
			try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
			var ins = new List<(OpCode op, int arg)>();
			foreach (var t in types)
			{
				if (t == null) continue;
				foreach (var mb in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					byte[] il;
					try { il = mb.GetMethodBody()?.GetILAsByteArray(); } catch { continue; }
					if (il == null) continue;
					ins.Clear();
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
						ins.Add((op, size == 4 && i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0));
						i += size;
					}
					Type[] ta = t.IsGenericType ? t.GetGenericArguments() : null, ma = mb.IsGenericMethod ? mb.GetGenericArguments() : null;
					for (int k = 0; k < ins.Count; k++)
					{
						var op = ins[k].op;
						if (op != OpCodes.Stfld && op != OpCodes.Ldflda && op != OpCodes.Ldfld) continue;
						FieldInfo fld;
						try { fld = mb.Module.ResolveField(ins[k].arg, ta, ma); } catch { continue; }
						if (op != OpCodes.Ldfld) set.Add((fld.Module, fld.MetadataToken, false));
						else if (fld.FieldType.IsArray && ElementStore(ins, k + 1, mb.Module, ta, ma)) set.Add((fld.Module, fld.MetadataToken, true));
					}
				}
			}
			return set;
		}

		// Follows the array that ldfld pushed to the instruction that takes it off the stack: reading an
		// element or the length, or keeping it in a local, is no store; anything else (stelem, ldelema,
		// a call, a branch first) may be.
		static bool ElementStore(List<(OpCode op, int arg)> ins, int from, Module mod, Type[] ta, Type[] ma)
		{
			int depth = 1;
			for (int k = from; k < ins.Count; k++)
			{
				var (op, arg) = ins[k];
				if (op.FlowControl is FlowControl.Branch or FlowControl.Cond_Branch or FlowControl.Return or FlowControl.Throw) return true;
				int pop, push;
				if (op.StackBehaviourPop == StackBehaviour.Varpop || op.StackBehaviourPush == StackBehaviour.Varpush)
				{
					MethodBase mi;
					try { mi = mod.ResolveMethod(arg, ta, ma); } catch { return true; }
					pop = mi.GetParameters().Length + (!mi.IsStatic && op != OpCodes.Newobj ? 1 : 0);
					push = op == OpCodes.Newobj || mi is MethodInfo x && x.ReturnType != typeof(void) ? 1 : 0;
				}
				else
				{
					var pn = op.StackBehaviourPop.ToString();
					pop = pn == "Pop0" ? 0 : pn.Split('_').Length;
					var un = op.StackBehaviourPush.ToString();
					push = un == "Push0" ? 0 : un.Split('_').Length;
				}
				if (pop >= depth)
					return !(op == OpCodes.Ldelem_Ref || op == OpCodes.Ldelem || op == OpCodes.Ldlen || op.Name.StartsWith("stloc"));
				depth += push - pop;
			}
			return true;
		}
	}
}
