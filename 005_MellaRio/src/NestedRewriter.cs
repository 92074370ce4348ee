/*
 * Applies a binary operation to two operands element by element, so subclasses supply only the
 * scalar case through the abstract three-argument Calculate. The context overload evaluates both
 * operands and then routes them by whether each is an ArrayConstant. Scalar with scalar goes
 * straight to the subclass. Scalar with array goes through one of the two private overloads, which
 * repeat the scalar against every cell. Array with array is paired cell by cell, and each array
 * result is wrapped in a new ArrayConstant.
 */
using System;

/// <summary>
/// 类型 NestedRewriter
/// </summary>
internal abstract class NestedRewriter : PatternNode {
    /// <summary>
    /// Either operand may be absent; a null operand counts as a non-array and reaches the subclass
    /// as null.
    /// </summary>
    protected override IWorkbookNode Calculate(ParseContext2 context) {
        IWorkbookNode left = LeftOperand();
        if (left != null) {
            left = left.Evaluate(context);
        }
        IWorkbookNode right = RightOperand();
        if (right != null) {
            right = right.Evaluate(context);
        }

        if (left == null || left.GetKind() != TokenKind3.Array) {
            if (right == null || right.GetKind() != TokenKind3.Array) {
                return Calculate(left, right, context);
            }
            IWorkbookNode[][] rightOnly = ((ArrayConstant)right).Values();
            return Calculate(left, rightOnly, context);
        }

        IWorkbookNode[][] leftValues = ((ArrayConstant)left).Values();
        if (right == null || right.GetKind() != TokenKind3.Array) {
            return Calculate(leftValues, right, context);
        }
        IWorkbookNode[][] rightValues = ((ArrayConstant)right).Values();

        // Column counts come from the first row only, and an empty array counts as zero rows and
        // zero columns.
        int leftRows = leftValues.Length;
        int leftColumns = 0;
        if (leftRows > 0) {
            leftColumns = leftValues[0].Length;
        }
        int rightRows = rightValues.Length;
        int rightColumns = 0;
        if (rightRows > 0) {
            rightColumns = rightValues[0].Length;
        }

        // A 1x1 array acts as a scalar and is spread over the other array, so the result keeps
        // that array's shape.
        if (leftRows == 1 && leftColumns == 1) {
            return Calculate(leftValues[0][0], rightValues, context);
        }
        if (rightRows == 1 && rightColumns == 1) {
            return Calculate(leftValues, rightValues[0][0], context);
        }

        // The result takes the larger row count and the larger column count. For example, left 1x3
        // and right 2x1 give a 2x3 result, where each cell pairs left[0][c] with right[r][0].
        IWorkbookNode[][] result = new IWorkbookNode[Math.Max(leftRows, rightRows)][];
        int columns = Math.Max(leftColumns, rightColumns);
        ErrorToken filler = null;
        // NotAvailable fills cells that neither array can supply; when the shapes match every cell
        // is computed, so filler stays null.
        if (rightRows != leftRows || rightColumns != leftColumns) {
            filler = ErrorToken.NotAvailable;
        }

        int row = 0;
        for (; row < result.Length; row++) {
            result[row] = new IWorkbookNode[columns];

            // A one-row array reuses its single row for every result row; otherwise a missing row
            // stops the loop. For example, left 2x2 against right 3x2 breaks at row 2.
            IWorkbookNode[] leftRow;
            if (row < leftRows) {
                leftRow = leftValues[row];
            } else if (leftRows == 1) {
                leftRow = leftValues[0];
            } else {
                break;
            }

            IWorkbookNode[] rightRow;
            if (row < rightRows) {
                rightRow = rightValues[row];
            } else if (rightRows == 1) {
                rightRow = rightValues[0];
            } else {
                break;
            }

            int column = 0;
            for (; column < columns; column++) {
                IWorkbookNode leftItem;
                if (column < leftColumns) {
                    leftItem = leftRow[column];
                } else if (leftColumns == 1) {
                    leftItem = leftRow[0];
                } else {
                    break;
                }

                IWorkbookNode rightItem;
                if (column < rightColumns) {
                    rightItem = rightRow[column];
                } else if (rightColumns == 1) {
                    rightItem = rightRow[0];
                } else {
                    break;
                }

                result[row][column] = Calculate(leftItem, rightItem, context);
            }
            // Columns that the inner loop could not pair get the filler.
            for (; column < columns; column++) {
                result[row][column] = filler;
            }
        }

        // Continues from the row where the break happened. That row is already allocated but later
        // rows are not, so the null check allocates only the missing ones.
        for (; row < result.Length; row++) {
            if (result[row] == null) {
                result[row] = new IWorkbookNode[columns];
            }
            for (int column = 0; column < columns; column++) {
                result[row][column] = filler;
            }
        }
        return new ArrayConstant(result);
    }

    /// <summary>
    /// A 1x1 array collapses to the scalar case. Otherwise the scalar is dereferenced once before
    /// the loop, and the result copies the array's shape row by row, including rows of unequal
    /// length.
    /// </summary>
    private IWorkbookNode Calculate(IWorkbookNode[][] leftValues, IWorkbookNode right, ParseContext2 context) {
        if (leftValues.Length == 1 && leftValues[0].Length == 1) {
            return Calculate(leftValues[0][0], right, context);
        }
        if (right != null) {
            right = right.Dereference(context);
        }
        IWorkbookNode[][] result = new IWorkbookNode[leftValues.Length][];
        for (int row = 0; row < result.Length; row++) {
            result[row] = new IWorkbookNode[leftValues[row].Length];
            for (int column = 0; column < result[row].Length; column++) {
                result[row][column] = Calculate(leftValues[row][column], right, context);
            }
        }
        return new ArrayConstant(result);
    }

    /// <summary>
    /// Mirrors the previous overload with the array on the right, so the operand order reaches the
    /// subclass unchanged.
    /// </summary>
    private IWorkbookNode Calculate(IWorkbookNode left, IWorkbookNode[][] rightValues, ParseContext2 context) {
        if (rightValues.Length == 1 && rightValues[0].Length == 1) {
            return Calculate(left, rightValues[0][0], context);
        }
        if (left != null) {
            left = left.Dereference(context);
        }
        IWorkbookNode[][] result = new IWorkbookNode[rightValues.Length][];
        for (int row = 0; row < result.Length; row++) {
            result[row] = new IWorkbookNode[rightValues[row].Length];
            for (int column = 0; column < result[row].Length; column++) {
                result[row][column] = Calculate(left, rightValues[row][column], context);
            }
        }
        return new ArrayConstant(result);
    }

    /// <summary>
    /// Computes one element; either argument may be null.
    /// </summary>
    protected abstract IWorkbookNode Calculate(IWorkbookNode left, IWorkbookNode right, ParseContext2 context);
}
