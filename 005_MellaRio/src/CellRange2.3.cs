/// <summary>
/// A value-type rectangle of spreadsheet cells, held as first and last column and row numbers. It
/// can be built from four numbers with Create, copied with Copy, or parsed with Parse from two cell
/// references through DateConverter2.ParseCellReference. CompareTo sorts ranges by their top-left
/// corner only, column first and then row, so two ranges that start at the same cell compare as
/// equal whatever their extent. ToString renders both corner addresses through
/// DateConverter2.BuildCellAddress, then the four raw numbers. Between the pieces it places strings
/// returned by RecordTableEnumerator.b with key 7.
/// </summary>
internal struct CellRange2 : System.IComparable
{
    public int FirstColumn;
    public int LastColumn;
    public int FirstRow;
    public int LastRow;

    public int CompareTo(object A_0)
    {
        // The unboxing cast throws on a null argument or on any type other than CellRange2, so
        // this works only within collections of ranges. Example: a range starting at column 2, row
        // 5 against one at column 2, row 3 gives 1, because the columns tie and the row decides.
        CellRange2 other = (CellRange2)A_0;
        if (this.FirstColumn > other.FirstColumn)
            return 1;
        if (this.FirstColumn < other.FirstColumn)
            return -1;
        if (this.FirstRow > other.FirstRow)
            return 1;
        if (this.FirstRow < other.FirstRow)
            return -1;
        // LastColumn and LastRow are never compared, so equal results do not mean equal ranges.
        return 0;
    }

    public override string ToString()
    {
        int separatorKey = 7;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(DateConverter2.BuildCellAddress(this.FirstColumn, this.FirstRow));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(DateConverter2.BuildCellAddress(this.LastColumn, this.LastRow));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(this.FirstColumn);
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(this.FirstRow);
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(this.LastColumn);
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        builder.Append(this.LastRow);
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
        return builder.ToString();
    }

    internal static CellRange2 Copy(CellRange2 source)
    {
        return new CellRange2() { FirstColumn = source.FirstColumn, FirstRow = source.FirstRow, LastColumn = source.LastColumn, LastRow = source.LastRow };
    }

    public static CellRange2 Create(int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        return new CellRange2() { FirstColumn = firstColumn, FirstRow = firstRow, LastColumn = lastColumn, LastRow = lastRow };
    }

    public static CellRange2 Parse(string firstCell, string lastCell)
    {
        // Both cell references are parsed into the same two locals, so each pair of fields must be
        // copied out before the second parse overwrites them.
        CellRange2 range = default(CellRange2);
        int column, row;
        DateConverter2.ParseCellReference(firstCell, out column, out row);
        range.FirstColumn = column;
        range.FirstRow = row;
        DateConverter2.ParseCellReference(lastCell, out column, out row);
        range.LastColumn = column;
        range.LastRow = row;
        return range;
    }
}
