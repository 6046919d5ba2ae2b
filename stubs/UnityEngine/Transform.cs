// Stand-in for the Unity engine (UnityEngine): Transform — the hierarchy (parent, children) and the position,
// rotation and scale of a GameObject, local to its parent, with world values computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
	public class Transform : Component, IEnumerable {
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = new Vector3 (1f, 1f, 1f);
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform> ();

		internal Transform () {
		}

		public Vector3 position {
			get { return (object)parentT == null ? localPos : parentT.LocalToWorld (localPos); }
			set { localPos = (object)parentT == null ? value : parentT.WorldToLocal (value); }
		}

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion rotation {
			get { return (object)parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = (object)parentT == null ? value : Inverse (parentT.rotation) * value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		/// <summary>The object's blue (z) axis in world space.</summary>
		public Vector3 forward {
			get { return rotation * new Vector3 (0f, 0f, 1f); }
		}

		/// <summary>Setting it keeps the world position, rotation and scale, like SetParent(p, true).</summary>
		public Transform parent {
			get { return parentT; }
			set { SetParent (value, true); }
		}

		public void SetParent (Transform p, bool worldPositionStays) {
			if ((object)p == (object)parentT)
				return;
			bool wasActive = owner.activeInHierarchy;
			Vector3 wPos = position;
			Quaternion wRot = rotation;
			Vector3 wScl = LossyScale ();
			if ((object)parentT != null)
				parentT.children.Remove (this);
			parentT = p;
			if ((object)p != null)
				p.children.Add (this);
			if (worldPositionStays) {
				position = wPos;
				rotation = wRot;
				Vector3 ps = (object)p == null ? new Vector3 (1f, 1f, 1f) : p.LossyScale ();
				localScl = new Vector3 (Div (wScl.x, ps.x), Div (wScl.y, ps.y), Div (wScl.z, ps.z));
			}
			bool isActive = owner.activeInHierarchy;
			if (wasActive != isActive)
				Engine.ActiveChanged (owner, isActive);
		}

		public int childCount {
			get { return children.Count; }
		}

		/// <summary>The child of that name; "a/b" goes down one name a step.</summary>
		public Transform Find (string n) {
			Transform t = this;
			foreach (string part in n.Split ('/')) {
				Transform next = null;
				foreach (Transform c in t.children) {
					if (c.owner.name == part) {
						next = c;
						break;
					}
				}
				if ((object)next == null)
					return null;
				t = next;
			}
			return t;
		}

		/// <summary>Turns the object by angle degrees around axis, in its own space.</summary>
		public void Rotate (Vector3 axis, float angle) {
			localRot = localRot * Quaternion.AngleAxis (angle, axis);
		}

		/// <summary>The children as they are now (destroying them while enumerating is safe).</summary>
		public IEnumerator GetEnumerator () {
			return children.ToArray ().GetEnumerator ();
		}

		// ---- world/local conversion ----

		Vector3 LocalToWorld (Vector3 p) {
			Vector3 q = localPos + localRot * new Vector3 (p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			return (object)parentT == null ? q : parentT.LocalToWorld (q);
		}

		Vector3 WorldToLocal (Vector3 w) {
			Vector3 q = (object)parentT == null ? w : parentT.WorldToLocal (w);
			q = Inverse (localRot) * (q - localPos);
			return new Vector3 (Div (q.x, localScl.x), Div (q.y, localScl.y), Div (q.z, localScl.z));
		}

		Vector3 LossyScale () {
			Vector3 s = localScl;
			for (Transform t = parentT; (object)t != null; t = t.parentT)
				s = new Vector3 (s.x * t.localScl.x, s.y * t.localScl.y, s.z * t.localScl.z);
			return s;
		}

		static Quaternion Inverse (Quaternion q) {
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		static float Div (float a, float b) {
			return b == 0f ? 0f : a / b;
		}
	}
}
