/*
 * Checks the launch and menu flow: the game counter, the rate-us question, the upgrade reminder,
 * the promo, ads and the menu buttons, all read back from preferences and the Play log. Launch
 * starts fresh at the splash screen, Relaunch resets the engine but keeps preferences, and Menu
 * opens the menu directly with a chosen counter. The local Tap hides Play.Tap and adds a step, so
 * the tapped screen gets a frame to react.
 */
using UnityEngine;
using Xunit;

public class MenuTests {
	const string RateUs = "popup: Rate Us: Do You like playing Goat Rampage?";

	// A later launch on the same save: the device starts the game again at the splash screen.
	static void Relaunch () {
		EngineHost.Reset();
		EngineHost.LoadScene("SplashScreen");
		EngineHost.Step();
		EngineHost.Step();
	}

	static void Launch () {
		Play.Start("SplashScreen");
		EngineHost.Step();
	}

	static void Tap (string name) {
		Play.Tap(name);
		EngineHost.Step();
	}

	static bool Shown (string name) { return GameObject.Find(name) != null; }

	static void Menu (int count, params (string key, object value)[] saved) {
		// The counter goes in as the last entry, after the caller's.
		var all = new System.Collections.Generic.List<(string, object)>(saved) { ("GAME_COUNTER", count) };
		Play.Start("menu", all.ToArray());
	}

	[Fact]
	public void TenthCountAsksToRateAndForcesUpgradeAndStoresRemind () {
		// A saved counter of 9 becomes 10 on this launch. That asks for a rating and shows the
		// forced upgrade over the main panel; REMIND then stores LATER.
		Play.Start("SplashScreen", ("GAME_COUNTER", 9));
		EngineHost.Step();
		Assert.Contains(RateUs, Play.Said);
		Assert.True(Shown("TimeToUpgradeForce"));
		Assert.False(Shown("MainPanel"));
		AndroidRateUsPopUp.Current.Answer(AndroidDialogResult.REMIND);
		Assert.Equal("LATER", PlayerPrefs.GetString("RATE_US"));
		Play.Clean();
	}

	[Fact]
	public void PlayFadesButtonsThenOpensLevelSelectWhenTitleFadeEnds () {
		Launch();
		// Play fades the side buttons within 0.6 s while still on the menu; the level select loads
		// only after about 1.1 s.
		Tap("Play");
		EngineHost.Run(0.6f);
		Assert.Equal(0f, GameObject.Find("Settings").GetComponent<UISprite>().alpha);
		Assert.Equal(0f, GameObject.Find("BuyFull").GetComponent<UISprite>().alpha);
		Assert.False(Shown("Everyplay"));
		Assert.Equal("menu", Application.loadedLevelName);
		EngineHost.Run(0.5f);
		Assert.Equal("ChooseLevel", Application.loadedLevelName);
		Play.Clean();
	}

	[Fact]
	public void SecondLaunchCountsAndKeepsFirstLaunchValues () {
		Launch();
		PlayerPrefs.SetInt("GOLD_MULTI", 2);
		PlayerPrefs.SetString("QUALITY", "NEW_HIGH");
		PlayerPrefs.SetString("SHOW_ADMOB", "TRUE");
		// Values set after the first launch survive: the counter goes to 1, NEW_HIGH maps to
		// quality level 2, and no ad shows at counter 1 even with SHOW_ADMOB TRUE.
		Relaunch();
		Assert.Equal(1, PlayerPrefs.GetInt("GAME_COUNTER"));
		Assert.Equal(2, PlayerPrefs.GetInt("GOLD_MULTI"));
		Assert.Equal(901290120, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(1000, PlayerPrefs.GetInt("FIRST_VERSION"));
		Assert.Equal("NEW_HIGH", PlayerPrefs.GetString("QUALITY"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.DoesNotContain(Play.Said, s => s.StartsWith("ad: "));
		Assert.Equal("menu", Application.loadedLevelName);
		Play.Clean();
	}

	[Fact]
	public void CatPromoWaitsOnFirstLaunchAlternatesOncePerSessionAndStopsOnceOpened () {
		Launch();
		Assert.False(Shown("CatAd"));
		Relaunch();
		// The promo waits on the first launch and shows CatAd1 on the second, counting it. Back
		// from settings in the same session, it stays closed.
		string screen = Play.ScreenText();
		Assert.Contains("texture CatAd1: CatAd1", screen);
		Assert.DoesNotContain("CatAd2", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("CAT_AD_COUNT"));
		Tap("CatAdClose");
		Tap("Settings");
		Tap("Back");
		EngineHost.Step();
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(Shown("CatAd"));
		Relaunch();
		screen = Play.ScreenText();
		Assert.DoesNotContain("CatAd1", screen);
		// The next launch switches to CatAd2. Once opened it logs the store link and no longer
		// shows, so the count stays at 2.
		Assert.Contains("texture CatAd2: CatAd2", screen);
		Tap("CatAdOpen");
		Assert.False(Shown("CatAd"));
		Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.catgame", Play.Said);
		Relaunch();
		Assert.False(Shown("CatAd"));
		Assert.Equal(2, PlayerPrefs.GetInt("CAT_AD_COUNT"));
		Play.Clean();
	}

	[Fact]
	public void RateUsAsksByCountAndAnswerAndWinsOverCatPromo () {
		// Each row is counter, saved answer and whether the question shows; when the question
		// shows, the promo does not.
		var cases = new (int count, string answer, bool asked)[] {
			(9, "YES", false), (11, "YES", true), (25, "LATER", true), (26, "LATER", false), (0, "LATER", false), (50, "NO", false)
		};
		foreach (var c in cases) {
			Menu(c.count, ("RATE_US", c.answer), ("FORCE_UPGRADES", 1), ("CAT_AD_ENABLED", 1), ("CAT_AD_LAUNCHED", 1));
			Assert.True(c.asked == Play.Said.Contains(RateUs), c.count + " " + c.answer);
			Assert.True(c.asked != Shown("CatAd"), c.count + " " + c.answer);
		}
		// An unknown answer logs an error and shows neither the question nor the promo.
		Menu(30, ("RATE_US", "MAYBE"), ("FORCE_UPGRADES", 1), ("CAT_AD_ENABLED", 1), ("CAT_AD_LAUNCHED", 1));
		Assert.Contains("log: Error, bledny klucz [RATE_US]", Play.Said);
		Assert.DoesNotContain(RateUs, Play.Said);
		Assert.False(Shown("CatAd"));
		Play.Clean();
	}

	[Fact]
	public void RatedAndDeclinedStopTheQuestion () {
		foreach (var answer in new[] { AndroidDialogResult.RATED, AndroidDialogResult.DECLINED }) {
			Menu(10, ("FORCE_UPGRADES", 1));
			// Either answer stores NO, and the relaunch that counts to 11 asks no more, so the
			// question appears once in the log.
			AndroidRateUsPopUp.Current.Answer(answer);
			Assert.Equal("NO", PlayerPrefs.GetString("RATE_US"));
			Relaunch();
			Assert.Equal(11, PlayerPrefs.GetInt("GAME_COUNTER"));
			Assert.Single(Play.Said, s => s == RateUs);
		}
		Play.Clean();
	}

	[Fact]
	public void UpgradeReminderFollowsCountAndState () {
		// Each row is counter, saved state, expected state and which reminder shows. Count 3 with
		// state 0 forces the reminder and moves to 1, count 20 with state 1 shows the plain one
		// and moves to 2, and count 21 with state 3 resets to 1 without a reminder.
		var cases = new (int count, int state, int next, string shown)[] {
			(2, 0, 0, null), (3, 0, 1, "TimeToUpgradeForce"), (21, 1, 1, null), (21, 3, 1, null),
			(40, 3, 3, null), (40, 2, 2, null), (20, 1, 2, "TimeToUpgrade")
		};
		foreach (var c in cases) {
			Menu(c.count, ("FORCE_UPGRADES", c.state), ("RATE_US", "NO"));
			Assert.Equal(c.next, PlayerPrefs.GetInt("FORCE_UPGRADES"));
			Assert.Equal(c.shown == "TimeToUpgradeForce", Shown("TimeToUpgradeForce"));
			Assert.Equal(c.shown == "TimeToUpgrade", Shown("TimeToUpgrade"));
			Assert.Equal(c.shown == null, Shown("MainPanel"));
		}
		// Later dismisses the last row's plain reminder back to the main panel.
		Tap("Later");
		Assert.True(Shown("MainPanel"));
		Assert.False(Shown("TimeToUpgrade"));
		Menu(3, ("FORCE_UPGRADES", 0), ("RATE_US", "NO"));
		Tap("Upgrade");
		Assert.Equal("GoatCustomizationStats", Application.loadedLevelName);
		// Without FORCE_UPGRADES an error is logged and the main panel shows.
		Menu(5, ("RATE_US", "NO"));
		Assert.Contains("log: Error!, brak klucza [FORCE_UPGRADES]", Play.Said);
		Assert.True(Shown("MainPanel"));
		Play.Clean();
	}

	[Fact]
	public void AdShowsOncePerRequestUnlessAdsRemoved () {
		// Counter 4 with SHOW_ADMOB TRUE shows one ad and clears the flag. With REMOVE_ADS nothing
		// shows and the flag stays TRUE.
		Menu(4, ("FORCE_UPGRADES", 1), ("RATE_US", "NO"), ("SHOW_ADMOB", "TRUE"));
		Assert.Single(Play.Said, s => s.StartsWith("ad: "));
		Assert.Equal("FALSE", PlayerPrefs.GetString("SHOW_ADMOB"));
		Menu(4, ("FORCE_UPGRADES", 1), ("RATE_US", "NO"), ("SHOW_ADMOB", "TRUE"), ("REMOVE_ADS", 1));
		Assert.DoesNotContain(Play.Said, s => s.StartsWith("ad: "));
		Assert.Equal("TRUE", PlayerPrefs.GetString("SHOW_ADMOB"));
		Play.Clean();
	}

	[Fact]
	public void MenuButtonsOpenScreensAndPagesAndEscapeQuits () {
		Launch();
		Tap("BuyFull");
		Tap("Twitter");
		Tap("Facebook");
		Assert.Contains("url: https://play.google.com/store/apps/details?id=com.eltatra.goat.rampage", Play.Said);
		Assert.Contains("url: https://twitter.com/ExampleGamePage", Play.Said);
		Assert.Contains("url: https://www.facebook.com/examplegamepage", Play.Said);
		// Escape only sets the quit request; the menu still answers the Settings tap afterwards.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.True(EngineHost.QuitRequested);
		Tap("Settings");
		Assert.Equal("Settings", Application.loadedLevelName);
		Launch();
		Tap("Customization");
		Assert.Equal("GoatCustomizationStats", Application.loadedLevelName);
		Play.Clean();
	}
}
