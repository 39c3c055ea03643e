/*
 * Sends each rendered frame through ImageEffects.RenderDistortion using the inherited material and
 * the inspector-set angle, center and radius, and runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("Image Effects/Vortex")]
public class VortexEffect : ImageEffectBase
{
    public float angle = 50f;
    public Vector2 center = new Vector2(0.5f, 0.5f);
    public Vector2 radius = new Vector2(0.4f, 0.4f);

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        ImageEffects.RenderDistortion(this.material, source, destination, this.angle, this.center, this.radius);
    }
}
