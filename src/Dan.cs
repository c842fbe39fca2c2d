/* USES:
 * 
 * - Player.cs
 * - CrumbleTrap.cs
 * - Block.cs
 * 
 */

using System.Collections;
using UnityEngine;
using Direction = AchievementHelper.Direction;

/// <summary>
/// Player character driven through the base class's Jump, InAir and OnGround hooks: in the air he
/// may double jump once or hang on a wall, and on the ground Action spends strength on a shove or a
/// dynamite throw.
/// </summary>
internal class Dan : Player
{
	private const float _MaxMoveSpeed = 3.5f;
	private const float _MaxDeceleration = 0.6f;
	private const float _MaxAcceleration = 8;
	
	/// <summary>
	/// Set true on every airborne frame by InAir and false on landing, so a double jump is only
	/// offered after leaving the ground.
	/// </summary>
	protected bool jumpAllowDouble = false;
	protected bool jumpedDouble = false;
	private bool _mayShove;
	
	/// Grenade items
	public Dynamite dynamitePrefab;
	
	/// Hanging items
	public Sensor sensorHang;
	public Collider colliderHang;
	/// <summary>
	/// True between HangOn and LetGo; it switches the animation to Hanging and routes Jump to
	/// HangJump.
	/// </summary>
	private bool _hanging = false;
	
	/// Head items
	public Sensor sensorHead;
	
	public override void Start ()
	{
		jumpStrength = 9;
		airAcceleration = 5;
		
		maxMoveSpeed = _MaxMoveSpeed;
		runAcceleration = _MaxAcceleration;
		deceleration = _MaxDeceleration;
		strengthIncrease = 1.3f;
		_mayShove = true;
		base.Start ();
	}

	protected override void UpdateAnimationState (float desiredSpeed)
	{
		base.UpdateAnimationState(desiredSpeed);
		if (_hanging)
		{
			currentAnimation = CharacterAnimations.Hanging;
		}
	}
	/// <summary>
	/// Initiates jump
	/// </summary>
	protected override void Jump ()
	{
		// The jump button must have been released since the last jump, the body must be simulated,
		// and Action must not be held, because Action with a direction is a shove.
		if (!jumpReleased)
			return;
		
		if (rigidbody.isKinematic)
			return;
		
		if (Input.GetButton("Action"))
			return;
		
		// Cases are tried in order: ground jump, jump off a hang, then one double jump in the air.
		if (mayJump && sensorFeet.Touching)
		{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x,jumpStrength,rigidbody.velocity.z);
			animation.StartOverrideAnimation(CharacterAnimations.Jump,0.25f);
			AchievementHelper.DanJump();
			StartCoroutine(DenyJumpSequence());
		}
		else if (_hanging)
		{
			// Clearing jumpReleased makes the guard at the top refuse further jumps until it is
			// set again.
			jumpReleased = false;
			mayJump = false;
			AchievementHelper.DanJump();
			HangJump();
		}
		else if (jumpAllowDouble && !jumpedDouble)
		{
			Hint.HelpVars.jumpedDouble = true;
			rigidbody.velocity = new Vector3(rigidbody.velocity.x,jumpStrength,rigidbody.velocity.z);
			AudioSource.PlayClipAtPoint(sounds.GetSound("jump"),transform.position);
			animation.StartOverrideAnimation(CharacterAnimations.DoubleJump,0.25f);
		
			jumpedDouble = true;
			AchievementHelper.DanJump();
			StartCoroutine(DenyJumpSequence());
		}
	}

	/// <summary>
	/// Initiates hang jump
	/// </summary>
	private void HangJump ()
	{
		// Horizontal speed is zeroed so the jump off a wall goes straight up at jumpStrength.
		rigidbody.velocity = new Vector3(0,jumpStrength,0);
		AudioSource.PlayClipAtPoint(sounds.GetSound("jump"),transform.position);
		
		// LetGo starts the Falling override; the HangJump override started next stops it with
		// StopAll and takes over.
		LetGo ();
		
		animation.StartOverrideAnimation(CharacterAnimations.HangJump);
		StartCoroutine(DenyJumpSequence());
	}
	
	/// <summary>
	/// When in air, check for actions
	/// </summary>
	protected override void InAir ()
	{
		jumpAllowDouble = true; // you have a jump in air
		
		if (_hanging)
		{
			// Lets go when controls are off, the hang sensor touches, the front sensor loses the
			// wall, or the stick is not held halfway toward the facing side; e.g. facing left,
			// Horizontal -0.3 lets go, -0.6 keeps hanging.
			if (!controlsEnabled || sensorHang.Touching ||
				!sensorFront.Touching || // not touching front
				((turnedLeft && Input.GetAxisRaw("Horizontal") > -0.5f) ||
				(!turnedLeft && Input.GetAxisRaw("Horizontal") < 0.5f)))
			{
				LetGo();
			}
			Hanging();
		}
		else 
		{
			// A hang can only start while not rising, with the front sensor touching, the hang
			// sensor clear and the stick pushed past halfway toward the facing side.
			if (rigidbody.velocity.y <= 0)
			{
				AchievementHelper.Falling(normalizedPosition.y);
				if (controlsEnabled && sensorFront.Touching && !sensorHang.Touching)
				{
					if ((turnedLeft && Input.GetAxisRaw("Horizontal") < -0.5f) ||
						(!turnedLeft && Input.GetAxisRaw("Horizontal") > 0.5f))
					{
						HangOn(); // hang on
					}
				}
			}
		}
	}
	
	/// <summary>
	/// While hanging
	/// </summary>
	private void Hanging ()
	{
	}
	
	/// <summary>
	/// initiate hanging
	/// </summary>
	private void HangOn ()
	{
		_hanging = true;
		colliderHang.gameObject.SetActiveRecursively(true);
		
		animation.StartOverrideAnimation(CharacterAnimations.HangOn);
		Hint.HelpVars.hung = true;
		AchievementHelper.StopFalling(normalizedPosition.y);
		AchievementHelper.StartHanging();
	}
	
	/// <summary>
	/// let hanging go
	/// </summary>
	private void LetGo ()
	{
		_hanging = false;
		colliderHang.gameObject.SetActiveRecursively(false);
		animation.StartOverrideAnimation(CharacterAnimations.Falling);
		AchievementHelper.StopHanging();
	}
	
	/// <summary>
	/// check for actions while on ground
	/// </summary>
	protected override void OnGround ()
	{
		// Landing ends any hang, resets both double-jump flags and reports the end of a fall.
		if (_hanging)
			LetGo();
		
		jumpAllowDouble = false;
		jumpedDouble = false;
		
		AchievementHelper.StopFalling(normalizedPosition.y);
		
		// if may shove and have power
		if (controlsEnabled && _mayShove && strength >= 1 && Input.GetButton("Action"))
		{
			if (Input.GetAxisRaw("Horizontal") < -0.05f) //left
				StartCoroutine(ShoveHorizontal(-1));
			else if (Input.GetAxisRaw("Horizontal") > 0.05f) //right
				StartCoroutine(ShoveHorizontal(1));
			else if (Input.GetAxisRaw("Vertical") > 0.05f) //up
				StartCoroutine(ShoveUp());
			else if (Input.GetAxisRaw("Vertical") < -0.05f) //down
				StartCoroutine(ShoveDown());
			else
				StartCoroutine(ThrowDynamite());
		}
	}
	
	private IEnumerator ThrowDynamite ()
	{
		// Controls stay off for the whole throw, and the first yield delays the spawn by one
		// frame.
		controlsEnabled = false;
		yield return null;
		
		//instantiate dynamite
		GameObject dynamite = (GameObject)Instantiate(dynamitePrefab.gameObject);
		Dynamite script = dynamite.GetComponent<Dynamite>();
		
		//save held object back
		Transform oldHeldObject = null;
		// Any held object is hidden and put aside so the dynamite sits in the hand during the 0.35
		// s wind-up, then it is restored or the hand emptied.
		if (hand.heldObject)
		{
			oldHeldObject = hand.heldObject;
			oldHeldObject.gameObject.SetActiveRecursively(false);
		}
		
		hand.heldObject = dynamite.transform; 
		animation.StartOverrideAnimation(CharacterAnimations.ThrowDynamite,0.5f);
		
		//wait for wind up
		float end = Time.time+0.35f;
		while (Time.time < end) yield return null;
		
		//restore held object
		if (oldHeldObject)
		{
			oldHeldObject.gameObject.SetActiveRecursively(true);
			hand.heldObject = oldHeldObject;
		}
		else
		{
			hand.heldObject = null;
		}
		
		int direction = turnedLeft ? -1 : 1;
		
		// Throw velocity is 7 along the facing and 2.5 up, passed through GameManager.ApplySide
		// with -side.
		Vector3 velocity = GameManager.ApplySide(new Vector3(direction*7,2.5f,0),-side);
		
		script.Throw(velocity);
		controlsEnabled = true;
		strength = 0;
	}
	
	private IEnumerator ShoveHorizontal (int direction)
	{
		/*
		 * get block, pull
		 * get char block, push (if missing action, screw it...)
		 * get char dir, push
		 */
		
		Position blockPos = gridPosition
			+new Position(0,direction);
		
		Block block = Grid.main.GetBlock(blockPos) as Block;
		if (block) 
		{
			AchievementHelper.PushBlock(GameManager.ApplySide(block.position,side),direction > 0 ? Direction.Right : Direction.Left);
			
			// With controls already disabled the walk and strength reset are skipped, but the
			// block is still shoved.
			if (controlsEnabled)
			{
				strength = 0;
				controlsEnabled = false;
				
				animation.StartOverrideAnimation(CharacterAnimations.ShoveHorizontal,0.75f);
				
				// t rises by deltaTime per frame and each step lerps from the current position, so
				// the walk ends on target after about one second.
				Vector3 target = new Vector3(block.transform.localPosition.x,transform.localPosition.y,block.transform.localPosition.z);
				float t = 0;
				while (t < 1.0f)
				{
					t = Mathf.Clamp01(t+Time.deltaTime);
					transform.localPosition = Vector3.Lerp(transform.localPosition,target,t);
					yield return null;
				}
				
				controlsEnabled = true;
			}
		
			float end = Time.time+0.25f;
			while (Time.time < end) yield return null;
			
			// gridPosition is read again after the walk, so this is two columns from where he now
			// stands.
			blockPos = gridPosition + 
				new Position(0,direction*2);
			
			Block push = Grid.main.GetBlock(blockPos) as Block;
			
			{
				Direction dir = direction > 0 ? Direction.Right : Direction.Left;
				// The farther block moves first, and only if gravityPull and locked are both
				// false; the adjacent block then moves regardless.
				if (push && !push.gravityPull && !push.locked) push.Move(dir,false);
			
				block.Move(dir,direction == 0);
			}
				
			
			// A crumble trap on the shoved block crashes at once; its side for the achievement
			// comes from comparing its column with his x.
			CrumbleTrap crumble = block.GetComponentInChildren<CrumbleTrap>();
			if (crumble)
			{
				AchievementHelper.Direction crashDirection = GameManager.ApplySide(crumble.block.position, side).column < transform.position.x ? AchievementHelper.Direction.Left : AchievementHelper.Direction.Right;
				crumble.Crash();
				Hint.HelpVars.crumbleBroken = true;
				AchievementHelper.CrumbleTrapCrashBelow(GameManager.ApplySide(crumble.block.position,side),crashDirection);
			}
		}
		else
		{
			animation.StartOverrideAnimation(CharacterAnimations.AxeHit,0.75f);
			strength = 0;
		}
		
	}
	
	private IEnumerator ShoveUp ()
	{
		/*
		 * if no block next to char, screw it
		 * if block above pull it up
		 * if char above push char up
		 * if bottom block move on top of char
		 */
		Position topRight = gridPosition
			+new Position(1,turnedLeft?-1:1);
		
		// Row + 1 is one row lower, so a block must lie diagonally below and ahead; without one
		// the shove fails and strength is spent.
		if (Grid.main.GetBlock(topRight) as Block == null)
		{
			strength = 0;
			animation.StartOverrideAnimation(CharacterAnimations.AxeHit,0.75f);
			yield break;
		}
			
		
		Position startPos = gridPosition+new Position(0,0);
		
		Position blockPos = new Position(startPos.row-1,startPos.column);
		Block block = Grid.main.GetBlock(blockPos) as Block;
		
		// With no block just above his head, the block above that is launched sideways as a
		// physics body.
		if (block == null)
		{
			//block on top of us
			Position dynPos = new Position(startPos.row-2,startPos.column);
			Block dynBlock = Grid.main.GetBlock(dynPos) as Block;
			
			// dynamite on top of block on top of us
			if (dynBlock)
			{
				
				// Taken off the grid, set one block-height above him and made solid, then woken a
				// frame later so it flies as a physics body.
				dynBlock.Unregister(false);
				
				dynBlock.transform.position = transform.position+new Vector3(0,dynBlock.transform.lossyScale.y,0);
				
				dynBlock.collider.isTrigger = false;
				
				yield return null;
	
				dynBlock.rigidbody.WakeUp();
				
				// Launch velocity scales with strength: at 1.3 it is 19.5 sideways and 2.6 up
				// before ApplySide with -side.
				Vector3 velocity = GameManager.ApplySide(new Vector3(strength*15,strength*2,0),-side);
				strength = 0;
				dynBlock.rigidbody.AddForce(velocity,ForceMode.VelocityChange);
				
				AchievementHelper.SpinBlock(GameManager.ApplySide(normalizedPosition,side),AchievementHelper.Direction.Right);
				
				// if another block on top of dynamite...
				Position temp =  gridPosition+new Position(-3,0);
				block = Grid.main.GetBlock(temp) as Block;
				
				if (block)
				{
					block.Unregister(false);
					float end = Time.time+0.2f;
					while (Time.time < end) yield return null;
					block.transform.position = dynBlock.transform.position+new Vector3(0,dynBlock.transform.lossyScale.y,0);
					
					block.collider.isTrigger = false;
					
					yield return null;
						
					block.rigidbody.WakeUp();
						
					velocity /= 2;
					block.rigidbody.AddForce(velocity,ForceMode.VelocityChange);
				}
			}
			
		}
		else
		{
			//block on top us
			strength = 0;
			// A block is directly above: the one two rows up is pushed up first, then the one
			// above.
			Position pushPos = gridPosition+new Position(-2,0);
			Block push = Grid.main.GetBlock(pushPos) as Block;
			
			{
				if (push) push.Move(Direction.Up,false);
				block.Move(Direction.Up,false);
				
				CrumbleTrap crumble = block.GetComponentInChildren<CrumbleTrap>();
				if (crumble && GameManager.ApplySide(pushPos,side).row < GameManager.ApplySide(blockPos,side).row)
				{
					crumble.Crash();
					Hint.HelpVars.crumbleBroken = true;
					AchievementHelper.CrumbleTrapCrashAbove(GameManager.ApplySide(crumble.block.position,side),AchievementHelper.Direction.Up);
				}
			}
		}
	}
	
	private IEnumerator ShoveDown ()
	{
		Position br = gridPosition+new Position(0,turnedLeft?-1:1);
		
		// Needs a block beside him ahead to push from; otherwise the shove fails and strength is
		// spent.
		if (Grid.main.GetBlock(br) == null)
		{
			strength = 0;
			animation.StartOverrideAnimation(CharacterAnimations.AxeHit,0.75f);
			yield break;
		}
		strength = 0;
		
		Position blockPos = gridPosition+new Position(1,0);
		Block block = Grid.main.GetBlock(blockPos) as Block;
		// The block under him is pushed down; with none there, the hero crouches one unit
		// lower instead.
		if (block)
		{
			block.Move(Direction.Down,false);
			CrumbleTrap crumble = block.GetComponentInChildren<CrumbleTrap>();
			
			if (crumble)
			{
				crumble.Crash();
				Hint.HelpVars.crumbleBroken = true;
				AchievementHelper.CrumbleTrapCrashBelow(GameManager.ApplySide(crumble.block.position,side),AchievementHelper.Direction.Down);
			}
		}

		else
		{
			// He sinks one unit with controls off, using the same clamped lerp as the horizontal
			// walk, so it lands on target after about one second.
			Vector3 target = new Vector3(transform.localPosition.x,transform.localPosition.y-1,transform.localPosition.z);
			controlsEnabled = false;
			
			animation.StartOverrideAnimation(CharacterAnimations.ShoveDown,0.75f);
			float t = 0;
			while (t < 1.0f)
			{
				t = Mathf.Clamp01(t+Time.deltaTime);
				transform.localPosition = Vector3.Lerp(transform.localPosition,target,t);
				yield return null;
			}
			controlsEnabled = true;
		}
	}
}
