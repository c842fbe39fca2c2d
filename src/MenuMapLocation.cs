/*
 * Acts as a marker on the menu world map for one level, whose description is parsed from a text
 * asset. Awake clears progress through Reset and destroys the object when no level file is set.
 * Start then acts on the unlocked and completed flags as they stand, so those flags only take
 * effect there if they are set after Awake. An unlocked marker spawns a miniature for its level's
 * theme, adds level and diary pages, and enables journal items. A completed marker also shows the
 * flag and grants rewards. Clicking an unlocked marker stores its level info in GameData and sends
 * the map traveler there, while editor gizmos draw arrows to the levels this one unlocks.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Menu/Map Location")]
public class MenuMapLocation : MenuClickableBase
{
	internal bool unlocked;
	internal bool completed;
	internal MedalLevel medalLevel;
	internal bool completedOnDifficulty
	{
		// The medal level's integer value must reach the profile difficulty plus one, so a
		// difficulty of 0 needs a medal whose value is at least 1.
		get { return (int) medalLevel >= OptionsManager.GetCurrentProfile().difficulty + 1; }
	}

	public JournalInstructionsItem unlocks;	// This Journal item gets activated when us getting active (for the first time)
	public JournalInstructionsItem unlocks2;	// This Journal item gets activated when us getting active (for the first time)
	public TextAsset levelInfoFile;
	public LevelInfo levelInfo;

	public TextAsset diaryEntryFile;
	internal DiaryEntry diaryEntry;

	public TextAsset completionDiaryEntryFile;
	internal DiaryEntry completionDiaryEntry;

	/// <summary>
	/// Holds the prefab chosen by theme in SpawnMiniature, while _actualMiniature holds the spawned
	/// instance that the rest of the class animates.
	/// </summary>
	private MenuMapMiniature _miniature;
	private MenuMapMiniature _actualMiniature;
// ReSharper disable InconsistentNaming
	public bool updateFromFile;
// ReSharper restore InconsistentNaming
	private DateTime _mayParseAgain = DateTime.Now;

	/// <summary>
	/// Set when the level file fails to parse; it switches the gizmo icon and suppresses the unlock
	/// arrows.
	/// </summary>
	private bool _invalid;
	/// <summary>
	/// Static, so it is shared by every location and zeroed by each Reset; Start increments it once
	/// per completed location that carries a disc piece.
	/// </summary>
	private static int _discPieceCount;

	public MenuMapMiniature miniature
	{
		get { return _actualMiniature; }
	}

	private readonly string _clickText = L.Get("Click to travel to this location.", "menu new - Level Info");
	private readonly string _medalText = L.Get("Medal:", "menu new - Level Info");
	private readonly string _difficultyText = L.Get("Difficulty:", "menu new - Level Info");

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Vector3 position = transform.position;
		Gizmos.DrawLine(position - new Vector3(0.05f, 0f, 0.05f), transform.position + new Vector3(0.05f, 0f, 0.05f));
		Gizmos.DrawLine(transform.position + new Vector3(-0.05f, 0f, 0.05f), transform.position + new Vector3(0.05f, 0f, -0.05f));

		Gizmos.DrawIcon(position + new Vector3(0, 0.1f, 0f), (levelInfoFile && !_invalid) ? "arrow.psd" : "dan.psd");

		if (!_invalid)
		{
			// Inactive siblings are included, so arrows still reach levels that are not yet
			// active.
			MenuMapLocation[] menuMapLocations = transform.parent.GetComponentsInChildren<MenuMapLocation>(true);
			if (levelInfo.unlocksLevelA > 0)
			{
				// Array.Find yields null when no sibling has that level number, and the check
				// below then skips the arrow.
				MenuMapLocation l = Array.Find(menuMapLocations, MatchLevelNumber(levelInfo.unlocksLevelA));
				if (l) DrawArrow(transform.position, l.transform.position);
			}
			if (levelInfo.unlocksLevelB > 0)
			{
				MenuMapLocation l = Array.Find(menuMapLocations, MatchLevelNumber(levelInfo.unlocksLevelB));
				if (l) DrawArrow(transform.position, l.transform.position);
			}
		}
	}
	
	private static Predicate<MenuMapLocation> MatchLevelNumber(int levelNumber)
	{
		return delegate(MenuMapLocation l) { return l.levelInfo.levelNumber == levelNumber; };
	}

	private static void DrawArrow(Vector3 from, Vector3 to)
	{
		Gizmos.color = Color.black;
		// Both ends are pulled 0.1 inward so the arrow stops short of the markers; the head lines
		// go back 0.1 along the direction and 0.05 sideways along the horizontal perpendicular.
		Vector3 normalized = (to - from).normalized;
		Vector3 normal = Vector3.Cross(normalized, Vector3.up);
		from += normalized * 0.1f;
		to -= normalized * 0.1f;
		Gizmos.DrawLine(to, to - normalized * 0.1f + normal * 0.05f);
		Gizmos.DrawLine(to, to - normalized * 0.1f - normal * 0.05f);
		Gizmos.DrawLine(from, to);
	}

	public void OnDrawGizmosSelected()
	{
		if (updateFromFile)
		{
			if (levelInfoFile != null)
			{
				// Reparsing runs at most once every two seconds while the object stays selected.
				if (DateTime.Now > _mayParseAgain)
				{
					UpdateFromFile();
					_mayParseAgain = DateTime.Now + TimeSpan.FromSeconds(2);
				}
			}
			else
			{
				// Without a file there is nothing to parse, so the toggle turns itself off.
				updateFromFile = false;
			}
		}
	}

	private void UpdateFromFile()
	{
		try
		{
			// On failure levelInfo keeps its previous value, and only the file name and the
			// message are logged.
			levelInfo = LevelInfo.ReadFromFile(levelInfoFile);
			_invalid = false;
		}
		catch (Exception ex)
		{
			_invalid = true;
			Debug.LogError(levelInfoFile.name);
			Debug.LogError(ex.Message, this);
		}
	}

	public void Awake()
	{
		// The destroy returns before Reset, so a marker without a level file is never parsed.
		if (levelInfoFile == null)
		{
			Destroy(gameObject);
			return;
		}

		Reset();

		L.CreateLocalizationCache(typeof (MedalLevel));
		L.CreateLocalizationCache(typeof (Difficulty));
	}

	public void Start()
	{
		if (unlocked)
		{
			// The miniature must exist before the completed branch below, which shows its flag.
			_actualMiniature = SpawnMiniature();
			Manager.levelInfoManager.CreatePage(levelInfo);
			
			if (diaryEntryFile != null)
			{
				diaryEntry = DiaryEntry.ReadFromFile(diaryEntryFile);
				Manager.diaryManager.CreatePage(diaryEntry);
			}

			if (unlocks) unlocks.Enable();
			if (unlocks2) unlocks2.Enable();

			if (completed)
			{
				if (completionDiaryEntryFile != null)
				{
					completionDiaryEntry = DiaryEntry.ReadFromFile(completionDiaryEntryFile);
					Manager.diaryManager.CreatePage(completionDiaryEntry);
				}
				_actualMiniature.flag.SetActiveRecursively(true);

				if (levelInfo.gemUpgrade) Manager.instructionsManager.GemUpgrade();
				// Each call raises the shared count by one, and the profile keeps the larger
				// value, so a profile at 3 stays at 3 when this is the second disc piece.
				if (levelInfo.discPiece) DiscPiece();
			}
		}
	}

	public void Reset()
	{
		if (_actualMiniature) _actualMiniature.Destroy();

		UpdateFromFile();

		unlocked = false;
		medalLevel = MedalLevel.None;
		completed = false;
		_discPieceCount = 0;
	}

	private static void DiscPiece()
	{
		_discPieceCount++;
		Profile profile = OptionsManager.GetCurrentProfile();
		profile.discPieces = Math.Max(profile.discPieces, _discPieceCount);
	}

	private MenuMapMiniature SpawnMiniature()
	{
		// A theme outside these four leaves _miniature holding whatever it held before.
		switch (levelInfo.theme)
		{
			case Theme.Aztec:
				_miniature = Manager.locationManager.aztecPrefab;
				break;
			case Theme.Gothic:
				_miniature = Manager.locationManager.gothicPrefab;
				break;
			case Theme.Persian:
				_miniature = Manager.locationManager.persianPrefab;
				break;
			case Theme.Atlantis:
				_miniature = Manager.locationManager.atlantisPrefab;
				break;
		}
		GameObject menuMapMiniatureInstance = (GameObject)Instantiate(_miniature.gameObject, transform.position, transform.rotation);
		MenuMapMiniature menuMapMiniature = menuMapMiniatureInstance.GetComponent<MenuMapMiniature>();
		Transform menuMapMiniatureTransform = menuMapMiniature.transform;
		menuMapMiniatureTransform.parent = transform;
		// Set after parenting, this puts the miniature at the location.
		menuMapMiniatureTransform.localPosition = Vector3.zero;
		menuMapMiniatureTransform.localRotation = Quaternion.identity;
		// The back-reference lets the miniature reach this location.
		menuMapMiniature.location = this;
		menuMapMiniature.gameObject.SetActiveRecursively(true);
		// The whole miniature is activated first, then the flag is set to match completion.
		menuMapMiniature.flag.SetActiveRecursively(completed);
		// Awake is called by hand here, after the location reference and the active state have
		// been set.
		menuMapMiniature.Awake();

		UpdateHighlight(menuMapMiniature);
		// The name gains an "@" prefix each time a miniature is spawned.
		name = "@" + name;
		
		return menuMapMiniature;
	}

	private void UpdateHighlight(MenuMapMiniature menuMapMiniature)
	{
		MenuMouseHighlight mouseHighlight = GetComponent<MenuMouseHighlight>();
		if (!mouseHighlight) mouseHighlight = (MenuMouseHighlight) gameObject.AddComponent(typeof (MenuMouseHighlight));
		mouseHighlight.highlightables = menuMapMiniature.GetComponentsInChildren<MeshRenderer>();
		mouseHighlight.highlightablesEnable = new Renderer[0];
		mouseHighlight.highlightGUIs = new GUITexture[0];
		// When the level has no name, the theme's name is used as the title before localization.
		string title = !string.IsNullOrEmpty(levelInfo.name) ? levelInfo.name : levelInfo.theme.ToString();
		title = L.Get(title, "menu new - JournalStartLevel: Title");
		mouseHighlight.hintTitle = title;
		// A difficulty of zero is derived from depth, so a depth of 50 gives 50 × 0.032 + 1 = 2.6,
		// which rounds to 3.
		int actualDifficulty = levelInfo.difficulty == 0 ? Mathf.RoundToInt(levelInfo.depth * 0.032f + 1) : levelInfo.difficulty;
		string difficultyString = _difficultyText + " " + L.Get(actualDifficulty.ToString(), "enumeration - " + typeof(Difficulty).Name);
		string medalText = _medalText + " " + L.Get(medalLevel.ToString(), "enumeration - " + typeof(MedalLevel).Name);
		mouseHighlight.hintText = string.Format("{0} {1}\n{2}", difficultyString, medalText, _clickText);
	}

	public void Unlock()
	{
		Debug.Log("I got unlocked!", this);
		// The object is activated before the coroutine starts, because Unity only runs coroutines
		// on an active GameObject.
		gameObject.SetActiveRecursively(true);
		unlocked = true;

		StartCoroutine(UnlockSequence());
	}

	private IEnumerator UnlockSequence()
	{
		// Waiting one frame gives Start, if it has not run yet, a chance to spawn the miniature
		// now that unlocked is true.
		yield return null;

		_actualMiniature.animation.Play("menu_location_appear");
		// The marker sound plays after 0.45 seconds of the appear animation.
		float delayUntil = Time.time + 0.45f;
		while (Time.time < delayUntil)
		{
			yield return null;
		}

		AudioSource.PlayClipAtPoint(SoundManagerOptions.main.GetSound("mapMarker"), transform.position);
	}

	public void Complete()
	{
		Debug.Log("I got completed!", this);
		_actualMiniature.flag.SetActiveRecursively(true);
		completed = true;
	}

	public void MedalUp(MedalLevel newMedalLevel)
	{
		medalLevel = newMedalLevel;
		StartCoroutine(MedalUpSequence());
	}

	private IEnumerator MedalUpSequence()
	{
		_actualMiniature.animation.PlayQueued("menu_location_disappear");
		// The wait lasts the clip's length, measured from when it was queued.
		float delayUntil = Time.time + _actualMiniature.animation["menu_location_disappear"].length;
		while (Time.time < delayUntil)
		{
			yield return null;
		}

		// The miniature and the hint text are refreshed while the marker is hidden, before it
		// reappears with the new medal.
		_actualMiniature.RefreshMedalLevel();
		UpdateHighlight(_actualMiniature);

		_actualMiniature.animation.Play("menu_location_appear");
		delayUntil = Time.time + 0.45f;
		while (Time.time < delayUntil)
		{
			yield return null;
		}

		AudioSource.PlayClipAtPoint(SoundManagerOptions.main.GetSound("mapMarker"), transform.position);
	}

	public void OnMouseDown()
	{
		// A click does nothing unless the base class allows clicks, the location is unlocked and
		// the traveler is ready.
		if (!MayClick()) return;
		if (!unlocked) return;

		MenuMapTraveler traveler = MenuMapTraveler.main;
		if (!traveler.ready) return;

		// The level info goes through GameData, since the traveler is only handed this transform.
		SetLevelSettings();
		traveler.Travel(transform, true);
	}

	private void SetLevelSettings()
	{
		GameData.info = levelInfo;
	}
}
