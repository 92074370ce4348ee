/*
 * Undo step for changing a comment's text: it stores the old and new strings, Undo applies the old
 * one and Redo the new one, and each makes the comment's cell active and refreshes the sheet.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal sealed class NameChangeCommand : SheetActionBase
{
	private CellComment comment;
	private string oldText;
	private string newText;

	private NameChangeCommand(CellComment cellComment, string previousText, string text)
	{
		comment = cellComment;
		oldText = previousText;
		newText = text;
		Attach(cellComment.sheet.GetSpreadsheet(), cellComment.sheet);
	}
	internal static NameChangeCommand Create(CellComment cellComment, string previousText, string text)
	{
		// String != compares contents, so an edit that leaves the text unchanged yields null and
		// no undo step; for example, "a" to "a" returns null.
		if (text != previousText)
		{
			return new NameChangeCommand(cellComment, previousText, text);
		}
		return null;
	}

	internal override void Undo()
	{
		SyncActiveSheet();
		comment.ApplyText(oldText, false);
		comment.sheet.SetActiveCell(comment.Row, comment.Column);
		RefreshSheet();
	}

	internal override void Redo()
	{
		SyncActiveSheet();
		comment.ApplyText(newText, false);
		comment.sheet.SetActiveCell(comment.Row, comment.Column);
		RefreshSheet();
	}

	internal override bool AffectsCell(Worksheet2 worksheet, int row, int column)
	{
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
