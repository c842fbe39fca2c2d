/*
 * Connects stored profiles to the running session by loading every slot, picking the current
 * profile, saving settings and handing the choice to OptionsScript. When no profile has been
 * picked, GetCurrentProfile falls back to an unsaved dummy profile, so callers get an object even
 * before any selection.
 */
using UnityEngine;
using System;

public class OptionsManager : Manager {
	
	private bool _initialized = false;

	public static Profile GetCurrentProfile() {
		if(!Options.SessionInfo.profileLoaded) {
			Manager.optionsManager.Start();
			SelectDummyProfile();
		}
		return Options.SessionInfo.currentProfile;
	}
	
	public void Update() {
	}

	public void Start(){
		if(_initialized) {
			return;
		}
		// GetCurrentProfile below calls Start again when no profile is loaded, and setting the
		// flag first stops that recursion.
		_initialized = true;
		
		Manager.locationManager.Start();
		LoadProfiles();
		Manager.locationManager.CheckForNewUnlocks(GetCurrentProfile());
	}

	public static void LoadProfiles(){
		for(var i=0; i<Options.profiles.Length; i++){
			Options.profiles[i] = new Profile(i);
			PreferenceSaver.Load(ref Options.profiles[i], Options.profiles[i].identifier, false);
		}
	}

	public static void SelectProfile(int id){
		if(Options.SessionInfo.profileLoaded && Options.SessionInfo.currentProfile.exists){
			Options.SessionInfo.currentProfile.Save();
		}
		
		if(Options.profiles[id] == null){
			Debug.LogError("Profiles not loaded.");
		}
		
		// Slots are rebuilt from storage, so the profile saved above is read back fresh.
		LoadProfiles();
		Debug.Log("Selecting profile "+Options.profiles[id].name);
		Options.SessionInfo.currentProfile = Options.profiles[id];
		PreferenceSaver.Load(ref Options.SessionInfo.currentProfile, Options.SessionInfo.currentProfile.identifier, false);
		Options.SessionInfo.profileLoaded = true;
		OptionsScript.main.Initialize();
	}
	
	public static void SelectDummyProfile(){
		if(Options.SessionInfo.profileLoaded && Options.SessionInfo.currentProfile.exists){
			// Switching to the dummy is refused while an existing profile is active.
			throw new Exception();
		}
		
		Options.SessionInfo.currentProfile = Profile.CreateDummy();
		Options.SessionInfo.profileLoaded = true;
		OptionsScript.main.Initialize();
	}
	
	public static void Save() {
		PreferenceSaver.Save(Options.main, "", true);
		Profile current = GetCurrentProfile();
		if(current.exists) {
			current.Save();
		}
	}
	
	public static void UserSelectProfile(int id) {
		Save();
		Options.SessionInfo.profileSelected = true;
		Options.SessionInfo.selectedProfileID = id;
		SelectProfile(id);
		// These session fields are static, so they outlive the scene load, and
		// ProfileButtonManager reads them to highlight the chosen button.
		Application.LoadLevel("menu new");
	}
}
