/*
 * Acts as the delete icon on a profile button. Hovering highlights the parent button, and clicking
 * locks every button and opens a confirmation window. Accepting deletes the parent's profile, and
 * either answer hides the window and unlocks the buttons.
 */
using UnityEngine;

public class DeleteProfileScript : MenuClickableBase {

	public ConfirmationWindowScript confirmWindow;
	
	private ProfileButtonScript _parent;
	
	public ProfileButtonManager manager {
		get {
			return Manager.profileButtonManager;
		}
	}
	
	public void Start() {
		_parent = transform.parent.GetComponent<ProfileButtonScript>();
	}

	public void OnMouseEnter() {
		if(!MayClick() || !_parent.IsButtonActive() || !renderer.enabled) {
			return;
		}
		manager.HighlightProfile(_parent);
		HintBoxScript.main.SetTempText(hintTitle, this.hintText);
	}
	
	public void OnMouseExit() {
		if(!MayClick() || !_parent.IsButtonActive() || !renderer.enabled) {
			return;
		}
		manager.HighlightProfile(null);
		
		HintBoxScript.main.RestorePermanent();
	}
	
	public void OnMouseDown() {
		if(!MayClick() || !_parent.IsButtonActive() || !renderer.enabled) {
			return;
		}
		
		_parent.manager.FocusOn(_parent.profileId);
		// FocusOn leaves only the parent active, so switching it off too makes every button, and
		// this icon's own handlers, ignore input while the window is open.
		_parent.SetButtonActive(false);
		
		
		confirmWindow.Show(AcceptPressed, CancelPressed);
	}

	public virtual void AcceptPressed() {
		// Reactivate first, because the parent's DeleteProfile does nothing while its button is
		// inactive.
		_parent.SetButtonActive(true);
		
		_parent.DeleteProfile();
		confirmWindow.Hide();
		_parent.manager.StopFocus();
	}
	
	public virtual void CancelPressed() {
		_parent.SetButtonActive(true);
		confirmWindow.Hide();	
		_parent.manager.StopFocus();
	}
}
