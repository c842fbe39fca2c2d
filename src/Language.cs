/// <summary>
/// Languages with fixed integer codes; Default is 0, the value an unassigned field holds.
/// </summary>
public enum Language
{
	Default = 0,
	English = 1,
	German = 2,
	Dutch = 3,
	French = 4,
	Japanese = 5,
	Italian = 6,
	Spanish = 7
}
