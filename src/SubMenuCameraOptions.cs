/*
 * Before leaving the camera options, asks whether unsaved changes may be discarded and saves them
 * if the answer permits.
 */
using UnityEngine;
using System.Collections;

class SubMenuCameraOptions : SubMenu
{
	public CameraOptionsManager cameraOptions;

	public override IEnumerator TryExitSequence()
	{
		mayLeave = true;

		if (!cameraOptions.MayDiscard())
		{
			yield return cameraOptions.StartCoroutine(cameraOptions.AskDiscardSequence());
			// mayLeave is re-read after the prompt; true means the options are saved before the
			// manager leaves.
			mayLeave = cameraOptions.MayDiscard();
			if (mayLeave)
				cameraOptions.SaveToOptions();
		}
	}
}
