/*
 * Applies a two-operand operation with spreadsheet-style broadcasting. The two operands from toq
 * and tor are resolved against the context. Two non-grid values go straight to the abstract pair
 * method. A grid and a scalar apply that method to every element. Two grids are combined cell by
 * cell over the larger shape: single rows or columns are repeated, and cells that neither rule can
 * pair get a filler error value.
 */
using System;

internal abstract class TypeArgumentExpander : CriteriaSpec
{
	protected abstract Cell __n5feceb66ffc86f38d952786c(Cell left, Cell right, EvalContext3 context);

	protected override Cell __n5feceb66ffc86f38d952786c(EvalContext3 context)
	{
		Cell left = toq();
		if (left != null)
		{
			left = left.GetValue(context);
		}
		Cell right = tor();
		if (right != null)
		{
			right = right.GetValue(context);
		}
		// Only values whose kind is Array are treated as grids and cast to CellGrid; anything
		// else, including a null operand, is handled as a scalar.
		if (left == null || left.__n98010bd9270f9b100b6214a2() != ValueKind.Array)
		{
			if (right == null || right.__n98010bd9270f9b100b6214a2() != ValueKind.Array)
			{
				return __n5feceb66ffc86f38d952786c(left, right, context);
			}
			Cell[][] rightGrid = ((CellGrid)right).Cells();
			return EvaluateScalarWithGrid(left, rightGrid, context);
		}
		Cell[][] leftCells = ((CellGrid)left).Cells();
		if (right == null || right.__n98010bd9270f9b100b6214a2() != ValueKind.Array)
		{
			return EvaluateGridWithScalar(leftCells, right, context);
		}
		Cell[][] rightCells = ((CellGrid)right).Cells();
		// Column counts come from the first row only, so rows are assumed to be equally long; an
		// empty grid counts as 0 by 0.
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
		// A 1 by 1 grid acts as a scalar, so 1x1 against 3x2 gives a 3x2 result rather than a
		// padded one.
		if (leftRows == 1 && leftColumns == 1)
		{
			return EvaluateScalarWithGrid(leftCells[0][0], rightCells, context);
		}
		if (rightRows == 1 && rightColumns == 1)
		{
			return EvaluateGridWithScalar(leftCells, rightCells[0][0], context);
		}
		Cell[][] result = new Cell[Math.Max(leftRows, rightRows)][];
		int columns = Math.Max(leftColumns, rightColumns);
		// Filler stays null when the shapes match, since every cell is then computed; with 2x3
		// against 3x2 it becomes CommonErrors.tov.
		Cell filler = null;
		if (rightRows != leftRows || rightColumns != leftColumns)
		{
			filler = CommonErrors.tov;
		}
		int row = 0;
		for (; row < result.Length; row++)
		{
			result[row] = new Cell[columns];
			Cell[] leftRow;
			// A single-row operand is reused for every result row; once a taller-than-one operand
			// runs out of rows, the loop stops and the remaining rows are filled below.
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
			Cell[] rightRow;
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
			int column = 0;
			for (; column < columns; column++)
			{
				Cell leftValue;
				// For 2x3 against 3x2, column 2 of row 0 breaks on the right operand, which has
				// two columns, so that cell gets the filler.
				if (column < leftColumns)
				{
					leftValue = leftRow[column];
				}
				else if (leftColumns == 1)
				{
					leftValue = leftRow[0];
				}
				else
				{
					break;
				}
				Cell rightValue;
				if (column < rightColumns)
				{
					rightValue = rightRow[column];
				}
				else if (rightColumns == 1)
				{
					rightValue = rightRow[0];
				}
				else
				{
					break;
				}
				result[row][column] = __n5feceb66ffc86f38d952786c(leftValue, rightValue, context);
			}
			for (; column < columns; column++)
			{
				result[row][column] = filler;
			}
		}
		// Rows skipped by the break, such as row 2 in the 2x3 against 3x2 case, are allocated here
		// if still null and filled entirely with filler.
		for (; row < result.Length; row++)
		{
			if (result[row] == null)
			{
				result[row] = new Cell[columns];
			}
			for (int column = 0; column < columns; column++)
			{
				result[row][column] = filler;
			}
		}
		return new CellGrid(result);
	}

	private Cell EvaluateGridWithScalar(Cell[][] grid, Cell scalar, EvalContext3 context)
	{
		// A 1x1 grid yields a single cell, not a grid, and the scalar is passed in unchanged.
		if (grid.Length == 1 && grid[0].Length == 1)
		{
			return __n5feceb66ffc86f38d952786c(grid[0][0], scalar, context);
		}
		// The scalar is passed once through __n4e07408562bedb8b60ce05c1, and that result is reused
		// for every element. Each result row keeps its source row's length, so ragged grids stay
		// ragged.
		if (scalar != null)
		{
			scalar = scalar.__n4e07408562bedb8b60ce05c1(context);
		}
		Cell[][] result = new Cell[grid.Length][];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = new Cell[grid[i].Length];
			for (int j = 0; j < result[i].Length; j++)
			{
				result[i][j] = __n5feceb66ffc86f38d952786c(grid[i][j], scalar, context);
			}
		}
		return new CellGrid(result);
	}

	private Cell EvaluateScalarWithGrid(Cell scalar, Cell[][] grid, EvalContext3 context)
	{
		// Mirrors EvaluateGridWithScalar but keeps operand order, so the scalar stays the left
		// argument of the pair method.
		if (grid.Length == 1 && grid[0].Length == 1)
		{
			return __n5feceb66ffc86f38d952786c(scalar, grid[0][0], context);
		}
		if (scalar != null)
		{
			scalar = scalar.__n4e07408562bedb8b60ce05c1(context);
		}
		Cell[][] result = new Cell[grid.Length][];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = new Cell[grid[i].Length];
			for (int j = 0; j < result[i].Length; j++)
			{
				result[i][j] = __n5feceb66ffc86f38d952786c(scalar, grid[i][j], context);
			}
		}
		return new CellGrid(result);
	}

	protected TypeArgumentExpander()
	{
	}
}
