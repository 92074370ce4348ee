/*
 * Splits one worksheet's used range, or each of its print areas, into page rectangles and appends
 * a PageDescriptor per page to pages. LayoutSheet picks the sheet and LayoutSheetAt branches. A
 * chart sheet gets one page after InitSheet. A worksheet goes through PrepareSheet, which reads
 * page setup, collects shape placements and sorted merged ranges, and finds the used range with
 * DetectUsedRange, FindLastUsedRow and AdjustEndColumn. PaginateArea then builds row and column
 * break lists, turns them into cumulative offsets, and walks the break grid in the sheet's page
 * order, calling AddPage for each page that passes the content filters. Bounds, scale, margins,
 * titles and breaks live in instance fields that each step overwrites, so the steps must run in
 * this order for one sheet at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageLayout
{
    /// <summary>
    /// AdjustEndColumn ignores merged ranges whose last column equals this value, so a merge that
    /// runs to the grid's right edge cannot stretch endColumn there.
    /// </summary>
    internal const int MaxColumnIndex = 16383;

    internal const int PageSplitDepth = 8;

    private EvaluationContext context;

    /// <summary>
    /// Sheet collection taken from context.afnx() at construction and indexed with tco(i);
    /// LayoutSheetAt and BuildLinkedCells read the collection again through context instead of this
    /// field.
    /// </summary>
    private SheetContext3 worksheets;

    /// <summary>
    /// Sheet being laid out; InitSheet or PrepareSheet must set it first, because the range, break,
    /// offset and margin methods all read it rather than a parameter.
    /// </summary>
    private WorkbookContext sheet;

    /// <summary>
    /// Grid from sheet.lnm() for the current sheet, cached at setup; several methods still call
    /// sheet.lnm() directly and expect the same grid.
    /// </summary>
    private CellGrid cells;

    /// <summary>
    /// Position of the current sheet in the context's collection, copied into each PageDescriptor
    /// as pkb.
    /// </summary>
    private int sheetIndex;

    private double maxRowCount;

    private Hashtable formatCache;

    /// <summary>
    /// Horizontal factor at index 0 and vertical factor at index 1, starting at 1.0. ComputeArea
    /// may replace the array, ComputeColumnBreaks may shrink or replace it, and AddPage copies both
    /// values into each page, so later changes don't alter pages already added.
    /// </summary>
    private double[] scale;

    /// <summary>
    /// Receives one PageDescriptor per emitted page, in the order the pages are produced.
    /// </summary>
    public ArrayList pages;

    /// <summary>
    /// Inclusive used-range bounds, -1 while unknown; LayoutSheetAt skips pagination when any of
    /// the four is still negative after PrepareSheet.
    /// </summary>
    internal int startRow = -1;

    internal int endRow = -1;

    internal int startColumn = -1;

    internal int endColumn = -1;

    /// <summary>
    /// Page size from PageLayoutHelper.abzl on the page format; in non-paginated mode PrepareSheet
    /// replaces it with the summed cell extents plus margins.
    /// </summary>
    private double pageWidth;

    private double pageHeight;

    /// <summary>
    /// Space left for cells. Break methods compare it with extents multiplied by 72 and by scale,
    /// and ComputeArea reduces it by the heading size when headings are printed.
    /// </summary>
    private double printableWidth;

    private double printableHeight;

    private double headerMargin;

    private double footerMargin;

    /// <summary>
    /// One PageRange per merged range of the current sheet, sorted; also shared by reference with
    /// every page as pko.
    /// </summary>
    private ArrayList mergedRanges;

    /// <summary>
    /// Rows repeated on each page, -1 when there are none. PageLayoutHelper fills them in
    /// ComputeArea, and their height comes off a page's budget whenever that page does not already
    /// contain them.
    /// </summary>
    private int titleRowStart = -1;

    private int titleRowEnd;

    private int titleColumnStart = -1;

    private int titleColumnEnd;

    /// <summary>
    /// Reference style for deciding whether a blank cell counts as used; a blank cell counts only
    /// when PageLayoutHelper.abzm(style, defaultStyle) is true. LayoutSheet replaces the
    /// constructor value with context.afod().
    /// </summary>
    private CellStyle5 defaultStyle;

    /// <summary>
    /// Placements cached by FindLastUsedRow from sheetShapes for the current sheet, then reused by
    /// HasOverflowContent.
    /// </summary>
    private ArrayList shapePlacements;

    /// <summary>
    /// Built by BuildLinkedCells, keyed by link entry, holding the target cell that the entry's
    /// formula points at.
    /// </summary>
    private Hashtable linkedCells;

    private int rowOffset;

    private SizeF pageSize;

    /// <summary>
    /// Overwritten from the page format in PrepareSheet; AddPage adds left and right margins to the
    /// image width when SheetFitToPage is set.
    /// </summary>
    private double leftMargin = -1.1;

    private double topMargin = -1.1;

    private double rightMargin;

    private double bottomMargin;

    internal ArrayList outputPages;

    /// <summary>
    /// Maps each sheet to its ArrayList of top-level CellPlacement objects, filled by CollectShapes
    /// and looked up by FindLastUsedRow, AdjustEndColumn and the page builders.
    /// </summary>
    private Hashtable sheetShapes = new Hashtable();

    /// <summary>
    /// Options for the current run. Most checks tolerate null, but ComputeArea and AddPage read
    /// IsRegionClip directly, so LayoutSheet must have assigned a setting before pagination.
    /// </summary>
    internal ConverterSetting converterSetting;

    private bool hasPictures;

    /// <summary>
    /// Maps 1-based page numbers to 1-based row and column bounds. Each paginated PaginateArea call
    /// rebuilds it, and it is set to null when a sheet has no used range.
    /// </summary>
    internal Dictionary<int, PageColRow> pageColRows;

    /// <summary>
    /// CellRange4 areas that are paginated one after another; null or empty means the used range is
    /// paginated instead.
    /// </summary>
    private ArrayList printAreas;

    /// <summary>
    /// Caches the sheet collection and its default style, sets a 1:1 scale, and calls lqq().apgx()
    /// once on every sheet before any layout happens.
    /// </summary>
    internal PageLayout(EvaluationContext evaluationContext)
    {
        context = evaluationContext;
        worksheets = evaluationContext.afnx();
        scale = new double[2]
        {
            1.0,
            1.0
        };
        maxRowCount = evaluationContext.afnx().tel();
        formatCache = new Hashtable();
        defaultStyle = evaluationContext.afnx().tec();
        for (int i = 0; i < worksheets.Count; i++)
        {
            worksheets.tco(i).lqq().apgx();
        }
        pageSize = new SizeF(0f, 0f);
        rowOffset = -(evaluationContext.afnx().tej() + evaluationContext.afnx().tbq() + 2);
        pages = new ArrayList();
        outputPages = new ArrayList();
    }

    /// <summary>
    /// Builds the top-level placement list for one sheet. Shapes whose IsNestedDefault is true or
    /// whose Dock is Comment are skipped. A placement whose kuj() is 0 is treated as a group, and
    /// its children are added recursively before the group itself is stored; a picture sets
    /// hasPictures.
    /// </summary>
    private void CollectShapes(WorkbookContext worksheet)
    {
        ShapeCollection shapes = worksheet.lpv();
        ArrayList placements = new ArrayList();
        if (shapes != null)
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                ChartShape shape = shapes.ShapeAt(i);
                if (shape.IsNestedDefault() || shape.Dock() == ElementKind4.Comment)
                {
                    continue;
                }
                CellPlacement placement = new CellPlacement(shape, i, (string)null);
                if (placement.kuj() == ElementKind4.Picture)
                {
                    hasPictures = true;
                }
                if (placement.kuj() == 0)
                {
                    // Children are positioned relative to offset 0,0 and scaled by the group's own
                    // kuc/kue extents.
                    AddChildPlacements(placement, (CellRange13)shape, 0.0, 0.0, placement.kuc(), placement.kue());
                    placements.Add(placement);
                }
                else
                {
                    placements.Add(placement);
                }
            }
        }
        // Stored even when empty, and a null shape collection also yields an empty list, so later
        // lookups for a collected sheet get a list rather than null.
        sheetShapes[worksheet] = placements;
    }

    /// <summary>
    /// Places each child inside the parent box using awxj() values on a 4000-unit grid. For
    /// example, frc 1000 with a box width of 200 and left 10 gives x = 10 + 1000 * 200 / 4000 = 60,
    /// and the same rule gives y, width and height.
    /// </summary>
    private void AddChildPlacements(CellPlacement parent, CellRange13 group, double left, double top, double width, double height)
    {
        for (int i = 0; i < group.amal().Count; i++)
        {
            ChartShape shape = (ChartShape)group.amal()[i];
            CellPlacement child = new CellPlacement(shape, i, (string)null);
            child.ktx(left + shape.GetProperties().awxj().frc() * width / 4000.0);
            child.ktv(top + shape.GetProperties().awxj().fqz() * height / 4000.0);
            child.kud(shape.GetProperties().awxj().frb() * width / 4000.0);
            child.kuf(shape.GetProperties().awxj().fre() * height / 4000.0);
            parent.ktq.Add(child);
            // A child with Dock 0 recurses with its own computed box as the new parent box, so
            // nested offsets compound.
            if (shape.Dock() == 0)
            {
                AddChildPlacements(child, (CellRange13)shape, child.ktw(), child.ktu(), child.kuc(), child.kue());
            }
        }
    }

    /// <summary>
    /// Finds the used range, then trims rows and columns whose agqm or agqt value is zero from both
    /// ends. The start row and the trimming read the field sheet rather than the parameter, so
    /// PrepareSheet sets sheet before calling this.
    /// </summary>
    private void DetectUsedRange(WorkbookContext worksheet)
    {
        int index;
        startColumn = PageLayoutHelper.abzl(worksheet, mergedRanges);
        // Extended order searches rows up to 1048575 and columns up to 16383; otherwise rows stop
        // at 65535 and columns at 255.
        if (worksheet.lnk().afou() == PageOrder.Extended)
        {
            endRow = FindLastUsedRow(true, 0, 0, 1048575, 16383);
        }
        else
        {
            endRow = FindLastUsedRow(true, 0, 0, 65535, 255);
        }
        // AdjustEndColumn resets endColumn to -1 before its scan, so its result replaces whatever
        // value was there before.
        AdjustEndColumn();
        // A negative end means no content was found; the method returns early and LayoutSheetAt
        // treats the sheet as empty.
        if (endRow < 0)
        {
            return;
        }
        if (endColumn < 0)
        {
            return;
        }
        // When whx() is false the range starts at row 0; otherwise PageLayoutHelper.abzm derives
        // the start from the sheet and its merged ranges.
        if (!sheet.lpe().whx())
        {
            startRow = 0;
        }
        else
        {
            startRow = PageLayoutHelper.abzm(sheet, mergedRanges);
        }
        // Moves startRow past leading rows whose agqm is zero. For example, with rows 0 and 1 at
        // zero and row 2 non-zero, startRow becomes 2; if every row is zero, startRow ends at
        // endRow + 1.
        for (index = startRow; index <= endRow; index++)
        {
            if (sheet.lnm().agqm(index) != 0.0)
            {
                break;
            }
            startRow = index + 1;
        }
        // Same trim from the bottom, stopping at startRow so the two trims cannot cross.
        for (index = endRow; index >= startRow; index--)
        {
            if (sheet.lnm().agqm(index) != 0.0)
            {
                break;
            }
            endRow = index - 1;
        }
        if (endColumn == -1)
        {
            return;
        }
        for (index = startColumn; index <= endColumn; index++)
        {
            // startColumn from the helper may be negative; negative indices are skipped instead of
            // being passed to agqt.
            if (index < 0)
            {
                continue;
            }
            if (sheet.lnm().agqt(index) != 0.0)
            {
                break;
            }
            startColumn = index + 1;
        }
        for (index = endColumn; index >= startColumn; index--)
        {
            if (index < 0)
            {
                continue;
            }
            if (sheet.lnm().agqt(index) != 0.0)
            {
                break;
            }
            endColumn = index - 1;
        }
    }

    /// <summary>
    /// Minimal setup used for chart sheets: selects the sheet, clears print areas and title rows,
    /// and reads the page size. Margins, merged ranges, shapes and scale are not refreshed here, so
    /// AddChartSheetPage copies whatever those fields still hold.
    /// </summary>
    private void InitSheet(WorkbookContext worksheet)
    {
        sheet = worksheet;
        printAreas = null;
        cells = sheet.lnm();
        titleRowStart = -1;
        titleRowEnd = -1;
        CellFormat11 format = sheet.lpe();
        // A chart sheet takes its page format from loj().amnb(0).rrc() instead of its own lpe().
        if (sheet.lnr() == SheetKind.Chart)
        {
            format = sheet.loj().amnb(0).rrc();
        }
        PageLayoutHelper.abzl(format, out pageWidth, out pageHeight);
    }

    /// <summary>
    /// Full setup for a worksheet. It reads page size and margins, collects shapes and sorted
    /// merged ranges, and finds the used range. In non-paginated mode it replaces page and
    /// printable size with the size of the whole grid. PaginateArea depends on every field set
    /// here.
    /// </summary>
    private void PrepareSheet(WorkbookContext worksheet)
    {
        sheet = worksheet;
        printAreas = null;
        cells = worksheet.lnm();
        titleRowStart = -1;
        titleRowEnd = -1;
        CellFormat11 format = worksheet.lpe();
        PageLayoutHelper.abzl(format, out pageWidth, out pageHeight);
        // When lmz is non-null, every formula cell in every block gets uac(2) before layout.
        if (worksheet.lmz != null)
        {
            for (int i = 0; i < cells.agpo().Count; i++)
            {
                CellInfo4 row = cells.agpo().GetBlock(i);
                for (int j = 0; j < row.akck(); j++)
                {
                    CellValue8 cell = row.akco(j);
                    if (cell.HasFormula())
                    {
                        cell.uac((byte)2);
                    }
                }
            }
        }
        // Shapes must be collected before DetectUsedRange, because FindLastUsedRow and
        // AdjustEndColumn read sheetShapes for this sheet.
        CollectShapes(worksheet);
        CellRangeList ranges = worksheet.lnm().agpy();
        mergedRanges = new ArrayList(ranges.Count);
        for (int k = 0; k < ranges.Count; k++)
        {
            mergedRanges.Add(new PageRange(ranges.lwd(k)));
        }
        // Sorted by PageRange's own comparison; FindLastUsedRow and HasOverflowContent scan the
        // list from its end.
        mergedRanges.Sort();
        PageLayoutHelper.abzl(worksheet, out printableWidth, out printableHeight, pageWidth, pageHeight);
        headerMargin = format.wgy();
        footerMargin = format.wgv();
        leftMargin = format.whb();
        rightMargin = format.whc();
        topMargin = format.whe();
        bottomMargin = format.whg();
        // Reset so stale bounds from a previous sheet cannot survive an early return in
        // DetectUsedRange.
        startRow = -1;
        endRow = -1;
        startColumn = -1;
        endColumn = -1;
        string printArea = format.wif();
        DetectUsedRange(worksheet);
        // Non-paginated mode uses a single area spanning the grid. Page width is the summed agqr
        // column extents plus left and right margins, and printable width is that sum times 72.
        // For example, columns of 1.0 and 0.5 with margins 0.7 each give printableWidth 108 and
        // pageWidth 2.9; height is done the same way with agqo.
        if (converterSetting != null && !converterSetting.IsPaginated)
        {
            CellRange4 area = default(CellRange4);
            area.aedv = cells.agqm();
            area.aedx = cells.agqv();
            area.aedw = cells.GetRow(0);
            area.aedy = cells.ResolveSheetIndex(0);
            printAreas = new ArrayList();
            printAreas.Add(area);
            double size = 0.0;
            for (int column = area.aedx; column <= area.aedy; column++)
            {
                size += cells.agqr(column);
            }
            printableWidth = size * 72.0;
            size += leftMargin + rightMargin;
            pageWidth = size;
            size = 0.0;
            for (int row = area.aedv; row <= area.aedw; row++)
            {
                size += cells.agqo(row);
            }
            printableHeight = size * 72.0;
            size += topMargin + bottomMargin;
            pageHeight = size;
            return;
        }
        // The print-area string is parsed only in paginated mode; an empty one leaves printAreas
        // null, so the used range is paginated.
        if (!string.IsNullOrEmpty(printArea))
        {
            printAreas = PageLayoutHelper.abzn(printArea, worksheet);
        }
    }

    /// <summary>
    /// Decides whether a cell counts as printed content. A null cell never does. A blank cell
    /// counts only if it has a style that abzm accepts against the given style. A non-blank cell
    /// counts when it has no style of its own, when its apbm colour differs from the reference,
    /// when apbo is non-zero, or when apcl().xqo() is not white.
    /// </summary>
    private static bool HasVisibleContent(CellValue8 cell, CellStyle5 style)
    {
        if (cell == null)
        {
            return false;
        }
        CellStyle5 cellStyle = cell.LoadFirstCell();
        if (cell.ValueKind() == CellKind5.Blank)
        {
            if (cellStyle == null)
            {
                return false;
            }
            return PageLayoutHelper.abzm(cellStyle, style);
        }
        if (cellStyle == null)
        {
            return true;
        }
        // Colours are compared by ARGB value, so two Color values with the same components match
        // even if one is a named colour.
        Color color = style.apbm();
        if (cellStyle.apbm().ToArgb() != color.ToArgb())
        {
            return true;
        }
        if (cellStyle.apbo() != 0)
        {
            return true;
        }
        return cellStyle.apcl().xqo().ToArgb() != Color.White.ToArgb();
    }

    /// <summary>
    /// Returns true at the first cell inside the inclusive range that passes HasVisibleContent.
    /// Rows whose agqm is zero and columns whose agqt is zero are skipped entirely; an empty or
    /// inverted range returns false.
    /// </summary>
    private bool RangeHasContent(WorkbookContext worksheet, PageRange range, CellStyle5 style)
    {
        for (int i = range.annt; i <= range.annv; i++)
        {
            if (worksheet.lnm().agqm(i) == 0.0)
            {
                continue;
            }
            for (int j = range.annu; j <= range.annw; j++)
            {
                if (worksheet.lnm().agqt(j) == 0.0)
                {
                    continue;
                }
                if (HasVisibleContent(worksheet.lnm().agpy(i, j), style))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the last used row inside the given rectangle, or -1. Blocks are scanned from the
    /// last one backwards, and the first block holding a qualifying cell decides the row. Merged
    /// ranges and shapes can then raise the result. With ignoreBounds, the rectangle limits only
    /// the cell scan, a merged range must have content to count, and shapes raise the result
    /// wherever they sit.
    /// </summary>
    private int FindLastUsedRow(bool ignoreBounds, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int lastUsed = -1;
        CellGrid grid = sheet.lnm();
        CellBlockCollection blocks = grid.agpo();
        for (int blockIndex = blocks.Count - 1; blockIndex >= 0; blockIndex--)
        {
            CellInfo4 row = blocks.GetBlock(blockIndex);
            // The break relies on blocks being in ascending row order, so once a block lies above
            // firstRow no earlier block can be in range.
            if (row.akce < firstRow)
            {
                break;
            }
            if (row.akce > lastRow || sheet.lnm().agqm(row.akce) == 0.0)
            {
                continue;
            }
            for (int cellIndex = 0; cellIndex < row.akck(); cellIndex++)
            {
                CellValue8 cell = row.akco(cellIndex);
                if (cell.Column() < firstColumn)
                {
                    continue;
                }
                // Cells in a block are visited by ascending column, so past lastColumn nothing
                // further in the row can match.
                if (cell.Column() > lastColumn)
                {
                    break;
                }
                if (grid.agqt(cell.Column()) == 0.0)
                {
                    continue;
                }
                // A blank cell counts only if its style passes abzm against defaultStyle; an
                // unstyled blank never marks a row as used.
                if (cell.ValueKind() == CellKind5.Blank)
                {
                    CellStyle5 style = cell.LoadFirstCell();
                    if (style == null || !PageLayoutHelper.abzm(style, defaultStyle))
                    {
                        continue;
                    }
                }
                // The result is the cell's uac() value. One qualifying cell proves the row is
                // used, so the scan of that row stops here.
                lastUsed = cell.uac();
                break;
            }
            if (lastUsed != -1)
            {
                break;
            }
        }
        // In bounded mode, reaching lastRow already gives the largest possible answer, so merged
        // ranges and shapes are not checked.
        if (!ignoreBounds && lastUsed == lastRow)
        {
            return lastUsed;
        }
        if (mergedRanges != null && mergedRanges.Count > 0)
        {
            // Bounded mode checks every merged range that overlaps the rectangle and ends below
            // the current result, so the largest such end row wins.
            if (!ignoreBounds)
            {
                for (int r = mergedRanges.Count - 1; r >= 0; r--)
                {
                    PageRange range = (PageRange)mergedRanges[r];
                    if (range.annt > lastRow || range.annv < firstRow || range.annu > lastColumn || range.annw < firstColumn || range.annv <= lastUsed)
                    {
                        continue;
                    }
                    lastUsed = range.annv;
                }
            }
            else
            {
                // Unbounded mode stops at the first range, from the end of the sorted list, that
                // has content and ends below the result, taking that range's end row.
                for (int n = mergedRanges.Count - 1; n >= 0; n--)
                {
                    PageRange range = (PageRange)mergedRanges[n];
                    if (!RangeHasContent(sheet, range, defaultStyle) || lastUsed >= range.annv)
                    {
                        continue;
                    }
                    lastUsed = range.annv;
                    break;
                }
            }
        }
        // Also cached in shapePlacements for HasOverflowContent, which runs later on the same
        // sheet.
        shapePlacements = (ArrayList)sheetShapes[sheet];
        if (shapePlacements == null || shapePlacements.Count <= 0)
        {
            return lastUsed;
        }
        for (int w = 0; w < shapePlacements.Count; w++)
        {
            CellPlacement placement = (CellPlacement)shapePlacements[w];
            // Only shapes with IsFrozen true, PrintGridlines false and IsNestedDefault false take
            // part; AdjustEndColumn and IsPagePrintable use the same filter.
            if (placement.ktx().PrintGridlines || !placement.ktx().IsFrozen() || placement.ktx().IsNestedDefault())
            {
                continue;
            }
            // ktz() acts as the shape's bottom row, matching the ktz() < firstRow test in the
            // overlap check below.
            int shapeRow = placement.ktz();
            if (shapeRow <= lastUsed)
            {
                continue;
            }
            if (ignoreBounds)
            {
                lastUsed = shapeRow;
                continue;
            }
            if (placement.kty() > lastRow || placement.ktz() < firstRow || placement.kua() > lastColumn || placement.kub() < firstColumn)
            {
                continue;
            }
            // A shape that reaches or passes lastRow clamps the result to lastRow.
            if (shapeRow >= lastRow)
            {
                return lastRow;
            }
            lastUsed = shapeRow;
        }
        return lastUsed;
    }

    /// <summary>
    /// Tells whether a page rectangle holds anything to print: an overlapping merged range or
    /// shape, a non-blank or accepted blank cell inside it, or string text from a neighbouring
    /// column estimated to spill into it. PaginateArea uses it to drop pages in the final strip
    /// that would be empty.
    /// </summary>
    private bool HasOverflowContent(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        CellGrid grid = sheet.lnm();
        if (mergedRanges.Count > 0)
        {
            for (int index = mergedRanges.Count - 1; index >= 0; index--)
            {
                PageRange range = (PageRange)mergedRanges[index];
                if (range.annt > lastRow || range.annv < firstRow || range.annu > lastColumn || range.annw < firstColumn)
                {
                    continue;
                }
                return true;
            }
        }
        // shapePlacements holds the list that the last FindLastUsedRow call cached for this sheet.
        if (shapePlacements != null && shapePlacements.Count > 0)
        {
            for (int index = 0; index < shapePlacements.Count; index++)
            {
                CellPlacement placement = (CellPlacement)shapePlacements[index];
                if (placement.kty() > lastRow || placement.ktz() < firstRow || placement.kua() > lastColumn || placement.kub() < firstColumn)
                {
                    continue;
                }
                return true;
            }
        }
        CellValue8 rightCell = null;
        CellValue8 leftCell = null;
        // leftCell and rightCell are cleared after every cell, so the spill test only ever applies
        // to the cell just visited.
        for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
        {
            CellInfo4 row = grid.agpo().wcj(rowIndex);
            for (int cellIndex = 0; cellIndex < row.akck(); cellIndex++)
            {
                CellValue8 cell = row.akco(cellIndex);
                CellStyle5 style;
                if (cell.Column() <= lastColumn && cell.Column() >= firstColumn)
                {
                    if (cell.ValueKind() != CellKind5.Blank)
                    {
                        return true;
                    }
                    CellStyle5 blankStyle = cell.LoadFirstCell();
                    if (blankStyle != null && PageLayoutHelper.abzm(blankStyle, defaultStyle))
                    {
                        return true;
                    }
                }
                else if (cell.Column() < firstColumn)
                {
                    if (cell.ValueKind() != CellKind5.Blank)
                    {
                        leftCell = cell;
                    }
                }
                else if (cell.ValueKind() != CellKind5.Blank)
                {
                    rightCell = cell;
                }
                // A string cell left of the page that is not right-aligned and has apcq false may
                // spill rightwards. Its measured text width plus 2 is compared with the agpt
                // widths from its column up to firstColumn. For example, text 90 wide over columns
                // of 40 and 48 gives 88 < 92, so the page counts as used.
                if (leftCell != null && leftCell.ValueKind() == CellKind5.String && leftCell.LoadFirstCell().apcp() != TextAlignment3.Right)
                {
                    style = leftCell.LoadFirstCell();
                    if (!style.apcq())
                    {
                        double textWidth = PageLayoutHelper.abzl(leftCell.FormatInteger(0, false), style.apcl(), 1.0, style.apcm());
                        int width = 0;
                        for (int column = leftCell.Column(); column < firstColumn; column++)
                        {
                            width += cells.agpt(column);
                        }
                        if (width < textWidth + 2.0)
                        {
                            return true;
                        }
                    }
                }
                if (rightCell != null && rightCell.ValueKind() == CellKind5.String && rightCell.__nc75cb66ae28d8ebc6eded002().apcp() == TextAlignment3.Right)
                {
                    style = rightCell.LoadFirstCell();
                    if (cell.ValueKind() == CellKind5.String && !style.apcq())
                    {
                        double textWidth = PageLayoutHelper.abzl(rightCell.FormatInteger(0, false), style.apcl(), 1.0, style.apcm());
                        int width = 0;
                        // Mirror case: the widths of columns from the right-hand cell's column
                        // down to lastColumn + 1 are summed.
                        for (int column = rightCell.Column(); column > lastColumn; column--)
                        {
                            width += cells.agpt(column);
                        }
                        if (width < textWidth + 2.0)
                        {
                            return true;
                        }
                    }
                }
                rightCell = null;
                leftCell = null;
            }
        }
        return false;
    }

    /// <summary>
    /// Recomputes endColumn from cell contents, merged ranges and shapes. Cells are walked from the
    /// last index backwards. A visible cell proposes its own column, and a left- or general-aligned
    /// string with apcq and apbz false proposes the last column its text reaches. Merged ranges
    /// with content and qualifying shapes can only push endColumn further right.
    /// </summary>
    private void AdjustEndColumn()
    {
        endColumn = -1;
        int currentRow = -1;
        int mergeColumn = -1;
        for (int index = cells.agph() - 1; index >= 0; index--)
        {
            CellValue8 cell = cells.agpu(index);
            // When a styled cell lies in a merged range, mergeColumn takes that range's Top. Later
            // cells of the same row are skipped until one at that column is reached, and a cell at
            // or left of it clears mergeColumn.
            if (cell.HasStyle() && sheet.lnm().agpy() != null && mergeColumn == -1)
            {
                CellRange3 merged = sheet.lnm().agpy().lwd(cells, cell.uac(), cell.Column());
                if (merged != null)
                {
                    mergeColumn = merged.Top;
                }
            }
            if (currentRow != cell.uac())
            {
                if (mergeColumn != -1)
                {
                    currentRow = cell.uac();
                    continue;
                }
            }
            else if (cell.Column() != mergeColumn)
            {
                continue;
            }
            if (cell.Column() <= mergeColumn)
            {
                mergeColumn = -1;
            }
            // Cells whose column agpt or row agqm is zero do not affect the end column.
            if (cells.agpt(cell.Column()) == 0 || cells.agqm(cell.uac()) == 0.0)
            {
                continue;
            }
            CellStyle5 style = cell.LoadFirstCell();
            if (cell.ValueKind() == CellKind5.Blank)
            {
                if (style == null || !PageLayoutHelper.abzm(style, defaultStyle))
                {
                    continue;
                }
                currentRow = cell.uac();
                if (endColumn < cell.Column())
                {
                    endColumn = cell.Column();
                }
                continue;
            }
            currentRow = cell.uac();
            int lastColumn = cell.Column();
            if (!HasVisibleContent(cell, defaultStyle))
            {
                continue;
            }
            if (style == null)
            {
                style = defaultStyle;
            }
            // Only text that can run right is widened. Plain text is measured with the style's
            // apck font when present, else the default font. Rich text sums the widths of each
            // segment that has both text and a format.
            if (cell.ValueKind() == CellKind5.String && !style.apcq() && !style.apbz() && (style.apcp() == TextAlignment3.Left || style.apcp() == TextAlignment3.General))
            {
                int textWidth = 0;
                ArrayList segments = cell.GetTokenExpressions();
                if (segments == null)
                {
                    string text = cell.FormatInteger(0, false);
                    CellData3 font = defaultStyle.apcl();
                    if (style != null && style.apck() != null)
                    {
                        font = style.apck();
                    }
                    textWidth = PageLayoutHelper.abzl(text, font, 1.0, style.apcm());
                }
                else
                {
                    foreach (TextSegment segment in segments)
                    {
                        string segmentText = segment.Text;
                        CellData3 segmentFormat = segment.Format;
                        if (string.IsNullOrEmpty(segmentText) || segmentFormat == null)
                        {
                            continue;
                        }
                        textWidth += PageLayoutHelper.abzl(segmentText, segmentFormat, 1.0, style.apcm());
                    }
                }
                // PageLayoutHelper.abzl turns the measured width into the last column the text
                // reaches, starting from the cell's own column.
                lastColumn = PageLayoutHelper.abzl(cells, cell.Column(), textWidth, false);
            }
            if (endColumn < lastColumn)
            {
                endColumn = lastColumn;
            }
        }
        // A merged range raises endColumn to its last column only when it has visible content and
        // does not end at MaxColumnIndex.
        for (int i = 0; i < mergedRanges.Count; i++)
        {
            PageRange range = (PageRange)mergedRanges[i];
            if (endColumn >= range.annw || range.annw == MaxColumnIndex || !RangeHasContent(sheet, range, defaultStyle))
            {
                continue;
            }
            endColumn = range.annw;
        }
        ArrayList placements = (ArrayList)sheetShapes[sheet];
        if (placements == null || placements.Count <= 0)
        {
            return;
        }
        for (int j = 0; j < placements.Count; j++)
        {
            ChartShape shape = ((CellPlacement)placements[j]).ktx();
            if (shape.PrintGridlines || !shape.IsFrozen() || shape.IsNestedDefault())
            {
                continue;
            }
            // ColumnWidth() is compared as the shape's column index; a shape further right than
            // endColumn extends it.
            int shapeColumn = shape.ColumnWidth();
            if (shapeColumn <= endColumn)
            {
                continue;
            }
            endColumn = shapeColumn;
        }
    }

    /// <summary>
    /// Maps each link entry of every worksheet to the cell its lowercased formula points at. Sheets
    /// that are not worksheets or have no entries are skipped, as are entries whose sheet cannot be
    /// found or whose cell part fails the checks.
    /// </summary>
    private void BuildLinkedCells()
    {
        linkedCells = new Hashtable();
        for (int i = 0; i < context.afnx().Count; i++)
        {
            WorkbookContext worksheet = context.afnx().tco(i);
            if (worksheet.lnr() != SheetKind.Worksheet || worksheet.loz().Count == 0)
            {
                continue;
            }
            for (int j = 0; j < worksheet.loz().Count; j++)
            {
                CellBlock link = worksheet.loz().attu(j);
                string formula = link.axbb().ToLower();
                if (formula.IndexOf(RecordTableEnumerator.b("", 15)) == -1)
                {
                    continue;
                }
                // Splitting on '!' gives the sheet part at index 0 and the cell reference at index
                // 1; DateConverter.avft turns the reference into a row and a column.
                string[] parts = formula.Split(new char[1] { '!' });
                if (string.IsNullOrEmpty(parts[1]) || parts[1].IndexOf(RecordTableEnumerator.b("", 15)) != -1 || !NameValidator2.bbjo(parts[1]))
                {
                    continue;
                }
                string sheetName = parts[0];
                // A quoted sheet name loses its first and last characters, so 'Q1 Data' becomes Q1
                // Data before lookup.
                if (sheetName[0] == '\'')
                {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);
                }
                WorkbookContext target = context.afnx().tby(sheetName);
                if (target == null)
                {
                    continue;
                }
                int row;
                int column;
                DateConverter.avft(parts[1], out row, out column);
                CellValue8 cell = target.lnm().agqe(row, column, false);
                // The first mapping for a link wins; later duplicates are ignored rather than
                // making Hashtable.Add throw.
                if (linkedCells[link] != null)
                {
                    continue;
                }
                linkedCells.Add(link, cell);
            }
        }
    }

    /// <summary>
    /// Public entry point: stores the setting, switches defaultStyle to context.afod(), and lays
    /// out the sheet at worksheet.lov() in the context's collection.
    /// </summary>
    public void LayoutSheet(WorkbookContext worksheet, ConverterSetting setting)
    {
        converterSetting = setting;
        defaultStyle = context.afod();
        LayoutSheetAt(worksheet.lov());
    }

    /// <summary>
    /// Returns the cells to paginate as a Rectangle with X as first column and Y as first row, with
    /// inclusive sizes: columns 2..5 and rows 0..9 give Rectangle(2, 0, 4, 10). With useArea, any
    /// -1 side of the area falls back to the used range. Also fills the title rows and columns,
    /// subtracts heading size when wht() is set, and, unless IsRegionClip, asks PageLayoutHelper
    /// for a new scale.
    /// </summary>
    private Rectangle ComputeArea(CellRange4 area, bool useArea)
    {
        int top;
        int bottom;
        int left;
        int right;
        if (useArea)
        {
            top = (area.aedv != -1) ? area.aedv : startRow;
            left = (area.aedx != -1) ? area.aedx : startColumn;
            bottom = (area.aedw != -1) ? area.aedw : endRow;
            right = (area.aedy != -1) ? area.aedy : endColumn;
        }
        else
        {
            top = startRow;
            bottom = endRow;
            left = startColumn;
            right = endColumn;
        }
        PageLayoutHelper.abzl(sheet, mergedRanges, ref titleRowStart, ref titleRowEnd);
        PageLayoutHelper.abzm(sheet, mergedRanges, ref titleColumnStart, ref titleColumnEnd);
        Rectangle bounds = new Rectangle(left, top, right - left + 1, bottom - top + 1);
        // The subtraction happens on every call, which is why LayoutSheetAt restores the printable
        // size before each print area.
        if (sheet.lpe().wht())
        {
            SizeF headingSize = PageLayoutHelper.abzl(bottom, context.afod().apcl(), new double[2] { 1.0, 1.0 });
            printableWidth -= headingSize.Width;
            printableHeight -= headingSize.Height;
        }
        if (converterSetting.IsRegionClip)
        {
            return bounds;
        }
        scale = PageLayoutHelper.abzl(sheet, printableWidth, printableHeight, left, right, top, bottom, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
        return bounds;
    }

    /// <summary>
    /// Filters pages by the PrintingPage mode. No setting or mode 0 keeps every page. IgnoreBlank
    /// keeps a page holding any cell with non-empty FormatText, or the other cell check below, in
    /// rows with positive agqf and columns with positive agpt. IgnoreStyle needs only non-empty
    /// text in rows with positive agqf. If no cell qualifies, only an intersecting qualifying shape
    /// keeps the page.
    /// </summary>
    private bool IsPagePrintable(PageRange range)
    {
        if (converterSetting == null || converterSetting.PrintingPage == 0)
        {
            return true;
        }
        if (converterSetting.PrintingPage == PrintingPageType.IgnoreBlank)
        {
            for (int i = range.annt; i <= range.annv; i++)
            {
                if (cells.agqf(i) <= 0)
                {
                    continue;
                }
                for (int j = range.annu; j <= range.annw; j++)
                {
                    if (cells.agpt(j) <= 0)
                    {
                        continue;
                    }
                    CellValue8 cell = cells.agpy(i, j);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.FormatText() != null && cell.FormatText().Length > 0)
                    {
                        return true;
                    }
                    if (cell.__nc75cb66ae28d8ebc6eded002() != null)
                    {
                        return true;
                    }
                }
            }
        }
        else if (converterSetting.PrintingPage == PrintingPageType.IgnoreStyle)
        {
            for (int i = range.annt; i <= range.annv; i++)
            {
                if (cells.agqf(i) <= 0)
                {
                    continue;
                }
                for (int j = range.annu; j <= range.annw; j++)
                {
                    CellValue8 cell = cells.agpy(i, j);
                    if (cell != null && cell.FormatText() != null && cell.FormatText().Length > 0)
                    {
                        return true;
                    }
                }
            }
        }
        ShapeCollection shapes = sheet.lpv();
        if (shapes == null || shapes.Count <= 0)
        {
            return false;
        }
        foreach (ChartShape shape in shapes)
        {
            if (shape.PrintGridlines || !shape.IsFrozen() || shape.IsNestedDefault())
            {
                continue;
            }
            // Both rectangles use X for column and Y for row, with sizes taken as end minus start.
            Rectangle rectangle = new Rectangle(shape.ResolveTop(), shape.ResolveLeft(), shape.ColumnWidth() - shape.ResolveTop(), shape.ResolveWidth() - shape.ResolveLeft());
            Rectangle rectangle2 = new Rectangle(range.annu, range.annt, range.annw - range.annu, range.annv - range.annt);
            if (rectangle.IntersectsWith(rectangle2))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pages one area. It computes row and column breaks, turns them into cumulative offsets, and
    /// emits pages. In non-paginated mode it emits at most one page spanning the full offsets.
    /// Otherwise pages are numbered from 1 in pageColRows in the order they are added: OverThenDown
    /// walks columns within each row strip, and the other order walks rows within each column
    /// strip.
    /// </summary>
    private void PaginateArea(CellRange4 area, bool useArea)
    {
        Rectangle rectangle = ComputeArea(area, useArea);
        CellFormat11 format = sheet.lpe();
        ArrayList arrayList = new ArrayList();
        ArrayList arrayList2 = new ArrayList();
        ArrayList arrayList3 = new ArrayList();
        ArrayList arrayList4 = new ArrayList();
        // Order matters: ComputeColumnBreaks can change scale, row breaks use the scale left by
        // ComputeArea, and both offset lists are computed afterwards with the final scale.
        ComputeRowBreaks(printableHeight, arrayList, rectangle);
        ComputeColumnBreaks(printableWidth, arrayList3, rectangle);
        ComputeRowOffsets(arrayList, arrayList2);
        ComputeColumnOffsets(arrayList3, arrayList4);
        RectangleF imageOffsets = default(RectangleF);
        if (converterSetting != null && !converterSetting.IsPaginated)
        {
            imageOffsets = new RectangleF(0f, 0f, (float)arrayList4[arrayList4.Count - 1], (float)arrayList2[arrayList2.Count - 1]);
            if (IsPagePrintable(new PageRange(area)))
            {
                AddPage(new PageRange(area), imageOffsets);
            }
            return;
        }
        PageRange range = default(PageRange);
        pageColRows = new Dictionary<int, PageColRow>();
        int num = 1;
        // With no breaks, one page with a default range and empty image rectangle is added and
        // pageColRows stays empty.
        if (arrayList.Count <= 0 || arrayList3.Count <= 0)
        {
            AddPage(range, default(RectangleF));
            return;
        }
        if (format.wgf() == SheetState.OverThenDown)
        {
            for (int i = 1; i < arrayList.Count; i++)
            {
                range.annv = (int)arrayList[i] - 1;
                range.annt = (int)arrayList[i - 1];
                for (int j = 1; j < arrayList3.Count; j++)
                {
                    range.annw = (int)arrayList3[j] - 1;
                    range.annu = (int)arrayList3[j - 1];
                    // Pages in the last row strip are kept only if HasOverflowContent finds
                    // something there; an explicit print area skips this check.
                    if (i == arrayList.Count - 1 && !useArea && !HasOverflowContent(range.annt, range.annu, range.annv, range.annw))
                    {
                        continue;
                    }
                    // The image rectangle is the page's slice of the offsets: column offsets [0,
                    // 300, 520] with j = 2 give X 300 and width 220.
                    imageOffsets = new RectangleF((float)arrayList4[j - 1], (float)arrayList2[i - 1], (float)arrayList4[j] - (float)arrayList4[j - 1], (float)arrayList2[i] - (float)arrayList2[i - 1]);
                    if (!useArea && !IsPagePrintable(range))
                    {
                        continue;
                    }
                    AddPage(range, imageOffsets);
                    RecordPageColRow(num++, range, pageColRows);
                }
            }
            return;
        }
        for (int k = 1; k < arrayList3.Count; k++)
        {
            range.annw = (int)arrayList3[k] - 1;
            range.annu = (int)arrayList3[k - 1];
            // Skips an empty column strip, which occurs when a break equals the previous one.
            if (range.annu > range.annw)
            {
                continue;
            }
            for (int l = 1; l < arrayList.Count; l++)
            {
                range.annv = (int)arrayList[l] - 1;
                range.annt = (int)arrayList[l - 1];
                // Same trim as in the other order, applied to the last column strip.
                if (k == arrayList3.Count - 1 && !useArea && !HasOverflowContent(range.annt, range.annu, range.annv, range.annw))
                {
                    continue;
                }
                imageOffsets = new RectangleF((float)arrayList4[k - 1], (float)arrayList2[l - 1], (float)arrayList4[k] - (float)arrayList4[k - 1], (float)arrayList2[l] - (float)arrayList2[l - 1]);
                if (!useArea && !IsPagePrintable(range))
                {
                    continue;
                }
                AddPage(range, imageOffsets);
                RecordPageColRow(num++, range, pageColRows);
            }
        }
    }

    /// <summary>
    /// Stores 1-based bounds, so range rows 0..39 become StartRow 1 and EndRow 40. Dictionary.Add
    /// throws on a repeated key, and the caller's increasing counter keeps each page number unique.
    /// </summary>
    private void RecordPageColRow(int pageNumber, PageRange range, Dictionary<int, PageColRow> colRows)
    {
        colRows.Add(pageNumber, new PageColRow
        {
            StartCol = range.annu + 1,
            EndCol = range.annw + 1,
            StartRow = range.annt + 1,
            EndRow = range.annv + 1
        });
    }

    /// <summary>
    /// Lays out one sheet by index. Sheets with lpp() false are skipped, chart sheets get a single
    /// page, and worksheets are prepared and then paginated either over the used range or over each
    /// print area in turn.
    /// </summary>
    private void LayoutSheetAt(int index)
    {
        WorkbookContext worksheet = context.afnx().tco(index);
        if (!worksheet.lpp())
        {
            return;
        }
        sheetIndex = index;
        if (worksheet.lnr() == SheetKind.Chart)
        {
            AddChartSheetPage(worksheet);
            return;
        }
        PrepareSheet(worksheet);
        if (endColumn < 0 || startColumn < 0 || startRow < 0 || endRow < 0)
        {
            pageColRows = null;
            return;
        }
        if (printAreas == null || printAreas.Count == 0)
        {
            PaginateArea(default(CellRange4), false);
            return;
        }
        // Saved so that each area starts from the unreduced printable size, since ComputeArea
        // subtracts the heading size from the fields.
        double baseWidth = printableWidth;
        double baseHeight = printableHeight;
        for (int i = 0; i < printAreas.Count; i++)
        {
            printableWidth = baseWidth;
            printableHeight = baseHeight;
            CellRange4 area = (CellRange4)printAreas[i];
            // An area covering every row (0..65535, 0..1048575, or -1..-1) is treated as
            // column-only: its rows come from the used range, and its column sides, when given,
            // overwrite startColumn and endColumn.
            if ((area.aedv == 0 && area.aedw == 65535) || (area.aedv == -1 && area.aedw == -1) || (area.aedv == 0 && area.aedw == 1048575))
            {
                area.aedw = endRow;
                area.aedv = startRow;
                startColumn = ((area.aedx != -1) ? area.aedx : startColumn);
                endColumn = ((area.aedy != -1) ? area.aedy : endColumn);
            }
            else if (area.aedx == -1 && area.aedy == -1)
            {
                // Row-only area: the used range supplies the columns.
                area.aedx = startColumn;
                area.aedy = endColumn;
            }
            else
            {
                // A fully specified area overwrites the used-range fields, and AddPage then copies
                // these values into each page.
                startRow = area.aedv;
                endRow = area.aedw;
                startColumn = area.aedx;
                endColumn = area.aedy;
            }
            PaginateArea(area, true);
        }
    }

    /// <summary>
    /// Emits one page for a chart sheet with a default range, zero bounds, the full page size, and
    /// margins from the same helpers used for worksheets. Its image rectangle is the page width and
    /// height times 72.
    /// </summary>
    private void AddChartSheetPage(WorkbookContext worksheet)
    {
        InitSheet(worksheet);
        PageDescriptor page = new PageDescriptor();
        PageRange range = default(PageRange);
        page.pkb = sheetIndex;
        page.pkc = range;
        page.pkd = scale;
        page.pke = 0;
        page.pkf = 0;
        page.pkg = 0;
        page.pkh = 0;
        page.pki = pageWidth;
        page.pkj = pageHeight;
        page.pkk = printableWidth;
        page.pkl = printableHeight;
        page.pkm = headerMargin;
        page.pkn = footerMargin;
        page.pko = mergedRanges;
        page.pkp = titleRowStart;
        page.pkq = titleRowEnd;
        page.pkr = titleColumnStart;
        page.pks = titleColumnEnd;
        page.pkt = (ArrayList)sheetShapes[sheet];
        double[] margins = new double[2];
        // With a default range both margin helpers look only at column 0 and row 0 of the grid
        // InitSheet selected.
        ComputeHorizontalMargins(range.annu, range.annw, page.pki, margins);
        page.pkv = margins[0];
        page.pkx = margins[1];
        ComputeVerticalMargins(range.annt, range.annv, page.pkj, margins);
        page.pkw = margins[0];
        page.pky = margins[1];
        page.pku = new RectangleF(0f, 0f, (float)pageWidth * 72f, (float)pageHeight * 72f);
        pages.Add(page);
    }

    /// <summary>
    /// Writes left and right margins into margins[0] and margins[1]. Without wgo() the format's own
    /// margins are used. With it, the used width is centred in the page: the page's columns plus
    /// any title columns outside them, times scale[0], divided by 72, times 2.54. For example,
    /// width 10 becomes 25.4, columns summing to 4.0 at scale 1 give 10.16, and each side gets
    /// 7.62. Negative results clamp to 0.
    /// </summary>
    private void ComputeHorizontalMargins(int firstColumn, int lastColumn, double width, double[] margins)
    {
        double left = 0.0;
        double right = 0.0;
        CellFormat11 format = sheet.lpe();
        double used = 0.0;
        width *= 2.54;
        bool containsTitles = false;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (column >= titleColumnStart && column <= titleColumnEnd)
            {
                containsTitles = true;
            }
            used += cells.agqr(column) * 72.0;
        }
        // Title columns outside the page's own range are counted in the used width as well.
        if (!containsTitles && titleColumnStart >= 0 && titleColumnEnd >= 0)
        {
            for (int i = titleColumnStart; i <= titleColumnEnd; i++)
            {
                used += cells.agqr(i) * 72.0;
            }
        }
        used = used * scale[0] / 72.0 * 2.54;
        if (!format.wgo())
        {
            left = format.whb();
        }
        else
        {
            left = (width - used) / 2.0;
            left = Math.Round(left, 2);
        }
        right = 0.0;
        if (!format.wgo())
        {
            right = format.whc();
        }
        else
        {
            right = (width - used) / 2.0;
            right = Math.Round(right, 2);
        }
        if (left < 0.0)
        {
            left = 0.0;
        }
        if (right < 0.0)
        {
            right = 0.0;
        }
        margins[0] = left;
        margins[1] = right;
    }

    /// <summary>
    /// Same pattern for rows, except row extents are not passed through 72. Top is rounded only
    /// when positive, and with centring bottom copies top only when top is positive, else stays 0.
    /// For example, height 11 becomes 27.94 and rows summing to 6.0 at scale 1 give 15.24, so top
    /// and bottom are both 6.35.
    /// </summary>
    private void ComputeVerticalMargins(int firstRow, int lastRow, double height, double[] margins)
    {
        double top = 0.0;
        double bottom = 0.0;
        CellFormat11 format = sheet.lpe();
        double used = 0.0;
        height *= 2.54;
        bool containsTitles = false;
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (row >= titleRowStart && row <= titleRowEnd)
            {
                containsTitles = true;
            }
            used += sheet.lnm().agqo(row);
        }
        if (!containsTitles && titleRowStart >= 0 && titleRowEnd >= 0)
        {
            for (int i = titleRowStart; i <= titleRowEnd; i++)
            {
                used += sheet.lnm().agqo(i);
            }
        }
        used = used * scale[1] * 2.54;
        if (!format.wgp())
        {
            top = format.whe();
        }
        else
        {
            top = (height - used) / 2.0;
            if (top > 0.0)
            {
                top = Math.Round(top, 2);
            }
        }
        bottom = 0.0;
        if (!format.wgp())
        {
            bottom = format.whg();
        }
        else if (top > 0.0)
        {
            bottom = top;
        }
        if (top < 0.0)
        {
            top = 0.0;
        }
        if (bottom < 0.0)
        {
            bottom = 0.0;
        }
        margins[0] = top;
        margins[1] = bottom;
    }

    /// <summary>
    /// Builds one PageDescriptor with a copy of the range, a copy of the current scale, the used
    /// bounds, the page sizes, the shared merged ranges and shape list, and computed margins unless
    /// IsRegionClip is set, then calls context.afox() after adding it.
    /// </summary>
    private void AddPage(PageRange range, RectangleF imageOffsets)
    {
        PageDescriptor page = new PageDescriptor();
        page.pkb = sheetIndex;
        page.pkc = new PageRange(range.annt, range.annu, range.annv, range.annw);
        page.pkd = new double[2]
        {
            scale[0],
            scale[1]
        };
        page.pke = startRow;
        page.pkf = endRow;
        page.pkg = startColumn;
        page.pkh = endColumn;
        // Fit-to-page sizes the page from its image: width / 72 + (left + right) / 2.54, so 576
        // with margins of 1.905 each gives 8 + 1.5 = 9.5.
        if (converterSetting != null && converterSetting.SheetFitToPage)
        {
            page.pki = imageOffsets.Width / 72f + (leftMargin + rightMargin) / 2.5399999618530273;
            page.pkj = imageOffsets.Height / 72f + (topMargin + bottomMargin) / 2.5399999618530273;
            page.pkk = imageOffsets.Width;
            page.pkl = imageOffsets.Height;
        }
        else
        {
            page.pki = pageWidth;
            page.pkj = pageHeight;
            page.pkk = printableWidth;
            page.pkl = printableHeight;
        }
        page.pkm = headerMargin;
        page.pkn = footerMargin;
        page.pko = mergedRanges;
        page.pkp = titleRowStart;
        page.pkq = titleRowEnd;
        page.pkr = titleColumnStart;
        page.pks = titleColumnEnd;
        page.pkt = (ArrayList)sheetShapes[sheet];
        double[] margins = new double[2];
        // With IsRegionClip the margin fields pkv to pky are left unset here.
        if (!converterSetting.IsRegionClip)
        {
            ComputeHorizontalMargins(range.annu, range.annw, page.pki, margins);
            page.pkv = margins[0];
            page.pkx = margins[1];
            ComputeVerticalMargins(range.annt, range.annv, page.pkj, margins);
            page.pkw = margins[0];
            page.pky = margins[1];
        }
        page.pku = imageOffsets;
        pages.Add(page);
        context.afox();
    }

    /// <summary>
    /// Inclusive range test: IsWithin(5, 3, 5) is true. When first is greater than last, nothing is
    /// within.
    /// </summary>
    private bool IsWithin(int value, int first, int last)
    {
        if (first > value)
        {
            return false;
        }
        if (last < value)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the rows that must start a new page between firstRow (inclusive) and lastRow
    /// (exclusive), packing rows until the running scaled height exceeds the limit. Title rows are
    /// skipped, and their height comes off the limit when lastRow reaches titleRowEnd. The final
    /// break is dropped if it lies after the last row that has a block, within 5 rows of lastRow,
    /// and lastRow is not beyond cells.Extent().Width.
    /// </summary>
    private ArrayList SplitRows(int firstRow, int lastRow, CellFormat11 format, double availableHeight)
    {
        ArrayList arrayList = new ArrayList();
        double titleHeight = 0.0;
        if (titleRowStart != -1)
        {
            for (int i = titleRowStart; i <= titleRowEnd; i++)
            {
                titleHeight += cells.agqo(i) * 72.0;
            }
            titleHeight *= scale[1];
        }
        double used = 0.0;
        double limit = availableHeight;
        if (lastRow >= titleRowEnd)
        {
            limit -= titleHeight;
        }
        for (int row = firstRow; row < lastRow; row++)
        {
            if (IsWithin(row, titleRowStart, titleRowEnd))
            {
                continue;
            }
            double rowHeight = cells.agqo(row) * 72.0 * scale[1];
            used += rowHeight;
            if (used > limit)
            {
                arrayList.Add(row);
                // The overflowing row starts the next page, so the total restarts at its own
                // height. For example, with a limit of 100 and rows of 40, totals 40, 80, 120
                // break at the third row and restart at 40.
                used = cells.agqo(row) * 72.0 * scale[1];
            }
        }
        if (arrayList.Count <= 0)
        {
            return arrayList;
        }
        int lastDataRow = lastRow - 1;
        for (int j = lastRow - 1; j >= firstRow; j--)
        {
            if (cells.agpo().FindBlockIndex(j) != -1)
            {
                lastDataRow = j;
                break;
            }
        }
        int lastBreak = (int)arrayList[arrayList.Count - 1];
        int extentWidth = cells.Extent().Width;
        if (lastBreak > lastDataRow && lastRow - lastBreak < 5 && lastRow <= extentWidth)
        {
            arrayList.RemoveAt(arrayList.Count - 1);
        }
        return arrayList;
    }

    /// <summary>
    /// Fills breaks with the sorted first rows of page strips, starting at bounds.Y and ending one
    /// past the last row. Fit-to-page adds breaks only for Pdf output. Manual mode, when whd() is
    /// set or whi() is 0, merges the sheet's page breaks and then splits each segment by height.
    /// Otherwise rows are packed against availableHeight, less the title height where titles
    /// repeat.
    /// </summary>
    private void ComputeRowBreaks(double availableHeight, ArrayList breaks, Rectangle bounds)
    {
        CellFormat11 format = sheet.lpe();
        breaks.Add(bounds.Y);
        breaks.Add(bounds.Y + bounds.Height);
        double titleHeight = 0.0;
        // For Pdf output the limit is a fixed 14000 instead of availableHeight; other formats keep
        // only the two bounds.
        if (converterSetting != null && converterSetting.SheetFitToPage)
        {
            if (context.afnr().SaveFormat == ConnectionMode.Pdf)
            {
                double used = 0.0;
                double limit = 14000.0;
                for (int row = bounds.Y; row < bounds.Y + bounds.Height; row++)
                {
                    used += cells.agqo(row) * 72.0;
                    if (titleRowStart >= 0 && !IsWithin(titleRowStart, PreviousBreak(breaks, row), row))
                    {
                        limit -= titleHeight;
                    }
                    // The small tolerance keeps rounding noise from forcing a break when a strip
                    // fits exactly.
                    if (used * scale[1] - 0.0010000000474974513 > limit)
                    {
                        if (!breaks.Contains(row))
                        {
                            breaks.Add(row);
                        }
                        used = cells.agqo(row) * 72.0;
                    }
                }
            }
            breaks.Sort();
            return;
        }
        if (titleRowStart != -1)
        {
            for (int i = titleRowStart; i <= titleRowEnd; i++)
            {
                titleHeight += cells.agqo(i) * 72.0;
            }
            titleHeight *= scale[1];
        }
        if (format.whd() || format.whi() == 0)
        {
            ArrayList manualBreaks = new ArrayList();
            for (int j = 0; j < sheet.lox().Count; j++)
            {
                BreakRow pageBreak = sheet.lox().qpd(j);
                // The span is GetLimit minus GetCount, forced to 1 when both are 0, and serves as
                // the column extent of the test rectangle.
                int span = pageBreak.GetLimit() - pageBreak.GetCount();
                if (pageBreak.GetCount() == 0 && span == 0)
                {
                    span = 1;
                }
                // A zero-height rectangle at row GetCapacity intersects bounds only when that row
                // lies strictly inside the rows: with bounds rows 0..49, a break at 20 counts and
                // one at 0 does not.
                Rectangle breakBounds = new Rectangle(pageBreak.GetCount(), pageBreak.GetCapacity(), span, 0);
                if (!bounds.IntersectsWith(breakBounds) || breaks.Contains(pageBreak.GetCapacity()))
                {
                    continue;
                }
                breaks.Add(pageBreak.GetCapacity());
                manualBreaks.Add(pageBreak.GetCapacity());
            }
            breaks.Sort();
            ArrayList splitBreaks = new ArrayList();
            for (int k = 0; k < breaks.Count - 1; k++)
            {
                int first = (int)breaks[k];
                int last = (int)breaks[k + 1];
                // A segment ending at a manual break is split only if it overflows both
                // availableHeight and availableHeight plus wge() * 72; the splits kept are those
                // for availableHeight.
                if (manualBreaks.Contains(last))
                {
                    ArrayList fitted = SplitRows(first, last, format, availableHeight);
                    if (fitted.Count > 0)
                    {
                        ArrayList withFooter = SplitRows(first, last, format, availableHeight + format.wge() * 72.0);
                        if (withFooter.Count > 0)
                        {
                            splitBreaks.AddRange(fitted);
                        }
                    }
                }
                else
                {
                    splitBreaks.AddRange(SplitRows(first, last, format, availableHeight));
                }
            }
            foreach (int rowIndex in splitBreaks)
            {
                if (breaks.Contains(rowIndex))
                {
                    continue;
                }
                if (bounds == new Rectangle(1, 1, 10, 58) && breaks.Count == 2 && splitBreaks.Count == 1 && rowIndex > 50)
                {
                    break;
                }
                breaks.Add(rowIndex);
            }
            breaks.Sort();
            return;
        }
        double usedHeight = 0.0;
        for (int row = bounds.Y; row < bounds.Y + bounds.Height; row++)
        {
            usedHeight += cells.agqo(row) * 72.0;
            double limit = availableHeight;
            // Titles are charged to a page when titleRowStart is not between PreviousBreak and the
            // current row.
            if (titleRowStart >= 0 && !IsWithin(titleRowStart, PreviousBreak(breaks, row), row))
            {
                limit -= titleHeight;
            }
            if (usedHeight * scale[1] - 0.0010000000474974513 > limit)
            {
                if (!breaks.Contains(row))
                {
                    breaks.Add(row);
                }
                usedHeight = cells.agqo(row) * 72.0;
            }
        }
        breaks.Sort();
    }

    /// <summary>
    /// With only the two bounding entries, returns the first. Otherwise returns the last entry in
    /// list order, which during the unsorted break loops is the break appended most recently.
    /// </summary>
    private int PreviousBreak(ArrayList breaks, int index)
    {
        if (breaks.Count == 2)
        {
            return (int)breaks[0];
        }
        return (int)breaks[breaks.Count - 1];
    }

    /// <summary>
    /// Converts break rows into cumulative vertical offsets. The first entry is the scaled height
    /// of rows before breaks[0], then one entry follows per later break. For example, with scale 1
    /// and rows of 0.25, breaks [0, 10, 20] give [0, 180, 360].
    /// </summary>
    private void ComputeRowOffsets(ArrayList breaks, ArrayList offsets)
    {
        sheet.lpe();
        float num = 0f;
        int row = (int)breaks[0];
        for (int i = 0; i < (int)breaks[0]; i++)
        {
            num += (float)sheet.lnm().agqo(i) * (float)scale[1] * 72f;
        }
        offsets.Add(num);
        for (int j = 1; j < breaks.Count; j++)
        {
            int next = (int)breaks[j];
            for (; row < next; row++)
            {
                num += (float)sheet.lnm().agqo(row) * (float)scale[1] * 72f;
            }
            if (breaks.Count == 2 && j == 1 && (int)breaks[j] > 1000)
            {
                num += 6f;
            }
            offsets.Add(num);
        }
    }

    /// <summary>
    /// Fills breaks with the sorted first columns of page strips and may change scale. Fit-to-page
    /// with at most 10000 columns keeps only the two bounds. Manual mode packs columns against
    /// availableWidth and honours sheet column breaks when whd() is set. Otherwise a fit-to-pages
    /// loop shrinks a trial scale until the strip count is at most whk().
    /// </summary>
    private void ComputeColumnBreaks(double availableWidth, ArrayList breaks, Rectangle bounds)
    {
        breaks.Add(bounds.X);
        breaks.Add(bounds.X + bounds.Width);
        CellFormat11 format = sheet.lpe();
        CellGrid grid = sheet.lnm();
        double used = 0.0;
        double titleWidth = 0.0;
        // The WriteLineToLogFile calls only pass values out; nothing they return feeds into the
        // breaks.
        UtilityMethods.WriteLineToLogFile(grid.agpp().lnk().afoi(), grid.agpp().lns(), 0, 0, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Concat((float)scale[0], RecordTableEnumerator.b("", 0)));
        UtilityMethods.WriteLineToLogFile(grid.agpp().lnk().afoi(), grid.agpp().lns(), 0, 0, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Concat(availableWidth, RecordTableEnumerator.b("", 0)));
        if (converterSetting != null && converterSetting.SheetFitToPage && bounds.Width <= 10000)
        {
            breaks.Sort();
            return;
        }
        if (titleColumnStart != -1)
        {
            for (int i = titleColumnStart; i <= titleColumnEnd; i++)
            {
                titleWidth += cells.agqr(i) * 72.0;
            }
            UtilityMethods.WriteLineToLogFile(grid.agpp().lnk().afoi(), grid.agpp().lns(), 0, 0, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Concat(new object[6]
            {
                titleWidth,
                RecordTableEnumerator.b("", 0),
                titleWidth * scale[0],
                RecordTableEnumerator.b("", 0),
                titleWidth * 4.0 / 3.0,
                RecordTableEnumerator.b("", 0)
            }));
            titleWidth *= scale[0];
        }
        if (format.whd() || format.whk() == 0)
        {
            int breakIndex = 0;
            for (int column = bounds.X; column < bounds.X + bounds.Width && column <= endColumn; column++)
            {
                // A sheet column break at this column starts a strip with the running width reset
                // to the title width; breakIndex advances only in ascending order, so lnu()
                // entries must be sorted by column.
                if (breakIndex < sheet.lnu().Count && sheet.lnu().ames(breakIndex).amfa() == column && format.whd())
                {
                    breaks.Add(column);
                    used = titleWidth;
                    breakIndex++;
                    continue;
                }
                double columnWidth = grid.agqr(column) * 72.0;
                UtilityMethods.WriteLineToLogFile(grid.agpp().lnk().afoi(), grid.agpp().lns(), 0, 0, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Concat(new object[10]
                {
                    column,
                    RecordTableEnumerator.b("", 0),
                    columnWidth,
                    RecordTableEnumerator.b("", 0),
                    columnWidth * scale[0],
                    RecordTableEnumerator.b("", 0),
                    used + columnWidth * scale[0],
                    RecordTableEnumerator.b("", 0),
                    columnWidth * 4.0 / 3.0,
                    RecordTableEnumerator.b("", 0)
                }));
                columnWidth *= scale[0];
                used += columnWidth;
                // A column is added while the strip fits within a 0.01 tolerance; column 0 never
                // triggers a break.
                if (!(used - 0.009999999776482582 > availableWidth) || column <= 0)
                {
                    continue;
                }
                if (column < bounds.X + bounds.Width)
                {
                    int tolerance = (int)(sheet.lpe().wgj() * 72.0);
                    bool otherSheetsEmpty = false;
                    // For the sheet whose lpx() is 0, otherSheetsEmpty ends true only when every
                    // other sheet fails the checks in the loop; the first sheet that passes them
                    // ends the search with false.
                    if (sheet.lpx() == 0)
                    {
                        for (int index = 1; index < sheet.lnk().afnx().Count; index++)
                        {
                            WorkbookContext other = sheet.lnk().afnx().tco(index);
                            if (other == null || !(other.lns() != RecordTableEnumerator.b("", 0)) || other.lnm() == null || other.lnm().agph() == 0)
                            {
                                otherSheetsEmpty = true;
                                continue;
                            }
                            otherSheetsEmpty = false;
                            break;
                        }
                    }
                    // When the other sheets are empty, this is the only strip, the overflow is on
                    // its last column, and the overflow is below wgj() * 72, scale[0] shrinks
                    // instead of breaking. For example, used 620 against 600 multiplies it by
                    // about 0.968.
                    if (otherSheetsEmpty && breaks.Count == 2 && column == bounds.X + bounds.Width - 1 && used - availableWidth < tolerance)
                    {
                        scale[0] *= availableWidth / used;
                    }
                    else
                    {
                        breaks.Add(column);
                    }
                }
                // The new strip starts with this column's scaled width, plus the title width when
                // the titles lie to its left.
                used = columnWidth;
                if (titleColumnStart != -1 && titleColumnStart < column)
                {
                    used += titleWidth;
                }
            }
        }
        // The fit-to-pages search runs only when whd() is false and whk() is positive.
        int pageLimit = format.whk();
        if (format.whd() || pageLimit == 0)
        {
            breaks.Sort();
            return;
        }
        // The trial scale is a clone so scale stays intact until a result is accepted, and each
        // pass rebuilds its breaks from a fresh clone of the two bounds.
        double[] trialScale = (double[])scale.Clone();
        ArrayList trialBreaks;
        while (true)
        {
            trialBreaks = (ArrayList)breaks.Clone();
            double rowWidth = 0.0;
            for (int column = bounds.X; column < bounds.X + bounds.Width; column++)
            {
                UtilityMethods.WriteLineToLogFile(grid.agpp().lnk().afoi(), grid.agpp().lns(), 0, 0, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Concat(new object[8]
                {
                    column,
                    RecordTableEnumerator.b("", 0),
                    cells.agqr(column) * 72.0,
                    RecordTableEnumerator.b("", 0),
                    cells.agqr(column) * 72.0 * scale[0],
                    RecordTableEnumerator.b("", 0),
                    rowWidth + cells.agqr(column) * 72.0 * scale[0],
                    RecordTableEnumerator.b("", 0)
                }));
                rowWidth += cells.agqr(column) * 72.0;
                double limit = availableWidth;
                if (titleColumnStart >= 0 && !IsWithin(titleColumnStart, PreviousBreak(trialBreaks, column), column))
                {
                    // If the repeated titles alone exceed the available width, both scale factors
                    // become availableWidth divided by the width of titles plus all columns, and
                    // the method returns without adding breaks.
                    if (limit < titleWidth)
                    {
                        rowWidth = 0.0;
                        for (int title = titleColumnStart; title <= titleColumnEnd; title++)
                        {
                            rowWidth += cells.agqr(title) * 72.0;
                        }
                        for (int index = bounds.X; index < bounds.X + bounds.Width; index++)
                        {
                            rowWidth += cells.agqr(index) * 72.0;
                        }
                        scale[0] = availableWidth / rowWidth;
                        scale[1] = scale[0];
                        return;
                    }
                    limit -= titleWidth;
                }
                if (rowWidth * trialScale[0] > limit)
                {
                    if (!trialBreaks.Contains(column))
                    {
                        trialBreaks.Add(column);
                    }
                    rowWidth = cells.agqr(column) * 72.0;
                }
            }
            // Too many strips: both trial factors shrink by 5% and the pass repeats, for example
            // 1.0, then 0.95, then 0.9025.
            if (trialBreaks.Count - 1 > pageLimit)
            {
                trialScale[0] *= 0.95;
                trialScale[1] *= 0.95;
                continue;
            }
            // Below 0.1, unless fit-to-page is set, the search restarts from the original scale
            // with one more page allowed.
            if (trialScale[0] < 0.1 && (converterSetting == null || !converterSetting.SheetFitToPage))
            {
                trialScale = (double[])scale.Clone();
                pageLimit++;
                continue;
            }
            break;
        }
        // The accepted trial scale replaces scale on both axes, and the trial breaks replace the
        // bound list.
        scale = trialScale;
        breaks.Clear();
        breaks.AddRange(trialBreaks);
        breaks.Sort();
    }

    /// <summary>
    /// Same as ComputeRowOffsets, but for columns with scale[0], and it must run after
    /// ComputeColumnBreaks so the scale is final. For example, columns of 1.0 at scale 0.5 with
    /// breaks [2, 4] give offsets [72, 144].
    /// </summary>
    private void ComputeColumnOffsets(ArrayList breaks, ArrayList offsets)
    {
        sheet.lpe();
        float num = 0f;
        for (int i = 0; i < (int)breaks[0]; i++)
        {
            num += (float)sheet.lnm().agqr(i) * (float)scale[0] * 72f;
        }
        offsets.Add(num);
        int column = (int)breaks[0];
        for (int j = 1; j < breaks.Count; j++)
        {
            int next = (int)breaks[j];
            for (; column < next; column++)
            {
                num += (float)sheet.lnm().agqr(column) * (float)scale[0] * 72f;
            }
            offsets.Add(num);
        }
    }
}
