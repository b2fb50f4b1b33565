// Stands in for the Unity engine: Object with fake null, Destroy, Instantiate and the object finders.
#pragma warning disable SYSLIB0050 // the field and type Serializable flags are read as the engine's serializer would
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] readonly int instanceId = ++lastId;
		[NonSerialized] string objectName = "";
		static int lastId;

		public virtual string name { get => objectName; set => objectName = value; }

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		static bool Same(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) => Same(a, b);
		public static bool operator !=(Object a, Object b) => !Same(a, b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object other) => (other == null || other is Object) && Same(this, other as Object);
		public override int GetHashCode() => instanceId;
		public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineHost.ScheduleDestroy(obj, t); }

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Found(type).ToArray();
		static IEnumerable<Object> Found(Type type)
		{
			foreach (var go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && Alive(c)) yield return c;
			}
		}
	}

	// Copies a hierarchy as the engine's Instantiate does (see DESIGN.md).
	static class Cloner
	{
		/// <summary>
		/// Copy cuts off anything nested deeper than this, keeping value types and setting
		/// reference types to null, whereas Unity's serializer allows ten levels of nesting.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, System.Reflection.FieldInfo[]> fieldCache = new Dictionary<Type, System.Reflection.FieldInfo[]>();
		static readonly System.Reflection.BindingFlags All = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone;
			EngineHost.cloning++;
			try
			{
				clone = CloneTree(root, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				clone.name = root.name + "(Clone)";
				var t = clone.transform;
				if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot.Value; }
				else { t.localPosition = root.transform.position; t.localRotation = root.transform.rotation; }
			}
			finally { EngineHost.cloning--; }
			EngineHost.RefreshTree(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.SetActiveRaw(src.activeSelf);
			map[src] = go;
			if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
			map[src.transform] = go.transform;
			foreach (var c in src.components)
				if (!(c is Transform) && Object.Alive(c)) map[c] = go.AddComponentRaw(c.GetType());
			foreach (Transform child in src.transform)
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static System.Reflection.FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<System.Reflection.FieldInfo>();
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(All))
				{
					if ((f.Attributes & System.Reflection.FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
					bool engine = t.Assembly == typeof(Object).Assembly;
					if (engine && f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!Serializable(f.FieldType)) continue;
					list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
			return Element(t);
		}
		static bool Element(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || typeof(Events.UnityEventBase).IsAssignableFrom(t) || Marked(t);
			return Marked(t) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static bool Marked(Type t) => (t.Attributes & System.Reflection.TypeAttributes.Serializable) != 0;

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in Fields(dst.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
		}

		static object Copy(object v, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return v ?? "";
			if (typeof(Object).IsAssignableFrom(type)) { var o = v as Object; return o != null && map.TryGetValue(o, out var c) ? c : v; }
			if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
			if (depth > MaxDepth) return type.IsValueType ? v : null;
			if (type.IsArray)
			{
				var et = type.GetElementType(); var a = v as Array;
				var n = Array.CreateInstance(et, a?.Length ?? 0);
				for (int i = 0; i < n.Length; i++) n.SetValue(Copy(a.GetValue(i), et, map, depth + 1), i);
				return n;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = type.GetGenericArguments()[0];
				var n = (System.Collections.IList)Activator.CreateInstance(type);
				if (v != null) foreach (var e in (System.Collections.IList)v) n.Add(Copy(e, et, map, depth + 1));
				return n;
			}
			if (type.Assembly == typeof(Object).Assembly && type.IsValueType) return v;
			object copy;
			if (type.IsValueType || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				copy = Activator.CreateInstance(type, true);
			else if (v == null) return null;
			else copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			if (v != null) CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
