// Stands in for the Unity engine: GameObject with components, activation, tags and the static finders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefabRoot;
		internal bool isPrefab => prefabRoot || (transform.parent != null && transform.parent.gameObject.isPrefab);
		bool active = true;
		string objectTag = "Untagged";

		/// <summary>
		/// This stub accepts any string as a tag and turns null into Untagged, whereas Unity throws
		/// a UnityException when the tag is not defined in the project's tag list.
		/// </summary>
		public string tag { get => objectTag; set => objectTag = value ?? "Untagged"; }
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.Register(this);
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineHost.RefreshTree(this);
		}
		internal void SetActiveRaw(bool value) { active = value; }

		void Attach(Component c) { c.go = this; components.Add(c); EngineHost.Register(c); }

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform)) { if (!(transform is RectTransform)) ReplaceTransform(new RectTransform()); return transform; }
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = AddComponentRaw(type);
			EngineHost.RefreshComponent(c);
			return c;
		}

		internal void ReplaceTransform(RectTransform rt)
		{
			var old = transform;
			rt.CopyFrom(old);
			rt.go = this;
			components[components.IndexOf(old)] = rt;
			transform = rt;
			old.destroyed = true;
			EngineHost.Register(rt);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && Alive(c)).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in GetComponents(type)) yield return c;
			foreach (Transform child in transform)
				foreach (var c in child.gameObject.InChildren(type, includeInactive)) yield return c;
		}

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
		IEnumerable<Component> InParent(Type type, bool includeInactive)
		{
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.GetComponents(type)) yield return c;
		}

		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			var segs = parts.Where(p => p.Length > 0).ToArray();
			if (segs.Length == 0) return null;
			foreach (var go in EngineHost.SceneObjects())
			{
				if (go.name != segs[segs.Length - 1] || !go.activeInHierarchy) continue;
				var t = go.transform.parent; int i = segs.Length - 2;
				for (; i >= 0 && t != null && t.name == segs[i]; i--) t = t.parent;
				if (i < 0 && (!rooted || t == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that no object carries gives an empty array here (and null from FindWithTag),
		/// whereas Unity throws a UnityException when the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.SceneObjects().Where(g => g.objectTag == tag && g.activeInHierarchy).ToArray();
	}
}
