using UnityEngine;

/// <summary>
/// The level's sounds that belong to its theme, such as the blocks'.
/// </summary>
public class SoundManagerTheme : SoundManager
{
	public static SoundManagerTheme main;

	public void Awake()
	{
		main = this;
	}
}
