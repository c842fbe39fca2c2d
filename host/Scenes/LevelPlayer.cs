// The start's set-up of the level's characters, HUD and hints.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>A character's object, inactive until GameManager enables the chosen one.</summary>
	static GameObject CharacterObject(string name)
	{
		return Inactive(Obj(name));
	}

	/// <summary>Dan: the player's parts, and his hang sensor, his hang collider and the dynamite he throws.</summary>
	static GameObject DanObject()
	{
		GameObject go = CharacterObject("Dan");
		Add<Rigidbody>(go, r => r.freezeRotation = true);
		Add<Dan>(go, dan => {
			PlayerParts(dan);
			dan.sensorHang = SensorObject(go, "Sensor Hang", new Vector3(0, 0.45f, 0), new Vector3(0, 90, 0), 0.4f);
			dan.colliderHang = HangCollider(dan);
			dan.dynamitePrefab = DynamitePrefab();
		});
		return go;
	}

	/// <summary>The stick of dynamite: a small body that a fuse blows up with the blocks round it.</summary>
	static Dynamite DynamitePrefab()
	{
		GameObject go = Engine.Asset(Obj("Dynamite"));
		Add<Rigidbody>(go);
		return Add<Dynamite>(go, d => { d.collider = Add<BoxCollider>(go, c => c.size = Vector3.one * 0.2f); d.radius = 1.2f; });
	}

	/// <summary>Ann: the player's parts, and her hang sensor, her two axe sensors (updated by her when she swings) and her hang collider.</summary>
	static GameObject AnnObject()
	{
		GameObject go = CharacterObject("Ann");
		Add<Rigidbody>(go, r => r.freezeRotation = true);
		Add<Ann>(go, ann => {
			PlayerParts(ann);
			ann.sensorHang = SensorObject(go, "Sensor Hang", new Vector3(0, 0.45f, 0), new Vector3(0, 90, 0), 0.4f);
			ann.sensorAxe = SensorObject(go, "Sensor Axe", Vector3.zero, new Vector3(0, 90, 0), 0.8f);
			ann.sensorAxe2 = SensorObject(go, "Sensor Axe 2", Vector3.zero, new Vector3(45, 90, 0), 1.2f);
			ann.sensorAxe.enabled = ann.sensorAxe2.enabled = false;
			ann.colliderHang = HangCollider(ann);
		});
		return go;
	}

	/// <summary>
	/// The hand that holds a ledge: a box ahead of the body at shoulder height, reaching over the ledge from
	/// where the front sensor stops the body; off until the character grabs.
	/// </summary>
	static Collider HangCollider(Player player)
	{
		GameObject hang = Obj("Hang Collider", player.transform, new Vector3(0.35f, 0.3f, 0));
		hang.tag = "Player";
		player.disableRecObjectsList = new[] { hang };
		return Add<BoxCollider>(hang, c => c.size = new Vector3(0.3f, 0.2f, 0.2f));
	}

	/// <summary>
	/// What every character has: a body on the Player layer (a capsule and a sphere, tagged Player), its sensors (feet, front,
	/// back and two sweet spots inside it), its sounds, a hand, a death effect and an animation for each
	/// CharacterAnimations value.
	/// </summary>
	static void PlayerParts(Player player)
	{
		GameObject go = player.gameObject;
		go.layer = Layer("Player");
		go.tag = "Player";
		player.colliderA = Add<CapsuleCollider>(go, c => { c.radius = 0.25f; c.height = 0.96f; });
		GameObject upper = Obj("Upper Body", go.transform, new Vector3(0, 0.2f, 0));
		upper.tag = "Player";
		player.colliderB = Add<SphereCollider>(upper, c => c.radius = 0.2f);
		player.sensorFeet = SensorObject(go, "Sensor Feet", new Vector3(0, -0.3f, 0), new Vector3(90, 0, 0), 0.25f);
		player.sensorFront = SensorObject(go, "Sensor Front", Vector3.zero, new Vector3(0, 90, 0), 0.4f);
		player.sensorBack = SensorObject(go, "Sensor Back", Vector3.zero, new Vector3(0, -90, 0), 0.4f);
		player.sweetSpot = SensorObject(go, "Sweet Spot", Vector3.zero, Vector3.zero, 0.05f);
		player.sweetSpot2 = SensorObject(go, "Sweet Spot 2", new Vector3(0, 0.3f, 0), Vector3.zero, 0.05f);
		player.sounds = Add<SoundManagerPlayer>(go, s => {
			s.sounds = new[] { "jump", "axeWoosh", "axeHit", "death", "deathFall", "deathDrown" }.Select(n => Sound(n)).ToArray();
			s.touchGround = Sound("touchGround");
			s.tentacle = Sound("tentacle");
		});
		player.hand = Add<CharacterHand>(Obj("Hand", go.transform, new Vector3(0.3f, 0, 0)));
		player.dieEffect = Effect("Die Effect");
		player.disableRecObjectsList = new GameObject[0];
		player.enableObjectsList = new GameObject[0];
		Animation model = Anim(Obj("Model", go.transform), false);
		player.animation = Add<CharacterAnimation>(go, a => {
			a.animatedObject = model;
			a.layers = new[] { new CharacterAnimation.AnimationLayer {
				animations = Enum.GetValues(typeof(CharacterAnimations)).Cast<CharacterAnimations>()
					.Select(c => new CharacterAnimation.AnimationLayerItem { clip = Clip(c.ToString(), 1f), linkedAnimation = c }).ToArray()
			} };
		});
	}

	/// <summary>A sensor: its ray runs along its forward axis for its scale on that axis.</summary>
	static Sensor SensorObject(GameObject player, string name, Vector3 position, Vector3 rotation, float length)
	{
		GameObject go = Obj(name, player.transform, position);
		go.transform.localRotation = Quaternion.Euler(rotation);
		go.transform.localScale = new Vector3(1, 1, length);
		return Add<Sensor>(go);
	}

	/// <summary>
	/// The HUD: score, depth and multiplier as text; the multiplier meter, strength, depth marker and key as
	/// images; the pause menu (hidden) with its sliders and buttons; the victory sign (hidden; its picture in the
	/// chosen language) and sound.
	/// </summary>
	static Hud HudObject()
	{
		GameObject go = Obj("Hud");
		Anim(go, false, Clip("hud_appear", 0.5f), Clip("hud_idle", 1f), Clip("hud_victory", 1f), Clip("hud_score", 0.3f), Clip("hud_multiplier", 0.3f),
			Clip("hud_strength", 0.3f), Height("hud_helpTextAppear", 0.3f, 0.2f, "Hints/Help Text", "Hints/Help Text Shadow"), Height("hud_helpTextDisappear", 0.3f, -1, "Hints/Help Text", "Hints/Help Text Shadow"));

		Add<HudCounterTracker>(Text("Score", go.transform, 0.1f, 0.95f), t => { t.variable = HudVars.Score; t.duration = 0.3f; t.maxSpeed = 100000; });
		Add<HudFormattedTracker>(Text("Depth", go.transform, 0.5f, 0.95f), t => { t.variable = HudVars.PlayerDepth; t.smooth = false; t.postfix = " m"; });
		Add<HudFormattedTracker>(Text("Multiplier", go.transform, 0.8f, 0.95f), t => { t.variable = HudVars.Multiplier; t.smooth = false; t.prefix = "x"; });
		Add<HudBarTracker>(Image("Multiplier Meter", go.transform, 0.8f, 0.9f), t => { t.variable = HudVars.MultiplierMeter; t.axis = Axis.Horizontal; t.maxScale = 100; t.maxValue = 5; t.smooth = false; });
		Add<HudBarTracker>(Image("Strength", go.transform, 0.1f, 0.9f), t => { t.variable = HudVars.Strength; t.axis = Axis.Vertical; t.maxScale = 100; t.smooth = false; });
		Add<HudPositionTracker>(Image("Depth Marker", go.transform, 0.95f, 0.5f), t => { t.variable = HudVars.PlayerDepth; t.maxValueVariable = HudVars.LevelDepth; t.start = new Vector2(0, 300); t.end = new Vector2(0, 20); });
		Add<HudItemTracker>(Image("Key", go.transform, 0.9f, 0.9f), t => { t.variable = HudVars.Key; t.end = new Vector2(0.9f, 0.9f); });

		GameObject menu = Obj("Pause Menu", go.transform);
		HudSlider Slider(string name, float y) { return Add<HudSlider>(Image(name, menu.transform, 0.5f, y), s => { s.min = new Vector2(-100, 0); s.max = new Vector2(100, 0); }); }
		HudButton Button(string name, float y) { return Add<HudButton>(Text(name, menu.transform, 0.5f, y, name)); }

		return Add<Hud>(go, h => {
			h.sliderBrightness = Slider("Brightness", 0.6f);
			h.sliderEffects = Slider("Effects", 0.5f);
			h.sliderMusic = Slider("Music", 0.4f);
			h.buttonContinue = Button("Continue", 0.3f);
			h.buttonExit = Button("Exit", 0.2f);
			h.menu = menu;
			GameObject victory = Image("Victory", go.transform, 0.5f, 0.5f);
			Add<GuiTextureLocalizer>(victory);
			h.victoryObjects = new[] { Inactive(victory) };
			h.victorySound = Add<AudioSource>(go, a => a.clip = Sound("victory", 3f));
		});
	}

	static GameObject Text(string name, Transform parent, float x, float y, string text = "")
	{
		GUIText gui = Gui(name, parent, x, y);
		gui.text = text;
		return gui.gameObject;
	}

	static GameObject Image(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent, new Vector3(x, y, 0));
		Add<GUITexture>(go, t => { t.texture = Texture(name); t.pixelInset = new Rect(0, 0, 32, 32); });
		return go;
	}

	/// <summary>The in-game hints, in the HUD (whose clips show and hide their text): their text with its shadow, and the two pointing arrows (hidden until a hint shows one).</summary>
	static void HelperTextGameObject(Hud hud)
	{
		GameObject go = Obj("Hints", hud.transform);
		Add<HelperTextGame>(go, h => {
			h.helpText = Text("Help Text", go.transform, 0.5f, 0.2f).GetComponent<GUIText>();
			h.helpTextShadow = Text("Help Text Shadow", go.transform, 0.5f, 0.2f).GetComponent<GUIText>();
			h.arrowLeft = Inactive(Image("Arrow Left", go.transform, 0.3f, 0.5f)).GetComponent<GUITexture>();
			h.arrowRight = Inactive(Image("Arrow Right", go.transform, 0.7f, 0.5f)).GetComponent<GUITexture>();
		});
	}
}
