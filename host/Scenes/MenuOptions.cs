// The start's set-up of the menu's blackboard (three profile slots with their delete buttons), the
// sound and difficulty knobs, and the graphics options.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the blackboard's profile slots, then the knob options, then the graphics options with
	/// their own sub-menu.
	/// </summary>
	static void MenuOptions()
	{
		var profiles = Obj("Profiles", null, new Vector3(-2, 1.5f, 1));
		// One delete window is made here and shared by the delete buttons of all three slots.
		ConfirmationWindowScript deleteWindow = Window("Delete window", "Delete this profile?");
		var slots = new ProfileButtonScript[3];
		// Slots are numbered 1 to 3, and ProfileSlot places slot n at y = -0.5 × n, so they stack
		// at -0.5, -1 and -1.5 under the profiles root.
		for (int i = 0; i < 3; i++) slots[i] = ProfileSlot(profiles.transform, i + 1, deleteWindow);
		Add<ProfileButtonManager>(profiles, m => m.ProfileButtons = slots);

		var sound = Obj("Sound knobs", null, new Vector3(-1, 1, 2));
		var music = Obj("Music", sound.transform);
		// Every knob here hangs under the sound knobs object; the number passed to Knob becomes
		// its snappingSteps: 0 for brightness and volumes, 4 for the difficulty cube.
		Add<OptionsScript>(sound, o => {
			o.brightness = Knob("Brightness", sound.transform, 0);
			o.volumeEffects = Knob("Effects volume", sound.transform, 0);
			o.volumeMusic = Knob("Music volume", sound.transform, 0);
			// A second pair of knobs turns the same settings.
			o.volumeEffects2 = Knob("Effects volume 2", sound.transform, 0);
			o.volumeMusic2 = Knob("Music volume 2", sound.transform, 0);
			o.difficulty = Knob("Difficulty cube", sound.transform, 4);
			// The menu music plays from its own child object and loops.
			o.musicSource = Add<AudioSource>(music, a => { a.clip = Sound("menu music", 60); a.loop = true; });
		});

		var graphics = Obj("Graphics options", null, new Vector3(-1.5f, 1, 2));
		var manager = Add<CameraOptionsManager>(graphics, m => {
			// The quality knob gets 6 snapping steps, and each of the three hidden Yes/No windows
			// gets its own question.
			m.qualityKnob = Knob("Quality", graphics.transform, 6);
			m.confirmApply = Window("Apply window", "Keep these settings?");
			m.confirmDiscard = Window("Discard window", "Discard the changes?");
			m.confirmRestart = Window("Restart window", "The changes take effect when the game starts again.");
		});
		// One resolution text is shared by both resolution buttons, which differ only in the
		// direction of change.
		TextMesh resolution = Text("Resolution", graphics.transform);
		Add<CameraResolutionButtonScript>(Button("Resolution down", graphics.transform, Vector3.zero), b => { b.manager = manager; b.resolutionText = resolution; b.changeTo = CameraResolutionButtonScript.ResolutionChange.Lower; });
		Add<CameraResolutionButtonScript>(Button("Resolution up", graphics.transform, Vector3.zero), b => { b.manager = manager; b.resolutionText = resolution; b.changeTo = CameraResolutionButtonScript.ResolutionChange.Higher; });
		// The fullscreen and windowed buttons share one Animation and its single toggle clip and
		// differ only in the state they change to.
		AnimationClip toggle = Clip("fullscreen toggle", 1);
		Animation toggleAnimation = Anim(Obj("Fullscreen switch", graphics.transform), false, toggle);
		Add<CameraFullscreenButtonScript>(Button("Fullscreen", graphics.transform, Vector3.zero), b => { b.manager = manager; b.animation = toggleAnimation; b.linkedAnimation = toggle; b.changeTo = CameraFullscreenButtonScript.FullscreenState.Fullscreen; });
		Add<CameraFullscreenButtonScript>(Button("Windowed", graphics.transform, Vector3.zero), b => { b.manager = manager; b.animation = toggleAnimation; b.linkedAnimation = toggle; b.changeTo = CameraFullscreenButtonScript.FullscreenState.Windowed; });
		Add<CameraApplyButtonScript>(Button("Apply", graphics.transform, Vector3.zero), b => { b.manager = manager; b.hintTitle = "Apply"; b.hintText = "Try the new settings."; });
		// The graphics sub-menu is added with AddComponent and a cast, then filled field by field
		// below instead of through the SubMenu helper.
		var graphicsMenu = (SubMenuCameraOptions)Button("Graphics", null, Vector3.zero).AddComponent(typeof(SubMenuCameraOptions));
		graphicsMenu.menuType = SubMenuType.OptionsGraphics;
		// Its pose is at (-1.5, 1, 1), one unit nearer on z than the graphics options at (-1.5, 1,
		// 2).
		graphicsMenu.animationClip = Pose("graphics options", new Vector3(-1.5f, 1, 1));
		graphicsMenu.cameraOptions = manager;
		graphicsMenu.hintTitle = "Graphics";
		graphicsMenu.hintText = "Resolution, fullscreen and quality; then Apply.";
	}

	/// <summary>A profile slot: its texts, medal counters, progress bar and delete button.</summary>
	static ProfileButtonScript ProfileSlot(Transform parent, int number, ConfirmationWindowScript deleteWindow)
	{
		// The delete button sits 0.5 to the right of its slot, in the slot's own space.
		GameObject slot = Button("Profile " + number, parent, new Vector3(0, -0.5f * number, 0));
		GameObject delete = Button("Delete " + number, slot.transform, new Vector3(0.5f, 0, 0));
		Add<DeleteProfileScript>(delete, d => { d.confirmWindow = deleteWindow; d.hintTitle = "Delete"; d.hintText = "Delete this profile."; });
		GameObject bar = Obj("Progress " + number, slot.transform);
		Add<MeshRenderer>(bar);
		return Add<ProfileButtonScript>(slot, p => {
			p.createNewProfile = Text("New profile " + number, slot.transform, "Create new profile");
			p.profileName = Text("Name " + number, slot.transform);
			p.levelsCompleted = Text("Levels " + number, slot.transform);
			// The delete icon is the MeshRenderer that Button put on the delete object, and the
			// progress bar's renderer is the only other texture.
			p.deleteIcon = delete.renderer;
			p.otherTextures = new[] { bar.renderer };
			p.medalCounters = new TextMesh[4];
			// Counter names join the slot and counter numbers, so slot 2's third counter is
			// "Medals 2.3".
			for (int i = 0; i < 4; i++) p.medalCounters[i] = Text("Medals " + number + "." + (i + 1), slot.transform);
			p.progressBar = bar.transform;
			p.hintTitle = "Profile " + number;
			p.hintText = "Click to select this profile.";
			// Besides its plain title and text, the slot keeps separate hints for creating,
			// editing and the sub-menu.
			p.hintCreate = "Click to create a profile.";
			p.hintEditing = "Type a name and press Return.";
			p.hintSubMenu = "Create or select a profile.";
		});
	}

	/// <summary>A knob turned by dragging, its pose the time of a one-second clip.</summary>
	static MenuKnob Knob(string name, Transform parent, int steps)
	{
		GameObject go = Button(name, parent, Vector3.zero);
		// Each knob has its own one-second turn clip on its own Animation, and that clip is also
		// kept as linkedAnimation, with a scale of 0.01.
		AnimationClip turn = Clip(name + " turn", 1);
		Animation animation = Anim(go, false, turn);
		return Add<MenuKnob>(go, k => { k.animation = animation; k.linkedAnimation = turn; k.snappingSteps = steps; k.scale = 0.01f; k.changeSound = Sound("knob"); k.releaseSound = Sound("knob release"); });
	}
}
