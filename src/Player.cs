/*
 * Drives a player character on a tower whose walls map to eight positions: even positions are
 * faces and odd ones the corners between them. Update reads jump and interact input and tracks
 * ground contact. FixedUpdate turns the body toward its wall, computes velocity, switches sides
 * and tags nearby grid tiles. Positions and velocities pass through GameManager.ApplySide and
 * ApplySideIntermediate, so most of the math runs in the current side's frame, with x along the
 * wall and z as depth. Coroutines for maps, containers, doors and deaths take over by clearing
 * controlsEnabled, making the body kinematic or setting _specialAngle. Enable has to run first,
 * since it assigns Player.main and creates the changeSide and moved events that later calls
 * invoke.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Subclasses supply Jump, OnGround and InAir. Movement, side tracking and the scripted sequences
/// are shared here.
/// </summary>
public abstract class Player : MonoBehaviour
{
	public GameObject[] disableRecObjectsList;
    public GameObject[] enableObjectsList;
	
	public static Event<int> changeSide;
	public static Event moved;
	
	/// <summary>
	/// SwitchToSide wraps this to 0 through 7. Even values are faces and odd values corners, e.g. 3
	/// is the corner CheckSide reaches from either side 1 or side 2.
	/// </summary>
	public int intermediateSide = 0;

	public Sensor sensorFeet;
	public Sensor sensorBack;
	public Sensor sensorFront;
	public Sensor sweetSpot;
	public Sensor sweetSpot2;
	
	public Collider colliderA;
	public Collider colliderB;
	
	public SoundManagerPlayer sounds;
	
	public static Player main;
	
	public CharacterAnimation animation;
	public CharacterAnimations currentAnimation;
	
	/// <summary>
	/// Rigidbody position mapped into the current side's or corner's frame; CheckFall tests its z
	/// and y.
	/// </summary>
	public Vector3 normalizedPosition = new Vector3();
	/// <summary>
	/// Column in x and row in y; rows grow as the body goes down, e.g. a normalized y of -3 gives
	/// row 3.
	/// </summary>
	public Vector2 gridPosition;
	
	private Vector2 _lastAnnouncedPos;
	private float _lastAnnouncedTime;

	protected float jumpStrength = 8.7f;
	protected float airAcceleration = 5f;
	protected float maxMoveSpeed = 4f;
	protected float runAcceleration = 8f;
	/// <summary>
	/// Lerp fraction toward zero speed per fixed step, scaled by how far the input is from full;
	/// with no input, 0.75 leaves a quarter of the speed.
	/// </summary>
	protected float deceleration = 0.75f;
	protected float strengthIncrease = 0.1f;
	protected bool mayJump;
    protected bool turnedLeft = false;
    protected bool controlsEnabled = true;
    protected bool jumpReleased = true;

	protected const float TurnSpeed = 10f;
	/// <summary>
	/// Grows by strengthIncrease per second in Update while below 1, so it can end slightly above
	/// 1.
	/// </summary>
	public float strength = 0f;
	/// <summary>
	/// When nonzero, replaces the Horizontal axis in FixedUpdate, even while controls are disabled.
	/// </summary>
	protected float overrideHorizontalInput = 0f;

	/// <summary>
	/// Caps downward speed in GetVelocity.
	/// </summary>
	private const float _MaxFallSpeed = 5f;
	
    /// <summary>
    /// Next Time.time at which the tiles around the player are tagged.
    /// </summary>
    private float _interval = 0;
    private bool _playedTouchGround;

	public bool dead = false;
	public bool dying = false;
	public bool interact = false;
	/// <summary>
	/// A nonzero value replaces the normal facing in FixedUpdate; the sequences set it to -90 or 90
	/// and reset it to 0.
	/// </summary>
	private float _specialAngle = 0f;
	
	public CharacterHand hand;
	
	/// <summary>
	/// Earliest Time.time at which another idle variant may be queued.
	/// </summary>
	private float _mayQueueIdleAnimationAgain;
	
	public bool isOnCorner
	{
		get
		{
			return intermediateSide % 2 == 1;
		}
	}
	/// <summary>
	/// Face index 0 to 3 from intermediateSide / 2 (e.g. 4 gives 2), or -1 on a corner, so callers
	/// branch on isOnCorner first.
	/// </summary>
	public int side
	{
		get
		{
			if (isOnCorner)
				return -1;
			return intermediateSide / 2;
		}
	}
	/// <summary>
	/// Activates the player, sets its object lists and becomes Player.main. It leaves the body
	/// kinematic with controls off; GetMapSequence and LeaveDoorSequence both end by restoring
	/// them.
	/// </summary>
	public void Enable()
	{
		gameObject.SetActiveRecursively(true);
		foreach (var obj in disableRecObjectsList)
		{
			obj.SetActiveRecursively(false);
		}
		foreach (var obj in enableObjectsList)
		{
			obj.active = true;
		}
		rigidbody.isKinematic = true;
		controlsEnabled = false;
		main = this;
		changeSide = new Event<int>("Change Side", 1024);
		moved = new Event("Player Moved", 1024);
        // Fills gridPosition and normalizedPosition now, so they hold values before the first
        // FixedUpdate.
        UpdatePosition();
	}

	public virtual void Start()
	{
        rigidbody.sleepVelocity = 0;
		mayJump = true;
		animation.StartOverrideAnimation(CharacterAnimations.Falling, 0.5f);
	}
	public void Update()
	{
		if (dead || dying) return;

		// True only on the frame Open goes down, and only with controls enabled.
		interact = Input.GetButtonDown("Open") && controlsEnabled;

		// Jump is called on every frame the button is held, not only on the press; jumpReleased
		// records whether it has since been let go.
		if (controlsEnabled)
		if (Input.GetButton("Jump"))
		{
			Jump();
			jumpReleased = false;
		}
		if (controlsEnabled)
		if (Input.GetButtonUp("Jump"))
		{
			jumpReleased = true;
		}

		// update animation
		if (sensorFeet.Touching)
		{
			// _playedTouchGround makes the landing sound and animation fire once per touchdown;
			// leaving the ground resets it.
			if (!_playedTouchGround)
			{
				_playedTouchGround = true;
				AudioSource.PlayClipAtPoint(sounds.touchGround, sensorFeet.transform.position);
				animation.StartOverrideAnimation(CharacterAnimations.Land, 0.2f);
			}

			OnGround();
		}
		else
		{
			_playedTouchGround = false;
			InAir();
		}

        if (strength < 1)
		{
			strength += strengthIncrease * Time.deltaTime;
		}
		
	}

	protected abstract void InAir();
	protected abstract void OnGround();
	protected abstract void Jump();

	public void FixedUpdate()
	{
        // Runs before the dead check, so positions stay current during death sequences.
        UpdatePosition();
		if (dead) return;

		CheckFall();

		// Touching either sweet spot kills by squishing; Die ignores repeat calls while dying.
		if (sweetSpot.Touching || sweetSpot2.Touching)
		{
			DieArgs squishArgs = new DieArgs(DeathCause.Squish);
			Die(squishArgs);
		}
		
		// slurp into grid
		Quaternion rotateTo;
		float angleY;
		// On a corner the angle blends between the two faces. For intermediateSide 1, a corner x
		// of -0.25 gives 0 (side 0's angle) and 0.25 gives -90 (side 1's).
		if (isOnCorner)
		{
			var pos = GameManager.main.GetPlayerPositionCorner();
			angleY = -45 * (intermediateSide - 1 + Mathf.InverseLerp(-0.25f, 0.25f, pos.x) * 2);
		}
		else
			angleY = -90 * side;

		// With no special angle the body faces along the wall, at 1 or 179 degrees past the side's
		// angle for right or left. A parented body uses _specialAngle alone as its local rotation.
		if (_specialAngle == 0)
		{
			if (turnedLeft)
			{
				rotateTo = Quaternion.Euler(0f, angleY + 179f, 0f);
			}
			else
			{
				rotateTo = Quaternion.Euler(0f, angleY + 1f, 0f);
			}
		}
		else
		{
			if (transform.parent == null)
				rotateTo = Quaternion.Euler(0f, angleY + _specialAngle, 0f);
			else
				rotateTo = Quaternion.Euler(0f, _specialAngle, 0f);
		}
		transform.localRotation = Quaternion.Slerp(transform.localRotation, rotateTo, TurnSpeed * Time.deltaTime);
		
		// Rotation still runs while dying, but movement stops here.
		if (dead || dying) return;
		
		// movement
		float desiredSpeed = 0f;
		float movementX = controlsEnabled ? Input.GetAxis("Horizontal") : 0f;
		// A nonzero override wins over the axis.
		if (overrideHorizontalInput != 0) movementX = overrideHorizontalInput;
		
		if (sensorFeet.Touching)
		{
			// on ground
			desiredSpeed += runAcceleration * movementX;
		}
		else
		{
			// lower acceleration while in air
			desiredSpeed += airAcceleration * movementX;
		}
		
		Vector3 velocity = GameManager.ApplySideIntermediate(rigidbody.velocity, intermediateSide);
		// Side-local x velocity plus the input push; e.g. velocity.x 2 with full right input on
		// the ground gives 2 + 8 = 10.
		float speed = velocity.x + desiredSpeed;
		
		// stop if in front of a collider
		if (sensorFront.Touching)
		{
			// A blocked front removes only motion in the facing direction, with left as negative
			// x, so the player can still back away.
			if (turnedLeft)
				speed = Mathf.Max(speed, 0);
			else
				speed = Mathf.Min(speed, 0);
		}

		// Full input loses no speed; no input removes 75%. Continuing the example, 10 stays 10 and
		// is clamped to 4; times deltaTime times 50 at a 0.02 second step, it gives 4.
		speed = Mathf.Lerp(speed, 0f, deceleration * (1f - Mathf.Abs(movementX)));
		speed = Mathf.Clamp(speed, -maxMoveSpeed, maxMoveSpeed) 
				* Time.deltaTime * 50;

		// Facing flips only on nonzero input, so releasing the stick keeps the last facing.
		if (turnedLeft && movementX > 0)
		{
			turnedLeft = false;
		}
        if (!turnedLeft && movementX < 0)
		{
			turnedLeft = true;
		}

        // Add object speed
		if (sensorFeet.Touching && sensorFeet.obstacles.Length > 0)
		{
			float objectSpeed = 0f;
			foreach (RaycastHit hit in sensorFeet.obstacles)
			{
				if (!hit.rigidbody) continue;
				Vector3 velocityObject = GameManager.ApplySideIntermediate(hit.rigidbody.velocity, intermediateSide);
				// This averages over all obstacles, including those without a rigidbody. The line
				// after the loop divides by the count again and halves the result. For example, two
				// platforms moving at 2 give objectSpeed 2, which adds 2 / 2 / 2 = 0.5.
				objectSpeed += velocityObject.x / sensorFeet.obstacles.Length;
			}

			speed += objectSpeed / sensorFeet.obstacles.Length / 2;
		}
		
        // apply velocity
		if (!rigidbody.isKinematic)
		{
			// In kinematic phases the scripted sequences set position directly instead.
			rigidbody.velocity = GetVelocity(speed);
		}
		
        // check side
		CheckSide();
		
		// tag tiles near player
		if (Time.time > _interval)
		{
			// Advances by 0.25 per tagging rather than jumping to Time.time, so a lagging value
			// tags on consecutive steps until it catches up.
			_interval += 0.25f;

			// Tags the four orthogonal neighbours of the rounded cell, not the cell itself.
			Position gridPos = Position.RoundFromVector(gridPosition);
			
			TagGrid(gridPos, 1, 0);
			TagGrid(gridPos, -1, 0);
			TagGrid(gridPos, 0, 1);
			TagGrid(gridPos, 0, -1);
		}

		UpdateAnimationState(desiredSpeed);

		animation.UpdateAnimation(currentAnimation);
	}

	/// <summary>
	/// The first test reads as ground contact or a vertical speed inside ±0.1, since &amp;&amp;
	/// binds before ||; a body at the top of a jump briefly counts as grounded.
	/// </summary>
	protected virtual void UpdateAnimationState(float desiredSpeed)
	{
		// update idling/running animation
		if (sensorFeet.Touching || rigidbody.velocity.y > -0.1f && rigidbody.velocity.y < 0.1f)
		{
			// Running needs input and a clear front, so pushing into a wall shows idling.
			if (Mathf.Abs(desiredSpeed) > 0.1f && !sensorFront.Touching)
				currentAnimation = CharacterAnimations.Running;
			else
				currentAnimation = CharacterAnimations.Idling;
		}
		else
		{
			if (rigidbody.velocity.y < -0.1f)
				currentAnimation = CharacterAnimations.Falling;
			else
				currentAnimation = CharacterAnimations.Jumping;
		}

		// Checks the animation component's own state, so a variant is queued only once Idling is
		// really playing. The integer Range excludes 4 and picks one of four variants every 1 to
		// 5.5 seconds.
		if (animation.currentAnimation == CharacterAnimations.Idling &&
			Time.time > _mayQueueIdleAnimationAgain)
		{
			_mayQueueIdleAnimationAgain = Time.time + UnityEngine.Random.Range(1f, 5.5f);
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					animation.QueueAnimation(CharacterAnimations.Idle1, CharacterAnimations.Idling); break;
				case 1:
					animation.QueueAnimation(CharacterAnimations.Idle2, CharacterAnimations.Idling); break;
				case 2:
					animation.QueueAnimation(CharacterAnimations.Idle3, CharacterAnimations.Idling); break;
				case 3:
					animation.QueueAnimation(CharacterAnimations.Idle4, CharacterAnimations.Idling); break;
			}
		}
	}
	
	private void UpdatePosition()
	{
		// Recomputed on each call; corners use the intermediate mapping and faces the plain one.
		gridPosition = GetGridPosition();
		
		if (isOnCorner)
			normalizedPosition = GameManager.ApplySideIntermediate(rigidbody.position, intermediateSide);
        else
			normalizedPosition = GameManager.ApplySide(rigidbody.position, side);

		// Announcements stop while dying or while GameManager.main is disabled, come at most once
		// per 0.1 seconds, and only when gridPosition differs from the last announced value.
		if (dead || dying) return;
		if (!GameManager.main.enabled) return;

		if (Time.time < _lastAnnouncedTime + 0.1f) return;
		if (_lastAnnouncedPos != gridPosition)
		{
			AnnounceMoved();
		}
	}
	
	/// <summary>
	/// Also called directly after door travel to force an announcement. Progress is twice the row,
	/// e.g. row 12 reports 24.
	/// </summary>
	public void AnnounceMoved()
	{
		_lastAnnouncedPos = gridPosition;
		_lastAnnouncedTime = Time.time;
		moved.Invoke();

		AchievementHelper.ChallengeProgress((int)(_lastAnnouncedPos.y) * 2); // 2 points per row
	}

	/// <summary>
	/// GetVelocity holds depth at -4 on faces and -5.55 on corners, so death comes 0.7 or 0.35
	/// units past those planes, or one unit below the level depth.
	/// </summary>
	protected virtual void CheckFall()
	{
		if (isOnCorner)
        {
			if (normalizedPosition.z < -5.9f)
			{
                DieArgs args = new DieArgs(DeathCause.Falling);
                Die(args);
			}
		}
		else if (normalizedPosition.z < -4.7f)
		{
            DieArgs args = new DieArgs(DeathCause.Falling);
			Die(args);
		}
		if (normalizedPosition.y < -GameData.info.depth - 1)
		{
            DieArgs args = new DieArgs(DeathCause.Falling);
			Die(args);
		}
	}
	
	/// <summary>
	/// Shifts the cell by one step and tags the block there, or else the wall. Rows at or past the
	/// level depth are skipped, judged by the row before the shift.
	/// </summary>
	private static void TagGrid(Position position, int dirX, int dirY)
	{
		if (position.row >= GameData.info.depth) return;
		
		position.column += dirX;
		position.row += dirY;
		Block block = Grid.main.GetBlock(position) as Block;
		if (block)
		{
			block.Tag(true);
		}
		else
		{
			Wall wall = Grid.main.GetWall(position) as Wall;
			if (wall)
			{
				wall.Tag(true);
			}
		}
	}
	
	private Vector2 GetGridPosition()
	{
		if (isOnCorner)
		{
			Vector2 position;
			Vector3 normalized = GameManager.ApplySideIntermediate(transform.position, intermediateSide);
			position.y = -normalized.y;

			// Integer division puts a corner between two faces: for intermediateSide 1, 2 / 2 * 8
			// - 1.5 = 6.5. The InverseLerp adds 0 to 1, so that corner spans columns 6.5 to 7.5.
			float columnBase = (intermediateSide + 1) / 2 * 8 - 1.5f;
			float columnAdd = Mathf.InverseLerp(-0.45f, 0.45f, normalized.x);
			position.x = columnBase + columnAdd;
			if ((columnAdd < 0 || columnAdd > 1))
			{
				Debug.LogWarning("tile: " + columnAdd);
			}

			return position;
		}
		else
		{
			Vector2 position;
			Vector3 normalized = GameManager.ApplySide(transform.position, side);
			position.y = -normalized.y;
			// Each face spans 8 columns; on side 1 a normalized x of -3 gives -3 + 3 + 8 = column
			// 8.
			position.x = normalized.x + 3f + side * 8;
			return position;
		}
	}
	
	/// <summary>
	/// The z part pulls the body back to its depth plane; e.g. on a face at z -3.5 it gives (-4 +
	/// 3.5) * 4 = -2. Vertical speed keeps gravity but is capped at -5.
	/// </summary>
	protected Vector3 GetVelocity(float newSpeed)
	{
		float rotateToZ;
		if (isOnCorner)
		{
			rotateToZ = (-5.55f - GameManager.ApplySideIntermediate(rigidbody.position, intermediateSide).z) * TurnSpeed;
		}
		else
		{
			rotateToZ = (-4 - GameManager.ApplySide(rigidbody.position, side).z) * 4;
		}
		float velocityY = Mathf.Max(rigidbody.velocity.y, -_MaxFallSpeed);
		
		Vector3 velocity = new Vector3(newSpeed, velocityY, rotateToZ);
		// Uses the negated side, where FixedUpdate's velocity read used the positive one.
		velocity = GameManager.ApplySideIntermediate(velocity, -intermediateSide);
		
		return velocity;
	}
	
	/// <summary>
	/// Only runs once GameManager.main exists, a second after level load, below y 0, and with at
	/// least one grid row.
	/// </summary>
	private void CheckSide()
	{
		if (!GameManager.main) return;
		if (Time.timeSinceLevelLoad < 1f) return;
		if (transform.position.y >= 0) return;
		
		if (Grid.main.rows.Count == 0) return;
		
		Vector2 pos;
		float minX, maxX;
		// On face s the allowed x runs from s * 8 - 0.6 to (s + 1) * 8 - 1.4, e.g. -0.6 to 6.6 on
		// side 0. Passing either end by more than 0.01 moves onto the adjoining corner; on a
		// corner the limits are ±0.55.
		if (!isOnCorner)
		{
			pos = gridPosition;
			minX = side * 8 - 0.6f;
			maxX = (side + 1) * 8 - 1.4f;
		}
		else
		{
			pos = GameManager.main.GetPlayerPositionCorner();
			minX = -0.55f;
			maxX = 0.55f;
		}

		if (pos.x > maxX + 0.01f)
		{
			SwitchToSide(intermediateSide + 1);
		}
		else if (pos.x < minX - 0.01f)
		{
			SwitchToSide(intermediateSide - 1);
		}
	}
	
	/// <summary>
	/// Throws when the side would not change, so callers that may repeat a side use ForceSide.
	/// Wraps one step past either end: 8 becomes 0 and -1 becomes 7.
	/// </summary>
	private void SwitchToSide(int newSide)
	{
		if (newSide == intermediateSide) throw new Exception("Side already set!");

		if (newSide > 7) {
			intermediateSide = newSide % 8;
		} else if (newSide < 0) {
			intermediateSide = newSide + 8;
		} else {
			intermediateSide = newSide;
		}

		// Tests the unwrapped value, so the hint flag is set for even values other than 0 and 8,
		// such as 2, 4 or 6.
		switch (newSide) {
			case 0:
				break;
			case 8:
				break;
			default:
				if (newSide % 2 == 0)
				{
					Hint.HelpVars.switchedSide = true;
				}
				break;
		}

		// Listeners receive the wrapped value.
		changeSide.Invoke(intermediateSide);
	}
	
	public void ForceSide(int newSide)
	{
		if (newSide == intermediateSide) return;
		SwitchToSide(newSide);
	}
	
	/// <summary>
	/// Blocks jumping for 0.35 seconds when run through StartCoroutine.
	/// </summary>
	protected IEnumerator DenyJumpSequence()
	{
		mayJump = false;
		float endTime = Time.time + 0.35f;
		while (Time.time < endTime) yield return null;
		mayJump = true;
	}
	
	/// <summary>
	/// The hint and achievement fire at once, before the sequence finishes.
	/// </summary>
	public void GetMap(Transform transformMapBlock)
	{
		StartCoroutine(GetMapSequence(transformMapBlock));

		Hint.HelpVars.gotMap = true;
		AchievementHelper.PickedUpMap();
	}
	
	private IEnumerator GetMapSequence(Transform transformMapBlock)
	{
		controlsEnabled = false;
		_specialAngle = -90;
		animation.StartOverrideAnimation(CharacterAnimations.GetMap);
		rigidbody.isKinematic = true;

		// The Lerp weight falls from 1 to 0 over half a second, drawing the body to one unit back
		// along the block's forward axis.
		float pickupEndTime = Time.time + 0.5f;
		var targetPosition = transformMapBlock.position - transformMapBlock.forward;
		while (Time.time < pickupEndTime)
		{
			transform.localPosition = Vector3.Lerp(targetPosition, transform.localPosition, (pickupEndTime - Time.time) / 0.5f);
			yield return null;
		}

		// One second in which any jump or horizontal input marks the map showing as skipped.
		bool skipped = false;
		pickupEndTime = Time.time + 1f;
		while (Time.time < pickupEndTime)
		{
			if (anyKey())
				skipped = true;
			yield return null;
		}

		if (!skipped)
		{
			_specialAngle = 90;
			animation.StartOverrideAnimation(CharacterAnimations.ShowMap, 2f);
			pickupEndTime = Time.time + 2f;
			while (Time.time < pickupEndTime)
			{
				if (anyKey())
				{
					animation.StartOverrideAnimation(CharacterAnimations.Running, 0.1f);
					break;
				}
				yield return null;
			}
		}
		else
			animation.StartOverrideAnimation(CharacterAnimations.Running, 0.1f);
		// Every path ends by restoring physics and controls and clearing dead and the special
		// angle.
		rigidbody.isKinematic = false;
		controlsEnabled = true;
		dead = false;
		_specialAngle = 0f;
	}
	
	/// <summary>
	/// True while Jump is held or the Horizontal axis is nonzero.
	/// </summary>
	static bool anyKey() { return Input.GetButton("Jump") || Input.GetAxis("Horizontal") != 0; }
	
	public void OpenContainer(Transform container)
	{
		StartCoroutine(OpenContainerSequence(container));
	}
	/// <summary>
	/// Only turns the body aside for 0.35 seconds; controls and physics stay on.
	/// </summary>
	private IEnumerator OpenContainerSequence(Transform container)
	{
		_specialAngle = -90;
		animation.StartOverrideAnimation(CharacterAnimations.OpenContainer, 0.45f);

		float endTime = Time.time + 0.35f;

		while (Time.time < endTime)
		{
			yield return null;
		}

		_specialAngle = 0f;
	}
	
	public void EnterDoor(Door door)
	{
		StartCoroutine(EnterDoorSequence(door));
	}
	/// <summary>
	/// Moves to one unit before the door in 0.15 seconds, then to one unit behind it in 0.6. End
	/// game mode then waits 0.75 seconds and wins; otherwise the body is moved to the linked door.
	/// </summary>
	private IEnumerator EnterDoorSequence(Door door)
	{
		controlsEnabled = false;
		_specialAngle = -90;
		animation.StartOverrideAnimation(CharacterAnimations.OpenDoor);
		rigidbody.isKinematic = true;

		float endTime = Time.time + 0.15f;

		Transform transformDoor = door.wall.transform;
		var targetPosition = transformDoor.position - transformDoor.forward;

		while (Time.time < endTime)
		{
			// As the weight falls to 0, the result moves to targetPosition.
			transform.position = Vector3.Lerp(targetPosition, transform.position, (endTime - Time.time) / 0.15f);
			yield return null;
		}
		endTime = Time.time + 0.6f;
		
		targetPosition = transformDoor.position + transformDoor.forward;

		var lastPos = transform.position;
		animation.StartOverrideAnimation(CharacterAnimations.EnterDoor);
		while (Time.time < endTime)
		{
			transform.position = Vector3.Lerp(targetPosition, lastPos, (endTime - Time.time) / 0.6f);
			yield return null;
		}

		if (GameManager.main.endGameMode)
		{
			endTime = Time.time + 0.75f;

			while (Time.time < endTime)
			{
				yield return null;
			}

			Hud.main.Victory();
			GameManager.main.GameWon();
		}
		else
		{
			var pos = door.leadsTo;
			Debug.Log("traveling to " + pos);
			// Builds slices until the grid has 5 rows past the target row or reaches the level
			// depth plus one, waiting two frames per slice.
			while (Grid.main.rows.Count < pos.row + 5 && Grid.main.rows.Count < GameData.info.depth + 1)
			{
				Grid.main.EndOfLevelCheck();
				Grid.main.CreateSlice();
				yield return null;
				yield return null;
			}
			
			var wall = (Wall)Grid.main.GetWall(pos);
			var exit = wall.cube.GetComponent<Door>();

			if (exit == null)
            {
				Debug.Log("Altar! trying to find other door.");
				// If the target holds no door, the search looks 8 columns further each time, round
				// the tower, after CleanPosition adjusts the point.
				for (int i = 0; i < 5; i++)
				{
					var pt = pos;
					pt.column = (pt.column + 8 * (i + 1)) % Grid.TotalWidth;
					Grid.main.CleanPosition(ref pt);
					var otherWall = (Wall)Grid.main.GetWall(pt);
					exit = otherWall.cube.GetComponent<Door>();

					if (exit != null)
					{
						wall = otherWall;
						Debug.Log("success");
						break;
					}
				}
			}

			// With no exit found, the body comes back out of the door it entered.
			if (exit == null)
			{
				Debug.LogError("Can't find exit :C " + wall.position, door);
				wall = door.wall;
			}
			
			// Checks sides from the point in front of the exit wall, then puts the body behind it
			// for LeaveDoorSequence to walk out.
			transform.position = wall.transform.position - wall.transform.forward;
			CheckSide();
			transform.position = wall.transform.position + wall.transform.forward;

            AnnounceMoved();
			GameManager.main.PlayerLeaveDoor(wall);
		}
	}
	
	public void LeaveDoor(Transform transformDoor)
	{
		StartCoroutine(LeaveDoorSequence(transformDoor));
	}
	/// <summary>
	/// Holds the body behind the door for a second, then moves it to one unit in front over 0.6
	/// seconds as the weight falls from 1 to 0.
	/// </summary>
	private IEnumerator LeaveDoorSequence(Transform transformDoor)
	{
		controlsEnabled = false;
		rigidbody.isKinematic = true;
		
		_specialAngle = 90;
		
		AchievementHelper.DoorUsed();

		var from = transformDoor.position - transformDoor.forward;
		var to = transformDoor.position + transformDoor.forward;
		transform.position = to;

		float endTime = Time.time + 1f;
		while (Time.time < endTime)
		{
			yield return null;
		}
		
		endTime = Time.time + 0.6f;
		
		animation.StartOverrideAnimation(CharacterAnimations.EnterDoor);
		
		while (Time.time < endTime)
		{
			transform.position = Vector3.Lerp(from, to, (endTime - Time.time) / 0.6f);
			yield return null;
		}
		
		controlsEnabled = true;
		rigidbody.isKinematic = false;
		_specialAngle = 0f;
	}

	/// <summary>
	/// Only the first call counts; later calls while dying or dead return at once. Spikes, Squish
	/// and unlisted causes share the generic sequence.
	/// </summary>
	public void Die(DieArgs args)
	{
		if (dead || dying) return;

        dying = true;
		Debug.Log("Death by " + args.cause);

		AchievementHelper.PlayerDied();
		
		switch (args.cause)
        {
			case DeathCause.Falling:
				StartCoroutine(DeathFallSequence());
				break;
			case DeathCause.Spikes:
				StartCoroutine(DeathGenericSequence());
				break;
			case DeathCause.Drowning:
				StartCoroutine(DeathDrownSequence(args.obj));
				break;
            case DeathCause.Squish:
                StartCoroutine(DeathGenericSequence());
                break;
            case DeathCause.Tentacle:
                StartCoroutine(DeathTentacleSequence(args.obj));
                break;
            case DeathCause.Gargoyle:
                StartCoroutine(DeathGargoyleSequence(args.obj));
                break;
            default:
				StartCoroutine(DeathGenericSequence());
				break;
		}
	}
	
	/// <summary>
	/// Turns off collisions so the body drops freely; after a second it hides the object and ends
	/// the game.
	/// </summary>
	private IEnumerator DeathFallSequence()
	{
		AudioSource.PlayClipAtPoint(sounds.GetSound("deathFall"), transform.position);
		rigidbody.detectCollisions = false;

		float endTime = Time.time + 1f;
		while (Time.time < endTime)
		{
			yield return null;
		}
		
		gameObject.SetActiveRecursively(false);
		dead = true;
		GameManager.main.GameOver();
	}
	
	private IEnumerator DeathGenericSequence()
	{
		AudioSource.PlayClipAtPoint(sounds.GetSound("death"), transform.position);
		
		CreateDieEffect();

		rigidbody.isKinematic = true;
		// Trigger colliders let the thrown body pass through the level.
		colliderA.isTrigger = true;
		colliderB.isTrigger = true;
		_specialAngle = 90;
		animation.StartOverrideAnimation(CharacterAnimations.DeathGeneric);
		
		float pauseEndTime = Time.time + 0.25f;
		while (Time.time < pauseEndTime)
		{
			yield return null;
		}
		
		// The throw goes upward and toward negative depth in the side frame; the vector's length
		// is 1.25, so speed 5.
		var throwDirection = GameManager.ApplySideIntermediate(new Vector3(0, 0.75f, -1), -intermediateSide);

		animation.StartOverrideAnimation(CharacterAnimations.Falling);
		rigidbody.isKinematic = false;
		rigidbody.velocity = throwDirection * 4;

		float endTime = Time.time + 0.35f;
		while (Time.time < endTime)
		{
			yield return null;
		}

		GameManager.main.GameOver();
		dead = true;
	}
	
	private IEnumerator DeathTentacleSequence(GameObject reference)
	{
		AudioSource.PlayClipAtPoint(sounds.GetSound("death"), transform.position);

		var tentacle = reference.GetComponent<Tentacle>();
		transform.SetParent(reference.transform);
		// The offset is turned by the side difference between the tentacle and the player.
		transform.localPosition = GameManager.ApplySideIntermediate(new Vector3(-2f, 0.25f, 0.5f), tentacle.intermediateSide - intermediateSide);
		CreateDieEffect();
		animation.StartOverrideAnimation(CharacterAnimations.DeathGeneric);
		
		AudioSource.PlayClipAtPoint(sounds.tentacle, transform.position);

		Vector3 localStartPosition = transform.localPosition;
		Vector3 localEndPosition = localStartPosition + new Vector3(2f, -0.4f, 0);
		float pauseEndTime = Time.time + 0.35f;
		while (Time.time < pauseEndTime)
		{
			// Moving 20 * deltaTime of the remaining distance each frame eases toward the end
			// point.
			transform.localPosition = Vector3.Lerp(transform.localPosition, localEndPosition, 20f * Time.deltaTime);
			yield return null;
		}
		
		dead = true;
		GameManager.main.GameOver();
	}
	
	private IEnumerator DeathGargoyleSequence(GameObject reference)
	{
		AudioSource.PlayClipAtPoint(sounds.GetSound("death"), transform.position);

		var gargoyle = reference.GetComponent<GargoyleShooter>();
		transform.SetParent(gargoyle.transform);
		Vector3 pos = new Vector3(0, -0.3f, 0);
		// If both left and right are set, right's 0.4 wins.
		if (gargoyle.left)
			pos.z = -0.4f;
		if (gargoyle.right)
			pos.z = 0.4f;
		transform.localPosition = pos;
		transform.localRotation = Quaternion.identity;
		CreateDieEffect();
		animation.StartOverrideAnimation(CharacterAnimations.DeathGeneric);
		
		AudioSource.PlayClipAtPoint(sounds.tentacle, transform.position);

		Vector3 localStartPosition = transform.localPosition;
		Vector3 localEndPosition = localStartPosition + new Vector3(0, -1f, 0);
		float pauseEndTime = Time.time + 0.35f;
		while (Time.time < pauseEndTime)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, localEndPosition, 20f * Time.deltaTime);
			yield return null;
		}
		
		// Unparents before ending the game.
		transform.parent = null;
		dead = true;
		GameManager.main.GameOver();
	}
	
	/// <summary>
	/// Drifts toward obj and shrinks toward quarter scale, then follows obj for 3 seconds after
	/// GameOver; once obj is destroyed, the movement stops.
	/// </summary>
	private IEnumerator DeathDrownSequence(GameObject obj)
	{
		AudioSource.PlayClipAtPoint(sounds.GetSound("deathDrown"), transform.position);
		animation.StartOverrideAnimation(CharacterAnimations.DeathDrown);
		rigidbody.detectCollisions = false;
		rigidbody.isKinematic = true;
		
		float endTime = Time.time + 0.6f;
		
		while (Time.time < endTime)
		{
			if (obj)
			{
				transform.position = Vector3.Lerp(transform.position, obj.transform.position, 2f * Time.deltaTime);
				transform.localScale = Vector3.Lerp(transform.lossyScale, new Vector3(0.25f, 0.25f, 0.25f), 2f * Time.deltaTime);
			}
			yield return null;
		}

		dead = true;
		GameManager.main.GameOver();

		endTime = Time.time + 3f;
		
		while (Time.time < endTime)
		{
			if (obj)
				transform.position = obj.transform.position;
			yield return null;
		}
	}
	
	private IEnumerator DeathOtherSequence()
	{
		CreateDieEffect();
		rigidbody.detectCollisions = false;
		rigidbody.isKinematic = true;

		GameManager.main.GameOver();

		float endTime = Time.time + 1f;
		while (Time.time < endTime)
		{
			yield return null;
		}
		
		gameObject.SetActiveRecursively(false);
		dead = true;
		GameManager.main.GameOver();
	}
	

	public GameObject dieEffect;
    /// <summary>
    /// Spawns the dieEffect prefab at the body's position and rotation.
    /// </summary>
    void CreateDieEffect()
	{
		GameObject.Instantiate(dieEffect, transform.position, transform.rotation);
	}
}
