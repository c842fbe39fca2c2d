/*
 * A tutorial hint whose wait phase lasts until the journal submenu opens. Its show phase lasts
 * until that submenu closes, and then until the player presses a movement key bound in the current
 * profile or moves the D-pad.
 */
using UnityEngine;
using System.Collections;

public class HintStart : Hint
{
	public HintStart()
	{
		text = L.Get("Click on the 'Enter temple' button to begin your adventure.", "tutorial menu");
	}

	public override IEnumerator WaitSequence()
	{
		while (Manager.subMenuManager.currentSubMenu != SubMenuType.Journal)
			yield return null;
	}
	
	public override IEnumerator ShowSequence()
	{
		while (Manager.subMenuManager.currentSubMenu == SubMenuType.Journal)
			yield return null;
		Debug.Log("start showing");
		var profile = OptionsManager.GetCurrentProfile();
		// Any one of the four bound keys, or a nonzero raw value on either D-pad axis, ends the
		// loop.
		while (!Input.GetKeyDown(profile.binds.Forward) &&
		       !Input.GetKeyDown(profile.binds.Strafe) &&
		       !Input.GetKeyDown(profile.binds.Backward) &&
		       !Input.GetKeyDown(profile.binds.StrafeLeft) &&
		       Input.GetAxisRaw(profile.Dpad.x) == 0 && Input.GetAxisRaw(profile.Dpad.y) == 0)
		{
			yield return null;
		}
	}
}
