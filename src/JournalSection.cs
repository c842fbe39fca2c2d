/// <summary>
/// Four journal sections: level info, diary, encyclopedia and credits, numbered 0 to 3.
/// </summary>
public enum JournalSection
{
	LevelInfo,
	Diary,
	Encyclopedia,
	Credits
}
