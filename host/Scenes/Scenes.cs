// The start's list of scenes: the name that the code loads and the set-up that makes its objects.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The first scene: the one that holds CopyrightScreen.</summary>
	public const string First = "copyright";

	public static void Register()
	{
		Engine.RegisterScene(First, Copyright);
		Engine.RegisterScene("intro", Intro);
		Engine.RegisterScene(AppSettings.ScreenMenu, Menu);
		RegisterLevel();
	}
}
