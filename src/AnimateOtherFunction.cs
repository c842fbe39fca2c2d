/*
 * Plays or cross-fades clips on another object's Animation by clip name, taking the parameter
 * types that Unity animation events pass, and stops with an exception when the target or the event
 * data is missing.
 */
using System;
using UnityEngine;

[AddComponentMenu("Animation/Animate other")]
public class AnimateOtherFunction : MonoBehaviour {
	public Animation animationTarget;
	
	public void PlayAnimationOther(AnimationClip clip) {
		if (animationTarget == null)
			throw new Exception("Animation Target not set!");
		
		// Lookup is by name, so the target Animation must already hold a clip with that name.
		animationTarget.Play(clip.name);
	}
	
	public void FadeToAnimationOther(AnimationEvent animationEvent) {
		if (animationTarget == null)
			throw new Exception("Animation Target not set!");
		
		if (animationEvent.objectReferenceParameter == null)
			throw new Exception("Animation clip reference missing in fade event parameter.");
		
		// The event's float parameter is the fade length in seconds.
		if (animationEvent.floatParameter <= 0f)
			throw new Exception("Duration too low in fade event parameter.");
		
		animationTarget.CrossFade(animationEvent.objectReferenceParameter.name, animationEvent.floatParameter);
	}
}
