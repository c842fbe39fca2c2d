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

	/// <summary>A fresh engine with the host's scenes, the first one loaded; the game's saved preferences and
	/// settings are gone, unless kept as over a restart.</summary>
	public static void Start(bool keepPrefs = false)
	{
		PlayerPrefs.file = Prefs;
		if (!keepPrefs) File.Delete(Prefs);
		typeof(Options).GetField("_main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Options.profiles = new Profile[3];
		Options.SessionInfo.profileLoaded = Options.SessionInfo.profileSelected = false;
		Options.SessionInfo.currentProfile = null;
		GameData.levelCompleted = GameData.gaveUp = false;
		GameData.highscore = null;
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(Scenes.First);
		Engine.Run(0.1f);
	}

	/// <summary>Starts and goes straight to the menu.</summary>
	public static void Menu(bool keepPrefs = false)
	{
		Start(keepPrefs);
		Engine.LoadScene(AppSettings.ScreenMenu);
		Engine.Run(1);
	}

	/// <summary>Creates a profile in an empty slot (1 to 3) and selects it, past the first-time journal page.</summary>
	public static void NewProfile(int slot, string name)
	{
		Type("click Profile " + slot, "type " + name, "key Return", "wait 2", "key Space", "wait 1");
	}

	/// <summary>Carries out typed commands as the host does; returns what they print.</summary>
	public static string Type(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string command in commands) Program.Command(command, output);
		return output.ToString();
	}
}
