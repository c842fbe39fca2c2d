using UnityEngine;

/// <summary>
/// A character's own sounds (Player.sounds).
/// </summary>
public class SoundManagerPlayer : SoundManager
{
	public AudioClip touchGround;
	public AudioClip tentacle;
}
