/*
 * Undo removes the comment from its sheet's comment store by the key CellKey.Pack builds from its
 * row and column, and Redo adds it back under that key. Both make the comment's cell active before
 * refreshing.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class CellEntryRemoveCommand : SheetActionBase
{
	private CellComment comment;

	private CellEntryRemoveCommand(CellComment cellComment)
	{
		comment = cellComment;
		Attach(cellComment.sheet.GetSpreadsheet(), cellComment.sheet);
	}
	internal static CellEntryRemoveCommand Create(CellComment cellComment)
	{
		return new CellEntryRemoveCommand(cellComment);
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		uint key = CellKey.Pack(comment.Row, comment.Column);
		comment.sheet.GetCommentStore().Entries.Remove(key);
		comment.sheet.SetActiveCell(comment.Row, comment.Column);
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		uint key = CellKey.Pack(comment.Row, comment.Column);
		comment.sheet.GetCommentStore().Entries.Add(key, comment);
		comment.sheet.SetActiveCell(comment.Row, comment.Column);
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
		if (comment.sheet != worksheet)
		{
			return false;
		}
		// A query giving both row and column never matches. A query with only one of them compares
		// it with the comment's row or column, and one with neither matches the whole sheet.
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
