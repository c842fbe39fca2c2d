/*
 * Drives one profile slot button. Clicking an empty slot starts name entry: the manager focuses
 * this button, Update appends typed characters each frame, and Return or Escape ends the edit. A
 * confirmed name replaces the slot with a fresh saved profile and selects it, which loads the menu
 * scene, while clicking a filled slot selects its profile directly. UpdateTextFields redraws the
 * labels, icons, colour and progress bar after each state change.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;

public class ProfileButtonScript : MenuClickableBase {
	/// <summary>
	/// Used in the levels text and as the per-type maximum when weighting medals for the progress
	/// bar.
	/// </summary>
	public const int TotalLevels = 21;
	public const int MaxLength = 16;
	/// <summary>
	/// The progress bar's x scale when every level has every medal.
	/// </summary>
	private const float _ProgressMaxScale = 0.07159375f;

	public TextMesh createNewProfile;
	
	public TextMesh profileName;
	
	public TextMesh levelsCompleted;
	
	public Renderer deleteIcon;
	
	public Renderer[] otherTextures;
	
	public TextMesh[] medalCounters;
	
	public Transform progressBar;

	public string hintEditing;
	public string hintCreate;
	public string hintSubMenu;
	
	#region Functions

	internal int profileId;
	
	public ProfileButtonManager manager {
		get {
			return Manager.profileButtonManager;
		}
	}

	private Profile _profile;

	private bool _writingName = false;
	
	/// <summary>
	/// Matches any character that is neither a word character nor whitespace, and input containing
	/// one is dropped whole.
	/// </summary>
	private readonly Regex _pattern = new Regex(@"[^\w\s]");
	
	private bool _buttonActive = true;
	private bool _buttonHighlighted = true;
	
	private string _cursor = "|";
	
	private readonly string _levelCompletedText = L.Get("Levels completed:", "menu new - ProfileButton");
	
	public void Start() {
		// Loads the slots before this button reads its own; profileId was set earlier by the
		// manager's Awake.
		Manager.optionsManager.Start();
		if(IsValidIndex()) {
			_profile = Options.profiles[profileId];
		}
		else {
			Debug.LogError("Not a valid id: "+profileId);
		}
		UpdateTextFields();
	}

	public void Update() { 
		if(_buttonActive && _writingName) {
			if(Input.anyKeyDown) {
  				// The name with the input appended may not pass MaxLength.
  				if(_profile.name.Length + Input.inputString.Length <= MaxLength && !_pattern.IsMatch(Input.inputString)) { 					
  					// With MaxLength 16, a 15-character name accepts one more character, while a
  					// 16-character name accepts none.
  					_profile.name += Input.inputString;
					AudioSource.PlayClipAtPoint(SoundManagerOptions.main.chalkWrite, transform.position);
					
					UpdateTextFields();	
				}
	  			if(Input.GetKey(KeyCode.Backspace)) {
	 				// Max keeps the length non-negative, so Backspace on an empty name leaves it
	 				// empty.
	 				_profile.name = _profile.name.Substring(0, Mathf.Max(_profile.name.Length-1, 0));
	  				UpdateTextFields();
	  			}
	  			if(Input.GetKey(KeyCode.Escape)) {
	  				CancelEdit();
	  			}
	  			if(Input.GetKey(KeyCode.Return)) {
	  				_profile.name = _profile.name.Trim();
	 				// Names of one character or fewer after trimming are discarded through
	 				// CancelEdit.
	 				if(_profile.name.Length > 1) {
		 				FinishEdit();
		  			}
				 	else {
						CancelEdit();
				 	}
				}
			}
		}	
	}
	
	private void FinishEdit() {
		_writingName = false;
		string name = _profile.name;
		// The fresh Profile for this slot keeps only the typed name and gets a random campaign
		// seed from 0 to 9999.
		_profile = new Profile(profileId);
		_profile.name = name;
		_profile.campaignSeed = UnityEngine.Random.Range(0, 10000);
		_profile.exists = true;
		_profile.Save();
		manager.StopFocus();
		StopCoroutine("BlinkCursor");
		HintBoxScript.main.SetPermanentText(hintTitle, hintSubMenu);
		HintBoxScript.main.RestorePermanent();
		
		OptionsManager.UserSelectProfile(profileId);
	}
	
	private void CancelEdit() {
		_writingName = false;
		
		// Undoes the exists flag set when editing began and saves the slot as empty.
		_profile.DeleteProfile();
		_profile.Save();
		manager.HighlightProfile(null);
		manager.StopFocus();
		StopCoroutine("BlinkCursor");
		UpdateTextFields();
		HintBoxScript.main.SetPermanentText(hintTitle, hintSubMenu);
		HintBoxScript.main.RestorePermanent();
	}
	
	public void OnMouseEnter() {
		if(!MayClick()) {
			return;
		}
		
		if(!_buttonActive || _writingName) {
			return;
		}
		
		manager.HighlightProfile(this);
		
		if(!_profile.exists) {
			HintBoxScript.main.SetTempText(hintTitle, hintCreate);
		}
		else {
			HintBoxScript.main.SetTempText(hintTitle, hintText);
		}
	}
	
	public void OnMouseExit() {
		if (!MayClick()){
			return;
		}
		
		if(!_buttonActive || _writingName) {
			return;
		}
		
		// Stay highlighted if selected profile
		if(OptionsManager.GetCurrentProfile().id == profileId) {
			return;
		}
			
		// Reached only for buttons other than the current profile's; the dummy profile's id -1
		// matches none, so in that case the button unhighlights.
		manager.HighlightProfile(null);
		HintBoxScript.main.RestorePermanent();
	}
	
	public void OnMouseDown() {
		if (!MayClick()){
			return;
		}
		
		if(_buttonActive && !_writingName) {
			if(!_profile.exists){
				manager.HighlightProfile(this);
				_writingName = true;
				// Locks the other buttons until FinishEdit or CancelEdit calls StopFocus.
				manager.FocusOn(profileId);
				
				StartCoroutine("BlinkCursor");
				
				HintBoxScript.main.SetPermanentText(hintTitle, hintEditing);
				HintBoxScript.main.RestorePermanent();
				
				
				// The slot is marked as existing and saved at once, so UpdateTextFields shows the
				// name field while typing; CancelEdit reverts this.
				_profile.exists = true;
				_profile.Save();
				
			}
			else{
				manager.HighlightProfile(this);
		 		OptionsManager.UserSelectProfile(profileId);
			}
			
		 	UpdateTextFields();
		}
	}
	
	public void DeleteProfile() {
		// Does nothing while the button is inactive, so callers must reactivate it first. Clearing
		// the session profile stops the deleted profile from staying current.
		if(_buttonActive){
			Options.SessionInfo.currentProfile = null;
			Options.SessionInfo.profileLoaded = false;
			HintBoxScript.main.showBackButton = false;
			
			_profile.DeleteProfile();
			_profile.Save();
			manager.HighlightProfile(null);
			UpdateTextFields();	
		}
	}

	public void SetButtonActive(bool value) {
		_buttonActive = value;
	}
	
	public void SetButtonHighlighted(bool value) {
		_buttonHighlighted = value;
		// The manager's Awake highlights buttons before their Start has assigned _profile, so the
		// redraw waits until then.
		if(_profile != null) {
			UpdateTextFields();
		}
	}

	public bool IsButtonActive() {
		return _buttonActive;
	}
	
	/// <summary>
	/// Toggles the cursor every half second until StopCoroutine stops it by name, which works only
	/// because OnMouseDown starts it by name.
	/// </summary>
	protected IEnumerator BlinkCursor() {
		float interval = 0.5f;
		while(true) {
			_cursor = "|";
			UpdateTextFields();
			
			float end = Time.time + interval;
			while(Time.time < end) {
				yield return null;
			}
			
			_cursor = "";
			UpdateTextFields();
			
			end = Time.time + interval;
			while(Time.time < end) {
				yield return null;
			}
		}
	}
	#endregion
	
	#region Visual
	private bool IsValidIndex() {
		return profileId < Options.profiles.GetLength(0) && profileId >= 0;
	}

	private void UpdateTextFields() {
		if(IsValidIndex()) {
			UpdateColor();
				
			if(_profile.exists) {
				createNewProfile.renderer.enabled = false;
				profileName.renderer.enabled = true;
				levelsCompleted.renderer.enabled = true;
				foreach(Renderer r in otherTextures) {
					r.enabled = true;
				}
				foreach(TextMesh t in medalCounters) {
					t.renderer.enabled = true;
				}
				if(_writingName) {
					profileName.text = _profile.name+_cursor;
				}
				else {
					profileName.text = _profile.name;
					// The delete icon is switched on only outside name entry.
					deleteIcon.renderer.enabled = true;
				}
				levelsCompleted.text = _levelCompletedText+" "+_profile.GetNumLevelsCompleted()+"/"+ TotalLevels;
				
				float numMedals = 0;
				float totalMedals = 0;
				for(int i=0; i<medalCounters.Length; i++) {
					TextMesh medalCounter = medalCounters[i];
					medalCounter.text = "x "+_profile.medals[i];
					// Medal type i weighs i+2, so with four counters the total is 21*(2+3+4+5) =
					// 294, and medals {3,1,0,0} fill 9/294 of the bar. medalCounters must not
					// outnumber the four medal slots.
					numMedals += _profile.medals[i]*(i+2);
					totalMedals += TotalLevels*(i+2);
				}
				
				Vector3 scale = progressBar.localScale;
				scale.x =(_ProgressMaxScale/totalMedals)*numMedals;
				progressBar.localScale = scale;
				
			}
			else {
				createNewProfile.renderer.enabled = true;
				profileName.renderer.enabled = false;
				levelsCompleted.renderer.enabled = false;
				deleteIcon.renderer.enabled = false;
				foreach(Renderer r in otherTextures) {
					r.enabled = false;
				}
				foreach(TextMesh t in medalCounters) {
					t.renderer.enabled = false;
				}
			}
			
		}
		else {
			profileName.text = "WRONG INDEX";
			createNewProfile.text = "WRONG INDEX";
		}
	}
	
	private void UpdateColor() {
		Color targetColor = 
			_buttonHighlighted ? Color.white : Color.gray;
			
		// Only createNewProfile's colour is compared, because all the listed renderers are set
		// together.
		if(createNewProfile.renderer.material.color != targetColor) {
			createNewProfile.renderer.material.color = targetColor;
			profileName.renderer.material.color = targetColor;
			levelsCompleted.renderer.material.color = targetColor;
			deleteIcon.renderer.material.color = targetColor;
			foreach(TextMesh t in medalCounters) {
				t.renderer.material.color = targetColor;
			}
		}
	}
	#endregion
}
