// The start's set-up of the menu scene: the overview with its camera, sub-menus, hint box, tutorial, sounds,
// sparkles, quit button and the game's version. The profiles and options are in MenuOptions.cs, the map,
// journal and characters in MenuJournal.cs, the treasure pile of a finished level in MenuTreasurePile.cs.
using UnityEngine;

public static partial class Scenes
{
	static void Menu()
	{
		var sounds = Add<SoundManagerOptions>(Obj("Sounds"), s => {
			s.buttonPress = Sound("button press");
			s.dialogClick = Sound("dialog click");
			s.chalkWrite = Sound("chalk write", 0.1f);
			s.sounds = new[] { Sound("keyPieceDrop"), Sound("mapMarker"), Sound("grantMedal"), Sound("grantMedalWood") };
		});

		// The menu camera moves to each sub-menu's pose.
		AnimationClip overview = Pose("overview idle", new Vector3(0, 1.5f, -3));
		AnimationClip blackboard = Pose("blackboard idle", new Vector3(-2, 1.5f, 0));
		AnimationClip characters = Pose("character idle", new Vector3(2, 1.5f, 1));
		// The return clip holds the camera at (0, 1.5, -3), the same place as the overview idle
		// pose and the camera's start, so coming back ends exactly where the overview begins.
		AnimationClip back = Pose("back to overview", new Vector3(0, 1.5f, -3));
		Camera camera = MainCamera(null, new Vector3(0, 1.5f, -3));
		Add<SSAOEffect>(camera.gameObject);
		// These four clips go to the camera's Animation now; the loop further down skips any clip
		// whose name the camera already holds and adds only the other sub-menus' poses.
		Animation cameraAnimation = Anim(camera.gameObject, false, overview, blackboard, characters, back);

		var options = Add<OptionsManager>(Obj("Options"));
		HintBox();
		var subMenus = Add<SubMenuManager>(Obj("Sub menus"), m => {
			// The manager gets the camera's Animation and four pose clips; the back clip and the
			// overview idle hold the same position but stay two clips with different names.
			m.target = cameraAnimation;
			m.backToMainClip = back;
			m.blackBoardIdle = blackboard;
			m.characterIdle = characters;
			m.overviewIdle = overview;
			m.hintTitle = "Overview";
			m.hintText = "Click on the blackboard, the options, the map or the journal.";
		});
		// Each call makes a clickable place with its own pose clip; only the sub-menus kept in
		// locals are used again below, so the sound options one is not stored.
		SubMenu blackboardMenu = SubMenu<SubMenu>("Blackboard", SubMenuType.Blackboard, blackboard, "Profiles", "Create or select a profile.");
		SubMenu<SubMenu>("Sound options", SubMenuType.OptionsSound, Pose("sound options", new Vector3(-1, 1, 1)), "Sound", "Turn the knobs.");
		SubMenu difficultyMenu = SubMenu<SubMenu>("Difficulty options", SubMenuType.OptionsDifficulty, Pose("difficulty options", new Vector3(-0.5f, 1, 1)), "Difficulty", "Drag the cube.");
		SubMenu journalMenu = SubMenu<SubMenu>("Journal", SubMenuType.Journal, Pose("journal", new Vector3(0, 1, 0.5f)), "Journal", "Levels, diary, instructions and credits.");
		SubMenu mapMenu = SubMenu<SubMenu>("Map", SubMenuType.Maps, Pose("map", new Vector3(1, 1, 0)), "Map", "Click on a location to travel there.");
		// The treasure sub-menu has an empty hint text, and allowUserSelect is turned off for it
		// as for the characters one; the sequencer below is handed it.
		SubMenu lootMenu = SubMenu<SubMenu>("Treasure", SubMenuType.GameOver, Pose("treasure", new Vector3(0, 2, 0)), "Treasure", "");
		lootMenu.allowUserSelect = false;
		// SubMenuCharacterSelection meets the helper's SubMenu constraint, so it gets the same
		// highlight and fields as the others, and it reuses the characters clip the camera already
		// holds.
		SubMenu charactersMenu = SubMenu<SubMenuCharacterSelection>("Characters", SubMenuType.Characters, characters, "Characters", "Choose Dan or Ann.");
		charactersMenu.allowUserSelect = false;

		// These three calls build the profiles and options, the map, journal and characters, and
		// the treasure pile; they run before the loop below so that any SubMenu they add is found
		// there and its pose clip added to the camera.
		MenuOptions();
		MenuJournal();
		TreasurePile();
		// The camera holds every sub-menu's pose.
		foreach (SubMenu menu in Object.FindObjectsOfType(typeof(SubMenu)))
			if (cameraAnimation[menu.animationClip.name] == null) cameraAnimation.AddClip(menu.animationClip, menu.animationClip.name);

		// A GUIText is placed by its transform's x and y as fractions of the screen, so (0.95,
		// 0.02) puts the version near the bottom right corner.
		Add<Version>(Gui("Version", null, 0.95f, 0.02f).gameObject);

		var help = Obj("Help text");
		Add<HelperTextMenu>(help, h => {
			// The text and its shadow start at the same place, (0.5, 0.2), and both hud message
			// clips below name the two together.
			h.helpText = Gui("Help", help.transform, 0.5f, 0.2f);
			h.helpTextShadow = Gui("Help shadow", help.transform, 0.5f, 0.2f);
		});
		// The 0.2 passed to the show clip equals the y both texts are placed at above, while the
		// hide clip gets -1.
		Anim(help, false, Height("hud hide message", 0.3f, -1, "Help", "Help shadow"), Height("hud show message", 0.3f, 0.2f, "Help", "Help shadow"), Clip("hud hide hints", 0.3f), Clip("hud show hints", 0.3f));

		Add<MenuGameOverSequencer>(Obj("Menu sequencer"), s => {
			s.lootSubMenu = lootMenu;
			s.journalSubMenu = journalMenu;
			s.mapSubMenu = mapMenu;
			s.blackboardMenu = blackboardMenu;
			s.difficultyMenu = difficultyMenu;
			// Window builds a hidden Yes/No window, so the continue question stays out of sight
			// until the sequencer shows it.
			s.continueConfirmation = Window("Continue window", "Continue");
		});
		// The quit button has no parent and sits at (3, 0, 0); its confirm window starts hidden
		// like every window that Window makes.
		Add<QuitGameScript>(Button("Quit", null, new Vector3(3, 0, 0)), q => {
			q.hintTitle = "Quit";
			q.hintText = "Leave the game.";
			q.confirmWindow = Window("Quit window", "Do you really want to quit?");
		});

		var sparkles = Obj("Sparkles");
		Add<SparkleManager>(sparkles, s => {
			// Three profile sparkles, as many as the profile slots MenuOptions builds; every
			// sparkle hangs under the one Sparkles object.
			s.sparkleProfiles = new[] { Sparkle("Sparkle profile 1", sparkles), Sparkle("Sparkle profile 2", sparkles), Sparkle("Sparkle profile 3", sparkles) };
			s.sparkleDifficulty = Sparkle("Sparkle difficulty", sparkles);
			s.sparkleDifficultyCube = Sparkle("Sparkle difficulty cube", sparkles);
			s.sparkleBackToMenu = Sparkle("Sparkle back", sparkles);
			s.sparkleMap = Sparkle("Sparkle map", sparkles);
			s.sparkleJournalTemples = Sparkle("Sparkle temples", sparkles);
			s.sparkleAnn = Sparkle("Sparkle Ann", sparkles);
			s.sparkleDan = Sparkle("Sparkle Dan", sparkles);
			s.sparkleCameraApply = Sparkle("Sparkle apply", sparkles);
		});
	}

	/// <summary>The hint box: a title, a text, the permanent title and the back button.</summary>
	static void HintBox()
	{
		var box = Obj("Hint box");
		// The back object and the back sparkle both sit at (0.9, 0.1), the same place as the back
		// text, so the three overlap on screen.
		var back = Obj("Back to overview", box.transform, new Vector3(0.9f, 0.1f, 0));
		Add<BackScript>(back);
		// The hint box's texts stack on the right in screen fractions: the permanent menu title at
		// 0.95, the hint title and its shadow at 0.9, and the hint text at 0.85.
		Add<HintBoxScript>(box, h => {
			h.guiTitle = Gui("Hint title", box.transform, 0.8f, 0.9f);
			h.guiTitleShadow = Gui("Hint title shadow", box.transform, 0.8f, 0.9f);
			h.guiText = Gui("Hint", box.transform, 0.8f, 0.85f);
			h.permTitle = Gui("Menu title", box.transform, 0.8f, 0.95f);
			h.backText = Gui("Back text", box.transform, 0.9f, 0.1f);
			h.backText.text = "Back to overview";
			// The back texture is a GUITexture on the same object that carries BackScript.
			h.backTexture = Add<GUITexture>(back);
			h.backSparkle = Add<GUITexture>(Obj("Back sparkle", box.transform, new Vector3(0.9f, 0.1f, 0)));
		});
	}

	/// <summary>A clickable place that the camera moves to, lit with its hint while the mouse is on it.</summary>
	static T SubMenu<T>(string name, SubMenuType type, AnimationClip pose, string title, string text) where T : SubMenu
	{
		// Button gives the place a BoxCollider and a MeshRenderer; that renderer is the one the
		// highlight lists.
		GameObject go = Button(name, null, Vector3.zero);
		Add<MenuMouseHighlight>(go, h => {
			h.highlightables = new[] { go.renderer };
			h.highlightablesEnable = new Renderer[0];
			h.highlightGUIs = new GUITexture[0];
			h.hintTitle = title;
			h.hintText = text;
		});
		// The same title and text go to both the highlight and the sub-menu; the T is returned, so
		// callers can set further fields such as allowUserSelect.
		return Add<T>(go, s => {
			s.menuType = type;
			s.animationClip = pose;
			s.hintTitle = title;
			s.hintText = text;
		});
	}

	/// <summary>A clip that puts its object at a place (the camera's pose of a sub-menu).</summary>
	static AnimationClip Pose(string name, Vector3 position)
	{
		AnimationClip clip = Clip(name, 1f);
		// For i = 0, 1, 2 the character "xyz"[i] picks localPosition.x, .y or .z, and each curve
		// has the same value at time 0 and 1, so the clip holds the object still; Pose("map", (1,
		// 1, 0)) gives flat curves of 1, 1 and 0 on the object that plays it (path "").
		for (int i = 0; i < 3; i++) clip.SetCurve("", typeof(Transform), "localPosition." + "xyz"[i], AnimationCurve.Linear(0, position[i], 1, position[i]));
		return clip;
	}

	/// <summary>A confirmation window with its text, Yes and No; hidden until shown.</summary>
	static ConfirmationWindowScript Window(string name, string text)
	{
		var window = Obj(name);
		var script = Add<ConfirmationWindowScript>(window, w => {
			w.text = Gui(name + " text", window.transform, 0.5f, 0.5f);
			w.text.text = text;
			// Yes sits left of centre at x 0.45 and No right at 0.55, both just below the text at
			// y 0.5.
			w.accept = Add<GenericButtonScript>(GuiButton("Yes", window.transform, 0.45f, 0.45f));
			w.cancel = Add<GenericButtonScript>(GuiButton("No", window.transform, 0.55f, 0.45f));
		});
		// Deactivation comes after the components are added and filled, and covers the window's
		// text, Yes and No children too.
		window.SetActiveRecursively(false);
		return script;
	}

	static GameObject GuiButton(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent, new Vector3(x, y, 0));
		Add<GUITexture>(go);
		return go;
	}

	/// <summary>An object that the mouse can click: a box with a blank renderer.</summary>
	static GameObject Button(string name, Transform parent, Vector3 position)
	{
		// The BoxCollider is what a mouse click can hit; the MeshRenderer gets no mesh or material
		// here.
		GameObject go = Obj(name, parent, position);
		Add<BoxCollider>(go);
		Add<MeshRenderer>(go);
		return go;
	}

	/// <summary>
	/// With the defaults the text is empty and the object sits at position zero.
	/// </summary>
	static TextMesh Text(string name, Transform parent, string text = "", Vector3 position = default(Vector3))
	{
		GameObject go = Obj(name, parent, position);
		Add<MeshRenderer>(go);
		return Add<TextMesh>(go, t => t.text = text);
	}

	/// <summary>
	/// For a GUIText, x and y are screen fractions from 0 to 1, starting at the bottom left.
	/// </summary>
	static GUIText Gui(string name, Transform parent, float x, float y)
	{
		return Add<GUIText>(Obj(name, parent, new Vector3(x, y, 0)));
	}

	static ParticleEmitter Sparkle(string name, GameObject parent)
	{
		// Emission is off from the start, so a sparkle shows only once a script turns emit on.
		return Add<ParticleEmitter>(Obj(name, parent.transform), e => e.emit = false);
	}
}
