/*
 * Holds an array constant from a formula as jagged rows of expressions and presents it to the
 * formula code as an array-kind value. GetElement falls back to an error value outside the stored
 * rows. WriteTo renders the rows as text in braces, with separators chosen by the context's mode.
 * IsEqualTo compares two such arrays row by row through CellFactory.ArraysEqual.
 */
using System.Text;

/// <summary>
/// A constant array used inside a formula, stored as rows of expressions.
/// </summary>
internal class ArrayConstant : ExpressionNode
{
    #region === PRIVATE=variables ======================================
    private Expression[][] values; // rows of the array
    #endregion

    public ArrayConstant(Expression[][] values)
    {
        this.values = values;
    }

    #region === PROPERTIES ========================
    public Expression[][] Cells
    {
        get { return values; }
    }

    public override ValueKind Kind
    {
        get { return ValueKind.Array; }
    }

    /// <summary>
    /// Returns the same row array that Cells returns.
    /// </summary>
    public override object Scope
    {
        get { return values; }
    }

    public override byte TokenCode
    {
        get { return 32; }
    }
    #endregion

    public override ElementDescriptor GetCategory(CellContext2 context)
    {
        return ElementDescriptor.Array;
    }

    public override Expression GetFirstValue(CellContext2 context)
    {
        // Expects at least one row holding at least one element, since no bounds check is made
        // here.
        return values[0][0];
    }

    public override BindResult Bind(CellContext2 context, ElementDescriptor descriptor)
    {
        return new ArrayBindResult(values);
    }

    /// <summary>
    /// Returns the element at the given row and column, or the error value when out of range.
    /// </summary>
    public override Expression GetElement(int row, int column, CellContext2 context)
    {
        // Only the upper bounds are tested; for a 2-row array with 3 columns per row,
        // GetElement(1, 3) fails 3 < 3 and returns the error value, as does any position in a null
        // row.
        if (row < values.Length && values[row] != null && column < values[row].Length)
            return values[row][column];

        return FormulaErrorValue.Value2;
    }

    /// <summary>
    /// Writes the array as formula text, e.g. {1,2;3,4}.
    /// </summary>
    public override void WriteTo(StringBuilder builder, CellContext2 context)
    {
        builder.Append('{');
        if (values != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            // In localized mode the separators change, so {1,2;3,4} is written as {1;2|3;4}.
            if (context != null && context.GetVersion() == ConnectionMode.Localized)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }

            foreach (Expression[] row in values)
            {
                if (row != null)
                {
                    foreach (Expression element in row)
                    {
                        // A null element still gets its separator, leaving an empty slot in the
                        // text.
                        if (element != null)
                            element.AppendTo(builder, context);
                        builder.Append(columnSeparator);
                    }
                    // Each element is followed by a column separator, so the one after the last
                    // element is removed.
                    builder.Length = builder.Length - 1;
                }
                builder.Append(rowSeparator);
            }
            // Removes the row separator appended after the final row.
            builder.Length = builder.Length - 1;
        }
        builder.Append('}');
    }

    /// <summary>
    /// Compares this array with another expression row by row.
    /// </summary>
    public override bool IsEqualTo(Expression other)
    {
        if (other.Descriptor != ValueKind.Array)
            return false;

        ArrayConstant array = (ArrayConstant)other;
        // A null array and an empty array count as equal to each other, and neither equals an
        // array that has rows.
        if (values == null || values.Length < 1)
            return array.values == null || array.values.Length <= 0;

        if (array.values == null || array.values.Length < 1 || values.Length != array.values.Length)
            return false;

        for (int i = 0; i < values.Length; i++)
        {
            if (!CellFactory.ArraysEqual(values[i], array.values[i]))
                return false;
        }

        return true;
    }
}
