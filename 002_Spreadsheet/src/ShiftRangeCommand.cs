/*
 * Replays a range or column operation on a worksheet. insertCells and insertRows pick one of four
 * cases, and in each case Undo and Redo call the two opposite operations of a pair.
 */
#pragma warning disable
internal class ShiftRangeCommand : SheetActionBase
{
	#region Fields

	private Worksheet2 worksheet;
	private bool insertCells;
	private bool insertRows;
	private int startIndex;
	private int count;
	private bool shiftDown;

	#endregion Fields

	#region Constructors

	private ShiftRangeCommand(Worksheet2 sheet, bool insertCells, bool insertRows, int startIndex, int count, bool shiftDown)
	{
		this.worksheet = sheet;
		this.insertCells = insertCells;
		this.insertRows = insertRows;
		this.startIndex = startIndex;
		this.count = count;
		this.shiftDown = shiftDown;
		Attach(sheet.GetSpreadsheet(), sheet);
	}

	internal static ShiftRangeCommand Create(Worksheet2 sheet, bool insertCells, bool insertRows, int startIndex, int count, bool shiftDown)
	{
		// Only a null sheet is rejected; startIndex and count pass through unchecked, and
		// shiftDown is used only by ShiftRange and GroupColumnsRecorded.
		if (sheet == null)
		{
			return null;
		}
		return new ShiftRangeCommand(sheet, insertCells, insertRows, startIndex, count, shiftDown);
	}

	#endregion Constructors

	#region Undo Members

	internal override void Undo()
	{
		SyncActiveSheet();
		// With insertCells set, the pair is ShiftRange and DeleteRange: insertRows true gives
		// ShiftRange on Undo and DeleteRange on Redo, and false gives the reverse.
		if (insertCells)
		{
			if (insertRows)
			{
				worksheet.ShiftRange(startIndex, count, shiftDown, false);
			}
			else
			{
				worksheet.DeleteRange(startIndex, count, false);
			}
		}
		else
		{
			// Without insertCells, the pair is GroupColumnsRecorded and ResizeColumns, ordered by
			// insertRows in the same way.
			if (insertRows)
			{
				worksheet.GroupColumnsRecorded(startIndex, count, shiftDown, false);
			}
			else
			{
				worksheet.ResizeColumns(startIndex, count, false);
			}
		}
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		if (insertCells)
		{
			if (insertRows)
			{
				worksheet.DeleteRange(startIndex, count, false);
			}
			else
			{
				worksheet.ShiftRange(startIndex, count, shiftDown, false);
			}
		}
		else
		{
			if (insertRows)
			{
				worksheet.ResizeColumns(startIndex, count, false);
			}
			else
			{
				worksheet.GroupColumnsRecorded(startIndex, count, shiftDown, false);
			}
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
