using UnityEngine;

/// <summary>
/// Display-only object that ignores hover and clicks.
/// </summary>
public class JournalHint : JournalObject
{
	public override void OnMouseEnter()
	{
		// looking at an item, do nothing
	}
	
	public override void OnMouseExit()
	{
		// not looking at an item, do nothing
	}

	public override void OnMouseUp()
	{
        // hints cannot be clicked, do nothing
	}
}
