/*
 * Represents a text comment attached to one cell of a worksheet, keeping its text, a shape size of
 * 140 by 120 by default, its visibility and a modified flag. Text changes made through the
 * interface setter go through ApplyText, which may record an undo command and raises a cell event,
 * while GetPlainText and SetPlainText read and write the text directly. The interface members are
 * explicit, so the internal Text, Width and Height accessors serve callers holding the concrete
 * type.
 */
using Spire.Spreadsheet.Forms;

internal class CellComment: Spire.Spreadsheet.Forms.CellObjectBase, Spire.Spreadsheet.Forms.IComment
{
	private string text;
	private bool _modified;
	private bool _visible;

	/// <summary>
	/// Width of the comment shape
	/// </summary>
	private int _width = 140;

	/// <summary>
	/// Height of the comment shape
	/// </summary>
	private int _height = 120;

	private int _column;	
	private int _row;	

	/// <summary>
	/// The worksheet the comment belongs to
	/// </summary>
	internal Worksheet2 sheet;


	internal CellComment(Worksheet2 worksheet, int row, int column, string text):base(worksheet, row, column)
	{
		this.sheet = worksheet;
		this.text = text;
		_modified = false;
		this._visible = true;
		_row = row;
		_column = column;
	}


	/// <summary>
	/// Stores the new text first. Only when undo is enabled, the flag is set and the text really
	/// changed does it record a command holding the new and old text. Any real change also raises
	/// the cell event with the old and new values, so setting the same text does nothing beyond the
	/// assignment.
	/// </summary>
	internal void ApplyText(string value, bool isUndoRedo)
	{
		string oldValue = this.text;
		this.text  = value;

		if ( sheet.GetSpreadsheet().EnableUndo )
		{
			if (isUndoRedo)
			{
				if (oldValue != value)
				{
					NameChangeCommand command = NameChangeCommand.Create(this, value, oldValue);
					sheet.GetSpreadsheet().UndoManager.RecordAction(command);
				}
			}
		}

		if (oldValue != value)
		{
			_worksheet.Spreadsheet.RaiseCellFormat(Row, Column, oldValue, value);
		}
	}
	#region IComment Members

	Spire.Spreadsheet.Forms.IWorksheet Spire.Spreadsheet.Forms.IComment.Worksheet
	{
		get
		{
			return this.sheet;
		}
	}

	Spire.Spreadsheet.Forms.CellAdressInfo Spire.Spreadsheet.Forms.IComment.Position
	{
		get
		{
			return new CellAdressInfo(_row, _column);
		}
	}

	string Spire.Spreadsheet.Forms.IComment.PlainText
	{
		set
		{
			this.ApplyText(value, sheet.GetSpreadsheet().UndoManager.IsRecording);
		}
		get
		{
			return this.text;
		}
	}

	int Spire.Spreadsheet.Forms.IComment.Width
	{
		get
		{
			return _width;
		}
		set
		{
			// Clamps the width to 20..1000: 5 becomes 20, 1500 becomes 1000, and 300 stays 300.
			if (value < 20)
			{
				this._width = 20;
				return;
			}
			if (value > 1000)
			{
				this._width = 1000;
				return;
			}
			this._width = value;
		}
	}

	int Spire.Spreadsheet.Forms.IComment.Height
	{
		get
		{
			return _height;
		}
		set
		{
			if (value < 20)
			{
				this._height = 20;
				return;
			}
			if (value > 1000)
			{
				this._height = 1000;
				return;
			}
			this._height = value;
		}
	}

	bool Spire.Spreadsheet.Forms.IComment.Visible
	{
		get
		{
			return this._visible;
		}
		set
		{
			_visible = value;
		}
	}

	#endregion


	/// <summary>
	/// Gets whether the comment was modified
	/// </summary>
	internal bool GetModified()
	{
		return this._modified;
	}

	/// <summary>
	/// Sets whether the comment was modified
	/// </summary>
	internal void SetModified(bool value)
	{
		_modified = value;
	}

	protected internal override CellObjectBase Clone()
	{
		// The clone keeps the text and the modified flag, while visibility, width and height come
		// back as the constructor's defaults.
		CellComment comment = new CellComment(_worksheet as Worksheet2, _row, _col, text);
		comment._modified = this._modified;
		return comment;
	}

	internal bool IsInWorksheet()
	{
		return (_worksheet as Worksheet2).GetSheetView().ContainsCell(_row, _col);
	}


	#region IComment Members


	public string GetPlainText()
	{
		return this.text;
	}


	/// <summary>
	/// Skips ApplyText, so no undo command or cell event follows.
	/// </summary>
	public void SetPlainText(string value)
	{
		text = value;
	}

	#endregion

	internal string Text { get { return text; } }
	internal int Width { get { return _width; } }
	internal int Height { get { return _height; } }
	internal void SetWidth(int value) { ((Spire.Spreadsheet.Forms.IComment)this).Width = value; }
	internal void SetHeight(int value) { ((Spire.Spreadsheet.Forms.IComment)this).Height = value; }

	internal bool HasContent() { return text != null && text.Length > 0; }
}
