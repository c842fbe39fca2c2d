using UnityEngine;

/// <summary>
/// The level's sounds of treasure, whatever the theme.
/// </summary>
public class SoundManagerMain : SoundManager
{
	public static SoundManagerMain main;

	public AudioClip keySpawn;
	public AudioClip gemSpawn;

	public void Awake()
	{
		main = this;
	}
}
