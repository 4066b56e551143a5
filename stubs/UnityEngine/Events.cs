// Stand-in for UnityEngine.Events: runtime listeners only (no persistent calls: no scene wires any).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	/// <summary>
	/// Unlike Unity, listeners cannot be removed one at a time: there is no RemoveListener.
	/// </summary>
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> calls = new List<Delegate>();
		public void RemoveAllListeners() => calls.Clear();
		protected void Run(Action<Delegate> invoke)
		{
			foreach (var d in calls.ToArray())
				try { invoke(d); } catch (Exception e) { Debug.LogException(e); }
		}
	}
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() => Run(d => ((UnityAction)d)());
	}
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0) => Run(d => ((UnityAction<T0>)d)(arg0));
	}
}
