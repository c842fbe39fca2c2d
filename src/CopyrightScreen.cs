using System;
using System.Collections;
using UnityEngine;

public class CopyrightScreen : MonoBehaviour
{
	private int _width;
	private int _height;
	private QualityLevel _quality;
	
	public void Awake()
	{
		string[] args = Environment.GetCommandLineArgs();

		// On the Windows player, quits unless the executable path ends with "\dd.exe"; other
		// platforms skip this check.
		if (Application.platform == RuntimePlatform.WindowsPlayer && !args[0].EndsWith(@"\dd.exe")) {
				Application.Quit();
		}

		// The saved language picks the text file before any text is asked for.
		L.Load(Options.main.language);

		if (Options.main.initialized) {
			// Saved sizes are clamped to at least 800x600, so a saved 640x480 starts at 800x600.
			_width = Mathf.Max(Options.main.resolutionWidth, 800);
			_height = Mathf.Max(Options.main.resolutionHeight, 600); 
			_quality = (QualityLevel)Options.main.quality;
		} else {
			// With no saved options, the game starts at 1024x768 with Beautiful quality.
			_width = 1024;
            _height = 768;
            _quality = QualityLevel.Beautiful;
		}
	}

	public IEnumerator Start()
	{
		Screen.SetResolution(_width, _height, Options.main.fullscreen);
		// Waits one frame so the resolution change is applied before quality is set and the intro
		// loads.
		yield return null;

		QualitySettings.currentLevel = _quality;

        // HACK: Sometimes when the intro movies load, the intro sound doesn't play
        // Chances are this is a timing issue between the logo loading, the logo's animation, the sound playing and my intro code
        // This wait statement fixes the problem on my machine
        float time = Time.time + 0.25f;
        // Holds about a quarter second before loading the intro so the intro sound plays reliably.
        while (Time.time < time)
        {
            yield return null;
        }
  		Application.LoadLevel("intro");
	}
} 
