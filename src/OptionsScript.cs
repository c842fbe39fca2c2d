/*
 * Binds the options knobs to the current profile. Each knob's Changed event writes its value into
 * the profile and applies it to lighting or audio at once, while Initialize pushes the stored
 * profile values back into the knobs. Awake publishes the instance so that OptionsManager can
 * rerun Initialize after a profile switch.
 */
using UnityEngine;

[AddComponentMenu("Menu/Menu Controller")]
public class OptionsScript : MonoBehaviour {

	public static OptionsScript main;
	
	public MenuKnob brightness;
	public MenuKnob volumeEffects;
	public MenuKnob volumeEffects2;
	public MenuKnob volumeMusic;
	public MenuKnob volumeMusic2;
	
	public MenuKnob difficulty;

	public AudioSource musicSource;
	
	private bool _initialized = false;
	
	#region Functions

	public void Awake() {
		main = this;
	}
	
	public void Start(){
		if(_initialized) {
			return;
		}
		_initialized = true;
		
		Debug.Log(this+" initializing..", this);
		// Music then ignores AudioListener.volume, which carries the effects volume.
		musicSource.ignoreListenerVolume = true;

		brightness.Changed += SetBrightness;
		volumeEffects.Changed += SetVolumeEffects;
		// Paired knobs share one handler, so either copy writes the same profile field.
		volumeEffects2.Changed += SetVolumeEffects;
		volumeMusic.Changed += SetVolumeMusic;
		volumeMusic2.Changed += SetVolumeMusic;
		difficulty.Changed += SetDifficulty;
		Initialize();
	}
	
	public void Initialize() {
		Profile current = OptionsManager.GetCurrentProfile();
		
		brightness.SetPercent(current.brightness);
		volumeEffects.SetPercent(current.volumeEffects);
		volumeEffects2.SetPercent(current.volumeEffects);
		volumeMusic.SetPercent(current.volumeMusic);
		volumeMusic2.SetPercent(current.volumeMusic);
		// Difficulty 0 to 3 maps inversely onto the knob. Difficulty 1 gives 1 - 1/3 ≈ 0.67, and
		// SetDifficulty rounds (1 - 0.67) * 3 back to 1.
		difficulty.SetPercent(1-(current.difficulty/3f));
		
		musicSource.volume = volumeMusic.percent;
		
		RenderSettings.ambientLight = Color.grey*brightness.percent;
		AudioListener.volume = volumeEffects.percent;
		
		Debug.Log(this+" initialized.", this);
	}
	
	void SetDifficulty(float percent) {
		OptionsManager.GetCurrentProfile().difficulty = Mathf.RoundToInt((1-percent)*3);
	}
	
	void SetVolumeEffects(float percent) {
		OptionsManager.GetCurrentProfile().volumeEffects = percent;
		AudioListener.volume = percent;
	}
	
	void SetVolumeMusic(float percent) {
		OptionsManager.GetCurrentProfile().volumeMusic = percent;
		musicSource.volume = percent;
	}
	
	void SetBrightness(float percent) {
		OptionsManager.GetCurrentProfile().brightness = percent;
		RenderSettings.ambientLight = Color.grey*percent;
	}
	
	#endregion
}
