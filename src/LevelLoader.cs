/*
 * Loads the named level once at least waitFrames frames have passed and at least waitSeconds
 * seconds have gone by since the current level loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour
{

	public string level;
	public float waitFrames;
	public float waitSeconds;

	public void Start()
	{
		StartCoroutine(WaitAndLoadSequence());
	}

	IEnumerator WaitAndLoadSequence()
	{
		// The loop keeps going while either condition is unmet, so both must hold before the level
		// loads.
		while (Time.frameCount < waitFrames || Time.timeSinceLevelLoad < waitSeconds)
		{
			yield return null;
		}
		Debug.Log("loading..");
		Application.LoadLevel(level);
	}
}
