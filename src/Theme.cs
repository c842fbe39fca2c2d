/// <summary>
/// The four themes, Aztec, Gothic, Persian and Atlantis, numbered 0 to 3.
/// </summary>
public enum Theme
{
	Aztec,
	Gothic,
	Persian,
	Atlantis
}
