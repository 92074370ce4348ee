/*
 * Exposes a cell style built on the inherited XlsStyle state: font and borders come back wrapped
 * in new objects, and every constructor passes its arguments unchanged to the base.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;

internal class CellStyle7 : XlsStyle
{
	public ExcelFont CellFont()
	{
		// Each call builds a new ExcelFont over the same Font, so repeated calls return distinct
		// objects.
		return new ExcelFont(Font);
	}

	public BordersCollection CellBorders()
	{
		return new BordersCollection(Borders);
	}

	public Workbook ParentWorkbook()
	{
		return Workbook.InnerWorkBook;
	}

	internal CellStyle7(XlsWorkbook workbook, string name, CellStyle7 baseStyle)
		: base(workbook, name, baseStyle)
	{
	}

	internal CellStyle7(XlsWorkbook workbook, string name)
		: base(workbook, name)
	{
	}

	internal CellStyle7(XlsWorkbook workbook, string name, CellStyle7 baseStyle, bool flag)
		: base(workbook, name, baseStyle, flag)
	{
	}

	internal CellStyle7(XlsWorkbook workbook, StyleDefinition definition)
		: base(workbook, definition)
	{
	}
}
