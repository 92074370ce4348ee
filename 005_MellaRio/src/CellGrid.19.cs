/*
 * Wraps a jagged array of cells as a constant array value for formula evaluation. It reports
 * itself as an array, coerces to a scalar by taking the top-left element, and answers positional
 * lookups with a NotAvailable error instead of throwing when a position falls outside the data.
 * ToStringBuilder writes the array in brace syntax with separators chosen by file format, and
 * Equals compares two grids row by row.
 */
using System;
using System.Text;

/// <summary>
/// Represents a constant array of cell values.
/// </summary>
internal class CellGrid : BaseRecord
{
    /// <summary>
    /// Outer index is the row and inner index the column; individual rows may be null, which
    /// GetCell and ToStringBuilder both tolerate.
    /// </summary>
    private Cell[][] cells;

    #region Constructors

    public CellGrid(Cell[][] value)
    {
        this.cells = value;
    }

    #endregion Constructors

    public Cell[][] Cells
    {
        get { return this.cells; }
    }

    #region Overrides

    public override ValueKind Kind
    {
        get { return ValueKind.Array; }
    }

    public override object GetValue()
    {
        return this.cells;
    }

    public override ReferenceKind GetMode(EvalContext3 context)
    {
        return ReferenceKind.Array;
    }

    public override byte TokenCode
    {
        get { return 32; }
    }

    /// <summary>
    /// Scalar coercion uses only the element at row 0, column 0, so it needs at least one non-null,
    /// non-empty first row.
    /// </summary>
    public override Cell GetScalar(EvalContext3 context)
    {
        return this.cells[0][0];
    }

    public override Binding CreateBinding(EvalContext3 context, ReferenceKind kind)
    {
        // The binding walks the same array this grid holds.
        return new ArrayRangeCursor(this.cells);
    }

    /// <summary>
    /// A row past the grid's end, a null row, or a column past that row's length all give
    /// NotAvailable, so ragged rows behave as if padded with errors.
    /// </summary>
    public override Cell GetCell(int row, int column, EvalContext3 context)
    {
        if (row >= this.cells.Length)
        {
            return CommonErrors.NotAvailable;
        }
        if (this.cells[row] == null)
        {
            return CommonErrors.NotAvailable;
        }
        if (column >= this.cells[row].Length)
        {
            return CommonErrors.NotAvailable;
        }
        return this.cells[row][column];
    }

    public override void ToStringBuilder(StringBuilder builder, EvalContext3 context)
    {
        builder.Append('{');
        if (this.cells == null)
        {
            builder.Append('}');
            return;
        }

        // By default rows are separated by ';' and columns by ','; ODS output uses '|' and ';'.
        // For cells writing 1, 2 and 3 in rows {1,2} and {3}, this gives "{1,2;3}", or "{1;2|3}"
        // for ODS.
        char separator1 = ';';
        char separator2 = ',';
        if (context != null && context.GetFileFormat() == FileFormat.Ods)
        {
            separator1 = '|';
            separator2 = ';';
        }

        for (int i = 0; i < this.cells.Length; i++)
        {
            Cell[] row = this.cells[i];
            if (row != null)
            {
                for (int j = 0; j < row.Length; j++)
                {
                    Cell cell = row[j];
                    // A null cell writes nothing but still gets its separator, so later cells keep
                    // their column positions.
                    if (cell != null)
                    {
                        cell.WriteTo(builder, context);
                    }
                    builder.Append(separator2);
                }
                // Removes the column separator appended after the row's last cell.
                builder.Length = builder.Length - 1;
            }
            builder.Append(separator1);
        }

        // Removes the row separator appended after the last row.
        builder.Length = builder.Length - 1;

        builder.Append('}');
    }

    #endregion Overrides

    /// <summary>
    /// Null and zero-length grids count as equal to each other. Otherwise both grids need the same
    /// row count, and each pair of rows must match under CellValueConverter.ArraysEqual.
    /// </summary>
    public override bool Equals(Cell obj)
    {
        if (obj.GetKind() != ValueKind.Array)
        {
            return false;
        }

        CellGrid other = (CellGrid)obj;

        if (this.cells == null || this.cells.Length < 1)
        {
            return other.cells == null || other.cells.Length <= 0;
        }

        if (other.cells == null || other.cells.Length < 1)
        {
            return false;
        }

        if (this.cells.Length != other.cells.Length)
        {
            return false;
        }

        for (int i = 0; i < this.cells.Length; i++)
        {
            if (!CellValueConverter.ArraysEqual(this.cells[i], other.cells[i]))
            {
                return false;
            }
        }

        return true;
    }
}
