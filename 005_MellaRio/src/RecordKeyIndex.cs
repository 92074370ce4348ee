/*
 * Reorders the workbook's entry collection by a text key and returns a Hashtable that maps each
 * kept entry's original index to its position in key order.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordKeyIndex
{
    internal static Hashtable BuildKeyIndex(Workbook2 workbook)
    {
        var sorted = new SortedList();
        var result = new Hashtable();
        var names = workbook.tcs();
        int i;

        for (i = 0; i < names.Count; i++)
        {
            var entry = names.qqj(i);
            // When aaft() is zero the key has no suffix; otherwise the uppercased loo() of
            // workbook.tdj at aaft() minus one is appended.
            var key = entry.aaft() == 0
                ? entry.aafj() + RecordTableEnumerator.b("", 19)
                : entry.aafj() + RecordTableEnumerator.b("", 19) + workbook.tdj(entry.aaft() - 1).loo().ToUpper();
            
            var wrapper = new ContextWrapper(entry);
            wrapper.flag = i;
            // Duplicate keys overwrite, so the later entry wins and the earlier index gets no
            // mapping in the result.
            sorted[(object)key] = (object)wrapper;
        }

        names.qqm();

        for (i = 0; i < sorted.Count; i++)
        {
            var item = (ContextWrapper)sorted.GetByIndex(i);
            names.qqi(item.context, false);
            result[item.flag] = i;
        }

        return result;
    }
}
