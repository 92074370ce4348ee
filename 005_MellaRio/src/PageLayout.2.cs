/*
 * Page layout state read by ContentSection. Scale supplies per-axis factors at index 0 and 1.
 * PrintableArea and the four centimetre margins rebuild the full page size for fit-to-page. The
 * constructor assigns nothing, so Scale stays null until it is set.
 */
using System.Collections;
using System.Drawing;

internal partial class PageLayout
{
	public int PageNumber;
	public CellRange2 Options;
	internal double[] Scale;
	internal int Columns;
	internal int Rows;
	internal int StartRow;
	internal int StartColumn;
	internal double HeaderGap;
	internal double FooterGap;
	internal double GutterWidth;
	internal double LeadingSpace;
	internal double TrailingSpace;
	internal double Spacing;
	internal ArrayList Pages;
	internal int PageCount;
	internal int RowCount;
	internal int ColumnCount;
	internal int BreakCount;
	internal ArrayList Breaks;
	internal RectangleF PrintableArea;
	internal double LeftMarginCm;
	internal double TopMarginCm;
	internal double RightMarginCm;
	internal double BottomMarginCm;

	public PageLayout()
	{
	}
}
