/*
 * Holds pending quality, resolution and fullscreen values that menu controls edit, and tracks how
 * far they differ from the saved Options with a dirty level that only rises until it is saved or
 * reverted. On non-Mac platforms, Apply changes the screen at once and shows a confirmation with a
 * countdown. Accepting saves the values; rejecting it or letting it time out restores the saved
 * Options. On Mac, quality-only changes apply directly, while resolution changes go through a
 * restart prompt and are applied on quit.
 */
using System.Collections;
using UnityEngine;

public class CameraOptionsManager : Manager {
	public MenuKnob qualityKnob;
	
	public ConfirmationWindowScript confirmApply;
	public ConfirmationWindowScript confirmDiscard;
	public ConfirmationWindowScript confirmRestart;
	internal string confirmApplyOriginalText;

	internal int tempQuality;
	internal int tempWidth;
	internal int tempHeight;
	internal bool tempFullscreen;
	
	/// <summary>
	/// Order matters: Simple and above save quality, Heavy also saves resolution and fullscreen,
	/// and Medium or higher means Apply has work to do.
	/// </summary>
	public enum DirtyLevel { None, Simple, Medium, Heavy }
	private DirtyLevel _dirty;
	private bool _applyOnQuit;

	/// <summary>Returns true if an operation is pending.
	/// We simply mark all dirty operations as "requiring apply" rather than having different conditions.</summary>
	public bool requireApply { get { return _dirty >= DirtyLevel.Medium; } }
	
	public static bool isMac	{
		get {
			return 
			Application.platform == RuntimePlatform.OSXDashboardPlayer || 
			Application.platform == RuntimePlatform.OSXPlayer || 
			Application.platform == RuntimePlatform.OSXWebPlayer || 
			Application.platform == RuntimePlatform.OSXEditor;
		}
	}
	
	public void Awake() { 
		base.Awake();
		qualityKnob.Changed += OnQualityChanged;
		// Quality 0..5 maps to knob 0..1, so saved quality 4 gives 0.8.
		qualityKnob.percent = Options.main.quality *1.0f/5.0f;
		confirmApplyOriginalText = confirmApply.textString;
		
		// On non-Mac platforms, saved options (or first-run defaults) are loaded into the pending
		// values and applied at startup.
		if (!isMac) {
			RevertToOptions();
			ApplySettings();
		}
	}
	
	/// <summary>
	/// On Mac, Awake skips RevertToOptions, so this is where the pending values first take the
	/// saved ones.
	/// </summary>
	public void Start() { 
		tempFullscreen = Options.main.fullscreen;
		tempHeight = Options.main.resolutionHeight;
		tempWidth = Options.main.resolutionWidth;
		tempQuality = Options.main.quality;
	}
	
	public void OnApplicationQuit() {
		if (_applyOnQuit) { ApplySettings(); }
	}
	
	/// <param name="value">A percent in [0, 1]</param>
	private void OnQualityChanged(float value) {
		// Truncates: 0.8 gives 4, 0.99 also gives 4, and only 1.0 reaches 5.
		tempQuality = (int)(value * 5);
		SetDirty(DirtyLevel.Simple);
		
		if (isMac) {
			// On Mac a quality change must wait for Apply, so it is raised to Medium.
			SetDirty(DirtyLevel.Medium);
		} else {
			SetDirty(DirtyLevel.Simple);
			// instant change for testing
			QualitySettings.currentLevel = (QualityLevel)tempQuality;
			Camera.main.GetComponent<SSAOEffect>().enabled = (tempQuality == 5);
		}

		// Quality is written to Options at once, so both ApplySettings and UnapplySettings use the
		// new level.
		Options.main.quality = tempQuality;
		
	}
	
	/// <summary>
	/// Only raises the level; SaveToOptions and RevertToOptions are what reset it to None.
	/// </summary>
	public void SetDirty(DirtyLevel level) {
		if (level > _dirty) {
			_dirty = level;
		}
	}
	
	public void Apply() {
		// None or Simple returns here, so a quality-only change on non-Mac never opens the
		// confirmation.
		if (!requireApply) { return; }
		if (isMac) {
			// Medium on Mac means a quality change only; Heavy opens the restart dialog, where
			// both buttons call RestartAkk.
			if (_dirty == DirtyLevel.Medium) {
				QualitySettings.currentLevel = (QualityLevel)Options.main.quality;
				Camera.main.GetComponent<SSAOEffect>().enabled = (Options.main.quality == 5);
			} else {
				// Setting only Medium can kill the camera AA. We've got to restart for that...
				confirmRestart.Show(RestartAkk, RestartAkk); }
			SaveToOptions();
		} else {
			ApplySettings();
			confirmApply.Show(AcceptSettings, RevertSettings);
			// Started by name so AcceptSettings and RevertSettings can stop it with
			// StopCoroutine(string).
			StartCoroutine("ApplySequence");
		}
	}
	
	public void RestartAkk() {
		SaveToOptions();
		// OnApplicationQuit then applies the saved resolution as the game exits.
		_applyOnQuit = true;
		AcceptSettings();
	}
	
	public bool MayDiscard() { return !requireApply; }
	private bool? _mayDiscard;
	/// <summary>
	/// The caller yields on this; _mayDiscard stays null until one of the dialog callbacks sets it.
	/// </summary>
	public IEnumerator AskDiscardSequence() {
		_mayDiscard = null;
		confirmDiscard.Show(AcceptDiscard, CancelDiscard);
		while (_mayDiscard == null) {
			yield return null;
		}
		if (_mayDiscard == true) { RevertToOptions(); }
	}
	private void AcceptDiscard() { _mayDiscard = true; }
	private void CancelDiscard() { _mayDiscard = false; }
	
	protected IEnumerator ApplySequence() {
		// Counts from 15 down to 0 inclusive, which is 16 one-second steps before the settings
		// revert.
		int timer = 15;
		while (timer >= 0) {
			confirmApply.textString = confirmApplyOriginalText + " (" + timer + ")";			
			float duration = 1;  
			float stopTime = Time.time + duration;  
			
			while (Time.time < stopTime) {  
				yield return null;  
			}  
			timer--;
		}
		confirmApply.Hide();
		UnapplySettings();
	}
	
	public void AcceptSettings() {
		StopCoroutine("ApplySequence");
		SaveToOptions();
	}
	
	public void RevertSettings() {
		StopCoroutine("ApplySequence");
		UnapplySettings();
	}
	
	// Sometimes I don't feel like having a clean method name
	private void ApplySettings() {
		// Quality comes from Options, which OnQualityChanged keeps equal to tempQuality.
		StartCoroutine(SetResolution(tempWidth, tempHeight, tempFullscreen, (QualityLevel)Options.main.quality));
		Camera.main.GetComponent<SSAOEffect>().enabled = (Options.main.quality == 5);
	}
	
	private static IEnumerator SetResolution(int width, int height, bool fullscreen, QualityLevel quality) {
		// Requests below 800x600 are raised; for example, 640x480 becomes 800x600.
		width = Mathf.Max(width, 800);
		height = Mathf.Max(height, 600);
		Screen.SetResolution(width, height, fullscreen);
		// The quality level is set one frame after the resolution change.
		yield return null;
		QualitySettings.currentLevel = quality;
	}
	
	// Sometimes I don't feel like having a clean method name
	private void UnapplySettings() {
		StartCoroutine(SetResolution(Options.main.resolutionWidth, Options.main.resolutionHeight, Options.main.fullscreen, (QualityLevel)Options.main.quality));
		Camera.main.GetComponent<SSAOEffect>().enabled = (Options.main.quality == 5);
	}
	
	public void SaveToOptions() {
		// With nothing pending, nothing is written.
		if (_dirty == DirtyLevel.None) { return; }
		if (_dirty >= DirtyLevel.Simple) {
			Options.main.quality = tempQuality;
		}
		if (_dirty >= DirtyLevel.Heavy) {
			Options.main.resolutionWidth = tempWidth;
			Options.main.resolutionHeight = tempHeight;
			Options.main.fullscreen = tempFullscreen;
		}
		PreferenceSaver.Save(Options.main, "", true);
		_dirty = DirtyLevel.None;
	}
	
	public void RevertToOptions() {
		// On first run, defaults of quality 4 and 1024x768 windowed are saved and marked as
		// initialized.
		if (!Options.main.initialized) {
			Options.main.quality = 4; 
			Options.main.resolutionWidth = 1024;
			Options.main.resolutionHeight = 768; 
			Options.main.fullscreen = false; 
			Options.main.initialized = true;
			PreferenceSaver.Save(Options.main, "", true);
		}
		tempQuality = Options.main.quality;
		tempWidth = Options.main.resolutionWidth;
		tempHeight = Options.main.resolutionHeight;
		tempFullscreen = Options.main.fullscreen;
		// Any pending edits are discarded because the dirty level is cleared.
		_dirty = DirtyLevel.None;
	}
}
