/*
 * Each trigger opens a short window. During that window the target is told every frame that it can
 * be interacted with, and a player interact input calls the target's Interact.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class InteractTrigger : Trigger
{

	float _triggered;
	bool _interactionAllowed;
	public Interactable target;
	public float timeFrame = 0.3f;
	
	public void Awake()
	{
		usable = true;
		if (target == null)
		{
			Debug.LogError("InteractionTrigger not set up right!",this);
			return;
		}
	}
	
	protected override void OnTrigger()
	{
		// Only one window coroutine runs at a time, and a new trigger while it runs only extends
		// it.
		if (!_interactionAllowed)
		{
			StartCoroutine(AllowInteractionSequence());
		}
		// Each trigger pushes the window's end forward. With a timeFrame of 0.3, the window closes
		// 0.3 s after the last trigger.
		_triggered = Time.time;
	}
	
	IEnumerator AllowInteractionSequence()
	{
		_interactionAllowed = true;
		while (Time.time < _triggered + timeFrame)
		{
			target.CanInteract();
			if (Player.main.interact)
			{
				_interactionAllowed = false;
				target.Interact();
				yield break;
			}
			yield return null;
		}
		_interactionAllowed = false;
	}
	
}
