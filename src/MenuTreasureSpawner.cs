using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Rains the stored loot onto the menu pile while the score window counts the points up and then
/// applies the difficulty factor.
/// </summary>
public class MenuTreasureSpawner : MonoBehaviour
{

	#region Constants
	
	// public constants

	// private constants
	private const float _UpdateInterval = 0.25f;

	#endregion
	
	#region Inspector Settings
	
	// public fields
	public static MenuTreasureSpawner	main;

	public Transform container;
	public Rigidbody[] prefabs;
	public Rigidbody coin;

	public float spawnRange = 1f;

	public Rigidbody bounceCoin;
	public Rigidbody blueGem;
	public Rigidbody yellowGem;
	public Rigidbody greenGem;
	public Rigidbody redGem;
	public Rigidbody whiteGem;
	
	// serialized fields
	private MenuTreasureGoldStack[]	_stacks;
	public AudioClip[] goldSounds;
	public AudioClip[] gemSounds;
	public ScoreWindowScript scoreWindow;
	
	#endregion

	#region Private Fields
	
	// private fields
	private int	_frames;
	private float _nextSecond;
	private int	_fps;

	#endregion
	
	#region Menu Methods

	// public methods
	public void	Awake()
	{
		main = this;
		
		InitializeStacks();
	}
	
	/// <summary>
	/// Each stack is listed "chance" times, so a uniform pick over the array favours stacks with a
	/// higher chance; a stack with chance 0 is never picked.
	/// </summary>
	private void InitializeStacks()
	{
		MenuTreasureGoldStack[] oldStacks = GetComponentsInChildren<MenuTreasureGoldStack>();
		var list = new List<MenuTreasureGoldStack>(oldStacks.Length * 5);
		foreach (var stack in oldStacks)
		{
			for (int i = 0; i < stack.chance; i++)
			{
				list.Add(stack);
			}
		}
		
		_stacks = list.ToArray();
	}
	
	public void	Update()
	{
		// FPS measurement.
		_frames += 4;	// Counted over a quarter second.
		if (Time.realtimeSinceStartup >= _nextSecond)
		{
			_fps		= _frames;
			_frames		= 0;
			_nextSecond	= Time.realtimeSinceStartup + _UpdateInterval;
		}
	}
	
	public void	StartSpawnTreasure()
	{
		// Reset window.
		scoreWindow.Show();
		scoreWindow.points	= 0;	// Will count up
		// For example, a difficulty factor of 0.54 is shown as x1.5.
		scoreWindow.factor	= (float)Math.Round(GameData.difficultyFactor + 1f, 1);
		
		// Start the spawning.
		StartCoroutine(SpawnSequence());
	}
	
	#endregion
	
	#region Private Methods
	
	// private methods
	private IEnumerator	SpawnSequence()
	{
		// Read loot.
		int gold = GameData.GetLoot(LootType.Gold);
		var startGold = gold;
		
		// When spawning gold, we allow 10% of the gold to be spawned as bounce coins.
		float bounceCount = Math.Min(gold * 0.1f, 20);

		// Gold plus the five gem types; the loop ends once each of them has been marked as done.
		const int _MaxTypes	= 1 + 5;

		// Reset loot.
		GameData.SetLoot(LootType.Gold, 0);
		
		// Prepare.
		float startTime = Time.time;
		var newLoot = new Hashtable();
		var isSpawningGold = gold > 0;
		if (!isSpawningGold)
		{
			// Mark as done.
			newLoot.Add(LootType.Gold, null);
		}

		while (true)
		{
			// This runs from 1 to 0 as gold is used up, so the shown points rise from 0 towards
			// the last score; with no gold the range is empty.
			var goldLeft = Mathf.InverseLerp(0f, startGold, gold);
 			scoreWindow.points = Mathf.RoundToInt(Mathf.Lerp(GameData.lastScore, 0, goldLeft));
			
			yield return null;
			
			// Skip on key press.
			if (Input.anyKey && Time.time > startTime + .7f)
			{
				// Skip spawning.
				break;
			}

			// Roughly one frame in seven spawns a gem instead, so gems mix in with the gold.
			if (isSpawningGold && Random.Range(0, 7) != 0)
			{
				if (gold > 0)
				{
					// Spawn.
					
					// Enforce FPS. Use bounce coins sparingly to avoid lag.
					if (_fps > 45 || bounceCount > 0)
					{
						Spawn(bounceCoin);
						bounceCount--;
					}
					else
					{
						Spawn(coin);
					}
					// Each spawned coin stands for 12 gold, so the last coin may take gold below
					// zero.
					gold -= 12;
					
					// Stacks and gold sounds start only after one second, once the first coins
					// have had time to land.
					if (Time.time > startTime + 1f)
					{
						if (UnityEngine.Random.Range(0, 3) == 0)
						{
							_stacks[Random.Range(0, _stacks.Length)].AddOne();
						}
						
						if (Random.Range(0, 100) == 0)
						{
							AudioSource.PlayClipAtPoint(goldSounds[Random.Range(0, goldSounds.Length)], transform.position);
						}
					}
				}
				else
				{
					isSpawningGold = false;
					newLoot.Add(LootType.Gold, null);
				}
			}
			else
			{
				// Find a random loot to spawn.
				var type = (LootType)Random.Range(1, 5 + 1);
				var gemsLeft = GameData.GetLoot(type);
				if (gemsLeft > 0)
				{
					// Spawn.
					switch (type)			{
				        case LootType.Gold:
							Debug.LogError("shouldn't happen");
				            break;
				        case LootType.BlueGem:
				            Spawn(blueGem);
				            break;
				        case LootType.YellowGem:
				            Spawn(yellowGem);
				            break;
				        case LootType.GreenGem:
				            Spawn(greenGem);
				            break;
				        case LootType.RedGem:
				            Spawn(redGem);
				            break;
				        case LootType.WhiteGem:
				            Spawn(whiteGem);
				            break;
				        default:
				            throw new ArgumentOutOfRangeException();
				    }
				    GameData.SetLoot(type, GameData.GetLoot(type) - 1);
				}
				else if (gemsLeft == 0)
				{
					// none left, level complete
					newLoot.Add(type, null);
					// Setting the count to -1 marks this gem as done, so neither branch runs again
					// and the type is added to newLoot only once.
					GameData.SetLoot(type, -1);
				}
			}

			if (newLoot.Count >= _MaxTypes)
			{
				break;
			}
		}
		
		// This is true only if the loop ran to the end rather than being skipped by a key press.
		var isGameFinished = newLoot.Count >= _MaxTypes;

		// Show the score and count the factor down.
		scoreWindow.points	= GameData.lastScore;
		var factor		= (float)Math.Round(GameData.difficultyFactor + 1f, 1);
		scoreWindow.factor	= factor;
		
		// Remember old factor.
		var maxFactor = factor;

		// Wait a little moment.
		float countTime = Time.time + 0.5f;
		while (Time.time < countTime)
		{
			yield return null;
		}

		// Repeatedly count down the factor, changing the displayed score and 
		// restarting the count of the score indicator, until reached 1 factor.
		while (GameData.lastScore > 0 && factor > 1f)
		{

			// Update timer.
			float repeatTime = Time.time + 0.4f;
			while (Time.time < repeatTime)
			{
				yield return null;
			}

			// Update factor.
			factor -= .5f;
			
			// Raise the displayed points as the factor drops.
			var wannaFactor = (maxFactor - factor) / (maxFactor - 1f);
			var wannaPoints = Mathf.Lerp(GameData.lastScore, GameData.lastScore * maxFactor, wannaFactor);
			scoreWindow.points = Mathf.RoundToInt(wannaPoints / 5) * 5;
			scoreWindow.factor = factor;
		}

		// Display Factor x 1 indicating that no adjustment is made.
		scoreWindow.points = Mathf.CeilToInt(GameData.lastScore * maxFactor);
		scoreWindow.factor = 1f;

		// Wait for a little moment (less, when skipped)
		float finalWaitTime = Time.time + (isGameFinished ? 2f : 0.5f);
		while (Time.time < finalWaitTime)
		{
			yield return null;
		}
		
		// Close.
		scoreWindow.Hide();
	}
	
	private void Spawn(Rigidbody prefab)
	{
		var item = (GameObject) Instantiate(
			prefab.gameObject, 
			transform.position + Random.insideUnitSphere * spawnRange, 
			Random.rotation);
		item.transform.parent = container;

		var body = item.rigidbody;
		// Clones are made non-kinematic here, and the raised sleep thresholds let them settle
		// quickly so that MenuTreasure can strip their physics.
		body.isKinematic = false;
		body.sleepVelocity		= 1;
		body.sleepAngularVelocity		= 1;

		if (Random.Range(0, 7) == 0)
		{
			Invoke("PlayGemSound", .2f);
		}
	}

	private void	PlayGemSound()
	{
		AudioSource.PlayClipAtPoint(gemSounds[Random.Range(0, gemSounds.Length)], transform.position);
	}
	
	#endregion

}
