/*
 * Tests the localisation layer against real files. Each test builds its own temporary resources
 * folder and points Resources.root at it. Afterwards it restores the root, the chosen language and
 * L's initialized flag, so the next test starts from defaults. One test runs a full game start
 * with a saved German preference. The other drives LocalizationData directly to check keying,
 * duplicate warnings and reading a saved file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LocalisationTests
{
	const string Start = "Click on the 'Enter temple' button to begin your adventure.";

	/// <summary>Runs with a resources folder of its own (so nothing written stays), holding the given files.</summary>
	static void WithResources(Action<string> test, params (string file, string text)[] files)
	{
		// The random folder name keeps runs from sharing files; "Resources" is the last segment,
		// so the finally block deletes its parent to remove the whole folder.
		string root = Resources.root, dir = Path.Combine(Path.GetTempPath(), "l10n-" + Guid.NewGuid().ToString("N"), "Resources");
		Language language = Options.main.language;
		try {
			foreach (var f in files) {
				// Creating the parent directory first lets file names carry subfolders such as
				// "German/text.xml".
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f.file)));
				File.WriteAllText(Path.Combine(dir, f.file), f.text);
			}
			Resources.root = dir;
			test(dir);
		} finally {
			Resources.root = root;
			Options.main.language = language;
			// Clearing initialized makes the next use of L load afresh instead of keeping this
			// test's language.
			L.initialized = false;
			Directory.Delete(Path.GetDirectoryName(dir), true);
		}
	}

	static string Item(string context, string source, string target)
	{
		return "<Item Context=\"" + context + "\"><English>" + source + "</English><Translation>" + target + "</Translation></Item>";
	}

	[Fact]
	public void TheSavedLanguageTranslatesSwapsTexturesAndRecordsNewTexts()
	{
		WithResources(dir => {
			Game.Start();
			Options.main.language = Language.German;
			PreferenceSaver.Save(Options.main, "", true);
			// Without this reset, the second start would keep the table loaded by the first start.
			L.initialized = false;
			Game.Start(true);
			Assert.Equal("Klicke auf 'Tempel betreten'.", new HintStart().text);
			// This text has no entry in the file, so it comes back in English and is recorded as
			// new.
			Assert.Equal("Please wait...", new HintPleaseWait().text);

			// A won level's victory sign (L keeps its first language) shows the German picture.
			LevelTests.Level(4);
			GUITexture sign = Hud.main.victoryObjects[0].guiTexture;
			Texture blank = sign.texture;
			Hud.main.Victory();
			Game.Type("wait 0.1");
			Assert.True(sign.gameObject.active);
			// The blank texture must be replaced by the one loaded from German/Victory.png; only
			// its name is checked, since the file is empty.
			Assert.NotSame(blank, sign.texture);
			Assert.Equal("Victory", sign.texture.name);

			L.Save();
			string saved = File.ReadAllText(Path.Combine(dir, "German", "text.xml"));
			Assert.Contains("<English>Please wait...</English>", saved);
			// The saved file keeps the existing translation and adds the newly recorded English
			// text.
			Assert.Contains("Tempel betreten", saved);
		}, ("German/text.xml", "\uFEFF<Localization>" + Item("tutorial menu", Start, "Klicke auf 'Tempel betreten'.") + "</Localization>"),
		   ("German/Victory.png", ""));
	}

	[Fact]
	public void EntriesAreKeyedBySourceAndContextTheFirstDuplicateKeptAndTheWrittenFileReadsBack()
	{
		WithResources(dir => {
			var warnings = new List<string>();
			Action<LogType, string> log = (type, text) => { if (type == LogType.Warning) warnings.Add(text); };
			Debug.logged += log;
			try {
				var data = LocalizationData.ReadFromFile((TextAsset)Resources.Load("t", typeof(TextAsset)));
				data.Initialize();
				// Only the second item with the same source and context warns; the warning is
				// source plus context, as "x\ny" + "a" shows.
				Assert.Equal(new[] { "x\nya" }, warnings);
				// The "\r\n" lookup still finds the entry, and the first duplicate's "1" is the
				// one kept.
				Assert.Equal("1", data.Get("x\r\ny", "a"));
				Assert.Equal("3", data.Get("x\ny", "b"));
				Assert.Equal("", data.Get("", "a"));

				string written = Path.Combine(dir, "w.xml");
				data.Save(written);
				// Nothing new has been recorded yet, so Save writes no file.
				Assert.False(File.Exists(written));
				// An unknown source comes back as itself and is recorded, so the next Save writes.
				Assert.Equal("new", data.Get("new", null));
				data.Save(written);

				var back = LocalizationData.ReadFromFile((TextAsset)Resources.Load("w", typeof(TextAsset)));
				back.Initialize();
				// Three items come back: the recorded one first, then the two distinct keys; the
				// dropped duplicate is not written.
				Assert.Equal(3, back.xmlItems.Length);
				Assert.Equal(new[] { "new", "1", "3" }, new[] { back.Get("new"), back.Get("x\ny", "a"), back.Get("x\ny", "b") });
			} finally {
				Debug.logged -= log;
			}
		}, ("t.xml", "\uFEFF<Localization>" + Item("a", "x\ny", "1") + Item("a", "x\ny", "2") + Item("b", "x\ny", "3") + "</Localization>"));
	}
}
