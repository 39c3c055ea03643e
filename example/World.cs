// Builds the gameplay scene's world around the goat and HUD of Level: vehicles, people, pickups, props, traffic and the level extras.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The four static fields are set during Build and read by the builders it calls, so no builder
/// works before Build has run. Level must already hold the goat, camera and point controller. vc is
/// filled in by Vehicles.
/// </summary>
public static class World {
	static GameObject goat;
	static Camera cam;
	static PointController pc;
	static VehicleController vc;

	/// <summary>
	/// The three Level references are read before any builder runs, because Vehicles, People, Props
	/// and Stalker all use them. name is compared exactly: "level4" adds Stalker and "GoatMapFree"
	/// adds Fence. Any other name builds only the common set.
	/// </summary>
	public static void Build (string name) {
		goat = Level.Goat;
		cam = Level.Camera;
		pc = Level.Points;
		Vehicles();
		People();
		Pickups();
		Props();
		Traffic();
		if (name == "level4")
			Stalker();
		if (name == "GoatMapFree")
			Fence();
	}

	// --- helpers: an object at a world position, a child point, a body, a box, sounds, clips, a drawn part, a pickup ---

	static GameObject Obj (string name, Vector3 pos, GameObject parent = null) {
		// The new object starts at the scene root. Parenting comes before the position is set, and
		// transform.position is in world space, so the object ends at pos whatever the parent's
		// placement.
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.position = pos;
		return go;
	}

	/// <summary>
	/// The offset is added along world axes and is not turned by the parent's rotation. For
	/// example, a parent at (10,0,10) with offset (0,3,-7) gives a child at (10,3,3).
	/// </summary>
	static Transform Point (GameObject parent, string name, Vector3 offset) {
		return Obj(name, parent.transform.position + offset, parent).transform;
	}

	static Rigidbody Body (GameObject go, bool kinematic) {
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.isKinematic = kinematic;
		return rb;
	}

	/// <summary>
	/// size is applied to all three axes, so a size of 2 gives a 2×2×2 box. With no size given it
	/// is a unit cube.
	/// </summary>
	static BoxCollider Box (GameObject go, bool trigger, float size = 1) {
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.isTrigger = trigger;
		b.size = Vector3.one * size;
		return b;
	}

	static AudioClip Clip (string name) { return new AudioClip(name); }

	// A looping source; quiet: muted (the scripts unmute it) or, with play false, waiting for the script's Play.
	static AudioSource Sound (GameObject go, string clip, bool quiet = false, bool play = true) {
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = Clip(clip);
		a.loop = true;
		a.mute = quiet;
		a.playOnAwake = play;
		return a;
	}

	/// <summary>
	/// Every name becomes a clip under that same name, and the first one is the default clip. With
	/// no names, clips[0] throws IndexOutOfRangeException.
	/// </summary>
	static Animation Anim (GameObject go, params string[] clips) {
		Animation a = go.AddComponent<Animation>();
		foreach (string c in clips)
			a.AddClip(new AnimationClip(c), c);
		a.clip = a.GetClip(clips[0]);
		return a;
	}

	/// <summary>
	/// The renderer sits on a new child at the parent's own position, and the call returns the
	/// renderer rather than the child object.
	/// </summary>
	static T Shape<T> (GameObject parent, string name) where T : Renderer {
		return Obj(name, parent.transform.position, parent).AddComponent<T>();
	}

	// A trigger pickup that sends function to target (itself when null) on touch; on the Ignore Raycast layer, as the camera's wall ray passes it.
	static Collectibles Pickup (GameObject go, GameObject target, string function, bool noSound) {
		go.layer = 2;
		Box(go, true);
		Collectibles c = go.AddComponent<Collectibles>();
		c.customMethod = true;
		c.target = target;
		c.functionName = function;
		c.NO_SOUND = noSound;
		c.soundOnCollision = PointController.materialType.metal;
		return c;
	}

	/// <summary>
	/// The controller is built first so that each vehicle script can be handed vc. The scripts are
	/// then collected into vc.vehicles in a fixed order.
	/// </summary>
	static void Vehicles () {
		GameObject v = Obj("VehicleController", Vector3.zero);
		vc = v.AddComponent<VehicleController>();
		vc.goat = goat;
		vc.cameraTransform = cam.transform;
		// Both buttons name a method that EasyButton calls on the VehicleController object itself:
		// "enterOrExit" for entering and leaving, "fire" for firing.
		vc.EnterVehicle = Button(v, "EnterVehicle", "enterOrExit");
		vc.EnterVehicle.gameObject.AddComponent<ButtonPulse>();
		vc.FireButton = Button(v, "FireButton", "fire");
		vc.MainJoystick = Stick(v, "VehicleStick");
		vc.MainJoystick.gameObject.AddComponent<SendJoystickToParent>().VC = vc;
		vc.ThrottleJoystick = Stick(v, "ThrottleStick");
		vc.ThrottleJoystick.gameObject.AddComponent<SendJoystickThrottleToParent>().VC = vc;

		GameObject car = Obj("Car", new Vector3(10, 0, 10));
		car.tag = "car";
		Body(car, false); Box(car, false, 2); Sound(car, "engine", true);
		car.AddComponent<PlaySoundsOnCollision>();
		CarScript cs = car.AddComponent<CarScript>();
		cs.VC = vc;
		cs.GoatDriver = Shape<SkinnedMeshRenderer>(car, "CarDriver");
		cs.startEngine = Clip("car_start"); cs.engineSound = Clip("engine"); cs.carExplosion = Clip("car_explosion");
		cs.GearRatio = new float[] { 150, 100, 70, 50 };
		Seats(car, out cs.CameraPosition, out cs.LookPosition, out cs.ShortPosition);

		GameObject cool = Obj("CoolCar", new Vector3(-10, 0, 10));
		Body(cool, false); Box(cool, false, 2); Sound(cool, "engine", false, false);
		CoolCarScript cc = cool.AddComponent<CoolCarScript>();
		cc.VC = vc;
		cc.GoatDriver = Shape<SkinnedMeshRenderer>(cool, "CoolCarDriver");
		cc.startEngine = Clip("car_start"); cc.carExplosion = Clip("car_explosion");
		cc.GearRatio = new float[] { 150, 100, 70, 50 };
		cc.CarBodyType = ChooseCarBody.CarBodyType.Jeep;
		Seats(cool, out cc.CameraPosition, out cc.LookPosition, out cc.ShortPosition);
		// The drivable body waits parked below the map; CoolCarScript swaps it in for the ride.
		GameObject drive = Obj("CoolCarBody", new Vector3(0, -500, 0));
		// Layer 12 is shared by the jeep body, the helicopter and the catapult.
		drive.layer = 12;
		drive.tag = "car";
		// The body is kinematic, so it stays parked below the map until a script changes it.
		Body(drive, true);
		Box(drive, false, 2);
		drive.AddComponent<vehicleType>().type = vehicleType.VehicleKind.Car;
		drive.AddComponent<PlaySoundsOnCollision>();
		ChooseCarBody body = drive.AddComponent<ChooseCarBody>();
		// The two extra colliders are child unit boxes at the body's origin.
		body.BodyColliders = new Collider[] { Box(Obj("BodyCollider1", drive.transform.position, drive), false), Box(Obj("BodyCollider2", drive.transform.position, drive), false) };
		body.JeepBody = new Renderer[3];
		body.JeepWheels = new Renderer[4];
		// The loop runs four times. Wheels are filled for i 0 to 3, and bodies only for i 0 to 2.
		// The result is JeepBody1-3 and JeepWheel1-4, which exactly fill arrays of length 3 and 4.
		for (int i = 0; i < 4; i++) {
			if (i < 3)
				body.JeepBody[i] = Shape<MeshRenderer>(drive, "JeepBody" + (i + 1));
			body.JeepWheels[i] = Shape<MeshRenderer>(drive, "JeepWheel" + (i + 1));
		}
		cc.CoolCar = drive.transform;
		cc.COM = Point(drive, "CoolCarCOM", Vector3.up * 0.5f);
		cc.carControll = drive.AddComponent<CarControl>();
		// While disabled, CarControl.controllVehicleMain returns at once, so the jeep body ignores
		// the stick until CoolCarScript enables it.
		cc.carControll.enabled = false;
		cc.cameraFollow = cam.gameObject.AddComponent<CamSmoothFollow>();
		// The follow component is added to the main camera but disabled, so its LateUpdate does
		// not run. It is given no target here, and its LateUpdate returns early while target is
		// null.
		cc.cameraFollow.enabled = false;

		GameObject heli = Obj("Helicopter", new Vector3(0, 0, 30));
		heli.layer = 12;
		Sound(heli, "rotor", true);
		heli.AddComponent<vehicleType>().type = vehicleType.VehicleKind.Helicopter;
		heli.AddComponent<PlaySoundsOnCollision>();
		Box(heli, false, 3);
		HelicopterScript hs = heli.AddComponent<HelicopterScript>();
		// The helicopter's own rigidbody is created here, handed to the script and given a mass of
		// 100.
		hs.Helicopter = Body(heli, false);
		hs.Helicopter.mass = 100;
		hs.startEngine = Clip("helicopter_start"); hs.helicopterExplosion = Clip("helicopter_explosion");
		hs.BigRotor = Point(heli, "BigRotor", Vector3.up * 1.5f);
		hs.BackRotot = Point(heli, "BackRotor", Vector3.back * 3);
		Seats(heli, out hs.CameraPosition, out hs.LookPosition, out hs.ShortPosition);
		heli.AddComponent<HelicopterCollision>().VC = vc;

		GameObject cat = Obj("Catapult", new Vector3(20, 0, -10));
		cat.layer = 12;
		cat.AddComponent<vehicleType>().type = vehicleType.VehicleKind.Catapult;
		Box(cat, false, 2);
		// "Load" is listed first, so it becomes the catapult's default clip.
		Anim(cat, "Load", "Fire");
		Catapult cp = cat.AddComponent<Catapult>();
		cp.GoatCatapulter = Shape<SkinnedMeshRenderer>(cat, "CatapultGoat");
		cp.MainGoat = goat.transform;
		cp.firePoint = Point(cat, "FirePoint", new Vector3(0, 3, 1));
		cp.shotSound = Clip("catapult_shot");
		Seats(cat, out cp.CameraPosition, out cp.LookPosition, out cp.ShortPosition);

		// The order is car, cool car, helicopter, catapult.
		vc.vehicles = new MonoBehaviour[] { cs, cc, hs, cp };

		// The garage switches the camera to the vehicle's short point inside (CameraTrigger).
		Box(Obj("Garage", new Vector3(-10, 0, 20)), true, 6).gameObject.AddComponent<CameraTrigger>().car = cc;
	}

	// The vehicle controls sit under the VehicleController: buttons send to it, sticks to their own Send* script.
	static EasyButton Button (GameObject v, string name, string method) {
		// Each button is a child at the world origin and reports to v, the VehicleController
		// object.
		EasyButton b = Obj(name, Vector3.zero, v).AddComponent<EasyButton>();
		b.receiverGameObject = v;
		b.receiverFunction = method;
		return b;
	}

	/// <summary>
	/// The stick reports to its own object, which is where Vehicles adds the SendJoystick script
	/// that passes the input on to vc.
	/// </summary>
	static EasyJoystick Stick (GameObject v, string name) {
		EasyJoystick j = Obj(name, Vector3.zero, v).AddComponent<EasyJoystick>();
		j.receiverGameObject = j.gameObject;
		return j;
	}

	/// <summary>
	/// The three points use world-axis offsets. For the car at (10,0,10) this gives camera
	/// (10,3,3), look (10,1,12) and short (10,2,7), named CarCamera, CarLook and CarShort.
	/// </summary>
	static void Seats (GameObject v, out Transform camera, out Transform look, out Transform shortPoint) {
		camera = Point(v, v.name + "Camera", new Vector3(0, 3, -7));
		look = Point(v, v.name + "Look", new Vector3(0, 1, 2));
		shortPoint = Point(v, v.name + "Short", new Vector3(0, 2, -3));
	}

	/// <summary>
	/// Each human gets layer 10, a 1.8 box and a non-kinematic body. firstClip is its default
	/// animation. Eleven bone children are added, each with its own small box on the same layer.
	/// </summary>
	static HumanScript Human (string name, Vector3 pos, string firstClip) {
		GameObject go = Obj(name, pos);
		go.layer = 10;
		Body(go, false);
		Box(go, false, 1.8f);
		Anim(go, firstClip, "idle1", "walk", "run_panik", "run");
		HumanScript h = go.AddComponent<HumanScript>();
		// Each human is worth 10 points; DeadBody lowers this to 0 further down.
		h.PointsForMess = 10;
		h.killAfter = 20;
		h.soundOnCollision = PointController.materialType.human;
		h.Root = Bone(go, "Root"); h.Spine = Bone(go, "Spine"); h.Head = Bone(go, "Head");
		h.LeftArm = Bone(go, "LeftArm"); h.LeftForeArm = Bone(go, "LeftForeArm");
		h.RightArm = Bone(go, "RightArm"); h.RightForeArm = Bone(go, "RightForeArm");
		h.LeftCalf = Bone(go, "LeftCalf"); h.LeftHorseLink = Bone(go, "LeftHorseLink");
		h.RightCalf = Bone(go, "RightCalf"); h.RightHorseLink = Bone(go, "RightHorseLink");
		return h;
	}

	static GameObject Bone (GameObject human, string name) {
		GameObject b = Obj(name, human.transform.position, human);
		b.layer = human.layer;
		Box(b, false, 0.3f);
		return b;
	}

	/// <summary>
	/// A LayerMask value of 1 has only bit 0 set, so the chase mask covers only layer 0.
	/// </summary>
	static NPC_AI Ai (HumanScript h, NPC_AI.AiState state) {
		NPC_AI ai = h.gameObject.AddComponent<NPC_AI>();
		ai.state = state;
		ai.screamAudio = new AudioClip[] { Clip("scream1"), Clip("scream2") };
		ai.chasingMask.value = 1;
		return ai;
	}

	static void People () {
		NPC_AI farmer = Ai(Human("Farmer", new Vector3(15, 0, -15), "walk"), NPC_AI.AiState.FreeRoam);
		farmer.isFreeRoamSphereLimited = true;
		farmer.runningAwayEnabled = farmer.runningAwayCheckEnabled = farmer.stopCheckEnabled = true;
		// The basket collider is a child of the farmer and is created disabled.
		farmer.cargo = Box(Obj("Basket", new Vector3(15, 1, -15), farmer.gameObject), false);
		farmer.cargo.enabled = false;

		NPC_AI cop = Ai(Human("Policeman", new Vector3(-15, 0, -20), "idle1"), NPC_AI.AiState.Idle);
		cop.chasingEnabled = cop.chasingCheckEnabled = cop.stopCheckEnabled = true;
		// On a catch, the policeman names "GameOver" to be called on the PointController's object.
		cop.catchReceiver = pc.gameObject;
		cop.catchFunctionName = "GameOver";

		HumanScript walker = Human("Walker", new Vector3(0, 0, -20), "walk");
		walker.soundOnCollision = PointController.materialType.woman;
		iTweenPath path = walker.gameObject.AddComponent<iTweenPath>();
		// The link between this path and the walker's AI is only the string "WalkerPath", so the
		// two names must match.
		path.pathName = "WalkerPath";
		path.nodes = new List<Vector3> { new Vector3(0, 0, -20), new Vector3(10, 0, -20), new Vector3(10, 0, -30), new Vector3(0, 0, -30) };
		Ai(walker, NPC_AI.AiState.Tween).PATH_NAME = "WalkerPath";

		// A non-looping route from (-20,0,0) runs through (-20,0,10), (-10,0,10) and (-10,0,0).
		Ai(Human("Jogger", new Vector3(-20, 0, 0), "walk"), NPC_AI.AiState.FakeTween).fakePath = Route("JoggerPath", new Vector3(-20, 0, 0), false);

		NPC_AI follower = Ai(Human("Follower", new Vector3(3, 0, 3), "walk"), NPC_AI.AiState.Follow);
		follower.followObject = goat.transform;
		follower.randomFollow = true;

		HumanScript axe = Human("Lumberjack", new Vector3(15, 0, 0), "attack_axe");
		Sound(axe.gameObject, "axe", false, false);
		axe.No_NPC_Cargo = Box(Obj("Axe", new Vector3(15, 1, 0), axe.gameObject), false);
		axe.No_NPC_Cargo.enabled = false;

		// Each boxer's Fight is pointed at the other's root BoxCollider. GetComponent searches
		// only that object, not its bone children.
		HumanScript a = Human("Boxer1", new Vector3(25, 0, 5), "fight"), b = Human("Boxer2", new Vector3(26, 0, 5), "fight");
		a.gameObject.AddComponent<Fight>().opponent_fighter = b.GetComponent<BoxCollider>();
		b.gameObject.AddComponent<Fight>().opponent_fighter = a.GetComponent<BoxCollider>();

		HumanScript dj = Human("DJ", new Vector3(-30, 0, -30), "dance");
		GameObject party = Obj("Party", new Vector3(-30, 0, -30));
		// The party area is a 12-unit trigger box with looping music; a child plays the talk loop.
		Box(party, true, 12);
		Sound(party, "party_music");
		PartySoundController ps = party.AddComponent<PartySoundController>();
		ps.party_talk = Obj("PartyTalk", party.transform.position, party);
		Sound(ps.party_talk, "party_talk");
		ps.arrow_object = Obj("PartyArrow", new Vector3(-30, 5, -30));
		ps.DJ = dj.GetComponent<BoxCollider>();

		HumanScript dead = Human("DeadBody", new Vector3(-15, 0, 25), "idle1");
		dead.PointsForMess = 0;
		// The ragdoll gets a new non-kinematic rigidbody on the Spine bone, not on the root.
		dead.gameObject.AddComponent<MakeRagdoll>().temp = Body(dead.Spine, false);
	}

	// A FakeTweenPath through the corners of a square of side 10 from start, points named <name>1..4.
	static FakeTweenPath Route (string name, Vector3 start, bool loop) {
		// Each name uses the count before the point is added, so the points are numbered 1 to 4.
		// For BusRoute from (40,0,0) the points are BusRoute1 (40,0,0), BusRoute2 (40,0,10),
		// BusRoute3 (50,0,10) and BusRoute4 (50,0,0).
		GameObject go = Obj(name, start);
		FakeTweenPath f = go.AddComponent<FakeTweenPath>();
		f.loop = loop;
		f.tweenPoints = new List<Transform>();
		foreach (Vector3 corner in new Vector3[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, 0) })
			f.tweenPoints.Add(Point(go, name + (f.tweenPoints.Count + 1), corner));
		return f;
	}

	static GameObject Gem (string name, Vector3 pos) {
		GameObject g = Obj(name, pos);
		GemScript gs = g.AddComponent<GemScript>();
		gs.GemSound = Clip("gem");
		// The gem sends "addGem" to itself and uses the noSound flag.
		Pickup(g, null, "addGem", true);
		return g;
	}

	static void Pickups () {
		int[] worth = { 10, 20, 50, 100 };
		for (int i = 0; i < worth.Length; i++) {
			// Coins sit 3 units apart, from Gold10 at (3,0,5) to Gold100 at (12,0,5).
			GameObject g = Obj("Gold" + worth[i], new Vector3(3 + 3 * i, 0, 5));
			Shape<MeshRenderer>(g, "Coin");
			// The cast gives the GoldValue whose number is the index i, from 0 to 3, not the worth
			// itself.
			g.AddComponent<GoldScript>().value = (GoldScript.GoldValue)i;
			Pickup(g, null, "addGold", false);
		}
		Gem("Gem", new Vector3(0, 0, 8));
		GameObject spawner = Obj("GemSpawner", new Vector3(30, 0, 30));
		GemSpawner sp = spawner.AddComponent<GemSpawner>();
		// The gem made here is built at the origin just to serve as the spawner's gemObject. It is
		// passed through EngineHost.MakeAsset first.
		sp.gemObject = EngineHost.MakeAsset(Gem("SpawnedGem", Vector3.zero));
		sp.spawnPoints = new List<Transform> { Point(spawner, "GemSpot1", Vector3.zero), Point(spawner, "GemSpot2", Vector3.right * 5), Point(spawner, "GemSpot3", Vector3.forward * 5) };

		GameObject gun = Obj("GravityGunPickup", new Vector3(-3, 0, 5));
		// This pickup targets the goat, so touching it calls "pickUp" on the goat.
		Pickup(gun, goat, "pickUp", true);
		GameObject trail = Obj("GravityGunTrail", gun.transform.position, gun);
		trail.AddComponent<TrailRenderer>();
		trail.AddComponent<GravityGunCollectible>().TrailColor = Color.green;
	}

	static void Prop (string name, Vector3 pos, int layer, string tag, PointController.materialType sound) {
		GameObject go = Obj(name, pos);
		go.layer = layer;
		go.tag = tag;
		Body(go, false);
		// Layer 17 props get a 3-unit box and the rest a unit box. Layer 0 props give 5 points and
		// the others 20. So the Barrel is worth 5 in a unit box, and the Elephant is worth 20 in a
		// 3-unit box.
		Box(go, false, layer == 17 ? 3 : 1);
		Points p = go.AddComponent<Points>();
		p.PointsForMess = layer == 0 ? 5 : 20;
		p.soundOnCollision = sound;
	}

	static void Props () {
		Prop("Barrel", new Vector3(2, 0, 12), 0, "Untagged", PointController.materialType.barrel);
		Prop("Crate", new Vector3(-2, 0, 12), 16, "Untagged", PointController.materialType.wood);
		Prop("Rock", new Vector3(6, 0, 14), 20, "Untagged", PointController.materialType.stone);
		Prop("Elephant", new Vector3(-8, 0, -8), 17, "elephant", PointController.materialType.elephant);
		Prop("Balloon", new Vector3(8, 2, -8), 0, "balloon", PointController.materialType.wood);
		// These three objects have colliders but no rigidbody, so they stay put. Only their tags
		// tell them apart.
		Box(Obj("House", new Vector3(0, 0, 40)), false, 10).gameObject.tag = "indestructible";
		Box(Obj("InvisibleWall", new Vector3(60, 0, 0)), false, 10).gameObject.tag = "invisibleWall";
		Box(Obj("Ladder", new Vector3(0, 0, 35)), false, 2).gameObject.tag = "ladder";

		Box(Obj("HeavenForce", new Vector3(0, 20, -40)), true, 5).gameObject.AddComponent<HeavenForce>();
		GameObject bomb = Obj("Bomb", new Vector3(-20, 5, 20));
		Box(bomb, true);
		// The bomb's trigger box sits on a non-kinematic body.
		bomb.AddComponent<BombScript>().Bomb = Body(bomb, false);

		FollowCamera fc = Obj("MinimapCamera", new Vector3(0, 30, -10)).AddComponent<FollowCamera>();
		fc.target = goat;
		fc.damping = 2;
		// The shadow starts at the goat's position and is given the goat to follow.
		Obj("GoatShadow", goat.transform.position).AddComponent<FollowPoint>().target = goat.transform;
		Obj("Billboard", new Vector3(0, 5, 20)).AddComponent<LookAtCamera>().target = cam.gameObject;
		GameObject torus = Obj("Torus", new Vector3(12, 1, -12));
		torus.AddComponent<MeshRenderer>();
		torus.AddComponent<TorusColor>();
		// destroyOnTouch is false, so the torus stays in place and can change colour on every
		// touch.
		Pickup(torus, null, "changeColor", true).destroyOnTouch = false;
	}

	static void Traffic () {
		iTweenPath road = Obj("TrafficPath", Vector3.zero).AddComponent<iTweenPath>();
		road.pathName = "TrafficPath";
		// The fifth node repeats the first, which closes the square loop of side 100.
		road.nodes = new List<Vector3> { new Vector3(-50, 0, 50), new Vector3(50, 0, 50), new Vector3(50, 0, -50), new Vector3(-50, 0, -50), new Vector3(-50, 0, 50) };
		GameObject mover = Obj("TrafficCar", road.nodes[0]);
		CarTween ct = mover.AddComponent<CarTween>();
		ct.car_path = "TrafficPath";
		ct.lap_time = 40;
		// The visible traffic body is a separate object; CarRotation makes it follow the moving
		// tween object.
		GameObject body = Obj("TrafficCarBody", road.nodes[0]);
		body.AddComponent<CarRotation>().followTransform = mover.transform;
		Knocks(body, true);

		GameObject bus = Obj("Bus", new Vector3(40, 0, 0));
		CarFakeTween ft = bus.AddComponent<CarFakeTween>();
		ft.fakePath = Route("BusRoute", new Vector3(40, 0, 0), true);
		// Unlike the jogger's route, the bus route loops.
		ft.speed = 8;
		Knocks(bus, false);
	}

	// A traffic body: a kinematic trigger that knocks over what it meets (CartweenCollision).
	static void Knocks (GameObject go, bool kinematic) {
		go.tag = "car";
		Body(go, kinematic);
		Box(go, true, 2);
		go.AddComponent<CartweenCollision>();
	}

	// level4: the ground, the eight pages, the stalker with its noise overlay and death camera, the creature.
	static void Stalker () {
		// The ground the creature's downward ray looks for by name; tagged as ground for the goat.
		BoxCollider terrain = Box(Obj("Terrain", new Vector3(0, -0.5f, 0)), false);
		// The ground is 400×1×400 and centred at y -0.5, so its top face lies at y 0.
		terrain.size = new Vector3(400, 1, 400);
		terrain.gameObject.tag = "noDmg";

		GameObject sc = Obj("SlenderController", Vector3.zero);
		SlenderController s = sc.AddComponent<SlenderController>();
		s.boomSound = Clip("boom"); s.bamSound = Clip("bam"); s.comingSound = Clip("coming");
		s.preDieSound = Clip("pre_die"); s.pageSound = Clip("page"); s.dieSound = Clip("die");
		s.mainCamera = cam;
		GameObject death = Obj("DeathCamera", new Vector3(0, 2, 0));
		s.deathCamera = death.AddComponent<Camera>();
		// The death camera's object is built inactive, so only the main camera renders until it is
		// switched on.
		death.SetActive(false);
		s.controls = Level.Controls;
		// GameObject.Find only returns an active object with that exact name when Build runs;
		// otherwise joystick is null.
		s.joystick = GameObject.Find("joystick");
		s.revive = pc.revive.gameObject;
		// Both panels are the parents of the point controller's text and gold labels.
		s.panel = pc.mainText.transform.parent.gameObject;
		s.panel2 = pc.CurrentGold.transform.parent.gameObject;
		s.missionController = Level.Missions.gameObject;
		s.pagesLabel = Obj("PagesLabel", Vector3.zero, Level.Hud).AddComponent<UILabel>();

		GameObject slender = Obj("Slender", new Vector3(0, 0, 50));
		RandomMove rm = slender.AddComponent<RandomMove>();
		rm.player = cam.gameObject;
		rm.slenderController = s;
		rm.noiseTexture = Obj("Noise", Vector3.zero, Level.Hud).AddComponent<UITexture>();
		rm.noiseTexture.mainTexture = new Texture2D("noise");

		for (int i = 1; i <= 8; i++) {
			// Rotating forward by i×45° around Y places eight pages on a ring of radius 30. Page2
			// lands at (30,0,0), Page8 at (0,0,30), and Page1 at about (21.2,0,21.2).
			GameObject page = Obj("Page" + i, Quaternion.Euler(0, i * 45, 0) * Vector3.forward * 30);
			Box(page, true);
			PageScript p = page.AddComponent<PageScript>();
			p.randomMoveComponent = rm;
			p.slenderController = s;
		}

		GameObject creature = Obj("Creature", new Vector3(40, 0, 40));
		creature.layer = 13;
		Body(creature, false);
		Box(creature, false, 2);
		creature.AddComponent<MeshRenderer>();
		NPCMovement n = creature.AddComponent<NPCMovement>();
		n.target = goat.transform;
		n.targetCamera = cam;
		// Shift binds tighter than |, so the mask is 1 + 256 = 257, which covers layers 0 and 8.
		n.mask.value = 1 | 1 << 8;
		n.enemySightedSound = Clip("enemy_sighted");
	}

	// GoatMapFree: the fence that shows the full-version text and button for 3 s.
	static void Fence () {
		GameObject buy = Obj("FullVersionBuy", Vector3.zero);
		FullVersionBuy f = buy.AddComponent<FullVersionBuy>();
		f.fullButton = Obj("FullVersionButton", Vector3.zero);
		// Tapping the button sends "buy" to the FullVersionBuy object.
		TapTarget t = f.fullButton.AddComponent<TapTarget>();
		t.target = buy;
		t.method = "buy";
		f.fullButton.AddComponent<UILabel>().text = "Full Version";
		// The button starts hidden, and the text says "Full Version".
		f.fullButton.SetActive(false);
		GameObject fence = Obj("FreeFence", new Vector3(0, 0, -60));
		fence.tag = "freeCollider";
		Box(fence, false, 10);
		// The fence's FreeCollider holds the object that has FullVersionBuy on it.
		fence.AddComponent<FreeCollider>().fullVersionBuy = buy;
		// PointController removes the fence when the saved version is the full one.
		pc.FreeFenceNColliders = fence;
	}
}
