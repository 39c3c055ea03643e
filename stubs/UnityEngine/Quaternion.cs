// Stand-in for the game engine's Quaternion (UnityEngine 4.x API): Euler order Z, X, Y; angles in degrees.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's Quaternion, this struct defines no == or != operator and no ToString
	/// override, so printing one gives only its type name.
	/// </summary>
	public struct Quaternion {
		public float x, y, z, w;
		const float D2R = (float)(Math.PI / 180.0);

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion Euler (float x, float y, float z) {
			double cx = Math.Cos(x * D2R / 2), sx = Math.Sin(x * D2R / 2);
			double cy = Math.Cos(y * D2R / 2), sy = Math.Sin(y * D2R / 2);
			double cz = Math.Cos(z * D2R / 2), sz = Math.Sin(z * D2R / 2);
			return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
		}
		public static Quaternion Euler (Vector3 e) { return Euler(e.x, e.y, e.z); }

		/// Angles in 0..360 that Euler turns back into this rotation.
		public Vector3 eulerAngles {
			get {
				double sinX = 2 * (w * x - y * z), ex, ey, ez;
				if (Math.Abs(sinX) > 0.99999) {
					ex = Math.Sign(sinX) * Math.PI / 2;
					ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					ez = 0;
				} else {
					ex = Math.Asin(sinX);
					ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
			}
		}
		static float Deg360 (double r) {
			float d = (float)(r / D2R) % 360f;
			if (d < 0) d += 360f;
			return d >= 360f ? 0 : d + 0f;
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			axis = axis.normalized;
			float s = (float)Math.Sin(angle * D2R / 2);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(angle * D2R / 2));
		}

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized;
			// A zero forward gives identity silently here; Unity also returns identity but logs
			// that the look rotation viewing vector is zero.
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(up, f).normalized;
			if (r == Vector3.zero) r = Vector3.right; // looking along up: keep right level
			Vector3 u = Vector3.Cross(f, r);
			// rotation matrix with columns r, u, f
			float tr = r.x + u.y + f.z;
			if (tr > 0) {
				float s = (float)Math.Sqrt(tr + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z) {
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
		}

		public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>
		/// Private in this stub, whereas Unity's Quaternion.Dot is public.
		/// </summary>
		static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		/// Normalised linear blend along the shorter way; t is clamped to 0..1.
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = t < 0 ? 0 : t > 1 ? 1 : t;
			float sb = Dot(a, b) < 0 ? -t : t, sa = 1 - t;
			return Norm(new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = t < 0 ? 0 : t > 1 ? 1 : t;
			float d = Dot(a, b), sign = 1;
			if (d < 0) { d = -d; sign = -1; }
			if (d > 0.9995f) return Lerp(a, b, t);
			double th = Math.Acos(d), sn = Math.Sin(th);
			float sa = (float)(Math.Sin((1 - t) * th) / sn), sb = sign * (float)(Math.Sin(t * th) / sn);
			return new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb);
		}

		static Quaternion Norm (Quaternion q) {
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}
}
