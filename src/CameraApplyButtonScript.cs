/*
 * On an allowed click, plays the press sound and asks the manager to apply pending settings.
 */
using UnityEngine;

public class CameraApplyButtonScript : MenuClickableBase {
	public CameraOptionsManager manager;
	
	public void OnMouseDown() {
		if (!MayClick()) { return; }
		AudioSource.PlayClipAtPoint(SoundManagerOptions.main.buttonPress, transform.position);
		manager.Apply();
	}
}
