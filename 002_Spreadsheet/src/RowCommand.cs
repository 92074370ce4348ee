/*
 * Undo step tied to one row index: Undo inserts a row at that index and Redo removes it, without
 * any snapshot of cell contents. Create returns null for a null worksheet or a negative index.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class RowCommand : SheetActionBase
{
	private Worksheet2 sheet;
	private int rowIndex;

	private RowCommand(Worksheet2 worksheet, int row)
	{
		sheet = worksheet;
		rowIndex = row;
		Attach(worksheet.GetSpreadsheet(), worksheet);
	}
	internal static RowCommand Create(Worksheet2 worksheet, int row)
	{
		if (worksheet != null && row >= 0)
		{
			return new RowCommand(worksheet, row);
		}
		return null;
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		sheet.InsertRowCore(rowIndex, false);
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		sheet.RemoveRowCore(rowIndex, false);
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		// Only whole-sheet queries on this worksheet match.
		if (row != -1 || column != -1)
		{
			return false;
		}
		return sheet == worksheet;
	}
}
