/*
 * On mouse release, flips the shared journal page manager forward when nextPage is set, else
 * backward.
 */
using UnityEngine;

public class JournalFlipPageButton : JournalVisualButton
{
    public bool nextPage;

    public override void OnMouseUp()
    {
        if (nextPage) JournalPageManager.main.FlipForward();
        else JournalPageManager.main.FlipBackward();
    }
}
