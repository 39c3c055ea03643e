// Stand-in for the game engine's Physics queries (UnityEngine 4.x API): rays against the oriented boxes of enabled colliders.
using System;

namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider;
		public Vector3 point, normal;
		public float distance;

		/// <summary>
		/// This stub always returns the transform of the collider that was hit, whereas Unity
		/// returns the transform of the hit rigidbody when there is one and the collider's only
		/// when there is none.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.rigidbody : null; } }
	}

	public static class Physics {
		const int DefaultRaycastLayers = ~(1 << 2);
		public static int solverIterationCount = 6;

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) {
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		/// Nearest hit of the ray within distance on a collider of an active object whose layer is in the mask.
		/// A box the ray starts inside is not hit. Non-box colliders count as unit boxes.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = distance;
			foreach (GameObject go in EngineHost.SceneObjects) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>()) {
					if (!c.enabled) continue;
					BoxCollider box = c as BoxCollider;
					Transform t = c.transform;
					Vector3 scale = t.lossyScale;
					Vector3 half = Vector3.Scale(box != null ? box.size : Vector3.one, scale) / 2;
					Vector3 centre = t.position + t.rotation * Vector3.Scale(box != null ? box.center : Vector3.zero, scale);
					Quaternion inv = Quaternion.Inverse(t.rotation);
					Vector3 o = inv * (origin - centre), d = inv * dir;
					float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
					int axis = -1;
					bool miss = false;
					for (int i = 0; i < 3 && !miss; i++) {
						float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
						float h = Math.Abs(i == 0 ? half.x : i == 1 ? half.y : half.z);
						if (Math.Abs(di) < 1e-9f) { miss = oi < -h || oi > h; continue; }
						float t1 = (-h - oi) / di, t2 = (h - oi) / di;
						if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
						if (t1 > tMin) { tMin = t1; axis = i; }
						if (t2 < tMax) tMax = t2;
						miss = tMin > tMax;
					}
					if (miss || axis < 0 || tMin < 0 || tMin > best) continue;
					float di2 = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
					best = tMin;
					hitInfo.collider = c;
					hitInfo.distance = tMin;
					hitInfo.point = origin + dir * tMin;
					hitInfo.normal = t.rotation * (di2 > 0 ? -n : n);
				}
			}
			return hitInfo.collider != null;
		}
	}
}
