/// <summary>
/// Marks the data that a journal page is made from.
/// </summary>
public interface IJournalData
{
}
