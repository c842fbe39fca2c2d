/*
 * Reads one XML diary entry for each disc piece in the current profile and builds a page for it.
 * An even level number gets the left prefab and an odd one the right prefab. Each page is placed
 * 12 units higher per level, filled with localized text and picture textures, and registered under
 * its level number. Empty pages are made from a blank entry that goes through the same CreatePage
 * path.
 */
using UnityEngine;

public class JournalDiaryManager : JournalContentManager<JournalDiaryEntry, DiaryEntry>
{
    // prefab for diary entries for left side
    public JournalDiaryEntry diaryEntryPrefabLeft;

    // prefab for diary entries for right side
    public JournalDiaryEntry diaryEntryPrefabRight;
	
    // array of textures for the pictures of diary entries
    public Texture2D[] pictures;

    // blank texture for a missing picture
    public Texture2D empty;

    // xml files containing discJournalText for each diary entry.
    public TextAsset[] discEntryFiles;
    /// <summary>
    /// Start fills this by index up to profile.discPieces, so that count must not exceed five or
    /// the length of discEntryFiles.
    /// </summary>
    internal DiaryEntry[] discEntries = new DiaryEntry[5];

    public void Start()
    {
        var profile = OptionsManager.GetCurrentProfile();

        for (var i = 0; i < profile.discPieces; i++)
        {
            var entry = XmlFileBase<DiaryEntry>.ReadFromFile(discEntryFiles[i]);
            discEntries[i] = entry;
            CreatePage(entry);
        }
    }

    public override void CreatePage(DiaryEntry entry)
    {
        // Example: level 3 is odd, so it gets the right prefab at y = 36.
        var isLeft = entry.levelNumber % 2 == 0;
        var prefab = isLeft ? diaryEntryPrefabLeft : diaryEntryPrefabRight;

        var position = transform.position;
        position.y = 12 * entry.levelNumber;

        var content = (JournalDiaryEntry) Instantiate(prefab, position, transform.rotation);
        // Parenting after instantiation keeps the world position set above.
        content.transform.parent = transform;
        content.entry = entry;

        LocalizePage(content.transform);

        var disclaimer = "menu new - Diary page " + entry.levelNumber.ToString("D2") + ", 240 characters max! ";
        content.page.SetText(content.page.text1, L.Get(entry.text1, disclaimer + "1"));
        content.page.SetText(content.page.text2, L.Get(entry.text2, disclaimer + "2"));
        content.page.SetText(content.page.text3, L.Get(entry.text3, disclaimer + "3"));

        // A negative picture number selects the blank texture; any other value indexes pictures.
        var tex = entry.pictureNumber1 < 0 ? empty : pictures[entry.pictureNumber1];
        content.page.picture1.renderer.material.mainTexture = tex;

        tex = entry.pictureNumber2 < 0 ? empty : pictures[entry.pictureNumber2];
        content.page.picture2.renderer.material.mainTexture = tex;

        tex = entry.pictureNumber3 < 0 ? empty : pictures[entry.pictureNumber3];
        content.page.picture3.renderer.material.mainTexture = tex;

        content.renderTarget.Initialize(entry.levelNumber);
        contents.Add(entry.levelNumber, content);
    }

    protected override void CreateEmptyPage(int pageNumber)
    {
        // Picture numbers of -1 make CreatePage choose the blank texture.
        var entry = new DiaryEntry();
        entry.pictureNumber1 = -1;
        entry.pictureNumber2 = -1;
        entry.pictureNumber3 = -1;
        entry.text1 = "";
        entry.text2 = "";
        entry.text3 = "";
        entry.levelNumber = pageNumber;

        CreatePage(entry);
    }
}
