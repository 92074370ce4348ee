/*
 * Keeps an ordered list of PageItem objects that only the assembly can add to, and exposes it by
 * index and through the non-generic ICollection interface.
 */
using System;
using System.Collections;

internal partial class PageCollection : ICollection
{
    internal void Add(PageItem item)
    {
        items.Add(item);
    }

    public PageItem this[int index]
    {
        get
        {
            // Add accepts only PageItem, so this cast holds for every stored item; an index
            // outside 0 to Count-1 throws.
            return (PageItem)items[index];
        }
    }

    #region ICollection
    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public void CopyTo(System.Array array, int index)
    {
        items.CopyTo(array, index);
    }

    int ICollection.Count
    {
        get
        {
            return items.Count;
        }
    }

    object ICollection.SyncRoot
    {
        get
        {
            // Callers who need thread safety lock on the collection itself, since IsSynchronized
            // reports false.
            return this;
        }
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }
    #endregion

    ArrayList items = new ArrayList();
}
