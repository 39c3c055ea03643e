// Stand-in for the game engine's player loop (host-facing, not part of the 4.x API): scenes, frames, messages, contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly RenderTexture source = new RenderTexture("source"), destination = new RenderTexture("destination");
		internal static bool building;
		internal static string pendingLoad;
		static int frame;
		static string saveFile;

		/// Unscaled length of one frame.
		public static float FrameSeconds { get; set; } = 0.02f;
		public static bool QuitRequested { get; internal set; }
		/// The GUI.Label texts drawn during the last frame's OnGUI.
		public static List<string> GuiLabels { get; } = new List<string>();
		public static event Action<string, string> Said;
		public static void Say (string kind, string text) { if (Said != null) Said(kind, text); }

		/// The PlayerPrefs file (null: memory only); setting it loads the file.
		public static string SaveFile {
			get { return saveFile; }
			set { saveFile = value; PlayerPrefs.Load(value); }
		}

		/// Every live scene object (not assets).
		public static IEnumerable<GameObject> SceneObjects {
			get { foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.IsAsset) yield return go; }
		}

		/// Fresh world: every scene object goes; time, keys, labels, quit flag and pending load are cleared.
		public static void Reset () {
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.IsAsset) Kill(go);
			doomed.Clear(); routines.Clear(); invokes.Clear(); keys.Clear(); pressed.Clear(); GuiLabels.Clear();
			pendingLoad = null; QuitRequested = false; building = false; frame = 0;
			Time.now = Time.fixedNow = Time.real = Time.deltaTime = 0;
			Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; AudioListener.pause = false;
			Application.loadedLevelName = "";
		}

		public static void RegisterScene (string name, Action build) { scenes[name] = build; }

		/// Resources.Load finds it; a GameObject becomes an asset outside the scene.
		public static void RegisterAsset (string path, Object asset) {
			if (asset is GameObject) MakeAsset((GameObject)asset);
			assets[path] = asset;
		}

		/// Marks go (with its children) as a prefab: no frame calls, no Find hits, no Awake; Instantiate makes scene objects of it.
		public static GameObject MakeAsset (GameObject go) { go.asset = true; return go; }

		public static void LoadScene (string name) { Load(name); }

		static void Load (string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no builder registered"); return; }
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.IsAsset && !go.transform.Root.gameObject.keep) Kill(go);
			Application.loadedLevelName = name;
			RenderSettings.Defaults();
			Say("scene", name);
			building = true;
			try { build(); } finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.IsAsset && go.activeInHierarchy) foreach (Component c in go.comps.ToArray()) if (!c.awoken) Awake(c);
		}

		public static void PressKey (KeyCode key) { pressed.Add(key); }

		/// One frame: Start, FixedUpdate steps, Update, coroutines and invokes, LateUpdate, OnGUI, OnRenderImage, destroys, sounds played on awake, scene load.
		public static void Step () {
			frame++;
			Time.real += FrameSeconds;
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.now += (double)FrameSeconds * Time.timeScale;
			keys.Clear(); keys.UnionWith(pressed); pressed.Clear();
			Phase("Start");
			float dt = Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && Due(Time.fixedNow + Time.fixedDeltaTime)) {
				Time.fixedNow += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Phase("FixedUpdate");
			}
			Time.deltaTime = dt;
			Phase("Update");
			Routines();
			Phase("LateUpdate");
			GuiLabels.Clear();
			Phase("OnGUI");
			foreach (GameObject go in objects.ToArray()) {
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled) continue;
				foreach (Component c in go.comps.ToArray()) {
					MethodInfo m = Live(c) ? Pick(c.GetType(), "OnRenderImage", null, 2) : null;
					if (m != null) Invoke(c, m, source, destination);
				}
			}
			Flush();
			AudioSource.FrameRun();
			if (pendingLoad != null) { string n = pendingLoad; pendingLoad = null; Load(n); }
			keys.Clear();
		}

		/// Steps until that many unscaled seconds have passed.
		public static void Run (float seconds) {
			for (float t = 0; t < seconds - FrameSeconds * 0.5f; t += FrameSeconds) Step();
		}

		public static void Collide (GameObject a, GameObject b) { Both("OnCollisionEnter", a, b, true); }
		public static void CollideExit (GameObject a, GameObject b) { Both("OnCollisionExit", a, b, true); }
		public static void Trigger (GameObject a, GameObject b) { Both("OnTriggerEnter", a, b, false); }
		public static void TriggerExit (GameObject a, GameObject b) { Both("OnTriggerExit", a, b, false); }

		static void Both (string message, GameObject a, GameObject b, bool collision) {
			a.SendMessage(message, collision ? (object)new Collision(b) : b.collider, SendMessageOptions.DontRequireReceiver);
			b.SendMessage(message, collision ? (object)new Collision(a) : a.collider, SendMessageOptions.DontRequireReceiver);
		}

		/// Sends message (DontRequireReceiver) to every active scene object.
		public static void Broadcast (string message, object arg) {
			foreach (GameObject go in SceneObjects) if (go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// ---- internals ----

		/// Enabled (when a Behaviour), awake, on an active scene object.
		static bool Live (Component c) {
			return !c.destroyed && c.awoken && (!(c is Behaviour) || ((Behaviour)c).enabled) && c.go.activeInHierarchy && !c.go.IsAsset;
		}

		/// Calls the message on every live component; Start only once, the others only after Start.
		static void Phase (string message) {
			bool start = message == "Start";
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.comps.ToArray()) {
					if (c.started == start || !Live(c)) continue;
					if (start) c.started = true;
					MethodInfo m = Pick(c.GetType(), message, null, 0);
					if (m != null) Send(c, m, null);
				}
		}

		static void Routines () {
			foreach (Coroutine co in routines.ToArray()) {
				MonoBehaviour o = co.owner;
				if (o.destroyed || !o.go.activeInHierarchy) co.done = true;
				if (co.done || !o.enabled || frame < co.frame || !Due(co.until) || co.wait != null && !co.wait.done) continue;
				Advance(co);
			}
			routines.RemoveAll(c => c.done);
			foreach (Invocation iv in invokes.ToArray()) {
				MonoBehaviour o = iv.owner;
				if (o.destroyed) iv.done = true;
				if (iv.done || !o.enabled || !o.go.activeInHierarchy || !Due(iv.due)) continue;
				if (iv.rate > 0) iv.due += iv.rate; else iv.done = true;
				MethodInfo m = Pick(o.GetType(), iv.name, null, 0);
				if (m != null) Send(o, m, null);
				else Debug.LogError("Trying to Invoke method: " + o.GetType().Name + "." + iv.name + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.done);
		}

		internal static Coroutine StartRoutine (MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(co);
			Advance(co);
			return co;
		}

		/// Runs to the next yield: null or a number waits a frame, WaitForSeconds scaled time, a Coroutine its end.
		static void Advance (Coroutine co) {
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (!more) { co.done = true; return; }
			object y = co.routine.Current;
			co.frame = frame + 1;
			co.until = y is WaitForSeconds ? Time.now + ((WaitForSeconds)y).seconds : 0;
			co.wait = y as Coroutine;
		}

		/// Whether scaled time has reached t (within rounding).
		static bool Due (double t) { return Time.now >= t - 1e-6; }

		internal static void Awake (Component c) {
			c.awoken = true;
			MethodInfo m = Pick(c.GetType(), "Awake", null, 0);
			if (m != null) Send(c, m, null);
		}

		/// Awake for the components of an active scene object and its active children that have not had it.
		internal static void AwakeTree (GameObject go) {
			if (building || go.IsAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray()) if (!c.awoken) Awake(c);
			foreach (Transform ch in go.transform.children.ToArray()) AwakeTree(ch.gameObject);
		}

		static void Flush () {
			while (doomed.Count > 0) {
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list) {
					if (o.destroyed || o is Transform) continue;
					if (o is GameObject) Kill((GameObject)o);
					else if (o is Component) { ((Component)o).go.comps.Remove((Component)o); Gone((Component)o); }
					else o.destroyed = true;
				}
			}
		}

		static void Kill (GameObject go) {
			if (go.destroyed) return;
			foreach (Transform ch in go.transform.children.ToArray()) Kill(ch.gameObject);
			foreach (Component c in go.comps) Gone(c);
			go.transform.SetParentRaw(null);
			objects.Remove(go);
			go.destroyed = true;
		}

		static void Gone (Component c) {
			MethodInfo m = c.awoken ? Pick(c.GetType(), "OnDestroy", null, 0) : null;
			if (m != null) Send(c, m, null);
			c.destroyed = true;
		}

		/// Every method of that name, any access, the most derived first (cached per type).
		static MethodInfo[] Methods (Type type, string name) {
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) l.Add(m);
			return methods[(type, name)] = l.ToArray();
		}

		/// The method to call with arg: with at most `most` parameters; one taking arg is preferred when arg is given.
		internal static MethodInfo Pick (Type type, string name, object arg, int most) {
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (ps.Length == most && one == null && (most > 1 || arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
			}
			return most > 1 ? one : arg != null ? one ?? none : none ?? one;
		}

		/// Calls m; an exception is logged as an error, as the engine does, and the frame goes on.
		internal static object Invoke (Component c, MethodInfo m, params object[] args) {
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return null; }
		}

		/// Calls m with arg; an IEnumerator result starts as a coroutine.
		internal static void Send (Component c, MethodInfo m, object arg) {
			IEnumerator e = Invoke(c, m, arg) as IEnumerator;
			if (e != null && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, e, null);
		}
	}
}
