/*
 * Drives whole levels through Play and EngineHost to check goat movement, ramming, the gravity
 * gun, upgrade effects and the mission timer and payouts. Each test first calls Go or Free. These
 * start a scene with saved preferences and copy the level's goat, attack, gravity gun and point
 * controller into the static fields that the helpers and asserts read. Those fields therefore hold
 * only the most recently started level. Stick, Swipe, Wait, Gun and PickGun feed input and advance
 * the engine, and every test ends with Play.Clean.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GoatTests {
	/// <summary>
	/// Every Go call overwrites these four fields, so a reference kept in a local across a later
	/// Free or Go still points at the earlier level's object.
	/// </summary>
	static GameObject goat;
	static Attack a;
	static GravityGun gun;
	static PointController pc;

	static void Go (string scene, params (string, object)[] saved) {
		// The reads below must follow Play.Start because they come from the level it just loaded;
		// gun is taken from the attack rather than found by name.
		Play.Start(scene, saved);
		goat = Level.Goat;
		a = Level.Attack;
		gun = a.gravityGun;
		pc = Level.Points;
	}

	static void Free (params (string, object)[] saved) {
		// The caller's entries come first and FREE_VERSION TRUE is appended last; with no
		// arguments the list holds only that one entry.
		Go("GoatMapFree", saved.Append(("FREE_VERSION", "TRUE")).ToArray());
	}

	/// <summary>
	/// Returns null when no active object has that name, which is how the tests check whether
	/// buttons and panels are shown.
	/// </summary>
	static GameObject O (string name) { return GameObject.Find(name); }

	static void Stick (float x, float y, float seconds) {
		// The stick stays deflected after the run, so later steps keep the goat moving until
		// JoyStick.Release is called.
		pc.JoyStick.Move(new Vector2(x, y));
		EngineHost.Run(seconds);
	}

	static void Swipe (float x0, float y0, float x1, float y1) {
		// Start, move and end each get their own engine step, so each touch phase is handled in a
		// separate frame.
		EasyTouch.TouchStart(new Vector2(x0, y0));
		EngineHost.Step();
		EasyTouch.TouchMove(new Vector2(x1, y1));
		EngineHost.Step();
		EasyTouch.TouchEnd();
		EngineHost.Step();
	}

	// Long waits in one-second frames (a level's frame is slow here).
	static void Wait (float seconds) {
		// Both the host frame and the physics step become one second, so Wait(120) takes about 120
		// frames instead of 6000 at 0.02 s. The finally restores 0.02 even if the run throws, so
		// later steps never stay at one-second frames.
		EngineHost.FrameSeconds = Time.fixedDeltaTime = 1;
		try { EngineHost.Run(seconds); } finally { EngineHost.FrameSeconds = Time.fixedDeltaTime = 0.02f; }
	}

	/// <summary>
	/// The button toggles: the first press catches what is in front, the next throws what is held.
	/// </summary>
	static void Gun () { Press("GravityGunButton"); }

	static void PickGun () {
		EngineHost.Trigger(goat, O("GravityGunPickup"));
		// The step gives the level a frame to process the pickup before the asserts read the
		// button and text.
		EngineHost.Step();
	}

	static GameObject InFront (string name, float z) {
		GameObject o = O(name);
		// Puts the object z units out along the gun's forward axis. At gun level 1, z 2 is in
		// reach and z 3 is not, so reach can be tested by distance alone.
		o.transform.position = gun.transform.position + gun.transform.forward * z;
		return o;
	}

	[Fact]
	public void StickRunsAndTurnsGoatJumpRamsDieReviveAndSwipeTurnsCamera () {
		// Seeded: no random bleat adds to the ram's hit.
		Random.seed = 1;
		Free(("MODE", "FREE"), ("GOAT_LIFE", 1));
		Transform cam = a._camera.transform;
		// One and a half seconds of full forward stick carry the goat to about z 12, with the
		// camera trailing a few units behind.
		Stick(0, 1, 1.5f);
		Assert.InRange(goat.transform.position.z, 11.5f, 12.5f);
		Assert.InRange(cam.position.z, 9, 10.5f);
		Press("JumpButton");
		// A single press gives the default jump speed of 2.85, the value the flappy case
		// multiplies by three.
		Assert.Equal(2.85f, goat.rigidbody.velocity.y, 3);
		// The stick is still held forward, so this ram counts and makes hit 1; the nine house rams
		// below then end the game.
		EngineHost.Collide(goat, O("Crate"));
		Assert.Equal(1, a.hit);
		for (int i = 0; i < 9; i++)
			EngineHost.Collide(goat, O("House"));
		EngineHost.Step();
		// Game over freezes the goat: the body goes kinematic, the root collider turns on and the
		// revive button is enabled. Revive undoes all four and clears hit.
		Assert.True(a.gameOver && a.Root.collider.enabled && goat.rigidbody.isKinematic && pc.revive.enabled);
		Assert.Contains(Play.Said, s => s.StartsWith("sound: goat death"));
		Press("ReviveButton");
		Assert.False(a.gameOver || a.Root.collider.enabled || goat.rigidbody.isKinematic || pc.revive.enabled);
		Assert.Equal(0, a.hit);
		// Sideways stick for 0.3 s turns the goat to between 20 and 90 degrees of yaw. Release
		// stops the input, so only the swipe moves the camera afterwards.
		Stick(1, 0, 0.3f);
		pc.JoyStick.Release();
		Assert.InRange(goat.transform.eulerAngles.y, 20, 90);
		float yaw = cam.eulerAngles.y;
		// The swipe starts mid-screen at (640, 600), away from the on-screen controls that block
		// camera swipes.
		Swipe(640, 600, 840, 600);
		Assert.InRange(cam.eulerAngles.y - yaw, 3, 30);
		Play.Clean();
	}

	[Fact]
	public void GravityGunPickedUpCatchesWhatIsInFrontHoldsDrainingAndShoots () {
		Free(("MODE", "FREE"), ("GOAT_GUN", 1));
		Transform spark = O("GravityGunTrail").transform;
		// Before pickup the trail spark sits half a unit from its parent and is green.
		Assert.Equal(0.5f, spark.localPosition.magnitude, 3);
		Assert.Equal(Color.green, spark.GetComponent<TrailRenderer>().material.color);
		// GOAT_GUN 1 alone adds no gun button; the button appears only after the pickup trigger.
		Assert.Null(O("GravityGunButton"));
		PickGun();
		Assert.NotNull(O("GravityGunButton"));
		Assert.Equal("gravity gun!", pc.mainText.text);
		Assert.Contains("sound: gravity gun pickup", Play.Said);
		GameObject barrel = InFront("Barrel", 2);
		Gun();
		// While an object is held, its rigidbody stops using gravity and the gun keeps its
		// transform.
		Assert.True(gun.heldObject && gun.heldTransform == barrel.transform && !barrel.rigidbody.useGravity);
		EngineHost.Run(1);
		// After one second the held barrel has been pulled to within 0.1 of the target point.
		Assert.InRange(Vector3.Distance(barrel.transform.position, gun.targetPositionTransform.position), 0, 0.1f);
		// Holding drains 0.08 a second: 1 - 0.08 = 0.92 here, and the gauge empties after 12.5 s,
		// which matches the drop between 12 and 13 s in HoldingDrains.
		Assert.Contains("fill GravityGunEnergy: 0.92", ScreenText());
		Gun();
		Assert.False(gun.heldObject);
		Assert.True(barrel.rigidbody.useGravity);
		// A level-1 throw sends the barrel off at speed 11 with gravity back on.
		Assert.Equal(11, barrel.rigidbody.velocity.magnitude, 2);
		Play.Clean();
	}

	[Fact]
	public void MissionPanelFirstClosingStartsTimerPassPaysAndTimeOverEndsWithRecord () {
		// LAST_LEVEL 0 gives the saved keys an L0_ prefix, while the record goes under
		// RECORD_LEVEL_1. Five gems pay for exactly one time extension and leave GEMS at 0.
		Go("GoatMap", ("FREE_VERSION", "FALSE"), ("MODE", "MISSION"), ("LAST_LEVEL", 0), ("GEMS", 5));
		// The mission panel opens with the game paused and the stick disabled; closing it starts
		// the clock, which reads 01:59 right after.
		Assert.True(O("MissionPanel") != null && pc.gamePaused && !pc.JoyStick.enabled);
		Tap("CloseMissions");
		Assert.True(O("MissionPanel") == null && !pc.gamePaused && pc.JoyStick.enabled);
		Assert.Equal("01:59", pc.Timer.text);
		// Moving the barrel, crate and rock two units each completes the mess mission within 1.1
		// s, which pays 100 money and marks the level passed.
		foreach (string n in new[] { "Barrel", "Crate", "Rock" })
			O(n).transform.position += Vector3.right * 2;
		EngineHost.Run(1.1f);
		Assert.Equal("mission_mess passed!", Level.Missions.MissionInfoText.text);
		Assert.Equal(100, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal("PASSED", PlayerPrefs.GetString("L0_mission_mess"));
		Assert.Equal(1, PlayerPrefs.GetInt("L0_PASSED"));
		// Two minutes of play run the clock out; the buy-time offer then holds the game at a
		// near-zero time scale.
		Wait(120);
		Assert.True(O("BuyMoreTime") != null && Time.timeScale < 0.001f);
		Tap("BuyTime");
		Assert.True(O("BuyMoreTime") == null && Time.timeScale == 1);
		Assert.Equal(0, PlayerPrefs.GetInt("GEMS"));
		Assert.Equal("00:30", pc.Timer.text);
		// 31 s outlast the extra 30 s, so the offer comes back and is refused with NoMoreTime,
		// ending with a record of 45.
		Wait(31);
		Tap("NoMoreTime");
		Assert.Equal("New Record!", pc.RecorPopupTitle.text);
		Assert.Equal(45, PlayerPrefs.GetInt("RECORD_LEVEL_1"));
		Tap("ClosePopup");
		// After the record popup the mission panel returns without its close button, and an ad
		// request is logged.
		Assert.True(O("MissionPanel") != null && O("CloseMissions") == null);
		Assert.Contains(Play.Said, s => s.StartsWith("ad: "));
		Play.Clean();
	}

	[Fact]
	public void UpgradeLevelsAreClampedIntoStatsAndJumpsAreLimitedUnlessFlappy () {
		// Out-of-range levels are clamped: jump 9 and gun 9 still give usable stats, and life 0
		// gives 90. Gun 9 shows the button without any pickup.
		Free(("GOAT_SPEED", 3), ("GOAT_JUMP", 9), ("GOAT_LIFE", 0), ("GOAT_RAM", 2), ("GOAT_GUN", 9));
		Assert.Equal(new float[] { 10, 4.35f, 90, 1100 }, new float[] { a.RUN_SPEED, a.JUMP_SPEED, a.LIFE, a.RAM_FORCE });
		Assert.NotNull(O("GravityGunButton"));
		Stick(0, 1, 0.1f);
		Assert.Equal(10, goat.rigidbody.velocity.z, 3);
		for (int i = 0; i < 3; i++)
			Press("JumpButton");
		// 8.7 is 2 × 4.35, so of three quick presses only two add jump speed.
		Assert.Equal(8.7f, goat.rigidbody.velocity.y, 3);
		EngineHost.Run(1);
		Press("JumpButton");
		Assert.Equal(13.05f, goat.rigidbody.velocity.y, 3);
		// This fresh free level has only FLAPPY_GOAT. Default life 90 returns and all three
		// presses count: 3 × 2.85 = 8.55.
		Free(("FLAPPY_GOAT", 1));
		Assert.Equal(90, a.LIFE);
		for (int i = 0; i < 3; i++)
			Press("JumpButton");
		Assert.Equal(8.55f, goat.rigidbody.velocity.y, 3);
		Play.Clean();
	}

	[Fact]
	public void GiantMiniAndCursedGoats () {
		Free(("GIANT_GOAT", 1), ("GOAT_GUN", 1));
		// Giant doubles the default jump of 2.85 to 5.7 and scales the goat root by 4.
		Assert.Equal(new float[] { 19.2f, 5.7f, 4 }, new float[] { a.RUN_SPEED, a.JUMP_SPEED, O("GoatRoot").transform.localScale.x });
		PickGun();
		// Five units out is beyond a normal level-1 gun, which already fails at three, but the
		// giant goat catches it.
		InFront("Barrel", 5);
		Gun();
		Assert.True(gun.heldObject);
		Free(("MINI_GOAT", 1));
		// Mini gives a jump of 0.95 × 2.85 = 2.7075 and a 0.33 scale.
		Assert.Equal(new float[] { 4.56f, 2.7075f, 0.33f }, new float[] { a.RUN_SPEED, a.JUMP_SPEED, O("GoatRoot").transform.localScale.x });
		Free(("CURSED_GOAT", 1));
		// The cursed goat plays its own run animation even at 0.7 stick.
		Stick(0, 0.7f, 0.1f);
		Assert.True(goat.animation.IsPlaying("runFuckedUp"));
		Play.Clean();
	}

	[Fact]
	public void RamsCountOnlyAtFullStickAndByWhatIsHit () {
		Free(("GOAT_LIFE", 1));
		Stick(0, 1, 0.1f);
		// Car hits add nothing to hit, even at full stick.
		EngineHost.Collide(goat, O("Car"));
		Assert.Equal(0, a.hit);
		Play.Said.Clear();
		EngineHost.Collide(goat, O("House"));
		// A house ram adds 10 and plays a goat sound.
		Assert.Equal(10, a.hit);
		Assert.Contains(Play.Said, s => s.StartsWith("sound: goat"));
		GameObject elephant = O("Elephant");
		EngineHost.Collide(goat, elephant);
		// The elephant adds only 1, but it is pushed straight away from the goat (dot product
		// above 0.999).
		Assert.Equal(11, a.hit);
		Assert.True(Vector3.Dot(elephant.rigidbody.velocity.normalized, (elephant.transform.position - goat.transform.position).normalized) > 0.999f);
		EngineHost.Collide(goat, O("InvisibleWall"));
		// The invisible wall sets fuckedUp and shows wall_curse only on the first hit; once the
		// text is cleared, a second hit leaves it empty.
		Assert.True(a.fuckedUp);
		Assert.Equal("wall_curse", pc.mainText.text);
		pc.mainText.text = "";
		EngineHost.Collide(goat, O("InvisibleWall"));
		Assert.Equal("", pc.mainText.text);
		EngineHost.Collide(goat, O("Balloon"));
		Assert.True(pc.BalloonPeople);
		Stick(0, 0.8f, 0.1f);
		GameObject crate = O("Crate");
		// At 0.8 stick the crate ram counts nothing, so hit stays 11.
		EngineHost.Collide(goat, crate);
		Assert.Equal(11, a.hit);
		// A ram pushes the prop away from the goat.
		Stick(0, 1, 0.1f);
		EngineHost.Collide(goat, crate);
		Assert.True(Vector3.Dot(crate.rigidbody.velocity.normalized, (crate.transform.position - goat.transform.position).normalized) > 0.999f);
		Play.Clean();
	}

	[Fact]
	public void SwipesOverTheControlsDoNotTurnTheCameraAndPitchIsClamped () {
		Free();
		Transform cam = a._camera.transform;
		// Swipes that start at x 100 or x 1000 with y 100 fall on the controls and leave the yaw
		// at 0.
		Swipe(100, 100, 400, 100);
		Swipe(1000, 100, 1200, 100);
		Assert.Equal(0, cam.eulerAngles.y, 3);
		// Dragging up 500 px pitches the camera to its upper clamp of 30 degrees.
		Swipe(640, 600, 640, 100);
		Assert.Equal(30, cam.eulerAngles.x, 2);
		// A pitch below 0 stays below 0 on the next swipe, down to its own clamp.
		for (int i = 0; i < 3; i++)
			Swipe(640, 100, 640, 600);
		// 330 in Euler terms is -30, the lower clamp.
		Assert.Equal(330, cam.eulerAngles.x, 2);
		Play.Clean();
	}

	[Fact]
	public void GunReachAndLevelDecideWhatItCatchesAndHowHardItThrows () {
		Free(("GOAT_GUN", 1));
		PickGun();
		InFront("Barrel", 3);
		Gun();
		// At level 1 a barrel three units out is beyond reach, so nothing is caught.
		Assert.False(gun.heldObject);
		InFront("Crate", 1.5f);
		Gun();
		Assert.False(gun.heldObject);
		// A crate in reach but too heavy gets a message naming the level it needs, 4.
		Assert.Equal("too weak! upgrade gravity gun to level 4", pc.mainText.text);
		Assert.Contains("sound: too weak", Play.Said);
		Free(("GOAT_GUN", 4));
		PickGun();
		InFront("Elephant", 3);
		Gun();
		Assert.Equal("too weak! upgrade gravity gun to level 6", pc.mainText.text);
		HumanScript farmer = InFront("Farmer", 2).GetComponent<HumanScript>();
		Gun();
		// Catching a farmer holds its root and frees its head from gravity.
		Assert.True(gun.heldTransform == farmer.Root.transform && !farmer.Head.rigidbody.useGravity);
		Gun();
		// At level 4 the thrown farmer's head leaves at 14 and the crate at 42, against 11 for a
		// level-1 barrel.
		Assert.Equal(14, farmer.Head.rigidbody.velocity.magnitude, 2);
		GameObject crate = InFront("Crate", 1.5f);
		Gun();
		Gun();
		Assert.Equal(42, crate.rigidbody.velocity.magnitude, 2);
		Play.Clean();
	}

	[Fact]
	public void HoldingDrainsEnergyToADropAndTheInfiniteGunNeverDrains () {
		Free(("GOAT_GUN", 1));
		PickGun();
		GameObject barrel = InFront("Barrel", 2);
		Gun();
		// 12 s drain 0.96 at 0.08 a second, so the barrel is still held. The 13th second empties
		// the gauge, drops the barrel, disables the trail and restores gravity.
		Wait(12);
		Assert.True(gun.heldObject);
		Wait(1);
		Assert.False(gun.heldObject || gun.Trail.enabled);
		Assert.True(barrel.rigidbody.useGravity);
		Assert.True(gun.GravityGunSprite.fillAmount < 0.01f);
		// With the infinite gun the fill stays at 1 through 20 s of holding.
		Free(("GOAT_GUN", 1), ("INFINITE_GRAVITY_GUN", 1));
		InFront("Barrel", 2);
		Gun();
		Wait(20);
		Assert.True(gun.heldObject);
		Assert.Equal(1, gun.GravityGunSprite.fillAmount);
		Play.Clean();
	}

	[Fact]
	public void WithoutGemsTheShopOpensClosingItOffersTimeAgainAndTheCountdownEndsTheMission () {
		// With no GEMS entry, BuyTime cannot be paid and opens the gem shop at the centre instead.
		Go("GoatMap", ("FREE_VERSION", "FALSE"), ("MODE", "MISSION"));
		Tap("CloseMissions");
		Wait(120);
		Tap("BuyTime");
		Assert.True(O("BuyGemsPanel").transform.localPosition == Vector3.zero && O("BuyMoreTime") == null);
		Wait(12);
		// While the shop is up, the close-popup button stays disabled.
		Assert.False(pc.ClosePopup.enabled);
		// Closing the shop brings the buy-time offer back. Its countdown then runs out within 12 s
		// and ends the mission with a plain score popup rather than a record.
		Tap("CloseGems");
		Assert.NotNull(O("BuyMoreTime"));
		Wait(12);
		Assert.Null(O("BuyMoreTime"));
		Assert.True(pc.ClosePopup.enabled);
		Assert.Equal("Your Score", pc.RecorPopupTitle.text);
		Play.Clean();
	}

	[Fact]
	public void PassedMissionsStayPassedAndPayIsScaledByTheGoldMultiplier () {
		Go("level2", ("FREE_VERSION", "FALSE"), ("MODE", "MISSION"), ("LAST_LEVEL", 1), ("L1_mission_gold", "PASSED"), ("GOLD_MULTI", 5));
		MissionController mc = Level.Missions;
		// With L1_mission_gold saved as PASSED, the third mission is ticked from the start, and
		// Gold10 then pays 30 with no passed message.
		Assert.Equal("tick_small", mc.missions[2].Completed.spriteName);
		Tap("CloseMissions");
		EngineHost.Trigger(goat, O("Gold10"));
		EngineHost.Step();
		Assert.Equal("", mc.MissionInfoText.text);
		Assert.Equal(30, PlayerPrefs.GetInt("MONEY"));
		O("Barrel").transform.position += Vector3.right * 2;
		EngineHost.Run(1.1f);
		Assert.Equal("Barrel found!", mc.MissionInfoText.text);
		Assert.Equal("Barrel: 1 / 1   Crate: 0 / 1   Rock: 0 / 1   ", mc.missions[1].ProgressLabel.text);
		Assert.Equal("5 / 1000", mc.pointMissions[0].ProgressLabel.text);
		Assert.Equal("0 / 200", mc.pointMissions[1].ProgressLabel.text);
		O("Crate").transform.position += Vector3.right * 2;
		O("Rock").transform.position += Vector3.right * 2;
		EngineHost.Run(1.1f);
		// Finishing the other two objects adds 300 to the 30 already held.
		Assert.Equal(330, PlayerPrefs.GetInt("MONEY"));
		Assert.Equal(1, PlayerPrefs.GetInt("L1_PASSED"));
		// A mission that keeps its objects' points refuses them only for its own points type.
		Mission people = mc.missions[0];
		people.ReturnPoints = false;
		Assert.False(people.addObject("Farmer", PointController.pointsCollect.normal));
		Assert.True(people.addObject("Farmer", PointController.pointsCollect.car));
		Play.Clean();
	}

	[Fact]
	public void ReopeningTheMissionsStopsTheClockUntilClosed () {
		Go("GoatMap", ("FREE_VERSION", "FALSE"), ("MODE", "MISSION"));
		Tap("CloseMissions");
		// A press right after closing leaves the panel shut.
		Press("MissionButton");
		Assert.Null(O("MissionPanel"));
		Wait(6);
		EngineHost.Step();
		// Six seconds of play take the clock from 01:59 to 01:53.
		Assert.Equal("01:53", pc.Timer.text);
		Press("MissionButton");
		Assert.True(O("MissionPanel") != null && pc.gamePaused && Time.timeScale < 0.001f);
		// 30 s with the panel open leave the clock at 01:53 after closing.
		Wait(30);
		Tap("CloseMissions");
		Assert.Equal("01:53", pc.Timer.text);
		Play.Clean();
	}
}
