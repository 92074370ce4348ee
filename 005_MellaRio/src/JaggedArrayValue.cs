/// <summary>
/// Holds a formula array constant as rows of elements, where each row is its own array so rows may
/// differ in length. It reports itself as an array value with token id 32 and returns elements by
/// row and column. On evaluation it wraps the rows in a TileCursor. AppendTo writes the array as a
/// literal in braces, taking its separators from the context, and IsEqual compares two such values
/// row by row.
/// </summary>
internal class JaggedArrayValue : ArrayValueBase
{
    private ArrayElement[][] rows;

    public JaggedArrayValue(ArrayElement[][] rows)
    {
        this.rows = rows;
    }
    public ArrayElement[][] Rows()
    {
        return rows;
    }
    public override DataType GetDataType()
    {
        return DataType.Array;
    }
    public override object GetValue()
    {
        return rows;
    }
    public override ArgumentKind GetTokenKind(FormulaContext context)
    {
        return ArgumentKind.Array;
    }
    public override byte GetTokenId()
    {
        return 32;
    }
    public override ArrayElement GetFirstElement(FormulaContext context)
    {
        return this.rows[0][0];
    }
    public override FormulaResult Evaluate(FormulaContext context, ArgumentKind kind)
    {
        return new TileCursor(this.rows);
    }
    public override ArrayElement GetElement(int row, int column, FormulaContext context)
    {
        // A null row, or a column past the end of a shorter row, gives ErrorConstants.NotAvailable
        // instead of throwing; for example, column 2 of a two-element row returns NotAvailable.
        if (row < this.rows.Length && this.rows[row] != null && column < this.rows[row].Length)
        {
            return this.rows[row][column];
        }
        return ErrorConstants.NotAvailable;
    }
    public override void AppendTo(System.Text.StringBuilder builder, FormulaContext context)
    {
        char rowSeparator;
        char columnSeparator;
        builder.Append('{');
        if (this.rows == null)
        {
            builder.Append('}');
            return;
        }
        // With AlternateSeparators, rows a,b and c,d render as {a;b|c;d}; otherwise they render as
        // {a,b;c,d}.
        if (context != null && context.GetNodeKind() == NodeKind.AlternateSeparators)
        {
            rowSeparator = '|';
            columnSeparator = ';';
        }
        else
        {
            rowSeparator = ';';
            columnSeparator = ',';
        }
        ArrayElement[][] array = this.rows;
        for (int i = 0; i < array.Length; i++)
        {
            ArrayElement[] row = array[i];
            if (row != null)
            {
                for (int j = 0; j < row.Length; j++)
                {
                    ArrayElement element = row[j];
                    // A null element leaves an empty slot between two separators.
                    if (element != null)
                    {
                        element.AppendTo(builder, context);
                    }
                    builder.Append(columnSeparator);
                }
                // Each element is followed by a column separator, so the one after the last
                // element is removed here.
                builder.Length--;
            }
            builder.Append(rowSeparator);
        }
        // Removes the trailing row separator before the closing brace.
        builder.Length--;
        builder.Append('}');
    }
    public override bool IsEqual(ArrayElement other)
    {
        if (other.GetDataType() != DataType.Array)
        {
            return false;
        }
        JaggedArrayValue value = (JaggedArrayValue)other;
        // Null and zero-length row arrays count as equal to each other, but never equal a
        // non-empty array.
        if (this.rows == null || this.rows.Length < 1)
        {
            return value.rows == null || value.rows.Length <= 0;
        }
        if (value.rows == null || value.rows.Length < 1)
        {
            return false;
        }
        if (this.rows.Length != value.rows.Length)
        {
            return false;
        }
        int i = 0;
        while (i < this.rows.Length)
        {
            // Rows are compared pairwise by Evaluator.AreEqual, and the first mismatch ends the
            // comparison.
            if (!Evaluator.AreEqual(this.rows[i], value.rows[i]))
            {
                return false;
            }
            i++;
        }
        return true;
    }
}
