// The start: registers the scenes' set-up, loads the first scene, runs the frames and feeds the typed
// commands to the engine stand-in's input. It does the engine's part and no more.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const string Help = "commands: wait <seconds> | key <KeyCode> | hold <key, button or axis> [value] | release <name> | button <name> | type <text> | click <object> | drag <object> <dx> <dy> | show | scene | quit";

	public static int Main(string[] args)
	{
		Scenes.Register();
		Engine.sceneLoaded += name => Console.WriteLine("[scene] " + name);
		Engine.LoadScene(Scenes.First);
		Engine.Run(0.1f);
		Console.WriteLine(Help);
		Run(Console.In, Console.Out);
		return 0;
	}

	/// <summary>Reads commands until quit or the end of input; quitting runs the game's OnApplicationQuit.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null) Command(line.Trim(), output);
		if (!Engine.quit) Command("quit", output);
	}

	/// <summary>Carries out one typed command, running the frames that it takes.</summary>
	public static void Command(string line, TextWriter output)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0].ToLowerInvariant()) {
			case "wait":
				if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
				else output.WriteLine("wait takes a number of seconds");
				return;
			case "key":
				if (words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key)) Input.PressKey(key);
				else output.WriteLine("Unknown key: " + rest);
				break;
			case "hold":
			case "release":
				if (words.Length < 2) { output.WriteLine(words[0] + " takes a key, button or axis"); return; }
				bool hold = words[0].ToLowerInvariant() == "hold";
				if (Enum.TryParse(words[1], true, out KeyCode held) && !words[1].All(char.IsDigit)) {
					if (hold) Input.HoldKey(held); else Input.ReleaseKey(held);
				} else if (words[1] == "Horizontal" || words[1] == "Vertical") {
					float value = 0;
					if (hold && !(words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))) value = 1;
					Input.SetAxis(words[1], value);
				} else if (hold) Input.HoldButton(words[1]);
				else Input.ReleaseButton(words[1]);
				break;
			case "button":
				if (words.Length > 1) Input.PressButton(words[1]);
				break;
			case "type":
				Input.Type(rest);
				break;
			case "click":
			case "drag": {
				bool drag = words[0].ToLowerInvariant() == "drag";
				string name = drag && words.Length >= 4 ? string.Join(" ", words.Skip(1).Take(words.Length - 3)) : rest;
				GameObject target = Find(name);
				if (target == null) { output.WriteLine("Nothing called '" + name + "' is on the screen"); return; }
				if (!drag) Input.Click(target);
				else if (float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx) && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
					Input.Drag(target, new Vector2(dx, dy), 10);
				else { output.WriteLine("drag takes an object and two distances in pixels"); return; }
				break;
			}
			case "show":
				foreach (string text in Screen()) output.WriteLine(text);
				return;
			case "scene":
				output.WriteLine(Application.loadedLevelName);
				return;
			case "quit":
				Application.Quit();
				while (!Engine.quit) Engine.Step();
				return;
			case "help":
				output.WriteLine(Help);
				return;
			default:
				output.WriteLine("Unknown command: " + words[0] + " (" + Help + ")");
				return;
		}
		// An input command runs the frames that it takes, and one more.
		while (Input.busy && !Engine.quit) Engine.Step();
		Engine.Step();
	}

	/// <summary>The object that a click would reach: an active one of that name with a collider or a GUI element.</summary>
	static GameObject Find(string name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Collider)).Concat(UnityEngine.Object.FindObjectsOfType(typeof(GUIElement)))
			.Cast<Component>().Where(c => c.name == name).Select(c => c.gameObject).FirstOrDefault();
	}

	/// <summary>The screen's stand-in: the text of every active GUIText on the screen (its place within 0 to 1) and TextMesh.</summary>
	public static string[] Screen()
	{
		var texts = UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>().Where(t => t.enabled && OnScreen(t.transform.position)).Select(t => t.name + ": " + t.text)
			.Concat(UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Where(t => t.renderer == null || t.renderer.enabled).Select(t => t.name + ": " + t.text));
		return texts.Where(t => !t.EndsWith(": ")).Select(t => t.Replace("\n", " / ")).ToArray();
	}

	static bool OnScreen(Vector3 p) { return p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1; }
}
