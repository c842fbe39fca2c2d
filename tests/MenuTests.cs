/*
 * Runs menu-scene tests through Game.Type commands that act as player input and return the visible
 * screen text. The tests cover profile creation, selection and deletion, name entry limits, and
 * the option knobs and how they are applied. They also cover the graphics dialog with its revert
 * countdown, camera moves between submenus, quitting, and profile storage in PlayerPrefs.
 * Game.Menu starts each test afresh; with keepPrefs true it reloads while keeping PlayerPrefs,
 * which is how persistence over a restart is checked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void ProfilesAreCreatedSelectedDeletedAndKeptOverARestart()
	{
		Game.Menu();
		Game.Type("click Profile 1", "type A", "key Return", "wait 0.5");
		// A single-letter name confirmed with Return does not create the profile.
		Assert.False(Options.profiles[0].exists);
		Game.NewProfile(2, "Bob");
		Game.NewProfile(1, "Alice");
		// The profile created last becomes the current one.
		Assert.Equal("Alice", OptionsManager.GetCurrentProfile().name);
		Game.Type("click Profile 2", "wait 1");
		Assert.Equal("Bob", OptionsManager.GetCurrentProfile().name);
		// Deleting only takes effect after confirming with Yes.
		Game.Type("click Delete 1", "click Yes", "wait 0.5");
		Assert.False(Options.profiles[0].exists);

		// Only what was written to PlayerPrefs survives this reload: Bob stays, and slot 1 offers
		// a new profile again.
		Game.Menu(keepPrefs: true);
		string screen = Game.Type("show");
		Assert.Contains("Name 2: Bob", screen);
		Assert.Contains("New profile 1: Create new profile", screen);
	}

	[Fact]
	public void NameEntryTakesLettersOnlyUpToItsLimit()
	{
		Game.Menu();
		// The hyphen and exclamation mark are dropped, and the letters are kept.
		Game.Type("click Profile 1", "type Al-ice!", "key Return", "wait 1");
		Assert.Equal("Alice", Options.profiles[0].name);
		Game.Type("click Profile 2", "type ABCDEFGHIJKLMNOPQRSTUVWXYZ", "key Return", "wait 1");
		// Twenty-six letters are typed, but the stored name stops at MaxLength.
		Assert.Equal(ProfileButtonScript.MaxLength, Options.profiles[1].name.Length);
	}

	[Fact]
	public void KnobsWriteTheProfileAndApplyIt()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		Game.Type("drag Brightness 20 0", "drag Effects volume -20 0", "drag Music volume 30 0", "drag Difficulty cube 50 0", "wait 0.5");
		Profile profile = OptionsManager.GetCurrentProfile();
		Assert.Equal(0.7f, profile.brightness, 2);
		Assert.Equal(0.7f, profile.volumeEffects, 2);
		Assert.Equal(0.75f, profile.volumeMusic, 2);
		Assert.Equal(0, profile.difficulty);
		// Ambient light follows brightness at half strength: 0.5 × 0.7 = 0.35 in the red channel.
		Assert.Equal(0.5f * 0.7f, RenderSettings.ambientLight.r, 2);
		// Effects volume drives AudioListener.volume, while music volume drives the menu's music
		// source.
		Assert.Equal(0.7f, AudioListener.volume, 2);
		Assert.Equal(0.75f, OptionsScript.main.musicSource.volume, 2);
	}

	[Fact]
	public void VideoOptionsAreSavedOnAcceptRevertedByTheCountdownAndDiscardedOnLeaving()
	{
		Game.Menu();
		// Accepting with Yes stores the values in Options.main and also writes them into the
		// "Options" PlayerPrefs string.
		Game.Type("click Graphics", "wait 1", "click Resolution up", "click Fullscreen", "drag Quality 20 0", "click Apply", "click Yes");
		Assert.Equal(1280, Options.main.resolutionWidth);
		Assert.True(Options.main.fullscreen);
		Assert.Equal(5, Options.main.quality);
		Assert.Contains("<fullscreen>true</fullscreen>", PlayerPrefs.GetString("Options"));

		Game.Type("click Windowed", "click Apply", "wait 1");
		Assert.False(Screen.fullScreen);
		// Nothing is confirmed here, so after 16 seconds the countdown returns to the saved
		// fullscreen setting.
		Game.Type("wait 16");
		Assert.True(Screen.fullScreen);
		Assert.True(Options.main.fullscreen);

		// Leaving with an unapplied change asks to discard it; Yes goes back to no submenu and
		// clears requireApply.
		Game.Type("click Windowed", "click Back to overview", "wait 1");
		Assert.Contains("Discard window text: Discard the changes?", Game.Type("show"));
		Game.Type("click Yes", "wait 1");
		Assert.Equal(SubMenuType.None, Manager.subMenuManager.currentSubMenu);
		Assert.False(Manager.cameraOptionsManager.requireApply);
	}

	[Fact]
	public void SubMenusMoveTheCameraAndShowTheirHintsAndANewProfileGetsTheTutorial()
	{
		Game.Menu();
		Assert.Contains("Help: Welcome", Game.Type("show"));
		Assert.True(Manager.sparkleManager.sparkleProfiles[0].emit);
		// A request while the camera moves is dropped.
		Game.Type("click Sound options", "wait 0.3", "click Graphics", "wait 1.2");
		Assert.Equal(SubMenuType.OptionsSound, Manager.subMenuManager.currentSubMenu);
		Assert.Contains("Hint: Turn the knobs.", Game.Type("show"));
		// Each submenu has its own camera position, checked to within 0.1: the sound options at
		// (-1, 1, 1), the overview at (0, 1.5, -3).
		Assert.True(Vector3.Distance(new Vector3(-1, 1, 1), Camera.main.transform.position) < 0.1f);
		Game.Type("click Back to overview", "wait 1.5");
		Assert.Contains("Hint: Click on the blackboard", Game.Type("show"));
		Assert.True(Vector3.Distance(new Vector3(0, 1.5f, -3), Camera.main.transform.position) < 0.1f);

		// A new profile runs the tutorial: first the journal, then after any key the difficulty
		// submenu, and firstTime is cleared.
		Game.Type("click Profile 1", "type Alice", "key Return", "wait 2");
		Assert.Equal(SubMenuType.Journal, Manager.subMenuManager.currentSubMenu);
		Assert.Contains("Help: Click or press any key.", Game.Type("show"));
		Game.Type("key Space", "wait 2");
		Assert.Equal(SubMenuType.OptionsDifficulty, Manager.subMenuManager.currentSubMenu);
		Assert.Contains("Help: Drag the cube to select a difficulty.", Game.Type("show"));
		Assert.False(OptionsManager.GetCurrentProfile().firstTime);
	}

	[Fact]
	public void QuitAsksAndSavesOptionsAndTheProfile()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		Game.Type("drag Music volume 30 0", "click Quit");
		// Quit first shows a confirmation; the music volume read back after the reload shows that
		// confirming saved the profile.
		Assert.Contains("Quit window text", Game.Type("show"));
		Game.Type("click Yes");
		Assert.True(Engine.quit);
		Game.Menu(keepPrefs: true);
		Assert.Equal(0.75f, Options.profiles[0].volumeMusic, 2);
	}

	[Fact]
	public void AProfileIsReadBackWithItsLevelsAndTheDummyIsNeverSaved()
	{
		Game.Menu();
		var profile = new Profile(2) { name = "Zed", exists = true };
		profile.GetLevel(10).completed = true;
		profile.GetLevel(10).medalLevel = 3;
		// Saving a profile with id 2 and reading it back with key "2" restores the name and level
		// data; untouched levels read as not completed.
		profile.Save();
		var read = new Profile(2);
		PreferenceSaver.Load(ref read, "2", false);
		Assert.Equal("Zed", read.name);
		Assert.True(read.GetLevel(10).completed);
		Assert.Equal(3, read.GetLevel(10).medalLevel);
		Assert.False(read.GetLevel(1).completed);

		Profile dummy = OptionsManager.GetCurrentProfile();
		dummy.Save();
		// With no profile made, the current profile is a dummy with id -1; saving it writes no
		// "Profile" + id key.
		Assert.Equal(-1, dummy.id);
		Assert.False(PlayerPrefs.HasKey("Profile-1"));
	}
}
