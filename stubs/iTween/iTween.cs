// Stand-in for iTween: MoveTo along a path (linear, on scaled time), run as a component on the moved object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only linear exists here, and MoveTo ignores any easetype argument; iTween's own default ease
	/// is easeOutExpo.
	/// </summary>
	public enum EaseType { linear }

	string tweenName, oncomplete;
	Vector3[] points;
	float length, time, elapsed;
	bool orient, yOnly;

	/// <summary>
	/// Empty body here, whereas iTween's Init starts a zero-length MoveBy on the target.
	/// </summary>
	public static void Init (GameObject target) {
	}

	public static Hashtable Hash (params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// Moves from the object's position through the nodes of "path", over "time" seconds or at "speed".
	public static void MoveTo (GameObject target, Hashtable args) {
		Vector3[] path = args["path"] as Vector3[];
		if (path == null || path.Length == 0)
			return;
		iTween t = target.AddComponent<iTween>();
		t.points = new Vector3[path.Length + 1];
		t.points[0] = target.transform.position;
		path.CopyTo(t.points, 1);
		for (int i = 1; i < t.points.Length; i++)
			t.length += Vector3.Distance(t.points[i - 1], t.points[i]);
		if (args.Contains("speed"))
			t.time = t.length / Convert.ToSingle(args["speed"]);
		else
			t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.tweenName = args["name"] as string;
		t.oncomplete = args["oncomplete"] as string;
		t.orient = args.Contains("orienttopath") && Convert.ToBoolean(args["orienttopath"]);
		t.yOnly = "y".Equals(args["axis"]);
	}

	public static void StopByName (GameObject target, string name) {
		foreach (iTween t in target.GetComponentsInChildren<iTween>()) {
			if (t.gameObject == target && t.tweenName == name) {
				t.enabled = false;
				Destroy(t);
			}
		}
	}

	void Update () {
		elapsed += Time.deltaTime;
		float d = time > 0f ? Math.Min(elapsed / time, 1f) * length : length;
		int i = 0;
		float seg = Vector3.Distance(points[0], points[1]);
		while (i < points.Length - 2 && d > seg) {
			d -= seg;
			i++;
			seg = Vector3.Distance(points[i], points[i + 1]);
		}
		transform.position = Vector3.Lerp(points[i], points[i + 1], seg > 0f ? d / seg : 1f);
		if (orient) {
			Vector3 dir = points[i + 1] - points[i];
			if (yOnly)
				dir.y = 0f;
			if (dir.sqrMagnitude > 0f)
				transform.rotation = Quaternion.LookRotation(dir);
		}
		if (elapsed >= time) {
			enabled = false;
			Destroy(this);
			if (oncomplete != null)
				SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
		}
	}
}
