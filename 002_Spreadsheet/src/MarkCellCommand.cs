/*
 * Wraps one cell as a reversible command: Mark adds it to its sheet's collection under a key built
 * from row and column, Unmark removes it, and both make it the active cell.
 */
using System.Collections.Generic;


internal class MarkCellCommand : sprÅ
{
	private sprṿ cell;

	private MarkCellCommand(sprṿ target)
	{
		cell = target;
		ᜀ(target.ti.__nf1d07b80994e46a0992108fb(), target.ti);
	}

	internal static MarkCellCommand Create(sprṿ target)
	{
		MarkCellCommand command = new MarkCellCommand(target);
		return command;
	}

	internal override void Unmark()
	{
		ᜂ();
		uint key = sprḄ.ᜀ(cell.Row, cell.Column);
		cell.ti.ᜊ().pr.Remove(key);
		cell.ti.SetActiveCell(cell.Row, cell.Column);
		ᜃ();
	}

	internal override void Mark()
	{
		ᜂ();
		uint key = sprḄ.ᜀ(cell.Row, cell.Column);
		cell.ti.ᜊ().pr.Add(key, cell);
		cell.ti.SetActiveCell(cell.Row, cell.Column);
		ᜃ();
	}

	/// <summary>
	/// A value of -1 acts as a wildcard. Both -1 matches any cell on the same sheet, row 3 with
	/// column -1 matches cells in row 3, and a concrete row and column always returns false.
	/// </summary>
	internal override bool IsCellTarget(Worksheet2 sheet, int row, int column)
	{
		if (!object.ReferenceEquals(cell.ti, sheet))
		{
			return false;
		}
		if (row == -1 && column == -1)
		{
			return true;
		}
		if (row != -1 && column == -1)
		{
			return cell.Row == row;
		}
		if (row == -1)
		{
			return cell.Column == column;
		}
		return false;
	}
}
