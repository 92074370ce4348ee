/*
 * Holds BiffRecord items in the non-generic list inherited from CollectionBase. Records are
 * appended either unconditionally or only after a scan finds no matching non-null entry, and are
 * read back by index with a cast.
 */
using System.Collections;

internal class BiffRecordCollection : CollectionBase
{
    private bool flag = true;

    internal BiffRecordCollection(bool flag)
    {
        this.flag = flag;
    }

    internal BiffRecordCollection()
    {
        flag = true;
    }

    internal void AddRecord(BiffRecord record)
    {
        InnerList.Add(record);
    }

    internal void AddIfAbsent(BiffRecord record)
    {
        for (int i = 0; i < Count; i++)
        {
            if (GetRecord(i) != null && GetRecord(i).xqq(record))
            {
                return;
            }
        }
        InnerList.Add(record);
    }

    public BiffRecord GetRecord(int index)
    {
        return (BiffRecord)InnerList[index];
    }
}
