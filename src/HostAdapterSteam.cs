/// <summary>
/// Scope filters with fixed integer codes, followed by the supported host platforms.
/// </summary>
public enum FilterScope
{
	Local = 0,
	Friends = 1,
	Global = 2,
}

public enum HostSystem
{
    Steam,
    Stardock,
}
