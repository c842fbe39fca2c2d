/*
 * The first interaction starts a sequence that hands the wall's transform to the player's map,
 * waits one second, puts the pickup in the player's hand and plays a sound. It then forces every
 * door open and ends the game. Start shows either the scroll or the piece, depending on whether
 * the disc piece is recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class MapWallPickup : Interactable
{
	public AudioClip mapPickup;
	public GameObject mapPrefab;
	
	bool _used;
	
	public GameObject scroll;
	public GameObject piece;
	public GameObject pickup;
	
	public void Start()
	{
		if (GameData.info.discPiece)
		{
			scroll.SetActiveRecursively(false);
		}
		else
		{
			piece.SetActiveRecursively(false);
		}
	}

	public override bool Interact()
	{
		// Once _used is set, by an earlier interaction or by Disable, every later interaction
		// returns false.
		if (_used)
			return false;
		_used = true;
		StartCoroutine(MapSequence());
		return true;
	}
	
	public void Disable()
	{
		_used = true;
	}
	
	IEnumerator MapSequence()
	{
		var wall = GetComponent<MapWall>();
		Player.main.GetMap(wall.transform);

		float wait = Time.time + 1f;
		while (Time.time < wait)
			yield return null;
		
		Player.main.hand.heldObject = pickup.transform;
		pickup.transform.parent = null;
		AudioSource.PlayClipAtPoint(mapPickup, transform.position);
		
		foreach (var door in (Door[])FindObjectsOfType(typeof(Door)))
			door.OpenOverride();
		
		GameManager.main.EndGame();
	}
}
