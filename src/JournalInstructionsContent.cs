/*
 * Instructions page content whose render target the manager initializes with its page number.
 */
using UnityEngine;

public class JournalInstructionsContent : JournalContent
{
    public JournalRenderTarget target;
}
