/*
 * Tests the stats and achievements layer against the native steaminterface library. Its test entry
 * points let a test set the subscription state and read achievement progress and unlocks directly.
 * Subscribed starts the game as subscribed with cleared stats. Afterwards it drops the
 * subscription and destroys StatSingleton, so the next start builds the stat system anew. The
 * tests cover play without a subscription, event-driven counters and achievements, step
 * notifications, queued leaderboard scores and cloud files.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class StatsTests
{
	[DllImport("steaminterface")] static extern void SetSubscribedForTest(int subscribed);
	[DllImport("steaminterface")] static extern bool GetAchievementUnlocked(string name, out bool unlocked);
	[DllImport("steaminterface")] static extern int AchievementProgressForTest(string name);

	/// <summary>
	/// The bool return of GetAchievementUnlocked is ignored, so only the out value is reported.
	/// </summary>
	static bool Unlocked(Ach achievement) { GetAchievementUnlocked(achievement.ToString(), out bool unlocked); return unlocked; }

	/// <summary>Starts the game with the player set as subscribed, all stats cleared; undoes both after.</summary>
	static void Subscribed(System.Action test)
	{
		SetSubscribedForTest(1);
		try {
			Game.Start();
			// The wait lets the stat system come up before its stats are cleared.
			Game.Type("wait 0.5");
			StatsHost.getStatSystem.ClearStats();
			test();
		} finally {
			SetSubscribedForTest(0);
			// Without destroying it, the next test would reuse a stat system created while
			// subscribed.
			UnityEngine.Object.DestroyImmediate(GameObject.Find("StatSingleton"));
		}
	}

	[Fact]
	public void WithoutOwnershipTheGamePlaysOnWithoutTheStatSystem()
	{
		string log = "";
		// Lines of every log type are kept, so the start-up failure messages can be matched.
		Action<LogType, string> collect = (type, line) => log += line + "\n";
		Debug.logged += collect;
		try { Game.Start(); } finally { Debug.logged -= collect; }
		Assert.Contains("Init failed: APP_NOT_SUBSCRIBED", log);
		Assert.Contains("Stat system unavailable", log);
		Assert.False(StatsHost.hasStatSystem);
		// With no stat system the event is ignored and the door stat stays 0, yet the game still
		// moves on to the intro scene.
		AchievementHelper.DoorOpened();
		Assert.Equal(0, Stats.GetIntStat(Stat.DOORS));
		Game.Type("wait 1");
		Assert.Equal("intro", Application.loadedLevelName);
	}

	[Fact]
	public void GameEventsMoveStatsUnlockAchievementsAndChallengesSucceedOrFail()
	{
		Subscribed(() => {
			for (int i = 0; i < 10; i++) AchievementHelper.DoorOpened();
			Assert.Equal(10, Stats.GetIntStat(Stat.DOORS));
			// Ten doors reach the first door achievement but not the second.
			Assert.True(Unlocked(Ach.OPEN_DOORS_A));
			Assert.False(Unlocked(Ach.OPEN_DOORS_B));
			GameData.info = new LevelInfo { levelNumber = 15, depth = 40 };
			GameData.lastScore = 0;
			AchievementHelper.LevelStarting();
			AchievementHelper.Spawned();
			// A death during the run keeps NEVER_RESPAWNED locked; a later run without a death
			// unlocks it.
			AchievementHelper.PlayerDied();
			AchievementHelper.FinishedLevel();
			Assert.False(Unlocked(Ach.NEVER_RESPAWNED));
			AchievementHelper.LevelStarting();
			AchievementHelper.Spawned();
			AchievementHelper.FinishedLevel();
			Assert.True(Unlocked(Ach.NEVER_RESPAWNED));
		});
	}

	[Fact]
	public void ProgressStopsAtTheGoalNotifiesEachNewStepAndSetProgressOnlyRaises()
	{
		Subscribed(() => {
			// The step notification appears only at multiples of 2. The first call brings the stat
			// to 1 and reports 0; the second brings it to 2 and reports 2. Adding 20 stops at the
			// goal of 10 and unlocks.
			Stats.ProgressAchievement(Ach.OPEN_CHESTS_A, Stat.CHESTS, 1, 10, 2);
			Assert.Equal(0, AchievementProgressForTest("OPEN_CHESTS_A"));
			Stats.ProgressAchievement(Ach.OPEN_CHESTS_A, Stat.CHESTS, 1, 10, 2);
			Assert.Equal(2, AchievementProgressForTest("OPEN_CHESTS_A"));
			Stats.ProgressAchievement(Ach.OPEN_CHESTS_A, Stat.CHESTS, 20, 10, 2);
			Assert.Equal(10, Stats.GetIntStat(Stat.CHESTS));
			Assert.True(Unlocked(Ach.OPEN_CHESTS_A));

			// ProgressSetAchievement stores a value instead of adding to it. 5 notifies step 5; 6
			// is stored without reaching a new step; 2 is lower and ignored. 12 is held at 10, yet
			// the achievement stays locked.
			Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_A, Stat.MOST_TRIGGERED, 5, 10, 5, false);
			Assert.Equal(5, AchievementProgressForTest("TRIGGER_ROW_A"));
			Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_A, Stat.MOST_TRIGGERED, 6, 10, 5, false);
			Assert.Equal(5, AchievementProgressForTest("TRIGGER_ROW_A"));
			Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_A, Stat.MOST_TRIGGERED, 2, 10, 5, false);
			Assert.Equal(6, Stats.GetIntStat(Stat.MOST_TRIGGERED));
			Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_A, Stat.MOST_TRIGGERED, 12, 10, 5, true);
			Assert.Equal(10, Stats.GetIntStat(Stat.MOST_TRIGGERED));
			Assert.False(Unlocked(Ach.TRIGGER_ROW_A));
		});
	}

	[Fact]
	public void ScoresQueuedForTwoBoardsGoOutAndComeBackWhenTheBoardsLoad()
	{
		Subscribed(() => {
			var a = new OnlineScoreBoard("Test A", Character.Dan, ScoreBoard.Type.Global);
			var b = new OnlineScoreBoard("Test B", Character.Ann, ScoreBoard.Type.Global);
			// A fixed date lets the returned entry be compared exactly.
			var date = new DateTime(2012, 3, 4).ToBinary();
			a.SubmitScore(new Highscore { points = 500, date = date, difficulty = Difficulty.Hard });
			b.SubmitScore(new Highscore { points = 700, date = date });
			// Board a gets 500 and then 300, but only the 500 comes back, with its difficulty,
			// date and a filled-in name.
			a.SubmitScore(new Highscore { points = 300, date = date });
			a.Save();
			b.Save();
			// Save sends the queued scores, and Load fetches them; each wait lets the requests for
			// both boards finish.
			Game.Type("wait 1");
			a.Load();
			b.Load();
			Game.Type("wait 1");
			Assert.True(a.loaded && b.loaded);
			Highscore top = Assert.Single(a.scores);
			Assert.Equal(500, top.points);
			Assert.Equal(Difficulty.Hard, top.difficulty);
			Assert.Equal(date, top.date);
			Assert.NotEmpty(top.name);
			Assert.Equal(700, Assert.Single(b.scores).points);
		});
	}

	[Fact]
	public void AFileWrittenToTheCloudReadsBackTheSame()
	{
		Subscribed(() => {
			StatSystem system = StatsHost.getStatSystem;
			Assert.True(system.supportsFiles);
			system.WriteFile("Notes.txt", "ab\ncd");
			// The name lookup ignores case, and a missing file reads as an empty string.
			system.ReadFile("notes.TXT", out string text);
			Assert.Equal("ab\ncd", text);
			system.ReadFile("missing.txt", out text);
			Assert.Equal("", text);
		});
	}
}
