/*
 * Applies a cell style and a text format to one cell without notification, using either a given
 * pair or the pair stored at construction.
 */
using Spire.Spreadsheet.Forms.Utility;

internal class StyleApplier
{
	private SheetCell _cell;
	private CellStyle _style;
	private TextStyle _font;

	internal StyleApplier(SheetCell cell, CellStyle myStyle, TextStyle myFont)
	{
		this._cell = cell;
		this._style = myStyle;
		this._font = myFont;
	}


	private void ApplyToCell(CellStyle style, TextStyle font)
	{
		_cell.ApplyStyleSilently(style);
		_cell.ApplyFormatSilently(font);
	}


	internal void ApplyStyle(CellStyle style, TextStyle font)
	{
		ApplyToCell(style, font);
	}


	/// <summary>
	/// Reapplies the pair captured when the applier was built.
	/// </summary>
	internal void ApplyStoredStyles()
	{
		ApplyToCell(this._style, _font);
	}

}
