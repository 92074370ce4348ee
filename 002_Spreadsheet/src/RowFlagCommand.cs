/*
 * Undo inserts a column at the stored index and Redo removes the column there, each refreshing the
 * sheet afterwards. Create returns null for a null worksheet or a negative index.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class RowFlagCommand : SheetActionBase
{
	private Worksheet2 sheet;
	private int index;

	private RowFlagCommand(Worksheet2 worksheet, int position)
	{
		sheet = worksheet;
		index = position;
		Attach(worksheet.GetSpreadsheet(), worksheet);
	}
	internal static RowFlagCommand Create(Worksheet2 worksheet, int position)
	{
		if (worksheet == null)
		{
			return null;
		}
		if (position < 0)
		{
			return null;
		}
		return new RowFlagCommand(worksheet, position);
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		sheet.InsertColumnCore(index, false);
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		sheet.RemoveColumnCore(index, false);
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		// Any call naming a row or a column returns false; only a whole-sheet query on the same
		// worksheet returns true.
		if (row != -1 || column != -1)
		{
			return false;
		}
		if (sheet != worksheet)
		{
			return false;
		}
		return true;
	}
}
