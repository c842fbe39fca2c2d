using UnityEngine;

/// <summary>
/// The menu's sounds: the buttons' own and the others by name.
/// </summary>
public class SoundManagerOptions : MonoBehaviour
{
	public static SoundManagerOptions main;

	public AudioClip buttonPress;
	public AudioClip dialogClick;
	public AudioClip chalkWrite;

	public AudioClip[] sounds;

	public void Awake()
	{
		main = this;
	}

	/// <summary>
	/// The clip of that name, or null (nothing plays) when there is none.
	/// </summary>
	public AudioClip GetSound(string name)
	{
		foreach (AudioClip sound in sounds)
		{
			if (sound.name == name) return sound;
		}
		Debug.LogWarning("No sound called " + name);
		return null;
	}
}
