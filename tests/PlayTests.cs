/*
 * Drives the game through Play's host and checks the level select, free-play scoring, pickups, gem
 * spawning, vehicle sounds, restart and menu timing, and the record popup's sharing. Each test
 * seeds a save through Play.Start, either directly or by way of RecordPopup. It then feeds taps,
 * presses, collisions and triggers through EngineHost and advances frames with Step or Run. Only
 * after that does it read labels, PlayerPrefs or the log in Play.Said. Tests with several
 * scenarios call Play.Start again for each one and end each with Play.Clean, so a script error
 * logged in any scenario fails the test.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class PlayTests {
	/// <summary>
	/// Saved as FREE_VERSION "FALSE" this means the full version; the free-version test shows that
	/// both "TRUE" and a save without the key count as free.
	/// </summary>
	static readonly (string, object) Full = ("FREE_VERSION", "FALSE");

	static GameObject Find (string name) { return GameObject.Find(name); }
	static string Text (string name) { return Find(name).GetComponent<UILabel>().text; }

	// Picks a level and mode, then lets the loading fade and the scene load run.
	static void Choose (string level, string mode) {
		Tap(level);
		// The one-second run lets the level's mode choice come up before the mode tap; the run of
		// a little over a second afterwards lets the load finish before callers read
		// loadedLevelName.
		EngineHost.Run(1);
		Tap(mode);
		EngineHost.Run(1.1f);
	}

	[Fact]
	public void LevelSelectShowsGoalsAndRecordsAndLoadsTheChosenLevelAndMode () {
		// Four goals on the first level give 4 of 48, and RECORD_LEVEL_2 shows on the second
		// level's record label. RecordLevel1, which has no record saved, is placed at y 3000.
		Play.Start("ChooseLevel", Full, ("L0_PASSED", 4), ("RECORD_LEVEL_2", 500));
		Assert.Equal("Goals: 4/48", Text("Progress"));
		Assert.Equal("record  500", Find("RecordLevel2").GetComponentInChildren<UILabel>().text);
		Assert.Equal(3000, Find("RecordLevel1").transform.position.y);
		Choose("Level2", "FreePlay");
		// Level2 loads scene level2 and saves LAST_LEVEL 1, so the saved index counts from zero;
		// FreePlay saves MODE as FREE.
		Assert.Equal("level2", Application.loadedLevelName);
		Assert.Equal("FREE", PlayerPrefs.GetString("MODE"));
		Assert.Equal(1, PlayerPrefs.GetInt("LAST_LEVEL"));
		Play.Clean();
	}

	[Fact]
	public void FreeVersionOffersFullForLevelsTwoToFourAndOpensTheFreeMap () {
		// Runs once with FREE_VERSION "TRUE" and once with only an unrelated key saved; both show
		// Full Version instead of the goals count.
		foreach (var saved in new[] { ("FREE_VERSION", (object)"TRUE"), ("OTHER", (object)"") }) {
			Play.Start("ChooseLevel", saved, ("LAST_LEVEL", 2));
			Assert.Equal("Full Version", Text("Progress"));
			foreach (string level in new[] { "Level2", "Level3", "Level4" }) {
				Play.Said.Clear();
				Tap(level);
				// A locked level's tap logs only the error sound since the clear, yet
				// BuyFullVersion can then be tapped and opens the store page, and CloseBuyFull
				// dismisses it before the next level is tried.
				Assert.Equal(new[] { "sound: error" }, Play.Said);
				Tap("BuyFullVersion");
				Assert.Contains("url: https://play.google.com/store/apps/details?id=ANDROID_PACKAGE_NAME", Play.Said);
				Tap("CloseBuyFull");
			}
			// Level1 in the free version loads GoatMapFree rather than level1 and saves LAST_LEVEL
			// 0 over the seeded 2.
			Choose("Level1", "FreePlay");
			Assert.Equal("GoatMapFree", Application.loadedLevelName);
			Assert.Equal(0, PlayerPrefs.GetInt("LAST_LEVEL"));
			Play.Clean();
		}
	}

	[Fact]
	public void GoalsLockMissionsOfLevelThreeAtTwelveAndBothModesOfLevelFourAtEighteen () {
		// Goals total 3+3+2+3 = 11, one short of the 12 that level three's missions need. The
		// label therefore asks for 1 more, and Mission is refused with the error sound while
		// FreePlay still loads level3.
		Play.Start("ChooseLevel", Full, ("L0_PASSED", 3), ("L1_PASSED", 3), ("L2_PASSED", 2), ("L3_PASSED", 3));
		Tap("Level3");
		EngineHost.Run(1);
		Assert.Equal("complete  1 more_goals ", Text("UnlockRequirements"));
		Tap("Mission");
		EngineHost.Run(1.1f);
		Assert.Contains("sound: error", Play.Said);
		Assert.Equal("ChooseLevel", Application.loadedLevelName);
		Tap("FreePlay");
		EngineHost.Run(1.1f);
		Assert.Equal("level3", Application.loadedLevelName);
		Play.Clean();

		// Twelve goals open level three's missions, but level four asks for 6 more, so it needs
		// 18. Neither mode leaves ChooseLevel, and ClosePopup has to be tapped before another
		// level can be chosen.
		Play.Start("ChooseLevel", Full, ("L0_PASSED", 12));
		Tap("Level4");
		EngineHost.Run(1);
		Assert.Equal("complete  6 more_goals ", Text("UnlockRequirements"));
		Tap("FreePlay");
		Tap("Mission");
		EngineHost.Run(1.1f);
		Assert.Equal("ChooseLevel", Application.loadedLevelName);
		Tap("ClosePopup");
		Choose("Level3", "Mission");
		Assert.Equal("level3", Application.loadedLevelName);
		Assert.Equal("MISSION", PlayerPrefs.GetString("MODE"));
		Play.Clean();

		// Eighteen goals, all saved under one level's key, are enough for level four's missions.
		Play.Start("ChooseLevel", Full, ("L2_PASSED", 18));
		Choose("Level4", "Mission");
		Assert.Equal("level4", Application.loadedLevelName);
		Play.Clean();
	}

	[Fact]
	public void UnlockAllTakesThirtyGemsOrShowsTheNoCashPopup () {
		// Unlock All costs 30 gems. With 29 the tap plays the error sound and spends nothing, and
		// GetGems then brings BuyGemsPopup to local (0, 0, 1).
		Play.Start("ChooseLevel", Full, ("GEMS", 29));
		Tap("Level4");
		EngineHost.Run(1);
		Tap("UnlockAll");
		Assert.Contains("sound: error", Play.Said);
		Assert.Equal(29, PlayerPrefs.GetInt("GEMS"));
		Tap("GetGems");
		Assert.Equal(Vector3.forward, Find("BuyGemsPopup").transform.localPosition);
		Play.Clean();

		// With exactly 30 the unlock plays the cash sound and brings GEMS down to 0, and level
		// four's FreePlay then loads.
		Play.Start("ChooseLevel", Full, ("GEMS", 30));
		Tap("Level4");
		EngineHost.Run(1);
		Tap("UnlockAll");
		Assert.Contains("sound: cash", Play.Said);
		Assert.Equal(0, PlayerPrefs.GetInt("GEMS"));
		Tap("FreePlay");
		EngineHost.Run(1.1f);
		Assert.Equal("level4", Application.loadedLevelName);
		Play.Clean();

		// A saved UNLOCK_ALL_LEVELS of 1 opens level four's missions with no goals and no gems.
		Play.Start("ChooseLevel", Full, ("UNLOCK_ALL_LEVELS", 1));
		Choose("Level4", "Mission");
		Assert.Equal("level4", Application.loadedLevelName);
		Play.Clean();
	}

	[Fact]
	public void FreePlayScoresCollectsPausesAndSavesTheNewRecordOnMenu () {
		// The Farmer hit scores 10. The Barrel moved 2 units scores 5 after the 1.1 s run, so the
		// total of 15 beats the saved record of 12, and the two hits fill PointLabel1 and then
		// PointLabel2.
		Play.Start("GoatMap", Full, ("MODE", "FREE"), ("RECORD_LEVEL_1", 12));
		GameObject goat = Find("GOAT");
		EngineHost.Collide(goat, Find("Farmer"));
		EngineHost.Step();
		Assert.Equal("Farmer +10", Text("PointLabel1"));
		Find("Barrel").transform.position += Vector3.right * 2;
		EngineHost.Run(1.1f);
		Assert.Equal("Barrel +5", Text("PointLabel2"));
		Assert.Equal("15", Text("TotalPoints"));
		EngineHost.Trigger(goat, Find("Gold20"));
		EngineHost.Trigger(goat, Find("Gem"));
		EngineHost.Step();
		// Gold20 and Gem credit MONEY 20 and GEMS 1, both in the save and on the HUD labels.
		Assert.Equal((20, 1), (PlayerPrefs.GetInt("MONEY"), PlayerPrefs.GetInt("GEMS")));
		Assert.Equal(("20", "1"), (Text("CurrentGold"), Text("CurrentGems")));
		EngineHost.Run(4);
		Press("PauseButton");
		// Pausing sets timeScale to near zero, and Resume puts it back to exactly 1.
		Assert.True(Time.timeScale < 0.001f);
		Tap("Resume");
		Assert.Equal(1, Time.timeScale);
		Press("PauseButton");
		Tap("MainMenu");
		EngineHost.Step();
		Assert.Equal("menu", Application.loadedLevelName);
		// Going to MainMenu from the pause menu loads the menu scene, and by then 15 has replaced
		// the record of 12.
		Assert.Equal(15, PlayerPrefs.GetInt("RECORD_LEVEL_1"));
		Play.Clean();
	}

	[Fact]
	public void MessAndPeopleScoreOnceWithTheClampedMultiplierAndLabelsCycle () {
		// With POINTS_MULTI 5 the crate moved 0.9 units scores nothing within 1.1 s. After a total
		// move of 1.5 and then 5 more units, the mess adds 60.
		Play.Start("GoatMap", Full, ("POINTS_MULTI", 5));
		GameObject goat = Find("GOAT"), crate = Find("Crate");
		crate.transform.position += Vector3.right * 0.9f;
		EngineHost.Run(1.1f);
		Assert.Equal("0", Text("TotalPoints"));
		crate.transform.position += Vector3.right * 0.6f;
		EngineHost.Run(1.1f);
		crate.transform.position += Vector3.right * 5;
		EngineHost.Run(2);
		Assert.Equal("60", Text("TotalPoints"));
		// The House-Farmer contact and six goat hits on five people add 150 in total, and the last
		// label reads Lumberjack +30.
		EngineHost.Collide(Find("House"), Find("Farmer"));
		foreach (string name in new[] { "Farmer", "Farmer", "Policeman", "Walker", "Jogger", "Lumberjack" })
			EngineHost.Collide(goat, Find(name));
		EngineHost.Step();
		Assert.Equal("210", Text("TotalPoints"));
		Assert.Equal("Lumberjack +30", Text("PointLabel1"));
		Play.Clean();

		// A saved multiplier of 0 still gives the Farmer's plain 10, so a zero multiplier does not
		// wipe out points.
		Play.Start("GoatMap", Full, ("POINTS_MULTI", 0));
		EngineHost.Collide(Find("GOAT"), Find("Farmer"));
		Assert.Equal("10", Text("TotalPoints"));
		Play.Clean();
	}

	[Fact]
	public void PickupsCountOnceWithTheClampedGoldMultiplier () {
		// Gold50 is touched twice by trigger and once by collision but pays once: MONEY goes from
		// 100 to 250, so 50 is paid at a rate of 3 even though GOLD_MULTI is 5. Each sound is
		// expected once, with trailing digits trimmed so that numbered clip variants match.
		Play.Start("GoatMap", Full, ("GOLD_MULTI", 5), ("MONEY", 100));
		GameObject goat = Find("GOAT"), gold = Find("Gold50");
		EngineHost.Trigger(goat, gold);
		EngineHost.Trigger(goat, gold);
		EngineHost.Collide(goat, gold);
		EngineHost.Trigger(goat, Find("Gem"));
		EngineHost.Step();
		Assert.Equal((250, 1), (PlayerPrefs.GetInt("MONEY"), PlayerPrefs.GetInt("GEMS")));
		Assert.Equal(new[] { "sound: metal", "sound: gem" }, Play.Said.Where(s => s.StartsWith("sound: metal") || s == "sound: gem").Select(s => s.TrimEnd('1', '2', '3')));
		Assert.Null(Find("Gold50"));
		Assert.Null(Find("Gem"));
		Play.Clean();

		// A pickup worth points scores them; a gem that stays adds one each time.
		Play.Start("GoatMap", Full, ("GOLD_MULTI", 0));
		// GOLD_MULTI 0 still pays Gold100's full 100, and with the component's money field set to
		// 5 the pickup also adds 5 to TotalPoints.
		Find("Gold100").GetComponent<Collectibles>().money = 5;
		EngineHost.Trigger(Find("GOAT"), Find("Gold100"));
		Assert.Equal(100, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal("5", Text("TotalPoints"));
		Collectibles gem = Find("Gem").GetComponent<Collectibles>();
		gem.singleTouch = gem.destroyOnTouch = false;
		EngineHost.Trigger(Find("GOAT"), gem.gameObject);
		EngineHost.Trigger(Find("GOAT"), gem.gameObject);
		Assert.Equal(2, PlayerPrefs.GetInt("GEMS"));
		Play.Clean();
	}

	[Fact]
	public void GemsSpawnByTheRollOnDistinctSpotsAndRarelyOnTheFreeMap () {
		// Each seed rolls just below or just above a boundary: 0.05, 0.17 and 0.8, and 0.2 on the free map with 9 to 20 gems.
		foreach (var (seed, scene, gems, boundary, n) in new[] { (282, "GoatMap", 0, 0.05f, 3), (244, "GoatMap", 0, 0.05f, 2),
				(456, "GoatMap", 0, 0.17f, 2), (84, "GoatMap", 0, 0.17f, 1), (169, "GoatMap", 0, 0.8f, 1), (112, "GoatMap", 0, 0.8f, 0),
				(11, "GoatMapFree", 20, 0.2f, 1), (11, "GoatMapFree", 21, 0.2f, 0), (346, "GoatMapFree", 9, 0.2f, 0), (346, "GoatMapFree", 8, 0.2f, 1) }) {
			// The seed is set before Play.Start so that the scene's roll is fixed. The roll is
			// read back from the "log: val: " line with the invariant culture, so the parse does
			// not depend on the machine's decimal separator.
			Random.seed = seed;
			Play.Start(scene, ("GEMS", gems));
			float v = float.Parse(Play.Said.First(s => s.StartsWith("log: val: ")).Substring(10), CultureInfo.InvariantCulture);
			// Requiring the roll to lie within 0.01 of its boundary confirms that the seed still
			// lands on the intended side.
			Assert.InRange(v, boundary - 0.01f, boundary + 0.01f);
			var spawned = EngineHost.SceneObjects.Where(o => o.name == "SpawnedGem(Clone)").Select(o => o.transform.position);
			// The count and the distinct-position count must both equal n, so no two spawned gems
			// share a spot.
			Assert.Equal(n, spawned.Distinct().Count());
			Assert.Equal(n, spawned.Count());
			Play.Clean();
		}
	}

	[Fact]
	public void VehiclesSoundByWhatHitsThemAndAWallWarnsOnce () {
		Play.Start("GoatMap", Full);
		GameObject car = Find("Car");
		Play.Said.Clear();
		foreach (string other in new[] { "Balloon", "Barrel" })
			EngineHost.Collide(car, Find(other));
		// Of a Balloon and a Barrel hitting the car, only the barrel makes a sound; digits are
		// trimmed so that any numbered barrel clip matches.
		Assert.Equal(new[] { "sound: barrel" }, Play.Said.Where(s => s.StartsWith("sound: ")).Select(s => s.TrimEnd('1', '2')));
		EngineHost.Run(5);
		EngineHost.Collide(car, Find("InvisibleWall"));
		Assert.Equal("no_trespassing", Text("MainText"));
		EngineHost.Run(3);
		Find("MainText").GetComponent<UILabel>().text = "";
		// After the first wall hit's warning has been cleared by hand, a second hit does not set
		// it again.
		EngineHost.Collide(car, Find("InvisibleWall"));
		Assert.Equal("", Text("MainText"));
		Play.Clean();
	}

	[Fact]
	public void RestartAndMenuWaitThreeSecondsKeepTheBetterRecordAndReloadTheLevel () {
		// After Escape and a 10-point run, 2.9 s is not enough to leave GoatMap or to save the
		// record. Restart then loads level3, which is the index 2 of LAST_LEVEL counted from zero,
		// and saves 10 over 5.
		Play.Start("GoatMap", Full, ("RECORD_LEVEL_1", 5), ("LAST_LEVEL", 2));
		EngineHost.Collide(Find("GOAT"), Find("Farmer"));
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(2.9f);
		Assert.Equal("GoatMap", Application.loadedLevelName);
		Assert.Equal(5, PlayerPrefs.GetInt("RECORD_LEVEL_1"));
		EngineHost.Run(2.2f);
		Press("PauseButton");
		Tap("Restart");
		Assert.Equal("level3", Application.loadedLevelName);
		Assert.Equal(10, PlayerPrefs.GetInt("RECORD_LEVEL_1"));
		Play.Clean();

		// In the free version Restart reloads GoatMapFree whatever LAST_LEVEL holds, and a
		// 10-point run leaves the record of 50 in place.
		Play.Start("GoatMapFree", ("FREE_VERSION", "TRUE"), ("RECORD_LEVEL_1", 50), ("LAST_LEVEL", 2));
		EngineHost.Collide(Find("GOAT"), Find("Farmer"));
		EngineHost.Run(5.1f);
		Press("PauseButton");
		Tap("Restart");
		Assert.Equal("GoatMapFree", Application.loadedLevelName);
		Assert.Equal(50, PlayerPrefs.GetInt("RECORD_LEVEL_1"));
		Play.Clean();
	}

	// Mission mode until the record popup: close the panel, score 10, let the time run out (long frames), take no more time.
	static void RecordPopup (params (string, object)[] saved) {
		Play.Start("GoatMap", saved.Concat(new[] { Full, ("MODE", (object)"MISSION") }).ToArray());
		Tap("CloseMissions");
		EngineHost.Collide(Find("GOAT"), Find("Farmer"));
		float frame = EngineHost.FrameSeconds;
		// One-second frames and physics steps let the 121 s run take about 121 frames. The finally
		// restores both values even if Run throws.
		EngineHost.FrameSeconds = Time.fixedDeltaTime = 1;
		try { EngineHost.Run(121); } finally { EngineHost.FrameSeconds = Time.fixedDeltaTime = frame; }
		// NoMoreTime declines extra time, and the 1.5 s run lets the record popup come up.
		Tap("NoMoreTime");
		EngineHost.Run(1.5f);
	}

	[Fact]
	public void SharingTweetsTheRecordAndFacebookOnlyAsksToSignIn () {
		// The saved 250 beats the 10 scored, so the tweet carries 250. Facebook is only asked to
		// sign in with the email and publish_actions permissions, and no post is logged.
		RecordPopup(("RECORD_LEVEL_1", 250));
		Assert.Equal("I've just scored 250 points in #GoatRampage! http://tinyurl.com/nv6qpev", Tweet());
		Tap("ShareFacebook");
		EngineHost.Run(1);
		Assert.Single(Play.Said, "popup: Facebook sign-in, asking for email,publish_actions");
		Assert.DoesNotContain("log: facebook postRecord", Play.Said);
		Play.Clean();
	}

	static string Tweet () {
		Tap("ShareTwitter");
		// The last opened url must hold no raw space or #, which shows the text was encoded. The
		// text is decoded from just after the first = up to &url=.
		string url = Play.Said.Last(s => s.StartsWith("url: "));
		Assert.StartsWith("url: http://twitter.com/intent/tweet?text=", url);
		Assert.DoesNotMatch("[ #]", url.Substring(5));
		return System.Net.WebUtility.UrlDecode(url.Substring(0, url.IndexOf("&url=")).Substring(url.IndexOf("=") + 1));
	}

	[Fact]
	public void TweetCarriesTheRecordJustSetAndFacebookListensOnce () {
		// With no saved record, the 10 scored counts as a new record and the tweet says 10. A
		// second Facebook init logs the login line once, so only one listener answers.
		RecordPopup();
		Assert.Equal("New Record!", Text("RecordTitle"));
		Assert.StartsWith("I've just scored 10 points", Tweet());
		FacebookAndroid.Instance.initAndroidFacebook();
		EngineHost.Run(0.1f);
		Assert.Single(Play.Said, "log: user Login -> fale");
		Play.Clean();
	}
}
