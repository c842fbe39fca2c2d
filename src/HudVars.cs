/// <summary>
/// A list of possible HUD vars set over the lifetime of the game.
/// </summary>
public enum HudVars
{
	Score,
	LevelDepth,
	PlayerDepth,
	Multiplier,
	Strength,
	MultiplierMeter,
	Key,
}
