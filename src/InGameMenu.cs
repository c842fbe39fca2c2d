/*
 * Update returns early during the first second after a level loads, and it does nothing else.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class InGameMenu : MonoBehaviour
{

	bool _paused;
	float _lastTimeScale;

	bool _profile;
	
	public void Update()
	{
		if (Time.timeSinceLevelLoad < 1)
			return;
	}
	
}
