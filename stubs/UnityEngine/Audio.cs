// Stand-in for the Unity engine's audio: sources and clips hold their values and play state; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip() {}

		/// <summary>A silent clip of the stand-in (missing art): a name and a length.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, minVolume, maxVolume = 1;
		public bool loop, mute, ignoreListenerVolume;
		[NoCopy] float _startedAt = -1;

		public bool isPlaying
		{
			get { return _startedAt >= 0 && clip != null && (loop || Time.time - _startedAt < clip.length / Mathf.Max(pitch, 0.01f)); }
		}

		public float time { get { return isPlaying ? Time.time - _startedAt : 0; } }

		public void Play() { _startedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { _startedAt = -1; }
		public void Pause() { _startedAt = -1; }

		/// <summary>Plays a clip at a place: an object that lives as long as the clip, as the engine makes one.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}
}
