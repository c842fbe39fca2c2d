/// <summary>
/// Six death causes, numbered 0 to 5, from Falling to Gargoyle.
/// </summary>
public enum DeathCause
{
	Falling,
	Spikes,
	Drowning,
	Squish,
	Tentacle,
	Gargoyle
}
