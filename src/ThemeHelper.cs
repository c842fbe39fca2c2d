/*
 * Holds inspector references to theme objects, audio sources and spawnable prefabs, which other
 * code reaches through its ReferenceHelper base.
 */
using UnityEngine;

public class ThemeHelper : ReferenceHelper<ThemeHelper>
{
	public GameObject endOfLevel;
	public Animation renderGameOverPlane;
	public Transform worldCenter;
	public AudioSource blockMoveSoundSource;

	public GameObject endOfLevelCollapse;
	public GameObject gameOver;
	public Spawnable scrollBlockPrefab;
	public Spawnable doorWall;
	public Spawnable endDoorWall;
	public AudioSource music;
}
