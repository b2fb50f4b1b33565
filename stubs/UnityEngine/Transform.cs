// Stands in for the Unity engine: Transform hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		internal Transform() { }

		internal void CopyFrom(Transform o)
		{
			m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale;
			parentTransform = o.parentTransform; children = o.children;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(o)] = this;
			foreach (var c in children) c.parentTransform = this;
		}

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (!Alive(p)) p = null;
			if (p == parentTransform) return;
			for (var t = p; t != null; t = t.parentTransform) if (t == this) { Debug.LogError("SetParent would make a loop"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy) EngineHost.RefreshTree(gameObject);
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 position
		{
			get => parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation;
			set => m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		/// <summary>
		/// Local scales are multiplied axis by axis regardless of rotation. Unity derives
		/// lossyScale from the world matrix, so the two differ under rotated parents with
		/// non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale);

		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var l = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return parentTransform == null ? l : parentTransform.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			var q = Quaternion.Inverse(m_LocalRotation) * ((parentTransform == null ? w : parentTransform.InverseTransformPoint(w)) - m_LocalPosition);
			return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Translate(Vector3 t) => Translate(t, Space.Self);
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo) => Apply(Quaternion.Euler(eulers), relativeTo);
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		void Apply(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		// Finds by name or "a/b" path among the children, inactive ones included, as the engine does.
		public Transform Find(string path) => Find(path.Split('/'), 0);
		Transform Find(string[] segs, int i)
		{
			if (i == segs.Length) return this;
			foreach (var c in children)
				if (c.name == segs[i] && Alive(c)) { var r = c.Find(segs, i + 1); if (r != null) return r; }
			return null;
		}
		public Transform FindChild(string path) => Find(path);
	}

	/// <summary>
	/// Adds nothing to Transform here. Unity's RectTransform also carries anchors, pivot and size.
	/// </summary>
	public class RectTransform : Transform
	{
		internal RectTransform() { }
	}
}
