/*
 * Rebuilds the table in sorted key order and returns a map from each kept entry's old index to its
 * new one.
 */
using System.Collections;

internal class RecordIndexBuilder
{
    internal static Hashtable BuildKeyIndex(SheetContext3 context)
    {
        SortedList sortedEntries = new SortedList();
        Hashtable indexMap = new Hashtable();
        NameTable2 table = context.tbx();
        int count = table.Count;
        for (int index = 0; index < count; index++)
        {
            Formula3 entry = table.qpo(index) as Formula3;
            string key;
            // Nonzero Index appends the upper-cased lns of context.tco(Index - 1) to the key.
            if (entry.Index() == 0)
                key = entry.Value() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            else
                key = entry.Value() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + context.tco(entry.Index() - 1).lns().ToUpper();

            SheetCursor cursor = new SheetCursor(entry);
            cursor.axac = index;
            // A repeated key replaces the earlier cursor, dropping that entry from the table and
            // map.
            sortedEntries[key] = cursor;
        }


        // Clearing waits until every entry sits in a cursor.
        table.ClearAll();
        for (int index = 0; index < sortedEntries.Count; index++)
        {

            SheetCursor cursor = (SheetCursor)sortedEntries.GetByIndex(index);
            table.AddEntry(cursor.axab, false);
            indexMap[cursor.axac] = index;
        }

        return indexMap;
    }
}
