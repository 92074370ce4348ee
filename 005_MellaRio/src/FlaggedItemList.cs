internal partial class FlaggedItemList
{
    internal int flags;

    internal System.Collections.ArrayList items = new System.Collections.ArrayList();

    internal FlaggedItemList()
    {
    }

    /// <summary>
    /// True only when every bit of the given flag is zero, so a multi-bit flag with any bit set
    /// gives false.
    /// </summary>
    public bool IsFlagClear(FillFlags flag)
    {
        return (flags & (int)flag) == 0;
    }

    public void SetFlag(FillFlags flag, bool clear)
    {
        // The parameter has an inverted sense: true clears the flag's bits and false sets them.
        if (clear)
        {
            flags &= ~(int)flag;
        }
        else
        {
            flags |= (int)flag;
        }
    }

    public int ItemCount()
    {
        return items.Count;
    }

    public int Add(CellRange4 item)
    {
        items.Add(item);
        // Returns the zero-based index of the item just appended.
        return items.Count - 1;
    }

    public CellRange4 GetItem(int index)
    {
        if (index >= 0 && index < items.Count)
        {
            return (CellRange4)items[index];
        }
        throw new SpreadsheetException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    }

    public void RemoveAt(int index)
    {
        // An out-of-range index, including a negative one, raises a SpreadsheetException instead
        // of the list's own exception. A successful removal shifts later items down one index.
        if (index >= 0 && index < items.Count)
        {
            items.RemoveAt(index);
            return;
        }
        throw new SpreadsheetException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    }
}
