/*
 * Turns a fog renderer on or off on every player move, from Grid.GetPosHidden at its position. The
 * renderer is enabled while that position is hidden. Enabling waits 0.3 seconds, while disabling
 * applies at once, through one shared coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fog : MonoBehaviour
{
	private bool _hide = true;
	private float _showTime;
	private bool _updatingVisibility;

	public Renderer renderer;
	public Position position;

	public void Start()
	{
		Player.moved.Add(PlayerMoved);
	}

	public void OnDestroy()
	{
		Player.moved.Remove(PlayerMoved);
	}

	private void PlayerMoved()
	{
		var hidden = Grid.GetPosHidden(position, false);
		SetVisibility(hidden);
	}

	public void SetVisibility(bool hide)
	{
		if (hide == _hide) return;
		_hide = hide;

		if (hide) {
			_showTime = Time.time + 0.3f;
		} else {
			_showTime = Time.time;
		}

		// A coroutine already running reads the new _showTime and _hide, so a change during its
		// wait moves its deadline and final state.
		if (! _updatingVisibility) {
			StartCoroutine(UpdateStatus());
		}
	}

	private IEnumerator UpdateStatus()
	{
		_updatingVisibility = true;
		while (Time.time < _showTime) {
			yield return null;
		}
		renderer.enabled = _hide;
		_updatingVisibility = false;
	}
}
