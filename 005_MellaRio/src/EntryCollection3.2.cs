/*
 * Keeps an ordered list of CellFormatCollection2 entries that share one owner and workbook
 * context, and reports whether any entry's cell table holds a matching or active cell.
 */
using System.Collections;

internal partial class EntryCollection3 : CollectionBase
{
    internal WorkbookContext Source;

    internal FormatOptions Owner;

    internal EntryCollection3(FormatOptions owner, WorkbookContext source)
    {
        Owner = owner;
        Source = source;
    }

    internal int AddEntry()
    {
        // Passes false here, while AddDefaultEntry uses the one-argument constructor; the returned
        // index is Count - 1, so the first entry gets 0.
        InnerList.Add(new CellFormatCollection2(this, false));
        return Count - 1;
    }

    public int AddDefaultEntry()
    {
        InnerList.Add(new CellFormatCollection2(this));
        return Count - 1;
    }

    public CellFormatCollection2 this[int index]
    {
        get { return (CellFormatCollection2)InnerList[index]; }
    }

    internal bool HasMatchingEntry()
    {
        bool flag = false;
        for (int i = 0; i < Count; i++)
        {
            CellTable table = this[i].Table;
            foreach (Cell3 cell in table.CellList())
            {
                if (cell.IsMatch())
                {
                    flag = true;
                    // Exits only the cell loop, so later entries are still scanned, but they
                    // cannot change the true result.
                    break;
                }
            }
        }
        return flag;
    }

    internal bool HasActiveEntry()
    {
        bool flag = false;
        for (int i = 0; i < Count; i++)
        {
            CellTable table = this[i].Table;
            foreach (Cell3 cell in table.CellList())
            {
                // An empty collection or empty tables leave the flag false.
                if (cell.GetKind() == RecordKind2.Active)
                {
                    flag = true;
                    break;
                }
            }
        }
        return flag;
    }
}
