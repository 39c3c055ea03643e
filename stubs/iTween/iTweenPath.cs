// Stand-in for iTween's iTweenPath: a named list of nodes that GetPath finds.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour {
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static List<iTweenPath> paths = new List<iTweenPath>();

	void Awake () {
		paths.Add(this);
	}

	public static Vector3[] GetPath (string requestedName) {
		paths.RemoveAll(p => p == null);
		foreach (iTweenPath p in paths)
			if (p.pathName == requestedName)
				return p.nodes.ToArray();
		return null;
	}
}
