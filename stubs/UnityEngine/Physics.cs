// Stand-in for the Unity engine (UnityEngine): physics — Collider, CapsuleCollider, Physics, RaycastHit,
// LayerMask, Ray and Plane. There is no geometry here, so a line cast hits nothing; a ray meets a plane by
// the real maths.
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

	/// <summary>A half-line from an origin along a unit direction.</summary>
	public struct Ray {
		internal Vector3 m_Origin;
		internal Vector3 m_Direction;

		public Ray (Vector3 origin, Vector3 direction) {
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 GetPoint (float distance) {
			return m_Origin + m_Direction * distance;
		}
	}

	/// <summary>An endless plane: a unit normal and the distance from the origin along it.</summary>
	public struct Plane {
		Vector3 m_Normal;
		float m_Distance;

		public Plane (Vector3 inNormal, Vector3 inPoint) {
			m_Normal = inNormal.normalized;
			m_Distance = -Dot (m_Normal, inPoint);
		}

		/// <summary>Where the ray meets the plane: enter is the distance along the ray; false when the ray
		/// runs parallel to the plane (enter 0) or points away from it (enter negative).</summary>
		public bool Raycast (Ray ray, out float enter) {
			float vdot = Dot (ray.m_Direction, m_Normal);
			float ndot = -Dot (ray.m_Origin, m_Normal) - m_Distance;
			if (Math.Abs (vdot) < 1E-06f) {
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}

		static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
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
