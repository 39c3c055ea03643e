/*
 * Tests the customization shop, hat browsing and gem-pack payments through the same host as the
 * play tests. Most tests go through Shop, which starts GoatCustomizationStats as the full version
 * and taps the Shop button. The tests then read prices, states and balances from child labels and
 * PlayerPrefs. The gem-pack tests start the scene themselves and pay with Store.TestPay, then run
 * 0.2 s so the payment is credited before the checks. Shown decides visibility from the object
 * being active and lying below y 1000.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class ShopTests {
	// GooglePurchases keeps _isInited across EngineHost.Reset while the store stand-in is made anew: each test inits afresh.
	public ShopTests () {
		typeof(GooglePurchases).GetField("_isInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>
	/// Read through the static instance on every use, so it reaches the store object of the current
	/// start.
	/// </summary>
	static AndroidInAppPurchaseManager Store { get { return AndroidInAppPurchaseManager.instance; } }

	static void Shop (params (string, object)[] saved) {
		Play.Start("GoatCustomizationStats", saved.Append(("FREE_VERSION", "FALSE")).ToArray());
		Tap("Shop");
	}

	// Taps the shown button of that name, as the example's tap does, then runs a frame.
	static bool Shown (GameObject go) { return go != null && go.activeInHierarchy && go.transform.position.y < 1000; }
	/// <summary>
	/// GameObject.Find returns only active objects, so an inactive name gives null, which Shown
	/// reports as not shown.
	/// </summary>
	static bool Shown (string name) { return Shown(GameObject.Find(name)); }
	static string Text (string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// Takes the direct child by name because children such as Gems and Dollars recur under several
	/// items, and a global find could return another item's label.
	/// </summary>
	static string Text (string parent, string child) {
		return GameObject.Find(parent).transform.Cast<Transform>().First(t => t.name == child).GetComponent<UILabel>().text;
	}
	static int Int (string key) { return PlayerPrefs.GetInt(key); }
	static string Str (string key) { return PlayerPrefs.GetString(key); }

	[Fact]
	public void ShopBuysAndTogglesItemsGiantAndMiniExclusiveTimeDoublesTooFewGemsOpenNoCoins () {
		// From 600, Disco Goat costs 10, and tapping it again unequips it without a refund.
		Shop(("GEMS", 600));
		Tap("DiscoGoat");
		Assert.Equal((590, 1, "equiped"), (Int("GEMS"), Int("DISCO_GOAT"), Text("DiscoGoatState")));
		Tap("DiscoGoat");
		Assert.Equal((590, 0, "not equiped"), (Int("GEMS"), Int("DISCO_GOAT"), Text("DiscoGoatState")));
		// Mini and Giant together cost 570 and leave 20. Buying Giant drops Mini, and tapping the
		// owned Mini again equips it and drops Giant.
		Tap("MiniGoat");
		Tap("GiantGoat");
		Assert.Equal((20, 1, 0), (Int("GEMS"), Int("GIANT_GOAT"), Int("MINI_GOAT")));
		Tap("MiniGoat");
		Assert.Equal((1, 0, "equiped", "not equiped"), (Int("MINI_GOAT"), Int("GIANT_GOAT"), Text("MiniGoatState"), Text("GiantGoatState")));
		// The two extra-time purchases leave 5 gems and show the next price as 20. The third tap
		// cannot afford it: it spends nothing, plays the error sound and swaps BuyStuffPanel for
		// NoCoinsPanel.
		Tap("AdditionalTime");
		Tap("AdditionalTime");
		Assert.Equal((5, 2, "20", "+ 15s", "5"), (Int("GEMS"), Int("ADDITIONAL_TIME"), Text("AdditionalTime", "Gems"), Text("AdditionalTimeValue"), Text("CurrentGems")));
		Play.Said.Clear();
		Tap("AdditionalTime");
		Assert.Equal((5, 2), (Int("GEMS"), Int("ADDITIONAL_TIME")));
		Assert.True(Shown("NoCoinsPanel"));
		Assert.False(Shown("BuyStuffPanel"));
		Assert.Contains("sound: error", Play.Said);
		Play.Clean();
	}

	[Fact]
	public void MultipliersStepX2ThenX3AndOwnedItemsRefuseWithoutThePopup () {
		// From 230 the first gold multiplier costs 50 and steps to x2, after which the price reads
		// 150 and the x2 image shows the x3 texture. The second step and Remove Ads (30) spend the
		// other 180.
		Shop(("GEMS", 230));
		Tap("GoldMultiplier");
		Assert.Equal((180, 2, "150", "gold multiplier x3"), (Int("GEMS"), Int("GOLD_MULTI"), Text("GoldMultiplier", "Gems"),
			GameObject.Find("GoldMultiplierX2").GetComponent<UITexture>().mainTexture.name));
		Tap("GoldMultiplier");
		Tap("RemoveAds");
		Assert.Equal((0, 3, 1, "equiped"), (Int("GEMS"), Int("GOLD_MULTI"), Int("REMOVE_ADS"), Text("GoldMultiplierState")));
		// Once maxed or owned, each tap gives one error sound and NoCoinsPanel stays closed even
		// with 0 gems.
		Play.Said.Clear();
		Tap("GoldMultiplier");
		Tap("RemoveAds");
		Assert.Equal((0, 3, 1), (Int("GEMS"), Int("GOLD_MULTI"), Int("REMOVE_ADS")));
		Assert.Equal(2, Play.Said.Count(s => s == "sound: error"));
		Assert.False(Shown("NoCoinsPanel"));
		Play.Clean();
	}

	[Fact]
	public void SavedItemsShowWhenTheShopOpens () {
		// Saved values alone set the labels when the shop opens: POINTS_MULTI 2 prices the next
		// step at 450, and ADDITIONAL_TIME 2 shows the same price and seconds as two purchases do.
		Shop(("DISCO_GOAT", 0), ("POINTS_MULTI", 2), ("UNLOCK_ALL_LEVELS", 1), ("ADDITIONAL_TIME", 2));
		Assert.Equal(("not equiped", "450", "equiped", "20", "+ 15s"), (Text("DiscoGoatState"), Text("PointsMultiplier", "Gems"),
			Text("UnlockAllLevelsState"), Text("AdditionalTime", "Gems"), Text("AdditionalTimeValue")));
		Play.Clean();
	}

	[Fact]
	public void HatsBrowseBuySaveAndTheGoatWearsTheSavedHatInALevel () {
		// With 12 gems and Winter owned, the browser opens on none. ChangeHat shows Cap for 5 and
		// puts its clone on HatPosition, and buying it saves HAT_CAP and CURRENT_HAT_NAME and
		// hides BuyHat.
		Shop(("GEMS", 12), ("HAT_WINTER", 1));
		Assert.Equal("none", Text("HatName"));
		Tap("ChangeHat");
		Assert.Equal(("Cap", "5"), (Text("HatName"), Text("HatValue")));
		Assert.Contains("hat Cap(Clone) on HatPosition", ScreenText());
		Tap("BuyHat");
		Assert.Equal((7, 1, "Cap"), (Int("GEMS"), Int("HAT_CAP"), Str("CURRENT_HAT_NAME")));
		Assert.False(Shown("BuyHat"));
		Tap("ChangeHat");
		Assert.Equal("Winter", Text("HatName"));
		Assert.Contains("hat Winter(Clone) on HatPosition", ScreenText());
		Tap("ShopBack");
		// Backing out with an owned hat on view saves it: Winter is index 1, after Cap at 0.
		Assert.Equal((1, "Winter"), (Int("CURRENT_HAT"), Str("CURRENT_HAT_NAME")));
		// Loading GoatMap directly keeps the save, so the level puts the saved hat on the goat's
		// HatPoint at a scale of 0.2.
		EngineHost.LoadScene("GoatMap");
		EngineHost.Step();
		Assert.Contains("hat Winter(Clone) on HatPoint", ScreenText());
		Assert.Equal(0.2f, GameObject.Find("Winter(Clone)").transform.localScale.x, 3);
		Play.Clean();
	}

	[Fact]
	public void HatsWrapToNoneTooFewGemsBuyNothingAndAnUnboughtChoiceFallsBackToTheSavedHat () {
		// Cap is owned and current with 5 gems. Winter cannot be bought with them: HAT_WINTER
		// reads -1 and the error sound plays, and backing out falls back to the saved Cap.
		Shop(("GEMS", 5), ("HAT_CAP", 1), ("CURRENT_HAT", 0), ("CURRENT_HAT_NAME", "Cap"));
		Assert.Equal("Cap", Text("HatName"));
		Assert.False(Shown("BuyHat"));
		Tap("ChangeHat");
		Tap("BuyHat");
		Assert.Equal((5, -1), (Int("GEMS"), Int("HAT_WINTER")));
		Assert.Contains("sound: error", Play.Said);
		Tap("ShopBack");
		Assert.Equal((0, "Cap", "Cap"), (Int("CURRENT_HAT"), Str("CURRENT_HAT_NAME"), Text("HatName")));
		Tap("Shop");
		// Nine steps from Cap reach none, so the list holds nine hats before it wraps. Saving none
		// writes -1 and "none", and no hat line appears either in the shop or in the level.
		for (int i = 0; i < 9; i++)
			Tap("ChangeHat");
		Assert.Equal("none", Text("HatName"));
		Assert.DoesNotContain("  hat ", ScreenText());
		Tap("ShopBack");
		Assert.Equal((-1, "none"), (Int("CURRENT_HAT"), Str("CURRENT_HAT_NAME")));
		EngineHost.LoadScene("GoatMap");
		EngineHost.Step();
		Assert.DoesNotContain("  hat ", ScreenText());
		Play.Clean();
	}

	[Fact]
	public void GemPacksAnswerUnpaidKeepTheirLabelsAndAPaidPackIsConsumedAndCredited () {
		// The unpaid StarterPack answer leaves GEMS 5, MONEY 7 and the pack's labels unchanged.
		// Paying gem_pack_4 adds 1800 gems and 180000 money, and the purchase is consumed, leaving
		// the inventory empty.
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"), ("GEMS", 5), ("MONEY", 7));
		EngineHost.Run(0.2f);
		Tap("GetGems");
		Tap("StarterPack");
		EngineHost.Run(4f);
		Assert.Equal((5, 7), (Int("GEMS"), Int("MONEY")));
		Assert.Contains(Play.Said, s => s.StartsWith("log: Purchased Responce: 1 "));
		Assert.Equal(("0.99$", "40", "5k"), (Text("StarterPack", "Dollars"), Text("StarterPack", "GemValue"), Text("StarterPack", "GoldValue")));
		Store.TestPay("gem_pack_4");
		EngineHost.Run(0.2f);
		Assert.Equal((1805, 180007, "1805"), (Int("GEMS"), Int("MONEY"), Text("CurrentGems")));
		Assert.Empty(Store.inventory.purchases);
		Play.Clean();
	}

	[Fact]
	public void GemsBoughtFromTheNoCoinsPopupAreSpendableBackInTheShop () {
		// From 0 gems, gem_pack_1 adds 130. Remove Ads then costs 30, which leaves the 100 checked
		// below.
		Shop(("GEMS", 0));
		Tap("RemoveAds");
		Tap("GetGems");
		// The gem popup hides the hat preview, and closing it returns to BuyStuffPanel with the
		// preview rather than to MainPanel.
		Assert.False(Shown("HatPosition"));
		Store.TestPay("gem_pack_1");
		EngineHost.Run(0.2f);
		Tap("CloseGems");
		Assert.True(Shown("BuyStuffPanel") && Shown("HatPosition") && !Shown("MainPanel"));
		Tap("RemoveAds");
		Assert.Equal((100, 1), (Int("GEMS"), Int("REMOVE_ADS")));
		Play.Clean();
	}

	[Fact]
	public void StoreInitsOncePaysTheCurrentScenesPanelAndTestSkusGoUncredited () {
		// The store is set up in the shop scene and the payment arrives after ChooseLevel is
		// loaded. The android.test.purchased sku stays in the inventory without credit, while
		// gem_pack_1 credits 130 gems and is consumed.
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"));
		EngineHost.Run(0.2f);
		EngineHost.LoadScene("ChooseLevel");
		EngineHost.Run(0.2f);
		Store.TestPay("android.test.purchased");
		EngineHost.Run(0.2f);
		Assert.Single(Store.inventory.purchases);
		Store.TestPay("gem_pack_1");
		EngineHost.Run(0.2f);
		Assert.Equal((130, 0), (Int("GEMS"), Int("MONEY")));
		Assert.Empty(Store.inventory.purchases);
		Play.Clean();
	}
}
