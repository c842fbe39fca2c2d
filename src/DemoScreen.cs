/*
 * Demo screen that plays its audio at the profile's louder volume, quits on Escape or after a
 * third confirm key press, fades out over the last three seconds and quits at thirty seconds after
 * opening a web page.
 */
using UnityEngine;

public class DemoScreen : MonoBehaviour {

	private int _enterCount = 0;
	
	private bool _done = false;
	
	private float _volume;
		
	void Start()
	{
		try
		{
			var p = OptionsManager.GetCurrentProfile();
			float v = Mathf.Max(p.volumeMusic, p.volumeEffects);
			AudioListener.volume = v;
			_volume = v;
	
		}
		catch
		{
			// Without a readable profile, full volume is used.
			_volume = 1;
		}
		
		audio.Play();
	}
	
	void Update()
	{
		if ( Time.timeSinceLevelLoad < 1.0f )
			return;
			
		if ( Input.GetKeyDown(KeyCode.Escape) || _enterCount > 2 )
		{
			Application.Quit ();
		}
		else if ( Input.GetKeyDown(KeyCode.Return) )
		{
			_enterCount++;
		}
		else if ( Input.GetKeyDown(KeyCode.Space) )
		{
			_enterCount++;
		}
		else if ( Input.GetKeyDown(KeyCode.KeypadEnter) )
		{
			_enterCount++;
		}
		
		if ( Time.timeSinceLevelLoad > 27.0f )
		{
			// At 28.5 s this gives half of _volume, reaching zero at 30 s.
			audio.volume = _volume * (30.0f - Time.timeSinceLevelLoad) / 3.0f;
		}
		
		if ( !_done && Time.timeSinceLevelLoad > 30.0f )
		{
			_done = true;
			Application.OpenURL("http://www.game-studio.example");
			Application.Quit();
			Debug.Log("Quit");
		}
		
	}
}
