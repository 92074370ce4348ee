/*
 * Turns a rectangle of worksheet cells into a tree of drawing groups for one page, covering cell
 * fills, gridlines, cell borders, text and images. The caller sets the current cell rectangle
 * (left, top, width, height) and activeRange in public fields, then calls the cell-level methods,
 * which read that shared state. RenderCellContent collects border definitions into hashtables
 * keyed by packed row and column numbers. LayoutRows joins matching neighbouring borders into
 * longer runs and draws them, and DrawCellBorders draws gridlines on the edges that remain; the
 * drawnCells table of edge keys, shared with DrawBorderLine, makes an edge that was already drawn
 * get skipped. Results collect in shapeGroup, foregroundGroup, overlayGroup, highlightGroup and
 * imageGroup, which RenderPage, the Commit methods and FlushCachedImages append to outputGroup,
 * while ResetCaches and ResetDrawnCells replace the per-page tables and groups.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

/// <summary>
/// Renders the cells of one page into drawing groups.
/// </summary>
internal class SheetRenderer
{
    /// <summary>
    /// Owner of the shared brush cache; GetBrush locks on host.BrushCache, so renderers that share
    /// a host reuse one brush per colour.
    /// </summary>
    private Host host;
    /// <summary>
    /// Root group for the page; RenderPage, the Commit methods and FlushCachedImages append the
    /// other groups to it, so the order of those calls fixes the order in which lines, fills, text
    /// and images are added.
    /// </summary>
    public DrawingGroup outputGroup;
    public Viewport viewport;
    /// <summary>
    /// Inclusive cell range walked by the layout loops; LayoutRows also visits lastRow + 1 and
    /// lastColumn + 1 to reach the bottom and right outer edges.
    /// </summary>
    public int firstRow;
    public int firstColumn;
    public int lastRow;
    public int lastColumn;
    /// <summary>
    /// height, width, left and top describe the rectangle of the cell being drawn; LayoutCells and
    /// LayoutRows overwrite them, and the fill, text and image methods read them, so they must be
    /// set before those calls.
    /// </summary>
    public float height;
    public float width;
    public float left;
    public float top;
    /// <summary>
    /// Passed to PageLayout; RebuildDisplay stops before laying out text when pageFirstColumn is
    /// zero.
    /// </summary>
    public int pageFirstRow;
    public int pageFirstColumn;
    public float marginLeft;
    public float marginTop;
    /// <summary>
    /// Fill colour for the solid case, set by LayoutCells from ColorHelper.GetFillColor and painted
    /// by DrawOutline.
    /// </summary>
    public Color borderColor;
    /// <summary>
    /// When set, DrawPageContent and LayoutCells do nothing, DrawBorderLine draws every line black
    /// and RebuildDisplay turns all text runs black.
    /// </summary>
    public bool isPreview;
    /// <summary>
    /// Despite its name, holds the six border definitions built by CollectBorders or
    /// CollectDiagonalBorders: slots 0 to 3 are left, top, right and bottom, slots 4 and 5 the two
    /// diagonals, matching the edge numbers of DrawBorderLine. Each definition is an ArrayList of
    /// pen width, colour and line style.
    /// </summary>
    public ArrayList columnWidths;
    /// <summary>
    /// Used by ComputeTextBounds to place text vertically (Top, Center, Bottom), while
    /// verticalAlignment places it horizontally; the code uses each for the other axis than its
    /// name says.
    /// </summary>
    public AlignMode horizontalAlignment;
    public AlignMode verticalAlignment;
    /// <summary>
    /// Text rotation in degrees; ComputeTextBounds converts it with π / 180 and UpdateTransform
    /// rotates by its negation.
    /// </summary>
    public float rotation;
    public DrawingGroup shapeGroup;
    public PrintContext printContext;
    public string text;
    /// <summary>
    /// Text rectangle from ComputeTextBounds; UpdateTransform anchors the text to it and
    /// RebuildDisplay uses its width for overflow.
    /// </summary>
    public RectangleF boundingBox;
    /// <summary>
    /// Offsets added to left and top when placing images in DrawStreamImage and CacheImage.
    /// </summary>
    public float offsetX;
    public float offsetY;
    private PageLayout pageLayout;
    public Measurer measurer;
    public string title;
    public Color fillColor;
    public float thickness;
    public bool isVisible;
    public bool isSelected;
    /// <summary>
    /// When set, RebuildDisplay adds one NamedRectangle marker with boundingBox and name, then
    /// clears the flag so the marker is added once.
    /// </summary>
    public bool needsRedraw;
    public string name;
    /// <summary>
    /// Holds the laid-out text; RebuildDisplay and DrawTextRun replace it with a new group, and
    /// UpdateTransform sets its transform.
    /// </summary>
    public DrawingGroup transformGroup;
    public DrawingGroup imageGroup;
    /// <summary>
    /// The cell or merged range being drawn; most cell-level methods read it and its Parent style
    /// directly, so it must be set before calling them.
    /// </summary>
    public CellRange3 activeRange;
    /// <summary>
    /// Text runs of the current cell as CellStyle2 items; RebuildDisplay reorders them for
    /// right-to-left text and expands them for fill alignment.
    /// </summary>
    public ArrayList items;
    /// <summary>
    /// Scale factors: index 0 multiplies column widths, font sizes and pen widths, index 1
    /// multiplies row heights.
    /// </summary>
    public double[] scales;
    public DrawingGroup overlayGroup;
    public DrawingGroup foregroundGroup;
    public DrawingGroup highlightGroup;
    /// <summary>
    /// Shrink-to-fit factor from ComputeTextBounds, applied as a uniform scale in UpdateTransform;
    /// ClearText resets it to 1.
    /// </summary>
    public float zoomRatio;
    /// <summary>
    /// When set, groups get no ClipPath, only a ClipShape where one is assigned.
    /// </summary>
    public bool isPrinting;
    private ImageCache imageCache;
    private static readonly string[] shapeKeys = new string[] { "", "", "" };
    /// <summary>
    /// Cells by key (row &lt;&lt; 10) + column, as CellRange3; LayoutCells only considers cells
    /// present here. For row 3, column 2 the key is 3 × 1024 + 2 = 3074.
    /// </summary>
    public Hashtable cellsByKey = new Hashtable();
    /// <summary>
    /// Horizontal border definitions by cell key: a cell's top border is stored under its own key
    /// and its bottom border under the key of the cell below, so both sides of one edge meet in one
    /// entry.
    /// </summary>
    public Hashtable spansByKey = new Hashtable();
    /// <summary>
    /// Vertical border definitions by cell key: the left border under the cell's own key, the right
    /// border under the key of the cell to its right.
    /// </summary>
    public Hashtable mergedByKey = new Hashtable();
    /// <summary>
    /// Edge keys already drawn or claimed. An edge key is (row &lt;&lt; 11) + (column &lt;&lt; 1),
    /// plus 1 for a vertical edge: for row 3, column 2 the top edge is 6148 and the left edge 6149,
    /// and its right edge is the left edge of column 3, 6151, so neighbouring cells share keys.
    /// </summary>
    public Hashtable drawnCells = new Hashtable();
    /// <summary>
    /// Per edge key, filled by RenderCellContent for ranges with a background colour: 1 when the
    /// first sighting had no border, 0 once a border was seen there, and no entry when the first
    /// sighting already had a border.
    /// </summary>
    private Hashtable edgeStates = new Hashtable();

    public SheetRenderer(Host host)
    {
        this.host = host;
    }

    private void ClearText()
    {
        text = null;
        zoomRatio = 1f;
    }

    /// <summary>
    /// Rebuilds the cell's text, then clears text and resets zoomRatio to 1, so this cell's shrink
    /// factor does not carry over to the next cell.
    /// </summary>
    public void Refresh()
    {
        RebuildDisplay();
        ClearText();
    }

    /// <summary>
    /// Draws gridlines for the range starting at (x, y): a solid pen of width scales[0] on the
    /// outer edges of the range and a dashed pen of width 0.6 × scales[0] on inner edges. An edge
    /// is skipped when a stored border with a line style covers it, or, for inner edges, when its
    /// key is already in drawnCells; DrawBorderLine records every edge it draws, so an edge shared
    /// by two cells is drawn once.
    /// </summary>
    internal void DrawCellBorders(float x, float y)
    {
        top = y;
        left = x;
        ArrayList outerBorder = new ArrayList();
        ArrayList innerBorder = new ArrayList();
        // Both definitions follow the [pen width, colour, line style] layout that DrawBorderLine
        // reads by index.
        outerBorder.Add(1f * (float)scales[0]);
        innerBorder.Add(0.6f * (float)scales[0]);
        outerBorder.Add(Color.Black);
        innerBorder.Add(Color.Black);
        outerBorder.Add(FillKind.Thick);
        innerBorder.Add(FillKind.Dashed);
        float cellLeft = x;
        float cellTop = y;

        foreach (DictionaryEntry entry in edgeStates)
        {
            if (entry.Value.ToString() == "" && !drawnCells.Contains((int)entry.Key))
                drawnCells[(int)entry.Key] = 1;
        }

        for (int row = firstRow; row <= lastRow; row++)
        {
            // Hidden rows have zero height; they are skipped without advancing cellTop.
            float rowHeight = (float)scales[1] * (float)measurer.GetRowHeight(row);
            if (rowHeight == 0f)
                continue;
            cellLeft = x;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // Column widths are multiplied by 72, converting inches to points, and then
                // scaled; zero-width columns are skipped.
                float columnWidth = (float)scales[0] * (float)measurer.GetColumnWidth(column) * 72f;
                if (columnWidth == 0f)
                    continue;

                // left edge
                bool bordered = false;
                // Left edge key is (row << 11) + (column << 1) + 1; the stored vertical border for
                // it is looked up in mergedByKey under the cell key (row << 10) + column.
                int edgeKey = (row << 11) + (column << 1) + 1;
                int cellKey = (row << 10) + column;
                if (mergedByKey.ContainsKey(cellKey))
                {
                    ArrayList stored = mergedByKey[cellKey] as ArrayList;
                    if ((FillKind)stored[2] != FillKind.None)
                        bordered = true;
                }
                if (!bordered)
                {
                    // The first column gets the outer pen; other columns get the inner pen unless
                    // the edge was already drawn.
                    if (column == firstColumn)
                        DrawBorderLine(shapeGroup, 0, outerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                    else if (!drawnCells.Contains(edgeKey))
                        DrawBorderLine(shapeGroup, 0, innerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                }

                // top edge
                edgeKey = (row << 11) + (column << 1);
                // Top edge: the stored horizontal border for it sits in spansByKey under the
                // cell's own key; the first row gets the outer pen.
                bordered = false;
                cellKey = (row << 10) + column;
                if (spansByKey.ContainsKey(cellKey))
                {
                    ArrayList stored = spansByKey[cellKey] as ArrayList;
                    if ((FillKind)stored[2] != FillKind.None)
                        bordered = true;
                }
                if (!bordered)
                {
                    if (row == firstRow)
                        DrawBorderLine(shapeGroup, 1, outerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                    else if (!drawnCells.Contains(edgeKey))
                        DrawBorderLine(shapeGroup, 1, innerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                }

                // right edge
                edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                // Right edge key equals the left edge key of column + 1, so it is shared with the
                // neighbour's left edge and drawn only once; lastColumn gets the outer pen.
                bordered = false;
                cellKey = (row << 10) + column + 1;
                if (spansByKey.ContainsKey(cellKey))
                {
                    ArrayList stored = spansByKey[cellKey] as ArrayList;
                    if ((FillKind)stored[2] != FillKind.None)
                        bordered = true;
                }
                if (!bordered)
                {
                    if (column == lastColumn)
                        DrawBorderLine(shapeGroup, 2, outerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                    else if (!drawnCells.Contains(edgeKey))
                        DrawBorderLine(shapeGroup, 2, innerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                }

                // bottom edge
                edgeKey = ((row + 1) << 11) + (column << 1);
                // Bottom edge key equals the top edge key of row + 1, which is also where the
                // bottom border is stored; lastRow gets the outer pen.
                bordered = false;
                cellKey = ((row + 1) << 10) + column;
                if (spansByKey.ContainsKey(cellKey))
                {
                    ArrayList stored = spansByKey[cellKey] as ArrayList;
                    if ((FillKind)stored[2] != FillKind.None)
                        bordered = true;
                }
                if (!bordered)
                {
                    if (row == lastRow)
                        DrawBorderLine(shapeGroup, 3, outerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                    else if (!drawnCells.Contains(edgeKey))
                        DrawBorderLine(shapeGroup, 3, innerBorder, row, column, cellLeft, cellTop, columnWidth, rowHeight);
                }

                // cellLeft advances by the scaled width so the next column starts where this one
                // ended.
                cellLeft += columnWidth;
            }
            cellTop += rowHeight;
        }
    }

    /// <summary>
    /// Paints a gradient over clip from the style's background colour to its pattern colour, or to
    /// white when the pattern colour is automatic. The gradient shapes go into their own group,
    /// clipped to clip except when printing, and that group is appended to foregroundGroup.
    /// </summary>
    internal void FillBackground(RectangleF clip)
    {
        // Alpha is forced to 255 so the colours are opaque whatever alpha the style stores.
        Color startColor = Color.FromArgb(255, activeRange.Parent.BackgroundColor);
        Color endColor = Color.FromArgb(255, activeRange.Parent.PatternColor);
        if (activeRange.Parent.PatternColorObject.IsAutomatic)
            endColor = Color.White;
        ArrayList shapes = BrushFactory.CreateGradientShapes(startColor, endColor, clip, activeRange.Parent.GradientStyle, activeRange.Parent.GradientVariant);
        DrawingGroup group = new DrawingGroup();
        if (isPrinting)
            group.ClipPath = null;
        else
            group.ClipPath = new ClipPath(clip);
        group.ClipShape = BoundsHelper.FromRectangle(clip);
        foreach (BoundsHelper shape in shapes)
            ((IDrawableContainer)group).Add(shape);
        ((IDrawableContainer)foregroundGroup).Add(group);
    }

    /// <summary>
    /// Returns a brush for the colour, creating it on first use. The cache is keyed by the ARGB
    /// integer and guarded by a lock on the host's table, so two renderers sharing the host cannot
    /// both insert a brush for the same colour.
    /// </summary>
    private CachedBrush GetBrush(Color color)
    {
        lock (host.BrushCache)
        {
            CachedBrush brush = (CachedBrush)host.BrushCache[color.ToArgb()];
            if (brush == null)
            {
                brush = new BrushWrapper(ColorConverter.Convert(color));
                host.BrushCache[color.ToArgb()] = brush;
            }
            return brush;
        }
    }

    /// <summary>
    /// Fills the current cell rectangle with borderColor, the solid fill chosen by DrawPageContent.
    /// White is skipped, and an empty colour is tested separately because Color.FromArgb(255,
    /// Color.Empty) yields opaque black, which the white test does not catch.
    /// </summary>
    internal void DrawOutline(RectangleF clip)
    {
        Color color = Color.FromArgb(255, borderColor);
        if (color.R == 255 && color.G == 255 && color.B == 255)
            return;
        if (borderColor.IsEmpty)
            return;
        // The rectangle uses left and top rather than clip and is 0.15 larger in width and height;
        // when not printing, the clip path trims it back to the 0.3-inset clip.
        BoundsHelper shape = BoundsHelper.CreateRectangle(new RectangleF(left, top, width + 0.15f, height + 0.15f), true);
        color = Color.FromArgb(255, borderColor);
        shape.Brush = GetBrush(color);
        DrawingGroup group = new DrawingGroup();
        ((IDrawableContainer)group).Add(shape);
        if (isPrinting)
            group.ClipPath = null;
        else
            group.ClipPath = new ClipPath(clip);
        ((IDrawableContainer)foregroundGroup).Add(group);
    }

    /// <summary>
    /// Fills clip with a hatch brush whose pattern comes from the style's FillPattern; the
    /// background colour is the hatch foreground and the pattern colour, or white when automatic,
    /// its background.
    /// </summary>
    internal void DrawHatchedFill(RectangleF clip)
    {
        BoundsHelper shape = BoundsHelper.CreateRectangle(clip, true);
        HatchStyle hatchStyle = ColorHelper.ToHatchStyle(activeRange.Parent.FillPattern);
        Color foreColor = Color.FromArgb(255, activeRange.Parent.BackgroundColor);
        Color backColor = Color.FromArgb(255, activeRange.Parent.PatternColor);
        if (activeRange.Parent.PatternColorObject.IsAutomatic)
            backColor = Color.White;
        HatchBrush brush = new HatchBrush(hatchStyle, ColorConverter.Convert(foreColor), ColorConverter.Convert(backColor));
        shape.Brush = brush;
        DrawingGroup group = new DrawingGroup();
        ((IDrawableContainer)group).Add(shape);
        if (isPrinting)
            group.ClipPath = null;
        else
            group.ClipPath = new ClipPath(clip);
        ((IDrawableContainer)foregroundGroup).Add(group);
    }

    /// <summary>
    /// Chooses one fill for the current cell rectangle: a gradient if the style has one, a solid
    /// fill for no pattern or a solid pattern, otherwise a hatch. The clip is inset 0.3 on every
    /// side: for left 10, top 5, width 50, height 20 it is (10.3, 5.3, 49.4, 19.4).
    /// </summary>
    internal void DrawPageContent()
    {
        if (isPreview)
            return;
        RectangleF clip = new RectangleF(left + 0.3f, top + 0.3f, width - 0.6f, height - 0.6f);
        if (activeRange.Parent.HasGradient)
        {
            FillBackground(clip);
            return;
        }
        if (activeRange.Parent.FillPattern == CellPattern.None || activeRange.Parent.FillPattern == CellPattern.Solid)
        {
            DrawOutline(clip);
            return;
        }
        DrawHatchedFill(clip);
    }

    /// <summary>
    /// Must run before RebuildDisplay or DrawTextRun, which add their groups to overlayGroup.
    /// </summary>
    internal void CreateOverlayGroup()
    {
        overlayGroup = new DrawingGroup();
    }

    /// <summary>
    /// Starts a fresh fill group and empty cell and border tables for a new page; RenderCellContent
    /// refills the border tables and LayoutCells reads cellsByKey.
    /// </summary>
    internal void ResetCaches()
    {
        foregroundGroup = new DrawingGroup();
        cellsByKey = new Hashtable();
        spansByKey = new Hashtable();
        mergedByKey = new Hashtable();
    }

    /// <summary>
    /// Starts a new line group and forgets which edges were drawn and which edge states were seen.
    /// </summary>
    internal void ResetDrawnCells()
    {
        shapeGroup = new DrawingGroup();
        drawnCells = new Hashtable();
        edgeStates = new Hashtable();
    }

    /// <summary>
    /// Draws gridlines only when the page setup prints them, appends the line group to the output,
    /// then clears drawnCells so a later pass starts with no edges claimed; shapeGroup stays the
    /// same object until ResetDrawnCells.
    /// </summary>
    internal void RenderPage(float x, float y)
    {
        if (measurer.PageSetup.PrintGridlines)
            DrawCellBorders(x, y);
        ((IDrawableContainer)outputGroup).Add(shapeGroup);
        drawnCells.Clear();
    }

    /// <summary>
    /// Paints cell fills for the range starting at (x, y) in two passes. The first groups
    /// neighbouring unmerged cells with matching fills into rectangular blocks, so one rectangle is
    /// painted per block instead of one per cell; merged cells become blocks of their own span. The
    /// second walks the grid again, sums the scaled sizes of each block and calls DrawPageContent
    /// with the block rectangle, its style and its fill colour.
    /// </summary>
    internal void LayoutCells(float x, float y, Viewport targetViewport)
    {
        if (isPreview)
            return;
        float cellLeft = x;
        float rowTop = y;
        // covered marks cell keys already absorbed into a block; blocks maps the top-left key of
        // each block to its row and column span.
        Hashtable covered = new Hashtable();
        Hashtable blocks = new Hashtable();

        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                int key = (row << 10) + column;
                if (!cellsByKey.Contains(key))
                    continue;
                CellRange3 cell = cellsByKey[key] as CellRange3;
                CellRange3 block = new CellRange3(row, column);
                block.RowSpan = cell.RowSpan;
                block.ColumnSpan = cell.ColumnSpan;
                // A merged cell keeps its own span and is never joined with neighbours.
                if (cell.ColumnSpan > 1 || cell.RowSpan > 1)
                {
                    blocks[key] = block;
                    covered[key] = 1;
                    continue;
                }
                if (covered.Contains(key))
                    continue;

                // Trace: with (5,1), (5,2), (6,1), (6,2) sharing one fill and (5,3), (6,3), (7,1)
                // differing, row 5 gives columnSpan 2, row 6 also reaches 2 so rowSpan becomes 2,
                // and row 7 stops at 0, giving a 2 × 2 block at (5,1).
                int rowSpan = cell.RowSpan;
                int columnSpan = cell.ColumnSpan;
                for (int blockRow = row; blockRow <= lastRow; blockRow++)
                {
                    bool mismatch = false;
                    // Rows after the first count matching columns from zero, while the first row
                    // starts from the cell's own span, which is 1 here because merged cells left
                    // the loop above.
                    if (blockRow > row)
                        columnSpan = 0;
                    for (int blockColumn = column; blockColumn <= lastColumn; blockColumn++)
                    {
                        int otherKey = (blockRow << 10) + blockColumn;
                        if (key == otherKey)
                            continue;
                        // Cells inside the starting cell's own span are skipped. In later rows
                        // only columns up to one past the block width are compared; that extra
                        // column decides whether the row's matching run is exactly as wide as the
                        // block.
                        if (blockRow < row + cell.RowSpan && blockColumn < column + cell.ColumnSpan)
                            continue;
                        if (blockRow > row && blockColumn > column + block.ColumnSpan)
                            continue;

                        // A neighbour that is already covered, absent, merged, or differently
                        // filled ends the run. Without a gradient, background, pattern colour and
                        // pattern must match; with one, the gradient settings and the automatic
                        // pattern flag are compared instead of the pattern.
                        if (covered.Contains(otherKey) || !cellsByKey.Contains(otherKey))
                        {
                            mismatch = true;
                        }
                        else
                        {
                            CellRange3 other = cellsByKey[otherKey] as CellRange3;
                            if (other.ColumnSpan > 1 || other.RowSpan > 1)
                                mismatch = true;
                            else if (!cell.Parent.HasGradient)
                                mismatch = other.Parent.BackgroundColor != cell.Parent.BackgroundColor
                                    || other.Parent.PatternColor != cell.Parent.PatternColor
                                    || other.Parent.FillPattern != cell.Parent.FillPattern;
                            else
                                mismatch = other.Parent.BackgroundColor != cell.Parent.BackgroundColor
                                    || other.Parent.PatternColor != cell.Parent.PatternColor
                                    || other.Parent.GradientStyle != cell.Parent.GradientStyle
                                    || other.Parent.GradientVariant != cell.Parent.GradientVariant
                                    || other.Parent.HasGradient != cell.Parent.HasGradient
                                    || other.Parent.PatternColorObject.IsAutomatic != cell.Parent.PatternColorObject.IsAutomatic;
                        }
                        if (mismatch)
                            break;
                        columnSpan++;
                    }

                    // The first row fixes the block width; a later row joins only if its run has
                    // exactly that width, otherwise the block stops growing downward.
                    if (blockRow == row)
                    {
                        block.ColumnSpan = columnSpan;
                    }
                    else if (columnSpan != block.ColumnSpan)
                    {
                        break;
                    }
                    else
                    {
                        rowSpan++;
                    }
                    // Cells of the row's run are marked covered so the outer loop starts no other
                    // block on them; a row that broke the block was left above and stays unmarked.
                    for (int markColumn = column; markColumn < column + columnSpan; markColumn++)
                        covered[(blockRow << 10) + markColumn] = 1;
                }
                block.RowSpan = rowSpan;
                blocks[key] = block;
            }
        }

        for (int row = firstRow; row <= lastRow; row++)
        {
            // Second pass: zero-height rows are skipped entirely.
            float rowHeight = (float)scales[1] * (float)measurer.GetRowHeight(row);
            if (rowHeight == 0f)
                continue;
            cellLeft = x;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                float columnWidth = (float)scales[0] * (float)measurer.GetColumnWidth(column) * 72f;
                int key = (row << 10) + column;
                // A zero-width column is skipped unless a block starts in it.
                if (columnWidth == 0f && !blocks.Contains(key))
                    continue;
                if (blocks.Contains(key))
                {
                    CellRange3 block = blocks[key] as CellRange3;
                    float blockWidth = 0f;
                    float blockHeight = 0f;
                    int countedRows = 0;
                    // Height sums every row of the block; width is summed on the block's first row
                    // only. A column counts toward ColumnSpan only when its width is positive, so
                    // hidden columns add nothing and do not use up the span. Both loops stop at
                    // the range's last row or column.
                    for (int blockRow = block.Row; countedRows < block.RowSpan && blockRow <= lastRow; blockRow++)
                    {
                        float rowPoints = (float)measurer.GetRowHeight(blockRow);
                        blockHeight += (float)scales[1] * rowPoints;
                        countedRows++;
                        if (blockRow != block.Row)
                            continue;
                        int countedColumns = 0;
                        for (int blockColumn = block.Column; countedColumns < block.ColumnSpan && blockColumn <= lastColumn; blockColumn++)
                        {
                            float columnInches = (float)measurer.GetColumnWidth(blockColumn);
                            blockWidth += (float)scales[0] * columnInches * 72f;
                            if (columnInches > 0f)
                                countedColumns++;
                        }
                    }

                    // In right-to-left sheets the x position is mirrored inside the page area:
                    // with bounds Left 0 and Right 500, cellLeft 100 and blockWidth 60, left
                    // becomes 500 − 100 − 60 + 1 = 341.
                    if (targetViewport.Worksheet.IsRightToLeft)
                        left = targetViewport.PageArea.Bounds.Right - (cellLeft - targetViewport.PageArea.Bounds.Left) - blockWidth + 1f;
                    else
                        left = cellLeft;
                    top = rowTop;
                    height = blockHeight;
                    width = blockWidth;
                    // activeRange and borderColor are replaced here, so after this method they
                    // hold the last block drawn.
                    activeRange = cellsByKey[key] as CellRange3;
                    borderColor = ColorHelper.GetFillColor((cellsByKey[key] as CellRange3).Parent);
                    DrawPageContent();
                }
                cellLeft += columnWidth;
            }
            rowTop += rowHeight;
        }
    }

    internal void CommitForeground()
    {
        ((IDrawableContainer)outputGroup).Add(foregroundGroup);
    }

    /// <summary>
    /// highlightGroup exists only after ApplyCellStyles created it, so it is added only when
    /// present.
    /// </summary>
    internal void CommitHighlight()
    {
        if (highlightGroup != null)
            ((IDrawableContainer)outputGroup).Add(highlightGroup);
    }

    internal void CommitOverlay()
    {
        ((IDrawableContainer)outputGroup).Add(overlayGroup);
    }

    /// <summary>
    /// Prepares the borders of activeRange, whose rectangle is in left, top, width and height.
    /// Diagonal borders are drawn at once. For the sides, each covered cell's style borders,
    /// possibly overridden by the range's own, become definitions stored in spansByKey and
    /// mergedByKey for LayoutRows, while edges inside a merged range are cleared and claimed in
    /// drawnCells so neither gridlines nor borders are drawn through it.
    /// </summary>
    internal void RenderCellContent()
    {
        new Reservation();
        // Only the two diagonal slots are filled, and DrawBorders passes each slot index as the
        // edge number, so slots 4 and 5 draw the diagonals across the cell rectangle; empty slots
        // are ignored by DrawBorderLine.
        if ((activeRange.Background != null && activeRange.Background.LineStyle != FillKind.None)
            || (activeRange.Diagonal != null && activeRange.Diagonal.LineStyle != FillKind.None))
        {
            CollectDiagonalBorders(activeRange.Parent.Borders);
            DrawBorders(columnWidths, activeRange.Row, activeRange.Column, left, top, width, height);
        }

        int startColumn;
        // A negative zoom value makes the range extend leftward from Column: for Column 5 and
        // ColumnSpan 3, columns 3 to 5 are walked; the start is clamped at column 0.
        if (activeRange.zoom >= 0)
        {
            startColumn = activeRange.Column;
        }
        else
        {
            startColumn = activeRange.Column - (activeRange.ColumnSpan - 1);
            if (startColumn < 0)
                startColumn = 0;
        }

        BorderSet borders = new BorderSet(new PropertyBag2(measurer.Workbook));
        int hiddenColumns = 0;
        int hiddenRows = 0;
        // hiddenRows and hiddenColumns grow the loop bounds for each zero-size row or column met,
        // so hidden lines do not use up the span; hidden columns are counted on the first row
        // only.
        for (int row = activeRange.Row; row < activeRange.Row + activeRange.RowSpan + hiddenRows; row++)
        {
            float rowHeight = (float)(measurer.GetRowHeightInches(row) * scales[1] * 72d);
            if (rowHeight == 0f)
                hiddenRows++;
            // Columns stop at 16383, the last column index the loop allows.
            for (int column = startColumn; column < startColumn + activeRange.ColumnSpan + hiddenColumns && column <= 16383; column++)
            {
                float columnWidth = (float)(measurer.GetColumnWidth(column) * scales[0] * 72d);
                if (row == activeRange.Row && columnWidth == 0f)
                    hiddenColumns++;

                PropertyBag2 cellStyle = measurer.GetCell(row, column).GetStyle(false);
                // A fresh border set per cell, filled from the cell's own style when it has one.
                borders = new BorderSet(new PropertyBag2(measurer.Workbook));
                if (cellStyle != null)
                    borders.CopyFrom(cellStyle.Borders);

                // For a single cell or a wrapped range, each of the range's own borders that has a
                // line style overrides the cell's border on that side, line style and colour
                // together.
                if (activeRange.Parent != null && activeRange.Parent.Borders != null
                    && ((activeRange.ColumnSpan == 1 && activeRange.RowSpan == 1) || activeRange.WrapText))
                {
                    BorderSet parentBorders = activeRange.Parent.Borders;
                    if (parentBorders.GetBorder(BorderEdge.Left).LineStyle != FillKind.None)
                    {
                        borders.GetBorder(BorderEdge.Left).LineStyle = parentBorders.GetBorder(BorderEdge.Left).LineStyle;
                        borders.GetBorder(BorderEdge.Left).Color = parentBorders.GetBorder(BorderEdge.Left).Color;
                    }
                    if (parentBorders.GetBorder(BorderEdge.Top).LineStyle != FillKind.None)
                    {
                        borders.GetBorder(BorderEdge.Top).LineStyle = parentBorders.GetBorder(BorderEdge.Top).LineStyle;
                        borders.GetBorder(BorderEdge.Top).Color = parentBorders.GetBorder(BorderEdge.Top).Color;
                    }
                    if (parentBorders.GetBorder(BorderEdge.Right).LineStyle != FillKind.None)
                    {
                        borders.GetBorder(BorderEdge.Right).LineStyle = parentBorders.GetBorder(BorderEdge.Right).LineStyle;
                        borders.GetBorder(BorderEdge.Right).Color = parentBorders.GetBorder(BorderEdge.Right).Color;
                    }
                    if (parentBorders.GetBorder(BorderEdge.Bottom).LineStyle != FillKind.None)
                    {
                        borders.GetBorder(BorderEdge.Bottom).LineStyle = parentBorders.GetBorder(BorderEdge.Bottom).LineStyle;
                        borders.GetBorder(BorderEdge.Bottom).Color = parentBorders.GetBorder(BorderEdge.Bottom).Color;
                    }
                }

                int edgeKey;
                // In a range wider than one column, the left edge of every column but the first
                // and the right edge of every column but the last are interior: their keys are
                // claimed in drawnCells and the border removed. The last column is startColumn +
                // ColumnSpan − 1 + hiddenColumns.
                if (activeRange.ColumnSpan > 1)
                {
                    if (column != startColumn)
                    {
                        edgeKey = (row << 11) + (column << 1) + 1;
                        if (!drawnCells.Contains(edgeKey))
                            drawnCells[edgeKey] = 1;
                        borders.GetBorder(BorderEdge.Left).LineStyle = FillKind.None;
                    }
                    if (column != startColumn + activeRange.ColumnSpan - 1 + hiddenColumns)
                    {
                        edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                        if (!drawnCells.Contains(edgeKey))
                            drawnCells[edgeKey] = 1;
                        borders.GetBorder(BorderEdge.Right).LineStyle = FillKind.None;
                    }
                }
                // Likewise, for a range taller than one row, top edges below the first row and
                // bottom edges above the last row are claimed and cleared.
                if (activeRange.RowSpan > 1)
                {
                    if (row != activeRange.Row)
                    {
                        edgeKey = (row << 11) + (column << 1);
                        if (!drawnCells.Contains(edgeKey))
                            drawnCells[edgeKey] = 1;
                        borders.GetBorder(BorderEdge.Top).LineStyle = FillKind.None;
                    }
                    if (row != activeRange.Row + activeRange.RowSpan - 1 + hiddenRows)
                    {
                        edgeKey = ((row + 1) << 11) + (column << 1);
                        if (!drawnCells.Contains(edgeKey))
                            drawnCells[edgeKey] = 1;
                        borders.GetBorder(BorderEdge.Bottom).LineStyle = FillKind.None;
                    }
                }

                // When the range has a background colour, edgeStates records per side whether a
                // border was seen: 1 on a first sighting without one, 0 as soon as a border
                // appears; a later borderless sighting leaves a 0 unchanged.
                if (activeRange.Parent != null && activeRange.Parent.BackgroundColor != Color.Empty)
                {
                    edgeKey = (row << 11) + (column << 1);
                    bool known = edgeStates.Contains(edgeKey);
                    if (!known)
                    {
                        if (borders.GetBorder(BorderEdge.Top).LineStyle == FillKind.None)
                            edgeStates[edgeKey] = 1;
                    }
                    else if (borders.GetBorder(BorderEdge.Top).LineStyle != FillKind.None)
                    {
                        edgeStates[edgeKey] = 0;
                    }

                    edgeKey = (row << 11) + (column << 1) + 1;
                    known = edgeStates.Contains(edgeKey);
                    if (!known)
                    {
                        if (borders.GetBorder(BorderEdge.Left).LineStyle == FillKind.None)
                            edgeStates[edgeKey] = 1;
                    }
                    else if (borders.GetBorder(BorderEdge.Left).LineStyle != FillKind.None)
                    {
                        edgeStates[edgeKey] = 0;
                    }

                    edgeKey = ((row + 1) << 11) + (column << 1);
                    known = edgeStates.Contains(edgeKey);
                    if (!known)
                    {
                        if (borders.GetBorder(BorderEdge.Bottom).LineStyle == FillKind.None)
                            edgeStates[edgeKey] = 1;
                    }
                    else if (borders.GetBorder(BorderEdge.Bottom).LineStyle != FillKind.None)
                    {
                        edgeStates[edgeKey] = 0;
                    }

                    edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                    known = edgeStates.Contains(edgeKey);
                    if (!known)
                    {
                        if (borders.GetBorder(BorderEdge.Right).LineStyle == FillKind.None)
                            edgeStates[edgeKey] = 1;
                    }
                    else if (borders.GetBorder(BorderEdge.Right).LineStyle != FillKind.None)
                    {
                        edgeStates[edgeKey] = 0;
                    }
                }

                // Slot 1 is top, 0 left, 2 right, 3 bottom. Top and left go through StoreBorder,
                // so the greater style wins; right and bottom are stored under the neighbour's key
                // only when that key is empty, so whichever cell stores first keeps that edge.
                ArrayList cellBorders = CollectBorders(borders);
                int cellKey = (row << 10) + column;
                if (cellBorders[1] != null)
                    StoreBorder((ArrayList)cellBorders[1], spansByKey, cellKey, borders.GetBorder(BorderEdge.Top).LineStyle);
                if (cellBorders[0] != null)
                    StoreBorder((ArrayList)cellBorders[0], mergedByKey, cellKey, borders.GetBorder(BorderEdge.Left).LineStyle);
                if (cellBorders[2] != null)
                {
                    int rightKey = (row << 10) + column + 1;
                    if (!mergedByKey.ContainsKey(rightKey))
                        mergedByKey.Add(rightKey, cellBorders[2]);
                }
                if (cellBorders[3] != null)
                {
                    int bottomKey = ((row + 1) << 10) + column;
                    if (!spansByKey.ContainsKey(bottomKey))
                        spansByKey.Add(bottomKey, cellBorders[3]);
                }
            }
            // A single-row range returns after its first row; taller ranges go on through all
            // their rows.
            if (activeRange.RowSpan == 1)
                return;
        }
    }

    /// <summary>
    /// Stores a definition under key, keeping the one with the greater line style value when the
    /// key is taken; the comparison uses the enum's numeric order, and on equal values the existing
    /// entry stays.
    /// </summary>
    internal void StoreBorder(ArrayList border, Hashtable table, int key, FillKind style)
    {
        if (table.ContainsKey(key))
        {
            ArrayList existing = (ArrayList)table[key];
            FillKind existingStyle = (FillKind)existing[2];
            if (existingStyle < style)
            {
                table.Remove(key);
                table.Add(key, border);
            }
            return;
        }
        table.Add(key, border);
    }

    /// <summary>
    /// Reports whether exactly one stored border surrounds the cell and it lies on the given side:
    /// edge 1 top, 2 bottom, 3 left, 4 right. A second bordered side, or a missing table, yields
    /// false. This numbering differs from DrawBorderLine's 0 to 3 order.
    /// </summary>
    internal bool ShouldDrawEdge(int row, int column, int edge)
    {
        bool hasLeft = false;
        bool hasRight = false;
        bool hasTop = false;
        bool hasBottom = false;
        bool result = false;
        if (mergedByKey == null || spansByKey == null)
            return result;

        // The right border of a cell is stored under the key of the next column.
        int key = (row << 10) + column + 1;
        if (mergedByKey.Contains(key))
        {
            ArrayList border = mergedByKey[key] as ArrayList;
            if ((FillKind)border[2] != FillKind.None)
                hasRight = true;
        }
        key = (row << 10) + column;
        if (mergedByKey.Contains(key))
        {
            ArrayList border = mergedByKey[key] as ArrayList;
            if ((FillKind)border[2] != FillKind.None)
                hasLeft = true;
        }
        key = ((row + 1) << 10) + column;
        if (spansByKey.Contains(key))
        {
            ArrayList border = spansByKey[key] as ArrayList;
            if ((FillKind)border[2] != FillKind.None)
                hasBottom = true;
        }
        key = (row << 10) + column;
        if (spansByKey.Contains(key))
        {
            ArrayList border = spansByKey[key] as ArrayList;
            if ((FillKind)border[2] != FillKind.None)
                hasTop = true;
        }

        if (edge == 1 && hasTop && !hasBottom && !hasLeft && !hasRight)
            result = true;
        if (edge == 2 && !hasTop && hasBottom && !hasLeft && !hasRight)
            result = true;
        if (edge == 3 && !hasTop && !hasBottom && hasLeft && !hasRight)
            result = true;
        if (edge == 4 && !hasTop && !hasBottom && !hasLeft && hasRight)
            result = true;
        return result;
    }

    /// <summary>
    /// Draws the stored borders as runs: horizontal runs from spansByKey row by row, then vertical
    /// runs from mergedByKey column by column. Neighbouring entries with the same style, pen width
    /// and colour are joined, so a border across several cells is drawn as one line. The run length
    /// is appended to the stored definition as element 3 and read back when drawing.
    /// </summary>
    internal void LayoutRows(float x, float y, Viewport targetViewport)
    {
        float rowTop;
        float cellLeft;

        if (spansByKey != null)
        {
            rowTop = y;
            cellLeft = x;
            ArrayList merged = new ArrayList();
            Hashtable runs = new Hashtable();
            // Rows run to lastRow + 1 because a bottom border of the last row is stored under the
            // key of the next row.
            for (int row = firstRow; row <= lastRow + 1; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    int key = (row << 10) + column;
                    if (!spansByKey.Contains(key))
                        continue;
                    ArrayList border = spansByKey[key] as ArrayList;
                    // merged holds keys already absorbed into an earlier run; they start no run of
                    // their own.
                    if (merged.Contains(key) || border == null)
                        continue;
                    int count = 1;
                    // Trace: equal thin borders at (4,2), (4,3), (4,4) and none at (4,5) give
                    // count 3 for (4,2), with (4,3) and (4,4) added to merged.
                    for (int next = column; next <= lastColumn; next++)
                    {
                        int nextKey = (row << 10) + next;
                        if (key == nextKey)
                        {
                            if (next == lastColumn)
                            {
                                border.Add(count);
                                runs[key] = border;
                            }
                            continue;
                        }
                        bool differs = false;
                        if (merged.Contains(nextKey) || !spansByKey.Contains(nextKey))
                        {
                            differs = true;
                        }
                        else
                        {
                            // A definition whose own style is None joins any non-null neighbour;
                            // otherwise style, width and colour must all match.
                            ArrayList other = spansByKey[nextKey] as ArrayList;
                            if (other == null)
                                differs = true;
                            else if ((FillKind)border[2] != FillKind.None
                                && ((FillKind)border[2] != (FillKind)other[2]
                                    || (float)border[0] != (float)other[0]
                                    || (Color)border[1] != (Color)other[1]))
                                differs = true;
                        }
                        if (differs)
                        {
                            border.Add(count);
                            runs[key] = border;
                            break;
                        }
                        count++;
                        merged.Add(nextKey);
                        if (next == lastColumn)
                        {
                            border.Add(count);
                            runs[key] = border;
                        }
                    }
                }
            }

            for (int row = firstRow; row <= lastRow + 1; row++)
            {
                // Stops beyond row 1048575, the largest row the loop allows.
                if (row > 1048575)
                    break;
                float rowHeight = (float)scales[1] * (float)measurer.GetRowHeight(row);
                cellLeft = x;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float columnWidth = (float)scales[0] * (float)measurer.GetColumnWidth(column) * 72f;
                    int key = (row << 10) + column;
                    if (runs.Contains(key))
                    {
                        ArrayList border = runs[key] as ArrayList;
                        int count = (int)border[3];
                        // A single-cell run in a hidden column is not drawn; longer runs sum the
                        // scaled widths of all their columns.
                        if (columnWidth == 0f && count == 1)
                            continue;
                        float runWidth = 0f;
                        for (int runColumn = column; runColumn < column + count; runColumn++)
                            runWidth += (float)scales[0] * (float)measurer.GetColumnWidth(runColumn) * 72f;
                        if (targetViewport.Worksheet.IsRightToLeft)
                            left = targetViewport.PageArea.Bounds.Right - (cellLeft - targetViewport.PageArea.Bounds.Left) - runWidth + 1f;
                        else
                            left = cellLeft;
                        top = rowTop;
                        // Edge 1 draws a horizontal line at top; DrawBorderLine records the edge
                        // key of the run's first cell and skips the run if that key is already
                        // recorded.
                        DrawBorderLine(shapeGroup, 1, border, row, column, left, top, runWidth, runWidth);
                    }
                    cellLeft += columnWidth;
                }
                rowTop += rowHeight;
            }
        }

        if (mergedByKey == null)
            return;

        rowTop = y;
        cellLeft = x;
        ArrayList mergedRows = new ArrayList();
        Hashtable columnRuns = new Hashtable();
        // Columns run to lastColumn + 1 because a right border of the last column is stored under
        // the key of the next column; the loop stops past column 16383.
        for (int column = firstColumn; column <= lastColumn + 1; column++)
        {
            if (column > 16383)
                break;
            for (int row = firstRow; row <= lastRow; row++)
            {
                int key = (row << 10) + column;
                if (!mergedByKey.Contains(key))
                    continue;
                ArrayList border = mergedByKey[key] as ArrayList;
                if (mergedRows.Contains(key) || border == null)
                    continue;
                int count = 1;
                for (int next = row; next <= lastRow; next++)
                {
                    int nextKey = (next << 10) + column;
                    if (key == nextKey)
                    {
                        if (next == lastRow)
                        {
                            border.Add(count);
                            columnRuns[key] = border;
                        }
                        continue;
                    }
                    bool differs = false;
                    if (mergedRows.Contains(nextKey) || !mergedByKey.Contains(nextKey))
                    {
                        differs = true;
                    }
                    else
                    {
                        ArrayList other = mergedByKey[nextKey] as ArrayList;
                        if (other == null)
                            differs = true;
                        else if ((FillKind)border[2] != FillKind.None
                            && ((FillKind)border[2] != (FillKind)other[2]
                                || (float)border[0] != (float)other[0]
                                || (Color)border[1] != (Color)other[1]))
                            differs = true;
                    }
                    if (differs)
                    {
                        border.Add(count);
                        columnRuns[key] = border;
                        break;
                    }
                    count++;
                    mergedRows.Add(nextKey);
                    if (next == lastRow)
                    {
                        border.Add(count);
                        columnRuns[key] = border;
                        break;
                    }
                }
            }
        }

        for (int column = firstColumn; column <= lastColumn + 1; column++)
        {
            float columnWidth = (float)scales[0] * (float)measurer.GetColumnWidth(column) * 72f;
            // Zero-width columns are skipped, except the extra column past the range, which
            // carries the right outer edge.
            if (columnWidth == 0f && column < lastColumn + 1)
                continue;
            rowTop = y;
            for (int row = firstRow; row <= lastRow; row++)
            {
                float rowHeight = (float)scales[1] * (float)measurer.GetRowHeight(row);
                int key = (row << 10) + column;
                if (columnRuns.Contains(key))
                {
                    ArrayList border = columnRuns[key] as ArrayList;
                    int count = (int)border[3];
                    if (rowHeight == 0f && count == 1)
                        continue;
                    float runHeight = 0f;
                    for (int runRow = row; runRow < row + count; runRow++)
                        runHeight += (float)scales[1] * (float)measurer.GetRowHeight(runRow);
                    // In right-to-left sheets the x position is mirrored inside the page area,
                    // subtracting the pen width stored in element 0.
                    if (targetViewport.Worksheet.IsRightToLeft)
                        left = targetViewport.PageArea.Bounds.Right - (cellLeft - targetViewport.PageArea.Bounds.Left) - (float)border[0] + 1f;
                    else
                        left = cellLeft;
                    top = rowTop;
                    // Edge 0 draws a vertical line at left from top down through runHeight, with
                    // the same drawnCells check as the horizontal pass.
                    DrawBorderLine(shapeGroup, 0, border, row, column, left, top, runHeight, runHeight);
                }
                rowTop += rowHeight;
            }
            cellLeft += columnWidth;
        }
    }

    /// <summary>
    /// Builds the [pen width, colour, line style] definition for one border into columnWidths at
    /// index, which must already have that slot. Width starts at 2, is halved for thin and
    /// patterned styles, ×1.5 for thick, ×0.667 for double and left at 2 for others such as medium,
    /// then multiplied by scales[0]: with scales[0] 1.5, thin gives 1.5, thick 4.5, double 2.001.
    /// </summary>
    private void AddBorderDefinition(Border2 border, int index)
    {
        float lineWidth = 2f;
        switch (border.LineStyle)
        {
            case FillKind.Hair:
            case FillKind.Dotted:
            case FillKind.DashDotDot:
            case FillKind.DashDot:
            case FillKind.Dashed:
            case FillKind.Thin:
                lineWidth *= 0.5f;
                break;
            case FillKind.Thick:
                lineWidth *= 1.5f;
                break;
            case FillKind.Double:
                lineWidth *= 0.667f;
                break;
        }
        ArrayList definition = new ArrayList(4);
        definition.Add((float)(lineWidth * scales[0]));
        Color color = Color.FromArgb(255, border.Color);
        definition.Add(color);
        definition.Add(border.LineStyle);
        columnWidths[index] = definition;
    }

    /// <summary>
    /// Replaces columnWidths with six null slots and fills the side slots whose borders have a line
    /// style; the diagonal slots stay null. The returned list is the field itself, so it stays
    /// valid only until the next collect call.
    /// </summary>
    private ArrayList CollectBorders(BorderSet borders)
    {
        columnWidths = new ArrayList(6);
        for (int i = 0; i < 6; i++)
            columnWidths.Add(null);
        if (borders.GetBorder(BorderEdge.Top).LineStyle != FillKind.None)
            AddBorderDefinition(borders.GetBorder(BorderEdge.Top), 1);
        if (borders.GetBorder(BorderEdge.Bottom).LineStyle != FillKind.None)
            AddBorderDefinition(borders.GetBorder(BorderEdge.Bottom), 3);
        if (borders.GetBorder(BorderEdge.Left).LineStyle != FillKind.None)
            AddBorderDefinition(borders.GetBorder(BorderEdge.Left), 0);
        if (borders.GetBorder(BorderEdge.Right).LineStyle != FillKind.None)
            AddBorderDefinition(borders.GetBorder(BorderEdge.Right), 2);
        return columnWidths;
    }

    /// <summary>
    /// Like CollectBorders, but fills only slots 4 and 5 with the diagonal borders.
    /// </summary>
    private ArrayList CollectDiagonalBorders(BorderSet borders)
    {
        columnWidths = new ArrayList(6);
        for (int i = 0; i < 6; i++)
            columnWidths.Add(null);
        if (borders.GetBorder(BorderEdge.DiagonalUp).LineStyle != FillKind.None)
            AddBorderDefinition(borders.GetBorder(BorderEdge.DiagonalUp), 4);
        if (borders.GetBorder(BorderEdge.DiagonalDown).LineStyle != FillKind.None)
            AddBorderDefinition(borders.GetBorder(BorderEdge.DiagonalDown), 5);
        return columnWidths;
    }

    /// <summary>
    /// Draws one border edge of a cell rectangle into group, reading pen width, colour and style
    /// from elements 0 to 2. Edges 0 to 3 are left, top, right and bottom; their keys are recorded
    /// in drawnCells and an edge already recorded is not drawn again, except vertical edges in
    /// right-to-left sheets for single-line styles. Edges 4 and 5 are diagonals and are always
    /// drawn. Double borders become two parallel lines with a white line between.
    /// </summary>
    private void DrawBorderLine(DrawingGroup group, int edge, ArrayList border, int row, int column, float lineLeft, float lineTop, float lineWidth, float lineHeight)
    {
        if (border == null)
            return;
        Color color = (Color)border[1];
        float penWidth = (float)border[0];
        if (isPreview)
            color = Color.Black;

        Pen2 pen = new Pen2(color, penWidth);
        pen.MiterLimit = 1f;
        // Dash pieces scale with the pen: width 1 gives dash 5, dot 2 and space 2, so patterns
        // keep their proportions at every scale.
        float dash = penWidth * 5f;
        float dot = penWidth * 2f;
        float space = penWidth * 2f;
        bool useCaps = true;
        // Line caps are left at their defaults when the page zoom is below 100.
        if (viewport != null && viewport.Worksheet != null && viewport.Worksheet.PageSetup != null
            && viewport.Worksheet.PageSetup.Zoom < 100)
            useCaps = false;

        switch ((FillKind)border[2])
        {
            case FillKind.Hair:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dot, space };
                pen.DashOffset = lineLeft % (dot + space);
                break;
            case FillKind.Dotted:
                pen.DashStyle = DashStyle.Solid;
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dot, space };
                pen.DashOffset = lineLeft % (dash + space);
                break;
            case FillKind.DashDotDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space, dot, space, dot, space };
                pen.DashOffset = lineLeft % (dash + space + dot + space + dot + space);
                break;
            case FillKind.DashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space, dot, space };
                break;
            case FillKind.Dashed:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space };
                // The dash offset is lineLeft modulo the pattern length, so segments starting at
                // different x positions stay in phase: lineLeft 23 with dash 5 and space 2 gives
                // 23 mod 7 = 2.
                pen.DashOffset = lineLeft % (dash + space);
                if (useCaps)
                    pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case FillKind.Thin:
            case FillKind.Medium:
            case FillKind.Thick:
                pen.DashStyle = DashStyle.Solid;
                if (useCaps)
                    pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                break;
            case FillKind.MediumDashDotDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space, dot, space, dot, space };
                pen.DashOffset = lineLeft % (dash + space + dot + space + dot + space);
                if (useCaps)
                    pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case FillKind.SlantedDashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space, dot, space };
                pen.DashOffset = lineLeft % (dash + space + dot + space);
                if (useCaps)
                    pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case FillKind.MediumDashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space, dot, space };
                pen.DashOffset = lineLeft % (dash + space + dot + space);
                if (useCaps)
                    pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case FillKind.MediumDashed:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { dash, space };
                pen.DashOffset = lineLeft % (dash + space);
                if (useCaps)
                    pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case FillKind.Double:
                pen.DashStyle = DashStyle.Solid;
                if (useCaps)
                    pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                break;
        }

        int edgeKey;
        // Every style other than Double is drawn as a single line.
        if ((FillKind)border[2] != FillKind.Double)
        {
            LineSegment line = null;
            switch (edge)
            {
                case 0:
                    edgeKey = (row << 11) + (column << 1) + 1;
                    // In right-to-left sheets vertical edges are drawn even if already recorded.
                    if (!drawnCells.Contains(edgeKey) || measurer.Worksheet.IsRightToLeft)
                    {
                        drawnCells[edgeKey] = 1;
                        // The constant coordinate is rounded to 3 decimals, so the same edge
                        // computed from neighbouring cells lands on the same position.
                        line = new LineSegment(
                            new PointF((float)Math.Round((double)lineLeft, 3), lineTop),
                            new PointF((float)Math.Round((double)lineLeft, 3), lineTop + lineHeight));
                    }
                    break;
                case 1:
                    edgeKey = (row << 11) + (column << 1);
                    if (!drawnCells.Contains(edgeKey))
                    {
                        drawnCells[edgeKey] = 1;
                        line = new LineSegment(
                            new PointF(lineLeft, (float)Math.Round((double)lineTop, 3)),
                            new PointF(lineLeft + lineWidth, (float)Math.Round((double)lineTop, 3)));
                    }
                    break;
                case 2:
                    edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                    if (!drawnCells.Contains(edgeKey) || measurer.Worksheet.IsRightToLeft)
                    {
                        drawnCells[edgeKey] = 1;
                        line = new LineSegment(
                            new PointF((float)Math.Round((double)(lineLeft + lineWidth), 3), lineTop),
                            new PointF((float)Math.Round((double)(lineLeft + lineWidth), 3), lineTop + lineHeight));
                    }
                    break;
                case 3:
                    edgeKey = ((row + 1) << 11) + (column << 1);
                    if (!drawnCells.Contains(edgeKey))
                    {
                        drawnCells[edgeKey] = 1;
                        line = new LineSegment(
                            new PointF(lineLeft, (float)Math.Round((double)(lineTop + lineHeight), 3)),
                            new PointF(lineLeft + lineWidth, (float)Math.Round((double)(lineTop + lineHeight), 3)));
                    }
                    break;
                // Diagonals are not tracked in drawnCells: edge 4 runs from bottom-left to
                // top-right, edge 5 from top-left to bottom-right.
                case 4:
                    line = new LineSegment(new PointF(lineLeft, lineTop + lineHeight), new PointF(lineLeft + lineWidth, lineTop));
                    break;
                case 5:
                    line = new LineSegment(new PointF(lineLeft, lineTop), new PointF(lineLeft + lineWidth, lineTop + lineHeight));
                    break;
            }
            if (line != null)
            {
                line.Pen = pen;
                ((IDrawableContainer)group).Add(line);
            }
            return;
        }

        // Double border: two outer lines sit either side of the edge, gap = penWidth apart, each
        // shortened at its ends by BorderMath offsets computed from the adjoining cells; the
        // centre line is shortened by offsets that also take the perpendicular border into
        // account.
        BoundsHelper firstLine = new BoundsHelper();
        BoundsHelper secondLine = new BoundsHelper();
        BoundsHelper centerLine = new BoundsHelper();
        float gap = penWidth;
        float innerStart, innerEnd, outerStart, outerEnd, centerStart, centerEnd;
        int cellRow;
        int cellColumn;
        switch (edge)
        {
            case 0:
                edgeKey = (row << 11) + (column << 1) + 1;
                if (drawnCells.Contains(edgeKey))
                    break;
                drawnCells[edgeKey] = 1;
                innerStart = BorderMath.GetInnerOffset(measurer, row, column, row, column - 1, BorderEdge.Top) * (float)scales[1];
                innerEnd = BorderMath.GetInnerOffset(measurer, row, column, row, column - 1, BorderEdge.Bottom) * (float)scales[1];
                outerStart = BorderMath.GetOuterOffset(measurer, row, column, row, column - 1, BorderEdge.Top) * (float)scales[1];
                outerEnd = BorderMath.GetOuterOffset(measurer, row, column, row, column - 1, BorderEdge.Bottom) * (float)scales[1];
                centerStart = BorderMath.GetInnerOffset(measurer, row, column, row, column - 1, BorderEdge.Top, row - 1, column, BorderEdge.Left) * (float)scales[1];
                centerEnd = BorderMath.GetInnerOffset(measurer, row, column, row, column - 1, BorderEdge.Bottom, row + activeRange.RowSpan, column, BorderEdge.Left) * (float)scales[1];
                // Left edge: the lines sit half a gap left and right of lineLeft, with vertical
                // offsets scaled by scales[1].
                firstLine = BoundsHelper.CreateLine(new PointF(lineLeft - gap / 2f, lineTop + outerStart), new PointF(lineLeft - gap / 2f, lineTop + lineHeight - outerEnd));
                secondLine = BoundsHelper.CreateLine(new PointF(lineLeft + gap / 2f, lineTop + innerStart), new PointF(lineLeft + gap / 2f, lineTop + lineHeight - innerEnd));
                centerLine = BoundsHelper.CreateLine(new PointF(lineLeft, lineTop + centerStart), new PointF(lineLeft, lineTop + lineHeight - centerEnd));
                break;
            case 1:
                edgeKey = (row << 11) + (column << 1);
                if (drawnCells.Contains(edgeKey))
                    break;
                drawnCells[edgeKey] = 1;
                innerStart = BorderMath.GetInnerOffset(measurer, row, column, row - 1, column, BorderEdge.Left) * (float)scales[0];
                innerEnd = BorderMath.GetInnerOffset(measurer, row, column, row - 1, column, BorderEdge.Right) * (float)scales[0];
                outerStart = BorderMath.GetOuterOffset(measurer, row, column, row - 1, column, BorderEdge.Left) * (float)scales[0];
                outerEnd = BorderMath.GetOuterOffset(measurer, row, column, row - 1, column, BorderEdge.Right) * (float)scales[0];
                centerStart = BorderMath.GetInnerOffset(measurer, row, column, row - 1, column, BorderEdge.Left, row, column - 1, BorderEdge.Top) * (float)scales[0];
                centerEnd = BorderMath.GetInnerOffset(measurer, row, column, row - 1, column, BorderEdge.Right, row, column + activeRange.ColumnSpan, BorderEdge.Top) * (float)scales[0];
                firstLine = BoundsHelper.CreateLine(new PointF(lineLeft + innerStart, lineTop + gap / 2f), new PointF(lineLeft + lineWidth - innerEnd, lineTop + gap / 2f));
                secondLine = BoundsHelper.CreateLine(new PointF(lineLeft + outerStart, lineTop - gap / 2f), new PointF(lineLeft + lineWidth - outerEnd, lineTop - gap / 2f));
                centerLine = BoundsHelper.CreateLine(new PointF(lineLeft + centerStart, lineTop), new PointF(lineLeft + lineWidth - centerEnd, lineTop));
                break;
            case 2:
                edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                if (drawnCells.Contains(edgeKey))
                    break;
                drawnCells[edgeKey] = 1;
                // For the right and bottom edges of a merged range, offsets are computed from its
                // last column and last row.
                cellColumn = activeRange.ColumnSpan == 1 ? column : column + activeRange.ColumnSpan - 1;
                cellRow = activeRange.RowSpan == 1 ? row : row + activeRange.RowSpan - 1;
                innerStart = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow, cellColumn + 1, BorderEdge.Top) * (float)scales[1];
                innerEnd = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow, cellColumn + 1, BorderEdge.Bottom) * (float)scales[1];
                outerStart = BorderMath.GetOuterOffset(measurer, cellRow, cellColumn, cellRow, cellColumn + 1, BorderEdge.Top) * (float)scales[1];
                outerEnd = BorderMath.GetOuterOffset(measurer, cellRow, cellColumn, cellRow, cellColumn + 1, BorderEdge.Bottom) * (float)scales[1];
                centerStart = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow, cellColumn + 1, BorderEdge.Top, cellRow - 1, cellColumn, BorderEdge.Right) * (float)scales[1];
                centerEnd = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow, cellColumn + 1, BorderEdge.Bottom, cellRow + 1, cellColumn, BorderEdge.Right) * (float)scales[1];
                // Right and bottom place the lines a full gap either side of the edge, while left
                // and top use half a gap.
                firstLine = BoundsHelper.CreateLine(new PointF(lineLeft - gap + lineWidth, lineTop + outerStart), new PointF(lineLeft - gap + lineWidth, lineTop + lineHeight - outerEnd));
                secondLine = BoundsHelper.CreateLine(new PointF(lineLeft + gap + lineWidth, lineTop + innerStart), new PointF(lineLeft + gap + lineWidth, lineTop + lineHeight - innerEnd));
                centerLine = BoundsHelper.CreateLine(new PointF(lineLeft + lineWidth, lineTop + centerStart), new PointF(lineLeft + lineWidth, lineTop + lineHeight - centerEnd));
                break;
            case 3:
                edgeKey = ((row + 1) << 11) + (column << 1);
                if (drawnCells.Contains(edgeKey))
                    break;
                drawnCells[edgeKey] = 1;
                cellColumn = activeRange.ColumnSpan == 1 ? column : column + activeRange.ColumnSpan - 1;
                cellRow = activeRange.RowSpan == 1 ? row : row + activeRange.RowSpan - 1;
                innerStart = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow + 1, cellColumn, BorderEdge.Left) * (float)scales[0];
                innerEnd = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow + 1, cellColumn, BorderEdge.Right) * (float)scales[0];
                outerStart = BorderMath.GetOuterOffset(measurer, cellRow, cellColumn, cellRow + 1, cellColumn, BorderEdge.Left) * (float)scales[0];
                outerEnd = BorderMath.GetOuterOffset(measurer, cellRow, cellColumn, cellRow + 1, cellColumn, BorderEdge.Right) * (float)scales[0];
                centerStart = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow + 1, cellColumn, BorderEdge.Left, cellRow, cellColumn - 1, BorderEdge.Bottom) * (float)scales[0];
                centerEnd = BorderMath.GetInnerOffset(measurer, cellRow, cellColumn, cellRow + 1, cellColumn, BorderEdge.Right, cellRow, cellColumn + activeRange.ColumnSpan, BorderEdge.Bottom) * (float)scales[0];
                firstLine = BoundsHelper.CreateLine(new PointF(lineLeft + innerStart, lineTop + lineHeight - gap), new PointF(lineLeft + lineWidth - innerEnd, lineTop + lineHeight - gap));
                secondLine = BoundsHelper.CreateLine(new PointF(lineLeft + outerStart, lineTop + lineHeight + gap), new PointF(lineLeft + lineWidth - outerEnd, lineTop + lineHeight + gap));
                centerLine = BoundsHelper.CreateLine(new PointF(lineLeft + centerStart, lineTop + lineHeight), new PointF(lineLeft + lineWidth - centerEnd, lineTop + lineHeight));
                break;
        }

        firstLine.Pen = pen;
        secondLine.Pen = pen;
        ((IDrawableContainer)group).Add(firstLine);
        ((IDrawableContainer)group).Add(secondLine);
        // The centre line is white and narrower than the pen, penWidth / 1.6: for penWidth 2 it is
        // 1.25 wide and paints over the middle between the two strokes.
        Pen2 gapPen = new Pen2(Color.White, penWidth / 1.6f);
        gapPen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
        centerLine.Pen = gapPen;
        ((IDrawableContainer)group).Add(centerLine);
    }

    /// <summary>
    /// Draws each definition with its list index as the edge number, so the slot order of
    /// columnWidths decides which side is drawn; null slots are skipped by DrawBorderLine.
    /// </summary>
    private void DrawBorders(ArrayList borders, int row, int column, float x, float y, float lineWidth, float lineHeight)
    {
        int index = -1;
        if (borders == null)
            return;
        foreach (ArrayList border in borders)
        {
            index++;
            DrawBorderLine(shapeGroup, index, border, row, column, x, y, lineWidth, lineHeight);
        }
    }

    /// <summary>
    /// Computes boundingBox, the rectangle the rendered text occupies in the cell, and zoomRatio.
    /// The text size from pageLayout is rotated, shrunk when shrink-to-fit is on and it does not
    /// fit, and then placed by the two alignment fields.
    /// </summary>
    private void ComputeTextBounds()
    {
        float textHeight = 0f;
        float textWidth = 0f;
        float textLeft = 0f;
        float textTop = 0f;
        zoomRatio = 1f;

        if (Math.Abs(rotation) < float.Epsilon)
        {
            textHeight = pageLayout.TextHeight;
            textWidth = pageLayout.TextWidth;
        }
        else
        {
            // Rotated extent: at 90° width and height swap; at 45° with width 100 and height 20
            // both become |20 × 0.707 + 100 × 0.707| ≈ 84.85.
            textWidth = Math.Abs(pageLayout.TextHeight * (float)Math.Sin(Math.PI * rotation / 180d) + pageLayout.TextWidth * (float)Math.Cos(Math.PI * rotation / 180d));
            textHeight = Math.Abs(pageLayout.TextWidth * (float)Math.Sin(Math.PI * rotation / 180d) + pageLayout.TextHeight * (float)Math.Cos(Math.PI * rotation / 180d));
        }

        if (activeRange.Parent.ShrinkToFit && (textWidth > width || textHeight > height))
        {
            // Example: cell 50 × 20 with text 96 × 10 gives min(48 / 96, 20 / 10) = 0.5, so the
            // text becomes 48 × 5.
            zoomRatio = ComputeFitRatio(width, height, textWidth, textHeight);
            textWidth *= zoomRatio;
            textHeight *= zoomRatio;
        }

        // Bottom keeps 1 above the lower edge and Top 1 below the upper edge; Center and every
        // other value centre the text.
        switch (horizontalAlignment)
        {
            case AlignMode.Bottom:
                textTop = top + height - textHeight - 1f;
                break;
            case AlignMode.Center:
                textTop = top + (height - textHeight) * 0.5f;
                break;
            default:
                if (horizontalAlignment == AlignMode.Top)
                    textTop = top + 1f;
                else
                    textTop = top + (height - textHeight) * 0.5f;
                break;
        }

        // General is resolved from the range's Format and written back to the field, so later
        // reads, including the overflow test in RebuildDisplay, see the resolved value.
        if (verticalAlignment == AlignMode.General)
            verticalAlignment = activeRange.Format;

        // Rotated, centred text wider than the cell is pinned 1 from the left edge instead of
        // centred.
        if (width < textWidth
            && (verticalAlignment == AlignMode.Center || verticalAlignment == AlignMode.CenterAcrossSelection)
            && rotation != 0f)
        {
            textLeft = left + 1f;
        }
        else
        {
            // Values other than those listed leave textLeft at 0.
            switch (verticalAlignment)
            {
                case AlignMode.Center:
                case AlignMode.CenterAcrossSelection:
                    textLeft = left + (width - textWidth) * 0.5f;
                    break;
                case AlignMode.Left:
                case AlignMode.Distributed:
                    textLeft = left + 1f;
                    break;
                case AlignMode.Right:
                    textLeft = left + (width - textWidth - 1f);
                    break;
            }
        }

        boundingBox = new RectangleF(textLeft, textTop, textWidth, textHeight);
    }

    /// <summary>
    /// Scale that fits the content in the available area, with 2 of horizontal padding floored at
    /// 1; the smaller of the two axis ratios wins.
    /// </summary>
    private float ComputeFitRatio(float availableWidth, float availableHeight, float contentWidth, float contentHeight)
    {
        return Math.Min(Math.Max(availableWidth - 2f, 1f) / contentWidth, availableHeight / contentHeight);
    }

    /// <summary>
    /// Sets the text group's transform from zoomRatio, rotation and boundingBox: scale by
    /// zoomRatio, rotate by −rotation degrees about the origin, then move to an anchor on the box.
    /// Negative rotation anchors at the box's left and top, positive at its right and bottom, each
    /// shifted left by height × cos(rotation); unrotated text anchors at left and bottom. Rotation
    /// within float.Epsilon of zero counts as none.
    /// </summary>
    public void UpdateTransform()
    {
        float angle = 0f;
        transformGroup.Transform = null;
        if (rotation < -float.Epsilon)
        {
            angle = -rotation;
            transformGroup.Transform = new AffineMatrix(1f * zoomRatio, 0f, 0f, 1f * zoomRatio, 0f, 0f);
            transformGroup.Transform.RotateAt(angle, new PointF(0f, 0f));
            double radians = rotation * Math.PI / 180d;
            transformGroup.Transform.Translate(boundingBox.Left - (float)(boundingBox.Height * Math.Cos(radians)), boundingBox.Top, MatrixOrder.Append);
            return;
        }
        if (rotation > float.Epsilon)
        {
            angle = -rotation;
            transformGroup.Transform = new AffineMatrix(1f * zoomRatio, 0f, 0f, 1f * zoomRatio, 0f, 0f);
            transformGroup.Transform.RotateAt(angle, new PointF(0f, 0f));
            double radians = rotation * Math.PI / 180d;
            transformGroup.Transform.Translate(boundingBox.Right - (float)(boundingBox.Height * Math.Cos(radians)), boundingBox.Bottom, MatrixOrder.Append);
            return;
        }
        angle = 0f;
        // Example: zoomRatio 0.5 and box (10, 20, 48, 5) give scale 0.5, then translation (10,
        // 25).
        transformGroup.Transform = new AffineMatrix(1f * zoomRatio, 0f, 0f, 1f * zoomRatio, 0f, 0f);
        transformGroup.Transform.Translate(boundingBox.Left, boundingBox.Bottom, MatrixOrder.Append);
    }

    internal void SetTitle(string value)
    {
        title = value;
    }

    /// <summary>
    /// Works out how far centred text may spill into empty neighbouring cells. On the left the full
    /// excess is spent on empty cells column by column until used up or a cell with text or column
    /// 0 is passed; on the right, half the excess plus 1 is spent the same way up to the sheet's
    /// last column. Example: text 120, cell 60, empty neighbours 40 wide: left gets 40 + 20 = 60,
    /// right gets 31.
    /// </summary>
    private void ComputeOverflow(float textWidth, float cellWidth, ref float leftOverflow, ref float rightOverflow)
    {
        float remaining = textWidth - cellWidth;
        leftOverflow = 0f;
        rightOverflow = 0f;
        // When the text fits, both overflows stay 0.
        if (remaining <= 0f)
            return;

        int column = activeRange.Font.Column;
        int row = activeRange.Font.Row;
        int neighbour = column - 1;
        float neighbourWidth;
        while (neighbour >= 0 && measurer.FindCell(row, neighbour, false).Text.Length == 0)
        {
            neighbourWidth = (float)(measurer.GetColumnWidth(neighbour) * 72d * scales[0]);
            if (remaining < neighbourWidth)
            {
                leftOverflow = leftOverflow + remaining;
                break;
            }
            leftOverflow = leftOverflow + neighbourWidth;
            remaining -= neighbourWidth;
            neighbour--;
        }

        neighbour = column + 1;
        remaining = (textWidth - cellWidth) / 2f + 1f;
        // If every empty neighbour is used without absorbing the remainder, rightOverflow is the
        // sum of their widths.
        while (neighbour <= measurer.GetLastColumn(0) && measurer.FindCell(row, neighbour, false).Text.Length == 0)
        {
            neighbourWidth = (float)(measurer.GetColumnWidth(neighbour) * 72d * scales[0]);
            if (remaining < neighbourWidth)
            {
                rightOverflow = rightOverflow + remaining;
                return;
            }
            rightOverflow = rightOverflow + neighbourWidth;
            remaining -= neighbourWidth;
            neighbour++;
        }
    }

    /// <summary>
    /// Draws one run as a single text element in a fresh transformGroup, clipped to the current
    /// cell rectangle, and adds it to overlayGroup. The font size is scaled by scales[0] and
    /// rounded with a minimum of 1: 11 × 1.5 = 16.5 rounds to 16, since Math.Round rounds halves to
    /// even. The text sits at y = top + height − font height, against the cell's bottom.
    /// </summary>
    public void DrawTextRun(CellStyle2 run)
    {
        float size = Math.Max(1f, (float)Math.Round((double)(run.Font.Size * (float)scales[0]), 0));
        Color color = Color.FromArgb(255, run.Font.Color);
        FontStyle style = FontStyle.Regular;
        if (run.Font.IsBold)
            style |= FontStyle.Bold;
        if (run.Font.IsItalic)
            style |= FontStyle.Italic;
        if (run.Font.IsStrikeout)
            style |= FontStyle.Strikeout;
        if (run.Font.Underline != 0)
            style |= FontStyle.Underline;
        FontFactory font = FontFactory.Create(run.Font.FontName, size, style);
        DrawingElement element = new DrawingElement(font.GetFont(), color, new PointF(left, top + height - font.GetHeight()), run.Text, run.Font.IsSuperscript, run.Font.IsSubscript);
        transformGroup = new DrawingGroup();
        ((IDrawableContainer)transformGroup).Add(element);
        DrawingGroup group = new DrawingGroup();
        ((IDrawableContainer)group).Add(transformGroup);
        group.ClipShape = BoundsHelper.FromRectangle(new RectangleF(left, top, width, height));
        if (isPrinting)
            group.ClipPath = null;
        else
            group.ClipPath = new ClipPath(left, top, width, height);
        ((IDrawableContainer)overlayGroup).Add(group);
    }

    /// <summary>
    /// Lays out and places the text of activeRange into overlayGroup. The runs in items are
    /// reordered for right-to-left text, expanded for fill alignment and blackened in preview;
    /// PageLayout then renders them into a new transformGroup, ComputeTextBounds sizes them,
    /// UpdateTransform positions them, and a clip widened by any overflow bounds the result.
    /// ComputeTextBounds must run before UpdateTransform and the overflow step, which read
    /// boundingBox, zoomRatio and the resolved alignment.
    /// </summary>
    public void RebuildDisplay()
    {
        bool rightToLeft = Measurements.ContainsRightToLeft(items);
        if (rightToLeft)
        {
            ShapeList shapes = new ShapeList();
            shapes.Reorder(items);
        }

        // Fill expansion is skipped for right-aligned numbers and dates in left-to-right text.
        bool skipFill = !rightToLeft
            && activeRange.Format == AlignMode.Right
            && (activeRange.Comment == CellKind.Number || activeRange.Comment == CellKind.DateTime);
        if (!skipFill && activeRange.Parent != null && activeRange.Parent.HorizontalAlignment == AlignMode.Fill)
            Printer.ExpandFill(items);

        if (isPreview)
        {
            foreach (CellStyle2 run in items)
                run.Font.Color = Color.Black;
        }

        // With pageFirstColumn 0 the items are prepared but no text is laid out.
        if (pageFirstColumn == 0)
            return;

        pageLayout = new PageLayout(items, activeRange, pageFirstRow, pageFirstColumn, scales, rightToLeft);
        pageLayout.PrintContext = printContext;
        transformGroup = new DrawingGroup();
        pageLayout.Render(transformGroup);
        ComputeTextBounds();
        if (needsRedraw)
        {
            NamedRectangle marker = new NamedRectangle(boundingBox, name);
            ((IDrawableContainer)overlayGroup).Add(marker);
            needsRedraw = false;
        }

        UpdateTransform();
        DrawingGroup group = new DrawingGroup();
        ((IDrawableContainer)group).Add(transformGroup);
        float leftOverflow = 0f;
        float rightOverflow = 0f;
        // Overflow is computed only for centred text that does not wrap; other text is clipped to
        // the cell.
        if (verticalAlignment == AlignMode.Center && !activeRange.WrapText)
            ComputeOverflow(boundingBox.Width, width, ref leftOverflow, ref rightOverflow);

        // The clip is the cell grown by 0.3 on every side plus the overflow: cell (10, 5, 60, 20)
        // with overflows 60 and 31 gives (−50.3, 4.7, 151.6, 20.6).
        RectangleF clip = new RectangleF(left - leftOverflow - 0.3f, top - 0.3f, width + leftOverflow + rightOverflow + 0.6f, height + 0.6f);
        group.ClipShape = BoundsHelper.FromRectangle(clip);
        // Rotated text gets only the clip shape, not a clip path.
        if (isPrinting)
            group.ClipPath = null;
        else if (rotation == 0f)
            group.ClipPath = new ClipPath(clip);
        ((IDrawableContainer)overlayGroup).Add(group);
    }

    /// <summary>
    /// Measures value in the given font at the same scaled, rounded size used for drawing, without
    /// adding anything to a group.
    /// </summary>
    public SizeF MeasureText(string value, Annotation font)
    {
        CellStyle2 run = new CellStyle2();
        run.Text = value;
        run.Font = font;
        float size = Math.Max(1, (int)Math.Round((double)(run.Font.Size * (float)scales[0]), 0));
        FontStyle style = FontStyle.Regular;
        if (run.Font.IsBold)
            style |= FontStyle.Bold;
        if (run.Font.IsItalic)
            style |= FontStyle.Italic;
        if (run.Font.IsStrikeout)
            style |= FontStyle.Strikeout;
        if (run.Font.Underline != 0)
            style |= FontStyle.Underline;
        FontFactory factory = FontFactory.Create(run.Font.FontName, size, style);
        DrawingElement element = new DrawingElement(factory.GetFont(), Color.Black, new PointF(0f, 0f), run.Text, run.Font.IsSuperscript, run.Font.IsSubscript);
        return element.MeasureSize();
    }

    /// <summary>
    /// Same measurement for an existing run.
    /// </summary>
    public SizeF MeasureTextRun(CellStyle2 run)
    {
        float size = Math.Max(1, (int)Math.Round((double)(run.Font.Size * (float)scales[0]), 0));
        FontStyle style = FontStyle.Regular;
        if (run.Font.IsBold)
            style |= FontStyle.Bold;
        if (run.Font.IsItalic)
            style |= FontStyle.Italic;
        if (run.Font.IsStrikeout)
            style |= FontStyle.Strikeout;
        if (run.Font.Underline != 0)
            style |= FontStyle.Underline;
        FontFactory factory = FontFactory.Create(run.Font.FontName, size, style);
        DrawingElement element = new DrawingElement(factory.GetFont(), Color.Black, new PointF(0f, 0f), run.Text, run.Font.IsSuperscript, run.Font.IsSubscript);
        return element.MeasureSize();
    }

    public void ResetLayout()
    {
    }

    public void ReleaseLayout()
    {
    }

    /// <summary>
    /// Starts a new image group; the image cache is kept if it exists, so images cached earlier are
    /// still flushed into the new group.
    /// </summary>
    internal void InitializeContent()
    {
        imageGroup = new DrawingGroup();
        if (imageCache == null)
            imageCache = new ImageCache();
    }

    public void AddContent(ChildLayoutItem item)
    {
        ((IDrawableContainer)imageGroup).Add(item);
    }

    /// <summary>
    /// Creates an image from the stream at the current rectangle moved by offsetX and offsetY.
    /// Without an active range the image is added straight to imageGroup; with one, imageGroup's
    /// clip path is set to that rectangle, or removed when printing.
    /// </summary>
    public void DrawStreamImage(Stream stream)
    {
        CachedImage image = CachedImage.Create(new PointF(left + offsetX, top + offsetY), new SizeF(width, height), stream);
        RectangleF clip = new RectangleF(left + offsetX, top + offsetY, width, height);
        if (activeRange == null)
        {
            ((IDrawableContainer)imageGroup).Add(image);
            return;
        }
        if (isPrinting)
            imageGroup.ClipPath = null;
        else
            imageGroup.ClipPath = new ClipPath(clip);
    }

    /// <summary>
    /// Caches the image under (worksheet index + 1) × 100000 + shape id, so worksheet 0, shape 7
    /// gives 100007 and worksheet 2, shape 15 gives 300015; FlushCachedImages draws it later.
    /// </summary>
    public CachedImage CacheImage(Stream stream, Shape shape)
    {
        CachedImage image = CachedImage.Create(new PointF(left + offsetX, top + offsetY), new SizeF(width, height), stream);
        imageCache.Add((shape.Worksheet.Index + 1) * 100000 + shape.Id, image);
        return image;
    }

    /// <summary>
    /// Wraps every cached image in its own group with the image's clip path, appends imageGroup to
    /// the output and starts an empty cache, so each cached image is emitted by one flush.
    /// InitializeContent must have run so imageGroup and imageCache exist.
    /// </summary>
    public void FlushCachedImages()
    {
        for (int i = 0; i < imageCache.Count; i++)
        {
            DrawingGroup group = new DrawingGroup();
            CachedImage image = (CachedImage)imageCache.Get(i);
            ((IDrawableContainer)group).Add(image);
            group.ClipPath = image.ClipPath;
            ((IDrawableContainer)imageGroup).Add(group);
        }
        ((IDrawableContainer)outputGroup).Add(imageGroup);
        imageCache = new ImageCache();
    }

    /// <summary>
    /// For each decoration of activeRange whose renderer exists and is not empty, clears the
    /// range's FormulaList; does nothing when there are no decorations.
    /// </summary>
    internal void ClearCellStyles()
    {
        if (activeRange.Decorations == null || activeRange.Decorations.Count <= 0)
            return;
        foreach (string key in shapeKeys)
        {
            RenderBase renderer = (RenderBase)activeRange.Decorations[key];
            if (renderer == null || renderer.IsEmpty())
                continue;
            if (activeRange.FormulaList != null)
                activeRange.FormulaList.Clear();
        }
    }

    /// <summary>
    /// Renders each decoration of activeRange into the current cell rectangle and gathers the
    /// results in highlightGroup, created on first use and later added by CommitHighlight. Image
    /// renderers are skipped when the workbook Version is 0, and FormulaList is cleared after any
    /// non-empty renderer.
    /// </summary>
    internal void ApplyCellStyles()
    {
        if (activeRange.Decorations == null || activeRange.Decorations.Count <= 0)
            return;
        RectangleF bounds = new RectangleF(left, top, width, height);
        foreach (string key in shapeKeys)
        {
            RenderBase renderer = (RenderBase)activeRange.Decorations[key];
            if (renderer == null)
                continue;
            if (renderer is ImageRenderer && measurer.Worksheet.Workbook.Version == 0)
                continue;
            DrawingGroup group = renderer.Render(bounds, scales, activeRange.Alignment);
            if (group == null)
                continue;
            if (highlightGroup == null)
                highlightGroup = new DrawingGroup();
            ((IDrawableContainer)highlightGroup).Add(group);
            if (renderer.IsEmpty())
                continue;
            if (activeRange.FormulaList != null)
                activeRange.FormulaList.Clear();
        }
    }
}
