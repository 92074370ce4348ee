/*
 * Turns a list of cells into a run list over 0..A_0. Each cell covers the span from GetRowIndex()
 * to GetRowIndex()+GetColumnIndex(), and each record gives a start position and a value. Gaps, and
 * the tails of cells that overlap an earlier span, get the default A_1. A cell's own start takes
 * its entry's xpr() value, or A_1 when it has no entry. If only two records result, the first
 * value is returned and no payload is built. Otherwise the records are written as 16-bit pairs
 * after a count, and -1 is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal partial class EntryListPacket : PacketBase
{
    internal EntryListPacket()
    {
        fye((short)4176);
    }

    internal int ProcessEntries(int A_0, int A_1, ArrayList A_2)
    {
        A_2.Sort(new RankComparer());
        ArrayList arrayList = new ArrayList();
        A_2.Sort(new RankComparer());
        // num is the end of the range covered so far, so the result depends on the order
        // RankComparer leaves the cells in.
        int num = 0;
        EntryRecord entryRecord;
        IEnumerator enumerator = A_2.GetEnumerator();
        while (enumerator.MoveNext())
        {
            GridCell gridCell = (GridCell)enumerator.Current;
            if (gridCell.GetRowIndex() < num)
            {
                // A cell starting inside the covered range adds a record only for the part past
                // num, and that part gets A_1, not the cell's entry.
                if (gridCell.GetRowIndex() + gridCell.GetColumnIndex() > num)
                {
                    entryRecord = default(EntryRecord);
                    entryRecord.anaw = num;
                    entryRecord.anax = A_1;
                    arrayList.Add(entryRecord);
                    num = gridCell.GetRowIndex() + gridCell.GetColumnIndex();
                }
            }
            else
            {
                // A gap between num and this cell's start is filled with an A_1 record.
                if (gridCell.GetRowIndex() > num)
                {
                    entryRecord = default(EntryRecord);
                    entryRecord.anaw = num;
                    entryRecord.anax = A_1;
                    arrayList.Add(entryRecord);
                }
                entryRecord = default(EntryRecord);
                entryRecord.anaw = gridCell.GetRowIndex();
                if (gridCell.PeekEntry() != null)
                {
                    entryRecord.anax = gridCell.GetEntry().xpr();
                }
                else
                {
                    entryRecord.anax = A_1;
                }
                arrayList.Add(entryRecord);
                num = gridCell.GetRowIndex() + gridCell.GetColumnIndex();
            }
        }
        // Example: A_0 = 10, A_1 = 0 and one cell at 2 spanning 3 with value 5 give (0,0), (2,5),
        // (5,0), (10,0): four records, an 18-byte payload and a return of -1.
        if (num < A_0)
        {
            entryRecord = default(EntryRecord);
            entryRecord.anaw = num;
            entryRecord.anax = A_1;
            arrayList.Add(entryRecord);
        }
        entryRecord = default(EntryRecord);
        entryRecord.anaw = A_0;
        entryRecord.anax = A_1;
        arrayList.Add(entryRecord);
        int num2 = arrayList.Count;
        // Two records mean one run covering 0..A_0; with no cells this is (0,A_1), (A_0,A_1), and
        // A_1 is returned.
        if (num2 == 2)
        {
            return ((EntryRecord)arrayList[0]).anax;
        }
        fya((short)(2 + 4 * num2));
        fxw = new byte[(int)fxz()];
        Array.Copy(BitConverter.GetBytes((short)num2), 0, fxw, 0, 2);
        int num3 = 2;
        enumerator = arrayList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            EntryRecord entryRecord2 = (EntryRecord)enumerator.Current;
            // Positions and values are cast to short, so anything outside 16 bits is truncated.
            Array.Copy(BitConverter.GetBytes((short)entryRecord2.anaw), 0, fxw, num3, 2);
            Array.Copy(BitConverter.GetBytes((short)entryRecord2.anax), 0, fxw, num3 + 2, 2);
            num3 += 4;
        }
        return -1;
    }
}
