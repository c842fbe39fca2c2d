/// <summary>
/// Chooses horizontal, vertical or both directions as one combined option.
/// </summary>
internal enum Axis
{
	Horizontal,
	Vertical,
	Both
}
