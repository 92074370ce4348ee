/*
 * Evaluates a binary operation whose operands may be arrays, applying the abstract scalar overload
 * element by element with broadcasting. The main Evaluate resolves both operands, then picks a
 * path: scalar with scalar, array with scalar (either side), or array with array. A 1x1 array
 * counts as a scalar. When both are arrays the result takes the larger row and column counts.
 * Cells that neither operand can supply get an error value.
 */
using System;

internal abstract class TermUnifier : PatternNode
{
    /// <summary>
    /// Scalar operation that subclasses implement; either argument may be null when an operand is
    /// missing.
    /// </summary>
    protected abstract Expression Evaluate(Expression left, Expression right, CellContext2 context);

    protected override Expression Evaluate(CellContext2 context)
    {
        Expression left = GetFirst();
        if (left != null)
        {
            left = left.ResolveOperand(context);
        }
        Expression right = GetSecond();
        if (right != null)
        {
            right = right.ResolveOperand(context);
        }

        // A Descriptor of Array is taken to mean the operand is an ArrayConstant, which the casts
        // below rely on.
        if (left != null && left.Descriptor() == ValueKind.Array)
        {
            Expression[][] leftCells = ((ArrayConstant)left).Cells();
            if (right == null || right.Descriptor() != ValueKind.Array)
            {
                return Evaluate(leftCells, right, context);
            }
            Expression[][] rightCells = ((ArrayConstant)right).Cells();

            // Column counts come from row 0 only, so the cells are assumed to be rectangular; an
            // empty array gives 0 rows and 0 columns.
            int leftRows = leftCells.Length;
            int leftColumns = 0;
            if (leftRows > 0)
            {
                leftColumns = leftCells[0].Length;
            }
            int rightRows = rightCells.Length;
            int rightColumns = 0;
            if (rightRows > 0)
            {
                rightColumns = rightCells[0].Length;
            }

            if (leftRows == 1 && leftColumns == 1)
            {
                return Evaluate(leftCells[0][0], rightCells, context);
            }
            if (rightRows == 1 && rightColumns == 1)
            {
                return Evaluate(leftCells, rightCells[0][0], context);
            }

            Expression[][] result = new Expression[Math.Max(leftRows, rightRows)][];
            int columns = Math.Max(leftColumns, rightColumns);
            FormulaErrorValue filler = null;
            // The filler stays null when the shapes match, since every cell is then computed.
            // Otherwise unmatched cells get Value2. For example, 2x2 against 3x1 gives a 3x2
            // result whose row 2 is all Value2.
            if (rightRows != leftRows || rightColumns != leftColumns)
            {
                filler = FormulaErrorValue.Value2;
            }

            int row = 0;
            for (; row < result.Length; row++)
            {
                result[row] = new Expression[columns];

                Expression[] leftRow;
                // A one-row operand repeats its row 0 down every result row; any other operand
                // that runs out of rows ends the outer loop here.
                if (row < leftRows)
                {
                    leftRow = leftCells[row];
                }
                else if (leftRows == 1)
                {
                    leftRow = leftCells[0];
                }
                else
                {
                    break;
                }

                Expression[] rightRow;
                if (row < rightRows)
                {
                    rightRow = rightCells[row];
                }
                else if (rightRows == 1)
                {
                    rightRow = rightCells[0];
                }
                else
                {
                    break;
                }

                // The column variable is declared outside the loop so that the filler loop below
                // can continue from the column where this loop stopped.
                int column = 0;
                for (; column < columns; column++)
                {
                    Expression leftItem;
                    if (column < leftColumns)
                    {
                        leftItem = leftRow[column];
                    }
                    else if (leftColumns == 1)
                    {
                        leftItem = leftRow[0];
                    }
                    else
                    {
                        break;
                    }

                    Expression rightItem;
                    if (column < rightColumns)
                    {
                        rightItem = rightRow[column];
                    }
                    else if (rightColumns == 1)
                    {
                        rightItem = rightRow[0];
                    }
                    else
                    {
                        break;
                    }

                    result[row][column] = Evaluate(leftItem, rightItem, context);
                }
                for (; column < columns; column++)
                {
                    result[row][column] = filler;
                }
            }

            // Fills the rows left after an outer-loop break. The row where the break happened has
            // already been allocated, hence the null check.
            for (; row < result.Length; row++)
            {
                if (result[row] == null)
                {
                    result[row] = new Expression[columns];
                }
                for (int column = 0; column < columns; column++)
                {
                    result[row][column] = filler;
                }
            }
            return new ArrayConstant(result);
        }

        if (right != null && right.Descriptor() == ValueKind.Array)
        {
            Expression[][] rightCells = ((ArrayConstant)right).Cells();
            return Evaluate(left, rightCells, context);
        }
        return Evaluate(left, right, context);
    }

    private Expression Evaluate(Expression[][] leftCells, Expression right, CellContext2 context)
    {
        // A 1x1 array is unwrapped, so the result is a scalar and not a 1x1 array.
        if (leftCells.Length == 1 && leftCells[0].Length == 1)
        {
            return Evaluate(leftCells[0][0], right, context);
        }
        // The scalar side is resolved once here, before the loop, and the same value is reused for
        // every cell.
        if (right != null)
        {
            right = right.ResolveScalar(context);
        }
        // Row lengths come from each row of the array, so ragged input keeps its shape and no
        // filler is needed.
        Expression[][] result = new Expression[leftCells.Length][];
        for (int row = 0; row < result.Length; row++)
        {
            result[row] = new Expression[leftCells[row].Length];
            for (int column = 0; column < result[row].Length; column++)
            {
                result[row][column] = Evaluate(leftCells[row][column], right, context);
            }
        }
        return new ArrayConstant(result);
    }

    /// <summary>
    /// Mirror of the overload above with the array on the right, keeping the operand order for
    /// operations that are not symmetric.
    /// </summary>
    private Expression Evaluate(Expression left, Expression[][] rightCells, CellContext2 context)
    {
        if (rightCells.Length == 1 && rightCells[0].Length == 1)
        {
            return Evaluate(left, rightCells[0][0], context);
        }
        if (left != null)
        {
            left = left.ResolveScalar(context);
        }
        Expression[][] result = new Expression[rightCells.Length][];
        for (int row = 0; row < result.Length; row++)
        {
            result[row] = new Expression[rightCells[row].Length];
            for (int column = 0; column < result[row].Length; column++)
            {
                result[row][column] = Evaluate(left, rightCells[row][column], context);
            }
        }
        return new ArrayConstant(result);
    }

    protected TermUnifier()
    {
    }
}
