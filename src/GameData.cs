/*
 * Static state shared by one run: chosen character, level info, difficulty, seed, score and end
 * flags. Loot is kept in two dictionaries: a temporary one that AddLoot fills during play and a
 * saved one. SaveLoot copies temporary counts into the saved set, and RestoreLoot copies saved
 * counts back into the temporary set. GetLoot and SetLoot expect their dictionary to exist
 * already, for example after ResetLoot or RestoreLoot.
 */
using System.Collections.Generic;
using System.Linq;

public static class GameData
{
    public static float difficultyFactor;
    public static int gemLevel;
    public static Position startingDoor;
    public static float sightRange = 3.2f;
    public static Character character;
    public static int randomSeed = 12;
    public static LevelInfo info;
    public static int lastDepth;
    public static int lastScore;
    public static bool gotKey;
    public static bool levelCompleted;
    public static bool gaveUp;

    private static Dictionary<LootType, int> _loot;
    private static Dictionary<LootType, int> _tempLoot;

    public static Highscore highscore;

    public static Difficulty difficulty;

    public static void AddLoot(LootType type, int amount)
    {
        if (_tempLoot == null) _tempLoot = new Dictionary<LootType, int>();
        // The first amount for a type creates its entry, and later amounts add to it.
        if (!_tempLoot.ContainsKey(type)) _tempLoot.Add(type, amount);
        else _tempLoot[type] += amount;
    }

    public static int GetLoot(LootType type, bool temporary = false)
    {
        Dictionary<LootType, int> dictionary;
        if (temporary)
        {
            dictionary = _tempLoot;
        }
        else
        {
            dictionary = _loot;
        }
        int count;
        if (dictionary.TryGetValue(type, out count))
        {
            return count;
        }
        // A missing type is stored as 0, so the type has an entry after any GetLoot call.
        dictionary.Add(type, 0);
        return 0;
    }

    /// <summary>
    /// Saved counts are overwritten, not summed: saved gold 5 and temporary gold 8 leave saved gold
    /// 8. Types found only in the saved set keep their counts.
    /// </summary>
    public static void SaveLoot()
    {
        if (_loot == null) _loot = new Dictionary<LootType, int>();
        // Requires _tempLoot to exist, which AddLoot, RestoreLoot or ResetLoot ensure.
        foreach (var replacement in _tempLoot)
        {
            if (!_loot.ContainsKey(replacement.Key))
            {
                _loot.Add(replacement.Key, replacement.Value);
            }
            else
            {
                _loot[replacement.Key] = replacement.Value;
            }
        }
    }

    /// <summary>
    /// Reverts the temporary counts to the saved ones, so temporary gold 8 over saved gold 5
    /// returns to 5. Types found only in the temporary set are left as they are.
    /// </summary>
    public static void RestoreLoot()
    {
        if (_tempLoot == null) _tempLoot = new Dictionary<LootType, int>();
        if (_loot == null) _loot = new Dictionary<LootType, int>();

        foreach (var replacement in _loot)
        {
            if (!_tempLoot.ContainsKey(replacement.Key))
            {
                _tempLoot.Add(replacement.Key, replacement.Value);
            }
            else
            {
                _tempLoot[replacement.Key] = replacement.Value;
            }
        }
    }

    public static void SetLoot(LootType type, int amount, bool temporary = false)
    {
        var dictionary = temporary ? _tempLoot : _loot;
        if (dictionary.ContainsKey(type)) dictionary[type] = amount;
        else dictionary.Add(type, amount);
    }

    public static void ResetLoot()
    {
        // Clears the saved and the temporary loot, so the next level starts with none.
        _loot = new Dictionary<LootType, int>();
        _tempLoot = new Dictionary<LootType, int>();
    }
}
