/*
 * Represents an array constant as a jagged grid of cells. It answers kind, value and element
 * lookups from that grid, renders it as braced text and compares grids row by row. Lookups outside
 * the grid give an error token instead of throwing.
 */
using System.Text;
internal partial class ValueGrid : AreaTokenBase
{
	private Cell[][] cells;
	public ValueGrid(Cell[][] values)
	{
		cells = values;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Cell[][] Cells()
	{
		return cells;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ExpressionKind GetKind()
	{
		return ExpressionKind.ParsedExpressionArray;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object GetValue()
	{
		return cells;
	}
	public override BindingScope GetKindFor(ParseContext context)
	{
		return BindingScope.DataTable;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override byte __n5feceb66ffc86f38d952786c()
	{
		return 32;
	}
	public override Cell __nef2d127de37b942baad06145(ParseContext context)
	{
		// Uses the top-left element, so the grid must have at least one row and one column here.
		return cells[0][0];
	}
	public override ArgumentEvaluator __n5feceb66ffc86f38d952786c(ParseContext context, BindingScope scope)
	{
		return new BlockNode(cells);
	}
	public override Cell __n5feceb66ffc86f38d952786c(int row, int column, ParseContext context)
	{
		// A row past the end, a null row or a column past the row's end gives the error token.
		if (row >= cells.Length)
		{
			return ErrorToken.tgx;
		}
		if (cells[row] != null)
		{
			if (column < cells[row].Length)
			{
				return cells[row][column];
			}
		}
		return ErrorToken.tgx;
	}
	public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, ParseContext context)
	{
		char rowSeparator = ';';
		char columnSeparator = ',';
		builder.Append('{');
		if (cells != null)
		{
			// The localized form uses '|' between rows and ';' between columns, where the default
			// uses ';' and ','.
			if (context != null && context.gyp() == EntryType.Localized)
			{
				rowSeparator = '|';
				columnSeparator = ';';
			}
			foreach (Cell[] row in cells)
			{
				if (row != null)
				{
					foreach (Cell cell in row)
					{
						if (cell != null)
						{
							cell.__n785f3ec7eb32f30b90cd0fcf(builder, context);
						}
						// Every cell, including a null one, is followed by a separator, so empty
						// positions still count. The trailing separator is removed afterwards.
						// Example: rows {1,2} and {3} become {1,2;3}.
						builder.Append(columnSeparator);
					}
					builder.Length--;
				}
				builder.Append(rowSeparator);
			}
			builder.Length--;
		}
		builder.Append('}');
	}
	public override bool __n5feceb66ffc86f38d952786c(Cell token)
	{
		if (token.__nc2356069e9d1e79ca9243781() != ExpressionKind.ParsedExpressionArray)
		{
			return false;
		}
		ValueGrid other = ((ValueGrid)(token));
		// Two grids that are both null or have no rows are equal. An empty grid never equals a
		// non-empty one.
		if (cells == null || cells.Length < 1)
		{
			return other.cells == null || other.cells.Length <= 0;
		}
		if (other.cells == null || other.cells.Length < 1)
		{
			return false;
		}
		if (cells.Length != other.cells.Length)
		{
			return false;
		}
		for (int i = 0; i < cells.Length; i++)
		{
			if (!ArrayFactory.asxf(cells[i], other.cells[i]))
			{
				return false;
			}
		}
		return true;
	}
}
