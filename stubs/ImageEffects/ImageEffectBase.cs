// Stand-in for the engine's standard-assets ImageEffectBase: a behaviour whose effect material is made once.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour {
	Material mMaterial;

	protected Material material {
		get {
			if (mMaterial == null)
				mMaterial = new Material(GetType().Name);
			return mMaterial;
		}
	}
}
