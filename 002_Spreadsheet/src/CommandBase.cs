/// <summary>
/// Abstract undoable command that captures its context before running and puts it back afterwards.
/// SaveState stores the spreadsheet and worksheet and, when a spreadsheet is given, two counts read
/// from the sheet. RestoreState makes that worksheet active again if another one is active, then
/// hands each saved count back to the spreadsheet when it is positive and differs from the sheet's
/// current value.
/// </summary>
internal abstract class CommandBase
{
	/// <summary>
	/// -1 marks a count that was never saved; RestoreState skips it because it only passes on
	/// positive counts.
	/// </summary>
	private int saveUndoCount = -1;
	private int saveRedoCount = -1;

	protected CommandBase()
	{
	}

	internal abstract void Undo();

	internal abstract void Redo();

	internal abstract bool ContainsCell(Worksheet2 sheet, int row, int col);

	//执行命令之前先保存环境
	internal void SaveState(Spire.Spreadsheet.Forms.Spreadsheet spreadsheet, Worksheet2 sheet)
	{
		spre = spreadsheet;
		worksheet = sheet;

		if (spre != null)
		{
			saveUndoCount = sheet.ᜌ();
			saveRedoCount = sheet.ᜄ();
		}
	}

	//接收到的一些环境参数
	private Spire.Spreadsheet.Forms.Spreadsheet spre;
	private Worksheet2 worksheet;

	internal uint ModifyFlag;

	/// <summary>
	/// 执行命令之后恢复以前的环境
	/// </summary>
	internal void RestoreState()
	{
		if (worksheet != null && spre != null)
		{
			Worksheet2 wbs = spre.Worksheets[spre.ActiveSheetIndex] as Worksheet2;

			if (!object.ReferenceEquals(wbs, worksheet))
			{
				// Sheets are matched by reference; if the sheet is no longer in the collection,
				// the active sheet is left as it is.
				int idx = IndexOfWorksheet(worksheet);
				if (idx != -1)
					spre.ActiveSheetIndex = idx;
			}
		}

		if (spre == null)
			return;

		if (saveUndoCount > 0 && saveUndoCount != worksheet.ᜌ())
			spre.ᜅ(saveUndoCount);

		if (saveRedoCount > 0 && saveRedoCount != worksheet.ᜄ())
			spre.ᜀ(saveRedoCount);
	}

	internal void Refresh()
	{
		if (spre != null)
			spre.Refresh();
	}

	private int IndexOfWorksheet(Worksheet2 sheet)
	{
		for (int i = 0; i < spre.Worksheets.Count; ++i)
		{
			Worksheet2 wbs = spre.Worksheets[i] as Worksheet2;
			if (object.ReferenceEquals(sheet, wbs))
				return i;
		}
		return -1;
	}
}
