/*
 * Holds the plain text, box size and visibility of a comment attached to one worksheet cell. Text
 * edits made through the interface go through ChangeText. When undo is enabled, the record flag is
 * set and the text really differs, ChangeText queues an undoable action holding the new and old
 * text. Any real change is then passed to the spreadsheet along with the cell's row and column.
 */
using Spire.Spreadsheet.Forms;

internal class CellComment : CellObjectBase, IComment
{
	/// <summary>
	/// Default box is 140 by 120; the Width and Height setters clamp any later value into 20 to
	/// 1000.
	/// </summary>
	private int width = 140;

	private int height = 120;

	private string plainText;

	private bool isDirty;

	private bool visible;

	private int row;

	private int column;

	internal Worksheet2 Worksheet;

	protected internal override CellObjectBase Clone()
	{
		// The copy keeps the text and dirty flag; visible is reset to true by the constructor.
		return new CellComment(_worksheet as Worksheet2, base._row, base._col, plainText)
		{
			isDirty = isDirty
		};
	}

	internal bool HasCell()
	{
		// The answer comes from the worksheet, using the row and column held by the base object.
		return (_worksheet as Worksheet2).ᝀ().ᜁ(base._row, base._col);
	}

	public string GetPlainText()
	{
		return plainText;
	}

	public void SetPlainText(string text)
	{
		plainText = text;
	}

	internal CellComment(Worksheet2 worksheet, int row, int column, string text)
		: base(worksheet, row, column)
	{
		Worksheet = worksheet;
		plainText = text;
		isDirty = false;
		visible = true;
		this.row = row;
		this.column = column;
	}

	internal void ChangeText(string text, bool recordUndo)
	{
		// The new text is stored before any check, so it is kept even when no undo entry or
		// notification follows.
		string oldText = plainText;
		plainText = text;
		if (Worksheet.__nf1d07b80994e46a0992108fb().EnableUndo && recordUndo && oldText != text)
		{
			ar undoableAction = ar.ᜀ(this, text, oldText);
			Worksheet.__nf1d07b80994e46a0992108fb().UndoManager.ᜀ(undoableAction);
		}
		if (oldText != text)
		{
			_worksheet.Spreadsheet.ᜀ(base.Row, base.Column, oldText, text);
		}
	}

	Spire.Spreadsheet.Forms.IWorksheet IComment.Worksheet
	{
		get
		{
			return Worksheet;
		}
	}

	CellAdressInfo IComment.Position
	{
		get
		{
			return new CellAdressInfo(row, column);
		}
	}

	string IComment.PlainText
	{
		get
		{
			return plainText;
		}
		set
		{
			// Whether this path records undo depends on the undo manager's io value, passed as
			// recordUndo.
			ChangeText(value, Worksheet.__nf1d07b80994e46a0992108fb().UndoManager.io);
		}
	}

	int IComment.Width
	{
		get
		{
			return width;
		}
		set
		{
			// Example: 5 stores 20, 1500 stores 1000 and 300 is stored unchanged.
			if (value < 20)
			{
				width = 20;
			}
			else if (value > 1000)
			{
				width = 1000;
			}
			else
			{
				width = value;
			}
		}
	}

	int IComment.Height
	{
		get
		{
			return height;
		}
		set
		{
			if (value < 20)
			{
				height = 20;
			}
			else if (value > 1000)
			{
				height = 1000;
			}
			else
			{
				height = value;
			}
		}
	}

	bool IComment.Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	internal bool IsDirty()
	{
		return isDirty;
	}

	internal void SetDirty(bool value)
	{
		isDirty = value;
	}
}
