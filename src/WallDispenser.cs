/*
 * Trap that, when first touched, spawns one random treasure at spawnTargetTreasure after a delay,
 * adds it to GameManager.main.treasures and plays the given animation clip. Start chooses the
 * spawnable; Touched starts the coroutine that does the rest.
 */
using System.Collections;
using UnityEngine;

public class WallDispenser : Trap
{
	public Transform spawnTargetTreasure;

	internal GameObject treasure;

	public bool spawnedTreasure;

	private Spawnable _spawnable;

	public override void Start()
	{
		base.Start();
		_spawnable = ObjectPool.GetRandomSpawnable("Treasure");
	}

	public override void Touched(AnimationClip animationClip)
	{
		// The flag is set before the coroutine starts, so any later touch, even during the delay,
		// never spawns a second treasure.
		if (!spawnedTreasure)
		{
			spawnedTreasure = true;
			StartCoroutine(SpawnTreasureSequence(animationClip));
		}
	}

	private IEnumerator SpawnTreasureSequence(AnimationClip animationClip)
	{
		float nextTime = Time.time + 1.5f;

		while (Time.time < nextTime)
			yield return null;

		// Stops here if the game manager is disabled during the 1.5-second wait; spawnedTreasure
		// stays true.
		if (!GameManager.main.enabled)
			yield break;
		
		GameManager.KeyCheck(ref _spawnable, "Treasure");
		treasure = (GameObject)Object.Instantiate(_spawnable.gameObject, spawnTargetTreasure.position, spawnTargetTreasure.rotation);
		var treasureComponent = treasure.GetComponent<Treasure>();

		if (!treasureComponent)
		{
			Debug.LogError("Missing treasure component!", treasure);
			yield break;
		}

		GameManager.main.treasures.Add(treasureComponent);
		animation.Play(animationClip.name);
		nextTime = Time.time + .5f;

		while (Time.time < nextTime)
			yield return null;

		if (treasureComponent is Key)
			AudioSource.PlayClipAtPoint(SoundManagerMain.main.keySpawn, transform.position);
		else if (treasureComponent is Gem)
			AudioSource.PlayClipAtPoint(SoundManagerMain.main.gemSpawn, transform.position);
	}
}
