// Stand-in for the Unity engine's Input: keys, buttons, axes, typed text and the mouse, set by the host or a test;
// keys also press the buttons and move the axes that the game's input settings give them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		static readonly HashSet<string> _buttonsHeld = new HashSet<string>(), _buttonsDown = new HashSet<string>(), _buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		static readonly Queue<System.Action> _queue = new Queue<System.Action>();
		static readonly List<System.Action> _nextFrame = new List<System.Action>();
		static string _typed = "";
		static GameObject _mouseOver, _mousePressed;
		static bool _entered, _leaving;

		public static Vector3 mousePosition;
		public static string inputString { get; private set; } = "";

		internal static void Reset()
		{
			_held.Clear(); _down.Clear(); _up.Clear();
			_buttonsHeld.Clear(); _buttonsDown.Clear(); _buttonsUp.Clear();
			_axes.Clear(); _queue.Clear(); _nextFrame.Clear();
			_typed = inputString = "";
			_mouseOver = _mousePressed = null;
			_entered = _leaving = false;
			mousePosition = Vector3.zero;
		}

		// ---- set by the host or a test: each takes effect at the next frame -----------------------------

		/// <summary>Presses a key for one frame; it is released the frame after.</summary>
		public static void PressKey(KeyCode key) { _queue.Enqueue(() => { Down(key); _nextFrame.Add(() => Up(key)); }); }
		public static void HoldKey(KeyCode key) { _queue.Enqueue(() => Down(key)); }
		public static void ReleaseKey(KeyCode key) { _queue.Enqueue(() => Up(key)); }

		/// <summary>Presses a button of the game's input settings ("Jump", "Open", "Action") for one frame.</summary>
		public static void PressButton(string button) { _queue.Enqueue(() => { ButtonDown(button); _nextFrame.Add(() => ButtonUp(button)); }); }
		public static void HoldButton(string button) { _queue.Enqueue(() => ButtonDown(button)); }
		public static void ReleaseButton(string button) { _queue.Enqueue(() => ButtonUp(button)); }

		/// <summary>Holds an axis ("Horizontal", "Vertical") at a value until it is set again.</summary>
		public static void SetAxis(string axis, float value) { _queue.Enqueue(() => _axes[axis] = value); }

		/// <summary>Types text, one character a frame.</summary>
		public static void Type(string text) { _queue.Enqueue(() => _typed += text); }

		/// <summary>Moves the mouse over an object, presses and releases the left button on it, and moves away.</summary>
		public static void Click(GameObject target) { Drag(target, Vector2.zero, 0); }

		/// <summary>Presses the left button on an object, moves the mouse by a distance in pixels over some frames, releases it and moves away.</summary>
		public static void Drag(GameObject target, Vector2 distance, int frames)
		{
			_queue.Enqueue(() => { _mouseOver = target; mousePosition = Camera.ScreenPositionOf(target); });
			_queue.Enqueue(() => Down(KeyCode.Mouse0));
			for (int i = 0; i < frames; i++) _queue.Enqueue(() => mousePosition += (Vector3)(distance / frames));
			_queue.Enqueue(() => Up(KeyCode.Mouse0));
			_queue.Enqueue(() => _leaving = true);
		}

		/// <summary>The object that the mouse is over.</summary>
		internal static GameObject hovered { get { return _mouseOver; } }

		/// <summary>True while commands wait for their frames.</summary>
		public static bool busy { get { return _queue.Count > 0 || _nextFrame.Count > 0 || _typed.Length > 0; } }

		static void Down(KeyCode key) { _held.Add(key); _down.Add(key); }
		static void Up(KeyCode key) { if (_held.Remove(key)) _up.Add(key); }
		static void ButtonDown(string button) { _buttonsHeld.Add(button); _buttonsDown.Add(button); }
		static void ButtonUp(string button) { if (_buttonsHeld.Remove(button)) _buttonsUp.Add(button); }

		internal static void BeginFrame()
		{
			foreach (System.Action a in _nextFrame.ToArray()) a();
			_nextFrame.Clear();
			if (_queue.Count > 0) _queue.Dequeue()();
			inputString = _typed.Length > 0 ? _typed.Substring(0, 1) : "";
			if (_typed.Length > 0) _typed = _typed.Substring(1);
		}

		internal static void EndFrame()
		{
			_down.Clear(); _up.Clear(); _buttonsDown.Clear(); _buttonsUp.Clear();
		}

		/// <summary>Sends the mouse messages of this frame to the object under the mouse.</summary>
		internal static void SendMouseMessages()
		{
			GameObject over = _mouseOver;
			// An object destroyed under the mouse (a scene loaded on its click) leaves nothing to finish.
			if (over == null) { _mouseOver = null; _entered = _leaving = false; return; }
			if (!_entered) Engine.Notify(over, "OnMouseEnter", null);
			_entered = true;
			Engine.Notify(over, "OnMouseOver", null);
			if (_down.Contains(KeyCode.Mouse0)) {
				_mousePressed = over;
				Engine.Notify(over, "OnMouseDown", null);
			} else if (_held.Contains(KeyCode.Mouse0) && _mousePressed != null) {
				Engine.Notify(_mousePressed, "OnMouseDrag", null);
			}
			if (_up.Contains(KeyCode.Mouse0) && _mousePressed != null) {
				Engine.Notify(_mousePressed, "OnMouseUp", null);
				if (_mousePressed == over) Engine.Notify(over, "OnMouseUpAsButton", null);
				_mousePressed = null;
			}
			if (_leaving) {
				Engine.Notify(over, "OnMouseExit", null);
				_mouseOver = null;
				_entered = _leaving = false;
			}
		}

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetButton(string button) { return _buttonsHeld.Contains(button) || Keyed(button, _held); }
		public static bool GetButtonDown(string button) { return _buttonsDown.Contains(button) || Keyed(button, _down); }
		public static bool GetButtonUp(string button) { return _buttonsUp.Contains(button) || Keyed(button, _up); }

		public static float GetAxis(string axis)
		{
			float keys = _axisKeys.TryGetValue(axis ?? "", out var k) ? (_held.Contains(k.positive) ? 1 : 0) - (_held.Contains(k.negative) ? 1 : 0) : 0;
			return Mathf.Clamp((_axes.TryGetValue(axis ?? "", out float v) ? v : 0f) + keys, -1, 1);
		}
		public static float GetAxisRaw(string axis) { return GetAxis(axis); }
		public static bool GetMouseButton(int button) { return _held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return _down.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return _held.Count > 0 || _buttonsHeld.Count > 0 || inputString.Length > 0; } }
		public static bool anyKeyDown { get { return _down.Count > 0 || _buttonsDown.Count > 0 || inputString.Length > 0; } }

		/// <summary>The game's input settings: the keys that press each button, and each axis's negative and positive key.</summary>
		static readonly Dictionary<string, KeyCode[]> _buttonKeys = new Dictionary<string, KeyCode[]> {
			{ "Jump", new[] { KeyCode.Space, KeyCode.UpArrow } }, { "Open", new[] { KeyCode.Return, KeyCode.KeypadEnter } }, { "Action", new[] { KeyCode.LeftControl, KeyCode.RightControl } } };
		static readonly Dictionary<string, (KeyCode negative, KeyCode positive)> _axisKeys = new Dictionary<string, (KeyCode, KeyCode)> {
			{ "Horizontal", (KeyCode.LeftArrow, KeyCode.RightArrow) }, { "Vertical", (KeyCode.DownArrow, KeyCode.UpArrow) } };

		static bool Keyed(string button, HashSet<KeyCode> keys) { return _buttonKeys.TryGetValue(button ?? "", out KeyCode[] k) && k.Any(keys.Contains); }
	}
}
