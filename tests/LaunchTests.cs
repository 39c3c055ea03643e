/*
 * Checks that a first launch through the splash screen writes default preferences, picks a NEW_
 * quality, starts the game counter at 0 and loads the menu.
 */
using UnityEngine;
using Xunit;

public class LaunchTests {
	[Fact]
	public void FirstLaunchWritesDefaultsPicksQualityCountsAndOpensMenu () {
		Play.Start("SplashScreen");
		EngineHost.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("GOLD_MULTI"));
		Assert.Equal("TRUE", PlayerPrefs.GetString("SOUND"));
		Assert.Equal(2400, PlayerPrefs.GetInt("FIRST_VERSION"));
		Assert.StartsWith("NEW_", PlayerPrefs.GetString("QUALITY"));
		// The -1 default tells a stored 0 apart from a missing key.
		Assert.Equal(0, PlayerPrefs.GetInt("GAME_COUNTER", -1));
		Assert.Contains("scene: menu", Play.Said);
		Assert.Equal("menu", Application.loadedLevelName);
		Play.Clean();
	}
}
