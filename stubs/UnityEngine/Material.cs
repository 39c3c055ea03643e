// Stand-in for the game engine's Material (UnityEngine 4.x API): a named bag of shader values.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// The string only names the material here, while Unity 4 reads it as shader source.
		/// </summary>
		public Material (string name) { this.name = name; color = Color.white; }
		public Material (Material source) {
			name = source.name + " (Instance)";
			values = new Dictionary<string, object>(source.values);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor (string property, Color c) { values[property] = c; }
		public Color GetColor (string property) { object v; return values.TryGetValue(property, out v) ? (Color)v : new Color(0, 0, 0, 0); }
		public void SetFloat (string property, float f) { values[property] = f; }
	}
}
