/*
 * BuildCell turns one worksheet cell into a CellRenderInfo that holds everything needed to draw
 * it. It reads the cell record from m_cells and may register a bookmark target on a page. It
 * applies the first merged range containing the cell, which can hide the cell and end the method
 * early. It then resolves a base style, overlays any conditional style, chooses a horizontal
 * alignment and builds and measures the text runs. The steps depend on each other in order: the
 * style must exist before the conditional overlay, the alignment logic and the run formatting, and
 * the runs must be final before their widths are added up.
 */
using System;
using System.Collections;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class WorksheetRenderer : WorksheetRendererBase
    {
        /// <summary>
        /// Builds the render info for the cell at (row, col), where firstRow..lastRow and
        /// firstCol..lastCol are the block of cells being rendered. A null record still yields an
        /// info with a style, unless a merged range hides the cell.
        /// </summary>
        private CellRenderInfo BuildCell(int row, int col, int firstRow, int firstCol, int lastRow, int lastCol)
        {
            CellRenderInfo info = new CellRenderInfo(row, col);
            CellRecord record = m_cells.GetRecord(row, col);

            if (record != null)
            {
                // Any record that has a formula gets value kind 1. IsFormula is set only for the
                // Formula and ArrayFormula record types.
                if (record.HasFormula())
                    info.SetValueKind(1);
                info.SetIsFormula(record.GetRecordType() == CellRecordType.Formula || record.GetRecordType() == CellRecordType.ArrayFormula);
                info.SetValueType(record.GetValueType());
            }
            info.SetOptions(m_worksheet.GetOptions());
            info.SetRecord(record);

            // Bookmark target of the cell
            if (m_bookmarkedRecords != null && m_bookmarkedRecords.ContainsValue(record))
            {
                // The bookmark name joins the worksheet name, the row and the column.
                info.SetBookmarkName(string.Concat("", m_worksheet.GetName(), "", row, "", col));
                if (info.GetBookmarkName() != null && info.GetBookmarkName().Length > 0)
                {
                    int pageIndex = GetPageIndex(m_pages, info);
                    // Converts page margins from centimetres to points by dividing by 2.54 and
                    // multiplying by 72, so a 2.54 cm margin becomes 72 points.
                    float leftMargin = (float)(m_pageSetup.LeftMargin / 2.5399999618530273 * 72d);
                    float topMargin = (float)(m_pageSetup.TopMargin / 2.5399999618530273 * 72d);
                    // The stored target is the page index, the x position relative to the page
                    // origin, and a y value subtracted from the page height m_pageSize[1], so y is
                    // measured from the bottom edge of the page.
                    m_bookmarkTargets[info.GetRecord()] = string.Concat(pageIndex, "",
                        leftMargin + m_drawOffset.OffsetX - ((PageInfo)m_pages[pageIndex]).Origin.X, "",
                        (float)(m_pageSize[1] - (m_drawOffset.OffsetY + topMargin - ((PageInfo)m_pages[pageIndex]).Origin.Y)));
                }
            }

            // Merged ranges
            if (m_mergedRanges != null)
            {
                // Only the first merged range that contains the cell is used, because of the break
                // at the end of the loop.
                foreach (MergedRange range in m_mergedRanges)
                {
                    if (row < range.FirstRow || row > range.LastRow || col < range.FirstColumn || col > range.LastColumn)
                        continue;

                    info.SetMergedRange(range);
                    info.SetIsMerged(true);

                    // A cell inside a merge is hidden unless it is on the merge's first row or the
                    // render block's first row, and on the merge's first column or the block's
                    // first column. For example, in B2:D4 rendered from row 1, cell C2 is hidden.
                    // If the block starts at row 3, cell B3 is drawn and carries the merge. Hidden
                    // cells return here without a style.
                    if ((row != range.FirstRow && row != firstRow) || (col != range.FirstColumn && col != firstCol))
                    {
                        info.SetHidden(true);
                        return info;
                    }

                    // When the merge extends past the rendered rows, the bounds are clipped to
                    // m_firstRow..m_lastRow. Otherwise the block limits passed in are used.
                    if (range.FirstRow > lastRow || range.FirstRow < firstRow || range.LastRow > lastRow || range.LastRow < firstRow)
                    {
                        int top = Math.Max(m_firstRow, range.FirstRow);
                        int bottom = Math.Min(m_lastRow, range.LastRow);
                        info.SetBounds(RenderHelper.GetMergedBounds(m_cells, top, range.FirstColumn, bottom, range.LastColumn, range));
                    }
                    else
                    {
                        info.SetBounds(RenderHelper.GetMergedBounds(m_cells, firstRow, firstCol, lastRow, lastCol, range));
                    }

                    // Spans count only visible columns and rows, meaning those with non-zero width
                    // or height, from this cell to the end of the merge. For example, col 2 to
                    // LastColumn 4 with column 3 at zero width gives a column span of 2.
                    info.SetColumnSpan(0);
                    for (int c = col; c <= range.LastColumn; c++)
                    {
                        if (m_cells.GetColumnWidth(c) != 0)
                            info.SetColumnSpan(info.GetColumnSpan() + 1);
                    }

                    info.SetRowSpan(0);
                    for (int r = row; r <= range.LastRow; r++)
                    {
                        if (m_cells.GetRowHeight(r) != 0)
                            info.SetRowSpan(info.GetRowSpan() + 1);
                    }
                    break;
                }
            }

            // The first styled region whose range contains the cell is attached to the info.
            for (int i = 0; i < m_worksheet.GetStyledRegions().Count; i++)
            {
                CellRange region = m_worksheet.GetStyledRegions().GetItem(i).GetRange();
                if (row < region.FirstRow || row > region.LastRow || col < region.FirstColumn || col > region.LastColumn)
                    continue;
                info.SetStyledRegion(m_worksheet.GetStyledRegions().GetItem(i));
                break;
            }

            // A base style is resolved only when none is set yet. It falls back to m_defaultStyle
            // and uses m_styleCache.
            if (info.GetStyle() == null)
                info.SetStyle(RenderHelper.ResolveStyle(m_cells, record, row, col, m_defaultStyle, m_styleCache));

            if (m_worksheet.GetConditionalStyles() != null && m_worksheet.GetConditionalStyles().Count > 0)
            {
                try
                {
                    // A matching conditional style is applied to a fresh copy of the current
                    // style, so the object that was resolved earlier is not modified. Any
                    // exception from the lookup or the application is swallowed, and rendering
                    // continues with whatever style info holds at that point.
                    CellStyle conditionalStyle = m_worksheet.GetConditionalStyles().GetStyle(row, col);
                    if (conditionalStyle != null)
                    {
                        CellStyle style = new CellStyle(m_book.GetWorkbook());
                        style.CopyFrom(info.GetStyle());
                        info.SetStyle(style);
                        ConditionalFormatHelper.ApplyStyle(info.GetStyle(), conditionalStyle, m_book.GetWorkbook().GetPalette());
                    }
                }
                catch
                {
                }
            }

            if (record != null)
            {
                // A colour produced by the value's number format replaces the font colour of the
                // cell's style.
                FormattedValue formatted = record.GetFormattedValue(m_formatProvider);
                if (!ColorHelper.IsEmpty(formatted.GetColor()))
                    info.GetStyle().GetFont().SetColor(formatted.GetColor());
            }

            if (record != null && m_worksheet.ConditionalFormats != null && m_worksheet.ConditionalFormats.Count > 0)
            {
                // Conditional format evaluation supplies the icon run and data bar that are used
                // later when the runs are laid out.
                ConditionalFormatResult result = ConditionalFormatHelper.Evaluate(m_worksheet, record, info.GetStyle(), true);
                info.SetIconRun(result.IconRun);
                info.DataBar = result.DataBar;
            }

            // Horizontal alignment
            if (info.HasText())
            {
                CellValueType valueType = record.GetValueType();
                // Explicit alignments map directly: Distributed renders as Center, and Center
                // Across Selection renders as Center with its flag set. General alignment depends
                // on the value type: booleans are centred, dates go right, strings go left or
                // right by text direction, and errors and other types are centred.
                switch (info.GetStyle().GetHorizontalAlignment())
                {
                    case HorizontalAlignment.Center:
                    case HorizontalAlignment.Distributed:
                        info.SetAlignment(HorizontalAlignment.Center);
                        break;
                    case HorizontalAlignment.CenterAcrossSelection:
                        info.SetAlignment(HorizontalAlignment.Center);
                        info.SetCenterAcrossSelection(true);
                        break;
                    case HorizontalAlignment.Fill:
                        break;
                    case HorizontalAlignment.General:
                        switch (valueType)
                        {
                            case CellValueType.Boolean:
                                info.SetAlignment(HorizontalAlignment.Center);
                                break;
                            case CellValueType.DateTime:
                                info.SetAlignment(HorizontalAlignment.Right);
                                break;
                            case CellValueType.Number:
                                // A number with format index 49 goes left. Any other number is
                                // laid out into runs that fit the column width, and it goes left
                                // only if the number overflows that width.
                                if (info.GetStyle().GetNumberFormatIndex() == 49)
                                {
                                    info.SetAlignment(HorizontalAlignment.Left);
                                }
                                else
                                {
                                    bool overflow = false;
                                    info.SetTextRuns(RenderHelper.BuildNumberRuns(record.GetNumber(), m_cells.GetColumnWidth(record.GetColumn()), info.GetStyle(), info.GetStyle().GetFont(), out overflow));
                                    if (overflow)
                                        info.SetAlignment(HorizontalAlignment.Left);
                                    else
                                        info.SetAlignment(HorizontalAlignment.Right);
                                }
                                break;
                            case CellValueType.String:
                                if (record != null && TextDirectionHelper.IsRightToLeft(record.GetText()))
                                    info.SetAlignment(HorizontalAlignment.Right);
                                else
                                    info.SetAlignment(HorizontalAlignment.Left);
                                break;
                            case CellValueType.Error:
                            case CellValueType.Formula:
                            default:
                                info.SetAlignment(HorizontalAlignment.Center);
                                break;
                        }
                        break;
                    case HorizontalAlignment.Justify:
                        info.SetAlignment(HorizontalAlignment.Justify);
                        break;
                    case HorizontalAlignment.Left:
                        // An indent becomes an offset in points by converting a pixel measurement
                        // at 96 DPI (×72/96) with the vertical scale factor. For example, 96 px
                        // becomes 72 pt. The text width instead grows by the unscaled indent
                        // measurement.
                        if (info.GetStyle().GetIndent() != 0)
                        {
                            info.SetIndentText("");
                            info.SetIndentOffset(72f * (float)RenderHelper.MeasureIndent(info.GetStyle().GetIndent(), m_defaultStyle.GetFont(), m_scaleFactors[1]) / 96f);
                            info.SetTextWidth(info.GetTextWidth() + (int)RenderHelper.MeasureIndent(info.GetStyle().GetIndent(), m_defaultStyle.GetFont(), 1d));
                        }
                        info.SetAlignment(HorizontalAlignment.Left);
                        break;
                    case HorizontalAlignment.Right:
                        if (info.GetStyle().GetIndent() != 0)
                        {
                            info.SetIndentText("");
                            info.SetIndentOffset(72f * (float)RenderHelper.MeasureIndent(info.GetStyle().GetIndent(), m_defaultStyle.GetFont(), m_scaleFactors[1]) / 96f);
                            info.SetTextWidth(info.GetTextWidth() + (int)RenderHelper.MeasureIndent(info.GetStyle().GetIndent(), m_defaultStyle.GetFont(), 1d));
                        }
                        else if (valueType == CellValueType.Number)
                        {
                            bool overflow = false;
                            info.SetTextRuns(RenderHelper.BuildNumberRuns(record.GetNumber(), m_cells.GetColumnWidth(record.GetColumn()), info.GetStyle(), info.GetStyle().GetFont(), out overflow));
                            if (overflow)
                                info.SetAlignment(HorizontalAlignment.Left);
                            else
                                info.SetAlignment(HorizontalAlignment.Right);
                        }
                        else if (valueType == CellValueType.String)
                        {
                            bool fits = false;
                            info.SetTextRuns(RenderHelper.BuildTextRuns(m_cells.GetColumnWidth(record.GetColumn()), info.GetStyle(), info.GetStyle().GetFont(), out fits));
                            if (fits)
                                info.SetAlignment(HorizontalAlignment.Left);
                            else
                                info.SetAlignment(HorizontalAlignment.Right);
                        }
                        info.SetAlignment(HorizontalAlignment.Right);
                        break;
                }
            }

            // Both diagonal borders stay null when the style has no border data.
            info.DiagonalDownBorder = info.GetStyle().GetBorderData() == null ? null : info.GetStyle().GetBorders().GetItem(BorderIndex.DiagonalDown);
            info.DiagonalUpBorder = info.GetStyle().GetBorderData() == null ? null : info.GetStyle().GetBorders().GetItem(BorderIndex.DiagonalUp);

            if (info.GetStyle().IsWrapText() && info.HasText())
                info.GetStyle().SetWrapText(false);

            if (info.GetRecord() != null)
            {
                // Negative dates are shown as a row of '#'
                if (info.GetRecord().GetValueType() == CellValueType.DateTime && info.GetRecord().GetNumber() < 0d)
                {
                    // A negative date is replaced by a single run of '#' characters that fills the
                    // column width, and that text also becomes DisplayText.
                    info.SetTextRuns(new ArrayList());
                    TextRun run = new TextRun();
                    run.Font = info.GetStyle().GetFont();
                    run.Text = RenderHelper.FillWithChar(m_cells.GetColumnWidth(info.GetColumn()), '#', info.GetStyle().GetFont());
                    info.GetTextRuns().Add(run);
                    info.DisplayText = run.Text;
                }
                else if (info.GetRecord().GetText().Length != 0)
                {
                    // Otherwise non-empty text takes the record's rich-text runs, and
                    // PrepareTextRuns runs only when there is at least one run.
                    info.SetTextRuns(info.GetRecord().GetRichTextRuns());
                    if (info.GetTextRuns().Count > 0)
                        PrepareTextRuns(info);
                }
            }

            // Cells without runs skip icon placement and width measurement.
            if (info.GetTextRuns() == null)
                return info;

            // The conditional-format icon is placed only for General alignment or for unwrapped
            // Right alignment. It goes before the text when the cell is left-aligned and after it
            // otherwise.
            if (info.GetIconRun() != null && info.GetStyle() != null
                && (info.GetStyle().GetHorizontalAlignment() == HorizontalAlignment.General
                    || (info.GetStyle().GetHorizontalAlignment() == HorizontalAlignment.Right && !info.GetStyle().IsWrapText())))
            {
                if (info.GetAlignment() == HorizontalAlignment.Left)
                    info.GetTextRuns().Insert(0, info.GetIconRun());
                else
                    info.GetTextRuns().Add(info.GetIconRun());
            }

            // A single run with no run index takes the style's font and the computed cell font
            // colour, but it keeps its own font name.
            if (info.GetRunIndex() == -1 && info.GetTextRuns().Count == 1)
            {
                TextRun run = (TextRun)info.GetTextRuns()[0];
                string name = run.Font.GetName();
                run.Font.CopyFrom(info.GetStyle().GetFont());
                run.Font.SetColor(RenderHelper.GetFontColor(info.GetStyle(), info.GetStyle().GetFont(), record));
                run.Font.SetName(name);
            }

            // Number cells force each run to the style's font colour. Each run's width is measured
            // at scale 1 and added to the text width, on top of any indent width added earlier.
            foreach (TextRun run in info.GetTextRuns())
            {
                if (info.GetRecord() != null && info.GetRecord().GetValueType() == CellValueType.Number)
                    run.Font.SetColor(info.GetStyle().GetFont().GetColor());
                run.Width = RenderHelper.MeasureText(run.Text, run.Font, 1d);
                info.SetTextWidth(info.GetTextWidth() + run.Width);
            }

            return info;
        }
    }
}
