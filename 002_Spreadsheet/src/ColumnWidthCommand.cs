/*
 * Records a change to one column's width so it can be replayed, keeping the sheet, the column
 * index and both widths, and refreshing the sheet after each replay.
 */
#pragma warning disable
internal class ColumnWidthCommand : SheetActionBase
{
	#region Fields

	private Worksheet2 worksheet;
	private int columnIndex;
	private int oldWidth;
	private int newWidth;

	#endregion Fields

	#region Constructors

	private ColumnWidthCommand(Worksheet2 sheet, int columnIndex, int oldWidth, int newWidth)
	{
		this.worksheet = sheet;
		this.columnIndex = columnIndex;
		this.oldWidth = oldWidth;
		this.newWidth = newWidth;
		Attach(sheet.GetSpreadsheet(), sheet);
	}

	internal static ColumnWidthCommand Create(Worksheet2 sheet, int columnIndex, int oldWidth, int newWidth)
	{
		// No command is made for a null sheet, a negative column or an unchanged width, such as 64
		// to 64.
		if (sheet == null || columnIndex < 0 || oldWidth == newWidth)
		{
			return null;
		}
		return new ColumnWidthCommand(sheet, columnIndex, oldWidth, newWidth);
	}

	#endregion Constructors

	#region Undo Members

	internal override void Undo()
	{
		SyncActiveSheet();
		worksheet.GetColumns()[columnIndex].Width = newWidth;
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		worksheet.GetColumns()[columnIndex].Width = oldWidth;
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(worksheet, sheet))
		{
			return false;
		}
		// Only a whole-sheet query, (-1, -1), on the same sheet counts as affected.
		return row == -1 && column == -1;
	}

	#endregion Undo Members
}
