/*
 * Replays a change of a row or column index on a worksheet: hide picks ApplyRowIndex when true or
 * ApplyColumnIndex when false, Undo passes index, Redo passes previousIndex, and each refreshes
 * the sheet afterwards.
 */
#pragma warning disable
internal class RowHideCommand : SheetActionBase
{
	#region Fields

	private Worksheet2 worksheet;
	private bool hide;
	private int previousIndex;
	private int index;

	#endregion Fields

	#region Constructors

	private RowHideCommand(Worksheet2 sheet, bool hide, int previousIndex, int index)
	{
		this.worksheet = sheet;
		this.hide = hide;
		this.previousIndex = previousIndex;
		this.index = index;
		Attach(sheet.GetSpreadsheet(), sheet);
	}

	internal static RowHideCommand Create(Worksheet2 sheet, bool hide, int previousIndex, int index)
	{
		// Only a null sheet is rejected; the indexes are not checked.
		if (sheet == null)
		{
			return null;
		}
		return new RowHideCommand(sheet, hide, previousIndex, index);
	}

	#endregion Constructors

	#region Undo Members

	internal override void Undo()
	{
		// Unlike the other commands, no SyncActiveSheet call comes first here, so the active sheet
		// stays as it is.
		if (hide)
		{
			worksheet.ApplyRowIndex(index, false);
		}
		else
		{
			worksheet.ApplyColumnIndex(index, false);
		}
		RefreshSheet();
	}

	internal override void Redo()
	{
		if (hide)
		{
			worksheet.ApplyRowIndex(previousIndex, false);
		}
		else
		{
			worksheet.ApplyColumnIndex(previousIndex, false);
		}
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(worksheet, sheet))
		{
			return false;
		}
		return row == -1 && column == -1;
	}

	#endregion Undo Members
}
