/*
 * Holds one Border3 entry for each row or column of a parsed range reference. AddRecords parses
 * the text with CellRangeFormula and checks that its length matches a one-row or one-column target
 * range. It then creates the entries, lets FillEntries write a reference string into each, and
 * lets SyncRecords place each entry along the target. The removal methods drop entries that the
 * Border3 checks flag.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Text;

class RecordRangeCollection : CollectionBase
{
    private CellFormat8 owner;

    internal RecordRangeCollection(CellFormat8 owner, string text, bool byColumn, CellRange4 range)
    {
        this.owner = owner;
        this.AddRecords(text, byColumn, range);
    }

    internal RecordRangeCollection(CellFormat8 owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Every entry must already exist. The target length has to equal the entry count, or an
    /// exception is thrown.
    /// </summary>
    internal void SyncRecords(CellRange4 range)
    {
        int count = this.GetTargetLength(range);
        if (count != base.InnerList.Count)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 14));
        }
        // A target with aedx equal to aedy spreads the entries along aedv. For aedv=2, aedw=4,
        // aedx=aedy=7, the three entries get ajyq 2, 3, 4 and ajyr 7. A single cell also takes
        // this branch.
        if (range.aedx == range.aedy)
        {
            for (int i = 0; i < count; i++)
            {
                Border3 entry = (Border3) base.InnerList[i];
                entry.ajyq(range.aedv + i);
                entry.ajyr(range.aedx);
            }
            return;
        }
        if (range.aedv == range.aedw)
        {
            for (int i = 0; i < count; i++)
            {
                Border3 entry = (Border3) base.InnerList[i];
                entry.ajyq(range.aedv);
                entry.ajyr(range.aedx + i);
            }
            return;
        }
        throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 14));
    }

    /// <summary>
    /// Replaces the contents wholesale. It throws before anything is cleared if the shape or length
    /// check fails.
    /// </summary>
    internal void AddRecords(string text, bool byColumn, CellRange4 range)
    {
        CellRangeFormula formula = new CellRangeFormula(this.GetDataStore());
        formula.ParseReference(text);
        formula.Evaluate();
        // By column, flagThree must equal flagFour; otherwise flagOne must equal flagTwo.
        // FillEntries then uses one flag for both ends of each reference.
        if (byColumn)
        {
            if (formula.flagThree != formula.flagFour)
            {
                throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 15));
            }
        }
        else if (formula.flagOne != formula.flagTwo)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 15));
        }
        int count = this.GetRangeLength(formula, byColumn);
        if (count != this.GetTargetLength(range))
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 15));
        }
        // The entries are created before filling because FillEntries rejects a list whose count
        // differs from the range length.
        base.InnerList.Clear();
        for (int j = 0; j < count; j++)
        {
            Border3 item = new Border3(this);
            base.InnerList.Add(item);
        }
        this.FillEntries(formula, byColumn);
        this.SyncRecords(range);
    }

    internal CellFormat8 GetOwner()
    {
        return this.owner;
    }

    public Border3 this[int index]
    {
        get
        {
            return (Border3) base.InnerList[index];
        }
    }

    internal void AddEntry(Border3 entry)
    {
        base.InnerList.Add(entry);
    }

    internal void RemoveEntry(object entry)
    {
        base.InnerList.Remove(entry);
    }

    internal WorkbookContext GetDataStore()
    {
        return this.owner.ztt().tfe();
    }

    internal SheetContext3 GetColumnIndex()
    {
        return this.owner.ztt().tfe().lnk().afnx();
    }

    private int GetRangeLength(CellRangeFormula formula, bool byColumn)
    {
        if (byColumn)
        {
            return (((formula.lastColumn - formula.firstColumn) + 1));
        }

        return (((formula.lastRow - formula.firstRow) + 1));
    }

    /// <summary>
    /// A single-cell range matches the first branch and yields 1. A range that is neither one aedx
    /// nor one aedv wide throws.
    /// </summary>
    private int GetTargetLength(CellRange4 range)
    {
        if (range.aedx == range.aedy)
        {
            return (((range.aedw - range.aedv) + 1));
        }
        if (range.aedv == range.aedw)
        {
            return (((range.aedy - range.aedx) + 1));
        }
        throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 9));
    }

    /// <summary>
    /// Creates no entries and skips the shape check. The existing list must already hold exactly
    /// one entry for each row or column of the new range, or FillEntries throws.
    /// </summary>
    internal void AddRangeFromText(string text, bool byColumn)
    {
        CellRangeFormula formula = new CellRangeFormula(this.GetDataStore());
        formula.ParseReference(text);
        formula.Evaluate();
        this.FillEntries(formula, byColumn);
    }

    private void FillEntries(CellRangeFormula formula, bool byColumn)
    {
        string str;
        string str2;
        int num = this.GetRangeLength(formula, byColumn);
        if (num != base.InnerList.Count)
        {
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 8));
        }
        // Each column index gives the reference "sheet:top:bottom", running from firstRow to
        // lastRow within that column. The sheet name is quoted when required.
        if (byColumn)
        {
            for (int index = 0; index < num; index++)
            {
                str = this.BuildCellReference(formula.firstRow, formula.flagOne, index + formula.firstColumn, formula.flagThree);
                str2 = this.BuildCellReference(formula.lastRow, formula.flagTwo, index + formula.firstColumn, formula.flagThree);
                Border3 instance = (Border3) base.InnerList[index];
                instance.ajyr(this.QuoteSheetName(formula.sheetName) + ":" + str + ":" + str2);
            }
            return;
        }
        // Each row gives the reference "sheet:left:right", running from firstColumn to lastColumn
        // within that row.
        for (int index = 0; index < num; index++)
        {
            str = this.BuildCellReference(index + formula.firstRow, formula.flagOne, formula.firstColumn, formula.flagThree);
            str2 = this.BuildCellReference(index + formula.firstRow, formula.flagOne, formula.lastColumn, formula.flagFour);
            Border3 entry = (Border3) base.InnerList[index];
            entry.ajyr(this.QuoteSheetName(formula.sheetName) + ":" + str + ":" + str2);
        }
    }

    /// <summary>
    /// Wraps the name in single quotes only when NameValidator2.bbjm accepts it.
    /// </summary>
    private string QuoteSheetName(string name)
    {
        if (NameValidator2.bbjm(name))
        {
            return (("'" + name + "'"));
        }
        return name;
    }

    /// <summary>
    /// Takes a zero-based row and column, and calls NameValidator2.bbjd on them before building the
    /// text. A '$' goes before the column text or the row number when that part is absolute. For
    /// row 4 with both parts absolute, the result is "$", the column text, then "$5".
    /// </summary>
    private string BuildCellReference(int row, bool rowAbsolute, int column, bool columnAbsolute)
    {
        NameValidator2.bbjd(row, column);
        row++;
        StringBuilder builder = new StringBuilder();
        if (columnAbsolute)
        {
            builder.Append("$");
        }
        builder.Append(DateConverter.avfu(column));
        if (rowAbsolute)
        {
            builder.Append("$");
        }
        builder.Append(row.ToString());
        return builder.ToString();
    }

    /// <summary>
    /// Returns the number of entries left after every entry for which ajyr reports a match has been
    /// removed.
    /// </summary>
    internal int RemoveMatchingEntries(CellGrid grid, int start, int count, bool flag)
    {
        for (int index = 0; index < base.InnerList.Count; index++)
        {
            Border3 instance = (Border3) base.InnerList[index];
            if (instance.ajyr(grid, start, count, flag))
            {
                this.RemoveEntry(instance);
                // Stepping back after a removal re-checks the slot, because the next entry has
                // shifted into it.
                index--;
            }
        }
        return base.Count;
    }

    /// <summary>
    /// Works like RemoveMatchingEntries, but matches with ajyq instead of ajyr.
    /// </summary>
    internal int RemoveMatchingRowEntries(CellGrid grid, int start, int count, bool flag)
    {
        for (int index = 0; index < base.InnerList.Count; index++)
        {
            Border3 instance = (Border3) base.InnerList[index];
            if (instance.ajyq(grid, start, count, flag))
            {
                this.RemoveEntry(instance);
                index--;
            }
        }
        return base.Count;
    }
}
