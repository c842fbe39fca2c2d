/*
 * Turns mouse drags into a value from 0 to 1, shown by scrubbing a paused animation clip, with
 * optional snapping to evenly spaced steps. A press records the start point, each drag recomputes
 * the value from the total offset, and Animate writes it to the clip and raises Changed when the
 * snapped percent moves. On release a coroutine eases the value onto its step, and Changed fires
 * there instead when changeOnRelease is set.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Menu/Knob")]

public class MenuKnob : MenuClickableBase {

	public int snappingSteps;
	public bool changeOnRelease;
	internal float percent;

	public new Animation animation;
	public AnimationClip linkedAnimation;
	public AudioClip releaseSound;
	public AudioClip changeSound;

	private float _value;
	private float _valueStart;
	private Vector3 _mouseStart;
	private Vector3 _mouseLast;

	public float scale = 1f;

	private AnimationState _myState;
	
	private float _soundDonePlaying = 0;
	
	private float _oldPercent = -1;

	private bool _initialized = false;

	public event System.Action<float> Changed;

	#region Functions
	public void Start() {
		if(_initialized) {
			return;
		}
		else {
			// Set before Initialize so that SetValue's own call back into Start returns at once;
			// this also lets SetPercent work before Unity has run Start.
			_initialized = true;
			Initialize();
			SetValue(percent);
			Animate();
		}
	}
	
	private void SetValue(float newPercent) {
		Start();
		// The value is the percent, from 0 to 1, as dragging sets it.
		_value = newPercent;
		_myState.time = _value;
		_oldPercent = newPercent;
	}
	
	private void Initialize() {
		_myState = animation[linkedAnimation.name];
		_myState.blendMode = AnimationBlendMode.Blend;
		_myState.enabled = true;
		_myState.weight = 1f;
		// Speed 0 freezes playback, so the clip's pose follows only the time that SetValue and
		// Animate write.
		_myState.speed = 0f;
		_myState.wrapMode = WrapMode.ClampForever;
	}
	
	public void OnMouseDown() {
		if(!MayClick()) {
			return;
		}
		
		StopCoroutine("SnapSequence");
		
		_mouseStart = Input.mousePosition;
		_mouseLast = Input.mousePosition;
		_valueStart = _value;
	}
	
	public void OnMouseDrag() {
		if(!MayClick()) {
			return;
		}
		
		// Dragging right or down raises the value and dragging left or up lowers it; with scale
		// 0.01, a 50-pixel move to the right adds 0.5 to the start value before clamping.
		float mouseMovement = _mouseStart.x-Input.mousePosition.x+(Input.mousePosition.y-_mouseStart.y);
		_value = Mathf.Clamp01(_valueStart-(mouseMovement*scale));
		
		Vector3 lastMovement = _mouseLast-Input.mousePosition;
		_mouseLast = Input.mousePosition;
		if(lastMovement.sqrMagnitude >= 2) {
			PlayChangeSound();
		}
					
		Animate();
	}
	
	private void Animate() {
		_myState.time = _value;
		percent = GetSnappedValue();
		
		bool hasChanged = percent != _oldPercent;
		if(hasChanged) {
			_oldPercent = percent;
			bool fireChanged = !changeOnRelease;
			if(fireChanged) {
				if(Changed != null) {
					Changed(percent);
				}
			}
		}
	}
	
	private void PlayChangeSound() {
		if(changeSound == null) {
			return;
		}
		
		// A new copy starts only after the previous clip's length has passed, so the sounds never
		// overlap.
		if(Time.time > _soundDonePlaying) {
			_soundDonePlaying = Time.time + changeSound.length;
			AudioSource.PlayClipAtPoint(changeSound, transform.position);
		}
	}
	
	public void OnMouseUp() {
		if (!MayClick()){
			return;
		}

		if(snappingSteps > 1) {
			StartCoroutine("SnapSequence");
		}
		
		if(changeOnRelease) {
			if(Changed != null) {
				Changed(percent);
			}
		}
	}
	
	IEnumerator SnapSequence() {
		float snappedValue = GetSnappedValue();
		float currentTime = Time.time;
		float animTotalTime = 0.25f;
		float end = currentTime+animTotalTime/2;
		float value = _value;
		
		if(snappedValue != _valueStart) {
			if(releaseSound) {
				AudioSource.PlayClipAtPoint(releaseSound, transform.position);
			}
		}
		
		while(Time.time < end) {
			// The weight starts at 0.125/0.25 = 0.5, so the value first jumps halfway to the step
			// and then slides the rest of the way over 0.125 seconds.
			_value = Mathf.Lerp(snappedValue, value, (end-Time.time) / animTotalTime);
			Animate();
			yield return null;
		}
		_value = snappedValue;
		Animate();
	}
	
	private float GetSnappedValue() {
		if(snappingSteps < 2) {
			return _value;
		}
		else {
			int intervals = snappingSteps-1;
			// With 5 steps there are 4 intervals, so 0.6 becomes Round(2.4)/4 = 0.5.
			return	Mathf.Round(_value*intervals)/intervals;
		}
	}
	
	public void SetPercent(float percent){
		SetValue(percent);
		Animate();
	}

	#endregion
	
}
