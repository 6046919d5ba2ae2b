// Stand-in for the Unity engine (UnityEngine): physics — Collider, CapsuleCollider, Physics, RaycastHit and
// LayerMask. There is no geometry here, so a line cast hits nothing.
using System;

namespace UnityEngine {

	/// <summary>A collision shape.</summary>
	public class Collider : Component {
	}

	/// <summary>A capsule shape: keeps its centre.</summary>
	public sealed class CapsuleCollider : Collider {
		public Vector3 center { get; set; }
	}

	/// <summary>Where a cast hit something.</summary>
	public struct RaycastHit {
		Vector3 m_Point;

		public Vector3 point {
			get { return m_Point; }
			set { m_Point = value; }
		}
	}

	/// <summary>A set of layers as a bit mask.</summary>
	public struct LayerMask {
		int m_Mask;

		public static implicit operator int (LayerMask mask) {
			return mask.m_Mask;
		}

		public static implicit operator LayerMask (int intVal) {
			LayerMask m;
			m.m_Mask = intVal;
			return m;
		}
	}

	/// <summary>Casts against the world's colliders: there are none, so nothing is hit.</summary>
	public class Physics {
		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) {
			hitInfo = new RaycastHit ();
			return false;
		}
	}
}
