using UnityEngine;

/// <summary>
/// Base of the sound managers: a list of clips, asked for by name.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip[] sounds = new AudioClip[0];

	public AudioClip GetSound(string name)
	{
		foreach (AudioClip sound in sounds)
		{
			if (sound != null && sound.name == name) return sound;
		}
		Debug.LogWarning("No sound called " + name, this);
		return null;
	}
}
