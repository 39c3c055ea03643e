// Stand-in for the game engine's Object (UnityEngine 4.x API): name, null once destroyed, deferred Destroy, Instantiate by cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Dead (Object o) { return (object)o == null || o.destroyed; }
		public static bool operator == (Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && (object)a == (object)b; }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !Dead(o); }
		public override string ToString () { return name + " (" + GetType().FullName + ")"; }

		/// Takes effect at the end of the frame.
		public static void Destroy (Object obj) { if (!Dead(obj)) EngineHost.doomed.Add(obj); }

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.keep = true;
		}

		/// First component of that type on an active scene object.
		public static Object FindObjectOfType (Type type) {
			foreach (GameObject go in EngineHost.SceneObjects) {
				Component c = go.activeInHierarchy ? go.GetComponent(type) : null;
				if (c != null) return c;
			}
			return null;
		}

		/// Clones the GameObject (or a component's GameObject) with its children and the components' fields;
		/// references into the cloned hierarchy point at the clones. Awake runs on the clones.
		public static Object Instantiate (Object original) {
			Component comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
			EngineHost.AwakeTree(copy);
			return comp != null ? map[comp] : copy;
		}

		static GameObject CloneTree (GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			Transform t = go.transform, st = src.transform;
			go.tag = src.tag; go.layer = src.layer; go.selfActive = src.selfActive;
			map[src] = go; map[st] = t;
			t.SetParentRaw(parent);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.comps) if (!(c is Transform)) map[c] = go.Create(c.GetType());
			foreach (Transform ch in st.children) CloneTree(ch.gameObject, t, map);
			return go;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		/// Objects of the cloned hierarchy become their clones; arrays and lists are copied.
		static object Remap (object v, Dictionary<Object, Object> map) {
			Object o = v as Object, m;
			if ((object)o != null) return map.TryGetValue(o, out m) ? m : v;
			Array a = v as Array;
			if (a != null && a.Rank == 1) {
				a = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in (IList)v) l.Add(Remap(x, map));
				return l;
			}
			return v;
		}
	}
}
