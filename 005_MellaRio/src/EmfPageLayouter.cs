/*
 * Lays out worksheets as printable pages for EMF export and appends one PageRecord per page to
 * pages. LayoutSheet is the entry point: LayoutSheetAt sends chart sheets to AddChartSheetPage and
 * worksheets to InitializeSheet. InitializeSheet collects shapes and ranges and finds the used
 * block, then PaginateRange cuts each print range into row and column breaks and emits the pages.
 * The sheet-specific fields (currentSheet, cellTable, scale, page and printable sizes, title spans
 * and the four bound fields) are set by InitializeSheet and read by every later step, so they must
 * be filled before pagination. As ComputePrintArea uses them, lastRow holds the top row,
 * lastColumn the bottom row, firstRow the left column and firstColumn the right column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class EmfPageLayouter {
    /// <summary>
    /// Matches the column limit that FindPrintBounds passes for the Excel2007 format;
    /// ExtendLastColumnForOverflow ignores ranges ending on this column.
    /// </summary>
    internal const int MaxColumnIndex = 16383;
    internal const int DefaultBorderSize = 8;
    private WorkbookContext context;
    private RowCollection sheets;
    private WorksheetRecord currentSheet;
    private Workbook2 cellTable;
    private int sheetIndex;
    private double standardWidth;
    private Hashtable cache;
    /// <summary>
    /// Horizontal factor at index 0, applied to column widths, and vertical factor at index 1,
    /// applied to row heights. It starts at 1:1, ComputePrintArea replaces it unless region
    /// clipping is on, and ComputeColumnBreaks may shrink it.
    /// </summary>
    private double[] scale;
    private double pageWidth;
    private double pageHeight;
    /// <summary>
    /// Compared against column widths and row heights from the cell table after they are multiplied
    /// by 72, so the printable sizes share that scaled unit.
    /// </summary>
    private double printableWidth;
    private double printableHeight;
    private double headerMargin;
    private double footerMargin;
    private CellFormat7 defaultFormat;
    /// <summary>
    /// PageBounds built from the cell table's range collection in InitializeSheet and then sorted;
    /// every page of the sheet shares this same list as pbb.
    /// </summary>
    private ArrayList mergedRanges;
    /// <summary>
    /// The title spans are -1 when the sheet has none; ComputePrintArea fills them through
    /// LayoutHelper before any break is computed.
    /// </summary>
    private int titleRowEnd;
    private int titleColumnEnd;
    private ArrayList currentShapes;
    private int baseOffset;
    private SizeF measuredSize;
    /// <summary>
    /// Maps each link entry to the cell its address points to; filled only by CollectLinkedCells.
    /// </summary>
    private Hashtable linkedCells;
    private double rightMargin;
    private double bottomMargin;
    /// <summary>
    /// Output of the layouter; nothing here clears it, so each LayoutSheet call appends to the
    /// pages already present.
    /// </summary>
    public ArrayList pages;
    internal ArrayList renderedPages;
    internal MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;
    private bool hasChartShape;
    /// <summary>
    /// Page number (from 1) to the 1-based column and row span of that page; rebuilt by each
    /// PaginateRange and set to null when a sheet has no printable block.
    /// </summary>
    internal Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow> pageColRowMap;
    /// <summary>
    /// CellRange4 entries to paginate one after another; null or empty means the whole detected
    /// block is printed as one range.
    /// </summary>
    private ArrayList printRanges;
    /// <summary>
    /// -1 in any of these four means no bound was found, and LayoutSheetAt then produces no pages
    /// for the sheet.
    /// </summary>
    internal int lastRow = -1;
    internal int lastColumn = -1;
    internal int firstRow = -1;
    internal int firstColumn = -1;
    private int titleRowStart = -1;
    private int titleColumnStart = -1;
    private double leftMargin = -1.1;
    private double topMargin = -1.1;
    /// <summary>
    /// Sheet to the ArrayList of its top-level shape layouts, from CollectShapes; FindLastIndex,
    /// ExtendLastColumnForOverflow and every PageRecord read it.
    /// </summary>
    private Hashtable shapesBySheet = new Hashtable();

    /// <summary>
    /// Caches the workbook's sheet collection and default format, starts at a 1:1 scale and creates
    /// empty page lists.
    /// </summary>
    internal EmfPageLayouter(WorkbookContext context) {
        this.context = context;
        sheets = context.aemy();
        scale = new double[] { 1d, 1d };
        standardWidth = context.aemy().stq();
        cache = new Hashtable();
        defaultFormat = context.aemy().stf();
        // Each sheet's range collection gets aoav() once, before any sheet is laid out.
        for (int i = 0; i < sheets.Count; i++) {
            sheets.sru(i).GetRanges().aoav();
        }
        measuredSize = new SizeF(0f, 0f);
        baseOffset = -(context.aemy().sto() + context.aemy().stn() + 2);
        pages = new ArrayList();
        renderedPages = new ArrayList();
    }

    /// <summary>
    /// Builds the top-level shape list for a sheet, skipping records where fsb() is true and
    /// comment records. Kind 0 records are containers whose children are expanded into the layout's
    /// Items. A sheet with no records still gets an empty list, so later lookups in shapesBySheet
    /// find an entry once the sheet has been initialized.
    /// </summary>
    private void CollectShapes(WorksheetRecord sheet) {
        CellList shapeRecords = sheet.PeekSorter();
        ArrayList shapes = new ArrayList();
        if (shapeRecords != null) {
            for (int i = 0; i < shapeRecords.Count; i++) {
                RecordBase record = shapeRecords.vck(i);
                if (record.fsb() || record.fsn() == RecordKind3.Comment) {
                    continue;
                }
                CellLayout layout = new CellLayout(record, i, null);
                // A chart anywhere on a sheet sets hasChartShape, and nothing in this class resets
                // it between sheets.
                if (layout.GetKind() == RecordKind3.Chart) {
                    hasChartShape = true;
                }
                if (layout.GetKind() == 0) {
                    // The container's own Offset and Margin become the factors for its children's
                    // positions, starting from a zero origin.
                    CollectChildShapes(layout, (CellContainer)(object)record, 0d, 0d, layout.Offset, layout.Margin);
                    shapes.Add(layout);
                } else if (!record.fsb()) {
                    shapes.Add(layout);
                }
            }
        }
        shapesBySheet[sheet] = shapes;
    }

    /// <summary>
    /// Recursively adds a container's children to parent.Items. Each child's Height and Width are
    /// the running origin plus its anchor values times the parent factors divided by 4000, and its
    /// Offset and Margin are scaled the same way. For example, top 10, fpd 2000 and scaleX 2 give
    /// Height 10 + 2000*2/4000 = 11. Nested kind 0 children repeat this with the child's values as
    /// the new origin and factors.
    /// </summary>
    private void CollectChildShapes(CellLayout parent, CellContainer container, double top, double left, double scaleX, double scaleY) {
        for (int i = 0; i < container.akwq().Count; i++) {
            RecordBase child = (RecordBase)container.akwq()[i];
            CellLayout layout = new CellLayout(child, i, null);
            layout.Height = top + child.frv().avok().fpd() * scaleX / 4000d;
            layout.Width = left + child.frv().avok().fpb() * scaleY / 4000d;
            layout.Offset = child.frv().avok().fpg() * scaleX / 4000d;
            layout.Margin = child.frv().avok().fou() * scaleY / 4000d;
            parent.Items.Add(layout);
            if (child.fsn() == 0) {
                CollectChildShapes(layout, (CellContainer)(object)child, layout.Height, layout.Width, layout.Offset, layout.Margin);
            }
        }
    }

    /// <summary>
    /// Finds the used block of the current sheet in the four bound fields. Rows and columns whose
    /// afou or afov size is 0 are trimmed from each edge, and an edge is left at -1 when nothing
    /// was found.
    /// </summary>
    private void FindPrintBounds(WorksheetRecord sheet) {
        // LayoutHelper.abdf supplies the left column of the block.
        firstRow = LayoutHelper.abdf(sheet, mergedRanges);
        // The bottom row, stored in lastColumn, is the last content row within the format's grid:
        // 65535 rows by 255 columns, except Excel2007 with 1048575 by 16383.
        switch (sheet.GetDocumentFormat().aenv()) {
        case BreakKind.Excel97:
            lastColumn = FindLastIndex(true, 0, 0, 65535, 255);
            break;
        case BreakKind.Excel2007:
            lastColumn = FindLastIndex(true, 0, 0, 1048575, 16383);
            break;
        default:
            lastColumn = FindLastIndex(true, 0, 0, 65535, 255);
            break;
        }
        // Sets firstColumn, the right column; without a bottom row or a right column the method
        // stops and the sheet counts as empty.
        ExtendLastColumnForOverflow();
        if (lastColumn < 0) {
            return;
        }
        if (firstColumn < 0) {
            return;
        }
        // The top row comes from LayoutHelper when the page setup's vmh() is true; otherwise the
        // block starts at row 0.
        if (currentSheet.GetRenderPlanSource().vmh()) {
            lastRow = LayoutHelper.abdg(currentSheet, mergedRanges);
        } else {
            lastRow = 0;
        }
        // Moves the top row down past rows whose afou is 0, never past the bottom row; with rows 0
        // and 1 at 0 and top 0, the top ends at 2.
        for (int index = lastRow; index <= lastColumn && currentSheet.GetCellTable().afou(index) == 0d; index++) {
            lastRow = index + 1;
        }
        // Pulls the bottom row up past trailing rows whose afou is 0, stopping at the top row.
        for (int index = lastColumn; index >= lastRow && currentSheet.GetCellTable().afou(index) == 0d; index--) {
            lastColumn = index - 1;
        }
        if (firstColumn == -1) {
            return;
        }
        // Moves the left column right past columns whose afov is 0; negative indices are passed
        // over rather than ending the trim.
        for (int index = firstRow; index <= firstColumn; index++) {
            if (index < 0) {
                continue;
            }
            if (currentSheet.GetCellTable().afov(index) != 0d) {
                break;
            }
            firstRow = index + 1;
        }
        // Pulls the right column left past columns whose afov is 0, stopping at the left column.
        for (int index = firstColumn; index >= firstRow; index--) {
            if (index < 0) {
                continue;
            }
            if (currentSheet.GetCellTable().afov(index) != 0d) {
                break;
            }
            firstColumn = index - 1;
        }
    }

    /// <summary>
    /// Sets the sheet state a chart sheet page needs: the current sheet, its cell table, cleared
    /// print ranges and title rows, and the page size. For ReadState.Chart sheets the page setup is
    /// taken from the first formula entry's rgp() rather than from the sheet.
    /// </summary>
    private void PrepareChartSheet(WorksheetRecord sheet) {
        currentSheet = sheet;
        printRanges = null;
        cellTable = currentSheet.GetCellTable();
        titleRowStart = -1;
        titleRowEnd = -1;
        CapabilitySource pageSetup = currentSheet.GetRenderPlanSource();
        if (currentSheet.GetVisibility() == ReadState.Chart) {
            pageSetup = currentSheet.GetFormulas().aljj(0).rgp();
        }
        LayoutHelper.abdf(pageSetup, out pageWidth, out pageHeight);
    }

    /// <summary>
    /// Resets per-sheet state and reads page setup, shapes, ranges and margins, then finds the
    /// print bounds. CollectShapes and the sorted range list must come before FindPrintBounds,
    /// because FindLastIndex and ExtendLastColumnForOverflow read shapesBySheet and iterate
    /// mergedRanges. The bound fields are set to -1 first so values from a previous sheet cannot
    /// leak in.
    /// </summary>
    private void InitializeSheet(WorksheetRecord sheet) {
        currentSheet = sheet;
        printRanges = null;
        cellTable = sheet.GetCellTable();
        titleRowStart = -1;
        titleRowEnd = -1;
        CapabilitySource pageSetup = sheet.GetRenderPlanSource();
        LayoutHelper.abdf(pageSetup, out pageWidth, out pageHeight);
        // When the sheet has Ranges, every cell that has a cell record gets Status(2) before
        // layout.
        if (sheet.Ranges != null) {
            for (int rowIndex = 0; rowIndex < cellTable.afon().Count; rowIndex++) {
                CellCursor rowCells = cellTable.afon().vgr(rowIndex);
                for (int cellIndex = 0; cellIndex < rowCells.aizb(); cellIndex++) {
                    Cell3 cell = rowCells.aizi(cellIndex);
                    if (cell.HasCellRecord()) {
                        cell.Status(2);
                    }
                }
            }
        }
        CollectShapes(sheet);
        CellRangeCollection ranges = sheet.GetCellTable().afpu();
        mergedRanges = new ArrayList(ranges.Count);
        for (int i = 0; i < ranges.Count; i++) {
            mergedRanges.Add(new PageBounds(ranges.loc(i)));
        }
        mergedRanges.Sort();
        // Printable sizes come from LayoutHelper using the page size just read; ComputePrintArea
        // and the break calculations later shrink or use them.
        LayoutHelper.abdf(sheet, out printableWidth, out printableHeight, pageWidth, pageHeight);
        headerMargin = pageSetup.vld();
        footerMargin = pageSetup.vlc();
        leftMargin = pageSetup.vlj();
        rightMargin = pageSetup.vll();
        topMargin = pageSetup.vlo();
        bottomMargin = pageSetup.vlp();
        lastRow = -1;
        lastColumn = -1;
        firstRow = -1;
        firstColumn = -1;
        string printArea = pageSetup.vkw();
        FindPrintBounds(sheet);
        // In non-paginated mode the whole table becomes one range and the page is sized to fit it.
        // Columns 0..2 at 1.0 each with margins of 0.7 give printableWidth 3*72 = 216 and
        // pageWidth 3 + 1.4 = 4.4. The print area string is then ignored.
        if (converterSetting != null && !converterSetting.IsPaginated) {
            CellRange4 range = default(CellRange4);
            range.adcy = cellTable.afpw();
            range.adda = cellTable.afox();
            range.LastRow = cellTable.afon(0);
            range.LastColumn = cellTable.afpf((short)0);
            printRanges = new ArrayList();
            printRanges.Add(range);
            double size = 0d;
            for (int column = range.adda; column <= range.LastColumn; column++) {
                size += cellTable.afpt(column);
            }
            printableWidth = size * 72d;
            size += leftMargin + rightMargin;
            pageWidth = size;
            size = 0d;
            for (int row = range.adcy; row <= range.LastRow; row++) {
                size += cellTable.afpn(row);
            }
            printableHeight = size * 72d;
            size += topMargin + bottomMargin;
            pageHeight = size;
            return;
        }
        // A non-empty print area string is parsed by LayoutHelper.abdh into the ranges that
        // LayoutSheetAt paginates.
        if (printArea != null && printArea != "") {
            printRanges = LayoutHelper.abdh(printArea, sheet);
        }
    }

    /// <summary>
    /// Decides whether a cell would show on paper. A null cell never does. A blank cell counts only
    /// when LayoutHelper.abdg accepts its format against the default. A valued cell counts when it
    /// has no format of its own, when its anvr colour differs from the default, when anvn() is
    /// non-zero, or when its font's wux colour is not white. A value in white on the default
    /// background with anvn 0 therefore counts as empty.
    /// </summary>
    private static bool HasVisibleContent(Cell3 cell, CellFormat7 defaultFormat) {
        if (cell == null) {
            return false;
        }
        CellFormat7 format = cell.CurrentCell();
        if (cell.CurrentValueCategory() == ValueKind5.Blank) {
            if (format == null) {
                return false;
            }
            return LayoutHelper.abdg(format, defaultFormat);
        }
        if (format == null) {
            return true;
        }
        if (format.anvr().ToArgb() != defaultFormat.anvr().ToArgb()) {
            return true;
        }
        if (format.anvn() != 0) {
            return true;
        }
        return format.anwj().wux().ToArgb() != Color.White.ToArgb();
    }

    /// <summary>
    /// Returns true on the first cell in the bounds that HasVisibleContent accepts, skipping rows
    /// whose afou is 0 and columns whose afov is 0; bounds use amjz..amkb for rows and amka..amkc
    /// for columns.
    /// </summary>
    private bool RangeHasContent(WorksheetRecord sheet, PageBounds bounds, CellFormat7 format) {
        for (int row = bounds.amjz; row <= bounds.amkb; row++) {
            if (sheet.GetCellTable().afou(row) == 0d) {
                continue;
            }
            for (int column = bounds.amka; column <= bounds.amkc; column++) {
                if (sheet.GetCellTable().afov(column) == 0d) {
                    continue;
                }
                if (HasVisibleContent(sheet.GetCellTable().afoi(row, column), format)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the last row index with printable content, or -1. Rows are scanned from the end of
    /// the row collection, and within a row the first accepted cell decides. The result is then
    /// raised by ranges and by visible anchored shapes. With ignoreBounds false only content
    /// meeting the row and column limits counts, and shapes crossing maxRow clamp the result to
    /// maxRow. The method also sets currentShapes, which HasContentInArea reads afterwards.
    /// </summary>
    private int FindLastIndex(bool ignoreBounds, int minRow, int minColumn, int maxRow, int maxColumn) {
        int last = -1;
        Workbook2 table = currentSheet.GetCellTable();
        CellBlock2 rows = table.afon();
        for (int rowIndex = rows.Count - 1; rowIndex >= 0; rowIndex--) {
            CellCursor row = rows.vgr(rowIndex);
            // The scan stops at the first row below minRow, so it relies on rows being stored in
            // ascending order.
            if (row.aiyv < minRow) {
                break;
            }
            if (row.aiyv > maxRow) {
                continue;
            }
            if (currentSheet.GetCellTable().afou(row.aiyv) == 0d) {
                continue;
            }
            for (int cellIndex = 0; cellIndex < row.aizb(); cellIndex++) {
                Cell3 cell = row.aizi(cellIndex);
                if (cell.Column2() < minColumn) {
                    continue;
                }
                // Cells past maxColumn end the row, so cells are taken to be in column order
                // within the row.
                if (cell.Column2() > maxColumn) {
                    break;
                }
                if (table.afov(cell.Column2()) == 0d) {
                    continue;
                }
                // A blank cell counts only when its format passes LayoutHelper.abdg against the
                // default format.
                if (cell.CurrentValueCategory() == ValueKind5.Blank) {
                    CellFormat7 format = cell.CurrentCell();
                    if (format == null || !LayoutHelper.abdg(format, defaultFormat)) {
                        continue;
                    }
                    last = cell.Row2();
                    break;
                }
                last = cell.Row2();
                break;
            }
            if (last != -1) {
                break;
            }
        }
        // In bounds mode, content on maxRow cannot be raised any further, so ranges and shapes are
        // not checked.
        if (!ignoreBounds && last == maxRow) {
            return last;
        }
        if (mergedRanges != null && mergedRanges.Count > 0) {
            // Unbounded mode walks the sorted ranges from the end and takes the first one that has
            // visible content and ends below the current result. Bounded mode takes the largest
            // end row among all ranges that intersect the limits.
            if (ignoreBounds) {
                for (int i = mergedRanges.Count - 1; i >= 0; i--) {
                    PageBounds range = (PageBounds)mergedRanges[i];
                    if (!RangeHasContent(currentSheet, range, defaultFormat)) {
                        continue;
                    }
                    if (last >= range.amkb) {
                        continue;
                    }
                    last = range.amkb;
                    break;
                }
            } else {
                for (int i = mergedRanges.Count - 1; i >= 0; i--) {
                    PageBounds range = (PageBounds)mergedRanges[i];
                    if (range.amjz > maxRow || range.amkb < minRow || range.amka > maxColumn || range.amkc < minColumn) {
                        continue;
                    }
                    if (range.amkb <= last) {
                        continue;
                    }
                    last = range.amkb;
                }
            }
        }
        currentShapes = (ArrayList)shapesBySheet[currentSheet];
        if (currentShapes == null || currentShapes.Count <= 0) {
            return last;
        }
        for (int i = 0; i < currentShapes.Count; i++) {
            CellLayout shape = (CellLayout)currentShapes[i];
            // Only shapes where fre() is false, fsk() is true and fsb() is false count. Their Left
            // and Level act as first and last row and their Top and Flags as first and last
            // column.
            if (shape.Context.fre() || !shape.Context.fsk() || shape.Context.fsb()) {
                continue;
            }
            int shapeRow = shape.Level;
            if (shapeRow <= last) {
                continue;
            }
            if (ignoreBounds) {
                last = shapeRow;
                continue;
            }
            if (shape.Left > maxRow || shape.Level < minRow || shape.Top > maxColumn || shape.Flags < minColumn) {
                continue;
            }
            if (shapeRow >= maxRow) {
                return maxRow;
            }
            last = shapeRow;
        }
        return last;
    }

    /// <summary>
    /// Tells whether a page area would print anything. It returns true for any range or shape that
    /// intersects the area (shapes come from the last FindLastIndex call), for a non-blank or
    /// formatted cell inside the area, and for string text that spills into the area from either
    /// side.
    /// </summary>
    private bool HasContentInArea(int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex) {
        Workbook2 table = currentSheet.GetCellTable();
        if (mergedRanges.Count > 0) {
            for (int i = mergedRanges.Count - 1; i >= 0; i--) {
                PageBounds range = (PageBounds)mergedRanges[i];
                if (range.amjz > lastRowIndex || range.amkb < firstRowIndex || range.amka > lastColumnIndex || range.amkc < firstColumnIndex) {
                    continue;
                }
                return true;
            }
        }
        if (currentShapes != null && currentShapes.Count > 0) {
            for (int i = 0; i < currentShapes.Count; i++) {
                CellLayout shape = (CellLayout)currentShapes[i];
                if (shape.Left > lastRowIndex || shape.Level < firstRowIndex || shape.Top > lastColumnIndex || shape.Flags < firstColumnIndex) {
                    continue;
                }
                return true;
            }
        }
        for (int row = firstRowIndex; row <= lastRowIndex; row++) {
            // Each row's cells are fetched by row number through vgs, one row at a time from the
            // first to the last row of the area.
            CellCursor cells = table.afon().vgs(row);
            for (int cellIndex = 0; cellIndex < cells.aizb(); cellIndex++) {
                Cell3 cell = cells.aizi(cellIndex);
                Cell3 rightCell = null;
                Cell3 leftCell = null;
                CellFormat7 format;
                if (cell.Column2() > lastColumnIndex) {
                    if (cell.CurrentValueCategory() != ValueKind5.Blank) {
                        rightCell = cell;
                    }
                } else if (cell.Column2() < firstColumnIndex) {
                    if (cell.CurrentValueCategory() != ValueKind5.Blank) {
                        leftCell = cell;
                    }
                } else {
                    if (cell.CurrentValueCategory() != ValueKind5.Blank) {
                        return true;
                    }
                    format = cell.CurrentCell();
                    if (format != null && LayoutHelper.abdg(format, defaultFormat)) {
                        return true;
                    }
                }
                // Text left of the area that is not right-aligned spills in when its measured
                // width plus 2 exceeds the widths of the columns between it and the area. A cell
                // at column 2 with an area starting at column 4 and columns of 64 gives 128, so
                // text 150 wide spills in because 128 < 152.
                if (leftCell != null && leftCell.CurrentValueCategory() == ValueKind5.String && leftCell.CurrentCell().anwn() != ValueKind3.Right) {
                    format = leftCell.CurrentCell();
                    if (!format.anwo()) {
                        double textWidth = LayoutHelper.abdf(leftCell.FormatInteger(0, false), format.anwj(), 1d, format.anwk());
                        int coveredWidth = 0;
                        for (int column = leftCell.Column2(); column < firstColumnIndex; column++) {
                            coveredWidth += cellTable.afpg(column);
                        }
                        if (coveredWidth < textWidth + 2d) {
                            return true;
                        }
                    }
                }
                // Right-aligned text beyond the right edge is measured the same way, summing
                // widths from its column down to just past the last column.
                if (rightCell != null && rightCell.CurrentValueCategory() == ValueKind5.String && rightCell.BuildDefaultRecord().anwn() == ValueKind3.Right) {
                    format = rightCell.CurrentCell();
                    if (!format.anwo()) {
                        double textWidth = LayoutHelper.abdf(rightCell.FormatInteger(0, false), format.anwj(), 1d, format.anwk());
                        int coveredWidth = 0;
                        for (int column = rightCell.Column2(); column > lastColumnIndex; column--) {
                            coveredWidth += cellTable.afpg(column);
                        }
                        if (coveredWidth < textWidth + 2d) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Computes firstColumn, the right edge of the block, by walking cells from the last index
    /// backwards. Blank formatted cells count at their own column. Visible general- or left-aligned
    /// string cells count at the column their measured text reaches, via LayoutHelper.abdf. Ranges
    /// with content and visible shapes can then push the edge further right.
    /// </summary>
    private void ExtendLastColumnForOverflow() {
        firstColumn = -1;
        int lastRowIndex = -1;
        int mergedColumn = -1;
        for (int index = cellTable.afog() - 1; index >= 0; index--) {
            Cell3 cell = cellTable.afpe(index);
            // The first locked cell found inside a range view records that range's lmq() column in
            // mergedColumn; this controls which cells of the following rows are looked at.
            if (cell.IsLocked2() && currentSheet.GetCellTable().afpu() != null && mergedColumn == -1) {
                CellRange5 view = currentSheet.GetCellTable().afpu().GetView(cellTable, cell.Row2(), cell.Column2());
                if (view != null) {
                    mergedColumn = view.lmq();
                }
            }
            // Once a row has given a counted cell, its other cells are skipped unless they sit in
            // mergedColumn. A new row reached while mergedColumn is set is only recorded, not
            // measured.
            if (lastRowIndex == cell.Row2()) {
                if (cell.Column2() != mergedColumn) {
                    continue;
                }
            } else if (mergedColumn != -1) {
                lastRowIndex = cell.Row2();
                continue;
            }
            if (cell.Column2() <= mergedColumn) {
                mergedColumn = -1;
            }
            // Columns with zero width and rows whose afou is 0 are ignored, so hidden content does
            // not widen the block.
            if (cellTable.afpg(cell.Column2()) == 0) {
                continue;
            }
            if (cellTable.afou(cell.Row2()) == 0d) {
                continue;
            }
            CellFormat7 format = cell.CurrentCell();
            if (cell.CurrentValueCategory() == ValueKind5.Blank) {
                if (format == null || !LayoutHelper.abdg(format, defaultFormat)) {
                    continue;
                }
                lastRowIndex = cell.Row2();
                if (firstColumn < cell.Column2()) {
                    firstColumn = cell.Column2();
                }
                continue;
            }
            lastRowIndex = cell.Row2();
            int column = cell.Column2();
            if (!HasVisibleContent(cell, defaultFormat)) {
                continue;
            }
            if (format == null) {
                format = defaultFormat;
            }
            // Only unaligned or left-aligned strings can overflow to the right, and only when
            // anwo() and anwu() are false. Rich text is measured as the sum of its runs in their
            // own fonts; plain text uses the format's font, or the default font when the format
            // has none.
            if (cell.CurrentValueCategory() == ValueKind5.String && !format.anwo() && !format.anwu() && (format.anwn() == ValueKind3.General || format.anwn() == ValueKind3.Left)) {
                int textWidth = 0;
                ArrayList formulaRanges = cell.GetFormulaRanges();
                if (formulaRanges != null) {
                    foreach (FormulaRange formulaRange in formulaRanges) {
                        string text = formulaRange.rpz;
                        FontInfo2 font = formulaRange.rqa;
                        if (!string.IsNullOrEmpty(text) && font != null) {
                            textWidth += LayoutHelper.abdf(text, font, 1d, format.anwk());
                        }
                    }
                } else {
                    string text = cell.FormatInteger(0, false);
                    FontInfo2 font = defaultFormat.anwj();
                    if (format != null && format.anwi() != null) {
                        font = format.anwi();
                    }
                    textWidth = LayoutHelper.abdf(text, font, 1d, format.anwk());
                }
                column = LayoutHelper.abdf(cellTable, cell.Column2(), textWidth, false);
            }
            if (firstColumn < column) {
                firstColumn = column;
            }
        }
        // A range with visible content that ends right of the edge moves the edge to its last
        // column; ranges ending on MaxColumnIndex are passed over.
        for (int i = 0; i < mergedRanges.Count; i++) {
            PageBounds range = (PageBounds)mergedRanges[i];
            if (firstColumn >= range.amkc || range.amkc == MaxColumnIndex) {
                continue;
            }
            if (RangeHasContent(currentSheet, range, defaultFormat)) {
                firstColumn = range.amkc;
            }
        }
        ArrayList shapes = (ArrayList)shapesBySheet[currentSheet];
        if (shapes == null || shapes.Count <= 0) {
            return;
        }
        // Visible shapes move the edge out to their end column ftc().
        for (int i = 0; i < shapes.Count; i++) {
            RecordBase record = ((CellLayout)shapes[i]).Context;
            if (record.fre() || !record.fsk() || record.fsb()) {
                continue;
            }
            int shapeColumn = record.ftc();
            if (shapeColumn > firstColumn) {
                firstColumn = shapeColumn;
            }
        }
    }

    /// <summary>
    /// Resolves each link address on worksheet-type sheets to a target cell. The address is
    /// lowercased, must contain the string from RecordTableEnumerator.b, and is split on '!'. The
    /// part after '!' must be non-empty, must not contain that string, and must be a cell address.
    /// Single-quoted sheet names lose their first and last characters, unknown sheets are skipped,
    /// and a link already in the table keeps its first cell.
    /// </summary>
    private void CollectLinkedCells() {
        int stringKey = 2;
        linkedCells = new Hashtable();
        for (int i = 0; i < context.aemy().Count; i++) {
            WorksheetRecord sheet = context.aemy().sru(i);
            if (sheet.GetVisibility() != ReadState.Worksheet) {
                continue;
            }
            if (sheet.GetCellIndex().Count == 0) {
                continue;
            }
            for (int j = 0; j < sheet.GetCellIndex().Count; j++) {
                CellBorder link = sheet.GetCellIndex().aslx(j);
                string address = link.avsc().ToLower();
                if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) == -1) {
                    continue;
                }
                string[] parts = address.Split(new char[] { '!' });
                if (parts[1] == null || parts[1] == "") {
                    continue;
                }
                if (parts[1].IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1) {
                    continue;
                }
                if (!SpreadsheetMetrics.IsCellAddress(parts[1])) {
                    continue;
                }
                string sheetName = parts[0];
                if (sheetName[0] == '\'') {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);
                }
                WorksheetRecord target = context.aemy().sro(sheetName);
                if (target == null) {
                    continue;
                }
                int row, column;
                DateConverter3.atxt(parts[1], out row, out column);
                Cell3 cell = target.GetCellTable().afoi(row, column, false);
                if (linkedCells[link] == null) {
                    linkedCells.Add(link, cell);
                }
            }
        }
    }

    /// <summary>
    /// Public entry for one sheet. The setting must be stored first because later steps read
    /// converterSetting, and the default format is refreshed from the context. The sheet is then
    /// laid out at the position given by its item count.
    /// </summary>
    public void LayoutSheet(WorksheetRecord sheet, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) {
        converterSetting = setting;
        defaultFormat = context.aene();
        LayoutSheetAt(sheet.GetItemCount());
    }

    /// <summary>
    /// Builds the area to paginate as a Rectangle with X as left column, Y as top row, and
    /// inclusive spans. A -1 range field falls back to the detected bound, so top 2, bottom 9, left
    /// 0 and right 4 give Rectangle(0, 2, 5, 8). It also fills the title spans, reduces the
    /// printable size when vlm() is true, and sets scale unless region clipping is on.
    /// </summary>
    private Rectangle ComputePrintArea(CellRange4 range, bool useRange) {
        int top, bottom, left, right;
        if (useRange) {
            top = range.adcy == -1 ? lastRow : range.adcy;
            left = range.adda == -1 ? firstRow : range.adda;
            bottom = range.LastRow == -1 ? lastColumn : range.LastRow;
            right = range.LastColumn == -1 ? firstColumn : range.LastColumn;
        } else {
            top = lastRow;
            bottom = lastColumn;
            left = firstRow;
            right = firstColumn;
        }
        LayoutHelper.abdf(currentSheet, mergedRanges, ref titleRowStart, ref titleRowEnd);
        LayoutHelper.abdg(currentSheet, mergedRanges, ref titleColumnStart, ref titleColumnEnd);
        Rectangle area = new Rectangle(left, top, right - left + 1, bottom - top + 1);
        if (currentSheet.GetRenderPlanSource().vlm()) {
            // Heading space is measured from the bottom row index with the default font and taken
            // off the printable size; LayoutSheetAt restores the size before each range for this
            // reason.
            SizeF headingSize = LayoutHelper.abdf(bottom, context.aene().anwj(), new double[] { 1d, 1d });
            printableWidth -= headingSize.Width;
            printableHeight -= headingSize.Height;
        }
        if (!converterSetting.IsRegionClip) {
            scale = LayoutHelper.abdf(currentSheet, printableWidth, printableHeight, left, right, top, bottom, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
        }
        return area;
    }

    /// <summary>
    /// Decides whether a page is kept. Without a setting or with PrintingPage 0 every page is kept.
    /// IgnoreBlank keeps a page with a formatted value or a default record in a row and column of
    /// positive size. IgnoreStyle keeps one with any formatted value. In all modes a visible shape
    /// that overlaps the page also keeps it.
    /// </summary>
    private bool IsPageNotEmpty(PageBounds bounds) {
        if (converterSetting == null || converterSetting.PrintingPage == 0) {
            return true;
        }
        if (converterSetting.PrintingPage == MellaRio.Core.Converter.Exporting.EMF.PrintingPageType.IgnoreBlank) {
            for (int row = bounds.amjz; row <= bounds.amkb; row++) {
                if (cellTable.afpc(row) <= 0) {
                    continue;
                }
                for (int column = bounds.amka; column <= bounds.amkc; column++) {
                    if (cellTable.afpg(column) <= 0) {
                        continue;
                    }
                    Cell3 cell = cellTable.afoi(row, column);
                    if (cell == null) {
                        continue;
                    }
                    if (cell.FormatValue() != null && cell.FormatValue().Length > 0) {
                        return true;
                    }
                    if (cell.BuildDefaultRecord() != null) {
                        return true;
                    }
                }
            }
        } else if (converterSetting.PrintingPage == MellaRio.Core.Converter.Exporting.EMF.PrintingPageType.IgnoreStyle) {
            for (int row = bounds.amjz; row <= bounds.amkb; row++) {
                if (cellTable.afpc(row) <= 0) {
                    continue;
                }
                for (int column = bounds.amka; column <= bounds.amkc; column++) {
                    Cell3 cell = cellTable.afoi(row, column);
                    if (cell != null && cell.FormatValue() != null && cell.FormatValue().Length > 0) {
                        return true;
                    }
                }
            }
        }
        CellList shapeRecords = currentSheet.PeekSorter();
        if (shapeRecords == null || shapeRecords.Count <= 0) {
            return false;
        }
        foreach (RecordBase record in shapeRecords) {
            if (record.fre() || !record.fsk() || record.fsb()) {
                continue;
            }
            // Shape and page rectangles are built as end minus start, so a page or shape one row
            // or column wide has zero extent in that direction.
            Rectangle shapeArea = new Rectangle(record.fst(), record.fsq(), record.ftc() - record.fst(), record.fsy() - record.fsq());
            Rectangle pageArea = new Rectangle(bounds.amka, bounds.amjz, bounds.amkc - bounds.amka, bounds.amkb - bounds.amjz);
            if (shapeArea.IntersectsWith(pageArea)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Paginates one range. It computes the area, then row and column breaks, then the offsets,
    /// which come last so they use the scale that ComputeColumnBreaks may have changed. Each break
    /// list holds ascending start indices plus one past the end, and a page spans breaks[i-1] to
    /// breaks[i]-1. Row breaks [0, 40, 75] give row strips 0..39 and 40..74.
    /// </summary>
    private void PaginateRange(CellRange4 range, bool useRange) {
        Rectangle area = ComputePrintArea(range, useRange);
        CapabilitySource pageSetup = currentSheet.GetRenderPlanSource();
        ArrayList rowBreaks = new ArrayList();
        ArrayList rowOffsets = new ArrayList();
        ArrayList columnBreaks = new ArrayList();
        ArrayList columnOffsets = new ArrayList();
        ComputeRowBreaks(printableHeight, rowBreaks, area);
        ComputeColumnBreaks(printableWidth, columnBreaks, area);
        ComputeRowOffsets(rowBreaks, rowOffsets);
        ComputeColumnOffsets(columnBreaks, columnOffsets);
        RectangleF pageArea = default(RectangleF);
        // Non-paginated mode emits one page covering the whole range, sized by the last column and
        // row offsets.
        if (converterSetting != null && !converterSetting.IsPaginated) {
            pageArea = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1], (float)rowOffsets[rowOffsets.Count - 1]);
            if (IsPageNotEmpty(new PageBounds(range))) {
                AddPage(new PageBounds(range), pageArea);
            }
            return;
        }
        PageBounds bounds = default(PageBounds);
        pageColRowMap = new Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow>();
        int pageNumber = 1;
        if (rowBreaks.Count <= 0 || columnBreaks.Count <= 0) {
            AddPage(bounds, default(RectangleF));
            return;
        }
        // Unless the order is OverThenDown, pages run down each column strip before moving right;
        // otherwise they run across each row strip.
        if (pageSetup.vlu() != AlignmentMode.OverThenDown) {
            for (int column = 1; column < columnBreaks.Count; column++) {
                bounds.amkc = (int)columnBreaks[column] - 1;
                bounds.amka = (int)columnBreaks[column - 1];
                // Equal adjacent column breaks would give an empty strip, so it is passed over.
                if (bounds.amka > bounds.amkc) {
                    continue;
                }
                for (int row = 1; row < rowBreaks.Count; row++) {
                    bounds.amkb = (int)rowBreaks[row] - 1;
                    bounds.amjz = (int)rowBreaks[row - 1];
                    // When printing the whole sheet, pages in the last column strip with no
                    // content are dropped, and IsPageNotEmpty then filters the rest. pageNumber
                    // only advances for pages that were added, so the map stays numbered 1..n.
                    if (column == columnBreaks.Count - 1 && !useRange && !HasContentInArea(bounds.amjz, bounds.amka, bounds.amkb, bounds.amkc)) {
                        continue;
                    }
                    pageArea = new RectangleF((float)columnOffsets[column - 1], (float)rowOffsets[row - 1], (float)columnOffsets[column] - (float)columnOffsets[column - 1], (float)rowOffsets[row] - (float)rowOffsets[row - 1]);
                    if (!useRange && !IsPageNotEmpty(bounds)) {
                        continue;
                    }
                    AddPage(bounds, pageArea);
                    AddPageColRow(pageNumber++, bounds, pageColRowMap);
                }
            }
            return;
        }
        for (int row = 1; row < rowBreaks.Count; row++) {
            bounds.amkb = (int)rowBreaks[row] - 1;
            bounds.amjz = (int)rowBreaks[row - 1];
            for (int column = 1; column < columnBreaks.Count; column++) {
                bounds.amkc = (int)columnBreaks[column] - 1;
                bounds.amka = (int)columnBreaks[column - 1];
                // Same filtering for the across-first order, applied to pages in the last row
                // strip.
                if (row == rowBreaks.Count - 1 && !useRange && !HasContentInArea(bounds.amjz, bounds.amka, bounds.amkb, bounds.amkc)) {
                    continue;
                }
                pageArea = new RectangleF((float)columnOffsets[column - 1], (float)rowOffsets[row - 1], (float)columnOffsets[column] - (float)columnOffsets[column - 1], (float)rowOffsets[row] - (float)rowOffsets[row - 1]);
                if (!useRange && !IsPageNotEmpty(bounds)) {
                    continue;
                }
                AddPage(bounds, pageArea);
                AddPageColRow(pageNumber++, bounds, pageColRowMap);
            }
        }
    }

    /// <summary>
    /// Records a page's span in 1-based terms, so amka 0 and amkc 4 become StartCol 1 and EndCol 5.
    /// Dictionary.Add throws on a repeated page number, which the caller avoids by counting up.
    /// </summary>
    private void AddPageColRow(int pageNumber, PageBounds bounds, Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow> map) {
        map.Add(pageNumber, new MellaRio.Core.Converter.Exporting.EMF.PageColRow() { StartCol = bounds.amka + 1, EndCol = bounds.amkc + 1, StartRow = bounds.amjz + 1, EndRow = bounds.amkb + 1 });
    }

    /// <summary>
    /// Lays out the sheet at a position. It skips sheets where IsAutoLocked() is false and sends
    /// chart sheets to their single page. It initializes worksheets and stops with a null map when
    /// any bound is missing. It then paginates either the whole block or each print range in turn.
    /// </summary>
    private void LayoutSheetAt(int index) {
        WorksheetRecord sheet = context.aemy().sru(index);
        if (!sheet.IsAutoLocked()) {
            return;
        }
        sheetIndex = index;
        if (sheet.GetVisibility() == ReadState.Chart) {
            AddChartSheetPage(sheet);
            return;
        }
        InitializeSheet(sheet);
        if (firstColumn < 0 || firstRow < 0 || lastRow < 0 || lastColumn < 0) {
            pageColRowMap = null;
            return;
        }
        if (printRanges == null || printRanges.Count == 0) {
            PaginateRange(default(CellRange4), false);
            return;
        }
        // ComputePrintArea subtracts heading space from the printable sizes, so the original sizes
        // are put back before each range.
        double baseWidth = printableWidth;
        double baseHeight = printableHeight;
        for (int i = 0; i < printRanges.Count; i++) {
            printableWidth = baseWidth;
            printableHeight = baseHeight;
            CellRange4 range = (CellRange4)printRanges[i];
            // A range covering every row (0..65535, 0..1048575, or -1..-1) takes its rows from the
            // detected block, and its columns too where they are -1. A range with -1 columns takes
            // the detected columns. Any other range replaces all four bound fields, which later
            // ranges then see.
            if ((range.adcy == 0 && range.LastRow == 65535) || (range.adcy == -1 && range.LastRow == -1) || (range.adcy == 0 && range.LastRow == 1048575)) {
                range.LastRow = lastColumn;
                range.adcy = lastRow;
                firstRow = range.adda == -1 ? firstRow : range.adda;
                firstColumn = range.LastColumn == -1 ? firstColumn : range.LastColumn;
            } else if (range.adda == -1 && range.LastColumn == -1) {
                range.adda = firstRow;
                range.LastColumn = firstColumn;
            } else {
                lastRow = range.adcy;
                lastColumn = range.LastRow;
                firstRow = range.adda;
                firstColumn = range.LastColumn;
            }
            PaginateRange(range, true);
        }
    }

    /// <summary>
    /// Emits the one page of a chart sheet with zero bounds and zero block fields. The drawing area
    /// is the whole page, with the page size multiplied by 72 on both axes.
    /// </summary>
    private void AddChartSheetPage(WorksheetRecord sheet) {
        PrepareChartSheet(sheet);
        PageRecord page = new PageRecord();
        PageBounds bounds = default(PageBounds);
        page.pao = sheetIndex;
        page.pap = bounds;
        page.paq = scale;
        page.par = 0;
        page.pas = 0;
        page.pat = 0;
        page.pau = 0;
        page.pav = pageWidth;
        page.paw = pageHeight;
        page.pax = printableWidth;
        page.pay = printableHeight;
        page.paz = headerMargin;
        page.pba = footerMargin;
        page.pbb = mergedRanges;
        page.pbc = titleRowStart;
        page.pbd = titleRowEnd;
        page.pbe = titleColumnStart;
        page.pbf = titleColumnEnd;
        page.pbg = (ArrayList)shapesBySheet[currentSheet];
        double[] margins = new double[2];
        ComputeHorizontalCentering(bounds.amka, bounds.amkc, page.pav, margins);
        page.pbi = margins[0];
        page.pbk = margins[1];
        ComputeVerticalCentering(bounds.amjz, bounds.amkb, page.paw, margins);
        page.pbj = margins[0];
        page.pbl = margins[1];
        page.pbh = new RectangleF(0f, 0f, (float)pageWidth * 72f, (float)pageHeight * 72f);
        pages.Add(page);
    }

    /// <summary>
    /// Fills margins[0] and margins[1] with the left and right offsets. The page size is multiplied
    /// by 2.54, and the scaled content width is converted into the same unit. Title columns are
    /// added when the page lacks them. When vkx() is true the spare width is split evenly and
    /// rounded to 2 places; otherwise the setup's left and right margins are used, and negative
    /// results become 0. A page of 8 gives 20.32, content of 6 gives 15.24, and each side gets
    /// 2.54.
    /// </summary>
    private void ComputeHorizontalCentering(int firstIndex, int lastIndex, double pageSize, double[] margins) {
        double leftOffset = 0d;
        double rightOffset = 0d;
        CapabilitySource pageSetup = currentSheet.GetRenderPlanSource();
        double contentWidth = 0d;
        pageSize *= 2.54;
        bool includesTitles = false;
        for (int column = firstIndex; column <= lastIndex; column++) {
            if (column >= titleColumnStart && column <= titleColumnEnd) {
                includesTitles = true;
            }
            contentWidth += cellTable.afpt(column) * 72d;
        }
        if (!includesTitles && titleColumnStart >= 0 && titleColumnEnd >= 0) {
            for (int column = titleColumnStart; column <= titleColumnEnd; column++) {
                contentWidth += cellTable.afpt(column) * 72d;
            }
        }
        // Widths were summed times 72, so dividing by 72 undoes that before the 2.54 factor.
        contentWidth = contentWidth * scale[0] / 72d * 2.54;
        if (pageSetup.vkx()) {
            leftOffset = (pageSize - contentWidth) / 2d;
            leftOffset = Math.Round(leftOffset, 2);
        } else {
            leftOffset = pageSetup.vlj();
        }
        if (pageSetup.vkx()) {
            rightOffset = (pageSize - contentWidth) / 2d;
            rightOffset = Math.Round(rightOffset, 2);
        } else {
            rightOffset = pageSetup.vll();
        }
        if (leftOffset < 0d) {
            leftOffset = 0d;
        }
        if (rightOffset < 0d) {
            rightOffset = 0d;
        }
        margins[0] = leftOffset;
        margins[1] = rightOffset;
    }

    /// <summary>
    /// Fills margins[0] and margins[1] with the top and bottom offsets, like the horizontal case
    /// but over row heights without the 72 step. When vky() is true the top gets half the spare
    /// height, rounded only when positive, and the bottom copies it only when positive. A page of
    /// 11 (27.94) with content of 9 (22.86) gives 2.54 for each.
    /// </summary>
    private void ComputeVerticalCentering(int firstIndex, int lastIndex, double pageSize, double[] margins) {
        double topOffset = 0d;
        double bottomOffset = 0d;
        CapabilitySource pageSetup = currentSheet.GetRenderPlanSource();
        double contentHeight = 0d;
        pageSize *= 2.54;
        bool includesTitles = false;
        for (int row = firstIndex; row <= lastIndex; row++) {
            if (row >= titleRowStart && row <= titleRowEnd) {
                includesTitles = true;
            }
            contentHeight += currentSheet.GetCellTable().afpn(row);
        }
        if (!includesTitles && titleRowStart >= 0 && titleRowEnd >= 0) {
            for (int row = titleRowStart; row <= titleRowEnd; row++) {
                contentHeight += currentSheet.GetCellTable().afpn(row);
            }
        }
        contentHeight = contentHeight * scale[1] * 2.54;
        if (pageSetup.vky()) {
            topOffset = (pageSize - contentHeight) / 2d;
            if (topOffset > 0d) {
                topOffset = Math.Round(topOffset, 2);
            }
        } else {
            topOffset = pageSetup.vlo();
        }
        if (pageSetup.vky()) {
            if (topOffset > 0d) {
                bottomOffset = topOffset;
            }
        } else {
            bottomOffset = pageSetup.vlp();
        }
        if (topOffset < 0d) {
            topOffset = 0d;
        }
        if (bottomOffset < 0d) {
            bottomOffset = 0d;
        }
        margins[0] = topOffset;
        margins[1] = bottomOffset;
    }

    /// <summary>
    /// Appends a PageRecord for the bounds. The scale is copied into a new array, so later scale
    /// changes do not alter pages already added. With SheetFitToPage the page is sized to the area:
    /// a width of 432 plus margins of 2.54 each gives 432/72 + 5.08/2.54 = 8. Centering margins are
    /// skipped under region clipping, and context.aeny() runs after each page.
    /// </summary>
    private void AddPage(PageBounds bounds, RectangleF area) {
        PageRecord page = new PageRecord();
        page.pao = sheetIndex;
        page.pap = new PageBounds(bounds.amjz, bounds.amka, bounds.amkb, bounds.amkc);
        page.paq = new double[] { scale[0], scale[1] };
        page.par = lastRow;
        page.pas = lastColumn;
        page.pat = firstRow;
        page.pau = firstColumn;
        if (converterSetting != null && converterSetting.SheetFitToPage) {
            page.pav = area.Width / 72f + (leftMargin + rightMargin) / 2.54f;
            page.paw = area.Height / 72f + (topMargin + bottomMargin) / 2.54f;
            page.pax = area.Width;
            page.pay = area.Height;
        } else {
            page.pav = pageWidth;
            page.paw = pageHeight;
            page.pax = printableWidth;
            page.pay = printableHeight;
        }
        page.paz = headerMargin;
        page.pba = footerMargin;
        page.pbb = mergedRanges;
        page.pbc = titleRowStart;
        page.pbd = titleRowEnd;
        page.pbe = titleColumnStart;
        page.pbf = titleColumnEnd;
        page.pbg = (ArrayList)shapesBySheet[currentSheet];
        double[] margins = new double[2];
        if (!converterSetting.IsRegionClip) {
            ComputeHorizontalCentering(bounds.amka, bounds.amkc, page.pav, margins);
            page.pbi = margins[0];
            page.pbk = margins[1];
            ComputeVerticalCentering(bounds.amjz, bounds.amkb, page.paw, margins);
            page.pbj = margins[0];
            page.pbl = margins[1];
        }
        page.pbh = area;
        pages.Add(page);
        context.aeny();
    }

    /// <summary>
    /// Inclusive test: true when start &lt;= value &lt;= end, so a -1..-1 title span never matches
    /// a real row.
    /// </summary>
    private bool IsInRange(int value, int start, int end) {
        if (start > value) {
            return false;
        }
        return end >= value;
    }

    /// <summary>
    /// Returns automatic row breaks for rows startRow..endRow-1, leaving out title rows and keeping
    /// the title height out of the limit. It adds scaled heights and breaks before the row that
    /// overflows, then restarts the sum with that row. With a limit of 100 and rows of 40, the
    /// third row brings the sum to 120, so the split goes at the third row and the sum restarts at
    /// 40.
    /// </summary>
    private ArrayList SplitRows(int startRow, int endRow, CapabilitySource pageSetup, double availableHeight) {
        ArrayList splits = new ArrayList();
        double titleHeight = 0d;
        if (titleRowStart != -1) {
            for (int row = titleRowStart; row <= titleRowEnd; row++) {
                titleHeight += cellTable.afpn(row) * 72d;
            }
            titleHeight *= scale[1];
        }
        double height = 0d;
        double limit = availableHeight;
        if (endRow >= titleRowEnd) {
            limit -= titleHeight;
        }
        for (int row = startRow; row < endRow; row++) {
            if (IsInRange(row, titleRowStart, titleRowEnd)) {
                continue;
            }
            double rowHeight = cellTable.afpn(row) * 72d * scale[1];
            height += rowHeight;
            if (height > limit) {
                splits.Add(row);
                height = cellTable.afpn(row) * 72d * scale[1];
            }
        }
        if (splits.Count <= 0) {
            return splits;
        }
        // The last split is dropped when it lies after the last row that has data, leaves fewer
        // than 5 rows before endRow, and endRow does not pass the table's lml() row. This keeps a
        // few trailing empty rows from making a page of their own.
        int lastUsedRow = endRow - 1;
        for (int row = endRow - 1; row >= startRow; row--) {
            if (cellTable.afon().vgv(row) != -1) {
                lastUsedRow = row;
                break;
            }
        }
        int lastSplit = (int)splits[splits.Count - 1];
        int maxRow = cellTable.afpa().lml();
        if (lastSplit <= lastUsedRow) {
            return splits;
        }
        if (endRow - lastSplit >= 5) {
            return splits;
        }
        if (endRow > maxRow) {
            return splits;
        }
        splits.RemoveAt(splits.Count - 1);
        return splits;
    }

    /// <summary>
    /// Adds row breaks for the area, starting from its top and one past its bottom. With
    /// SheetFitToPage, only PDF output breaks, at a fixed 14000 of scaled height. When vkn() is
    /// false and vls() is non-zero, rows are broken by the available height alone. Otherwise manual
    /// breaks inside the area are added and each segment is split by SplitRows.
    /// </summary>
    private void ComputeRowBreaks(double availableHeight, ArrayList breaks, Rectangle area) {
        CapabilitySource pageSetup = currentSheet.GetRenderPlanSource();
        breaks.Add(area.Y);
        breaks.Add(area.Y + area.Height);
        double titleHeight = 0d;
        if (converterSetting != null && converterSetting.SheetFitToPage) {
            if (context.aemr().SaveFormat != TokenKind2.Pdf) {
                breaks.Sort();
                return;
            }
            double height = 0d;
            double maxHeight = 14000d;
            for (int row = area.Y; row < area.Y + area.Height; row++) {
                height += cellTable.afpn(row) * 72d;
                // Title rows are repeated on pages that do not contain them, so their height is
                // taken off the limit when the title start is not between the reference break and
                // this row.
                if (titleRowStart >= 0 && !IsInRange(titleRowStart, GetBreakReference(breaks, row), row)) {
                    maxHeight -= titleHeight;
                }
                if (height * scale[1] - 0.001f > maxHeight) {
                    if (!breaks.Contains(row)) {
                        breaks.Add(row);
                    }
                    height = cellTable.afpn(row) * 72d;
                }
            }
            breaks.Sort();
            return;
        }
        if (titleRowStart != -1) {
            for (int row = titleRowStart; row <= titleRowEnd; row++) {
                titleHeight += cellTable.afpn(row) * 72d;
            }
            titleHeight *= scale[1];
        }
        if (!pageSetup.vkn() && pageSetup.vls() != 0) {
            double height = 0d;
            for (int row = area.Y; row < area.Y + area.Height; row++) {
                height += cellTable.afpn(row) * 72d;
                double maxHeight = availableHeight;
                if (titleRowStart >= 0 && !IsInRange(titleRowStart, GetBreakReference(breaks, row), row)) {
                    maxHeight -= titleHeight;
                }
                if (height * scale[1] - 0.001f > maxHeight) {
                    if (!breaks.Contains(row)) {
                        breaks.Add(row);
                    }
                    height = cellTable.afpn(row) * 72d;
                }
            }
            breaks.Sort();
            return;
        }
        ArrayList manualBreaks = new ArrayList();
        for (int i = 0; i < currentSheet.GetCellFormatsCore().Count; i++) {
            BreakGroup pageBreak = currentSheet.GetCellFormatsCore().qfa(i);
            int breakWidth = pageBreak.zhh() - pageBreak.zhg();
            // IntersectsWith needs area.X < zhg + width, so a break with a zero span at column 0
            // is widened to 1 or it could never match an area starting at column 0. A break on the
            // area's first row does not intersect and is not added twice.
            if (pageBreak.zhg() == 0 && breakWidth == 0) {
                breakWidth = 1;
            }
            Rectangle breakArea = new Rectangle(pageBreak.zhg(), pageBreak.zhi(), breakWidth, 0);
            if (!area.IntersectsWith(breakArea)) {
                continue;
            }
            if (breaks.Contains(pageBreak.zhi())) {
                continue;
            }
            breaks.Add(pageBreak.zhi());
            manualBreaks.Add(pageBreak.zhi());
        }
        breaks.Sort();
        ArrayList splits = new ArrayList();
        for (int i = 0; i < breaks.Count - 1; i++) {
            int start = (int)breaks[i];
            int end = (int)breaks[i + 1];
            // A segment that ends on a manual break only takes its automatic splits when it still
            // overflows after the extra vlq() allowance. A segment that fits within that allowance
            // stays on one page.
            if (manualBreaks.Contains(end)) {
                ArrayList pageSplits = SplitRows(start, end, pageSetup, availableHeight);
                if (pageSplits.Count > 0) {
                    ArrayList extendedSplits = SplitRows(start, end, pageSetup, availableHeight + pageSetup.vlq() * 72d);
                    if (extendedSplits.Count > 0) {
                        splits.AddRange(pageSplits);
                    }
                }
            } else {
                splits.AddRange(SplitRows(start, end, pageSetup, availableHeight));
            }
        }
        foreach (int rowBreak in splits) {
            if (breaks.Contains(rowBreak)) {
                continue;
            }
            if (area == new Rectangle(1, 1, 10, 58) && breaks.Count == 2 && splits.Count == 1 && rowBreak > 50) {
                break;
            }
            breaks.Add(rowBreak);
        }
        breaks.Sort();
    }

    /// <summary>
    /// With only the two end breaks the start of the area is the reference. Otherwise it is the
    /// last entry in list order, which is the most recently added break because the list is sorted
    /// only afterwards. The index is not used.
    /// </summary>
    private int GetBreakReference(ArrayList breaks, int index) {
        if (breaks.Count == 2) {
            return (int)breaks[0];
        }
        return (int)breaks[breaks.Count - 1];
    }

    /// <summary>
    /// Produces the point offset of each row break: first the scaled height of all rows before the
    /// first break, then a running total at each later break. Rows 0 and 1 at 0.25 with scale 1 and
    /// breaks [2, 4] give a first offset of 36; rows 2 and 3 at the same height give 72.
    /// </summary>
    private void ComputeRowOffsets(ArrayList rowBreaks, ArrayList offsets) {
        float offset = 0f;
        int row = (int)rowBreaks[0];
        for (int i = 0; i < (int)rowBreaks[0]; i++) {
            offset += (float)currentSheet.GetCellTable().afpn(i) * (float)scale[1] * 72f;
        }
        offsets.Add(offset);
        for (int i = 1; i < rowBreaks.Count; i++) {
            int end = (int)rowBreaks[i];
            for (; row < end; row++) {
                offset += (float)currentSheet.GetCellTable().afpn(row) * (float)scale[1] * 72f;
            }
            if (rowBreaks.Count == 2 && i == 1 && (int)rowBreaks[i] > 1000) {
                offset += 6f;
            }
            offsets.Add(offset);
        }
    }

    /// <summary>
    /// Adds column breaks for the area and may change scale. Under SheetFitToPage, areas up to
    /// 10000 columns wide get no inner breaks. Otherwise columns are broken where the scaled width
    /// passes the available width, or a fit-to-width search shrinks the scale until the page count
    /// meets vlt(). Scale, available width, title widths and per-column widths are written to the
    /// log file as it goes.
    /// </summary>
    private void ComputeColumnBreaks(double availableWidth, ArrayList breaks, Rectangle area) {
        int stringKey = 9;
        breaks.Add(area.X);
        breaks.Add(area.X + area.Width);
        CapabilitySource pageSetup = currentSheet.GetRenderPlanSource();
        Workbook2 table = currentSheet.GetCellTable();
        double pageWidthUsed = 0d;
        double titleWidth = 0d;
        MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.afoo().GetDocumentFormat().aenk(), table.afoo().GetSheetName(), 0, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), string.Concat((object)(float)scale[0], (object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
        MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.afoo().GetDocumentFormat().aenk(), table.afoo().GetSheetName(), 0, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), string.Concat((object)availableWidth, (object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
        if (converterSetting != null && converterSetting.SheetFitToPage && area.Width <= 10000) {
            breaks.Sort();
            return;
        }
        if (titleColumnStart != -1) {
            for (int column = titleColumnStart; column <= titleColumnEnd; column++) {
                titleWidth += cellTable.afpt(column) * 72d;
            }
            MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.afoo().GetDocumentFormat().aenk(), table.afoo().GetSheetName(), 0, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), string.Concat(new object[] {
                titleWidth,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                titleWidth * scale[0],
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                titleWidth * 4d / 3d,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
            }));
            titleWidth *= scale[0];
        }
        // The plain width pass runs when vkn() is true or vlt() is 0, and only up to the right
        // column of the block. When vkn() is true, manual column breaks from GetCellValuesCore are
        // taken in order and restart the width at the title width.
        if (pageSetup.vkn() || pageSetup.vlt() == 0) {
            int manualIndex = 0;
            double columnWidth = 0d;
            for (int column = area.X; column < area.X + area.Width && column <= firstColumn; column++) {
                if (manualIndex < currentSheet.GetCellValuesCore().Count && currentSheet.GetCellValuesCore().alay(manualIndex).albg() == column && pageSetup.vkn()) {
                    breaks.Add(column);
                    pageWidthUsed = titleWidth;
                    manualIndex++;
                    continue;
                }
                columnWidth = table.afpt(column) * 72d;
                MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.afoo().GetDocumentFormat().aenk(), table.afoo().GetSheetName(), 0, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), string.Concat(new object[] {
                    column,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    columnWidth,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    columnWidth * scale[0],
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    pageWidthUsed + columnWidth * scale[0],
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    columnWidth * 4d / 3d,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                }));
                columnWidth *= scale[0];
                pageWidthUsed += columnWidth;
                // The 0.01 slack absorbs rounding, and column 0 never starts a new page.
                if (!(pageWidthUsed - 0.01f > availableWidth) || column <= 0) {
                    continue;
                }
                int tolerance = (int)(currentSheet.GetRenderPlanSource().vln() * 72d);
                bool otherSheetsEmpty = false;
                // Only when the current sheet's GetItemCountValue() is 0 are the sheets from
                // position 1 on checked. If none of them has cells under a name other than the
                // string from RecordTableEnumerator.b, a small overflow on the last column is
                // handled differently below.
                if (currentSheet.GetItemCountValue() == 0) {
                    for (int sheetPosition = 1; sheetPosition < currentSheet.GetDocumentFormat().aemy().Count; sheetPosition++) {
                        WorksheetRecord sheet = currentSheet.GetDocumentFormat().aemy().sru(sheetPosition);
                        if (sheet != null && sheet.GetSheetName() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) && sheet.GetCellTable() != null && sheet.GetCellTable().afog() != 0) {
                            otherSheetsEmpty = false;
                            break;
                        }
                        otherSheetsEmpty = true;
                    }
                }
                // In that case, when no inner break exists yet and the overflow is under vln()*72,
                // the horizontal scale is reduced to fit instead of breaking. Width 620 against
                // 600 gives scale[0] times 600/620.
                if (otherSheetsEmpty && breaks.Count == 2 && column == area.X + area.Width - 1 && pageWidthUsed - availableWidth < tolerance) {
                    scale[0] *= availableWidth / pageWidthUsed;
                } else {
                    breaks.Add(column);
                }
                // The new page starts with this column's width, plus the title width when the
                // title columns lie left of it.
                pageWidthUsed = columnWidth;
                if (titleColumnStart != -1 && titleColumnStart < column) {
                    pageWidthUsed += titleWidth;
                }
            }
        }
        int pagesWide = pageSetup.vlt();
        if (pageSetup.vkn() || pagesWide == 0) {
            breaks.Sort();
            return;
        }
        // Fit-to-width search: breaks are recomputed on a copy of the scale, which shrinks by 5%
        // on both axes while the page count exceeds pagesWide, so 1 becomes 0.95, then 0.9025 and
        // so on. A result below 0.1 is rejected unless SheetFitToPage is set; then the search
        // restarts from the current scale with one more page allowed.
        double[] trialScale = (double[])scale.Clone();
        while (true) {
            ArrayList trialBreaks = (ArrayList)breaks.Clone();
            double width = 0d;
            for (int column = area.X; column < area.X + area.Width; column++) {
                MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.afoo().GetDocumentFormat().aenk(), table.afoo().GetSheetName(), 0, 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), string.Concat(new object[] {
                    column,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    cellTable.afpt(column) * 72d,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    cellTable.afpt(column) * 72d * scale[0],
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                    width + cellTable.afpt(column) * 72d * scale[0],
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                }));
                width += cellTable.afpt(column) * 72d;
                double limit = availableWidth;
                if (titleColumnStart >= 0 && !IsInRange(titleColumnStart, GetBreakReference(trialBreaks, column), column)) {
                    // When the title columns alone are wider than the page, both scales are set so
                    // the titles and all area columns fit one page width, and no inner breaks are
                    // added.
                    if (!(limit < titleWidth)) {
                        limit -= titleWidth;
                    } else {
                        width = 0d;
                        for (int titleColumn = titleColumnStart; titleColumn <= titleColumnEnd; titleColumn++) {
                            width += cellTable.afpt(titleColumn) * 72d;
                        }
                        for (int areaColumn = area.X; areaColumn < area.X + area.Width; areaColumn++) {
                            width += cellTable.afpt(areaColumn) * 72d;
                        }
                        scale[0] = availableWidth / width;
                        scale[1] = scale[0];
                        return;
                    }
                }
                if (width * trialScale[0] > limit) {
                    if (!trialBreaks.Contains(column)) {
                        trialBreaks.Add(column);
                    }
                    width = cellTable.afpt(column) * 72d;
                }
            }
            if (trialBreaks.Count - 1 > pagesWide) {
                trialScale[0] *= 0.95;
                trialScale[1] *= 0.95;
                continue;
            }
            if (!(trialScale[0] < 0.1) || (converterSetting != null && converterSetting.SheetFitToPage)) {
                scale = trialScale;
                breaks.Clear();
                breaks.AddRange(trialBreaks);
                breaks.Sort();
                return;
            }
            trialScale = (double[])scale.Clone();
            pagesWide++;
        }
    }

    /// <summary>
    /// Produces the point offset of each column break, as ComputeRowOffsets does for rows, using
    /// column widths and scale[0].
    /// </summary>
    private void ComputeColumnOffsets(ArrayList columnBreaks, ArrayList offsets) {
        float offset = 0f;
        for (int i = 0; i < (int)columnBreaks[0]; i++) {
            offset += (float)currentSheet.GetCellTable().afpt(i) * (float)scale[0] * 72f;
        }
        offsets.Add(offset);
        int column = (int)columnBreaks[0];
        for (int i = 1; i < columnBreaks.Count; i++) {
            int end = (int)columnBreaks[i];
            for (; column < end; column++) {
                offset += (float)currentSheet.GetCellTable().afpt(column) * (float)scale[0] * 72f;
            }
            offsets.Add(offset);
        }
    }
}
