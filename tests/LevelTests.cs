/*
 * Starts real levels through the theme's loader with a fixed seed, starting door and pool chances,
 * then walks the player with typed commands. The tests check tower building, sight and fog,
 * scoring, deaths and respawns, doors and keys, the end of the game, and pool picks. Level resets
 * the menu and profile, clears leftover pools and fills GameData before loading, so every test can
 * call it more than once. Positions use Position(row, column), while Player.gridPosition is a
 * Vector2 with the column as x and the row as y, compared with Near.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>Starts a level as the level choice does (GameData, then the theme's loader), as Ann unless told, with a set seed and first door, and the chances that its pools give.</summary>
	internal static void Level(int seed, int doorRow = 6, int depth = 30, int number = 1, Theme theme = Theme.Aztec, bool key = false, int lastScore = 0, int gemLevel = 5, float wait = 3, Character character = Character.Ann, params LevelInfo.Pool[] pools)
	{
		Game.Menu();
		Game.NewProfile(1, "Alice");
		// Pools left by an earlier level would otherwise be reused by the new one.
		ForgetPools();
		// The minimum and maximum door frequencies are equal, which fixes the spacing of doors.
		GameData.info = new LevelInfo { levelNumber = number, theme = theme, depth = depth, doorFrequencyMin = 4, doorFrequencyMax = 4, pools = pools, noEndCrumbling = true };
		GameData.character = character;
		GameData.difficultyFactor = 0.5f;
		GameData.gemLevel = gemLevel;
		GameData.randomSeed = seed;
		// Row first, then column 3. The player then stands at gridPosition (3, doorRow).
		GameData.startingDoor = new Position(doorRow, 3);
		GameData.gotKey = key;
		GameData.lastScore = lastScore;
		GameData.ResetLoot();
		// The loader scene is named after the theme in lower case, for example "aztec loader" for
		// Theme.Aztec.
		Engine.LoadScene(theme.ToString().ToLower() + " loader");
		// The wait gives the loader and the first rows time to build before the test goes on.
		Game.Type("wait " + wait);
	}

	/// <summary>The pools of a level that a test left without unloading it are forgotten, as unloading does.</summary>
	internal static void ForgetPools()
	{
		((IDictionary)typeof(ObjectPool).GetField("_Pools", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	/// <summary>A pool of the level's info giving the named prefabs a chance, the difficulty weighing fully on them.</summary>
	static LevelInfo.Pool Pool(string name, float chance, params string[] items)
	{
		// Every item gets the same chance, and modifier 1 lets the difficulty weigh fully on it.
		return new LevelInfo.Pool { name = name, items = items.Select(i => new LevelInfo.PoolItem { name = i, chance = chance, modifier = 1 }).ToArray() };
	}

	/// <summary>
	/// Every Debug.logged message from this call on is added to the returned list. The handler is
	/// never removed.
	/// </summary>
	internal static List<string> Log()
	{
		var lines = new List<string>();
		Debug.logged += (type, message) => lines.Add(message);
		return lines;
	}

	static string Row(int row)
	{
		// '.' marks an empty cell, '$' a TreasureSpace, 'T' a block with a Trap under it and '#'
		// any other block. Any other non-null cell must be a Block, or the cast throws.
		return new string(Grid.main.rows[row].blocks.Select(b => b == null ? '.' : b is TreasureSpace ? '$' : ((Block)b).GetComponentInChildren<Trap>() ? 'T' : '#').ToArray());
	}

	[Fact]
	public void TheTowerIsBuiltRowByRowAsThePlayerDescendsAndShowsWhatIsInSight()
	{
		Level(4);
		Grid grid = Grid.main;
		int built = grid.rows.Count;
		// Only part of the tower, between 10 and 20 rows, exists right after the start.
		Assert.InRange(built, 10, 20);
		Assert.Equal(new Vector2(3, 6), Player.main.gridPosition, new Near());
		var floor = (Block)grid.rows[7].blocks[3];
		var far = (Block)grid.rows[8].blocks[20];
		// The floor under the player is in sight and drawn. A block at column 20 is hidden and its
		// fog is shown instead.
		Assert.True(floor.cube.renderer.enabled);
		Assert.False(far.cube.renderer.enabled);
		Assert.True(grid.rows[8].fog[20].renderer.enabled);

		// Right, off the edge, down three rows: more rows are built, the view follows.
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 2");
		Assert.Equal(new Vector2(5, 9), Player.main.gridPosition, new Near());
		Assert.True(grid.rows.Count > built);
		// The camera's y follows the row, so at row 9 it sits near -9.
		Assert.InRange(Camera.main.transform.position.y, -9.5f, -8.5f);
		Assert.True(((Block)grid.rows[10].blocks[5]).cube.renderer.enabled);
		Assert.False(grid.rows[9].fog[4].renderer.enabled);
	}

	[Fact]
	public void GemsAndGoldScoreTimesTheMultiplierThatATrapRaised()
	{
		// A level without the tentacles, gargoyles and water of the others.
		Level(19, doorRow: 10, pools: new[] { Pool("Walls", 0, "Tentacle Wall", "Gargoyle Wall"), Pool("Blocks", 0, "Water Block") });
		// A step towards the spike wall on the left sets it off, not close enough to be hit.
		Game.Type("hold Horizontal -0.2", "wait 0.2", "release Horizontal", "wait 0.3");
		Assert.Equal(2, GameManager.main.multiplier);
		// The dispenser on the right gives gold, the next one a gem.
		int gold = GameData.GetLoot(LootType.Gold, true), gems = GameData.GetLoot(LootType.BlueGem, true);
		Game.Type("hold Horizontal 1", "wait 0.25", "release Horizontal", "wait 3");
		Assert.Equal(gold + 500, GameData.GetLoot(LootType.Gold, true));
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 3");
		Assert.Equal(gems + 1, GameData.GetLoot(LootType.BlueGem, true));
		Assert.Equal(600, GameManager.main.score);
		string screen = Game.Type("show");
		Assert.Contains("Score: 600", screen);
		Assert.Contains("Multiplier: x2", screen);
		Assert.Contains("Depth: -20 m", screen);
		// The meter's width is somewhere between 1 and 100 pixels while the multiplier is raised.
		Assert.InRange(Hud.main.transform.FindChild("Multiplier Meter").guiTexture.pixelInset.width, 1, 100);

		// A gem floating within twice its pickup distance is drawn in.
		Transform near = new GameObject("Near").transform;
		// At 0.9 units to the right, the gem lies within twice its pickup distance, so it is drawn
		// in rather than picked up at once.
		near.position = Player.main.transform.position + Vector3.right * 0.9f;
		SpawnFunction.Spawn(ObjectPool.GetPool("Treasure").transform.FindChild("BlueGem").gameObject, near);
		Game.Type("wait 0.5");
		Assert.Equal(gems + 2, GameData.GetLoot(LootType.BlueGem, true));
	}

	[Fact]
	public void ATrapKillsAndThePlayerStartsAgainAtTheSavePoint()
	{
		Level(30, doorRow: 10);
		List<string> log = Log();
		Game.Type("hold Horizontal -1", "wait 0.5", "release Horizontal", "wait 1");
		// The cause of death and the game over are both logged, and the theme's game over object
		// becomes active.
		Assert.Contains("Death by Spikes", log);
		Assert.Contains("Game Over", log);
		Assert.True(ReferenceHelper<ThemeHelper>.main.gameOver.active);
		// After nine seconds the level scene is loaded again, and the player is alive at the save
		// point, row 10, column 3.
		Game.Type("wait 9");
		Assert.Equal("aztec level", Application.loadedLevelName);
		Assert.False(Player.main.dead);
		Assert.Equal(new Vector2(3, 10), Player.main.gridPosition, new Near());
	}

	/// <summary>Where the level's pools hold nearly only one of these traps, the first one met kills with its own cause.</summary>
	[Theory]
	[InlineData("Walls", "Tentacle Wall", "Tentacle")]
	[InlineData("Walls", "Gargoyle Wall", "Gargoyle")]
	[InlineData("Blocks", "Water Block", "Drowning")]
	public void TentaclesGargoylesAndWaterKillTheirOwnWay(string pool, string trap, string cause)
	{
		// A chance of 1000 against the other items' chances makes the named trap all but certain.
		Level(4, pools: Pool(pool, 1000, trap));
		List<string> log = Log();
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 1");
		Assert.Contains("Death by " + cause, log);
		Assert.Contains("Game Over", log);
		Game.Type("wait 9");
		Assert.False(Player.main.dead);
		// Without a door change, the respawn point is the default starting door, row 6, column 3.
		Assert.Equal(new Vector2(3, 6), Player.main.gridPosition, new Near());
	}

	[Fact]
	public void AKeyOpensADoorThatLeadsToTheNextOneTheNewSavePoint()
	{
		Level(4, key: true);
		List<string> log = Log();
		// Right off the ledge, then back left to the door beside the landing. The key image is lit
		// while the key is held.
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 2", "hold Horizontal -1", "wait 0.4", "release Horizontal", "wait 1");
		GUITexture keyImage = Hud.main.transform.FindChild("Key").guiTexture;
		Assert.True(keyImage.enabled);
		// The first Open unlocks the door and the second enters it. The key is used up and the far
		// door at row 14, column 10 becomes the save point.
		Game.Type("button Open", "wait 1", "button Open", "wait 3");
		Assert.Contains("traveling to (14, 10)", log);
		Assert.False(GameData.gotKey);
		Assert.False(keyImage.enabled);
		Assert.Equal(new Position(14, 10), GameData.startingDoor);
		Assert.Equal(new Vector2(10, 14), Player.main.gridPosition, new Near());
		Assert.Contains("Help Text: Save point reached.", Game.Type("show"));
	}

	[Fact]
	public void TheMapAtTheBottomOpensTheDoorsOutAndTheLastLevelEndsTheGame()
	{
		// A shallow, 11-row Atlantis tower as level 70, the last level, so that winning ends the
		// game.
		Level(1, doorRow: 7, depth: 11, number: 70, theme: Theme.Atlantis);
		List<string> log = Log();
		// Down two ledges to the bottom, then left to the map.
		Game.Type("hold Horizontal 1", "wait 0.5", "release Horizontal", "wait 1", "hold Horizontal 1", "wait 0.3", "release Horizontal", "wait 1.5",
			"hold Horizontal -1", "wait 0.75", "release Horizontal", "wait 0.5");
		// Picking up the map at the bottom switches the level into end game mode and starts the
		// collapse.
		Game.Type("button Open", "wait 4");
		Assert.True(GameManager.main.endGameMode);
		Assert.True(ReferenceHelper<ThemeHelper>.main.endOfLevelCollapse.active);
		// Half round the tower to the end door, out through it.
		Game.Type("hold Horizontal -1", "wait 4", "release Horizontal", "wait 0.5", "button Open", "wait 6");
		Assert.Contains("Level Won", log);
		Assert.True(GameData.levelCompleted);
		// Winning the last level loads "win game" instead of returning to the menu, and Escape
		// leaves it for the menu.
		Assert.Equal("win game", Application.loadedLevelName);
		Game.Type("wait 1", "key Escape", "wait 1");
		Assert.Equal(AppSettings.ScreenMenu, Application.loadedLevelName);
	}

	[Fact]
	public void TheTowerComesFromItsSeedWithRoomAtTheDoorAndTheMapAndFloorAtTheBottom()
	{
		Level(1, doorRow: 7, depth: 11, wait: 1);
		// Rows 7 to 11 as strings, from the door row to the bottom.
		string[] first = Enumerable.Range(7, 5).Select(Row).ToArray();
		// Columns 2 to 4 of the door row are empty, so there is room at the door in column 3.
		Assert.Equal("...", first[0].Substring(2, 3));
		// The three blocks under that room have difficulty modifier 0, so their difficulty does
		// not rise.
		Assert.All(Enumerable.Range(2, 3), c => Assert.Equal(0, ((Block)Grid.main.rows[8].blocks[c]).GetComponent<Spawnable>().difficultyModifier));
		// Row 10, just above the bottom, is empty across the whole width.
		Assert.Equal(new string('.', Grid.TotalWidth), first[3]);
		Assert.All(Grid.main.rows[11].blocks, b => Assert.IsType<EndGameCrumbleFloor>(b));
		Assert.IsType<MapWall>(Grid.main.GetWall(new Position(10, 3)));
		Assert.NotNull(((Wall)Grid.main.GetWall(new Position(10, 19))).cube.GetComponent<Door>());

		// The same seed rebuilds the same rows, and seed 2 builds different ones.
		Level(1, doorRow: 7, depth: 11, wait: 1);
		Assert.Equal(first, Enumerable.Range(7, 5).Select(Row).ToArray());
		Level(2, doorRow: 7, depth: 11, wait: 1);
		Assert.NotEqual(first, Enumerable.Range(7, 5).Select(Row).ToArray());
	}

	[Fact]
	public void SightRangeWrapsRoundTheTowerAndEndsAtTheLockedRows()
	{
		Level(4, wait: 1);
		Player.main.gridPosition = new Vector2(0.5f, 10);
		// From column 0.5, the wall at column 31 and a position three rows down at column 0 are in
		// sight. Sight wraps round the tower, while columns 4 and 28 on row 10 are out of range.
		Assert.False(Grid.GetPosHidden(new Position(10, 31), false));
		Assert.False(Grid.GetPosHidden(new Position(13, 0), false));
		Assert.True(Grid.GetPosHidden(new Position(10, 4), false));
		Assert.True(Grid.GetPosHidden(new Position(10, 28), false));
		// A wall on a corner shows when the one across the corner is seen.
		Player.main.gridPosition = new Vector2(4.5f, 10);
		// With the corner flag set, the wall at column 8 counts as seen from column 4.5. Without
		// the flag it stays hidden.
		Assert.False(Grid.GetPosHidden(new Position(10, 8), true));
		Assert.True(Grid.GetPosHidden(new Position(10, 8), false));
		Grid.main.lockedRow = 11;
		// Once row 11 is locked, row 10 is hidden even at column 6, close to the player.
		Assert.True(Grid.GetPosHidden(new Position(10, 6), false));
	}

	[Fact]
	public void APoolPicksByChanceWithTheDifficultyWeighingOnTheRiskyOnesAndTheGemLevelOnTheGems()
	{
		// With gem level 1, every gem that the treasure pool gives is a blue gem, and 200 picks
		// include at least one gem and no nulls.
		Level(4, gemLevel: 1, wait: 1);
		var treasure = Enumerable.Range(0, 200).Select(i => ObjectPool.GetRandomSpawnable("Treasure")).ToList();
		Assert.DoesNotContain(null, treasure);
		Assert.All(treasure.Select(t => t.GetComponent<Gem>()).Where(g => g != null), g => Assert.Equal(LootType.BlueGem, g.type));
		Assert.Contains(treasure, t => t.GetComponent<Gem>());

		GameData.difficultyFactor = 1.5f;
		GameObject go = new GameObject("PoolTest");
		// The new pool takes its items from its child objects, registered under "Test".
		var pool = go.AddComponent<ObjectPool>();
		pool.poolName = "Test";
		foreach (var (name, chance, modifier) in new[] { ("safe", 2f, 0f), ("risky", 1.5f, 1f) }) {
			var item = new GameObject(name).AddComponent<Spawnable>();
			item.transform.parent = go.transform;
			item.chance = chance;
			item.difficultyModifier = modifier;
		}
		var picks = Enumerable.Range(0, 2000).Select(i => ObjectPool.GetRandomSpawnable("Test").name).ToList();
		// The risky one's chance doubles at this difficulty: 3 against 2.
		Assert.Equal(3f, go.transform.FindChild("risky").GetComponent<Spawnable>().chance);
		// With chances 3 and 2, the risky item is expected 3/5 of the time, 1200 out of 2000, with
		// a margin of 100 either way.
		Assert.InRange(picks.Count(n => n == "risky"), 1100, 1300);
		Assert.False(go.transform.FindChild("safe").gameObject.active);
	}

	[Fact]
	public void RetryingCostsScoreByTheDifficulty()
	{
		Level(4, lastScore: 1000, wait: 1);
		// At difficulty 0.5, retrying costs 65 of the last score of 1000, and the lower score is
		// also kept as the new last score.
		Assert.Equal(935, GameManager.main.score);
		Assert.Equal(935, GameData.lastScore);
		GameData.difficultyFactor = 2;
		GameData.lastScore = 1000;
		// The level scene is loaded directly this time, so the pools are cleared first as Level
		// does.
		ForgetPools();
		Engine.LoadScene("aztec level");
		// At difficulty 2 the same retry costs 250.
		Assert.Equal(750, GameManager.main.score);
	}

	[Fact]
	public void TheMultiplierRisesAStepAtATimeAndFallsWithTheMeter()
	{
		Level(4, wait: 1);
		GameManager gm = GameManager.main;
		gm.AddMultiplier(1.5f);
		// A partial step still raises the multiplier by exactly one, and the score added is
		// doubled, 10 to 20.
		Assert.Equal(2, gm.multiplier);
		Assert.Equal(20, gm.AddScore(10));
		gm.AddMultiplier(10);
		// The meter stops at 5, and the multiplier rises by only one step, to 3.
		Assert.Equal(5f, gm.multiplierMeter);
		Assert.Equal(3, gm.multiplier);
		gm.multiplierMeter = 1.1f;
		Game.Type("wait 1");
		// With the meter set to 1.1, the multiplier drops to 2 within a second, and below 1 it
		// drops to 1.
		Assert.Equal(2, gm.multiplier);
		gm.multiplierMeter = 0.9f;
		Game.Type("wait 0.1");
		Assert.Equal(1, gm.multiplier);
	}

	[Fact]
	public void NoKeyComesWithinFiveSecondsOfAnotherNorBeyondThreeInPlay()
	{
		Level(4, wait: 1);
		Transform pool = ObjectPool.GetPool("Treasure").transform;
		Spawnable key = pool.FindChild("Key").GetComponent<Spawnable>();
		Spawnable pick = key;
		GameManager.KeyCheck(ref pick, "Treasure");
		// A key picked within five seconds of another is replaced by something else from the pool.
		Assert.Null(pick.GetComponent<Key>());
		Game.Type("wait 5");
		GameData.gotKey = true;
		GameManager.main.treasures.Add(key.GetComponent<Key>());
		// The same key is added twice and counts as two, which with the held key makes three in
		// play.
		GameManager.main.treasures.Add(key.GetComponent<Key>());
		pick = key;
		GameManager.KeyCheck(ref pick, "Treasure");
		Assert.Null(pick.GetComponent<Key>());
		GameData.gotKey = false;
		Game.Type("wait 5");
		pick = key;
		GameManager.KeyCheck(ref pick, "Treasure");
		// With no key held and five seconds passed, the key is kept.
		Assert.NotNull(pick.GetComponent<Key>());
	}

	/// <summary>Grid positions compared to within three tenths.</summary>
	internal class Near : IEqualityComparer<Vector2>
	{
		public bool Equals(Vector2 a, Vector2 b) { return Mathf.Abs(a.x - b.x) < 0.3f && Mathf.Abs(a.y - b.y) < 0.3f; }
		/// <summary>
		/// All values hash alike, so lookups fall back to Equals. A tolerant equality cannot give
		/// matching hashes for values that are near but not equal.
		/// </summary>
		public int GetHashCode(Vector2 v) { return 0; }
	}
}
