// Starts the game as the host does, with the host's own scene set-up, for the tests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	/// <summary>The tests' own preferences file, never the user's.</summary>
	public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");

	/// <summary>A fresh engine with the host's scenes, the first one loaded.</summary>
	public static void Start()
	{
		PlayerPrefs.file = Prefs;
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(Scenes.First);
		Engine.Run(0.1f);
	}

	/// <summary>Carries out typed commands as the host does; returns what they print.</summary>
	public static string Type(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string command in commands) Program.Command(command, output);
		return output.ToString();
	}
}
