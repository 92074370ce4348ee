/// <summary>
/// Undoable command tied to one worksheet and index, created only for a non-null sheet and a
/// non-negative index. Undo and Redo each wrap a worksheet call between ᜂ and ᜃ; Matches needs the
/// same sheet instance with row and column both -1.
/// </summary>
internal class SheetIndexCommand : sprÅ
{
	private Worksheet2 worksheet;

	private int index;

	private SheetIndexCommand(Worksheet2 sheet, int index)
	{
		worksheet = sheet;
		this.index = index;
		this.ᜀ(sheet.__nf1d07b80994e46a0992108fb(), sheet);
	}

	internal static SheetIndexCommand Create(Worksheet2 sheet, int index)
	{
		if (sheet == null || index < 0)
		{
			return null;
		}
		return new SheetIndexCommand(sheet, index);
	}

	internal override void Undo()
	{
		ᜂ();
		worksheet.ᜀ(index, false);
		ᜃ();
	}

	internal override void Redo()
	{
		ᜂ();
		worksheet.ᜄ(index, false);
		ᜃ();
	}

	internal override bool Matches(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(worksheet, sheet))
		{
			return false;
		}
		return row == -1 && column == -1;
	}
}
