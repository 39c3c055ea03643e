using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The tests' host: a fresh world and save, the example's scene builders, and what the game said.
public static class Play {
	public static readonly List<string> Said = new List<string>();

	static Play () {
		EngineHost.Said += (kind, text) => Said.Add(kind + ": " + text);
		Scenes.RegisterAll();
	}

	/// A fresh world with an empty save (plus the given values) at the named scene, one frame run.
	public static void Start (string scene, params (string key, object value)[] saved) {
		EngineHost.Reset();
		EngineHost.SaveFile = null;
		PlayerPrefs.DeleteAll();
		NGUITools.soundVolume = 1;
		foreach (var (key, value) in saved) {
			if (value is int) PlayerPrefs.SetInt(key, (int)value);
			else if (value is float) PlayerPrefs.SetFloat(key, (float)value);
			else PlayerPrefs.SetString(key, (string)value);
		}
		Said.Clear();
		EngineHost.LoadScene(scene);
		EngineHost.Step();
	}

	/// A UI tap as the program makes it (only on a shown, switched-on button), then a frame.
	public static void Tap (string name) {
		Assert.True(Program.Tap(name), name + " can't be tapped");
		EngineHost.Step();
	}

	/// An on-screen button's press (it reaches its receiver only while the button is switched on), then a frame.
	public static void Press (string name) {
		GameObject.Find(name).GetComponent<EasyButton>().Press();
		EngineHost.Step();
	}

	/// What the program's `screen` command prints now.
	public static string ScreenText () {
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter text = new System.IO.StringWriter();
		System.Console.SetOut(text);
		try { Program.ShowScreen(); } finally { System.Console.SetOut(console); }
		return text.ToString();
	}

	/// No script threw: the engine logs a script's exception as an error.
	public static void Clean () { Assert.DoesNotContain(Said, s => s.StartsWith("error: ")); }
}
