using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts one journal page on the book: what is under it is seen only while its page is open.
/// </summary>
public class JournalRenderTarget : MonoBehaviour
{
	internal int pageNumber;

	private bool _shown = true;
	private readonly List<Renderer> _hidden = new List<Renderer>();

	/// <summary>
	/// Takes the page's number; the page stays closed until the journal opens it.
	/// </summary>
	public void Initialize(int pageNumber)
	{
		this.pageNumber = pageNumber;
		Show(false);
	}

	/// <summary>
	/// Closing hides the renderers that are on; opening turns those back on.
	/// </summary>
	internal void Show(bool show)
	{
		if (show == _shown) return;
		_shown = show;
		if (show)
		{
			foreach (Renderer r in _hidden)
			{
				if (r) r.enabled = true;
			}
			_hidden.Clear();
			return;
		}
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			if (!r.enabled) continue;
			r.enabled = false;
			_hidden.Add(r);
		}
	}
}
