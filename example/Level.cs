// The engine's scene file for the gameplay levels (GoatMap, GoatMapFree, level2, level3, level4): the HUD with
// PointController, the goat with its camera and ragdoll, the touch controls and the missions; World.Build adds the world.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a gameplay scene entirely in code and publishes its main pieces in static fields; each
/// Build overwrites them, so they refer to the level built last, and the private builders below
/// read them, which fixes their order.
/// </summary>
public static class Level {
	/// <summary>
	/// Parks the gem shop out of view: Program.Visible treats anything more than 1000 units from
	/// the origin on x or y as off screen, so y = 3000 counts as hidden.
	/// </summary>
	static readonly Vector3 Away = new Vector3(0, 3000, 0);

	public static PointController Points;
	public static MissionController Missions;
	public static GameObject Goat, Hud, Controls;
	public static Attack Attack;
	public static Camera Camera;

	/// <summary>
	/// The name picks the level: BuildHud compares it with "GoatMapFree" to set the free flag, and
	/// World.Build receives it unchanged.
	/// </summary>
	public static void Build (string name) {
		// PointController comes first: its Start reads the saved mode before the goat's Start asks for it.
		Points = Obj("PointController", null).AddComponent<PointController>();
		Hud = Obj("HUD", null);
		Controls = Obj("Controls", Hud.transform);
		// BuildHud finds this object again by the name "joystick" through GameObject.Find, so both
		// the name and its creation before BuildHud must stay.
		EasyTouch touch = Obj("joystick", null).AddComponent<EasyTouch>();
		// Touches on the stick, the buttons and the pause button do not turn the camera.
		touch.reservedAreas.Add(new Rect(0, 0, Screen.width * 0.4f, Screen.height * 0.5f));
		// The sizes are read from Screen once, at build time. On a 1000 × 600 screen the first
		// area covers x 0–400, y 0–300, this one x 700–1000, y 0–300, and the next x 850–1000, y
		// 510–600, the top-right corner.
		touch.reservedAreas.Add(new Rect(Screen.width * 0.7f, 0, Screen.width * 0.3f, Screen.height * 0.5f));
		touch.reservedAreas.Add(new Rect(Screen.width * 0.85f, Screen.height * 0.85f, Screen.width * 0.15f, Screen.height * 0.15f));
		// BuildHud reads Goat, Attack and Attack.gravityGun, which only BuildGoat sets, and
		// BuildMissions reads Points; any other order leaves those null.
		BuildGoat();
		BuildHud(name);
		BuildMissions();
		SocialController social = Obj("SocialSender", null).AddComponent<SocialController>();
		social.TA = social.gameObject.AddComponent<TwitterAndroid>();
		World.Build(name);
		// Looked up after World.Build, the last step that can add objects; FindObjectOfType gives
		// null when the level has no VehicleController, and VC then stays null.
		Points.VC = (VehicleController)Object.FindObjectOfType(typeof(VehicleController));
	}

	// --- helpers ---

	static GameObject Obj (string name, Transform parent, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Shortcut for a fresh named object holding one new component of type T.
	/// </summary>
	static T Add<T> (string name, Transform parent) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	static UILabel Label (string name, Transform parent, string text) {
		UILabel l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	/// <summary>An NGUI button (sprite, collider, the message a tap sends); off: its collider starts switched off.</summary>
	static GameObject Button (string name, Transform parent, Component receiver, string method, bool off = false) {
		return Tap(Obj(name, parent), receiver, method, off);
	}

	/// <summary>
	/// Turns an existing object into a tappable button: its sprite takes the object's own name, and
	/// its TapTarget stores the receiver's GameObject and the message that Program.Tap sends with
	/// SendMessage. Setting off only disables the collider, and Program.Tappable rejects the button
	/// until a script enables it again.
	/// </summary>
	static GameObject Tap (GameObject go, Component receiver, string method, bool off = false) {
		go.AddComponent<UISprite>().spriteName = go.name;
		go.AddComponent<BoxCollider>().enabled = !off;
		TapTarget t = go.AddComponent<TapTarget>();
		t.target = receiver.gameObject;
		t.method = method;
		return go;
	}

	/// <summary>
	/// An on-screen EasyButton wired by receiver object and function name; the press command fires
	/// it only while enabled, enable and isActivated all hold.
	/// </summary>
	static EasyButton Easy (string name, Transform parent, Component receiver, string method) {
		EasyButton b = Add<EasyButton>(name, parent);
		b.receiverGameObject = receiver.gameObject;
		b.receiverFunction = method;
		return b;
	}

	/// <summary>
	/// Makes n clips numbered from 1: Clips("wood", 3) gives wood1, wood2 and wood3, and n = 0
	/// gives an empty array.
	/// </summary>
	static AudioClip[] Clips (string name, int n) {
		AudioClip[] clips = new AudioClip[n];
		for (int i = 0; i < n; i++)
			clips[i] = new AudioClip(name + (i + 1));
		return clips;
	}

	static AudioSource Sound (GameObject go, string clip, bool playOnAwake) {
		AudioSource a = go.AddComponent<AudioSource>();
		// A null clip name leaves the source with no clip, which is how the goat's own source is
		// made.
		a.clip = clip == null ? null : new AudioClip(clip);
		a.playOnAwake = playOnAwake;
		return a;
	}

	/// <summary>
	/// Makes a ragdoll part at (0, y, z) under its parent, with its own Rigidbody and a 0.2 cube
	/// collider, on layer 8 like the goat, the layer the gravity gun's mask leaves out.
	/// </summary>
	static GameObject Bone (string name, Transform parent, float y, float z) {
		GameObject b = Obj(name, parent, 0, y, z);
		b.layer = 8;
		b.AddComponent<Rigidbody>();
		b.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
		return b;
	}

	// --- the goat ---

	static void BuildGoat () {
		// The goat sits under a root that giant and mini goats scale; camera and follow points stay outside it.
		Goat = Obj("GOAT", Obj("GoatRoot", null).transform);
		Goat.tag = "Player";
		// Layer 8 is the layer the gravity gun's mask ~(1 << 8) excludes, so the gun never picks
		// up the goat or its bones.
		Goat.layer = 8;
		Rigidbody body = Goat.AddComponent<Rigidbody>();
		// Rotation is frozen, so collisions push the body but never tip it over.
		body.freezeRotation = true;
		BoxCollider box = Goat.AddComponent<BoxCollider>();
		box.size = new Vector3(0.5f, 0.8f, 1f);
		// The box is 0.8 tall and centred 0.4 up, so its bottom (0.4 − 0.4 = 0) sits at the goat's
		// origin.
		box.center = new Vector3(0, 0.4f, 0);
		Goat.AddComponent<SkinnedMeshRenderer>().material = new Material("goat");
		// The colour script gets two materials: the normal one and an invisible variant.
		Goat.AddComponent<SetColorFromPrefs>().materialz = new Material[] { new Material("goat"), new Material("goat invisible") };
		Animation anim = Goat.AddComponent<Animation>();
		foreach (string clip in new string[] { "idleBreathe", "walk", "run", "runFuckedUp", "ramAttack" })
			anim.AddClip(new AnimationClip(clip), clip);
		anim.clip = anim.GetClip("idleBreathe");
		Sound(Goat, null, false);

		Attack = Goat.AddComponent<Attack>();
		Attack a = Attack;
		a.goatSounds = Clips("goat", 3);
		a.goatDeathSounds = Clips("goat death", 2);
		a.walkSounds = Clips("walk", 2);
		a.runSounds = Clips("run", 2);
		Transform t = Goat.transform;
		// The root bone starts 0.4 up, level with the collider centre; spine, neck, upper limbs
		// and calves hang from it, the head hangs from the neck, and each lower limb part sits 0.2
		// below its upper part.
		a.Root = Bone("Root", t, 0.4f, 0);
		Transform r = a.Root.transform;
		a.Spine = Bone("Spine", r, 0.1f, 0);
		a.Neck = Bone("Neck", r, 0.2f, 0.4f);
		a.Head = Bone("Head", a.Neck.transform, 0.1f, 0.1f);
		a.LeftArm = Bone("LeftArm", r, -0.1f, 0.3f);
		a.LeftForeArm = Bone("LeftForeArm", a.LeftArm.transform, -0.2f, 0);
		a.RightArm = Bone("RightArm", r, -0.1f, 0.3f);
		a.RightForeArm = Bone("RightForeArm", a.RightArm.transform, -0.2f, 0);
		a.LeftCalf = Bone("LeftCalf", r, -0.1f, -0.3f);
		a.LeftHorseLink = Bone("LeftHorseLink", a.LeftCalf.transform, -0.2f, 0);
		a.RightCalf = Bone("RightCalf", r, -0.1f, -0.3f);
		a.RightHorseLink = Bone("RightHorseLink", a.RightCalf.transform, -0.2f, 0);
		// The hat point is a child of the head bone, so it moves with the head.
		Add<HatPosition>("HatPoint", a.Head.transform);

		// The ragdoll's steering point follows the root; a point ahead of it gives its heading.
		a.cp = Obj("RagdollPoint", null);
		a.cp.AddComponent<FollowPoint>().target = r;
		// One unit ahead along the follow point's local z, so the line from RagdollPoint to this
		// child gives the heading.
		a.playerTransformNew = Obj("RagdollAhead", a.cp.transform, 0, 0, 1).transform;

		a.followPosition = Add<correctPosition>("FollowPoint", null).transform;
		// The camera sits 2.25 behind and 0.6 above the follow point, pitched down 15 degrees;
		// being outside the goat's root, it is not scaled with the goat.
		GameObject cam = Obj("GoatCamera", a.followPosition, 0, 0.6f, -2.25f);
		cam.transform.localRotation = Quaternion.Euler(15, 0, 0);
		// Program.ShowScreen prefers a camera with this tag over other active ones, such as
		// MissionCamera.
		cam.tag = "MainCamera";
		// One Camera component is stored twice, as Level.Camera and as the Attack's _camera.
		Camera = a._camera = cam.AddComponent<Camera>();
		a.cameraTransform = cam.transform;
		a.ragdollCamera = cam;
		cam.AddComponent<CameraCullingMask>().cameras = new List<Camera> { Camera };
		cam.AddComponent<SepiaToneEffect>();
		cam.AddComponent<TwirlEffect>();
		cam.AddComponent<VortexEffect>();

		MoveCamera3rdPerson move = Goat.AddComponent<MoveCamera3rdPerson>();
		move.camTransform = cam.transform;
		move.lookAtPoint = a.followPosition;
		move.rotateAroundTransform = t;
		// A layer mask of 1 selects layer 0 only.
		move.mask = 1;

		// The gun is a child of the goat, 0.5 up and 0.4 ahead, so it and its target points move
		// with the goat.
		GameObject gunObject = Obj("GravityGun", t, 0, 0.5f, 0.4f);
		GravityGun gun = a.gravityGun = gunObject.AddComponent<GravityGun>();
		Sound(gunObject, "gravity gun", false).loop = true;
		Transform g = gunObject.transform;
		// Three hold points for growing object sizes, each further out and higher than the last:
		// 1.2, 2 and 3 ahead at 0.2, 0.5 and 1 up.
		gun.targetPositionTransform = Obj("GunTarget", g, 0, 0.2f, 1.2f).transform;
		gun.bigTargetPositionTransform = Obj("GunBigTarget", g, 0, 0.5f, 2f).transform;
		gun.hugeTargetPositionTransform = Obj("GunHugeTarget", g, 0, 1f, 3f).transform;
		gun.shotOrigin = Obj("GunShotOrigin", g, 0, 0, 0.3f).transform;
		gun.Trail = Add<TrailRenderer>("GunTrail", g);
		gun.Trail.material = new Material("gravity gun trail");
		gun.TrailTransform = gun.Trail.transform;
		gun.mask = ~(1 << 8);
		gun.colors = new Color[] { Color.white, Color.green, Color.blue, Color.yellow, new Color(1, 0.5f, 0), Color.red, new Color(0.6f, 0, 1) };
		gun.TooWeakSound = new AudioClip("too weak");
		gun.PickUpSound = new AudioClip("gravity gun pickup");
	}

	// --- the HUD ---

	static void BuildHud (string name) {
		PointController pc = Points;
		Transform hud = Hud.transform, controls = Controls.transform;
		// The music source sits on the PointController's object, plays on awake and loops.
		Sound(pc.gameObject, "music", true).loop = true;
		// Only the exact name "GoatMapFree" marks the free version; the other four levels get
		// false.
		pc.freeVersion = name == "GoatMapFree";
		pc.woodSounds = Clips("wood", 3);
		pc.metalSounds = Clips("metal", 3);
		pc.barrelSounds = Clips("barrel", 2);
		pc.stoneSounds = Clips("stone", 2);
		pc.humanSounds = Clips("human", 3);
		pc.elephantSounds = Clips("elephant", 2);
		pc.vehicleNotification = new AudioClip("vehicle notification");

		// The walking stick sits under the touch object, which the stalker level switches off at death.
		pc.JoyStick = Add<EasyJoystick>("MoveStick", GameObject.Find("joystick").transform);
		pc.JoyStick.receiverGameObject = Goat;
		// The jump button sends ram to the goat's Attack.
		pc.Jump = Easy("JumpButton", controls, Attack, "ram");
		pc.revive = Easy("ReviveButton", controls, Attack, "revive");
		pc.PauseButton = Easy("PauseButton", controls, pc, "pause");
		// The pause button starts deactivated, so Program's press refuses it (Pressable needs
		// isActivated) until a script switches it on.
		pc.PauseButton.isActivated = false;
		GravityGun gun = Attack.gravityGun;
		gun.GravityGunButton = Easy("GravityGunButton", controls, gun, "buttonDown").gameObject;
		// The energy sprite is a child of the gun button, inside the controls.
		gun.GravityGunSprite = Add<UISprite>("GravityGunEnergy", gun.GravityGunButton.transform);

		Transform panel = Obj("PointsPanel", hud).transform;
		panel.gameObject.AddComponent<UIPanel>();
		pc.mainText = Label("MainText", panel, "");
		pc.TotalPoints = Label("TotalPoints", panel, "0");
		pc.Timer = Label("Timer", panel, "");
		pc.TimerBackground = Add<UISprite>("TimerBackground", panel);
		pc.Label = Obj("PointLabels", panel);
		// Five point labels, PointLabel1 to PointLabel5, each with a TweenPosition that waits
		// switched off.
		pc.labels = new UILabel[5];
		for (int i = 0; i < pc.labels.Length; i++) {
			pc.labels[i] = Label("PointLabel" + (i + 1), pc.Label.transform, "");
			pc.labels[i].gameObject.AddComponent<TweenPosition>().enabled = false;
		}
		Transform money = Obj("ResourcesPanel", hud).transform;
		pc.CurrentGold = Label("CurrentGold", money, "0");
		pc.CurrentGems = Label("CurrentGems", money, "0");

		// Pause menu: faded out, its buttons' colliders off until pause.
		GameObject pause = Obj("PausePanel", hud);
		pc.PausePanel = pause.AddComponent<UIPanel>();
		pc.PausePanel.alpha = 0;
		Label("PauseTitle", pause.transform, "paused");
		// Each pause button starts with its collider off; Program.Visible also hides them while
		// the PausePanel above stays at alpha 0, because it checks every panel up the parent
		// chain.
		pc.ClosePausePopupButton = Button("Resume", pause.transform, pc, "closePausePopup", true).collider;
		pc.RestartButton = Button("Restart", pause.transform, pc, "reset", true).collider;
		pc.MainMenuButton = Button("MainMenu", pause.transform, pc, "mainMenu", true).collider;

		// Record popup: faded out until showRecord; the share buttons move left when there is no replay.
		GameObject popup = Obj("RecordPopup", hud);
		popup.AddComponent<UIPanel>().alpha = 0;
		// The panel alpha hides the popup; the TweenAlpha on the same object is kept switched off
		// and stored as RecordPopup.
		pc.RecordPopup = popup.AddComponent<TweenAlpha>();
		pc.RecordPopup.enabled = false;
		pc.RecorPopupTitle = Label("RecordTitle", popup.transform, "");
		pc.RecordPopupValue = Label("RecordValue", popup.transform, "");
		pc.ClosePopup = Button("ClosePopup", popup.transform, pc, "closePopup", true).collider;
		// The share group sits 100 units below the popup's centre.
		pc.Share = Obj("Share", popup.transform, 0, -100).transform;
		pc.ShareFacebook = Button("ShareFacebook", pc.Share, pc, "shareFacebook", true).collider;
		pc.ShareTwitter = Button("ShareTwitter", pc.Share, pc, "shareTwitter", true).collider;

		pc.replayer = Add<EveryplayReplayer>("ReplayButton", hud);
		// Tap gives the replay object its sprite, a live collider and a TapTarget whose message
		// goes to the replayer itself.
		Tap(pc.replayer.gameObject, pc.replayer, "replay");
		// Two slots sit 190 units either side of centre at y = −100, and the main slot sits at y =
		// −200.
		pc.replayer.positions = new Vector3[] { new Vector3(-190, -100, 0), new Vector3(190, -100, 0) };
		pc.replayer.mainPosition = new Vector3(0, -200, 0);
	}

	// --- missions ---

	static void BuildMissions () {
		PointController pc = Points;
		// PointController switches it on in mission mode only.
		GameObject go = Obj("MissionController", null);
		// One controller, stored both as Level.Missions and as the PointController's MC.
		MissionController mc = Missions = pc.MC = go.AddComponent<MissionController>();
		mc.sounds = new AudioClip[] { new AudioClip("mission item"), new AudioClip("mission passed") };
		Add<Camera>("MissionCamera", go.transform);
		// The first EasyButton under the controller is its mission button.
		pc.MissionButton = Easy("MissionButton", go.transform, mc, "openMissions");
		mc.MissionInfoText = Label("MissionInfoText", go.transform, "");

		mc._panel = Obj("MissionPanel", go.transform);
		Transform panel = mc._panel.transform;
		Label("MissionTitle", panel, "missions");
		// Item missions: Task gives every named object a quota of 1.
		mc.missions = new Mission[] {
			Task(panel, "mission_people", 100, "Farmer", "Policeman", "Walker", "Jogger"),
			Task(panel, "mission_mess", 100, "Barrel", "Crate", "Rock"),
			Task(panel, "mission_gold", 50, "Gold10", "Gold20", "Gold50", "Gold100")
		};
		mc.pointMissions = new Mission[] {
			Task(panel, "mission_points", 150, "points"),
			Task(panel, "mission_car_points", 150, "car points")
		};
		// Task set every quota to 1; these lines then overwrite the single object of each point
		// mission, so index 0 must stay the points mission (1000) and index 1 the car-points one
		// (200).
		mc.pointMissions[0].missionObjects[0].QuotaToPass = 1000;
		mc.pointMissions[1].missionObjects[0].QuotaToPass = 200;
		mc.pointMissions[0].pointsType = PointController.pointsCollect.ALL;
		mc.pointMissions[1].pointsType = PointController.pointsCollect.car;
		mc.ButtonCloseMission = Button("CloseMissions", panel, mc, "openMissions");
		mc.ButtonRestart = Button("MissionRestart", panel, pc, "reset");
		mc.ButtonMainMenu = Button("MissionMenu", panel, pc, "mainMenu");
		mc.ButtonRestart.SetActive(false);
		mc.ButtonMainMenu.SetActive(false);
		// The restart and menu buttons and the panel all start deactivated, so Program's tap and
		// press do not reach them.
		mc._panel.SetActive(false);

		// Time over: 5 gems for 30 s, counted down in 10 steps.
		mc.BuyMoreTime = Obj("BuyMoreTime", go.transform);
		BuyMoreTime more = mc.BuyMoreTime.AddComponent<BuyMoreTime>();
		more.MC = mc;
		more.upgradeLabel = Label("BuyMoreTimeLabel", mc.BuyMoreTime.transform, "");
		more.ProgressBar = Add<UIProgressBar>("TimeLeft", mc.BuyMoreTime.transform);
		// Ten progress steps.
		more.ProgressBar.numberOfSteps = 10;
		Button("BuyTime", mc.BuyMoreTime.transform, more, "buyMoreTime");
		// Closing goes to the MissionController, while buying goes to the BuyMoreTime script.
		Button("NoMoreTime", mc.BuyMoreTime.transform, mc, "closeBuyMoreTime");
		mc.BuyMoreTime.SetActive(false);

		// The gem shop, parked off screen: closing goes back to the missions, a bought pack updates the HUD.
		BuyGemsPanel gems = Scenes.GemsPanel(go.transform, mc, "closeBuyGemsPanel");
		// GemsPanel set UpdateReceiver to the MissionController; this line overrides it with the
		// PointController's object.
		gems.UpdateReceiver = pc.gameObject;
		mc.BuyMoreGems = gems.gameObject;
		mc.BuyMoreGems.transform.localPosition = Away;
		mc.BuyMoreGems.SetActive(false);
		// Switched off last, after every child is wired, which keeps the whole mission tree out of
		// Find, Named and Tap until it is activated.
		go.SetActive(false);
	}

	/// <summary>A mission over the named objects (one of each), with its row on the panel: name, progress and tick.</summary>
	static Mission Task (Transform panel, string name, int money, params string[] objects) {
		Mission m = new Mission();
		m.missionName = name;
		m.moneyForMission = money;
		// True only for a mission with exactly one object, such as the two point missions.
		m.singleProgressText = objects.Length == 1;
		m.missionObjects = new MissionObject[objects.Length];
		for (int i = 0; i < objects.Length; i++) {
			MissionObject o = m.missionObjects[i] = new MissionObject();
			o.ObjectName = objects[i];
			o.QuotaToPass = 1;
			// Both result texts start empty.
			o.returnedTextPassed = o.returnedTextFailed = "";
		}
		// The row label shows the mission name and parents the progress label and the tick sprite;
		// ("mission_mess", 100, "Barrel", "Crate", "Rock") gives three objects of quota 1 and
		// singleProgressText false.
		Transform row = Label(name, panel, name).transform;
		m.ProgressLabel = Label("Progress", row, "");
		m.Completed = Add<UISprite>("Completed", row);
		m.Completed.spriteName = "tick_empty";
		return m;
	}
}
