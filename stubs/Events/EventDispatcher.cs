// Stand-in for the service plugins' event dispatcher: plain, listeners kept by event name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher : MonoBehaviour {
	private Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener (string eventName, Action<CEvent> listener) {
		add(eventName, listener);
	}

	public void addEventListener (string eventName, Action listener) {
		add(eventName, listener);
	}

	public void removeEventListener (string eventName, Action<CEvent> listener) {
		remove(eventName, listener);
	}

	public void dispatch (string eventName, object data) {
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list)) return;
		CEvent e = new CEvent(eventName, data, this);
		foreach (Delegate listener in list.ToArray()) {
			Action<CEvent> withEvent = listener as Action<CEvent>;
			if (withEvent != null) withEvent(e);
			else ((Action)listener)();
		}
	}

	// A service's answer: delivered on a later frame, as a device's is.
	protected void answer (string eventName, object data) {
		EventPump.Later(delegate { dispatch(eventName, data); });
	}

	private void add (string eventName, Delegate listener) {
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list)) {
			list = new List<Delegate>();
			listeners[eventName] = list;
		}
		list.Add(listener);
	}

	private void remove (string eventName, Delegate listener) {
		List<Delegate> list;
		if (listeners.TryGetValue(eventName, out list)) list.Remove(listener);
	}
}
