using System;

/// <summary>
/// A profile's progress in one level, saved with the profile.
/// </summary>
[Serializable]
public class LevelProgressInfo
{
	/// <summary>
	/// The level number; the profile's lookup key.
	/// </summary>
	public int id;
	public bool completed;
	public int medalLevel;

	/// <summary>
	/// Parameterless constructor for the preference loader.
	/// </summary>
	public LevelProgressInfo()
	{
	}

	public LevelProgressInfo(int profileId, int levelNumber)
	{
		id = levelNumber;
	}

	public void Reset()
	{
		completed = false;
		medalLevel = 0;
	}
}
