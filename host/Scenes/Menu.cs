// The start's set-up of the menu scene.
using UnityEngine;

public static partial class Scenes
{
	static void Menu()
	{
		MainCamera();
	}
}
