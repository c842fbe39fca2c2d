/*
 * Runs the tutorial panel on the menu screens. A singleton component switches between a hints
 * display and a message using blended animations, and it starts at most one ordered hint sequence.
 * The blackboard sequence starts on entering the Blackboard sub-menu, which is checked at Start
 * and on each menu change. The first-time sequence starts through ShowFirstTimeSequence, and
 * whichever starts first blocks the other. The Hint subclasses below supply text, preconditions
 * and wait/show coroutines tied to the current sub-menu, difficulty changes, key input or saved
 * profiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelperTextMenu : HelperTextBase
{
    public static HelperTextMenu main;

    /// <summary>
    /// Set by the difficulty Changed event and read by HintSetDifficulty, both to skip that hint
    /// and to end it.
    /// </summary>
    internal bool difficultyChanged;

    /// <summary>
    /// Shared guard: once either sequence has started, neither OnChangeMenu nor
    /// ShowFirstTimeSequence starts another.
    /// </summary>
    private bool _aSequenceStarted;
    /// <summary>
    /// True while the hints panel is hidden; each Blend call is paired with a flip of this flag so
    /// an animation plays only on a real state change.
    /// </summary>
    private bool _hintsHidden;
    private bool _helpTextHidden;

    /// <summary>
    /// When set, HideHelpTextSequence leaves the hints panel hidden after the message goes away.
    /// </summary>
    internal bool helpTextSequenceBusy;

    /// <summary>
    /// Given to ShowSequence the first time the Blackboard sub-menu is current.
    /// </summary>
    public readonly Hint[] sequenceBlackboard =
    {
        new HintCreateProfile(),
        new HintSelectProfile()
    };

    public readonly Hint[] sequenceFirstTime =
    {
        new HintSetDifficulty(),
        new HintGoToMainMenu(),
        new HintMap(),
        new HintTemple(),
        new HintStart()
    };

    /// <summary>
    /// Hints outside both sequences; their ShowSequence waits on a key press or never ends, instead
    /// of following a menu.
    /// </summary>
    public readonly Hint[] nonsequenced =
    {
        new HintClickToContinue(),
        new HintClickToSkip(),
        new HintNewDiaryClick(),
        new HintNewElementClick(),
        new HintNewGemLevelClick(),
        new HintNewMedalClick(),
        new HintNewScoreAndMedalClick(),
        new HintNewScoreClick(),
        new HintPleaseWait(),
        new HintInstructionsControlsClick(),
        new HintInstructionsGoalClick(),
        new HintInstructionsTreasureClick()
    };

    /// <summary>
    /// Both panels are marked hidden before base.Awake runs, and main is assigned only after it, so
    /// HelperTextMenu.main is still unset during base.Awake.
    /// </summary>
    public override void Awake()
    {
        lineLength = 460;
        _hintsHidden = true;
        _helpTextHidden = true;
        base.Awake();
        main = this;
    }

    protected override IEnumerator HideHelpText()
    {
        yield return StartCoroutine(HideHelpTextSequence());
    }

    protected override IEnumerator ShowHelpText()
    {
        yield return StartCoroutine(ShowHelpTextSequence());
    }

    private IEnumerator HideHelpTextSequence()
    {
        // Captured before the hide animation's wait, so a busy flag or queue change during that
        // wait does not change the outcome.
        bool showHints = !helpTextSequenceBusy && !helpTextQueued;
        if (!_helpTextHidden)
        {
            animation.Blend("hud hide message");
            _helpTextHidden = true;
            // Waits the clip's length in scaled time before the hints may come back, so the two
            // animations do not overlap.
            float endTime = Time.time + animation["hud hide message"].length;
            while (Time.time < endTime) yield return null;
        }
        if (showHints && _hintsHidden)
        {
            _hintsHidden = false;
            animation.Blend("hud show hints");
        }
    }

    public override void HideHelp()
    {
        // Unlike HideHelpTextSequence, this path brings the hints back without checking
        // helpTextSequenceBusy or helpTextQueued.
        base.HideHelp();
        if (_hintsHidden)
        {
            _hintsHidden = false;
            animation.Blend("hud show hints");
        }
    }

    private IEnumerator ShowHelpTextSequence()
    {
        // Hints are hidden and their animation waited out first, so the message never appears on
        // top of them.
        if (!_hintsHidden)
        {
            _hintsHidden = true;
            animation.Blend("hud hide hints");
            float endTime = Time.time + animation["hud hide hints"].length;
            while (Time.time < endTime) yield return null;
        }
        // If a message is already up, the full hide step runs first so the show animation starts
        // again from the hidden state.
        if (!_helpTextHidden)
        {
            yield return StartCoroutine(HideHelpTextSequence());
        }
        animation.Blend("hud show message");
        _helpTextHidden = false;
    }

    public void Start()
    {
        // Start runs after every Awake, so OptionsScript.main and Manager.subMenuManager are read
        // after their own setup.
        OptionsScript.main.difficulty.Changed += OnChangeDifficulty;
        Manager.subMenuManager.onChangeMenu += OnChangeMenu;
        // Calls the handler once with the current sub-menu, so a Blackboard that is already open
        // when Start runs still triggers its sequence.
        OnChangeMenu(Manager.subMenuManager.currentSubMenu);
    }

    private void OnChangeMenu(SubMenuType newMenu)
    {
        if (_aSequenceStarted) return;
        if (newMenu == SubMenuType.Blackboard)
        {
            StartCoroutine(ShowSequence(sequenceBlackboard));
            _aSequenceStarted = true;
        }
    }

    private void OnChangeDifficulty(float obj)
    {
        difficultyChanged = true;
    }

    public void ShowFirstTimeSequence()
    {
        if (_aSequenceStarted) return;
        StartCoroutine(ShowSequence(sequenceFirstTime));
        _aSequenceStarted = true;
    }
}

/// <summary>
/// A hint that waits until its sub-menu is entered and stays shown while that sub-menu stays
/// current; both coroutines are sealed so subclasses only set text.
/// </summary>
public abstract class HintInMenu : Hint
{
    private readonly SubMenuType _menu;

    protected HintInMenu(SubMenuType menu)
    {
        _menu = menu;
    }

    public sealed override System.Collections.IEnumerator WaitSequence()
    {
        while (Manager.subMenuManager.currentSubMenu != _menu) yield return null;
    }

    public sealed override System.Collections.IEnumerator ShowSequence()
    {
        while (Manager.subMenuManager.currentSubMenu == _menu) yield return null;
    }
}

/// <summary>
/// The precondition is false once the target sub-menu is current; for example, HintMap built with
/// Maps is skipped if Maps is already open.
/// </summary>
public abstract class HintGoToMenu : Hint
{
    private readonly SubMenuType _toMenu;

    protected HintGoToMenu(SubMenuType toMenu)
    {
        _toMenu = toMenu;
        precondition = () => Manager.subMenuManager.currentSubMenu != _toMenu;
    }
}

public class HintCreateProfile : Hint
{
    public HintCreateProfile()
    {
        text = L.Get("Welcome to Diamond Dan!\nCreate a profile by clicking on one of the slots.", "tutorial menu");
        // Shown only when no saved profile exists.
        precondition = () => !DoesHaveProfile();
    }

    /// <summary>
    /// Stops at the first profile whose exists flag is set; an empty or all-empty profile list
    /// gives false.
    /// </summary>
    private static bool DoesHaveProfile()
    {
        bool res = false;
        foreach (Profile pro in Options.profiles)
        {
            if (!pro.exists) continue;
            res = true;
            break;
        }
        return res;
    }
}

public class HintSelectProfile : HintInMenu
{
    public HintSelectProfile() : base(SubMenuType.Blackboard)
    {
        text = L.Get("Please select or create a profile.", "tutorial menu");
    }
}

public class HintPleaseWait : Hint
{
    public HintPleaseWait()
    {
        text = L.Get("Please wait...", "tutorial menu");
    }

    /// <summary>
    /// Never finishes by itself; it ends only if whatever runs the coroutine stops it.
    /// </summary>
    public override System.Collections.IEnumerator ShowSequence()
    {
        while (true) yield return null;
    }
}

public class HintClickToContinue : Hint
{
    public HintClickToContinue()
    {
        text = L.Get("Click or press any key.", "tutorial menu");
    }

    public override System.Collections.IEnumerator ShowSequence()
    {
        // Input is ignored for the first 0.5 s, so a key already held when the hint appears does
        // not dismiss it at once.
        float delay = Time.time + 0.5f;
        while (Time.time < delay) yield return null;
        while (!Input.anyKey) yield return null;
    }
}

public class HintClickToSkip : HintClickToContinue
{
    public HintClickToSkip()
    {
        text = L.Get("Click or press any key to skip.", "tutorial menu");
    }
}

public class HintNewScoreAndMedalClick : HintClickToContinue
{
    public HintNewScoreAndMedalClick()
    {
        // The base constructor runs first, so this prepends a line to the inherited prompt, giving
        // "You've got a new highscore and medal!\nClick or press any key."; the sibling classes
        // below do the same.
        text = L.Get("You've got a new highscore and medal!", "tutorial menu") + "\n" + text;
    }
}

public class HintNewScoreClick : HintClickToContinue
{
    public HintNewScoreClick()
    {
        text = L.Get("You've got a new highscore!", "tutorial menu") + "\n" + text;
    }
}

public class HintNewMedalClick : HintClickToContinue
{
    public HintNewMedalClick()
    {
        text = L.Get("You've got a new medal!", "tutorial menu") + "\n" + text;
    }
}

public class HintNewDiaryClick : HintClickToContinue
{
    public HintNewDiaryClick()
    {
        text = L.Get("You've got a new diary entry!", "tutorial menu") + "\n" + text;
    }
}

public class HintNewElementClick : HintClickToContinue
{
    public HintNewElementClick()
    {
        text = L.Get("You've unlocked a new game element!", "tutorial menu") + "\n" + text;
    }
}

public class HintNewGemLevelClick : HintClickToContinue
{
    public HintNewGemLevelClick()
    {
        text = L.Get("You've unlocked a new gem type!", "tutorial menu") + "\n" + text;
    }
}

public class HintInstructionsControlsClick : HintClickToContinue
{
    public HintInstructionsControlsClick()
    {
        text = L.Get("These are the keys you use to control Dan.", "tutorial menu") + "\n" + text;
    }
}

public class HintInstructionsTreasureClick : HintClickToContinue
{
    public HintInstructionsTreasureClick()
    {
        text = L.Get("Find these treasures to increase your score!", "tutorial menu") + "\n" + text;
    }
}

public class HintInstructionsGoalClick : HintClickToContinue
{
    public HintInstructionsGoalClick()
    {
        text = L.Get("To win a level, get to the bottom and find the map.", "tutorial menu") + "\n" + text;
    }
}

public class HintSetDifficulty : Hint
{
    public HintSetDifficulty()
    {
        text = L.Get("Drag the cube to select a difficulty.", "tutorial menu");
        // Reads the singleton at evaluation time, so HelperTextMenu.main must exist by then.
        precondition = () => !HelperTextMenu.main.difficultyChanged;
    }

    /// <summary>
    /// Ends either when the difficulty changes or when the user leaves the OptionsDifficulty
    /// sub-menu.
    /// </summary>
    public override System.Collections.IEnumerator ShowSequence()
    {
        while (!HelperTextMenu.main.difficultyChanged && Manager.subMenuManager.currentSubMenu == SubMenuType.OptionsDifficulty) yield return null;
    }
}

public class HintGoToMainMenu : HintGoToMenu
{
    public HintGoToMainMenu()
        : base(SubMenuType.Main)
    {
        text = L.Get("Click 'Back to overview' when you are done.", "tutorial menu");
    }
}

public class HintMap : HintGoToMenu
{
    public HintMap()
        : base(SubMenuType.Maps)
    {
        text = L.Get("Click on the map on the table to select your next destination.", "tutorial menu");
    }
}

public class HintTemple : HintGoToMenu
{
    public HintTemple()
        : base(SubMenuType.Journal)
    {
        text = L.Get("Click on the little temple to travel there. This will open the journal entry for that level.", "tutorial menu");
    }
}
