using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Lights the menu sparkles that point the player to the next useful step for the current submenu,
/// journal section or difficulty.
/// </summary>
public class SparkleManager : Manager
{
	public ParticleEmitter[]	sparkleProfiles;
	public ParticleEmitter		sparkleDifficulty;
	public ParticleEmitter		sparkleDifficultyCube;
	public ParticleEmitter		sparkleBackToMenu;
	public ParticleEmitter		sparkleMap;
	public ParticleEmitter		sparkleJournalTemples;

	public ParticleEmitter		sparkleAnn;
	public ParticleEmitter		sparkleDan;

	public ParticleEmitter		sparkleCameraApply;

	private bool _watchGraphicsSettings;
	
	public void	Start()
	{
		subMenuManager.onChangeMenu		+= OnChangeMenu;
		JournalPageManager.main.onChangeSection	+= OnChangeSection;
		OptionsScript.main.difficulty.Changed	+= OnChangeDifficulty;
		OnChangeMenu(subMenuManager.currentSubMenu);
	}
	

	private void	OnChangeDifficulty(float value)
	{
		TurnOffEffects();
		MenuDifficulty();
	}
	
	private void	OnChangeSection(JournalSection newSection)
	{
		OnChangeMenu(subMenuManager.currentSubMenu);
	}
	
	private void	OnChangeMenu(SubMenuType newMenu)
	{
		TurnOffEffects();
		
		// Stop any observers.
		_watchGraphicsSettings	= false;
		
		switch (newMenu)
		{
			case SubMenuType.Blackboard:
			{
				MenuBlackboard();
				break;
			}
				
			case SubMenuType.Characters:
			{
				sparkleAnn.emit	= true;
				sparkleDan.emit	= true;
				break;
			}
				
			case SubMenuType.Journal:
			{
				MenuJournal();
				break;
			}
				
			case SubMenuType.Maps:
			{
				MenuMaps();
				break;
			}
				
			case SubMenuType.Main:
			{
				MenuMain();
				break;
			}
			
			case SubMenuType.OptionsGraphics:
			{
				MenuGraphics();
				break;
			}
			
			case SubMenuType.OptionsDifficulty:
			{
				MenuDifficulty();
				break;
			}
				
			default:
			{
				sparkleBackToMenu.emit	= true;
				break;
			}
		}
	}
	
	private void	TurnOffEffects()
	{
		// Turn off decoration sparkles.
		foreach (var fi in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var value = fi.GetValue(this) as ParticleEmitter;
			if (value != null)
			{
				value.emit	= false;
			}
		}
		
		// Turn off profile sparkles.
		foreach (var emitter in sparkleProfiles)
		{
			emitter.emit	= false;
		}
		
		// Turn off level state sparkles.
		if (locationManager.locations != null)
		{
			// Locations can still be null at startup; MenuMain retries for the same reason.
			foreach (var location in locationManager.locations.Values)
			{
				if (location.miniature != null)
				{
					location.miniature.sparkle.emit	= false;
				}
			}
		}

		// Turn off journal level info control buttons.
		foreach (var toggle in levelInfoManager.contents.Values)
		{
			toggle.sparkleStartLevel.emit	= false;
			toggle.sparkleNextPage.emit	= false;
			toggle.sparklePrevPage.emit	= false;
		}
	}
	
	private void	MenuGraphics()
	{
		StartCoroutine(MenuGraphicsSequence());
	}
	
	/// <summary>
	/// Only one watcher runs at a time; OnChangeMenu clears the flag, which ends the loop on the
	/// next frame.
	/// </summary>
	private IEnumerator	MenuGraphicsSequence()
	{
		if (_watchGraphicsSettings)
		{
			yield break;
		}

		_watchGraphicsSettings	= true;
		while (_watchGraphicsSettings)
		{
			sparkleCameraApply.emit	= cameraOptionsManager.requireApply;
			sparkleBackToMenu.emit	= !cameraOptionsManager.requireApply;
			yield return null;
		}
	}
	
	private void MenuBlackboard()
	{
		// Find whether any profile exists.
		var anyProfileExists = false;
		foreach (var profile in Options.profiles)
		{
			if (profile.exists)
			{
				anyProfileExists = true;
				break;
			}
		}
		
		// Sparkle a new profile.
		if (!anyProfileExists)
		{
			sparkleProfiles[0].emit	= true;
		}
		
		// Sparkle all existing profiles
		for (int i = 0; i < Options.profiles.Length; i++)
		{
			var profile = Options.profiles[i];
			if (profile.exists)
			{
				sparkleProfiles[i].emit	= true;
			}
		}
	}
	
	private void MenuJournal()
	{
		// Outside the level section, sparkle the temples.
		if (JournalPageManager.main.currentSection != JournalSection.LevelInfo)
		{
			sparkleJournalTemples.emit	= true;
			return;
		}

		// Find the range of unlocked levels not completed on this difficulty.
		int minLevel = int.MaxValue;
		int maxLevel = int.MinValue;

		var count = 0;
		foreach (var group in levelInfoManager.contents.Values)
		{
			var levelNumber = group.info.levelNumber;
			var location = locationManager.locations[levelNumber];
			if (location.unlocked && !location.completedOnDifficulty)
			{
				if (levelNumber < minLevel)
				{
					minLevel = levelNumber;
				}
				if (levelNumber > maxLevel)
				{
					maxLevel = levelNumber;
				}
			}
		}
		// Now hand out sparkles for each location.
		foreach (var location in locationManager.locations.Values)
		{
			var levelNumber = location.levelInfo.levelNumber;
			if (location.unlocked)
			{
				// Level info entries are keyed by twice the level number.
				var sparkles = levelInfoManager.contents[levelNumber * 2];
				var addSparklePrev = minLevel < levelNumber;
				
				// At most three start-level sparkles are lit, and the next-page sparkle stops once
				// that limit is reached.
				var addSparkle = count < 3 && !location.completedOnDifficulty;
				if (addSparkle)
				{
					count++;
				}
				var addSparkleNext = count < 3 && maxLevel > levelNumber;
				
				sparkles.sparkleStartLevel.emit	= addSparkle;
				sparkles.sparkleNextPage.emit	= addSparkleNext;
				sparkles.sparklePrevPage.emit	= addSparklePrev;
			}
		}
	}
	
	private void	MenuMaps()
	{
		var count = 0;
		foreach (var location in locationManager.locations.Values)
		{
			if (location.miniature != null)
			{
				// As in the journal, at most three pending, unlocked maps sparkle.
				var addSparkle = count < 3 && location.unlocked && !location.completedOnDifficulty;
				if (addSparkle)
				{
					count++;
				}
				location.miniature.sparkle.emit	= addSparkle;
			}
		}
	}
	
	private void	MenuDifficulty()
	{
		// See if anything needs to be played on this difficulty.
		var playOnCurrentDifficulty = false;
		foreach (var location in locationManager.locations.Values)
		{
			if (location.unlocked && !location.completedOnDifficulty)
			{
				playOnCurrentDifficulty = true;
				break;
			}
		}
		
		// If anything needs to be solved on this difficulty, sparkle that.
		if (playOnCurrentDifficulty)
		{
			sparkleBackToMenu.emit	= true;
			return;
		}
		
		// Else, check if there is anything to play on other levels.
		if (OptionsManager.GetCurrentProfile().difficulty != 3)
		{
			sparkleDifficultyCube.emit	= true;
		}
	}
	
	private void	MenuMain()
	{
		if (locationManager.locations == null)
		{
			// Retries once a second until the locations are loaded, for the menu shown then.
			StartCoroutine(TryInOneSecond(() => OnChangeMenu(subMenuManager.currentSubMenu)));
			return;
		}

		// See if anything needs to be played on this difficulty.
		var playOnCurrentDifficulty = false;
		foreach (var location in locationManager.locations.Values)
		{
			if (location.unlocked && !location.completedOnDifficulty)
			{
				playOnCurrentDifficulty = true;
				break;
			}
		}
		
		// If anything is played on this difficulty, sparkle play map to play more.
		if (playOnCurrentDifficulty)
		{
			sparkleMap.emit	= true;
			return;
		}
		
		// Else, check if there is anything to play on other levels.
		if (OptionsManager.GetCurrentProfile().difficulty != 3)
		{
			sparkleDifficulty.emit	= true;
		}
	}
	
	private static IEnumerator	TryInOneSecond(Action action)
	{
		// Wait one second.
		float waitTime = Time.time + 1f;
		while (Time.time < waitTime) { yield return null; }
		
		// Retry.
		action();
	}

	public void	GameOverDone()
	{
		OnChangeMenu(subMenuManager.currentSubMenu);
	}
	private delegate	void Action();
}
