/*
 * Raises the gem level once on Start, then registers every instructions content child under its
 * page number after initializing its render target with that number.
 */
using UnityEngine;

public class JournalInstructionsManager : JournalContentManager<JournalInstructionsContent, InstructionsData>
{
    public Texture2D empty;
    public JournalInstructionsItem[] gemLevels;
    internal int gemLevel;

    public void Start()
    {
        GemUpgrade();

        var items = GetComponentsInChildren<JournalInstructionsContent>();
        foreach (var item in items)
        {
            item.target.Initialize(item.pageNumber);
            contents.Add(item.pageNumber, item);
        }
    }

    public override void CreatePage(InstructionsData data)
    {
    }

    protected override void CreateEmptyPage(int pageNumber)
    {
    }

    public void GemUpgrade()
    {
        gemLevel++;
        // Levels count from 1 while gemLevels indexes from 0, so level 1 enables gemLevels[0]. The
        // item comes from Manager.instructionsManager.
        Manager.instructionsManager.gemLevels[gemLevel - 1].Enable();
        GameData.gemLevel = gemLevel;
    }
}

public class InstructionsData : IJournalData
{
}
