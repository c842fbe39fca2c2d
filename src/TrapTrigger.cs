/*
 * Passes detection from the Trigger base to a Trap along with this trigger's clip, and is usable
 * only while the trap's block is shown.
 */
using UnityEngine;
using System.Collections;

public class TrapTrigger : Trigger
{
	public AnimationClip animationClip;
	public Trap target;

	public void Awake() {
		if (target == null || animationClip == null) {
			Debug.LogError("TrapTrigger not set up right!", this);
			return;
		}
	}
	
	protected IEnumerator Start() {
		// Waiting one frame lets the trap's own Start run first; if the block is still missing,
		// Start is called here.
		yield return null;

		if (target.block == null) {
			target.Start();
		}
		target.block.Hidden += new EventHandler(Hide);
		target.block.Shown += new EventHandler(Show);

		if (target.block.hidden) {
			Hide();
		} else {
			Show();
		}
	}
	

	protected override void OnTrigger() {
		target.Touched(animationClip);
	}



	public void Show() {
		usable = true;
	}
	
	public void Hide() {
		usable = false;
	}
}
