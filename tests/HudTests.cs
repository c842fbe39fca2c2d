/*
 * Drives the in-level HUD and the hint system through typed commands: the pause menu and its
 * sliders, the menu tutorial of a new profile, hint sequences, one-time and pointer hints, and
 * level one's tutorial. Most tests begin with LevelTests.Level, which builds a menu, a profile and
 * a running level, and then read hints through Help. Help reads only the screen lines that start
 * with "Help Text:".
 */
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void EscapePausesTheLevelTheSlidersWriteTheProfileContinueSavesAndExitGivesUp()
	{
		LevelTests.Level(4);
		// The wait lets the level settle before Escape opens the pause menu.
		Game.Type("wait 1", "key Escape");
		Vector3 at = Player.main.transform.position;
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal");
		// While paused, time stands still, so holding Horizontal leaves the player where it was.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(at, Player.main.transform.position);
		// A drag far past either end of a slider clamps it: -400 leaves effects at 0 and +300
		// leaves music at 1, as the profile read back shows. Continue then writes the profile
		// under key "0".
		Game.Type("drag Brightness 20 0", "drag Effects -400 0", "drag Music 300 0", "click Continue", "wait 0.5");
		var saved = new Profile(0);
		PreferenceSaver.Load(ref saved, "0", false);
		Assert.Equal(new[] { 0.6f, 0, 1 }, new[] { saved.brightness, saved.volumeEffects, saved.volumeMusic });
		// The listener volume follows the effects slider (0), and the theme's music follows the
		// music slider (1).
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, ReferenceHelper<ThemeHelper>.main.music.volume);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("Continue", Game.Type("show"));

		// Opening again puts the handles where the profile says.
		Game.Type("key Escape", "wait 0.1");
		// The brightness handle sits at x 20, the value that the profile's 0.6 maps back to,
		// checked to three decimal places.
		Assert.Equal(20, Hud.main.sliderBrightness.guiTexture.pixelInset.x, 3);
		Game.Type("click Exit", "wait 1");
		// Exit from the pause menu counts as giving up and returns to the menu scene.
		Assert.True(GameData.gaveUp);
		Assert.Equal(AppSettings.ScreenMenu, Application.loadedLevelName);
	}

	[Fact]
	public void ANewProfilesTutorialLeadsStepByStepToEnterTheTemple()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		// Each step runs a command, waits, and expects the next help line. Clicking "Enter temple"
		// keeps that same help until the arrow key below clears it.
		foreach (var (command, help) in new[] { ("drag Difficulty cube 50 0", "Click 'Back to overview'"), ("click Back to overview", "Click on the map"),
			("click Map", "Click on the little temple"), ("click @Location 1", "Click on the 'Enter temple' button"), ("click Enter temple", "Click on the 'Enter temple' button") }) {
			Game.Type(command, "wait 3");
			Assert.Contains("Help: " + help, Game.Type("show"));
		}
		Game.Type("key RightArrow", "wait 1");
		Assert.DoesNotContain("Help:", Game.Type("show"));
	}

	/// <summary>
	/// Joins every screen line that begins with "Help Text:", so an empty string means no hint is
	/// shown.
	/// </summary>
	static string Help() { return string.Join(" ", System.Array.FindAll(Program.Screen(), t => t.StartsWith("Help Text:"))); }

	[Fact]
	public void ASequenceWaitsForEachHintsConditionAndADoorDoesNotCutItOff()
	{
		// The player starts holding a key, so the key and door hints have a door to refer to.
		LevelTests.Level(4, number: 33, key: true);
		Game.Type("wait 3");
		Assert.Equal("", Help());
		// This is the same walk as the key test in LevelTests, which brings the player next to a
		// door.
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 2", "hold Horizontal -1", "wait 0.4", "release Horizontal", "wait 4");
		Assert.Contains("Keys can also be used to open doors.", Help());
		// As picking up a key does.
		Hint.HelpVars.gotKey = true;
		Game.Type("wait 1.5");
		Assert.Contains("To open a door, press [ENTER]", Help());
		// Each "button Open" satisfies the current hint's condition, and the next hint follows
		// about 1.5 seconds later.
		Game.Type("button Open", "wait 1.5");
		Assert.Contains("Enter a door to use it as a save point.", Help());
		Game.Type("button Open", "wait 1.5");
		Assert.Contains("You will start here when you die.", Help());
		Game.Type("wait 5");
		Assert.Equal("", Help());
	}

	[Fact]
	public void AOneTimeHintShowsOnceAndAPointerHintPointsForItsTime()
	{
		LevelTests.Level(4);
		HelperTextGame hints = HelperTextGame.main;
		// The second argument marks the hint as one-time. It shows for under seven seconds,
		// together with the left arrow at local position (0.1, 0.9, 20).
		hints.ShowHelp(new HintEnergy(), true);
		Game.Type("wait 1");
		Assert.Contains("This bar shows your energy.", Help());
		Assert.True(hints.arrowLeft.gameObject.active);
		Assert.Equal(new Vector3(0.1f, 0.9f, 20), hints.arrowLeft.transform.localPosition);
		Game.Type("wait 6");
		Assert.Equal("", Help());
		Assert.False(hints.arrowLeft.gameObject.active);
		// A one-time hint that has already been shown stays silent, while the same hint without
		// the flag shows again.
		hints.ShowHelp(new HintEnergy(), true);
		Game.Type("wait 1");
		Assert.Equal("", Help());
		hints.ShowHelp(new HintEnergy());
		Game.Type("wait 1");
		Assert.Contains("This bar shows your energy.", Help());
	}

	[Fact]
	public void LevelOnesTutorialAsDanGoesOnAsHeMovesJumpsJumpsTwiceAndPushes()
	{
		// Level 15 as Dan, with seven seconds for the tutorial to start.
		LevelTests.Level(15, character: Character.Dan, wait: 7);
		Assert.Contains("Use the arrow keys", Help());
		foreach (var (keys, next) in new[] { ("hold RightArrow|wait 0.3|release RightArrow|wait 1.5", "Press [UP] or [SPACE] to jump."),
			("key Space|wait 2", "Make a double jump"), ("key Space|wait 0.2|key Space|wait 2", "Unobstructed blocks can be pushed"),
			("hold LeftArrow|wait 0.5|release LeftArrow|wait 0.5|hold LeftArrow|key LeftControl|release LeftArrow|wait 2", "You can push blocks in any direction"),
			("wait 8", "Press [ENTER] to pick up the map") }) {
			// Each entry is one string split at '|' into separate commands, so a pair can carry a
			// whole chain of holds, keys and waits.
			Game.Type(keys.Split('|'));
			Assert.Contains(next, Help());
		}
	}
}
