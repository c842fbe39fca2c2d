using UnityEngine;

/// <summary>
/// A button on a journal page: lit while the mouse is on it, with a click sound.
/// </summary>
public abstract class JournalVisualButton : MonoBehaviour
{
	public virtual void OnMouseEnter()
	{
		ShowSelected();
	}

	public virtual void OnMouseExit()
	{
		ShowUnselected();
	}

	public virtual void OnMouseUp()
	{
		ClickSound();
	}

	protected void ClickSound()
	{
		AudioSource.PlayClipAtPoint(SoundManagerOptions.main.buttonPress, transform.position);
	}

	protected void ShowSelected()
	{
		renderer.material.color = Color.white;
	}

	protected void ShowUnselected()
	{
		renderer.material.color = Color.gray;
	}
}
