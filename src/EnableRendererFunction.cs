/*
 * Switches the renderer in animationTarget on or off through two public methods, throwing when
 * none is set, and logs an error at start.
 */
using System;
using UnityEngine;

[AddComponentMenu ("Animation/Enable Renderer")]
public class EnableRendererFunction : MonoBehaviour {
	public Renderer animationTarget;

	public void Start () {
        Debug.LogError("Hey, I'm using an obsolete script!", this);
	}
	
	public void EnableRenderer () {
		if (animationTarget == null) throw new Exception("Animation Target not set!");
		animationTarget.enabled = true;
	}
	
	public void DisableRenderer () {
		if (animationTarget == null) throw new Exception("Animation Target not set!");
		animationTarget.enabled = false;
	}
}
