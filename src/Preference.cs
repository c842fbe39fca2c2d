using System;
using UnityEngine;

/// <summary>
/// Saved settings under an identifier; a profile also carries its control keys and d-pad axes.
/// </summary>
[Serializable]
public class Preference
{
	public string identifier;

	public KeyBinds binds = new KeyBinds();
	public AxisNames Dpad = new AxisNames();

	/// <summary>
	/// Parameterless constructor for the preference loader.
	/// </summary>
	public Preference()
	{
	}

	public Preference(string identifier)
	{
		this.identifier = identifier;
	}

	public virtual void Save(bool forceRegistry)
	{
		PreferenceSaver.Save(this, identifier, forceRegistry);
	}

	[Serializable]
	public class KeyBinds
	{
		public KeyCode Forward = KeyCode.UpArrow;
		public KeyCode Strafe = KeyCode.RightArrow;
		public KeyCode Backward = KeyCode.DownArrow;
		public KeyCode StrafeLeft = KeyCode.LeftArrow;
	}

	[Serializable]
	public class AxisNames
	{
		public string x = "Horizontal";
		public string y = "Vertical";
	}
}
