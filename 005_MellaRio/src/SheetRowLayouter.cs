using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRowLayouter : SheetRenderBase
{
	/// <summary>
	/// Finds the merged area holding the cell that has at least one visible column and row
	/// </summary>
	/// <param name="row">Row index</param>
	/// <param name="column">Column index</param>
	/// <returns>First row shifted by 20 bits plus first column, or -1 when there is none</returns>
	private long FindVisibleMergedArea(int row, int column)
	{
		if (mergedAreas == null || mergedAreas.Count <= 0)
			return -1L;

		for (int index = mergedAreas.Count - 1; index >= 0; index--)
		{
			MergedArea area = (MergedArea)mergedAreas[index];
			if (area.FirstRow > row || area.LastRow < row || area.FirstColumn > column || area.LastColumn < column)
				continue;

			for (int areaColumn = area.FirstColumn; areaColumn <= area.LastColumn; areaColumn++)
			{
				if (sheetMetrics.GetColumnWidth(areaColumn) <= 0)
					continue;

				for (int areaRow = area.FirstRow; areaRow <= area.LastRow; areaRow++)
				{
					if (sheetMetrics.GetRowHeight(areaRow) > 0)
						return ((long)area.FirstRow << 20) + area.FirstColumn;
				}
			}
		}
		return -1L;
	}

	/// <summary>
	/// Builds the fill text shown when a value does not fit into the cell
	/// </summary>
	/// <param name="width">Available width</param>
	/// <param name="font">Font of the text</param>
	/// <returns></returns>
	private static string BuildFillText(int width, CellFont font)
	{
		string text = "";
		if (font == null)
			return text;

		int unitWidth = (int)(TextMeasurer.MeasureWidth(RecordTableEnumerator.GetString("", 14), font, 1d) / 10d);
		int count = (width - 2) / unitWidth;
		for (int i = 0; i < count; i++)
		{
			text += RecordTableEnumerator.GetString("", 14);
		}
		return text;
	}

	/// <summary>
	/// Formats a number so that it fits into the given width
	/// </summary>
	/// <param name="width">Available width</param>
	/// <param name="value">Number to show</param>
	/// <param name="font">Font of the text</param>
	/// <returns></returns>
	private static string FitNumberText(int width, double value, CellFont font)
	{
		string text = "";
		if (font == null)
			return value.ToString();

		int digitWidth = (int)(TextMeasurer.MeasureWidth(RecordTableEnumerator.GetString("", 9), font, 1d) / 6d);
		int digits = (width - 2) / digitWidth;
		if (value >= 0d)
			digits = Math.Min(digits, 11);
		else
			digits = Math.Min(digits, 12);

		if (width <= digitWidth)
			return "";
		if (digits < 1)
			return RecordTableEnumerator.GetString("", 9);
		if (value == 0d)
			return RecordTableEnumerator.GetString("", 9);

		if (Math.Abs(value) > 1e+11)
		{
			text = NumberTextFormatter.FormatExponent(value, digits);
		}
		else
		{
			string exponentText = NumberTextFormatter.FormatExponent(value, digits);
			string decimalText = NumberTextFormatter.FormatDecimal(value, digits);
			double exponentValue = double.Parse(exponentText, NumberFormatInfo.InvariantInfo);
			double decimalValue = double.Parse(decimalText, NumberFormatInfo.InvariantInfo);

			//Take the text that is closer to the original value
			if (Math.Abs(Math.Abs(exponentValue) - Math.Abs(value)) < Math.Abs(Math.Abs(decimalValue) - Math.Abs(value)))
				text = exponentText;
			else
				text = decimalText;
		}

		if (text.IndexOf('E') > 0)
			return NumberTextFormatter.FitExponent(digits, text, digitWidth, '#');
		return NumberTextFormatter.FitDecimal(digits, text, digitWidth, '#');
	}

	/// <summary>
	/// Collects the cells of a row and sets their overflow and display text
	/// </summary>
	/// <param name="row">Row index</param>
	/// <param name="rowOffset"></param>
	/// <param name="firstColumn">Index of first column</param>
	/// <param name="columnOffset"></param>
	/// <param name="lastColumn">Index of last column</param>
	/// <returns></returns>
	private ArrayList BuildRowCells(int row, int rowOffset, int firstColumn, int columnOffset, int lastColumn)
	{
		ArrayList cells = new ArrayList();
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			//Hidden columns are skipped unless a visible merged area covers them
			if (sheetMetrics.GetColumnWidth(column) == 0 && FindVisibleMergedArea(row, column) < 0L)
				continue;

			LayoutCell cell = GetCell(row, column, rowOffset, firstColumn, columnOffset, lastColumn);
			if (cell.IsCoveredByMerge())
			{
				column = cell.GetMergedArea().LastColumn;
				continue;
			}

			cells.Add(cell);

			if (cell.GetEffectiveAlignment() == CellHorizontalAlign.Left)
			{
				if (column <= lastColumn && cell.GetStyle().GetHorizontalAlignment() != CellHorizontalAlign.Fill)
				{
					float textWidth = cell.GetTextWidth() / 96f * 72f;
					LayoutCell next = GetCell(row, column + 1, rowOffset, firstColumn, columnOffset, lastColumn);
					LayoutCell previous = cell;

					//Text runs over the empty cells on its right
					if (!cell.GetStyle().IsWrapText() && cell.GetValueType() == CellValueType.Text && !cell.GetStyle().IsShrinkToFit())
					{
						while (!ExtendOverflowRight(cell, previous, next, ref textWidth, ref column, cells) && column < maxColumn)
						{
							next = GetCell(row, column + 1, rowOffset, firstColumn, columnOffset, lastColumn);
						}
					}
				}
			}
			else if (cell.GetEffectiveAlignment() == CellHorizontalAlign.Center)
			{
				//Centre across the following cells of the selection
				if (cell.CanCenterAcross())
				{
					LayoutCell last = cell;
					while (column <= lastColumn)
					{
						column++;
						LayoutCell next = GetCell(row, column, rowOffset, firstColumn, columnOffset, lastColumn);
						if (next.HasValue() || next.GetStyle() == null
							|| next.GetStyle().GetSelectionAlignment() != CellHorizontalAlign.CenterAcrossSelection)
						{
							column--;
							break;
						}

						cell.SetSpan(cell.GetSpan() + 1);
						last.SetRightBorder(null);
						next.SetLeftBorder(null);
						last = next;
					}
				}
			}
			else if (cell.GetEffectiveAlignment() == CellHorizontalAlign.Right)
			{
				//Text runs over the empty cells on its left
				if (cell.HasValue() && !cell.IsMerged() && !cell.GetStyle().IsWrapText()
					&& cell.GetValueType() == CellValueType.Text && !cell.GetStyle().IsShrinkToFit())
				{
					ExtendOverflowLeft(cells, cell);
				}
			}

			ArrayList runs = cell.GetTextRuns();
			if (runs == null || runs.Count == 0)
				continue;

			TextRun run = (TextRun)runs[0];
			if (cell.GetValue() == null)
				continue;

			int availableWidth = cell.GetCellWidth(sheetMetrics)
				- (int)(TextMeasurer.MeasureWidth(cell.GetStyle().GetIndentText(), defaultStyle.GetFont(), 1d) * 1.3333);
			((DisplayFormatOptions)formatContext.GetOptions()).SetMaxWidth((double)(availableWidth - 2));
			((DisplayFormatOptions)formatContext.GetOptions()).SetNumberFormat(cell.GetValue().GetNumberFormat());

			switch (cell.GetValueType())
			{
				case CellValueType.Number:
				case CellValueType.DateTime:
				case CellValueType.FormulaNumber:
					if (cell.GetValueType() == CellValueType.FormulaNumber
						&& Math.Abs(cell.GetValue().GetNumber()) == 0d && !cell.ShowZeroValue())
					{
						run.Text = "";
						break;
					}

					FormattedValue styledValue = cell.GetValue().Format(formatContext, cell.GetStyle());
					if (!styledValue.IsTooWide())
					{
						run.Text = styledValue.GetText();
					}
					else
					{
						CellStyle style = cell.GetStyle();
						if (style != null && style.GetRotation() == 90)
							run.Text = cell.GetValue().GetRawText();
						else
							run.Text = BuildFillText(availableWidth, run.Font);
					}
					break;
				case CellValueType.Formula:
					if (Math.Abs(cell.GetValue().GetNumber()) == 0d && !cell.ShowZeroValue())
					{
						run.Text = "";
						break;
					}

					FormattedValue plainValue = cell.GetValue().Format(formatContext);
					if (!plainValue.IsTooWide())
						run.Text = plainValue.GetText();
					else
						run.Text = BuildFillText(availableWidth, run.Font);
					break;
				case CellValueType.Blank:
				case CellValueType.Text:
				default:
					break;
			}
		}
		return cells;
	}

	/// <summary>
	/// Lets the text of a cell run into the next cell
	/// </summary>
	/// <param name="cell">Cell whose text overflows</param>
	/// <param name="previous">Cell left of the next cell</param>
	/// <param name="next">Next cell</param>
	/// <param name="textWidth">Width of the text</param>
	/// <param name="column">Present column, moved on when the text overflows</param>
	/// <param name="cells">Cells of the row</param>
	/// <returns>True when the overflow stops</returns>
	internal bool ExtendOverflowRight(LayoutCell cell, LayoutCell previous, LayoutCell next, ref float textWidth, ref int column, ArrayList cells)
	{
		if (sheetMetrics.GetColumnWidth(next.GetColumn()) != 0)
		{
			if (next.HasValue())
				return true;
			if (next.IsMerged())
				return true;
			if (next.GetValueType() != CellValueType.Blank && next.GetTextRuns() != null)
				return true;
		}

		double cellWidth = cell.GetAvailableWidth(sheetMetrics);
		if (!(textWidth >= cellWidth))
			return true;

		bool overflow = false;
		if (cell.GetStyle() != null && next.GetStyle() != null && cell.GetStyle().GetBackground() == next.GetStyle().GetBackground())
			overflow = true;
		else if (cell.GetStyle() == null && next.GetStyle() == null)
			overflow = true;
		else if (textWidth >= cellWidth + 1d)
			overflow = true;

		if (!overflow)
			return true;

		next.SetLeftBorder(null);
		previous.SetRightBorder(null);
		if (sheetMetrics.GetColumnWidth(next.GetColumn()) != 0)
			cell.SetSpan(cell.GetSpan() + 1);

		column = column + 1;
		return false;
	}

	/// <summary>
	/// Splits a text at the position that fits into the given width
	/// </summary>
	/// <param name="maxWidth">Available width</param>
	/// <param name="text">Text to split</param>
	/// <param name="textWidth">Width of the whole text</param>
	/// <param name="font">Font of the text</param>
	/// <param name="head">Part that fits</param>
	/// <param name="tail">Remaining part, null when there is none</param>
	/// <param name="tailWidth">Width of the remaining part</param>
	internal void SplitTextToWidth(int maxWidth, string text, int textWidth, CellFont font, out string head, out string tail, out int tailWidth)
	{
		head = text;
		tail = null;
		tailWidth = 0;
		if (Math.Abs(textWidth - maxWidth) <= 2)
			return;

		double charWidth = (double)textWidth / (double)text.Length;
		int length = (int)(maxWidth / charWidth);
		if (text.Length < length)
			return;
		if (length < 0)
			return;

		head = text.Substring(0, length);
		int headWidth = TextMeasurer.MeasureWidth(head, font, 1d, 0);
		if (Math.Abs(headWidth - maxWidth) > 2)
		{
			//Correct the split position once by the measured width
			double correction = (maxWidth - headWidth) / charWidth;
			if (Math.Abs(correction) > 0.5 && (int)(length + correction) != length)
			{
				if (!(length + correction <= length / 2f))
				{
					length = (int)(length + correction);
					if (length > text.Length)
					{
						head = text;
						return;
					}
				}
				else
				{
					charWidth = (double)headWidth / (double)head.Length;
					length = (int)(maxWidth / charWidth);
				}
				head = text.Substring(0, length);
			}
		}

		if (length < text.Length)
		{
			tail = text.Substring(length, text.Length - length);
			tailWidth = TextMeasurer.MeasureWidth(tail, font, 1d, 0);
		}
	}

	/// <summary>
	/// Lets the text of a right aligned cell run into the empty cells on its left
	/// </summary>
	/// <param name="cells">Cells of the row, the cell is the last one</param>
	/// <param name="cell">Cell whose text overflows</param>
	private void ExtendOverflowLeft(ArrayList cells, LayoutCell cell)
	{
		LayoutCell last = cell;
		if (cells.Count == 0)
			return;

		if (cell.GetValue() != null)
		{
			if (cell.GetValue().GetValueKind() == ValueKind.Numeric)
				return;
			if (cell.GetValue().GetValueKind() == ValueKind.Date)
				return;
		}

		int overflow = cell.GetTextWidth() - cell.GetCellWidth(sheetMetrics);
		if (overflow <= 0)
			return;

		int span = 1;
		for (int index = cells.Count - 2; index >= 0 && overflow > 0; index--)
		{
			LayoutCell previous = (LayoutCell)cells[index];
			if (previous != null && (previous.GetTextRuns() != null || FindVisibleMergedArea(cell.GetRow(), previous.GetColumn()) >= 0L))
				break;

			overflow -= sheetMetrics.GetColumnWidth(previous.GetColumn());
			cell.OverflowStart = -1;
			span++;
			previous.SetRightBorder(null);
			last.SetLeftBorder(null);
			last = previous;
		}
		cell.SetSpan(span);
	}
}
