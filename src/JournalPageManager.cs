using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the journal's sections and turns their pages, two at a time: the left page has an even
/// number, the right page the next one.
/// </summary>
public class JournalPageManager : MonoBehaviour
{
	public static JournalPageManager main;

	/// <summary>
	/// The manager of each section's pages, in the order of JournalSection.
	/// </summary>
	public JournalContentManagerBase[] sectionManagers;

	public JournalSection currentSection;
	public event Action<JournalSection> onChangeSection;

	private int _currentPage = -1;
	private readonly List<JournalRenderTarget> _shown = new List<JournalRenderTarget>();

	public void Awake()
	{
		main = this;
	}

	public void Start()
	{
		if (_currentPage < 0) RequestSection(JournalSection.LevelInfo, sectionManagers[(int)JournalSection.LevelInfo].defaultPage);
	}

	/// <summary>
	/// Opens the section at the two pages holding the given one; a page that isn't there opens the
	/// section's default pages, else its first.
	/// </summary>
	public void RequestSection(JournalSection section, int page)
	{
		JournalContentManagerBase manager = sectionManagers[(int)section];
		page -= page % 2;
		if (!HasPages(manager, page)) page = manager.defaultPage;
		if (!HasPages(manager, page))
		{
			page = 0;
			if (!HasPages(manager, page) && !manager.BrowsePages(ref page, 2))
			{
				Debug.Log("The journal's " + section + " section has no pages.");
				return;
			}
		}
		manager.Require(page);
		manager.Require(page + 1);
		Show(section, page);
	}

	/// <summary>
	/// Turns to the next pages; after the section's last, to the next section.
	/// </summary>
	public void FlipForward()
	{
		int page = _currentPage;
		if (sectionManagers[(int)currentSection].BrowsePages(ref page, 2)) Show(currentSection, page);
		else if (currentSection < JournalSection.Credits) RequestSection(currentSection + 1, sectionManagers[(int)currentSection + 1].defaultPage);
	}

	/// <summary>
	/// Turns to the pages before; before the section's first, to the previous section's last.
	/// </summary>
	public void FlipBackward()
	{
		int page = _currentPage;
		if (sectionManagers[(int)currentSection].BrowsePages(ref page, -2))
		{
			Show(currentSection, page);
		}
		else if (currentSection > JournalSection.LevelInfo)
		{
			JournalSection section = currentSection - 1;
			page = 198;
			if (sectionManagers[(int)section].BrowsePages(ref page, -2)) Show(section, page);
		}
	}

	private static bool HasPages(JournalContentManagerBase manager, int page)
	{
		return manager.Contains(page) || manager.Contains(page + 1);
	}

	private void Show(JournalSection section, int page)
	{
		JournalContentManagerBase manager = sectionManagers[(int)section];
		foreach (JournalRenderTarget target in _shown)
		{
			if (target) target.Show(false);
		}
		_shown.Clear();
		foreach (JournalRenderTarget target in manager.GetComponentsInChildren<JournalRenderTarget>(true))
		{
			if (target.pageNumber != page && target.pageNumber != page + 1) continue;
			target.Show(true);
			_shown.Add(target);
		}
		manager.LoadPage(manager.Contains(page) ? page : page + 1);

		_currentPage = page;
		if (section == currentSection) return;
		currentSection = section;
		if (onChangeSection != null) onChangeSection(section);
	}
}
