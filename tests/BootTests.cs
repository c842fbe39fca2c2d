/*
 * Runs the boot sequence from the first scene, checking the settings made at start, the intro, a
 * key that cuts it short, quitting, and the intro reaching the menu without any key.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void CopyrightLoadsTheIntroAndAKeySkipsItToTheMenu()
	{
		Game.Start();
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Assert.Equal(1024, Screen.width);
		Game.Type("wait 1");
		Assert.Equal("intro", Application.loadedLevelName);
		// One second after Space the intro still shows, and the menu comes two seconds later, so
		// the skip is not instant.
		Game.Type("key Space", "wait 1");
		Assert.Equal("intro", Application.loadedLevelName);
		Game.Type("wait 2");
		Assert.Equal(AppSettings.ScreenMenu, Application.loadedLevelName);
		Assert.Contains("Version: 1.03", Game.Type("show"));
		Game.Type("quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheIntroEndsInTheMenuWithoutAKey()
	{
		Game.Start();
		Game.Type("wait 13");
		Assert.Equal(AppSettings.ScreenMenu, Application.loadedLevelName);
	}
}
