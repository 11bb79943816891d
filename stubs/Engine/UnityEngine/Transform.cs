// Stand-in for the Unity engine: Transform and RectTransform trees with real position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Transform : Component, IEnumerable
	{
		[NotCopied] internal Transform parentT;
		[NotCopied] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Vector3? eulerHint;

		internal void CopyLocal(Transform o) { localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; eulerHint = o.eulerHint; }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		/// <summary>
		/// Loops over a copy of the children taken at the start, so reparenting inside the loop
		/// skips none, unlike Unity's live enumeration.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			// Unity logs an error for itself as parent and refuses a parent below this transform.
			// Here self is ignored silently and a descendant is not checked.
			if (p == this) return;
			Vector3 pos = position, scl = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = go.activeInHierarchy;
			Detach();
			parentT = p;
			if (p != null) p.children.Add(this); else GameObject.roots.Add(go);
			if (worldPositionStays)
			{
				rotation = rot;
				position = pos;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			if (wasActive != go.activeInHierarchy) go.Activated(!wasActive);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
		internal void Detach()
		{
			if (parentT != null) parentT.children.Remove(this); else GameObject.roots.Remove(go);
			parentT = null;
		}
		List<Transform> Siblings { get { return parentT != null ? parentT.children : null; } }
		public int GetSiblingIndex() { return Siblings != null ? Siblings.IndexOf(this) : GameObject.roots.IndexOf(go); }
		public void SetSiblingIndex(int i)
		{
			// Root objects are left in place here, whereas Unity reorders them in the scene.
			if (Siblings == null) return;
			Siblings.Remove(this);
			Siblings.Insert(Mathf.Clamp(i, 0, Siblings.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// <summary>A descendant by "a/b/c" path, inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; eulerHint = null; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles
		{
			get { return eulerHint ?? localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); eulerHint = value; }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles
		{
			get { return parentT == null ? localEulerAngles : rotation.eulerAngles; }
			set { if (parentT == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}
		public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);

		// A plain Transform replaced by AddComponent<RectTransform>() hands over its place and children.
		internal void Take(Transform t)
		{
			CopyLocal(t);
			Transform p = t.parentT;
			int index = t.GetSiblingIndex();
			t.Detach();
			parentT = p;
			if (p != null) p.children.Insert(index, this); else GameObject.roots.Add(go);
			foreach (Transform c in t.children.ToArray()) { c.parentT = this; children.Add(c); }
			t.children.Clear();
			t.destroyed = true;
		}

		Vector2 ParentSize { get { RectTransform p = parentT as RectTransform; return p == null ? Vector2.zero : p.rect.size; } }
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta + Vector2.Scale(ParentSize, anchorMax - anchorMin);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 anchoredPosition
		{
			// Read as the local x and y, ignoring anchors and the parent's rect. In Unity this
			// equals localPosition only when the anchors sit at the parent's pivot.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}
