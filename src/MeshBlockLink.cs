/*
 * Mirrors a block's visibility on this object's renderer by subscribing to the block's Hidden and
 * Shown events. It also applies the block's current state at Start.
 */
using UnityEngine;
using System;

[Obsolete]
public class MeshBlockLink : MonoBehaviour {
	
	public Block block;
	
	public void Start() {
		
		Debug.Log("I'm using MeshBlockLink, which is obsolete!",this);
		
		if (block == null) {
			Debug.LogError(this + " not set up right.",this);
			return;
		}
		
		block.Hidden += TurnOff;
		block.Shown += TurnOn;
		
		if (block.hidden) TurnOff(); else TurnOn();
	}
	
	void TurnOn() {
		renderer.enabled = true;
	}
	
	void TurnOff() {
		renderer.enabled = false;
	}
}
