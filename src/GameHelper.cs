/*
 * Holds inspector-set scene references: camera animations, level and recycle-pool transforms, HUD
 * trackers and effects, and character objects.
 */
using UnityEngine;

public class GameHelper : ReferenceHelper<GameHelper>
{
	public Animation cameraShaker;
	public Animation cameraSpotlightForeground;

	public Transform level;
	public Transform recyclePool;

	public HudItemTracker keyTracker;
	public HudTextEffect hudPickupEffect;
	public HudTextEffect hudMultiplierEffect;

	public GameObject[] characters;
}
