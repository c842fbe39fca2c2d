/*
 * Shows or hides a whole object tree, hiding it on Awake unless dontDisable is set. Hiding also
 * reruns scene localization on the tree.
 */
using UnityEngine;

public class JournalInstructionsItem : MonoBehaviour
{
    public bool dontDisable;
    public int page;

    public void Awake()
    {
        if (!dontDisable)
            Disable();
    }

    public void Enable()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void Disable()
    {
        gameObject.SetActiveRecursively(false);
        SceneLocalizer.LocalizeTypes(transform);
    }
}
