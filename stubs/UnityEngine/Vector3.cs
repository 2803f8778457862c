// Plain stand-in of the game engine (a host this machine lacks): vector maths.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>The angle between two directions in degrees, 0 when either is empty.</summary>
		public static float Angle(Vector3 from, Vector3 to) {
			float lengths = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (lengths < 1e-15f) {
				return 0;
			}
			return (float)(Math.Acos(Math.Clamp(Dot(from, to) / lengths, -1f, 1f)) * 180 / Math.PI);
		}

		/// <summary>The axis to turn a onto b about; for opposite directions, up made square to a.</summary>
		internal static Vector3 TurnAxis(Vector3 a, Vector3 b) {
			Vector3 axis = Cross(a, b);
			if (axis.sqrMagnitude < 1e-10f) {
				axis = up - a * (Dot(up, a) / a.sqrMagnitude);
			}
			return axis.sqrMagnitude < 1e-10f ? forward : axis;
		}

		/// <summary>Turns a toward b by the share t of the angle between them, and blends their lengths.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float length = a.magnitude + (b.magnitude - a.magnitude) * t;
			return (Quaternion.AngleAxis(Angle(a, b) * t, TurnAxis(a, b)) * a).normalized * length;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}
}
