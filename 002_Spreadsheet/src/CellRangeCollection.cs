/*
 * Holds the cell ranges of one worksheet in a CollectionBase-backed list and keeps them in step
 * with edits to the sheet. Ranges added through AddRange or InsertRange are bound to the
 * collection's worksheet. AddRange can also raise the spreadsheet's selection-changed event and
 * record the previous selection. ShiftForInsert, ShiftForDelete and ClipToBounds move range edges
 * after a row or column change: they take the affected ranges out, adjust them, and add back only
 * those still wider than one cell. ModifyMergedCells only reports which ranges a delete covers
 * whole and leaves the list unchanged.
 */
using System;
using System.Collections;
using Spire.Spreadsheet;
using Spire.Spreadsheet.Forms;

internal class CellRangeCollection : CollectionBase
{
	private Worksheet2 worksheet;

	/// <summary>
	/// When true, AddRange raises the selection-changed event and records the worksheet's previous
	/// selection; when false, AddRange only binds and stores the range.
	/// </summary>
	private bool updatePreviousSelection;

	internal Worksheet2 GetWorksheet()
	{
		return worksheet;
	}

	internal Spire.Spreadsheet.Forms.CellRangeInfo GetRange(int index)
	{
		return this[index];
	}

	internal Spire.Spreadsheet.Forms.CellRangeInfo GetRangeAt(int index)
	{
		return this[index];
	}

	/// <summary>
	/// The merged areas a delete of count rows or columns at index takes away whole, handed to the
	/// undo step; an insert takes none away. The areas themselves are moved by ShiftForInsert and
	/// ShiftForDelete.
	/// </summary>
	internal ArrayList ModifyMergedCells(int sheetIndex, SheetEdit.ActionType action, SheetEdit.DirectionType direction, int index, int count)
	{
		ArrayList removed = new ArrayList();
		if (action != SheetEdit.ActionType.Delete)
		{
			return removed;
		}
		// last is the final row or column removed: index 3 with count 2 gives 4, so a range over
		// rows 3 to 4 is returned while one over rows 2 to 4 is not.
		int last = index + count - 1;
		foreach (Spire.Spreadsheet.Forms.CellRangeInfo range in base.List)
		{
			bool inside = direction == SheetEdit.DirectionType.Row
				? range.Top >= index && range.Bottom <= last
				: range.Left >= index && range.Right <= last;
			if (inside)
			{
				removed.Add(range);
			}
		}
		return removed;
	}

	internal CellRangeCollection(Worksheet2 worksheet, bool updatePreviousSelection)
	{
		this.worksheet = worksheet;
		this.updatePreviousSelection = updatePreviousSelection;
	}

	public Spire.Spreadsheet.Forms.CellRangeInfo this[int index]
	{
		get
		{
			return (Spire.Spreadsheet.Forms.CellRangeInfo)base.List[index];
		}
		set
		{
			base.List[index] = value;
		}
	}

	/// <summary>
	/// Returns the position from List.Add. With a worksheet and tracking on, the event fires only
	/// when the range differs from PreviousSelection and a handler is attached, and
	/// PreviousSelection is then replaced by a new CellRangeInfo built from the range, so adding
	/// the same range twice in a row raises at most one event.
	/// </summary>
	internal int AddRange(Spire.Spreadsheet.Forms.CellRangeInfo range)
	{
		int result = 0;
		range.SetWorksheet(worksheet);
		result = base.List.Add(range);
		if (worksheet != null && updatePreviousSelection)
		{
			if (!range.IsSameAs(worksheet.PreviousSelection) && worksheet.GetSpreadsheet().SelectedCellRangeChangedEvent != null)
			{
				CellRangeEventArgs e = new CellRangeEventArgs(range);
				worksheet.GetSpreadsheet().SelectedCellRangeChangedEvent(worksheet.GetSpreadsheet(), e);
			}
			worksheet.PreviousSelection = new Spire.Spreadsheet.Forms.CellRangeInfo(range);
		}
		return result;
	}

	internal int IndexOfRange(Spire.Spreadsheet.Forms.CellRangeInfo range)
	{
		return base.List.IndexOf(range);
	}

	internal void InsertRange(int index, Spire.Spreadsheet.Forms.CellRangeInfo range)
	{
		range.SetWorksheet(worksheet);
		base.List.Insert(index, range);
	}

	internal void RemoveCellRange(Spire.Spreadsheet.Forms.CellRangeInfo range)
	{
		// The check keeps a range that is not present from reaching List.Remove, which in
		// CollectionBase throws ArgumentException for a missing item.
		if (ContainsRange(range))
		{
			base.List.Remove(range);
		}
	}

	internal bool ContainsRange(Spire.Spreadsheet.Forms.CellRangeInfo range)
	{
		return base.List.Contains(range);
	}

	/// <summary>
	/// A negative row means a column was inserted at column, and a negative column means a row was
	/// inserted at row. Every edge at or past the insert point moves by one, so columns 2 to 5 with
	/// an insert at 3 become 2 to 6.
	/// </summary>
	internal void ShiftForInsert(int row, int column)
	{
		if (row < 0)
		{
			// Affected ranges are gathered first because removing from base.List while enumerating
			// it would throw. They are then re-added at the end, so shifting changes the order of
			// the list.
			ArrayList arrayList = new ArrayList();
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item in base.List)
			{
				if (item.Left >= column || item.Right >= column)
				{
					arrayList.Add(item);
				}
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item2 in arrayList)
			{
				base.List.Remove(item2);
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item3 in arrayList)
			{
				if (item3.Left >= column)
				{
					item3.Left += 1;
				}
				if (item3.Right >= column)
				{
					item3.Right += 1;
				}
				// A range that ends up as a single cell is not added back, so it leaves the
				// collection.
				if (item3.Top != item3.Bottom || item3.Left != item3.Right)
				{
					base.List.Add(item3);
				}
			}
		}
		if (column < 0)
		{
			ArrayList arrayList2 = new ArrayList();
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item4 in base.List)
			{
				if (item4.Top >= row || item4.Bottom >= row)
				{
					arrayList2.Add(item4);
				}
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item5 in arrayList2)
			{
				base.List.Remove(item5);
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item6 in arrayList2)
			{
				if (item6.Top >= row)
				{
					item6.Top += 1;
				}
				if (item6.Bottom >= row)
				{
					item6.Bottom += 1;
				}
				if (item6.Top != item6.Bottom || item6.Left != item6.Right)
				{
					base.List.Add(item6);
				}
			}
		}
	}

	/// <summary>
	/// Uses the same sign convention as ShiftForInsert. Left moves only when strictly past the
	/// deleted line and Right when at or past it, so columns 2 to 5 with column 3 deleted become 2
	/// to 4, and columns 4 to 6 become 3 to 5.
	/// </summary>
	internal void ShiftForDelete(int row, int column)
	{
		if (row < 0)
		{
			ArrayList arrayList = new ArrayList();
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item in base.List)
			{
				if (item.Left > column || item.Right >= column)
				{
					arrayList.Add(item);
				}
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item2 in arrayList)
			{
				base.List.Remove(item2);
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item3 in arrayList)
			{
				if (item3.Left > column)
				{
					item3.Left -= 1;
				}
				if (item3.Right >= column)
				{
					item3.Right -= 1;
				}
				if (item3.Top != item3.Bottom || item3.Left != item3.Right)
				{
					base.List.Add(item3);
				}
			}
		}
		if (column < 0)
		{
			ArrayList arrayList2 = new ArrayList();
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item4 in base.List)
			{
				if (item4.Top > row || item4.Bottom >= row)
				{
					arrayList2.Add(item4);
				}
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item5 in arrayList2)
			{
				base.List.Remove(item5);
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item6 in arrayList2)
			{
				if (item6.Top > row)
				{
					item6.Top -= 1;
				}
				if (item6.Bottom >= row)
				{
					item6.Bottom -= 1;
				}
				if (item6.Top != item6.Bottom || item6.Left != item6.Right)
				{
					base.List.Add(item6);
				}
			}
		}
	}

	/// <summary>
	/// Clamps any edge beyond the given row or column to that index, using the same sign
	/// convention. Columns 8 to 12 clipped at column 10 become 8 to 10, and a range squeezed to one
	/// cell is dropped.
	/// </summary>
	internal void ClipToBounds(int row, int column)
	{
		if (row < 0)
		{
			ArrayList arrayList = new ArrayList();
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item in base.List)
			{
				if (item.Left > column || item.Right > column)
				{
					arrayList.Add(item);
				}
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item2 in arrayList)
			{
				base.List.Remove(item2);
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item3 in arrayList)
			{
				if (item3.Left > column)
				{
					item3.Left = column;
				}
				if (item3.Right > column)
				{
					item3.Right = column;
				}
				if (item3.Top != item3.Bottom || item3.Left != item3.Right)
				{
					base.List.Add(item3);
				}
			}
		}
		if (column < 0)
		{
			ArrayList arrayList2 = new ArrayList();
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item4 in base.List)
			{
				if (item4.Top > row || item4.Bottom > row)
				{
					arrayList2.Add(item4);
				}
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item5 in arrayList2)
			{
				base.List.Remove(item5);
			}
			foreach (Spire.Spreadsheet.Forms.CellRangeInfo item6 in arrayList2)
			{
				if (item6.Top > row)
				{
					item6.Top = row;
				}
				if (item6.Bottom > row)
				{
					item6.Bottom = row;
				}
				if (item6.Top != item6.Bottom || item6.Left != item6.Right)
				{
					base.List.Add(item6);
				}
			}
		}
	}
}
