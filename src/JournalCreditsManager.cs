/*
 * Registers one credits content as journal pages 0 and 1, and enables the info renderer once
 * Backspace, Return and Right Control have been pressed in that order.
 */
using UnityEngine;

public class JournalCreditsManager : JournalContentManager<JournalCreditsContent, CreditData>
{
    public JournalCreditsContent content;
    public Renderer info;

    private bool _gotBackspace;
    private bool _gotReturn;

    public void Start()
    {
        content.left.Initialize(0);
        content.right.Initialize(1);
        contents.Add(0, content);
        contents.Add(1, content);
    }

    public void Update()
    {
        var ctrl = Input.GetKey(KeyCode.LeftControl);
        var shift = Input.GetKey(KeyCode.LeftShift);
        if (!ctrl && shift) return;

        // The flags are never cleared, so the three keys may come in separate frames. A frame with
        // Left Shift held but not Left Control counts no key.
        if (Input.GetKey(KeyCode.Backspace)) _gotBackspace = true;
        if (_gotBackspace && Input.GetKey(KeyCode.Return)) _gotReturn = true;
        if (_gotReturn && Input.GetKey(KeyCode.RightControl)) info.enabled = true;
    }

    protected override void CreateEmptyPage(int pageNumber)
    {
    }

    public override void CreatePage(CreditData data)
    {
    }
}

public class CreditData : IJournalData
{
}
