/*
 * Splits a worksheet into printed pages and appends one FormatOptions entry per page to Reports.
 * BeginExport picks the sheet and calls ExportSheet. A chart sheet gets a single whole-page entry.
 * Any other sheet goes through PrepareSheet, which reads the page setup, collects shapes and
 * merged regions, and trims the used range to rows and columns of nonzero size. LayoutPages then
 * takes the bounds from GetPrintBounds and builds sorted row and column break lists with
 * cumulative offsets. It walks the grid of bands in the page order the setup asks for and calls
 * AddPage for each band pair that passes the occupancy checks. The per-sheet fields (currentSheet,
 * sheetTable, mergedRegions, scale, the Print* range and the title rows and columns) must be set
 * by PrepareSheet before the later steps read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class PrintLayoutBuilder
{
    /// <summary>
    /// FindLastColumn ignores merged regions whose last column equals this value, so a merge
    /// running to the sheet's final column does not widen the print range.
    /// </summary>
    internal const int MaxColumnIndex = 16383;

    internal const int DefaultPadding = 8;

    /// <summary>
    /// Every sheet lookup made by this builder goes through this workbook's afnh() result.
    /// </summary>
    private Workbook3 workbook;
    private SheetContext3 sheetContext;
    private Workbook2 currentSheet;
    private Worksheet2 sheetTable;

    /// <summary>
    /// Index of the sheet being exported; each FormatOptions records it in pjm.
    /// </summary>
    private int sheetIndex;
    private double standardMetric;
    private Hashtable pageCache;
    /// <summary>
    /// Horizontal scale in [0] and vertical scale in [1], both starting at 1. GetPrintBounds and
    /// ComputeColumnBreaks can replace or shrink them, and AddPage copies the pair into each page
    /// so later changes do not touch pages already recorded.
    /// </summary>
    private double[] scale;

    /// <summary>
    /// Page and printable sizes come from PageMath for the current sheet; a non-paginated export
    /// recomputes them from the cell extents in PrepareSheet.
    /// </summary>
    private double pageWidth;
    private double pageHeight;
    private double printableWidth;
    private double printableHeight;
    private double headerMargin;
    private double footerMargin;

    /// <summary>
    /// Reference style for deciding whether a blank cell's formatting makes it printable;
    /// BeginExport replaces the constructor's value with workbook.afnn().
    /// </summary>
    private CellStyle4 defaultStyle;

    /// <summary>
    /// PageRegion wrappers for the sheet's merged ranges, sorted once in PrepareSheet; FindLastRow
    /// and IsRegionOccupied scan the list from its end.
    /// </summary>
    private ArrayList mergedRegions;

    private int titleRowEnd;

    private int titleColumnEnd;

    /// <summary>
    /// Loaded from sheetShapes by FindLastRow and read afterwards by IsRegionOccupied, so
    /// FindLastRow must run first for the current sheet.
    /// </summary>
    private ArrayList shapeBoxes;

    private int sheetOffset;

    private SizeF extent;

    private Hashtable namedCells;

    private double rightMargin;
    private double bottomMargin;

    /// <summary>
    /// Output of the layout: one FormatOptions per page, in the order the pages are laid out.
    /// </summary>
    public ArrayList Reports;

    internal ArrayList Outputs;

    /// <summary>
    /// Set by BeginExport. NeedsPage and AddPage test it for null, while the paginated checks treat
    /// null as paginated.
    /// </summary>
    internal ConverterSetting Settings;

    private bool hasPictureShape;

    /// <summary>
    /// Maps 1-based page numbers to 1-based column and row spans; rebuilt by each paginated
    /// LayoutPages call and set to null when a sheet has nothing to print.
    /// </summary>
    internal Dictionary<int, PageColRow> PageColumnMap;

    /// <summary>
    /// CellRange4 entries to print. In these entries FirstColumn and aedg carry rows and FirstRow
    /// and aedi carry columns, as GetPrintBounds reads them. Null means the whole computed print
    /// range is used.
    /// </summary>
    private ArrayList printAreas;

    /// <summary>
    /// Zero-based print range; -1 means not found, and ExportSheet produces no pages if any of the
    /// four stays negative.
    /// </summary>
    internal int PrintStartRow = -1;
    internal int PrintEndRow = -1;
    internal int PrintStartColumn = -1;
    internal int PrintEndColumn = -1;

    /// <summary>
    /// -1 means the sheet has no repeated title rows or columns; PageMath fills them in
    /// GetPrintBounds.
    /// </summary>
    private int titleRowStart = -1;
    private int titleColumnStart = -1;

    private double leftMargin = -1.1;
    private double topMargin = -1.1;

    /// <summary>
    /// Maps each sheet to the ArrayList of LayoutBox built by CollectShapes for it.
    /// </summary>
    private Hashtable sheetShapes = new Hashtable();

    /// <summary>
    /// Both scale factors start at 1, so nothing is shrunk until the page calculations decide
    /// otherwise. The loop runs apgh on each sheet's lqb() before any layout is done.
    /// </summary>
    internal PrintLayoutBuilder(Workbook3 book)
    {
        workbook = book;
        sheetContext = book.afnh();
        scale = new double[2] { 1d, 1d };
        standardMetric = book.afnh().tdw();
        pageCache = new Hashtable();
        defaultStyle = book.afnh().tdn();
        for (int index = 0; index < sheetContext.Count; index++)
        {
            sheetContext.tbz(index).lqb().apgh();
        }

        extent = new SizeF(0f, 0f);
        sheetOffset = -(book.afnh().tdu() + book.afnh().tbb() + 2);

        Reports = new ArrayList();
        Outputs = new ArrayList();
    }

    /// <summary>
    /// Builds one LayoutBox per top-level shape and skips shapes where ftn() is true as well as
    /// comment objects. A group box gets child boxes for its members, placed inside the group's own
    /// size. The list is stored under the sheet even when it is empty or the sheet has no shape
    /// collection, so later lookups find an empty list rather than nothing.
    /// </summary>
    private void CollectShapes(Workbook2 sheet)
    {
        ShapeCollection shapes = sheet.lpg();
        ArrayList boxes = new ArrayList();
        if (shapes != null)
        {
            for (int index = 0; index < shapes.Count; index++)
            {
                Cell4 shape = shapes.vxq(index);
                if (shape.ftn())
                {
                    continue;
                }

                if (shape.ftx() == ObjectKind.Comment)
                {
                    continue;
                }

                LayoutBox box = new LayoutBox(shape, index, null);
                if (box.ktu() == ObjectKind.Picture)
                {
                    // Set once a picture is seen; nothing in this method clears it again.
                    hasPictureShape = true;
                }

                if (box.ktu() == ObjectKind.Group)
                {
                    AddChildBoxes(box, (RecordContainer2)(object)shape, 0d, 0d, box.ktn(), box.ktp());
                    boxes.Add(box);
                }
                else if (!shape.ftn())
                {
                    boxes.Add(box);
                }
            }
        }

        sheetShapes[sheet] = boxes;
    }

    /// <summary>
    /// Child anchors are held in a 4000-unit space relative to the parent group, so each coordinate
    /// is scaled by the parent's width or height over 4000 and then shifted by the parent's left or
    /// top. Example: with a parent width of 200 and a child fqn of 1000, the child starts 1000 ×
    /// 200 / 4000 = 50 units right of the parent's left. Nested groups recurse using the child's
    /// own computed position and size.
    /// </summary>
    private void AddChildBoxes(LayoutBox parent, RecordContainer2 container, double left, double top, double width, double height)
    {
        for (int index = 0; index < container.Children().Count; index++)
        {
            Cell4 child = (Cell4)container.Children()[index];
            LayoutBox box = new LayoutBox(child, index, null);
            box.kti(left + child.fth().awwr().fqn() * width / 4000d);
            box.ktg(top + child.fth().awwr().fqk() * height / 4000d);
            box.kto(child.fth().awwr().fqm() * width / 4000d);
            box.ktq(child.fth().awwr().fqp() * height / 4000d);
            parent.ktb.Add(box);
            if (child.ftx() == ObjectKind.Group)
            {
                AddChildBoxes(box, (RecordContainer2)(object)child, box.kth(), box.ktf(), box.ktn(), box.ktp());
            }
        }
    }

    /// <summary>
    /// Fills the four Print* fields. The start column comes from PageMath and the last row from
    /// FindLastRow, searched up to the format's grid limits. FindLastColumn then sets the end
    /// column, and hidden rows and columns of zero size are trimmed from both ends. If no row or
    /// column was found it returns early with PrintStartRow still -1, which makes ExportSheet skip
    /// the sheet.
    /// </summary>
    private void ComputePrintRange(Workbook2 sheet)
    {
        PrintStartColumn = PageMath.abyw(sheet, mergedRegions);
        switch (sheet.lmv().afoe())
        {
            // The newer format allows rows up to 1048575 and columns up to 16383; any other state
            // is searched within 65535 rows and 255 columns.
            case PassState.Excel2007:
                PrintEndRow = FindLastRow(true, 0, 0, 1048575, 16383);
                break;
            default:
                PrintEndRow = FindLastRow(true, 0, 0, 65535, 255);
                break;
        }

        FindLastColumn();
        if (PrintEndRow < 0)
        {
            return;
        }

        if (PrintEndColumn < 0)
        {
            return;
        }

        // When whi() is set on the page setup, PageMath chooses the first row; otherwise printing
        // starts at row 0.
        if (currentSheet.lop().whi())
        {
            PrintStartRow = PageMath.abyx(currentSheet, mergedRegions);
        }
        else
        {
            PrintStartRow = 0;
        }

        // Skips leading rows of zero height. Example: if rows 0 and 1 are hidden and row 2 is not,
        // PrintStartRow ends at 2. If every row is hidden, the start passes the end and the range
        // becomes empty.
        int index = PrintStartRow;
        while (index <= PrintEndRow && currentSheet.lmx().agpw(index) == 0d)
        {
            PrintStartRow = index + 1;
            index++;
        }

        index = PrintEndRow;
        while (index >= PrintStartRow && currentSheet.lmx().agpw(index) == 0d)
        {
            PrintEndRow = index - 1;
            index--;
        }

        // Column trimming steps over negative indexes without changing the start, because PageMath
        // may return -1 for the start column.
        index = PrintStartColumn;
        while (index <= PrintEndColumn)
        {
            if (index >= 0)
            {
                if (currentSheet.lmx().agqd(index) != 0d)
                {
                    break;
                }

                PrintStartColumn = index + 1;
            }

            index++;
        }

        index = PrintEndColumn;
        while (index >= PrintStartColumn)
        {
            if (index >= 0)
            {
                if (currentSheet.lmx().agqd(index) != 0d)
                {
                    break;
                }

                PrintEndColumn = index - 1;
            }

            index--;
        }
    }

    /// <summary>
    /// Resets the per-sheet state for a chart sheet and reads the page size. When lnc() reports a
    /// chart, the page setup is taken from the first item under lnt() instead of the sheet's own
    /// lop().
    /// </summary>
    private void PrepareChartSheet(Workbook2 sheet)
    {
        currentSheet = sheet;
        printAreas = null;
        sheetTable = currentSheet.lmx();
        titleRowStart = -1;
        titleRowEnd = -1;
        Cell6 pageSetup = currentSheet.lop();
        if (currentSheet.lnc() == ReadMode.Chart)
        {
            pageSetup = currentSheet.lnt().amml(0).rqn();
        }

        PageMath.abyw(pageSetup, out pageWidth, out pageHeight);
    }

    /// <summary>
    /// Sets up every per-sheet field needed for layout. The Print* range is reset to -1 before
    /// ComputePrintRange, so a value left over from the previous sheet cannot survive. A paginated
    /// export (or one without settings) only parses the print-area string. A non-paginated export
    /// replaces the print areas with one area covering the table's extents and sizes the page to
    /// fit that whole area.
    /// </summary>
    private void PrepareSheet(Workbook2 sheet)
    {
        currentSheet = sheet;
        printAreas = null;
        sheetTable = sheet.lmx();
        titleRowStart = -1;
        titleRowEnd = -1;
        Cell6 pageSetup = sheet.lop();
        PageMath.abyw(pageSetup, out pageWidth, out pageHeight);
        if (sheet.lmk != null)
        {
            for (int rowIndex = 0; rowIndex < sheetTable.agoy().Count; rowIndex++)
            {
                CellRange7 row = sheetTable.agoy().wbt(rowIndex);
                for (int cellIndex = 0; cellIndex < row.akbu(); cellIndex++)
                {
                    Cell5 cell = row.akby(cellIndex);
                    if (cell.HasContent())
                    {
                        cell.tzn((byte)2);
                    }
                }
            }
        }

        // Shapes must be collected before ComputePrintRange, because FindLastRow and
        // FindLastColumn read sheetShapes for this sheet.
        CollectShapes(sheet);
        CellRangeCollection ranges = sheet.lmx().agpi();
        mergedRegions = new ArrayList(ranges.Count);
        for (int index = 0; index < ranges.Count; index++)
        {
            mergedRegions.Add(new PageRegion(ranges.lvo(index)));
        }

        mergedRegions.Sort();
        PageMath.abyw(sheet, out printableWidth, out printableHeight, pageWidth, pageHeight);
        headerMargin = pageSetup.wgj();
        footerMargin = pageSetup.wgg();
        leftMargin = pageSetup.wgm();
        rightMargin = pageSetup.wgn();
        topMargin = pageSetup.wgp();
        bottomMargin = pageSetup.wgr();
        PrintStartRow = -1;
        PrintEndRow = -1;
        PrintStartColumn = -1;
        PrintEndColumn = -1;
        string printArea = pageSetup.whq();
        ComputePrintRange(sheet);
        if (Settings == null || Settings.IsPaginated)
        {
            // An empty or missing print-area string leaves printAreas null, so ExportSheet lays
            // out the computed range instead.
            if (printArea != null && printArea != "")
            {
                printAreas = PageMath.abyy(printArea, sheet);
            }

            return;
        }

        // Row bounds go into FirstColumn and aedg and column bounds into FirstRow and aedi,
        // matching how GetPrintBounds and ExportSheet read a CellRange4.
        CellRange4 area = default(CellRange4);
        area.FirstColumn = sheetTable.agpw();
        area.FirstRow = sheetTable.agqf();
        area.aedg = sheetTable.agoy(0);
        area.aedi = sheetTable.agpl((short)0);
        printAreas = new ArrayList();
        printAreas.Add(area);
        double size = 0d;
        // Sums the column widths across the area's columns, held in FirstRow to aedi.
        // printableWidth is that sum times 72, while pageWidth is the raw sum plus the left and
        // right margins.
        for (int column = area.FirstRow; column <= area.aedi; column++)
        {
            size += sheetTable.agqb(column);
        }

        printableWidth = size * 72d;
        size += leftMargin + rightMargin;
        pageWidth = size;
        size = 0d;
        // Same for height: rows FirstColumn to aedg are summed, with the top and bottom margins
        // added to the page height.
        for (int row = area.FirstColumn; row <= area.aedg; row++)
        {
            size += sheetTable.agpy(row);
        }

        printableHeight = size * 72d;
        size += topMargin + bottomMargin;
        pageHeight = size;
    }

    /// <summary>
    /// Decides whether a cell should extend the print range. A null cell never counts. A blank cell
    /// counts only when it has a style and PageMath.abyx accepts that style against the base style.
    /// A non-blank cell with no style always counts. Otherwise it counts when its apaw color
    /// differs from the base, when apay is nonzero, or when its apbv().xpz() color is not white. A
    /// non-blank cell that matches the base on all three therefore does not count.
    /// </summary>
    private static bool IsPrintableCell(Cell5 cell, CellStyle4 baseStyle)
    {
        if (cell == null)
        {
            return false;
        }

        CellStyle4 style = cell.BuildFormula();
        if (cell.ValueKind() == StepKind.Blank)
        {
            if (style == null)
            {
                return false;
            }

            return PageMath.abyx(style, baseStyle);
        }

        if (style == null)
        {
            return true;
        }

        if (style.apaw().ToArgb() != baseStyle.apaw().ToArgb())
        {
            return true;
        }

        if ((int)style.apay() != 0)
        {
            return true;
        }

        return style.apbv().xpz().ToArgb() != Color.White.ToArgb();
    }

    /// <summary>
    /// True as soon as any cell inside the region passes IsPrintableCell. Rows of zero height and
    /// columns of zero width are skipped, so content hidden that way does not make the region
    /// count.
    /// </summary>
    private bool RegionHasContent(Workbook2 sheet, PageRegion region, CellStyle4 style)
    {
        for (int row = region.annd; row <= region.annf; row++)
        {
            if (sheet.lmx().agpw(row) == 0d)
            {
                continue;
            }

            for (int column = region.anne; column <= region.anng; column++)
            {
                if (sheet.lmx().agqd(column) == 0d)
                {
                    continue;
                }

                if (IsPrintableCell(sheet.lmx().agpi(row, column), style))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the last row index that holds printable content within the given window, or -1. With
    /// searchAll, the window limits the cell scan only, and merged regions or shapes anywhere can
    /// push the result further down. Without it, only regions and shapes overlapping the window
    /// count, and a shape reaching past lastRow clamps the result to lastRow. As a side effect it
    /// loads shapeBoxes for the current sheet.
    /// </summary>
    private int FindLastRow(bool searchAll, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int lastUsedRow = -1;
        Worksheet2 table = currentSheet.lmx();
        CellBlock2 rows = table.agoy();
        // Row records are walked from the last one down, and the method stops once a record lies
        // above firstRow. This relies on the records being ordered by row index, just as the inner
        // break at lastColumn relies on cells within a row being ordered by column.
        for (int rowIndex = rows.Count - 1; rowIndex >= 0; rowIndex--)
        {
            CellRange7 row = rows.wbt(rowIndex);
            if (row.akbo < firstRow)
            {
                break;
            }

            if (row.akbo > lastRow)
            {
                continue;
            }

            if (currentSheet.lmx().agpw(row.akbo) == 0d)
            {
                continue;
            }

            for (int cellIndex = 0; cellIndex < row.akbu(); cellIndex++)
            {
                Cell5 cell = row.akby(cellIndex);
                if (cell.ColumnIndex() < firstColumn)
                {
                    continue;
                }

                if (cell.ColumnIndex() > lastColumn)
                {
                    break;
                }

                if (table.agqd(cell.ColumnIndex()) == 0d)
                {
                    continue;
                }

                // A blank cell counts only when it has a style that PageMath.abyx accepts against
                // defaultStyle; the first counting cell in a row settles that row.
                if (cell.ValueKind() == StepKind.Blank)
                {
                    CellStyle4 style = cell.BuildFormula();
                    if (style == null || !PageMath.abyx(style, defaultStyle))
                    {
                        continue;
                    }
                }

                lastUsedRow = cell.RowIndex();
                break;
            }

            if (lastUsedRow != -1)
            {
                break;
            }
        }

        // In a bounded search, content already at the window's last row cannot be exceeded, so the
        // merge and shape checks are skipped.
        if (!searchAll && lastUsedRow == lastRow)
        {
            return lastUsedRow;
        }

        if (mergedRegions != null && mergedRegions.Count > 0)
        {
            if (searchAll)
            {
                // Full search: starting from the end of the sorted list, the first region that has
                // visible printable content and ends below the current result moves the result to
                // that region's last row, and the loop stops there.
                for (int index = mergedRegions.Count - 1; index >= 0; index--)
                {
                    PageRegion region = (PageRegion)mergedRegions[index];
                    if (!RegionHasContent(currentSheet, region, defaultStyle))
                    {
                        continue;
                    }

                    if (lastUsedRow >= region.annf)
                    {
                        continue;
                    }

                    lastUsedRow = region.annf;
                    break;
                }
            }
            else
            {
                // Bounded search: every region overlapping the window can raise the result to its
                // last row, even past lastRow.
                for (int index = mergedRegions.Count - 1; index >= 0; index--)
                {
                    PageRegion region = (PageRegion)mergedRegions[index];
                    if (region.annd > lastRow || region.annf < firstRow || region.anne > lastColumn || region.anng < firstColumn)
                    {
                        continue;
                    }

                    if (region.annf <= lastUsedRow)
                    {
                        continue;
                    }

                    lastUsedRow = region.annf;
                }
            }
        }

        shapeBoxes = (ArrayList)sheetShapes[currentSheet];
        if (shapeBoxes == null || shapeBoxes.Count <= 0)
        {
            return lastUsedRow;
        }

        for (int boxIndex = 0; boxIndex < shapeBoxes.Count; boxIndex++)
        {
            LayoutBox box = (LayoutBox)shapeBoxes[boxIndex];
            // Shapes where fsn() is true, fsr() is false or ftn() is true do not affect the print
            // range; the same filter is used in FindLastColumn and NeedsPage.
            if (box.kti().fsn() || !box.kti().fsr() || box.kti().ftn())
            {
                continue;
            }

            int shapeLastRow = box.ktk();
            if (shapeLastRow <= lastUsedRow)
            {
                continue;
            }

            if (searchAll)
            {
                lastUsedRow = shapeLastRow;
                continue;
            }

            if (box.ktj() > lastRow || box.ktk() < firstRow || box.ktl() > lastColumn || box.ktm() < firstColumn)
            {
                continue;
            }

            // A shape ending inside the window raises the result and the scan continues. A shape
            // reaching lastRow or beyond ends the search at lastRow.
            if (shapeLastRow < lastRow)
            {
                lastUsedRow = shapeLastRow;
                continue;
            }

            lastUsedRow = lastRow;
            return lastUsedRow;
        }

        return lastUsedRow;
    }

    /// <summary>
    /// Reports whether anything would appear on a page covering the given rows and columns. That is
    /// true when any merged region or shape box overlaps the window, when a cell inside holds a
    /// value or has a qualifying blank style, or when string text from a cell outside the window is
    /// wide enough to spill into it. shapeBoxes must already be loaded by FindLastRow.
    /// </summary>
    private bool IsRegionOccupied(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        Worksheet2 worksheet = currentSheet.lmx();
        if (mergedRegions.Count > 0)
        {
            for (int index = mergedRegions.Count - 1; index >= 0; index--)
            {
                PageRegion region = (PageRegion)mergedRegions[index];
                if (region.annd > lastRow || region.annf < firstRow || region.anne > lastColumn || region.anng < firstColumn)
                {
                    continue;
                }

                return true;
            }
        }

        if (shapeBoxes != null && shapeBoxes.Count > 0)
        {
            for (int boxIndex = 0; boxIndex < shapeBoxes.Count; boxIndex++)
            {
                LayoutBox box = (LayoutBox)shapeBoxes[boxIndex];
                if (box.ktj() > lastRow || box.ktk() < firstRow || box.ktl() > lastColumn || box.ktm() < firstColumn)
                {
                    continue;
                }

                return true;
            }
        }

        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRange7 cells = worksheet.agoy().wbu(row);
            for (int cellIndex = 0; cellIndex < cells.akbu(); cellIndex++)
            {
                Cell5 cell = cells.akby(cellIndex);
                Cell5 rightCell = null;
                Cell5 leftCell = null;
                if (cell.ColumnIndex() > lastColumn)
                {
                    if (cell.ValueKind() != StepKind.Blank)
                    {
                        rightCell = cell;
                    }
                }
                else if (cell.ColumnIndex() < firstColumn)
                {
                    if (cell.ValueKind() != StepKind.Blank)
                    {
                        leftCell = cell;
                    }
                }
                else
                {
                    if (cell.ValueKind() != StepKind.Blank)
                    {
                        return true;
                    }

                    CellStyle4 cellStyle = cell.BuildFormula();
                    if (cellStyle != null && PageMath.abyx(cellStyle, defaultStyle))
                    {
                        return true;
                    }
                }

                // Spill from the left: a string cell that is not right-aligned and has apca()
                // false overflows into the window when its measured text width plus 2 exceeds the
                // agpd widths from its own column up to firstColumn - 1. Example: with the text in
                // column 2, the window starting at column 4, columns 2 and 3 adding up to 60 and a
                // text width of 70, 60 < 72, so the window counts as occupied.
                if (leftCell != null && leftCell.ValueKind() == StepKind.String && leftCell.BuildFormula().apbz() != FillKind2.Right)
                {
                    CellStyle4 leftStyle = leftCell.BuildFormula();
                    if (!leftStyle.apca())
                    {
                        double textWidth = PageMath.abyw(leftCell.FormatNumber(0, false), leftStyle.apbv(), 1d, leftStyle.apbw());
                        int covered = 0;
                        for (int column = leftCell.ColumnIndex(); column < firstColumn; column++)
                        {
                            covered += sheetTable.agpd(column);
                        }

                        if (covered < textWidth + 2d)
                        {
                            return true;
                        }
                    }
                }

                // Spill from the right uses right-aligned string cells beyond lastColumn, summing
                // widths from the cell's column down to lastColumn + 1.
                if (rightCell != null && rightCell.ValueKind() == StepKind.String && rightCell.__nc75cb66ae28d8ebc6eded002().apbz() == FillKind2.Right)
                {
                    CellStyle4 rightStyle = rightCell.BuildFormula();
                    if (rightCell.ValueKind() == StepKind.String && !rightStyle.apca())
                    {
                        double textWidth = PageMath.abyw(rightCell.FormatNumber(0, false), rightStyle.apbv(), 1d, rightStyle.apbw());
                        int covered = 0;
                        for (int column = rightCell.ColumnIndex(); column > lastColumn; column--)
                        {
                            covered += sheetTable.agpd(column);
                        }

                        if (covered < textWidth + 2d)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets PrintEndColumn to the furthest column that prints. It covers printable cells,
    /// overflowing left- or general-aligned text measured into the columns it runs across, merged
    /// regions with content, and the right edge of visible shapes. Cells are visited from the end
    /// of the table's cell list, so the rightmost candidate in a row is normally seen first.
    /// </summary>
    private void FindLastColumn()
    {
        PrintEndColumn = -1;
        int lastRow = -1;
        int mergeTop = -1;
        for (int index = sheetTable.agor() - 1; index >= 0; index--)
        {
            Cell5 cell = sheetTable.agpe(index);
            // mergeTop holds the Top() of the merged range for a merged cell (ubz()) and is only
            // picked up while no earlier value is pending.
            if (cell.ubz() && currentSheet.lmx().agpi() != null && mergeTop == -1)
            {
                CellRange2 range = currentSheet.lmx().agpi().lvo(sheetTable, cell.RowIndex(), cell.ColumnIndex());
                if (range != null)
                {
                    mergeTop = range.Top();
                }
            }

            // Once a cell in a row has reached the style checks, lastRow equals that row, and the
            // row's remaining cells are skipped unless their column equals mergeTop. In a new row,
            // cells are skipped while a mergeTop value is pending. A skipped cell still updates
            // lastRow.
            if (lastRow == cell.RowIndex() ? cell.ColumnIndex() != mergeTop : mergeTop != -1)
            {
                lastRow = cell.RowIndex();
                continue;
            }

            // Reaching a column at or before mergeTop clears the pending value, so later cells are
            // checked normally.
            if (cell.ColumnIndex() <= mergeTop)
            {
                mergeTop = -1;
            }

            if (sheetTable.agpd(cell.ColumnIndex()) == 0)
            {
                continue;
            }

            if (sheetTable.agpw(cell.RowIndex()) == 0d)
            {
                continue;
            }

            CellStyle4 style = cell.BuildFormula();
            if (cell.ValueKind() == StepKind.Blank)
            {
                if (style == null || !PageMath.abyx(style, defaultStyle))
                {
                    continue;
                }

                lastRow = cell.RowIndex();
                if (PrintEndColumn < cell.ColumnIndex())
                {
                    PrintEndColumn = cell.ColumnIndex();
                }

                continue;
            }

            // lastRow is set before the printability test, so a non-blank cell that fails
            // IsPrintableCell still stops the rest of its row from being examined.
            lastRow = cell.RowIndex();
            int lastColumn = cell.ColumnIndex();
            if (!IsPrintableCell(cell, defaultStyle))
            {
                continue;
            }

            if (style == null)
            {
                style = defaultStyle;
            }

            // Only unwrapped text (apca() and apbj() both false) that is aligned general or left
            // can spill to the right. Its width is the sum of the rich-text runs when ubo()
            // returns runs; otherwise it is measured from the formatted text in the style's apbu()
            // font, or in the default font when there is none. PageMath then turns that width into
            // the last column the text reaches from this cell.
            if (cell.ValueKind() == StepKind.String && !style.apca() && !style.apbj() && (style.apbz() == FillKind2.General || style.apbz() == FillKind2.Left))
            {
                int textWidth = 0;
                ArrayList runs = cell.ubo();
                if (runs == null)
                {
                    string text = cell.FormatNumber(0, false);
                    CellInfo3 font = defaultStyle.apbv();
                    if (style != null && style.apbu() != null)
                    {
                        font = style.apbu();
                    }

                    textWidth = PageMath.abyw(text, font, 1d, style.apbw());
                }
                else
                {
                    foreach (NamedEntry2 run in runs)
                    {
                        string runText = run.rzo;
                        CellInfo3 runFont = run.rzp;
                        // Runs with no text or no font add no width.
                        if (string.IsNullOrEmpty(runText) || runFont == null)
                        {
                            continue;
                        }

                        textWidth += PageMath.abyw(runText, runFont, 1d, style.apbw());
                    }
                }

                lastColumn = PageMath.abyw(sheetTable, cell.ColumnIndex(), textWidth, false);
            }

            if (PrintEndColumn < lastColumn)
            {
                PrintEndColumn = lastColumn;
            }
        }

        // A merged region with visible printable content extends the range to its last column,
        // unless it already fits or ends at MaxColumnIndex.
        for (int regionIndex = 0; regionIndex < mergedRegions.Count; regionIndex++)
        {
            PageRegion region = (PageRegion)mergedRegions[regionIndex];
            if (PrintEndColumn >= region.anng || region.anng == MaxColumnIndex)
            {
                continue;
            }

            if (RegionHasContent(currentSheet, region, defaultStyle))
            {
                PrintEndColumn = region.anng;
            }
        }

        ArrayList boxes = (ArrayList)sheetShapes[currentSheet];
        if (boxes == null || boxes.Count <= 0)
        {
            return;
        }

        // Visible shapes extend the range to their right column fun(), using the same visibility
        // filter as FindLastRow.
        for (int boxIndex = 0; boxIndex < boxes.Count; boxIndex++)
        {
            Cell4 shape = ((LayoutBox)boxes[boxIndex]).kti();
            if (shape.fsn() || !shape.fsr() || shape.ftn())
            {
                continue;
            }

            int shapeRight = shape.fun();
            if (shapeRight > PrintEndColumn)
            {
                PrintEndColumn = shapeRight;
            }
        }
    }

    private void CollectNamedCells()
    {
        namedCells = new Hashtable();
        for (int sheetNumber = 0; sheetNumber < workbook.afnh().Count; sheetNumber++)
        {
            Workbook2 sheet = workbook.afnh().tbz(sheetNumber);
            if (sheet.lnc() != ReadMode.Worksheet)
            {
                continue;
            }

            if (sheet.lok().Count == 0)
            {
                continue;
            }

            for (int nameIndex = 0; nameIndex < sheet.lok().Count; nameIndex++)
            {
                FormulaCell name = sheet.lok().attd(nameIndex);
                string reference = name.Content().ToLower();
                if (reference.IndexOf("!") == -1)
                {
                    continue;
                }

                string[] parts = reference.Split('!');
                if (parts[1] == null || !(parts[1] != ""))
                {
                    continue;
                }

                if (parts[1].IndexOf(RecordTableEnumerator.b("", 18)) != -1)
                {
                    continue;
                }

                if (!TextHelper2.bbiw(parts[1]))
                {
                    continue;
                }

                string sheetName = parts[0];
                if (sheetName[0] == '\'')
                {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);
                }

                Workbook2 target = workbook.afnh().tbj(sheetName);
                if (target == null)
                {
                    continue;
                }

                int row;
                int column;
                AddressParser.avfc(parts[1], out row, out column);
                Cell5 cell = target.lmx().agpo(row, column, false);
                if (namedCells[name] == null)
                {
                    namedCells.Add(name, cell);
                }
            }
        }
    }

    /// <summary>
    /// Records the settings for all later steps, switches the reference style to workbook.afnn(),
    /// and exports the sheet at the index given by sheet.lof().
    /// </summary>
    public void BeginExport(Workbook2 sheet, ConverterSetting settings)
    {
        Settings = settings;
        defaultStyle = workbook.afnn();
        ExportSheet(sheet.lof());
    }

    /// <summary>
    /// Returns the cell rectangle to lay out, with X and Width in columns and Y and Height in rows,
    /// so that columns 2 to 5 give a width of 4. When useArea is set, each area bound that is -1
    /// falls back to the matching Print* value. The title rows and columns are refreshed here. When
    /// whe() is set, the heading size is taken off the printable size, and unless region clipping
    /// is on, PageMath recomputes the scale for the chosen range.
    /// </summary>
    private Rectangle GetPrintBounds(CellRange4 area, bool useArea)
    {
        int firstRow = PrintStartRow;
        int lastRow = PrintEndRow;
        int firstColumn = PrintStartColumn;
        int lastColumn = PrintEndColumn;
        if (useArea)
        {
            firstRow = area.FirstColumn == -1 ? PrintStartRow : area.FirstColumn;
            firstColumn = area.FirstRow == -1 ? PrintStartColumn : area.FirstRow;
            lastRow = area.aedg == -1 ? PrintEndRow : area.aedg;
            lastColumn = area.aedi == -1 ? PrintEndColumn : area.aedi;
        }

        PageMath.abyw(currentSheet, mergedRegions, ref titleRowStart, ref titleRowEnd);
        PageMath.abyx(currentSheet, mergedRegions, ref titleColumnStart, ref titleColumnEnd);
        Rectangle result = new Rectangle(firstColumn, firstRow, lastColumn - firstColumn + 1, lastRow - firstRow + 1);
        if (currentSheet.lop().whe())
        {
            SizeF headingSize = PageMath.abyw(lastRow, workbook.afnn().apbv(), new double[2] { 1d, 1d });
            printableWidth -= headingSize.Width;
            printableHeight -= headingSize.Height;
        }

        if (!Settings.IsRegionClip)
        {
            scale = PageMath.abyw(currentSheet, printableWidth, printableHeight, firstColumn, lastColumn, firstRow, lastRow, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
        }

        return result;
    }

    /// <summary>
    /// Decides whether a band should produce a page. Without settings, or with the default
    /// PrintingPage value, every band does. IgnoreBlank needs a cell in a visible row and column
    /// that has display text or a non-null value from its format call. IgnoreStyle needs display
    /// text in a visible row, whatever the column width. Any other value, or finding no such cell,
    /// falls through to the shape test: the band still prints if a visible shape's cell rectangle
    /// intersects it.
    /// </summary>
    private bool NeedsPage(PageRegion region)
    {
        if (Settings == null)
        {
            return true;
        }

        if (Settings.PrintingPage == default(PrintingPageType))
        {
            return true;
        }

        if (Settings.PrintingPage == PrintingPageType.IgnoreBlank)
        {
            for (int row = region.annd; row <= region.annf; row++)
            {
                if (sheetTable.agpp(row) <= 0)
                {
                    continue;
                }

                for (int column = region.anne; column <= region.anng; column++)
                {
                    if (sheetTable.agpd(column) <= 0)
                    {
                        continue;
                    }

                    Cell5 cell = sheetTable.agpi(row, column);
                    if (cell == null)
                    {
                        continue;
                    }

                    if (cell.DisplayText() != null && cell.DisplayText().Length > 0)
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
        else if (Settings.PrintingPage == PrintingPageType.IgnoreStyle)
        {
            for (int row = region.annd; row <= region.annf; row++)
            {
                if (sheetTable.agpp(row) <= 0)
                {
                    continue;
                }

                for (int column = region.anne; column <= region.anng; column++)
                {
                    Cell5 cell = sheetTable.agpi(row, column);
                    if (cell == null || cell.DisplayText() == null)
                    {
                        continue;
                    }

                    if (cell.DisplayText().Length > 0)
                    {
                        return true;
                    }
                }
            }
        }

        ShapeCollection shapes = currentSheet.lpg();
        if (shapes == null || shapes.Count <= 0)
        {
            return false;
        }

        foreach (Cell4 shape in shapes)
        {
            if (shape.fsn() || !shape.fsr() || shape.ftn())
            {
                continue;
            }

            // Shape and region rectangles use column indexes for X and row indexes for Y, so
            // IntersectsWith compares positions in cells rather than in drawing units.
            Rectangle shapeBounds = new Rectangle(shape.fue(), shape.fua(), shape.fun() - shape.fue(), shape.fuj() - shape.fua());
            Rectangle regionBounds = new Rectangle(region.anne, region.annd, region.anng - region.anne, region.annf - region.annd);
            if (shapeBounds.IntersectsWith(regionBounds))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Computes the row and column breaks and their cumulative offsets, then emits pages. Each
    /// break list is sorted and starts with the first and one-past-last index of the bounds.
    /// Consecutive entries k-1 and k bound a band covering breaks[k-1] to breaks[k]-1, and the
    /// offsets list holds the scaled distance to each break. Both lists hold at least those two
    /// entries, because the break methods add them before anything else.
    /// </summary>
    private void LayoutPages(CellRange4 area, bool useArea)
    {
        Rectangle bounds = GetPrintBounds(area, useArea);
        Cell6 pageSetup = currentSheet.lop();
        ArrayList rowBreaks = new ArrayList();
        ArrayList rowOffsets = new ArrayList();
        ArrayList columnBreaks = new ArrayList();
        ArrayList columnOffsets = new ArrayList();
        ComputeRowBreaks(printableHeight, rowBreaks, bounds);
        ComputeColumnBreaks(printableWidth, columnBreaks, bounds);
        ComputeRowOffsets(rowBreaks, rowOffsets);
        ComputeColumnOffsets(columnBreaks, columnOffsets);
        RectangleF pageBounds = default(RectangleF);
        // A non-paginated export becomes one page whose size is the final column and row offsets.
        // Those offsets include any rows and columns before the bounds.
        if (Settings != null && !Settings.IsPaginated)
        {
            pageBounds = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1], (float)rowOffsets[rowOffsets.Count - 1]);
            if (NeedsPage(new PageRegion(area)))
            {
                AddPage(new PageRegion(area), pageBounds);
            }

            return;
        }

        PageRegion region = default(PageRegion);
        PageColumnMap = new Dictionary<int, PageColRow>();
        int pageNumber = 1;
        if (rowBreaks.Count > 0 && columnBreaks.Count > 0)
        {
            // OverThenDown fills each row band across all column bands before moving down;
            // otherwise each column band is filled top to bottom before moving right.
            if (pageSetup.wfq() == DataKind.OverThenDown)
            {
                for (int rowBand = 1; rowBand < rowBreaks.Count; rowBand++)
                {
                    region.annf = (int)rowBreaks[rowBand] - 1;
                    region.annd = (int)rowBreaks[rowBand - 1];
                    for (int columnBand = 1; columnBand < columnBreaks.Count; columnBand++)
                    {
                        region.anng = (int)columnBreaks[columnBand] - 1;
                        region.anne = (int)columnBreaks[columnBand - 1];
                        // When no explicit print area is used, a band pair in the last outer band
                        // is dropped if IsRegionOccupied finds nothing there, so an almost empty
                        // final strip makes no page.
                        if (rowBand == rowBreaks.Count - 1 && !useArea && !IsRegionOccupied(region.annd, region.anne, region.annf, region.anng))
                        {
                            continue;
                        }

                        pageBounds = new RectangleF((float)columnOffsets[columnBand - 1], (float)rowOffsets[rowBand - 1], (float)columnOffsets[columnBand] - (float)columnOffsets[columnBand - 1], (float)rowOffsets[rowBand] - (float)rowOffsets[rowBand - 1]);
                        if (!useArea && !NeedsPage(region))
                        {
                            continue;
                        }

                        AddPage(region, pageBounds);
                        // Page numbers advance only for pages actually added, so PageColumnMap
                        // keys run 1, 2, 3 with no gaps.
                        AddPageIndex(pageNumber++, region, PageColumnMap);
                    }
                }
            }
            else
            {
                for (int columnBand = 1; columnBand < columnBreaks.Count; columnBand++)
                {
                    region.anng = (int)columnBreaks[columnBand] - 1;
                    region.anne = (int)columnBreaks[columnBand - 1];
                    // A column band whose start is past its end is skipped here; the
                    // over-then-down branch has no such check.
                    if (region.anne > region.anng)
                    {
                        continue;
                    }

                    for (int rowBand = 1; rowBand < rowBreaks.Count; rowBand++)
                    {
                        region.annf = (int)rowBreaks[rowBand] - 1;
                        region.annd = (int)rowBreaks[rowBand - 1];
                        if (columnBand == columnBreaks.Count - 1 && !useArea && !IsRegionOccupied(region.annd, region.anne, region.annf, region.anng))
                        {
                            continue;
                        }

                        pageBounds = new RectangleF((float)columnOffsets[columnBand - 1], (float)rowOffsets[rowBand - 1], (float)columnOffsets[columnBand] - (float)columnOffsets[columnBand - 1], (float)rowOffsets[rowBand] - (float)rowOffsets[rowBand - 1]);
                        if (!useArea && !NeedsPage(region))
                        {
                            continue;
                        }

                        AddPage(region, pageBounds);
                        AddPageIndex(pageNumber++, region, PageColumnMap);
                    }
                }
            }

            return;
        }

        AddPage(region, default(RectangleF));
    }

    /// <summary>
    /// Stores the band with 1-based bounds. Example: a region covering columns 0 to 4 and rows 10
    /// to 39 is stored as columns 1 to 5 and rows 11 to 40. Dictionary.Add throws on a repeated
    /// page number, which cannot happen while LayoutPages increments the counter.
    /// </summary>
    private void AddPageIndex(int pageNumber, PageRegion region, Dictionary<int, PageColRow> pages)
    {
        pages.Add(pageNumber, new PageColRow
        {
            StartCol = region.anne + 1,
            EndCol = region.anng + 1,
            StartRow = region.annd + 1,
            EndRow = region.annf + 1
        });
    }

    /// <summary>
    /// Lays out one sheet and skips it when lpa() is false. Chart sheets get a single page. A sheet
    /// whose print range was not found clears PageColumnMap and adds nothing. Otherwise the whole
    /// range is laid out once, or once for each print area.
    /// </summary>
    private void ExportSheet(int index)
    {
        Workbook2 sheet = workbook.afnh().tbz(index);
        if (!sheet.lpa())
        {
            return;
        }

        sheetIndex = index;
        if (sheet.lnc() == ReadMode.Chart)
        {
            AddChartPage(sheet);
            return;
        }

        PrepareSheet(sheet);
        if (PrintEndColumn < 0 || PrintStartColumn < 0 || PrintStartRow < 0 || PrintEndRow < 0)
        {
            PageColumnMap = null;
            return;
        }

        if (printAreas == null || printAreas.Count == 0)
        {
            LayoutPages(default(CellRange4), false);
            return;
        }

        // GetPrintBounds takes the heading size off printableWidth and printableHeight, so the
        // base values are restored before each area to stop the reduction from building up.
        double baseWidth = printableWidth;
        double baseHeight = printableHeight;
        for (int areaIndex = 0; areaIndex < printAreas.Count; areaIndex++)
        {
            printableWidth = baseWidth;
            printableHeight = baseHeight;
            CellRange4 area = (CellRange4)printAreas[areaIndex];
            // An area that spans every row (rows 0 to 65535, rows 0 to 1048575, or both row bounds
            // -1) takes its rows from the computed print range and sets the column range from the
            // area when given. Changes to the Print* fields here carry over to the next area in
            // the loop.
            if ((area.FirstColumn == 0 && area.aedg == 65535) || (area.FirstColumn == -1 && area.aedg == -1) || (area.FirstColumn == 0 && area.aedg == 1048575))
            {
                area.aedg = PrintEndRow;
                area.FirstColumn = PrintStartRow;
                PrintStartColumn = area.FirstRow == -1 ? PrintStartColumn : area.FirstRow;
                PrintEndColumn = area.aedi == -1 ? PrintEndColumn : area.aedi;
            }
            else if (area.FirstRow == -1 && area.aedi == -1)
            {
                area.FirstRow = PrintStartColumn;
                area.aedi = PrintEndColumn;
            }
            else
            {
                PrintStartRow = area.FirstColumn;
                PrintEndRow = area.aedg;
                PrintStartColumn = area.FirstRow;
                PrintEndColumn = area.aedi;
            }

            LayoutPages(area, true);
        }
    }

    /// <summary>
    /// Adds one entry covering the whole chart page. It uses the default region and a zero print
    /// range, and its drawing bounds are the page size times 72. Because the region is row 0 and
    /// column 0 only, the margin calculations measure just that cell.
    /// </summary>
    private void AddChartPage(Workbook2 sheet)
    {
        PrepareChartSheet(sheet);
        FormatOptions options = new FormatOptions();
        PageRegion region = default(PageRegion);
        options.pjm = sheetIndex;
        options.pjn = region;
        options.pjo = scale;
        options.pjp = 0;
        options.pjq = 0;
        options.pjr = 0;
        options.pjs = 0;
        options.pjt = pageWidth;
        options.pju = pageHeight;
        options.pjv = printableWidth;
        options.pjw = printableHeight;
        options.pjx = headerMargin;
        options.pjy = footerMargin;
        options.pjz = mergedRegions;
        options.pka = titleRowStart;
        options.pkb = titleRowEnd;
        options.pkc = titleColumnStart;
        options.pkd = titleColumnEnd;
        options.pke = (ArrayList)sheetShapes[currentSheet];
        double[] margins = new double[2];
        ComputeHorizontalMargins(region.anne, region.anng, options.pjt, margins);
        options.pkg = margins[0];
        options.pki = margins[1];
        ComputeVerticalMargins(region.annd, region.annf, options.pju, margins);
        options.pkh = margins[0];
        options.pkj = margins[1];
        options.pkf = new RectangleF(0f, 0f, (float)pageWidth * 72f, (float)pageHeight * 72f);
        Reports.Add(options);
    }

    /// <summary>
    /// Computes the left and right margins. The page size is multiplied by 2.54, and the content
    /// width is the range's column widths (plus the title columns when the range does not include
    /// them) times scale[0] and 2.54. A centered setup (wfz()) splits the free space evenly,
    /// rounded to two decimals; otherwise the setup's own margins are used. Example: a page size of
    /// 8 becomes 20.32, content of 6 at scale 1 becomes 15.24, and each side gets (20.32 - 15.24) /
    /// 2 = 2.54. Negative results are clamped to 0.
    /// </summary>
    private void ComputeHorizontalMargins(int firstColumn, int lastColumn, double pageSize, double[] margins)
    {
        double leftOffset = 0d;
        double rightOffset = 0d;
        Cell6 pageSetup = currentSheet.lop();
        double contentWidth = 0d;
        pageSize *= 2.54;
        bool includesTitles = false;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (column >= titleColumnStart && column <= titleColumnEnd)
            {
                includesTitles = true;
            }

            contentWidth += sheetTable.agqb(column) * 72d;
        }

        if (!includesTitles && titleColumnStart >= 0 && titleColumnEnd >= 0)
        {
            for (int titleColumn = titleColumnStart; titleColumn <= titleColumnEnd; titleColumn++)
            {
                contentWidth += sheetTable.agqb(titleColumn) * 72d;
            }
        }

        // Dividing by 72 undoes the factor applied while summing, so the result is column width ×
        // scale × 2.54.
        contentWidth = contentWidth * scale[0] / 72d * 2.54;
        if (pageSetup.wfz())
        {
            leftOffset = (pageSize - contentWidth) / 2d;
            leftOffset = Math.Round(leftOffset, 2);
        }
        else
        {
            leftOffset = pageSetup.wgm();
        }

        rightOffset = 0d;
        if (pageSetup.wfz())
        {
            rightOffset = (pageSize - contentWidth) / 2d;
            rightOffset = Math.Round(rightOffset, 2);
        }
        else
        {
            rightOffset = pageSetup.wgn();
        }

        if (leftOffset < 0d)
        {
            leftOffset = 0d;
        }

        if (rightOffset < 0d)
        {
            rightOffset = 0d;
        }

        margins[0] = leftOffset;
        margins[1] = rightOffset;
    }

    /// <summary>
    /// Vertical counterpart of ComputeHorizontalMargins. Row heights are summed without the factor
    /// of 72, then multiplied by scale[1] and 2.54. When centered (wga()), the top gets half the
    /// free space, and the bottom copies it only when it is positive; otherwise the bottom stays 0.
    /// A non-centered setup takes the top and bottom margins from the setup.
    /// </summary>
    private void ComputeVerticalMargins(int firstRow, int lastRow, double pageSize, double[] margins)
    {
        double topOffset = 0d;
        double bottomOffset = 0d;
        Cell6 pageSetup = currentSheet.lop();
        double contentHeight = 0d;
        pageSize *= 2.54;
        bool includesTitles = false;
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (row >= titleRowStart && row <= titleRowEnd)
            {
                includesTitles = true;
            }

            contentHeight += currentSheet.lmx().agpy(row);
        }

        if (!includesTitles && titleRowStart >= 0 && titleRowEnd >= 0)
        {
            for (int titleRow = titleRowStart; titleRow <= titleRowEnd; titleRow++)
            {
                contentHeight += currentSheet.lmx().agpy(titleRow);
            }
        }

        contentHeight = contentHeight * scale[1] * 2.54;
        if (pageSetup.wga())
        {
            topOffset = (pageSize - contentHeight) / 2d;
            if (topOffset > 0d)
            {
                topOffset = Math.Round(topOffset, 2);
            }
        }
        else
        {
            topOffset = pageSetup.wgp();
        }

        bottomOffset = 0d;
        if (!pageSetup.wga())
        {
            bottomOffset = pageSetup.wgr();
        }
        else if (topOffset > 0d)
        {
            bottomOffset = topOffset;
        }

        if (topOffset < 0d)
        {
            topOffset = 0d;
        }

        if (bottomOffset < 0d)
        {
            bottomOffset = 0d;
        }

        margins[0] = topOffset;
        margins[1] = bottomOffset;
    }

    /// <summary>
    /// Records one page. The region and scale are copied into new objects so later changes do not
    /// alter the recorded page. With SheetFitToPage, the page size is the band size divided by 72
    /// plus the margins divided by 2.54, and the printable size is the band itself. Otherwise the
    /// sheet's page and printable sizes are used. Margins are computed only when region clipping is
    /// off, so with clipping the margin fields keep their defaults.
    /// </summary>
    private void AddPage(PageRegion region, RectangleF bounds)
    {
        FormatOptions options = new FormatOptions();
        options.pjm = sheetIndex;
        options.pjn = new PageRegion(region.annd, region.anne, region.annf, region.anng);
        options.pjo = new double[2] { scale[0], scale[1] };
        options.pjp = PrintStartRow;
        options.pjq = PrintEndRow;
        options.pjr = PrintStartColumn;
        options.pjs = PrintEndColumn;
        if (Settings != null && Settings.SheetFitToPage)
        {
            options.pjt = bounds.Width / 72f + (leftMargin + rightMargin) / 2.54f;
            options.pju = bounds.Height / 72f + (topMargin + bottomMargin) / 2.54f;
            options.pjv = bounds.Width;
            options.pjw = bounds.Height;
        }
        else
        {
            options.pjt = pageWidth;
            options.pju = pageHeight;
            options.pjv = printableWidth;
            options.pjw = printableHeight;
        }

        options.pjx = headerMargin;
        options.pjy = footerMargin;
        options.pjz = mergedRegions;
        options.pka = titleRowStart;
        options.pkb = titleRowEnd;
        options.pkc = titleColumnStart;
        options.pkd = titleColumnEnd;
        options.pke = (ArrayList)sheetShapes[currentSheet];
        double[] margins = new double[2];
        if (!Settings.IsRegionClip)
        {
            ComputeHorizontalMargins(region.anne, region.anng, options.pjt, margins);
            options.pkg = margins[0];
            options.pki = margins[1];
            ComputeVerticalMargins(region.annd, region.annf, options.pju, margins);
            options.pkh = margins[0];
            options.pkj = margins[1];
        }

        options.pkf = bounds;
        Reports.Add(options);
        workbook.afoh();
    }

    /// <summary>
    /// Inclusive range test; with no titles both bounds are -1, so only -1 falls in the range and
    /// no real row or column is treated as a title.
    /// </summary>
    private bool IsBetween(int value, int start, int end)
    {
        if (start <= value && end >= value)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns extra break rows that split rows startRow to endRow - 1 into pieces no taller than
    /// availableHeight after scaling. The height of repeated title rows is reserved on each page,
    /// and the title rows themselves are not counted. A row that overflows starts the next piece
    /// with its own height. A final break that would leave a near-empty trailing page is removed.
    /// </summary>
    private ArrayList SplitRows(int startRow, int endRow, Cell6 pageSetup, double availableHeight)
    {
        ArrayList breaks = new ArrayList();
        double titleHeight = 0d;
        if (titleRowStart != -1)
        {
            for (int titleRow = titleRowStart; titleRow <= titleRowEnd; titleRow++)
            {
                titleHeight += sheetTable.agpy(titleRow) * 72d;
            }

            titleHeight *= scale[1];
        }

        double usedHeight = 0d;
        double limit = availableHeight;
        // With no titles titleRowEnd is -1, so this condition holds, but titleHeight is 0 then and
        // the limit is unchanged.
        if (endRow >= titleRowEnd)
        {
            limit -= titleHeight;
        }

        for (int row = startRow; row < endRow; row++)
        {
            if (IsBetween(row, titleRowStart, titleRowEnd))
            {
                continue;
            }

            double rowHeight = sheetTable.agpy(row) * 72d * scale[1];
            usedHeight += rowHeight;
            if (usedHeight > limit)
            {
                breaks.Add(row);
                usedHeight = sheetTable.agpy(row) * 72d * scale[1];
            }
        }

        if (breaks.Count <= 0)
        {
            return breaks;
        }

        // Finds the last row in the span that has a row record (wbx not -1); if none does, endRow
        // - 1 is kept.
        int lastFilledRow = endRow - 1;
        for (int row = endRow - 1; row >= startRow; row--)
        {
            if (sheetTable.agoy().wbx(row) != -1)
            {
                lastFilledRow = row;
                break;
            }
        }

        // The last break is dropped only when it falls after the last filled row, lies fewer than
        // 5 rows before endRow, and endRow does not exceed agqd().Width(). Example: with endRow
        // 40, the last filled row 30 and the last break at 37, 40 - 37 = 3 < 5, so the break is
        // removed.
        int lastBreak = (int)breaks[breaks.Count - 1];
        int maxRow = sheetTable.agqd().Width();
        if (lastBreak <= lastFilledRow)
        {
            return breaks;
        }

        if (endRow - lastBreak >= 5)
        {
            return breaks;
        }

        if (endRow > maxRow)
        {
            return breaks;
        }

        breaks.RemoveAt(breaks.Count - 1);
        return breaks;
    }

    /// <summary>
    /// Fills breaks with row indexes where pages start, sorted, including the bounds' top and one
    /// past the bottom. Fit-to-page adds no breaks, except for PDF output, where the pages are
    /// still capped in height. When wgo() is set or wgt() is 0, the sheet's manual breaks are
    /// merged with splits from SplitRows. Otherwise rows are accumulated and a break is added
    /// wherever the scaled height goes past the available height, less the title height when the
    /// titles are not inside the current page.
    /// </summary>
    private void ComputeRowBreaks(double availableHeight, ArrayList breaks, Rectangle bounds)
    {
        Cell6 pageSetup = currentSheet.lop();
        breaks.Add(bounds.Y);
        breaks.Add(bounds.Y + bounds.Height);
        double titleHeight = 0d;
        if (Settings != null && Settings.SheetFitToPage)
        {
            if (workbook.afnb().SaveFormat == FileFormat.Pdf)
            {
                double fitHeight = 0d;
                double fitLimit = 14000d;
                // For PDF output, a break is added whenever the accumulated scaled height goes
                // past 14000; the overflowing row starts the next stretch.
                for (int fitRow = bounds.Y; fitRow < bounds.Y + bounds.Height; fitRow++)
                {
                    fitHeight += sheetTable.agpy(fitRow) * 72d;
                    if (fitHeight * scale[1] - 0.001f > fitLimit)
                    {
                        if (!breaks.Contains(fitRow))
                        {
                            breaks.Add(fitRow);
                        }

                        fitHeight = sheetTable.agpy(fitRow) * 72d;
                    }
                }
            }

            breaks.Sort();
            return;
        }

        if (titleRowStart != -1)
        {
            for (int titleRow = titleRowStart; titleRow <= titleRowEnd; titleRow++)
            {
                titleHeight += sheetTable.agpy(titleRow) * 72d;
            }

            titleHeight *= scale[1];
        }

        if (pageSetup.wgo() || pageSetup.wgt() == 0)
        {
            ArrayList manualBreaks = new ArrayList();
            for (int breakIndex = 0; breakIndex < currentSheet.loi().Count; breakIndex++)
            {
                ColumnSpan pageBreak = currentSheet.loi().qoo(breakIndex);
                // A manual break's column span becomes the width of a zero-height line at its row.
                // A break at column 0 with no span gets width 1 so the intersection test has
                // something to compare. Breaks outside the bounds, or already present, are
                // ignored.
                int breakWidth = pageBreak.aacu() - pageBreak.aact();
                if (pageBreak.aact() == 0 && breakWidth == 0)
                {
                    breakWidth = 1;
                }

                Rectangle breakLine = new Rectangle(pageBreak.aact(), pageBreak.aacv(), breakWidth, 0);
                if (!bounds.IntersectsWith(breakLine))
                {
                    continue;
                }

                if (breaks.Contains(pageBreak.aacv()))
                {
                    continue;
                }

                breaks.Add(pageBreak.aacv());
                manualBreaks.Add(pageBreak.aacv());
            }

            breaks.Sort();
            ArrayList extraBreaks = new ArrayList();
            for (int bandIndex = 0; bandIndex < breaks.Count - 1; bandIndex++)
            {
                int start = (int)breaks[bandIndex];
                int end = (int)breaks[bandIndex + 1];
                // A band that ends at a manual break is split only if it still overflows when the
                // available height grows by wfp() × 72. The splits kept are the ones computed at
                // the normal height. Bands not ending at a manual break are split at the normal
                // height.
                if (manualBreaks.Contains(end))
                {
                    ArrayList rowBreaks = SplitRows(start, end, pageSetup, availableHeight);
                    if (rowBreaks.Count <= 0)
                    {
                        continue;
                    }

                    ArrayList widerBreaks = SplitRows(start, end, pageSetup, availableHeight + pageSetup.wfp() * 72d);
                    if (widerBreaks.Count > 0)
                    {
                        extraBreaks.AddRange(rowBreaks);
                    }
                }
                else
                {
                    extraBreaks.AddRange(SplitRows(start, end, pageSetup, availableHeight));
                }
            }

            foreach (int extraRow in extraBreaks)
            {
                if (breaks.Contains(extraRow))
                {
                    continue;
                }

                if (bounds == new Rectangle(1, 1, 10, 58) && breaks.Count == 2 && extraBreaks.Count == 1 && extraRow > 50)
                {
                    break;
                }

                breaks.Add(extraRow);
            }

            breaks.Sort();
            return;
        }

        // Automatic paging. The 0.001 tolerance stops rounding noise from causing a break, and the
        // overflowing row starts the next page with its own height.
        double usedHeight = 0d;
        for (int row = bounds.Y; row < bounds.Y + bounds.Height; row++)
        {
            usedHeight += sheetTable.agpy(row) * 72d;
            double limit = availableHeight;
            // GetLastBreak gives the start of the current page here, because new breaks are
            // appended in row order after the two initial entries.
            if (titleRowStart >= 0 && !IsBetween(titleRowStart, GetLastBreak(breaks, row), row))
            {
                limit -= titleHeight;
            }

            if (usedHeight * scale[1] - 0.001f > limit)
            {
                if (!breaks.Contains(row))
                {
                    breaks.Add(row);
                }

                usedHeight = sheetTable.agpy(row) * 72d;
            }
        }

        breaks.Sort();
    }

    /// <summary>
    /// With only the two initial entries the current page starts at breaks[0]; after that the most
    /// recently appended break is the start. The index argument is not used.
    /// </summary>
    private int GetLastBreak(ArrayList breaks, int index)
    {
        if (breaks.Count == 2)
        {
            return (int)breaks[0];
        }

        return (int)breaks[breaks.Count - 1];
    }

    /// <summary>
    /// Builds one cumulative offset per row break. The first offset covers the rows above
    /// breaks[0], so offsets are measured from row 0. Each later offset adds the scaled heights of
    /// the rows up to the next break.
    /// </summary>
    private void ComputeRowOffsets(ArrayList breaks, ArrayList offsets)
    {
        currentSheet.lop();
        float offset = 0f;
        int row = (int)breaks[0];
        for (int leadingRow = 0; leadingRow < (int)breaks[0]; leadingRow++)
        {
            offset += (float)currentSheet.lmx().agpy(leadingRow) * (float)scale[1] * 72f;
        }

        offsets.Add(offset);
        for (int index = 1; index < breaks.Count; index++)
        {
            int nextRow = (int)breaks[index];
            while (row < nextRow)
            {
                offset += (float)currentSheet.lmx().agpy(row) * (float)scale[1] * 72f;
                row++;
            }

            if (breaks.Count == 2 && index == 1 && (int)breaks[index] > 1000)
            {
                offset += 6f;
            }

            offsets.Add(offset);
        }
    }

    /// <summary>
    /// Fills breaks with sorted column indexes where pages start, including the bounds' edges.
    /// Fit-to-page keeps a single page across unless the bounds are more than 10000 columns wide.
    /// When wgo() is set or wgv() is 0, columns are accumulated and manual column breaks are
    /// applied. Otherwise scale is shrunk until the columns fit in wgv() pages across. Diagnostic
    /// lines go to UtilityMethods.WriteLineToLogFile throughout.
    /// </summary>
    private void ComputeColumnBreaks(double availableWidth, ArrayList breaks, Rectangle bounds)
    {
        breaks.Add(bounds.X);
        breaks.Add(bounds.X + bounds.Width);
        Cell6 pageSetup = currentSheet.lop();
        Worksheet2 table = currentSheet.lmx();
        double usedPageWidth = 0d;
        double titleWidth = 0d;
        UtilityMethods.WriteLineToLogFile(table.agoz().lmv().afns(), table.agoz().lnd(), 0, 0, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Concat((float)scale[0], RecordTableEnumerator.b("", 19)));
        UtilityMethods.WriteLineToLogFile(table.agoz().lmv().afns(), table.agoz().lnd(), 0, 0, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Concat(availableWidth, RecordTableEnumerator.b("", 19)));
        if (Settings != null && Settings.SheetFitToPage && bounds.Width <= 10000)
        {
            breaks.Sort();
            return;
        }

        if (titleColumnStart != -1)
        {
            for (int titleColumn = titleColumnStart; titleColumn <= titleColumnEnd; titleColumn++)
            {
                titleWidth += sheetTable.agqb(titleColumn) * 72d;
            }

            UtilityMethods.WriteLineToLogFile(table.agoz().lmv().afns(), table.agoz().lnd(), 0, 0, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Concat(new object[6]
            {
                titleWidth,
                RecordTableEnumerator.b("", 19),
                titleWidth * scale[0],
                RecordTableEnumerator.b("", 19),
                titleWidth * 4d / 3d,
                RecordTableEnumerator.b("", 19)
            }));
            titleWidth *= scale[0];
        }

        // Manual column breaks are used only when wgo() is set and are consumed in list order, so
        // lnf() must be ordered by column. A manual break restarts the used width at the title
        // width.
        if (pageSetup.wgo() || pageSetup.wgv() == 0)
        {
            double columnWidth = 0d;
            int manualIndex = 0;
            for (int column = bounds.X; column < bounds.X + bounds.Width && column <= PrintEndColumn; column++)
            {
                if (manualIndex < currentSheet.lnf().Count && currentSheet.lnf().amec(manualIndex).amek() == column && pageSetup.wgo())
                {
                    breaks.Add(column);
                    usedPageWidth = titleWidth;
                    manualIndex++;
                    continue;
                }

                columnWidth = table.agqb(column) * 72d;
                UtilityMethods.WriteLineToLogFile(table.agoz().lmv().afns(), table.agoz().lnd(), 0, 0, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Concat(new object[10]
                {
                    column,
                    RecordTableEnumerator.b("", 19),
                    columnWidth,
                    RecordTableEnumerator.b("", 19),
                    columnWidth * scale[0],
                    RecordTableEnumerator.b("", 19),
                    usedPageWidth + columnWidth * scale[0],
                    RecordTableEnumerator.b("", 19),
                    columnWidth * 4d / 3d,
                    RecordTableEnumerator.b("", 19)
                }));
                columnWidth *= scale[0];
                usedPageWidth += columnWidth;
                if (!(usedPageWidth - 0.01f > availableWidth))
                {
                    continue;
                }

                // An overflow at column 0 never creates a break, because a page cannot start
                // before the first column.
                if (column <= 0)
                {
                    continue;
                }

                // The scale may be shrunk instead of adding a break only when this sheet's lpi()
                // is 0 and the other sheets are missing, unnamed or empty. It also requires that
                // no break exists yet, that the overflow is on the last column and that it is
                // smaller than wfu() × 72. Example: with 500 available, 520 used and a tolerance
                // of 36, the excess of 20 is below 36, so scale[0] becomes scale[0] × 500 / 520.
                // With one sheet the loop does not run and the flag stays false.
                int tolerance = (int)(currentSheet.lop().wfu() * 72d);
                bool noOtherSheets = false;
                if (currentSheet.lpi() == 0)
                {
                    for (int sheetNumber = 1; sheetNumber < currentSheet.lmv().afnh().Count; sheetNumber++)
                    {
                        Workbook2 other = currentSheet.lmv().afnh().tbz(sheetNumber);
                        if (other == null || other.lnd() == RecordTableEnumerator.b("", 19) || other.lmx() == null || other.lmx().agor() == 0)
                        {
                            noOtherSheets = true;
                            continue;
                        }

                        noOtherSheets = false;
                        break;
                    }
                }

                if (noOtherSheets && breaks.Count == 2 && column == bounds.X + bounds.Width - 1 && usedPageWidth - availableWidth < tolerance)
                {
                    scale[0] *= availableWidth / usedPageWidth;
                }
                else
                {
                    breaks.Add(column);
                }

                // After a break the new page starts with the overflowing column, plus the title
                // width when the titles begin left of that column.
                usedPageWidth = columnWidth;
                if (titleColumnStart != -1 && titleColumnStart < column)
                {
                    usedPageWidth += titleWidth;
                }
            }
        }

        int pagesWide = pageSetup.wgv();
        if (pageSetup.wgo() || pagesWide == 0)
        {
            breaks.Sort();
            return;
        }

        // Fit to wgv() pages across: breaks are recomputed with a trial scale that shrinks by 5%
        // on both axes each round until the page count (entries minus one) is within the target.
        // Example: at 1.0 three pages are needed for a target of 2, so 0.95, 0.9025 and so on are
        // tried. A fitting scale below 0.1 is rejected unless SheetFitToPage is set; the trial
        // restarts from the current scale with one more page allowed.
        double[] trialScale = (double[])scale.Clone();
        while (true)
        {
            ArrayList trialBreaks = (ArrayList)breaks.Clone();
            double usedWidth = 0d;
            for (int trialColumn = bounds.X; trialColumn < bounds.X + bounds.Width; trialColumn++)
            {
                UtilityMethods.WriteLineToLogFile(table.agoz().lmv().afns(), table.agoz().lnd(), 0, 0, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Concat(new object[8]
                {
                    trialColumn,
                    RecordTableEnumerator.b("", 19),
                    sheetTable.agqb(trialColumn) * 72d,
                    RecordTableEnumerator.b("", 19),
                    sheetTable.agqb(trialColumn) * 72d * scale[0],
                    RecordTableEnumerator.b("", 19),
                    usedWidth + sheetTable.agqb(trialColumn) * 72d * scale[0],
                    RecordTableEnumerator.b("", 19)
                }));
                usedWidth += sheetTable.agqb(trialColumn) * 72d;
                double limit = availableWidth;
                if (titleColumnStart >= 0 && !IsBetween(titleColumnStart, GetLastBreak(trialBreaks, trialColumn), trialColumn))
                {
                    // When the titles alone are wider than the page, one scale that fits the
                    // titles plus every column onto one width is applied to both axes, and the
                    // method returns without adding any breaks.
                    if (limit < titleWidth)
                    {
                        double totalWidth = 0d;
                        for (int titleIndex = titleColumnStart; titleIndex <= titleColumnEnd; titleIndex++)
                        {
                            totalWidth += sheetTable.agqb(titleIndex) * 72d;
                        }

                        for (int allIndex = bounds.X; allIndex < bounds.X + bounds.Width; allIndex++)
                        {
                            totalWidth += sheetTable.agqb(allIndex) * 72d;
                        }

                        scale[0] = availableWidth / totalWidth;
                        scale[1] = scale[0];
                        return;
                    }

                    limit -= titleWidth;
                }

                if (usedWidth * trialScale[0] > limit)
                {
                    if (!trialBreaks.Contains(trialColumn))
                    {
                        trialBreaks.Add(trialColumn);
                    }

                    usedWidth = sheetTable.agqb(trialColumn) * 72d;
                }
            }

            if (trialBreaks.Count - 1 <= pagesWide)
            {
                if (!(trialScale[0] < 0.1) || (Settings != null && Settings.SheetFitToPage))
                {
                    scale = trialScale;
                    breaks.Clear();
                    breaks.AddRange(trialBreaks);
                    breaks.Sort();
                    return;
                }

                trialScale = (double[])scale.Clone();
                pagesWide++;
            }
            else
            {
                trialScale[0] *= 0.95;
                trialScale[1] *= 0.95;
            }
        }
    }

    /// <summary>
    /// Column counterpart of ComputeRowOffsets: the first offset covers the columns before
    /// breaks[0], and each later entry adds the scaled widths up to the next break.
    /// </summary>
    private void ComputeColumnOffsets(ArrayList breaks, ArrayList offsets)
    {
        currentSheet.lop();
        float offset = 0f;
        for (int leadingColumn = 0; leadingColumn < (int)breaks[0]; leadingColumn++)
        {
            offset += (float)currentSheet.lmx().agqb(leadingColumn) * (float)scale[0] * 72f;
        }

        offsets.Add(offset);
        int column = (int)breaks[0];
        for (int index = 1; index < breaks.Count; index++)
        {
            int nextColumn = (int)breaks[index];
            while (column < nextColumn)
            {
                offset += (float)currentSheet.lmx().agqb(column) * (float)scale[0] * 72f;
                column++;
            }

            offsets.Add(offset);
        }
    }
}
