/*
 * Builds the render cells of one sheet row and decides how far each cell's text reaches into its
 * neighbours. FormOneRow walks the columns left to right and skips merged cells and hidden
 * columns. It extends left-aligned text rightwards through HandleSplicedCells,
 * center-across-selection cells over the matching cells after them, and right-aligned text
 * leftwards through SpreadToLeft. Each extension raises the column span and clears the borders
 * between the joined cells. Numeric, date and formula values are then formatted to the available
 * width, and a row of "#" from GetDotsString replaces any value that overflows.
 */
using System;
using System.Collections;
using System.Globalization;
namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Lays out the cells of one row and lets their text overflow into neighbour cells.
	/// </summary>
	internal partial class SheetRowLayout : LayoutBase
	{
		/// <summary>
		/// Gets the key of the visible merged range that contains the cell, or -1.
		/// </summary>
		private long GetCell(int iRow, int iCol)
		{
			// A null or empty range list means no cell is merged.
			if (m_mergedRanges == null || m_mergedRanges.Count <= 0)
				return -1;
			// Scans from the last range to the first and returns the first containing range that
			// has a visible part, so a fully hidden range lets an earlier one match.
			for (int i = m_mergedRanges.Count - 1; i >= 0; i--)
			{
				MergedRange range = (MergedRange)m_mergedRanges[i];
				if (range.FirstRow > iRow || range.LastRow < iRow)
					continue;
				if (range.FirstColumn > iCol || range.LastColumn < iCol)
					continue;
				// A range counts as visible only when it has at least one column of nonzero width
				// and at least one row of positive height.
				for (int iIdx = range.FirstColumn; iIdx <= range.LastColumn; iIdx++)
				{
					if (m_sheetLayout.GetColumnWidth(iIdx) <= 0)
						continue;
					for (int iRowIdx = range.FirstRow; iRowIdx <= range.LastRow; iRowIdx++)
					{
						// The key packs the first row above bit 20 plus the first column, e.g. row
						// 3, column 5 gives 3 * 1048576 + 5 = 3145733; keys stay distinct only
						// while columns are below 2^20.
						if (m_sheetLayout.GetRowHeight(iRowIdx) > 0)
							return ((long)range.FirstRow << 20) + range.FirstColumn;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Return "#" with current colunm width.
		/// </summary>
		private static string GetDotsString(int iColWidth, FontImpl font)
		{
			string strResult = "";
			if (font == null)
				return strResult;
			// Average character width is measured over ten copies of one character and divided by
			// ten.
			int iDotWidth = (int)(TextMeasurer.GetTextWidth(new string('\x61', 10), font, 1d) / 10d);

			// Two pixels are kept free, e.g. width 50 with a character width of 7 gives 6 marks.
			int iDotCount = (iColWidth - 2) / iDotWidth;

			for (int i = 0; i < iDotCount; i++)
			{
				strResult += "#";
			}
			return strResult;
		}
		/// <summary>
		/// Make cell value.
		/// </summary>
		private static string FillCell(int iColumn, double dValue, FontImpl f)
		{
			string strResult = "";
			if (f == null)
				return dValue.ToString();
			// Average character width is measured over six copies of one character.
			int iCharCount = (int)(TextMeasurer.GetTextWidth(new string('\x61', 6), f, 1d) / 6d);
			int iDigitNumber = (iColumn - 2) / iCharCount;
			// Negative values are allowed one more character than non-negative ones.
			if (dValue >= 0)
				iDigitNumber = Math.Min(iDigitNumber, 11);
			else
				iDigitNumber = Math.Min(iDigitNumber, 12);

			// A column no wider than one character, a count below one digit or a zero value all
			// give an empty string.
			if (iColumn <= iCharCount)
				return "";
			if (iDigitNumber < 1)
				return "";
			if (dValue == 0)
				return "";

			// Magnitudes above 1e11 build only one candidate string.
			if (Math.Abs(dValue) > 100000000000d)
			{
				strResult = NumberStringHelper.MakeValueString(dValue, iDigitNumber);
			}
			else
			{
				// Otherwise two candidates are built, and the one whose parsed magnitude is closer
				// to the input's magnitude wins; ties keep strMaxValue.
				string strMinValue = NumberStringHelper.MakeValueString(dValue, iDigitNumber);
				string strMaxValue = NumberStringHelper.MakeIncStringValue(dValue, iDigitNumber);

				// Parsing uses the invariant culture and throws if a helper string is not a plain
				// number.
				double dblMinValue = double.Parse(strMinValue, NumberFormatInfo.InvariantInfo);
				double dblMaxValue = double.Parse(strMaxValue, NumberFormatInfo.InvariantInfo);
				if (Math.Abs(Math.Abs(dblMinValue) - Math.Abs(dValue)) < Math.Abs(Math.Abs(dblMaxValue) - Math.Abs(dValue)))
				{
					strResult = strMinValue;
				}
				else
				{
					strResult = strMaxValue;
				}
			}
			// An 'E' after the first character marks an exponent form, which has its own layout
			// helper.
			if (strResult.IndexOf('E') > 0)
			{
				return NumberStringHelper.MakeExpValueStringXls(iDigitNumber, strResult, iCharCount, '#');
			}
			return NumberStringHelper.MakeValueStringXls(iDigitNumber, strResult, iCharCount, '#');
		}

		/// <summary>
		/// Returns the row's render cells in column order; iCurCol is also advanced inside the
		/// loop, so merged and overflowed cells are not visited twice.
		/// </summary>
		private ArrayList FormOneRow(int iCurrentRow, int iFirstRow, int iFirstColumn, int iLastRow, int iLastColumn)
		{
			ArrayList arrResult = new ArrayList();

			for (int iCurCol = iFirstColumn; iCurCol <= iLastColumn; iCurCol++)
			{
				// A hidden column is skipped unless it lies inside a visible merged range.
				if (m_sheetLayout.GetColumnWidth(iCurCol) == 0 && GetCell(iCurrentRow, iCurCol) < 0)
					continue;

				RenderCell curCell = GetRenderCell(iCurrentRow, iCurCol, iFirstRow, iFirstColumn, iLastRow, iLastColumn);
				// A merged cell is not added, and the loop resumes after the range's last column.
				if (curCell.IsMerged())
				{
					iCurCol = curCell.GetMergedRange().LastColumn;
					continue;
				}

				arrResult.Add(curCell);

				if (curCell.GetAlignment() == CellAlignment.Left
					&& curCell.GetStyle().GetHorizontalAlignment() != CellAlignment.Fill)
				{
					// Converts 96-dpi pixels to points, e.g. 96 becomes 72.
					float fTextWidth = curCell.GetTextWidth() / 96f * 72f;
					RenderCell nextCell = GetRenderCell(iCurrentRow, iCurCol + 1, iFirstRow, iFirstColumn, iLastRow, iLastColumn);
					RenderCell lastCell = curCell;
					if (!curCell.GetStyle().IsWrapText()
						&& curCell.GetValueKind() == CellValueKind.Text
						&& !curCell.GetStyle().IsShrinkToFit())
					{
						// Each false result moves iCurCol on by one, and the loop stops when
						// overflow ends or the sheet's column count is reached.
						while (!HandleSplicedCells(curCell, lastCell, nextCell, ref fTextWidth, ref iCurCol, arrResult)
							&& iCurCol < m_iColumnCount)
						{
							nextCell = GetRenderCell(iCurrentRow, iCurCol + 1, iFirstRow, iFirstColumn, iLastRow, iLastColumn);
						}
					}
				}
				else if (curCell.GetAlignment() == CellAlignment.Center)
				{
					if (curCell.IsCenterAcrossSelection())
					{
						RenderCell lastCell = curCell;
						// Takes in following cells while they are empty and styled
						// CenterAcrossSelection; the decrement on stop lets the outer loop revisit
						// the cell that ended the run.
						while (iCurCol <= iLastColumn)
						{
							iCurCol++;
							RenderCell nextCell = GetRenderCell(iCurrentRow, iCurCol, iFirstRow, iFirstColumn, iLastRow, iLastColumn);
							if (nextCell.HasText()
								|| nextCell.GetStyle() == null
								|| nextCell.GetStyle().GetAlignment() != CellAlignment.CenterAcrossSelection)
							{
								iCurCol--;
								break;
							}
							curCell.SetColumnSpan(curCell.GetColumnSpan() + 1);
							lastCell.SetRightBorder(null);
							nextCell.SetLeftBorder(null);
							lastCell = nextCell;
						}
					}
				}
				else if (curCell.GetAlignment() == CellAlignment.Right)
				{
					// Only unblocked, unwrapped, not-shrunk text cells spread left.
					if (curCell.HasText()
						&& !curCell.IsBlocked()
						&& !curCell.GetStyle().IsWrapText()
						&& curCell.GetValueKind() == CellValueKind.Text
						&& !curCell.GetStyle().IsShrinkToFit())
					{
						SpreadToLeft(arrResult, curCell);
					}
				}

				// Only the first text run is rewritten, and cells without runs or a value keep
				// their text.
				if (curCell.GetTextRuns() == null || curCell.GetTextRuns().Count == 0)
					continue;
				TextRun run = (TextRun)curCell.GetTextRuns()[0];
				if (curCell.GetValue() == null)
					continue;

				// The indent text is scaled by 1.3333 to turn points into pixels before it is
				// taken off the cell width; two more units are kept free for the formatter.
				int iTextWidth = curCell.GetWidth(m_sheetLayout)
					- (int)(TextMeasurer.GetTextWidth(curCell.GetStyle().GetIndentText(), m_styleProvider.GetDefaultFont(), 1d) * 1.3333);
				m_valueFormatter.GetContext().SetAvailableWidth((double)(iTextWidth - 2));
				m_valueFormatter.GetContext().SetNumberFormat(curCell.GetValue().GetNumberFormat());

				switch (curCell.GetValueKind())
				{
					case CellValueKind.General:
					case CellValueKind.DateTime:
					case CellValueKind.Formula:
						// General and date values are always formatted, but a formula whose number
						// is zero and whose value is not set shows nothing.
						if (curCell.GetValueKind() != CellValueKind.Formula
							|| Math.Abs(curCell.GetValue().GetNumber()) != 0d
							|| curCell.IsValueSet())
						{
							FormattedValue styledValue = curCell.GetValue().Format(m_valueFormatter, curCell.GetStyle());
							if (!styledValue.IsOverflow())
							{
								run.Text = styledValue.GetText();
							}
							else
							{
								RenderCellStyle style = curCell.GetStyle();
								// Text rotated by 90 shows the raw value instead of "#" marks.
								if (style != null && style.GetRotation() == 90)
									run.Text = curCell.GetValue().GetText();
								else
									run.Text = GetDotsString(iTextWidth, run.Font);
							}
						}
						else
						{
							run.Text = "";
						}
						break;
					case CellValueKind.Number:
						if (Math.Abs(curCell.GetValue().GetNumber()) != 0d || curCell.IsValueSet())
						{
							// Numbers are formatted without the cell style, unlike the branch
							// above.
							FormattedValue formattedValue = curCell.GetValue().Format(m_valueFormatter);
							if (!formattedValue.IsOverflow())
								run.Text = formattedValue.GetText();
							else
								run.Text = GetDotsString(iTextWidth, run.Font);
						}
						else
						{
							run.Text = "";
						}
						break;
				}
			}
			return arrResult;
		}

		/// <summary>
		/// Lets the text of the current cell overflow into the next cell.
		/// Returns true when the overflow stops.
		/// </summary>
		internal bool HandleSplicedCells(RenderCell curCell, RenderCell lastCell, RenderCell nextCell, ref float fTextWidth, ref int iColumn, ArrayList arrCells)
		{
			// Checks on the next cell apply only when its column is visible; hidden columns are
			// passed through.
			if (m_sheetLayout.GetColumnWidth(nextCell.GetColumn()) != 0)
			{
				if (nextCell.HasText())
					return true;
				if (nextCell.IsBlocked())
					return true;
				if (nextCell.GetValueKind() != CellValueKind.Blank && nextCell.GetTextRuns() != null)
					return true;
			}

			double dblWidth = curCell.GetCoveredWidth(m_sheetLayout);
			// The negated comparison also stops when fTextWidth is NaN.
			if (!(fTextWidth >= dblWidth))
				return true;

			bool bOverflow = false;
			// Overflow goes on when both styles share a back colour or both are null; otherwise
			// the text must exceed the covered width by at least 1, e.g. 101 over 100 continues
			// but 100.5 stops.
			if (curCell.GetStyle() != null && nextCell.GetStyle() != null
				&& curCell.GetStyle().GetBackColor() == nextCell.GetStyle().GetBackColor())
			{
				bOverflow = true;
			}
			else if (curCell.GetStyle() == null && nextCell.GetStyle() == null)
			{
				bOverflow = true;
			}
			else if (fTextWidth >= dblWidth + 1d)
			{
				bOverflow = true;
			}

			if (!bOverflow)
				return true;

			nextCell.SetLeftBorder(null);
			lastCell.SetRightBorder(null);
			// A hidden column adds no span, but iColumn still advances past it.
			if (m_sheetLayout.GetColumnWidth(nextCell.GetColumn()) != 0)
				curCell.SetColumnSpan(curCell.GetColumnSpan() + 1);
			iColumn = iColumn + 1;
			return false;
		}

		/// <summary>
		/// Splits the text into the part that fits the width and the rest.
		/// </summary>
		internal void SplitText(int iWidth, string strText, int iTextWidth, FontImpl font, out string strFirstPart, out string strRestPart, out int iRestWidth)
		{
			// Defaults return the whole text with no rest.
			strFirstPart = strText;
			strRestPart = null;
			iRestWidth = 0;
			// A text within 2 units of the width is kept whole.
			if (Math.Abs(iTextWidth - iWidth) <= 2)
				return;

			// Estimates the cut from the average width, e.g. 20 characters over 200 units with
			// width 95 give 9 characters.
			double dblCharWidth = (double)iTextWidth / (double)strText.Length;
			int iLength = (int)(iWidth / dblCharWidth);
			if (strText.Length < iLength || iLength < 0)
				return;

			strFirstPart = strText.Substring(0, iLength);
			int iFirstWidth = TextMeasurer.GetTextWidth(strFirstPart, font, 1d, 0);
			// One refinement follows: if the measured prefix is off by more than 2, the length
			// shifts by the width gap in characters, e.g. 70 measured against 95 gives 9 + 2.5, so
			// 11.
			if (Math.Abs(iFirstWidth - iWidth) > 2)
			{
				double dblDelta = (iWidth - iFirstWidth) / dblCharWidth;
				if (Math.Abs(dblDelta) > 0.5 && (int)(iLength + dblDelta) != iLength)
				{
					// When the shift would shrink the estimate to half or less, the length is
					// recomputed from the prefix's measured average width instead.
					if (iLength + dblDelta <= iLength / 2f)
					{
						dblCharWidth = (double)iFirstWidth / (double)strFirstPart.Length;
						iLength = (int)(iWidth / dblCharWidth);
					}
					else
					{
						iLength = (int)(iLength + dblDelta);
						if (iLength > strText.Length)
						{
							strFirstPart = strText;
							return;
						}
					}
					strFirstPart = strText.Substring(0, iLength);
				}
			}

			// The rest is measured only when the cut falls inside the text.
			if (iLength < strText.Length)
			{
				strRestPart = strText.Substring(iLength, strText.Length - iLength);
				iRestWidth = TextMeasurer.GetTextWidth(strRestPart, font, 1d, 0);
			}
		}

		/// <summary>
		/// Lets the text of a right aligned cell overflow into the empty cells on its left.
		/// </summary>
		private void SpreadToLeft(ArrayList arrCells, RenderCell cell)
		{
			RenderCell lastCell = cell;
			if (arrCells.Count == 0)
				return;
			// Formula and error values never spread left.
			if (cell.GetValue() != null)
			{
				if (cell.GetValue().GetKind() == ValueRecordKind.Formula)
					return;
				if (cell.GetValue().GetKind() == ValueRecordKind.Error)
					return;
			}

			int iOverflowWidth = cell.GetTextWidth() - cell.GetWidth(m_sheetLayout);
			if (iOverflowWidth <= 0)
				return;

			int iSpan = 1;
			// Starts at Count - 2 because the cell itself was added last; stops at a neighbour
			// with text runs or one inside a merged range.
			for (int i = arrCells.Count - 2; i >= 0 && iOverflowWidth > 0; i--)
			{
				RenderCell prevCell = (RenderCell)arrCells[i];
				if (prevCell.GetTextRuns() != null || GetCell(cell.GetRow(), prevCell.GetColumn()) >= 0)
					break;
				// Each absorbed column reduces the overflow, e.g. an overflow of 30 with
				// neighbours 20 wide takes two of them and gives a span of 3.
				iOverflowWidth -= m_sheetLayout.GetColumnWidth(prevCell.GetColumn());
				cell.OverflowIndex = -1;
				iSpan++;
				prevCell.SetRightBorder(null);
				lastCell.SetLeftBorder(null);
				lastCell = prevCell;
			}
			// With no neighbour absorbed, the span is reset to 1.
			cell.SetColumnSpan(iSpan);
		}
	}
}
