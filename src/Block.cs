/*
 * A grid block that holds a cell in Grid.main, slides when pushed, drifts one cell at random,
 * vanishes into a wall, and fades in and out as its cell becomes hidden or visible. It enters the
 * grid through Register, which waits a delay, writes itself into its row and hooks Refresh onto
 * Player.moved; Unregister undoes both. During any slide the cells it leaves and claims are
 * recorded in _moveOrigin and _moveTarget so Unregister can clear them. The cell's key in
 * GameManager.main.visiblePositions is added by Tag and Show and removed when the block hides,
 * leaves its cell or unregisters. Visibility runs through SetVisibility, which delays the renderer
 * switch while FadeSequence tints the materials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Block : MonoBehaviour, IConcealable, IBlock, IHideable
{
#region fields and properties

	public Transform cube;
	public string poolExplosion = "BlockExplosion";
	/// <summary>
	/// Time.time when the block was last tagged; tagged reads true for five seconds after it.
	/// </summary>
	private float _tagTime;
	private Position _pos;
	/// <summary>
	/// Cells this block has left and claimed during the current slide; the movement coroutines
	/// clear both once the block has settled.
	/// </summary>
	private Position? _moveOrigin;
	private Position? _moveTarget;
	/// <summary>
	/// Copies of _pos, kept in step by the position setter.
	/// </summary>
	internal int testRow;
	internal int testCol;
	internal bool locked;
	internal bool trapTriggered;
	internal float spawnTime;
	internal int side;
	private bool _registered;
	/// <summary>
	/// True while a shove, random move or disappear runs and until a delayed Register completes;
	/// Show skips visiblePositions while it is set, since the block is between cells then.
	/// </summary>
	public bool isBusy;
	public bool isMoving;
	private bool _hasMoved;
	/// <summary>
	/// Created once and reused, it fills the block's cell while the block leaves the grid, so the
	/// cell does not read as empty.
	/// </summary>
	private BlockPlaceHolder _myPlaceHolder;
	public float lastMovedTime;
	private Renderer[] _fadeRenderers;
	private bool _isFading;
	/// <summary>
	/// Target visibility, and the time at which UpdateVisibility applies it to the cube renderer.
	/// </summary>
	private bool _show;
	private float _showTime;
	private bool _updatingVisibility;
	private bool _hidden = true;

	public event EventHandler Hidden;

	public event EventHandler Shown;

	public Position position
	{
		get { return _pos; }
		set
		{
			_pos = value;
			testRow = _pos.row;
			testCol = _pos.column;
		}
	}

	public bool tagged
	{
		// Example: set at time 10, it reads true until time 15.
		get { return Time.time < _tagTime + 5; }
		set
		{
			_tagTime = value == false ? 0 : Time.time;
		}
	}

#endregion fields and properties

#region init

	/// <summary>
	/// _show is set true just before Hide so that SetVisibility(false) sees a change and schedules
	/// the renderer update. gameManagerReady is false, so visiblePositions is left alone this
	/// early.
	/// </summary>
	public virtual void Awake()
	{
		if (cube.renderer == null)
		{
			Debug.LogError("no renderer!", cube);
		}
		cube.renderer.enabled = false;
		hidden = true;
		_show = true;
		Hide(false, false);
	}

	public virtual void Start()
	{
		spawnTime = Time.time;
		// FadeSequence waits until this array is filled.
		_fadeRenderers = GetComponentsInChildren<Renderer>();
		StartCoroutine(SpawnSequence());
	}

	/// <summary>
	/// Waits one frame. If the current clip is block_appear, it shows the block at once, then waits
	/// out the clip's length before working out side from the column.
	/// </summary>
	IEnumerator SpawnSequence()
	{
		yield return null;
		if (animation.clip != null)
		{
			if (animation.clip.name == "block_appear")
			{
				hidden = false;
				Show(false, true);
			}
			float appearTime = Time.time + animation.clip.length;
			yield return null;
			while (Time.time < appearTime)
			{
				yield return null;
			}
		}
		side = Grid.GetSide(_pos.column);
	}

	public void DestroyBlock()
	{
		// A locked block refuses to be destroyed; Break and the leaving sequences check the same
		// flag.
		if (locked)
		{
			Debug.LogError("Block locked!", this);
			return;
		}
		if (_registered)
		{
			Unregister(true);
		}
		Destroy(gameObject);
	}

	public void Register(float delay)
	{
		// The block reaches its grid cell only after the delay, so callers see it as off the grid
		// until then.
		StartCoroutine(RegisterSequence(delay));
	}

	IEnumerator RegisterSequence(float delay)
	{
		float airTime = Time.time + delay;
		while (Time.time < airTime)
		{
			yield return null;
		}
		Grid.main.rows[_pos.row].blocks[_pos.column] = this;
		Registered();
		isBusy = false;
	}

	public void Registered()
	{
		// Refresh runs after every player move to recheck whether this cell is hidden; Unregister
		// removes it again.
		Player.moved.Add(Refresh);
		_registered = true;
		Refresh();
	}

	public void Unregister(bool removeFromGrid)
	{
		GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		if (removeFromGrid)
		{
			Slice s = Grid.main.rows[_pos.row];
			// The cell is cleared only if it still points to this block, because another block may
			// already sit there.
			if (ReferenceEquals(s.blocks[_pos.column], this))
			{
				s.blocks[_pos.column] = null;
			}
			// Cells in _moveOrigin and _moveTarget were claimed by this block's own slide, so they
			// are cleared without that check.
			if (_moveOrigin != null)
			{
				Slice origin = Grid.main.rows[_moveOrigin.Value.row];
				origin.blocks[_moveOrigin.Value.column] = null;
			}
			if (_moveTarget != null)
			{
				Grid.main.rows[_moveTarget.Value.row].blocks[_moveTarget.Value.column] = null;
			}
		}
		Player.moved.Remove(Refresh);
		_registered = false;
	}

#endregion init

	public void OnTrapTrigger()
	{
		trapTriggered = true;
	}

	public void Break()
	{
		if (locked)
		{
			Debug.LogError("Block locked!", this);
			return;
		}
		// The explosion comes at random from the pool named by poolExplosion and is skipped when
		// the pool gives nothing.
		Spawnable explosionBoom = ObjectPool.GetRandomSpawnable(poolExplosion);
		if (explosionBoom != null)
		{
			Instantiate(explosionBoom, transform.position, transform.rotation);
		}
		AudioClip breakSound = SoundManagerTheme.main.GetSound("blockBreak");
		AudioSource.PlayClipAtPoint(breakSound, transform.position);
		DestroyBlock();
	}

	public void Tag(bool on)
	{
		if (GameManager.main == null)
		{
			// hacky way to prevent shutdown errors
			return;
		}
		// Tagging on adds the position to visiblePositions under its hash, without duplicating it;
		// tagging off does not remove it.
		if (on)
		{
			if (position.row == 0 && position.column == 0)
			{
				Debug.LogError("bad position", this);
			}
			int posHashCode = _pos.GetHashCode();
			if (!GameManager.main.visiblePositions.ContainsKey(posHashCode))
			{
				GameManager.main.visiblePositions.Add(posHashCode, _pos);
			}
		}
		if (tagged == on)
		{
			return;
		}
		tagged = on;
	}

#region shove

	/// <summary>
	/// True while physics has the block (falling after a crash or a push off the edge), so it can't be
	/// pushed.
	/// </summary>
	public bool gravityPull
	{
		get { return !rigidbody.isKinematic; }
	}

	/// <summary>
	/// Pushes the block along the grid in a direction (rows grow downward), or somewhere at random.
	/// </summary>
	public void Move(AchievementHelper.Direction direction, bool random)
	{
		// Direction maps to grid steps with rows growing downward, so Up is row minus one.
		Hint.HelpVars.pushed = true;
		if (random)
		{
			StartCoroutine(MoveSequence());
			return;
		}
		switch (direction)
		{
			case AchievementHelper.Direction.Up:
				StartCoroutine(ShoveSequence(0, -1));
				break;
			case AchievementHelper.Direction.Down:
				StartCoroutine(ShoveSequence(0, 1));
				break;
			case AchievementHelper.Direction.Left:
				StartCoroutine(ShoveSequence(-1, 0));
				break;
			case AchievementHelper.Direction.Right:
				StartCoroutine(ShoveSequence(1, 0));
				break;
		}
	}

	public IEnumerator ShoveSequence(int x, int y)
	{
		isBusy = true;
		// isBusy is raised before this check, so a rejected shove leaves the block marked busy.
		if (isMoving)
		{
			throw new Exception("Block is already moving!");
		}
		_hasMoved = false;
		AudioSource moveSoundSource = ReferenceHelper<ThemeHelper>.main.blockMoveSoundSource;
		moveSoundSource.Play();
		// A sideways shove in a column whose index mod 8 is 7 sends the block off the edge.
		// Example: column 15 gives 15 % 8 = 7, so the block slides out and falls whatever the sign
		// of x.
		if (y == 0 && position.column % 8 == 7)
		{
			yield return StartCoroutine(ShoveOffSequence(x));
		}
		else
		{
			yield return StartCoroutine(TryShoveSequence(x, y));
			// The block is written back at its final _pos. When there was no room, _pos is
			// unchanged and the block stays in its own cell.
			Grid.main.rows[_pos.row].blocks[_pos.column] = this;
			_moveOrigin = _moveTarget = null;
		}
		moveSoundSource.Stop();
		isMoving = false;
		isBusy = false;
	}

	IEnumerator ShoveOffSequence(int x)
	{
		if (locked)
		{
			Debug.LogError("Block locked!", this);
			yield break;
		}
		if (_myPlaceHolder == null)
		{
			_myPlaceHolder = new BlockPlaceHolder();
		}
		// The placeholder holds the cell for the slide; the cell is emptied only after the slide
		// ends.
		Grid.main.rows[_pos.row].blocks[_pos.column] = _myPlaceHolder;
		_moveOrigin = _pos;
		GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		// The world target is one unit along x, turned by ApplySide against the player's side
		// rather than taken from a grid cell.
		Vector3 target = transform.position + GameManager.ApplySide(new Vector3(x, 0, 0), -Player.main.side);
		if (!_hasMoved)
		{
			_hasMoved = true;
			isMoving = true;
		}
		Hint.HelpVars.pushedEdge = true;
		yield return StartCoroutine(ShoveToSequence(target));
		Grid.main.rows[_pos.row].blocks[_pos.column] = null;
		_moveOrigin = null;
		// Turning off kinematic hands the block to physics so it falls, and gravityPull reads
		// true; the block breaks three seconds later.
		rigidbody.isKinematic = false;
		animation.enabled = false;
		float endTime = Time.time + 3;
		while (Time.time < endTime)
		{
			yield return null;
		}
		Break();
	}

	IEnumerator TryShoveSequence(int x, int y)
	{
		// Steps in (x, y) until it finds a cell that is empty or off the grid. The loop stops when
		// the row or column reaches 0, which counts as out of range, or the row passes the level's
		// last one.
		Position checkPos = _pos;
		do
		{
			checkPos.column += x;
			checkPos.row += y;
		}
		while (checkPos.row > 0 &&
		       checkPos.row <= GameData.info.depth &&
		       checkPos.column > 0 &&
		       checkPos.column < Grid.size &&
		       Grid.main.GetBlock(checkPos) != null);
		// No room: the line is full to its end, or the cell where the steps stopped is taken.
		if (checkPos.row > GameData.info.depth || checkPos.column < 0 || checkPos.column >= Grid.size || Grid.main.GetBlock(checkPos) != null)
		{
			yield break;
		}
		// The target cell is claimed before the slide starts, so no other block moves into it
		// meanwhile. Example: shoved right from column 3 with column 4 taken and 5 free, the block
		// lands on 5.
		Grid.main.rows[checkPos.row].blocks[checkPos.column] = this;
		// Only the first step of a move empties the origin cell and records it.
		if (_moveOrigin == null)
		{
			Grid.main.rows[_pos.row].blocks[_pos.column] = null;
			_moveOrigin = _pos;
			GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		}
		_moveTarget = checkPos;
		yield return StartCoroutine(ShoveToSequence(Grid.main.GetBlockPosition(checkPos)));
		position = checkPos;
	}

	/// <summary>
	/// At speed 4.2 the slide takes about 1 / 4.2 ≈ 0.24 s. Each fixed step lerps the body, the
	/// slide sound follows it, and the final position is snapped.
	/// </summary>
	IEnumerator ShoveToSequence(Vector3 target)
	{
		AudioSource slideSource = ReferenceHelper<ThemeHelper>.main.blockMoveSoundSource;
		Vector3 start = transform.position;
		float t = Time.time;
		float speed = 4.2f;
		while ((Time.time - t) * speed < 1)
		{
			yield return new WaitForFixedUpdate();
			rigidbody.MovePosition(Vector3.Lerp(start, target, (Time.time - t) * speed));
			slideSource.transform.position = rigidbody.position;
		}
		rigidbody.position = target;
	}

#endregion shove

#region bounce

	public IEnumerator MoveSequence()
	{
		isBusy = true;
		Tag(false);
		if (isMoving)
		{
			throw new Exception("Block is already moving!");
		}
		// Starts from a random direction and tries all four in turn, wrapping after 3, until one
		// works. Example: dir 2 tries right, then left, down and up.
		int dir = GameManager.random.Next(4);
		_hasMoved = false;
		int tries = 4;
		AudioSource moveSoundSource = ReferenceHelper<ThemeHelper>.main.blockMoveSoundSource;
		moveSoundSource.clip = SoundManagerTheme.main.GetSound("blockMoveLoop");
		moveSoundSource.Play();
		while (_hasMoved == false && tries > 0)
		{
			switch (dir)
			{
				case 0:
					yield return StartCoroutine(TryMoveSequence(0, +1));
					break;
				case 1:
					yield return StartCoroutine(TryMoveSequence(0, -1));
					break;
				case 2:
					yield return StartCoroutine(TryMoveSequence(+1, 0));
					break;
				case 3:
					yield return StartCoroutine(TryMoveSequence(-1, 0));
					break;
				default:
					throw new Exception();
			}
			tries--;
			dir++;
			if (dir > 3)
			{
				dir = 0;
			}
		}
		// Unity's implicit bool check skips a sound source that has been destroyed.
		if (moveSoundSource)
		{
			moveSoundSource.Stop();
		}
		isMoving = false;
		Grid.main.rows[_pos.row].blocks[_pos.column] = this;
		_moveOrigin = _moveTarget = null;
		isBusy = false;
	}

	/// <summary>
	/// Moves exactly one cell and gives up if that cell is off the grid or holds a block or a wall.
	/// </summary>
	IEnumerator TryMoveSequence(int x, int y)
	{
		Position checkPos = _pos;
		checkPos.column += x;
		checkPos.row += y;
		if (Grid.IsValidPosition(checkPos) == false)
		{
			yield break;
		}
		Slice slice = Grid.main.rows[checkPos.row];
		IBlock other = slice.blocks[checkPos.column];
		if (other != null || slice.walls[checkPos.column] != null)
		{
			yield break;
		}
		slice.blocks[checkPos.column] = this;
		if (_moveOrigin == null)
		{
			Grid.main.rows[_pos.row].blocks[_pos.column] = null;
			_moveOrigin = _pos;
			GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		}
		_moveTarget = checkPos;
		yield return StartCoroutine(MoveToSequence(Grid.main.GetBlockPosition(checkPos)));
		position = checkPos;
		_hasMoved = true;
	}

	IEnumerator MoveToSequence(Vector3 target)
	{
		if (locked)
		{
			Debug.LogError("Block locked!", this);
			yield break;
		}
		AudioSource slideSound = ReferenceHelper<ThemeHelper>.main.blockMoveSoundSource;
		Vector3 start = transform.position;
		float t = Time.time;
		// At speed 1.2 this slide lasts about 0.83 s, far slower than a shove.
		float speed = 1.2f;
		while ((Time.time - t) * speed < 1.0f)
		{
			yield return new WaitForFixedUpdate();
			rigidbody.MovePosition(Vector3.Lerp(start, target, (Time.time - t) * speed));
			slideSound.transform.position = rigidbody.position;
		}
		rigidbody.position = target;
	}

#endregion bounce

#region dissapear

	/// <summary>
	/// Shakes the cube five times toward the target, each nudge 5% of the distance, holding 0.06 s
	/// out and 0.06 s back, about 0.6 s in all.
	/// </summary>
	IEnumerator AnnounceMoveSequence(Vector3 target)
	{
		Vector3 start = cube.position;
		Vector3 amt = (target - start) * 0.05f;
		for (int i = 0; i < 5; i++)
		{
			cube.position += amt;
			float t = Time.time + 0.06f;
			while (Time.time < t)
			{
				yield return null;
			}
			cube.position = start;
			t = Time.time + 0.06f;
			while (Time.time < t)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Leaves the block's cell through the placeholder and plays block_disappear; nothing here
	/// unregisters or destroys the block.
	/// </summary>
	public IEnumerator DisappearSequence()
	{
		if (locked)
		{
			Debug.LogError("Block locked!", this);
			yield break;
		}
		isBusy = true;
		Tag(false);
		if (_myPlaceHolder == null)
		{
			_myPlaceHolder = new BlockPlaceHolder();
		}
		Grid.main.rows[_pos.row].blocks[_pos.column] = _myPlaceHolder;
		_moveOrigin = _pos;
		GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		yield return null; // next frame
		// One frame later, a Wall at the same cell, if any, plays its take-block animation and
		// stamps the time.
		Wall wall = Grid.main.rows[_pos.row].walls[_pos.column] as Wall;
		if (wall)
		{
			wall.animation.Play("wall_takeblock");
			wall.lastTimeBlockTaken = Time.time;
		}
		animation.Play("block_disappear");
	}

#endregion dissapear

#region visiblity

	public bool hidden
	{
		get { return _hidden; }
		private set { _hidden = value; }
	}

	public void Refresh()
	{
		// Nothing happens unless the hidden state from Grid.GetPosHidden differs from the current
		// one, so repeated player moves do not restart fades.
		bool hide = Grid.GetPosHidden(_pos, false);
		if (hide == hidden)
		{
			return;
		}
		hidden = hide;
		UpdateHidden();
	}

	public void UpdateHidden()
	{
		if (hidden)
		{
			Hide(true, true);
		}
		else
		{
			Show(true, true);
		}
	}

	public void Hide(bool playAnimation, bool gameManagerReady)
	{
		// Untags first, then drops the position from visiblePositions when GameManager is ready,
		// then schedules the renderer off and fades.
		Tag(false);
		if (gameManagerReady)
		{
			GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		}
		SetVisibility(false);
		if (playAnimation)
		{
			StartCoroutine(FadeSequence());
		}
		if (Hidden != null)
		{
			Hidden();
		}
	}

	public virtual void Show(bool playAnimation, bool gameManagerReady)
	{
		if (gameManagerReady)
		{
			if (isBusy == false)
			{
				int posHashCode = _pos.GetHashCode();
				if (ReferenceEquals(Grid.main.GetBlock(_pos), this) == false)
				{
					Debug.LogError("My position does not match what's on the grid!", this);
				}
				if (!GameManager.main.visiblePositions.ContainsKey(posHashCode))
				{
					GameManager.main.visiblePositions.Add(posHashCode, _pos);
				}
			}
		}
		SetVisibility(true);
		if (playAnimation)
		{
			StartCoroutine(FadeSequence());
		}
		if (Shown != null)
		{
			Shown();
		}
	}

	/// <summary>
	/// Only one fade runs at a time. The running one reads _show each frame, so it follows a later
	/// toggle.
	/// </summary>
	private IEnumerator FadeSequence()
	{
		if (_isFading)
		{
			yield break;
		}
		_isFading = true;
		while (_fadeRenderers == null)
		{
			yield return null;
		}
		List<Material> mats = new List<Material>();
		foreach (Renderer ren in _fadeRenderers)
		{
			mats.AddRange(ren.materials);
		}
		// The first material's current color is the start color for every material, so at least
		// one material must exist. The color runs from it to white when showing or to black when
		// hiding.
		Color endColor = mats[0].color;
		// Showing gives 0.25 s, because _showTime is now. Hiding gives 0.3 s, matching the
		// renderer delay SetVisibility sets.
		float duration = _showTime - Time.time + (_show ? 0.25f : 0);
		float endTime = Time.time + duration;
		while (Time.time < endTime)
		{
			Color startColor = _show ? Color.white : Color.black;
			float fraction = (endTime - Time.time) / duration;
			Color col = Color.Lerp(startColor, endColor, fraction);
			foreach (Material mat in mats)
			{
				if (mat)
				{
					mat.color = col;
				}
			}
			yield return null;
		}
		foreach (Material mat in mats)
		{
			if (mat)
			{
				mat.color = _show ? Color.white : Color.black;
			}
		}
		_isFading = false;
	}

	public void SetVisibility(bool show)
	{
		// Only a real change reschedules anything. Show takes effect on the next frame; hide waits
		// 0.3 s so the fade to black plays before the renderer turns off.
		if (show != _show)
		{
			_show = show;
			if (show)
			{
				_showTime = Time.time;
			}
			else
			{
				_showTime = Time.time + 0.3f;
			}
			// A pending UpdateVisibility is not started twice. It rereads _showTime and _show each
			// frame, so a later change still lands.
			if (_updatingVisibility == false)
			{
				StartCoroutine(UpdateVisibility());
			}
		}
	}

	private IEnumerator UpdateVisibility()
	{
		_updatingVisibility = true;
		while (Time.time < _showTime)
		{
			yield return null;
		}
		cube.renderer.enabled = _show;
		_updatingVisibility = false;
	}

#endregion visiblity

	/// <summary>
	/// Explicit interface members hand the component's own Animation and Transform to IConcealable
	/// and IBlock.
	/// </summary>
	Animation IConcealable.animation
	{
		get
		{
			return base.animation;
		}
	}

	Transform IBlock.transform
	{
		get
		{
			return base.transform;
		}
	}
}
