/*
 * Coordinates the profile buttons. Awake numbers them in array order and restores the highlight of
 * a previously selected profile. FocusOn lets one button take input while the others ignore it,
 * and StopFocus reactivates them all.
 */
using UnityEngine;

public class ProfileButtonManager : Manager {
	public ProfileButtonScript[] ProfileButtons;
	
	private State _state = State.AllActive;
	public enum State {NoneActive, AllActive, OneActive}
	
	public override void Awake() {
		base.Awake();
		int index = 0;
		foreach(ProfileButtonScript button in ProfileButtons) {
			button.profileId = index++;
		}
		
		if(Options.SessionInfo.profileSelected) {
			// SessionInfo is static, so a choice made before this scene loaded still applies here.
			HighlightProfile(ProfileButtons[Options.SessionInfo.selectedProfileID]);
		}
		else {
			HighlightProfile(null);
		}
	}
	
	public void FocusOn(int id) {
		_state = State.OneActive;
		for(int i=0; i<ProfileButtons.Length; i++) {
			ProfileButtons[i].SetButtonActive(i==id);
		}
	}
	
	public void StopFocus() {
		_state = State.AllActive;
		UpdateButtons();
	}
	
	private void UpdateButtons() {
		foreach(ProfileButtonScript script in ProfileButtons) {
			script.SetButtonActive(_state == State.AllActive);
		}
	}
	
	public void DeselectProfiles() {
		Options.SessionInfo.profileLoaded = false;
		// Clearing both fields together makes the next GetCurrentProfile fall back to a dummy
		// profile.
		Options.SessionInfo.currentProfile = null;
	}
	
	#region Highlight Profiles
	public void HighlightProfile(ProfileButtonScript button) {
		foreach(ProfileButtonScript script in ProfileButtons) {
			script.SetButtonHighlighted(script == button);
		}
	}
	#endregion Highlight Profiles
}
