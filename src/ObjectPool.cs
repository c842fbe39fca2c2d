/*
 * Keeps named pools of inactive Spawnable children and picks one at random, weighted by each
 * child's chance. Start runs once; it reads chances and difficulty modifiers from GameData by
 * child name, scales each chance by difficulty, and stores children under their cumulative
 * starting weight. GetPool caches pools by name in a static table, which is emptied when the level
 * unloads. GetRandomSpawnable goes through CheckReady, which runs Start if Unity has not yet done
 * so.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Assets/Spawnables Pool")]
public class ObjectPool : MonoBehaviour
{
    // reference
    static readonly  Dictionary<string, ObjectPool> _Pools = new Dictionary<string, ObjectPool>();
    
    private static void UnloadLevel()
    {
        _Pools.Clear();
    }
    
    
    // settings
    public string           poolName;
    public AnimationClip    startupAnimation;

    // current
    private SortedDictionary<float, Spawnable>    _spawnables;                // a list of spawnables and their likelyhood of being picked
    private float                                           _totalChance;                // the sum of all spawnable chances
    private bool                                            _initialized;                // so we don't initialize a pool more than once


    private Spawnable[] _debugPoolList;

    public ObjectPool()
    {
    }

    public void Start()
    {
        // CheckReady also calls Start, so this guard stops the unload subscription and the
        // registration from happening twice.
        if (_initialized)
        {
            return;
        }
        _initialized = true;
        GameManager.main.unloadLevel += UnloadLevel;
        _spawnables = new SortedDictionary<float, Spawnable>();
        InitializeSpawnables();
        RegisterSpawnables();
    }

    private void InitializeSpawnables()
    {
        // get pool data
        var pool = GameData.info.GetPoolInfo(poolName);
        if (pool == null)
        {
            return;
        }
        // Children absent from the pool data keep whatever chance they already had. Entries named
        // in the data but missing as children are logged and skipped.
        foreach (var spawnableInfo in pool)
        {
            // find child
            var obj = transform.FindChild(spawnableInfo.name);
            if (obj == null)
            {
                Debug.LogError(GameData.info + ": Spawnable '" + spawnableInfo.name + "' could not be found in pool " + poolName);
                continue;
            }

            var spawnable = obj.GetComponent<Spawnable>();
            
            // set stats
            spawnable.chance = spawnableInfo.chance;
            spawnable.difficultyModifier = spawnableInfo.modifier;
        }
    }

    private void RegisterSpawnables()
    {
        foreach (Transform child in transform)
        {
            RegisterSpawnable(child.GetComponent<Spawnable>());
        }
        // debugging purposes
        _debugPoolList = new Spawnable[_spawnables.Count];
        _spawnables.Values.CopyTo(_debugPoolList, 0);
    }

    private void RegisterSpawnable(Spawnable spawnable)
    {
        if (!spawnable)
        {
            Debug.LogError("null reference! " + poolName, this);
            return;
        }
        // apply difficulty
        float factor = 2f - spawnable.difficultyModifier*0.5f + (GameData.difficultyFactor * spawnable.difficultyModifier - 1f);
        spawnable.chance *= factor;
        // register
        if (spawnable.chance > 0)
        {
            // Keys are running totals. Chances 2 and 3 are stored under keys 0 and 2, which makes
            // _totalChance 5. Spawnables with zero or negative chance are never registered and
            // can't be picked.
            _spawnables.Add(_totalChance, spawnable); // [startNumber, enemy]
            _totalChance += spawnable.chance;
        }
        // start animation
        if (startupAnimation != null && spawnable.animation)
        {
            spawnable.animation.AddClip(startupAnimation, startupAnimation.name);
            spawnable.animation.clip = startupAnimation;
        }
        spawnable.gameObject.SetActiveRecursively(false); // Can actually interfere with things if it's not deactivated, like weaponmanager. GOOD.
    }

    public static Spawnable GetRandomSpawnable(string poolName)
    {
        ObjectPool pool = GetPool(poolName);
        return pool.GetRandomSpawnable();
    }

    public static ObjectPool GetPool(string poolName)
    {
        ObjectPool pool;
        if (!_Pools.TryGetValue(poolName, out pool))
        {
            // On a cache miss the pool is located by a GameObject name made from the prefix Pool
            // followed by the pool name.
            GameObject poolObj = GameObject.Find("Pool" + poolName);
            _Pools.Add(poolName, poolObj.GetComponent<ObjectPool>());
            if (!_Pools.TryGetValue(poolName, out pool))
            {
                throw new System.Exception("Pool " + poolName + " not found :(");
            }
        }
        return pool;
    }

    public Spawnable GetRandomSpawnable()
    {
        CheckReady();
        // r falls in [0, _totalChance). The sorted walk returns the first entry whose range end
        // reaches r. For example, r = 3.1 with keys 0 and 2 (chances 2 and 3) passes the first
        // entry (end 2) and returns the second (end 5).
        double r = GameManager.random.NextDouble() * _totalChance;
        foreach (KeyValuePair<float, Spawnable> spawnableNumberPair in _spawnables)
        {
            if (spawnableNumberPair.Value == null)
            {
                continue;
            }
            if (spawnableNumberPair.Key + spawnableNumberPair.Value.chance >= r)
            {
                return spawnableNumberPair.Value;
            }
        }
        Debug.LogError("GetRandomSpawnable failed!", this);
        return null;
    }

    private void CheckReady()
    {
        Start();
        if (CanGetSpawnable())
        {
            return;
        }
        if (_spawnables == null)
        {
            throw new Exception("Spawnables is null!");
        }
        foreach (KeyValuePair<float, Spawnable> spawnableNumberPair in _spawnables)
        {
            if (spawnableNumberPair.Value == null)
            {
                throw new Exception("A spawnable is null! " + spawnableNumberPair.Key);
            }
        }
    }

    public bool CanGetSpawnable()
    {
        if (_spawnables == null)
        {
            return false;
        }
        return true;
    }
}
