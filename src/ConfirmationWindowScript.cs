/*
 * Confirmation dialog. Show binds both buttons to this window with their callbacks and activates
 * its whole hierarchy, and Hide deactivates it again.
 */
using UnityEngine;

public class ConfirmationWindowScript : MonoBehaviour {
	public GUIText text;
	public GenericButtonScript accept;
	public GenericButtonScript cancel;
	
	public string textString {
		get {
			return this.text.text;
		}
		set {
			this.text.text = value;
		}
	}
	
	public void Show(Event.GenericAction acceptCallback, Event.GenericAction cancelCallback) {
		// Set owner before any click, because a button hides its owner before it runs the
		// callback.
		this.accept.owner = this;
		this.accept.callback = acceptCallback;
		this.cancel.owner = this;
		this.cancel.callback = cancelCallback;
		
		this.gameObject.SetActiveRecursively(true);
	}
	
	public void Hide() {
		this.gameObject.SetActiveRecursively(false);
	}
}
