/*
 * Builds drawing groups for a block of worksheet cells (fills, gridlines and borders, text,
 * images, conditional-format graphics) and appends each to rootGroup through FlushBorders or a
 * Commit method. Callers set the bounds, scaleFactors and cellMap, reset a layer with a Begin
 * method, then make per-cell calls that read currentCell and the origin and size fields. Borders
 * are recorded per cell key (row << 10) + column in horizontalEdges and verticalEdges, while
 * drawnEdges and fillEdges track single edges so that each edge is drawn once. DrawBorders then
 * joins equal neighbouring specs into runs and draws them.
 */
using System;
using System.Collections;

internal class CellPainter
{
    /// <summary>
    /// Shared context: its hashtable_7 is the brush cache that GetSolidBrush reads and fills under
    /// a lock, and its method_32() result goes to every ParagraphLayout built by DrawText.
    /// </summary>
    private SheetContext context;
    /// <summary>
    /// Parent group for the finished layers. FlushBorders and the Commit methods append
    /// borderGroup, fillGroup, contentGroup, conditionalGroup and imageGroup to it in whatever
    /// order they are called.
    /// </summary>
    public spr䟎 rootGroup;
    /// <summary>
    /// Range read by IsFirstRow and IsFirstColumn through int_5 and int_7, and by CollectBorders
    /// through int_6 and class1583_0. DrawEdge reads it too and turns off line caps when
    /// class1583_0.method_92().method_81() is below 100. FlushBorders passes it to DrawBorders.
    /// </summary>
    public ChartModel3 visibleRange;
    /// <summary>
    /// LayoutContext per cell keyed by (row &lt;&lt; 10) + column; e.g. row 3, column 5 gives 3 ×
    /// 1024 + 5 = 3077. DrawFills looks up fills here and DrawBorders uses it to end vertical runs
    /// at merged cells. This file only reads it and resets it in BeginFills.
    /// </summary>
    public Hashtable cellMap = new Hashtable();
    /// <summary>
    /// Top-edge specs per cell, keyed like cellMap: key (row &lt;&lt; 10) + column is the line
    /// above that cell and (row + 1 &lt;&lt; 10) + column the line below it. Each value is an
    /// ArrayList of [width, Color, ModifierKey style, flag 0 or 1], and DrawBorders appends a span
    /// count to it.
    /// </summary>
    public Hashtable horizontalEdges = new Hashtable();
    /// <summary>
    /// Left-edge specs per cell, with the same key and value layout as horizontalEdges; key column
    /// + 1 is the cell's right edge. A key mapped to null is a gap left by ExtendOverflow for
    /// overflowing text: CollectBorders then drops that left border, and DrawBorders neither draws
    /// it nor runs across it.
    /// </summary>
    public Hashtable verticalEdges = new Hashtable();
    /// <summary>
    /// Optional per-key LayoutContext whose method_12() borders replace the current cell's in
    /// CollectBorders, but only for sides whose bool_0 is set.
    /// </summary>
    internal Hashtable cellOverrides;
    /// <summary>
    /// Single edges already drawn, or to be left undrawn. The key is (row &lt;&lt; 11) + (column
    /// &lt;&lt; 1), plus 1 for the vertical left edge or 0 for the horizontal top edge; e.g. row 2,
    /// column 3 gives 4102 for the top edge and 4103 for the left edge. DrawEdge checks and sets it
    /// so each edge is drawn once; FlushBorders clears it.
    /// </summary>
    public Hashtable drawnEdges = new Hashtable();
    /// <summary>
    /// Inclusive bounds of the cells being painted. Every row and column loop runs from first to
    /// last, and the border loops go one past last to reach the bottom and right edges.
    /// </summary>
    public int firstRow;
    public int firstColumn;
    public int lastRow;
    public int lastColumn;
    /// <summary>
    /// Rectangle of the cell or block being painted. DrawFills and DrawBorders rewrite it for each
    /// cell, and the fill, text, image and conditional-format methods read it.
    /// </summary>
    public float cellHeight;
    public float cellWidth;
    public float originX;
    public float originY;
    public int zoomLevel;
    public int displayMode;
    public float scaleX;
    public float scaleY;
    /// <summary>
    /// Color of the current cell, set by DrawFills from CellFormatter.smethod_41 just before
    /// FillCell. FillSolid forces its alpha to 255 and paints nothing for an empty or pure white
    /// value.
    /// </summary>
    public System.Drawing.Color fillColor;
    /// <summary>
    /// When set, FillCell and DrawFills do nothing, DrawEdge draws every border black and DrawText
    /// makes every fragment black.
    /// </summary>
    public bool isPrinting;
    /// <summary>
    /// Six slots rebuilt by GetBorderSpecs and GetDiagonalSpecs: 0 left, 1 top, 2 right, 3 bottom,
    /// and 4 and 5 the two diagonals. Each slot is null or a spec from AddBorderSpec, and the slot
    /// number doubles as the side argument of DrawEdge.
    /// </summary>
    public ArrayList borderSpecs;
    public CellAlignment verticalAlignment;
    public CellAlignment horizontalAlignment;
    /// <summary>
    /// Text rotation in degrees, converted with π × angle / 180 in LayoutText and
    /// ApplyTextTransform. Any nonzero value also drops the clip region in DrawText and stops
    /// ExtendOverflow from changing borders.
    /// </summary>
    public float rotationAngle;
    /// <summary>
    /// Edges next to a filled cell, keyed like drawnEdges. The value is 1 when the edge is first
    /// seen with no border on that side and 0 once a border is found there. BuildDefaultGridlines
    /// copies the 1 entries into drawnEdges so gridlines do not cross filled areas.
    /// </summary>
    private Hashtable fillEdges = new Hashtable();
    public spr䟎 borderGroup;
    /// <summary>
    /// CellFragment items that make up the current cell's text. DrawText may merge and recolor them
    /// before building the ParagraphLayout.
    /// </summary>
    public ArrayList cellItems;
    public spr䟒 textOptions;
    public string pendingText;
    /// <summary>
    /// Text box computed by LayoutText. ApplyTextTransform uses it for the anchor point, and
    /// DrawText uses it for the clip test and as the label rectangle.
    /// </summary>
    public System.Drawing.RectangleF contentBounds;
    /// <summary>
    /// Extra displacement added to originX and originY when DrawImage and RegisterImage place an
    /// image.
    /// </summary>
    public float offsetX;
    public float offsetY;
    private ParagraphLayout paragraph;
    public Worksheet3 sheet;
    public string caption;
    public System.Drawing.Color gridColor;
    public float lineSpacing;
    public bool showBorders;
    public bool showFrame;
    /// <summary>
    /// One-shot request: the next DrawText adds a label with labelText over contentBounds and then
    /// clears the flag.
    /// </summary>
    public bool needsLabel;
    public string labelText;
    /// <summary>
    /// Index 0 scales horizontal sizes (column widths, border widths, font size) and index 1 scales
    /// vertical sizes (row heights, padding). Both must be set before any paint call.
    /// </summary>
    public double[] scaleFactors;
    /// <summary>
    /// Group holding the current cell's laid-out text. DrawText and DrawFragment replace it, and
    /// ApplyTextTransform gives it its matrix.
    /// </summary>
    public spr䟎 textGroup;
    public spr䟎 imageGroup;
    public spr䟎 contentGroup;
    /// <summary>
    /// Fills for the current pass. BeginFills creates it, FillGradient, FillSolid and FillPattern
    /// each add one subgroup per cell, and CommitFills attaches it.
    /// </summary>
    public spr䟎 fillGroup;
    /// <summary>
    /// Created on first use by DrawConditionalFormats and attached by CommitConditionalFormats only
    /// if it exists.
    /// </summary>
    public spr䟎 conditionalGroup;
    /// <summary>
    /// Shrink factor for text. It is 1 unless LayoutText shrinks the text to fit, and
    /// ApplyTextTransform applies it to both axes.
    /// </summary>
    public float zoomScale;
    /// <summary>
    /// When set, every group built here receives a null spr䞽 instead of one built from the cell
    /// rectangle.
    /// </summary>
    public bool disableClip;
    /// <summary>
    /// Images from RegisterImage that wait for CommitImages. BeginImages creates it if absent, and
    /// each commit replaces it.
    /// </summary>
    private FontEventArgs imageRegistry;
    /// <summary>
    /// LayoutContext of the cell being painted. Its method_12() is the CellFormat5 that fill,
    /// border and text decisions read.
    /// </summary>
    public LayoutContext currentCell;
    /// <summary>
    /// Conditional-format keys looked up in currentCell.hashtable_0, in the order their graphics
    /// are appended.
    /// </summary>
    private static string[] conditionalStyleKeys = new string[]
	{
		"ColorScaledStyle",
		"DataBarStyle",
		"IconSetStyle"
	};

    public CellPainter(SheetContext sheetContext)
    {
        context = sheetContext;
    }

    /// <summary>
    /// Clears the pending text and restores zoomScale to 1, so a shrink from one cell does not
    /// carry over to the next.
    /// </summary>
    private void ResetText()
    {
        pendingText = null;
        zoomScale = 1f;
    }

    /// <summary>
    /// Draws the current cell's text with DrawText first, because DrawText reads cellItems and the
    /// layout state; only then are pendingText and zoomScale cleared.
    /// </summary>
    public void Reset()
    {
        DrawText();
        ResetText();
    }

    /// <summary>
    /// Replaces verticalEdges and horizontalEdges with default gridline specs for every visible
    /// cell edge that has no explicit border, taking x and y as the new origin. Edges on the
    /// outside of the firstRow..lastRow, firstColumn..lastColumn block get a wider spec than
    /// interior ones. Edges already in drawnEdges, including those copied from fillEdges, are left
    /// out. The new tables hold only these gridline specs.
    /// </summary>
    internal void BuildDefaultGridlines(float x, float y)
    {
        originY = y;
        originX = x;
        Hashtable horizontal = new Hashtable();
        Hashtable vertical = new Hashtable();
        int edgeKey = 0;
        ArrayList outerSpec = new ArrayList();
        ArrayList innerSpec = new ArrayList();
        // Two specs in the usual [width, color, style, flag] layout. Outer edges are 1 ×
        // scaleFactors[0] wide with style Code5, inner edges 0.6 × scaleFactors[0] with Code1,
        // both black with flag 0; at scale 1.5 that gives 1.5 and 0.9. Each use is cloned, so
        // DrawBorders can append a span to one entry without touching the others.
        outerSpec.Add(1f * (float)scaleFactors[0]);
        innerSpec.Add(0.6f * (float)scaleFactors[0]);
        outerSpec.Add(System.Drawing.Color.Black);
        innerSpec.Add(System.Drawing.Color.Black);
        outerSpec.Add(ModifierKey.Code5);
        innerSpec.Add(ModifierKey.Code1);
        outerSpec.Add(0);
        innerSpec.Add(0);
        // fillEdges values are boxed ints, so the 1 entries are found through ToString. Marking
        // them drawn keeps gridlines off edges inside a filled area.
        foreach (DictionaryEntry entry in fillEdges)
        {
            if (entry.Value.ToString() == "1" && !drawnEdges.Contains((int)entry.Key))
            {
                drawnEdges[(int)entry.Key] = 1;
            }
        }
        // Rows and columns whose scaled size is 0 are hidden and get no gridline at all.
        for (int row = firstRow; row <= lastRow; row++)
        {
            float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
            if (rowHeight != 0f)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                    if (columnWidth != 0f)
                    {
                        bool isSet = false;
                        // Vertical edge key for the cell's left side; e.g. row 1, column 0 gives
                        // 2048 + 0 + 1 = 2049.
                        edgeKey = (row << 11) + (column << 1) + 1;
                        int key = (row << 10) + column;
                        // A left edge that already holds a style other than Code0 counts as a real
                        // border and gets no gridline.
                        if (verticalEdges.ContainsKey(key))
                        {
                            ArrayList spec = verticalEdges[key] as ArrayList;
                            if (spec != null && (ModifierKey)spec[2] != ModifierKey.Code0)
                            {
                                isSet = true;
                            }
                        }
                        if (!isSet)
                        {
                            // The left side of the first column is an outer edge; every other left
                            // side is an inner gridline shared with the previous cell.
                            if (column == firstColumn)
                            {
                                if (!drawnEdges.Contains(edgeKey))
                                {
                                    vertical[key] = outerSpec.Clone();
                                }
                            }
                            else if (!drawnEdges.Contains(edgeKey))
                            {
                                vertical[key] = innerSpec.Clone();
                            }
                        }
                        // Same test for the top edge, whose edge key has a side bit of 0. Only the
                        // first row's top edge is outer.
                        edgeKey = (row << 11) + (column << 1);
                        isSet = false;
                        key = (row << 10) + column;
                        if (horizontalEdges.ContainsKey(key) && (ModifierKey)(horizontalEdges[key] as ArrayList)[2] != ModifierKey.Code0)
                        {
                            isSet = true;
                        }
                        if (!isSet)
                        {
                            if (row == firstRow)
                            {
                                if (!drawnEdges.Contains(edgeKey))
                                {
                                    horizontal[key] = outerSpec.Clone();
                                }
                            }
                            else if (!drawnEdges.Contains(edgeKey))
                            {
                                horizontal[key] = innerSpec.Clone();
                            }
                        }
                        // The right edge uses column + 1 in its keys, so it is the same edge as
                        // the next cell's left edge, and both write the same inner spec to it.
                        edgeKey = (row << 11) + (column + 1 << 1) + 1;
                        isSet = false;
                        key = (row << 10) + column + 1;
                        if (verticalEdges.ContainsKey(key))
                        {
                            ArrayList spec = verticalEdges[key] as ArrayList;
                            if (spec != null && (ModifierKey)spec[2] != ModifierKey.Code0)
                            {
                                isSet = true;
                            }
                        }
                        if (!isSet)
                        {
                            if (column == lastColumn)
                            {
                                if (!drawnEdges.Contains(edgeKey))
                                {
                                    vertical[key] = outerSpec.Clone();
                                }
                            }
                            else if (!drawnEdges.Contains(edgeKey))
                            {
                                vertical[key] = innerSpec.Clone();
                            }
                        }
                        // Bottom edge at row + 1; only the last row's bottom edge is outer.
                        edgeKey = (row + 1 << 11) + (column << 1);
                        isSet = false;
                        key = (row + 1 << 10) + column;
                        if (horizontalEdges.ContainsKey(key) && (ModifierKey)(horizontalEdges[key] as ArrayList)[2] != ModifierKey.Code0)
                        {
                            isSet = true;
                        }
                        if (!isSet)
                        {
                            if (row == lastRow)
                            {
                                if (!drawnEdges.Contains(edgeKey))
                                {
                                    horizontal[key] = outerSpec.Clone();
                                }
                            }
                            else if (!drawnEdges.Contains(edgeKey))
                            {
                                horizontal[key] = innerSpec.Clone();
                            }
                        }
                    }
                }
            }
        }
        // DrawBorders, which FlushBorders calls next, reads these fields, so the swap comes after
        // all loops have finished.
        verticalEdges = vertical;
        horizontalEdges = horizontal;
    }

    /// <summary>
    /// Adds a gradient fill for the current cell. The two colors come from method_18 and method_16
    /// of currentCell.method_12(), the shapes come from GradientShapeBuilder over the origin
    /// rectangle, and the whole set is grouped under the given clip rectangle.
    /// </summary>
    internal void FillGradient(System.Drawing.RectangleF clip)
    {
        System.Drawing.Color colorOne = System.Drawing.Color.FromArgb(255, currentCell.method_12().method_18());
        System.Drawing.Color colorTwo = System.Drawing.Color.FromArgb(255, currentCell.method_12().method_16());
        // When class2360_0.method_2() is true, the second color is replaced by white; FillPattern
        // applies the same rule to its back color.
        if (currentCell.method_12().class2360_0.method_2())
        {
            colorTwo = System.Drawing.Color.White;
        }
        // The shape rectangle is 0.15 larger than the cell in each dimension, while the rectangle
        // FillCell passes in is inset by 0.3 on each side.
        ArrayList shapes = GradientShapeBuilder.BuildShapes(colorOne, colorTwo, new System.Drawing.RectangleF(originX, originY, cellWidth + 0.15f, cellHeight + 0.15f), currentCell.method_12().method_103(), currentCell.method_12().method_105());
        spr䟎 group = new spr䟎();
        if (disableClip)
        {
            group.ᜀ((spr䞽)null);
        }
        else
        {
            group.ᜀ(new spr䞽(clip));
        }
        foreach (spr䟞 shape in shapes)
        {
            ((spr䟑)group).ᜀ((spr䟛)shape);
        }
        ((spr䟑)fillGroup).ᜀ((spr䟛)group);
    }

    /// <summary>
    /// Returns one shared brush per ARGB value from context.hashtable_7, creating and storing it on
    /// the first request; e.g. two cells filled with the same red reuse the brush created for the
    /// first.
    /// </summary>
    private spr䎙 GetSolidBrush(System.Drawing.Color color)
    {
        object cache = context.hashtable_7;
        // The cache sits on the shared context, so the lookup and the insert run under one lock on
        // the table, and two threads cannot both insert the same key.
        lock (cache)
        {
            spr䎙 brush = (spr䎙)context.hashtable_7[color.ToArgb()];
            if (brush == null)
            {
                brush = new spr䎲(spr䎛.ᜀ(color));
                context.hashtable_7[color.ToArgb()] = brush;
            }
            return brush;
        }
    }

    /// <summary>
    /// Adds a solid fill rectangle for the current cell, using fillColor made opaque and a cached
    /// brush, wrapped in a group that receives the given clip rectangle.
    /// </summary>
    internal void FillSolid(System.Drawing.RectangleF clip)
    {
        spr䟞 shape = null;
        System.Drawing.Color c = System.Drawing.Color.FromArgb(255, fillColor);
        // Pure white with any alpha, or an empty color, draws nothing, which leaves the background
        // and gridlines visible; e.g. ARGB 128, 255, 255, 255 is skipped.
        if ((c.R == 255 && c.G == 255 && c.B == 255) || fillColor.IsEmpty)
        {
            return;
        }
        shape = spr䟞.ᜀ(new System.Drawing.RectangleF(originX, originY, cellWidth + 0.15f, cellHeight + 0.15f), true);
        c = System.Drawing.Color.FromArgb(255, fillColor);
        shape.ᜀ(GetSolidBrush(c));
        spr䟎 group = new spr䟎();
        ((spr䟑)group).ᜀ((spr䟛)shape);
        if (disableClip)
        {
            group.ᜀ((spr䞽)null);
        }
        else
        {
            group.ᜀ(new spr䞽(clip));
        }
        ((spr䟑)fillGroup).ᜀ((spr䟛)group);
    }

    /// <summary>
    /// Adds a hatch fill. The HatchStyle comes from CellFormatter.smethod_0 of method_10(), the
    /// fore color from method_18 and the back color from method_16, both made opaque. The shape is
    /// the clip rectangle itself.
    /// </summary>
    internal void FillPattern(System.Drawing.RectangleF clip)
    {
        spr䟞 shape = spr䟞.ᜀ(clip, true);
        System.Drawing.Drawing2D.HatchStyle hatchStyle = CellFormatter.smethod_0(currentCell.method_12().method_10());
        System.Drawing.Color foreColor = System.Drawing.Color.FromArgb(255, currentCell.method_12().method_18());
        System.Drawing.Color backColor = System.Drawing.Color.FromArgb(255, currentCell.method_12().method_16());
        if (currentCell.method_12().class2360_0.method_2())
        {
            backColor = System.Drawing.Color.White;
        }
        spr䎤 brush = new spr䎤(hatchStyle, spr䎛.ᜀ(foreColor), spr䎛.ᜀ(backColor));
        shape.ᜀ((spr䎙)brush);
        spr䟎 group = new spr䟎();
        ((spr䟑)group).ᜀ((spr䟛)shape);
        if (disableClip)
        {
            group.ᜀ((spr䞽)null);
        }
        else
        {
            group.ᜀ(new spr䞽(clip));
        }
        ((spr䟑)fillGroup).ᜀ((spr䟛)group);
    }

    /// <summary>
    /// Chooses one fill kind for currentCell, in this order: gradient when method_101() is true,
    /// hatch pattern when method_10() is neither Code0 nor Code1, otherwise solid. Nothing is
    /// filled when printing. originX, originY, cellWidth, cellHeight, currentCell and fillColor
    /// must be set first, as DrawFills does.
    /// </summary>
    internal void FillCell()
    {
        if (isPrinting)
        {
            return;
        }
        // Clip rectangle inset by 0.3 on each side; e.g. a 64 × 20 cell at (10, 5) gives (10.3,
        // 5.3, 63.4, 19.4).
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(originX + 0.3f, originY + 0.3f, cellWidth - 0.6f, cellHeight - 0.6f);
        if (currentCell.method_12().method_101())
        {
            FillGradient(rectangleF);
            return;
        }
        if (currentCell.method_12().method_10() != MenuCommand.Code0 && currentCell.method_12().method_10() != MenuCommand.Code1)
        {
            FillPattern(rectangleF);
            return;
        }
        FillSolid(rectangleF);
    }

    /// <summary>
    /// Starts a new contentGroup; DrawText and DrawFragment append to it, and CommitContent
    /// attaches it.
    /// </summary>
    internal void BeginContent()
    {
        contentGroup = new spr䟎();
    }

    /// <summary>
    /// Starts a new fill pass and empties cellMap and both edge tables. cellMap therefore has to be
    /// filled again after this and before DrawFills or border collection.
    /// </summary>
    internal void BeginFills()
    {
        fillGroup = new spr䟎();
        cellMap = new Hashtable();
        horizontalEdges = new Hashtable();
        verticalEdges = new Hashtable();
    }

    /// <summary>
    /// Starts a new border pass with an empty borderGroup, drawnEdges and fillEdges; it must come
    /// before CollectBorders runs for the first cell.
    /// </summary>
    internal void BeginBorders()
    {
        borderGroup = new spr䟎();
        drawnEdges = new Hashtable();
        fillEdges = new Hashtable();
    }

    /// <summary>
    /// Finishes the border pass. When sheet.GetComments().method_79() is true, it builds gridlines
    /// for the visible area and draws all edges into borderGroup. In either case borderGroup is
    /// appended to rootGroup.
    /// </summary>
    internal void FlushBorders(float x, float y)
    {
        if (sheet.GetComments().method_79())
        {
            BuildDefaultGridlines(x, y);
            DrawBorders(x, y, visibleRange);
        }
        ((spr䟑)rootGroup).ᜀ((spr䟛)borderGroup);
        // drawnEdges is cleared here but fillEdges is not; BeginBorders resets both.
        drawnEdges.Clear();
    }

    /// <summary>
    /// Same as the four-argument form with includeFrozen false.
    /// </summary>
    internal void DrawFills(float x, float y, ChartModel3 range)
    {
        DrawFills(x, y, range, false);
    }

    /// <summary>
    /// Paints cell fills in three steps. First it groups runs of equal single cells into
    /// rectangular blocks. Then it optionally fills the range.int_5..int_6 rows cell by cell.
    /// Finally it fills each block once over its summed size. x and y are the top-left corner of
    /// firstRow and firstColumn. Nothing happens when printing.
    /// </summary>
    internal void DrawFills(float x, float y, ChartModel3 range, bool includeFrozen)
    {
        if (isPrinting)
        {
            return;
        }
        float left = x;
        float top = y;
        Hashtable covered = new Hashtable();
        Hashtable blocks = new Hashtable();
        // Block building: from each single cell not yet covered, count matching cells to the
        // right, then add rows below while each row matches for exactly the first row's width.
        // Cells go into covered once they belong to a block.
        for (int row = firstRow; row <= lastRow; row++)
        {
            if ((float)scaleFactors[1] * (float)sheet.method_113(row) != 0f)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    int key = (row << 10) + column;
                    if (cellMap.Contains(key))
                    {
                        LayoutContext cell = cellMap[key] as LayoutContext;
                        // The block copies the span counts of its start cell; this code uses
                        // method_44 as a row count and method_50 as a column count.
                        LayoutContext block = new LayoutContext(row, column);
                        block.method_45(cell.method_44());
                        block.method_51(cell.method_50());
                        // Only cells that span at most one row and one column start a merged fill
                        // block; larger cells are kept as blocks of their own.
                        if (cell.method_50() <= 1 && cell.method_44() <= 1)
                        {
                            if (!covered.Contains(key))
                            {
                                int rowSpan = cell.method_44();
                                int columnSpan = cell.method_50();
                                bool differs = false;
                                for (int blockRow = row; blockRow <= lastRow; blockRow++)
                                {
                                    differs = false;
                                    if (blockRow > row)
                                    {
                                        // On later rows the width is counted from zero, because
                                        // the start column now has a different key and is checked
                                        // like any other cell.
                                        columnSpan = 0;
                                    }
                                    for (int blockColumn = column; blockColumn <= lastColumn; blockColumn++)
                                    {
                                        int nextKey = (blockRow << 10) + blockColumn;
                                        if (key != nextKey)
                                        {
                                            // Positions inside the start cell's own span are
                                            // skipped; for a single cell this covers only the
                                            // start itself.
                                            if (blockRow < row + cell.method_44() && blockColumn < column + cell.method_50())
                                            {
                                                continue;
                                            }
                                            // On later rows, columns past column + block width are
                                            // skipped, so the cell just after the block is still
                                            // checked, and a match there makes that row too wide
                                            // to join.
                                            if (blockRow > row && blockColumn > column + block.method_50())
                                            {
                                                continue;
                                            }
                                            if (!covered.Contains(nextKey) && cellMap.Contains(nextKey))
                                            {
                                                LayoutContext nextCell = cellMap[nextKey] as LayoutContext;
                                                if (nextCell.method_50() <= 1 && nextCell.method_44() <= 1)
                                                {
                                                    // A gradient start cell never joins with neighbours.
                                                    // Otherwise a neighbour must match in method_18,
                                                    // method_16 and method_10, be a single cell, be in
                                                    // cellMap and not be covered yet.
                                                    if (cell.method_12().method_101())
                                                    {
                                                        differs = true;
                                                    }
                                                    else if (nextCell.method_12().method_18() != cell.method_12().method_18() || nextCell.method_12().method_16() != cell.method_12().method_16() || nextCell.method_12().method_10() != cell.method_12().method_10())
                                                    {
                                                        differs = true;
                                                    }
                                                }
                                                else
                                                {
                                                    differs = true;
                                                }
                                            }
                                            else
                                            {
                                                differs = true;
                                            }
                                            if (differs)
                                            {
                                                break;
                                            }
                                            columnSpan++;
                                        }
                                    }
                                    // Worked case: rows 2–3, columns 3–5 share one red fill and
                                    // column 6 differs. Row 2 gives width 3. Row 3 counts columns
                                    // 3, 4 and 5, stops at 6 and also gives 3, so rowSpan becomes
                                    // 2. An absent row 4 gives 0, not 3, and ends the block.
                                    if (blockRow == row)
                                    {
                                        block.method_51(columnSpan);
                                    }
                                    else
                                    {
                                        if (columnSpan != block.method_50())
                                        {
                                            break;
                                        }
                                        rowSpan++;
                                    }
                                    // Marks the cells of each accepted row, so later start
                                    // positions inside the block are skipped.
                                    for (int coveredColumn = column; coveredColumn < column + columnSpan; coveredColumn++)
                                    {
                                        int coveredKey = (blockRow << 10) + coveredColumn;
                                        covered[coveredKey] = 1;
                                    }
                                }
                                block.method_45(rowSpan);
                                blocks[key] = block;
                            }
                        }
                        else
                        {
                            // Merged cells are stored unchanged with their own spans and are
                            // marked covered only at their start key.
                            blocks[key] = block;
                            covered[key] = 1;
                        }
                    }
                }
            }
        }
        // Extra pass over the range.int_5..int_6 rows and int_7..int_8 columns, run when
        // includeFrozen is set and firstRow is not int_5. Each cell is filled at its own row and
        // column size rather than as a block.
        if (includeFrozen && range.int_5 != -1 && firstRow != range.int_5)
        {
            Hashtable frozen = new Hashtable();
            for (int row = range.int_5; row <= range.int_6; row++)
            {
                // Stops at once when the range lies within firstRow..lastRow or starts at or past
                // lastRow.
                if ((range.int_5 >= firstRow && range.int_6 <= lastRow) || range.int_5 >= lastRow)
                {
                    break;
                }
                float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
                if (rowHeight != 0f)
                {
                    left = x;
                    for (int column = range.int_7; column <= range.int_8; column++)
                    {
                        float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                        int key = (row << 10) + column;
                        if (cellMap.Contains(key) || frozen.Contains(key))
                        {
                            LayoutContext cell;
                            if (cellMap.Contains(key))
                            {
                                cell = (cellMap[key] as LayoutContext);
                            }
                            else
                            {
                                cell = (frozen[key] as LayoutContext);
                            }
                            // A spanning cell is entered into frozen once, under every other key
                            // it covers, so those positions are filled with the same cell's format
                            // when the loop reaches them.
                            if (cell.method_44() > 1 && !frozen.ContainsValue(cell))
                            {
                                for (int spanRow = row + 1; spanRow < row + cell.method_44(); spanRow++)
                                {
                                    frozen.Add((spanRow << 10) + column, cell);
                                }
                            }
                            if (cell.method_50() > 1 && !frozen.ContainsValue(cell))
                            {
                                for (int spanColumn = column + 1; spanColumn < column + cell.method_50(); spanColumn++)
                                {
                                    frozen.Add((row << 10) + spanColumn, cell);
                                }
                            }
                            // When range.class1583_0.method_37() is true, x is mirrored inside
                            // range.class2434_0.rectangleF_0 as Right − (left − Left) − width + 1;
                            // e.g. Left 0, Right 500, left 100 and width 50 give 351.
                            if (range.class1583_0.method_37())
                            {
                                originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left) - columnWidth + 1f;
                            }
                            else
                            {
                                originX = left;
                            }
                            originY = top;
                            cellHeight = rowHeight;
                            cellWidth = columnWidth;
                            currentCell = cell;
                            fillColor = CellFormatter.smethod_41(cell.method_12());
                            FillCell();
                        }
                        left += columnWidth;
                    }
                    top += rowHeight;
                }
            }
        }
        // Main fill pass. It walks the visible rows and columns, moves left and top by each size,
        // and paints every block at its start key. top is not reset, so after the range pass the
        // main rows start below those rows.
        for (int row = firstRow; row <= lastRow; row++)
        {
            float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
            if (rowHeight != 0f)
            {
                left = x;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                    int key = (row << 10) + column;
                    // Zero-width columns are passed over without moving left, unless a block
                    // starts there.
                    if (columnWidth != 0f || blocks.Contains(key))
                    {
                        if (blocks.Contains(key))
                        {
                            LayoutContext block = blocks[key] as LayoutContext;
                            float blockWidth = 0f;
                            float blockHeight = 0f;
                            int blockRow = block.method_40();
                            int rowsDone = 0;
                            // Block height sums the method_44 rows from the block's start row and
                            // stops after lastRow. Hidden rows count toward the total but add no
                            // height.
                            while (rowsDone < block.method_44())
                            {
                                float height = (float)sheet.method_113(blockRow);
                                blockHeight += (float)scaleFactors[1] * height;
                                rowsDone++;
                                if (blockRow == block.method_40())
                                {
                                    int blockColumn = block.method_42();
                                    int columnsDone = 0;
                                    // Block width is summed on the first row only. Zero-width
                                    // columns add nothing and do not count, so a 3-column block
                                    // with one hidden column inside reaches over 4 columns. The
                                    // walk stops past lastColumn.
                                    while (columnsDone < block.method_50())
                                    {
                                        float width = (float)sheet.GetColumnWidthInches(blockColumn);
                                        blockWidth += (float)scaleFactors[0] * width * 72f;
                                        if (width > 0f)
                                        {
                                            columnsDone++;
                                        }
                                        blockColumn++;
                                        if (blockColumn > lastColumn)
                                        {
                                            break;
                                        }
                                    }
                                }
                                blockRow++;
                                if (blockRow > lastRow)
                                {
                                    break;
                                }
                            }
                            // Same mirroring as above, using the whole block width.
                            if (range.class1583_0.method_37())
                            {
                                originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left) - blockWidth + 1f;
                            }
                            else
                            {
                                originX = left;
                            }
                            originY = top;
                            cellHeight = blockHeight;
                            cellWidth = blockWidth;
                            // currentCell is the start cell from cellMap, not the block object, so
                            // FillCell reads the start cell's format; the block only supplies the
                            // size.
                            currentCell = (cellMap[key] as LayoutContext);
                            fillColor = CellFormatter.smethod_41((cellMap[key] as LayoutContext).method_12());
                            FillCell();
                        }
                        left += columnWidth;
                    }
                }
                top += rowHeight;
            }
        }
    }

    /// <summary>
    /// Appends the fill layer built since BeginFills to rootGroup.
    /// </summary>
    internal void CommitFills()
    {
        ((spr䟑)rootGroup).ᜀ((spr䟛)fillGroup);
    }

    /// <summary>
    /// Appends conditional-format graphics only when DrawConditionalFormats has created the group.
    /// </summary>
    internal void CommitConditionalFormats()
    {
        if (conditionalGroup != null)
        {
            ((spr䟑)rootGroup).ᜀ((spr䟛)conditionalGroup);
        }
    }

    /// <summary>
    /// Appends the text layer built since BeginContent.
    /// </summary>
    internal void CommitContent()
    {
        ((spr䟑)rootGroup).ᜀ((spr䟛)contentGroup);
    }

    /// <summary>
    /// Tells whether the cell lies on the left boundary. When visibleRange.int_7 is negative or at
    /// least firstColumn, the test is method_42() == firstColumn; otherwise method_42() is compared
    /// with visibleRange.int_5.
    /// </summary>
    private bool IsFirstColumn(LayoutContext cell)
    {
        if (visibleRange.int_7 >= 0)
        {
            if (firstColumn <= visibleRange.int_7)
            {
                if (cell.method_42() == firstColumn)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (cell.method_42() == visibleRange.int_5)
                {
                    return true;
                }
                return false;
            }
        }
        else
        {
            if (cell.method_42() == firstColumn)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True when the cell's last column, method_42() + method_50() − 1, reaches lastColumn; e.g.
    /// column 8 spanning 3 ends at 10 and counts as last when lastColumn is 10.
    /// </summary>
    private bool IsLastColumn(LayoutContext cell)
    {
        if (cell.method_42() + cell.method_50() - 1 >= lastColumn)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Row counterpart of IsFirstColumn: when visibleRange.int_5 is negative or at least firstRow,
    /// the test is method_40() == firstRow, otherwise method_40() == int_5.
    /// </summary>
    private bool IsFirstRow(LayoutContext cell)
    {
        if (visibleRange.int_5 >= 0)
        {
            if (firstRow <= visibleRange.int_5)
            {
                if (cell.method_40() == firstRow)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (cell.method_40() == visibleRange.int_5)
                {
                    return true;
                }
                return false;
            }
        }
        else
        {
            if (cell.method_40() == firstRow)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True when the cell's last row, method_40() + method_44() − 1, reaches lastRow.
    /// </summary>
    private bool IsLastRow(LayoutContext cell)
    {
        if (cell.method_40() + cell.method_44() - 1 >= lastRow)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Edits the given BordersFormat side by side. A side gets style Code3 when its own edge and
    /// the neighbour's facing edge both score below 0.5 with EdgeMath.smethod_9 and neither cell
    /// has a method_18 color. A side on the visible boundary then gets Code2, which wins because it
    /// is set last. Does nothing for null borders.
    /// </summary>
    private void ApplyOutlineBorders(LayoutContext cell, BordersFormat borders)
    {
        if (borders == null)
        {
            return;
        }
        int row = cell.method_40();
        int column = cell.method_42();
        BorderFormat leftNeighbourEdge = null;
        BorderFormat rightNeighbourEdge = null;
        BorderFormat topNeighbourEdge = null;
        BorderFormat bottomNeighbourEdge = null;
        System.Drawing.Color leftColor = System.Drawing.Color.Empty;
        System.Drawing.Color rightColor = System.Drawing.Color.Empty;
        System.Drawing.Color topColor = System.Drawing.Color.Empty;
        System.Drawing.Color bottomColor = System.Drawing.Color.Empty;
        System.Drawing.Color empty = System.Drawing.Color.Empty;
        empty = cell.method_12().method_18();
        BordersFormat ownBorders = null;
        ownBorders = cell.method_12().method_13();
        // Neighbours come from CreateStyledCell, and the facing edge is the neighbour's opposite
        // side: here the left neighbour's Code2 edge is weighed against this cell's Code1 edge.
        CellFormat5 neighbour = sheet.CreateStyledCell(row, column - 1);
        if (neighbour.method_13() != null)
        {
            leftNeighbourEdge = neighbour.method_13().method_5(PermissionFlags2.Code2);
            leftColor = neighbour.method_18();
        }
        if (EdgeMath.smethod_9((ownBorders == null) ? null : ownBorders.method_5(PermissionFlags2.Code1)) < 0.5 && EdgeMath.smethod_9(leftNeighbourEdge) < 0.5 && leftColor.IsEmpty && empty.IsEmpty)
        {
            borders.method_5(PermissionFlags2.Code1).method_7(ModifierKey.Code3);
        }
        if (IsFirstColumn(cell))
        {
            borders.method_5(PermissionFlags2.Code1).method_7(ModifierKey.Code2);
        }
        neighbour = sheet.CreateStyledCell(row - 1, column);
        if (neighbour.method_13() != null)
        {
            topNeighbourEdge = neighbour.method_13().method_5(PermissionFlags2.Code8);
            topColor = neighbour.method_18();
        }
        if (EdgeMath.smethod_9((ownBorders == null) ? null : ownBorders.method_5(PermissionFlags2.Code4)) < 0.5 && EdgeMath.smethod_9(topNeighbourEdge) < 0.5 && topColor.IsEmpty && empty.IsEmpty)
        {
            borders.method_5(PermissionFlags2.Code4).method_7(ModifierKey.Code3);
        }
        if (IsFirstRow(cell))
        {
            borders.method_5(PermissionFlags2.Code4).method_7(ModifierKey.Code2);
        }
        // The right and bottom neighbours are found past the span, at column + method_50() and row
        // + method_44(), so a merged cell is compared with the cell beyond its far edge.
        neighbour = sheet.CreateStyledCell(row, column + cell.method_50());
        if (neighbour.method_13() != null)
        {
            rightNeighbourEdge = neighbour.method_13().method_5(PermissionFlags2.Code1);
            rightColor = neighbour.method_18();
        }
        if (EdgeMath.smethod_9((ownBorders == null) ? null : ownBorders.method_5(PermissionFlags2.Code2)) < 0.5 && EdgeMath.smethod_9(rightNeighbourEdge) < 0.5 && rightColor.IsEmpty && empty.IsEmpty)
        {
            borders.method_5(PermissionFlags2.Code2).method_7(ModifierKey.Code3);
        }
        if (IsLastColumn(cell))
        {
            borders.method_5(PermissionFlags2.Code2).method_7(ModifierKey.Code2);
        }
        neighbour = sheet.CreateStyledCell(row + cell.method_44(), column);
        if (neighbour.method_13() != null)
        {
            bottomNeighbourEdge = neighbour.method_13().method_5(PermissionFlags2.Code4);
            bottomColor = neighbour.method_18();
        }
        if (EdgeMath.smethod_9((ownBorders == null) ? null : ownBorders.method_5(PermissionFlags2.Code8)) < 0.5 && EdgeMath.smethod_9(bottomNeighbourEdge) < 0.5 && bottomColor.IsEmpty && empty.IsEmpty)
        {
            borders.method_5(PermissionFlags2.Code8).method_7(ModifierKey.Code3);
        }
        if (IsLastRow(cell))
        {
            borders.method_5(PermissionFlags2.Code8).method_7(ModifierKey.Code2);
        }
    }

    /// <summary>
    /// Records currentCell's borders into the edge tables for DrawBorders, visiting every row and
    /// column it spans. Each position starts from its stored borders and takes the cell's own
    /// sides. It borrows facing edges above or to the left when checkAbove or checkLeft allow, then
    /// applies cellOverrides. Finally it clears interior edges of merged cells and notes fill
    /// edges. Diagonals are drawn at once into borderGroup. originX, originY, cellWidth and
    /// cellHeight must already describe the cell.
    /// </summary>
    internal void CollectBorders(bool checkAbove, bool checkLeft)
    {
        new spr䟡();
        // Diagonals exist when class2349_4 or class2349_5 has a style other than Code0.
        // GetDiagonalSpecs overwrites borderSpecs, which GetBorderSpecs rebuilds later in the
        // loop.
        if ((currentCell.class2349_4 != null && currentCell.class2349_4.method_6() != ModifierKey.Code0) || (currentCell.class2349_5 != null && currentCell.class2349_5.method_6() != ModifierKey.Code0))
        {
            GetDiagonalSpecs(currentCell.method_12().method_13());
            DrawDiagonals(borderSpecs, currentCell.method_40(), currentCell.method_42(), originX, originY, cellWidth, cellHeight);
        }
        int startColumn;
        // A negative int_8 puts the span to the left of method_42(); e.g. column 10 spanning 3
        // starts at 8. The start is clamped at 0.
        if (currentCell.int_8 < 0)
        {
            startColumn = currentCell.method_42() - (currentCell.method_50() - 1);
            if (startColumn < 0)
            {
                startColumn = 0;
            }
        }
        else
        {
            startColumn = currentCell.method_42();
        }
        BordersFormat borders = null;
        BordersFormat aboveBorders = null;
        BordersFormat leftBorders = null;
        int hiddenColumns = 0;
        int hiddenRows = 0;
        int edgeKey = 0;
        // Each zero-height row extends the loop by one row, so a span of 2 with one hidden row
        // visits 3 rows and still reaches 2 visible ones.
        for (int row = currentCell.method_40(); row < currentCell.method_40() + currentCell.method_44() + hiddenRows; row++)
        {
            float rowHeight = (float)(sheet.GetRowHeightInMillimeters(row) * scaleFactors[1] * 72.0);
            if (rowHeight == 0f)
            {
                hiddenRows++;
            }
            for (int column = startColumn; column < startColumn + currentCell.method_50() + hiddenColumns; column++)
            {
                // 16383 is the highest column index handled; the border loops stop there.
                if (column > 16383)
                {
                    break;
                }
                float columnWidth = (float)(sheet.GetColumnWidthInches(column) * scaleFactors[0] * 72.0);
                // Hidden columns extend the column loop the same way, but they are counted only on
                // the first row so they are not added twice.
                if (row == currentCell.method_40() && columnWidth == 0f)
                {
                    hiddenColumns++;
                }
                CellFormat5 format = sheet.GetCellForWrite(row, column).method_77(false);

                CellFormat5 aboveFormat = null;
                CellFormat5 leftFormat = null;
                if (checkAbove)
                {
                    aboveFormat = sheet.GetCellForWrite(row - 1, column).method_77(false);
                }
                if (checkLeft)
                {
                    leftFormat = sheet.GetCellForWrite(row, column - 1).method_77(false);
                }
                // A position with no format starts from a fresh BordersFormat built on a new
                // CellFormat5.
                if (format != null)
                {
                    borders = format.method_13();
                }
                else
                {
                    borders = new BordersFormat(new CellFormat5(sheet.Workbook()));
                }
                // Borders from above are taken only when method_161() is false, or method_0() has
                // no value, or method_0().Value.int_0 equals this row. The left check below uses
                // int_1 and the column in the same way.
                if (checkAbove && ((!sheet.GetCellForWrite(row, column).method_161() || (!sheet.GetCellForWrite(row, column).method_0().HasValue || sheet.GetCellForWrite(row, column).method_0().Value.int_0 == row))))
                {
                    aboveBorders = new BordersFormat(new CellFormat5(sheet.Workbook()));
                    aboveBorders.method_17(aboveFormat.method_13());
                }
                if (checkLeft && ((!sheet.GetCellForWrite(row, column).method_161() || (!sheet.GetCellForWrite(row, column).method_0().HasValue || sheet.GetCellForWrite(row, column).method_0().Value.int_1 == column))))
                {
                    leftBorders = new BordersFormat(new CellFormat5(sheet.Workbook()));
                    leftBorders.method_17(leftFormat.method_13());
                }
                if (currentCell.method_12() != null && currentCell.method_12().method_13() != null)
                {
                    // The current cell's own styles and colors (method_6 and method_2) are copied
                    // over the position's for a single cell or when method_55() is true. Sides the
                    // cell leaves at Code0 keep what the position had.
                    if ((currentCell.method_50() == 1 && currentCell.method_44() == 1) || currentCell.method_55())
                    {
                        if (currentCell.method_12().method_13().method_5(PermissionFlags2.Code1).method_6() != ModifierKey.Code0)
                        {
                            borders.method_5(PermissionFlags2.Code1).method_7(currentCell.method_12().method_13().method_5(PermissionFlags2.Code1).method_6());
                            borders.method_5(PermissionFlags2.Code1).method_3(currentCell.method_12().method_13().method_5(PermissionFlags2.Code1).method_2());
                        }
                        // When no left border exists on either side and the position has a bottom
                        // or right border, the left side takes the left neighbour's right edge.
                        if (checkLeft && leftBorders != null && currentCell.method_12().method_13().method_5(PermissionFlags2.Code1).method_6() == ModifierKey.Code0 && borders.method_5(PermissionFlags2.Code1).method_6() == ModifierKey.Code0 && (borders.method_5(PermissionFlags2.Code8).method_6() != ModifierKey.Code0 || borders.method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0))
                        {
                            borders.method_5(PermissionFlags2.Code1).method_7(leftBorders.method_5(PermissionFlags2.Code2).method_6());
                            borders.method_5(PermissionFlags2.Code1).method_3(leftBorders.method_5(PermissionFlags2.Code2).method_2());
                        }
                        if (currentCell.method_12().method_13().method_5(PermissionFlags2.Code4).method_6() != ModifierKey.Code0)
                        {
                            borders.method_5(PermissionFlags2.Code4).method_7(currentCell.method_12().method_13().method_5(PermissionFlags2.Code4).method_6());
                            borders.method_5(PermissionFlags2.Code4).method_3(currentCell.method_12().method_13().method_5(PermissionFlags2.Code4).method_2());
                        }
                        // Borrowing the top edge is stricter than borrowing the left one: the
                        // position must have both a bottom and a right border.
                        if (checkAbove && aboveBorders != null && currentCell.method_12().method_13().method_5(PermissionFlags2.Code4).method_6() == ModifierKey.Code0 && borders.method_5(PermissionFlags2.Code4).method_6() == ModifierKey.Code0 && borders.method_5(PermissionFlags2.Code8).method_6() != ModifierKey.Code0 && borders.method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0)
                        {
                            borders.method_5(PermissionFlags2.Code4).method_7(aboveBorders.method_5(PermissionFlags2.Code8).method_6());
                            borders.method_5(PermissionFlags2.Code4).method_3(aboveBorders.method_5(PermissionFlags2.Code8).method_2());
                        }
                        if (currentCell.method_12().method_13().method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0)
                        {
                            borders.method_5(PermissionFlags2.Code2).method_7(currentCell.method_12().method_13().method_5(PermissionFlags2.Code2).method_6());
                            borders.method_5(PermissionFlags2.Code2).method_3(currentCell.method_12().method_13().method_5(PermissionFlags2.Code2).method_2());
                        }
                        // The bottom side is copied unless the cell sits on visibleRange.int_6
                        // with a zero method_16() ARGB and no method_33().method_150(); in that
                        // case the position keeps its stored bottom.
                        if (currentCell.method_12().method_13().method_5(PermissionFlags2.Code8).method_6() != ModifierKey.Code0 && (currentCell.method_40() != visibleRange.int_6 || (currentCell.method_12().method_16().ToArgb() != 0 || ((currentCell.method_33() != null && currentCell.method_33().method_150() != null)))))
                        {
                            borders.method_5(PermissionFlags2.Code8).method_7(currentCell.method_12().method_13().method_5(PermissionFlags2.Code8).method_6());
                            borders.method_5(PermissionFlags2.Code8).method_3(currentCell.method_12().method_13().method_5(PermissionFlags2.Code8).method_2());
                        }
                    }
                }
                // A cellOverrides entry replaces a side only when that side's bool_0 is set. The
                // copied bool_0 later makes AddBorderSpec store flag 1, which lets MergeEdge
                // replace whatever is already recorded.
                int key = (row << 10) + column;
                CellFormat5 overrideFormat = currentCell.method_12();
                if (cellOverrides != null && cellOverrides.ContainsKey(key))
                {
                    overrideFormat = ((LayoutContext)cellOverrides[key]).method_12();
                }
                if (overrideFormat != null && overrideFormat.method_13() != null)
                {
                    if (overrideFormat.method_13().method_5(PermissionFlags2.Code1).bool_0)
                    {
                        borders.method_5(PermissionFlags2.Code1).method_7(overrideFormat.method_13().method_5(PermissionFlags2.Code1).method_6());
                        borders.method_5(PermissionFlags2.Code1).method_3(overrideFormat.method_13().method_5(PermissionFlags2.Code1).method_2());
                        borders.method_5(PermissionFlags2.Code1).bool_0 = true;
                    }
                    if (overrideFormat.method_13().method_5(PermissionFlags2.Code4).bool_0)
                    {
                        borders.method_5(PermissionFlags2.Code4).method_7(overrideFormat.method_13().method_5(PermissionFlags2.Code4).method_6());
                        borders.method_5(PermissionFlags2.Code4).method_3(overrideFormat.method_13().method_5(PermissionFlags2.Code4).method_2());
                        borders.method_5(PermissionFlags2.Code4).bool_0 = true;
                    }
                    if (overrideFormat.method_13().method_5(PermissionFlags2.Code2).bool_0)
                    {
                        borders.method_5(PermissionFlags2.Code2).method_7(overrideFormat.method_13().method_5(PermissionFlags2.Code2).method_6());
                        borders.method_5(PermissionFlags2.Code2).method_3(overrideFormat.method_13().method_5(PermissionFlags2.Code2).method_2());
                        borders.method_5(PermissionFlags2.Code2).bool_0 = true;
                    }
                    if (overrideFormat.method_13().method_5(PermissionFlags2.Code8).bool_0)
                    {
                        borders.method_5(PermissionFlags2.Code8).method_7(overrideFormat.method_13().method_5(PermissionFlags2.Code8).method_6());
                        borders.method_5(PermissionFlags2.Code8).method_3(overrideFormat.method_13().method_5(PermissionFlags2.Code8).method_2());
                        borders.method_5(PermissionFlags2.Code8).bool_0 = true;
                    }
                }
                // Inside a multi-column cell, every left side after the start column is marked
                // drawn and set to Code0, so no line crosses the merged area.
                if (currentCell.method_50() > 1)
                {
                    if (column != startColumn)
                    {
                        edgeKey = ((row << 11) + (column << 1) + 1);
                        if (!drawnEdges.Contains(edgeKey))
                        {
                            drawnEdges[edgeKey] = 1;
                        }
                        borders.method_5(PermissionFlags2.Code1).method_7(ModifierKey.Code0);
                    }
                    // Every right side before the last column is marked drawn as well; the index
                    // of the last column includes hiddenColumns.
                    if (column != startColumn + currentCell.method_50() - 1 + hiddenColumns)
                    {
                        edgeKey = ((row << 11) + (column + 1 << 1) + 1);
                        if (!drawnEdges.Contains(edgeKey))
                        {
                            drawnEdges[edgeKey] = 1;
                        }
                        // With method_29() const_8 and method_37() false, or const_7 and
                        // method_37() true, the right side of the method_42() column is kept,
                        // while the others are cleared and removed from verticalEdges. With any
                        // other alignment every interior right side is cleared.
                        if ((currentCell.method_29() == CellAlignment.const_8 && !visibleRange.class1583_0.method_37()) || (currentCell.method_29() == CellAlignment.const_7 && visibleRange.class1583_0.method_37()))
                        {
                            if (column != currentCell.method_42())
                            {
                                borders.method_5(PermissionFlags2.Code2).method_7(ModifierKey.Code0);
                                if (verticalEdges.ContainsKey((row << 10) + column + 1))
                                {
                                    verticalEdges.Remove((row << 10) + column + 1);
                                }
                            }
                        }
                        else
                        {
                            borders.method_5(PermissionFlags2.Code2).method_7(ModifierKey.Code0);
                        }
                    }
                    // A multi-column cell without method_55() borrows the top edge from above when
                    // neither the cell nor the position sets one.
                    if ((currentCell.method_12() != null && currentCell.method_12().method_13() != null) & checkAbove && aboveBorders != null && currentCell.method_12().method_13().method_5(PermissionFlags2.Code4).method_6() == ModifierKey.Code0 && borders.method_5(PermissionFlags2.Code4).method_6() == ModifierKey.Code0 && !currentCell.method_55())
                    {
                        borders.method_5(PermissionFlags2.Code4).method_7(aboveBorders.method_5(PermissionFlags2.Code8).method_6());
                        borders.method_5(PermissionFlags2.Code4).method_3(aboveBorders.method_5(PermissionFlags2.Code8).method_2());
                    }
                }
                // A multi-row cell (method_46() > 1) clears its interior top edges and removes
                // them from horizontalEdges. It clears interior bottom edges only when row
                // method_57().int_2 has zero pixel height.
                if (currentCell.method_46() > 1)
                {
                    if (row != currentCell.method_40())
                    {
                        edgeKey = ((row << 11) + (column << 1));
                        if (!drawnEdges.Contains(edgeKey))
                        {
                            drawnEdges[edgeKey] = 1;
                        }
                        borders.method_5(PermissionFlags2.Code4).method_7(ModifierKey.Code0);
                        int topKey = (row << 10) + column;
                        if (horizontalEdges.Contains(topKey))
                        {
                            horizontalEdges.Remove(topKey);
                        }
                    }
                    if (row != currentCell.method_40() + currentCell.method_46() - 1 + hiddenRows && sheet.GetRowHeightInPixels(currentCell.method_57().int_2) == 0)
                    {
                        edgeKey = ((row + 1 << 11) + (column << 1));
                        if (!drawnEdges.Contains(edgeKey))
                        {
                            drawnEdges[edgeKey] = 1;
                        }
                        borders.method_5(PermissionFlags2.Code8).method_7(ModifierKey.Code0);
                        int bottomKey = (row + 1 << 10) + column;
                        if (horizontalEdges.Contains(bottomKey))
                        {
                            horizontalEdges.Remove(bottomKey);
                        }
                    }
                }
                // For a cell with a method_18 color, each of its four edge keys is set to 1 when
                // first seen with that side unset, and flipped to 0 when a later visit finds the
                // side set. An edge already known and still unset keeps its value.
                if (currentCell.method_12() != null && currentCell.method_12().method_18() != System.Drawing.Color.Empty)
                {
                    edgeKey = (row << 11) + (column << 1);
                    bool known;
                    if (!(known = fillEdges.Contains(edgeKey)) && borders.method_5(PermissionFlags2.Code4).method_6() == ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 1;
                    }
                    else if (known && borders.method_5(PermissionFlags2.Code4).method_6() != ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 0;
                    }
                    edgeKey = ((row << 11) + (column << 1) + 1);
                    if (!(known = fillEdges.Contains(edgeKey)) && borders.method_5(PermissionFlags2.Code1).method_6() == ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 1;
                    }
                    else if (known && borders.method_5(PermissionFlags2.Code1).method_6() != ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 0;
                    }
                    edgeKey = (row + 1 << 11) + (column << 1);
                    if (!(known = fillEdges.Contains(edgeKey)) && borders.method_5(PermissionFlags2.Code8).method_6() == ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 1;
                    }
                    else if (known && borders.method_5(PermissionFlags2.Code8).method_6() != ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 0;
                    }
                    edgeKey = ((row << 11) + (column + 1 << 1) + 1);
                    if (!(known = fillEdges.Contains(edgeKey)) && borders.method_5(PermissionFlags2.Code2).method_6() == ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 1;
                    }
                    else if (known && borders.method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0)
                    {
                        fillEdges[edgeKey] = 0;
                    }
                }

                // Turns the combined BordersFormat into the six-slot spec list: index 1 top, 3
                // bottom, 0 left and 2 right.
                ArrayList specs = GetBorderSpecs(borders);
                int cellKey = (row << 10) + column;
                // Top edges go through MergeEdge, which weighs style rank against any spec already
                // stored by the cell above.
                if (specs[1] != null)
                {
                    MergeEdge(specs[1] as ArrayList, horizontalEdges, cellKey, borders.method_5(PermissionFlags2.Code4).method_6());
                }
                // A null value here was put there by ExtendOverflow; text overflows across this
                // line, so the left spec is dropped and the marker removed.
                if (verticalEdges.ContainsKey(cellKey) && verticalEdges[cellKey] == null)
                {
                    verticalEdges.Remove(cellKey);
                    specs[0] = null;
                }
                // After the left edge is merged, its drawnEdges mark is removed so DrawEdge draws
                // it even if an earlier cell had marked it.
                if (specs[0] != null)
                {
                    MergeEdge(specs[0] as ArrayList, verticalEdges, cellKey, borders.method_5(PermissionFlags2.Code1).method_6());
                    edgeKey = ((row << 11) + (column << 1) + 1);
                    if (drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges.Remove(edgeKey);
                    }
                }
                // Right and bottom specs are added only while their key is free, so whichever cell
                // records that edge first keeps it; the next cell's own MergeEdge on its left or
                // top can still replace it.
                if (specs[2] != null)
                {
                    int rightKey = (row << 10) + column + 1;
                    if (!verticalEdges.ContainsKey(rightKey))
                    {
                        verticalEdges.Add(rightKey, specs[2]);
                    }
                    edgeKey = (row << 11) + (column + 1 << 1) + 1;
                    if (drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges.Remove(edgeKey);
                    }
                }
                if (specs[3] != null)
                {
                    int belowKey = (row + 1 << 10) + column;
                    if (!horizontalEdges.ContainsKey(belowKey))
                    {
                        horizontalEdges.Add(belowKey, specs[3]);
                    }
                }
            }
            // A single-row cell stops after its first row, even if a hidden row extended the loop.
            if (currentCell.method_44() == 1)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Stores spec under key when the key is free. Otherwise the new spec replaces the stored one
    /// when style outranks the stored style by GetStylePriority and the stored flag [3] is 0, or
    /// when the new flag [3] is 1. style is the caller's BorderFormat style, which can differ from
    /// spec[2] because AddBorderSpec stores Code1 for Code7.
    /// </summary>
    internal void MergeEdge(ArrayList spec, Hashtable edges, int key, ModifierKey style)
    {
        if (edges.ContainsKey(key))
        {
            ArrayList existing = (ArrayList)edges[key];
            ModifierKey existingStyle = (ModifierKey)existing[2];
            // e.g. a stored Code1 (rank 6, flag 0) is replaced by a new Code5 (rank 12); a stored
            // Code5 stays against a new Code1 unless the new flag is 1.
            if ((GetStylePriority(existingStyle) < GetStylePriority(style) && (int)existing[3] == 0) || ((int)spec[3] == 1))
            {
                edges.Remove(key);
                edges.Add(key, spec);
                return;
            }
        }
        else
        {
            edges.Add(key, spec);
        }
    }

    /// <summary>
    /// Rank used when two borders compete for one edge: Code6 13, Code5 12, Code2 11, Code8 10,
    /// Code10 9, Code13 8, Code12 7, Code1 6, Code3 5, Code9 4, Code11 3, Code4 2, Code7 1, any
    /// other value 0.
    /// </summary>
    private int GetStylePriority(ModifierKey style)
    {
        switch (style)
        {
            case ModifierKey.Code1:
                return 6;
            case ModifierKey.Code2:
                return 11;
            case ModifierKey.Code3:
                return 5;
            case ModifierKey.Code4:
                return 2;
            case ModifierKey.Code5:
                return 12;
            case ModifierKey.Code6:
                return 13;
            case ModifierKey.Code7:
                return 1;
            case ModifierKey.Code8:
                return 10;
            case ModifierKey.Code9:
                return 4;
            case ModifierKey.Code10:
                return 9;
            case ModifierKey.Code11:
                return 3;
            case ModifierKey.Code12:
                return 7;
            case ModifierKey.Code13:
                return 8;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Tells whether exactly one side of the cell has a style other than Code0 in the edge tables,
    /// and whether it is the side named by mode: 1 top, 2 bottom, 3 left, 4 right. Any other mode,
    /// or a null table, gives false.
    /// </summary>
    internal bool HasSingleEdge(int row, int column, int mode)
    {
        bool leftSet = false;
        bool rightSet = false;
        bool topSet = false;
        bool bottomSet = false;
        bool result = false;
        if (verticalEdges != null && horizontalEdges != null)
        {
            int key = (row << 10) + column + 1;
            if (verticalEdges.Contains(key))
            {
                ArrayList spec = verticalEdges[key] as ArrayList;
                if (spec != null && (ModifierKey)spec[2] != ModifierKey.Code0)
                {
                    rightSet = true;
                }
            }
            key = (row << 10) + column;
            if (verticalEdges.Contains(key))
            {
                ArrayList spec = verticalEdges[key] as ArrayList;
                if (spec != null && (ModifierKey)spec[2] != ModifierKey.Code0)
                {
                    leftSet = true;
                }
            }
            key = (row + 1 << 10) + column;
            if (horizontalEdges.Contains(key) && (ModifierKey)(horizontalEdges[key] as ArrayList)[2] != ModifierKey.Code0)
            {
                bottomSet = true;
            }
            key = (row << 10) + column;
            if (horizontalEdges.Contains(key) && (ModifierKey)(horizontalEdges[key] as ArrayList)[2] != ModifierKey.Code0)
            {
                topSet = true;
            }
            if (mode == 1)
            {
                if (topSet && !bottomSet && !leftSet && !rightSet)
                {
                    result = true;
                }
            }
            if (mode == 2 && !topSet && bottomSet && !leftSet && !rightSet)
            {
                result = true;
            }
            if (mode == 3)
            {
                if (!topSet && !bottomSet && leftSet && !rightSet)
                {
                    result = true;
                }
            }
            if (mode == 4)
            {
                if (!topSet && !bottomSet && !leftSet && rightSet)
                {
                    result = true;
                }
            }
            return result;
        }
        return result;
    }

    /// <summary>
    /// Same as the four-argument form with includeFrozen false.
    /// </summary>
    internal void DrawBorders(float x, float y, ChartModel3 range)
    {
        DrawBorders(x, y, range, false);
    }

    /// <summary>
    /// Draws the recorded edges into borderGroup in three passes: horizontal runs, vertical runs,
    /// then horizontal runs held back as overlays. Equal neighbouring specs are joined into one run
    /// whose length is appended to the spec as element 4, so one longer line replaces several short
    /// ones. x and y are the top-left corner of firstRow and firstColumn; originX and originY are
    /// overwritten.
    /// </summary>
    internal void DrawBorders(float x, float y, ChartModel3 range, bool includeFrozen)
    {
        float top;
        float left;
        // overlayRuns holds horizontal runs whose start cell has a side edge brighter than its top
        // edge; they are drawn last, after the vertical lines. brightEdges marks the cells those
        // runs cover.
        Hashtable brightEdges = new Hashtable();
        Hashtable overlayRuns = new Hashtable();
        if (horizontalEdges != null)
        {
            top = y;
            left = x;
            Hashtable covered = new Hashtable();
            Hashtable runs = new Hashtable();
            // Rows run to lastRow + 1 so the bottom edge of the last row is included.
            for (int row = firstRow; row <= lastRow + 1; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    int key = (row << 10) + column;
                    if (!horizontalEdges.Contains(key))
                    {
                        continue;
                    }
                    ArrayList spec = horizontalEdges[key] as ArrayList;
                    // Cells already inside a run, or holding a null spec, start no run.
                    if (covered.Contains(key) || brightEdges.Contains(key) || spec == null)
                    {
                        continue;
                    }
                    int span = 1;
                    bool differs = false;
                    for (int next = column; next <= lastColumn; next++)
                    {
                        int nextKey = (row << 10) + next;
                        // The start cell itself is only checked for being in the last column,
                        // where the run is closed with length 1.
                        if (key == nextKey)
                        {
                            if (next == lastColumn)
                            {
                                spec.Add(span);
                                if (HasBrighterEdge(row, column))
                                {
                                    overlayRuns[key] = spec;
                                }
                                else
                                {
                                    runs[key] = spec;
                                }
                            }
                            continue;
                        }
                        // The run ends at an absent, covered, overlay or null entry, or at a spec
                        // that differs in style, width, color or flag. A start spec with style
                        // Code0 and flag 0 skips the comparison and takes in any non-null
                        // neighbour.
                        if (!covered.Contains(nextKey) && !overlayRuns.Contains(nextKey) && horizontalEdges.Contains(nextKey))
                        {
                            ArrayList nextSpec = horizontalEdges[nextKey] as ArrayList;
                            if (nextSpec == null)
                            {
                                differs = true;
                            }
                            else if (((ModifierKey)spec[2] != ModifierKey.Code0 || (int)spec[3] == 1) && ((ModifierKey)spec[2] != (ModifierKey)nextSpec[2] || (float)spec[0] != (float)nextSpec[0] || (System.Drawing.Color)spec[1] != (System.Drawing.Color)nextSpec[1] || (int)spec[3] != (int)nextSpec[3]))
                            {
                                differs = true;
                            }
                        }
                        else
                        {
                            differs = true;
                        }
                        // A differing neighbour closes the run with the length counted so far;
                        // e.g. if columns 2–5 of row 4 are equal and column 6 differs, length 4 is
                        // stored at key 4 × 1024 + 2 = 4098.
                        if (differs)
                        {
                            spec.Add(span);
                            if (HasBrighterEdge(row, column))
                            {
                                overlayRuns[key] = spec;
                            }
                            else
                            {
                                runs[key] = spec;
                            }
                            break;
                        }
                        // Reaching lastColumn includes that cell and closes the run.
                        if (next == lastColumn)
                        {
                            span++;
                            if (HasBrighterEdge(row, column))
                            {
                                brightEdges.Add(nextKey, nextKey);
                                spec.Add(span);
                                overlayRuns[key] = spec;
                            }
                            else
                            {
                                covered.Add(nextKey, nextKey);
                                spec.Add(span);
                                runs[key] = spec;
                            }
                            break;
                        }
                        // Each joined cell is marked so it does not start a run of its own.
                        span++;
                        if (HasBrighterEdge(row, column))
                        {
                            brightEdges.Add(nextKey, nextKey);
                        }
                        else
                        {
                            covered.Add(nextKey, nextKey);
                        }
                    }
                }
            }
            // With includeFrozen, edges of the range.int_5..int_6 + 1 rows and int_7..int_8
            // columns are drawn one cell at a time, without runs. top is not reset afterwards, so
            // the main rows are drawn below them. Row 1048575 is the last row handled.
            if (includeFrozen && range.int_5 != -1 && firstRow != range.int_5)
            {
                for (int row = range.int_5; row <= range.int_6 + 1; row++)
                {
                    if (row > 1048575 || (range.int_5 >= firstRow && range.int_6 <= lastRow) || range.int_5 >= lastRow)
                    {
                        break;
                    }
                    float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
                    left = x;
                    for (int column = range.int_7; column <= range.int_8; column++)
                    {
                        float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                        int key = (row << 10) + column;
                        if (horizontalEdges.Contains(key))
                        {
                            ArrayList spec = horizontalEdges[key] as ArrayList;
                            if (range.class1583_0.method_37())
                            {
                                originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left) - columnWidth;
                            }
                            else
                            {
                                originX = left;
                            }
                            originY = top;
                            DrawEdge(borderGroup, 1, spec, row, column, originX, originY, columnWidth, columnWidth);
                        }
                        left += columnWidth;
                    }
                    // The extra row int_6 + 1 is there only for bottom edges, so it does not move
                    // top.
                    if (row <= range.int_6)
                    {
                        top += rowHeight;
                    }
                }
            }
            // Draws each horizontal run at its start key. left and top still advance by every
            // column and row, so later runs land in place.
            for (int row = firstRow; row <= lastRow + 1; row++)
            {
                if (row > 1048575)
                {
                    break;
                }
                float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
                left = x;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                    int key = (row << 10) + column;
                    if (runs.Contains(key))
                    {
                        ArrayList spec = runs[key] as ArrayList;
                        int span = (int)spec[4];
                        // A run of one hidden column draws nothing; longer runs are drawn even
                        // when they start on a hidden column.
                        if (columnWidth == 0f && span == 1)
                        {
                            continue;
                        }
                        float runWidth = 0f;
                        // Run width sums the scaled widths of its columns; e.g. three 54-point
                        // columns give 162.
                        for (int spanColumn = column; spanColumn < column + span; spanColumn++)
                        {
                            runWidth += (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(spanColumn) * 72f;
                        }
                        // Mirrored placement: Right − (left − Left) − runWidth.
                        if (range.class1583_0.method_37())
                        {
                            originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left) - runWidth;
                        }
                        else
                        {
                            originX = left;
                        }
                        originY = top;
                        DrawEdge(borderGroup, 1, spec, row, column, originX, originY, runWidth, runWidth);
                    }
                    left += columnWidth;
                }
                top += rowHeight;
            }
        }
        // Vertical runs are built the same way down each column, with no overlay split. Columns go
        // through lastColumn + 1 so the right edge of the last column is included.
        if (verticalEdges != null)
        {
            top = y;
            left = x;
            Hashtable covered = new Hashtable();
            Hashtable runs = new Hashtable();
            for (int column = firstColumn; column <= lastColumn + 1; column++)
            {
                if (column > 16383)
                {
                    break;
                }
                for (int row = firstRow; row <= lastRow; row++)
                {
                    int key = (row << 10) + column;
                    if (verticalEdges.Contains(key))
                    {
                        ArrayList spec = verticalEdges[key] as ArrayList;
                        if (!covered.Contains(key) && spec != null)
                        {
                            int span = 1;
                            bool differs = false;
                            for (int next = row; next <= lastRow; next++)
                            {
                                int nextKey = (next << 10) + column;
                                if (key == nextKey)
                                {
                                    if (next == lastRow)
                                    {
                                        spec.Add(span);
                                        runs[key] = spec;
                                    }
                                    continue;
                                }
                                if (!covered.Contains(nextKey) && verticalEdges.Contains(nextKey))
                                {
                                    ArrayList nextSpec = verticalEdges[nextKey] as ArrayList;
                                    if (nextSpec == null)
                                    {
                                        differs = true;
                                    }
                                    else
                                    {
                                        // The run also ends when the next key is in cellMap and
                                        // the run's start cell (row, column) has method_161() set
                                        // with a method_0() int_1 other than this column.
                                        if (cellMap.Contains(nextKey) && sheet.GetCellAt(row, column).method_161() && !sheet.GetCellAt(row, column).method_0().Value.int_1.Equals(column))
                                        {
                                            differs = true;
                                        }
                                        else if (((ModifierKey)spec[2] != ModifierKey.Code0 || (int)spec[3] == 1) && ((ModifierKey)spec[2] != (ModifierKey)nextSpec[2] || (float)spec[0] != (float)nextSpec[0] || (System.Drawing.Color)spec[1] != (System.Drawing.Color)nextSpec[1] || (int)spec[3] != (int)nextSpec[3]))
                                        {
                                            differs = true;
                                        }
                                    }
                                }
                                else
                                {
                                    differs = true;
                                }
                                if (differs)
                                {
                                    spec.Add(span);
                                    runs[key] = spec;
                                    break;
                                }
                                if (next == lastRow)
                                {
                                    span++;
                                    covered.Add(nextKey, nextKey);
                                    spec.Add(span);
                                    runs[key] = spec;
                                    break;
                                }
                                span++;
                                covered.Add(nextKey, nextKey);
                            }
                        }
                    }
                }
            }
            // Draws vertical runs column by column. left advances by each column width, and top
            // restarts at y for each column.
            for (int column = firstColumn; column <= lastColumn + 1; column++)
            {
                if (column <= 16383)
                {
                    float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                    // A zero-width column is skipped when the column before it is also zero-width,
                    // so a group of hidden columns yields a single line at its left side. Column 0
                    // and the final boundary column are never skipped this way.
                    if (columnWidth == 0f && column < lastColumn + 1)
                    {
                        float previousWidth = -1f;
                        if (column > 0)
                        {
                            previousWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column - 1) * 72f;
                        }
                        if (previousWidth == 0f)
                        {
                            continue;
                        }
                    }
                    if (column > 0)
                    {
                        sheet.GetColumnWidthInches(column - 1);
                    }
                    top = y;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        // At the first row, the range.int_5..int_6 rows are drawn first, cell by
                        // cell, and top moves down by their heights so the main rows follow below.
                        if (includeFrozen && range.int_5 != -1 && firstRow != range.int_5 && row == firstRow)
                        {
                            for (int frozenRow = range.int_5; frozenRow <= range.int_6; frozenRow++)
                            {
                                if ((range.int_5 >= firstRow && range.int_6 <= lastRow) || range.int_5 >= lastRow)
                                {
                                    break;
                                }
                                float frozenHeight = (float)scaleFactors[1] * (float)sheet.method_113(frozenRow);
                                int frozenKey = (frozenRow << 10) + column;
                                if (verticalEdges.Contains(frozenKey))
                                {
                                    ArrayList frozenSpec = verticalEdges[frozenKey] as ArrayList;
                                    if (range.class1583_0.method_37())
                                    {
                                        originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left);
                                    }
                                    else
                                    {
                                        originX = left;
                                    }
                                    originY = top;
                                    DrawEdge(borderGroup, 0, frozenSpec, frozenRow, column, originX, originY, frozenHeight, frozenHeight);
                                }
                                top += frozenHeight;
                            }
                        }
                        float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
                        int key = (row << 10) + column;
                        if (runs.Contains(key))
                        {
                            ArrayList spec = runs[key] as ArrayList;
                            int span = (int)spec[4];
                            // A hidden single row draws nothing; longer runs that pass through
                            // hidden rows are drawn.
                            if (rowHeight != 0f || span != 1)
                            {
                                float runHeight = 0f;
                                for (int spanRow = row; spanRow < row + span; spanRow++)
                                {
                                    runHeight += (float)scaleFactors[1] * (float)sheet.method_113(spanRow);
                                }
                                // For vertical lines the mirrored x is Right − (left − Left), with
                                // no width subtracted.
                                if (range.class1583_0.method_37())
                                {
                                    originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left);
                                }
                                else
                                {
                                    originX = left;
                                }
                                originY = top;
                                DrawEdge(borderGroup, 0, spec, row, column, originX, originY, runHeight, runHeight);
                            }
                        }
                        top += rowHeight;
                    }
                    left += columnWidth;
                }
            }
        }
        // Overlay pass with the same placement as the first horizontal draw, so these runs are
        // appended after every vertical line.
        if (horizontalEdges != null)
        {
            top = y;
            left = x;
            for (int row = firstRow; row <= lastRow + 1; row++)
            {
                if (row > 1048575)
                {
                    break;
                }
                float rowHeight = (float)scaleFactors[1] * (float)sheet.method_113(row);
                left = x;
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float columnWidth = (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(column) * 72f;
                    int key = (row << 10) + column;
                    if (overlayRuns.Contains(key))
                    {
                        ArrayList spec = overlayRuns[key] as ArrayList;
                        int span = (int)spec[4];
                        if (columnWidth != 0f || span != 1)
                        {
                            float runWidth = 0f;
                            for (int spanColumn = column; spanColumn < column + span; spanColumn++)
                            {
                                runWidth += (float)scaleFactors[0] * (float)sheet.GetColumnWidthInches(spanColumn) * 72f;
                            }
                            if (range.class1583_0.method_37())
                            {
                                originX = range.class2434_0.rectangleF_0.Right - (left - range.class2434_0.rectangleF_0.Left) - runWidth;
                            }
                            else
                            {
                                originX = left;
                            }
                            originY = top;
                            DrawEdge(borderGroup, 1, spec, row, column, originX, originY, runWidth, runWidth);
                        }
                    }
                    left += columnWidth;
                }
                top += rowHeight;
            }
        }
    }

    /// <summary>
    /// True when any left or right border color of the cell, or of the cell above it, has a higher
    /// luma than the cell's top border color.
    /// </summary>
    private bool HasBrighterEdge(int row, int column)
    {
        ArrayList colors;
        double threshold;
        GetEdgeColors(row, column, out colors, out threshold);
        foreach (System.Drawing.Color color in colors)
        {
            // Luma uses the usual 0.299, 0.587 and 0.114 weights; e.g. a white side (255) against
            // a black top (0) gives true, and equal colors give false.
            if (0.299 * (double)color.R + 0.587 * (double)color.G + 0.114 * (double)color.B > threshold)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the colors of the set left and right edges of the cell and of the cell above. The
    /// threshold is the luma of the cell's top edge color, whether or not that edge is set.
    /// </summary>
    private void GetEdgeColors(int row, int column, out ArrayList colors, out double threshold)
    {
        colors = new ArrayList();
        BordersFormat borders = sheet.GetCellAt(row, column).vmethod_2().method_13();
        BordersFormat aboveBorders = null;
        if (row > 0 && sheet.GetCellAt(row - 1, column) != null)
        {
            aboveBorders = sheet.GetCellAt(row - 1, column).vmethod_2().method_13();
        }
        if (borders.method_5(PermissionFlags2.Code1).method_6() != ModifierKey.Code0)
        {
            colors.Add(borders.method_5(PermissionFlags2.Code1).method_2());
        }
        if (borders.method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0)
        {
            colors.Add(borders.method_5(PermissionFlags2.Code2).method_2());
        }
        if (aboveBorders != null && aboveBorders.method_5(PermissionFlags2.Code1).method_6() != ModifierKey.Code0)
        {
            colors.Add(aboveBorders.method_5(PermissionFlags2.Code1).method_2());
        }
        if (aboveBorders != null && aboveBorders.method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0)
        {
            colors.Add(aboveBorders.method_5(PermissionFlags2.Code2).method_2());
        }
        threshold = 0.299 * (double)borders.method_5(PermissionFlags2.Code4).method_2().R + 0.587 * (double)borders.method_5(PermissionFlags2.Code4).method_2().G + 0.114 * (double)borders.method_5(PermissionFlags2.Code4).method_2().B;
    }

    /// <summary>
    /// Builds one edge spec for a slot. The width is 2 scaled by style (1 for Code1, Code3, Code4,
    /// Code9 and Code11; 3 for Code5; 1.334 for Code6; 0.2 for Code7; 2 otherwise), times
    /// scaleFactors[0]. The spec also holds the border color made opaque, the style and a flag.
    /// </summary>
    private void AddBorderSpec(BorderFormat border, int index)
    {
        float width = 2f;
        switch (border.method_6())
        {
            case ModifierKey.Code1:
                width *= 0.5f;
                break;
            case ModifierKey.Code3:
                width *= 0.5f;
                break;
            case ModifierKey.Code4:
                width *= 0.5f;
                break;
            case ModifierKey.Code5:
                width *= 1.5f;
                break;
            case ModifierKey.Code6:
                width *= 0.667f;
                break;
            case ModifierKey.Code7:
                width *= 0.1f;
                break;
            case ModifierKey.Code9:
                width *= 0.5f;
                break;
            case ModifierKey.Code11:
                width *= 0.5f;
                break;
            case ModifierKey.Code12:
                break;
            case ModifierKey.Code13:
                break;
        }
        ArrayList spec = new ArrayList(4);
        // e.g. Code5 at scaleFactors[0] 1.5 gives 2 × 1.5 × 1.5 = 4.5.
        spec.Add((float)(width * scaleFactors[0]));
        System.Drawing.Color value = System.Drawing.Color.FromArgb(255, border.method_2());
        spec.Add(value);
        // Code7 is stored as Code1, so DrawEdge draws it solid but at width 0.2.
        if (border.method_6() == ModifierKey.Code7)
        {
            spec.Add(ModifierKey.Code1);
        }
        else
        {
            spec.Add(border.method_6());
        }
        // A set bool_0 becomes flag 1, which lets MergeEdge replace a stored spec. With style
        // Code0 the width is also zeroed, so the spec takes the edge but DrawEdge draws nothing
        // there.
        if (border.bool_0)
        {
            if (border.method_6() == ModifierKey.Code0)
            {
                spec[0] = 0f;
            }

            spec.Add(1);
        }
        else
        {
            spec.Add(0);
        }
        borderSpecs[index] = spec;
    }

    /// <summary>
    /// Rebuilds borderSpecs with a spec for each side whose style is not Code0 or whose bool_0 is
    /// set; unset sides stay null.
    /// </summary>
    private ArrayList GetBorderSpecs(BordersFormat borders)
    {
        borderSpecs = new ArrayList(6);
        for (int i = 0; i < 6; i++)
        {
            borderSpecs.Add(null);
        }
        if (borders.method_5(PermissionFlags2.Code4).method_6() != ModifierKey.Code0 || borders.method_5(PermissionFlags2.Code4).bool_0)
        {
            AddBorderSpec(borders.method_5(PermissionFlags2.Code4), 1);
        }
        if (borders.method_5(PermissionFlags2.Code8).method_6() != ModifierKey.Code0 || borders.method_5(PermissionFlags2.Code8).bool_0)
        {
            AddBorderSpec(borders.method_5(PermissionFlags2.Code8), 3);
        }
        if (borders.method_5(PermissionFlags2.Code1).method_6() != ModifierKey.Code0 || borders.method_5(PermissionFlags2.Code1).bool_0)
        {
            AddBorderSpec(borders.method_5(PermissionFlags2.Code1), 0);
        }
        if (borders.method_5(PermissionFlags2.Code2).method_6() != ModifierKey.Code0 || borders.method_5(PermissionFlags2.Code2).bool_0)
        {
            AddBorderSpec(borders.method_5(PermissionFlags2.Code2), 2);
        }
        return borderSpecs;
    }

    /// <summary>
    /// Rebuilds borderSpecs with only slot 4 (Code32) and slot 5 (Code16) filled, each only for a
    /// style other than Code0.
    /// </summary>
    private ArrayList GetDiagonalSpecs(BordersFormat borders)
    {
        borderSpecs = new ArrayList(6);
        for (int i = 0; i < 6; i++)
        {
            borderSpecs.Add(null);
        }
        if (borders.method_5(PermissionFlags2.Code32).method_6() != ModifierKey.Code0)
        {
            AddBorderSpec(borders.method_5(PermissionFlags2.Code32), 4);
        }
        if (borders.method_5(PermissionFlags2.Code16).method_6() != ModifierKey.Code0)
        {
            AddBorderSpec(borders.method_5(PermissionFlags2.Code16), 5);
        }
        return borderSpecs;
    }

    /// <summary>
    /// Draws one edge of a spec into target. Sides 0 and 2 are vertical lines at x and x + width,
    /// sides 1 and 3 horizontal lines at y and y + height. Side 4 runs from bottom-left to
    /// top-right and side 5 from top-left to bottom-right. Sides 0–3 check and set drawnEdges so
    /// the same edge is not drawn twice. Style Code6 is drawn as three parallel lines.
    /// </summary>
    private void DrawEdge(spr䟎 target, int side, ArrayList spec, int row, int column, float x, float y, float width, float height)
    {
        // A null spec, or a spec of width 0, draws nothing.
        if (spec == null || (float)spec[0] == 0f)
        {
            return;
        }
        System.Drawing.Color color = (System.Drawing.Color)spec[1];
        float lineWidth = (float)spec[0];
        if (isPrinting)
        {
            color = System.Drawing.Color.Black;
        }
        spr䎰 pen = new spr䎰(color, lineWidth);
        pen.ᜁ(1f);
        // Pattern sizes follow the line width w: dash 5w, dot and gap 2w. Dash is at least 1, and
        // dot and gap are both raised to 1 when dot is below 1. e.g. w = 1 gives 5, 2, 2 and w =
        // 0.15 gives 1, 1, 1.
        float dash = lineWidth * 5f;
        float dot = lineWidth * 2f;
        float gap = lineWidth * 2f;
        if (dash < 1f)
        {
            dash = 1f;
        }
        if (dot < 1f)
        {
            dot = 1f;
            gap = 1f;
        }
        // Cap settings are left out when visibleRange.class1583_0.method_92().method_81() is below
        // 100 or either scale factor is below 1.
        bool useCaps = true;
        if (visibleRange != null && visibleRange.class1583_0 != null && visibleRange.class1583_0.method_92() != null && visibleRange.class1583_0.method_92().method_81() < 100)
        {
            useCaps = false;
        }
        if (scaleFactors[0] < 1.0 || scaleFactors[1] < 1.0)
        {
            useCaps = false;
        }
        // DashStyle.Custom patterns: [dash, gap] for Code3 and Code8, [dot, gap] for Code4 and
        // Code7, [dash, gap, dot, gap] for Code9, Code10 and Code13, and the six-value
        // dash-dot-dot array for Code11 and Code12. All but Code9 also pass x modulo a pattern
        // length to pen.ᜂ. Code1, Code2, Code5 and Code6 are solid.
        switch ((ModifierKey)spec[2])
        {
            case ModifierKey.Code3:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[] { dash, gap });
                pen.ᜂ(x % (dash + gap));
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
            case ModifierKey.Code4:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Solid);
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[] { dot, gap });
                pen.ᜂ(x % (dash + gap));
                break;
            case ModifierKey.Code1:
            case ModifierKey.Code2:
            case ModifierKey.Code5:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Solid);
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
            case ModifierKey.Code6:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Solid);
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
            case ModifierKey.Code7:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dot,
                    gap
                });
                pen.ᜂ(x % (dot + gap));
                break;
            case ModifierKey.Code8:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dash,
                    gap
                });
                pen.ᜂ(x % (dash + gap));
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
            case ModifierKey.Code9:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dash,
                    gap,
                    dot,
                    gap
                });
                break;
            case ModifierKey.Code10:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dash,
                    gap,
                    dot,
                    gap
                });
                pen.ᜂ(x % (dash + gap + dot + gap));
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
            case ModifierKey.Code11:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dash,
                    gap,
                    dot,
                    gap,
                    dot,
                    gap
                });
                pen.ᜂ(x % (dash + gap + dot + gap + dot + gap));
                break;
            case ModifierKey.Code12:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dash,
                    gap,
                    dot,
                    gap,
                    dot,
                    gap
                });
                pen.ᜂ(x % (dash + gap + dot + gap + dot + gap));
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
            case ModifierKey.Code13:
                pen.ᜀ(System.Drawing.Drawing2D.DashStyle.Custom);
                pen.ᜀ(new float[]
                {
                    dash,
                    gap,
                    dot,
                    gap
                });
                pen.ᜂ(x % (dash + gap + dot + gap));
                if (useCaps)
                {
                    pen.ᜀ(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
                }
                break;
        }

        float spacing = lineWidth;
        int edgeKey;
        // Code6 draws two outer lines with a white middle line between them. The outer lines are
        // spacing apart for sides 0 and 1 and twice that for sides 2 and 3. Each line's ends are
        // shortened by EdgeMath amounts that depend on the neighbouring cells, scaled by the
        // matching axis factor.
        if ((ModifierKey)spec[2] == ModifierKey.Code6)
        {
            float innerStart = 0f;
            float innerEnd = 0f;
            float outerStart = 0f;
            float outerEnd = 0f;
            float middleStart = 0f;
            float middleEnd = 0f;
            spr䟞 firstLine = new spr䟞();
            spr䟞 secondLine = new spr䟞();
            spr䟞 middleLine = new spr䟞();
            switch (side)
            {
                case 0:
                    edgeKey = (row << 11) + (column << 1) + 1;
                    if (!drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges[edgeKey] = 1;
                        innerStart = EdgeMath.smethod_2(sheet, row, column, row, column - 1, PermissionFlags2.Code4) * (float)scaleFactors[1];
                        innerEnd = EdgeMath.smethod_2(sheet, row, column, row, column - 1, PermissionFlags2.Code8) * (float)scaleFactors[1];
                        outerStart = EdgeMath.smethod_3(sheet, row, column, row, column - 1, PermissionFlags2.Code4) * (float)scaleFactors[1];
                        outerEnd = EdgeMath.smethod_3(sheet, row, column, row, column - 1, PermissionFlags2.Code8) * (float)scaleFactors[1];
                        middleStart = EdgeMath.smethod_0(sheet, row, column, row, column - 1, PermissionFlags2.Code4, row - 1, column, PermissionFlags2.Code1) * (float)scaleFactors[1];
                        middleEnd = EdgeMath.smethod_0(sheet, row, column, row, column - 1, PermissionFlags2.Code8, row + currentCell.method_44(), column, PermissionFlags2.Code1) * (float)scaleFactors[1];
                        firstLine = spr䟞.ᜀ(new System.Drawing.PointF(x - spacing / 2f, y + outerStart), new System.Drawing.PointF(x - spacing / 2f, y + height - outerEnd));
                        secondLine = spr䟞.ᜀ(new System.Drawing.PointF(x + spacing / 2f, y + innerStart), new System.Drawing.PointF(x + spacing / 2f, y + height - innerEnd));
                        middleLine = spr䟞.ᜀ(new System.Drawing.PointF(x, y + middleStart), new System.Drawing.PointF(x, y + height - middleEnd));
                    }
                    break;
                case 1:
                    edgeKey = (row << 11) + (column << 1);
                    if (!drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges[edgeKey] = 1;
                        innerStart = EdgeMath.smethod_2(sheet, row, column, row - 1, column, PermissionFlags2.Code1) * (float)scaleFactors[0];
                        innerEnd = EdgeMath.smethod_2(sheet, row, column, row - 1, column, PermissionFlags2.Code2) * (float)scaleFactors[0];
                        outerStart = EdgeMath.smethod_3(sheet, row, column, row - 1, column, PermissionFlags2.Code1) * (float)scaleFactors[0];
                        outerEnd = EdgeMath.smethod_3(sheet, row, column, row - 1, column, PermissionFlags2.Code2) * (float)scaleFactors[0];
                        middleStart = EdgeMath.smethod_0(sheet, row, column, row - 1, column, PermissionFlags2.Code1, row, column - 1, PermissionFlags2.Code4) * (float)scaleFactors[0];
                        middleEnd = EdgeMath.smethod_0(sheet, row, column, row - 1, column, PermissionFlags2.Code2, row, column + currentCell.method_50(), PermissionFlags2.Code4) * (float)scaleFactors[0];
                        firstLine = spr䟞.ᜀ(new System.Drawing.PointF(x + innerStart, y + spacing / 2f), new System.Drawing.PointF(x + width - innerEnd, y + spacing / 2f));
                        secondLine = spr䟞.ᜀ(new System.Drawing.PointF(x + outerStart, y - spacing / 2f), new System.Drawing.PointF(x + width - outerEnd, y - spacing / 2f));
                        middleLine = spr䟞.ᜀ(new System.Drawing.PointF(x + middleStart, y), new System.Drawing.PointF(x + width - middleEnd, y));
                    }
                    break;
                case 2:
                    // For right and bottom edges the neighbour lookups use the far corner of a
                    // merged cell, row + method_44() − 1 and column + method_50() − 1.
                    edgeKey = (row << 11) + (column + 1 << 1) + 1;
                    if (!drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges[edgeKey] = 1;
                        int endColumn;
                        if (currentCell.method_50() == 1)
                        {
                            endColumn = column;
                        }
                        else
                        {
                            endColumn = column + currentCell.method_50() - 1;
                        }
                        int endRow;
                        if (currentCell.method_44() == 1)
                        {
                            endRow = row;
                        }
                        else
                        {
                            endRow = row + currentCell.method_44() - 1;
                        }
                        innerStart = EdgeMath.smethod_2(sheet, endRow, endColumn, endRow, endColumn + 1, PermissionFlags2.Code4) * (float)scaleFactors[1];
                        innerEnd = EdgeMath.smethod_2(sheet, endRow, endColumn, endRow, endColumn + 1, PermissionFlags2.Code8) * (float)scaleFactors[1];
                        outerStart = EdgeMath.smethod_3(sheet, endRow, endColumn, endRow, endColumn + 1, PermissionFlags2.Code4) * (float)scaleFactors[1];
                        outerEnd = EdgeMath.smethod_3(sheet, endRow, endColumn, endRow, endColumn + 1, PermissionFlags2.Code8) * (float)scaleFactors[1];
                        middleStart = EdgeMath.smethod_0(sheet, endRow, endColumn, endRow, endColumn + 1, PermissionFlags2.Code4, endRow - 1, endColumn, PermissionFlags2.Code2) * (float)scaleFactors[1];
                        middleEnd = EdgeMath.smethod_0(sheet, endRow, endColumn, endRow, endColumn + 1, PermissionFlags2.Code8, endRow + 1, endColumn, PermissionFlags2.Code2) * (float)scaleFactors[1];
                        firstLine = spr䟞.ᜀ(new System.Drawing.PointF(x - spacing + width, y + outerStart), new System.Drawing.PointF(x - spacing + width, y + height - outerEnd));
                        secondLine = spr䟞.ᜀ(new System.Drawing.PointF(x + spacing + width, y + innerStart), new System.Drawing.PointF(x + spacing + width, y + height - innerEnd));
                        middleLine = spr䟞.ᜀ(new System.Drawing.PointF(x + width, y + middleStart), new System.Drawing.PointF(x + width, y + height - middleEnd));
                    }
                    break;
                case 3:
                    edgeKey = (row + 1 << 11) + (column << 1);
                    if (!drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges[edgeKey] = 1;
                        int endColumn;
                        if (currentCell.method_50() == 1)
                        {
                            endColumn = column;
                        }
                        else
                        {
                            endColumn = column + currentCell.method_50() - 1;
                        }
                        int endRow;
                        if (currentCell.method_44() == 1)
                        {
                            endRow = row;
                        }
                        else
                        {
                            endRow = row + currentCell.method_44() - 1;
                        }
                        innerStart = EdgeMath.smethod_2(sheet, endRow, endColumn, endRow + 1, endColumn, PermissionFlags2.Code1) * (float)scaleFactors[0];
                        innerEnd = EdgeMath.smethod_2(sheet, endRow, endColumn, endRow + 1, endColumn, PermissionFlags2.Code2) * (float)scaleFactors[0];
                        outerStart = EdgeMath.smethod_3(sheet, endRow, endColumn, endRow + 1, endColumn, PermissionFlags2.Code1) * (float)scaleFactors[0];
                        outerEnd = EdgeMath.smethod_3(sheet, endRow, endColumn, endRow + 1, endColumn, PermissionFlags2.Code2) * (float)scaleFactors[0];
                        middleStart = EdgeMath.smethod_0(sheet, endRow, endColumn, endRow + 1, endColumn, PermissionFlags2.Code1, endRow, endColumn - 1, PermissionFlags2.Code8) * (float)scaleFactors[0];
                        middleEnd = EdgeMath.smethod_0(sheet, endRow, endColumn, endRow + 1, endColumn, PermissionFlags2.Code2, endRow, endColumn + currentCell.method_50(), PermissionFlags2.Code8) * (float)scaleFactors[0];
                        firstLine = spr䟞.ᜀ(new System.Drawing.PointF(x + innerStart, y + height - spacing), new System.Drawing.PointF(x + width - innerEnd, y + height - spacing));
                        secondLine = spr䟞.ᜀ(new System.Drawing.PointF(x + outerStart, y + height + spacing), new System.Drawing.PointF(x + width - outerEnd, y + height + spacing));
                        middleLine = spr䟞.ᜀ(new System.Drawing.PointF(x + middleStart, y + height), new System.Drawing.PointF(x + width - middleEnd, y + height));
                    }
                    break;
            }
            firstLine.ᜀ(pen);
            secondLine.ᜀ(pen);
            ((spr䟑)target).ᜀ((spr䟛)firstLine);
            ((spr䟑)target).ᜀ((spr䟛)secondLine);
            // The middle line uses a white pen of width lineWidth / 1.6 with flat caps; e.g. width
            // 3 gives 1.875.
            spr䎰 gapPen = new spr䎰(System.Drawing.Color.White, lineWidth / 1.6f);
            gapPen.ᜀ(System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.DashCap.Flat);
            middleLine.ᜀ(gapPen);
            ((spr䟑)target).ᜀ((spr䟛)middleLine);
            return;
        }
        // startInset and endInset stay 0, so single lines span the full run.
        spr䞾 line = null;
        float startInset = 0f;
        float endInset = 0f;
        switch (side)
        {
            case 0:
                {
                    edgeKey = (row << 11) + (column << 1) + 1;
                    // A vertical edge is drawn again, even if already marked, when
                    // sheet.GetEntry().method_37() is true; horizontal edges never are.
                    if (!drawnEdges.Contains(edgeKey) || sheet.GetEntry().method_37())
                    {
                        drawnEdges[edgeKey] = 1;
                        // Coordinates are rounded to three decimals; e.g. 12.34567 becomes 12.346.
                        float lineX = (float)Math.Round((double)x, 3);
                        line = new spr䞾(new System.Drawing.PointF(lineX, y + startInset), new System.Drawing.PointF(lineX, y + height - endInset));
                    }
                    break;
                }
            case 1:
                {
                    edgeKey = (row << 11) + (column << 1);
                    if (!drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges[edgeKey] = 1;
                        float lineY = (float)Math.Round((double)y, 3);
                        line = new spr䞾(new System.Drawing.PointF(x + startInset, lineY), new System.Drawing.PointF(x + width - endInset, lineY));
                    }
                    break;
                }
            case 2:
                {
                    edgeKey = (row << 11) + (column + 1 << 1) + 1;
                    if (!drawnEdges.Contains(edgeKey) || sheet.GetEntry().method_37())
                    {
                        drawnEdges[edgeKey] = 1;
                        float lineX = (float)Math.Round((double)(x + width), 3);
                        line = new spr䞾(new System.Drawing.PointF(lineX, y + startInset), new System.Drawing.PointF(lineX, y + height - endInset));
                    }
                    break;
                }
            case 3:
                {
                    edgeKey = (row + 1 << 11) + (column << 1);
                    if (!drawnEdges.Contains(edgeKey))
                    {
                        drawnEdges[edgeKey] = 1;
                        float lineY = (float)Math.Round((double)(y + height), 3);
                        line = new spr䞾(new System.Drawing.PointF(x + startInset, lineY), new System.Drawing.PointF(x + width - endInset, lineY));
                    }
                    break;
                }
            // Diagonals are not tracked in drawnEdges and are drawn on every call.
            case 4:
                {
                    line = new spr䞾(new System.Drawing.PointF(x, y + height), new System.Drawing.PointF(x + width, y));
                    break;
                }
            case 5:
                {
                    line = new spr䞾(new System.Drawing.PointF(x, y), new System.Drawing.PointF(x + width, y + height));
                    break;
                }
        }

        if (line != null)
        {
            line.ᜂ = pen;
            ((spr䟑)target).ᜀ((spr䟛)line);
        }
    }

    /// <summary>
    /// Passes each of the six borderSpecs slots to DrawEdge, with its slot number as the side. Null
    /// slots return at once, so after GetDiagonalSpecs only slots 4 and 5 draw.
    /// </summary>
    private void DrawDiagonals(ArrayList specs, int row, int column, float x, float y, float width, float height)
    {
        int index = -1;
        if (specs == null)
        {
            return;
        }
        foreach (ArrayList spec in specs)
        {
            index++;
            DrawEdge(borderGroup, index, spec, row, column, x, y, width, height);
        }
    }

    /// <summary>
    /// Computes contentBounds for the current paragraph in three steps. It takes the text size,
    /// turned for rotation and shrunk if allowed, then a top from verticalAlignment and a left from
    /// horizontalAlignment. It also sets zoomScale and may replace horizontalAlignment. DrawText
    /// calls it after rendering the lines and before ApplyTextTransform.
    /// </summary>
    private void LayoutText()
    {
        float textHeight = 0f;
        float textWidth = 0f;
        float left = 0f;
        float top = 0f;
        zoomScale = 1f;
        if (Math.Abs((double)rotationAngle) < float.Epsilon)
        {
            textHeight = paragraph.TotalBlockHeight;
            textWidth = paragraph.MaxLineWidth;
        }
        else
        {
            // Rotated box, with H = TotalBlockHeight, W = MaxLineWidth and angle θ: width |H / sin
            // θ + W cos θ| and height |W sin θ + H cos θ|; e.g. θ = 45°, H = 10 and W = 40 give
            // about 42.43 by 35.36.
            textWidth = Math.Abs(paragraph.TotalBlockHeight / (float)Math.Sin(3.1415926535897931 * (double)rotationAngle / 180.0) + paragraph.MaxLineWidth * (float)Math.Cos(3.1415926535897931 * (double)rotationAngle / 180.0));
            textHeight = Math.Abs(paragraph.MaxLineWidth * (float)Math.Sin(3.1415926535897931 * (double)rotationAngle / 180.0) + paragraph.TotalBlockHeight * (float)Math.Cos(3.1415926535897931 * (double)rotationAngle / 180.0));
        }
        // The text shrinks only when method_93() is true and it is wider than the cell; both
        // dimensions are scaled by the same factor.
        if (currentCell.method_12().method_93() && (double)textWidth > (double)cellWidth)
        {
            zoomScale = GetShrinkScale(cellWidth, cellHeight, textWidth, textHeight);
            textWidth *= zoomScale;
            textHeight *= zoomScale;
        }
        float linesHeight = 0f;
        // A nonzero FontFactory.smethod_8 height replaces textHeight for positioning, while
        // boxHeight keeps the measured height for the box.
        float fontHeight = FontFactory.smethod_8(currentCell.method_12().method_64());
        float boxHeight = textHeight;
        if (fontHeight != 0f)
        {
            textHeight = fontHeight * (float)scaleFactors[1];
        }
        // The two branches differ in padding. With NeedsRelayout, padding is scaleFactors[1] only
        // beside borders whose smethod_9 weight is above 1, and line sums stop at the full cell
        // height. Otherwise padding is always scaleFactors[1] and sums stop at 85% of the cell
        // height.
        if (paragraph.NeedsRelayout)
        {
            float bottomPadding = 0f;
            float topPadding = 0f;
            if (currentCell.method_33() != null)
            {
                CellFormat5 format = currentCell.method_33().vmethod_2();
                if ((double)EdgeMath.smethod_9(format.method_13().method_5(PermissionFlags2.Code8)) > 1.0)
                {
                    bottomPadding = (float)scaleFactors[1];
                }
                if ((double)EdgeMath.smethod_9(format.method_13().method_5(PermissionFlags2.Code4)) > 1.0)
                {
                    topPadding = (float)scaleFactors[1];
                }
            }
            switch (verticalAlignment)
            {
                case CellAlignment.const_9:
                    top = originY + topPadding;
                    break;
                case CellAlignment.const_0:
                    // When the text is taller than the cell and has more than one line, only lines
                    // up to the cell height are summed, and that sum is placed against the bottom.
                    if (cellHeight < textHeight && paragraph.Lines.Count > 1)
                    {
                        linesHeight = SumLineHeights(linesHeight, 1f);
                        top = originY + cellHeight - linesHeight;
                    }
                    else
                    {
                        top = originY + cellHeight - textHeight - bottomPadding;
                    }
                    break;
                case CellAlignment.const_3:
                    top = originY + topPadding;
                    boxHeight = cellHeight - topPadding - bottomPadding;
                    break;
                case CellAlignment.const_6:
                    top = originY + topPadding;
                    if (paragraph.Lines.Count != 1)
                    {
                        boxHeight = cellHeight - topPadding - bottomPadding;
                    }
                    break;
                // Default alignment centres the text; e.g. a cell 30 high with text 12 high gives
                // top = originY + 9.
                case CellAlignment.const_1:
                default:
                    if (cellHeight < textHeight && paragraph.Lines.Count > 1)
                    {
                        linesHeight = SumLineHeights(linesHeight, 1f);
                        top = originY + (cellHeight - linesHeight) * 0.5f;
                    }
                    else
                    {
                        top = originY + (cellHeight - textHeight) * 0.5f;
                    }
                    break;
            }
        }
        else
        {
            switch (verticalAlignment)
            {
                case CellAlignment.const_9:
                    top = originY + (float)scaleFactors[1];
                    break;
                case CellAlignment.const_0:
                    if (cellHeight < textHeight && paragraph.Lines.Count > 1)
                    {
                        // e.g. with cellHeight 30 the sum stops at the first total of 25.5 or
                        // more, so three 12-point lines stop at 36.
                        linesHeight = SumLineHeights(linesHeight, 0.85f);
                        top = originY + cellHeight - linesHeight;
                    }
                    else
                    {
                        top = originY + cellHeight - textHeight - (float)scaleFactors[1];
                    }
                    break;
                case CellAlignment.const_3:
                    top = originY + (float)scaleFactors[1];
                    boxHeight = cellHeight - 2f * (float)scaleFactors[1];
                    break;
                case CellAlignment.const_6:
                    top = originY + (float)scaleFactors[1];
                    if (paragraph.Lines.Count != 1)
                    {
                        boxHeight = cellHeight - 2f * (float)scaleFactors[1];
                    }
                    break;
                case CellAlignment.const_1:
                default:
                    if (cellHeight < textHeight && paragraph.Lines.Count > 1)
                    {
                        linesHeight = SumLineHeights(linesHeight, 0.85f);
                        top = originY + (cellHeight - linesHeight) * 0.5f + (float)scaleFactors[1];
                    }
                    else
                    {
                        top = originY + (cellHeight - textHeight) * 0.5f;
                    }
                    break;
            }
        }
        // When spr䑑.ᜋ() is true, a single line taller than the cell is centred.
        if (spr䑑.ᜋ() && cellHeight < textHeight && paragraph.Lines.Count == 1)
        {
            top = originY + (cellHeight - textHeight) * 0.5f;
        }
        // const_5 takes the cell's own method_29() alignment, and the field keeps the resolved
        // value afterwards.
        if (horizontalAlignment == CellAlignment.const_5)
        {
            horizontalAlignment = currentCell.method_29();
        }
        // The horizontal margin is 1, or scaleFactors[0] when that is below 0.4.
        float margin = 1f;
        if (scaleFactors[0] < 0.4)
        {
            margin = (float)scaleFactors[0];
        }
        // Rotated text wider than the cell with const_1 or const_2 alignment starts at the left
        // margin instead of being centred.
        if (cellWidth < textWidth && (horizontalAlignment == CellAlignment.const_1 || horizontalAlignment == CellAlignment.const_2) && rotationAngle != 0f)
        {
            left = originX + margin;
        }
        else
        {
            switch (horizontalAlignment)
            {
                case CellAlignment.const_1:
                case CellAlignment.const_2:
                    // Centring: e.g. a cell 64 wide with text 40 wide gives left = originX + 12.
                    left = originX + (cellWidth - textWidth) * 0.5f;
                    break;
                case CellAlignment.const_3:
                    left = originX + margin;
                    // const_3 stretches the box to the cell width minus 2.
                    textWidth = cellWidth - 2f;
                    break;
                case CellAlignment.const_4:
                case CellAlignment.const_6:
                case CellAlignment.const_7:
                    left = originX + margin;
                    break;
                case CellAlignment.const_8:
                    // const_8 puts the box's right side one margin in from the cell's right side.
                    // An alignment not listed here leaves left at 0.
                    left = originX + (cellWidth - textWidth - margin);
                    break;
            }
        }
        // boxHeight, not the font-based textHeight, sets the box height.
        contentBounds = new System.Drawing.RectangleF(left, top, textWidth, boxHeight);
    }

    /// <summary>
    /// Returns the largest factor that fits both ways, keeping at least 1 of width; e.g. a 50 × 20
    /// cell and 96 × 10 text give min(48 / 96, 20 / 10) = 0.5.
    /// </summary>
    private float GetShrinkScale(float availableWidth, float availableHeight, float textWidth, float textHeight)
    {
        return Math.Min(Math.Max((availableWidth - 2f), 1f) / textWidth, availableHeight / textHeight);
    }

    /// <summary>
    /// Half the space left when size is scaled by ratio; e.g. size 40 and ratio 0.5 give 10.
    /// </summary>
    private float GetCenterOffset(float ratio, float size)
    {
        return size * (1f - ratio) * 0.5f;
    }

    /// <summary>
    /// Sets textGroup's matrix: uniform zoomScale scaling, the negated rotationAngle passed with
    /// the point (0, 0), and an anchor passed with MatrixOrder.Append. Angles between −1E−45 and
    /// float.Epsilon count as no rotation.
    /// </summary>
    public void ApplyTextTransform()
    {
        float angle = 0f;
        textGroup.ᜀ((spr䎮)null);
        if (rotationAngle < -1E-45f)
        {
            angle = -rotationAngle;
            textGroup.ᜀ(new spr䎮(1f * zoomScale, 0f, 0f, 1f * zoomScale, 0f, 0f));
            textGroup.ᜄ().ᜀ(angle, new System.Drawing.PointF(0f, 0f));
            double radians = (double)rotationAngle * 3.1415926535897931 / 180.0;
            // Negative angles anchor at (Left − Height·cos θ, Top) of contentBounds; e.g. θ =
            // −30°, Left 10, Top 5 and Height 20 give (−7.32, 5).
            textGroup.ᜄ().ᜁ(contentBounds.Left - (float)((double)contentBounds.Height * Math.Cos(radians)), contentBounds.Top, System.Drawing.Drawing2D.MatrixOrder.Append);
            return;
        }
        if (rotationAngle > float.Epsilon)
        {
            angle = -rotationAngle;
            textGroup.ᜀ(new spr䎮(1f * zoomScale, 0f, 0f, 1f * zoomScale, 0f, 0f));
            textGroup.ᜄ().ᜀ(angle, new System.Drawing.PointF(0f, 0f));
            double radians = (double)rotationAngle * 3.1415926535897931 / 180.0;
            // Positive angles anchor at (Right − Height·cos θ, Bottom); e.g. θ = 30°, Right 100,
            // Bottom 50 and Height 20 give (82.68, 50).
            textGroup.ᜄ().ᜁ(contentBounds.Right - (float)((double)contentBounds.Height * Math.Cos(radians)), contentBounds.Bottom, System.Drawing.Drawing2D.MatrixOrder.Append);
            return;
        }
        // Unrotated text is anchored at the bottom-left corner of contentBounds.
        textGroup.ᜀ(new spr䎮(1f * zoomScale, 0f, 0f, 1f * zoomScale, 0f, 0f));
        textGroup.ᜄ().ᜁ(contentBounds.Left, contentBounds.Bottom, System.Drawing.Drawing2D.MatrixOrder.Append);
    }

    internal void SetCaption(string value)
    {
        caption = value;
    }

    /// <summary>
    /// Works out how far text wider than its cell may spread into empty neighbours, seeking half
    /// the excess plus 1 on each side. It walks left from the cell's column and right up to
    /// sheet.method_145(0), stopping at the first cell that has text or method_161() set. The
    /// widths taken go into leftExtra and rightExtra; both stay 0 when the text fits.
    /// </summary>
    private void MeasureOverflow(float textWidth, float availableWidth, ref float leftExtra, ref float rightExtra)
    {
        float overflow = textWidth - availableWidth;
        leftExtra = 0f;
        rightExtra = 0f;
        if (overflow <= 0f)
        {
            return;
        }
        int cellColumn = currentCell.method_33().method_35();
        int cellRow = currentCell.method_33().method_33();
        int column = cellColumn - 1;
        // e.g. text 130 wide in a 50-wide cell has an excess of 80, so 41 is sought on each side.
        float leftRemaining = (textWidth - availableWidth) / 2f + 1f;
        for (; column >= 0; column--)
        {
            // The neighbour with text or method_161() stops the walk before ExtendOverflow runs,
            // so its column is neither taken nor unbordered.
            if (sheet.FetchCellOrNull(cellRow, column, false).method_56().Length != 0 || sheet.FetchCellOrNull(cellRow, column, false).method_161() || ExtendOverflow(true, column, cellRow, ref leftRemaining, ref leftExtra))
            {
                break;
            }
        }
        column = cellColumn + 1;
        float rightRemaining = (textWidth - availableWidth) / 2f + 1f;
        for (; column <= sheet.method_145(0); column++)
        {
            if (sheet.FetchCellOrNull(cellRow, column, false).method_56().Length != 0 || sheet.FetchCellOrNull(cellRow, column, false).method_161() || ExtendOverflow(false, column, cellRow, ref rightRemaining, ref rightExtra))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Takes one neighbouring column into the overflow. Unless the text is rotated, it also removes
    /// the border line being crossed: leftward, the vertical edge at column + 1 is removed;
    /// rightward, the edge at column is set to null, which CollectBorders and DrawBorders treat as
    /// no line. Returns true once the remaining need fits in this column.
    /// </summary>
    private bool ExtendOverflow(bool leftward, int column, int row, ref float remaining, ref float extra)
    {
        if (leftward)
        {
            if (verticalEdges.ContainsKey((row << 10) + column + 1) && rotationAngle == 0f)
            {
                verticalEdges.Remove((row << 10) + column + 1);
            }
        }
        else if (verticalEdges.ContainsKey((row << 10) + column) && rotationAngle == 0f)
        {
            verticalEdges[(row << 10) + column] = null;
        }
        else if (rotationAngle == 0f)
        {
            verticalEdges.Add((row << 10) + column, null);
        }
        float columnWidth = (float)(sheet.GetColumnWidthInches(column) * 72.0 * scaleFactors[0]);
        bool result = false;
        // e.g. with 41 needed and columns 30 wide, the first column adds 30 and leaves 11, and the
        // second adds 11 and returns true, 41 in all.
        if (remaining < columnWidth)
        {
            extra += remaining;
            result = true;
        }
        else
        {
            extra += columnWidth;
            remaining -= columnWidth;
        }
        return result;
    }

    /// <summary>
    /// Draws one fragment as a single text run inside a new textGroup, wrapped in a group limited
    /// to the cell rectangle.
    /// </summary>
    public void DrawFragment(CellFragment fragment)
    {
        // Font size is the scaled method_42() rounded to a whole number, at least 1; e.g. 11 at
        // scale 1.25 gives 14.
        float size = Math.Max(1f, (float)Math.Round((double)(fragment.class2356_0.method_42() * (float)scaleFactors[0]), 0));
        System.Drawing.Color foreColor = System.Drawing.Color.FromArgb(255, fragment.class2356_0.method_49());
        // Font style bits: 1 bold, 2 italic and 8 for method_17, plus Underline when method_30 is
        // not const_0, matching System.Drawing.FontStyle.
        System.Drawing.FontStyle fontStyle = (System.Drawing.FontStyle)(((fragment.class2356_0.method_10() ? 1 : 0) | (fragment.class2356_0.method_8() ? 2 : 0) | (fragment.class2356_0.method_17() ? 8 : 0) | (int)(((fragment.class2356_0.method_30() != CellValueType.const_0) ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular))));
        FontFactory2 font = FontFactory2.smethod_2(fragment.class2356_0.method_34(), size, fontStyle);
        // The run's y position is originY + cellHeight − font.method_10().
        spr䟔 text = new spr䟔(font.method_13(), foreColor, new System.Drawing.PointF(originX, originY + cellHeight - font.method_10()), fragment.string_0, fragment.class2356_0.method_24(), fragment.class2356_0.method_26());
        // textGroup is replaced, so any text group built earlier is no longer referenced by this
        // field.
        textGroup = new spr䟎();
        ((spr䟑)textGroup).ᜀ((spr䟛)text);
        spr䟎 group = new spr䟎();
        ((spr䟑)group).ᜀ((spr䟛)textGroup);
        // The group receives spr䟞.ᜂ of the cell rectangle and, unless disableClip is set, a spr䞽
        // of the same rectangle.
        group.ᜀ(spr䟞.ᜂ(new System.Drawing.RectangleF(originX, originY, cellWidth, cellHeight)));
        if (disableClip)
        {
            group.ᜀ((spr䞽)null);
        }
        else
        {
            group.ᜀ(new spr䞽(originX, originY, cellWidth, cellHeight));
        }
        ((spr䟑)contentGroup).ᜀ((spr䟛)group);
    }

    /// <summary>
    /// Lays out and draws currentCell's cellItems into contentGroup. It detects complex script,
    /// merges fragments when needed, builds and renders a ParagraphLayout, and places it with
    /// LayoutText and ApplyTextTransform. Finally it limits the result to the cell plus any
    /// overflow. The origin, size, alignment and rotation fields must be set first.
    /// </summary>
    public void DrawText()
    {
        // For complex script, BreakCharacters.method_3 supplies line breaks that are passed to
        // ParagraphLayout.
        bool complexScript = LayoutChecker.smethod_0(cellItems);
        ArrayList lineBreaks = new ArrayList();
        if (complexScript)
        {
            BreakCharacters breaker = new BreakCharacters();
            lineBreaks = breaker.method_3(cellItems);
        }
        // Fragments are merged by CellMerger.smethod_2 when method_72() is const_3 or method_29()
        // is const_6. This is skipped only when the text is not complex script, method_29() is
        // const_8 and method_35() is const_1 or const_4.
        if (complexScript || currentCell.method_29() != CellAlignment.const_8 || (currentCell.method_35() != CellValueType.const_1 && currentCell.method_35() != CellValueType.const_4))
        {
            if ((currentCell.method_12() != null && currentCell.method_12().method_72() == CellAlignment.const_3) || currentCell.method_29() == CellAlignment.const_6)
            {
                CellMerger.smethod_2(cellItems);
            }
        }
        // Printing passes Color.Black to each fragment's class2356_0.method_50, so the fragments
        // themselves are changed.
        if (isPrinting)
        {
            foreach (object item in cellItems)
            {
                CellFragment fragment = (CellFragment)item;
                fragment.class2356_0.method_50(System.Drawing.Color.Black);
            }
        }
        // In displayMode 0 nothing is drawn when every row from method_57().int_0 to int_2 has
        // zero pixel height. The loop runs only when the cell's row is int_0, so a cell starting
        // on any other row also returns here.
        if (displayMode == 0)
        {
            bool allHidden = true;
            for (int row = currentCell.method_57().int_0; currentCell.method_40() == currentCell.method_57().int_0 && row <= currentCell.method_57().int_2; row++)
            {
                if (sheet.GetRowHeightInPixels(row) > 0)
                {
                    allHidden = false;
                    break;
                }
            }
            if (allHidden)
            {
                return;
            }
        }
        // A new ParagraphLayout is built on every call. It receives textOptions and renders into a
        // fresh textGroup, with the flag set true when method_66() is 255.
        paragraph = new ParagraphLayout(cellItems, currentCell, zoomLevel, displayMode, scaleFactors, complexScript, lineBreaks, context.method_32());
        paragraph.spr䟒_0 = textOptions;
        textGroup = new spr䟎();
        paragraph.RenderLines(textGroup, currentCell.method_12().method_66() == 255);
        LayoutText();
        // The label goes straight into contentGroup, outside textGroup, so it does not receive
        // textGroup's matrix, and it comes before the text in the group.
        if (needsLabel)
        {
            spr䟙 label = new spr䟙(contentBounds, labelText);
            ((spr䟑)contentGroup).ᜀ((spr䟛)label);
            needsLabel = false;
        }
        ApplyTextTransform();
        spr䟎 group = new spr䟎();
        ((spr䟑)group).ᜀ((spr䟛)textGroup);
        float leftExtra = 0f;
        float rightExtra = 0f;
        // Overflow space is measured only for const_1 alignment and when method_55() is false.
        if (horizontalAlignment == CellAlignment.const_1 && !currentCell.method_55())
        {
            MeasureOverflow(contentBounds.Width, cellWidth, ref leftExtra, ref rightExtra);
        }
        // The clip box is the cell plus 0.3 on every side, widened by the overflow on each side;
        // e.g. a cell at x 100, 50 wide, with 20 on the left gives x 79.7 and width 70.6.
        System.Drawing.RectangleF clip = new System.Drawing.RectangleF(originX - leftExtra - 0.3f, originY - 0.3f, cellWidth + leftExtra + rightExtra + 0.6f, cellHeight + 0.6f);
        // spr䟞.ᜂ of the clip box is added only when the text box does not fit inside it.
        if (!clip.Contains(contentBounds))
        {
            group.ᜀ(spr䟞.ᜂ(clip));
        }
        // Rotated text receives no spr䞽 region.
        if (disableClip)
        {
            group.ᜀ((spr䞽)null);
        }
        else if (rotationAngle == 0f)
        {
            group.ᜀ(new spr䞽(clip));
        }
        ((spr䟑)contentGroup).ᜀ((spr䟛)group);
    }

    /// <summary>
    /// Returns the SizeF of text in the given font at the current horizontal scale, built the same
    /// way as in DrawFragment but in black at the origin.
    /// </summary>
    public System.Drawing.SizeF MeasureText(string text, FontRecord font)
    {
        CellFragment fragment = new CellFragment();
        fragment.string_0 = text;
        fragment.class2356_0 = font;
        // The size is rounded through an int cast before the minimum of 1 is applied; e.g. 10 at
        // scale 0.04 rounds to 0 and becomes 1.
        float size = (float)Math.Max(1, (int)Math.Round((double)(fragment.class2356_0.method_42() * (float)scaleFactors[0]), 0));

        System.Drawing.FontStyle fontStyle = (System.Drawing.FontStyle)(((fragment.class2356_0.method_10() ? 1 : 0) | (fragment.class2356_0.method_8() ? 2 : 0) | (fragment.class2356_0.method_17() ? 8 : 0) | (int)(((fragment.class2356_0.method_30() != CellValueType.const_0) ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular))));
        return new spr䟔(FontFactory2.smethod_2(fragment.class2356_0.method_34(), size, fontStyle).method_13(), System.Drawing.Color.Black, new System.Drawing.PointF(0f, 0f), fragment.string_0, fragment.class2356_0.method_24(), fragment.class2356_0.method_26()).ᜍ();
    }

    /// <summary>
    /// Same measurement as MeasureText, for an existing fragment.
    /// </summary>
    public System.Drawing.SizeF MeasureFragment(CellFragment fragment)
    {
        float size = (float)Math.Max(1, (int)Math.Round((double)(fragment.class2356_0.method_42() * (float)scaleFactors[0]), 0));
        System.Drawing.FontStyle fontStyle = (System.Drawing.FontStyle)(((fragment.class2356_0.method_10() ? 1 : 0) | (fragment.class2356_0.method_8() ? 2 : 0) | (fragment.class2356_0.method_17() ? 8 : 0) | (int)(((fragment.class2356_0.method_30() != CellValueType.const_0) ? System.Drawing.FontStyle.Underline : System.Drawing.FontStyle.Regular))));
        return new spr䟔(FontFactory2.smethod_2(fragment.class2356_0.method_34(), size, fontStyle).method_13(), System.Drawing.Color.Black, new System.Drawing.PointF(0f, 0f), fragment.string_0, fragment.class2356_0.method_24(), fragment.class2356_0.method_26()).ᜍ();
    }

    public void Prepare()
    {
    }

    public void Complete()
    {
    }

    /// <summary>
    /// Starts a new imageGroup. The registry is created only if absent, so images registered
    /// earlier but not yet committed are kept.
    /// </summary>
    internal void BeginImages()
    {
        imageGroup = new spr䟎();
        if (imageRegistry == null)
        {
            imageRegistry = new FontEventArgs();
        }
    }

    /// <summary>
    /// Appends a shape to imageGroup; BeginImages must have run first.
    /// </summary>
    public void AddShape(spr䟛 shape)
    {
        ((spr䟑)imageGroup).ᜀ(shape);
    }

    /// <summary>
    /// Creates an image at the origin plus offsetX and offsetY, sized to the cell. With a
    /// currentCell, imageGroup receives the cell rectangle as a spr䞽 (or null under disableClip)
    /// and the method returns. Only when there is no currentCell is the image appended to
    /// imageGroup.
    /// </summary>
    public void DrawImage(System.IO.Stream stream)
    {
        spr䟚 image = spr䟚.ᜀ(new System.Drawing.PointF(originX + offsetX, originY + offsetY), new System.Drawing.SizeF(cellWidth, cellHeight), stream);
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(originX + offsetX, originY + offsetY, cellWidth, cellHeight);
        if (currentCell != null)
        {
            if (disableClip)
            {
                imageGroup.ᜀ((spr䞽)null);
                return;
            }
            imageGroup.ᜀ(new spr䞽(rectangleF));
            return;
        }
        ((spr䟑)imageGroup).ᜀ((spr䟛)image);
    }

    /// <summary>
    /// Creates an image like DrawImage does, but files it in imageRegistry for CommitImages instead
    /// of adding it to a group, and returns it.
    /// </summary>
    public spr䟚 RegisterImage(System.IO.Stream stream, ChartObject chart)
    {
        spr䟚 image = spr䟚.ᜀ(new System.Drawing.PointF(originX + offsetX, originY + offsetY), new System.Drawing.SizeF(cellWidth, cellHeight), stream);
        // The key is (method_61().method_127() + 1) × 100000 + method_7(); e.g. 2 and 37 give
        // 300037.
        imageRegistry.method_1((chart.method_61().method_127() + 1) * 100000 + chart.method_7(), image);
        return image;
    }

    /// <summary>
    /// Wraps each registered image in its own group that carries image.ᜆ and appends these groups
    /// to imageGroup. It then attaches imageGroup to rootGroup and starts an empty registry.
    /// </summary>
    public void CommitImages()
    {
        for (int i = 0; i < imageRegistry.method_4(); i++)
        {
            spr䟎 group = new spr䟎();
            spr䟚 image = (spr䟚)imageRegistry.method_13(i);
            ((spr䟑)group).ᜀ((spr䟛)image);
            group.ᜀ(image.ᜆ);
            ((spr䟑)imageGroup).ᜀ((spr䟛)group);
        }

        ((spr䟑)rootGroup).ᜀ((spr䟛)imageGroup);
        imageRegistry = new FontEventArgs();
    }

    /// <summary>
    /// For each conditional style on currentCell whose vmethod_1() is false, clears
    /// currentCell.method_64() if it exists.
    /// </summary>
    internal void ClearConditionalValues()
    {
        if (currentCell.hashtable_0 != null && currentCell.hashtable_0.Count > 0)
        {
            LayoutContext cell = currentCell;
            foreach (object key in conditionalStyleKeys)
            {
                CellStyle3 style = (CellStyle3)cell.hashtable_0[key];
                if (style != null && !style.vmethod_1() && currentCell.method_64() != null)
                {
                    currentCell.method_64().Clear();
                }
            }
        }
    }

    /// <summary>
    /// Asks each conditional style on currentCell, in conditionalStyleKeys order, to build a group
    /// for the cell rectangle with vmethod_0, and appends each non-null result to conditionalGroup.
    /// </summary>
    internal void DrawConditionalFormats()
    {
        if (currentCell.hashtable_0 != null && currentCell.hashtable_0.Count > 0)
        {
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(originX, originY, cellWidth, cellHeight);
            LayoutContext cell = currentCell;

            foreach (object key in conditionalStyleKeys)
            {
                CellStyle3 style = (CellStyle3)cell.hashtable_0[key];
                if (style != null)
                {
                    // IconSetStyle is skipped when sheet.GetEntry().method_8().method_72() is
                    // const_9; the other styles are always built.
                    if (!(style is IconSetStyle) || sheet.GetEntry().method_8().method_72() != CellAlignment.const_9)
                    {
                        spr䟎 group = style.vmethod_0(bounds, scaleFactors, cell.method_31());
                        if (group != null)
                        {
                            if (conditionalGroup == null)
                            {
                                conditionalGroup = new spr䟎();
                            }
                            ((spr䟑)conditionalGroup).ᜀ((spr䟛)group);
                            // After a style has drawn, method_64() is cleared when that style's
                            // vmethod_1() is false, as in ClearConditionalValues.
                            if (!style.vmethod_1() && cell.method_64() != null)
                            {
                                cell.method_64().Clear();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds line heights from paragraph.Lines to total in order and stops after the line that
    /// brings it to cellHeight × ratio or more, so the result can exceed that limit.
    /// </summary>
    internal float SumLineHeights(float total, float ratio)
    {
        foreach (TextLayoutLine line in paragraph.Lines)
        {
            total += line.LineHeight;
            if (total >= cellHeight * ratio)
            {
                break;
            }
        }
        return total;
    }
}
