/*
 * Tests the tally the menu runs after a won level. It covers the treasure rain, the difficulty
 * factor counted down into the score, highscore and medal, and the diary entries. It also covers
 * the gem level and the unlocking of further locations. LevelWon leaves GameData and the profile
 * as a won level would and loads the menu, so most tests skip playing. The first test instead
 * plays a small level to its end door. Checks wait fixed times with Game.Type and read the screen
 * text.
 */
using UnityEngine;
using Xunit;

public class TallyTests
{
	/// <summary>What a level leaves when it is won (GameManager.GameWonSequence) after StartLevel set up its run,
	/// with the levels before it completed; then the menu loads, as the level loads it.</summary>
	static void LevelWon(int level, int score, int gold, int gems, params int[] completedBefore)
	{
		Profile profile = OptionsManager.GetCurrentProfile();
		// Earlier levels are marked completed before the run, as a player reaching this level
		// would have them.
		foreach (int before in completedBefore) profile.GetLevel(before).completed = true;
		GameData.info = Manager.locationManager.locations[level].levelInfo;
		GameData.character = Character.Dan;
		GameData.difficulty = (Difficulty)profile.difficulty;
		// The factor is half the profile's difficulty index.
		GameData.difficultyFactor = profile.difficulty * 0.5f;
		// Loot is reset and restored before adding this run's gold and gems; SaveLoot keeps them
		// for the menu scene.
		GameData.ResetLoot();
		GameData.RestoreLoot();
		GameData.AddLoot(LootType.Gold, gold);
		GameData.AddLoot(LootType.BlueGem, gems);
		GameData.lastScore = score;
		GameData.levelCompleted = true;
		GameData.SaveLoot();
		Engine.LoadScene(AppSettings.ScreenMenu);
	}

	/// <summary>
	/// Counts the treasure objects rained into the menu.
	/// </summary>
	static int Treasures() { return Object.FindObjectsOfType(typeof(MenuTreasure)).Length; }

	[Fact]
	public void AWonLevelRainsItsLootCountsTheFactorDownAndRecordsScoreMedalDiaryGemsAndUnlocks()
	{
		LevelTests.Level(1, doorRow: 7, depth: 11, number: 12, theme: Theme.Atlantis);
		Profile profile = OptionsManager.GetCurrentProfile();
		// Level 12 is open after 1 and 10, and Ann plays once 29 is done.
		foreach (int level in new[] { 1, 10, 29 }) profile.GetLevel(level).completed = true;
		// Down to the map, round to the end door and out.
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 1", "hold Horizontal 1", "wait 0.3", "release Horizontal", "wait 1.5",
			"hold Horizontal -1", "wait 0.75", "release Horizontal", "wait 0.5", "button Open", "wait 4");
		// The second walk reaches the end door, and the loop then waits until the menu scene has
		// loaded.
		Game.Type("hold Horizontal -1", "wait 4", "release Horizontal", "wait 0.5", "button Open");
		while (Application.loadedLevelName != AppSettings.ScreenMenu) Game.Type("wait 0.1");
		string errors = "";
		System.Action<LogType, string> collect = (type, line) => { if (type == LogType.Error) errors += line + "\n"; };
		Debug.logged += collect;
		// The expected score is the level's score times 1.5, rounded up and formatted with
		// thousands separators.
		string points = Mathf.CeilToInt(GameData.lastScore * 1.5f).ToString("#,#");
		// One treasure per 12 gold, rounded up, plus one per gem from blue to white; for example,
		// 25 gold gives (25 + 11) / 12 = 3.
		int treasure = (GameData.GetLoot(LootType.Gold, true) + 11) / 12;
		for (var gem = LootType.BlueGem; gem <= LootType.WhiteGem; gem++) treasure += GameData.GetLoot(gem, true);
		// The factor shows x 1.5 first and has counted down to x 1.0 once the points are added.
		Assert.Contains("Factor: x 1.5", Game.Type("wait 2", "show"));
		string screen = Game.Type("wait 3", "show");
		Assert.Equal(treasure, Treasures());
		Assert.Contains("Score: " + points, screen);
		Assert.Contains("Factor: x 1.0", screen);
		screen = Game.Type("wait 4", "show");
		Assert.Contains("new highscore and medal", screen);
		Assert.Contains("Score points: " + points, screen);
		Assert.Contains("Diary text 1: Diary: Level 12 completed.", Game.Type("key Space", "wait 1.5", "show"));
		Assert.Contains("new gem type", Game.Type("key Space", "wait 1", "show"));
		Game.Type("key Space", "wait 5");
		Debug.logged -= collect;
		// No error may be logged during the whole tally.
		Assert.Equal("", errors);
		Assert.Equal((int)MedalLevel.Bronze, profile.GetLevel(12).medalLevel);
		Assert.Equal(new float[] { 1, 1, 0, 0 }, profile.medals);
		// Winning level 12 unlocks location 13 and raises the gem level to 2, which still holds
		// after the menu restarts.
		Assert.True(Manager.locationManager.locations[13].unlocked);
		Assert.Equal(2, GameData.gemLevel);

		Game.Menu(keepPrefs: true);
		Game.Type("click Profile 1", "wait 1", "click Map", "wait 1", "click @Location 12", "wait 2");
		Assert.Contains("Score points: " + points, Game.Type("show"));
		Assert.Equal(2, GameData.gemLevel);
	}

	[Fact]
	public void TheDifficultyGivesFactorAndMedalAKeySkipsTheRainAndAReplayKeepsTheBetterMedal()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		Profile profile = OptionsManager.GetCurrentProfile();
		profile.difficulty = (int)Difficulty.Extreme;
		LevelWon(1, 1000, 1200, 0);
		// A key press during the rain skips it: some treasures are already out and the score
		// window is hidden.
		Game.Type("wait 2.2", "key Space", "wait 1");
		Assert.InRange(Treasures(), 1, 99);
		Assert.False(MenuTreasureSpawner.main.scoreWindow.gameObject.active);
		// On Extreme the run's 1000 points become a 2500-point highscore.
		Assert.Equal(2500, GameData.highscore.points);
		Game.Type("wait 2", "key Space", "wait 3", "key Space", "wait 6");
		Assert.Equal((int)MedalLevel.Gold, profile.GetLevel(1).medalLevel);

		// The replay carries only its own loot, and its lesser medal is not granted.
		profile.difficulty = (int)Difficulty.Easy;
		// The replay brings 24 gold, so (24 + 11) / 12 = 2 treasures; its highscore is its own
		// 100, and the earlier gold medal stays.
		LevelWon(1, 100, 24, 0);
		Game.Type("wait 4");
		Assert.Equal(2, Treasures());
		Assert.Equal(100, GameData.highscore.points);
		Game.Type("key Space", "wait 1");
		Assert.Equal((int)MedalLevel.Gold, profile.GetLevel(1).medalLevel);
		Assert.Equal(new float[] { 1, 1, 1, 1 }, profile.medals);
	}

	[Fact]
	public void TheFifthKeyPieceCompletesTheAtlantisKeyAndOpensAtlantis()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		// Level 54 is won with the listed levels done; the diary reports disc piece 5, the key
		// shows a fifth model, location 70 unlocks and GameData.info moves to level 70.
		LevelWon(54, 100, 0, 0, 1, 10, 12, 13, 15, 29, 32, 33, 34, 35, 52, 53);
		Assert.Contains("Diary text 1: Diary: disc piece 5.", Game.Type("wait 7", "key Space", "wait 1.5", "show"));
		Assert.Equal(4, Manager.atlantisKeyManager.visibleModels);
		Game.Type("key Space", "wait 9");
		Assert.Equal(5, Manager.atlantisKeyManager.visibleModels);
		Assert.True(GameObject.Find("Key piece 5").renderer.enabled);
		Assert.True(Manager.locationManager.locations[70].unlocked);
		Assert.Equal(4, Manager.mapManager.visibleModels);
		Assert.Equal(70, GameData.info.levelNumber);
	}
}
