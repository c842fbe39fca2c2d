using UnityEngine;

public class MenuClickableBase : MonoBehaviour {
	public string hintTitle;
	public string hintText;  
	
	/// <summary>
	/// True when the last hit test found this object's own GUI element.
	/// </summary>
	internal bool mouseOver { get { return _element == guiTexture  ||  _element == guiText; } }
	
	/// <returns>if the pointer is either not over an element (or anything) or the element in question.</returns>
	protected bool MayClick() {
		var layer = (GUILayer)Camera.main.GetComponent(typeof(GUILayer));
		_element = layer.HitTest(Input.mousePosition);
		// Nothing under the pointer means the click is allowed.
		if (!_element) { return true; }
		if (mouseOver) { return true; }
		return false;
	}
	
	private GUIElement _element = null;
}
