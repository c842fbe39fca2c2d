/*
 * An interactable that opens once and can then be entered, with optional closing. Interact refuses
 * while a sequence is running; otherwise it tries to open, and if that fails it tries to enter.
 * When a key tracker exists, opening consumes the key flag in GameData; without the key a locked
 * sound plays and the object stays shut. The open, close and locked sequences run as coroutines
 * that end by clearing _isBusy, with Opened or Closed raised at the end.
 */
using UnityEngine;
using System.Collections;

public class Openable : Interactable
{
    /// <summary>
    /// Animation to open the barrel.
    /// </summary>
    public AnimationClip    open;

    /// <summary>
    /// Animation to close the barrel.
    /// </summary>
    public AnimationClip    close;

    /// <summary>
    /// Whether it's open.
    /// </summary>
    private bool            _isOpen;

    /// <summary>
    /// Whether this is doing anything.
    /// </summary>
    private bool            _isBusy;

    /// <summary>
    /// Whether we just entered a level.
    /// </summary>
    private bool            _entered;

    /// <summary>
    /// Door open sound.
    /// </summary>
    public AudioClip        soundOpen;

    /// <summary>
    /// Door close sound.
    /// </summary>
    public AudioClip        soundClose;
    
    /// <summary>
    /// Door locked sound.
    /// </summary>
    public AudioClip        soundLocked;

    /// <summary>
    /// Seconds OpenSequence waits before the sound, the animation and the treasure pickup.
    /// </summary>
    public float            delay = 0.3f;

    /// <summary>
    /// Treasure attached to this barrel.
    /// </summary>
    public Treasure         treasureComponent;

    /// <summary>
    /// Called when opened.
    /// </summary>
    public event EventHandler Opened;

    /// <summary>
    /// Called when closed.
    /// </summary>
    public event EventHandler Closed;

    /// <summary>
    /// Called when entered.
    /// </summary>
    public event EventHandler Entered;

    public override bool Interact()
    {
        if (_isBusy)
        {
            return false;
        }
        // Short-circuit: Enter runs only when TryOpen returns false, which includes the locked and
        // already-open cases. Enter itself refuses unless the object is open.
        return TryOpen() || Enter();
    }

    protected virtual bool TryOpen()
    {
        return !_isOpen && Open();
    }

    public bool Open()
    {
        if (_isOpen)
        {
            return false;
        }
        // Set before the key check, so a locked attempt also stays busy until LockedSequence
        // clears it half a second later.
        _isBusy = true;
        if (GameHelper.main.keyTracker != null)
        {
            if (GameData.gotKey)
            {
                GameData.gotKey = false;
                GameHelper.main.keyTracker.targetPos = transform.position;
                Hint.HelpVars.gotKey = false;
            }
            else
            {
                StartCoroutine(LockedSequence());
                return false;
            }
        }
        Hint.HelpVars.doorOpened = true;
        StartCoroutine(OpenSequence());
        return true;
    }

    public bool OpenOverride()
    {
        if (_isOpen)
        {
            return false;
        }
        _isBusy = true;
        float oldDel = delay;
        // Restoring delay right after StartCoroutine works because the coroutine reads delay
        // before its first yield. This open therefore waits zero seconds, and later opens keep the
        // configured delay.
        delay = 0;
        StartCoroutine(OpenSequence());
        delay = oldDel;
        return true;
    }

    private IEnumerator LockedSequence()
    {
        if (soundLocked != null)
        {
            AudioSource.PlayClipAtPoint(soundLocked, transform.position);
        }
        float t = Time.time + 0.5f;
        while (Time.time < t)
        {
            yield return null;
        }
        _isBusy = false;
    }

    public bool Enter()
    {
        if (_entered)
        {
            return false;
        }
        if (!_isOpen)
        {
            return false;
        }
        _entered = true;
        if (Entered != null)
        {
            Entered();
        }
        return true;
    }

    private IEnumerator OpenSequence()
    {
        float t = Time.time + delay;
        // This unconditional yield defers the rest of the sequence by at least one frame, even
        // when delay is 0.
        yield return null;
        while (Time.time < t)
        {
            yield return null;
        }
        if (soundOpen != null)
        {
            AudioSource.PlayClipAtPoint(soundOpen, transform.position);
        }
        if (animation.IsPlaying(open.name) == false)
        {
            animation.Play(open.name);
        }
        if (treasureComponent != null)
        {
            treasureComponent.Pickup();
        }
        // _isOpen turns true only after the wait, so during the wait a second Interact is blocked
        // by _isBusy rather than by this flag.
        _isOpen = true;
        if (Opened != null)
        {
            Opened();
        }
        _isBusy = false;
    }

    public override void CanInteract()
    {
        if (treasureComponent)
        {
            treasureComponent.CanInteract();
        }
    }

    public void Close()
    {
        if (!_isOpen)
        {
            return;
        }
        // _entered is never reset, so after closing and reopening, Enter still returns false.
        _isOpen = false;
        _isBusy = true;
        StartCoroutine(CloseSequence());
    }

    private IEnumerator CloseSequence()
    {

        if (soundClose != null)
        {
            AudioSource.PlayClipAtPoint(soundClose, transform.position);
        }
        if (close != null)
        {
            if (animation.IsPlaying(close.name) == false)
            {
                animation.Play(close.name);
            }
            // Waits for the clip's length, so Closed fires and _isBusy clears only after the
            // animation. Without a clip, a fixed half second is used.
            float t = Time.time + close.length;
            while (Time.time < t)
            {
                yield return null;
            }
        }
        else
        {
            float t = Time.time + 0.5f;
            while (Time.time < t)
            {
                yield return null;
            }
        }
        if (Closed != null)
        {
            Closed();
        }
        _isBusy = false;
    }
}
