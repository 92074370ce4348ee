/*
 * Wraps a jagged array of formula tokens as an array-valued criterion. It reports the Array kind
 * and hands out either the whole array or the top-left token. Single-element lookups fall back to
 * an empty value, the array is written as brace-delimited formula text, and comparison with
 * another array token goes row by row.
 */
using System;
using System.Text;

internal class CellMatrix : Criterion
{
    private FormulaToken[][] cells;

    public CellMatrix(FormulaToken[][] cells)
    {
        this.cells = cells;
    }

    public FormulaToken[][] Cells()
    {
        return cells;
    }

    public override ValueKind DataType()
    {
        return ValueKind.Array;
    }

    public override object Value()
    {
        return cells;
    }

    public override DataKind DataType(ArrayStorage storage)
    {
        return DataKind.Array;
    }

    public override byte __n5feceb66ffc86f38d952786c()
    {
        return 32;
    }

    public override FormulaToken __nef2d127de37b942baad06145(ArrayStorage storage)
    {
        return cells[0][0];
    }

    public override Expression __n5feceb66ffc86f38d952786c(ArrayStorage storage, DataKind kind)
    {
        return new CellArraySlice(cells);
    }

    /// <summary>
    /// Rows past the end, null rows and columns past a row's length all yield EmptyValue.tbv
    /// instead of throwing.
    /// </summary>
    public override FormulaToken __n5feceb66ffc86f38d952786c(int row, int column, ArrayStorage storage)
    {
        if (row < cells.Length)
        {
            if (cells[row] != null && column < cells[row].Length)
            {
                return cells[row][column];
            }
        }
        return EmptyValue.tbv;
    }

    /// <summary>
    /// Each token is followed by a column separator and each row by a row separator, and the last
    /// separator of each kind is trimmed. For {{1,2},{3}} the text grows to "{1,2;3;" and ends as
    /// "{1,2;3}". A null token still gets its separator, which leaves an empty slot.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, ArrayStorage storage)
    {
        builder.Append("{");
        if (cells != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            // ExcelSaveFormat.Excel97to2003 switches to '|' between rows and ';' between columns.
            if (storage != null && storage.gur() == ExcelSaveFormat.Excel97to2003)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            FormulaToken[][] rows = cells;
            for (int i = 0; i < rows.Length; i++)
            {
                FormulaToken[] row = rows[i];
                if (row != null)
                {
                    foreach (FormulaToken token in row)
                    {
                        if (token != null)
                        {
                            token.__n4ec9599fc203d176a301536c(builder, storage);
                        }
                        builder.Append(columnSeparator);
                    }
                    builder.Length--;
                }
                builder.Append(rowSeparator);
            }
            builder.Length--;
        }
        builder.Append("}");
    }

    public override bool __n5feceb66ffc86f38d952786c(FormulaToken other)
    {
        if (other.__nf5ca38f748a1d6eaf726b8a4() != ValueKind.Array)
        {
            return false;
        }
        // Any token reporting the Array kind is assumed to be a CellMatrix here.
        CellMatrix matrix = (CellMatrix)other;
        // A null array and a zero-length array count as equal to each other.
        if (cells == null || cells.Length < 1)
        {
            if (matrix.cells == null)
            {
                return true;
            }
            return matrix.cells.Length <= 0;
        }
        if (matrix.cells == null)
        {
            return false;
        }
        if (matrix.cells.Length < 1)
        {
            return false;
        }
        if (cells.Length != matrix.cells.Length)
        {
            return false;
        }
        // Row pairs go to ElementReader.asqk in order, and the first false ends the comparison.
        for (int i = 0; i < cells.Length; i++)
        {
            if (!ElementReader.asqk(cells[i], matrix.cells[i]))
            {
                return false;
            }
        }
        return true;
    }
}
