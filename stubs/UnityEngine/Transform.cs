// Stand-in for the game engine's Transform (UnityEngine 4.x API): local position, rotation and scale under a parent; world values computed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World = 0, Self = 1 }

	/// <summary>
	/// Unlike Unity's Transform, this stub has no Find and no childCount, so children are reached
	/// only through foreach.
	/// </summary>
	public class Transform : Component, IEnumerable {
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// Setting it keeps the world position, rotation and scale.
		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				localScale = value == null ? s : Div(s, value.lossyScale);
			}
		}

		internal void SetParentRaw (Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		/// <summary>
		/// Internal here; Unity exposes the same value as the public property root.
		/// </summary>
		internal Transform Root { get { return parentT == null ? this : parentT.Root; } }
		/// foreach yields the direct children.
		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentT == null ? localScale : Mul(parentT.lossyScale, localScale); } }

		/// Each angle in 0..360.
		public Vector3 eulerAngles {
			get { Vector3 e = rotation.eulerAngles; return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// right and up are read-only in this stub, whereas Unity's Transform also lets both be
		/// set.
		/// </summary>
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 q = localPosition + localRotation * Mul(localScale, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public void Rotate (Vector3 eulerAngles, Space relativeTo = Space.Self) { Turn(Quaternion.Euler(eulerAngles), relativeTo); }
		public void Rotate (float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void Rotate (Vector3 axis, float angle, Space relativeTo = Space.Self) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }
		void Turn (Quaternion q, Space s) {
			if (s == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		/// The old overload: turns about the world axis through its own position; the angle is in radians.
		public void RotateAround (Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * 57.29578f, axis) * rotation; }

		/// Turns about the world axis through point; the angle is in degrees.
		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt (Transform target) { LookAt(target.position); }
		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
		}

		public void Translate (Vector3 translation, Space relativeTo = Space.Self) {
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}
		public void Translate (float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		static float Wrap (float a) { a %= 360; if (a < 0) a += 360; return a >= 360 ? 0 : a; }
		static Vector3 Mul (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div (Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }
	}
}
