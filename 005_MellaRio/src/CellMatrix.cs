/*
 * Represents an array constant in a formula as a jagged grid of cells held in aldp, which the
 * constructor stores as given and the accessors return directly. Callers can read single cells by
 * row and column, get a MatrixView evaluator over the same grid, write the grid as brace-delimited
 * formula text, or compare two grids. Rows may be null or have different lengths, so reads and
 * text output check each row on its own.
 */
using SpecialName = System.Runtime.CompilerServices.SpecialNameAttribute;
using StringBuilder = System.Text.StringBuilder;
internal partial class CellMatrix : FormulaToken3
{
    public CellMatrix(Cell[][] values)
    {
        aldp = values;
    }
    [SpecialName]
    public Cell[][] GetCells()
    {
        return aldp;
    }
    [SpecialName]
    public override CellKind Kind()
    {
        return CellKind.Array;
    }
    [SpecialName]
    public override object GetValue()
    {
        return aldp;
    }
    public override ColumnType GetKind(FormulaContext context)
    {
        return ColumnType.Value;
    }
    [SpecialName]
    public override byte __n5feceb66ffc86f38d952786c()
    {
        return 32;
    }
    public override Cell __nef2d127de37b942baad06145(FormulaContext context)
    {
        return aldp[0][0];
    }
    public override Evaluator __n5feceb66ffc86f38d952786c(FormulaContext context, ColumnType type)
    {
        return new MatrixView(aldp);
    }
    /// <summary>
    /// A row index past the end, a null row or a column past that row's length all give the default
    /// cell CellDefaults.ted instead of throwing.
    /// </summary>
    public override Cell __n5feceb66ffc86f38d952786c(int row, int column, FormulaContext context)
    {
        if (row < aldp.Length)
        {
            if (aldp[row] != null)
            {
                if (column < aldp[row].Length)
                {
                    return aldp[row][column];
                }
            }
        }
        return CellDefaults.ted;
    }
    /// <summary>
    /// Writes the grid in formula syntax. For a 2x2 grid [[a,b],[c,d]] in the non-localized form
    /// the output is {a,b;c,d}, and in the localized form it is {a;b|c;d}.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaContext context)
    {
        char rowSeparator;
        char columnSeparator;
        builder.Append('{');
        if (aldp != null)
        {
            // The localized form needs different separators because ',' and ';' take other roles
            // in that syntax.
            if (context != null && context.gvx() == RecordType.Localized)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            else
            {
                rowSeparator = ';';
                columnSeparator = ',';
            }
            Cell[][] rows = aldp;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                Cell[] row = rows[rowIndex];
                if (row != null)
                {
                    Cell[] items = row;
                    for (int columnIndex = 0; columnIndex < items.Length; columnIndex++)
                    {
                        Cell item = items[columnIndex];
                        // A null cell writes nothing but still gets its column separator, so later
                        // items keep their positions.
                        if (item != null)
                        {
                            item.__n785f3ec7eb32f30b90cd0fcf(builder, context);
                        }
                        builder.Append(columnSeparator);
                    }
                    // Every item is followed by a separator, so the last character is trimmed to
                    // remove the one after the final column.
                    builder.Length = builder.Length - 1;
                }
                builder.Append(rowSeparator);
            }
            // Trims the row separator written after the last row, just as the column separator was
            // trimmed above.
            builder.Length = builder.Length - 1;
        }
        builder.Append('}');
    }
    /// <summary>
    /// Equality holds only when the other cell reports the Array kind. The kind check comes first
    /// so the cast below is never applied to another cell type.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(Cell other)
    {
        if (other.__nc2356069e9d1e79ca9243781() != CellKind.Array)
        {
            return false;
        }
        CellMatrix matrix = (CellMatrix)other;
        // A null grid and a grid with no rows count as the same empty matrix. Two empty matrices
        // are equal, but an empty one never equals one that has rows.
        if (aldp == null || aldp.Length < 1)
        {
            if (matrix.aldp == null || matrix.aldp.Length <= 0)
            {
                return true;
            }
            return false;
        }
        if (matrix.aldp == null)
        {
            return false;
        }
        if (matrix.aldp.Length <= 0)
        {
            return false;
        }
        if (aldp.Length != matrix.aldp.Length)
        {
            return false;
        }
        // Both grids have the same number of rows here, and each pair of rows is compared by
        // ArrayComparer.Wrap. The loop stops at the first pair that differs.
        for (int index = 0; index < aldp.Length; index++)
        {
            if (!ArrayComparer.Wrap(aldp[index], matrix.aldp[index]))
            {
                return false;
            }
        }
        return true;
    }
}
