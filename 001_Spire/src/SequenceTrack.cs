/*
 * Keeps an ordered list of SequenceEntry objects for one slide and moves that list to and from the
 * slide's animation records. Rebuild reads EffectFrame records out of the record tree and appends
 * one entry for each. Regroup removes the EffectFrame children from the sequence record and writes
 * one new frame per list entry at a computed position. Both return at once when slide.IsEnabled is
 * true, and AppendEntry throws in that case. Between the two calls, entries are added, removed or
 * cleared directly in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SequenceTrack
{
    internal SequenceTrack(Slide2 A_0)
    {
        this.slide = A_0;
        this.entries = new ArrayList();
    }

    // Methods
    internal void Rebuild()
    {
        ContainerRecord2 animEffectCont = null;
        ContainerRecord3 seqEffect = null;
        ChildRecord2 parEffect = null;
        NamedItem fromShape = null;
        if (this.slide.IsEnabled)
        {
            return;
        }
        // Each missing level of the record chain ends the rebuild and leaves the list unchanged.
        animEffectCont = this.slide.bsy.nbj();
        if (animEffectCont == null)
        {
            return;
        }
        seqEffect = animEffectCont.FindChild(AnimationEffectCollection.b("", 0x11));
        if (seqEffect == null)
        {
            return;
        }
        parEffect = seqEffect.Child;
        if (parEffect == null)
        {
            return;
        }
        // Entries are appended to whatever the list already holds, and nothing is cleared first.
        IEnumerator enumerator = parEffect.bfk.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                EffectFrame conn = (BinaryRecord)enumerator.Current as EffectFrame;
                if (conn == null)
                {
                    continue;
                }
                TimestampedPointRecord info = conn.rjn();
                if (info == null)
                {
                    continue;
                }
                NamedItem[] shapes = this.slide.Context.uyb().eou(conn.rjk());
                if (shapes.Length > 0)
                {
                    fromShape = shapes[0];
                }
                else
                {
                    fromShape = this.slide.Context.uyb().eov(conn.rjk());
                }
                // Raises the item's mlm value to the largest Tag seen. For example, tags 3 then 7
                // on an item whose value is 5 leave it at 7.
                if (info.Tag > fromShape.mlm())
                {
                    fromShape.mlm(info.Tag);
                }
                this.entries.Add(new SequenceEntry(this.slide, fromShape, conn.rjm(), conn.rjl(), info.Tag, info.Date, info.Point));
            }
        }
        finally
        {
            // Disposes the enumerator if it implements IDisposable, as a foreach loop would.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    internal void Regroup()
    {
        SequenceEntry t;
        ContainerRecord2 animEffectCont = null;
        ContainerRecord3 seqEffect = null;
        ChildRecord2 parEffect = null;
        if (this.slide.IsEnabled)
        {
            return;
        }
        animEffectCont = this.slide.bsy.nbj();
        // Missing containers are created and attached, so the write-back below always has a record
        // to fill.
        if (animEffectCont == null)
        {
            animEffectCont = new ContainerRecord2();
            animEffectCont.Owner = this.slide.Context;
            animEffectCont.IsContinued = true;
            this.slide.bsy.bfk.Add(animEffectCont);
        }
        seqEffect = animEffectCont.FindChild(AnimationEffectCollection.b("", 2));
        if (seqEffect == null)
        {
            seqEffect = new ContainerRecord3();
            seqEffect.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 2), 0));
            parEffect = new ChildRecord2();
            parEffect.Owner = this.slide.Context;
            seqEffect.IsContinued = true;
            seqEffect.bfk.Add(parEffect);
            animEffectCont.__n5feceb66ffc86f38d952786c(seqEffect);
        }
        // Fetches the sequence's child again through the slide record, whether the sequence was
        // found or was created above.
        parEffect = this.slide.bsy.nbj().FindChild(AnimationEffectCollection.b("", 2)).Child;
        // Walks backwards so that RemoveAt does not shift indexes still to be visited. Children
        // that are not EffectFrame stay in place.
        for (int i = parEffect.bfk.Count - 1; i >= 0; i--)
        {
            if (parEffect.bfk[i] is EffectFrame)
            {
                parEffect.bfk.RemoveAt(i);
            }
        }
        // New frames go after the leading records that FindInsertIndex skips, in list order. Entry
        // y lands at index y + num2.
        int num2 = FindInsertIndex((RecordBase)seqEffect.Child);
        int y = 0;
        while (y < this.Count)
        {
            t = this[y];
            EffectFrame newConn = new EffectFrame();
            newConn.Owner = this.slide.Context;
            newConn.IsContinued = true;
            seqEffect.Child.bfk.Insert(y + num2, newConn);
            // Each frame gets three attribute items numbered 0 to 2 and then a timestamp record,
            // all filled from the entry's own getters.
            newConn.bfk.Add(new AttributeItem(t.oio().mll(), 0));
            newConn.bfk.Add(new AttributeItem(t.oir(), 1));
            newConn.bfk.Add(new AttributeItem(t.oiq(), 2));
            TimestampedPointRecord info = new TimestampedPointRecord();
            info.Owner = this.slide.Context;
            info.__n5feceb66ffc86f38d952786c(t.ois());
            info.__n5feceb66ffc86f38d952786c(t.oit());
            info.__n5feceb66ffc86f38d952786c(t.oiu());
            newConn.bfk.Add(info);
            y++;
        }
    }

    /// <summary>
    /// Returns the index of the first child that is a BinaryRecord whose type is neither 4018 nor
    /// 12000, or the child count if there is none. Children that are not BinaryRecord are skipped.
    /// For child types 4018, 12000, 4018, 5000 the result is 3.
    /// </summary>
    private static int FindInsertIndex(RecordBase A_0)
    {
        BinaryRecord effBase = null;
        int i = 0;
        for (; i < A_0.bfk.Count; i++)
        {
            effBase = A_0.bfk[i] as BinaryRecord;
            if (effBase != null)
            {
                if (effBase.__n5feceb66ffc86f38d952786c() == 4018)
                {
                    continue;
                }
                if (effBase.__n5feceb66ffc86f38d952786c() != 12000)
                {
                    break;
                }
            }
        }
        return i;
    }

    public SequenceEntry this[int A_0]
    {
        get { return (SequenceEntry)this.entries[A_0]; }
    }

    public SequenceEntry AppendEntry(NamedItem A_0, string A_1, string A_2, DateTime A_3, Point A_4)
    {
        SequenceEntry data;
        object syncRoot = this.entries.SyncRoot;
        // The checks and the add run under the ArrayList's SyncRoot. The remove and clear methods
        // below do not take this lock.
        lock (syncRoot)
        {
            if (this.slide.IsEnabled)
            {
                throw new ReadException(AnimationEffectCollection.b("", 10));
            }
            // The item must belong to the same context object as this slide, compared by
            // reference.
            if (!object.ReferenceEquals(this.slide.Context, A_0.mlp()))
            {
                throw new ArgumentException(AnimationEffectCollection.b("", 10));
            }
            SequenceEntry t = new SequenceEntry(this.slide, A_0, A_1, A_2, A_3, A_4);
            this.entries.Add(t);
            data = t;
        }
        return data;
    }

    public void RemoveEntryAt(int A_0)
    {
        this.entries.RemoveAt(A_0);
    }

    public void RemoveEntry(SequenceEntry A_0)
    {
        // IndexOf compares with Equals. An entry that is not in the list is ignored, and no error
        // is raised.
        int index = this.entries.IndexOf(A_0);
        if (index >= 0)
        {
            this.RemoveEntryAt(index);
        }
    }

    public void ClearEntries()
    {
        this.entries.Clear();
    }

    public IEnumerator GetEnumerator()
    {
        return this.entries.GetEnumerator();
    }

    // Properties
    public int Count
    {
        get { return this.entries.Count; }
    }

    // Fields
    private readonly Slide2 slide;
    /// <summary>
    /// Holds SequenceEntry objects. readonly fixes only the list reference, not its contents.
    /// </summary>
    internal readonly ArrayList entries;
}
