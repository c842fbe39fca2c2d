/*
 * Animates a trap when a trigger touches it and ties the trap to the Block or Wall it sits on.
 * Start looks for that block on this object, then on its parent, then on its grandparent. Touched
 * plays a clip only from the idle state, turns on a linked kill trigger for a short time, and
 * reports the hit to the score, the block and achievements.
 */
using UnityEngine;
using System.Collections;

public class Trap : MonoBehaviour
{
	public IBlock block;

	public KillTrigger linkedKillTrigger;

	// Animation clips
	public AnimationClip idleAnimation;
	public AnimationClip sustainAnimation;

	public bool enabled = true;
	public float scoreMultiplier = 0.1f;

	public virtual void Start() {
		block = transform.GetComponent<Block>();
		if (block == null) {
			block = transform.GetComponent<Wall>();
		}
		if (block == null) {
			block = transform.parent.GetComponent<Block>();
			if (block == null) {
				block = transform.parent.GetComponent<Wall>();
			}
			if (block == null) {
				block = transform.parent.parent.GetComponent<Block>();
				if (block == null) {
					block = transform.parent.parent.GetComponent<Wall>();
				}
			}
		}

		if (block == null) {
			Debug.LogError("Trap can't find block or wall.", this);
		}

		// The kill trigger stays off except while a trap clip plays.
		if (linkedKillTrigger) {
			linkedKillTrigger.gameObject.active = false;
		}
	}
	
	public virtual void Touched(AnimationClip animationClip) {
		if (!enabled) {
			return;
		}

		// Start the animation if the trap is triggered while the trapdoor
		// is closed and idle.
		if (animation.IsPlaying(idleAnimation.name)) {
			animation.Play(animationClip.name);

			if (linkedKillTrigger) {
				StartCoroutine(KillTriggerSequence(animationClip.length));
			}
			
			GameManager.main.AddMultiplier(scoreMultiplier);
			block.OnTrapTrigger();
			AchievementHelper.TrapTriggered(this);
			
			// Tolerant to missing hud effect or missing score multiplier.
			HudTextEffect hudMultiplierEffect = ReferenceHelper<GameHelper>.main.hudMultiplierEffect;
			if (hudMultiplierEffect != null && scoreMultiplier > 0) {
				Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
				HudTextEffect effect = (HudTextEffect) Instantiate(hudMultiplierEffect, pos, Quaternion.identity);
				effect.transform.parent = null;
				effect.text = "+" + (scoreMultiplier*100) + "%";
			}
		}
		// A touch during the sustain clip restarts that clip, which extends the sustained state
		// instead of replaying the trigger.
		if (sustainAnimation != null && animation.IsPlaying(sustainAnimation.name)) {
			animation.Rewind(sustainAnimation.name);
		}

	}
	
	IEnumerator KillTriggerSequence(float duration) {
		linkedKillTrigger.gameObject.active = true;
		
		// The trigger stays active for the clip's length, checked against Time.time each frame.
		float end = Time.time + duration;
		while (Time.time < end) {
			yield return null;
		}
		
		linkedKillTrigger.gameObject.active = false;
	}
	
	public void Break() {
		// Only a Block can break; if Start found a Wall, this logs an error.
		Block block = (this.block as Block);
		if (block) {
			block.Break();
		} else {
			Debug.LogError("Invalid use.", (MonoBehaviour)this.block);
		}
	}
}
