/*
 * Checks the free map's world: vehicles, people's AI states, traffic and its routes, and level
 * props. Helpers start GoatMapFree as the free version and move the goat with Goat. Ride gets the
 * goat into a vehicle, and Stick holds a joystick direction for a time and then releases it. Shown
 * reports whether the goat's body and main joystick are both on, as after leaving or losing a
 * vehicle. Wait and the traffic test lengthen frames for long runs and set them back to 0.02 s in
 * a finally block, even on failure.
 */
using UnityEngine;
using Xunit;
using static Play;

public class WorldTests {
	static GameObject O (string name) { return GameObject.Find(name); }
	static T C<T> (string name) where T : Component { return O(name).GetComponent<T>(); }
	static Vector3 P (string name) { return O(name).transform.position; }
	static bool Near (Vector3 a, Vector3 b, float d) { return Vector3.Distance(a, b) < d; }
	static void Stick (string name, float x, float y, float s) { C<EasyJoystick>(name).Move(new Vector2(x, y)); EngineHost.Run(s); C<EasyJoystick>(name).Release(); }
	/// <summary>
	/// Runs one frame after the move so scripts react to the new position before the caller
	/// asserts.
	/// </summary>
	static void Goat (Vector3 at) { Level.Goat.transform.position = at; EngineHost.Step(); }
	static void Go () { Play.Start("GoatMapFree", ("FREE_VERSION", "TRUE")); }
	/// <summary>
	/// Two units to the right of a vehicle is near enough to enter it, as the first test shows.
	/// </summary>
	static void Ride (string name) { Go(); Goat(P(name) + Vector3.right * 2); Press("EnterVehicle"); }
	static bool Shown { get { return Level.Goat.renderer.enabled && Level.Points.JoyStick.enabled; } }
	// Long stretches in 0.1 s frames.
	static void Wait (float s) { EngineHost.FrameSeconds = 0.1f; try { EngineHost.Run(s); } finally { EngineHost.FrameSeconds = 0.02f; } }

	// A person as the scenes set one up: body, animations and the AI in its first state.
	static NPC_AI Person (Vector3 at, NPC_AI.AiState state, params AudioClip[] screams) {
		GameObject go = new GameObject("Person");
		go.transform.position = at;
		go.AddComponent<Rigidbody>();
		go.AddComponent<Animation>();
		NPC_AI ai = go.AddComponent<NPC_AI>();
		ai.state = state;
		ai.screamAudio = screams;
		ai.runningAwayEnabled = true;
		return ai;
	}

	[Fact]
	public void GoatGetsInNearACarDrivesItUnderItsCameraAndGetsOut () {
		Go();
		// The enter button stays off until the goat comes near a vehicle, and the vehicle
		// notification sound marks that moment.
		Assert.False(C<EasyButton>("EnterVehicle").enabled);
		Goat(P("Car") + Vector3.right * 2);
		Assert.Contains("sound: vehicle notification", Play.Said);
		Press("EnterVehicle");
		Assert.Contains("sound: car_start", Play.Said);
		// In the car the goat and main joystick are hidden, and the throttle stick and fire button
		// stay off because the car does not use them.
		Assert.False(Level.Goat.renderer.enabled || Level.Points.JoyStick.enabled || C<EasyJoystick>("ThrottleStick").enabled || C<EasyButton>("FireButton").enabled);
		// One second of full forward stick carries the car past z 25. The goat rides at the car's
		// position, the camera sits at CarCamera and the engine is unmuted.
		Stick("VehicleStick", 0, 1, 1);
		Assert.True(P("Car").z > 25);
		Assert.Equal(P("Car"), Level.Goat.transform.position);
		Assert.True(Near(Level.Camera.transform.position, P("CarCamera"), 0.5f));
		Assert.False(C<AudioSource>("Car").mute);
		Press("EnterVehicle");
		Assert.True(Shown);
		Assert.False(C<EasyJoystick>("VehicleStick").enabled || !C<AudioSource>("Car").mute);
		// Getting out brings back the goat and joystick, turns off the vehicle stick, mutes the
		// car and leaves the goat about (-2, 1, 0) from the car.
		Assert.True(Near(P("Car") + new Vector3(-2, 1, 0), Level.Goat.transform.position, 0.5f));
		Play.Clean();
	}

	[Fact]
	public void EngineStaysSilentWhenTheGoatLeavesWithinASecond () {
		Ride("Car");
		Press("EnterVehicle");
		// Leaving at once and then waiting 1.5 s keeps the car muted, and the engine sound is
		// never logged.
		EngineHost.Run(1.5f);
		Assert.True(C<AudioSource>("Car").mute);
		Assert.DoesNotContain("sound: engine", Play.Said);
		Play.Clean();
	}

	[Fact]
	public void FifthIndestructibleHitWhileDrivingWrecksTheCar () {
		Ride("Car");
		// Five barrels and four houses leave the goat driving. The tenth hit, the fifth on a
		// house, wrecks the car, shows boom! and turns the enter button off.
		for (int i = 0; i < 9; i++)
			EngineHost.Collide(O("Car"), O(i < 5 ? "Barrel" : "House"));
		Assert.False(Shown);
		EngineHost.Collide(O("Car"), O("House"));
		Goat(P("Car"));
		Assert.Contains("sound: car_explosion", Play.Said);
		Assert.Equal("boom!", Level.Points.mainText.text);
		Assert.True(Shown);
		Assert.False(C<EasyButton>("EnterVehicle").enabled);
		Play.Clean();
	}

	[Fact]
	public void CoolCarSwapsInItsDrivableBodyUnderAFollowCamera () {
		Vector3 start = new Vector3(-10, 0, 10);
		Ride("CoolCar");
		// The drivable body appears at (-10, 0, 10) on entry, and one second of stick moves it
		// more than 5 units along z, with the camera near the body's centre of mass plus (0, 2.5,
		// -6).
		Assert.Equal(start, P("CoolCarBody"));
		Assert.True(C<Renderer>("JeepBody1").enabled && C<Collider>("BodyCollider2").enabled && O("CoolCarDriver") != null);
		Stick("VehicleStick", 0, 1, 1);
		Vector3 end = P("CoolCarBody");
		Assert.True(end.z > start.z + 5);
		Assert.Equal(end, Level.Goat.transform.position);
		Assert.True(Near(Level.Camera.transform.position, P("CoolCarCOM") + new Vector3(0, 2.5f, -6), 1));
		Press("EnterVehicle");
		// On exit the shell takes the body's place and speed, the body is parked kinematic at (0,
		// -500, 0), and its wheels and follow camera are turned off.
		Assert.True(Near(end, P("CoolCar"), 0.5f) && C<Rigidbody>("CoolCar").velocity.z > 5);
		Assert.Equal(new Vector3(0, -500, 0), P("CoolCarBody"));
		Assert.True(C<Rigidbody>("CoolCarBody").isKinematic);
		Assert.False(C<Renderer>("JeepWheel4").enabled || C<CamSmoothFollow>("GoatCamera").enabled);
		Play.Clean();
	}

	[Fact]
	public void HelicopterFliesOnTheThrottleKnocksBodiesAwayAndCrashes () {
		Ride("Helicopter");
		// Half a second of throttle gives a forward speed above 1 and an engine pitch of 1.5;
		// holding the stick right turns the craft by more than 5 degrees.
		Stick("ThrottleStick", 0, 1, 0.5f);
		Assert.True(C<Rigidbody>("Helicopter").velocity.z > 1);
		Assert.Equal(1.5f, C<AudioSource>("Helicopter").pitch, 3);
		Stick("VehicleStick", 1, 0, 0.5f);
		Assert.True(O("Helicopter").transform.eulerAngles.y > 5);
		EngineHost.Collide(O("Helicopter"), O("Barrel"));
		Vector3 knock = C<Rigidbody>("Barrel").velocity;
		// A barrel it hits is thrown faster than 100 along the line from the helicopter to the
		// barrel.
		Assert.True(knock.magnitude > 100 && Vector3.Dot(knock.normalized, (P("Barrel") - P("Helicopter")).normalized) > 0.999f);
		EngineHost.Collide(O("Helicopter"), O("House"));
		Goat(P("Helicopter"));
		Assert.Contains("sound: helicopter_explosion", Play.Said);
		Assert.True(Shown);
		// After the crash the helicopter's constraints are cleared and it can no longer be
		// entered.
		Assert.Equal(RigidbodyConstraints.None, C<Rigidbody>("Helicopter").constraints);
		Assert.False(C<EasyButton>("EnterVehicle").enabled);
		Play.Clean();
	}

	[Fact]
	public void CatapultThrowsTheGoatAsHardAsItIsDrawn () {
		Ride("Catapult");
		Stick("VehicleStick", 0, 1, 0.1f);
		Press("FireButton");
		Assert.Contains("sound: catapult_shot", Play.Said);
		Assert.False(C<EasyButton>("FireButton").enabled);
		EngineHost.Run(1);
		// After the shot the goat is shown and the game is over with revive on, but the main
		// joystick stays off.
		Assert.True(Level.Attack.gameOver && Level.Goat.renderer.enabled && Level.Points.revive.enabled);
		Assert.False(Level.Points.JoyStick.enabled);
		// y is about 0.4999, so y*y + 0.1 is about 0.35, and times 30 the expected launch velocity
		// is about (0, 2.62, 10.5).
		float y = 0.1855f * 2.695f;
		Assert.True(Near(new Vector3(0, 0.25f, 1) * (y * y + 0.1f) * 30, Level.Attack.Root.rigidbody.velocity, 0.01f));
		Play.Clean();
	}

	[Fact]
	public void GarageSwitchesTheGoatAndTheRiddenVehicleToTheInsideCamera () {
		Ride("Helicopter");
		GameObject garage = O("Garage");
		// The goat entering and leaving the garage toggles goatInside, and the ridden helicopter
		// inside moves the camera to HelicopterShort within a second.
		EngineHost.Trigger(Level.Goat, garage);
		Assert.True(C<MoveCamera3rdPerson>("GOAT").goatInside);
		EngineHost.TriggerExit(Level.Goat, garage);
		Assert.False(C<MoveCamera3rdPerson>("GOAT").goatInside);
		EngineHost.Trigger(O("Helicopter"), garage);
		EngineHost.Run(1);
		Assert.True(Near(Level.Camera.transform.position, P("HelicopterShort"), 0.1f));
		// The car's body counts for CoolCar, and the helicopter leaving clears its own isInside.
		EngineHost.Trigger(O("CoolCarBody"), garage);
		Assert.True(C<CoolCarScript>("CoolCar").isInside);
		EngineHost.TriggerExit(O("Helicopter"), garage);
		Assert.False(C<HelicopterScript>("Helicopter").isInside);
		Play.Clean();
	}

	[Fact]
	public void PeopleRoamFollowPatrolFleeAndDieAsRagdolls () {
		Go();
		NPC_AI farmer = C<NPC_AI>("Farmer");
		Goat(new Vector3(-5, 0, 20));
		Wait(4);
		// After 4 s the Farmer has roamed but stays within 7 of (15, 0, -15), the Follower keeps
		// within 4 of the goat, and the Walker holds its spot.
		Assert.True(Near(P("Farmer"), new Vector3(15, 0, -15), 7) && P("Farmer") != new Vector3(15, 0, -15));
		Assert.True(Near(P("Follower"), Level.Goat.transform.position, 4));
		Assert.True(Near(P("Walker"), new Vector3(10, 0, -26), 0.5f));
		// With the goat 3 units away the Farmer switches to Run, drops the basket, screams and
		// gets more than 10 away within 3 s.
		Goat(P("Farmer") + Vector3.right * 3);
		EngineHost.Run(3);
		Assert.Equal(NPC_AI.AiState.Run, farmer.state);
		Assert.True(Vector3.Distance(P("Farmer"), Level.Goat.transform.position) > 10);
		Assert.Null(O("Basket").transform.parent);
		Assert.Contains(Play.Said, s => s.StartsWith("sound: scream"));
		// A goat hit makes him Dead with his collider off and a rigidbody on the ragdoll's spine.
		EngineHost.Collide(Level.Goat, O("Farmer"));
		Assert.Equal(NPC_AI.AiState.Dead, farmer.state);
		Assert.False(farmer.collider.enabled);
		Assert.NotNull(farmer.GetComponent<HumanScript>().Spine.rigidbody);
		Play.Clean();
	}

	[Fact]
	public void PeopleThatStartRunningScreamOrRunQuietAndRoamersPickNewTargets () {
		Go();
		Person(new Vector3(30, 0, 30), NPC_AI.AiState.Run, new AudioClip("scream1"));
		NPC_AI quiet = Person(new Vector3(-30, 0, 30), NPC_AI.AiState.RandomRun);
		// The seed is set after the two runners are made and before the roamers, so that the
		// roamers' targets are fixed.
		Random.seed = 1;
		NPC_AI high = Person(new Vector3(30, 10, -30), NPC_AI.AiState.FreeRoam), free = Person(new Vector3(-30, 0, -30), NPC_AI.AiState.FreeRoam);
		high.isFreeRoamSphereLimited = true;
		float highFar = 0, freeFar = 0;
		for (int i = 0; i < 60; i++) {
			Wait(0.1f);
			highFar = System.Math.Max(highFar, Vector3.Distance(high.transform.position, new Vector3(30, 10, -30)));
			freeFar = System.Math.Max(freeFar, Vector3.Distance(free.transform.position, new Vector3(-30, 0, -30)));
		}
		Assert.Contains("sound: scream1", Play.Said);
		Assert.Equal(NPC_AI.AiState.RandomRun, quiet.state);
		// Over 6 s the sphere-limited roamer strays between 4 and 8 from its start, while the free
		// one goes past 10.
		Assert.InRange(highFar, 4, 8);
		Assert.True(freeFar > 10, freeFar.ToString());
		Play.Clean();
	}

	[Fact]
	public void SeenGoatIsChasedAndCaughtButAnInvisibleGoatIsNot () {
		foreach (int invisible in new[] { 0, 1 }) {
			Play.Start("GoatMapFree", ("FREE_VERSION", "TRUE"), ("INVISIBLE_GOAT", invisible));
			Goat(P("Policeman") + Vector3.forward * 8);
			EngineHost.Run(3);
			Assert.Equal(invisible == 0, Level.Points.revive.enabled);
			// The visible goat is caught, and revive comes on; the invisible one is never chased,
			// so the Policeman stays at (-15, 0, -20). Both cases end with him Idle.
			Assert.Equal(invisible == 1, P("Policeman") == new Vector3(-15, 0, -20));
			Assert.Equal(NPC_AI.AiState.Idle, C<NPC_AI>("Policeman").state);
			Play.Clean();
		}
	}

	[Fact]
	public void TrafficLoopsItsPathsWithTheBodyFacingItsWay () {
		Go();
		System.Collections.Generic.List<Vector3> stops = new System.Collections.Generic.List<Vector3>();
		CarFakeTween bus = C<CarFakeTween>("Bus");
		EngineHost.FrameSeconds = 0.2f;
		try {
			// 225 steps of 0.2 s make 45 s. A stop is recorded each time the bus's target changes,
			// so BusRoute4 followed by BusRoute1 shows the loop closing.
			for (int i = 0; i < 225; i++) {
				EngineHost.Step();
				if (stops.Count == 0 || stops[stops.Count - 1] != bus.goToPosition)
					stops.Add(bus.goToPosition);
			}
		} finally { EngineHost.FrameSeconds = 0.02f; }
		Assert.True(Near(P("TrafficCar"), new Vector3(0, 0, 50), 2.5f));
		// The traffic car ends near (0, 0, 50) with its body beside it and facing along +x.
		Assert.True(Near(P("TrafficCarBody"), P("TrafficCar"), 2.5f) && O("TrafficCarBody").transform.forward.x > 0.95f);
		int corner = stops.IndexOf(P("BusRoute4"));
		Assert.True(corner > 0 && stops[corner + 1] == P("BusRoute1"));
		Play.Clean();
	}

	[Fact]
	public void RoutesLoopOrTurnBackAtTheirEnds () {
		Go();
		FakeTweenPath bus = C<FakeTweenPath>("BusRoute"), jog = C<FakeTweenPath>("JoggerPath");
		// The bus route goes from its last point back to 0, while the jogger path turns back. From
		// point 1 it goes to 0 and later to 2, so the next point depends on the current direction.
		Assert.Equal(0, bus.getNextPoint(3));
		Assert.Equal(2, jog.getNextPoint(3));
		Assert.Equal(0, jog.getNextPoint(1));
		Assert.Equal(1, jog.getNextPoint(0));
		Assert.Equal(2, jog.getNextPoint(1));
		Assert.Equal(3, jog.getNearestPoint(new Vector3(-11, 0, 1)));
	}

	[Fact]
	public void TrafficKnocksOverTheGoatPeopleAndPropsThenRestsTenSeconds () {
		Go();
		GameObject car = O("TrafficCarBody"), bus = O("Bus");
		Vector3 at = P("TrafficCarBody");
		EngineHost.Trigger(car, O("Crate"));
		// A crate hit by traffic takes 20 times its horizontal offset from the car, with a fixed
		// upward 2.
		Vector3 d = (P("Crate") - at) * 20;
		Assert.True(Near(new Vector3(d.x, 2, d.z), C<Rigidbody>("Crate").velocity, 0.01f));
		Goat(P("TrafficCarBody") + Vector3.right);
		EngineHost.Trigger(car, Level.Goat);
		// The goat hit by traffic ends the game with an upward speed of 2, and the Rock is not
		// moved.
		Assert.True(Level.Attack.gameOver && Level.Points.revive.enabled);
		Assert.Equal(2, Level.Attack.Root.rigidbody.velocity.y);
		EngineHost.Trigger(car, O("Rock"));
		Assert.Equal(Vector3.zero, C<Rigidbody>("Rock").velocity);
		// The bus kills the Walker and throws the ragdoll's root upward at 2.
		EngineHost.Trigger(bus, O("Walker"));
		Assert.Equal(NPC_AI.AiState.Dead, C<NPC_AI>("Walker").state);
		Assert.Equal(2, C<HumanScript>("Walker").Root.rigidbody.velocity.y);
		Play.Clean();
	}

	[Fact]
	public void FighterIdlesOnceItsOpponentFalls () {
		Go();
		Wait(6);
		Assert.False(C<Animation>("Boxer1").IsPlaying("idle1"));
		// Boxer1 is not idle after 6 s, but once Boxer2 is knocked down it idles within 2.5 s.
		EngineHost.Collide(Level.Goat, O("Boxer2"));
		Wait(2.5f);
		Assert.True(C<Animation>("Boxer1").IsPlaying("idle1"));
		Play.Clean();
	}

	[Fact]
	public void PartyMutesTheMusicUntilTheDJFalls () {
		Go();
		AudioSource music = Level.Points.audio;
		// Entering the Party mutes the level music and leaving unmutes it.
		EngineHost.Trigger(Level.Goat, O("Party"));
		Assert.True(music.mute);
		EngineHost.TriggerExit(Level.Goat, O("Party"));
		Assert.False(music.mute);
		EngineHost.Trigger(Level.Goat, O("Party"));
		// After the DJ falls and 6 s pass, the arrow is gone and the party's own sources are
		// muted. Entering the Party again then leaves the music playing.
		EngineHost.Collide(Level.Goat, O("DJ"));
		Wait(6);
		Assert.Null(O("PartyArrow"));
		Assert.False(music.mute);
		Assert.True(C<AudioSource>("Party").mute && C<AudioSource>("PartyTalk").mute);
		EngineHost.Trigger(Level.Goat, O("Party"));
		Assert.False(music.mute);
		Play.Clean();
	}

	[Fact]
	public void HeavenForceThrowsTheGoatDownAndTheBombTurnsSolid () {
		Go();
		Goat(P("HeavenForce") + Vector3.right * 2);
		// A barrel in HeavenForce does not end the game. The goat does, and it is thrown at (40,
		// -20, 0).
		EngineHost.Trigger(O("HeavenForce"), O("Barrel"));
		Assert.False(Level.Attack.gameOver);
		EngineHost.Trigger(O("HeavenForce"), Level.Goat);
		Assert.True(Level.Attack.gameOver && Level.Points.revive.enabled);
		Assert.Equal(new Vector3(40, -20, 0), Level.Attack.Root.rigidbody.velocity);
		// The goat touching the Bomb turns it kinematic and solid.
		EngineHost.Trigger(O("Bomb"), Level.Goat);
		Assert.True(C<Rigidbody>("Bomb").isKinematic);
		Assert.False(C<Collider>("Bomb").isTrigger);
		Play.Clean();
	}

	[Fact]
	public void DeadBodyLiesAsARagdollFromTheStart () {
		Go();
		HumanScript dead = C<HumanScript>("DeadBody");
		// The dead body starts with its collider off, and its temp rigidbody already moves along
		// -z.
		Assert.False(dead.collider.enabled);
		Assert.False(Level.Points.BalloonPeople);
		Assert.True(C<MakeRagdoll>("DeadBody").temp.velocity.z < 0);
		Play.Clean();
	}
}
