using System.Collections.Generic;

/// <summary>
/// A level's board for one character on the stat system's servers: the friends' or the global scores.
/// </summary>
public class OnlineScoreBoard : ScoreBoard
{
	public ScoreBoard.Type type;

	private readonly List<Highscore> _submitted = new List<Highscore>();

	/// <summary>
	/// Friends and global boards of a level and character share one name on the server.
	/// </summary>
	public OnlineScoreBoard(string levelName, Character character, ScoreBoard.Type type)
	{
		name = levelName + " " + character;
		this.type = type;
	}

	public override void SubmitScore(Highscore score)
	{
		base.SubmitScore(score);
		_submitted.Add(score);
	}

	public override void Load()
	{
		StatsHost.getStatSystem.LoadScoreboard(this);
	}

	/// <summary>
	/// Sends the scores submitted since the last save to the stat system.
	/// </summary>
	public override void Save()
	{
		foreach (Highscore score in _submitted)
		{
			StatsHost.getStatSystem.SubmitScore(this, score);
		}
		_submitted.Clear();
	}
}
