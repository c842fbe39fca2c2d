/*
 * Walks the main menu's map and journal for a new profile and tests the unlocking and score rules
 * behind them. The map test follows a click on a location through travel and character choice into
 * GameData and the loaded level. The journal test stores completions and local score boards first,
 * then pages through the sections. The last two tests call the unlock and score board code
 * directly, with no clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JournalTests
{
	[Fact]
	public void AnOpenLocationIsTravelledToAndItsLevelStartsWithTheChosenCharacter()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		// A new profile has not unlocked location 10, so its object is inactive and clicks cannot
		// find it.
		Assert.Contains("Nothing called 'Location 10'", Game.Type("click Location 10"));
		Assert.False(Manager.locationManager.locations[10].gameObject.active);
		MenuMapLocation first = Manager.locationManager.locations[1];
		// The miniature starts at the location's own position.
		Assert.Equal(first.transform.position, first.miniature.transform.position);
		Vector3 before = MenuMapTraveler.main.transform.localPosition;
		Game.Type("click Map", "wait 1", "click @Location 1", "wait 2");
		Assert.NotEqual(before, MenuMapTraveler.main.transform.localPosition);
		Assert.Equal(SubMenuType.Journal, Manager.subMenuManager.currentSubMenu);
		Assert.Contains("Level name: Level 1", Game.Type("show"));

		var loads = new List<string>();
		// Collects log messages and loaded scene names in one list, checked for "aztec loader" at
		// the end.
		Debug.logged += (type, message) => loads.Add(message);
		Engine.sceneLoaded += loads.Add;
		// Set before entering, so difficulty 2 gives Difficulty.Hard with factor 1.
		OptionsManager.GetCurrentProfile().difficulty = 2;
		Game.Type("click Enter temple", "wait 1", "click Dan", "wait 0.8");
		// At 0.8 seconds Dan's selection animation is playing, and 0.2 seconds later the level
		// choice has been written into GameData.
		Assert.True(GameObject.Find("Dan").animation.IsPlaying("Dan selected"));
		Game.Type("wait 0.2");
		Assert.Equal(1, GameData.info.levelNumber);
		Assert.Equal(Character.Dan, GameData.character);
		Assert.Equal(Difficulty.Hard, GameData.difficulty);
		Assert.Equal(1f, GameData.difficultyFactor);
		// The seed is the profile's campaign seed plus the level number, which is 1 here.
		Assert.Equal(OptionsManager.GetCurrentProfile().campaignSeed + 1, GameData.randomSeed);
		Assert.Contains(loads, line => line.Contains("aztec loader"));
	}

	[Fact]
	public void TheJournalFlipsThroughItsSectionsAndTheFilterSwitchesTheScores()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		OptionsManager.GetCurrentProfile().GetLevel(29).completed = true;
		// Saved so that the journal, opened below, reads the completion.
		OptionsManager.Save();
		foreach (Character character in new[] { Character.Dan, Character.Ann }) {
			// One board for each character on level 1. Dan's is shown by default and the "Ann
			// scores" filter switches to Ann's.
			var board = new LocalScoreBoard(1, character);
			board.SubmitScore(new Highscore { name = character + " score", points = 100 });
			board.Save();
		}
		Game.Type("click Profile 1", "wait 1", "click Journal", "wait 1");
		Assert.Contains("Score names: Dan score", Game.Type("show"));
		Game.Type("click Ann scores");
		Assert.Contains("Score names: Ann score", Game.Type("show"));

		// Level 29 completed opens level 32, whose pages follow level 1's.
		string[] expected = { "Level name: Level 32", "Diary text 1: Diary: Level 1.", "Diary text 1: Diary: Level 32.", "Instructions title 0: Controls", "Instructions title 2: The goal", "Credits title: Credits" };
		// The first click leaves the score page. Each later page is checked and then turned, so
		// after the last "Next page" the section is Credits.
		Game.Type("click Next page");
		foreach (string page in expected) {
			Assert.Contains(page, Game.Type("show"));
			Game.Type("click Next page");
		}
		Assert.Equal(JournalSection.Credits, JournalPageManager.main.currentSection);
		// Credits is a single page, so one step back lands on the last encyclopedia page, "The
		// goal".
		Game.Type("click Previous page");
		Assert.Equal(JournalSection.Encyclopedia, JournalPageManager.main.currentSection);
		Assert.Contains("Instructions title 2: The goal", Game.Type("show"));
	}

	[Fact]
	public void CompletedLevelsUnlockTheNextAndFiveDiscPiecesOpenAtlantis()
	{
		Game.Menu();
		Profile profile = OptionsManager.GetCurrentProfile();
		Dictionary<int, MenuMapLocation> locations = Manager.locationManager.locations;
		// A bronze on level 1 unlocks location 10 but not 12 and shows bronze on the map.
		profile.GetLevel(1).completed = true;
		profile.GetLevel(1).medalLevel = (int)MedalLevel.Bronze;
		Manager.locationManager.CheckForNewUnlocks(profile);
		Assert.True(locations[10].unlocked);
		Assert.False(locations[12].unlocked);
		Assert.Equal(MedalLevel.Bronze, locations[1].medalLevel);
		profile.UpdateMedalCounters();
		Assert.Equal(new float[] { 1, 1, 0, 0 }, profile.medals);

		// Four of the disc levels are not enough. Completing 54 as well opens location 70.
		foreach (int level in new[] { 15, 33, 35, 52 }) profile.GetLevel(level).completed = true;
		Manager.locationManager.CheckForNewUnlocks(profile);
		Assert.False(locations[70].unlocked);
		profile.GetLevel(54).completed = true;
		Manager.locationManager.CheckForNewUnlocks(profile);
		Assert.True(locations[70].unlocked);
	}

	[Fact]
	public void ScoreBoardsKeepTheTenBestInOrderAndFindAScore()
	{
		Game.Start();
		var board = new LocalScoreBoard(12, Character.Ann);
		// Both scores have 50 points and differ only in date and in the order they are submitted.
		var first = new Highscore { name = "first", points = 50, date = 1 };
		var later = new Highscore { name = "later", points = 50, date = 2 };
		board.SubmitScore(first);
		// These add n0 to n9 with points 0 to 90, twelve scores in all. Sorted, the top ten are
		// 90, 80, 70, 60, first, n5, later, 40, 30 and 20. Ties keep the order of submission, so
		// first ranks 4 and later 6, and n0 falls off.
		for (int i = 0; i < 10; i++) board.SubmitScore(new Highscore { name = "n" + i, points = i * 10 });
		board.SubmitScore(later);
		Assert.Equal(ScoreBoard.Size, board.scores.Count);
		Assert.Equal(90, board.scores[0].points);
		Assert.Equal(4, board.GetScoreIndex(first));
		Assert.Equal(6, board.GetScoreIndex(later));
		// A score that is not on the board gives ScoreBoard.Size as its index.
		Assert.Equal(ScoreBoard.Size, board.GetScoreIndex(new Highscore { name = "n0", points = 0 }));
		board.Save();
		var read = new LocalScoreBoard(12, Character.Ann);
		// A fresh board loaded from what was saved keeps the same order.
		read.Load();
		Assert.Equal(6, read.GetScoreIndex(later));
	}
}
