// The start's set-up of the first scene and the intro.
using UnityEngine;

public static partial class Scenes
{
	static void Copyright()
	{
		MainCamera();
		Add<CopyrightScreen>(Obj("Copyright"));
		// The StatSingleton, kept through every scene, with the StatSystem that AppSettings.System names as its child.
		GameObject stats = Obj("StatSingleton");
		Add<SteamSystem>(Obj("SteamSystem", stats.transform));
		Add<StatsHost>(stats);
	}

	/// <summary>The intro plays one clip; its end calls SkipIntro.LoadMenu, and a key skips to near its end.</summary>
	static void Intro()
	{
		MainCamera();
		GameObject intro = Obj("Intro");
		AnimationClip clip = Clip("intro", 12f, (12f, "LoadMenu"));
		Animation animation = Anim(intro, true, clip);
		Add<SkipIntro>(intro, s => { s.animations = new[] { animation }; s.skipToTime = 10f; });
	}
}
