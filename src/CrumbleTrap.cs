/*
 * Makes a trap's block fall away: a locked block only stops the animation, a block resting on
 * another arms and sets the score multiplier to zero, otherwise after 0.75 s the block is
 * unregistered and dropped under physics, then Break runs once it stops falling. specialEndBlock
 * skips both checks and the Break.
 */
using System.Collections;
using UnityEngine;

public class CrumbleTrap : Trap
{
	private bool _crashing = false;
	internal bool specialEndBlock = false;
	public void Crash ()
	{
		if (_crashing)
			return;
		
		Block block = this.block as Block;
		
		if (!specialEndBlock && block.locked)
		{
			animation.Stop();
			return;
		}
		
		// Rows grow downward, so row + 1 is the cell beneath.
		Position below = new Position(block.position.row+1, block.position.column);
		
		if (!specialEndBlock && Grid.main.GetBlock(below) as Block != null)
		{
			animation.Play("crumbleTrap armed");
			this.scoreMultiplier = 0;
		}
		else
		{
			_crashing = true;
			StartCoroutine(CrashSequence(block));
		}
	}
	
	private IEnumerator CrashSequence (Block b)
	{
		
		float end = Time.time+0.75f;
		
		while (Time.time < end) yield return null;

		
		
		b.Show(true,false);
		b.Unregister(true);
		
		Rigidbody body = transform.parent.rigidbody;
		body.useGravity = true;
		body.isKinematic = false;
		transform.parent.animation.Stop();
	
		end = Time.time+0.25f;
		while (Time.time < end) yield return null;
	
		while (body.velocity.y < -0.01f && Time.time < end+2) yield return null;
		
		
		if (!specialEndBlock)
			Break();
		
	}
}
