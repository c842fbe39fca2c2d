/*
 * Draws a software cursor by moving this object's GUITexture and GUIText to the mouse position
 * plus an offset, after hiding the system cursor. The elements are disabled while the cursor is
 * hidden, or while idle for two seconds if hideWhenInactive is set. They reappear only when the
 * mouse moves.
 */
using UnityEngine;

public class Cursor : MonoBehaviour {
	private const int _Delay = 2;

	internal static Cursor main;
	
	public int offsetX;
	public int offsetY;
	public bool hideWhenInactive;
	private float _lastPositionX, _lastPositionY, _lastMoved;
	private bool _hidden;
	private GUITexture _guiTexture;
	private GUIText _guiText;
	
	public void Awake() {
		main = this;
		_hidden = false;
		_guiTexture = guiTexture;
		_guiText = guiText;
		Screen.showCursor = false;
		// Starting two seconds back makes an idle-hiding cursor begin hidden.
		_lastMoved = Time.realtimeSinceStartup - _Delay;
	}
	
	public void Update() {
		// Grouping is (hideWhenInactive and idle) or hidden, so a hidden cursor is always
		// disabled.
		if (hideWhenInactive  &&  (Time.realtimeSinceStartup > _lastMoved + _Delay)  ||  _hidden) {
			if (_guiTexture) { _guiTexture.enabled = false; }
			if (_guiText) { _guiText.enabled = false; }
		}
		
		// An unmoved mouse returns here, so the elements stay disabled until it moves.
		if (_lastPositionX == Input.mousePosition.x) {
			if (_lastPositionY == Input.mousePosition.y) { return; }
		}
		// A hidden cursor is never re-enabled by movement.
		if (_hidden) { return; }
		_lastPositionX = Input.mousePosition.x;
		_lastPositionY = Input.mousePosition.y;
		_lastMoved = Time.realtimeSinceStartup;

		Rect pos;
		Vector2 pixelOffset;
		if (_guiTexture != null) {
			_guiTexture.enabled = true;
			pos = _guiTexture.pixelInset;
			pos.x = Input.mousePosition.x + offsetX;
			pos.y = Input.mousePosition.y + offsetY;
			_guiTexture.pixelInset = pos;
		}
		if (_guiText != null) {
			_guiText.enabled = true;
			pixelOffset = _guiText.pixelOffset;
			pixelOffset.x = Input.mousePosition.x + offsetX;
			pixelOffset.y = Input.mousePosition.y + offsetY;
			_guiText.pixelOffset = pixelOffset;
		}
	}
	
	public static void Hide() {
		// Affects every Cursor instance, not just main.
		foreach (var cursor in FindObjectsOfType(typeof(Cursor))) { ((Cursor)cursor)._hidden = true; }
	}

	public static void Show() {
		foreach (var cursor in FindObjectsOfType(typeof(Cursor))) { ((Cursor)cursor)._hidden = false; }
	}
}
