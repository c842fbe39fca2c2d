/*
 * Credits page content, holding render targets for the journal's left and right sides.
 */
using UnityEngine;

public class JournalCreditsContent : JournalContent
{
    public JournalRenderTarget left;
    public JournalRenderTarget right;
}
