/*
 * Abstract base for cells that hold a text string and a highlight flag. Paint draws nothing unless
 * a derived cell overrides it, and ResolveFont reads the font from the owning spreadsheet's fs.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms;

internal abstract class TextCellObject : CellObjectBase, IOleControl
{
	private string text;
	private bool highlighted;

	internal TextCellObject(Worksheet2 sheet, int row, int col, string text)
		: base(sheet, row, col)
	{
		this.text = text;
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal bool Highlighted
	{
		get
		{
			return highlighted;
		}
		set
		{
			highlighted = value;
		}
	}

	protected internal virtual void Paint(Graphics graphics, Rectangle bounds)
	{
	}

	internal Font ResolveFont()
	{
		return _worksheet.Spreadsheet.fs;
	}
}
