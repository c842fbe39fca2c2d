/*
 * Runs a list of timed animation steps. Run resolves each entry's target Animation by name through
 * ReferenceHelper, using the helper type that the entry's source picks. It then starts a separate
 * coroutine per entry, so every entry counts its delay from the same moment and the entries
 * overlap rather than queue.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Animation/Animation Sequencer")]
public class AnimationSequencer : MonoBehaviour {
	public Animate[] animations;
	public bool onStart;
	
	public enum AnimateTargetSource {
		ThemeHelper,
		GameHelper,
	}
	
	[Serializable]
	public class Animate {
		public float startTime;
		public AnimationClip clip;
		internal Animation target;
		public string targetName;
		public AnimateTargetSource source;
		public bool blend;
	}
	
	public void Start() {
		if (onStart) {
			Run();
		}
	}
	
	public void Run() {
		StartCoroutine(RunSequence());
	}

	IEnumerator RunSequence() {
		foreach (Animate animate in animations) {
			// The resolved target is kept on the entry, so later runs skip the lookup.
			if (animate.target == null) {
				switch (animate.source) {
				case AnimateTargetSource.ThemeHelper:
					animate.target = ReferenceHelper<ThemeHelper>.Get<Animation>(animate.targetName);
					break;
				case AnimateTargetSource.GameHelper:
					animate.target = ReferenceHelper<GameHelper>.Get<Animation>(animate.targetName);
					break;
				}
			}
			
			if (animate.targetName == "")
				Debug.LogError("AnimationSequence not set up correctly.", this);
			
			StartCoroutine(AnimationSequence(animate));
		}
		// All entry coroutines have already started before this first yield.
		yield return null;
	}
	
	static IEnumerator AnimationSequence(Animate animate) {
		// Example: Run at Time.time 10 with startTime 2.5 plays on the first frame where Time.time
		// reaches 12.5.
		float startTime = Time.time + animate.startTime;
		while (Time.time < startTime) {
			yield return null;
		}
		
		// Blend leaves other playing clips running, while StopSameLayer stops the other clips on
		// the clip's layer.
		if (animate.blend)
			animate.target.Blend(animate.clip.name);
		else
			animate.target.Play(animate.clip.name, PlayMode.StopSameLayer);
	}
}
