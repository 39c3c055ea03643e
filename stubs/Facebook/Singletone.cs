// Stand-in for the service plugins' Singletone<T>: plain, makes one T on a kept object on first use and keeps it.
using UnityEngine;

public static class Singletone<T> where T : MonoBehaviour, new() {
	private static T made;

	public static T instance {
		get {
			if (made == null) {
				GameObject go = new GameObject(typeof(T).Name);
				Object.DontDestroyOnLoad(go);
				made = go.AddComponent<T>();
			}
			return made;
		}
	}
}
