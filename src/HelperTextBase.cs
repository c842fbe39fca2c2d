/*
 * Shows hint text in a pair of GUIText labels, a text and its shadow, one hint at a time, with
 * subclasses supplying the show and hide animations. ShowHelp records each hint's type, stops any
 * hint on screen and starts ShowHintSequence. ShowHintSequence waits for the hint's precondition,
 * its WaitSequence and a free label, then animates the text in and word-wraps it. It then runs the
 * hint's own ShowSequence and animates the text out. ShowSequence plays an array of hints one
 * after another, and HideHelp stops everything and hides the text if a hint was showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class HelperTextBase : MonoBehaviour
{
    public GUIText helpText;
    public GUIText helpTextShadow;


    /// <summary>
    /// Keyed by the hint's runtime type, so two hint objects of the same class count as one shown
    /// hint; only the key's presence matters.
    /// </summary>
    Dictionary<System.Type, bool> _hintsShown;
    /// <summary>
    /// True from just before ShowHelpText until half a second after HideHelpText; other
    /// ShowHintSequence coroutines wait while it is set.
    /// </summary>
    bool _busy = false;

    Hint _currentHint;

    // True if hint will be replace by another one (sequenced)
    internal bool helpTextQueued = false;

    /// <summary>
    /// Maximum line width in pixels, compared in SetText against the label's measured screen rect.
    /// </summary>
    protected float lineLength = 560f;

    public virtual void Awake() {
        this._hintsShown = new Dictionary<System.Type, bool>();
        this.helpText.text = "";
        this.helpTextShadow.text = "";
        Hint.HelpVars.Reset();
    }



    protected IEnumerator ShowSequence(Hint[] sequence)
    {
        if (sequence.Length > 0) {
            // Set before the initial half-second wait, so the flag is already true during the
            // delay.
            helpTextQueued = true;
        }

        yield return new WaitForSeconds(0.5F);

        for (int i = 0; i < sequence.Length; i++)
        {
            // tell the helper to wait after we done this one
            helpTextQueued = i < sequence.Length - 1;


            var hint = sequence[i];

            // start a sequence
            yield return StartCoroutine(ShowHintSequence(hint));
        }

        helpTextQueued = false;
    }
    

    /// <summary>
    /// Hides help directly.
    /// </summary>
    public virtual void HideHelp()
    {
        helpTextQueued = false;
        // StopAllCoroutines also ends a running ShowSequence or ShowHintSequence, so nothing
        // queued resumes; the hide coroutine is started afterwards so it survives.
        StopAllCoroutines();
        if (_busy) {
            StartCoroutine(HideHelpText());
            _busy = false;
        }
    }



    /// <summary>
    /// Show help text
    /// </summary>
    /// <param name="hint">Hint to show</param>
    /// <param name="oneTimeOnly">True: only shows its text once, False: show it whenever triggered</param>
    public void ShowHelp(Hint hint, bool oneTimeOnly = false)
    {
        // The type is recorded on the first call whatever oneTimeOnly was, so a later oneTimeOnly
        // call for that type is skipped even if the first showed freely.
        if (this._hintsShown.ContainsKey(hint.GetType()))
        {
            if (oneTimeOnly)
            {
                return;
            }
        } else
        {
            this._hintsShown.Add(hint.GetType(), true);
        }

        if (this._busy)
        {
            // The current hint is cut off without its hide animation, and _busy is cleared so the
            // new sequence does not wait for it.
            StopAllCoroutines();
            this._busy = false;
        }

        StartCoroutine(ShowHintSequence(hint));
    }


    /// <summary>
    /// Show the help hint sequence
    /// </summary>
    /// <param name="hint">Hint sequence</param>
    IEnumerator ShowHintSequence(Hint hint)
    {
        // A failed precondition shows nothing and leaves _busy untouched.
        if (!hint.precondition())
        {
            yield break;
        }

        this._currentHint = hint;


        // After WaitSequence finishes, _busy is checked again because another hint may have taken
        // the label meanwhile; the wait repeats until the label is free.
        do
        {
            while (this._busy)
            {
                yield return null;
            }

            yield return StartCoroutine(hint.WaitSequence());
        } while (this._busy);

        this._busy = true;

        yield return StartCoroutine(ShowHelpText());

		yield return null;

        this.SetText(hint.text);

        // The text stays up at least half a second before the hint's ShowSequence runs.
        float endTime = Time.time + 0.5F;

        while (Time.time < endTime)
        {
			yield return null;
		}

        yield return StartCoroutine(hint.ShowSequence());

        this._currentHint = null;

        // very short delay, because otherwise Input.GetMouseButtonDown can still return true for one frame
        yield return StartCoroutine(HideHelpText());

        // _busy stays set through the hide and another half second, so the next hint starts only
        // after that gap.
        endTime = Time.time + 0.5F;

        while (Time.time < endTime)
        {
            yield return null;
        }

        this._busy = false;
    }


    /// <summary>
    /// Sets context-sensitive text
    /// </summary>
    /// <param name="text">Text</param>
    void SetText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            this.helpText.text = "";
            this.helpTextShadow.text = "";
            return;
        }

        // Greedy wrap: each word is appended and the label measured. If too wide, the word is cut
        // off and re-added after a newline, keeping the preceding space. Example: "a bb" too wide
        // gives "a " then "a \nbb".
        string[] words = text.Split(' ');
        string build = "";

        Rect position;

        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i].Trim();

            if (i == 0)
            {
                build = words[0];
                this.helpText.text = build;
            }

            if (i > 0)
            {
                build += " " + word;
                this.helpText.text = build;
            }

            position = helpText.GetScreenRect();

            if (position.width > lineLength)
            {
                build = build.Substring(0, build.Length - word.Length);
                build += "\n" + word;
                this.helpText.text = build;
                       
            }
        }

        // The shadow gets the final wrapped text.
        this.helpTextShadow.text = this.helpText.text;
    }


    protected abstract IEnumerator HideHelpText();
    protected abstract IEnumerator ShowHelpText();
}
