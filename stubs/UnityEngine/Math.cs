// Stand-in for the Unity engine (UnityEngine): math types — Vector2, Vector2Int, Vector3, Quaternion,
// Mathf, Random, Rect, Color and Color32. Real arithmetic; the structs keep only their fields as data,
// so Newtonsoft.Json and BinaryFormatter write them cleanly.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine {

	/// <summary>2D vector with float components.</summary>
	[Serializable]
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0f, 0f); } }

		/// <summary>This vector with a length of 1, or zero when it is too short to normalize.</summary>
		[JsonIgnore]
		public Vector2 normalized {
			get {
				float mag = (float)Math.Sqrt (x * x + y * y);
				if (mag > 1E-05f)
					return new Vector2 (x / mag, y / mag);
				return zero;
			}
		}

		public static float Distance (Vector2 a, Vector2 b) {
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return (float)Math.Sqrt (dx * dx + dy * dy);
		}

		public static Vector2 operator - (Vector2 a, Vector2 b) {
			return new Vector2 (a.x - b.x, a.y - b.y);
		}

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 (v.x, v.y);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	/// <summary>2D vector with int components (tile and sector coordinates).</summary>
	[Serializable]
	public struct Vector2Int : IEquatable<Vector2Int> {
		public int x;
		public int y;

		public Vector2Int (int x, int y) {
			this.x = x;
			this.y = y;
		}

		public static float Distance (Vector2Int a, Vector2Int b) {
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return (float)Math.Sqrt (dx * dx + dy * dy);
		}

		public static bool operator == (Vector2Int lhs, Vector2Int rhs) {
			return lhs.x == rhs.x && lhs.y == rhs.y;
		}

		public static bool operator != (Vector2Int lhs, Vector2Int rhs) {
			return !(lhs == rhs);
		}

		public bool Equals (Vector2Int other) {
			return x == other.x && y == other.y;
		}

		public override bool Equals (object other) {
			return other is Vector2Int && Equals ((Vector2Int)other);
		}

		public override int GetHashCode () {
			return x.GetHashCode () ^ (y.GetHashCode () << 2);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0}, {1})", x, y);
		}
	}

	/// <summary>3D vector with float components.</summary>
	[Serializable]
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3 (0f, 1f, 0f); } }

		/// <summary>This vector with a length of 1, or zero when it is too short to normalize.</summary>
		[JsonIgnore]
		public Vector3 normalized {
			get {
				float mag = (float)Math.Sqrt (x * x + y * y + z * z);
				if (mag > 1E-05f)
					return new Vector3 (x / mag, y / mag, z / mag);
				return zero;
			}
		}

		public static float Distance (Vector3 a, Vector3 b) {
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			float dz = a.z - b.z;
			return (float)Math.Sqrt (dx * dx + dy * dy + dz * dz);
		}

		/// <summary>Linear blend from a to b; t is clamped to 0..1.</summary>
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01 (t);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator * (float d, Vector3 a) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		/// <summary>The angle between the two directions in degrees, 0..180; 0 when either is too short.</summary>
		public static float Angle (Vector3 from, Vector3 to) {
			double denominator = Math.Sqrt ((double)(from.x * from.x + from.y * from.y + from.z * from.z) * (to.x * to.x + to.y * to.y + to.z * to.z));
			if (denominator < 1E-15)
				return 0f;
			double dot = Math.Min (Math.Max ((from.x * to.x + from.y * to.y + from.z * to.z) / denominator, -1.0), 1.0);
			return (float)(Math.Acos (dot) * 180.0 / Math.PI);
		}

		internal static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>Rotation as a unit quaternion. Unity's conventions: left-handed axes, Euler angles in
	/// degrees applied Z, then X, then Y.</summary>
	[Serializable]
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

		/// <summary>The rotation as Euler angles in degrees, each in 0..360.</summary>
		[JsonIgnore]
		public Vector3 eulerAngles {
			get {
				// Rotation matrix entries used by the Z-X-Y decomposition.
				float m12 = 2f * (y * z - w * x);
				float m02 = 2f * (x * z + w * y);
				float m22 = 1f - 2f * (x * x + y * y);
				float m10 = 2f * (x * y + w * z);
				float m11 = 1f - 2f * (x * x + z * z);
				float ex, ey, ez;
				if (m12 < -0.99999f || m12 > 0.99999f) {
					float m00 = 1f - 2f * (y * y + z * z);
					float m01 = 2f * (x * y - w * z);
					ex = m12 < 0f ? (float)Math.PI / 2f : -(float)Math.PI / 2f;
					ey = m12 < 0f ? (float)Math.Atan2 (m01, m00) : (float)Math.Atan2 (-m01, m00);
					ez = 0f;
				} else {
					ex = (float)Math.Asin (-m12);
					ey = (float)Math.Atan2 (m02, m22);
					ez = (float)Math.Atan2 (m10, m11);
				}
				return new Vector3 (Wrap360 (ex * Rad2Deg), Wrap360 (ey * Rad2Deg), Wrap360 (ez * Rad2Deg));
			}
		}

		const float Rad2Deg = 57.29578f;

		static float Wrap360 (float angle) {
			angle %= 360f;
			if (angle < 0f)
				angle += 360f;
			return angle;
		}

		/// <summary>Rotation of z degrees around the z axis, then x around the x axis, then y around the y axis.</summary>
		public static Quaternion Euler (float x, float y, float z) {
			return AngleAxis (y, new Vector3 (0f, 1f, 0f)) * AngleAxis (x, new Vector3 (1f, 0f, 0f)) * AngleAxis (z, new Vector3 (0f, 0f, 1f));
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			Vector3 n = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin (half);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (half));
		}

		public static Quaternion LookRotation (Vector3 forward) {
			return LookRotation (forward, Vector3.up);
		}

		/// <summary>Rotation whose forward (z) axis points along forward and whose up axis leans toward upwards.</summary>
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
			Vector3 f = forward.normalized;
			if (f.x == 0f && f.y == 0f && f.z == 0f)
				return identity;
			Vector3 r = Vector3.Cross (upwards, f).normalized;
			if (r.x == 0f && r.y == 0f && r.z == 0f)
				r = Vector3.Cross (Math.Abs (f.x) < 0.9f ? new Vector3 (1f, 0f, 0f) : new Vector3 (0f, 0f, 1f), f).normalized;
			Vector3 u = Vector3.Cross (f, r);
			float m00 = r.x, m10 = r.y, m20 = r.z;
			float m01 = u.x, m11 = u.y, m21 = u.z;
			float m02 = f.x, m12 = f.y, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f) {
				float s = (float)Math.Sqrt (trace + 1f) * 2f;
				q = new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt (1f + m00 - m11 - m22) * 2f;
				q = new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt (1f + m11 - m00 - m22) * 2f;
				q = new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt (1f + m22 - m00 - m11) * 2f;
				q = new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q;
		}

		/// <summary>Combined rotation: rhs first, then lhs.</summary>
		public static Quaternion operator * (Quaternion lhs, Quaternion rhs) {
			return new Quaternion (
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>The point rotated by this rotation.</summary>
		public static Vector3 operator * (Quaternion rotation, Vector3 point) {
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3 (
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}

	/// <summary>Float math helpers.</summary>
	public struct Mathf {
		public const float Deg2Rad = (float)Math.PI / 180f;

		public static float Clamp (float value, float min, float max) {
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static int Clamp (int value, int min, int max) {
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static float Clamp01 (float value) {
			return Clamp (value, 0f, 1f);
		}

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Log (float f, float p) { return (float)Math.Log (f, p); }

		/// <summary>Linear blend from a to b; t is clamped to 0..1.</summary>
		public static float Lerp (float a, float b, float t) {
			return a + (b - a) * Clamp01 (t);
		}

		public static int Abs (int value) { return Math.Abs (value); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
	}

	/// <summary>Seedable random numbers. Engine.Reset seeds it with InitState(0) so runs repeat exactly.</summary>
	public static class Random {
		static System.Random generator = new System.Random (0);

		/// <summary>Starts the sequence anew from the given seed.</summary>
		public static void InitState (int seed) {
			generator = new System.Random (seed);
		}

		/// <summary>A number from 0 to 1, both inclusive.</summary>
		public static float value {
			get { return generator.Next (0, 16777217) / 16777216f; }
		}

		/// <summary>A number from min to max, both inclusive.</summary>
		public static float Range (float minInclusive, float maxInclusive) {
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		/// <summary>A number from min (inclusive) to max (exclusive); min when they are equal.</summary>
		public static int Range (int minInclusive, int maxExclusive) {
			if (maxExclusive > minInclusive)
				return minInclusive + generator.Next (maxExclusive - minInclusive);
			if (maxExclusive == minInclusive)
				return minInclusive;
			return minInclusive - generator.Next (minInclusive - maxExclusive);
		}
	}

	/// <summary>Rectangle of position and size (GUI coordinates: top left origin).</summary>
	[Serializable]
	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		[JsonIgnore]
		public float xMin { get { return x; } }
		[JsonIgnore]
		public float yMin { get { return y; } }
		[JsonIgnore]
		public float xMax { get { return x + width; } }
		[JsonIgnore]
		public float yMax { get { return y + height; } }
		[JsonIgnore]
		public Vector2 center { get { return new Vector2 (x + width / 2f, y + height / 2f); } }

		/// <summary>True when the point lies inside: left and top edges included, right and bottom excluded.</summary>
		public bool Contains (Vector2 point) {
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	/// <summary>RGBA colour with float components in 0..1.</summary>
	[Serializable]
	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1f) {
		}

		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color (0f, 0f, 0f, 1f); } }
		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color (0.5f, 0.5f, 0.5f, 1f); } }
		public static Color red { get { return new Color (1f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color (1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color cyan { get { return new Color (0f, 1f, 1f, 1f); } }

		public static Color operator + (Color a, Color b) {
			return new Color (a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		}

		public static Color operator * (Color a, Color b) {
			return new Color (a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
		}

		public static Color operator * (Color a, float b) {
			return new Color (a.r * b, a.g * b, a.b * b, a.a * b);
		}

		/// <summary>Equal when the components differ by a negligible amount.</summary>
		public static bool operator == (Color lhs, Color rhs) {
			float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}

		public static bool operator != (Color lhs, Color rhs) {
			return !(lhs == rhs);
		}

		public override bool Equals (object other) {
			if (!(other is Color))
				return false;
			Color c = (Color)other;
			return r.Equals (c.r) && g.Equals (c.g) && b.Equals (c.b) && a.Equals (c.a);
		}

		public override int GetHashCode () {
			return HashCode.Combine (r, g, b, a);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	/// <summary>RGBA colour with byte components in 0..255.</summary>
	[Serializable]
	public struct Color32 {
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32 (byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color32 (Color c) {
			return new Color32 (ToByte (c.r), ToByte (c.g), ToByte (c.b), ToByte (c.a));
		}

		static byte ToByte (float f) {
			return (byte)Math.Round (Mathf.Clamp01 (f) * 255f);
		}

		internal Color ToColor () {
			return new Color (r / 255f, g / 255f, b / 255f, a / 255f);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}
}
