/*
 * Dialog button. When enabled and clicked, it plays a click sound, hides its owning window and
 * then runs its callback. Hovering lightens its texture.
 */
using UnityEngine;

public class GenericButtonScript : MonoBehaviour {
	public bool enabled = true;
	
	internal ConfirmationWindowScript owner;
	internal Event.GenericAction callback;
	
	public void OnMouseUp(){
		if (!enabled) {
			return;
		}
		
		AudioSource.PlayClipAtPoint(
			SoundManagerOptions.main.dialogClick,
			Camera.main.transform.position
		);
		// Because the window is hidden first, a callback that shows a window again leaves it
		// visible.
		this.owner.Hide();
		this.callback();
	}
	
	public void OnMouseOver() {
		if (this.guiTexture) {
			this.guiTexture.color = new Color(0.75f, 0.75f, 0.75f, 0.5f);
		}
	}
	
	public void OnMouseExit() {
		if (this.guiTexture) {
			this.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}
	}
}
