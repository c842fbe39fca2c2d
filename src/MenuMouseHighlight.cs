/*
 * Highlights a menu object while the mouse is over its collider. On enter, it waits until no mouse
 * button is held and MayClick allows it, then turns outlines gold, enables extra renderers,
 * brightens GUI textures and shows the hint text. On exit, it undoes all of this and restores the
 * permanent hint. The _over and _dragged flags are shared across the mouse callbacks. In Drag
 * mode, the turn-off on exit waits for OnMouseUp to clear _dragged.
 */
using UnityEngine;
using Debug=UnityEngine.Debug;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Menu/MouseOver Highlight")]
public class MenuMouseHighlight : MenuClickableBase
{
	public enum HighlightType { Drag, Click }
	public HighlightType type = HighlightType.Click;
	public Renderer[] highlightables;
	public Renderer[] highlightablesEnable;
	public GUITexture[] highlightGUIs;
	public bool turnOffOnClick = true;

	private bool _dragged = false;
	private bool _over = false;

	public IEnumerator OnMouseEnter()
	{
		if (!Application.isPlaying)
			yield break;

		_over = true;

		if (_dragged)
			StopCoroutine("OnMouseExit");

		// Holding any of the three buttons delays the highlight, so a press that started elsewhere
		// does not light this object.
		while (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
			yield return null;

		if (!MayClick())
			yield break;

		TurnOn();
	}

	public IEnumerator OnMouseExit()
	{
		if (!Application.isPlaying)
			yield break;

		_over = false;

		StopCoroutine("OnMouseEnter");

		// In Drag mode the highlight stays on until the drag is released, even after the pointer
		// has left.
		if (type == HighlightType.Drag)
		{
			while (_dragged)
				yield return null;
		}

		TurnOff();
	}

	public void OnMouseDrag()
	{
		_dragged = true;
	}

	public IEnumerator OnMouseUp()
	{
		_dragged = false;

		// A release away from the object leaves the highlight as it is.
		if (!_over)
			yield break;

		if (type == HighlightType.Drag)
			StopCoroutine("OnMouseEnter");

		// Only Click mode turns off on release, and only when turnOffOnClick is set; the pointer
		// must still be over the object.
		if (turnOffOnClick && type == HighlightType.Click)
			TurnOff();
	}

	private void TurnOff()
	{
		foreach (Renderer r in highlightables)
		{
			r.material.SetColor("_OutlineColor", Color.black);
		}
		foreach (Renderer r in highlightablesEnable)
		{
			r.enabled = false;
		}
		foreach (GUITexture gui in highlightGUIs)
		{
			// Resting state is mid grey at half alpha; TurnOn raises the grey to 0.75.
			gui.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		}

		if (HintBoxScript.main != null)
			HintBoxScript.main.RestorePermanent();
	}

	private void TurnOn()
	{
		foreach (Renderer r in highlightables)
		{
			// Gold, in the 0–1 components that Color takes.
			r.material.SetColor("_OutlineColor", new Color(1f, 215f / 255f, 0f));
		}
		foreach (Renderer r in highlightablesEnable)
		{
			r.enabled = true;
		}
		foreach (GUITexture gui in highlightGUIs)
		{
			gui.color = new Color(0.75f, 0.75f, 0.75f, 0.5f);
		}

		if (HintBoxScript.main != null)
			HintBoxScript.main.SetTempText(hintTitle, hintText);
	}
}
