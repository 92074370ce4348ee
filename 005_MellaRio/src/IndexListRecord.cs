/*
 * Builds a record of type 180 whose data is each list entry's index packed as two bytes, in the
 * order the list enumerates them. The length is the entry count times two, so three entries give
 * six bytes.
 */
using System;
using System.Collections;

internal partial class IndexListRecord : PacketBase
{
    internal IndexListRecord()
    {
        this.SetRecordType((short)180);
    }

    internal void Fill(IndexedList list)
    {
        int index = 0;
        this.SetLength((short)((int)list.GetCount() * 2));
        this.Data = new byte[(int)this.GetLength()];
        IEnumerator enumerator = list.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IndexedEntry entry = (IndexedEntry)enumerator.Current;
                // The index is cast to short, so only its low 16 bits are written.
                Array.Copy((Array)BitConverter.GetBytes((short)entry.GetIndex()), 0, (Array)this.Data, index, 2);
                index += 2;
            }
        }
        finally
        {
            // Disposes the enumerator if it supports IDisposable, as foreach would.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
