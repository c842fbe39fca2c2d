/*
 * Defines the tutorial hints and the level-dependent order in which they are shown. Each Hint
 * carries a text and ends its ShowSequence coroutine when its own condition is met: input is seen,
 * a static flag in HelpVars turns true, or a timer runs out. HelperTextGame waits two seconds
 * after starting, picks one hint array by level number and character, and passes it to the
 * inherited ShowSequence(Hint[]) routine. Pointer hints also show an on-screen arrow through the
 * arrowLeft and arrowRight textures of HelperTextGame.main.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Hint {
	/// <summary>
	/// Global progress flags shared by every hint. They are static, so they keep their values
	/// across scenes until Reset is called.
	/// </summary>
	public struct HelpVars {
		public static bool jumpedDouble;
		public static bool pushed;
		public static bool gotMap;
		public static bool hung;
		public static bool gotKey;
		public static bool atChest;
		public static bool chestOpened;
		public static bool atDoor;
		public static bool doorOpened;
		public static bool doorEntered;
		public static bool crumbleBroken;
		public static bool switchedSide;
		public static bool pushedEdge;
		public static bool blockHacked;
		public static bool atEndDoor;

		/// <summary>
		/// Clears every public bool field by reflection, so a newly added flag is included without
		/// editing this method.
		/// </summary>
		public static void Reset () {
			var fields = typeof(HelpVars).GetFields ();
			foreach (var field in fields) {
				// The target is null because the fields are static.
				if (field.FieldType == typeof (bool)) field.SetValue (null, false);
			}
		}
	}

	public delegate bool Condition ();
	public string text;
	/// <summary>
	/// A Condition returns true while the hint should stay on screen. The default never ends by
	/// itself, so a hint that keeps it must override ShowSequence.
	/// </summary>
	public Condition precondition = (() => true);

	protected Hint () {
	}

	/// <summary>
	/// Finishes on the first frame the precondition returns false, or on the first frame if it is
	/// already false.
	/// </summary>
	public virtual IEnumerator ShowSequence () {
		while (precondition()) yield return null;
	}

	/// <summary>
	/// The default waits one frame before the hint starts. Subclasses can delay the hint until a
	/// game event happens.
	/// </summary>
	public virtual IEnumerator WaitSequence () {
		yield return null;
	}
}

public class TimedHint : Hint {
	public float duration;

	protected TimedHint (float duration) {
		var d = duration;
		this.duration = d;
		// Captures the local copy d rather than the field, so changing duration later does not
		// change this condition.
		precondition = () => d > 0;
	}

	/// <summary>
	/// Sealed, so every timed hint stays up exactly duration seconds, whatever the precondition
	/// says.
	/// </summary>
	public sealed override IEnumerator ShowSequence () {
		var endTime = Time.time + duration;
		while (Time.time < endTime) {
			yield return null;
		}
	}
}

public class HelperTextGame : HelperTextBase {
	public static HelperTextGame main;
	public readonly Hint[] nonsequenced = new Hint[] {
		new HintCheckpoint ()
	};

	public readonly Hint[] sequence1 = new Hint[] {
		new HintMove (),
		new HintJump (),
		new HintDblJump (),
		new HintPush (),
		new HintPush2 (),
		new HintGetMap (),
		new HintGotMap (),
		new HintPushedEdge (),
		new HintCorners (),
		new HintExit ()
	};

	public readonly Hint[] sequence10 = new Hint[] {
		new HintHang (),
		new HintEnergy (),
		new HintScore (),
		new HintDepth (),
		new HintDone ()
	};

	public readonly Hint[] sequence12 = new Hint[] {
		new HintMultiplier (),
		new HintMultiplier2 ()
	};

	public readonly Hint[] sequence13 = new Hint[] {
		new HintBreakCrumble()
	};

	public readonly Hint[] sequence29 = new Hint[] {
		new HintHack()
	};

	public readonly Hint[] sequence33 = new Hint[] {
		new HintKeyDoor(),
		new HintOpenDoor(),
		new HintEnterDoor(),
		new HintRespawn()
	};

	public readonly Hint[] sequence34 = new Hint[] {
		new HintKeyChest(),
		new HintOpenChest()
	};

	public GUITexture arrowLeft;
	public GUITexture arrowRight;

	public HelperTextGame () {

	}

	/// <summary>
	/// lineLength is set before base.Awake, so it is already in place when the base method runs.
	/// </summary>
	public override void Awake () {
		lineLength = 560;
		base.Awake ();
		// Pointer hints read their arrows through main, so this must run before any of them is
		// shown.
		main = this;
	}

	public IEnumerator Start () {
		// Waits two seconds of game time before the first hint appears.
		var startTime = Time.time + 2;
		while (Time.time < startTime) {
			yield return null;
		}
		Hint[] hints = null;
		// Levels 1, 10, 12, 13 and 29 show hints only when playing as Dan. Levels 33 and 34 show
		// them for any character. Any other level shows none.
		switch (GameData.info.levelNumber) {
		case 1:
			if (GameData.character == Character.Dan)
				hints = sequence1;
			break;
		case 10:
			if (GameData.character == Character.Dan)
				hints = sequence10;
			break;
		case 12:
			if (GameData.character == Character.Dan)
				hints = sequence12;
			break;
		case 13:
			if (GameData.character == Character.Dan)
				hints = sequence13;
			break;
		case 29:
			if (GameData.character == Character.Dan)
				hints = sequence29;
			break;
		case 33:
			hints = sequence33;
			break;
		case 34:
			hints = sequence34;
			break;
		}

		if (hints != null)
			StartCoroutine (ShowSequence (hints));
	}

	protected override IEnumerator HideHelpText () {
		Hud.main.HideHelpText ();
		yield return null;
	}

	protected override IEnumerator ShowHelpText () {
		Hud.main.ShowHelpText ();
		yield return null;
	}
}

/// <summary>
/// A timed hint that also places an arrow texture at a screen point for as long as it is shown.
/// </summary>
public class PointerTimedHint : Hint {
	public enum Direction {Left, Right}

	public Direction direction;
	public Vector2 offset;
	public Vector2 normalizedPos;

	public float duration;

	protected PointerTimedHint (float duration, Direction direction, Vector2 normalizedPos, Vector2 offset) {
		var d = duration;
		this.duration = d;
		this.direction = direction;
		this.offset = offset;
		this.normalizedPos = normalizedPos;
		precondition = () => d > 0;
	}

	public sealed override IEnumerator ShowSequence () {
		// Both hints and all pointer hints share the same two arrow objects.
		var arrow = direction == Direction.Left ? HelperTextGame.main.arrowLeft : HelperTextGame.main.arrowRight;
		arrow.gameObject.SetActiveRecursively (true);
		// GUITexture positions are in viewport units (0 to 1). z = 20 sets the draw order among
		// GUI elements.
		var pos = (Vector3)normalizedPos;
		pos.z = 20;
		arrow.transform.localPosition = pos;
		// Only the inset origin is replaced, so the arrow keeps its size. For example, HintEnergy
		// places it at (0.1, 0.9) and shifts it 40 pixels right.
		var pixelInset = arrow.pixelInset;
		pixelInset.x = offset.x; 
		pixelInset.y = offset.y; 
		arrow.pixelInset = pixelInset;
		var endTime = Time.time + duration;
		while (Time.time < endTime) {
			yield return null;
		}
		// Hides the arrow once the duration has passed.
		arrow.gameObject.SetActiveRecursively (false);
	}
}

public class HintMove : Hint {
	public HintMove () {
		text = L.Get ("Use the arrow keys to move right or left.", "tutorial game");
		// GetAxis is 0 while there is no horizontal input, so the hint ends on the first movement.
		precondition = () => {
			return Input.GetAxis ("Horizontal") == 0;
		};
	}
}

public class HintJump : Hint {
	public HintJump () {
		text = L.Get ("Press [UP] or [SPACE] to jump.", "tutorial game");
		// Ends on any frame where Up or Space is held, before the jump itself is checked.
		precondition = () => {
			return !Input.GetKey (KeyCode.UpArrow) && !Input.GetKey (KeyCode.Space);
		};
	}
}

public class HintDblJump : Hint {
	public HintDblJump () {
		text = L.Get ("Make a double jump by pressing the jump button twice.", "tutorial game");
		precondition = () => {
			return !HelpVars.jumpedDouble;
		};
	}
}

public class HintPush : Hint {
	public HintPush () {
		text = L.Get ("Unobstructed blocks can be pushed away by pressing an arrow key together with [CTRL].", "tutorial game");
		precondition = () => {
			return !HelpVars.pushed;
		};
	}
}

public class HintPush2 : TimedHint {
	public HintPush2 () : base (6) {
		text = L.Get ("You can push blocks in any direction while they dont move.", "tutorial game");
	}
}

public class HintGetMap : Hint {
	public HintGetMap () {
		text = L.Get ("Press [ENTER] to pick up the map on the altar at the bottom of the tower.", "tutorial game");
		precondition = () => {
			return !HelpVars.gotMap;
		};
	}
}

public class HintGotMap : TimedHint {
	public HintGotMap () : base (5) {
		text = L.Get ("The exit doors are open now. Go find them!", "tutorial game");
	}
}

public class HintPushedEdge : Hint {
	public HintPushedEdge () {
		text = L.Get ("Blocks can be pushed off at the side of the tower.", "tutorial game");
		precondition = () => {
			return !HelpVars.pushedEdge;
		};
	}

	/// <summary>
	/// Ends when a block has been pushed off the edge, or after 10 seconds at the latest, so this
	/// hint never blocks the sequence for long.
	/// </summary>
	public override IEnumerator ShowSequence () {
		var endTime = Time.time + 10;
		while (precondition () && Time.time < endTime) {
			yield return null;
		}
	}
}

public class HintCorners : Hint {
	public HintCorners () {
		text = L.Get ("Keep walking at a corner to get to another side of the tower.", "tutorial game");
		precondition = () => {
			return !HelpVars.switchedSide;
		};
	}
}

public class HintExit : Hint {
	public HintExit () {
		text = L.Get ("Press [ENTER] in front of the door to escape the temple.", "tutorial game");
		precondition = () => {
			return !HelpVars.doorEntered;
		};
	}
}

public class HintHang : Hint {
	public HintHang () {
		text = L.Get ("To hang from an edge, jump against it and hold the arrow key.", "tutorial game");
		precondition = () => {
			return !HelpVars.hung;
		};
	}
}

/// <summary>
/// Points left at the screen point (0.1, 0.9) for 6 seconds.
/// </summary>
public class HintEnergy : PointerTimedHint {
	public HintEnergy () : base (6, Direction.Left, new Vector2 (0.1f, 0.9f), new Vector2 (40, 0)) {
		text = L.Get ("This bar shows your energy. Pushing a block uses it all up; wait until it is full to push again.", "tutorial game");
	}
}

public class HintScore : PointerTimedHint {
	public HintScore () : base (6, Direction.Left, new Vector2 (0.1f, 0.95f), new Vector2 (60, -16)) {
		text = L.Get ("This is your score. Pick up treasure to raise it.", "tutorial game");
	}
}

public class HintDepth : PointerTimedHint {
	/// <summary>
	/// Points right from near the middle of the right edge, moved 48 pixels left and 150 pixels up.
	/// </summary>
	public HintDepth () : base (6, Direction.Right, new Vector2 (0.95f, 0.5f), new Vector2 (-48, 150)) {
		text = L.Get ("This shows how deep you are. The map lies at the bottom of the tower.", "tutorial game");
	}
}

public class HintMultiplier : PointerTimedHint {
	public HintMultiplier () : base (6, Direction.Right, new Vector2 (0.8f, 0.95f), new Vector2 (-48, -16)) {
		text = L.Get ("Setting off a trap without getting killed raises your score multiplier.", "tutorial game");
	}
}

public class HintMultiplier2 : PointerTimedHint {
	public HintMultiplier2 () : base (6, Direction.Right, new Vector2 (0.8f, 0.9f), new Vector2 (-48, 0)) {
		text = L.Get ("The multiplier drops again as this meter runs down.", "tutorial game");
	}
}

public class HintDone : TimedHint {
	public HintDone () : base (10) {
		text = L.Get ("This should get you started. Good luck!", "tutorial game");
	}
}

public class HintBreakCrumble : Hint {
	public HintBreakCrumble () {
		text = L.Get ("Crumble Traps can be broken by pushing them against another block.", "tutorial game");
		precondition = () => {
			// The character check also stops this hint if it is used outside the Dan-only branch
			// in Start.
			return !HelpVars.crumbleBroken && GameData.character == Character.Dan;
		};
	}
}

public class HintHack : Hint {
	public HintHack () {
		text = L.Get ("Press [CTRL] to destroy blocks with your pick axe.", "tutorial game");
		precondition = () => {
			return !HelpVars.blockHacked;
		};
	}
}

public class HintKeyChest : Hint {
	public HintKeyChest () {
		text = L.Get ("You need a key to open a chest. Find a key.", "tutorial game");
	}

	/// <summary>
	/// Nothing about chests is said until the player reaches a chest.
	/// </summary>
	public override IEnumerator WaitSequence () {
		while (!HelpVars.atChest) yield return null;
	}

	/// <summary>
	/// Keeps the message up for at least 3 seconds, even if a key is already held.
	/// </summary>
	public override IEnumerator ShowSequence () {
		var endTime = Time.time + 3;
		while (Time.time < endTime) {
			yield return null;
		}

		// Then stays until the player holds a key or the chest has already been opened. This lets
		// HintOpenChest follow with the right instruction.
		while (!HelpVars.gotKey && !HelpVars.chestOpened) {
			yield return null;
		}
	}
}

public class HintOpenChest : Hint {
	public HintOpenChest () {
		text = L.Get ("To open a chest with a key, press [ENTER] in front of it.", "tutorial game");
		// Ends as soon as any chest is opened.
		precondition = () => {
			return !HelpVars.chestOpened;
		};
	}
}
