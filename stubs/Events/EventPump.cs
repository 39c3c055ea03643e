// Stand-in helper for the service plugins' native callbacks: plain, a kept object that delivers queued answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventPump : MonoBehaviour {
	private static EventPump pump;
	private List<Action> queued = new List<Action>();
	private List<Action> due = new List<Action>();

	public static void Later (Action deliver) {
		if (pump == null) {
			GameObject go = new GameObject("EventPump");
			DontDestroyOnLoad(go);
			pump = go.AddComponent<EventPump>();
		}
		pump.queued.Add(deliver);
	}

	// An answer queued before one Update is delivered at the next, so never inside the call that asked.
	void Update () {
		List<Action> now = due;
		due = queued;
		queued = new List<Action>();
		foreach (Action deliver in now) {
			deliver();
		}
	}
}
