/*
 * Computes a cell's layered table format for a position inside a range, and rebuilds a range's
 * state as a copy of another one placed at a new row or column. BuildPath rejects positions
 * outside the range, starts from the whole-table style and passes the format through ApplyStyle
 * once per region the cell falls in. The two copy methods share one shape: if the source holds raw
 * blobs, only those are deep-copied; otherwise the bounds are shifted along one axis, the group
 * lists are duplicated and each helper object is rebuilt from its source counterpart. Bind
 * registers a copy of another range's formula expression in the worksheet's expression collection.
 */
using System;
using System.Collections;

internal partial class CellState
{
	#region Range Traverce

	internal CellFormat7 BuildPath(int row, int column)
	{
		// Bounds are inclusive on both axes, so a cell exactly on EndRow or ColumnWidth is still
		// styled.
		if (row < BaseRow || row > EndRow || column < FirstColumn || column > ColumnWidth)
		{
			return null;
		}

		Expression formula = Formula;
		CellFormat7 format = null;
		// If no whole-table style exists, format stays null and every later ApplyStyle call
		// receives null.
		NodeInfo node = formula.GetStyles().Find(FontStyle3.Whole);
		if (node != null)
		{
			format = node.ToFormat();
		}

		// The upper bound is inclusive: with BaseRow 5 and two rows, rows 5, 6 and 7 get the
		// row-header style.
		if (row >= BaseRow && row <= BaseRow + Rows().GetCount())
		{
			ApplyStyle(format, FontStyle3.RowHeader);
		}
		if (column >= FirstColumn && column <= FirstColumn + Columns().GetCount())
		{
			ApplyStyle(format, FontStyle3.ColumnHeader);
		}
		if (row == ColumnIndex)
		{
			ApplyStyle(format, FontStyle3.FirstRowStripe);
		}
		if (row == ColumnIndex + 1)
		{
			ApplyStyle(format, FontStyle3.SecondRowStripe);
		}
		if (column == ColumnCount)
		{
			ApplyStyle(format, FontStyle3.FirstColumnStripe);
		}
		if (column == ColumnCount + 1)
		{
			ApplyStyle(format, FontStyle3.SecondColumnStripe);
		}

		// The thresholds nest, so a range with four or more columns also runs the three-column and
		// two-column blocks after this one, and the same cell can receive several ApplyStyle calls
		// in that order.
		if (Columns().GetCount() >= 4)
		{
			if (row == ColumnIndex && column >= FirstColumn + 2)
			{
				ApplyStyle(format, FontStyle3.FirstColumnSubheading);
			}
			if (row == ColumnIndex + 1 && column >= FirstColumn + 1)
			{
				ApplyStyle(format, FontStyle3.SecondColumnSubheading);
			}
			if (row == ColumnIndex + 2)
			{
				ApplyStyle(format, FontStyle3.ThirdColumnSubheading);
			}
		}
		if (Columns().GetCount() >= 3)
		{
			if (row == ColumnIndex + 1 && column >= FirstColumn + 1)
			{
				ApplyStyle(format, FontStyle3.SecondColumnSubheading);
			}
			if (row == ColumnIndex + 2)
			{
				ApplyStyle(format, FontStyle3.ThirdColumnSubheading);
			}
		}
		if (Columns().GetCount() >= 2)
		{
			if (row == ColumnIndex + 1 && column >= FirstColumn + 1)
			{
				ApplyStyle(format, FontStyle3.ThirdColumnSubheading);
			}
		}

		// Mirrors the column subheading blocks with the row count and the ColumnCount offsets.
		if (Rows().GetCount() >= 4)
		{
			if (column == ColumnCount && row >= BaseRow + 2)
			{
				ApplyStyle(format, FontStyle3.FirstRowSubheading);
			}
			if (column == ColumnCount + 1 && row >= BaseRow + 1)
			{
				ApplyStyle(format, FontStyle3.SecondRowSubheading);
			}
			if (column == ColumnCount + 2)
			{
				ApplyStyle(format, FontStyle3.ThirdRowSubheading);
			}
		}
		if (Rows().GetCount() >= 3)
		{
			if (column == ColumnCount + 1 && row >= BaseRow + 1)
			{
				ApplyStyle(format, FontStyle3.SecondRowSubheading);
			}
			if (column == ColumnCount + 2)
			{
				ApplyStyle(format, FontStyle3.ThirdRowSubheading);
			}
		}
		if (Rows().GetCount() >= 2)
		{
			if (column == ColumnCount + 1 && row >= BaseRow + 1)
			{
				ApplyStyle(format, FontStyle3.ThirdRowSubheading);
			}
		}

		// ApplyStyle runs once per list entry whose second element is 13, so a matching style can
		// be applied more than once.
		if (column == ColumnWidth)
		{
			ArrayList list = ColumnList;
			for (int i = 0; i < list.Count; i++)
			{
				int[] entry = (int[])list[i];
				if (entry[1] == 13)
				{
					ApplyStyle(format, FontStyle3.SubtotalColumn);
				}
			}
		}
		if (row == EndRow)
		{
			ArrayList list = ColumnGroups;
			for (int j = 0; j < list.Count; j++)
			{
				int[] entry = (int[])list[j];
				if (entry[1] == 13)
				{
					ApplyStyle(format, FontStyle3.SubtotalRow);
				}
			}
		}
		// The first-cell style is applied after all other regions.
		if (row == BaseRow && column == FirstColumn)
		{
			ApplyStyle(format, FontStyle3.FirstCell);
		}
		return format;
	}
	#endregion

	#region Range Initialize

	/// <summary>
	/// Makes this range a copy of source moved vertically so that its first row is the given row,
	/// with columns unchanged.
	/// </summary>
	internal void CopyFrom(CellState source, int row)
	{
		// A source carrying blobs is copied byte by byte and nothing else is taken from it, not
		// even the bounds.
		if (source.Blobs != null)
		{
			Blobs = new System.Collections.ArrayList();
			foreach (byte[] datum in source.Blobs)
			{
				byte[] datum2 = new byte[datum.Length];
				Array.Copy(datum, datum2, datum2.Length);
				Blobs.Add(datum2);
			}
			return;
		}

		this.BaseRow = row;
		this.FirstColumn = source.FirstColumn;
		// Row-based fields keep their offset from the base row: source BaseRow 3, EndRow 10, row 7
		// gives EndRow 14.
		this.EndRow = source.EndRow + row - source.BaseRow;
		this.ColumnWidth = source.ColumnWidth;
		this.ColumnCount = source.ColumnCount;
		this.ColumnIndex = source.ColumnIndex + row - source.BaseRow;
		this.FrozenRows = source.FrozenRows + row - source.BaseRow;
		Closed = source.Closed;

		// Group lists are duplicated only for closed ranges, and each int array is cloned so edits
		// to the copy do not reach the source.
		if (Closed)
		{
			if (source.ColumnGroups != null)
			{
				ColumnGroups = new System.Collections.ArrayList(source.ColumnGroups.Count);
				foreach (int[] maps in source.ColumnGroups)
				{
					int[] maps2 = new int[maps.Length];
					Array.Copy(maps, maps2, maps2.Length);
					ColumnGroups.Add(maps2);
				}
			}
			if (source.ColumnList != null)
			{
				ColumnList = new System.Collections.ArrayList(source.ColumnList.Count);
				foreach (int[] maps in source.ColumnList)
				{
					int[] maps2 = new int[maps.Length];
					Array.Copy(maps, maps2, maps2.Length);
					ColumnList.Add(maps2);
				}
			}
		}

		// Each helper is constructed with this range as owner before its state is copied in.
		Computer = new Computer(this);
		Computer.CopyFrom(source.Computer);
		WorksheetRecord sheet = this.Book.Worksheet;
		Container = sheet.GetRows().GetRegistry().CloneContainer(source.Container, sheet);
		CellStore = new SheetRecord(this, source.Source());
		CellStore.CopyFrom(source.CellStore);
		Dependents = new StyleSheet(this);
		Dependents.CopyFrom(source.Dependents);
		Activation = new ActivationController();
		Activation.CopyFrom(source.Activation);
		// FormulaHost is not recreated here, so it must already exist on this instance.
		FormulaHost.CopyFrom(source.FormulaHost);
	}

	/// <summary>
	/// Same copy as CopyFrom, but shifted horizontally so that the range's first column becomes the
	/// given column.
	/// </summary>
	internal void CopyShifted(CellState source, int column)
	{
		if (source.Blobs != null)
		{
			Blobs = new System.Collections.ArrayList();
			foreach (byte[] datum in source.Blobs)
			{
				byte[] datum2 = new byte[datum.Length];
				Array.Copy(datum, datum2, datum2.Length);
				Blobs.Add(datum2);
			}
			return;
		}

		BaseRow = source.BaseRow;
		FirstColumn = column;
		EndRow = source.EndRow;
		// Example: source FirstColumn 2, ColumnWidth 6, column 5 gives ColumnWidth 9.
		ColumnWidth = source.ColumnWidth + column - source.FirstColumn;
		ColumnCount = source.ColumnCount + column - source.FirstColumn;
		ColumnIndex = source.ColumnIndex;
		FrozenRows = source.FrozenRows;
		Closed = source.Closed;

		if (Closed)
		{
			if (source.ColumnGroups != null)
			{
				ColumnGroups = new System.Collections.ArrayList(source.ColumnGroups.Count);
				foreach (int[] maps in source.ColumnGroups)
				{
					int[] maps2 = new int[maps.Length];
					Array.Copy(maps, maps2, maps2.Length);
					ColumnGroups.Add(maps2);
				}
			}
			if (source.ColumnList != null)
			{
				ColumnList = new System.Collections.ArrayList(source.ColumnList.Count);
				foreach (int[] maps in source.ColumnList)
				{
					int[] maps2 = new int[maps.Length];
					Array.Copy(maps, maps2, maps2.Length);
					ColumnList.Add(maps2);
				}
			}
		}

		Computer = new Computer(this);
		Computer.CopyFrom(source.Computer);
		WorksheetRecord sheet = this.Book.Worksheet;
		Container = sheet.GetRows().GetRegistry().CloneContainer(source.Container, sheet);
		CellStore = new SheetRecord(this, source.Source());
		CellStore.CopyFrom(source.CellStore);
		Dependents = new StyleSheet(this);
		Dependents.CopyFrom(source.Dependents);
		Activation = new ActivationController();
		Activation.CopyFrom(source.Activation);
		FormulaHost.CopyFrom(source.FormulaHost);
	}
	#endregion

	public void Bind(CellState other)
	{
		RowCollection rows = Book.Worksheet.GetDocumentFormat().GetRowCollection();
		// Only when the other range has no format rules or already holds a handle is its
		// expression registered; otherwise this method changes nothing.
		if (other.FormatRules.Count == 0 || other.handle != null)
		{
			int index = rows.GetExpressions().Add(other.Formula.GetText());
			Expression expression = rows.GetExpressions().GetAt(index);

			// The text-only Add is followed by a full copy of the other formula, and the new entry
			// becomes this range's handle.
			expression.CopyFrom(other.Formula);
			Text = expression.GetText();
			handle = expression;
		}
	}
}
