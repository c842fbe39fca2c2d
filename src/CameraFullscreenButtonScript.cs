/*
 * Each instance sets the manager's pending fullscreen flag to its own changeTo value when clicked.
 * It shows the mode by posing a frozen animation clip at its start (windowed) or end (fullscreen).
 */
using UnityEngine;

public class CameraFullscreenButtonScript : MenuClickableBase {
	public CameraOptionsManager manager;
	public Animation animation;
	public AnimationClip linkedAnimation;
	private AnimationState _myState;
	
	public enum FullscreenState { Fullscreen, Windowed }
	public FullscreenState changeTo;
                            
	public void Awake() {
		_myState = animation[linkedAnimation.name];
		_myState.blendMode = AnimationBlendMode.Blend;
		_myState.enabled = true;
		_myState.weight = 1;
		// Speed 0 keeps the clip from advancing, so normalizedTime alone picks the pose: 0 for
		// windowed, 1 for fullscreen.
		_myState.speed = 0;
		_myState.wrapMode = WrapMode.Once;  
	}          	
	
	public void Start() {
		_myState.normalizedTime = Options.main.fullscreen ? 1 : 0; 
	}
	
	public void OnMouseDown() {
		if (!MayClick()) { return; }
		manager.tempFullscreen = changeTo == FullscreenState.Fullscreen;
		_myState.normalizedTime = manager.tempFullscreen ? 1 : 0; 
		AudioSource.PlayClipAtPoint(SoundManagerOptions.main.buttonPress, transform.position);
		// Heavy makes SaveToOptions also store resolution and fullscreen, and it makes
		// requireApply true.
		manager.SetDirty(CameraOptionsManager.DirtyLevel.Heavy);
	}
}
