/// <summary>
/// Names the two playable characters, Ann and Dan, numbered 0 and 1.
/// </summary>
public enum Character
{
	Ann,
	Dan
}
