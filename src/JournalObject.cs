/*
 * Detects hovering by stamping the time on every OnMouseOver call and letting Update end the hover
 * once those calls stop for longer than delay; starting a hover calls OnMouseEnter and shows the
 * temporary hint after delay, and ending it restores the permanent hint and calls OnMouseExit.
 */
using System.Collections;

using UnityEngine;

public abstract class JournalObject : MonoBehaviour
{
    public string hintTitle;
    public string hintText;

    private float _lastMouseOver;
    protected float delay = 0.01f;

    protected bool mouseIsOver = false;

    public abstract void OnMouseEnter();
    public abstract void OnMouseExit();
    public abstract void OnMouseUp();

    protected IEnumerator SetHintSequence()
    {
        float endTime = Time.time + delay;

        while (Time.time < endTime)
            yield return null;

        HintBoxScript.main.SetTempText(hintTitle, hintText);
    }

    public void Update()
    {
        if (!mouseIsOver)
            return;

        // With the last refresh at 2.00 and delay 0.01, the hover ends on the first frame after
        // 2.01.
        if ((Time.time > _lastMouseOver + delay))
        {
            mouseIsOver = false;
            HintBoxScript.main.RestorePermanent();
            OnMouseExit();
        }
    }

    public virtual void OnMouseOver()
    {
        _lastMouseOver = Time.time;

        if (!mouseIsOver)
        {
            mouseIsOver = true;
            OnMouseEnter();
            StartCoroutine(SetHintSequence());
        }
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}
