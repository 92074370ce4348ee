/*
 * Pairs a spreadsheet range with a cell format through two plain read-write properties, holding
 * nothing else.
 */
using MellaRio.Core.Spreadsheet;

internal class RangeCellFormat
{
	private XlsRange range;

	private CellFormat format;

	public XlsRange Range
	{
		get
		{
			return range;
		}
		set
		{
			range = value;
		}
	}

	internal CellFormat Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public RangeCellFormat()
	{
	}
}
