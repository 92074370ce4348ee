/*
 * Undo step for one row's height change: it keeps the old and new heights and writes one or the
 * other to the row at the stored index.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class RowHeightCommand : SheetActionBase
{
	private Worksheet2 sheet;
	private int rowIndex;
	private int newHeight;
	private int oldHeight;

	private RowHeightCommand(Worksheet2 worksheet, int row, int height, int previousHeight)
	{
		sheet = worksheet;
		rowIndex = row;
		newHeight = height;
		oldHeight = previousHeight;
		Attach(worksheet.GetSpreadsheet(), worksheet);
	}
	internal static RowHeightCommand Create(Worksheet2 worksheet, int row, int height, int previousHeight)
	{
		// Equal heights give null, so resizing a row to its current height, e.g. 20 to 20, records
		// no step; a null worksheet or a negative row also gives null.
		if (worksheet != null && row >= 0 && height != previousHeight)
		{
			return new RowHeightCommand(worksheet, row, height, previousHeight);
		}
		return null;
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		sheet.GetRows()[rowIndex].Height = oldHeight;
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		sheet.GetRows()[rowIndex].Height = newHeight;
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		if (row != -1 || column != -1)
		{
			return false;
		}
		return sheet == worksheet;
	}
}
