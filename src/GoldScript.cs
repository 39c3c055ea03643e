/*
 * A collectible whose GoldValue tier sets both its tint and its gold worth. Start colors the
 * material of the first child renderer found. addGold adds the worth, scaled by the saved
 * multiplier, to the MONEY total in PlayerPrefs and reports it to PointController.
 */
using UnityEngine;

public class GoldScript : MonoBehaviour 
{
	public GoldValue value;

	private Material GoldMaterial;

	private Color value10 = new Color(1.0f, 0.89f, 0.0f);
	private Color value20 = new Color(1.0f, 0.352f, 0.0f);
	private Color value50 = new Color(0.215f, 1.0f, 0.0f);
	private Color value100 = new Color(0.0f, 0.67f, 1.0f);

	void Start()
	{
		// Reading .material gives this renderer its own material instance, so the tint does not
		// change other objects that share it.
		GoldMaterial = gameObject.GetComponentInChildren<Renderer>().material;

		switch(value)
		{
		case GoldValue.value10:
			GoldMaterial.SetColor("_Color", value10);
			break;
		case GoldValue.value20:
			GoldMaterial.SetColor("_Color", value20);
			break;
		case GoldValue.value50:
			GoldMaterial.SetColor("_Color", value50);
			break;
		case GoldValue.value100:
			GoldMaterial.SetColor("_Color", value100);
			break;
		}
	}

	public void addGold()
	{
		int gold = 0;

		switch(value)
		{
		case GoldValue.value10:
			gold = 10;
			break;
		case GoldValue.value20:
			gold = 20;
			break;
		case GoldValue.value50:
			gold = 50;
			break;
		case GoldValue.value100:
			gold = 100;
			break;
		}

		// A missing MONEY key reads as 0. The multiplier is clamped to 1..3; for example, value50
		// with GOLD_MULTI 5 adds 150. Without the key, the tier amount is added unscaled.
		int moneyFromPrefs = PlayerPrefs.GetInt("MONEY");
		if(PlayerPrefs.HasKey("GOLD_MULTI"))
		{
			int goldMulti = PlayerPrefs.GetInt("GOLD_MULTI");
			if(goldMulti < 1)
			{
				goldMulti = 1;
			}
			else if(goldMulti > 3)
			{
				goldMulti = 3; 
			}
			gold = gold*goldMulti;
		}
		PlayerPrefs.SetInt("MONEY", gold+moneyFromPrefs);
		// Passes both the amount gained and the new total.
		PointController.GetInstance().SetCurrentGold(gold, moneyFromPrefs+gold);
	}

	public enum GoldValue { value10, value20, value50, value100 }
}
