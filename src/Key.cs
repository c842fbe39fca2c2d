/*
 * A key treasure that ignores collisions with both player colliders and turns its gravity on one
 * second after Start. On its first pickup it records the key in game data and spawns an effect. It
 * then points the key tracker at the key's position and destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;

public class Key : Treasure, IPickup
{
	
	public GameObject pickupEffect;
	
	bool _pickedUp;
	
	public override void Start()
	{
		base.Start();
		
		// ignore character collision to prevent bounce-offs
		Physics.IgnoreCollision(collider,Player.main.colliderA);
		Physics.IgnoreCollision(collider,Player.main.colliderB);
		
		// activate gravity after a short ignore period
		StartCoroutine(EnableSequence());
	}
	
	IEnumerator EnableSequence()
	{
		// wait a little while
		float timer = Time.time + 1;
		
		while (Time.time < timer)
			yield return null;
		
		rigidbody.useGravity = true;
		rigidbody.WakeUp();
	}

	public override void Pickup() {
		// Both the global gotKey flag and the per-instance _pickedUp flag make any repeat pickup
		// return early, so none of the effects below run twice.
		if (GameData.gotKey)
			return;
		
		if (_pickedUp)
			return;
		
		_pickedUp = true;
		
		Hint.HelpVars.gotKey = true;
		GameData.gotKey = true;
		
		var effect = (GameObject)Instantiate(pickupEffect,transform.position,Quaternion.identity);
		
		ReferenceHelper<GameHelper>.main.keyTracker.targetPos = transform.position;
		
		effect.transform.parent = null;

		AchievementHelper.PickedUpKey();
		
		Destroy();
	}
}
