// Stand-in for the game engine's Camera (UnityEngine 4.x API): settings and a perspective WorldToViewportPoint; draws nothing.
using System;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		public float fieldOfView = 60, farClipPlane = 1000;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		float[] cullDistances = new float[32];

		/// Copied on set and on get, as the engine does.
		public float[] layerCullDistances {
			get { return (float[])cullDistances.Clone(); }
			set { cullDistances = (float[])value.Clone(); }
		}

		/// x, y in 0..1 inside the view; z is the distance along the camera's forward.
		public Vector3 WorldToViewportPoint (Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360), aspect = Screen.width / (float)Screen.height;
			return new Vector3(0.5f + 0.5f * l.x / (l.z * tanHalf * aspect), 0.5f + 0.5f * l.y / (l.z * tanHalf), l.z);
		}
	}
}
