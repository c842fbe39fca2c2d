/*
 * Turns gameplay events into achievement progress through the Stats API and runs the per-level
 * challenges kept in two dictionaries. A level attempt begins with LevelStarting, which caches the
 * DESCENDED stat and clears the failure flags. Each Spawned then rebuilds the challenge
 * dictionaries for the current level, skipping any challenge a flag marks as already failed.
 * Events such as TrapTriggered, PlayerDied or BlockPushed fail challenges and set those flags,
 * ChallengeProgress and Tick advance them, and FinishedLevel completes them. FailLevelChallenge
 * and Tick read the dictionaries without a null check, so Spawned has to run before them. Gem,
 * push and hack counts are held in static fields and flushed to Stats in batches.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AchievementHelper
{
    /// <summary>
    /// Each flag is set when its multiplier tier unlocks, so MultiplierChanged reports every tier
    /// once for the life of the static class.
    /// </summary>
    private static bool _ach2X;
    private static bool _ach3X;
    private static bool _ach4X;
    private static bool _ach5X;

    /// <summary>
    /// Rebuilt by CreateChallenges on every Spawned and keyed by achievement, so FailLevelChallenge
    /// can look a challenge up directly.
    /// </summary>
    private static Dictionary<Ach, LevelChallenge> _levelChallenges;
    /// <summary>
    /// Time of the last progress pass; ChallengeProgress waits three seconds after it.
    /// </summary>
    private static float _lastUpdate;
    private static Dictionary<Ach, TimeChallenge> _timeChallenges;
    private static bool _falling;
    private static float _fallStart;
    /// <summary>
    /// Traps triggered since the last spawn; it is reset in Spawned, so it measures a streak within
    /// one life.
    /// </summary>
    private static int _trapsTriggeredAlive;
    /// <summary>
    /// Stored DESCENDED stat read in LevelStarting; StopFalling measures landings against this
    /// baseline.
    /// </summary>
    private static int _descended;
    /// <summary>
    /// Highest descent already reported in this life; it starts at the baseline on each spawn.
    /// </summary>
    private static int _furthestDescend;
    private static float _spawnTime;
    /// <summary>
    /// One slot per Direction, in enum order; it is never cleared, so the four directions can be
    /// collected across lives and levels.
    /// </summary>
    private static bool[] _directionsPushed;
    /// <summary>
    /// Pushes and hacks not yet written to Stats; each is flushed in batches of ten.
    /// </summary>
    private static int _pushes;
    private static int _hacks;
    private static bool _gotMap;
    /// <summary>
    /// Failure flags for the current level attempt. Each is set when its challenge fails, is
    /// cleared only in LevelStarting, and is checked by CreateChallenges, so a failed challenge is
    /// not recreated after a respawn.
    /// </summary>
    private static bool _failedNoTriggerTraps;
    private static bool _failedNoTreasureTaken;
    /// <summary>
    /// Gems collected per gem type since the last batch of five; the index is the LootType value
    /// minus one.
    /// </summary>
    private static int[] _gemsTaken;
    /// <summary>
    /// Chests opened since the last spawn.
    /// </summary>
    private static int _chestNoDie;

    /// <summary>
    /// Most recent trap and the time it fired, used by BlockHacked to catch a hack of that trap's
    /// block within one second.
    /// </summary>
    private static Trap _lastTriggeredTrap;
    private static float _lastTriggeredTrapTime;
    private static float _hangStartTime;

    /// <summary>
    /// More failure flags, following the same rules as the two above.
    /// </summary>
    private static bool _failedNeverRespawned;
    private static bool _failedNoDoorsUsed;
    private static bool _failedNeverJump;
    private static bool _failedNoPower;

    /// <summary>
    /// Challenges are created before the per-life counters are reset. When GameData.lastScore is
    /// above zero, the no-treasure challenge (just created if its flag was clear) fails at once and
    /// its flag is set, so later spawns in this level skip it.
    /// </summary>
    public static void Spawned()
    {
        CreateChallenges();

        _trapsTriggeredAlive = 0;
        // Descent is measured from the stored stat, so only landings more than 25 beyond it get
        // reported.
        _furthestDescend = _descended;
        _spawnTime = Time.time;
        _gotMap = false;
        _falling = false;
        _chestNoDie = 0;

        if (GameData.lastScore > 0)
        {
            _failedNoTreasureTaken = true;
            FailLevelChallenge(Ach.NO_TREASURE_TAKEN);
        }
    }

    /// <summary>
    /// The else-if chain unlocks at most one tier per call. A jump from 1 straight to 5 unlocks
    /// MULTIPLIER_A now, and each later call at 5 or more unlocks the next tier: B, then C, then D.
    /// </summary>
    public static void MultiplierChanged(int multiplier)
    {
        if (!_ach2X && multiplier >= 2)
        {
            _ach2X = true;
            Stats.UnlockAchievement(Ach.MULTIPLIER_A);
        }
        else if (!_ach3X && multiplier >= 3)
        {
            _ach3X = true;
            Stats.UnlockAchievement(Ach.MULTIPLIER_B);
        }
        else if (!_ach4X && multiplier >= 4)
        {
            _ach4X = true;
            Stats.UnlockAchievement(Ach.MULTIPLIER_C);
        }
        else if (!_ach5X && multiplier >= 5)
        {
            _ach5X = true;
            Stats.UnlockAchievement(Ach.MULTIPLIER_D);
        }
    }

    public static void ChestOpened()
    {
        FailLevelChallenge(Ach.NO_TREASURE_TAKEN);
        // A multiplier of 3 or 4 earns tier A, 5 or more earns tier B, and below 3 earns neither.
        if (GameManager.main.multiplier >= 3 && GameManager.main.multiplier < 5)
        {
            Stats.UnlockAchievement(Ach.CHEST_MULTIPLIER_A);
        }
        else if (GameManager.main.multiplier >= 5)
        {
            Stats.UnlockAchievement(Ach.CHEST_MULTIPLIER_B);
        }

        // The tier follows the stored chest count before this chest. With 12 stored, OPEN_CHESTS_B
        // gets one more toward 25 with notify step 5; from 50 on, only the stat grows.
        var chestCount = Stats.GetIntStat(Stat.CHESTS);
        if (chestCount < 10)
        {
            Stats.ProgressAchievement(Ach.OPEN_CHESTS_A, Stat.CHESTS, 1, 10, 2);
        }
        else if (chestCount < 25)
        {
            Stats.ProgressAchievement(Ach.OPEN_CHESTS_B, Stat.CHESTS, 1, 25, 5);
        }
        else if (chestCount < 50)
        {
            Stats.ProgressAchievement(Ach.OPEN_CHESTS_C, Stat.CHESTS, 1, 50, 10);
        }
        else
        {
            Stats.ModifyStat(Stat.CHESTS, 1);
        }

        // The no-death streak is reset in Spawned. Up to five it feeds CHESTS_WITHOUT_DYING;
        // beyond that, only the stat is set to the streak.
        _chestNoDie++;
        if (_chestNoDie <= 5)
        {
            Stats.ProgressSetAchievement(Ach.CHESTS_WITHOUT_DYING, Stat.COUNT_CHESTS_NO_DIE, _chestNoDie, 5, 1, false);
        }
        else
        {
            Stats.SetIntStat(Stat.COUNT_CHESTS_NO_DIE, _chestNoDie);
        }
    }

    public static void DoorOpened()
    {
        // Same three tiers as chests, chosen by the stored door count: below 10, below 25, below
        // 50, then plain counting.
        var doorCount = Stats.GetIntStat(Stat.DOORS);
        if (doorCount < 10)
        {
            Stats.ProgressAchievement(Ach.OPEN_DOORS_A, Stat.DOORS, 1, 10, 2);
        }
        else if (doorCount < 25)
        {
            Stats.ProgressAchievement(Ach.OPEN_DOORS_B, Stat.DOORS, 1, 25, 5);
        }
        else if (doorCount < 50)
        {
            Stats.ProgressAchievement(Ach.OPEN_DOORS_C, Stat.DOORS, 1, 50, 10);
        }
        else
        {
            Stats.ModifyStat(Stat.DOORS, 1);
        }
    }

    public static void GotDiscPiece(int amount)
    {
        // amount goes through ProgressSetAchievement, the call this class pairs with SetIntStat
        // for totals rather than increments, toward a goal of 5.
        Stats.ProgressSetAchievement(Ach.DISC_COMPLETE, Stat.DISC_PIECES, amount, 5, 1, false);
    }

    public static void GotMedal(MedalLevel level)
    {
        // Medal counts come from the current profile, indexed from wood at 0 to gold at 3, each
        // measured against ProfileButtonScript.TotalLevels. Each higher case recurses one level
        // down, so a gold medal refreshes gold, silver, bronze and wood progress in that order.
        switch (level)
        {
            case MedalLevel.Wood:
                var medals = OptionsManager.GetCurrentProfile().medals;
                var val = (int)medals[0];
                Stats.ProgressSetAchievement(Ach.ALL_WOOD, Stat.MEDALS_WOOD, val, ProfileButtonScript.TotalLevels, 1, false);
                break;
            case MedalLevel.Bronze:
                medals = OptionsManager.GetCurrentProfile().medals;
                val = (int)medals[1];
                Stats.ProgressSetAchievement(Ach.ALL_BRONZE, Stat.MEDALS_BRONZE, val, ProfileButtonScript.TotalLevels, 1, false);
                GotMedal(MedalLevel.Wood);
                break;
            case MedalLevel.Silver:
                medals = OptionsManager.GetCurrentProfile().medals;
                val = (int)medals[2];
                Stats.ProgressSetAchievement(Ach.ALL_SILVER, Stat.MEDALS_SILVER, val, ProfileButtonScript.TotalLevels, 1, false);
                GotMedal(MedalLevel.Bronze);
                break;
            case MedalLevel.Gold:
                medals = OptionsManager.GetCurrentProfile().medals;
                val = (int)medals[3];
                Stats.ProgressSetAchievement(Ach.ALL_GOLD, Stat.MEDALS_GOLD, val, ProfileButtonScript.TotalLevels, 1, false);
                GotMedal(MedalLevel.Silver);
                break;
        }
    }

    public static void AddPoints(int points)
    {
        // The tier is chosen from the stored total before the points are added. With 480000
        // stored, a gain of 50000 still goes to TOTAL_SCORE_B, toward 500000.
        var totalPoints = Stats.GetIntStat(Stat.POINTS);
        if (totalPoints < 100000)
        {
            Stats.ProgressAchievement(Ach.TOTAL_SCORE_A, Stat.POINTS, points, 100000, 15000);
        }
        else if (totalPoints < 500000)
        {
            Stats.ProgressAchievement(Ach.TOTAL_SCORE_B, Stat.POINTS, points, 500000, 30000);
        }
        else if (totalPoints < 1000000)
        {
            Stats.ProgressAchievement(Ach.TOTAL_SCORE_C, Stat.POINTS, points, 1000000, 75000);
        }
        else
        {
            Stats.ModifyStat(Stat.POINTS, points);
        }
    }

    public static void ChallengeProgress(int depth)
    {
        // Returns until Spawned has created the challenges.
        if (_levelChallenges == null) return;

        // Runs at most once per three seconds. Because CreateChallenges sets _lastUpdate five
        // seconds ahead, the first pass after a spawn comes no sooner than eight seconds in.
        if (Time.time < _lastUpdate + 3) return;
        _lastUpdate = Time.time;

        foreach (var challenge in _levelChallenges.Values)
        {
            challenge.Progress(depth);
        }
    }

    private static void CreateChallenges()
    {
        // Fresh dictionaries mean challenges never carry over between lives, and each challenge
        // constructor also resets its stat to zero.
        _levelChallenges = new Dictionary<Ach, LevelChallenge>();
        _timeChallenges = new Dictionary<Ach, TimeChallenge>();
        _lastUpdate = Time.time + 5;

        // At most one level challenge is added per level number. The failure flags keep a
        // challenge failed earlier in this attempt from returning on respawn, while level 70
        // depends only on Extreme difficulty.
        switch (GameData.info.levelNumber)
        {
            case 35:
                if (!_failedNoTreasureTaken) AddLevelChallenge(Ach.NO_TREASURE_TAKEN, Stat.METERS_NO_TREASURE, 25);
                break;
            case 70:
                if (GameData.difficulty == Difficulty.Extreme) AddLevelChallenge(Ach.ATLANTIS_EXTREME, Stat.METERS_ATLANTIS_EXTREME, 25);
                break;
            case 52:
                if (!_failedNoTriggerTraps) AddLevelChallenge(Ach.NO_TRAPS_TRIGGERED, Stat.METERS_NO_TRAPS, 10);
                break;
            case 15:
                if (!_failedNeverRespawned) AddLevelChallenge(Ach.NEVER_RESPAWNED, Stat.METERS_NEVER_RESPAWNED, 25);
                break;
            case 13:
                // The speedrun has a limit of 40 ticks and no minimum, and it is decided when the
                // level is exited.
                AddTimeChallenge(Ach.SPEEDRUN, Stat.METERS_SPEEDRUN, 40, 0, TimeChallenge.TimeType.AtMost, TimeChallenge.SucceedType.Exit, 5);
                break;
            case 54:
                // Difficulty is compared by enum order, so Medium and any value above it qualify.
                if (!_failedNoDoorsUsed &&
                    GameData.difficulty >= Difficulty.Medium) AddLevelChallenge(Ach.NO_DOORS_USED, Stat.METERS_NO_DOORS, 25);
                break;
            case 53:
                if (!_failedNeverJump) AddLevelChallenge(Ach.NEVER_JUMPED, Stat.METERS_NO_JUMP, 25);
                break;
            case 32:
                if (!_failedNoPower) AddLevelChallenge(Ach.NO_POWER_USED, Stat.METERS_NO_POWER, 25);
                break;
        }
    }

    private static void AddLevelChallenge(Ach achievement, Stat stat, int notifyStep)
    {
        // The goal is the level depth doubled, the same doubling StopFalling applies to heights.
        // Dictionary.Add throws on a duplicate key, and the fresh dictionary per spawn keeps each
        // key unique here.
        _levelChallenges.Add(achievement, new LevelChallenge(GameData.info.depth * 2, achievement,
            stat, notifyStep));
    }

    private static void AddTimeChallenge(Ach achievement, Stat stat, int limit, int minimum,
        TimeChallenge.TimeType timeType, TimeChallenge.SucceedType succeedType, int notifyStep)
    {
        // limit and minimum swap places here to match the TimeChallenge constructor.
        _timeChallenges.Add(achievement,
            new TimeChallenge(minimum, limit, timeType, succeedType, achievement, stat, notifyStep));
    }

    public static void FinishedLevel()
    {
        // Both dictionaries are created together, so this null check also covers the time
        // dictionary. Any challenge not yet failed is unlocked or judged by its own
        // OnLevelComplete.
        if (_levelChallenges != null)
        {
            foreach (var challenge in _levelChallenges.Values)
            {
                challenge.OnLevelComplete();
            }

            foreach (var challenge in _timeChallenges.Values)
            {
                challenge.OnLevelComplete();
            }
        }

        if (GameData.info.levelNumber == 70)
        {
            if (GameData.character.Equals(Character.Dan))
            {
                Stats.UnlockAchievement(Ach.LAST_LEVEL_DAN);
            }
            else if (GameData.character.Equals(Character.Ann))
            {
                Stats.UnlockAchievement(Ach.LAST_LEVEL_ANN);
            }
        }

        // Loot tiers follow the finishing score itself. A score of 30000 falls in TOTAL_LOOT_C,
        // toward 100000 with notify step 10000.
        if (GameData.lastScore < 10000)
        {
            Stats.ProgressSetAchievement(Ach.TOTAL_LOOT_A, Stat.HIGHEST_LOOT, GameData.lastScore, 10000, 2500, false);
        }
        else if (GameData.lastScore < 25000)
        {
            Stats.ProgressSetAchievement(Ach.TOTAL_LOOT_B, Stat.HIGHEST_LOOT, GameData.lastScore, 25000, 5000, false);
        }
        else if (GameData.lastScore < 100000)
        {
            Stats.ProgressSetAchievement(Ach.TOTAL_LOOT_C, Stat.HIGHEST_LOOT, GameData.lastScore, 100000, 10000, false);
        }
        else
        {
            Stats.SetIntStat(Stat.HIGHEST_LOOT, GameData.lastScore);
        }
    }

    public static void PickedUpMap()
    {
        // On level 34 playing Ann, a map starts three survival challenges counted from the pickup.
        // Their goals are 60, 120 and 180 ticks, with progress held back until 0, 50 and 110
        // ticks.
        if (GameData.info.levelNumber == 34 && GameData.character.Equals(Character.Ann))
        {
            AddTimeChallenge(Ach.SURVIVE_WITH_MAP_A, Stat.MAP_SURVIVAL_TIME_A, 60, 0, TimeChallenge.TimeType.AtLeast, TimeChallenge.SucceedType.Exit, 10);
            AddTimeChallenge(Ach.SURVIVE_WITH_MAP_B, Stat.MAP_SURVIVAL_TIME_B, 120, 50, TimeChallenge.TimeType.AtLeast, TimeChallenge.SucceedType.Exit, 10);
            AddTimeChallenge(Ach.SURVIVE_WITH_MAP_C, Stat.MAP_SURVIVAL_TIME_C, 180, 110, TimeChallenge.TimeType.AtLeast, TimeChallenge.SucceedType.Exit, 10);
        }
        // Read by PlayerDied for DIE_WITH_MAP and cleared on each spawn.
        _gotMap = true;
    }

    public static void Tick()
    {
        // Each call advances every time challenge by one tick, which TimeChallenge counts as its
        // seconds.
        foreach (var challenge in _timeChallenges.Values)
        {
            challenge.Tick();
        }
    }

    public static void Falling(float height)
    {
        // Only the first call of a fall records the start height; later calls are ignored until
        // StopFalling.
        if (_falling) return;
        _falling = true;
        _fallStart = height;
    }

    public static void StopFalling(float height)
    {
        if (!_falling) return;
        _falling = false;

        // Heights are doubled and subtracted from the stored baseline. A baseline of 100 and a
        // landing at height -30 give 160, which is recorded only if it beats the last reported
        // value by more than 25.
        var descended = _descended - height * 2;
        if (descended > _furthestDescend + 25)
        {
            _furthestDescend = (int)descended;
            // The tier test uses the baseline from LevelStarting, not the new value.
            if (_descended < 5000)
            {
                Stats.ProgressSetAchievement(Ach.DESCEND, Stat.DESCENDED, (int)descended, 5000, 250, false);
            }
            else
            {
                Stats.SetIntStat(Stat.DESCENDED, (int)descended);
            }
        }

        // Fall length uses the same doubled units, so a fall from -10 down to -16 gives 12.
        // Anything under 8 is not reported toward LONGEST_FALL's goal of 20.
        var fell = (_fallStart - height) * 2;
        if (fell < 8)
        {
            return;
        }

        Stats.ProgressSetAchievement(Ach.FALL_DISTANCE, Stat.LONGEST_FALL, (int)fell, 20, 5, false);
    }

    public static void PickedUpGem(LootType type)
    {
        FailLevelChallenge(Ach.NO_TREASURE_TAKEN);
        if (GameManager.main.multiplier >= 3 && GameManager.main.multiplier < 5)
        {
            Stats.UnlockAchievement(Ach.GEM_MULTIPLIER_A);
        }
        else if (GameManager.main.multiplier >= 5)
        {
            Stats.UnlockAchievement(Ach.GEM_MULTIPLIER_B);
        }

        // The array persists across spawns and levels. The index works only if the five gem types
        // have LootType values 1 through 5.
        if (_gemsTaken == null) _gemsTaken = new int[5];
        var index = (int)type - 1;
        _gemsTaken[index]++;
        // Gems are reported in batches of five, so the progress passed is always 5, and the slot
        // then restarts at zero.
        if (_gemsTaken[index] >= 5)
        {
            switch (type)
            {
                case LootType.BlueGem:
                    Progress(Ach.PICK_GEMS_BLUE, Stat.GEMS_BLUE, _gemsTaken[index], 100, 20);
                    break;
                case LootType.YellowGem:
                    Progress(Ach.PICK_GEMS_YELLOW, Stat.GEMS_YELLOW, _gemsTaken[index], 100, 20);
                    break;
                case LootType.GreenGem:
                    Progress(Ach.PICK_GEMS_GREEN, Stat.GEMS_GREEN, _gemsTaken[index], 100, 20);
                    break;
                case LootType.RedGem:
                    Progress(Ach.PICK_GEMS_RED, Stat.GEMS_RED, _gemsTaken[index], 100, 20);
                    break;
                case LootType.WhiteGem:
                    Progress(Ach.PICK_GEMS_WHITE, Stat.GEMS_WHITE, _gemsTaken[index], 100, 20);
                    break;
            }

            _gemsTaken[index] = 0;
        }
    }

    private static void Progress(Ach achievement, Stat stat, int progress, int goal, int notifyStep)
    {
        // The same tier switch as the inline code, for a single tier: below the goal the
        // achievement progresses, otherwise the stat is simply added to.
        var val = Stats.GetIntStat(stat);
        if (val < goal)
            Stats.ProgressAchievement(achievement, stat, progress, goal, notifyStep);
        else
            Stats.ModifyStat(stat, progress);
    }

    public static void PickedUpGold()
    {
        FailLevelChallenge(Ach.NO_TREASURE_TAKEN);
    }

    public static void PickedUpKey()
    {
        // Each key adds one toward 50.
        Stats.ProgressAchievement(Ach.KEYS_COLLECTED, Stat.KEYS, 1, 50, 25);
    }

    public static void BlockHacked(IBlock block)
    {
        // Hacking counts as using a power, so NO_POWER_USED fails for this level attempt.
        FailLevelChallenge(Ach.NO_POWER_USED);
        _failedNoPower = true;

        // Hacks are flushed in tens, and the batch's tier comes from the stored total. For
        // example, 95 stored plus a batch of 10 goes to HACK_BLOCKS_A.
        _hacks++;
        if (_hacks >= 10)
        {
            var val = Stats.GetIntStat(Stat.BLOCKS_HACKED);
            if (val < 100)
            {
                Stats.ProgressAchievement(Ach.HACK_BLOCKS_A, Stat.BLOCKS_HACKED, _hacks, 100, 25);
            }
            else if (val < 500)
            {
                Stats.ProgressAchievement(Ach.HACK_BLOCKS_B, Stat.BLOCKS_HACKED, _hacks, 500, 50);
            }
            else if (val < 1000)
            {
                Stats.ProgressAchievement(Ach.HACK_BLOCKS_C, Stat.BLOCKS_HACKED, _hacks, 1000, 100);
            }
            else
            {
                Stats.ModifyStat(Stat.BLOCKS_HACKED, _hacks);
            }

            _hacks = 0;
        }

        // Hacking the block of a spike trap that fired less than a second ago unlocks
        // HACK_TRIGGERED_TRAP. Any exception while inspecting the trap is discarded, after the
        // counting above has already run.
        try
        {
            if (_lastTriggeredTrap != null && block != null && Time.time - _lastTriggeredTrapTime < 1 &&
                ReferenceEquals(_lastTriggeredTrap.block, block))
            {
                var killTrigger = (KillTrigger)_lastTriggeredTrap.GetComponentInChildren(typeof(KillTrigger));
                if (killTrigger != null && killTrigger.cause == DeathCause.Spikes)
                {
                    Stats.UnlockAchievement(Ach.HACK_TRIGGERED_TRAP);
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// The order matches the slots of _directionsPushed.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }

    public static void BlockPushed(Direction direction)
    {
        // Pushing counts as using a power, the same as hacking.
        FailLevelChallenge(Ach.NO_POWER_USED);
        _failedNoPower = true;

        // Pushes are flushed in tens like hacks, tiered by the stored BLOCKS_PUSHED total.
        _pushes++;
        if (_pushes >= 10)
        {
            var val = Stats.GetIntStat(Stat.BLOCKS_PUSHED);
            if (val < 100)
            {
                Stats.ProgressAchievement(Ach.PUSH_BLOCKS_A, Stat.BLOCKS_PUSHED, _pushes, 100, 50);
            }
            else if (val < 500)
            {
                Stats.ProgressAchievement(Ach.PUSH_BLOCKS_B, Stat.BLOCKS_PUSHED, _pushes, 500, 100);
            }
            else if (val < 1000)
            {
                Stats.ProgressAchievement(Ach.PUSH_BLOCKS_C, Stat.BLOCKS_PUSHED, _pushes, 1000, 200);
            }
            else
            {
                Stats.ModifyStat(Stat.BLOCKS_PUSHED, _pushes);
            }

            _pushes = 0;
        }

        if (_directionsPushed == null) _directionsPushed = new bool[4];
        switch (direction)
        {
            case Direction.Up:
                _directionsPushed[0] = true;
                break;
            case Direction.Down:
                _directionsPushed[1] = true;
                break;
            case Direction.Left:
                _directionsPushed[2] = true;
                break;
            case Direction.Right:
                _directionsPushed[3] = true;
                break;
        }

        // Returns while any direction is missing. Once all four are set, this push and every later
        // one call UnlockAchievement for PUSH_ALL_DIR.
        foreach (var dir in _directionsPushed)
        {
            if (!dir) return;
        }

        Stats.UnlockAchievement(Ach.PUSH_ALL_DIR);
    }

    /// <summary>
    /// Dan's shoves: a block pushed sideways, a block launched off his head, a crumble trap broken by a push
    /// from above or below; each counts as a push in its direction.
    /// </summary>
    public static void PushBlock(Position position, Direction direction)
    {
        BlockPushed(direction);
    }

    /// <summary>
    /// A spin counts exactly as a push in the given direction.
    /// </summary>
    public static void SpinBlock(Vector3 position, Direction direction)
    {
        BlockPushed(direction);
    }

    /// <summary>
    /// Crumble trap breaks from above or below also count as pushes.
    /// </summary>
    public static void CrumbleTrapCrashAbove(Position position, Direction direction)
    {
        BlockPushed(direction);
    }

    public static void CrumbleTrapCrashBelow(Position position, Direction direction)
    {
        BlockPushed(direction);
    }

    public static void TrapTriggered(Trap trap)
    {
        // Kept for BlockHacked's one-second check.
        _lastTriggeredTrap = trap;
        _lastTriggeredTrapTime = Time.time;
        FailLevelChallenge(Ach.NO_TRAPS_TRIGGERED);
        _failedNoTriggerTraps = true;
        // The streak is reported on every fifth trigger, counting the current one: counts 0, 5 and
        // 10 before this trigger report 1, 6 and 11. The tier is chosen from the count before
        // adding one, so a count of 10 goes to TRIGGER_ROW_B.
        if (_trapsTriggeredAlive % 5 == 0)
        {
            if (_trapsTriggeredAlive < 10)
            {
                Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_A, Stat.MOST_TRIGGERED, _trapsTriggeredAlive + 1, 10, 5,
                    false);
            }
            else if (_trapsTriggeredAlive < 50)
            {
                Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_B, Stat.MOST_TRIGGERED, _trapsTriggeredAlive + 1, 50, 25,
                    false);
            }
            else if (_trapsTriggeredAlive < 100)
            {
                Stats.ProgressSetAchievement(Ach.TRIGGER_ROW_C, Stat.MOST_TRIGGERED, _trapsTriggeredAlive + 1, 100, 50,
                    false);
            }
            else
            {
                Stats.SetIntStat(Stat.MOST_TRIGGERED, _trapsTriggeredAlive + 1);
            }
        }

        _trapsTriggeredAlive++;
    }

    private static void FailLevelChallenge(Ach achievement)
    {
        // Does nothing when the level has no challenge for that achievement. Failed only marks the
        // challenge; the caller sets the matching flag so it is not rebuilt on respawn.
        LevelChallenge challenge;
        if (_levelChallenges.TryGetValue(achievement, out challenge))
        {
            challenge.Failed();
        }
    }

    public static void UnlockedGothic()
    {
        Stats.UnlockAchievement(Ach.UNLOCK_GOTHIC);
    }

    public static void UnlockedPersia()
    {
        Stats.UnlockAchievement(Ach.UNLOCK_PERSIA);
    }

    public static void PlayerDied()
    {
        // Clearing the fall flag stops StopFalling from scoring a fall that ended in death.
        _falling = false;
        FailLevelChallenge(Ach.NO_TRAPS_TRIGGERED);
        _failedNoTriggerTraps = true;

        FailLevelChallenge(Ach.NEVER_RESPAWNED);
        _failedNeverRespawned = true;

        // Dying within three seconds of Spawned unlocks DIE_INSTANTLY.
        if (Time.time - _spawnTime <= 3)
        {
            Stats.UnlockAchievement(Ach.DIE_INSTANTLY);
        }

        if (_gotMap)
        {
            Stats.UnlockAchievement(Ach.DIE_WITH_MAP);
        }
    }

    public static void DoorUsed()
    {
        // A door cancels any fall in progress. Doors used within the first ten seconds after the
        // level loads do not fail NO_DOORS_USED.
        _falling = false;
        if (Time.timeSinceLevelLoad > 10)
        {
            FailLevelChallenge(Ach.NO_DOORS_USED);
            _failedNoDoorsUsed = true;
        }
    }

    public static void LevelStarting()
    {
        // Must run before the level's first Spawned, so the cleared flags let CreateChallenges add
        // this level's challenges.
        _descended = Stats.GetIntStat(Stat.DESCENDED);

        _failedNoTriggerTraps = false;
        _failedNeverRespawned = false;
        _failedNoTreasureTaken = false;
        _failedNoDoorsUsed = false;
        _failedNeverJump = false;
        _failedNoPower = false;
    }

    public static void StartHanging()
    {
        _hangStartTime = Time.time;
    }

    public static void StopHanging()
    {
        // The two thresholds are checked separately, so a 25-second hang unlocks both HANG_SEC_A
        // and HANG_SEC_B.
        if (Time.time - _hangStartTime >= 10)
        {
            Stats.UnlockAchievement(Ach.HANG_SEC_A);
        }

        if (Time.time - _hangStartTime >= 20)
        {
            Stats.UnlockAchievement(Ach.HANG_SEC_B);
        }
    }

    public static void DanJump()
    {
        // Any jump fails NEVER_JUMPED for the rest of this level attempt.
        FailLevelChallenge(Ach.NEVER_JUMPED);
        _failedNeverJump = true;
    }
}
