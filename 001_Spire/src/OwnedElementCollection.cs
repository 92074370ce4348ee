/*
 * Keeps an ordered list of elements, each belonging to at most one holder at a time. Add and
 * Insert refuse an element whose Owner is already set, then give it this collection's owner. Clear
 * and RemoveAt set Owner back to null. Every change ends in NotifyChanged, which calls
 * OnElementsChanged on the owner if there is one.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal class OwnedElementCollection
{
    internal ArrayList items = new ArrayList();

    /// <summary>
    /// May be null; elements added then receive a null Owner, and no change notice is sent.
    /// </summary>
    internal ShapeOwner owner;

    internal OwnedElementCollection()
    {
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public OwnedElement this[int A_0]
    {
        get
        {
            return (OwnedElement)items[A_0];
        }
    }

    public int Add(OwnedElement A_0)
    {
        if (A_0.Owner != null)
        {
            throw new OwnedElementException(TextLineFormatCollection.GetText("", 12));
        }
        A_0.Owner = owner;
        int result = items.Add(A_0);
        NotifyChanged();
        return result;
    }

    public void Insert(int A_0, OwnedElement A_1)
    {
        if (A_1.Owner != null)
        {
            throw new OwnedElementException(TextLineFormatCollection.GetText("", 10));
        }
        A_1.Owner = owner;
        items.Insert(A_0, A_1);
        NotifyChanged();
    }

    public void Clear()
    {
        foreach (OwnedElement element in items)
        {
            element.Owner = null;
        }
        items.Clear();
        NotifyChanged();
    }

    public void RemoveAt(int A_0)
    {
        // An out-of-range index throws here, before the element is detached or anything is
        // removed.
        OwnedElement element = this[A_0];
        element.Owner = null;
        items.RemoveAt(A_0);
        NotifyChanged();
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    internal void NotifyChanged()
    {
        if (owner != null)
        {
            owner.OnElementsChanged();
        }
    }
}
