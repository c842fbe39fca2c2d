/*
 * Ann is a Player character who can cling to walls in the air and chop blocks with an axe on the
 * ground. InAir either keeps her hanging, draining strength each frame until LetGo, or grabs a
 * wall when she is falling and pushing into it. OnGround starts the axe coroutine, which disables
 * controls, waits, breaks the first unlocked Block found by the two axe sensors, drains strength,
 * and re-enables controls after a cooldown. Jump handles both ground jumps and jumps off a wall.
 */
using UnityEngine;
using System.Collections;

class Ann : Player
{
	const float _MinimumPickStrength = 0.5f;
	const float _PickCoolDown = 0.2f;
	
	public Sensor sensorHang;
	public Sensor sensorAxe;
	public Sensor sensorAxe2;
	public Collider colliderHang;
	
	bool _hanging;
	bool _mayPick;
	float _hangingStrengthDrain;
	
	public override void Start()
	{
		jumpStrength = 9;
		airAcceleration = 6f;
		maxMoveSpeed = 4;
		runAcceleration = 9;
		deceleration = 0.8f;
		
		this.strengthIncrease = 0.325f;
		// Hanging drains 0.325 + 0.15 = 0.475 strength per second, which is 0.15 more than
		// strengthIncrease.
		this._hangingStrengthDrain = strengthIncrease + 0.15f;
		_mayPick = true;
		
		// The player should not jump directly after landing.
		jumpReleased = true;
		
		this.sensorAxe.Start();
		this.sensorAxe2.Start();
		
		base.Start();
	}
	
	protected override void InAir()
	{
		if (_hanging) {
			// If no longer hanging.
			if (!controlsEnabled || this.sensorHang.Touching ||
				!this.sensorFront.Touching || (this.turnedLeft && Input.GetAxisRaw("Horizontal") > -0.5f) ||
				(!this.turnedLeft && Input.GetAxisRaw("Horizontal") < 0.5f)) {
				// She lets go if controls are off, the hang sensor touches something, the wall is
				// gone, or the stick is not pushed past 0.5 toward the wall.
				LetGo();
			}
			
			Hanging();
		} else {
			if (this.rigidbody.velocity.y <= 0) {
				AchievementHelper.Falling(this.normalizedPosition.y);	
			}
			
			// A grab needs strength above 0.2, a clear hang sensor, a wall in front, no upward
			// velocity, and input held toward that wall.
			if (strength > _PickCoolDown && controlsEnabled && this.sensorFront.Touching &&
				!this.sensorHang.Touching && this.rigidbody.velocity.y <= 0) {
				if ((this.turnedLeft && Input.GetAxisRaw("Horizontal") < -0.5f) ||
				(!this.turnedLeft && Input.GetAxisRaw("Horizontal") > 0.5f)) {
					HangOn();
				}
			}
		}
	}
	
	void Hanging()
	{
		if (strength > 0) {
			// The drain is scaled by deltaTime, so a strength of 1 lasts about 1 / 0.475 ≈ 2.1
			// seconds of hanging.
			this.strength -= _hangingStrengthDrain * Time.deltaTime;
		} else {
			LetGo();
		}
	}
	
	void HangOn()
	{
		_hanging = true;
		this.colliderHang.gameObject.SetActiveRecursively(true);
		AchievementHelper.StopFalling(this.normalizedPosition.y);
		AchievementHelper.StartHanging();
	}
	
	void LetGo()
	{
		_hanging = false;
		colliderHang.gameObject.SetActiveRecursively(false);
		animation.StartOverrideAnimation(CharacterAnimations.Falling);
		AchievementHelper.StopHanging();
	}
	
	protected override void OnGround()
	{
		if (_hanging) {
			LetGo();
		}

		AchievementHelper.StopFalling(this.normalizedPosition.y);
		
		if (controlsEnabled && strength >= _MinimumPickStrength &&
		    _mayPick && mayJump && Input.GetButton("Action")) {
			Pick();
		}
	}
	
	void Pick()
	{
		// Clearing _mayPick stops OnGround from starting a second swing until the coroutine sets
		// it again.
		_mayPick = false;
		StartCoroutine(UseAxeSequence());
	}
	
	IEnumerator UseAxeSequence()
	{
		controlsEnabled = false;
		
		// The axe sensors are refreshed once here and are read after the 0.25 second delay without
		// another refresh.
		this.sensorAxe.Update();
		this.sensorAxe2.Update();
		
		animation.StartOverrideAnimation(CharacterAnimations.SwingAxe, 0.35f);
		AudioSource.PlayClipAtPoint(sounds.GetSound("axeWoosh"), transform.position);
		
		float startTime = Time.time;
		
		const float hitDelay = 0.25f;
		while (Time.time < startTime + hitDelay) {
			yield return null;
		}
		
		// Check for Block.
		Block block = null;
		foreach (RaycastHit obstackle in this.sensorAxe.obstacles) {
			if (obstackle.rigidbody) {
				block = obstackle.rigidbody.GetComponent<Block>();
				if (block != null) {
					break;
				}
			}
		}
		// The second sensor is searched only when the first one held no Block.
		if (block == null) {
			foreach (RaycastHit obstackle in this.sensorAxe2.obstacles) {
				if (obstackle.rigidbody) {
					block = obstackle.rigidbody.GetComponent<Block>();
					if (block != null) {
						break;
					}
				}
			}
		}
		
		// A block was hit.
		if (block != null && !block.locked) {
			animation.StartOverrideAnimation(CharacterAnimations.AxeHit, 0.15f);
			AchievementHelper.BlockHacked(block);
			
			block.Break();
			Hint.HelpVars.blockHacked = true;
			AudioSource.PlayClipAtPoint(sounds.GetSound("axeHit"), transform.position);
		}
		
		// Drain the strength.
		strength -= 0.5f;
		
		// Wait for the anim to finish.
		startTime = Time.time;
		// Controls stay off for the 0.25 second hit delay plus this 0.2 second wait, about 0.45
		// seconds in all.
		while (Time.time < startTime + _PickCoolDown) {
			yield return null;
		}
		
		controlsEnabled = true;
		_mayPick = true;
	}
	
	protected override void Jump()
	{
		if (!jumpReleased || !mayJump) {
			return;
		}
		
		// A kinematic body would ignore the velocity change, so no jump is attempted.
		if (this.rigidbody.isKinematic) {
			return;
		}
		
		if (sensorFeet.Touching) {
			jumpReleased = false;
			mayJump = false;
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpStrength, rigidbody.velocity.z);
			
			animation.StartOverrideAnimation(CharacterAnimations.Jump, 0.25f);
			StartCoroutine(DenyJumpSequence());
		} else if (_hanging) {
			jumpReleased = false;
			mayJump = false;
			HangJump();
		}
	}
	
	/// <summary>
	/// Horizontal velocity is set to zero, so she rises straight up from the wall.
	/// </summary>
	void HangJump()
	{
		// Jump off the wall.
		rigidbody.velocity = new Vector3(0, jumpStrength, 0);
		AudioSource.PlayClipAtPoint(sounds.GetSound("jump"), transform.position, 0.65f);
		
		LetGo();
		// This starts after LetGo's Falling override, so it is the later animation request.
		animation.StartOverrideAnimation(CharacterAnimations.HangJump);
		
		StartCoroutine(DenyJumpSequence());
	}
	
	protected override void UpdateAnimationState(float desiredSpeed)
	{
		base.UpdateAnimationState(desiredSpeed);
		
		// Simple animation override.
		if (_hanging) {
			// This is set after the base call so Hanging replaces whatever state the base chose.
			currentAnimation = CharacterAnimations.Hanging;
		}
	}
}
