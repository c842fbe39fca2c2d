using UnityEngine;
using System;

public class CameraSwitcher : MonoBehaviour
{
	static Camera[] _cameras;
	
	public Camera firstCamera;
	
	public void Start()
	{
		// get a list of all cameras
		_cameras = (Camera[])FindObjectsOfType(typeof(Camera));
		
		// enable one camera and all referenced components, then disable all others
		SwitchCamera(firstCamera.name);
	}
	
	public void SwitchCamera(String cameraName)
	{
		// Every camera except the named one is disabled along with its AudioListener.
		foreach (Camera camera in _cameras)
		{
			bool enable = camera.name == cameraName;
			// Each camera must carry an AudioListener, or this line throws.
			camera.GetComponent<AudioListener>().enabled = enable;
			camera.enabled = enable;
		}
	}
}
