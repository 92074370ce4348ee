/*
 * Holds per-workbook buffers of lists and tables. CellRecords maps to CellRecord5 entries, whose
 * peq range string UpdateEntries and ShiftEntries parse, pass through CellRangeUtil and write
 * back. PruneRecords clears CellRecords, drops the matching ExtensionItem entries from Records,
 * then calls into the owning workbook. ReleaseCells removes one CellReference2 from Pending whose
 * Start matches a cell's first or last index.
 */
using System.Collections;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
internal class RecordBuffer
{
    internal Workbook2 Workbook;
    internal string Name;
    internal string Subject;
    internal string Source;
    internal string Target;
    internal string Format;
    internal bool Active;
    internal string Tag;
    internal PropertyMap Bindings = new PropertyMap();
    internal ArrayList Items = new ArrayList();
    internal ArrayList Entries = new ArrayList();
    internal ArrayList Pending = new ArrayList();
    internal ArrayList Rows = new ArrayList();
    internal ArrayList Records = new ArrayList();
    /// <summary>
    /// Created with an initial capacity of one; the list still grows when more items are added.
    /// </summary>
    internal ArrayList Buffers = new ArrayList(1);
    internal ArrayList Columns = new ArrayList();
    internal ArrayList Queue = new ArrayList();
    internal ArrayList Links = new ArrayList();
    internal ArrayList Styles = new ArrayList();
    internal ArrayList Extras = new ArrayList();

    internal Hashtable CellRecords = new Hashtable();

    internal Hashtable Lookup = new Hashtable();
    internal RecordBuffer(Workbook2 workbook)
    {
        Workbook = workbook;
    }

    /// <summary>
    /// Checks Queue, not Pending: a non-empty Pending list alone still reports false.
    /// </summary>
    internal bool HasPendingItems
    {
        get
        {
            if (Queue.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Null values are skipped. The changed flag is never read, so every non-null record has its
    /// peq rewritten from the parsed and adjusted range.
    /// </summary>
    internal void UpdateEntries(int index, int count)
    {
        foreach (CellRecord5 record in CellRecords.Values)
        {
            if (record == null)
            {
                continue;
            }
            CellRange4 range = ValueFormatter.anfs(record.peq);

            bool changed = false;
            range = CellRangeUtil.rxt(range, index, count, ref changed);
            record.peq = ValueFormatter.anfm(range);
        }
    }

    /// <summary>
    /// Same parse, adjust and format round-trip as UpdateEntries, but it uses CellRangeUtil.rxs
    /// instead of rxt.
    /// </summary>
    internal void ShiftEntries(int index, int count)
    {
        foreach (CellRecord5 record in CellRecords.Values)
        {
            if (record == null)
            {
                continue;
            }
            CellRange4 range = ValueFormatter.anfs(record.peq);

            bool changed = false;
            range = CellRangeUtil.rxs(range, index, count, ref changed);
            record.peq = ValueFormatter.anfm(range);
        }
    }
    internal void PruneRecords()
    {

        foreach (CellRecord5 record in CellRecords.Values)
        {
            if (record == null)
            {
                continue;
            }
            CellRange4 range = ValueFormatter.anfs(record.peq);
            int column = range.FirstColumn;
            if (record.per != null)
            {
                int width = ValueFormatter.anhc(record.per);
                column -= width + 1;
            }
        }

        // Matches are collected first and removed in a second pass. Removing from Records while
        // walking it by index would shift later items down and skip some of them.
        ArrayList matches = new ArrayList();
        int count = Records.Count;
        int index = 0;
        while (index < count)
        {
            // Every entry in Records is cast to ExtensionItem, so any other type there throws
            // InvalidCastException.
            ExtensionItem item = (ExtensionItem)Records[index];
            if (item.abrk == RecordTableEnumerator.b("", 3))
            {
                matches.Add(item);
            }
            index++;
        }
        CellRecords.Clear();
        count = matches.Count;
        index = 0;
        while (index < count)
        {
            object item = matches[index];
            Records.Remove(item);
            index++;
        }


        Workbook.lmv().afmk.huv();
    }

    internal void ReleaseCells(Cell4 cell)
    {

        if (cell.fqq == null)
        {
            return;
        }
        // -1 marks an end that is not set; the method returns early only when both ends are unset.
        int firstIndex = -1;
        int lastIndex = -1;
        if (cell.fqq.anjt != null)
        {
            firstIndex = ValueFormatter.anid(cell.fqq.anjt);
        }
        if (cell.fqq.anju != null)
        {
            lastIndex = ValueFormatter.anid(cell.fqq.anju);
        }
        if (firstIndex == -1 && lastIndex == -1)
        {
            return;
        }
        CellReference2 match = null;
        // If several references match, the last one in the list wins, and only that one is
        // removed.
        foreach (CellReference2 reference in Pending)
        {
            if (reference.Start == ValueFormatter.anha(firstIndex) || reference.Start == ValueFormatter.anha(lastIndex))
            {
                match = reference;
            }
        }
        // The removal happens after the loop because changing Pending inside the foreach would
        // throw InvalidOperationException.
        if (match != null)
        {
            Pending.Remove(match);
        }
    }
}
