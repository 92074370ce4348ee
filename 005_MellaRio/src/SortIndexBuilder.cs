/*
 * Sorts the name table's entries by a text key, hands them back to the table in that order, and
 * returns a Hashtable from each entry's original position to its sorted position. Keys come from
 * each area, sometimes followed by an upper-cased item name.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal class SortIndexBuilder
{
    internal static Hashtable BuildSortedIndex(RowCollection rows)
    {
        SortedList sortedList = new SortedList();
        Hashtable result = new Hashtable();
        NameTable2 nameTable = rows.src();
        int num = 0;
        while (num < nameTable.Count)
        {
            AreaReference area = nameTable.qfm(num);
            string key = area.zik() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            bool flag = area.ziw() != 0;
            if (flag)
            {
                // ziw is used as one-based, so ziw 3 reads rows.sru(2); zero adds no item name.
                string itemName = rows.sru(area.ziw() - 1).lft().ToUpper();
                key = area.zik() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + itemName;
            }

            IndexEntry value = new IndexEntry(area);
            value.avrd = num;
            // Assigning by key replaces an entry with an equal key, so only the last one read is
            // kept and the earlier one's original index never reaches the result.
            sortedList[key] = value;
            num++;
        }

        nameTable.qfo();
        int num2 = 0;
        while (num2 < sortedList.Count)
        {
            IndexEntry entry = (IndexEntry)sortedList.GetByIndex(num2);
            nameTable.qfk(entry.avrc, false);
            // Example: an entry read at position 5 that sorts first maps 5 to 0.
            result[entry.avrd] = num2;
            num2++;
        }

        return result;
    }
}
