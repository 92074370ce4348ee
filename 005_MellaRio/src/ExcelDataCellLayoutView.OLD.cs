/*
 * Lays out the text of a row of spreadsheet cells for drawing. CollectCellLayouts walks the
 * columns, builds a ReportCell for each visible column, and skips the columns a merged cell
 * covers. It lets text cells spill into neighbouring columns through repeated TryFitCell calls, or
 * joins cells across columns. It then fills the first text run of each cell with formatted text,
 * or with repeated fill text when the result does not fit. LocateSegment decides whether a
 * zero-width column still takes part because it lies in one of the Segments ranges, while
 * BuildFillText, FormatNumberForWidth and SplitTextAtWidth size text against a pixel width.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellTextLayout : DrawableBase
{
	/// <summary>
	/// Returns -1 when Segments is null or empty, or when no range holds the cell.
	/// </summary>
	private long LocateSegment(int row, int column)
	{
		if (Segments == null || Segments.Count <= 0)
		{
			return -1L;
		}
		// Segments are scanned from last to first, so a later range wins over an earlier one that
		// overlaps it.
		for (int num = Segments.Count - 1; num >= 0; num--)
		{
			CellRange2 range = (CellRange2)Segments[num];
			if (range.anoo > row || range.LastRow < row || range.anop > column || range.anor < column)
			{
				continue;
			}
			for (int num2 = range.anop; num2 <= range.anor; num2++)
			{
				if (Measurer.GetColumnWidthChars(num2) <= 0)
				{
					continue;
				}
				for (int num3 = range.anoo; num3 <= range.LastRow; num3++)
				{
					if (Measurer.GetColumnPixelWidth(num3) > 0)
					{
						// Packs anoo into the bits above bit 20 and adds anop, so anoo 3 and anop
						// 5 give 3 * 1048576 + 5 = 3145733; callers here only test the sign.
						return ((long)range.anoo << 20) + range.anop;
					}
				}
			}
		}
		return -1L;
	}

	private static string BuildFillText(int width, FontInfo4 font)
	{
		string text = "";
		if (font == null)
		{
			return text;
		}
		// The unit width is a tenth of the measured width of the repeat string, and two pixels of
		// the cell are kept free; with width 42 and a unit of 5 the loop appends the string (42 -
		// 2) / 5 = 8 times.
		int num = (int)(CellFilter.acag(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), font, 1.0) / 10.0);
		int num2 = (width - 2) / num;
		for (int i = 0; i < num2; i++)
		{
			text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		return text;
	}

	private static string FormatNumberForWidth(int width, double value, FontInfo4 font)
	{
		if (font == null)
		{
			return value.ToString();
		}
		string result;
		// b is a sixth of a measured sample string, so for width 50 and b 6 the digit budget is
		// (50 - 2) / 6 = 8, capped at 11 for values of zero or more and at 12 for negative ones.
		int b = (int)(CellFilter.acag(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), font, 1.0) / 6.0);
		int num = (width - 2) / b;
		if (value >= 0.0)
		{
			num = Math.Min(num, 11);
		}
		else
		{
			num = Math.Min(num, 12);
		}
		if (width <= b)
		{
			return "";
		}
		if (num < 1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		}
		if (value == 0.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		}
		// Below the 1E+11 limit, both formatter results are parsed back with invariant culture,
		// and the one whose magnitude is closer to the value is kept; a tie keeps the aubu result.
		if (Math.Abs(value) > 1E+11)
		{
			result = NumberFormatter2.aubv(value, num);
		}
		else
		{
			string text = NumberFormatter2.aubv(value, num);
			string text2 = NumberFormatter2.aubu(value, num);
			double num2 = double.Parse(text, System.Globalization.NumberFormatInfo.InvariantInfo);
			double num3 = double.Parse(text2, System.Globalization.NumberFormatInfo.InvariantInfo);
			result = ((Math.Abs(Math.Abs(num2) - Math.Abs(value)) < Math.Abs(Math.Abs(num3) - Math.Abs(value))) ? text : text2);
		}
		// Results with an 'E' after the first character go to the aubu padding overload, all
		// others to aubv.
		if (result.IndexOf('E') <= 0)
		{
			return NumberFormatter2.aubv(num, result, b, '#');
		}
		return NumberFormatter2.aubu(num, result, b, '#');
	}

	private ArrayList CollectCellLayouts(int row, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = firstColumn; i <= lastColumn; i++)
		{
			// A zero-width column is skipped unless LocateSegment places it inside a range.
			if (Measurer.GetColumnWidthChars(i) == 0 && LocateSegment(row, i) < 0)
			{
				continue;
			}
			ReportCell obj = BuildCursor(row, i, firstRow, firstColumn, lastRow, lastColumn);
			bool merged = obj.GetIsDirty();
			if (merged)
			{
				// When the cell reports dirty, the loop jumps to the layout's anor column and the
				// cell is not added to the list.
				i = obj.GetLayout().anor;
			}
			else
			{
				arrayList.Add(obj);
			}
			if ((merged || obj.GetState() == LineStyle3.Hair) && i <= lastColumn && obj.GetFormula().apdj() != LineStyle3.Double)
			{
				// GetLevel is converted from 96-per-inch pixels to points, so 128 becomes 96.
				float levelWidth = obj.GetLevel() / 96f * 72f;
				ReportCell next = BuildCursor(row, i + 1, firstRow, firstColumn, lastRow, lastColumn);
				ReportCell previous = obj;
				if (!obj.GetFormula().apdl() && obj.GetWorkbook() == CellKind6.Text && !obj.GetFormula().apcu())
				{
					// TryFitCell moves i forward one column each time it returns false, and the
					// loop also stops once i reaches ClipEndY.
					while (!TryFitCell(obj, previous, next, ref levelWidth, ref i, arrayList) && i < ClipEndY)
					{
						next = BuildCursor(row, i + 1, firstRow, firstColumn, lastRow, lastColumn);
					}
				}
			}
			else if (obj.GetState() == LineStyle3.Thin)
			{
				if (obj.GetIsHidden())
				{
					ReportCell previous = obj;
					while (i <= lastColumn)
					{
						i++;
						ReportCell next = BuildCursor(row, i, firstRow, firstColumn, lastRow, lastColumn);
						if (next.IsSheetReady() || next.GetFormula() == null || next.GetFormula().apdk() != LineStyle3.Medium)
						{
							// i is stepped back so the column that stopped the join is visited
							// again by the outer loop.
							i--;
							break;
						}
						if (Measurer.GetColumnWidthChars(i) != 0 || LocateSegment(row, i) >= 0)
						{
							obj.SetColumnStep(obj.GetColumnStep() + 1);
						}
						previous.SetFinishCondition(null);
						next.SetBeginCondition(null);
						previous = next;
					}
				}
			}
			else if (obj.GetState() == LineStyle3.MediumDashed && obj.IsSheetReady() && !obj.GetIsSelected() && !obj.GetFormula().apdl() && obj.GetWorkbook() == CellKind6.Text && !obj.GetFormula().apcu())
			{
				AppendCell(arrayList, obj);
			}
			if (obj.GetItems() == null || obj.GetItems().Count == 0)
			{
				continue;
			}
			TextRun3 obj2 = (TextRun3)obj.GetItems()[0];
			if (obj.GetSheet() == null)
			{
				continue;
			}
			// The 1.3333 factor turns the measured width of the apde string from points into
			// pixels before it is taken off the available width.
			int available = obj.CountAvailableCells(Measurer) - (int)(CellFilter.acag(obj.GetFormula().apde(), Font.apdg(), 1.0) * 1.3333);
			((PageStateCommand)ActiveSheet.aosy()).wjs((double)(available - 2));
			((PageStateCommand)ActiveSheet.aosy()).wjs(obj.GetSheet().ucd());
			switch (obj.GetWorkbook())
			{
			case CellKind6.General:
			case CellKind6.DateTime:
			case CellKind6.Formula:
			{
				// A Formula cell whose value is zero and which is not visible gets empty text.
				if (obj.GetWorkbook() == CellKind6.Formula && Math.Abs(obj.GetSheet().ubv()) == 0.0 && !obj.GetIsVisible())
				{
					obj2.Text = "";
					break;
				}
				FormatResult2 formatted = obj.GetSheet().uaw(ActiveSheet, obj.GetFormula());
				if (!formatted.afwv() && (obj.GetWorkbook() != CellKind6.DateTime || ActiveSheet.aosy().__n5feceb66ffc86f38d952786c(null, false) >= 5 || !(obj.GetSheet().ubt() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))))
				{
					FormulaResult obj3 = FormulaMerger.ResolveReference(Book, obj.GetSheet(), obj.GetFormula(), true);
					if (obj3 != null && obj3.ardh != null && obj3.ardh.apdp() != null)
					{
						obj2.Text = formatted.afwx();
					}
					else if (obj.GetFormula() != null && obj.GetFormula().apdp().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
					{
						obj2.Text = obj.GetSheet().ubt();
					}
					else
					{
						obj2.Text = formatted.afwx();
					}
					break;
				}
				CellStyle2 style = obj.GetFormula();
				if (style != null && style.apdi() == 90)
				{
					obj2.Text = obj.GetSheet().ubp();
				}
				else
				{
					// When the formatted result does not pass the check above, the text becomes
					// repeated fill text sized to the available width, except when the style's
					// apdi is 90.
					obj2.Text = BuildFillText(available, obj2.Format);
				}
				break;
			}
			case CellKind6.Number:
			{
				if (Math.Abs(obj.GetSheet().ubv()) == 0.0 && !obj.GetIsVisible())
				{
					obj2.Text = "";
					break;
				}
				FormatResult2 obj4 = obj.GetSheet().uaw(ActiveSheet);
				if (obj4.afwv())
				{
					obj2.Text = BuildFillText(available, obj2.Format);
				}
				else
				{
					obj2.Text = obj4.afwx();
				}
				break;
			}
			}
		}
		return arrayList;
	}

	internal bool TryFitCell(ReportCell cell, ReportCell previous, ReportCell next, ref float width, ref int column, ArrayList cells)
	{
		// GetLastRow of next is used as the column index for the width test. When that column has
		// width, a ready, selected or non-blank filled neighbour stops the spill.
		if (Measurer.GetColumnWidthChars(next.GetLastRow()) != 0)
		{
			if (next.IsSheetReady() || next.GetIsSelected())
			{
				return true;
			}
			if (next.GetWorkbook() != CellKind6.Blank && next.GetItems() != null)
			{
				return true;
			}
		}
		double ada = cell.SumMeasuredPoints(Measurer);
		// Stops once the running width no longer covers the cell's measured points.
		if (!(width >= ada))
		{
			return true;
		}
		bool flag = false;
		// Spilling goes on only when both cells share the same apch style value, both have no
		// style, or at least one point of width is left over.
		if (cell.GetFormula() != null && next.GetFormula() != null && cell.GetFormula().apch() == next.GetFormula().apch())
		{
			flag = true;
		}
		else if (cell.GetFormula() == null && next.GetFormula() == null)
		{
			flag = true;
		}
		else if (width >= ada + 1.0)
		{
			flag = true;
		}
		if (!flag)
		{
			return true;
		}
		next.SetBeginCondition(null);
		previous.SetFinishCondition(null);
		if (Measurer.GetColumnWidthChars(next.GetLastRow()) != 0)
		{
			// The column step grows only when the absorbed column has width, but column always
			// advances, and false tells the caller to keep trying.
			cell.SetColumnStep(cell.GetColumnStep() + 1);
		}
		column = column + 1;
		return false;
	}

	internal void SplitTextAtWidth(int width, string text, int textWidth, FontInfo4 font, out string head, out string tail, out int tailWidth)
	{
		head = text;
		tail = null;
		tailWidth = 0;
		// A text already within two pixels of the target is returned whole, with no tail.
		if (Math.Abs(textWidth - width) <= 2)
		{
			return;
		}
		double num2 = (double)textWidth / (double)text.Length;
		// The first cut assumes an even character width; 40 characters measuring 200 give 5 per
		// character, so a width of 100 cuts at 20.
		int num = (int)(width / num2);
		if (text.Length < num)
		{
			return;
		}
		if (num < 0)
		{
			return;
		}
		head = text.Substring(0, num);
		int num4 = CellFilter.acag(head, font, 1.0, 0);
		if (Math.Abs(num4 - width) > 2)
		{
			// If the measured head is more than two pixels off, the cut is moved by the error
			// divided by the average width; a head measuring 110 against 100 moves it by -2, to
			// 18.
			double num3 = (width - num4) / num2;
			if (Math.Abs(num3) > 0.5 && (int)(num + num3) != num)
			{
				if (!(num + num3 <= num / 2f))
				{
					num = (int)(num + num3);
					if (num > text.Length)
					{
						head = text;
						// A corrected cut past the end keeps the whole text, with no tail.
						return;
					}
					head = text.Substring(0, num);
				}
				else
				{
					// A correction that would shrink the cut to half or less instead re-derives
					// the average from the measured head.
					num2 = (double)num4 / (double)head.Length;
					num = (int)(width / num2);
					head = text.Substring(0, num);
				}
			}
		}
		if (num < text.Length)
		{
			tail = text.Substring(num, text.Length - num);
			tailWidth = CellFilter.acag(tail, font, 1.0, 0);
		}
	}
}
