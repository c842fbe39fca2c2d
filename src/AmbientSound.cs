/*
 * Assigns a randomly chosen clip from sounds to the attached audio source on wake.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour {		
	public AudioClip[] sounds;
	
	public void Awake() {
		AudioClip sound = sounds[Random.Range(0, sounds.Length)];
		audio.clip = sound;
	}
}
