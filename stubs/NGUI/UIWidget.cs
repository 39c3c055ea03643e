// Stand-in for NGUI 3's widgets (UIWidget, UILabel, UISprite, UITexture): plain values, nothing drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}
