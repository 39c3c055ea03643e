using UnityEngine;
using Xunit;
using static Play;

public class CustomizationTests {
	// A UI tap as the example does it: an active, on-screen button with its collider on, then one frame.
	static void Touch (float x, float y) {
		// The Step gives the scene one frame to handle the new touch before the caller asserts on
		// it.
		EasyTouch.TouchStart(new Vector2(x, y));
		EngineHost.Step();
	}

	/// <summary>
	/// Compares red, green and blue to two decimal places, so values such as 0.8 or 0.6 from the
	/// picker's arithmetic still match; alpha is not checked.
	/// </summary>
	static void Near (Color c, float r, float g, float b) {
		Assert.Equal(r, c.r, 2);
		Assert.Equal(g, c.g, 2);
		Assert.Equal(b, c.b, 2);
	}

	static SettingsController Settings () { return (SettingsController)Object.FindObjectOfType(typeof(SettingsController)); }
	static GoatCustomization Goat () { return (GoatCustomization)Object.FindObjectOfType(typeof(GoatCustomization)); }
	/// <summary>
	/// Reads renderer.material, which in the renderer stub is that renderer's own copy of
	/// sharedMaterial, made on first read.
	/// </summary>
	static Color GoatColor () { return GameObject.Find("GOAT").renderer.material.color; }

	[Fact]
	public void SettingsTogglesAndQualitySavedOnBackYesSavesQualityAndQuits () {
		// Sound and music on with recording 0 leaves only RecordingOff shown, so the other two Off
		// alphas sum to 0; NEW_LOW shows as low.
		Play.Start("Settings", ("SOUND", "TRUE"), ("MUSIC", "TRUE"), ("EVERYPLAY_USER_ENABLED", 0), ("QUALITY", "NEW_LOW"));
		SettingsController s = Settings();
		Assert.Equal("low", s.QualityLabel.text);
		Assert.Equal(0, s.SoundOff.alpha + s.AudioOff.alpha);
		Assert.Equal(1, s.RecordingOff.alpha);
		Tap("Sound");
		Tap("Music");
		Tap("Recording");
		Tap("Quality");
		Assert.Equal("medium", s.QualityLabel.text);
		Assert.Equal(1, s.SoundOff.alpha);
		Assert.Equal(1, s.AudioOff.alpha);
		Assert.Equal(0, s.RecordingOff.alpha);
		// Back writes the three toggles at once, recording as 1, but with the quality changed it
		// stays in Settings and leaves QUALITY at NEW_LOW until the popup is answered.
		Tap("Back");
		Assert.Equal("FALSE", PlayerPrefs.GetString("SOUND"));
		Assert.Equal("FALSE", PlayerPrefs.GetString("MUSIC"));
		Assert.Equal(1, PlayerPrefs.GetInt("EVERYPLAY_USER_ENABLED"));
		Assert.Equal("Settings", Application.loadedLevelName);
		// By 1.1 seconds later the popup panel's alpha has reached 1.
		EngineHost.Run(1.1f);
		Assert.Equal(1, s.Popup.GetComponent<UIPanel>().alpha);
		Assert.Equal("NEW_LOW", PlayerPrefs.GetString("QUALITY"));
		// Yes stores NEW_MEDIUM and asks the host to quit instead of loading another scene.
		Tap("Yes");
		Assert.Equal("NEW_MEDIUM", PlayerPrefs.GetString("QUALITY"));
		Assert.True(EngineHost.QuitRequested);
		Play.Clean();
	}

	[Fact]
	public void QualityWrapsAndNoRestoresTheSavedOneAndReopensTheButtons () {
		Play.Start("Settings", ("QUALITY", "NEW_HIGH"));
		SettingsController s = Settings();
		// From high a single tap wraps round to low.
		Tap("Quality");
		Assert.Equal("low", s.QualityLabel.text);
		Tap("Back");
		// While the popup is up, the sound button's collider and the quality label parent's
		// collider are off.
		Assert.False(s.SoundButton.collider.enabled);
		Assert.False(s.QualityLabel.transform.parent.collider.enabled);
		EngineHost.Run(1.1f);
		// No shows the saved high again, keeps QUALITY, does not quit, turns those colliders back
		// on and disables the Yes button.
		Tap("No");
		Assert.Equal("high", s.QualityLabel.text);
		Assert.Equal("NEW_HIGH", PlayerPrefs.GetString("QUALITY"));
		Assert.False(EngineHost.QuitRequested);
		Assert.True(s.SoundButton.collider.enabled);
		Assert.True(s.QualityLabel.transform.parent.collider.enabled);
		Assert.False(s.PopupButtonYes.enabled);
		EngineHost.Run(1.1f);
		Assert.Equal(0, s.Popup.GetComponent<UIPanel>().alpha);
		// With quality back at the saved value, Back leaves for the splash screen without a popup.
		Tap("Back");
		Assert.Contains("scene: SplashScreen", Play.Said);
		Play.Clean();
	}

	[Fact]
	public void SavedOrMissingTogglesAndQualityShowAtStartAndBackKeepsThem () {
		// HIGH, without the NEW_ prefix, still shows as high; recording 1 hides RecordingOff.
		Play.Start("Settings", ("SOUND", "FALSE"), ("MUSIC", "FALSE"), ("EVERYPLAY_USER_ENABLED", 1), ("QUALITY", "HIGH"));
		SettingsController s = Settings();
		Assert.Equal("high", s.QualityLabel.text);
		Assert.Equal(1, s.SoundOff.alpha);
		Assert.Equal(1, s.AudioOff.alpha);
		Assert.Equal(0, s.RecordingOff.alpha);
		Tap("Back");
		Assert.Contains("scene: SplashScreen", Play.Said);
		Assert.Equal("FALSE", PlayerPrefs.GetString("SOUND"));
		Assert.Equal("FALSE", PlayerPrefs.GetString("MUSIC"));
		Assert.Equal(1, PlayerPrefs.GetInt("EVERYPLAY_USER_ENABLED"));
		Assert.Equal("HIGH", PlayerPrefs.GetString("QUALITY"));
		Play.Clean();

		// With nothing saved, recording shows off and Back goes straight back, keeping it off.
		Play.Start("Settings");
		Assert.Equal(1, Settings().RecordingOff.alpha);
		Tap("Back");
		Assert.Contains("scene: SplashScreen", Play.Said);
		// GetInt also returns 0 for a missing key, so this holds whether Back wrote 0 or wrote
		// nothing.
		Assert.Equal(0, PlayerPrefs.GetInt("EVERYPLAY_USER_ENABLED"));
		Play.Clean();
	}

	[Fact]
	public void LevelsAreSilentWithSoundAndMusicOffAndHeardAgainOnceMusicIsBackOn () {
		Play.Start("GoatMap", ("FREE_VERSION", "FALSE"), ("SOUND", "FALSE"), ("MUSIC", "FALSE"));
		// With SOUND and MUSIC both FALSE, the goat hitting a crate must add no log line starting
		// with sound: .
		EngineHost.Collide(GameObject.Find("GOAT"), GameObject.Find("Crate"));
		Assert.DoesNotContain(Play.Said, s => s.StartsWith("sound: "));
		EngineHost.LoadScene("Settings");
		EngineHost.Step();
		// Only music is turned back on, and after Back the reloaded level logs the music sound.
		Tap("Music");
		Tap("Back");
		EngineHost.LoadScene("GoatMap");
		EngineHost.Step();
		Assert.Contains("sound: music", Play.Said);
		Play.Clean();
	}

	[Fact]
	public void GoldBuysUpgradesWithPipsAndPricesTooLittleOpensNoCoinsFullShowsFull () {
		// Jump at 7 is the top level, so its label reads full followed by a space; life has no
		// saved level and costs 100.
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"), ("MONEY", 300), ("GOAT_JUMP", 7));
		GoatCustomization c = Goat();
		Assert.Equal("100", c.GoldForLife.text);
		Assert.Equal("full ", c.GoldForJump.text);
		// 300 − 100 leaves 200 gold, and life goes from 1 to 2, whose next price is 200.
		Tap("BuyLife");
		Assert.Equal(200, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(2, PlayerPrefs.GetInt("GOAT_LIFE"));
		Assert.Equal("200", c.GoldForLife.text);
		Assert.Equal("200", c.CurrentGold.text);
		Assert.Contains("StatLife: 2 of 7 lit", ScreenText());
		Tap("BuyLife");
		Assert.Equal(0, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(3, PlayerPrefs.GetInt("GOAT_LIFE"));
		// With 0 gold the buy fails: the level stays 3, the no-coins panel moves to the origin,
		// MainPanel is no longer found and the preview renderer is off.
		Tap("BuyLife");
		Assert.Contains("sound: not enough gold", Play.Said);
		Assert.Equal(3, PlayerPrefs.GetInt("GOAT_LIFE"));
		Assert.Equal(Vector3.zero, c.NoCoinsPanel.localPosition);
		Assert.Null(GameObject.Find("MainPanel"));
		Assert.False(c.material.enabled);
		Play.Clean();
	}

	[Fact]
	public void EachButtonBuysItsOwnStatAtItsOwnPrice () {
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"), ("MONEY", 1000));
		GoatCustomization c = Goat();
		Assert.Equal("200", c.GoldForSpeed.text);
		Assert.Equal("100", c.GoldForRam.text);
		Assert.Equal("250", c.GoldForGun.text);
		Tap("BuySpeed");
		Tap("BuyRam");
		Tap("BuyJump");
		Tap("BuyGravityGun");
		// 1000 − 200 − 100 − 250 is 450, so the 250 left means jump's first price was 200.
		Assert.Equal(250, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(2, PlayerPrefs.GetInt("GOAT_SPEED"));
		Assert.Equal(2, PlayerPrefs.GetInt("GOAT_RAM"));
		Assert.Equal(2, PlayerPrefs.GetInt("GOAT_JUMP"));
		// One buy each takes speed, ram and jump to 2 but the gun only to 1, so the gun starts one
		// level lower.
		Assert.Equal(1, PlayerPrefs.GetInt("GOAT_GUN"));
		Assert.Equal("500", c.GoldForSpeed.text);
		Assert.Equal("200", c.GoldForRam.text);
		Assert.Equal("500", c.GoldForJump.text);
		Assert.Equal("500", c.GoldForGun.text);
		Assert.Contains("StatGravityGun: 1 of 7 lit", ScreenText());
		Play.Clean();
	}

	[Fact]
	public void LastLevelFillsTheStatAndAFullStatOnlySounds () {
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"), ("MONEY", 50000), ("GOAT_GUN", 6));
		GoatCustomization c = Goat();
		Assert.Equal("50000", c.GoldForGun.text);
		Tap("BuyGravityGun");
		Assert.Equal(0, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(7, PlayerPrefs.GetInt("GOAT_GUN"));
		// Reaching 7 lights all seven pips, and the price label turns to full.
		Assert.Equal("full ", c.GoldForGun.text);
		Assert.Contains("StatGravityGun: 7 of 7 lit", ScreenText());
		// A full stat gives the same sound. Gold is also 0 now, yet the no-coins panel stays at y
		// 3000 and MainPanel remains.
		Tap("BuyGravityGun");
		Assert.Contains("sound: not enough gold", Play.Said);
		Assert.Equal(3000, c.NoCoinsPanel.localPosition.y);
		Assert.NotNull(GameObject.Find("MainPanel"));
		Play.Clean();
	}

	[Fact]
	public void FreeVersionHidesTheShopAndTooLittleGoldOnlySounds () {
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "TRUE"));
		GoatCustomization c = Goat();
		// In the free version the shop button is parked at y 3000 and the full-version button is
		// at 0; the paid start below swaps them.
		Assert.Equal(3000, c.OpenShop.localPosition.y);
		Assert.Equal(0, c.FullVersionButton.localPosition.y);
		// No MONEY is saved, so the buy fails, but in the free version only the sound follows and
		// the no-coins panel stays parked.
		Tap("BuyLife");
		Assert.Contains("sound: not enough gold", Play.Said);
		Assert.Equal(3000, c.NoCoinsPanel.localPosition.y);
		Assert.NotNull(GameObject.Find("MainPanel"));
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"));
		Assert.Equal(0, Goat().OpenShop.localPosition.y);
		Assert.Equal(3000, Goat().FullVersionButton.localPosition.y);
		Play.Clean();
	}

	[Fact]
	public void PickedColourIsSavedOnBackAndWornInALevel () {
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "TRUE"));
		GoatCustomization c = Goat();
		Near(c.material.material.color, 1, 1, 1);
		Touch(333, 300);
		Assert.Contains("Goat colour (0.00, 0.50, 0.50)", ScreenText());
		Tap("Back");
		Assert.Contains("scene: SplashScreen", Play.Said);
		// Only green is checked here; the level goat's colour below depends on all three channels
		// having been saved.
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("GOAT_COLOR_G"), 2);
		EngineHost.LoadScene("GoatMapFree");
		EngineHost.Step();
		Near(GoatColor(), 0, 0.5f, 0.5f);
		Play.Clean();
	}

	[Fact]
	public void PickerMapsHueAcrossAndBrightnessUpOnlyInsideTheShownSquare () {
		Play.Start("GoatCustomizationStats", ("FREE_VERSION", "FALSE"));
		GoatCustomization c = Goat();
		// At (223, 372) the colour is (0.8, 0.2, 0): hue 15° at brightness 0.8, the largest
		// channel.
		Touch(223, 372);
		Near(c.material.material.color, 0.8f, 0.2f, 0);
		// Dragging 120 pixels right at the same height gives (0, 0.6, 0.8), which is hue 195° at
		// the same brightness, so hue moves 180° over those 120 pixels.
		EasyTouch.TouchMove(new Vector2(343, 372));
		EngineHost.Step();
		Near(c.material.material.color, 0, 0.6f, 0.8f);
		// (200, 300) and (300, 430) fall outside the shown square and leave the colour as it was.
		Touch(200, 300);
		Touch(300, 430);
		Near(c.material.material.color, 0, 0.6f, 0.8f);
		// y 180 gives black, so brightness rises from 0 there to 0.8 at y 372.
		Touch(300, 180);
		Near(c.material.material.color, 0, 0, 0);
		// With no gold the buy opens the no-coins panel, and while it is open a touch on the
		// picker changes nothing.
		Tap("BuyLife");
		Touch(223, 372);
		Near(c.material.material.color, 0, 0, 0);
		// Closing the panel brings back MainPanel and the preview renderer, and the picker then
		// answers again.
		Tap("CloseNoCoins");
		Assert.NotNull(GameObject.Find("MainPanel"));
		Assert.True(c.material.enabled);
		Touch(223, 372);
		Near(c.material.material.color, 0.8f, 0.2f, 0);
		Play.Clean();
	}

	[Fact]
	public void SavedColourNeedsAllThreeChannelsInvisibleAndDiscoGoatsOverrideIt () {
		// Only red and green are saved, so the preview stays white.
		Play.Start("GoatCustomizationStats", ("GOAT_COLOR_R", 0.2f), ("GOAT_COLOR_G", 0.4f));
		Near(Goat().material.material.color, 1, 1, 1);
		// GetFloat defaults to 0, so reading 1 means the scene wrote 1 back for red.
		Assert.Equal(1f, PlayerPrefs.GetFloat("GOAT_COLOR_R"));
		Play.Start("GoatMap", ("FREE_VERSION", "FALSE"), ("GOAT_COLOR_R", 0.2f), ("GOAT_COLOR_G", 0.4f));
		Near(GoatColor(), 1, 1, 1);
		// An invisible goat takes the goat invisible material and stays white even with all three
		// channels saved.
		Play.Start("GoatMap", ("FREE_VERSION", "FALSE"), ("INVISIBLE_GOAT", 1), ("GOAT_COLOR_R", 0.2f), ("GOAT_COLOR_G", 0.4f), ("GOAT_COLOR_B", 0.6f));
		GameObject goat = GameObject.Find("GOAT");
		Assert.Equal("goat invisible", goat.renderer.sharedMaterial.name);
		Near(GoatColor(), 1, 1, 1);
		Play.Start("GoatMap", ("FREE_VERSION", "FALSE"), ("DISCO_GOAT", 1), ("GOAT_COLOR_R", 0.2f), ("GOAT_COLOR_G", 0.4f), ("GOAT_COLOR_B", 0.6f));
		Assert.Equal("goat", GameObject.Find("GOAT").renderer.sharedMaterial.name);
		// After 0.12 s red is no longer the saved 0.2, and 0.1 s later the colour has changed
		// again.
		EngineHost.Run(0.12f);
		Color first = GoatColor();
		Assert.NotEqual(0.2f, first.r);
		EngineHost.Run(0.1f);
		Assert.NotEqual(first, GoatColor());
		Play.Clean();
	}
}
