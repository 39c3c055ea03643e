/*
 * Builds the menu scenes in code and registers every scene with EngineHost under its scene name,
 * menus and the five levels alike. Each builder makes objects through small helpers and writes
 * them into the public fields of the scene's controller script, so object names and parenting are
 * what the scripts and Program's commands see. A popup waits unseen in one or more ways: parked at
 * Away, under a panel at alpha 0, deactivated, or with its button colliders off, and Program's
 * Visible or Tappable rejects each of these. GemsPanel builds the gem shop for three screens, and
 * Hats makes the hat prefabs once and caches them.
 */
using UnityEngine;

// The engine's scene files for the menus: the objects, components and field values the scripts read.
// Placeholder art is blank and named after its use; popups hidden off screen sit at y = 3000, as the scripts move them.
public static class Scenes {
	/// <summary>
	/// Same offset as Level.Away, beyond the 1000-unit limit that Program.Visible applies.
	/// </summary>
	static readonly Vector3 Away = new Vector3(0, 3000, 0);
	/// <summary>
	/// Parallel to HatPrices: index i in each array belongs to the same hat, so Cowboy at index 3
	/// costs 20 gems; Hats walks HatNames, so HatPrices must be at least as long.
	/// </summary>
	static readonly string[] HatNames = { "Cap", "Winter", "Army", "Cowboy", "Russian", "Magician", "Santa", "Rasta", "Bunny" };
	static readonly int[] HatPrices = { 5, 10, 15, 20, 25, 30, 50, 80, 100 };
	/// <summary>
	/// Cached by Hats; null until the first call.
	/// </summary>
	static HatInfo[] hats;

	public static void RegisterAll () {
		EngineHost.RegisterScene("SplashScreen", Splash);
		EngineHost.RegisterScene("menu", Menu);
		EngineHost.RegisterScene("Settings", Settings);
		EngineHost.RegisterScene("GoatCustomizationStats", Customization);
		EngineHost.RegisterScene("ChooseLevel", ChooseLevelScene);
		// Each level name is copied to a loop-local, so every registered lambda builds its own
		// level.
		foreach (string level in new string[] { "GoatMap", "GoatMapFree", "level2", "level3", "level4" }) {
			string name = level;
			EngineHost.RegisterScene(name, () => Level.Build(name));
		}
		// The hat prefabs are made at registration, before any scene loads.
		Hats();
	}

	/// <summary>The hat prefabs, registered for Resources.Load under "Hats/name" (made once: assets outlive EngineHost.Reset).</summary>
	public static HatInfo[] Hats () {
		// Later calls, such as the shop's, return the same array and prefabs.
		if (hats != null)
			return hats;
		hats = new HatInfo[HatNames.Length];
		for (int i = 0; i < hats.Length; i++) {
			GameObject go = EngineHost.MakeAsset(new GameObject(HatNames[i]));
			go.AddComponent<MeshRenderer>().material = new Material("hat " + HatNames[i]);
			hats[i] = go.AddComponent<HatInfo>();
			// The key is "HAT_" plus the upper-cased name: Cowboy gives HAT_COWBOY.
			hats[i].HAT_KEY = "HAT_" + HatNames[i].ToUpper();
			hats[i].HatPrice_GEMS = HatPrices[i];
			// Registered under "Hats/" plus the name, for example Hats/Santa.
			EngineHost.RegisterAsset("Hats/" + HatNames[i], go);
		}
		return hats;
	}

	// --- widgets ---

	static GameObject Obj (string name, Transform parent) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// Parked at Away relative to its parent; under a parent at the origin that is y = 3000, out of
	/// Program.Visible's range.
	/// </summary>
	static GameObject Hidden (string name, Transform parent) {
		GameObject go = Obj(name, parent);
		go.transform.localPosition = Away;
		return go;
	}

	static UILabel Label (string name, Transform parent, string text) {
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static UISprite Sprite (string name, Transform parent) {
		return Obj(name, parent).AddComponent<UISprite>();
	}

	static UITexture Picture (string name, Transform parent) {
		UITexture t = Obj(name, parent).AddComponent<UITexture>();
		// The blank texture takes the object's name, which ShowScreen prints.
		t.mainTexture = new Texture2D(name);
		return t;
	}

	/// <summary>An NGUI button: sprite, collider and the message its click sends.</summary>
	static GameObject Button (string name, Transform parent, Component receiver, string method) {
		GameObject go = Obj(name, parent);
		// Unlike Level's buttons, the sprite gets no name and the collider starts on.
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		TapTarget t = go.AddComponent<TapTarget>();
		t.target = receiver.gameObject;
		t.method = method;
		return go;
	}

	/// <summary>
	/// The collider is returned so the controller can switch it on later; until then
	/// Program.Tappable refuses the button.
	/// </summary>
	static Collider Off (GameObject button) {
		button.collider.enabled = false;
		return button.collider;
	}

	/// <summary>A fade tween that waits for the script's Play.</summary>
	static TweenAlpha Fade (GameObject go) {
		TweenAlpha t = go.AddComponent<TweenAlpha>();
		t.enabled = false;
		return t;
	}

	static UIPanel Panel (GameObject go, float alpha) {
		UIPanel p = go.AddComponent<UIPanel>();
		// At alpha 0 the panel hides every child from Program.Visible.
		p.alpha = alpha;
		return p;
	}

	static EasyButton Easy (string name, Transform parent, Component receiver, string method) {
		EasyButton b = Obj(name, parent).AddComponent<EasyButton>();
		b.receiverGameObject = receiver.gameObject;
		b.receiverFunction = method;
		return b;
	}

	// --- scenes ---

	static void Splash () {
		GameObject go = Obj("SplashScreen", null);
		go.AddComponent<SplashScreen>();
		go.AddComponent<GameLaunchCounter>();
		Picture("Logo", go.transform);
	}

	static void Menu () {
		// The promo comes first: its Start hides it before the menu's Start may show it.
		GameObject cat = Obj("CatAd", null);
		CatAd catAd = cat.AddComponent<CatAd>();
		catAd.catAd1 = Picture("CatAd1", cat.transform);
		catAd.catAd2 = Picture("CatAd2", cat.transform);
		// Both buttons send their message to the CatAd script on the promo's root.
		Button("CatAdOpen", cat.transform, catAd, "openCatURL");
		Button("CatAdClose", cat.transform, catAd, "hideCatAd");

		// The two link buttons further down send their messages to this SocialSender.
		SocialSender social = Obj("SocialSender", null).AddComponent<SocialSender>();
		GameObject go = Obj("MainMenu", null);
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.catAd = catAd;
		menu.background = Picture("Background", go.transform);
		menu.mainText = Label("MainText", go.transform, "GOAT RAMPAGE");
		// The title starts transparent, and its fade waits switched off.
		menu.mainText.alpha = 0;
		Fade(menu.mainText.gameObject);

		Transform main = Obj("MainPanel", go.transform).transform;
		menu.MainPanel = main.gameObject;
		Button("Play", main, menu, "start");
		// Fade returns the TweenAlpha on each button, which the menu stores; the Play button gets
		// none.
		menu.Settings = Fade(Button("Settings", main, menu, "showSettings"));
		menu.Customization = Fade(Button("Customization", main, menu, "showCustomization"));
		menu.BuyFull = Fade(Button("BuyFull", main, menu, "buyFull"));
		menu.Score = Fade(Button("Score", main, menu, "showLeaderboards"));
		menu.Twitter = Fade(Button("Twitter", main, social, "twitterLink"));
		menu.Facebook = Fade(Button("Facebook", main, social, "facebookLink"));
		// A plain sprite with no collider and no TapTarget, so it can never be tapped.
		menu.EveryplayButton = Sprite("Everyplay", main).gameObject;

		menu.TimeToUpgradeForce = Obj("TimeToUpgradeForce", go.transform);
		Label("Text", menu.TimeToUpgradeForce.transform, "Time to upgrade your goat!");
		// Both prompts hold a button named Upgrade; both start deactivated, and Program.Tap taps
		// the first one that is active and visible.
		Button("Upgrade", menu.TimeToUpgradeForce.transform, menu, "goToUpgrades");
		menu.TimeToUpgradeForce.SetActive(false);
		menu.TimeToUpgrade = Obj("TimeToUpgrade", go.transform);
		Label("Text", menu.TimeToUpgrade.transform, "Upgrade your goat?");
		Button("Upgrade", menu.TimeToUpgrade.transform, menu, "goToUpgrades");
		Button("Later", menu.TimeToUpgrade.transform, menu, "closeTimeToUpgrade");
		menu.TimeToUpgrade.SetActive(false);
	}

	static void Settings () {
		GameObject go = Obj("SettingsController", null);
		SettingsController s = go.AddComponent<SettingsController>();
		// The out argument stores the child Off sprite straight into the controller's field.
		s.SoundButton = Toggle("Sound", s, out s.SoundOff);
		s.MusicButton = Toggle("Music", s, out s.AudioOff);
		s.RecordingButton = Toggle("Recording", s, out s.RecordingOff);
		s.recordingLabel = Label("RecordingLabel", go.transform, "recording");
		// The quality label is a child of the Quality button.
		s.QualityLabel = Label("QualityLabel", Button("Quality", go.transform, s, "Quality").transform, "");
		Button("Back", go.transform, s, "backToMenu");

		GameObject popup = Obj("QuitPopup", go.transform);
		Panel(popup, 0);
		// The panel at alpha 0 hides the popup, its fade waits switched off, and the Yes and No
		// colliders start off.
		s.Popup = Fade(popup);
		Label("Text", popup.transform, "Quit to apply the new quality?");
		s.PopupButtonYes = Off(Button("Yes", popup.transform, s, "PopupYes"));
		s.PopupButtonNo = Off(Button("No", popup.transform, s, "PopupNo"));
	}

	static UIImageButton Toggle (string name, SettingsController s, out UISprite off) {
		// The button's name is also its message: Toggle("Sound", …) sends Sound to the controller
		// and gets a child sprite named SoundOff.
		GameObject b = Button(name, s.transform, s, name);
		off = Sprite(name + "Off", b.transform);
		return b.AddComponent<UIImageButton>();
	}

	static void ChooseLevelScene () {
		GameObject go = Obj("ChooseLevel", null);
		ChooseLevel c = go.AddComponent<ChooseLevel>();
		c.errorSound = new AudioClip("error");
		c.cashSound = new AudioClip("cash");
		c.LockedSound = new AudioClip("locked");

		GameObject main = Obj("MainPanel", go.transform);
		// The main panel starts fully visible, and its fade tween waits.
		Panel(main, 1);
		c.MainPanelTween = Fade(main);
		Transform m = main.transform;
		c.level1Button = Button("Level1", m, c, "touchLevel1").collider;
		c.level2Button = Button("Level2", m, c, "touchLevel2").collider;
		c.level3Button = Button("Level3", m, c, "touchLevel3").collider;
		c.level4Button = Button("Level4", m, c, "touchLevel4").collider;
		// Only levels 2 to 4 get a texture on their button.
		c.Level2Texture = c.level2Button.gameObject.AddComponent<UITexture>();
		c.Level3Texture = c.level3Button.gameObject.AddComponent<UITexture>();
		c.Level4Texture = c.level4Button.gameObject.AddComponent<UITexture>();
		c.RecordFrameLevel1 = Record(1, m);
		c.RecordFrameLevel2 = Record(2, m);
		c.RecordFrameLevel3 = Record(3, m);
		c.RecordFrameLevel4 = Record(4, m);
		c.Progress = Label("Progress", m, "");
		c.BuyFull = Button("BuyFull", m, c, "buyFull");
		// The free-version locks start parked off screen.
		c.FreeLocksButtons = Hidden("FreeLocks", m).transform;
		Sprite("Locks", c.FreeLocksButtons);
		// Back is an EasyButton, so it is reached with press rather than tap.
		c.BackButton = Easy("Back", m, c, "backButton");

		UILabel loading = Label("Loading", go.transform, "Loading...");
		// The loading label starts transparent until its fade runs.
		loading.alpha = 0;
		c.LoadingPanelTween = Fade(loading.gameObject);

		GameObject popup = Obj("ModePopup", go.transform);
		Panel(popup, 0);
		c.Popup = Fade(popup);
		Transform p = popup.transform;
		c.ChooseModeLabel = Label("ChooseMode", p, "");
		// The popup buttons start with their colliders off, behind a panel at alpha 0.
		c.PopupButtonFreePlay = Off(Button("FreePlay", p, c, "freeMode"));
		c.PopupButtonMission = Off(Button("Mission", p, c, "misssionMode"));
		c.ClosePopup = Off(Button("ClosePopup", p, c, "closePopup"));
		// Both lock overlays sit inside the popup but start parked off screen.
		c.LockedMission = Hidden("LockedMission", p).transform;
		c.UnlockRequirements = Label("UnlockRequirements", c.LockedMission, "");
		// The price label is a child of the UnlockAll button.
		c.UnlockLevelsPrice = Label("Price", Button("UnlockAll", c.LockedMission, c, "unlockAllLevels").transform, "");
		c.LockedFreeplay = Hidden("LockedFreeplay", p).transform;
		Sprite("Lock", c.LockedFreeplay);

		c.PopupBuyFull = Hidden("PopupBuyFull", go.transform).transform;
		Label("Text", c.PopupBuyFull, "Only in the full version");
		Button("BuyFullVersion", c.PopupBuyFull, c, "buyFull");
		Button("CloseBuyFull", c.PopupBuyFull, c, "closeBuyFullPopup");

		c.NoCashPopup = Hidden("NoCashPopup", go.transform).transform;
		Label("Text", c.NoCashPopup, "Not enough gems");
		Button("GetGems", c.NoCashPopup, c, "openBuyPanel");
		Button("CloseNoCash", c.NoCashPopup, c, "closeNoCashPopup");

		c.BuyGemsPopup = Hidden("BuyGemsPopup", go.transform).transform;
		// The gem shop lives inside its hidden popup and closes through closeBuyPanel on
		// ChooseLevel.
		c.BuyGemsPanel = GemsPanel(c.BuyGemsPopup, c, "closeBuyPanel").gameObject;

		GameObject locked4 = Hidden("Level4Locked", go.transform);
		// Level 4's lock popup is hidden twice over: parked off screen and behind a panel at alpha
		// 0.
		c.level4LockedPanel = Panel(locked4, 0);
		Label("Text", locked4.transform, "Level locked");
		Button("UnlockLevels", locked4.transform, c, "unlockAllLevels");
		Button("CloseLevel4", locked4.transform, c, "closeLevel4Popup");
	}

	static Transform Record (int level, Transform parent) {
		// The frames are named RecordLevel1 to RecordLevel4, and each holds a label named Record.
		Transform t = Obj("RecordLevel" + level, parent).transform;
		Label("Record", t, "");
		return t;
	}

	/// <summary>The gem shop (ChooseLevel, customization and the missions): one button per pack, each with its gold, gem and price labels.</summary>
	public static BuyGemsPanel GemsPanel (Transform parent, Component owner, string close) {
		GameObject go = Obj("BuyGemsPanel", parent);
		BuyGemsPanel g = go.AddComponent<BuyGemsPanel>();
		// Any caller may overwrite this; Level's mission shop points it at the PointController.
		g.UpdateReceiver = owner.gameObject;
		string[] packs = { "StarterPack", "MediumPack", "GemPack", "GoldPack", "GemDealer", "GemMine", "GoatOfWallstreet" };
		for (int i = 0; i < packs.Length; i++) {
			// Each button sends buy plus its pack name, for example buyStarterPack, to the panel
			// script.
			Transform b = Button(packs[i], go.transform, g, "buy" + packs[i]).transform;
			Label("GoldValue", b, "");
			Label("GemValue", b, "");
			Label("Dollars", b, "");
			// BuyGemsPanel must have public fields InfoLevel1 to InfoLevel7: pack i goes into
			// InfoLevel(i + 1), so GemPack at i = 2 goes into InfoLevel3; a missing field makes
			// GetField return null and SetValue throw.
			typeof(BuyGemsPanel).GetField("InfoLevel" + (i + 1)).SetValue(g, b);
		}
		// The close button messages the owner, not the panel.
		Button("CloseGems", go.transform, owner, close);
		return g;
	}

	static void Customization () {
		GameObject go = Obj("GoatCustomization", null);
		GoatCustomization c = go.AddComponent<GoatCustomization>();
		c.NotEnoughGold = new AudioClip("not enough gold");

		// The preview goat is a root object named Goat, outside the controller; ShowScreen reports
		// its colour, and the colour picker shares its renderer.
		GameObject goat = Obj("Goat", null);
		c.material = goat.AddComponent<SkinnedMeshRenderer>();
		c.material.material = new Material("goat");
		c.colorPicker = go.AddComponent<ColorPicker>();
		c.colorPicker.goatRenderer = c.material;
		c.CurrentGold = Label("CurrentGold", go.transform, "");
		c.CurrentGems = Label("CurrentGems", go.transform, "");

		Transform main = Obj("MainPanel", go.transform).transform;
		c.MainPanel = main.gameObject;
		c.StatLife = Stat("Life", main, c, out c.GoldForLife);
		c.StatSpeed = Stat("Speed", main, c, out c.GoldForSpeed);
		// The row name Ram gives StatRam, GoldForRam and a BuyRam button sending buyRam, while the
		// controller field is StatRamPower.
		c.StatRamPower = Stat("Ram", main, c, out c.GoldForRam);
		c.StatJump = Stat("Jump", main, c, out c.GoldForJump);
		c.StatGravityGun = Stat("GravityGun", main, c, out c.GoldForGun);
		c.OpenShop = Button("Shop", main, c, "showBuyStuffPanel").transform;
		c.FullVersionButton = Button("FullVersion", main, c, "buyFull").transform;
		Button("GetGems", main, c, "openBuyPanel");
		Button("Back", main, c, "backToMenu");

		c.BuyStuffPanel = Hidden("BuyStuffPanel", go.transform).transform;
		Shop(c.BuyStuffPanel, c);
		c.BuyGemsPanel = GemsPanel(go.transform, c, "closeBuyPanel").gameObject;
		// GemsPanel placed the shop at zero; this line parks it off screen.
		c.BuyGemsPanel.transform.localPosition = Away;

		c.NoCoinsPanel = Hidden("NoCoinsPanel", go.transform).transform;
		Label("Text", c.NoCoinsPanel, "Not enough coins");
		Button("GetGems", c.NoCoinsPanel, c, "openBuyPanel");
		Button("CloseNoCoins", c.NoCoinsPanel, c, "closeNoCashPopup");

		c.UpgradeInfoPopup = Obj("UpgradeInfoPopup", go.transform);
		Label("Text", c.UpgradeInfoPopup.transform, "Upgrade your goat in the shop!");
		Button("UpgradeInfoOk", c.UpgradeInfoPopup.transform, c, "closeUpgradeInfoPopup");
		// The upgrade info popup starts deactivated.
		c.UpgradeInfoPopup.SetActive(false);
	}

	/// <summary>A stat row: seven pips named 1..7, the next price and the buy button.</summary>
	static Transform Stat (string name, Transform parent, GoatCustomization c, out UILabel price) {
		Transform t = Obj("Stat" + name, parent).transform;
		// The pips are children named 1 to 7; Program.Lit counts the non-white ones.
		for (int i = 1; i <= 7; i++)
			Sprite("" + i, t);
		// The price label and the buy button go on the parent, not in the row, so the button's
		// sprite never joins the pip count.
		price = Label("GoldFor" + name, parent, "");
		Button("Buy" + name, parent, c, "buy" + name);
		return t;
	}

	/// <summary>The item shop: per item a button (price label "Gems", caption "Buy") and its equip-state label; hats.</summary>
	static void Shop (Transform panel, GoatCustomization c) {
		BuyStuffPanel s = panel.gameObject.AddComponent<BuyStuffPanel>();
		s.GoatCustomization = c;
		s.ErrorSound = new AudioClip("error");
		s.CashSound = new AudioClip("cash");
		// Column 0 is the field stem and column 1 the object name and message: { "Gold",
		// "GoldMultiplier" } gives a button GoldMultiplier that sends GoldMultiplier, fills
		// BuyGold and BuyGold_EquipState, and adds a label GoldMultiplierState.
		string[,] items = { { "RemoveAds", "RemoveAds" }, { "Gold", "GoldMultiplier" }, { "Points", "PointsMultiplier" },
			{ "UnlockAllLevels", "UnlockAllLevels" }, { "DiscoGoat", "DiscoGoat" }, { "InfiniteGravityGun", "InfiniteGravityGun" },
			{ "FlappyGoat", "FlappyGoat" }, { "GiantGoat", "GiantGoat" }, { "AdditionalTime", "AdditionalTime" },
			{ "MiniGoat", "MiniGoat" }, { "InvisibleGoat", "InvisibleGoat" }, { "CursedGoat", "CursedGoat" } };
		for (int i = 0; i < items.GetLength(0); i++) {
			Transform b = Button(items[i, 1], panel, s, items[i, 1]).transform;
			Label("Gems", b, "");
			Label("Buy", b, "buy");
			// Both fields are found by reflection, so BuyStuffPanel must declare a public Buy…
			// field and a Buy…_EquipState field for each row, or SetValue throws.
			typeof(BuyStuffPanel).GetField("Buy" + items[i, 0]).SetValue(s, b);
			typeof(BuyStuffPanel).GetField("Buy" + items[i, 0] + "_EquipState").SetValue(s, Label(items[i, 1] + "State", panel, ""));
		}
		s.AdditionalTimeValue = Label("AdditionalTimeValue", panel, "");
		s.GoldMultiplierTexture = Picture("GoldMultiplierX2", panel);
		s.PointMultiplierTexture = Picture("PointMultiplierX2", panel);
		// The x3 textures exist only as assets, not as scene objects.
		s.GoldMultiplier_X3 = new Texture2D("gold multiplier x3");
		s.PointMultiplier_X3 = new Texture2D("point multiplier x3");

		s.HatName = Label("HatName", panel, "");
		s.BuyHat = Button("BuyHat", panel, s, "buyHat");
		s.HatValue = Label("HatValue", s.BuyHat.transform, "");
		Button("ChangeHat", panel, s, "changeHat");
		// The shop shares the cached hat prefabs.
		s.Hats = Hats();
		// A root object at world (0, 1, 0), outside the panel.
		s.HatPosition = Obj("HatPosition", null).transform;
		s.HatPosition.position = new Vector3(0, 1, 0);
		// Back returns to the customization main panel.
		Button("ShopBack", panel, c, "showMainPanel");
		Button("GetGems", panel, c, "openBuyPanel");
	}
}
