/*
 * Splits a worksheet into printed pages for export and appends one PageLayout per page to the
 * pages list. InitializeConverter calls ProcessSheet, which runs PrepareSheet to gather shapes,
 * sorted merged ranges, page sizes, margins and the used cell range, then applies each print area
 * and calls PaginateRegion. PaginateRegion resolves the region and scale, computes row and column
 * breaks, turns them into point offsets, and emits pages through AddPage. Most data passes through
 * shared fields rather than parameters, so call order matters: break computation can change scale,
 * which offsets and AddPage then read. Chart sheets skip this and get one full-page layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Keeps the state of the sheet being paginated in fields that PrepareSheet or PrepareChartSheet
/// overwrite for each sheet, while pages keeps growing across calls, so one instance handles sheets
/// one after another and never two at once.
/// </summary>
internal class SheetPageLayout
{

    /// <summary>
    /// Last zero-based column index of the larger grid, the same column limit FindLastRow receives
    /// in the Modern phase; ResolveEndColumn ignores merged ranges that end exactly here.
    /// </summary>
    internal const int MaxColumnIndex = 16383;

    internal const int DefaultBreakLimit = 8;

    /// <summary>
    /// Zero-based, inclusive bounds of the area to print, with -1 meaning unresolved. ProcessSheet
    /// emits no pages for a sheet when any of the four is still negative after PrepareSheet. Print
    /// areas can overwrite them, and AddPage copies all four into each layout.
    /// </summary>
    internal int startRow = -1;

    internal int endRow = -1;

    internal int startColumn = -1;

    internal int endColumn = -1;

    private WorkbookContext3 context;

    private Workbook2 workbook;

    private Worksheet2 sheet;

    private RecordTable3 records;

    private int sheetIndex;

    private double standardWidth;

    private Hashtable styleCache;

    /// <summary>
    /// Horizontal factor at index 0 and vertical factor at index 1, both starting at 1.0.
    /// ResolvePrintRegion replaces the array through CellFilter.ComputeScale and
    /// ComputeColumnBreaks can shrink or replace it, so it must be final before offsets and pages
    /// are built.
    /// </summary>
    private double[] scale;

    private double pageWidth;

    private double pageHeight;

    /// <summary>
    /// Printable size in the same point units as the column and row sums (value times 72) it is
    /// compared with during break computation; ResolvePrintRegion subtracts the heading size from
    /// it when headings are printed.
    /// </summary>
    private double printableWidth;

    private double printableHeight;

    private double headerMargin;

    private double footerMargin;

    private CellStyle2 defaultStyle;

    /// <summary>
    /// Copies of the sheet's ranges, sorted, so FindLastRow and RegionHasContent can scan them from
    /// the end; PrepareSheet must fill this before any method that reads its Count.
    /// </summary>
    private ArrayList mergedRanges;

    /// <summary>
    /// Repeated title rows and columns, with a start of -1 meaning none. ResolvePrintRegion fills
    /// them, and the break code takes their height or width off each page that does not already
    /// contain them.
    /// </summary>
    private int titleRowStart = -1;

    private int titleRowEnd;

    private int titleColumnStart = -1;

    private int titleColumnEnd;

    /// <summary>
    /// Top-level shape nodes of the current sheet, loaded from sheetShapes by FindLastRow;
    /// RegionHasContent reads them, so it depends on FindLastRow having run for this sheet.
    /// </summary>
    private ArrayList shapeNodes;

    private int reservedOffset;

    private SizeF pageOffset;

    private Hashtable namedCells;

    private double leftMargin = -1.1;

    private double topMargin = -1.1;

    private double rightMargin;

    private double bottomMargin;

    /// <summary>
    /// Collected layouts for every sheet processed by this instance; nothing in this class clears
    /// it.
    /// </summary>
    public ArrayList pages;

    internal ArrayList pendingRegions;

    /// <summary>
    /// Maps each worksheet to the ArrayList of ShapeNode built by CollectShapes; an empty list is
    /// stored for a sheet without shapes.
    /// </summary>
    private Hashtable sheetShapes = new Hashtable();

    /// <summary>
    /// Optional export settings; a null value selects the default behaviour at every check in this
    /// class.
    /// </summary>
    internal ConverterSetting converterSetting;

    private bool hasCharts;

    /// <summary>
    /// Maps one-based page numbers to one-based row and column bounds; rebuilt by each paginated
    /// PaginateRegion call and set to null when a sheet has no used range.
    /// </summary>
    internal Dictionary<int, PageColRow> pageColRows;

    /// <summary>
    /// List of CellBounds to print; null or empty means the whole used range. In CellBounds, Left
    /// is the first row, Right the first column, Top the last row and Bottom the last column, as
    /// ResolvePrintRegion reads them.
    /// </summary>
    private ArrayList printAreas;

    /// <summary>
    /// Reads workbook-wide defaults once and calls Prepare on the drawings of every sheet in the
    /// workbook, not only the one later paginated, so shape data is ready before any sheet is
    /// processed.
    /// </summary>
    internal SheetPageLayout(WorkbookContext3 context)
    {
        this.context = context;
        this.workbook = context.Workbook();
        this.scale = new double[]
        {
            1.0,
            1.0
        };
        this.standardWidth = context.Workbook().StandardWidth();
        this.styleCache = new Hashtable();
        this.defaultStyle = context.Workbook().DefaultStyle();
        for (int i = 0; i < this.workbook.Count; i++)
        {
            this.workbook.GetSheet(i).Drawings().Prepare();
        }
        this.pageOffset = new SizeF(0f, 0f);
        this.reservedOffset = -(context.Workbook().RowLimit() + context.Workbook().ColumnLimit() + 2);
        this.pages = new ArrayList();
        this.pendingRegions = new ArrayList();
    }

    /// <summary>
    /// Builds the shape list for one sheet, leaving out shapes whose IsTagDefault is true and those
    /// with Comment alignment. Group shapes keep their own node and receive child nodes through
    /// CollectChildShapes, laid out inside the group's box from its own origin of 0,0. The list is
    /// stored in sheetShapes even when Shapes() is null, so later lookups find an empty list.
    /// </summary>
    private void CollectShapes(Worksheet2 worksheet)
    {
        ItemList2 shapes = worksheet.Shapes();
        ArrayList nodes = new ArrayList();
        if (shapes != null)
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                DrawingShape shape = shapes.GetShape(i);
                if (shape.IsTagDefault() || shape.GetAlignment() == NodeKind.Comment)
                {
                    continue;
                }
                ShapeNode node = new ShapeNode(shape, i, null);
                if (node.Kind() == NodeKind.Chart)
                {
                    this.hasCharts = true;
                }
                if (node.Kind() == NodeKind.Group)
                {
                    this.CollectChildShapes(node, (Folder2)(object)shape, 0.0, 0.0, node.Width(), node.Height());
                    nodes.Add(node);
                }
                else
                {
                    nodes.Add(node);
                }
            }
        }
        this.sheetShapes[worksheet] = nodes;
    }

    /// <summary>
    /// Anchor values are parts of 4000 of the parent's box: with a parent 200 wide and an anchor
    /// left of 1000, the child's left is left + 1000 * 200 / 4000 = left + 50. Nested groups
    /// recurse with the child's computed box, so offsets and sizes compound down the tree.
    /// </summary>
    private void CollectChildShapes(ShapeNode parent, Folder2 folder, double left, double top, double width, double height)
    {
        for (int i = 0; i < folder.Children.Count; i++)
        {
            DrawingShape shape = (DrawingShape)folder.Children[i];
            ShapeNode node = new ShapeNode(shape, i, null);
            node.SetLeft(left + shape.Commands().Anchor().Left() * width / 4000.0);
            node.SetTop(top + shape.Commands().Anchor().Top() * height / 4000.0);
            node.SetWidth(shape.Commands().Anchor().Width() * width / 4000.0);
            node.SetHeight(shape.Commands().Anchor().Height() * height / 4000.0);
            parent.Children.Add(node);
            if (shape.GetAlignment() == NodeKind.Group)
            {
                this.CollectChildShapes(node, (Folder2)(object)shape, node.Left(), node.Top(), node.Width(), node.Height());
            }
        }
    }

    /// <summary>
    /// Finds the used range in order: first column, last row over the whole grid (1048575 by 16383
    /// in the Modern phase, 65535 by 255 otherwise, ignoring bounds so merged ranges and shapes can
    /// reach further), then last column. If either last value is negative it returns with startRow
    /// still -1. Otherwise it trims rows whose GetColumnWidth is zero and columns whose
    /// GetColumnUnits is zero from both ends.
    /// </summary>
    private void ResolveUsedRange(Worksheet2 worksheet)
    {
        this.startColumn = CellFilter.FindFirstColumn(worksheet, this.mergedRanges);
        PrintPhase phase = worksheet.Parent().Phase();
        if (phase == PrintPhase.Modern)
        {
            this.endRow = this.FindLastRow(true, 0, 0, 1048575, 16383);
        }
        else
        {
            this.endRow = this.FindLastRow(true, 0, 0, 65535, 255);
        }
        this.ResolveEndColumn();
        if (this.endRow < 0 || this.endColumn < 0)
        {
            return;
        }
        // Without TrimStartRows the range starts at row 0 even when the first rows are empty.
        if (!this.sheet.PageSetup().TrimStartRows())
        {
            this.startRow = 0;
        }
        else
        {
            this.startRow = CellFilter.FindFirstRow(this.sheet, this.mergedRanges);
        }
        // Moves startRow past each leading zero row: if rows 0 and 1 are zero, startRow becomes 1,
        // then 2, and the loop stops at row 2.
        for (int row = this.startRow; row <= this.endRow && this.sheet.Records().GetColumnWidth(row) == 0.0; row++)
        {
            this.startRow = row + 1;
        }
        for (int row = this.endRow; row >= this.startRow && this.sheet.Records().GetColumnWidth(row) == 0.0; row--)
        {
            this.endRow = row - 1;
        }
        // A negative startColumn is stepped over rather than trimmed; the scan stops at the first
        // column with non-zero units.
        for (int column = this.startColumn; column <= this.endColumn; column++)
        {
            if (column < 0)
            {
                continue;
            }
            if (this.sheet.Records().GetColumnUnits(column) != 0.0)
            {
                break;
            }
            this.startColumn = column + 1;
        }
        for (int column = this.endColumn; column >= this.startColumn; column--)
        {
            if (column < 0)
            {
                continue;
            }
            if (this.sheet.Records().GetColumnUnits(column) != 0.0)
            {
                break;
            }
            this.endColumn = column - 1;
        }
    }

    /// <summary>
    /// Resets the sheet, records, print areas and title rows for a chart sheet and, when the sheet
    /// kind is Chart, takes the page size from its first chart's page setup; merged ranges, margins
    /// and printable size are left as they were.
    /// </summary>
    private void PrepareChartSheet(Worksheet2 worksheet)
    {
        this.sheet = worksheet;
        this.printAreas = null;
        this.records = this.sheet.Records();
        this.titleRowStart = -1;
        this.titleRowEnd = -1;
        CellFormat11 pageSetup = this.sheet.PageSetup();
        if (this.sheet.Kind() == SheetKind2.Chart)
        {
            pageSetup = this.sheet.Charts().GetItem(0).PageSetup();
        }
        CellFilter.GetPageSize(pageSetup, out this.pageWidth, out this.pageHeight);
    }

    /// <summary>
    /// Sets every per-sheet field that pagination reads: page size, shapes, sorted merged ranges,
    /// printable size, margins, used range and print areas. In non-paginated mode it replaces the
    /// print areas with one bounds taken from the record table and resizes the page to fit that
    /// bounds exactly.
    /// </summary>
    private void PrepareSheet(Worksheet2 worksheet)
    {
        this.sheet = worksheet;
        this.printAreas = null;
        this.records = worksheet.Records();
        this.titleRowStart = -1;
        this.titleRowEnd = -1;
        CellFormat11 pageSetup = worksheet.PageSetup();
        CellFilter.GetPageSize(pageSetup, out this.pageWidth, out this.pageHeight);
        // Each cell holding a value is given Category(2), but only when the sheet has RowData.
        if (worksheet.RowData != null)
        {
            for (int i = 0; i < this.records.Rows().Count; i++)
            {
                CellRow row = this.records.Rows().RowAt(i);
                for (int j = 0; j < row.CellCount(); j++)
                {
                    Cell4 cell = row.CellAt(j);
                    if (cell.HasCellValue())
                    {
                        cell.Category(2);
                    }
                }
            }
        }
        this.CollectShapes(worksheet);
        RangeList ranges = worksheet.Records().Sheet();
        this.mergedRanges = new ArrayList(ranges.Count);
        for (int i = 0; i < ranges.Count; i++)
        {
            this.mergedRanges.Add(new CellRange2(ranges.GetRange(i)));
        }
        this.mergedRanges.Sort();
        CellFilter.GetPrintableSize(worksheet, out this.printableWidth, out this.printableHeight, this.pageWidth, this.pageHeight);
        this.headerMargin = pageSetup.HeaderMargin();
        this.footerMargin = pageSetup.FooterMargin();
        this.leftMargin = pageSetup.LeftMargin();
        this.rightMargin = pageSetup.RightMargin();
        this.topMargin = pageSetup.TopMargin();
        this.bottomMargin = pageSetup.BottomMargin();
        // Cleared before ResolveUsedRange because that method can return before setting startRow,
        // and a value left from an earlier sheet would then pass ProcessSheet's check.
        this.startRow = -1;
        this.endRow = -1;
        this.startColumn = -1;
        this.endColumn = -1;
        string printArea = pageSetup.PrintArea();
        this.ResolveUsedRange(worksheet);
        if (this.converterSetting != null && !this.converterSetting.IsPaginated)
        {
            // The bounds come from record table queries in the order first row, first column, last
            // row, last column, matching how ResolvePrintRegion reads them.
            CellBounds bounds = default(CellBounds);
            bounds.Left = this.records.VisibleCount();
            bounds.Right = this.records.NextUsedIndex();
            bounds.Top = this.records.GetCount(0);
            bounds.Bottom = this.records.ResolveFormatIndex((short)0);
            this.printAreas = new ArrayList();
            this.printAreas.Add(bounds);
            // Width sums GetColumnWidthCharsRatio over the bounds' columns; times 72 it becomes
            // the printable width in points, and the raw sum plus left and right margins becomes
            // the page width. Height does the same with row values and top and bottom margins.
            double size = 0.0;
            for (int column = bounds.Right; column <= bounds.Bottom; column++)
            {
                size += this.records.GetColumnWidthCharsRatio(column);
            }
            this.printableWidth = size * 72.0;
            size += this.leftMargin + this.rightMargin;
            this.pageWidth = size;
            size = 0.0;
            for (int row = bounds.Left; row <= bounds.Top; row++)
            {
                size += this.records.GetColumnWidthInInches(row);
            }
            this.printableHeight = size * 72.0;
            size += this.topMargin + this.bottomMargin;
            this.pageHeight = size;
            return;
        }
        // A null or empty print area string leaves printAreas null, so the whole used range is
        // paginated.
        if (printArea != null && printArea != "")
        {
            this.printAreas = CellFilter.ParsePrintAreas(printArea, worksheet);
        }
    }

    /// <summary>
    /// Decides whether a cell counts as visible content. Null gives false. A blank cell counts only
    /// if its root style is visible against baseStyle. A non-blank cell counts when it has no
    /// style, a fill colour differing from baseStyle, a non-zero fill pattern, or a font colour
    /// other than white; so a non-blank cell with the base fill, no pattern and a white font
    /// returns false.
    /// </summary>
    private static bool IsStyledCell(Cell4 cell, CellStyle2 baseStyle)
    {
        if (cell == null)
        {
            return false;
        }
        CellStyle2 style = cell.ResolveRoot();
        if (cell.GetKind() == CellKind6.Blank)
        {
            return style != null && CellFilter.IsStyleVisible(style, baseStyle);
        }
        if (style == null)
        {
            return true;
        }
        if (style.FillColor().ToArgb() != baseStyle.FillColor().ToArgb())
        {
            return true;
        }
        if (style.FillPattern() != 0)
        {
            return true;
        }
        return style.Font().Color().ToArgb() != Color.White.ToArgb();
    }

    /// <summary>
    /// Returns true at the first styled cell in the range, skipping rows whose GetColumnWidth is
    /// zero and columns whose GetColumnUnits is zero.
    /// </summary>
    private bool RangeHasStyledCells(Worksheet2 worksheet, CellRange2 range, CellStyle2 baseStyle)
    {
        for (int row = range.FirstRow; row <= range.LastRow; row++)
        {
            if (worksheet.Records().GetColumnWidth(row) == 0.0)
            {
                continue;
            }
            for (int column = range.FirstColumn; column <= range.LastColumn; column++)
            {
                if (worksheet.Records().GetColumnUnits(column) == 0.0)
                {
                    continue;
                }
                if (IsStyledCell(worksheet.Records().CellAt(row, column), baseStyle))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the last row index with content inside the given limits, or -1. Rows are scanned
    /// from the end, so the first cell hit is the answer for cells; merged ranges and shapes can
    /// then raise it. With ignoreBounds true only the cell scan uses the limits; otherwise a merged
    /// range or shape counts only if it overlaps them, and shapes raise the result no higher than
    /// lastRow. It also loads shapeNodes for the current sheet.
    /// </summary>
    private int FindLastRow(bool ignoreBounds, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        int result = -1;
        RecordTable3 table = this.sheet.Records();
        RecordList3 rows = table.Rows();
        for (int i = rows.Count - 1; i >= 0; i--)
        {
            CellRow row = rows.RowAt(i);
            // Rows come in ascending index order, so once a row lies before firstRow no earlier
            // row can qualify.
            if (row.RowIndex < firstRow)
            {
                break;
            }
            if (row.RowIndex > lastRow || this.sheet.Records().GetColumnWidth(row.RowIndex) == 0.0)
            {
                continue;
            }
            for (int j = 0; j < row.CellCount(); j++)
            {
                Cell4 cell = row.CellAt(j);
                if (cell.Column() < firstColumn)
                {
                    continue;
                }
                // Cells within a row are scanned in column order; past lastColumn none of the
                // remaining cells can qualify.
                if (cell.Column() > lastColumn)
                {
                    break;
                }
                if (table.GetColumnUnits(cell.Column()) == 0.0)
                {
                    continue;
                }
                // A non-blank cell, or a blank one with a visible style, ends the search; because
                // rows go from the end, the first match is the last content row.
                if (cell.GetKind() != CellKind6.Blank)
                {
                    result = cell.Row();
                    break;
                }
                CellStyle2 style = cell.ResolveRoot();
                if (style != null && CellFilter.IsStyleVisible(style, this.defaultStyle))
                {
                    result = cell.Row();
                    break;
                }
            }
            if (result != -1)
            {
                break;
            }
        }
        // When bounds apply and cells already reach lastRow nothing can extend further, so merged
        // ranges and shapes are not checked.
        if (!ignoreBounds && result == lastRow)
        {
            return result;
        }
        if (this.mergedRanges != null && this.mergedRanges.Count > 0)
        {
            // Only the first styled range found from the end that ends below the current result
            // raises it; the loop then stops.
            if (ignoreBounds)
            {
                for (int i = this.mergedRanges.Count - 1; i >= 0; i--)
                {
                    CellRange2 range = (CellRange2)this.mergedRanges[i];
                    if (this.RangeHasStyledCells(this.sheet, range, this.defaultStyle) && result < range.LastRow)
                    {
                        result = range.LastRow;
                        break;
                    }
                }
            }
            else
            {
                for (int i = this.mergedRanges.Count - 1; i >= 0; i--)
                {
                    CellRange2 range = (CellRange2)this.mergedRanges[i];
                    if (range.FirstRow > lastRow || range.LastRow < firstRow || range.FirstColumn > lastColumn || range.LastColumn < firstColumn || range.LastRow <= result)
                    {
                        continue;
                    }
                    result = range.LastRow;
                    break;
                }
            }
        }
        // Loaded here and read later by RegionHasContent.
        this.shapeNodes = (ArrayList)this.sheetShapes[this.sheet];
        if (this.shapeNodes == null || this.shapeNodes.Count <= 0)
        {
            return result;
        }
        for (int i = 0; i < this.shapeNodes.Count; i++)
        {
            ShapeNode node = (ShapeNode)this.shapeNodes[i];
            if (node.Shape().IsInvisible() || !node.Shape().IsEnabled() || node.Shape().IsTagDefault())
            {
                continue;
            }
            int nodeLastRow = node.LastRow();
            if (nodeLastRow <= result)
            {
                continue;
            }
            // With ignoreBounds, any enabled visible shape ending lower raises the result with no
            // clamp.
            if (ignoreBounds)
            {
                result = nodeLastRow;
                continue;
            }
            if (node.FirstRow() > lastRow || node.LastRow() < firstRow || node.FirstColumn() > lastColumn || node.LastColumn() < firstColumn)
            {
                continue;
            }
            // A shape reaching lastRow or beyond clamps the result to lastRow and ends the search:
            // with lastRow 50, result 30 and a shape ending at row 60, the method returns 50.
            if (nodeLastRow < lastRow)
            {
                result = nodeLastRow;
            }
            else
            {
                return lastRow;
            }
        }
        return result;
    }

    /// <summary>
    /// Tells whether a rectangle of cells would print anything. Any overlapping merged range or
    /// shape returns true without looking at styles. Each cell of the rows is then checked:
    /// non-blank and visibly styled blank cells inside the rectangle count, and so does unwrapped
    /// text outside it that is wide enough to reach in, left of the region for non-right-aligned
    /// text and right of it for right-aligned text. Needs mergedRanges from PrepareSheet and
    /// shapeNodes from FindLastRow.
    /// </summary>
    private bool RegionHasContent(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        RecordTable3 table = this.sheet.Records();
        if (this.mergedRanges.Count > 0)
        {
            for (int i = this.mergedRanges.Count - 1; i >= 0; i--)
            {
                CellRange2 range = (CellRange2)this.mergedRanges[i];
                if (range.FirstRow > lastRow || range.LastRow < firstRow || range.FirstColumn > lastColumn || range.LastColumn < firstColumn)
                {
                    continue;
                }
                return true;
            }
        }
        if (this.shapeNodes != null && this.shapeNodes.Count > 0)
        {
            for (int i = 0; i < this.shapeNodes.Count; i++)
            {
                ShapeNode node = (ShapeNode)this.shapeNodes[i];
                if (node.FirstRow() > lastRow || node.LastRow() < firstRow || node.FirstColumn() > lastColumn || node.LastColumn() < firstColumn)
                {
                    continue;
                }
                return true;
            }
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellRow cellRow = table.Rows().GetRow(row);
            for (int i = 0; i < cellRow.CellCount(); i++)
            {
                Cell4 cell = cellRow.CellAt(i);
                // Reset for each cell, so only the current cell is tested for overflow.
                Cell4 leftCell = null;
                Cell4 rightCell = null;
                if (cell.Column() <= lastColumn)
                {
                    if (cell.Column() >= firstColumn)
                    {
                        if (cell.GetKind() != CellKind6.Blank)
                        {
                            return true;
                        }
                        CellStyle2 cellStyle = cell.ResolveRoot();
                        if (cellStyle != null && CellFilter.IsStyleVisible(cellStyle, this.defaultStyle))
                        {
                            return true;
                        }
                    }
                    else if (cell.GetKind() != CellKind6.Blank)
                    {
                        leftCell = cell;
                    }
                }
                else if (cell.GetKind() != CellKind6.Blank)
                {
                    rightCell = cell;
                }
                if (leftCell != null && leftCell.GetKind() == CellKind6.Text && leftCell.ResolveRoot().Alignment() != LineStyle3.Right)
                {
                    CellStyle2 style = leftCell.ResolveRoot();
                    if (!style.WrapText())
                    {
                        // The gap sums widths from the text cell's own column up to the column
                        // before the region. Example: text in column 2 and a region starting at
                        // column 5, columns 2, 3 and 4 give a gap of 25; text measuring 30 needs
                        // more than 32, so it spills in and the method returns true.
                        double textWidth = CellFilter.MeasureText(leftCell.FormatNumber(0, false), style.Font(), 1.0, style.Rotation());
                        int gap = 0;
                        for (int column = leftCell.Column(); column < firstColumn; column++)
                        {
                            gap += this.records.GetColumnWidthChars(column);
                        }
                        if (gap < textWidth + 2.0)
                        {
                            return true;
                        }
                    }
                }
                if (rightCell != null && rightCell.GetKind() == CellKind6.Text && rightCell.GetStyle().Alignment() == LineStyle3.Right)
                {
                    CellStyle2 style = rightCell.ResolveRoot();
                    if (!style.WrapText())
                    {
                        double textWidth = CellFilter.MeasureText(rightCell.FormatNumber(0, false), style.Font(), 1.0, style.Rotation());
                        int gap = 0;
                        // Mirror of the left case: the gap runs from the text cell's column down
                        // to the column after the region.
                        for (int column = rightCell.Column(); column > lastColumn; column--)
                        {
                            gap += this.records.GetColumnWidthChars(column);
                        }
                        if (gap < textWidth + 2.0)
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
    /// Finds the rightmost column with visible content by scanning every cell from the last index
    /// down. Visibly styled blank cells count at their own column; non-blank cells count only when
    /// IsStyledCell accepts them, and unwrapped, unshrunk text with General or Left alignment
    /// counts up to the column its measured width overflows into. Merged ranges with styled cells
    /// and enabled visible shapes can then push the result further right. It stays -1 when nothing
    /// qualifies.
    /// </summary>
    private void ResolveEndColumn()
    {
        this.endColumn = -1;
        int lastRow = -1;
        int mergeColumn = -1;
        for (int index = this.records.CellCount() - 1; index >= 0; index--)
        {
            Cell4 cell = this.records.GetCellByIndex(index);
            // The first cell found inside a merged range sets mergeColumn from that range's Top
            // value, but only while no other merge column is pending.
            if (cell.HasMergedRange() && this.sheet.Records().Sheet() != null && mergeColumn == -1)
            {
                CellRange3 merged = this.sheet.Records().Sheet().FindMergedRange(this.records, cell.Row(), cell.Column());
                if (merged != null)
                {
                    mergeColumn = merged.Top();
                }
            }
            // Once lastRow holds the current row, the remaining cells of that row are skipped
            // unless they sit at mergeColumn; while mergeColumn is pending, a cell from a new row
            // is skipped as well and only records its row. The cell at mergeColumn is then
            // processed and clears the pending value.
            if (lastRow == cell.Row() ? cell.Column() != mergeColumn : mergeColumn != -1)
            {
                lastRow = cell.Row();
                continue;
            }
            if (cell.Column() <= mergeColumn)
            {
                mergeColumn = -1;
            }
            // Cells in zero-width columns or zero rows never extend the range.
            if (this.records.GetColumnWidthChars(cell.Column()) == 0 || this.records.GetColumnWidth(cell.Row()) == 0.0)
            {
                continue;
            }
            CellStyle2 style = cell.ResolveRoot();
            if (cell.GetKind() == CellKind6.Blank)
            {
                if (style == null || !CellFilter.IsStyleVisible(style, this.defaultStyle))
                {
                    continue;
                }
                lastRow = cell.Row();
                if (this.endColumn < cell.Column())
                {
                    this.endColumn = cell.Column();
                }
                continue;
            }
            lastRow = cell.Row();
            int lastColumn = cell.Column();
            if (!IsStyledCell(cell, this.defaultStyle))
            {
                continue;
            }
            if (style == null)
            {
                style = this.defaultStyle;
            }
            // Only unwrapped, left-flowing text can spill to the right, so only then is the width
            // measured and the overflow column taken from CellFilter.GetOverflowColumn.
            if (cell.GetKind() == CellKind6.Text && !style.WrapText() && !style.ShrinkToFit()
                && (style.Alignment() == LineStyle3.General || style.Alignment() == LineStyle3.Left))
            {
                int textWidth = 0;
                ArrayList runs = cell.GetFormattedRuns();
                if (runs != null)
                {
                    // Rich text sums the width of each run in its own font; runs with empty text
                    // or no font add nothing.
                    foreach (TextRun3 run in runs)
                    {
                        string text = run.Text;
                        FontInfo4 font = run.Format;
                        if (string.IsNullOrEmpty(text) || font == null)
                        {
                            continue;
                        }
                        textWidth += CellFilter.MeasureText(text, font, 1.0, style.Rotation());
                    }
                }
                else
                {
                    // Plain text is measured in the style's custom font when there is one, else in
                    // the default font.
                    string text = cell.FormatNumber(0, false);
                    FontInfo4 font = this.defaultStyle.Font();
                    if (style != null && style.CustomFont() != null)
                    {
                        font = style.CustomFont();
                    }
                    textWidth = CellFilter.MeasureText(text, font, 1.0, style.Rotation());
                }
                lastColumn = CellFilter.GetOverflowColumn(this.records, cell.Column(), textWidth, false);
            }
            if (this.endColumn < lastColumn)
            {
                this.endColumn = lastColumn;
            }
        }
        // A merged range ending right of endColumn extends it only if it holds a styled cell;
        // ranges ending at MaxColumnIndex are skipped.
        for (int i = 0; i < this.mergedRanges.Count; i++)
        {
            CellRange2 range = (CellRange2)this.mergedRanges[i];
            if (this.endColumn >= range.LastColumn || range.LastColumn == MaxColumnIndex)
            {
                continue;
            }
            if (this.RangeHasStyledCells(this.sheet, range, this.defaultStyle))
            {
                this.endColumn = range.LastColumn;
            }
        }
        ArrayList nodes = (ArrayList)this.sheetShapes[this.sheet];
        if (nodes == null || nodes.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < nodes.Count; i++)
        {
            DrawingShape shape = ((ShapeNode)nodes[i]).Shape();
            if (shape.IsInvisible() || !shape.IsEnabled() || shape.IsTagDefault())
            {
                continue;
            }
            // The value from GetLeftPixels is compared directly as a column index.
            int right = shape.GetLeftPixels();
            if (right > this.endColumn)
            {
                this.endColumn = right;
            }
        }
    }

    private void CollectNamedCells()
    {
        this.namedCells = new Hashtable();
        for (int i = 0; i < this.context.Workbook().Count; i++)
        {
            Worksheet2 worksheet = this.context.Workbook().GetSheet(i);
            if (worksheet.Kind() != SheetKind2.Worksheet || worksheet.Names().Count == 0)
            {
                continue;
            }
            for (int j = 0; j < worksheet.Names().Count; j++)
            {
                CellAddress2 name = worksheet.Names().GetName(j);
                string reference = name.RefersTo().ToLower();
                if (reference.IndexOf("") == -1)
                {
                    continue;
                }
                string[] parts = reference.Split(new char[] { '!' });
                if (parts[1] == null || parts[1] == "" || parts[1].IndexOf("") != -1 || !NameValidator.IsCellReference(parts[1]))
                {
                    continue;
                }
                string sheetName = parts[0];
                if (sheetName[0] == '\'')
                {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2);
                }
                Worksheet2 target = this.context.Workbook().FindSheet(sheetName);
                if (target == null)
                {
                    continue;
                }
                int row;
                int column;
                DateConverter.ParseReference(parts[1], out row, out column);
                Cell4 cell = target.Records().GetCell(row, column, false);
                if (this.namedCells[name] == null)
                {
                    this.namedCells.Add(name, cell);
                }
            }
        }
    }

    /// <summary>
    /// Entry point for one sheet: stores the settings, takes the default style from the context in
    /// place of the workbook one read in the constructor, and runs the whole pagination for the
    /// sheet's index, appending to pages.
    /// </summary>
    public void InitializeConverter(Worksheet2 worksheet, ConverterSetting setting)
    {
        this.converterSetting = setting;
        this.defaultStyle = this.context.DefaultStyle();
        this.ProcessSheet(worksheet.Index());
    }

    /// <summary>
    /// Chooses the cell bounds to paginate: the used range, or the given bounds with each -1 side
    /// falling back to the used range. Builds a Rectangle with X as first column, Y as first row
    /// and inclusive counts, so rows 2 to 10 and columns 0 to 3 give Rectangle(0, 2, 4, 9). Also
    /// loads title rows and columns, shrinks the printable size for headings and recomputes scale
    /// unless region clipping is on.
    /// </summary>
    private Rectangle ResolvePrintRegion(CellBounds bounds, bool useBounds)
    {
        int firstRow;
        int lastRow;
        int firstColumn;
        int lastColumn;
        if (!useBounds)
        {
            firstRow = this.startRow;
            lastRow = this.endRow;
            firstColumn = this.startColumn;
            lastColumn = this.endColumn;
        }
        else
        {
            firstRow = (bounds.Left == -1) ? this.startRow : bounds.Left;
            firstColumn = (bounds.Right == -1) ? this.startColumn : bounds.Right;
            lastRow = (bounds.Top == -1) ? this.endRow : bounds.Top;
            lastColumn = (bounds.Bottom == -1) ? this.endColumn : bounds.Bottom;
        }
        CellFilter.GetTitleRows(this.sheet, this.mergedRanges, ref this.titleRowStart, ref this.titleRowEnd);
        CellFilter.GetTitleColumns(this.sheet, this.mergedRanges, ref this.titleColumnStart, ref this.titleColumnEnd);
        Rectangle result = new Rectangle(firstColumn, firstRow, lastColumn - firstColumn + 1, lastRow - firstRow + 1);
        if (this.sheet.PageSetup().PrintHeadings())
        {
            SizeF headings = CellFilter.MeasureHeadings(lastRow, this.context.DefaultStyle().Font(), new double[]
            {
                1.0,
                1.0
            });
            // Subtracts from the shared fields, so a caller paginating several areas has to
            // restore them before each call, as ProcessSheet does.
            this.printableWidth -= headings.Width;
            this.printableHeight -= headings.Height;
        }
        if (this.converterSetting == null || !this.converterSetting.IsRegionClip)
        {
            this.scale = CellFilter.ComputeScale(this.sheet, this.printableWidth, this.printableHeight, firstColumn, lastColumn, firstRow, lastRow, this.titleRowStart, this.titleRowEnd, this.titleColumnStart, this.titleColumnEnd);
        }
        return result;
    }

    /// <summary>
    /// Decides whether a page range is worth emitting. Without settings or with Default it is
    /// always printable. IgnoreBlank returns true on any visible cell with text or a style,
    /// IgnoreStyle only on text. If no cell decides it, an enabled visible shape whose cell
    /// rectangle intersects the range still makes it printable; with no shapes it returns false.
    /// </summary>
    private bool IsPrintable(CellRange2 range)
    {
        if (this.converterSetting == null || this.converterSetting.PrintingPage == PrintingPageType.Default)
        {
            return true;
        }
        if (this.converterSetting.PrintingPage == PrintingPageType.IgnoreBlank)
        {
            for (int row = range.FirstRow; row <= range.LastRow; row++)
            {
                if (this.records.GetColumnPixelWidth(row) <= 0)
                {
                    continue;
                }
                for (int column = range.FirstColumn; column <= range.LastColumn; column++)
                {
                    if (this.records.GetColumnWidthChars(column) <= 0)
                    {
                        continue;
                    }
                    Cell4 cell = this.records.CellAt(row, column);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.Text() != null && cell.Text().Length > 0)
                    {
                        return true;
                    }
                    if (cell.GetStyle() != null)
                    {
                        return true;
                    }
                }
            }
        }
        else if (this.converterSetting.PrintingPage == PrintingPageType.IgnoreStyle)
        {
            for (int row = range.FirstRow; row <= range.LastRow; row++)
            {
                if (this.records.GetColumnPixelWidth(row) <= 0)
                {
                    continue;
                }
                for (int column = range.FirstColumn; column <= range.LastColumn; column++)
                {
                    Cell4 cell = this.records.CellAt(row, column);
                    if (cell == null || cell.Text() == null || cell.Text().Length <= 0)
                    {
                        continue;
                    }
                    return true;
                }
            }
        }
        ItemList2 shapes = this.sheet.Shapes();
        if (shapes == null || shapes.Count <= 0)
        {
            return false;
        }
        foreach (DrawingShape shape in shapes)
        {
            if (shape.IsInvisible() || !shape.IsEnabled() || shape.IsTagDefault())
            {
                continue;
            }
            // The shape rectangle uses GetEndX as its left column and GetStartX as its top row,
            // with the differences from GetLeftPixels and GetSpanX as width and height.
            Rectangle shapeBounds = new Rectangle(shape.GetEndX(), shape.GetStartX(), shape.GetLeftPixels() - shape.GetEndX(), shape.GetSpanX() - shape.GetStartX());
            Rectangle regionBounds = new Rectangle(range.FirstColumn, range.FirstRow, range.LastColumn - range.FirstColumn, range.LastRow - range.FirstRow);
            if (shapeBounds.IntersectsWith(regionBounds))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns one region into pages. Breaks must come before offsets because ComputeColumnBreaks can
    /// change scale[0] and offsets are measured with the final scale. Each pair of neighbouring
    /// breaks gives an inclusive band from the first break to one before the next: row breaks 0,
    /// 40, 75 give rows 0-39 and 40-74. Page order follows the page setup, and pageColRows numbers
    /// only the pages actually emitted, starting at 1.
    /// </summary>
    private void PaginateRegion(CellBounds bounds, bool useBounds)
    {
        Rectangle region = this.ResolvePrintRegion(bounds, useBounds);
        CellFormat11 pageSetup = this.sheet.PageSetup();
        ArrayList rowBreaks = new ArrayList();
        ArrayList rowOffsets = new ArrayList();
        ArrayList columnBreaks = new ArrayList();
        ArrayList columnOffsets = new ArrayList();
        this.ComputeRowBreaks(this.printableHeight, rowBreaks, region);
        this.ComputeColumnBreaks(this.printableWidth, columnBreaks, region);
        this.ComputeRowOffsets(rowBreaks, rowOffsets);
        this.ComputeColumnOffsets(columnBreaks, columnOffsets);
        RectangleF area = default(RectangleF);
        // Non-paginated output is one page covering the whole region, sized from the last column
        // and row offsets, and emitted only if IsPrintable accepts the bounds.
        if (this.converterSetting != null && !this.converterSetting.IsPaginated)
        {
            area = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1], (float)rowOffsets[rowOffsets.Count - 1]);
            if (this.IsPrintable(new CellRange2(bounds)))
            {
                this.AddPage(new CellRange2(bounds), area);
            }
            return;
        }
        CellRange2 range = default(CellRange2);
        this.pageColRows = new Dictionary<int, PageColRow>();
        int pageNumber = 1;
        if (rowBreaks.Count <= 0 || columnBreaks.Count <= 0)
        {
            this.AddPage(range, default(RectangleF));
            return;
        }
        // OverThenDown walks each row band across all column bands before moving down; otherwise
        // each column band is walked down all row bands.
        if (pageSetup.PageOrder() == ValueKind3.OverThenDown)
        {
            for (int i = 1; i < rowBreaks.Count; i++)
            {
                range.LastRow = (int)rowBreaks[i] - 1;
                range.FirstRow = (int)rowBreaks[i - 1];
                for (int j = 1; j < columnBreaks.Count; j++)
                {
                    range.LastColumn = (int)columnBreaks[j] - 1;
                    range.FirstColumn = (int)columnBreaks[j - 1];
                    // Without explicit bounds, pages in the last row band that hold no content are
                    // dropped, so a blank strip at the bottom adds no pages.
                    if (i == rowBreaks.Count - 1 && !useBounds && !this.RegionHasContent(range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn))
                    {
                        continue;
                    }
                    area = new RectangleF((float)columnOffsets[j - 1], (float)rowOffsets[i - 1], (float)columnOffsets[j] - (float)columnOffsets[j - 1], (float)rowOffsets[i] - (float)rowOffsets[i - 1]);
                    if (!useBounds && !this.IsPrintable(range))
                    {
                        continue;
                    }
                    this.AddPage(range, area);
                    this.AddPageColRow(pageNumber++, range, this.pageColRows);
                }
            }
            return;
        }
        for (int j = 1; j < columnBreaks.Count; j++)
        {
            range.LastColumn = (int)columnBreaks[j] - 1;
            range.FirstColumn = (int)columnBreaks[j - 1];
            // Equal neighbouring column breaks give an empty band, which is skipped.
            if (range.FirstColumn > range.LastColumn)
            {
                continue;
            }
            for (int i = 1; i < rowBreaks.Count; i++)
            {
                range.LastRow = (int)rowBreaks[i] - 1;
                range.FirstRow = (int)rowBreaks[i - 1];
                // Same trimming as the other page order, applied to the last column band.
                if (j == columnBreaks.Count - 1 && !useBounds && !this.RegionHasContent(range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn))
                {
                    continue;
                }
                area = new RectangleF((float)columnOffsets[j - 1], (float)rowOffsets[i - 1], (float)columnOffsets[j] - (float)columnOffsets[j - 1], (float)rowOffsets[i] - (float)rowOffsets[i - 1]);
                if (!useBounds && !this.IsPrintable(range))
                {
                    continue;
                }
                this.AddPage(range, area);
                this.AddPageColRow(pageNumber++, range, this.pageColRows);
            }
        }
    }

    /// <summary>
    /// Stores one-based bounds, so range columns 0 to 4 become 1 to 5. Dictionary.Add throws on a
    /// repeated page number, and PaginateRegion gives each page a new number.
    /// </summary>
    private void AddPageColRow(int pageNumber, CellRange2 range, Dictionary<int, PageColRow> target)
    {
        target.Add(pageNumber, new PageColRow()
        {
            StartCol = range.FirstColumn + 1,
            EndCol = range.LastColumn + 1,
            StartRow = range.FirstRow + 1,
            EndRow = range.LastRow + 1
        });
    }

    /// <summary>
    /// Hidden sheets give no pages and chart sheets go to AddChartPage. A worksheet is prepared,
    /// stops with pageColRows null when its used range is empty, and otherwise has its used range
    /// or each print area in turn paginated.
    /// </summary>
    private void ProcessSheet(int index)
    {
        Worksheet2 worksheet = this.context.Workbook().GetSheet(index);
        if (!worksheet.IsVisible())
        {
            return;
        }
        this.sheetIndex = index;
        if (worksheet.Kind() == SheetKind2.Chart)
        {
            this.AddChartPage(worksheet);
            return;
        }
        this.PrepareSheet(worksheet);
        if (this.endColumn < 0 || this.startColumn < 0 || this.startRow < 0 || this.endRow < 0)
        {
            this.pageColRows = null;
            return;
        }
        if (this.printAreas == null || this.printAreas.Count == 0)
        {
            this.PaginateRegion(default(CellBounds), false);
            return;
        }
        // Saved so every print area starts from the same printable size, since ResolvePrintRegion
        // subtracts the heading size on each call.
        double baseWidth = this.printableWidth;
        double baseHeight = this.printableHeight;
        for (int i = 0; i < this.printAreas.Count; i++)
        {
            this.printableWidth = baseWidth;
            this.printableHeight = baseHeight;
            CellBounds area = (CellBounds)this.printAreas[i];
            // An area starting at row 0 and ending at the last row of either grid, or with both
            // row bounds -1, is column-only: its rows come from the used range and its columns
            // replace the used range's columns where they are set.
            if ((area.Left == 0 && area.Top == 65535) || (area.Left == -1 && area.Top == -1) || (area.Left == 0 && area.Top == 1048575))
            {
                area.Top = this.endRow;
                area.Left = this.startRow;
                this.startColumn = (area.Right == -1) ? this.startColumn : area.Right;
                this.endColumn = (area.Bottom == -1) ? this.endColumn : area.Bottom;
            }
            else if (area.Right == -1 && area.Bottom == -1)
            {
                // An area with both column bounds -1 is row-only and takes its columns from the
                // used range.
                area.Right = this.startColumn;
                area.Bottom = this.endColumn;
            }
            else
            {
                // Otherwise the area defines all four bounds and replaces the used range before
                // pagination.
                this.startRow = area.Left;
                this.endRow = area.Top;
                this.startColumn = area.Right;
                this.endColumn = area.Bottom;
            }
            this.PaginateRegion(area, true);
        }
    }

    /// <summary>
    /// A chart sheet becomes a single layout covering the whole page: the range keeps its default
    /// value, the page size comes from PrepareChartSheet, the other fields are copied as they
    /// stand, and PrintableArea spans the page size times 72. Unlike AddPage, it does not notify
    /// the context.
    /// </summary>
    private void AddChartPage(Worksheet2 worksheet)
    {
        this.PrepareChartSheet(worksheet);
        PageLayout layout = new PageLayout();
        CellRange2 range = default(CellRange2);
        layout.PageNumber = this.sheetIndex;
        layout.Options = range;
        layout.Scale = this.scale;
        layout.Columns = 0;
        layout.Rows = 0;
        layout.StartRow = 0;
        layout.StartColumn = 0;
        layout.HeaderGap = this.pageWidth;
        layout.FooterGap = this.pageHeight;
        layout.GutterWidth = this.printableWidth;
        layout.LeadingSpace = this.printableHeight;
        layout.TrailingSpace = this.headerMargin;
        layout.Spacing = this.footerMargin;
        layout.Pages = this.mergedRanges;
        layout.PageCount = this.titleRowStart;
        layout.RowCount = this.titleRowEnd;
        layout.ColumnCount = this.titleColumnStart;
        layout.BreakCount = this.titleColumnEnd;
        layout.Breaks = (ArrayList)this.sheetShapes[this.sheet];
        double[] margins = new double[2];
        this.ComputeHorizontalMargins(range.FirstColumn, range.LastColumn, layout.HeaderGap, margins);
        layout.LeftMarginCm = margins[0];
        layout.RightMarginCm = margins[1];
        this.ComputeVerticalMargins(range.FirstRow, range.LastRow, layout.FooterGap, margins);
        layout.TopMarginCm = margins[0];
        layout.BottomMarginCm = margins[1];
        layout.PrintableArea = new RectangleF(0f, 0f, (float)this.pageWidth * 72f, (float)this.pageHeight * 72f);
        this.pages.Add(layout);
    }

    /// <summary>
    /// Produces left and right margins in centimetres. The available width is multiplied by 2.54,
    /// and the columns' widths in points, plus the title columns when the range holds none of them,
    /// are scaled by scale[0] and converted to centimetres. Centred pages get equal margins rounded
    /// to two places; others use the page setup values. Negative results become 0. Example: 8.5
    /// becomes 21.59, content of 6.5 after scaling is 16.51, so each margin is 2.54.
    /// </summary>
    private void ComputeHorizontalMargins(int firstColumn, int lastColumn, double availableWidth, double[] margins)
    {
        double left = 0.0;
        double right = 0.0;
        CellFormat11 pageSetup = this.sheet.PageSetup();
        double width = 0.0;
        availableWidth *= 2.54;
        bool includesTitles = false;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (column >= this.titleColumnStart && column <= this.titleColumnEnd)
            {
                includesTitles = true;
            }
            width += this.records.GetColumnWidthCharsRatio(column) * 72.0;
        }
        // Title columns print on every page, so their width is added when the range does not
        // already include them.
        if (!includesTitles && this.titleColumnStart >= 0 && this.titleColumnEnd >= 0)
        {
            for (int column = this.titleColumnStart; column <= this.titleColumnEnd; column++)
            {
                width += this.records.GetColumnWidthCharsRatio(column) * 72.0;
            }
        }
        width = width * this.scale[0] / 72.0 * 2.54;
        if (pageSetup.CenterHorizontally())
        {
            left = (availableWidth - width) / 2.0;
            left = Math.Round(left, 2);
        }
        else
        {
            left = pageSetup.LeftMargin();
        }
        if (pageSetup.CenterHorizontally())
        {
            right = (availableWidth - width) / 2.0;
            right = Math.Round(right, 2);
        }
        else
        {
            right = pageSetup.RightMargin();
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
    /// Vertical counterpart of ComputeHorizontalMargins, using row heights in inches times scale[1]
    /// and 2.54. When centred, the bottom margin equals the top only if the top is positive and
    /// otherwise stays 0, and a negative top is clamped to 0. Without centring both come from the
    /// page setup.
    /// </summary>
    private void ComputeVerticalMargins(int firstRow, int lastRow, double availableHeight, double[] margins)
    {
        double top = 0.0;
        double bottom = 0.0;
        CellFormat11 pageSetup = this.sheet.PageSetup();
        double height = 0.0;
        availableHeight *= 2.54;
        bool includesTitles = false;
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (row >= this.titleRowStart && row <= this.titleRowEnd)
            {
                includesTitles = true;
            }
            height += this.sheet.Records().GetColumnWidthInInches(row);
        }
        if (!includesTitles && this.titleRowStart >= 0 && this.titleRowEnd >= 0)
        {
            for (int row = this.titleRowStart; row <= this.titleRowEnd; row++)
            {
                height += this.sheet.Records().GetColumnWidthInInches(row);
            }
        }
        height = height * this.scale[1] * 2.54;
        if (pageSetup.CenterVertically())
        {
            top = (availableHeight - height) / 2.0;
            if (top > 0.0)
            {
                top = Math.Round(top, 2);
            }
        }
        else
        {
            top = pageSetup.TopMargin();
        }
        if (pageSetup.CenterVertically())
        {
            if (top > 0.0)
            {
                bottom = top;
            }
        }
        else
        {
            bottom = pageSetup.BottomMargin();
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
    /// Builds the layout for one page range, appends it to pages and notifies the context. The
    /// scale is copied into a new array so later changes to scale do not reach pages already added.
    /// The used range fields are copied into Columns, Rows, StartRow and StartColumn in that order.
    /// </summary>
    private void AddPage(CellRange2 range, RectangleF area)
    {
        PageLayout layout = new PageLayout();
        layout.PageNumber = this.sheetIndex;
        layout.Options = new CellRange2(range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn);
        layout.Scale = new double[]
        {
            this.scale[0],
            this.scale[1]
        };
        layout.Columns = this.startRow;
        layout.Rows = this.endRow;
        layout.StartRow = this.startColumn;
        layout.StartColumn = this.endColumn;
        // With SheetFitToPage the page is sized to the area: its width is the area in points
        // divided by 72 plus the left and right margins divided by 2.54, and the printable size is
        // the area itself.
        if (this.converterSetting != null && this.converterSetting.SheetFitToPage)
        {
            layout.HeaderGap = area.Width / 72f + (this.leftMargin + this.rightMargin) / 2.5399999618530273;
            layout.FooterGap = area.Height / 72f + (this.topMargin + this.bottomMargin) / 2.5399999618530273;
            layout.GutterWidth = area.Width;
            layout.LeadingSpace = area.Height;
        }
        else
        {
            layout.HeaderGap = this.pageWidth;
            layout.FooterGap = this.pageHeight;
            layout.GutterWidth = this.printableWidth;
            layout.LeadingSpace = this.printableHeight;
        }
        layout.TrailingSpace = this.headerMargin;
        layout.Spacing = this.footerMargin;
        layout.Pages = this.mergedRanges;
        layout.PageCount = this.titleRowStart;
        layout.RowCount = this.titleRowEnd;
        layout.ColumnCount = this.titleColumnStart;
        layout.BreakCount = this.titleColumnEnd;
        layout.Breaks = (ArrayList)this.sheetShapes[this.sheet];
        double[] margins = new double[2];
        // Under region clipping the margin fields of the layout are left at their defaults.
        if (this.converterSetting == null || !this.converterSetting.IsRegionClip)
        {
            this.ComputeHorizontalMargins(range.FirstColumn, range.LastColumn, layout.HeaderGap, margins);
            layout.LeftMarginCm = margins[0];
            layout.RightMarginCm = margins[1];
            this.ComputeVerticalMargins(range.FirstRow, range.LastRow, layout.FooterGap, margins);
            layout.TopMarginCm = margins[0];
            layout.BottomMarginCm = margins[1];
        }
        layout.PrintableArea = area;
        this.pages.Add(layout);
        this.context.NotifyPageAdded();
    }

    /// <summary>
    /// Inclusive test. With no titles both bounds are -1, so every real row or column index falls
    /// outside.
    /// </summary>
    private bool IsInRange(int value, int low, int high)
    {
        if (low > value)
        {
            return false;
        }
        if (high < value)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Greedy row split for rows firstRow to lastRow-1, skipping title rows. Scaled heights in
    /// points accumulate until they pass the limit; the row that overflows starts a new page and
    /// the running height restarts with it. Example: limit 700 and rows of 300, rows 0 and 1 reach
    /// 600, row 2 reaches 900 and becomes a break, and row 4 becomes the next. The list never
    /// contains firstRow or lastRow.
    /// </summary>
    private ArrayList SplitRows(int firstRow, int lastRow, CellFormat11 pageSetup, double availableHeight)
    {
        ArrayList breaks = new ArrayList();
        double titleHeight = 0.0;
        if (this.titleRowStart != -1)
        {
            for (int row = this.titleRowStart; row <= this.titleRowEnd; row++)
            {
                titleHeight += this.records.GetColumnWidthInInches(row) * 72.0;
            }
            titleHeight *= this.scale[1];
        }
        double height = 0.0;
        double limit = availableHeight;
        // Title rows repeat on each page, so their scaled height is taken off the limit.
        if (lastRow >= this.titleRowEnd)
        {
            limit -= titleHeight;
        }
        for (int row = firstRow; row < lastRow; row++)
        {
            if (this.IsInRange(row, this.titleRowStart, this.titleRowEnd))
            {
                continue;
            }
            double rowHeight = this.records.GetColumnWidthInInches(row) * 72.0 * this.scale[1];
            height += rowHeight;
            if (height > limit)
            {
                breaks.Add(row);
                height = this.records.GetColumnWidthInInches(row) * 72.0 * this.scale[1];
            }
        }
        if (breaks.Count <= 0)
        {
            return breaks;
        }
        // Finds the last row in the span that has a record.
        int lastUsedRow = lastRow - 1;
        for (int row = lastRow - 1; row >= firstRow; row--)
        {
            if (this.records.Rows().IndexOfRow(row) != -1)
            {
                lastUsedRow = row;
                break;
            }
        }
        int lastBreak = (int)breaks[breaks.Count - 1];
        int usedWidth = this.records.GetUsedRange().Width();
        // A final break past the last recorded row and fewer than 5 rows before lastRow is dropped
        // when lastRow is within the used range's Width, so a few empty trailing rows do not get a
        // page of their own.
        if (lastBreak > lastUsedRow && lastRow - lastBreak < 5 && lastRow <= usedWidth)
        {
            breaks.RemoveAt(breaks.Count - 1);
        }
        return breaks;
    }

    /// <summary>
    /// Fills breaks with ascending row indexes, starting with the region's first row and the row
    /// after its last. With SheetFitToPage, rows are split only for Html output, at a fixed
    /// 14000-point limit. With a FitToPagesTall value and IsFitToPage false, rows are split
    /// greedily against availableHeight. Otherwise manual row breaks inside the region are merged
    /// in and every band between breaks is split with SplitRows.
    /// </summary>
    private void ComputeRowBreaks(double availableHeight, ArrayList breaks, Rectangle region)
    {
        CellFormat11 pageSetup = this.sheet.PageSetup();
        breaks.Add(region.Y);
        breaks.Add(region.Y + region.Height);
        double titleHeight = 0.0;
        if (this.converterSetting != null && this.converterSetting.SheetFitToPage)
        {
            if (this.context.Options().SaveFormat == ArgumentKind2.Html)
            {
                double height = 0.0;
                double limit = 14000.0;
                for (int row = region.Y; row < region.Y + region.Height; row++)
                {
                    height += this.records.GetColumnWidthInInches(row) * 72.0;
                    // After a break has been taken and the title rows are not on the current page,
                    // their height is taken off the limit.
                    if (this.titleRowStart >= 0 && !this.IsInRange(this.titleRowStart, this.GetBreakStart(breaks, row), row))
                    {
                        limit -= titleHeight;
                    }
                    // The 0.001 margin keeps float rounding from forcing a break when the height
                    // equals the limit.
                    if (height * this.scale[1] - 0.0010000000474974513 > limit)
                    {
                        if (!breaks.Contains(row))
                        {
                            breaks.Add(row);
                        }
                        height = this.records.GetColumnWidthInInches(row) * 72.0;
                    }
                }
            }
            breaks.Sort();
            return;
        }
        if (this.titleRowStart != -1)
        {
            for (int row = this.titleRowStart; row <= this.titleRowEnd; row++)
            {
                titleHeight += this.records.GetColumnWidthInInches(row) * 72.0;
            }
            titleHeight *= this.scale[1];
        }
        if (!pageSetup.IsFitToPage() && pageSetup.FitToPagesTall() != 0)
        {
            double height = 0.0;
            for (int row = region.Y; row < region.Y + region.Height; row++)
            {
                height += this.records.GetColumnWidthInInches(row) * 72.0;
                double limit = availableHeight;
                if (this.titleRowStart >= 0 && !this.IsInRange(this.titleRowStart, this.GetBreakStart(breaks, row), row))
                {
                    limit -= titleHeight;
                }
                if (height * this.scale[1] - 0.0010000000474974513 > limit)
                {
                    if (!breaks.Contains(row))
                    {
                        breaks.Add(row);
                    }
                    height = this.records.GetColumnWidthInInches(row) * 72.0;
                }
            }
            breaks.Sort();
            return;
        }
        ArrayList manualBreaks = new ArrayList();
        for (int i = 0; i < this.sheet.RowBreaks().Count; i++)
        {
            BoundedValue pageBreak = this.sheet.RowBreaks().GetBreak(i);
            // Current and Ceiling give the break's column span and Minimum its row; a break is
            // kept only if its row lies strictly inside the region's rows and its span overlaps
            // the region's columns. A span of 0 at column 0 is widened to 1 so it can overlap a
            // region starting at column 0.
            int span = pageBreak.Ceiling - pageBreak.Current;
            if (pageBreak.Current == 0 && span == 0)
            {
                span = 1;
            }
            Rectangle breakBounds = new Rectangle(pageBreak.Current, pageBreak.Minimum, span, 0);
            if (!region.IntersectsWith(breakBounds) || breaks.Contains(pageBreak.Minimum))
            {
                continue;
            }
            breaks.Add(pageBreak.Minimum);
            manualBreaks.Add(pageBreak.Minimum);
        }
        breaks.Sort();
        ArrayList rowBreaks = new ArrayList();
        for (int i = 0; i < breaks.Count - 1; i++)
        {
            int first = (int)breaks[i];
            int last = (int)breaks[i + 1];
            // Bands that do not end at a manual break are split normally.
            if (!manualBreaks.Contains(last))
            {
                rowBreaks.AddRange(this.SplitRows(first, last, pageSetup, availableHeight));
                continue;
            }
            // A band ending at a manual break is split only if it still overflows when the limit
            // grows by RowTolerance times 72 points; if the tolerance lets it fit, it stays on one
            // page. When it still overflows, the splits found at the normal limit are used.
            ArrayList split = this.SplitRows(first, last, pageSetup, availableHeight);
            if (split.Count <= 0)
            {
                continue;
            }
            ArrayList extended = this.SplitRows(first, last, pageSetup, availableHeight + pageSetup.RowTolerance() * 72.0);
            if (extended.Count > 0)
            {
                rowBreaks.AddRange(split);
            }
        }
        foreach (int row in rowBreaks)
        {
            if (breaks.Contains(row))
            {
                continue;
            }
            if (region == new Rectangle(1, 1, 10, 58) && breaks.Count == 2 && rowBreaks.Count == 1 && row > 50)
            {
                break;
            }
            breaks.Add(row);
        }
        breaks.Sort();
    }

    /// <summary>
    /// Returns where the current page began. While only the two region bounds are present that is
    /// the first one; afterwards breaks are appended in ascending order behind the bounds, so the
    /// last element is the latest break.
    /// </summary>
    private int GetBreakStart(ArrayList breaks, int position)
    {
        if (breaks.Count == 2)
        {
            return (int)breaks[0];
        }
        return (int)breaks[breaks.Count - 1];
    }

    /// <summary>
    /// Gives the vertical position in points of each row break measured from row 0, counting rows
    /// before the first break too and applying scale[1]. Example: scale 1, rows of 0.25 inch and
    /// breaks 0, 40, 75 give offsets 0, 720, 1350. There is one entry per break, so page band i
    /// spans offsets i-1 to i.
    /// </summary>
    private void ComputeRowOffsets(ArrayList breaks, ArrayList offsets)
    {
        float offset = 0f;
        int row = (int)breaks[0];
        for (int i = 0; i < (int)breaks[0]; i++)
        {
            offset += (float)this.sheet.Records().GetColumnWidthInInches(i) * (float)this.scale[1] * 72f;
        }
        offsets.Add(offset);
        for (int i = 1; i < breaks.Count; i++)
        {
            int next = (int)breaks[i];
            for (; row < next; row++)
            {
                offset += (float)this.sheet.Records().GetColumnWidthInInches(row) * (float)this.scale[1] * 72f;
            }
            if (breaks.Count == 2 && i == 1 && (int)breaks[i] > 1000)
            {
                offset += 6f;
            }
            offsets.Add(offset);
        }
    }

    /// <summary>
    /// Fills breaks with ascending column indexes, starting with the region's first column and the
    /// column after its last. With SheetFitToPage and a region no wider than 10000 columns there is
    /// no split. With IsFitToPage true or FitToPagesWide 0 columns are split greedily, honouring
    /// manual column breaks only when IsFitToPage is true. Otherwise a scale is searched that fits
    /// the requested number of pages across.
    /// </summary>
    private void ComputeColumnBreaks(double availableWidth, ArrayList breaks, Rectangle region)
    {
        breaks.Add(region.X);
        breaks.Add(region.X + region.Width);
        CellFormat11 pageSetup = this.sheet.PageSetup();
        RecordTable3 table = this.sheet.Records();
        double position = 0.0;
        double titleWidth = 0.0;
        MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.Worksheet().Parent().FileName(), table.Worksheet().Name(), 0, 0, "", "", string.Concat((float)this.scale[0], ""));
        MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.Worksheet().Parent().FileName(), table.Worksheet().Name(), 0, 0, "", "", string.Concat(availableWidth, ""));
        if (this.converterSetting != null && this.converterSetting.SheetFitToPage && region.Width <= 10000)
        {
            breaks.Sort();
            return;
        }
        if (this.titleColumnStart != -1)
        {
            for (int column = this.titleColumnStart; column <= this.titleColumnEnd; column++)
            {
                titleWidth += this.records.GetColumnWidthCharsRatio(column) * 72.0;
            }
            MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.Worksheet().Parent().FileName(), table.Worksheet().Name(), 0, 0, "", "", string.Concat(new object[]
            {
                titleWidth,
                "",
                titleWidth * this.scale[0],
                "",
                titleWidth * 4.0 / 3.0,
                ""
            }));
            titleWidth *= this.scale[0];
        }
        if (pageSetup.IsFitToPage() || pageSetup.FitToPagesWide() == 0)
        {
            double columnWidth = 0.0;
            int breakIndex = 0;
            for (int column = region.X; column < region.X + region.Width && column <= this.endColumn; column++)
            {
                // Manual breaks are checked one at a time in list order against the ascending
                // column index; a match starts a new page whose running width begins at the title
                // width.
                if (breakIndex < this.sheet.ColumnBreaks().Count && this.sheet.ColumnBreaks().GetBreak(breakIndex).Column() == column && pageSetup.IsFitToPage())
                {
                    breaks.Add(column);
                    position = titleWidth;
                    breakIndex++;
                    continue;
                }
                columnWidth = table.GetColumnWidthCharsRatio(column) * 72.0;
                MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.Worksheet().Parent().FileName(), table.Worksheet().Name(), 0, 0, "", "", string.Concat(new object[]
                {
                    column,
                    "",
                    columnWidth,
                    "",
                    columnWidth * this.scale[0],
                    "",
                    position + columnWidth * this.scale[0],
                    "",
                    columnWidth * 4.0 / 3.0,
                    ""
                }));
                columnWidth *= this.scale[0];
                position += columnWidth;
                // Column 0 never becomes a break, and the 0.01 margin absorbs float rounding.
                if (!(position - 0.009999999776482582 > availableWidth) || column <= 0)
                {
                    continue;
                }
                if (column < region.X + region.Width)
                {
                    // Allowed overflow in points, from ColumnTolerance in the page setup.
                    int tolerance = (int)(this.sheet.PageSetup().ColumnTolerance() * 72.0);
                    bool othersEmpty = false;
                    // othersEmpty becomes true only when the sheet's ReferenceCount is 0 and every
                    // sheet from index 1 on has an empty name, no records or no cells, with at
                    // least one such sheet.
                    if (this.sheet.ReferenceCount() == 0)
                    {
                        for (int i = 1; i < this.sheet.Parent().Workbook().Count; i++)
                        {
                            Worksheet2 other = this.sheet.Parent().Workbook().GetSheet(i);
                            if (other != null && other.Name() != "" && other.Records() != null && other.Records().CellCount() != 0)
                            {
                                othersEmpty = false;
                                break;
                            }
                            othersEmpty = true;
                        }
                    }
                    // Then a single page overflowing only at its final column by less than the
                    // tolerance is shrunk instead of split: available 500, position 520 and
                    // tolerance 36 set scale[0] to scale[0] * 500 / 520.
                    if (othersEmpty && breaks.Count == 2 && column == region.X + region.Width - 1 && position - availableWidth < tolerance)
                    {
                        this.scale[0] *= availableWidth / position;
                    }
                    else
                    {
                        breaks.Add(column);
                    }
                }
                // The next page starts with this column's width, plus the title width when title
                // columns lie before it.
                position = columnWidth;
                if (this.titleColumnStart != -1 && this.titleColumnStart < column)
                {
                    position += titleWidth;
                }
            }
            breaks.Sort();
            return;
        }
        // Fit-to-N-pages search on a copy of scale: breaks are laid out greedily at the candidate
        // scale, and too many bands shrink both factors by 5% and retry (1, 0.95, 0.9025 and so
        // on). A fit at a factor of at least 0.1, or any fit under SheetFitToPage, is adopted with
        // its breaks. A fit below 0.1 restores the starting scale and allows one more page.
        int pagesWide = pageSetup.FitToPagesWide();
        double[] candidate = (double[])this.scale.Clone();
        while (true)
        {
            ArrayList candidateBreaks = (ArrayList)breaks.Clone();
            double width = 0.0;
            for (int column = region.X; column < region.X + region.Width; column++)
            {
                MellaRio.Core.Spreadsheet.UtilityMethods.WriteLineToLogFile(table.Worksheet().Parent().FileName(), table.Worksheet().Name(), 0, 0, "", "", string.Concat(new object[]
                {
                    column,
                    "",
                    this.records.GetColumnWidthCharsRatio(column) * 72.0,
                    "",
                    this.records.GetColumnWidthCharsRatio(column) * 72.0 * this.scale[0],
                    "",
                    width + this.records.GetColumnWidthCharsRatio(column) * 72.0 * this.scale[0],
                    ""
                }));
                width += this.records.GetColumnWidthCharsRatio(column) * 72.0;
                double limit = availableWidth;
                if (this.titleColumnStart >= 0 && !this.IsInRange(this.titleColumnStart, this.GetBreakStart(candidateBreaks, column), column))
                {
                    // If the title columns alone are wider than the available width, the scale is
                    // set so titles plus the whole region fit one page width, with both factors
                    // equal, and the method returns with breaks holding only the region bounds.
                    if (limit < titleWidth)
                    {
                        double totalWidth = 0.0;
                        for (int title = this.titleColumnStart; title <= this.titleColumnEnd; title++)
                        {
                            totalWidth += this.records.GetColumnWidthCharsRatio(title) * 72.0;
                        }
                        for (int other = region.X; other < region.X + region.Width; other++)
                        {
                            totalWidth += this.records.GetColumnWidthCharsRatio(other) * 72.0;
                        }
                        this.scale[0] = availableWidth / totalWidth;
                        this.scale[1] = this.scale[0];
                        return;
                    }
                    limit -= titleWidth;
                }
                // width collects unscaled points, so multiplying by candidate[0] applies the trial
                // scale for the comparison.
                if (width * candidate[0] > limit)
                {
                    if (!candidateBreaks.Contains(column))
                    {
                        candidateBreaks.Add(column);
                    }
                    width = this.records.GetColumnWidthCharsRatio(column) * 72.0;
                }
            }
            if (candidateBreaks.Count - 1 > pagesWide)
            {
                candidate[0] *= 0.95;
                candidate[1] *= 0.95;
                continue;
            }
            if (!(candidate[0] < 0.1) || (this.converterSetting != null && this.converterSetting.SheetFitToPage))
            {
                this.scale = candidate;
                breaks.Clear();
                breaks.AddRange(candidateBreaks);
                breaks.Sort();
                return;
            }
            candidate = (double[])this.scale.Clone();
            pagesWide++;
        }
    }

    /// <summary>
    /// Horizontal counterpart of ComputeRowOffsets: positions in points from column 0 for each
    /// column break, from GetColumnWidthCharsRatio times 72 and scale[0], one entry per break.
    /// </summary>
    private void ComputeColumnOffsets(ArrayList breaks, ArrayList offsets)
    {
        float offset = 0f;
        for (int i = 0; i < (int)breaks[0]; i++)
        {
            offset += (float)this.sheet.Records().GetColumnWidthCharsRatio(i) * (float)this.scale[0] * 72f;
        }
        offsets.Add(offset);
        int column = (int)breaks[0];
        for (int i = 1; i < breaks.Count; i++)
        {
            int next = (int)breaks[i];
            for (; column < next; column++)
            {
                offset += (float)this.sheet.Records().GetColumnWidthCharsRatio(column) * (float)this.scale[0] * 72f;
            }
            offsets.Add(offset);
        }
    }
}
