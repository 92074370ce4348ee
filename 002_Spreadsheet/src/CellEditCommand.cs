/*
 * Records one cell's value change for undo and redo: Create makes a command only when the value
 * really changed, and Undo and Redo write the old or new value back, recalculate the cell if
 * auto-calculation is on, make it active and refresh the sheet.
 */
using System;
using System.Collections;

#pragma warning disable
internal class CellEditCommand : SheetActionBase
{
	#region Fields

	private SheetCell cell;
	private object newValue;
	private object oldValue;

	#endregion Fields

	#region Constructors

	private CellEditCommand(SheetCell cell, object oldValue, object newValue)
	{
		this.cell = cell;
		this.oldValue = oldValue;
		this.newValue = newValue;
		Attach(cell.GetWorksheet().Spreadsheet, cell.GetWorksheet() as Worksheet2);
	}

	/// <summary>
	/// Returns null when both values are null or equal by Equals, such as a boxed 5 replacing 5, so
	/// callers must allow for no command; the argument order differs from the constructor's.
	/// </summary>
	internal static CellEditCommand Create(object newValue, object oldValue, SheetCell cell)
	{
		if (newValue == null && oldValue == null)
		{
			return null;
		}
		if (newValue != null && oldValue != null && newValue.Equals(oldValue))
		{
			return null;
		}
		return new CellEditCommand(cell, oldValue, newValue);
	}

	#endregion Constructors

	#region Undo Members

	internal override void Undo()
	{
		SyncActiveSheet();
		cell.ApplyValue(oldValue, false);
		Recalculate();
		cell.GetWorksheet().SetActiveCell(cell.GetRow(), cell.GetColumn());
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		cell.ApplyValue(newValue, false);
		Recalculate();
		cell.GetWorksheet().SetActiveCell(cell.GetRow(), cell.GetColumn());
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(cell.GetWorksheet(), sheet))
		{
			return false;
		}
		// A -1 acts as a wildcard: for a cell at row 3, column 5, the queries (-1, -1), (3, -1)
		// and (-1, 5) all return true.
		if (row == -1 && column == -1)
		{
			return true;
		}
		if (column == -1)
		{
			return cell.GetRow() == row;
		}
		if (row == -1)
		{
			return cell.GetColumn() == column;
		}
		return false;
	}

	#endregion Undo Members

	#region Other Methods

	private void Recalculate()
	{
		if (cell.GetWorksheet().Spreadsheet.EnableAutoCalculate)
		{
			ArrayList list = new ArrayList();
			list.Add(cell);
			cell.GetWorksheet().Spreadsheet.CalculateCells(list);
		}
	}

	#endregion Other Methods
}
