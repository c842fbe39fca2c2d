/*
 * Steps through the screen's supported resolutions, skipping any smaller than 800x600, and shows
 * the chosen one in a label. When a click lands on a resolution other than the current screen
 * size, it stores it in the manager's pending width and height and marks a Heavy change.
 */
using UnityEngine;

public class CameraResolutionButtonScript : MenuClickableBase {
	private const int _MinWidth = 800;
	private const int _MinHeight = 600;
	
	public TextMesh resolutionText;

	public enum ResolutionChange { Lower, Higher }
	public ResolutionChange changeTo;
	public CameraOptionsManager manager;
	
	/// <summary>
	/// Static, so Lower and Higher buttons share one position in the resolution list.
	/// </summary>
	private static int _currentIndex = -1;
	private int _minResolutionIndex = -1;
	
	// Use this for initialization
	public void Start() {
		// A saved size below 800x600 is shown as 800x600, matching the clamp in SetResolution.
		if (Options.main.resolutionWidth < _MinWidth || Options.main.resolutionHeight < _MinHeight) { 
			resolutionText.text = _MinWidth + "x" + _MinHeight;
		} else {
			resolutionText.text = Options.main.resolutionWidth + "x" + Options.main.resolutionHeight;
		}
		
		for (int i = 0; i < Screen.resolutions.Length; i++) {
			var res = Screen.resolutions[i];
			// Records the first resolution of at least 800x600. The loop stops at the current
			// screen size, so if that comes first, the minimum stays -1 and is later treated as 0.
			if (_minResolutionIndex < 0 && res.width >= _MinWidth && res.height >= _MinHeight) {
				_minResolutionIndex = i;
			}
			if (res.width == Screen.width  &&  res.height == Screen.height) {
				_currentIndex = i; break; // No point in looping through anything else after we've found what we want
			}
		}
	}
	
	public void OnMouseDown() {
		if (!MayClick()) { return; }
		AudioSource.PlayClipAtPoint(SoundManagerOptions.main.buttonPress, transform.position);
		if (changeTo == ResolutionChange.Lower) { _currentIndex--; }
		if (changeTo == ResolutionChange.Higher) { _currentIndex++; }
		
		if (_minResolutionIndex == -1) { _minResolutionIndex = 0; }
		Resolution res;
		// Only true for an empty resolution list, in which case the label falls back to 800x600.
		if (Screen.resolutions.Length-1 < _minResolutionIndex) {
			res = new Resolution { width = _MinWidth, height = _MinHeight };
		} else {
			// For example, pressing Lower at index 0 with a minimum of 2 gives -1, which is
			// clamped to 2.
			_currentIndex = Mathf.Clamp(_currentIndex, _minResolutionIndex, Screen.resolutions.Length - 1);
			res = Screen.resolutions[_currentIndex];
		}
		resolutionText.text = res.width + "x" + res.height;
		// Picking the size already on screen leaves the manager untouched.
		if (res.width != Screen.width  ||  res.height != Screen.height) {
			manager.tempWidth = res.width;
			manager.tempHeight = res.height;
			manager.SetDirty(CameraOptionsManager.DirtyLevel.Heavy);
		}
	}
}
