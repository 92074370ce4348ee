/*
 * Wraps one cell comment as an undo step. Undo puts the comment back into its sheet's comment
 * store under the key CellKey.Pack builds from its row and column, and Redo removes it by the same
 * key. Each then makes the comment's cell active and refreshes.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class CellEntryAddCommand : SheetActionBase
{
	private CellComment comment;

	private CellEntryAddCommand(CellComment cellComment)
	{
		comment = cellComment;
		Attach(cellComment.sheet.GetSpreadsheet(), cellComment.sheet);
	}
	internal static CellEntryAddCommand Create(CellComment cellComment)
	{
		return new CellEntryAddCommand(cellComment);
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		uint key = CellKey.Pack(comment.Row, comment.Column);
		comment.sheet.GetCommentStore().Entries.Add(key, comment);
		comment.sheet.SetActiveCell(comment.Row, comment.Column);
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		uint key = CellKey.Pack(comment.Row, comment.Column);
		comment.sheet.GetCommentStore().Entries.Remove(key);
		comment.sheet.SetActiveCell(comment.Row, comment.Column);
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		// Returns true for a whole-sheet query, or for a row-only or column-only query that
		// matches the comment's position; a query naming both row and column returns false.
		if (comment.sheet != worksheet)
		{
			return false;
		}
		if (row != -1 && column != -1)
		{
			return false;
		}
		if (row != -1)
		{
			return comment.Row == row;
		}
		if (column != -1)
		{
			return comment.Column == column;
		}
		return true;
	}
}
