/*
 * A journal button that plays a click sound and invokes its clicked callback on release, and keeps
 * its selected look on mouse exit while selected.
 */
using System;

public class JournalHighscoreFilterButton : JournalVisualButton
{
    public System.Action clicked;

    private bool _isSelected;

    public void SetSelected(bool isSelected)
    {
        if (isSelected) ShowSelected();
        else ShowUnselected();
        _isSelected = isSelected;
    }

    public override void OnMouseUp()
    {
        ClickSound();
        clicked.Invoke();
    }

    public override void OnMouseExit()
    {
        if (_isSelected) ShowSelected();
        else base.OnMouseExit();
    }
}
