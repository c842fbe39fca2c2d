using System.Linq;
using UnityEngine;
using Xunit;

public class TallyTests
{
	/// <summary>What a level leaves when it is won (GameManager.GameWonSequence) after StartLevel set up its run,
	/// with the levels before it completed; then the menu loads, as the level loads it.</summary>
	static void LevelWon(int level, int score, int gold, int gems, params int[] completedBefore)
	{
		Profile profile = OptionsManager.GetCurrentProfile();
		foreach (int before in completedBefore) profile.GetLevel(before).completed = true;
		GameData.info = Manager.locationManager.locations[level].levelInfo;
		GameData.character = Character.Dan;
		GameData.difficulty = (Difficulty)profile.difficulty;
		GameData.difficultyFactor = profile.difficulty * 0.5f;
		GameData.ResetLoot();
		GameData.RestoreLoot();
		GameData.AddLoot(LootType.Gold, gold);
		GameData.AddLoot(LootType.BlueGem, gems);
		GameData.lastScore = score;
		GameData.levelCompleted = true;
		GameData.SaveLoot();
		Engine.LoadScene(AppSettings.ScreenMenu);
	}

	static int Treasures() { return Object.FindObjectsOfType(typeof(MenuTreasure)).Length; }

	[Fact]
	public void AWonLevelRainsItsLootCountsTheFactorDownAndRecordsScoreMedalDiaryGemsAndUnlocks()
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		string errors = "";
		System.Action<LogType, string> collect = (type, line) => { if (type == LogType.Error) errors += line + "\n"; };
		Debug.logged += collect;
		LevelWon(12, 1000, 48, 2, 1, 10);
		Assert.Contains("Factor: x 1.5", Game.Type("wait 1.5", "show"));
		string screen = Game.Type("wait 1.5", "show");
		Assert.Equal(4 + 2, Treasures());
		Assert.Contains("Score: 1,500", screen);
		Assert.Contains("Factor: x 1.0", screen);
		screen = Game.Type("wait 4", "show");
		Assert.Contains("new highscore and medal", screen);
		Assert.Contains("Score points: 1,500", screen);
		Assert.Contains("Diary text 1: Diary: Level 12 completed.", Game.Type("key Space", "wait 1.5", "show"));
		Assert.Contains("new gem type", Game.Type("key Space", "wait 1", "show"));
		Game.Type("key Space", "wait 5");
		Debug.logged -= collect;
		Assert.Equal("", errors);
		Profile profile = OptionsManager.GetCurrentProfile();
		Assert.Equal((int)MedalLevel.Bronze, profile.GetLevel(12).medalLevel);
		Assert.Equal(new float[] { 1, 1, 0, 0 }, profile.medals);
		Assert.True(Manager.locationManager.locations[13].unlocked);
		Assert.Equal(2, GameData.gemLevel);

		Game.Menu(keepPrefs: true);
		Game.Type("click Profile 1", "wait 1", "click Map", "wait 1", "click @Location 12", "wait 2");
		Assert.Contains("Score points: 1,500", Game.Type("show"));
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
		Game.Type("wait 2.2", "key Space", "wait 1");
		Assert.InRange(Treasures(), 1, 99);
		Assert.False(MenuTreasureSpawner.main.scoreWindow.gameObject.active);
		Assert.Equal(2500, GameData.highscore.points);
		Game.Type("wait 2", "key Space", "wait 3", "key Space", "wait 6");
		Assert.Equal((int)MedalLevel.Gold, profile.GetLevel(1).medalLevel);

		// The replay carries only its own loot, and its lesser medal is not granted.
		profile.difficulty = (int)Difficulty.Easy;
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
