/*
 * Keeps journal page contents keyed by page number, which Contains and LoadPage rely on.
 * Subclasses build pages from journal data in CreatePage.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class JournalContentManager<TContent, TData> : JournalContentManagerBase where TContent : JournalContent where TData : IJournalData
{
    public Dictionary<int, TContent> contents;
    public abstract void CreatePage(TData data);

    public override void Awake()
    {
        base.Awake();
        // Runs after the base Awake, so contents is empty until pages are created.
        contents = new Dictionary<int, TContent>();
    }

    public override bool Contains(int pageNumber)
    {
        return contents.ContainsKey(pageNumber);
    }

    public static void LocalizePage(Transform page)
    {
        SceneLocalizer.LocalizeTypes(page);
    }

    public override void LoadPage(int pageNumber)
    {
        // Throws KeyNotFoundException for a page number that has no content.
        var content = contents[pageNumber];
        content.OnLoad();
    }
}
