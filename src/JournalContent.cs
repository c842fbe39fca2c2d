/*
 * A journal page's content. JournalContentManager.LoadPage calls OnLoad, which does nothing unless
 * overridden.
 */
using UnityEngine;

public class JournalContent : MonoBehaviour
{
    public int pageNumber;

    public virtual void OnLoad()
    {
    }
}
