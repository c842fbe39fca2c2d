using UnityEngine;

/// <summary>
/// The menu's sounds: the buttons' own and the others by name.
/// </summary>
public class SoundManagerOptions : SoundManager
{
	public static SoundManagerOptions main;

	public AudioClip buttonPress;
	public AudioClip dialogClick;
	public AudioClip chalkWrite;

	public void Awake()
	{
		main = this;
	}
}
