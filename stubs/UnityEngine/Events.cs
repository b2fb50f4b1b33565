// Stands in for the Unity engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> calls = new List<Delegate>();

		protected void Add(Delegate d) { if (d != null) calls.Add(d); }
		protected void Remove(Delegate d) => calls.RemoveAll(c => c.Equals(d));

		// A clone keeps the listeners (they stand for the inspector's); those on objects of the cloned hierarchy point at the clones.
		internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (var d in calls)
				copy.calls.Add(d.Target is Object o && map.TryGetValue(o, out var c) ? Delegate.CreateDelegate(d.GetType(), c, d.Method) : d);
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void Invoke() { foreach (var d in calls.ToArray()) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0) { foreach (var d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
	}
}
