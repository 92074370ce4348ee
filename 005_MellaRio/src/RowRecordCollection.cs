/*
 * Keeps a sheet's RowRecord objects in a list ordered by ascending GetIndex, since Entry and
 * Upsert both place new records relative to that order. Entry is a get-or-create lookup by row
 * index, Upsert adds or replaces a given record, and CopyFrom merges another collection into this
 * one by index. GetEntry and RemoveEntry work by list position, not by row index.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class RowRecordCollection : CollectionBase
{
    private ExtendedFormat sheet;

    internal ExtendedFormat Sheet()
    {
        return sheet;
    }

    internal RowRecordCollection(ExtendedFormat A_0)
    {
        sheet = A_0;
    }

    public void RemoveEntry(int A_0)
    {
        InnerList.RemoveAt(A_0);
    }

    public RowRecord GetEntry(int A_0)
    {
        return (RowRecord)InnerList[A_0];
    }

    /// <summary>
    /// Scans linearly and returns the record with index A_0, or creates one owned by this
    /// collection and inserts it before the first larger index; with indices 2, 5, 9 and A_0 = 7 it
    /// goes in at position 2.
    /// </summary>
    public RowRecord Entry(int A_0)
    {
        RowRecord rowRecord;
        int num;
        num = 0;
        while (num < InnerList.Count)
        {
            rowRecord = (RowRecord)InnerList[num];
            if (rowRecord.GetIndex() == A_0)
            {
                return rowRecord;
            }
            if (rowRecord.GetIndex() > A_0)
            {
                rowRecord = new RowRecord(this, A_0);
                InnerList.Insert(num, rowRecord);
                return rowRecord;
            }
            num++;
        }
        rowRecord = new RowRecord(this, A_0);
        InnerList.Add(rowRecord);
        return rowRecord;

    }

    /// <summary>
    /// Scans from the end: a record with the same index is replaced in place, otherwise A_0 goes
    /// right after the last record with a smaller index, or at position 0 if all are larger.
    /// Returns its new position, so index 1 into 2, 5, 9 returns 0.
    /// </summary>
    internal int Upsert(RowRecord A_0)
    {
        int num;
        RowRecord rowRecord;
        if (InnerList.Count == 0)
        {
            InnerList.Add(A_0);
            return 0;
        }
        for (num = InnerList.Count - 1; num >= 0; num--)
        {
            rowRecord = (RowRecord)InnerList[num];
            if (rowRecord.GetIndex() == A_0.GetIndex())
            {
                InnerList[num] = A_0;
                return num;
            }
            if (rowRecord.GetIndex() > A_0.GetIndex())
            {
                continue;
            }
            if (num == InnerList.Count - 1)
            {
                InnerList.Add(A_0);
            }
            else
            {
                InnerList.Insert(num + 1, A_0);
            }
            return num + 1;
        }
        InnerList.Insert(0, A_0);
        return 0;

    }

    /// <summary>
    /// Copies into records obtained from Entry, so existing rows are updated, missing ones are
    /// created, and the source records themselves are never put in this list.
    /// </summary>
    internal void CopyFrom(RowRecordCollection A_0)
    {
        if (A_0.InnerList == null)
        {
            return;
        }
        if (A_0.InnerList.Count == 0)
        {
            return;
        }
        IEnumerator enumerator = A_0.InnerList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                RowRecord rowRecord = (RowRecord)enumerator.Current;
                RowRecord rowRecord2 = Entry(rowRecord.GetIndex());
                rowRecord2.CopyFrom(rowRecord);
            }
        }
        finally
        {
            if (enumerator is System.IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }
}
