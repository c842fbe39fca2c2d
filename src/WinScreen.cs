/*
 * Plays this object's audio, then loads the menu scene after 60 seconds, or sooner on Escape or on
 * the frame after a third Return, Space or keypad Enter press.
 */
using System.Linq;
using UnityEngine;

public class WinScreen : MonoBehaviour
{
	const float _Duration = 60;

	int _enterCount;
	bool _done;

	float _volume;

	public void Start()
	{
		try
		{
			var profile = OptionsManager.GetCurrentProfile();
			var volume = Mathf.Max(profile.volumeMusic, profile.volumeEffects);

			AudioListener.volume = volume;
			_volume = volume;
		}
		catch
		{
			_volume = 1;
		}

		audio.Play();
	}

	public void Update()
	{
		// For the first second after the scene loads, all input is ignored.
		if (Time.timeSinceLevelLoad < 1)
			return;
		
		if (Input.GetKeyDown(KeyCode.Escape) || _enterCount > 2)
		{
			_done = true;
			Application.LoadLevel(AppSettings.ScreenMenu);
		}
		else if (Input.GetKeyDown(KeyCode.Return))
			_enterCount++;
		else if (Input.GetKeyDown(KeyCode.Space))
			_enterCount++;
		else if (Input.GetKeyDown(KeyCode.KeypadEnter))
			_enterCount++;

		// The volume fades linearly over the last 3 seconds; for example, at 58.5 s it is _volume
		// × 0.5.
		if (Time.timeSinceLevelLoad > _Duration - 3)
			audio.volume = _volume * (_Duration - Time.timeSinceLevelLoad) / 3;

		if (!_done && Time.timeSinceLevelLoad > _Duration)
		{
			_done = true;
			Application.LoadLevel(AppSettings.ScreenMenu);
		}
	}
}
