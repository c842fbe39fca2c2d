using UnityEngine;

public class DebugHelper : MonoBehaviour {
	
	/// <summary>
	/// Starts true, so a scene opened directly redirects to the menu.
	/// </summary>
	private bool _gotoMenu = true;

	public void OnLevelWasLoaded()
	{
		_gotoMenu = false;
	}
		
	void Start() 
	{
		// Only a scene loaded through another level keeps this object here; Start comes after
		// OnLevelWasLoaded, which Awake precedes.
		if ( _gotoMenu )
			Application.LoadLevel("menu new");
	}
	
}
