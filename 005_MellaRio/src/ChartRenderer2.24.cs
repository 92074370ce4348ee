/*
 * Builds the drawable layer tree for a block of spreadsheet cells: background fills, gridlines,
 * cell borders, text, annotation items and pictures. A caller fills the public fields (visible row
 * and column range, bounds, scale, cellData, worksheet and the target layers) and then drives the
 * steps: ApplyStyle gathers each cell's borders into rowMap and columnMap, LayoutCells joins
 * equally filled cells into areas and draws their backgrounds into labelLayer, RenderPass draws
 * gridlines, and LayoutRows joins equal neighbouring border segments and draws them into
 * seriesLayer. Hashtables keyed by packed row and column numbers carry what one step learns to the
 * next, and drawnBorders keeps an edge from being drawn twice. Text goes through RenderContents,
 * which lays out, shrinks, aligns, rotates and clips the runs into contentLayer, while pictures
 * wait in a cache filled by CreatePicture until FlushPictures adds them to rootLayer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Its methods read and overwrite shared instance fields such as boundsLeft, boundsTop and
/// cellData, so the result of one call depends on what the previous call left there; only the brush
/// table in the owner context is guarded by a lock.
/// </summary>
internal class ChartRenderer2
{
    private RenderContext2 context; // for access to lock object and brushes by their colors
    /// <summary>
    /// Top-level layer that RenderPass, AddOverlay, AddLabelLayer, ClearSelection and FlushPictures
    /// append their layers to.
    /// </summary>
    public Layer rootLayer;
    public PlotLayout2 layout;
    /// <summary>
    /// Inclusive range of visible rows and columns; the cell loops run from first to last, and the
    /// border passes in LayoutRows go one past the last to pick up the closing edges.
    /// </summary>
    public int firstRow;
    public int firstColumn;
    public int lastRow;
    public int lastColumn;
    /// <summary>
    /// Rectangle of the area being rendered; the drawing methods read it, and LayoutCells and
    /// LayoutRows overwrite it as they walk the cells.
    /// </summary>
    public float boundsHeight;
    public float boundsWidth;
    public float boundsLeft;
    public float boundsTop;
    public int sheetIndex;
    /// <summary>
    /// When zero, RenderContents stops after adjusting the text runs and creates no text items.
    /// </summary>
    public int sheetMode;
    public float marginLeft;
    public float marginRight;
    /// <summary>
    /// Set by LayoutCells from the area's style; RenderBorder draws nothing when it is empty or,
    /// made opaque, pure white.
    /// </summary>
    public Color borderColor; // background color of the current area
    /// <summary>
    /// Makes LayoutCells and RenderLayers draw no background at all, forces the pen colour in
    /// DrawBorder to black and recolours the text runs black in RenderContents.
    /// </summary>
    public bool blackAndWhite;
    /// <summary>
    /// Always six slots once built: 0 left, 1 top, 2 right, 3 bottom, 4 and 5 the diagonals; a slot
    /// without a border holds null.
    /// </summary>
    public ArrayList lineStyles; // width, color and kind of each border line
    public FillKind2 defaultPosition; // vertical alignment of the text
    /// <summary>
    /// LayoutText replaces the value 5 with the cell's own alignment from cellData.avni() and keeps
    /// the replacement in this field.
    /// </summary>
    public FillKind2 horizontalAlignment;
    /// <summary>
    /// Text rotation in degrees; values within float.Epsilon of zero count as unrotated in
    /// LayoutText and ApplyRotation.
    /// </summary>
    public float rotationAngle;
    public Layer seriesLayer; // border and gridline items
    public spr11140 hitTester;
    public string linkText;
    public RectangleF contentRect; // bounds of the text with rotation
    /// <summary>
    /// Added to boundsLeft and boundsTop only when placing pictures.
    /// </summary>
    public float offsetX;
    public float offsetY;
    /// <summary>
    /// Created anew by each RenderContents call; LayoutText and ComputeHeight read its measured
    /// sizes and its list of lines.
    /// </summary>
    private TextLayoutEngine textEngine;
    public Worksheet2 worksheet;
    public string tooltipText;
    public Color shadowColor;
    public float lineWidth;
    public bool isHidden;
    public bool isHeader;
    public bool needsRedraw; // the text item has to be created again
    public string cachedText;
    public Layer textLayer; // text items with the transform applied
    /// <summary>
    /// Replaced by every EnsureCache call; AddToLayer, RenderToStream and FlushPictures need it to
    /// exist.
    /// </summary>
    public Layer pictureLayer;
    public CellData cellData; // cell style
    /// <summary>
    /// NamedEntry2 runs of the cell text; RenderContents may reorder them and change their colours
    /// in place.
    /// </summary>
    public ArrayList textRuns;
    public double[] scale; // horizontal and vertical zoom
    /// <summary>
    /// Receives the text items and is attached to rootLayer by AddLabelLayer.
    /// </summary>
    public Layer contentLayer;
    /// <summary>
    /// Receives the background fills and is attached to rootLayer by AddOverlay.
    /// </summary>
    public Layer labelLayer;
    /// <summary>
    /// Built lazily by UpdateHighlights and attached to rootLayer by ClearSelection only when it
    /// exists.
    /// </summary>
    public Layer selectionLayer;
    public float zoomFactor; // text shrink scale
    /// <summary>
    /// While printing, each clip region these methods set is null instead of the cell bounds.
    /// </summary>
    public bool isPrinting;
    /// <summary>
    /// Pictures waiting for FlushPictures, keyed in CreatePicture; null until EnsureCache runs.
    /// </summary>
    private FontOptions pictureCache;
    /// <summary>
    /// Keys looked up in cellData.avlo by UpdateLabels and UpdateHighlights, in this order.
    /// </summary>
    private static string[] annotationKeys = new string[] { RecordTableEnumerator.b("妟妟妝姣姛姝姟姡姣姥姩姮姄姭姳姻", 18), RecordTableEnumerator.b("妟妟妝姣姛姝姟姡姣姥姩姮姄姭姳姻", 18), RecordTableEnumerator.b("妟妟妝姣姛姝姟姡姣姥姩姮姄姭姳姻", 18) };
    public Hashtable cellStyles = new Hashtable(); //<index, style>
    public Hashtable columnMap = new Hashtable(); // <index, horizontal border>
    public Hashtable rowMap = new Hashtable(); // <index, vertical border>
    /// <summary>
    /// Keys are (row &lt;&lt; 11) + (column &lt;&lt; 1) + 1 for the vertical edge left of a cell
    /// and (row &lt;&lt; 11) + (column &lt;&lt; 1) for the horizontal edge above it; row 3, column
    /// 5 gives 6155 and 6154.
    /// </summary>
    public Hashtable drawnBorders = new Hashtable(); // keys of borders drawn during this update
    /// <summary>
    /// Edge keys in the same layout as drawnBorders; ApplyStyle writes 1 for a border-free edge of
    /// a filled cell and 0 once a border turns up on it, and RenderCells reads these entries to
    /// mark edges as drawn.
    /// </summary>
    private Hashtable borderFlags = new Hashtable();

    public ChartRenderer2(RenderContext2 owner)
    {
        context = owner;
    }

    /// <summary>
    /// Runs after each RenderContents through Refresh, so the next cell starts without link text
    /// and at full text scale.
    /// </summary>
    private void ResetState()
    {
        linkText = null;
        zoomFactor = 1f;
    }

    public void Refresh()
    {
        // The order matters: ResetState sets zoomFactor back to 1, and ApplyRotation inside
        // RenderContents still reads the value LayoutText computed.
        RenderContents();

        ResetState();
    }

    // draws gridlines of the cells that have no own border
    internal void RenderCells(float left, float top)
    {
        // The arguments become the origin of the walk; x moves by each column width and y by each
        // row height.
        boundsTop = top;
        boundsLeft = left;
        int key = 0;
        int index;
        bool hasBorder;
        // Two pen styles in the [width, colour, kind] form DrawBorder expects: the outer edge of
        // the visible block gets width 1 with kind 5, inner gridlines width 0.6 with kind 3, both
        // times the horizontal zoom, so 1.5 and 0.9 at scale 1.5.
        ArrayList edgeStyle = new ArrayList();
        ArrayList gridStyle = new ArrayList();
        edgeStyle.Add(1f * (float)scale[0]);
        gridStyle.Add(0.6f * (float)scale[0]);
        edgeStyle.Add(Color.Black);
        gridStyle.Add(Color.Black);
        edgeStyle.Add((BorderKind2)5);
        gridStyle.Add((BorderKind2)3);
        float x = left;
        float y = top;

        // Edges flagged by ApplyStyle are marked as drawn before the walk, so the gridline tests
        // below and the edge checks inside DrawBorder treat them as taken.
        foreach (DictionaryEntry entry in borderFlags)
        {
            if (entry.Value.ToString() == RecordTableEnumerator.b("", 15) && !drawnBorders.Contains((int)entry.Key))
                drawnBorders[(int)entry.Key] = 1;
        }

        for (int row = firstRow; row <= lastRow; row++)
        {
            // Zero-height rows are hidden and skipped; y needs no step for them.
            float height = (float)scale[1] * (float)worksheet.agpw(row);
            if (height == 0f)
                continue;
            x = left;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // Column widths are multiplied by 72 and the horizontal zoom; zero-width columns
                // are skipped without moving x.
                float width = (float)scale[0] * (float)worksheet.agqb(column) * 72f;
                if (width == 0f)
                    continue;

                //left border
                key = (row << 11) + (column << 1) + 1;
                index = (row << 10) + column;
                hasBorder = rowMap.ContainsKey(index) && (int)(BorderKind2)((ArrayList)rowMap[index])[2] != 0;
                if (!hasBorder)
                {
                    // The outer edge of the visible block takes the heavier edge style without the
                    // drawnBorders test here; inner edges are skipped once a neighbour drew them.
                    if (column == firstColumn)
                        DrawBorder(seriesLayer, 0, edgeStyle, row, column, x, y, width, height);
                    else if (!drawnBorders.Contains(key))
                        DrawBorder(seriesLayer, 0, gridStyle, row, column, x, y, width, height);
                }

                //top border
                key = (row << 11) + (column << 1);
                index = (row << 10) + column;
                hasBorder = columnMap.ContainsKey(index) && (int)(BorderKind2)((ArrayList)columnMap[index])[2] != 0;
                if (!hasBorder)
                {
                    if (row == firstRow)
                        DrawBorder(seriesLayer, 1, edgeStyle, row, column, x, y, width, height);
                    else if (!drawnBorders.Contains(key))
                        DrawBorder(seriesLayer, 1, gridStyle, row, column, x, y, width, height);
                }

                //right border
                key = (row << 11) + ((column + 1) << 1) + 1;
                index = (row << 10) + column + 1;
                hasBorder = rowMap.ContainsKey(index) && (int)(BorderKind2)((ArrayList)rowMap[index])[2] != 0;
                if (!hasBorder)
                {
                    if (column == lastColumn)
                        DrawBorder(seriesLayer, 2, edgeStyle, row, column, x, y, width, height);
                    else if (!drawnBorders.Contains(key))
                        DrawBorder(seriesLayer, 2, gridStyle, row, column, x, y, width, height);
                }

                //bottom border
                key = ((row + 1) << 11) + (column << 1);
                index = ((row + 1) << 10) + column;
                hasBorder = columnMap.ContainsKey(index) && (int)(BorderKind2)((ArrayList)columnMap[index])[2] != 0;
                if (!hasBorder)
                {
                    if (row == lastRow)
                        DrawBorder(seriesLayer, 3, edgeStyle, row, column, x, y, width, height);
                    else if (!drawnBorders.Contains(key))
                        DrawBorder(seriesLayer, 3, gridStyle, row, column, x, y, width, height);
                }

                x += width;
            }
            y += height;
        }
    }

    // draws gradient background
    internal void RenderFrame(RectangleF pictoBounds)
    {
        // Both gradient colours are made fully opaque; when aozy.gyy() holds, the second colour
        // becomes white.
        Color color1 = Color.FromArgb(255, cellData.avnb().apaw());
        Color color2 = Color.FromArgb(255, cellData.avnb().apbc());
        if (cellData.avnb().aozy.gyy())
            color2 = Color.White;

        // spr1041.abyz turns the colours, the bounds and the style values apbf() and apcl() into
        // the list of gradient paths added below.
        ArrayList paths = spr1041.abyz(color1, color2, pictoBounds, cellData.avnb().apbf(), cellData.avnb().apcl());
        Layer item = new Layer();

        // On screen the wrapper is clipped to pictoBounds; while printing the clip is cleared.
        if (isPrinting) //if it's printing process
            item.__n454f63ac30c8322997ef025e((ClipRegion)null);
        else
            item.__n454f63ac30c8322997ef025e(new ClipRegion(pictoBounds));

        // The wrapper also receives a path built from pictoBounds before the gradient paths are
        // added to it.
        item.__n454f63ac30c8322997ef025e(PathContainer.__n1253e9373e781b7500266caa(pictoBounds));
        foreach (PathContainer path in paths)
        {
            ((ElementCollection)item).__n454f63ac30c8322997ef025e((Drawable)path);
        }

        ((ElementCollection)labelLayer).__n454f63ac30c8322997ef025e((Drawable)item);
    }

    /// <summary>
    /// Returns one brush per ARGB value from the owner's shared table, locked so renderers using
    /// the same context reuse it; opaque red is stored under ToArgb() -65536 and every later
    /// request for that colour gets the same object.
    /// </summary>
    private BrushBase GetBrush(Color colorSet)
    {
        lock (context.yyz)
        {
            BrushBase returnBrush = (BrushBase)context.yyz[colorSet.ToArgb()];
            if (returnBrush == null)
            {
                returnBrush = new spr13387(ColorFormatter.__ne7f6c011776e8db7cd330b54(colorSet));
                context.yyz[colorSet.ToArgb()] = returnBrush;
            }
            return returnBrush;
        }
    }

    // draws solid background
    internal void RenderBorder(RectangleF pictoBounds)
    {
        // Made opaque, pure white counts as no fill and draws nothing.
        Color bgColor = Color.FromArgb(255, borderColor);
        if (bgColor.R == 255 && bgColor.G == 255 && bgColor.B == 255)
            return;
        // Color.Empty made opaque would become black, so emptiness is tested on the original
        // field.
        if (borderColor.IsEmpty)
            return;

        // The rectangle uses the full area rather than pictoBounds and reaches 0.15 past its width
        // and height, so neighbouring fills overlap slightly; only the clip uses pictoBounds.
        PathContainer p = PathContainer.__n454f63ac30c8322997ef025e(new RectangleF(boundsLeft, boundsTop, boundsWidth + 0.15f, boundsHeight + 0.15f), true);
        bgColor = Color.FromArgb(255, borderColor);
        p.__n454f63ac30c8322997ef025e(GetBrush(bgColor));
        Layer item = new Layer();
        ((ElementCollection)item).__n454f63ac30c8322997ef025e((Drawable)p);

        if (isPrinting)
            item.__n454f63ac30c8322997ef025e((ClipRegion)null);
        else
            item.__n454f63ac30c8322997ef025e(new ClipRegion(pictoBounds));

        ((ElementCollection)labelLayer).__n454f63ac30c8322997ef025e((Drawable)item);
    }

    // draws hatched background
    internal void RenderBackground(RectangleF pictoBounds)
    {
        PathContainer p = PathContainer.__n454f63ac30c8322997ef025e(pictoBounds, true);
        // PageMath.abyw maps the style value apay() to a hatch style; apaw() and apbc() give the
        // two colours passed to spr427 in that order, the second turning white when aozy.gyy()
        // holds.
        HatchStyle hatchStyle = PageMath.abyw(cellData.avnb().apay());
        Color color2 = Color.FromArgb(255, cellData.avnb().apaw());
        Color color3 = Color.FromArgb(255, cellData.avnb().apbc());
        if (cellData.avnb().aozy.gyy())
            color3 = Color.White;

        spr427 hatchBrush = new spr427(hatchStyle, ColorFormatter.__ne7f6c011776e8db7cd330b54(color2), ColorFormatter.__ne7f6c011776e8db7cd330b54(color3));
        p.__n454f63ac30c8322997ef025e((BrushBase)hatchBrush);
        Layer item = new Layer();
        ((ElementCollection)item).__n454f63ac30c8322997ef025e((Drawable)p);

        if (isPrinting) //if it's printing process
            item.__n454f63ac30c8322997ef025e((ClipRegion)null);
        else
            item.__n454f63ac30c8322997ef025e(new ClipRegion(pictoBounds));

        ((ElementCollection)labelLayer).__n454f63ac30c8322997ef025e((Drawable)item);
    }

    // creates background items of the current area
    internal void RenderLayers()
    {
        if (blackAndWhite)
            return;

        // The fill rectangle is inset by 0.3 on every side, so a 50 by 20 area at (10, 5) fills
        // (10.3, 5.3) with size 49.4 by 19.4.
        RectangleF pictoBounds = new RectangleF(boundsLeft + 0.3f, boundsTop + 0.3f, boundsWidth - 0.6f, boundsHeight - 0.6f);
        // apck() selects the gradient; otherwise apay() values 0 and 1 get a solid fill and any
        // other value a hatch.
        if (cellData.avnb().apck())
            RenderFrame(pictoBounds);
        else if ((int)cellData.avnb().apay() == 0 || cellData.avnb().apay() == (Mode)1)
            RenderBorder(pictoBounds);
        else
            RenderBackground(pictoBounds);
    }

    /// <summary>
    /// Starts a new contentLayer for text items.
    /// </summary>
    internal void CreateBackgroundLayer()
    {
        contentLayer = new Layer();
    }

    /// <summary>
    /// Starts a new background layer and empties the style and border maps that ApplyStyle fills
    /// and LayoutCells, RenderCells, HasItem and LayoutRows read; without it entries from the
    /// previous block stay in the maps.
    /// </summary>
    internal void ResetCaches()
    {
        labelLayer = new Layer();
        cellStyles = new Hashtable();
        columnMap = new Hashtable();
        rowMap = new Hashtable();
    }

    /// <summary>
    /// Starts a new border layer and forgets which edges were drawn or flagged, so a new pass is
    /// not suppressed by the last one.
    /// </summary>
    internal void ResetLayers()
    {
        seriesLayer = new Layer();
        drawnBorders = new Hashtable();
        borderFlags = new Hashtable();
    }

    // draws gridlines and adds the border items
    internal void RenderPass(float X, float Y)
    {
        // Gridlines are drawn only when worksheet.agpb().whf() holds; the border layer is attached
        // either way.
        if (worksheet.agpb().whf())
        {
            RenderCells(X, Y);
        }

        ((ElementCollection)rootLayer).__n454f63ac30c8322997ef025e((Drawable)seriesLayer);
        // Clearing drawnBorders lets a later pass draw the same edges again; borderFlags stays
        // until ResetLayers.
        drawnBorders.Clear();
    }

    // joins cells with the same fill into areas and draws their backgrounds
    internal void LayoutCells(float X, float Y, PlotLayout2 graph)
    {
        if (blackAndWhite)
            return;

        float x = X;
        float y = Y;
        // covered marks cells already taken into an area; areas maps an area's top-left cell index
        // to a CellData holding its position and counts.
        Hashtable covered = new Hashtable();
        Hashtable areas = new Hashtable();

        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                int index = (row << 10) + column;
                if (!cellStyles.Contains(index))
                    continue;

                CellData style = cellStyles[index] as CellData;
                // Each candidate area starts at this cell, with counts set through avms() and
                // avmw() from the style's spans.
                CellData area = new CellData(row, column);
                area.avms(style.avnq());
                area.avmw(style.avms());

                // A merged cell becomes an area of its own and is never joined with neighbours.
                if (style.avms() > 1 || style.avnq() > 1)
                {
                    areas[index] = area;
                    covered[index] = 1;
                    continue;
                }
                // A cell swallowed by an earlier area starts nothing.
                if (covered.Contains(index))
                    continue;

                // The area grows row by row: the first row's scan counts equal neighbours to the
                // right, counting from the cell itself, and stores that as the width; each later
                // row must give a count equal to area.avms() to add a row, and the first row that
                // does not ends the area.
                int rowCount = style.avnq();
                int columnCount = style.avms();
                for (int r = row; r <= lastRow; r++)
                {
                    // Later rows count from zero because their first column has not been counted
                    // yet.
                    if (r > row)
                        columnCount = 0;

                    for (int c = column; c <= lastColumn; c++)
                    {
                        int next = (r << 10) + c;
                        // The starting cell is already counted through the style's span.
                        if (index == next)
                            continue;
                        if (r < row + style.avnq() && c < column + style.avms())
                            continue;
                        if (r > row && c > column + area.avms())
                            continue;
                        // A gap, a covered cell or a merged cell ends the scan of this row.
                        if (covered.Contains(next) || !cellStyles.Contains(next))
                            break;

                        CellData other = cellStyles[next] as CellData;
                        if (other.avms() > 1 || other.avnq() > 1)
                            break;

                        // Gradient fills must agree on both colours, both gradient values, the
                        // gradient flag and the aozy.gyy() flag; other fills only on both colours
                        // and apay().
                        bool differs;
                        if (style.avnb().apck())
                            differs = other.avnb().apaw() != style.avnb().apaw() ||
                                other.avnb().apbc() != style.avnb().apbc() ||
                                other.avnb().apbf() != style.avnb().apbf() ||
                                other.avnb().apcl() != style.avnb().apcl() ||
                                other.avnb().apck() != style.avnb().apck() ||
                                other.avnb().aozy.gyy() != style.avnb().aozy.gyy();
                        else
                            differs = other.avnb().apaw() != style.avnb().apaw() ||
                                other.avnb().apbc() != style.avnb().apbc() ||
                                other.avnb().apay() != style.avnb().apay();
                        if (differs)
                            break;

                        columnCount++;
                    }

                    // A later row with a different count closes the area without taking that row.
                    if (r == row)
                        area.avmw(columnCount);
                    else if (columnCount != area.avms())
                        break;
                    else
                        rowCount++;

                    // The accepted row's cells are marked so they start no area of their own; a
                    // rejected row leaves the loop before this.
                    for (int c = column; c < column + columnCount; c++)
                        covered[(r << 10) + c] = 1;
                }

                area.avms(rowCount);
                areas[index] = area;
            }
        }

        // Second pass: walk the grid again in drawing coordinates and draw each area from its
        // top-left cell.
        for (int row = firstRow; row <= lastRow; row++)
        {
            float rowHeight = (float)scale[1] * (float)worksheet.agpw(row);
            if (rowHeight == 0f)
                continue;

            x = X;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                float columnWidth = (float)scale[0] * (float)worksheet.agqb(column) * 72f;
                int index = (row << 10) + column;
                if (areas.Contains(index))
                {
                    CellData area = areas[index] as CellData;
                    float width = 0f;
                    float height = 0f;
                    // Heights are summed over the area's rows and widths over its first row only;
                    // zero-width columns add nothing and do not count towards the column total, so
                    // a hidden column inside the span is stepped over, and both sums stop at
                    // lastRow and lastColumn.
                    int r = area.avno();
                    for (int count = 0; count < area.avnq(); count++)
                    {
                        height += (float)scale[1] * (float)worksheet.agpw(r);
                        if (r == area.avno())
                        {
                            int c = area.avnp();
                            int counted = 0;
                            while (counted < area.avms())
                            {
                                float w = (float)worksheet.agqb(c);
                                width += (float)scale[0] * w * 72f;
                                if (w > 0f)
                                    counted++;
                                c++;
                                if (c > lastColumn)
                                    break;
                            }
                        }
                        r++;
                        if (r > lastRow)
                            break;
                    }

                    // When graph.bbnv.lnp() holds, x is mirrored inside graph.bbnx.pkf: with Left
                    // 0, Right 500, x 100 and width 50 the area starts at 500 - 100 - 50 + 1 =
                    // 351.
                    if (graph.bbnv.lnp())
                        boundsLeft = graph.bbnx.pkf.Right - (x - graph.bbnx.pkf.Left) - width + 1f;
                    else
                        boundsLeft = x;
                    boundsTop = y;
                    boundsHeight = height;
                    boundsWidth = width;
                    // RenderLayers reads cellData, borderColor and the bounds set here, so all of
                    // them are set before the call.
                    cellData = cellStyles[index] as CellData;
                    borderColor = PageMath.abyw((cellStyles[index] as CellData).avnb());
                    RenderLayers();
                }
                x += columnWidth;
            }
            y += rowHeight;
        }
    }

    /// <summary>
    /// Attaches the background layer to rootLayer.
    /// </summary>
    internal void AddOverlay()
    {
        ((ElementCollection)rootLayer).__n454f63ac30c8322997ef025e((Drawable)labelLayer);
    }

    /// <summary>
    /// Attaches the annotation layer built by UpdateHighlights to rootLayer; nothing happens when
    /// none was built.
    /// </summary>
    internal void ClearSelection()
    {
        if (selectionLayer == null)
            return;

        ((ElementCollection)rootLayer).__n454f63ac30c8322997ef025e((Drawable)selectionLayer);
    }

    /// <summary>
    /// Attaches the text layer to rootLayer.
    /// </summary>
    internal void AddLabelLayer()
    {
        ((ElementCollection)rootLayer).__n454f63ac30c8322997ef025e((Drawable)contentLayer);
    }

    //this method returns true if the cell lies at the left edge of the visible area
    private bool IsAtLeftEdge(CellData style)
    {
        // When layout.bboo is nonnegative and lies before firstColumn, the cell's column is
        // compared with layout.bbom instead of firstColumn.
        if (layout.bboo >= 0 && firstColumn > layout.bboo)
            return style.avnp() == layout.bbom;
        return style.avnp() == firstColumn;
    }

    //this method returns true if the cell reaches the right edge of the visible area
    private bool IsAtRightEdge(CellData style)
    {
        // The last column covered is avnp() + avms() - 1; a cell at column 8 spanning 3 reaches 10
        // and counts when lastColumn is 10 or less.
        return style.avnp() + style.avms() - 1 >= lastColumn;
    }

    //this method returns true if the cell lies at the top edge of the visible area
    private bool IsAtTopEdge(CellData style)
    {
        if (layout.bbom >= 0 && firstRow > layout.bbom)
            return style.avno() == layout.bbom;
        return style.avno() == firstRow;
    }

    //this method returns true if the cell reaches the bottom edge of the visible area
    private bool IsAtBottomEdge(CellData style)
    {
        // Same rule for rows: start avno() plus span avnq() minus 1.
        return style.avno() + style.avnq() - 1 >= lastRow;
    }

    /// <summary>
    /// For each side it reads the facing border and fill of the neighbouring cell; when
    /// spr2198.ashq gives under 0.5 for both pens and neither cell is filled, that side of graph
    /// gets kind 3, and a side on the edge of the visible block then gets kind 2 instead.
    /// </summary>
    private void AdjustEdgeBorders(CellData style, CellStyle graph)
    {
        int r = style.avno();
        int c = style.avnp();
        AttributeValue leftPen = null, topPen = null, rightPen = null, bottomPen = null;
        Color leftBrush = Color.Empty, rightBrush = Color.Empty, topBrush = Color.Empty, bottomBrush = Color.Empty;
        Color color = style.avnb().apaw();
        CellStyle graphic = style.avnb().apba();
        AttributeValue ownPen;

        #region for left border
        // Left neighbour: its PropertyKind3 2 side faces this cell's PropertyKind3 1 side; the
        // other three sides pair 8 with 4, 1 with 2 and 4 with 8.
        CellStyle4 cell = worksheet.agqi(r, c - 1);
        if (cell.apba() != null)
        {
            if (graph != null)
                leftPen = cell.apba().aayy((PropertyKind3)2);
            leftBrush = cell.apaw();
        }
        ownPen = graphic == null ? null : graphic.aayy((PropertyKind3)1);
        if (spr2198.ashq(ownPen) < 0.5 && spr2198.ashq(leftPen) < 0.5 && leftBrush.IsEmpty && color.IsEmpty)
            graph.aayy((PropertyKind3)1).bbas((BorderKind2)3);
        if (IsAtLeftEdge(style))
            graph.aayy((PropertyKind3)1).bbas((BorderKind2)2);
        #endregion

        #region for top border
        cell = worksheet.agqi(r - 1, c);
        if (cell.apba() != null)
        {
            if (graph != null)
                topPen = cell.apba().aayy((PropertyKind3)8);
            topBrush = cell.apaw();
        }
        ownPen = graphic == null ? null : graphic.aayy((PropertyKind3)4);
        if (spr2198.ashq(ownPen) < 0.5 && spr2198.ashq(topPen) < 0.5 && topBrush.IsEmpty && color.IsEmpty)
            graph.aayy((PropertyKind3)4).bbas((BorderKind2)3);
        if (IsAtTopEdge(style))
            graph.aayy((PropertyKind3)4).bbas((BorderKind2)2);
        #endregion

        #region for right border
        // The right neighbour sits just past the span at column avnp() + avms(), and the lower one
        // just below it at row avno() + avnq().
        cell = worksheet.agqi(r, c + style.avms());
        if (cell.apba() != null)
        {
            if (graph != null)
                rightPen = cell.apba().aayy((PropertyKind3)1);
            rightBrush = cell.apaw();
        }
        ownPen = graphic == null ? null : graphic.aayy((PropertyKind3)2);
        if (spr2198.ashq(ownPen) < 0.5 && spr2198.ashq(rightPen) < 0.5 && rightBrush.IsEmpty && color.IsEmpty)
            graph.aayy((PropertyKind3)2).bbas((BorderKind2)3);
        if (IsAtRightEdge(style))
            graph.aayy((PropertyKind3)2).bbas((BorderKind2)2);
        #endregion

        #region for bottom border
        cell = worksheet.agqi(r + style.avnq(), c);
        if (cell.apba() != null)
        {
            if (graph != null)
                bottomPen = cell.apba().aayy((PropertyKind3)4);
            bottomBrush = cell.apaw();
        }
        ownPen = graphic == null ? null : graphic.aayy((PropertyKind3)8);
        if (spr2198.ashq(ownPen) < 0.5 && spr2198.ashq(bottomPen) < 0.5 && bottomBrush.IsEmpty && color.IsEmpty)
            graph.aayy((PropertyKind3)8).bbas((BorderKind2)3);
        if (IsAtBottomEdge(style))
            graph.aayy((PropertyKind3)8).bbas((BorderKind2)2);
        #endregion
    }

    // collects the borders of the current cell and its neighbours
    internal void ApplyStyle(bool preProcessing, bool newVersion)
    {
        // Diagonals are drawn first, straight into seriesLayer at the current bounds, when either
        // diagonal part has a nonzero kind.
        if ((cellData.avlt != null && (int)cellData.avlt.bbar() != 0) ||
            (cellData.avlu != null && (int)cellData.avlu.bbar() != 0))
        {
            BuildDiagonalStyles(cellData.avnb().apba());
            DrawDiagonals(lineStyles, cellData.avno(), cellData.avnp(), boundsLeft, boundsTop, boundsWidth, boundsHeight);
        }

        int startColumn;
        // A negative avmq means the span reaches left from avnp(): a cell at column 5 spanning 3
        // starts at column 3, and the start never goes below column 0.
        if (cellData.avmq >= 0)
            startColumn = cellData.avnp();
        else
        {
            startColumn = cellData.avnp() - (cellData.avms() - 1);
            if (startColumn < 0)
                startColumn = 0;
        }

        int skippedColumns = 0;
        int skippedRows = 0;
        int index;
        bool present;

        // Zero-height rows, and zero-width columns in the first row, lengthen the loops by one
        // each, so the span still covers its count of visible rows and columns; a two-row span
        // whose first row is hidden walks three rows, and columns stop at 16383.
        for (int row = cellData.avno(); row < cellData.avno() + cellData.avnq() + skippedRows; row++)
        {
            float rowHeight = (float)(worksheet.agpy(row) * scale[1] * 72d);
            if (rowHeight == 0f)
                skippedRows++;

            for (int column = startColumn; column < startColumn + cellData.avms() + skippedColumns && column <= 16383; column++)
            {
                float columnWidth = (float)(worksheet.agqb(column) * scale[0] * 72d);
                if (row == cellData.avno() && columnWidth == 0f)
                    skippedColumns++;

                // Each visited cell starts from its own border set copied into a fresh CellStyle;
                // the upper neighbour is read only with preProcessing and the left neighbour only
                // with newVersion.
                CellStyle4 cellStyle = worksheet.agpn(row, column).tzm(false);
                CellStyle4 upStyle = null;
                CellStyle4 leftStyle = null;
                if (preProcessing)
                    upStyle = worksheet.agpn(row - 1, column).tzm(false);
                if (newVersion)
                    leftStyle = worksheet.agpn(row, column - 1).tzm(false);

                CellStyle currentCellGraph = new CellStyle(new CellStyle4(worksheet.agqe()));
                if (cellStyle != null)
                    currentCellGraph.aayy(cellStyle.apba());

                CellStyle graphic_up = null;
                CellStyle prevCellGraph = null;
                if (preProcessing)
                {
                    graphic_up = new CellStyle(new CellStyle4(worksheet.agqe()));
                    graphic_up.aayy(upStyle.apba());
                }
                if (newVersion)
                {
                    prevCellGraph = new CellStyle(new CellStyle4(worksheet.agqe()));
                    prevCellGraph.aayy(leftStyle.apba());
                }

                // The area's own borders override the copied ones on each side whose kind is
                // nonzero, copying kind and colour; this applies to single cells and to cells
                // where avnt() holds.
                if (cellData.avnb() != null && cellData.avnb().apba() != null &&
                    ((cellData.avms() == 1 && cellData.avnq() == 1) || cellData.avnt()))
                {
                    CellStyle own = cellData.avnb().apba();

                    //left border
                    if ((int)own.aayy((PropertyKind3)1).bbar() != 0)
                    {
                        currentCellGraph.aayy((PropertyKind3)1).bbas(own.aayy((PropertyKind3)1).bbar());
                        currentCellGraph.aayy((PropertyKind3)1).bbar(own.aayy((PropertyKind3)1).bbaq());
                    }
                    // With newVersion a left side still empty after the override borrows the left
                    // neighbour's right border, but only when this cell has a bottom or right
                    // border.
                    if (newVersion && prevCellGraph != null &&
                        (int)own.aayy((PropertyKind3)1).bbar() == 0 &&
                        (int)currentCellGraph.aayy((PropertyKind3)1).bbar() == 0 &&
                        ((int)currentCellGraph.aayy((PropertyKind3)8).bbar() != 0 || (int)currentCellGraph.aayy((PropertyKind3)2).bbar() != 0))
                    {
                        currentCellGraph.aayy((PropertyKind3)1).bbas(prevCellGraph.aayy((PropertyKind3)2).bbar());
                        currentCellGraph.aayy((PropertyKind3)1).bbar(prevCellGraph.aayy((PropertyKind3)2).bbaq());
                    }

                    //top border
                    if ((int)own.aayy((PropertyKind3)4).bbar() != 0)
                    {
                        currentCellGraph.aayy((PropertyKind3)4).bbas(own.aayy((PropertyKind3)4).bbar());
                        currentCellGraph.aayy((PropertyKind3)4).bbar(own.aayy((PropertyKind3)4).bbaq());
                    }
                    // With preProcessing the top side borrows the upper neighbour's bottom border
                    // under the same condition.
                    if (preProcessing && graphic_up != null &&
                        (int)own.aayy((PropertyKind3)4).bbar() == 0 &&
                        (int)currentCellGraph.aayy((PropertyKind3)4).bbar() == 0 &&
                        ((int)currentCellGraph.aayy((PropertyKind3)8).bbar() != 0 || (int)currentCellGraph.aayy((PropertyKind3)2).bbar() != 0))
                    {
                        currentCellGraph.aayy((PropertyKind3)4).bbas(graphic_up.aayy((PropertyKind3)8).bbar());
                        currentCellGraph.aayy((PropertyKind3)4).bbar(graphic_up.aayy((PropertyKind3)8).bbaq());
                    }

                    //right border
                    if ((int)own.aayy((PropertyKind3)2).bbar() != 0)
                    {
                        currentCellGraph.aayy((PropertyKind3)2).bbas(own.aayy((PropertyKind3)2).bbar());
                        currentCellGraph.aayy((PropertyKind3)2).bbar(own.aayy((PropertyKind3)2).bbaq());
                    }

                    //bottom border
                    if ((int)own.aayy((PropertyKind3)8).bbar() != 0)
                    {
                        currentCellGraph.aayy((PropertyKind3)8).bbas(own.aayy((PropertyKind3)8).bbar());
                        currentCellGraph.aayy((PropertyKind3)8).bbar(own.aayy((PropertyKind3)8).bbaq());
                    }
                }

                //inner vertical borders of a merged area are not drawn
                if (cellData.avms() > 1)
                {
                    // Edges inside the span are marked as drawn so no gridline appears there, and
                    // their kind is set to 0 so no border is stored for them.
                    if (column != startColumn)
                    {
                        index = (row << 11) + (column << 1) + 1;
                        if (!drawnBorders.Contains(index))
                            drawnBorders[index] = 1;
                        currentCellGraph.aayy((PropertyKind3)1).bbas((BorderKind2)0);
                    }
                    // The last column of the span includes the zero-width columns counted in
                    // skippedColumns.
                    if (column != startColumn + cellData.avms() - 1 + skippedColumns)
                    {
                        index = (row << 11) + ((column + 1) << 1) + 1;
                        if (!drawnBorders.Contains(index))
                            drawnBorders[index] = 1;
                        currentCellGraph.aayy((PropertyKind3)2).bbas((BorderKind2)0);
                    }
                    // In a wide span the top side also borrows the upper neighbour's bottom border
                    // when neither the area nor this cell has one, with no further condition.
                    if (cellData.avnb() != null && cellData.avnb().apba() != null &&
                        preProcessing && graphic_up != null &&
                        (int)cellData.avnb().apba().aayy((PropertyKind3)4).bbar() == 0 &&
                        (int)currentCellGraph.aayy((PropertyKind3)4).bbar() == 0)
                    {
                        currentCellGraph.aayy((PropertyKind3)4).bbas(graphic_up.aayy((PropertyKind3)8).bbar());
                        currentCellGraph.aayy((PropertyKind3)4).bbar(graphic_up.aayy((PropertyKind3)8).bbaq());
                    }
                }

                //inner horizontal borders of a merged area are not drawn
                if (cellData.avnq() > 1)
                {
                    // Inner horizontal edges of a taller span are handled the same way, with
                    // skippedRows widening the last row.
                    if (row != cellData.avno())
                    {
                        index = (row << 11) + (column << 1);
                        if (!drawnBorders.Contains(index))
                            drawnBorders[index] = 1;
                        currentCellGraph.aayy((PropertyKind3)4).bbas((BorderKind2)0);
                    }
                    if (row != cellData.avno() + cellData.avnq() - 1 + skippedRows)
                    {
                        index = ((row + 1) << 11) + (column << 1);
                        if (!drawnBorders.Contains(index))
                            drawnBorders[index] = 1;
                        currentCellGraph.aayy((PropertyKind3)8).bbas((BorderKind2)0);
                    }
                }

                //filled cells hide gridlines where they have no border
                if (cellData.avnb() != null && cellData.avnb().apaw() != Color.Empty)
                {
                    // Each edge of a filled cell is flagged 1 when it has no border and set back
                    // to 0 when a border shows up on it later; unfilled cells leave the flags
                    // alone.
                    index = (row << 11) + (column << 1);
                    present = borderFlags.Contains(index);
                    if (!present && (int)currentCellGraph.aayy((PropertyKind3)4).bbar() == 0)
                        borderFlags[index] = 1;
                    else if (present && (int)currentCellGraph.aayy((PropertyKind3)4).bbar() != 0)
                        borderFlags[index] = 0;

                    index = (row << 11) + (column << 1) + 1;
                    present = borderFlags.Contains(index);
                    if (!present && (int)currentCellGraph.aayy((PropertyKind3)1).bbar() == 0)
                        borderFlags[index] = 1;
                    else if (present && (int)currentCellGraph.aayy((PropertyKind3)1).bbar() != 0)
                        borderFlags[index] = 0;

                    index = ((row + 1) << 11) + (column << 1);
                    present = borderFlags.Contains(index);
                    if (!present && (int)currentCellGraph.aayy((PropertyKind3)8).bbar() == 0)
                        borderFlags[index] = 1;
                    else if (present && (int)currentCellGraph.aayy((PropertyKind3)8).bbar() != 0)
                        borderFlags[index] = 0;

                    index = (row << 11) + ((column + 1) << 1) + 1;
                    present = borderFlags.Contains(index);
                    if (!present && (int)currentCellGraph.aayy((PropertyKind3)2).bbar() == 0)
                        borderFlags[index] = 1;
                    else if (present && (int)currentCellGraph.aayy((PropertyKind3)2).bbar() != 0)
                        borderFlags[index] = 0;
                }

                // Top and left borders compete by weight through StoreItems; right and bottom
                // borders go under the next cell's index only when that slot is still empty, so a
                // neighbour's own left or top border stored first stays. For row 3, column 5 the
                // right border goes to rowMap key 3078 and the bottom border to columnMap key
                // 4101.
                ArrayList styles = BuildStyles(currentCellGraph);
                int cellIndex = (row << 10) + column;
                if (styles[1] != null)
                    StoreItems((ArrayList)styles[1], columnMap, cellIndex, currentCellGraph.aayy((PropertyKind3)4).bbar());
                if (styles[0] != null)
                    StoreItems((ArrayList)styles[0], rowMap, cellIndex, currentCellGraph.aayy((PropertyKind3)1).bbar());
                if (styles[2] != null)
                {
                    int rightIndex = (row << 10) + column + 1;
                    if (!rowMap.ContainsKey(rightIndex))
                        rowMap.Add(rightIndex, styles[2]);
                }
                if (styles[3] != null)
                {
                    int bottomIndex = ((row + 1) << 10) + column;
                    if (!columnMap.ContainsKey(bottomIndex))
                        columnMap.Add(bottomIndex, styles[3]);
                }
            }

            // Cells one row tall return after their first row, even when skippedRows lengthened
            // the loop.
            if (cellData.avnq() == 1)
                return;
        }
    }

    // keeps the border with the higher priority
    internal void StoreItems(ArrayList alist, Hashtable ht, int key, BorderKind2 brushForBorder)
    {
        // An existing entry is replaced only when the new kind weighs strictly more, so equal
        // weights keep the first; a stored kind 3 (weight 5) gives way to kind 2 (weight 11), but
        // not the other way round.
        if (ht.ContainsKey(key))
        {
            ArrayList arrList = (ArrayList)ht[key];
            BorderKind2 currBrush = (BorderKind2)arrList[2];

            if (GetBorderWeight(currBrush) < GetBorderWeight(brushForBorder))
            {
                ht.Remove(key);
                ht.Add(key, alist);
            }
            return;
        }

        ht.Add(key, alist);
    }

    // returns the priority of a border kind
    private int GetBorderWeight(BorderKind2 style)
    {
        // Kinds outside 1 to 13, including 0, weigh 0 and so lose to any kind from 1 to 13.
        switch (style)
        {
            case (BorderKind2)1:
                return 6;
            case (BorderKind2)2:
                return 11;
            case (BorderKind2)3:
                return 5;
            case (BorderKind2)4:
                return 2;
            case (BorderKind2)5:
                return 12;
            case (BorderKind2)6:
                return 13;
            case (BorderKind2)7:
                return 1;
            case (BorderKind2)8:
                return 10;
            case (BorderKind2)9:
                return 4;
            case (BorderKind2)10:
                return 9;
            case (BorderKind2)11:
                return 3;
            case (BorderKind2)12:
                return 7;
            case (BorderKind2)13:
                return 8;
        }

        return 0;
    }

    // returns true if the cell has only the given border (1 top, 2 bottom, 3 left, 4 right)
    internal bool HasItem(int r, int c, int border)
    {
        bool returnVal = false;
        bool left = false;
        bool right = false;
        bool top = false;
        bool bottom = false;
        ArrayList arrGraph;
        int index;

        // Without both maps no border is known and the answer is false.
        if (rowMap == null || columnMap == null)
            return returnVal;

        // A cell's right edge is stored under the next column's index and its bottom edge under
        // the next row's, as ApplyStyle writes them.
        index = (r << 10) + c + 1;
        if (rowMap.Contains(index))
        {
            arrGraph = rowMap[index] as ArrayList;
            if ((int)(BorderKind2)arrGraph[2] != 0)
                right = true;
        }

        index = (r << 10) + c;
        if (rowMap.Contains(index))
        {
            arrGraph = rowMap[index] as ArrayList;
            if ((int)(BorderKind2)arrGraph[2] != 0)
                left = true;
        }

        index = ((r + 1) << 10) + c;
        if (columnMap.Contains(index))
        {
            arrGraph = columnMap[index] as ArrayList;
            if ((int)(BorderKind2)arrGraph[2] != 0)
                bottom = true;
        }

        index = (r << 10) + c;
        if (columnMap.Contains(index))
        {
            arrGraph = columnMap[index] as ArrayList;
            if ((int)(BorderKind2)arrGraph[2] != 0)
                top = true;
        }

        // Only an edge set made of exactly the requested side gives true; a cell with top and left
        // borders answers false for 1 and for 3.
        if (border == 1 && top && !bottom && !left && !right)
            returnVal = true;
        if (border == 2 && !top && bottom && !left && !right)
            returnVal = true;
        if (border == 3 && !top && !bottom && left && !right)
            returnVal = true;
        if (border == 4 && !top && !bottom && !left && right)
            returnVal = true;

        return returnVal;
    }

    // joins equal neighbouring borders into runs and draws them
    internal void LayoutRows(float X, float Y, PlotLayout2 graph)
    {
        float x;
        float y;

        // Horizontal borders first: rows run to lastRow + 1 so the bottom edges of the last row
        // are included.
        if (columnMap != null)
        {
            y = Y;
            x = X;
            // joined holds indexes already absorbed into an earlier run; runs maps a run's first
            // index to its style list, which gets the run length appended as element 3.
            ArrayList joined = new ArrayList();
            Hashtable runs = new Hashtable();

            for (int row = firstRow; row <= lastRow + 1; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    int index = (row << 10) + column;
                    if (!columnMap.Contains(index))
                        continue;
                    ArrayList style = columnMap[index] as ArrayList;
                    if (joined.Contains(index) || style == null)
                        continue;

                    // The run grows to the right while the next index holds a style with the same
                    // kind, width and colour, and a start with kind 0 joins any present neighbour;
                    // equal tops at columns 2, 3 and 4 with none at 5 give one run of length 3 at
                    // column 2, and columns 3 and 4 are later skipped as joined.
                    int count = 1;
                    for (int next = column; next <= lastColumn; next++)
                    {
                        int nextIndex = (row << 10) + next;
                        // The starting index is already in count = 1; it closes the run only when
                        // it is the last column.
                        if (index == nextIndex)
                        {
                            if (next == lastColumn)
                            {
                                style.Add(count);
                                runs[index] = style;
                            }
                            continue;
                        }

                        bool differs = false;
                        if (joined.Contains(nextIndex) || !columnMap.Contains(nextIndex))
                            differs = true;
                        else
                        {
                            ArrayList other = columnMap[nextIndex] as ArrayList;
                            if (other == null)
                                differs = true;
                            else if ((int)(BorderKind2)style[2] != 0 &&
                                ((BorderKind2)style[2] != (BorderKind2)other[2] ||
                                (float)style[0] != (float)other[0] ||
                                (Color)style[1] != (Color)other[1]))
                                differs = true;
                        }

                        // The append changes the list stored in columnMap itself, so the length
                        // becomes part of that entry.
                        if (differs)
                        {
                            style.Add(count);
                            runs[index] = style;
                            break;
                        }

                        count++;
                        joined.Add(nextIndex);
                        if (next == lastColumn)
                        {
                            style.Add(count);
                            runs[index] = style;
                        }
                    }
                }
            }

            // Each run is drawn at its first cell; rows stop at 1048575.
            for (int row = firstRow; row <= lastRow + 1 && row <= 1048575; row++)
            {
                float rowHeight = (float)scale[1] * (float)worksheet.agpw(row);
                x = X;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float columnWidth = (float)scale[0] * (float)worksheet.agqb(column) * 72f;
                    int index = (row << 10) + column;
                    if (runs.Contains(index))
                    {
                        ArrayList run = runs[index] as ArrayList;
                        int span = (int)run[3];
                        // A run of one cell in a zero-width column draws nothing; skipping the x
                        // step costs nothing because that width is zero.
                        if (columnWidth == 0f && span == 1)
                            continue;

                        // The run length is the sum of its column widths, so three 60-wide columns
                        // give a 180-long line.
                        float length = 0f;
                        for (int c = column; c < column + span; c++)
                            length += (float)scale[0] * (float)worksheet.agqb(c) * 72f;

                        // Mirrored for graph.bbnv.lnp() in the same way as the areas in
                        // LayoutCells.
                        if (graph.bbnv.lnp())
                            boundsLeft = graph.bbnx.pkf.Right - (x - graph.bbnx.pkf.Left) - length + 1f;
                        else
                            boundsLeft = x;
                        boundsTop = y;
                        // Side 1 draws along the top edge at boundsTop with the summed length as
                        // its width.
                        DrawBorder(seriesLayer, 1, run, row, column, boundsLeft, boundsTop, length, length);
                    }
                    x += columnWidth;
                }
                y += rowHeight;
            }
        }

        // Vertical borders: columns run to lastColumn + 1 so the right edges of the last column
        // are included, and runs are joined downward by the same rules.
        if (rowMap != null)
        {
            y = Y;
            x = X;
            ArrayList joined = new ArrayList();
            Hashtable runs = new Hashtable();

            for (int column = firstColumn; column <= lastColumn + 1 && column <= 16383; column++)
            {
                for (int row = firstRow; row <= lastRow; row++)
                {
                    int index = (row << 10) + column;
                    if (!rowMap.Contains(index))
                        continue;
                    ArrayList style = rowMap[index] as ArrayList;
                    if (joined.Contains(index) || style == null)
                        continue;

                    int count = 1;
                    for (int next = row; next <= lastRow; next++)
                    {
                        int nextIndex = (next << 10) + column;
                        if (index == nextIndex)
                        {
                            if (next == lastRow)
                            {
                                style.Add(count);
                                runs[index] = style;
                            }
                            continue;
                        }

                        bool differs = false;
                        if (joined.Contains(nextIndex) || !rowMap.Contains(nextIndex))
                            differs = true;
                        else
                        {
                            ArrayList other = rowMap[nextIndex] as ArrayList;
                            if (other == null)
                                differs = true;
                            else if ((int)(BorderKind2)style[2] != 0 &&
                                ((BorderKind2)style[2] != (BorderKind2)other[2] ||
                                (float)style[0] != (float)other[0] ||
                                (Color)style[1] != (Color)other[1]))
                                differs = true;
                        }

                        if (differs)
                        {
                            style.Add(count);
                            runs[index] = style;
                            break;
                        }

                        count++;
                        joined.Add(nextIndex);
                        if (next == lastRow)
                        {
                            style.Add(count);
                            runs[index] = style;
                        }
                    }
                }
            }

            for (int column = firstColumn; column <= lastColumn + 1 && column <= 16383; column++)
            {
                float columnWidth = (float)scale[0] * (float)worksheet.agqb(column) * 72f;
                // Zero-width columns are skipped except the one past lastColumn, which carries the
                // closing right edges.
                if (columnWidth == 0f && column < lastColumn + 1)
                    continue;

                y = Y;
                for (int row = firstRow; row <= lastRow; row++)
                {
                    float rowHeight = (float)scale[1] * (float)worksheet.agpw(row);
                    int index = (row << 10) + column;
                    if (runs.Contains(index))
                    {
                        ArrayList run = runs[index] as ArrayList;
                        int span = (int)run[3];
                        // A run of one cell in a zero-height row draws nothing; the skipped y step
                        // is zero.
                        if (rowHeight == 0f && span == 1)
                            continue;

                        // The length is the sum of the row heights in the run.
                        float length = 0f;
                        for (int r = row; r < row + span; r++)
                            length += (float)scale[1] * (float)worksheet.agpw(r);

                        if (graph.bbnv.lnp())
                            boundsLeft = graph.bbnx.pkf.Right - (x - graph.bbnx.pkf.Left) - (float)run[0] + 1f;
                        else
                            boundsLeft = x;
                        boundsTop = y;
                        // Side 0 draws the vertical line at boundsLeft.
                        DrawBorder(seriesLayer, 0, run, row, column, boundsLeft, boundsTop, length, length);
                    }
                    y += rowHeight;
                }
                x += columnWidth;
            }
        }
    }

    /// <summary>
    /// Builds the [width, colour, kind] list for one slot of lineStyles: the base width 2 is halved
    /// for kinds 1, 3, 4, 7, 9 and 11, raised to 3 for kind 5, set to 1.334 for kind 6 and kept for
    /// the rest, then multiplied by the horizontal zoom, so kind 5 at scale 1.5 gives 4.5; the
    /// colour is made opaque.
    /// </summary>
    private void SetLineStyle(AttributeValue border, int slot)
    {
        float width = 2f;
        switch (border.bbar())
        {
            case (BorderKind2)1:
            case (BorderKind2)3:
            case (BorderKind2)4:
            case (BorderKind2)7:
            case (BorderKind2)9:
            case (BorderKind2)11:
                width *= 0.5f;
                break;
            case (BorderKind2)5:
                width *= 1.5f;
                break;
            case (BorderKind2)6:
                width *= 0.667f;
                break;
        }

        ArrayList style = new ArrayList(4);
        style.Add((float)(width * scale[0]));
        style.Add(Color.FromArgb(255, border.bbaq()));
        style.Add(border.bbar());
        lineStyles[slot] = style;
    }

    // returns the left, top, right and bottom line styles
    private ArrayList BuildStyles(CellStyle graph)
    {
        // Creates a fresh six-slot lineStyles, so a list returned earlier is left unchanged;
        // PropertyKind3 4 fills slot 1, 8 slot 3, 1 slot 0 and 2 slot 2, and a side with kind 0
        // stays null.
        lineStyles = new ArrayList(6);
        for (int i = 0; i < 6; i++)
            lineStyles.Add(null);

        if ((int)graph.aayy((PropertyKind3)4).bbar() != 0)
            SetLineStyle(graph.aayy((PropertyKind3)4), 1);
        if ((int)graph.aayy((PropertyKind3)8).bbar() != 0)
            SetLineStyle(graph.aayy((PropertyKind3)8), 3);
        if ((int)graph.aayy((PropertyKind3)1).bbar() != 0)
            SetLineStyle(graph.aayy((PropertyKind3)1), 0);
        if ((int)graph.aayy((PropertyKind3)2).bbar() != 0)
            SetLineStyle(graph.aayy((PropertyKind3)2), 2);

        return lineStyles;
    }

    // returns the diagonal line styles
    private ArrayList BuildDiagonalStyles(CellStyle graph)
    {
        // Only slots 4 and 5 are filled, from PropertyKind3 32 and 16; DrawDiagonals passes each
        // slot number as the side, and DrawBorder returns at once for the null slots 0 to 3.
        lineStyles = new ArrayList(6);
        for (int i = 0; i < 6; i++)
            lineStyles.Add(null);

        if ((int)graph.aayy((PropertyKind3)32).bbar() != 0)
            SetLineStyle(graph.aayy((PropertyKind3)32), 4);
        if ((int)graph.aayy((PropertyKind3)16).bbar() != 0)
            SetLineStyle(graph.aayy((PropertyKind3)16), 5);

        return lineStyles;
    }

    // draws one side of a cell (0 left, 1 top, 2 right, 3 bottom, 4 and 5 diagonals)
    private void DrawBorder(Layer target, int side, ArrayList style, int row, int column, float x, float y, float width, float height)
    {
        // An unset slot draws nothing.
        if (style == null)
            return;

        Color color = (Color)style[1];
        float penWidth = (float)style[0];
        if (blackAndWhite)
            color = Color.Black;

        // Dash patterns are in multiples of the pen width: a dash is 5 widths, a dot and a gap 2
        // each.
        spr5286 pen = new spr5286(color, penWidth);
        pen.__n8527a891e224136950ff32ca(1f);
        float dash = penWidth * 5f;
        float dot = penWidth * 2f;
        float gap = penWidth * 2f;
        bool useCaps = true;
        // The kinds that set line caps do so only when layout.bbnv.lop().wha() is at least 100 or
        // a part of that chain is null.
        if (layout != null && layout.bbnv != null && layout.bbnv.lop() != null && layout.bbnv.lop().wha() < 100)
            useCaps = false;

        switch ((BorderKind2)style[2])
        {
            case (BorderKind2)1:
            case (BorderKind2)2:
            case (BorderKind2)5:
                pen.__n8527a891e224136950ff32ca(DashStyle.Solid);
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                break;
            case (BorderKind2)3:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap });
                // The dash offset is x modulo the pattern length, so segments drawn at different x
                // keep one pattern; with width 1 and x 20 the offset is 20 % 7 = 6.
                pen.__n4523540f1504cd17100c4835(x % (dash + gap));
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case (BorderKind2)4:
                pen.__n8527a891e224136950ff32ca(DashStyle.Solid);
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dot, gap });
                pen.__n4523540f1504cd17100c4835(x % (dash + gap));
                break;
            case (BorderKind2)6:
                pen.__n8527a891e224136950ff32ca(DashStyle.Solid);
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                break;
            case (BorderKind2)7:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dot, gap });
                pen.__n4523540f1504cd17100c4835(x % (dot + gap));
                break;
            case (BorderKind2)8:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap });
                pen.__n4523540f1504cd17100c4835(x % (dash + gap));
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case (BorderKind2)9:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap, dot, gap });
                break;
            case (BorderKind2)10:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap, dot, gap });
                pen.__n4523540f1504cd17100c4835(x % (dash + gap + dot + gap));
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case (BorderKind2)11:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap, dot, gap, dot, gap });
                pen.__n4523540f1504cd17100c4835(x % (dash + gap + dot + gap + dot + gap));
                break;
            case (BorderKind2)12:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap, dot, gap, dot, gap });
                pen.__n4523540f1504cd17100c4835(x % (dash + gap + dot + gap + dot + gap));
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
            case (BorderKind2)13:
                pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
                pen.__ne629fa6598d732768f7c726b(new float[] { dash, gap, dot, gap });
                pen.__n4523540f1504cd17100c4835(x % (dash + gap + dot + gap));
                if (useCaps)
                    pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
                break;
        }

        float spacing = penWidth;
        int key;

        // Every kind except 6 draws at most a single line.
        if ((BorderKind2)style[2] != (BorderKind2)6)
        {
            spr6404 line = null;
            switch (side)
            {
                // Sides 0 to 3 draw only an edge not yet in drawnBorders and record it; vertical
                // sides are also drawn again when worksheet.agoz().lnp() holds, and edge
                // coordinates are rounded to three decimals.
                case 0:
                    key = (row << 11) + (column << 1) + 1;
                    if (!drawnBorders.Contains(key) || worksheet.agoz().lnp())
                    {
                        drawnBorders[key] = 1;
                        line = new spr6404(new PointF((float)Math.Round((double)x, 3), y), new PointF((float)Math.Round((double)x, 3), y + height));
                    }
                    break;
                case 1:
                    key = (row << 11) + (column << 1);
                    if (!drawnBorders.Contains(key))
                    {
                        drawnBorders[key] = 1;
                        line = new spr6404(new PointF(x, (float)Math.Round((double)y, 3)), new PointF(x + width, (float)Math.Round((double)y, 3)));
                    }
                    break;
                case 2:
                    key = (row << 11) + ((column + 1) << 1) + 1;
                    if (!drawnBorders.Contains(key) || worksheet.agoz().lnp())
                    {
                        drawnBorders[key] = 1;
                        line = new spr6404(new PointF((float)Math.Round((double)(x + width), 3), y), new PointF((float)Math.Round((double)(x + width), 3), y + height));
                    }
                    break;
                case 3:
                    key = ((row + 1) << 11) + (column << 1);
                    if (!drawnBorders.Contains(key))
                    {
                        drawnBorders[key] = 1;
                        line = new spr6404(new PointF(x, (float)Math.Round((double)(y + height), 3)), new PointF(x + width, (float)Math.Round((double)(y + height), 3)));
                    }
                    break;
                // Diagonals are not recorded: side 4 runs from bottom left to top right and side 5
                // from top left to bottom right.
                case 4:
                    line = new spr6404(new PointF(x, y + height), new PointF(x + width, y));
                    break;
                case 5:
                    line = new spr6404(new PointF(x, y), new PointF(x + width, y + height));
                    break;
            }

            if (line == null)
                return;

            line.__n8722616204217eddb39e7df9 = pen;
            ((ElementCollection)target).__n454f63ac30c8322997ef025e((Drawable)line);
            return;
        }

        // double line: two lines with a white line between them
        PathContainer first = new PathContainer();
        // Kind 6 draws two parallel lines in the pen and a white line between them; the trims at
        // both ends come from spr2198.ashp and spr2198.ashq on this cell and its neighbours,
        // scaled by the zoom along the edge.
        PathContainer second = new PathContainer();
        PathContainer center = new PathContainer();
        float start1, end1, start2, end2, start3, end3;
        int lastCellRow;
        int lastCellColumn;

        switch (side)
        {
            case 0:
                // Left and top edges place their outer lines half a pen width either side of the
                // edge.
                key = (row << 11) + (column << 1) + 1;
                if (drawnBorders.Contains(key))
                    break;
                drawnBorders[key] = 1;
                start1 = spr2198.ashp(worksheet, row, column, row, column - 1, (PropertyKind3)4) * (float)scale[1];
                end1 = spr2198.ashp(worksheet, row, column, row, column - 1, (PropertyKind3)8) * (float)scale[1];
                start2 = spr2198.ashq(worksheet, row, column, row, column - 1, (PropertyKind3)4) * (float)scale[1];
                end2 = spr2198.ashq(worksheet, row, column, row, column - 1, (PropertyKind3)8) * (float)scale[1];
                start3 = spr2198.ashp(worksheet, row, column, row, column - 1, (PropertyKind3)4, row - 1, column, (PropertyKind3)1) * (float)scale[1];
                end3 = spr2198.ashp(worksheet, row, column, row, column - 1, (PropertyKind3)8, row + cellData.avnq(), column, (PropertyKind3)1) * (float)scale[1];
                first = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x - spacing / 2f, y + start2), new PointF(x - spacing / 2f, y + height - end2));
                second = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + spacing / 2f, y + start1), new PointF(x + spacing / 2f, y + height - end1));
                center = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x, y + start3), new PointF(x, y + height - end3));
                break;
            case 1:
                key = (row << 11) + (column << 1);
                if (drawnBorders.Contains(key))
                    break;
                drawnBorders[key] = 1;
                start1 = spr2198.ashp(worksheet, row, column, row - 1, column, (PropertyKind3)1) * (float)scale[0];
                end1 = spr2198.ashp(worksheet, row, column, row - 1, column, (PropertyKind3)2) * (float)scale[0];
                start2 = spr2198.ashq(worksheet, row, column, row - 1, column, (PropertyKind3)1) * (float)scale[0];
                end2 = spr2198.ashq(worksheet, row, column, row - 1, column, (PropertyKind3)2) * (float)scale[0];
                start3 = spr2198.ashp(worksheet, row, column, row - 1, column, (PropertyKind3)1, row, column - 1, (PropertyKind3)4) * (float)scale[0];
                end3 = spr2198.ashp(worksheet, row, column, row - 1, column, (PropertyKind3)2, row, column + cellData.avms(), (PropertyKind3)4) * (float)scale[0];
                first = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + start1, y + spacing / 2f), new PointF(x + width - end1, y + spacing / 2f));
                second = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + start2, y - spacing / 2f), new PointF(x + width - end2, y - spacing / 2f));
                center = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + start3, y), new PointF(x + width - end3, y));
                break;
            case 2:
                key = (row << 11) + ((column + 1) << 1) + 1;
                if (drawnBorders.Contains(key))
                    break;
                drawnBorders[key] = 1;
                // Right and bottom edges are measured from the last row and column of the span and
                // place their lines a full pen width either side.
                lastCellColumn = cellData.avms() == 1 ? column : column + cellData.avms() - 1;
                lastCellRow = cellData.avnq() == 1 ? row : row + cellData.avnq() - 1;
                start1 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow, lastCellColumn + 1, (PropertyKind3)4) * (float)scale[1];
                end1 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow, lastCellColumn + 1, (PropertyKind3)8) * (float)scale[1];
                start2 = spr2198.ashq(worksheet, lastCellRow, lastCellColumn, lastCellRow, lastCellColumn + 1, (PropertyKind3)4) * (float)scale[1];
                end2 = spr2198.ashq(worksheet, lastCellRow, lastCellColumn, lastCellRow, lastCellColumn + 1, (PropertyKind3)8) * (float)scale[1];
                start3 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow, lastCellColumn + 1, (PropertyKind3)4, lastCellRow - 1, lastCellColumn, (PropertyKind3)2) * (float)scale[1];
                end3 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow, lastCellColumn + 1, (PropertyKind3)8, lastCellRow + 1, lastCellColumn, (PropertyKind3)2) * (float)scale[1];
                first = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x - spacing + width, y + start2), new PointF(x - spacing + width, y + height - end2));
                second = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + spacing + width, y + start1), new PointF(x + spacing + width, y + height - end1));
                center = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + width, y + start3), new PointF(x + width, y + height - end3));
                break;
            case 3:
                key = ((row + 1) << 11) + (column << 1);
                if (drawnBorders.Contains(key))
                    break;
                drawnBorders[key] = 1;
                lastCellColumn = cellData.avms() == 1 ? column : column + cellData.avms() - 1;
                lastCellRow = cellData.avnq() == 1 ? row : row + cellData.avnq() - 1;
                start1 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow + 1, lastCellColumn, (PropertyKind3)1) * (float)scale[0];
                end1 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow + 1, lastCellColumn, (PropertyKind3)2) * (float)scale[0];
                start2 = spr2198.ashq(worksheet, lastCellRow, lastCellColumn, lastCellRow + 1, lastCellColumn, (PropertyKind3)1) * (float)scale[0];
                end2 = spr2198.ashq(worksheet, lastCellRow, lastCellColumn, lastCellRow + 1, lastCellColumn, (PropertyKind3)2) * (float)scale[0];
                start3 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow + 1, lastCellColumn, (PropertyKind3)1, lastCellRow, lastCellColumn - 1, (PropertyKind3)8) * (float)scale[0];
                end3 = spr2198.ashp(worksheet, lastCellRow, lastCellColumn, lastCellRow + 1, lastCellColumn, (PropertyKind3)2, lastCellRow, lastCellColumn + cellData.avms(), (PropertyKind3)8) * (float)scale[0];
                first = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + start1, y + height - spacing), new PointF(x + width - end1, y + height - spacing));
                second = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + start2, y + height + spacing), new PointF(x + width - end2, y + height + spacing));
                center = PathContainer.__n454f63ac30c8322997ef025e(new PointF(x + start3, y + height), new PointF(x + width - end3, y + height));
                break;
        }

        first.__n454f63ac30c8322997ef025e(pen);
        second.__n454f63ac30c8322997ef025e(pen);
        ((ElementCollection)target).__n454f63ac30c8322997ef025e((Drawable)first);
        ((ElementCollection)target).__n454f63ac30c8322997ef025e((Drawable)second);
        // The white line, 1/1.6 of the pen width, is added last so it draws over the two outer
        // lines.
        spr5286 gapPen = new spr5286(Color.White, penWidth / 1.6f);
        gapPen.__n8527a891e224136950ff32ca(LineCap.Flat, LineCap.Flat, DashCap.Flat);
        center.__n454f63ac30c8322997ef025e(gapPen);
        ((ElementCollection)target).__n454f63ac30c8322997ef025e((Drawable)center);
    }

    private void DrawDiagonals(ArrayList styles, int row, int column, float x, float y, float width, float height)
    {
        // slot starts at -1 so the first list element is drawn as side 0; each slot index becomes
        // the side passed to DrawBorder.
        int slot = -1;
        if (styles == null)
            return;

        foreach (ArrayList style in styles)
        {
            slot++;
            DrawBorder(seriesLayer, slot, style, row, column, x, y, width, height);
        }
    }

    // computes the bounds of the text inside the cell
    private void LayoutText()
    {
        float height = 0f;
        float width = 0f;
        float left = 0f;
        float top = 0f;
        float textHeight;
        zoomFactor = 1f;

        // Unrotated text uses the engine's measured size; rotated text uses the bounding box of
        // the turned block, so at 30 degrees a 100 by 20 block gives |20 × 0.5 + 100 × 0.866| =
        // 96.6 wide and |100 × 0.5 + 20 × 0.866| = 67.3 high.
        if (Math.Abs(rotationAngle) < float.Epsilon)
        {
            height = textEngine.hyv;
            width = textEngine.hyu;
        }
        else
        {
            width = Math.Abs(textEngine.hyv * (float)Math.Sin(Math.PI * rotationAngle / 180d) + textEngine.hyu * (float)Math.Cos(Math.PI * rotationAngle / 180d));
            height = Math.Abs(textEngine.hyu * (float)Math.Sin(Math.PI * rotationAngle / 180d) + textEngine.hyv * (float)Math.Cos(Math.PI * rotationAngle / 180d));
        }

        //shrink to fit
        if (cellData.avnb().apbj() && (width > boundsWidth || height > boundsHeight))
        {
            // With apbj() set, text larger than the cell in either direction is scaled by Fit, and
            // both sizes shrink by that factor.
            zoomFactor = Fit(boundsWidth, boundsHeight, width, height);
            width *= zoomFactor;
            height *= zoomFactor;
        }

        textHeight = 0f;
        FillKind2 vertical = defaultPosition;
        // Value 0 puts the text at the bottom with 1 unit of space, 9 at the top with 1 unit,
        // anything else centres it; text taller than the cell with more than one line is placed by
        // the height of its leading lines from ComputeHeight instead of its full height.
        if (vertical == (FillKind2)0)
        {
            if (boundsHeight < height && textEngine.hyy.Count > 1)
            {
                textHeight = ComputeHeight(textHeight);
                top = boundsTop + boundsHeight - textHeight;
            }
            else
                top = boundsTop + boundsHeight - height - 1f;
        }
        else if (vertical == (FillKind2)9)
            top = boundsTop + 1f;
        else
        {
            if (boundsHeight < height && textEngine.hyy.Count > 1)
            {
                textHeight = ComputeHeight(textHeight);
                top = boundsTop + (boundsHeight - textHeight) * 0.5f + 1f;
            }
            else
                top = boundsTop + (boundsHeight - height) * 0.5f;
        }

        // Value 5 is replaced by the cell's alignment, and the field keeps the new value for later
        // calls.
        if (horizontalAlignment == (FillKind2)5)
            horizontalAlignment = cellData.avni();

        // Rotated text wider than the cell with alignment 1 or 2 is set at the left with a 1-unit
        // margin instead of centred.
        if (boundsWidth < width &&
            (horizontalAlignment == (FillKind2)1 || horizontalAlignment == (FillKind2)2) &&
            rotationAngle != 0f)
        {
            left = boundsLeft + 1f;
        }
        else
        {
            // 1 and 2 centre, 6 and 7 align left with a 1-unit margin, 8 aligns right with a
            // 1-unit margin, and any other value leaves left at 0; centring 40 in a cell 60 wide
            // at x 10 gives 20.
            switch (horizontalAlignment)
            {
                case (FillKind2)1:
                case (FillKind2)2:
                    left = boundsLeft + (boundsWidth - width) * 0.5f;
                    break;
                case (FillKind2)6:
                case (FillKind2)7:
                    left = boundsLeft + 1f;
                    break;
                case (FillKind2)8:
                    left = boundsLeft + (boundsWidth - width - 1f);
                    break;
            }
        }

        contentRect = new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Scale factor that fits the text in the cell, leaving 2 units of width but never less than 1
    /// unit; bounds 50 by 20 and text 96.6 by 67.3 give min(48 / 96.6, 20 / 67.3) = 0.297.
    /// </summary>
    private float Fit(float availableWidth, float availableHeight, float width, float height)
    {
        return Math.Min(Math.Max(availableWidth - 2f, 1f) / width, availableHeight / height);
    }

    /// <summary>
    /// Half of the space freed when length is scaled by ratio; 40 at 0.5 gives 10.
    /// </summary>
    private float CenterOffset(float ratio, float length)
    {
        return length * (1f - ratio) * 0.5f;
    }

    // sets the transform of the text items
    public void ApplyRotation()
    {
        double radians;
        // Clears the old transform, then builds a fresh zoomFactor scale, applies -rotationAngle
        // about the origin and appends an offset that puts the text at contentRect.
        textLayer.__n454f63ac30c8322997ef025e((TransformMatrix)null);

        // Negative angles offset to contentRect.Left minus Height × cos of the angle, at the top;
        // at -90 degrees the cosine is 0 and the offset is (Left, Top).
        if (rotationAngle < -float.Epsilon)
        {
            textLayer.__n454f63ac30c8322997ef025e(new TransformMatrix(zoomFactor, 0f, 0f, zoomFactor, 0f, 0f));
            textLayer.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(-rotationAngle, new PointF(0f, 0f));
            radians = rotationAngle * Math.PI / 180d;
            textLayer.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(contentRect.Left - (float)(contentRect.Height * Math.Cos(radians)), contentRect.Top, MatrixOrder.Append);
        }
        else if (rotationAngle > float.Epsilon)
        {
            // Positive angles use the right and bottom of contentRect; at 90 degrees the offset is
            // (Right, Bottom).
            textLayer.__n454f63ac30c8322997ef025e(new TransformMatrix(zoomFactor, 0f, 0f, zoomFactor, 0f, 0f));
            textLayer.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(-rotationAngle, new PointF(0f, 0f));
            radians = rotationAngle * Math.PI / 180d;
            textLayer.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(contentRect.Right - (float)(contentRect.Height * Math.Cos(radians)), contentRect.Bottom, MatrixOrder.Append);
        }
        else
        {
            // Unrotated text is only scaled and moved to (Left, Bottom) of contentRect.
            textLayer.__n454f63ac30c8322997ef025e(new TransformMatrix(zoomFactor, 0f, 0f, zoomFactor, 0f, 0f));
            textLayer.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(contentRect.Left, contentRect.Bottom, MatrixOrder.Append);
        }
    }

    internal void SetSheetName(string text)
    {
        tooltipText = text;
    }

    // computes how far the text runs into the empty cells to the left and right
    private void ComputeOverflow(float textWidth, float cellWidth, ref float leftOverflow, ref float rightOverflow)
    {
        // Text that fits leaves both overflows at 0.
        float remaining = textWidth - cellWidth;
        leftOverflow = 0f;
        rightOverflow = 0f;
        if (remaining <= 0f)
            return;

        int column = cellData.avnk().tzu();
        int row = cellData.avnk().tzn();
        float width;

        // Leftward, whole empty columns are taken until the rest of the excess fits in the next
        // one, stopping at the first cell with text or at column 0; text 100 wide in a 60 cell
        // with empty 30-wide columns to the left gives 30 + 10 = 40.
        for (int c = column - 1; c >= 0 && worksheet.agpo(row, c, false).uaf().Length == 0; c--)
        {
            width = (float)(worksheet.agqb(c) * 72d * scale[0]);
            if (remaining < width)
            {
                leftOverflow += remaining;
                break;
            }
            leftOverflow += width;
            remaining -= width;
        }

        // Rightward the budget is half the excess plus 1, 21 in the same example, taken from empty
        // cells up to worksheet.agpl(0); a 30-wide empty neighbour gives 21.
        remaining = (textWidth - cellWidth) / 2f + 1f;
        for (int c = column + 1; c <= worksheet.agpl((short)0) && worksheet.agpo(row, c, false).uaf().Length == 0; c++)
        {
            width = (float)(worksheet.agqb(c) * 72d * scale[0]);
            if (remaining < width)
            {
                rightOverflow += remaining;
                return;
            }
            rightOverflow += width;
            remaining -= width;
        }
    }

    public void RenderText(NamedEntry2 entry)
    {
        // The font size is the run size times the horizontal zoom, rounded and at least 1: 11 at
        // scale 1.25 becomes 14, and since Math.Round takes halves to even, 12.5 becomes 12.
        float size = Math.Max(1f, (float)Math.Round((double)(entry.rzp.xpw() * (float)scale[0]), 0));
        Color color = Color.FromArgb(255, entry.rzp.xpz());
        FontStyle style = FontStyle.Regular;
        // Bold, italic and strikeout come from the run's flags; any nonzero underline value sets
        // underline.
        if (entry.rzp.xpi())
            style |= FontStyle.Bold;
        if (entry.rzp.xph())
            style |= FontStyle.Italic;
        if (entry.rzp.xpl())
            style |= FontStyle.Strikeout;
        if ((int)entry.rzp.xps() != 0)
            style |= FontStyle.Underline;

        spr1040 font = spr1040.okf(entry.rzp.xpt(), size, style);
        // The text sits at the left of the bounds, raised from the bottom by font.okp().
        TextElement text = new TextElement(font.oks(), color, new PointF(boundsLeft, boundsTop + boundsHeight - font.okp()), entry.rzo, entry.rzp.xpo(), entry.rzp.xpp());
        // textLayer is replaced, so a later ApplyRotation acts on this text.
        textLayer = new Layer();
        ((ElementCollection)textLayer).__n454f63ac30c8322997ef025e((Drawable)text);
        Layer item = new Layer();
        ((ElementCollection)item).__n454f63ac30c8322997ef025e((Drawable)textLayer);
        item.__n454f63ac30c8322997ef025e(PathContainer.__n1253e9373e781b7500266caa(new RectangleF(boundsLeft, boundsTop, boundsWidth, boundsHeight)));

        // On screen the wrapper clips to the cell bounds.
        if (isPrinting)
            item.__n454f63ac30c8322997ef025e((ClipRegion)null);
        else
            item.__n454f63ac30c8322997ef025e(new ClipRegion(boundsLeft, boundsTop, boundsWidth, boundsHeight));

        ((ElementCollection)contentLayer).__n454f63ac30c8322997ef025e((Drawable)item);
    }

    public void RenderContents()
    {
        // Right-to-left runs found by spr7602.apwz are reordered first.
        bool rightToLeft = spr7602.apwz(textRuns);
        if (rightToLeft)
        {
            spr11069 reorder = new spr11069();
            reorder.yzo(textRuns);
        }

        // spr2949.plk is applied to the runs when apbz() is 3, except for left-to-right text with
        // alignment 8 and avnl() 1 or 4.
        if (rightToLeft || cellData.avni() != (FillKind2)8 ||
            (cellData.avnl() != (StepKind)1 && cellData.avnl() != (StepKind)4))
        {
            if (cellData.avnb() != null && cellData.avnb().apbz() == (FillKind2)3)
                spr2949.plk(textRuns);
        }

        // Black-and-white changes the runs' own colours, not a copy.
        if (blackAndWhite)
        {
            foreach (NamedEntry2 run in textRuns)
            {
                run.rzp.xpf(Color.Black);
            }
        }

        // With sheetMode 0 only the run changes above take effect.
        if (sheetMode == 0)
            return;

        // The engine lays the runs into a new textLayer, after which LayoutText sizes and places
        // them in contentRect.
        textEngine = new TextLayoutEngine(textRuns, cellData, sheetIndex, sheetMode, scale, rightToLeft);
        textEngine.hzb = hitTester;
        textLayer = new Layer();
        textEngine.hze(textLayer);
        LayoutText();

        // When needsRedraw is set, one spr7305 item for contentRect and cachedText is added and
        // the flag is cleared, so it is added once.
        if (needsRedraw)
        {
            spr7305 shape = new spr7305(contentRect, cachedText);
            ((ElementCollection)contentLayer).__n454f63ac30c8322997ef025e((Drawable)shape);
            needsRedraw = false;
        }

        ApplyRotation();
        Layer item = new Layer();
        ((ElementCollection)item).__n454f63ac30c8322997ef025e((Drawable)textLayer);
        float leftOverflow = 0f;
        float rightOverflow = 0f;
        // Overflow into empty neighbouring cells is measured only for alignment 1 when avnt() does
        // not hold; otherwise the clip stays at the cell.
        if (horizontalAlignment == (FillKind2)1 && !cellData.avnt())
            ComputeOverflow(contentRect.Width, boundsWidth, ref leftOverflow, ref rightOverflow);

        // The clip grows by 0.3 on each side plus the overflow: a 60 by 20 cell at (10, 5) with 40
        // to the left and 21 to the right clips to (-30.3, 4.7) sized 121.6 by 20.6.
        RectangleF clip = new RectangleF(boundsLeft - leftOverflow - 0.3f, boundsTop - 0.3f, boundsWidth + leftOverflow + rightOverflow + 0.6f, boundsHeight + 0.6f);
        item.__n454f63ac30c8322997ef025e(PathContainer.__n1253e9373e781b7500266caa(clip));

        // Rotated text gets no clip region, only the path; printing clears the clip.
        if (isPrinting)
            item.__n454f63ac30c8322997ef025e((ClipRegion)null);
        else if (rotationAngle == 0f)
            item.__n454f63ac30c8322997ef025e(new ClipRegion(clip));

        ((ElementCollection)contentLayer).__n454f63ac30c8322997ef025e((Drawable)item);
    }

    /// <summary>
    /// Builds a temporary run from text and info and measures it with the same font rules as
    /// RenderText, placed at the origin in black; nothing is added to any layer.
    /// </summary>
    public SizeF MeasureString(string text, CellInfo3 info)
    {
        NamedEntry2 entry = new NamedEntry2();
        entry.rzo = text;
        entry.rzp = info;
        float size = Math.Max(1, (int)Math.Round((double)(entry.rzp.xpw() * (float)scale[0]), 0));
        FontStyle style = FontStyle.Regular;
        if (entry.rzp.xpi())
            style |= FontStyle.Bold;
        if (entry.rzp.xph())
            style |= FontStyle.Italic;
        if (entry.rzp.xpl())
            style |= FontStyle.Strikeout;
        if ((int)entry.rzp.xps() != 0)
            style |= FontStyle.Underline;

        spr1040 font = spr1040.okf(entry.rzp.xpt(), size, style);
        TextElement element = new TextElement(font.oks(), Color.Black, new PointF(0f, 0f), entry.rzo, entry.rzp.xpo(), entry.rzp.xpp());
        return element.__n6affdae3b3c1aa6aa7689e9b();
    }

    /// <summary>
    /// Same measurement for an existing run.
    /// </summary>
    public SizeF MeasureTextRun(NamedEntry2 entry)
    {
        float size = Math.Max(1, (int)Math.Round((double)(entry.rzp.xpw() * (float)scale[0]), 0));
        FontStyle style = FontStyle.Regular;
        if (entry.rzp.xpi())
            style |= FontStyle.Bold;
        if (entry.rzp.xph())
            style |= FontStyle.Italic;
        if (entry.rzp.xpl())
            style |= FontStyle.Strikeout;
        if ((int)entry.rzp.xps() != 0)
            style |= FontStyle.Underline;

        spr1040 font = spr1040.okf(entry.rzp.xpt(), size, style);
        TextElement element = new TextElement(font.oks(), Color.Black, new PointF(0f, 0f), entry.rzo, entry.rzp.xpo(), entry.rzp.xpp());
        return element.__n6affdae3b3c1aa6aa7689e9b();
    }

    public void FlushLayers()
    {
    }

    public void ReleaseLayers()
    {
    }

    /// <summary>
    /// pictureLayer is new on every call, but pictureCache is created only once and keeps pending
    /// pictures until FlushPictures; CreatePicture and AddToLayer depend on this having run.
    /// </summary>
    internal void EnsureCache()
    {
        pictureLayer = new Layer();
        if (pictureCache == null)
            pictureCache = new FontOptions();
    }

    public void AddToLayer(Drawable item)
    {
        ((ElementCollection)pictureLayer).__n454f63ac30c8322997ef025e(item);
    }

    public void RenderToStream(Stream stream)
    {
        // The picture is placed at the bounds moved by offsetX and offsetY; without cellData it
        // goes straight into pictureLayer with no clip.
        spr906 picture = spr906.__n454f63ac30c8322997ef025e(new PointF(boundsLeft + offsetX, boundsTop + offsetY), new SizeF(boundsWidth, boundsHeight), stream);
        RectangleF bounds = new RectangleF(boundsLeft + offsetX, boundsTop + offsetY, boundsWidth, boundsHeight);
        if (cellData == null)
        {
            ((ElementCollection)pictureLayer).__n454f63ac30c8322997ef025e((Drawable)picture);
            return;
        }

        if (isPrinting)
            pictureLayer.__n454f63ac30c8322997ef025e((ClipRegion)null);
        else
            pictureLayer.__n454f63ac30c8322997ef025e(new ClipRegion(bounds));
    }

    public spr906 CreatePicture(Stream stream, Cell4 cell)
    {
        spr906 picture = spr906.__n454f63ac30c8322997ef025e(new PointF(boundsLeft + offsetX, boundsTop + offsetY), new SizeF(boundsWidth, boundsHeight), stream);
        // The cache key is (cell.ftg().lpi() + 1) × 100000 + cell.frq(), so 2 and 45 give 300045.
        pictureCache.adra((cell.ftg().lpi() + 1) * 100000 + cell.frq(), (object)picture);
        return picture;
    }

    public void FlushPictures()
    {
        // Each cached picture gets its own wrapper layer, set from a value of the picture, before
        // going into pictureLayer; then pictureLayer is attached to rootLayer and the cache starts
        // empty.
        for (int i = 0; i < pictureCache.adra(); i++)
        {
            Layer item = new Layer();
            spr906 picture = (spr906)pictureCache.adrh(i);
            ((ElementCollection)item).__n454f63ac30c8322997ef025e((Drawable)picture);
            item.__n454f63ac30c8322997ef025e(picture.__ne7f6c011776e8db7cd330b54);
            ((ElementCollection)pictureLayer).__n454f63ac30c8322997ef025e((Drawable)item);
        }

        ((ElementCollection)rootLayer).__n454f63ac30c8322997ef025e((Drawable)pictureLayer);
        pictureCache = new FontOptions();
    }

    internal void UpdateLabels()
    {
        // Cells without annotations return at once; for each key whose entry exists and answers
        // false, cellData.avnx() is cleared.
        if (cellData.avlo == null || cellData.avlo.Count <= 0)
            return;

        foreach (string key in annotationKeys)
        {
            belsarel17 entry = (belsarel17)cellData.avlo[key];
            if (entry == null || entry.__n5feceb66ffc86f38d952786c())
                continue;

            if (cellData.avnx() != null)
                cellData.avnx().Clear();
        }
    }

    internal void UpdateHighlights()
    {
        if (cellData.avlo == null || cellData.avlo.Count <= 0)
            return;

        RectangleF bounds = new RectangleF(boundsLeft, boundsTop, boundsWidth, boundsHeight);
        foreach (string key in annotationKeys)
        {
            belsarel17 entry = (belsarel17)cellData.avlo[key];
            if (entry == null)
                continue;
            // ChartPainter2 entries are skipped while worksheet.agoz().lmv().afoe() is 0.
            if ((object)entry is ChartPainter2 && (int)worksheet.agoz().lmv().afoe() == 0)
                continue;

            // Each entry builds its own item from the cell bounds, the zoom and cellData.avnj();
            // an entry that returns null adds nothing and clears nothing.
            Layer item = entry.__n5feceb66ffc86f38d952786c(bounds, scale, cellData.avnj());
            if (item == null)
                continue;

            if (selectionLayer == null)
                selectionLayer = new Layer();
            ((ElementCollection)selectionLayer).__n454f63ac30c8322997ef025e((Drawable)item);

            // As in UpdateLabels, an entry answering false clears cellData.avnx().
            if (entry.__n5feceb66ffc86f38d952786c())
                continue;

            if (cellData.avnx() != null)
                cellData.avnx().Clear();
        }
    }

    // adds line heights until the text fills most of the cell
    internal float ComputeHeight(float height)
    {
        // The given height is added to, and the line that crosses 85 percent of the cell height is
        // still counted, so 15-high lines in a 40-high cell give 45.
        foreach (spr13611 line in textEngine.hyy)
        {
            height += line.ahux;
            if (height >= boundsHeight * 0.85f)
                break;
        }
        return height;
    }
}
