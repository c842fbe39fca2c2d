/// <summary>
/// Four difficulty settings, numbered 0 (Easy) to 3 (Extreme) in declared order.
/// </summary>
public enum Difficulty
{
	Easy,
	Medium,
	Hard,
	Extreme,
}
