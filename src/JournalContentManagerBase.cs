/*
 * Pages come in pairs, and browsing steps a page number until it finds a pair. The missing half of
 * the pair is created empty.
 */
using UnityEngine;

public abstract class JournalContentManagerBase : Manager
{
    public virtual int defaultPage
    {
        get { return 0; }
    }

    /// <summary>
    /// Adds offset repeatedly and stops when the new page or the page after it exists, requiring
    /// its partner. Start 2 with offset 2 and page 4 present gives 4 and makes 5 exist. The loop
    /// returns false once the number leaves 0 to 199.
    /// </summary>
    public bool BrowsePages(ref int pageNumber, int offset)
    {
        while (pageNumber < 200 && pageNumber >= 0)
        {
            pageNumber += offset;
            if (Contains(pageNumber))
            {
                Require(pageNumber + 1);
                return true;
            }
            if (Contains(pageNumber + 1))
            {
                Require(pageNumber);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Creates an empty page only when none exists under that number.
    /// </summary>
    public void Require(int pageNumber)
    {
        if (Contains(pageNumber)) return;
            CreateEmptyPage(pageNumber);
    }

    public abstract void LoadPage(int pageNumber);

    protected abstract void CreateEmptyPage(int pageNumber);

    public abstract bool Contains(int pageNumber);
}
