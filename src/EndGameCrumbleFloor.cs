/*
 * During end-game mode, checks at random 1 to 5 second intervals whether a random break time has
 * passed. The first break hides the cube and shows the crumble trap. The next break makes that
 * trap crash.
 */
using UnityEngine;

public class EndGameCrumbleFloor : Block
{
	public CrumbleTrap trapCube;

	bool _activated;
	float _nextTest;
	float _breakTime;
	int _maxLifeTime = 120;

	public override void Awake ()
	{
		base.Awake ();
		trapCube.gameObject.SetActiveRecursively(false);
		locked = true;
	}

	public override void Start ()
	{
		base.Start ();
		var pos = position;
		// Blocks in every eighth column, at offset 3, get twice the lifetime, 240 instead of 120.
		if (pos.column%8==3)
			_maxLifeTime *= 2;
	}

	void Activate()
	{
		if (_activated)
			return;
		_activated = true;
		cube.gameObject.SetActiveRecursively (false);
		trapCube.gameObject.SetActiveRecursively(true);
		trapCube.specialEndBlock = true;
		_nextTest = Time.time + 15;
	}

	public void Update()
	{
		if (!GameManager.main.endGameMode)
			return;

		if (GameData.info.noEndCrumbling)
			return;
		
		if (Time.time<_nextTest)
			return;
		_nextTest = Time.time + Random.Range(1f, 5f);
		
		if(_breakTime<=0)
		{
			// With difficultyFactor 1, tm is 90, so the break lands between three seconds from now
			// and 90 seconds after end-game mode started.
			var tm = _maxLifeTime-GameData.difficultyFactor*30;
			_breakTime = Random.Range(Time.time+3f, GameManager.main.endGameModeStarted+tm);
		}
		
		if(Time.time>_breakTime)
		{
			_breakTime = 0;
			if(_activated)
			{
				var trap = trapCube.GetComponent<CrumbleTrap>();
				trap.Crash();
			}
			else
			{
				Activate();
			}
		}
	}

}
