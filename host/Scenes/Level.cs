// The start's set-up of the level: the four themes' loader scenes, the level scene that each loads, and
// the "win game" screen after the last level.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The loader scene of each theme, as GameManager.Respawn names them, and the level scene it loads.</summary>
	static void RegisterLevel()
	{
		foreach (Theme theme in Enum.GetValues(typeof(Theme))) {
			string name = theme.ToString().ToLowerInvariant();
			Engine.RegisterScene(name + " loader", () => Loader(name + " level"));
			Engine.RegisterScene(name + " level", Level);
		}
		Engine.RegisterScene("win game", WinGame);
	}

	/// <summary>A loading screen that loads its theme's level after a moment.</summary>
	static void Loader(string level)
	{
		MainCamera();
		Add<LevelLoader>(Obj("Loader"), l => { l.level = level; l.waitSeconds = 0.5f; });
	}

	/// <summary>The screen after the last level: its music plays, and Escape (or three presses of Return) leads to the menu.</summary>
	static void WinGame()
	{
		MainCamera();
		GameObject screen = Obj("Win Screen");
		Add<AudioSource>(screen, a => a.clip = Sound("win", 60f));
		Add<WinScreen>(screen);
	}

	static int Layer(string name) { return LayerMask.NameToLayer(name); }

	/// <summary>
	/// The level: the helpers first (the others read them on Awake), the sound managers, GameManager and Grid,
	/// which build the tower, the pools, both characters (GameManager enables the chosen one), the HUD, the
	/// hints and the camera.
	/// </summary>
	static void Level()
	{
		GameObject themeObject = Obj("ThemeHelper");
		var theme = Add<ThemeHelper>(themeObject, t => {
			t.worldCenter = Obj("World Center").transform;
			t.music = Add<AudioSource>(Obj("Music", themeObject.transform), a => { a.clip = Sound("music", 120f); a.loop = true; });
			t.blockMoveSoundSource = Add<AudioSource>(Obj("Block Move Sound", themeObject.transform), a => a.clip = Sound("blockMoveLoop", 1f));
			t.renderGameOverPlane = Anim(Obj("Game Over Plane", themeObject.transform), false, Clip("gameover_plane", 1f));
			t.endOfLevel = Inactive(Obj("End Of Level"));
			t.endOfLevelCollapse = Inactive(Obj("End Of Level Collapse"));
			t.gameOver = Inactive(Obj("Game Over"));
			t.doorWall = DoorWall("Door Wall");
			t.endDoorWall = DoorWall("End Door Wall");
			t.scrollBlockPrefab = MapWallPrefab();
		});
		theme.music.Play();

		GameObject helperObject = Obj("GameHelper");
		var helper = Add<GameHelper>(helperObject, h => {
			h.level = Obj("Level").transform;
			h.recyclePool = Obj("Recycle Pool").transform;
			h.cameraShaker = Anim(Obj("Camera Shaker", helperObject.transform), false, Clip("camera_shake", 0.5f));
			h.cameraSpotlightForeground = Anim(Obj("Camera Spotlight", helperObject.transform), false, Clip("spotlight", 0.5f));
			h.hudPickupEffect = TextEffect("Pickup Effect");
			h.hudMultiplierEffect = TextEffect("Multiplier Effect");
		});

		Add<SoundManagerMain>(Obj("SoundManagerMain"), s => {
			s.sounds = new[] { Sound("goldStream") };
			s.keySpawn = Sound("keySpawn");
			s.gemSpawn = Sound("gemSpawn");
		});
		Add<SoundManagerTheme>(Obj("SoundManagerTheme"), s => s.sounds = new[] { Sound("blockBreak"), Sound("blockMoveLoop", 1f) });

		// GameManager sets the treasure's chances by the gem level (Start) before the pools take them (theirs).
		Add<GameManager>(Obj("GameManager"), g => g.multiplier = 1);
		Add<Grid>(Obj("Grid"), g => {
			g.lockedTop = Obj("Locked Top").transform;
			g.fogPrefab = Add<Fog>(Engine.Asset(Obj("Fog")), f => f.renderer = Solid(f.gameObject));
		});

		Pools();

		helper.characters = new[] { DanObject(), AnnObject() };

		Hud hud = HudObject();
		helper.keyTracker = hud.GetComponentInChildren<HudItemTracker>();
		HelperTextGameObject(hud);
		GameObject cursor = Obj("Cursor");
		Add<GUITexture>(cursor);
		Add<Cursor>(cursor, c => c.hideWhenInactive = true);

		Camera camera = MainCamera();
		Add<View>(camera.gameObject, v => v.distance = 12f);
		Add<SSAOEffect>(Obj("SSAO", camera.transform));
	}

	static GameObject Inactive(GameObject go)
	{
		go.active = false;
		return go;
	}

	/// <summary>A blank renderer with one material (missing art).</summary>
	static Renderer Solid(GameObject go)
	{
		return Add<MeshRenderer>(go, r => r.sharedMaterials = new[] { new Material() });
	}

	/// <summary>The floating "+10" of a pickup: its text, a shadow, and a clip that removes it at its end.</summary>
	static HudTextEffect TextEffect(string name)
	{
		GameObject go = Engine.Asset(Obj(name));
		Anim(go, true, Clip("hud_text", 1f, (1f, "Destroy")));
		return Add<HudTextEffect>(go, e => {
			e.guiText = Add<GUIText>(go);
			e.guiShadow = Add<GUIText>(Obj("Shadow", go.transform));
		});
	}

	/// <summary>A short effect (missing art) that removes itself at the end of its clip.</summary>
	static GameObject Effect(string name)
	{
		GameObject go = Engine.Asset(Obj(name));
		Add<ParticleRenderer>(go, r => r.sharedMaterials = new[] { new Material() });
		Anim(go, true, Clip("effect", 1f, (1f, "Destroy")));
		Add<DestroyFunction>(go);
		return go;
	}
}
