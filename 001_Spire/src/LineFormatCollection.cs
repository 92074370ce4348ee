/*
 * Keeps an ordered list of LineFormat4 entries for one Paragraph owner. Add and Insert reject an
 * entry whose aigf is already set, then point it at Owner; Clear and RemoveAt reset it to null.
 * Each change then calls NotifyChanged, which calls Owner.pne when Owner is set.
 */
using System.Collections;

internal class LineFormatCollection
{
    internal ArrayList Items;
    internal Paragraph Owner;

    internal LineFormatCollection()
    {
        Items = new ArrayList();
    }

    public int Count
    {
        get { return Items.Count; }
    }

    public LineFormat4 GetAt(int index)
    {
        return (LineFormat4)Items[index];
    }

    public int Add(LineFormat4 A_0)
    {
        // An entry that is still linked elsewhere is refused, so an entry has at most one owner.
        if (A_0.aigf != null)
        {
            throw new LineFormatException(Acme.Presentation.Collections.TextLineFormatCollection.b(";\t)N\u0003\b\t4,\u0005\u000e0'\u0001\u000b.Z\u000b\u000e&\u0001\u0016u*\u001c\u000b*'\u0019\u0010&n\u001c\u0001<&\u001a\u0016uQ", 11));
        }

        // With Owner null the entry is stored unlinked and could be added again.
        A_0.aigf = Owner;
        int num = Items.Add(A_0);
        NotifyChanged();
        return num;
    }

    public void Insert(int A_0, LineFormat4 A_1)
    {
        if (A_1.aigf != null)
        {
            throw new LineFormatException(Acme.Presentation.Collections.TextLineFormatCollection.b("v\n\u00148 \u0015\u001c$\u001d\u0019y'\u001c\u000b.Z\u000b\u000e&\u0001\u0016u*\u001c\u000b*'\u0019\u0010&n\u001c\u0001<&\u001a\u0016uQ", 8));
        }

        A_1.aigf = Owner;
        Items.Insert(A_0, A_1);
        NotifyChanged();
    }

    public void Clear()
    {
        foreach (LineFormat4 f in Items)
        {
            f.aigf = null;
        }

        Items.Clear();
        NotifyChanged();
    }

    public void RemoveAt(int A_0)
    {
        // An out-of-range index throws here, before anything is unlinked.
        LineFormat4 formatType = GetAt(A_0);
        formatType.aigf = null;
        Items.RemoveAt(A_0);
        NotifyChanged();
    }

    public IEnumerator GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    internal void NotifyChanged()
    {
        if (Owner != null)
        {
            Owner.pne();
        }
    }
}
