// Plain stand-in of the game engine (a host this machine lacks): rotations, done by System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		private Quaternion(N.Quaternion q) : this(q.X, q.Y, q.Z, q.W) {
		}

		private N.Quaternion Numerics { get { return new N.Quaternion(x, y, z, w); } }

		private static float Radians(float degrees) { return degrees * (float)Math.PI / 180; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>Turns z degrees about z, then x about x, then y about y.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(Radians(y), Radians(x), Radians(z)));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			Vector3 a = axis.normalized;
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(new N.Vector3(a.x, a.y, a.z), Radians(angle)));
		}

		/// <summary>The shortest turn that takes the direction from onto the direction to.</summary>
		public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
			return AngleAxis(Vector3.Angle(from, to), Vector3.TurnAxis(from, to));
		}

		/// <summary>Becomes the rotation that looks along forward with its top toward up.</summary>
		public void SetLookRotation(Vector3 view, Vector3 up) {
			Vector3 f = view.normalized;
			Vector3 r = Vector3.Cross(up, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			N.Matrix4x4 m = new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
			this = new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
		}

		public static Quaternion Inverse(Quaternion rotation) {
			return new Quaternion(N.Quaternion.Inverse(rotation.Numerics));
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			N.Vector3 v = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.Numerics);
			return new Vector3(v.X, v.Y, v.Z);
		}
	}
}
