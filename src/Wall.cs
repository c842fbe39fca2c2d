/*
 * A wall holds one or two slots of a grid row, dispenses blocks or replacement walls into its
 * slot, and shows or hides itself as the player moves. Register waits, writes the wall into the
 * grid and subscribes Refresh to Player.moved. Show and Hide keep GameManager.visiblePositions in
 * step, while SetVisibility, UpdateVisibility and FadeSequence share _show and _showTime to time
 * the renderer switch and the fade.
 */
using UnityEngine;
using System.Collections;

public class Wall : MonoBehaviour, IConcealable, IBlock, IHideable
{
	private const string _SpawningPool = "LevelBlocks";
	
	public Transform cube;

	private Position _pos;
	
	[System.NonSerialized]
	public bool tagged;

	public bool canBeReplaced = true;
	
	[System.NonSerialized]
	public int testRow;
	[System.NonSerialized]
	public int testCol;

	[System.NonSerialized]
	public bool trapTriggered;

	private bool _hidden = true;

	private bool _registered;

	[System.NonSerialized]
	public float lastTimeBlockTaken;

	[System.NonSerialized]
	public float lastTimeBlockSpawned;

	public Transform spawnTarget;

	private Renderer[] _fadeRenderers;
	private bool _isFading;

	private bool _show;
	private float _showTime;

	private bool _updatingVisibility;

	public bool neverHide;

	[System.NonSerialized]
	public bool eolRoom;

	public event EventHandler Hidden;
	public event EventHandler Shown;

	public Position position
	{
		get { return _pos; }
		set { _pos = value; }
	}
	
	public virtual void DestroyBlock()
	{
		StartCoroutine(Dispose());
	}
	
	/// <summary>
	/// Waits one frame, clears this wall from every grid slot it holds, then destroys it.
	/// </summary>
	private IEnumerator Dispose()
	{
		yield return true;
		if(gameObject == null)
		{
			Debug.LogError("Unexpected error.", this);
			yield break;
		}
		
		if (_registered)
		{
			Unregister(true);

			if (object.ReferenceEquals(Grid.main.rows[_pos.row].walls[_pos.column], this))
			{
				Debug.Log("I'm still on the grid!", this);
			}
		}

		Destroy(gameObject);
	}
	
	public void Register(float delay)
	{
		StartCoroutine(RegisterSequence(delay));
	}
	
	private IEnumerator RegisterSequence(float delay)
	{
		var time = Time.time + delay;
		
		while(Time.time < time)
			yield return true;

		Slice row = Grid.main.rows[_pos.row];
		
		row.walls[_pos.column] = this;
		
		// if we're on a rainbow slot, put a wall on the other side
		if (_pos.column % 8 == 0)
		{
			row.walls[Grid.Wrap(_pos.column - 2, Grid.main.width)] = this;
		}

		if (_pos.column % 8 == 6)
		{
			row.walls[Grid.Wrap((_pos.column + 2) % Grid.main.width, Grid.main.width)] = this;
		}
		
		Registered();
	}
	
	public void Registered()
	{
		Player.moved.Add(Refresh);
	
		_registered = true;
		
		// update visibility
		Refresh();
	}
	
	public void Unregister(bool removeFromGrid)
	{
		if(removeFromGrid)
		{
			var row = Grid.main.rows[_pos.row];
			// Leaves a slot alone when a newer wall has already taken it; a wall on a rainbow slot
			// also holds the slot of its pair.
			for (int column = 0; column < row.walls.Length; column++)
			{
				if(object.ReferenceEquals(row.walls[column], this))
				{
					row.walls[column] = null;
				}
			}
		}

		GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		Player.moved.Remove(Refresh);
		
		_registered = false;
	}
	
	/// <summary>
	/// _show is forced true first so that Hide's SetVisibility(false) is not skipped as unchanged.
	/// It schedules the renderer switch-off 0.3s later and starts a fade that idles until Start
	/// fills _fadeRenderers.
	/// </summary>
	public virtual void Awake ()
	{
		cube.renderer.enabled = false;
		hidden = true;
		_show = true;
		Hide(true, false);
	}

	public void Start()
	{
		testRow = _pos.row;
		testCol = _pos.column;
		_fadeRenderers = GetComponentsInChildren<Renderer>();
	}
	
	/// <summary>
	/// The slot is checked both before and after the 0.8s animation because it may fill while
	/// waiting. The placeholder reserves the slot until the new block's Register runs a second
	/// later, so no second block can spawn there.
	/// </summary>
	public IEnumerator SpawnBlockSequence()
	{
		// whoops it was taken already
		if(!GameManager.main.enabled)
			yield break;

		Tag(false);
		
		if(!object.ReferenceEquals(Grid.main.GetWall(_pos), this))
		{
			Debug.LogError("My position does not match what's on the grid!", this);
			yield break;
		}

		IBlock block = Grid.main.rows[_pos.row].blocks[_pos.column];
		if(block != null)
		{
			Debug.LogError("My spawn position is occupied! By " + block, this);
			yield break;
		}

		animation.Play("wall_spawnblock");
		
		yield return new WaitForSeconds(0.8f);

		if(!GameManager.main.enabled)
			yield break;

		block = Grid.main.rows[_pos.row].blocks[_pos.column];
		if(block != null)
		{
			Debug.LogError("My spawn position is occupied! By " + block, this);
			yield break;
		}
		
		GameObject blockObject = SpawnFunction.SpawnFromPool(spawnTarget, _SpawningPool);
		
		var newBlock = blockObject.GetComponent<Block>();
		
		if (newBlock)
		{
			// it's gonna be busy on spawn anyway so let's occupy its slot
			// so we don't get block duplicates
			newBlock.isBusy = true;
			
			newBlock.position = _pos;

			Grid.main.rows[_pos.row].blocks[_pos.column] = new BlockPlaceHolder();

			newBlock.Register(1f);
		}

		lastTimeBlockSpawned = Time.time;
	}
	
	public void SpawnWall()
	{
		Spawnable newWall = ObjectPool.GetRandomSpawnable("Walls");
		
		if(newWall == null && GameManager.main.enabled)
			throw new System.NullReferenceException();

		StartCoroutine(SpawnWallSequence(newWall));
	}
	
	public void SpawnSpecificWall(Spawnable spawnable)
	{
		StartCoroutine(SpawnWallSequence(spawnable));
	}
	
	protected IEnumerator SpawnWallSequence(Spawnable spawnable)
	{
		Tag(false);
		
		animation.Play("wall_takedispenser");
		
		yield return new WaitForSeconds(0.8f);
		
		if(!GameManager.main.enabled)
			yield break;

		// spawn wall
		
		GameObject wall = (GameObject)Instantiate(spawnable.gameObject, spawnTarget.position, spawnTarget.rotation);
		
		var script = wall.GetComponent<Wall>();
		
		if(script)
		{
			// Waits one frame so the new wall's Start has run before it is shown, positioned and
			// registered; its Register later overwrites this wall's grid slots.
			yield return false;
			
			script.animation.Play("wall_replacedispenser");
			
			script.hidden = false;
			script.Show(false, false);
			script.position = _pos;
			
			script.Register(1f);
		}
		else
			Debug.LogError("no wall found!!", wall);
	}
	
	public void OnTrapTrigger()
	{
		trapTriggered = true;
	}
	
	/// <summary>
	/// Walls with canBeReplaced off never change their tag.
	/// </summary>
	public void Tag(bool on)
	{
		if(!canBeReplaced)
			return;
		
		if(tagged == on)
			return;
		
		tagged = on;
	}

	public bool hidden
	{
		get
		{
			return _hidden;
		}
		private set
		{
			_hidden = value;
		}
	}
	
	/// <summary>
	/// Hide or Show runs only when the grid's answer differs from the cached flag.
	/// </summary>
	public void Refresh()
	{
		var newHidden = Grid.GetPosHidden(_pos, true);
		if(newHidden == hidden)
			return;
		
		hidden = newHidden;
		
		UpdateHidden();
	}
	
	public void UpdateHidden()
	{
		if(hidden)
			Hide(true, true);
		else
			Show(true, true);
	}
	
	/// <summary>
	/// neverHide only skips the fade; UpdateVisibility keeps the renderer on for such walls.
	/// </summary>
	public void Hide(bool playAnimation, bool gameManagerReady)
	{
		Tag(false);
		
		if(gameManagerReady)
			GameManager.main.visiblePositions.Remove(_pos.GetHashCode());
		
		SetVisibility(false);
		
		if(!neverHide)
		{
			if(playAnimation)
				StartCoroutine(FadeSequence());
		}
		
		if(Hidden != null)
			Hidden();
	}
	
	public void Show(bool playAnimation, bool gameManagerReady)
	{				
		if(gameManagerReady)
		{
			var hash = _pos.GetHashCode();
			
			if(!object.ReferenceEquals(Grid.main.GetWall(_pos), this))
			{
				Debug.LogError("My position does not match what's on the grid!", this);
			}

			// sometimes something gets overlooked when a wall is activated a short
			// time before it's deactivated and i don't wanna take any chances so
			if(!GameManager.main.visiblePositions.ContainsKey(hash))
				GameManager.main.visiblePositions.Add(hash, _pos);
		}
		
		SetVisibility(true);
		
		if(playAnimation)
			StartCoroutine(FadeSequence());
		
		if(Shown != null)
			Shown();
	}

	/// <summary>
	/// Colours move from the first material's colour toward white when shown or black when hidden,
	/// as f runs from 1 to 0. A Show sets _showTime to now, so the fade lasts 0.25s; a Hide sets it
	/// 0.3s ahead, so it lasts 0.3s. Because the target is reread each frame, a flip during a fade
	/// retargets the running fade; the _isFading guard drops the second start.
	/// </summary>
	private IEnumerator FadeSequence()
	{
		if(_isFading)
			yield break;
		_isFading = true;
		
		while(_fadeRenderers == null)
			yield return false;
		
		// create a list of materials
		var materials = new System.Collections.Generic.List<Material>();
		var renderersLength = _fadeRenderers.Length;
		for (int i = 0; i < renderersLength; i++)
		{
			var fadeRenderer = _fadeRenderers[i];
			materials.AddRange(fadeRenderer.materials);
		}
		
		var startColor = materials[0].color;
		
		var waitTime = _showTime - Time.time + (_show ? 0.25f : 0f);
		var time = Time.time + waitTime;

		while(Time.time < time)
		{
			var fadeColor = !_show ? Color.black : Color.white;
			var f = (time - Time.time) / waitTime;
			var newColor = Color.Lerp(fadeColor, startColor, f);

			foreach (var mat in materials)
				if (mat != null) mat.color = newColor;

			yield return false;
		}
		
		foreach (var mat in materials)
			if (mat != null) mat.color = !_show ? Color.black : Color.white;

		_isFading = false;
	}
	
	/// <summary>
	/// Showing takes effect now and hiding 0.3s later. One UpdateVisibility coroutine waits for the
	/// latest _showTime, so a quick hide then show leaves the cube drawn.
	/// </summary>
	public void SetVisibility(bool show)
	{
		if(show == _show) return;
		_show = show;

		if(show)
		{
			_showTime = Time.time;
		}
		else
		{
			_showTime = Time.time + 0.3f;
		}

		if(!_updatingVisibility)
			StartCoroutine(UpdateVisibility());
	}

	private IEnumerator UpdateVisibility()
	{
		_updatingVisibility = true;

		while(Time.time < _showTime)
			yield return false;
		
		// The cube is drawn only when shown and eolRoom is false, or always when neverHide is set.
		cube.renderer.enabled = (_show && !eolRoom) || neverHide;
		
		_updatingVisibility = false;
	}

	#region IConcealable implementation


	Animation IConcealable.animation
	{
		get
		{
			return animation;
		}
	}

	#endregion

	#region IBlock implementation

	Transform IBlock.transform
	{
		get
		{
			return transform;
		}
	}

	#endregion
}
