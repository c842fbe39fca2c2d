/// <summary>
/// Six loot kinds: gold plus five gem colours, numbered 0 to 5.
/// </summary>
public enum LootType
{
	Gold,
	BlueGem,
	YellowGem,
	GreenGem,
	RedGem,
	WhiteGem
}
