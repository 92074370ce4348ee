/*
 * Lays out one sheet row for rendering and fills in the text each cell will show. ParseRows walks
 * a column range and builds one CellRangeAddress per shown cell, jumping over merged ranges. It
 * lets left-aligned, centre-across-selection and right-aligned text spill into empty neighbours by
 * growing the cell's span and clearing the borders between them. It then writes formatted text
 * into each cell's first run, or a repeated filler string from GetMultRKString when the formatted
 * value overflows. GetLongFilePosition looks up covering records in list, and SplitText and
 * ValueToString fit text to a width using TextMeasurer; all of them read the shared sheet,
 * workbook and context fields.
 */
using System;
using System.Collections;
using System.Globalization;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Base.Spreadsheet.Collections
{
    internal partial class RecordTableEnumerator : IXLSRecordList
    {
        /// <summary>
        /// Scans list from the last record to the first, so later records win. A record qualifies
        /// only if it contains the position and has at least one column of positive width and one
        /// row of positive height. The match is packed as (FirstRow &lt;&lt; 20) + FirstColumn,
        /// e.g. row 3, column 5 gives 3145728 + 5 = 3145733; the two parts stay apart only while
        /// FirstColumn is below 1048576. A null or empty list, or no match, yields -1.
        /// </summary>
        private long GetLongFilePosition(int RowIndex, int ColumnIndex)
        {
            if (list == null || list.Count <= 0)
            {
                return -1;
            }

            for (int RecordIndex = list.Count - 1; RecordIndex >= 0; RecordIndex--)
            {
                // Every entry of list must be a RowRangeRecord; any other type makes this cast
                // throw InvalidCastException.
                RowRangeRecord rowRangeRecord = (RowRangeRecord)list[RecordIndex];
                if (rowRangeRecord.FirstRow > RowIndex || rowRangeRecord.LastRow < RowIndex
                    || rowRangeRecord.FirstColumn > ColumnIndex || rowRangeRecord.LastColumn < ColumnIndex)
                {
                    continue;
                }

                // A record whose columns are all zero width, or whose rows are all zero height,
                // falls through these loops, and the search goes on with earlier records.
                for (int columnIndex = rowRangeRecord.FirstColumn; columnIndex <= rowRangeRecord.LastColumn; columnIndex++)
                {
                    if (sheet.GetColumnWidth(columnIndex) <= 0)
                    {
                        continue;
                    }

                    for (int rowIndex = rowRangeRecord.FirstRow; rowIndex <= rowRangeRecord.LastRow; rowIndex++)
                    {
                        if (sheet.GetRowHeight(rowIndex) > 0)
                        {
                            return ((long)rowRangeRecord.FirstRow << 20) + rowRangeRecord.FirstColumn;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// One tenth of the measured width of the GetString(…, 7) text is taken as one symbol's
        /// width, and that text is repeated (ColumnWidth - 2) / symbolWidth times. For example, a
        /// measured width of 80 gives symbolWidth 8, and ColumnWidth 50 gives 48 / 8 = 6 copies. A
        /// null font, or a width under two symbols, gives an empty string.
        /// </summary>
        private static string GetMultRKString(int ColumnWidth, CellFont Font)
        {
            string result = "";
            if (Font == null)
            {
                return result;
            }
            int symbolWidth = (int)(TextMeasurer.MeasureWidth(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7), Font, 1d) / 10d);
            int symbolCount = (ColumnWidth - 2) / symbolWidth;
            for (int iii = 0; iii < symbolCount; iii++)
            {
                result = result + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7);
            }
            return result;
        }

        private static string ValueToString(int ColumnWidth, double v1, CellFont Font)
        {
            string result = "";
            if (Font == null)
            {
                return v1.ToString();
            }

            // The symbol width is one sixth of the measured GetString(…, 16) text. Non-negative
            // values may use at most 11 digit slots and negative ones 12, e.g. symbolWidth 7 and
            // ColumnWidth 100 give 98 / 7 = 14, capped to 11.
            int symbolWidth = (int)(TextMeasurer.MeasureWidth(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16), Font, 1d) / 6d);
            int digitCount = (ColumnWidth - 2) / symbolWidth;
            if (v1 >= 0d)
            {
                digitCount = Math.Min(digitCount, 11);
            }
            else
            {
                digitCount = Math.Min(digitCount, 12);
            }

            // These early exits run after the cap. A column no wider than one symbol shows
            // nothing, and too few slots or a zero value return the GetString(…, 16) text.
            if (ColumnWidth <= symbolWidth)
            {
                return "";
            }
            if (digitCount < 1)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16);
            }
            if (v1 == 0d)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16);
            }

            // Magnitudes above 1e11 use only the decimal form. Otherwise both forms are parsed
            // back with the invariant culture, and the one whose magnitude is closer to v1 is
            // kept; a tie keeps the rounded text.
            if (Math.Abs(v1) > 1e+11)
            {
                result = NumberTextFormatter.FormatDecimal(v1, digitCount);
            }
            else
            {
                string decimalText = NumberTextFormatter.FormatDecimal(v1, digitCount);
                string roundedText = NumberTextFormatter.FormatRounded(v1, digitCount);
                double decimalValue = double.Parse(decimalText, NumberFormatInfo.InvariantInfo);
                double roundedValue = double.Parse(roundedText, NumberFormatInfo.InvariantInfo);
                if (Math.Abs(Math.Abs(decimalValue) - Math.Abs(v1)) < Math.Abs(Math.Abs(roundedValue) - Math.Abs(v1)))
                {
                    result = decimalText;
                }
                else
                {
                    result = roundedText;
                }
            }

            // Text with no 'E' after its first character is fitted as a plain decimal, otherwise
            // as an exponent form, with '#' as the fill character in both cases.
            if (result.IndexOf('E') <= 0)
            {
                return NumberTextFormatter.FitDecimal(digitCount, result, symbolWidth, '#');
            }
            return NumberTextFormatter.FitExponent(digitCount, result, symbolWidth, '#');
        }

        /// <summary>
        /// Returns the laid-out cells of row rowIndex. Zero-width columns are skipped unless a
        /// record from list covers the position. A merged cell is not added: the index jumps to the
        /// merge's last column, and the loop increment then moves past it.
        /// </summary>
        private ArrayList ParseRows(int rowIndex, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            ArrayList Result = new ArrayList();

            for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
            {
                if (sheet.GetColumnWidth(columnIndex) == 0 && GetLongFilePosition(rowIndex, columnIndex) < 0)
                {
                    continue;
                }

                CellRangeAddress Cells = RowRecordObject(rowIndex, columnIndex, firstRow, firstColumn, lastRow, lastColumn);
                if (Cells.IsMerged())
                {
                    columnIndex = Cells.GetMergedRange().LastColumn;
                    continue;
                }

                Result.Add(Cells);

                // Spills unwrapped, non-shrink string text to the right. The text width is
                // converted from pixels at 96 per inch to points at 72 per inch, e.g. 128 px
                // becomes 96 pt.
                if (Cells.GetHorizontalAlignment() == TextAlignment.Left && columnIndex <= lastColumn
                    && Cells.GetCellFormat().GetHorizontalAlignment() != TextAlignment.Fill)
                {
                    float CurrentWidth = Cells.GetTextWidth() / 96f * 72f;
                    CellRangeAddress NextCells = RowRecordObject(rowIndex, columnIndex + 1, firstRow, firstColumn, lastRow, lastColumn);
                    CellRangeAddress PreviousCells = Cells;
                    if (!Cells.GetCellFormat().IsWrapText() && Cells.GetValueType() == CellValueType.String
                        && !Cells.GetCellFormat().IsShrinkToFit())
                    {
                        bool IsWidthAdjust = ParseMergeCellsRange(Cells, PreviousCells, NextCells, ref CurrentWidth, ref columnIndex, Result);
                        // Each false return has already advanced columnIndex through the ref
                        // parameter, so the outer loop resumes after the absorbed columns.
                        // Spilling stops at maxColumnCount even if the text still overflows.
                        while (!IsWidthAdjust && columnIndex < maxColumnCount)
                        {
                            NextCells = RowRecordObject(rowIndex, columnIndex + 1, firstRow, firstColumn, lastRow, lastColumn);
                            IsWidthAdjust = ParseMergeCellsRange(Cells, PreviousCells, NextCells, ref CurrentWidth, ref columnIndex, Result);
                        }
                    }
                }
                else if (Cells.GetHorizontalAlignment() == TextAlignment.Center)
                {
                    // Absorbs following cells while they are empty and themselves aligned
                    // CenterAcrossSelection, raising the span and dropping the borders between
                    // neighbours. On the first cell that does not match, the index steps back so
                    // that the outer loop still processes that cell.
                    if (Cells.IsCenterAcrossSelection())
                    {
                        CellRangeAddress LeftCells = Cells;
                        while (columnIndex <= lastColumn)
                        {
                            columnIndex++;
                            CellRangeAddress NextCells = RowRecordObject(rowIndex, columnIndex, firstRow, firstColumn, lastRow, lastColumn);
                            if (NextCells.HasValue() || NextCells.GetCellFormat() == null
                                || NextCells.GetCellFormat().GetAlignment() != TextAlignment.CenterAcrossSelection)
                            {
                                columnIndex--;
                                break;
                            }
                            Cells.SetSpan(Cells.GetSpan() + 1);
                            LeftCells.SetRightBorder(null);
                            NextCells.SetLeftBorder(null);
                            LeftCells = NextCells;
                        }
                    }
                }
                else if (Cells.GetHorizontalAlignment() == TextAlignment.Right)
                {
                    // Right-aligned string text that is not wrapped or shrunk spills leftward over
                    // cells already in Result; Cells was just added, so it is the last entry.
                    if (Cells.HasValue() && !Cells.IsOccupied() && !Cells.GetCellFormat().IsWrapText()
                        && Cells.GetValueType() == CellValueType.String && !Cells.GetCellFormat().IsShrinkToFit())
                    {
                        ParseMergeCellsWidth(Result, Cells);
                    }
                }

                // Only cells with at least one run and a value get text, and only the first run's
                // Text is replaced.
                if (Cells.GetRuns() == null || Cells.GetRuns().Count == 0) continue;

                TextRun run = (TextRun)Cells.GetRuns()[0];
                if (Cells.GetValue() == null) continue;

                // The indent width, measured in the workbook's default font, is scaled by 1.3333
                // (about 96/72) and subtracted. For example, a cell width of 100 and an indent
                // measure of 12 give (int)15.9996 = 15, so availableWidth is 85 and the settings
                // get 83. The settings object is shared and overwritten per cell, so it must be
                // set before Format runs.
                int availableWidth = Cells.GetWidth(sheet) - (int)(TextMeasurer.MeasureWidth(Cells.GetCellFormat().GetIndentText(), workbook.GetDefaultFont(), 1d) * 1.3333);
                ((FormatSettings)context.GetSettings()).SetAvailableWidth(availableWidth - 2);
                ((FormatSettings)context.GetSettings()).SetNumberFormat(Cells.GetValue().GetNumberFormat());

                switch (Cells.GetValueType())
                {
                    case CellValueType.Boolean:
                    case CellValueType.Error:
                    case CellValueType.Formula:
                        {
                            // A formula whose result is zero shows nothing when the cell does not
                            // display zeros. Otherwise Boolean, error and formula values are
                            // formatted with the cell's format. On overflow, text rotated 90
                            // degrees gets the value's unformatted text, and other cells get
                            // filler sized to availableWidth.
                            if (Cells.GetValueType() == CellValueType.Formula && Math.Abs(Cells.GetValue().GetNumber()) == 0d && !Cells.IsDisplayZero())
                            {
                                run.Text = "";
                                break;
                            }
                            FormattedValue formattedValue = Cells.GetValue().Format(context, Cells.GetCellFormat());
                            if (!formattedValue.IsOverflow())
                            {
                                run.Text = formattedValue.GetText();
                            }
                            else
                            {
                                CellFormat format = Cells.GetCellFormat();
                                if (format != null && format.GetRotation() == 90)
                                {
                                    run.Text = Cells.GetValue().GetText();
                                }
                                else
                                {
                                    run.Text = GetMultRKString(availableWidth, run.Font);
                                }
                            }
                            break;
                        }
                    // Numbers follow the same zero rule but are formatted without the cell format.
                    // Value types not listed here leave the run's text unchanged.
                    case CellValueType.Number:
                        {
                            if (Math.Abs(Cells.GetValue().GetNumber()) == 0d && !Cells.IsDisplayZero())
                            {
                                run.Text = "";
                                break;
                            }
                            FormattedValue formattedValue = Cells.GetValue().Format(context);
                            if (!formattedValue.IsOverflow())
                            {
                                run.Text = formattedValue.GetText();
                            }
                            else
                            {
                                run.Text = GetMultRKString(availableWidth, run.Font);
                            }
                            break;
                        }
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns true to stop spilling and false after absorbing NextCells. A visible next column
        /// stops the spill if it has a value, is occupied, or is non-blank with runs. A zero-width
        /// next column skips those checks and advances the index without growing the span.
        /// </summary>
        internal bool ParseMergeCellsRange(CellRangeAddress Cells, CellRangeAddress PreviousCells, CellRangeAddress NextCells, ref float CurrentWidth, ref int columnIndex, ArrayList Result)
        {
            if (sheet.GetColumnWidth(NextCells.GetColumnIndex()) != 0)
            {
                if (NextCells.HasValue() || NextCells.IsOccupied())
                {
                    return true;
                }
                if (NextCells.GetValueType() != CellValueType.Blank && NextCells.GetRuns() != null)
                {
                    return true;
                }
            }

            double cellWidth = Cells.GetPointWidth(sheet);
            // The negated comparison also stops the spill when cellWidth is NaN; otherwise the
            // spill stops once the text fits, i.e. CurrentWidth is below the cell's point width.
            if (!(CurrentWidth >= cellWidth))
            {
                return true;
            }

            bool overflow = false;
            // Spilling continues when both formats share a background colour, when both formats
            // are null, or when the text is at least 1 pt wider than the cell; e.g. 96 pt of text
            // over a 64 pt cell continues whenever the colours match.
            if (Cells.GetCellFormat() != null && NextCells.GetCellFormat() != null
                && Cells.GetCellFormat().GetBackgroundColor() == NextCells.GetCellFormat().GetBackgroundColor())
            {
                overflow = true;
            }
            else if (Cells.GetCellFormat() == null && NextCells.GetCellFormat() == null)
            {
                overflow = true;
            }
            else if (CurrentWidth >= cellWidth + 1d)
            {
                overflow = true;
            }

            if (!overflow)
            {
                return true;
            }

            // Clearing the shared borders lets the spilled text read as one continuous run across
            // the cells.
            NextCells.SetLeftBorder(null);
            PreviousCells.SetRightBorder(null);
            if (sheet.GetColumnWidth(NextCells.GetColumnIndex()) != 0)
            {
                Cells.SetSpan(Cells.GetSpan() + 1);
            }
            columnIndex = columnIndex + 1;
            PreviousCells = NextCells;
            return false;
        }

        /// <summary>
        /// Cuts text at a character count estimated to fill maxWidth. If textWidth is already
        /// within 2 of maxWidth, the whole text is kept with no remainder. For example, 20
        /// characters measuring 200 give charWidth 10, so maxWidth 95 gives length 9.
        /// </summary>
        internal void SplitText(int maxWidth, string text, int textWidth, CellFont font, out string firstPart, out string remainder, out int remainderWidth)
        {
            firstPart = text;
            remainder = null;
            remainderWidth = 0;
            if (Math.Abs(textWidth - maxWidth) <= 2)
            {
                return;
            }

            double charWidth = (double)textWidth / (double)text.Length;
            int length = (int)(maxWidth / charWidth);
            // A negative length, or one longer than the text, keeps the whole text with no
            // remainder.
            if (text.Length < length || length < 0)
            {
                return;
            }

            firstPart = text.Substring(0, length);
            int firstWidth = TextMeasurer.MeasureWidth(firstPart, font, 1d, 0);
            // A first part that misses maxWidth by more than 2 is corrected by the miss in average
            // characters. For example, if the 9 characters measure 80, the correction is (95 - 80)
            // / 10 = 1.5, and length becomes (int)10.5 = 10. If the corrected length would fall to
            // half or less, length is instead recomputed from the first part's own average width.
            if (Math.Abs(firstWidth - maxWidth) > 2)
            {
                double correction = (maxWidth - firstWidth) / charWidth;
                if (Math.Abs(correction) > 0.5 && (int)(length + correction) != length)
                {
                    if (length + correction <= length / 2f)
                    {
                        charWidth = (double)firstWidth / (double)firstPart.Length;
                        length = (int)(maxWidth / charWidth);
                    }
                    else
                    {
                        length = (int)(length + correction);
                        if (length > text.Length)
                        {
                            firstPart = text;
                            return;
                        }
                    }
                    firstPart = text.Substring(0, length);
                }
            }

            // The remainder is measured only when characters are left over, so callers get a null
            // remainder and a width of 0 otherwise.
            if (length < text.Length)
            {
                remainder = text.Substring(length, text.Length - length);
                remainderWidth = TextMeasurer.MeasureWidth(remainder, font, 1d, 0);
            }
        }

        /// <summary>
        /// Grows a right-aligned cell's span leftward until the overflow is covered. Number and
        /// DateTime values never spill, and nothing happens when Result is empty or the text fits.
        /// For example, text of 150 in a cell of 80 leaves 70; a 50-wide previous column leaves 20
        /// and span 2, and a second 50-wide column leaves -30 and span 3, which ends the loop.
        /// </summary>
        private void ParseMergeCellsWidth(ArrayList Result, CellRangeAddress Cells)
        {
            CellRangeAddress RightCells = Cells;
            if (Result.Count == 0)
                return;
            if (Cells.GetValue() != null)
            {
                if (Cells.GetValue().GetKind() == ValueKind.Number)
                    return;
                if (Cells.GetValue().GetKind() == ValueKind.DateTime)
                    return;
            }

            int overflowWidth = Cells.GetTextWidth() - Cells.GetWidth(sheet);
            if (overflowWidth <= 0)
                return;

            int span = 1;
            // Starts one before the last entry, because the last entry is Cells itself.
            for (int startRow = Result.Count - 2; startRow >= 0 && overflowWidth > 0; startRow--)
            {
                CellRangeAddress Addr = (CellRangeAddress)Result[startRow];
                // Stops at the first earlier cell that has runs or is covered by a record from
                // list, so the spill never overwrites such content.
                if (Addr != null && (Addr.GetRuns() != null || GetLongFilePosition(Cells.GetRowIndex(), Addr.GetColumnIndex()) >= 0))
                {
                    break;
                }

                overflowWidth -= sheet.GetColumnWidth(Addr.GetColumnIndex());
                Cells.SpanDirection = -1;
                span++;
                Addr.SetRightBorder(null);
                RightCells.SetLeftBorder(null);
                RightCells = Addr;
            }
            Cells.SetSpan(span);
        }
    }
}
