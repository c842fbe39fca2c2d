using System.Collections.Generic;

/// <summary>
/// A level's ten best scores for one character, best first.
/// </summary>
public abstract class ScoreBoard
{
	public const int Size = 10;

	public enum Type { Friends, Global }

	public string name;
	public bool loaded;
	public List<Highscore> scores = new List<Highscore>();

	/// <summary>
	/// The score's place on the board, or Size when it is not on it.
	/// </summary>
	public int GetScoreIndex(Highscore score)
	{
		for (int i = 0; i < scores.Count; i++)
		{
			Highscore s = scores[i];
			if (s.points == score.points && s.date == score.date && s.name == score.name) return i;
		}
		return Size;
	}

	/// <summary>
	/// Puts the score below those with as many points or more; the board keeps its best Size.
	/// </summary>
	public virtual void SubmitScore(Highscore score)
	{
		int index = 0;
		while (index < scores.Count && scores[index].points >= score.points) index++;
		scores.Insert(index, score);
		if (scores.Count > Size) scores.RemoveRange(Size, scores.Count - Size);
	}

	public abstract void Load();
	public abstract void Save();
}
