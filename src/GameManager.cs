/*
 * Runs one level of a tower-shaped grid game from a single MonoBehaviour, whose instance is
 * published in the static main field. Awake seeds the random generators from GameData, carries the
 * score over and picks the player; Start trims treasure chances by gem level and starts the level
 * and startup coroutines. Once a second, the level coroutine moves blocks into the row five rows
 * above the player, counts what is in sight, and lets the best-ranked wall act. Score, multiplier,
 * key limits and scene changes for game over, winning or the menu keep their lasting state in
 * GameData across loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Control the flow of data between classes.
/// </summary>
public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static KeyCheck reaches the treasure list through it.
    /// </summary>
    public static GameManager main;

    public Player player;

    /// <summary>
    /// Both are seeded from the same GameData seed, so they start with identical sequences.
    /// </summary>
    public static Random random, randomShuffle;

    public int targetFrameRate = 60;

    public float desiredBlockWallRatio = 0.4f;

    public List<Treasure> treasures;

    private Grid _grid;
    /// <summary>
    /// Reused each tick: cleared, filled with one action per wall in sight, then sorted.
    /// </summary>
    private List<IAction> _ranking;

    /// <summary>
    /// Keyed by Position.GetHashCode, which is the key Shuffle removes a moved block under.
    /// </summary>
    public SortedList<int, Position> visiblePositions;

    public event EventHandler unloadLevel;

    /// <summary>
    /// The multiplier starts at 0, so AddScore adds nothing until the first AddMultiplier call
    /// raises it to 1.
    /// </summary>
    public int score = 0, multiplier;

    public float multiplierMeter = 0;

    public bool drawGizmos = false;

    public bool endGameMode;
    public float endGameModeStarted;
    /// <summary>
    /// Set by EndGame; each level-end treasure spent costs 1.
    /// </summary>
    private float _chanceForTreasure;
    private bool _gameInitialized;

    public float visibilityRange;

    /// <summary>
    /// RunLevelSequence skips block spawning while Time.time is below this; PlayerLeaveDoorSequence
    /// sets it 3 seconds ahead.
    /// </summary>
    private float _noActionsTime = 0;

    /// <summary>
    /// Static, so the five-second key gap in KeyCheck is measured across every caller.
    /// </summary>
    private static float _lastKeySpawned;

    public int visibleBlockCount, visibleWallCount;

    #region events
    /// <summary>
    /// Only when drawGizmos is on, this draws an editor icon at the block position of every
    /// position in sight.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (!drawGizmos) return;
        if (visiblePositions == null) return;
        
        foreach (var entry in visiblePositions)
        {

            Vector3 position;
            var pos = entry.Value;
            position = (Slice.BlockPosition(pos.column, entry.Value.row));

            Gizmos.DrawIcon(position, "location.psd");
        }
    }

    public void OnApplicationQuit()
    {

        L.Save();

    }

    /// <summary>
    /// If the theme's music is unset, this logs and returns before seeding random, setting main or
    /// picking the player.
    /// </summary>
    public void Awake()
    {

        if (ReferenceHelper<ThemeHelper>.main.music == null)
        {
            Debug.LogError("ThemeHelper: music not set", ReferenceHelper<ThemeHelper>.main);
            return;
        }
        ReferenceHelper<ThemeHelper>.main.music.volume = OptionsManager.GetCurrentProfile().volumeMusic;
        ReferenceHelper<ThemeHelper>.main.music.ignoreListenerVolume = true;
        // With the listener muted and the music ignoring listener volume, only the music is heard.
        AudioListener.volume = 0;
        RenderSettings.ambientLight = Color.grey * OptionsManager.GetCurrentProfile().brightness;
        enabled = true;

        random = new Random(GameData.randomSeed);
        randomShuffle = new Random(GameData.randomSeed);
        main = this;

        _ranking = new List<IAction>();
        visiblePositions = new SortedList<int, Position>();

        _lastKeySpawned = Time.time;

        // For example, a previous score of 1000 at difficulty factor 2 gives 1000 × 0.75 / 5 =
        // 150, times 5 = 750.
        var previousScore = GameData.lastScore;

        //punish for re-trying levels!
        score = (int)Math.Floor((previousScore * (1.0 - GameData.difficultyFactor * 0.125) / 5)) * 5;

        GameData.lastScore = score;

        GameData.RestoreLoot();

        var charString = GameData.character.ToString();
        // The player is the first character holding a component whose type name equals the chosen
        // character's name; it is placed at WallPosition(3, 6) and enabled.
        foreach (var character in ReferenceHelper<GameHelper>.main.characters)
        {
            player = character.GetComponent(charString) as Player;

            if (player == null) continue;

            player.transform.position = Slice.WallPosition(3, 6);
            player.Enable();
            break;
        }
    }

    public void Start()
    {
        Application.targetFrameRate = targetFrameRate;

        _grid = Grid.main;

        treasures = new List<Treasure>();
        visiblePositions.Clear();

        // Both coroutines begin this frame: RunLevelSequence runs until its first yield, and then
        // InitializeSequence marks the player dead and disabled.
        StartCoroutine(RunLevelSequence());

        StartCoroutine(InitializeSequence());

        var maxLootType = (LootType)GameData.gemLevel;

        // With gem level 2 the factor is 0.4, so gold streams and keys keep 40% of their chance;
        // at level 0 they never spawn.
        var multiBlueTreasure = (int)maxLootType / 5.0f;

        var treasurePool = ObjectPool.GetPool("Treasure");
        treasurePool.transform.FindChild("GoldStream").GetComponent<Spawnable>().chance *= multiBlueTreasure;
        treasurePool.transform.FindChild("Key").GetComponent<Spawnable>().chance *= multiBlueTreasure;

        // Gems are ranked by their LootType order, so any gem above the current gem level can't be
        // spawned.
        foreach (var gem in treasurePool.GetComponentsInChildren<Gem>())
        {
            if (gem.type > maxLootType)
                gem.GetComponent<Spawnable>().chance = 0;
        }

        //remove items that are too valuable to give to player at start of level
        foreach (var gem in ObjectPool.GetPool("LevelEndTreasure").GetComponentsInChildren<Gem>())
        {
            if (gem.type > maxLootType)
                gem.GetComponent<Spawnable>().chance = 0;
        }
    }

    /// <summary>
    /// The level's run. Once the grid holds the starting door, the player comes out of it and a
    /// life begins (the level itself started in the menu). Then, every second while the game runs,
    /// the rows far above the player are filled, locked and cleared, the blocks and walls in sight
    /// are counted, and the wall in sight best ranked for it spawns a block, except while the
    /// player comes out of a door. Once the map is taken, treasure comes out of the walls in sight
    /// while the end-game chance lasts.
    /// </summary>
    IEnumerator RunLevelSequence()
    {
        // Waits until the grid has rows past the starting door's row.
        while (_grid.rows.Count <= GameData.startingDoor.row + 1)
            yield return null;

        PlayerLeaveDoor((Wall)_grid.GetWall(GameData.startingDoor));
        AchievementHelper.Spawned();

        _gameInitialized = true;
        StartCoroutine(StatTicker());

        while (true)
        {
            // The one-second wait still runs while disabled; only the work after it is skipped.
            var time = Time.time + 1;
            while (Time.time < time) yield return null;

            if (!enabled) continue;

            Shuffle();
            _grid.DisposeRow();

            var walls = VisibleWalls();

            // At most one level-end treasure comes out per second, at a random wall in sight.
            if (endGameMode && _chanceForTreasure >= 1 && walls.Count > 0)
            {
                _chanceForTreasure -= 1;
                var wall = walls[random.Next(walls.Count)];
                var treasure = SpawnFunction.SpawnFromPool(wall.spawnTarget, "LevelEndTreasure");
                if (treasure != null && treasure.GetComponent<Treasure>())
                    treasures.Add(treasure.GetComponent<Treasure>());
            }

            if (Time.time < _noActionsTime) continue;

            _ranking.Clear();
            var playerPosition = player.gridPosition;
            foreach (var wall in walls)
            {
                // Column distance wraps around the tower: if TotalWidth were 32, columns 1 and 30
                // would be 3 apart, not 29.
                var columns = Mathf.Abs(wall.position.column - playerPosition.x);
                columns = Mathf.Min(columns, Grid.TotalWidth - columns);
                var distance = Mathf.RoundToInt(columns + Mathf.Abs(wall.position.row - playerPosition.y));
                _ranking.Add(new SpawnBlockAction(wall, distance));
            }
            // Actions with priority -1 are dropped; CompareActions then puts the highest priority
            // first.
            _ranking.RemoveAll(action => action.Priority == -1);
            _ranking.Sort(CompareActions);

            // Yielding the started coroutine holds the next tick until the chosen action's
            // sequence ends.
            if (_ranking.Count > 0)
                yield return StartCoroutine(_ranking[0].Sequence());
        }
    }

    /// <summary>
    /// The walls at the positions in sight, counting the blocks and walls there on the way.
    /// </summary>
    List<Wall> VisibleWalls()
    {
        var walls = new List<Wall>();
        visibleBlockCount = 0;
        visibleWallCount = 0;
        foreach (var position in visiblePositions.Values)
        {
            // Blocks are counted once per position, while a wall covering several positions is
            // counted and listed only once.
            if (_grid.GetBlock(position) as Block) visibleBlockCount++;
            var wall = _grid.GetWall(position) as Wall;
            if (!wall || walls.Contains(wall)) continue;
            visibleWallCount++;
            walls.Add(wall);
        }
        return walls;
    }

    IEnumerator StatTicker()
    {
        while (_gameInitialized)
        {
            var nextTime = Time.time + 1;
            while (Time.time < nextTime)
                yield return null;


            AchievementHelper.Tick();
        }
    }

    IEnumerator InitializeSequence()
    {
        // With this false, the profiler is left off.
        var profileEnabled = false;

        Profiler.enabled = false;

        player.enabled = false;
        player.dead = true;
        yield return null;

        // Time.time then advances at a hundredth of real speed, so the timed waits in other
        // coroutines barely move until frame 30.
        Time.timeScale = 0.01f;
        while (Time.frameCount < 30)
            yield return null;

        View.main.enabled = true;
        Time.timeScale = 1.0f;

        if (profileEnabled)
            StartCoroutine(EnableProfiler());
    }

    static IEnumerator EnableProfiler()
    {
        var time = Time.time + 2;
        while (Time.time < time)
            yield return null;

        // The profiler is turned on two seconds later and writes to gamelog.txt.
        Profiler.enabled = true;
        Profiler.logFile = "gamelog.txt";

    }


    #endregion

    /// <summary>
    /// Saving score, depth and loot here lets the next load of this level restore them; depth is
    /// twice the height, rounded, so y = -10.3 gives -21.
    /// </summary>
    public void PlayerLeaveDoor(Wall doorWall)
    {
        GameData.lastScore = score;
        GameData.lastDepth = Mathf.RoundToInt(Player.main.transform.position.y * 2.0f);

        GameData.SaveLoot();

        StartCoroutine(PlayerLeaveDoorSequence(doorWall));
    }

    IEnumerator PlayerLeaveDoorSequence(Wall doorWall)
    {
        // Three seconds without block-spawn actions covers most of the exit timeline below.
        _noActionsTime = Time.time + 3;

        var doorInFront = doorWall.cube.GetComponent<Door>();

        if (!doorInFront)
        {
            Debug.LogError("Altar! " + doorWall.position, doorWall);
        }

        // The door opens at once; the player is freed and sent out of it, faced to twice the
        // door's side.
        var openSuccess = doorInFront && doorInFront.OpenOverride();
        if (!openSuccess)
            Debug.LogError("Couldn't open door.", doorInFront);

        player.enabled = true;

        player.dead = false;

        player.LeaveDoor(doorWall.transform);

        player.ForceSide(Grid.GetSide(doorWall.position.column) * 2);

        //register new position to store for next load
        GameData.startingDoor = doorWall.position;

        // Timeline: the door closes 1.5 s after opening, and 0.25 s later a wall replaces it if
        // disappearAfterExit is set.
        var time = Time.time + .25f;

        while (Time.time < time) yield return null;

        time = Time.time + 1.25f;

        while (Time.time < time) yield return null;

        if (doorInFront) doorInFront.Close();

        time = Time.time + .25f;

        while (Time.time < time) yield return null;

        if (doorInFront && doorInFront.disappearAfterExit)
            doorInFront.wall.SpawnWall();

        yield break;
    }

    void WakePlayer()
    {
        player.rigidbody.WakeUp();
    }

    /// <summary>
    /// Replaces the passed spawnable by re-rolling from the named pool while it holds a Key. This
    /// happens within five seconds of the last key, or when GameData.gotKey plus the keys among the
    /// treasures reach 3. The key time is recorded before the count, even if the key is then
    /// re-rolled.
    /// </summary>
    public static void KeyCheck(ref Spawnable spawnable, string poolName)
    {
        if (!spawnable.GetComponent<Key>()) return;

        if (Time.time < _lastKeySpawned + 5)
        {
            while (spawnable.GetComponent<Key>())
            {
                spawnable = ObjectPool.GetRandomSpawnable(poolName);
            }
            return;
        }

        _lastKeySpawned = Time.time;

        int keys = 0;

        if (GameData.gotKey) keys++;

        keys += main.treasures.FindAll(IsKey).Count;

        if (keys >= 3)
        {
            while (spawnable.GetComponent<Key>())
            {
                spawnable = ObjectPool.GetRandomSpawnable(poolName);
            }
        }
    }

    static bool IsKey(Treasure treasure)
    {
        return treasure.GetComponent<Key>();
    }


    /// <summary>
    /// Fills the row five rows above the player, left to right, with blocks lifted from rows
    /// between the grid's top row and that row; it then locks the row if Grid.IsLockable allows. It
    /// does nothing while the player is dead or dying.
    /// </summary>
    void Shuffle()
    {
        if (player.dead || player.dying) return;

        int tracker = 0;
        var playerRow = Mathf.RoundToInt(-player.transform.position.y);

        var startRow = _grid.lockedRow + 1; //make sure we dont match half way in prefab
        var endRow = playerRow - 5;

        var bottomRow = _grid.topRow + 1;
        var topRow = endRow - 1;


        // Because startRow is at most endRow after this check, targetRowTracker always equals
        // endRow.
        if (startRow > endRow) return;
        if (bottomRow > topRow) return;

        var targetRowTracker = Math.Max(startRow, endRow);
        Slice targetRow = _grid.rows[targetRowTracker];

        int column = 0;
        while (true)
        {
            TestOverflow(ref tracker, "");

            //find empty spot in our target area
            Position target;
            // True means the row has no more room (full, or a placeholder was reached), so filling
            // stops.
            if (GetFreeTarget(ref targetRow, ref column, out target))
                break;

            //so we know there is a spot open, find an available block
            var block = GetBlock(bottomRow, topRow);

            // No block left to lift ends the pass without trying to lock the row.
            if (block == null) return;

            var blockPosition = block.position;
            // The block leaves its old slot and the positions in sight before it is put in the
            // target slot.
            _grid.rows[blockPosition.row].blocks[blockPosition.column] = null;

            visiblePositions.Remove(blockPosition.GetHashCode());

            // target.row is the same row, and column keeps its value, so the next search resumes
            // where this one stopped.
            targetRow = _grid.rows[target.row];
            if (targetRow.blocks[target.column] != null)
            {
                Debug.LogError("target position already taken! " + targetRow.row + ", " + target.column,
                    targetRow.blocks[target.column] as Block);
                return;
            }

            targetRow.blocks[target.column] = block;

            block.transform.position = Slice.BlockPosition(target.column, target.row);
            block.transform.rotation = Slice.BlockRotation(target.column);

            block.position = target;
            block.side = Grid.GetSide(target.column);
            block.Refresh();
        }

        if (Grid.IsLockable(targetRow))
        {
            Grid.main.LockRow(targetRow);
        }

    }

    /// <summary>
    /// Scans targetRow from column. An empty slot, or one freed by destroying a TreasureSpace,
    /// becomes the target and gives false. A BlockPlaceHolder, or running past the last column,
    /// gives true with no target.
    /// </summary>
    static bool GetFreeTarget(ref Slice targetRow, ref int column, out Position target)
    {
        target = new Position();
        target.row = targetRow.row;

        int tracker = 0;
        while (true)
        {
            TestOverflow(ref tracker, "Find spot");

            var item = targetRow.blocks[column];

            if (item == null) break;

            if (item is TreasureSpace)
            {
                item.DestroyBlock();
                break;
            }
            if (item is Block)
            {
                column++;
                if (column >= Grid.TotalWidth) return true;
            }
            else if (item is BlockPlaceHolder)
            {
                return true;
            }
            else
            {
                Debug.LogError("What is this? " + item + " @" + item.position, item.transform);
                Debug.LogError("What is this? " + item.transform.gameObject.name, item.transform);
            }

            //try next available spot
        }

        target.column = column;

        // If destroying a TreasureSpace did not empty the slot, the target is refused.
        if (targetRow.blocks[target.column] != null)
        {
            Debug.LogError("target position already taken! " + targetRow.row + ", " + target.column,
                targetRow.blocks[target.column] as Block);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches rows in increasing index from minBlockHeight to maxBlockHeight, skipping rows that
    /// are not Locked or Ready. It returns the first block in column order that is not a
    /// TreasureSpace, or null once past maxBlockHeight.
    /// </summary>
    Block GetBlock(int minBlockHeight, int maxBlockHeight)
    {
        int tracker = 0;
        Block result = null;

        var row = minBlockHeight;
        while (result == null)
        {
            TestOverflow(ref tracker, "Find block");

            //just stop trying...
            if (row > maxBlockHeight)
            {
                return null;
            }

            var rowExhausted = false;
            var otherRow = _grid.rows[row];

            if (otherRow.state != Slice.SliceState.Locked && otherRow.state != Slice.SliceState.Ready)
            {
                Debug.Log("row in bad state: " + otherRow.state);
                row++;
                continue;
            }

            var column = 0;
            result = otherRow.blocks[column] as Block;
            // Column 0 is tested first; the loop advances columns and moves to the next row when
            // it reaches TotalWidth.
            if (!isValidBlockForShuffle(result))
                do
                {
                    TestOverflow(ref tracker, "Find block - move");

                    column++;

                    //jump to next row
                    if (column == Grid.TotalWidth)
                    {
                        row++;
                        rowExhausted = true;
                        break;
                    }

                    result = otherRow.blocks[column] as Block;
                } while (!isValidBlockForShuffle(result));
            //okay so either we found a spot in this row, or just gave up on it...
            if (rowExhausted)
                continue;

            if (!result)
            {
                throw new Exception();
            }
        }

        return result;
    }

    static bool isValidBlockForShuffle(Block block)
    {
        if (!block) return false;
        return !(block is TreasureSpace);
    }

    public void GameOver()
    {
        Debug.Log("Game Over");

        // Disabling stops Update and makes RunLevelSequence skip its work, while the coroutines
        // keep running.
        enabled = false;

        // A key that was found is kept only at difficulty factor 1 or lower.
        GameData.gotKey = GameData.gotKey && GameData.difficultyFactor <= 1f;

        ReferenceHelper<ThemeHelper>.main.gameOver.SetActiveRecursively(true);
        StartCoroutine(GameOverSequence());
    }

    IEnumerator GameOverSequence()
    {
        // The game-over screen stays at least 0.5 s, then up to 3.5 s more, or until any key is
        // pressed, before the level reloads.
        var time = Time.time + 0.5f;
        while (Time.time < time) yield return null;
        time = Time.time + 3.5f;
        while (Time.time < time)
        {
            if (Input.anyKeyDown) break;
            yield return null;
        }
        Respawn();
    }

    public void GameWon()
    {
        StartCoroutine(GameWonSequence());
    }

    IEnumerator GameWonSequence()
    {
        Debug.Log("Level Won");

        GameData.lastScore = score;
        GameData.levelCompleted = true;
        //depth used for completion achievements
        GameData.lastDepth = Mathf.RoundToInt(Player.main.transform.position.y * 2.0f);

        GameData.SaveLoot();

        // Controls lock 2.5 s after the win, and the completed scene loads 1 s after that.
        AchievementHelper.FinishedLevel();

        //time
        var time = Time.time + 2.5f;
        while (Time.time < time) yield return null;

        //lockup controls
        enabled = false;

        //time
        time = Time.time + 1.0f;
        while (Time.time < time) yield return null;

        GoToCompleted();
    }

    public static Vector3 ApplySide(Vector3 vector, int side)
    {
        // Turns the vector about the vertical axis by 90 degrees per side.
        var target = Quaternion.Euler(0, side * 90, 0);
        return target * vector;
    }

    /// <summary>
    /// A grid position seen from a side, as the Vector3 form turns a point: its column counted from that
    /// side's first column, round the tower.
    /// </summary>
    public static Position ApplySide(Position position, int side)
    {
        // The remainder keeps the shifted column within one width on either side of zero before
        // Grid.Wrap is applied.
        return new Position(position.row, Grid.Wrap((position.column - side * 8) % Grid.TotalWidth, Grid.TotalWidth));
    }

    public static Vector3 ApplySideIntermediate(Vector3 vector, int intermediateSide)
    {
        // Turns the vector by 45 degrees per intermediate side, one step finer than ApplySide.
        var target = Quaternion.Euler(0, intermediateSide * 45, 0);
        return target * vector;
    }

    public Vector2 GetPlayerPositionCorner()
    {
        var result = new Vector2();
        var position = ApplySideIntermediate(player.transform.position, player.intermediateSide);
        // Height is negated, so the result's y grows with depth.
        result.y = -position.y;
        result.x = position.x;
        return result;
    }

    /// <summary>
    /// Guards loops in the editor only: each call counts one step and throws after 15000; in a
    /// build it returns at once.
    /// </summary>
    public static void TestOverflow(ref int tracker, object information)
    {
        if (!Application.isEditor)
        {
            return;
        }


        tracker++;
        if (tracker > 15000)
        {
            throw new Exception("While overflow! " + information);
        }
    }

    delegate void Function();

    static IEnumerator Delayed(Function function, float delay)
    {
        var time = Time.time + delay;
        while (Time.time < time) yield return null;
        function();
    }

    /// <summary>
    /// Sorts in descending priority; List.Sort is not stable, so the order of equal priorities is
    /// not kept.
    /// </summary>
    static int CompareActions(IAction a, IAction b)
    {
        var priorityA = a.Priority;
        var priorityB = b.Priority;
        if (priorityA > priorityB) return -1;
        if (priorityA < priorityB) return 1;
        return 0;
    }

    public void AddMultiplier(float scoreMultiplier)
    {

        // The meter is capped at 5, and the multiplier rises at most one step per call: multiplier
        // 2 with meter 1.5 + 0.6 = 2.1 becomes 3.
        multiplierMeter += scoreMultiplier;
        if (multiplierMeter > 5.0f)
            multiplierMeter = 5.0f;


        if (multiplier < 5 && multiplierMeter >= multiplier)
        {
            multiplier += 1;

            AchievementHelper.MultiplierChanged(multiplier);
        }

    }

    public int AddScore(int value)
    {
        var result = value * multiplier;
        score += result;

        return result;
    }

    public void Update()
    {
        if (multiplierMeter > 0f)
        {
            // Drain grows with the meter: near 0 it is about 0.01 per second, and at 5 it is about
            // -0.35 + 0.36 / cos(1.25) ≈ 0.79 per second.
            var drainRate = -.35f + .36f / Mathf.Cos(multiplierMeter / 4);
            multiplierMeter -= drainRate * Time.deltaTime;

            if (multiplierMeter > 5.0f)
                multiplierMeter = 5.0f;
        }

        // The multiplier drops one step per frame while the meter sits more than one below it:
        // multiplier 3 with meter 1.9 drops to 2.
        if (multiplier > 1 && multiplierMeter < multiplier - 1)
        {
            multiplier -= 1;
        }

        if (!_gameInitialized) return;

        // A height below the number of generated rows means the player fell past the grid.
        if (-player.transform.position.y > _grid.rows.Count)
        {
            Debug.Log("Player fell off. Stopping..");
            enabled = false;
        }
    }

    public void EndGame()
    {
        ReferenceHelper<ThemeHelper>.main.endOfLevelCollapse.SetActiveRecursively(true);

        ReferenceHelper<ThemeHelper>.main.endOfLevelCollapse.transform.position = ReferenceHelper<ThemeHelper>.main.endOfLevel.transform.position;

        // Every gem held of the five types adds 0.75 of a level-end treasure: 4 gems give 3.0, so
        // three treasures over three seconds.
        _chanceForTreasure = GameData.GetLoot(LootType.BlueGem, false) +
                             GameData.GetLoot(LootType.GreenGem, false) +
                             GameData.GetLoot(LootType.RedGem, false) +
                             GameData.GetLoot(LootType.WhiteGem, false) +
                             GameData.GetLoot(LootType.YellowGem, false);

        _chanceForTreasure *= 0.75f;

        endGameMode = true;
        endGameModeStarted = Time.time;
    }

    public void GoToMenu()
    {
        Debug.Log("menu..");
        GameData.gaveUp = true;
        StartCoroutine(LoadLevelSequence("menu new"));
    }

    public void Respawn()
    {
        Debug.Log("respawn..");
        string level;
        // Each theme reloads its own loader scene; any other theme throws.
        switch (GameData.info.theme)
        {
            case Theme.Aztec:
                level = "aztec loader";
                break;
            case Theme.Gothic:
                level = "gothic loader";
                break;
            case Theme.Persian:
                level = "persian loader";
                break;
            case Theme.Atlantis:
                level = "atlantis loader";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        StartCoroutine(LoadLevelSequence(level));
    }


    public void GoToCompleted()
    {
        Debug.Log("level completed..");

        // After level 70 the win-game scene loads; after any other level, the menu loads.
        if (GameData.info.levelNumber == 70)
        {
            StartCoroutine(LoadLevelSequence("win game"));

        }
        else
        {
            StartCoroutine(LoadLevelSequence("menu new"));
        }
    }

    private IEnumerator LoadLevelSequence(string level)
    {
        enabled = false;
        Debug.Log("loading level " + level + "..");
        // Time is frozen and the cameras blanked before the unload event, and one frame passes
        // before the scene loads. Time scale is restored afterwards because it carries over into
        // the next scene.
        Time.timeScale = 0;

        DisableCameras();

        if (unloadLevel != null)
            unloadLevel.Invoke();

        yield return null;

        Application.LoadLevel(level);
        Time.timeScale = 1;
    }

    private static void DisableCameras()
    {

        // The main camera is taken before the loop and turned back on with an empty culling mask,
        // so it stays active but draws no objects.
        var mainCam = Camera.main;

        foreach (var cam in Camera.allCameras)
        {
            cam.enabled = false;
        }

        mainCam.enabled = true;
        mainCam.cullingMask = 0;

    }
}
