/*
 * Holds the global settings, the three profile slots and the current session's profile choice in
 * static state shared by the menu scripts; main is created on first access and filled by
 * PreferenceSaver.
 */
using UnityEngine;

public class Options {
	
	private static Options _main;
	public bool initialized;
	
	public bool fullscreen;
	public int quality = 4;
	public int resolutionWidth = 1024;
	public int resolutionHeight = 768;
	
	public Language language;
	
	public static Options main {
		get {
			if(_main == null) {
				Options main = new Options();
				PreferenceSaver.Load(ref main, "", true);
				_main = main;
			}
			return _main;
		}
	}

	public static Profile[] profiles = new Profile[3];

	public struct SessionInfo {
		public static bool profileLoaded = false;
		public static Profile currentProfile = null;
		public static bool profileSelected = false;
		public static int selectedProfileID = 0;
	}
	
}
