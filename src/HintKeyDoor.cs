/*
 * Defines in-game tutorial hints driven by HelpVars flags. The key/door hint waits until the
 * player is at a door, then stays up for at least 3 seconds and until a key is collected. The open
 * and enter hints are skipped once their flag is set, and the respawn and checkpoint hints are
 * timed.
 */
using UnityEngine;

public class HintKeyDoor : Hint
{
    public HintKeyDoor()
    {
        text = L.Get("Keys can also be used to open doors. Find a key.", "tutorial game");
    }

    public override System.Collections.IEnumerator WaitSequence()
    {
        while (!HelpVars.atDoor) yield return null;
    }

    public override System.Collections.IEnumerator ShowSequence()
    {
        // A fixed 3 s minimum, checked before the key flag, keeps the text readable even if a key
        // is already held.
        float endTime = Time.time + 3;
        while (Time.time < endTime) yield return null;
        while (!HelpVars.gotKey) yield return null;
    }
}

public class HintOpenDoor : Hint
{
    public HintOpenDoor()
    {
        text = L.Get("To open a door, press [ENTER] in front of it.", "tutorial game");
        precondition = () => !HelpVars.doorOpened;
    }
}

public class HintEnterDoor : Hint
{
    public HintEnterDoor()
    {
        text = L.Get("Enter a door to use it as a save point.", "tutorial game");
        precondition = () => !HelpVars.doorEntered;
    }
}

public class HintRespawn : TimedHint
{
    public HintRespawn() : base(5)
    {
        text = L.Get("You will start here when you die.", "tutorial game");
    }
}

public class HintCheckpoint : TimedHint
{
    public HintCheckpoint() : base(3)
    {
        text = L.Get("Save point reached.", "tutorial game");
    }
}
