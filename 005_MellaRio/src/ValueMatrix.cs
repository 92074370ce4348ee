/*
 * Represents an array constant as a jagged grid of cell values whose rows may differ in length or
 * be null. Evaluate and GetValue read cells from the grid, AppendTo writes it as braced formula
 * text, and IsEqual compares two matrices row by row.
 */
using System;
using System.Text;
class ValueMatrix : ConstantBase
{
    private CellValue3[][] values;

    public ValueMatrix(CellValue3[][] values)
    {
        this.values = values;
    }

    public CellValue3[][] Cells
    {
        get { return values; }
    }

    public override TokenKind ValueType
    {
        get { return TokenKind.Array; }
    }

    public override object Value
    {
        get { return values; }
    }

    public override Binder GetFormat(EvalContext context)
    {
        return Binder.Array;
    }

    public override byte TokenCode
    {
        get { return 32; }
    }

    public override CellValue3 Evaluate(EvalContext context)
    {
        // Evaluating the array as a single value yields its top-left cell, and an empty grid
        // throws.
        return values[0][0];
    }

    public override Operand GetOperand(EvalContext context, Binder binder)
    {
        return new ArrayOperand(values);
    }

    public override CellValue3 GetValue(int row, int column, EvalContext context)
    {
        // Positions past the last row, past a row's end, or in a null row return NotAvailable
        // instead of throwing.
        if (row < values.Length && values[row] != null && column < values[row].Length)
        {
            return values[row][column];
        }
        return ConstantValue.NotAvailable;
    }

    public override void AppendTo(StringBuilder builder, EvalContext context)
    {
        builder.Append('{');
        if (values != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            // ODS text uses | between rows and ; between cells, so a 2x2 grid of 1, 2 over 3, 4
            // reads {1;2|3;4}, while the default reads {1,2;3,4}.
            if (context != null && context.GetFileFormat() == FileFormat.Ods)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            foreach (CellValue3[] row in values)
            {
                if (row != null)
                {
                    foreach (CellValue3 cell in row)
                    {
                        if (cell != null)
                        {
                            cell.AppendTo(builder, context);
                        }
                        // A null cell still gets a separator, which leaves an empty slot so later
                        // cells keep their column positions.
                        builder.Append(columnSeparator);
                    }
                    // Drops the separator written after the row's last cell.
                    builder.Length = builder.Length - 1;
                }
                builder.Append(rowSeparator);
            }
            builder.Length = builder.Length - 1;
        }
        builder.Append('}');
    }

    public override bool IsEqual(CellValue3 other)
    {
        if (other.GetTokenKind() != TokenKind.Array)
        {
            return false;
        }
        ValueMatrix matrix = (ValueMatrix)other;
        // Null and empty grids count as equal to each other; otherwise both grids need the same
        // row count, and every pair of rows must match under CellFactory.RowsEqual.
        if (values == null || values.Length < 1)
        {
            return matrix.values == null || matrix.values.Length <= 0;
        }
        if (matrix.values == null || matrix.values.Length < 1)
        {
            return false;
        }
        if (values.Length != matrix.values.Length)
        {
            return false;
        }
        for (int i = 0; i < values.Length; i++)
        {
            if (!CellFactory.RowsEqual(values[i], matrix.values[i]))
            {
                return false;
            }
        }
        return true;
    }
}
