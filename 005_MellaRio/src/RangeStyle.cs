/*
 * A cell style bound to one XlsRange, kept for GetRange, with factory methods that wrap the base
 * style's Borders and Font in new BordersCollection and ExcelFont objects.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.QueryTables;

internal class RangeStyle : CellBaseStyle
{
	private XlsRange range;

	public RangeStyle(XlsRange range)
		: base(range)
	{
		this.range = range;
	}

	public BordersCollection CreateBorders()
	{
		return new BordersCollection(Borders);
	}

	public ExcelFont CreateFont()
	{
		return new ExcelFont(Font);
	}

	public Workbook GetWorkbook()
	{
		return Workbook.InnerWorkBook;
	}

	internal XlsRange GetRange()
	{
		return range;
	}
}
