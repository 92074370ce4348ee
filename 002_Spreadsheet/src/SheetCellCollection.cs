/*
 * Stores per-cell comments in a keyed table from the base collection, addressed by row and column
 * or by a parsed cell reference string. Reads fall back to the column's comment when no cell entry
 * exists. Each SetCell overload either creates an entry under the packed key or updates the stored
 * one, then invalidates the owning control so it repaints.
 */
using Spire.Spreadsheet.Forms.Collections;

internal class SheetCellCollection : CellObjectCollection
{
	internal SheetCellCollection(Worksheet2 worksheet) : base(worksheet)
	{
	}

	public ColumnComment this[int row, int column]
	{
		get
		{
			ColumnComment result = (ColumnComment)FindCell(row, column);
			if (result != null)
			{
				return result;
			}
			// With no stored cell, this returns null unless the column exists; in that case the
			// column-level comment is returned instead.
			if (owner.GetColumns().Find(column) == null)
			{
				return null;
			}
			return (owner.GetColumns()[column] as SpreadColumn).GetComment();
		}
	}

	internal ColumnComment this[string reference]
	{
		get
		{
			int row;
			int column;
			CellReferenceConverter.ParseCellReference(reference, out row, out column);
			return this[row, column];
		}
	}

	public void SetCell(int row, int column, bool visible, string text)
	{
		ColumnComment comment = this[row, column];
		uint key = CellKey.Pack(row, column);
		if (!cells.Contains(key))
		{
			comment = new ColumnComment(owner, row, column, visible, text);
			cells.Add(key, comment);
		}
		else
		{
			comment.SetOption(visible);
			comment.SetText(text);
			// Setting text and visibility clears any filter, while the filter overload below
			// leaves the text untouched.
			comment.SetFilter(null);
			cells[key] = comment;
		}
		owner.GetControl().Invalidate();
	}

	public void SetCell(string reference, bool visible, string text)
	{
		int row;
		int column;
		CellReferenceConverter.ParseCellReference(reference, out row, out column);
		SetCell(row, column, visible, text);
	}

	public void SetCell(int row, int column, ICellFilter filter)
	{
		ColumnComment comment = this[row, column];
		uint key = CellKey.Pack(row, column);
		if (!cells.Contains(key))
		{
			comment = new ColumnComment(owner, row, column, filter);
			cells.Add(key, comment);
		}
		else
		{
			comment.SetFilter(filter);
			cells[key] = comment;
		}
		owner.GetControl().Invalidate();
	}

	public void SetCell(string reference, ICellFilter filter)
	{
		int row;
		int column;
		CellReferenceConverter.ParseCellReference(reference, out row, out column);
		SetCell(row, column, filter);
	}
}
