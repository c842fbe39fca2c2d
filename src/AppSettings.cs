/*
 * Compile-time build flags, version, host system and menu scene name, plus a runtime language
 * setting.
 */
using System;

public static class AppSettings
{
	public const string ScreenMenu = "menu new";

	public const int DemoEnd = 13;

	public const bool Ch = false;

	public const bool IsDebugBuild = false;

	public const bool RequireSystem = false;

	public const bool IsDemo = false;

	public const float Version = 1.03f;

	public const HostSystem System = HostSystem.Steam;

	/// <summary>
	/// Static field, so Language.Default (0) until assigned.
	/// </summary>
	public static Language language;

	public readonly static DateTime ChDt;
}
