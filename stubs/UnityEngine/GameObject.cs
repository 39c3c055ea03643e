// Stand-in for the game engine's GameObject (UnityEngine 4.x API): components, active state, tag, layer, messages, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool selfActive = true, asset, keep;
		internal static GameObject adding;
		readonly Transform tr;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject (string name) {
			this.name = name;
			tr = (Transform)Create(typeof(Transform));
			EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		internal bool IsAsset { get { return tr.Root.gameObject.asset; } }

		/// A first activation runs Awake of the components that have not had it.
		public void SetActive (bool value) {
			selfActive = value;
			if (value) EngineHost.AwakeTree(this);
		}

		internal Component Create (Type type) {
			adding = this;
			Component c = (Component)Activator.CreateInstance(type, true);
			adding = null;
			c.go = this;
			comps.Add(c);
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		/// Finds the type by name in the loaded assemblies (the engine's namespace or none).
		public Component AddComponent (string className) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType("UnityEngine." + className) ?? a.GetType(className);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
			}
			Debug.LogError("AddComponent: no component class named '" + className + "'");
			return null;
		}

		/// Awake runs at once on an active scene object, unless a scene builder is running.
		public Component AddComponent (Type componentType) {
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = Create(componentType);
			if (!EngineHost.building && !IsAsset && activeInHierarchy) EngineHost.Awake(c);
			return c;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent (Type type) {
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T> () {
			List<T> found = new List<T>();
			foreach (Component c in comps) if (c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		/// Self first, then the active children depth first.
		public T GetComponentInChildren<T> () { return (T)(object)InChildren(typeof(T)); }
		Component InChildren (Type type) {
			Component c = GetComponent(type);
			foreach (Transform ch in tr.children) if (c == null && ch.gameObject.selfActive) c = ch.gameObject.InChildren(type);
			return c;
		}

		/// Self included, inactive children left out.
		public T[] GetComponentsInChildren<T> () {
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}
		void Collect<T> (List<T> found) {
			found.AddRange(GetComponents<T>());
			foreach (Transform ch in tr.children) if (ch.gameObject.selfActive) ch.gameObject.Collect(found);
		}

		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// Calls the method (any access, no parameter or one) on every script; an IEnumerator result starts as a coroutine.
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			if (destroyed) { Debug.LogError("MissingReferenceException: " + name + " has been destroyed"); return; }
			bool heard = false;
			foreach (Component c in comps.ToArray()) {
				MethodInfo m = c is MonoBehaviour ? EngineHost.Pick(c.GetType(), methodName, value, 1) : null;
				if (m != null) { heard = true; EngineHost.Send(c, m, value); }
			}
			if (!heard && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// An active scene object by name.
		public static GameObject Find (string name) {
			foreach (GameObject go in EngineHost.SceneObjects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject go in EngineHost.SceneObjects) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
