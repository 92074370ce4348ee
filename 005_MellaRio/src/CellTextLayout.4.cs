/*
 * Builds one ReportCell for a grid position so the cell can be drawn on a page. BuildCursor reads
 * the source cell from Measurer and checks it against the merged segments and Book regions. It
 * then layers the resolved style, any conditional format, the format colour and the condition
 * rules, in that order, and picks a horizontal alignment state. Last, it gathers text runs and
 * sums their measured widths into the cell's level. It also records page coordinates for active
 * cells in CellText, which is shared with the rest of the partial class.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTextLayout : DrawableBase
{
    /// <summary>
    /// Returns a ReportCell for (row, column); firstRow..lastRow and firstColumn..lastColumn bound
    /// the visible range. The only early return before the text runs are gathered is for a cell
    /// covered by a segment whose drawing belongs to another cell. That returned cell is marked
    /// dirty and gets no style or runs.
    /// </summary>
    private ReportCell BuildCursor(int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        ReportCell cell = new ReportCell(row, column);
        Cell4 source = Measurer.GetCell(row, column);
        if (source != null)
        {
            if (source.HasFormula2())
            {
                // Marks a cell whose source reports HasFormula2. It also keeps the single-run font
                // step at the end from running, since that step requires a row index of -1.
                cell.SetRowIndex(1);
            }
            // The cell is locked only when the source's type tag is Formula or ArrayFormula.
            cell.SetIsLocked(source.GetTypeTag() == CellKind5.Formula || source.GetTypeTag() == CellKind5.ArrayFormula);
            cell.SetWorkbook(source.GetKind());
        }
        cell.SetIsVisible(Book.IsDisplayed());
        cell.SetSheet(source);
        // ColumnOffset starts from GetLastRow(). The column loop below may then advance it past
        // collapsed zero-width columns.
        cell.SetColumnOffset(cell.GetLastRow());

        // Only cells whose source is among ActiveCells get a label and an entry in CellText.
        if (ActiveCells != null && ActiveCells.ContainsValue(source))
        {
            cell.SetLabel(string.Concat(new object[]
            {
                RecordTableEnumerator.b("", 10),
                Book.GetName(),
                RecordTableEnumerator.b("", 10),
                row,
                RecordTableEnumerator.b("", 10),
                column
            }));
            if (cell.GetLabel() != null && cell.GetLabel().Length > 0)
            {
                int pageIndex = FindPageIndex(Rows, cell);
                // Converts the margin from centimetres to points at 72 per inch. For example, 2.54
                // cm gives 72 points.
                float leftMargin = (float)(CurrentRange.LeftMarginCm / 2.5399999618530273 * 72d);
                float topMargin = (float)(CurrentRange.TopMarginCm / 2.5399999618530273 * 72d);
                // The entry is keyed by the source cell and holds the page index, an x position
                // relative to that page's printable area, and a y position. Y is taken from
                // PageDimensions[1] minus the offset, so it counts from the opposite edge of the
                // page.
                CellText[cell.GetSheet()] = string.Concat(new object[]
                {
                    pageIndex,
                    RecordTableEnumerator.b("", 10),
                    leftMargin + Writer.OffsetX - ((PageLayout)Rows[pageIndex]).PrintableArea.X,
                    RecordTableEnumerator.b("", 10),
                    (float)(PageDimensions[1] - (Writer.OffsetY + topMargin - ((PageLayout)Rows[pageIndex]).PrintableArea.Y))
                });
            }
        }

        if (Segments != null)
        {
            foreach (CellRange2 segment in Segments)
            {
                // Skips segments that don't contain the cell; only the first containing segment is
                // used, because of the break below.
                if (row < segment.FirstRow || row > segment.LastRow || column < segment.FirstColumn || column > segment.LastColumn)
                {
                    continue;
                }
                cell.SetLayout(segment);
                cell.SetIsSelected(true);
                // A covered cell that is neither the segment's first row/column nor the first
                // visible row/column is dirty and returned at once. Example: segment rows 4-6,
                // cols 3-5, firstRow 2, firstColumn 1. Cell (5,3) has row 5 ≠ 4 and ≠ 2, so it
                // returns dirty. Cell (2,3) in a segment starting at row 1 is not dirty, because
                // row 2 is the first visible row.
                if ((row != segment.FirstRow && row != firstRow) || (column != segment.FirstColumn && column != firstColumn))
                {
                    cell.SetIsDirty(true);
                    return cell;
                }
                if (row != segment.FirstRow || column != segment.FirstColumn)
                {
                    Cell4 origin = Measurer.GetCell(segment.FirstRow, segment.FirstColumn);
                    // When this is not the segment's origin but shows the same text as the origin,
                    // its AttachedTag is cleared.
                    if (cell.GetSheet() != null && origin != null && cell.GetSheet().Text().Equals(origin.Text()))
                    {
                        cell.GetSheet().AttachedTag = "";
                    }
                }
                // A segment reaching outside the visible rows is clipped against StartColumn and
                // MaxRow; otherwise it is clipped to the visible range passed in.
                if (segment.FirstRow > lastRow || segment.FirstRow < firstRow || segment.LastRow > lastRow || segment.LastRow < firstRow)
                {
                    int clippedFirst = Math.Max(StartColumn, segment.FirstRow);
                    int clippedLast = Math.Min(MaxRow, segment.LastRow);
                    cell.SetLayout(CellFilter.ClipRange(Measurer, clippedFirst, segment.FirstColumn, clippedLast, segment.LastColumn, segment));
                }
                else
                {
                    cell.SetLayout(CellFilter.ClipRange(Measurer, firstRow, firstColumn, lastRow, lastColumn, segment));
                }
                cell.SetColumnStep(0);
                // Counts columns from this one to the segment end with nonzero character width.
                // Example: widths 10, 0, 8 over columns 3-5 give a ColumnStep of 2.
                for (int index = column; index <= segment.LastColumn; index++)
                {
                    if (Measurer.GetColumnWidthChars(index) != 0)
                    {
                        cell.SetColumnStep(cell.GetColumnStep() + 1);
                    }
                    else if (Measurer.Styles().GetItem(index).IsCollapsed() && cell.GetColumnOffset() == index)
                    {
                        cell.SetColumnOffset(cell.GetColumnOffset() + 1);
                    }
                }
                cell.SetRowStep(0);
                // RowStep counts the indices from row to LastRow for which GetColumnPixelWidth is
                // nonzero.
                for (int index = row; index <= segment.LastRow; index++)
                {
                    if (Measurer.GetColumnPixelWidth(index) != 0)
                    {
                        cell.SetRowStep(cell.GetRowStep() + 1);
                    }
                }
                break;
            }
        }

        for (int index = 0; index < Book.GetRegions().Count; index++)
        {
            CellBounds area = Book.GetRegions().GetItem(index).GetBounds();
            // The first region whose bounds contain the position becomes the cell's selection.
            if (row >= area.Left && row <= area.Right && column >= area.Top && column <= area.Bottom)
            {
                cell.SetSelection(Book.GetRegions().GetItem(index));
                break;
            }
        }

        if (cell.GetFormula() == null)
        {
            // Resolves a base style only if none is set yet; all later style steps read it through
            // GetFormula().
            cell.SetFormula(CellFilter.ResolveStyle(Measurer, source, row, column, Font, bounds));
        }

        if (Book.GetConditionalFormats() != null && Book.GetConditionalFormats().Count > 0)
        {
            try
            {
                CellStyle2 conditional = Book.GetConditionalFormats().GetStyle(row, column);
                if (conditional != null)
                {
                    // The base style is copied into a new CellStyle2 first, so the conditional
                    // state is written onto the copy rather than onto the object ResolveStyle
                    // returned.
                    CellStyle2 merged = new CellStyle2(Context.GetStyleContext());
                    merged.CopyFrom(cell.GetFormula());
                    cell.SetFormula(merged);
                    FormulaMerger.CopyArrayState(cell.GetFormula(), conditional, Context.GetStyleContext().GetDefault());
                }
            }
            catch
            {
            }
        }

        if (source != null)
        {
            FormatResult formatted = source.ConvertValueDefault(FormatOptions);
            // A non-empty colour from the default value conversion overrides the font colour of
            // the current style.
            if (!ColorHelper.IsEmpty(formatted.GetColor()))
            {
                cell.GetFormula().GetFont().SetColor(formatted.GetColor());
            }
        }

        if (source != null && Book.ConditionRules != null && Book.ConditionRules.Count > 0)
        {
            // Condition rules run last among the style steps; they replace the style and set the
            // cell's Attributes.
            FormulaResult result = FormulaMerger.ResolveReference(Book, source, cell.GetFormula(), true);
            cell.SetFormula(result.Style);
            cell.Attributes = result.Attributes;
        }

        if (cell.IsSheetReady())
        {
            CellKind6 kind = source.GetKind();
            // Maps the style's horizontal alignment to the state used for drawing. Distributed is
            // drawn as Center, and CenterAcrossSelection is drawn as Center with the cell also
            // marked hidden.
            switch (cell.GetFormula().GetHorizontalAlignment())
            {
                case LineStyle3.Center:
                case LineStyle3.Distributed:
                    cell.SetState(LineStyle3.Center);
                    break;
                case LineStyle3.CenterAcrossSelection:
                    cell.SetState(LineStyle3.Center);
                    cell.SetIsHidden(true);
                    break;
                case LineStyle3.Fill:
                    break;
                case LineStyle3.General:
                    switch (kind)
                    {
                        case CellKind6.DateTime:
                            cell.SetState(LineStyle3.Right);
                            break;
                        case CellKind6.Number:
                            // Number format index 49 forces left alignment. Other numbers get a
                            // formatted run whose isText flag decides between left and right.
                            if (cell.GetFormula().GetNumberFormatIndex() == 49)
                            {
                                cell.SetState(LineStyle3.Left);
                            }
                            else
                            {
                                bool isText = false;
                                cell.SetColumnInfo(CellFilter.FormatNumberRun(source.ToDouble(), Measurer.GetColumnWidthChars(source.GetColumn()), cell.GetFormula(), cell.GetFormula().GetFont(), out isText));
                                cell.SetState(isText ? LineStyle3.Left : LineStyle3.Right);
                            }
                            break;
                        case CellKind6.String:
                            // General-aligned strings go right only when their text contains
                            // right-to-left characters.
                            if (source == null || !Validator2.ContainsRightToLeft(source.Text()))
                            {
                                cell.SetState(LineStyle3.Left);
                            }
                            else
                            {
                                cell.SetState(LineStyle3.Right);
                            }
                            break;
                        default:
                            cell.SetState(LineStyle3.Center);
                            break;
                    }
                    break;
                case LineStyle3.Justify:
                    cell.SetState(LineStyle3.Justify);
                    break;
                case LineStyle3.Left:
                    if (cell.GetFormula().GetIndentLevel() != 0)
                    {
                        cell.SetName(RecordTableEnumerator.b("", 10));
                        // The indent is measured at scaleFactors[1] and scaled by 72/96 for the
                        // zoom factor. The same indent measured at scale 1 and truncated to int is
                        // added to Level.
                        cell.SetZoomFactor(72f * (float)CellFilter.MeasureIndent(cell.GetFormula().GetIndentLevel(), Font.GetFont(), scaleFactors[1]) / 96f);
                        cell.SetLevel(cell.GetLevel() + (int)CellFilter.MeasureIndent(cell.GetFormula().GetIndentLevel(), Font.GetFont(), 1d));
                    }
                    cell.SetState(LineStyle3.Left);
                    break;
                case LineStyle3.Right:
                    if (cell.GetFormula().GetIndentLevel() != 0)
                    {
                        cell.SetName(RecordTableEnumerator.b("", 10));
                        cell.SetZoomFactor(72f * (float)CellFilter.MeasureIndent(cell.GetFormula().GetIndentLevel(), Font.GetFont(), scaleFactors[1]) / 96f);
                        cell.SetLevel(cell.GetLevel() + (int)CellFilter.MeasureIndent(cell.GetFormula().GetIndentLevel(), Font.GetFont(), 1d));
                    }
                    else if (kind == CellKind6.Number)
                    {
                        bool isText = false;
                        cell.SetColumnInfo(CellFilter.FormatNumberRun(source.ToDouble(), Measurer.GetColumnWidthChars(source.GetColumn()), cell.GetFormula(), cell.GetFormula().GetFont(), out isText));
                        cell.SetState(isText ? LineStyle3.Left : LineStyle3.Right);
                    }
                    else if (kind == CellKind6.String)
                    {
                        bool isText = false;
                        cell.SetColumnInfo(CellFilter.FormatTextRun(Measurer.GetColumnWidthChars(source.GetColumn()), cell.GetFormula(), cell.GetFormula().GetFont(), out isText));
                        cell.SetState(isText ? LineStyle3.Left : LineStyle3.Right);
                    }
                    cell.SetState(LineStyle3.Right);
                    break;
            }
        }

        // Begin and End hold the diagonal-down and diagonal-up borders, or null when the style has
        // no border data.
        cell.Begin = cell.GetFormula().GetBorderData() == null ? null : cell.GetFormula().GetBorders().GetBorder(BorderSide.DiagonalDown);
        cell.End = cell.GetFormula().GetBorderData() == null ? null : cell.GetFormula().GetBorders().GetBorder(BorderSide.DiagonalUp);

        // Wrapping is switched off for cells that report IsSheetReady.
        if (cell.GetFormula().IsWrapText() && cell.IsSheetReady())
        {
            cell.GetFormula().SetWrapText(false);
        }

        if (cell.GetSheet() != null)
        {
            // A negative DateTime value is shown as '#' characters filling the column width, as a
            // single run whose text is also stored in Description.
            if (cell.GetSheet().GetKind() == CellKind6.DateTime && cell.GetSheet().ToDouble() < 0d)
            {
                cell.SetItems(new ArrayList());
                TextRun3 fill = new TextRun3();
                fill.Format = cell.GetFormula().GetFont();
                fill.Text = CellFilter.FillText(Measurer.GetColumnWidthChars(cell.GetLastRow()), '#', cell.GetFormula().GetFont());
                cell.GetItems().Add(fill);
                cell.Description = fill.Text;
            }
            else if (cell.GetSheet().Text().Length != 0)
            {
                // Otherwise the source's own formatted runs are used; ApplyRunFormats runs only
                // when there is at least one run.
                cell.SetItems(cell.GetSheet().GetFormattedRuns());
                if (cell.GetItems().Count > 0)
                {
                    ApplyRunFormats(cell);
                }
            }
        }

        // Empty or missing cells end here with no runs, so the steps below never see a null run
        // list.
        if (cell.GetItems() == null)
        {
            return cell;
        }

        // The run built by FormatNumberRun or FormatTextRun is added only for General alignment,
        // or for Right alignment without wrapping. It goes first when the state is Left and last
        // otherwise.
        if (cell.GetColumnInfo() != null && cell.GetFormula() != null
            && (cell.GetFormula().GetHorizontalAlignment() == LineStyle3.General
                || (cell.GetFormula().GetHorizontalAlignment() == LineStyle3.Right && !cell.GetFormula().IsWrapText())))
        {
            if (cell.GetState() == LineStyle3.Left)
            {
                cell.GetItems().Insert(0, cell.GetColumnInfo());
            }
            else
            {
                cell.GetItems().Add(cell.GetColumnInfo());
            }
        }

        if (cell.GetRowIndex() == -1 && cell.GetItems().Count == 1)
        {
            // The run's font name is saved before it takes the cell font and resolved colour, then
            // assigned back, so only the name survives from the run's own format.
            TextRun3 single = (TextRun3)cell.GetItems()[0];
            string fontName = single.Format.GetName();
            single.Format.Assign(cell.GetFormula().GetFont());
            single.Format.SetColor(CellFilter.ResolveColor(cell.GetFormula(), cell.GetFormula().GetFont(), source));
            single.Format.Assign(fontName);
        }

        // Each run's measured width is stored in its Index and added to Level, so Level ends as
        // indent plus total text width. Number cells first force every run to the style's font
        // colour.
        foreach (TextRun3 item in cell.GetItems())
        {
            if (cell.GetSheet() != null && cell.GetSheet().GetKind() == CellKind6.Number)
            {
                item.Format.SetColor(cell.GetFormula().GetFont().GetColor());
            }
            if (cell.GetFormula() == null)
            {
                item.Index = CellFilter.MeasureText(item.Text, item.Format, 1d);
            }
            else
            {
                item.Index = CellFilter.MeasureText(item.Text, item.Format, 1d, cell.GetFormula().GetTextRotation());
            }
            cell.SetLevel(cell.GetLevel() + item.Index);
        }
        return cell;
    }

    private void SkipAdjust(ReportCell cell, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
    }
}
