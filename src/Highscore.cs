using System;

/// <summary>
/// One entry of a score board.
/// </summary>
[Serializable]
public class Highscore
{
	public string name;
	public int points;
	/// <summary>
	/// DateTime.ToBinary of when the score was made.
	/// </summary>
	public long date;
	public Difficulty difficulty;
}
