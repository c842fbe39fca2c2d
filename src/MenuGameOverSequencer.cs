/*
 * Runs the menu scene's opening. On Start it resets the time scale and, from the GameData flags,
 * picks one of three coroutines. After a finished level, GameOverSequence scores the run and
 * submits a highscore. It then walks the player through the score window, journal, diary,
 * encyclopedia and map updates, using timed waits and key presses, and finally saves the profile
 * and clears the run state in GameData. Otherwise EnterMenuSequence plays an idle animation and
 * then forces the blackboard menu, starts the first-profile tutorial, or returns to the main menu.
 * The shared HelperTextMenu and HintBoxScript singletons are locked while a sequence runs and
 * released at its end.
 */
using UnityEngine;
using System.Collections;

public class MenuGameOverSequencer : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awoken instance, so other scripts can reach the sequencer
	/// without a reference.
	/// </summary>
	public static MenuGameOverSequencer main;

	public SubMenu lootSubMenu;
	public SubMenu journalSubMenu;
	public SubMenu mapSubMenu;
	/// <summary>
	/// Forced open when no profile has been selected yet for this session.
	/// </summary>
	public SubMenu blackboardMenu;
	public SubMenu difficultyMenu;
	/// <summary>
	/// Shown with no-op callbacks for the whole game-over sequence and hidden at its end.
	/// </summary>
	public ConfirmationWindowScript continueConfirmation;
	
	public void Awake ()
	{
		main = this;
	}
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine. Every wait in this class compares against
	/// Time.time, which only advances while timeScale is above zero, so timeScale is set back to 1
	/// first.
	/// </summary>
	protected IEnumerator Start ()
	{
		Time.timeScale = 1f;
	
		// levelCompleted is checked before gaveUp, so if both are set the game-over path wins.
		// With neither set, the blackboard idle animation is used.
		if (GameData.levelCompleted)
		{
			yield return StartCoroutine(GameOverSequence());
		}
		else if (GameData.gaveUp)
		{
			yield return StartCoroutine(EnterMenuSequence(Manager.subMenuManager.overviewIdle));
		}
		else
		{
			yield return StartCoroutine(EnterMenuSequence(Manager.subMenuManager.blackBoardIdle));
		}
	}
	
	IEnumerator EnterMenuSequence (AnimationClip startAnimation)
	{
		SubMenuManager subMenuManager = Manager.subMenuManager;
		subMenuManager.PlayAnimation(startAnimation, true);
		
		// First time playing?
		if (!Options.SessionInfo.profileSelected)
		{
			// Without a selected profile there is no wait and no profile lookup; the blackboard
			// menu takes over at once.
			subMenuManager.ForceSubMenu(blackboardMenu);
		}
		else
		{
			// A half-second pause after the start animation before the current profile is read.
			float time = Time.time + 0.5f;
			
			while (Time.time < time)
			{
				yield return null;
			}
			
			Profile profile = OptionsManager.GetCurrentProfile();
			
			if (profile.firstTime)
			{
				yield return StartCoroutine(NewProfileSequence());
			}
			else
			{
				HelperTextMenu.main.HideHelp();
				subMenuManager.BackToMainMenu();
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Tutorial for a profile's first visit. It keeps the back button hidden, waits two frames,
	/// opens the diary at page 0 and shows a click hint. After the key press it starts the
	/// first-time help and the difficulty options. Clearing firstTime and saving at the end makes
	/// it run once per profile, but only if the coroutine reaches its last lines.
	/// </summary>
	static IEnumerator NewProfileSequence ()
	{
		HintBoxScript.main.neverShowBackButton = true;
		HintBoxScript.main.showBackButton = false;
	
		yield return null;
		yield return null;
	
		SubMenuManager subMenuManager = Manager.subMenuManager;
		subMenuManager.RequestSubMenu(SubMenuType.Journal);
		
		JournalPageManager.main.RequestSection(JournalSection.Diary, 0);

		HelperTextMenu.main.helpTextSequenceBusy = true;
		HelperTextMenu.main.ShowHelp(new HintClickToContinue());
		
		float delayUntil = Time.time + 1f;

		// The one-second floor keeps the hint on screen before any key can dismiss it.
		while (Time.time < delayUntil)
		{
			yield return null;
		}

		while (Input.anyKey == false)
		{
			yield return null;
		}
		
		HelperTextMenu.main.ShowFirstTimeSequence();
		
		subMenuManager.RequestSubMenu(SubMenuType.OptionsDifficulty);

		HelperTextMenu.main.helpTextSequenceBusy = false;
		
		HintBoxScript.main.neverShowBackButton = false;
		HintBoxScript.main.showBackButton = false;

		Profile profile = OptionsManager.GetCurrentProfile();
		profile.firstTime = false;
		profile.Save();
	}
	
	/// <summary>
	/// Scores the run and plays the rewards in a fixed order: score window, level page, highscore
	/// or medal hint, new diary and encyclopedia pages, then the map animations. Progress changes
	/// made along the way are written only by profile.Save at the end.
	/// </summary>
	IEnumerator GameOverSequence ()
	{
		HintBoxScript.main.neverShowBackButton = true;
		HintBoxScript.main.showBackButton = false;
		
		SubMenuManager subMenuManager = Manager.subMenuManager;
		subMenuManager.PlayAnimation(subMenuManager.overviewIdle, true);
		
		// Two frames delay!
		yield return null;

		yield return null;

		// Both callbacks are the empty Ignore, so answering the window has no effect here.
		continueConfirmation.Show(Ignore, Ignore);

		Profile profile = OptionsManager.GetCurrentProfile();
		
		JournalLevelInfoManager levelInfoManager = Manager.levelInfoManager;
		
		// Clamped to at least 1, so a level number of 0 or below uses level 1 for the profile,
		// location and journal lookups.
		int levelNumber = Mathf.Max(1, GameData.info.levelNumber);
		
		Highscore highscore = new Highscore();
		
		// Local time packed with DateTime.ToBinary.
		highscore.date = System.DateTime.Now.ToBinary();
		
		// The multiplier is one plus the difficulty factor, rounded to one decimal: a factor of
		// 0.25 gives 1.2 (rounding goes to even), so a score of 1000 becomes 1200 points, rounded
		// up.
		float difficultyFactor = (float)System.Math.Round(GameData.difficultyFactor + 1f, 1);
		
		highscore.points = Mathf.CeilToInt(GameData.lastScore * difficultyFactor);
		highscore.name = OptionsManager.GetCurrentProfile().name;
		highscore.difficulty = GameData.difficulty;
		
		GameData.highscore = highscore;
		
		// The returned rank is compared against the board size: any rank below ScoreBoard.Size
		// means the entry made the board.
		int highscoreRank = levelInfoManager.SubmitHighscore(highscore);
		
		bool newHighscore = highscoreRank < ScoreBoard.Size;
		
		// Held true until the cleanup at the end of this method.
		HelperTextMenu.main.helpTextSequenceBusy = true;
		
		float delay = Time.time + 0.25f;
	
		while (Time.time < delay)
		{
			yield return null;
		}

		// A zero or negative score skips the score window and awards no achievement points.
		if (GameData.lastScore > 0)
		{
			HelperTextMenu.main.ShowHelp(new HintClickToSkip());

			subMenuManager.RequestSubMenu(SubMenuType.GameOver);
			
			delay = Time.time + 1f;
		
			while (Time.time < delay)
			{
				yield return null;
			}

			MenuTreasureSpawner.main.StartSpawnTreasure();

			// Ends when the score window closes by itself or on the first key press. A key press
			// waits another half second before hiding the window.
			while (MenuTreasureSpawner.main.scoreWindow.gameObject.active)
			{
				yield return null;
				
				if (Input.anyKey)
				{
					delay = Time.time + 0.5f;
			
					while (Time.time < delay)
					{
						yield return null;
					}

					MenuTreasureSpawner.main.scoreWindow.Hide();
					break;
				}
			}

			HelperTextMenu.main.HideHelp();
			
			// Adds the multiplied highscore points, not the raw lastScore.
			AchievementHelper.AddPoints(GameData.highscore.points);
		}
	
		subMenuManager.RequestSubMenu(SubMenuType.Journal);
		
		delay = Time.time + 1f;
		
		while (Time.time < delay)
		{
			yield return null;
		}

		// Level-info pages are two per level: level 3 opens page 6.
		JournalPageManager.main.RequestSection(JournalSection.LevelInfo, levelNumber * 2);
		
		delay = Time.time + 0.5f;
		
		while (Time.time < delay)
		{
			yield return null;
		}

		LevelProgressInfo levelProgress = profile.GetLevel(levelNumber);
		
		LocationManager locationManager = Manager.locationManager;
		
		MenuMapLocation completedLocation = locationManager.locations[levelNumber];
		
		LevelInfo completedLevelInfo = completedLocation.levelInfo;
		
		bool showNextMap = false;
		
		// True only on the level's first completion; the flag is then set at once, so replays skip
		// the unlock and diary steps.
		bool levelComplete = levelProgress.completed == false;
		
		// An unlock id of 0 or less means no location.
		MenuMapLocation unlockMapLocationA = completedLevelInfo.unlocksLevelA > 0 ? locationManager.locations[completedLevelInfo.unlocksLevelA] : null;
		MenuMapLocation unlockMapLocationB = completedLevelInfo.unlocksLevelB > 0 ? locationManager.locations[completedLevelInfo.unlocksLevelB] : null;
		
		if (levelComplete)
		{
			levelProgress.completed = true;

			// A theme flag starts true when an unlocked-to-be location has that theme. The loop
			// below clears it if any location is already unlocked with that theme. Example: if A
			// is Persian and no unlocked location is Persian, showNextMap becomes true. The Unlock
			// calls come later, so A and B are still counted as locked here.
			bool hasGothic = false;
			bool hasPersian = false;
			bool hasAtlantis = false;
			
			if (unlockMapLocationA)
			{
				if (unlockMapLocationA.levelInfo.theme == Theme.Gothic)
				{
					hasGothic = true;
				}
			}
			
			if (unlockMapLocationB)
			{
				if (unlockMapLocationB.levelInfo.theme == Theme.Gothic)
				{
					hasGothic = true;
				}
			}

			if (unlockMapLocationA)
			{
				if (unlockMapLocationA.levelInfo.theme == Theme.Persian)
				{
					hasPersian = true;
				}
			}
			
			if (unlockMapLocationB)
			{
				if (unlockMapLocationB.levelInfo.theme == Theme.Persian)
				{
					hasPersian = true;
				}
			}
			
			if (unlockMapLocationA)
			{
				if (unlockMapLocationA.levelInfo.theme == Theme.Atlantis)
				{
					hasAtlantis = true;
				}
			}
			
			if (unlockMapLocationB)
			{
				if (unlockMapLocationB.levelInfo.theme == Theme.Atlantis)
				{
					hasAtlantis = true;
				}
			}
			
			foreach (var location in locationManager.locations.Values)
			{
				if (location.unlocked)
				{
					if (location.levelInfo.theme == Theme.Gothic)
					{
						hasGothic = false;
					}

					if (location.levelInfo.theme == Theme.Persian)
					{
						hasPersian = false;
					}

					if (location.levelInfo.theme == Theme.Atlantis)
					{
						hasAtlantis = false;
					}
				}
			}
		
			showNextMap = hasGothic || hasPersian || hasAtlantis;
		}

		// The medal equals difficulty plus one: difficulty 0 gives medal level 1.
		MedalLevel medalLevel = (MedalLevel)(profile.difficulty + 1);

		// A medal is granted only when it beats the stored one, so replaying at the same or a
		// lower difficulty grants nothing.
		bool grantNewMedal = levelProgress.medalLevel < (int)medalLevel;
		
		// Instructions come from A when it exists, otherwise from B.
		MenuMapLocation diaryMapLocation = unlockMapLocationA != null ? unlockMapLocationA : unlockMapLocationB;
		
		JournalInstructionsItem journalInstructions = diaryMapLocation ? diaryMapLocation.unlocks : null;
		JournalInstructionsItem journalInstructions2 = diaryMapLocation ? diaryMapLocation.unlocks2 : null;
		
		if (grantNewMedal)
		{
			levelProgress.medalLevel = (int)medalLevel;
			
			levelInfoManager.GrantMedal(levelNumber, medalLevel);
		}
		
		if (newHighscore || grantNewMedal)
		{
			if (newHighscore && grantNewMedal)
			{
				HelperTextMenu.main.ShowHelp(new HintNewScoreAndMedalClick());
			}
			else if (newHighscore)
			{
				HelperTextMenu.main.ShowHelp(new HintNewScoreClick());
			}
			else
			{
				HelperTextMenu.main.ShowHelp(new HintNewMedalClick());
			}

			// Waits for any key so the hint is read before the journal moves on.
			while (Input.anyKey == false)
			{
				yield return null;
			}
		}

		if (levelComplete)
		{
			// Stays -1 when there is no new entry. Each later source overwrites it, so the page
			// shown follows this order: completion entry, then A, then B, then the disc piece.
			int lastDiaryEntry = -1;
			
			if (completedLocation.completionDiaryEntryFile != null)
			{
				completedLocation.completionDiaryEntry = DiaryEntry.ReadFromFile(completedLocation.completionDiaryEntryFile);
				Manager.diaryManager.CreatePage(completedLocation.completionDiaryEntry);
				
				lastDiaryEntry = completedLocation.completionDiaryEntry.levelNumber;
			}
			
			if (unlockMapLocationA && unlockMapLocationA.diaryEntry != null)
			{
				lastDiaryEntry = unlockMapLocationA.diaryEntry.levelNumber;
			}
			
			if (unlockMapLocationB && unlockMapLocationB.diaryEntry != null)
			{
				lastDiaryEntry = unlockMapLocationB.diaryEntry.levelNumber;
			}
			
			if (completedLocation.levelInfo.discPiece)
			{
				// The profile's discPieces value indexes both discEntryFiles and discEntries.
				int discEntryFile = profile.discPieces;
				
				Debug.Log("Reading disc entry file " + discEntryFile);
				
				DiaryEntry discPieceEntry = DiaryEntry.ReadFromFile(Manager.diaryManager.discEntryFiles[discEntryFile]);

				Debug.Log("Reading disc diary entry " + discEntryFile);
				
				Manager.diaryManager.discEntries[discEntryFile] = discPieceEntry;
				Manager.diaryManager.CreatePage(discPieceEntry);
				lastDiaryEntry = discPieceEntry.levelNumber;
			}

			bool showNewDiary = lastDiaryEntry >= 0;

			if (unlockMapLocationA || unlockMapLocationB || showNewDiary)
			{
				if (showNewDiary)
				{
					// Rounds down to an even page so the spread starts on its left page: entry 7
					// opens page 6.
					JournalPageManager.main.RequestSection(JournalSection.Diary, lastDiaryEntry - (lastDiaryEntry % 2));
					
					HelperTextMenu.main.ShowHelp(new HintNewDiaryClick());

					delay = Time.time + 1f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
					
					while (Input.anyKey == false)
					{
						yield return null;
					}
				}
				
				if (journalInstructions != null)
				{
					int encyclopediaPage = journalInstructions.page;
					encyclopediaPage = encyclopediaPage - (encyclopediaPage % 2);
					
					JournalPageManager.main.RequestSection(JournalSection.Encyclopedia, encyclopediaPage);
					
					HelperTextMenu.main.ShowHelp(new HintNewElementClick());

					delay = Time.time + 0.5f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
					
					// Enabled half a second after the page is requested, so the change happens
					// while the page is on screen.
					journalInstructions.Enable();

					while (Input.anyKey == false)
					{
						yield return null;
					}
				}
				
				if (journalInstructions2 != null)
				{
					int encyclopediaPage = journalInstructions2.page;
					encyclopediaPage = encyclopediaPage - (encyclopediaPage % 2);
					
					JournalPageManager.main.RequestSection(JournalSection.Encyclopedia, encyclopediaPage);
					
					HelperTextMenu.main.ShowHelp(new HintNewElementClick());

					delay = Time.time + 0.5f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
					
					journalInstructions2.Enable();

					while (Input.anyKey == false)
					{
						yield return null;
					}
				}
				
				// The finished level's upgrade, as the map locations count it when the menu starts.
				bool showGemUpgrade = completedLocation.levelInfo.gemUpgrade;
				
				if (showGemUpgrade)
				{
					JournalInstructionsManager instructionManager = Manager.instructionsManager;
					
					Debug.Log("Reading gem instruction entry " + (instructionManager.gemLevel - 1));
					
					int encyclopediaPage = instructionManager.gemLevels[instructionManager.gemLevel - 1].page;
					encyclopediaPage = encyclopediaPage - (encyclopediaPage % 2);
					
					JournalPageManager.main.RequestSection(JournalSection.Encyclopedia, encyclopediaPage);
					
					HelperTextMenu.main.ShowHelp(new HintNewGemLevelClick());
	
					delay = Time.time + 0.5f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
					
					instructionManager.GemUpgrade();

					while (Input.anyKey == false)
					{
						yield return null;
					}
				}
			}
		}

		// The maps menu runs only for a new medal or a first completion. A replay that earns
		// neither goes straight to cleanup.
		if (grantNewMedal || levelComplete)
		{
			HelperTextMenu.main.ShowHelp(new HintPleaseWait());
			
			// Show maps menu
			subMenuManager.RequestSubMenu(SubMenuType.Maps);
			
			delay = Time.time + 1f;
			
			while (Time.time < delay)
			{
				yield return null;
			}
			
			if (grantNewMedal)
			{
				completedLocation.MedalUp(medalLevel);
	
				delay = Time.time + 1f;
				
				while (Time.time < delay)
				{
					yield return null;
				}
			}
			
			if (levelComplete)
			{
				completedLocation.Complete();
				
				delay = Time.time + 1f;
				
				while (Time.time < delay)
				{
					yield return null;
				}
				
				if (completedLocation.levelInfo.discPiece)
				{
					Manager.atlantisKeyManager.ShowNextPiece();
				
					delay = Time.time + 1f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
					
					// Once five key models are visible, the next map is forced and B is replaced
					// by location 70, which is then unlocked and selected below.
					if (Manager.atlantisKeyManager.visibleModels == 5)
					{
						showNextMap = true;
						
						unlockMapLocationB = Manager.locationManager.locations[70];
					
						delay = Time.time + 1.5f;
						
						while (Time.time < delay)
						{
							yield return null;
						}
					}
				}
				
				if (showNextMap)
				{
					Manager.mapManager.ShowNextMap();
					
					delay = Time.time + 2f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
				}
				
				if (unlockMapLocationA)
				{
					unlockMapLocationA.Unlock();
					
					delay = Time.time + 1f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
				}
				
				if (unlockMapLocationB)
				{
					unlockMapLocationB.Unlock();
					
					delay = Time.time + 1f;
					
					while (Time.time < delay)
					{
						yield return null;
					}
				}
				
				// B is preferred over A as the next selected level, and its info page is opened.
				if (unlockMapLocationB)
				{
					GameData.info = unlockMapLocationB.levelInfo;
					
					JournalPageManager.main.RequestSection(JournalSection.LevelInfo, GameData.info.levelNumber * 2);
				}
				else if (unlockMapLocationA)
				{
					GameData.info = unlockMapLocationA.levelInfo;
					
					JournalPageManager.main.RequestSection(JournalSection.LevelInfo, GameData.info.levelNumber * 2);
				}
			}
		}
	
		// Cleanup releases the help text and confirmation window. Unlike NewProfileSequence, it
		// leaves the back button shown.
		HelperTextMenu.main.helpTextSequenceBusy = false;
		HelperTextMenu.main.HideHelp();
		continueConfirmation.Hide();
		
		HintBoxScript.main.neverShowBackButton = false;
		HintBoxScript.main.showBackButton = true;
		
		profile.Save();
		profile.UpdateMedalCounters();
		
		// Clearing both flags means a later Start in this scene takes the blackboard path.
		GameData.lastScore = 0;
		GameData.lastDepth = 0;
		GameData.levelCompleted = false;
		GameData.gaveUp = false;
		
		GameData.ResetLoot();
		
		Manager.sparkleManager.GameOverDone();
	}
	
	/// <summary>
	/// Empty callback handed to the confirmation window.
	/// </summary>
	static void Ignore ()
	{
	}
}
