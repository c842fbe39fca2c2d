/*
 * Fills a five-slot difficulty bar. The profile's difficulty picks one color texture, and slot 1
 * always gets it. Each later slot n gets it only while levelDifficulty is at least n, and once a
 * slot goes empty, all later slots stay empty.
 */
using System;
using UnityEngine;

public class JournalDifficultyIndicator : JournalHint
{
    public Renderer slot1;
    public Renderer slot2;
    public Renderer slot3;
    public Renderer slot4;
    public Renderer slot5;

    public Texture2D empty;
    public Texture2D easy;
    public Texture2D medium;
    public Texture2D hard;
    public Texture2D extreme;

    public void SetDifficulty(int levelDifficulty)
    {
        Texture2D slotColor;
        var profileDifficulty = (Difficulty) OptionsManager.GetCurrentProfile().difficulty;
        switch (profileDifficulty)
        {
            case Difficulty.Easy:
                slotColor = easy;
                break;
            case Difficulty.Medium:
                slotColor = medium;
                break;
            case Difficulty.Hard:
                slotColor = hard;
                break;
            case Difficulty.Extreme:
                slotColor = extreme;
                break;
            default:
                // An unknown profile difficulty throws before any slot changes.
                throw new ArgumentOutOfRangeException();
        }

        slot1.material.mainTexture = slotColor;

        // Example: levelDifficulty 3 colors slots 1 to 3 and empties 4 and 5. A value of 0 or less
        // still colors slot 1.
        if (levelDifficulty <= 1)
            slotColor = empty;

        slot2.material.mainTexture = slotColor;

        if (levelDifficulty <= 2)
            slotColor = empty;

        slot3.material.mainTexture = slotColor;

        if (levelDifficulty <= 3)
            slotColor = empty;

        slot4.material.mainTexture = slotColor;

        if (levelDifficulty <= 4)
            slotColor = empty;

        slot5.material.mainTexture = slotColor;
    }
}
