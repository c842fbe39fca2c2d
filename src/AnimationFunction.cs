/*
 * Plays or cross-fades clips, by name, on this object's own Animation, with no checks on its
 * input.
 */
using UnityEngine;

[AddComponentMenu("Animation/Animation")]
public class AnimationFunction : MonoBehaviour {
	public void PlayAnimation(AnimationClip clip) {
		animation.Play(clip.name);
	}
	
	public void FadeToAnimation(AnimationEvent animationEvent) {
		animation.CrossFade(animationEvent.objectReferenceParameter.name, animationEvent.floatParameter);
	}
}
