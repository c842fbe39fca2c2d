/// <summary>
/// The scores made on this machine, saved with the preferences.
/// </summary>
public class LocalScoreBoard : ScoreBoard
{
	/// <summary>
	/// Parameterless constructor for the preference loader.
	/// </summary>
	public LocalScoreBoard()
	{
	}

	public LocalScoreBoard(int levelNumber, Character character)
	{
		name = "Level" + levelNumber + character;
	}

	public override void Load()
	{
		LocalScoreBoard saved = this;
		PreferenceSaver.Load(ref saved, name, false);
		scores = saved.scores;
		loaded = true;
	}

	public override void Save()
	{
		PreferenceSaver.Save(this, name, false);
	}
}
