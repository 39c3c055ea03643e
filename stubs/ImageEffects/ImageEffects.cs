// Stand-in for the engine's standard-assets ImageEffects helper: sets the distortion's values on the material and blits.
using UnityEngine;

public static class ImageEffects {
	public static void RenderDistortion (Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) {
		material.SetFloat("_Angle", angle);
		// A shader vector: centre x, y and radius x, y.
		material.SetColor("_CenterRadius", new Color(center.x, center.y, radius.x, radius.y));
		Graphics.Blit(source, destination, material);
	}
}
