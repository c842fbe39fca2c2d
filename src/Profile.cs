/*
 * Stores one player's saved state: the name, campaign data, journal pages and audio-visual
 * settings, plus per-level progress held in a dictionary keyed by level. Persistence goes through
 * the Preference base, and levelArray gives an array view of the dictionary; a dummy profile skips
 * saving entirely.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class Profile : Preference {
	
	public bool exists;
	public string name;
	public int id;
	
	public int scoreFilterMode;
	public int scoreFilterChar;
	
	public int campaignSeed;
	public int lastLevelNumber;
	
	public float[] medals;
	
	public int discPieces;

	public bool firstTime;
	
	public bool seenInstructions;
	public bool gameWon;

	public int lastJournalPageDiary;
	public int lastJournalPageLevels;
	public int lastJournalPageInstructions;
	
	#region Temp
	private bool _isDummy = false;
	#endregion

	public float volumeEffects = 0.9f;
	public float volumeMusic = 0.45f;
	public float brightness = 0.5f;

	public int difficulty = 1; 
	
	public float lastMapPositionX = 2f;
	public float lastMapPositionZ = 0.15f;
	
	private Dictionary<int, LevelProgressInfo> _levelsDict = new Dictionary<int, LevelProgressInfo>();

	/// <summary>
	/// Reads the locations in Manager.locationManager, which OptionsManager.Start prepares before
	/// LoadProfiles creates the slots.
	/// </summary>
	public Profile(int id) : base(""+id) {
		this.id = id;
		name = "";
		
		this.firstTime = true;
		foreach(MenuMapLocation location in Manager.locationManager.locations.Values) {
			LevelProgressInfo info = new LevelProgressInfo(id, location.levelInfo.levelNumber);
			_levelsDict.Add(location.levelInfo.levelNumber, info);
		}
		UpdateMedalCounters();
	}
	
	public Profile() {
		
	}
	
	public LevelProgressInfo[] levelArray {
		get {
			List<LevelProgressInfo> list = new List<LevelProgressInfo>(_levelsDict.Values);
			return list.ToArray();
		}
		// Replaces the whole dictionary, and Dictionary.Add throws if two entries share an id.
		set {
			_levelsDict = new Dictionary<int, LevelProgressInfo>();
			foreach(LevelProgressInfo info in value) {
				_levelsDict.Add(info.id, info);
			}
		}
	}
	
	public LevelProgressInfo GetLevel(int levelNumber) {
		// Throws KeyNotFoundException for a level number that has no entry.
		return _levelsDict[levelNumber];
	}
	
	public static Profile CreateDummy(){
		Profile profile = new Profile(-1);
		profile._isDummy = true;
		return profile;
	}
	
	public void Save() {
		this.Save(false);
	}
	
	public override void Save(bool forceRegistry) {
		if(_isDummy){
			return;
		}
		base.Save(forceRegistry);
	}
	
	/// <summary>
	/// Clears the profile in memory only, so callers save it afterwards.
	/// </summary>
	public void  DeleteProfile() {
		this.exists = false;
		this.name = "";
		foreach(LevelProgressInfo info in _levelsDict.Values) {
			info.Reset();
		}
	}
	
	public int GetNumLevelsCompleted() {
		int numLevels = 0;
		foreach(LevelProgressInfo info in _levelsDict.Values) {
			if(info.completed) {
				numLevels++;
			}
		}
		return numLevels;
	}

	public void UpdateMedalCounters() {
		// medals[i] counts the completed levels whose medalLevel exceeds i, so a level at medal
		// level 3 adds one to slots 0, 1 and 2. medalLevel must stay at most 4 to fit the array.
		this.medals = new float[4];
		foreach(LevelProgressInfo info in _levelsDict.Values) {
			if(info.completed) {
				for(int i=0; i<info.medalLevel; i++){
					this.medals[i]++;
				}
			}
		}
	}
}
