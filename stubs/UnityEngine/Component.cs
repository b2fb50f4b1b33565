// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour (Invoke; messages are sent by EngineHost).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken, isOn;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go?.name; set => go.name = value; }
		public bool CompareTag(string t) => go.CompareTag(t);

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
		public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);

		// Engine-side hooks for the stand-in's own components (the game's scripts get messages instead).
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; if (go != null) EngineHost.RefreshComponent(this); }
		}
		public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
		public bool IsInvoking() => EngineHost.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
		public static void print(object message) => Debug.Log(message);
	}
}
