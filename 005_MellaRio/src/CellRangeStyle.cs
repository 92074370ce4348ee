/*
 * Wraps the style of a cell range and keeps the range itself. The border, font and workbook
 * accessors each build a new wrapper object from the base style on every call.
 */
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;

internal class CellRangeStyle : CellBaseStyle
{
	private XlsRange xlsRange;

	public CellRangeStyle(CellRange range) : base(range)
	{
		this.xlsRange = range;
	}

	public CellRangeStyle(XlsRange range, int style) : base(range, style)
	{
		this.xlsRange = range;
	}

	[SpecialName]
	public BordersCollection CellBorders()
	{
		return new BordersCollection(this.Borders);
	}

	[SpecialName]
	public ExcelFont CellFont()
	{
		return new ExcelFont(this.Font);
	}

	[SpecialName]
	public Workbook OwningWorkbook()
	{
		// Returns the inner workbook of the base style's Workbook, not that Workbook object
		// itself.
		return base.Workbook.InnerWorkBook;
	}
}
