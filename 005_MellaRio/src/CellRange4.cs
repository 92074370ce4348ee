/*
 * Holds a rectangular block of cells as four integer bounds: first and last row, first and last
 * column. Ranges are built from four numbers, from two address strings that DateConverter3.atxt
 * splits into a row and a column, or by copying another range. Ranges sort by their top-left
 * corner, and ToString lays out both corners and the four raw bounds.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable
internal partial struct CellRange4 : IComparable
{
    public int FirstRow;

    public int LastRow;

    public int FirstColumn;

    public int LastColumn;

    /// <summary>
    /// Compare two Range's.
    /// </summary>
    public Int32 CompareTo(object other)
    {
        // The unboxing cast throws if other is null or not a CellRange4. Ordering uses FirstRow
        // and then FirstColumn only, so ranges that share a top-left corner compare as 0 whatever
        // their last row and column. For example, (row 2, column 5) against (row 2, column 3)
        // returns 1.
        CellRange4 a = (CellRange4)other;
        if (this.FirstRow > a.FirstRow)
        {
            return 1;
        }

        if (this.FirstRow < a.FirstRow)
        {
            return -1;
        }

        if (this.FirstColumn > a.FirstColumn)
        {
            return 1;
        }

        if (this.FirstColumn < a.FirstColumn)
        {
            return -1;
        }

        return 0;
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        // The text returned by RecordTableEnumerator.b for an empty string and 8 goes before,
        // between and after the two corner texts from atxt and the four raw numbers.
        int numSpaces = 8;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(DateConverter3.atxt(this.FirstRow, this.FirstColumn));
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(DateConverter3.atxt(this.LastRow, this.LastColumn));
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(this.FirstRow);
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(this.FirstColumn);
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(this.LastRow);
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        stringBuilder.Append(this.LastColumn);
        stringBuilder.Append(RecordTableEnumerator.b("", numSpaces));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Field-by-field copy, so the result always equals source.
    /// </summary>
    internal static CellRange4 Duplicate(CellRange4 source)
    {
        return new CellRange4
        {
            FirstRow = source.FirstRow,
            FirstColumn = source.FirstColumn,
            LastRow = source.LastRow,
            LastColumn = source.LastColumn
        };
    }

    public static CellRange4 FromCoordinates(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        return new CellRange4
        {
            FirstRow = firstRow,
            FirstColumn = firstColumn,
            LastRow = lastRow,
            LastColumn = lastColumn
        };
    }

    public static CellRange4 FromAddresses(string firstAddress, string lastAddress)
    {
        // Starts from default (all bounds zero). The same row and column variables are then reused
        // for the second address.
        CellRange4 result = default(CellRange4);
        DateConverter3.atxt(firstAddress, out var row, out var column);
        result.FirstRow = row;
        result.FirstColumn = column;
        DateConverter3.atxt(lastAddress, out row, out column);
        result.LastRow = row;
        result.LastColumn = column;
        return result;
    }
}
#pragma warning restore
