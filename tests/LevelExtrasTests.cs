/*
 * Plays the stalker level, the free-version fence, replay recording, quality settings and the
 * follow cameras through Play and EngineHost. Helpers find objects by name, drag a held finger to
 * turn the camera and trigger numbered pages. Recording state survives the engine reset, so the
 * recording tests clear it before starting. Full is the paid-version entry that most tests start
 * with.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelExtrasTests {
	static readonly (string, object) Full = ("FREE_VERSION", "FALSE");

	static GameObject Find (string name) { return GameObject.Find(name); }


	// A finger held on the screen, dragged left by the given pixels: the camera turns left.
	static void TurnLeft (int pixels) {
		EasyTouch.TouchStart(new Vector2(700, 500));
		// One move per 20 pixels, each followed by a step, and no TouchEnd, so the finger stays
		// down. 400 gives 20 moves; below 20 only the touch start is sent.
		for (int x = 20; x <= pixels; x += 20) {
			EasyTouch.TouchMove(new Vector2(700 - x, 500));
			EngineHost.Step();
		}
	}

	// The recording stand-in's state outlives EngineHost.Reset: no recording, none kept.
	static void NoRecording () {
		Everyplay.StopRecording();
		// The target is null because HasRecording is static.
		typeof(Everyplay).GetProperty("HasRecording").SetValue(null, false);
	}

	static RandomMove Stalker () { return Find("Slender").GetComponent<RandomMove>(); }

	/// <summary>
	/// No step follows the trigger; callers run the engine themselves, so several pages can be
	/// triggered in one frame.
	/// </summary>
	static void Page (int i) { EngineHost.Trigger(Level.Goat, Find("Page" + i)); }

	[Fact]
	public void StalkerHuntsAfterAPageKillsWhenSeenRestartsAndTheEighthPageEndsIt () {
		// Seeded: the first teleport puts the stalker on the left; LAST_LEVEL 3 restarts level4.
		Random.seed = 1;
		Play.Start("level4", Full, ("LAST_LEVEL", 3));
		RandomMove s = Stalker();
		Page(1);
		// Eight seconds after the first page, the stalker follows at about 25 units, the follow
		// distance that page 1 sets.
		EngineHost.Run(8);
		Assert.Contains("sound: page", Play.Said);
		Assert.InRange(Vector3.Distance(s.transform.position, Level.Camera.transform.position), 24, 26);
		// With this seed the stalker is on the left, so turning left 400 px brings it into view.
		TurnLeft(400);
		EngineHost.Run(3);
		Assert.True(s.isVisible);
		Assert.InRange(s.health, 20, 60);
		// Noise alpha is 1 - 1.5 × health / 100, so health 40 gives 0.4.
		Assert.Equal(1 - 1.5 * s.health / 100, s.noiseTexture.alpha, 0.01);
		Assert.Contains("texture Noise: noise, alpha 0.", ScreenText());
		// Three more seconds in view end in death: the death camera replaces the goat camera and
		// the controls are removed.
		EngineHost.Run(3);
		Assert.Contains("sound: die", Play.Said);
		Assert.True(Find("DeathCamera").GetComponent<Camera>().enabled);
		Assert.Null(Find("GoatCamera"));
		Assert.Null(Find("Controls"));
		EngineHost.Run(6);
		// Six seconds later the level loads again, so level4 appears twice in the log. The stalker
		// is looked up anew because the old object belonged to the first load.
		Assert.Equal(2, Play.Said.Count(l => l == "scene: level4"));
		s = Stalker();
		for (int i = 1; i <= 8; i++)
			Page(i);
		EngineHost.Run(2);
		Assert.True(Vector3.Distance(s.transform.position, Level.Camera.transform.position) > 9000);
		Assert.Equal(0, s.noiseTexture.alpha);
		Assert.False(Level.Points.audio.enabled);
		Play.Clean();
	}

	[Fact]
	public void StalkerDrainsWhenSeenOrCloseBehindHealsWhenFarAndSoundsBamOnceAndComingEveryThreeSeconds () {
		Play.Start("level4", Full, ("LAST_LEVEL", 3));
		RandomMove s = Stalker();
		Transform cam = Level.Camera.transform;
		Page(1);
		EngineHost.Run(1.5f);
		// Ten units straight behind the camera it is unseen but close. It still drains health into
		// 82..84.5 and turns the noise texture.
		s.transform.position = cam.position - cam.forward * 10;
		EngineHost.Run(1);
		Assert.False(s.isVisible);
		Assert.InRange(s.health, 82, 84.5);
		Assert.NotEqual(Quaternion.identity, s.noiseTexture.transform.rotation);
		// Thirty units behind counts as far, and health recovers a few points in a second.
		s.transform.position = cam.position - cam.forward * 30;
		EngineHost.Run(1);
		Assert.InRange(s.health, 85.5, 88);
		// Twenty units ahead it is seen and drains faster, down to about 70 in one second.
		s.transform.position = cam.position + cam.forward * 20;
		EngineHost.Run(1);
		Assert.True(s.isVisible);
		Assert.InRange(s.health, 69, 72);
		// Moving from behind to in front in consecutive frames plays bam and coming exactly once
		// each.
		s.transform.position = cam.position - cam.forward * 20;
		EngineHost.Step();
		s.transform.position = cam.position + cam.forward * 20;
		EngineHost.Step();
		Assert.Equal(1, Play.Said.Count(l => l == "sound: bam"));
		Assert.Equal(1, Play.Said.Count(l => l == "sound: coming"));
		Play.Clean();
	}

	[Fact]
	public void FirstPageBringsTheDarkAndEachPageBringsTheStalkerCloser () {
		// High quality: a far plane of 150 until the first page darkens the level.
		Play.Start("level4", Full, ("LAST_LEVEL", 3), ("QUALITY", "NEW_HIGH"));
		RandomMove s = Stalker();
		Page(1);
		Assert.Equal(25, s.followDistance);
		Assert.Contains("label PagesLabel: 1/8", ScreenText());
		// The first page cuts the far plane and fog end from high quality's 150 to 40, turns the
		// fog black and sets boom on the level audio. The page itself is moved far below the map.
		Assert.Equal(new float[] { 40, 40 }, new[] { Level.Camera.farClipPlane, RenderSettings.fogEndDistance });
		Assert.Equal(Color.black, RenderSettings.fogColor);
		Assert.Equal("boom", Level.Points.audio.clip.name);
		Assert.True(Find("Page1").transform.position.y < -9999);
		for (int i = 2; i <= 7; i++)
			Page(i);
		// Each later page shortens the distances; after seven pages, follow is 9 and teleport is
		// 16.
		Assert.Equal(9, s.followDistance);
		Assert.Equal(16, s.teleportDistance);
		EngineHost.Step();
		Assert.Equal(97, s.health, 0.1);
		Assert.Contains("label PagesLabel: 7/8", ScreenText());
		EngineHost.Run(3);
		// The pages label is gone three seconds after the last page.
		Assert.DoesNotContain("PagesLabel", ScreenText());
		// The dark is the stalker level's own: the next level has its quality's grey fog.
		EngineHost.LoadScene("GoatMap");
		EngineHost.Step();
		Assert.Contains("fog 75..149, colour (0.50, 0.50, 0.50)", ScreenText());
		Play.Clean();
	}

	[Fact]
	public void CreatureLandsOnlyOnTheGroundAndStalksByDistanceUntilSeen () {
		// Seeded: the creature's random first spot is out of sight range.
		Random.seed = 1;
		Play.Start("level4", Full, ("LAST_LEVEL", 3));
		NPCMovement n = Find("Creature").GetComponent<NPCMovement>();
		Assert.True(n.isActive);
		// It starts active and hidden, resting at y 0.05.
		Assert.Equal(0.05, n.transform.position.y, 0.001);
		Assert.False(n.renderer.enabled);
		// Spots are given at height 50. The first two are refused; the third, 33 behind, is
		// accepted and shows the creature.
		Assert.False(n.tryTeleportInPlace(new Vector3(0, 50, 40), true));
		Assert.False(n.tryTeleportInPlace(new Vector3(1000, 50, 0), true));
		Assert.True(n.tryTeleportInPlace(new Vector3(0, 50, -33), true));
		Assert.True(n.renderer.enabled);
		EngineHost.Run(1);
		// Within about 32 units it chases; at 15 units it goes idle.
		Assert.Equal(NPCMovement.NPC.Chasing, n.myState);
		Assert.True(n.currentDistance < 32);
		Assert.True(n.tryTeleportInPlace(new Vector3(0, 50, -15), true));
		EngineHost.Step();
		Assert.Equal(NPCMovement.NPC.Idle, n.myState);
		// The barrel at (2, 0, 12) stands between this spot and the goat.
		Assert.True(n.tryTeleportInPlace(new Vector3(4, 50, 24), true));
		EngineHost.Step();
		Assert.False(n.isRealyVisible);
		Assert.DoesNotContain("sound: enemy_sighted", Play.Said);
		// At this spot the barrel no longer blocks: the creature is seen and the sighted sound
		// plays.
		Assert.True(n.tryTeleportInPlace(new Vector3(5, 50, 20), true));
		EngineHost.Step();
		Assert.True(n.isRealyVisible);
		Assert.Contains("sound: enemy_sighted", Play.Said);
		// Unseen within 25 of the goat, it still closes in, over a rise of the ground before either of its rays.
		for (int i = 0; i < 5; i++)
			n.ReduceDistance();
		// Each rise is a box two units ahead, 0.75 left or right of the path and half a unit up,
		// turned with the creature. After 0.2 s the creature must still face the goat and move
		// toward it faster than 1.
		foreach (var (side, z) in new[] { (-0.75f, -23f), (0.75f, -19f) }) {
			Vector3 toGoat = new Vector3(5, 0, -z).normalized;
			Assert.True(n.tryTeleportInPlace(new Vector3(-5, 50, z), true));
			n.transform.rotation = Quaternion.LookRotation(toGoat);
			GameObject rise = new GameObject("Terrain");
			rise.transform.position = n.transform.position + toGoat * 2 + n.transform.right * side + Vector3.up * 0.5f;
			rise.transform.rotation = n.transform.rotation;
			rise.AddComponent<BoxCollider>().size = new Vector3(1, 2, 2);
			EngineHost.Run(0.2f);
			Object.Destroy(rise);
			Assert.True(Vector3.Dot(n.transform.forward, toGoat) > 0.99f && Vector3.Dot(n.rigidbody.velocity, toGoat) > 1);
		}
		// Teleport checks go on every 2 s however often the pages brought it closer.
		Play.Said.Clear();
		// 4.1 s hold two checks at 2 s apart.
		EngineHost.Run(4.1f);
		Assert.Equal(2, Play.Said.Count(s => s == "log: NPC.teleport"));
		Play.Clean();
	}

	[Fact]
	public void FenceShowsTheFullVersionOfferForThreeSecondsAndItsButtonOpensTheStore () {
		Play.Start("GoatMapFree", ("FREE_VERSION", "TRUE"));
		// Only the goat's hit shows the offer, and the label lasts three seconds.
		EngineHost.Collide(Level.Goat, Find("FreeFence"));
		EngineHost.Step();
		Assert.Contains(EngineHost.GuiLabels, l => l.StartsWith("This area is unavailable in the free version"));
		Tap("FullVersionButton");
		Assert.Contains("url: https://play.google.com/store/apps/details?id=ANDROID_PACKAGE_NAME", Play.Said);
		EngineHost.Run(3);
		Assert.Empty(EngineHost.GuiLabels);
		Assert.Null(Find("FullVersionButton"));
		Play.Clean();
	}

	[Fact]
	public void FenceAnswersOnlyTheGoatRestartsItsTimeOnAHitAndGoesInTheFullVersion () {
		Play.Start("GoatMapFree", ("FREE_VERSION", "TRUE"));
		// A farmer hitting the fence shows nothing.
		EngineHost.Collide(Find("Farmer"), Find("FreeFence"));
		EngineHost.Step();
		Assert.Null(Find("FullVersionButton"));
		EngineHost.Collide(Level.Goat, Find("FreeFence"));
		EngineHost.Run(2);
		// Hits at 0 and 2 s keep the offer up at 4 s, past three seconds from the first hit,
		// because the second hit restarts its time.
		EngineHost.Collide(Level.Goat, Find("FreeFence"));
		EngineHost.Run(2);
		Assert.NotNull(Find("FullVersionButton"));
		Play.Clean();
		// In the full version the fence is not in the level.
		Play.Start("GoatMapFree", Full);
		Assert.Null(Find("FreeFence"));
	}

	[Fact]
	public void MissionIsRecordedPausedWithTheGameAndTheRecordPopupOffersTheReplay () {
		NoRecording();
		Play.Start("GoatMap", Full, ("MODE", "MISSION"), ("EVERYPLAY_USER_ENABLED", 1));
		// With consent saved, mission mode does not record until the mission panel is closed.
		Assert.DoesNotContain("recording: started", Play.Said);
		Tap("CloseMissions");
		EngineHost.Run(5);
		Press("PauseButton");
		Tap("Resume");
		Level.Missions.timeOver();
		Tap("NoMoreTime");
		// Pause and resume map to recording pause and resume; the mission's end pauses it and
		// NoMoreTime stops it.
		Assert.Equal(new[] { "recording: started", "recording: paused", "recording: resumed", "recording: paused", "recording: stopped" }, Play.Said.Where(s => s.StartsWith("recording: ")));
		// The record popup puts the replay button at (190, -100).
		Assert.Equal(new Vector3(190, -100, 0), Find("ReplayButton").transform.localPosition);
		Tap("ReplayButton");
		Assert.Contains("popup: Everyplay replay of the last recording", Play.Said);
		Play.Clean();
	}

	[Fact]
	public void WithoutConsentNothingIsRecordedAndThePopupMovesTheShareButtonsToTheReplaysPlace () {
		NoRecording();
		Play.Start("GoatMap", Full, ("MODE", "MISSION"));
		Tap("CloseMissions");
		Assert.False(Everyplay.IsRecording);
		Level.Missions.timeOver();
		Tap("NoMoreTime");
		Assert.Null(Find("ReplayButton"));
		// Without a recording, the share buttons take the replay's place at (-190, 0).
		Assert.Equal(new Vector3(-190, 0, 0), Find("Share").transform.localPosition);
		Play.Clean();
	}

	[Fact]
	public void FreePlayRecordsFromTheStartTheMenuStopsItAndTheNextPauseOffersIt () {
		NoRecording();
		Play.Start("GoatMap", Full, ("EVERYPLAY_USER_ENABLED", 1));
		// Free mode records as soon as the level starts when consent is saved.
		Assert.True(Everyplay.IsRecording);
		EngineHost.Run(5);
		Press("PauseButton");
		// Pausing while still recording offers no replay.
		Assert.Null(Find("ReplayButton"));
		Tap("MainMenu");
		Assert.False(Everyplay.IsRecording);
		Assert.Contains("scene: menu", Play.Said);
		// Started again without the consent entry: the kept recording is offered at (0, -200) on
		// pause and hidden again on resume.
		Play.Start("GoatMap", Full);
		EngineHost.Run(5);
		Press("PauseButton");
		Assert.Equal(new Vector3(0, -200, 0), Find("ReplayButton").transform.localPosition);
		Tap("Resume");
		Assert.Null(Find("ReplayButton"));
		Play.Clean();
	}

	[Fact]
	public void SavedQualitySetsCullDistancesFogAndFarPlaneAndTheEffectsShowOnTheCamera () {
		Play.Start("GoatMap", Full, ("QUALITY", "NEW_MEDIUM"));
		string screen = ScreenText();
		// Medium's fog ends one unit short of its far plane, as high's 149 does of 150.
		Assert.Contains("far 85, layer cull 10=67 15=40 16=67 17=125 20=67, effects SepiaToneEffect TwirlEffect VortexEffect", screen);
		Assert.Contains("fog 45..84, colour (0.50, 0.50, 0.50)", screen);
		Play.Clean();
	}

	[Fact]
	public void HighQualityHasItsOwnValuesAndAnUnknownOrMissingQualityFallsToLow () {
		Play.Start("GoatMap", Full, ("QUALITY", "NEW_HIGH"));
		Assert.Equal(new float[] { 150, 215, 149 }, new[] { Level.Camera.farClipPlane, Level.Camera.layerCullDistances[17], RenderSettings.fogEndDistance });
		// HIGH without the NEW_ prefix is unknown and gets low values: the same far 40 and fog end
		// 45 as a missing quality.
		Play.Start("GoatMap", Full, ("QUALITY", "HIGH"));
		Assert.Equal(new float[] { 40, 70, 45 }, new[] { Level.Camera.farClipPlane, Level.Camera.layerCullDistances[17], RenderSettings.fogEndDistance });
		Play.Start("GoatMap", Full);
		Assert.Equal(new float[] { 40, 25, 45 }, new[] { Level.Camera.farClipPlane, Level.Camera.layerCullDistances[15], RenderSettings.fogEndDistance });
	}

	[Fact]
	public void CamerasFollowAndLookAtTheGoatTheEnterButtonPulsesAndTheTorusTurnsBlue () {
		Play.Start("GoatMap", Full);
		// Stick at (1, 1) for 0.4 s moves and turns the goat.
		Find("MoveStick").GetComponent<EasyJoystick>().Move(new Vector2(1, 1));
		EngineHost.Run(0.4f);
		Transform goat = Level.Goat.transform, map = Find("MinimapCamera").transform, board = Find("Billboard").transform;
		Assert.True(goat.position.z > 0.2f);
		Assert.Equal(goat.position, Find("GoatShadow").transform.position);
		// The minimap camera keeps sqrt(1000), about 31.6 units, from the goat and looks at it,
		// with its yaw lagging the goat's.
		Assert.Equal(Mathf.Sqrt(1000), Vector3.Distance(map.position, goat.position), 0.01);
		Assert.InRange(map.eulerAngles.y, 1, goat.eulerAngles.y - 1);
		Assert.True(Vector3.Dot(map.forward, (goat.position - map.position).normalized) > 0.999f);
		Assert.True(Vector3.Dot(board.forward, (Level.Camera.transform.position - board.position).normalized) > 0.999f);
		// The enter button's scale follows 1 + sin(4t) / 6, so it pulses between 5/6 and 7/6.
		float t = Time.time, scale = Find("EnterVehicle").GetComponent<EasyButton>().Scale.x;
		Assert.Equal(1 + Mathf.Sin(t * 4) / 6, scale, 0.001);
		EngineHost.Trigger(Level.Goat, Find("Torus"));
		Assert.Equal(Color.blue, Find("Torus").renderer.material.color);
		Play.Clean();
	}
}
