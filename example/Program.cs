/*
 * Runs the game headless from a console: Main registers the scenes, loads the splash screen, runs
 * five frames, then reads one command per line from standard input. Do turns each command into an
 * engine call (a tap, an EasyButton press, a stick move, a touch, a key, a contact or a wait) and
 * says whether a frame should follow. Tap, Find and Named search EngineHost.SceneObjects for
 * active objects by name and print an error line when nothing matches. The engine's "scene"
 * messages set the shared loaded flag, and Frame uses it to give a newly loaded scene its first
 * frame at once. ShowScreen and Prefs only print state and never step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

// The engine's part: starts at the splash screen, runs the frames and turns a player's commands (stdin) into the game's input.
public static class Program {
	/// <summary>
	/// Printed by help and pointed to by the unknown-command error; the cases in Do define the real
	/// commands, so keep both in step.
	/// </summary>
	const string Help = @"commands (the actions then run one frame):
  tap <object>               tap a UI button
  press <object>             press an on-screen EasyButton
  stick <object> <x> <y>     move a stick (x, y in -1..1); release <object> lets it go
  touch <x> <y> | drag <x> <y> | lift     a finger on the screen (pixels, bottom-left origin)
  swipe <x1> <y1> <x2> <y2>  touch, move and lift
  key <KeyCode>              press a key, e.g. key Escape
  hit <a> <b> | trigger <a> <b>           two objects meet: a collision or a trigger
  end hit|trigger <a> <b>    that contact ends
  wait <seconds>             let time run
  answer RATED|REMIND|DECLINED            answer the rate-us popup
  screen | prefs | help | quit";

	/// <summary>
	/// Set by the Said handler when a message of kind "scene" arrives; it is cleared before each
	/// command and each frame, so it only reports loads made during that step.
	/// </summary>
	static bool loaded;

	public static void Main (string[] args) {
		// A relative path, so the save lands in the working directory; Prefs reads the same file.
		EngineHost.SaveFile = "save.prefs";
		EngineHost.Said += (kind, text) => {
			Console.WriteLine("[" + kind + "] " + text);
			// The |= keeps a load already noticed in this step from being cleared by a later
			// message of another kind.
			loaded |= kind == "scene";
		};
		Scenes.RegisterAll();
		EngineHost.LoadScene("SplashScreen");
		// Five frames run before any input, so the splash screen gets time before the first
		// command.
		for (int i = 0; i < 5; i++)
			Frame();
		string line;
		// Stops when the game asks to quit or at the end of input, when ReadLine gives null.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines, and lines whose first word starts with #, are skipped without an echo.
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			if (w[0] == "quit")
				break;
			try {
				// A command can load a scene even when Do asks for no frame: wait returns false,
				// but a load during the run sets loaded, so a frame still follows.
				loaded = false;
				if (Do(w) || loaded)
					Frame();
			} catch (Exception e) {
				Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}
		}
	}

	/// <summary>One frame; a scene loaded at its end gets its first frame too (its Starts), as before any input on a device.</summary>
	static void Frame () {
		// Cleared before the step so that only a load during this step triggers the extra frame; a
		// scene that loads another in its first frame recurses once more.
		loaded = false;
		EngineHost.Step();
		if (loaded)
			Frame();
	}

	/// <summary>Does one command; true when a frame should follow.</summary>
	static bool Do (string[] w) {
		// The key joins the verb and the argument count: "stick MoveStick 0.5 -1" becomes
		// "stick/3" and "end hit GOAT Rock" becomes "end/3"; a wrong count falls through to the
		// unknown-command error.
		switch (w[0] + "/" + (w.Length - 1)) {
		case "tap/1": return Tap(w[1]);
		// Found returns true whenever the component exists, even after printing that it is
		// switched off, so a frame still runs.
		case "press/1": return Found(Find<EasyButton>(w[1]), b => b.Press(), Pressable);
		case "stick/3": return Found(Find<EasyJoystick>(w[1]), j => j.Move(new Vector2(F(w[2]), F(w[3]))), j => j.enabled);
		// Releasing is always allowed, whether the stick is enabled or not.
		case "release/1": return Found(Find<EasyJoystick>(w[1]), j => j.Release(), j => true);
		case "touch/2": EasyTouch.TouchStart(new Vector2(F(w[1]), F(w[2]))); return true;
		case "drag/2": EasyTouch.TouchMove(new Vector2(F(w[1]), F(w[2]))); return true;
		case "lift/0": EasyTouch.TouchEnd(); return true;
		// The swipe is spread over frames: touch, frame, midpoint, frame, end point, frame, then
		// the lift, after which the returned true adds one more frame; swipe 100 100 300 100
		// passes through (200, 100).
		case "swipe/4":
			Vector2 a = new Vector2(F(w[1]), F(w[2])), b2 = new Vector2(F(w[3]), F(w[4]));
			EasyTouch.TouchStart(a);
			Frame();
			EasyTouch.TouchMove((a + b2) * 0.5f);
			Frame();
			EasyTouch.TouchMove(b2);
			Frame();
			EasyTouch.TouchEnd();
			return true;
		// Parsed ignoring case, so "key escape" works; an unknown name throws and Main prints the
		// error.
		case "key/1": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); return true;
		case "hit/2": return Meet(w[1], w[2], EngineHost.Collide);
		case "trigger/2": return Meet(w[1], w[2], EngineHost.Trigger);
		case "end/3":
			if (w[1] == "hit" || w[1] == "trigger")
				return Meet(w[2], w[3], w[1] == "hit" ? (Action<GameObject, GameObject>)EngineHost.CollideExit : EngineHost.TriggerExit);
			// Any other word after end reaches the unknown-command error.
			break;
		// Run advances time itself, so no extra frame follows unless a scene loaded.
		case "wait/1": EngineHost.Run(F(w[1])); return false;
		case "answer/1":
			if (AndroidRateUsPopUp.Current == null) {
				Console.WriteLine("error: no popup is waiting for an answer");
				return false;
			}
			AndroidRateUsPopUp.Current.Answer((AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), w[1], true));
			return true;
		case "screen/0": ShowScreen(); return false;
		case "prefs/0": Prefs(); return false;
		case "help/0": Console.WriteLine(Help); return false;
		}
		Console.WriteLine("error: unknown command (help lists them)");
		return false;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same under every locale; other text throws a
	/// FormatException.
	/// </summary>
	static float F (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A null component means Find already printed its error; the predicate is only called on a
	/// component that was found.
	/// </summary>
	static bool Found<T> (T c, Action<T> act, Func<T, bool> on) where T : Component {
		if (c != null && !on(c))
			Console.WriteLine("error: " + c.name + " is switched off now");
		else if (c != null)
			act(c);
		return c != null;
	}

	static bool Pressable (EasyButton b) {
		// All three flags must be true; ShowScreen uses the same test to list press targets.
		return b.enabled && b.enable && b.isActivated;
	}

	/// <summary>The component T on an active scene object of that name; an error line when none.</summary>
	static T Find<T> (string name) where T : Component {
		foreach (GameObject go in EngineHost.SceneObjects)
			if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() != null)
				return go.GetComponent<T>();
		Console.WriteLine("error: no active " + typeof(T).Name + " named " + name);
		return null;
	}

	static GameObject Named (string name) {
		foreach (GameObject go in EngineHost.SceneObjects)
			if (go.name == name && go.activeInHierarchy)
				return go;
		Console.WriteLine("error: no active object named " + name);
		return null;
	}

	static bool Meet (string first, string second, Action<GameObject, GameObject> meet) {
		// The second name is looked up only when the first was found, so at most one error line
		// prints.
		GameObject a = Named(first), b = a != null ? Named(second) : null;
		if (b != null)
			meet(a, b);
		return b != null;
	}

	/// <summary>A UI tap: the button's message, when its object is active and on screen and its collider takes touches.</summary>
	public static bool Tap (string name) {
		bool seen = false;
		foreach (GameObject go in EngineHost.SceneObjects) {
			TapTarget t = go.GetComponent<TapTarget>();
			// Objects with this name but no TapTarget are skipped.
			if (go.name != name || t == null)
				continue;
			// seen separates "no such button" from "button hidden"; the loop goes on past a hidden
			// duplicate, so a later visible object with the same name can still be tapped.
			seen = true;
			if (Tappable(go)) {
				// A missing receiver method is ignored, and the tap still counts as done.
				t.target.SendMessage(t.method, SendMessageOptions.DontRequireReceiver);
				return true;
			}
		}
		Console.WriteLine(seen ? "error: " + name + " can't be tapped now (hidden or switched off)" : "error: no button named " + name);
		return false;
	}

	static bool Tappable (GameObject go) {
		// An object with no collider counts as tappable; one whose collider is disabled does not.
		return go.activeInHierarchy && (go.collider == null || go.collider.enabled) && Visible(go);
	}

	/// <summary>Active, on screen (the scripts hide popups at y = 3000) and not faded out by itself or a panel above.</summary>
	static bool Visible (GameObject go) {
		if (!go.activeInHierarchy)
			return false;
		Vector3 p = go.transform.position;
		// Only x and y are checked against 1000, so a position at y = 3000 fails, and z never
		// matters.
		if (Mathf.Abs(p.x) > 1000 || Mathf.Abs(p.y) > 1000)
			return false;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null && (!w.enabled || w.alpha <= 0))
			return false;
		// Starts at the object itself and climbs to the root: a panel at alpha 0 anywhere above
		// hides everything under it, such as the pause buttons while PausePanel stays faded.
		for (Transform t = go.transform; t != null; t = t.parent) {
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null && panel.alpha <= 0)
				return false;
		}
		return true;
	}

	static string Colour (Color c) {
		// Red, green and blue with two decimals, alpha left out: orange prints as (1.00, 0.50,
		// 0.00).
		return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", c.r, c.g, c.b);
	}

	static string Number (float f) {
		// At most two decimals, trailing zeros dropped: 3 prints "3", 2.50 prints "2.5" and 0.333
		// prints "0.33".
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>What a player sees: labels, textures, fills below full, toggles shown off, hats, lit stat pips, the goat, the camera, popups and buttons.</summary>
	public static void ShowScreen () {
		Console.WriteLine("scene " + Application.loadedLevelName);
		List<string> buttons = new List<string>();
		foreach (GameObject go in EngineHost.SceneObjects) {
			bool seen = Visible(go);
			UILabel l = go.GetComponent<UILabel>();
			if (l != null && l.text != "" && seen)
				Console.WriteLine("  label " + go.name + ": " + l.text);
			UITexture tex = go.GetComponent<UITexture>();
			if (tex != null && tex.mainTexture != null && seen)
				Console.WriteLine("  texture " + go.name + ": " + tex.mainTexture.name + (tex.alpha < 1 ? ", alpha " + Number(tex.alpha) : ""));
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.fillAmount < 1 && seen)
				Console.WriteLine("  fill " + go.name + ": " + Number(sprite.fillAmount));
			// Scenes.Toggle names each off sprite after its button plus "Off", so this line
			// reports the button, for example Sound for SoundOff.
			if (sprite != null && go.name.EndsWith("Off") && seen)
				Console.WriteLine("  shown off: " + go.transform.parent.name);
			if (go.GetComponent<HatInfo>() != null && go.renderer.enabled && seen)
				Console.WriteLine("  hat " + go.name + " on " + go.transform.parent.name);
			// Rows named Stat… come from Scenes.Stat, which gives each one seven pips, hence the
			// fixed "of 7".
			if (go.name.StartsWith("Stat") && seen)
				Console.WriteLine("  " + go.name + ": " + Lit(go.transform) + " of 7 lit");
			// Tap names are listed once each; press and stick entries are added without that
			// check.
			if (go.GetComponent<TapTarget>() != null && Tappable(go) && !buttons.Contains(go.name))
				buttons.Add(go.name);
			EasyButton e = go.GetComponent<EasyButton>();
			if (e != null && Pressable(e) && go.activeInHierarchy)
				buttons.Add("press " + go.name);
			EasyJoystick j = go.GetComponent<EasyJoystick>();
			if (j != null && j.enabled && go.activeInHierarchy)
				buttons.Add("stick " + go.name);
		}
		foreach (string g in EngineHost.GuiLabels)
			Console.WriteLine("  gui: " + g);
		// GOAT is the level's goat from Level.BuildGoat, and Goat is the preview goat of the
		// customization scene.
		GameObject goat = GameObject.Find("GOAT"), shown = GameObject.Find("Goat");
		if (goat != null)
			Console.WriteLine("  GOAT at " + goat.transform.position + ", colour " + Colour(goat.renderer != null ? goat.renderer.material.color : Color.white));
		if (shown != null && shown.renderer.enabled)
			Console.WriteLine("  Goat colour " + Colour(shown.renderer.material.color));
		Camera cam = null;
		foreach (GameObject go in EngineHost.SceneObjects) {
			Camera c = go.GetComponent<Camera>();
			// The first enabled camera on an active object is taken, and it is replaced only by a
			// MainCamera-tagged one while the current pick lacks that tag; in a level GoatCamera
			// wins over MissionCamera when both are active.
			if (c != null && c.enabled && go.activeInHierarchy && (cam == null || go.tag == "MainCamera" && cam.tag != "MainCamera"))
				cam = c;
		}
		if (cam != null) {
			List<string> cull = new List<string>(), effects = new List<string>();
			float[] d = cam.layerCullDistances;
			// Only layers with a positive cull distance are listed, as layer=distance, for example
			// 8=50.
			for (int i = 0; i < d.Length; i++)
				if (d[i] > 0)
					cull.Add(i + "=" + Number(d[i]));
			foreach (ImageEffectBase e in cam.gameObject.GetComponents<ImageEffectBase>())
				if (e.enabled)
					effects.Add(e.GetType().Name);
			Console.WriteLine("  camera " + cam.name + " at " + cam.transform.position + ", far " + Number(cam.farClipPlane)
				+ (cull.Count > 0 ? ", layer cull " + string.Join(" ", cull) : "") + (effects.Count > 0 ? ", effects " + string.Join(" ", effects) : ""));
		}
		if (RenderSettings.fog)
			Console.WriteLine("  fog " + Number(RenderSettings.fogStartDistance) + ".." + Number(RenderSettings.fogEndDistance) + ", colour " + Colour(RenderSettings.fogColor));
		if (AndroidRateUsPopUp.Current != null)
			Console.WriteLine("  popup: " + AndroidRateUsPopUp.Current.title + ": " + AndroidRateUsPopUp.Current.message);
		Console.WriteLine("  buttons: " + string.Join(", ", buttons));
	}

	/// <summary>The stat row's pips that are lit (not white).</summary>
	static int Lit (Transform row) {
		int n = 0;
		foreach (Transform pip in row) {
			UISprite s = pip.GetComponent<UISprite>();
			// A pip counts as lit when its colour is anything but exact white.
			if (s != null && !s.color.Equals(Color.white))
				n++;
		}
		return n;
	}

	static void Prefs () {
		// PlayerPrefs lists no keys: the save file has one per line (kind, key, value).
		if (File.Exists(EngineHost.SaveFile))
			foreach (string line in File.ReadAllLines(EngineHost.SaveFile)) {
				// Fields are tab-separated, and the kind in the first field is not printed; a line
				// with fewer than three fields throws, and Main prints the error.
				string[] f = line.Split('\t');
				Console.WriteLine("  " + f[1] + " = " + f[2]);
			}
	}
}
