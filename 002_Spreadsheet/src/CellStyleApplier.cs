/*
 * Writes a cell style and number format onto one sheet cell location. ApplyCurrentStyle uses the
 * pair captured at construction, while ApplyStyle takes a caller's pair. Both go through
 * ApplyToLocation, which sets the style before the format.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal class CellStyleApplier
{
	private SheetCell location;

	private CellStyle style;

	private CellFormat format;

	internal CellStyleApplier(SheetCell location, CellStyle style, CellFormat format)
	{
		this.location = location;
		this.style = style;
		this.format = format;
	}

	private void ApplyToLocation(CellStyle cellStyle, CellFormat cellFormat)
	{
		location.ᜀ(cellStyle);
		location.ᜀ(cellFormat);
	}

	internal void ApplyStyle(CellStyle cellStyle, CellFormat cellFormat)
	{
		ApplyToLocation(cellStyle, cellFormat);
	}

	internal void ApplyCurrentStyle()
	{
		ApplyToLocation(style, format);
	}
}
