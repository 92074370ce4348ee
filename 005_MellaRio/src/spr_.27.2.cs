/*
 * Turns a rectangular range of grid cells into drawing objects: cell fills (solid, hatch or
 * gradient), border lines with dash patterns, default gridlines, text placed with alignment,
 * rotation and shrinking, and pictures. The fill pass ᜀ(float, float, spr᩺) groups cells into
 * regions and paints each through ᜍ. ᜋ collects each cell's border pens into wmq and wmr, which
 * ᜁ(float, float, spr᩺) joins into runs and draws, and ᜁ(float, float) adds gridlines on edges not
 * yet in ᜰ. Shared state ties these together: wmc, wmd, wmb and wma describe the current
 * rectangle, ᜩ the current cell, and ᜰ records edge keys already drawn so later passes skip them.
 * Cells are keyed as (row << 10) + column, and edges as (row << 11) + (column << 1) plus 1 for a
 * vertical edge or 0 for a horizontal one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;

internal partial class spr᳭
{
    /// <summary>
    /// Supplies the lwl table that GetSolidBrush uses as a brush cache, shared under a lock.
    /// </summary>
    private sprᡢ owner;

    /// <summary>
    /// Maps cell keys ((row &lt;&lt; 10) + column) to sprᱡ cell objects; the fill pass reads each
    /// cell's spans and fill properties from here, and ᜎ replaces the table.
    /// </summary>
    public Hashtable wmp = new Hashtable();

    /// <summary>
    /// Pen lists for horizontal edges, keyed by the cell whose top edge they draw; ᜋ stores a
    /// cell's bottom border under the key of the row below. Each pen is [width, Color, akn style],
    /// and the border pass appends a run length as element 3.
    /// </summary>
    public Hashtable wmq = new Hashtable();

    /// <summary>
    /// Pen lists for vertical edges, keyed by the cell whose left edge they draw; a right border is
    /// stored under the key of column + 1. Same layout as wmq.
    /// </summary>
    public Hashtable wmr = new Hashtable();

    /// <summary>
    /// Set of edge keys already drawn or claimed by a merged span; the line drawer adds to it and
    /// skips keys already present, and ᜁ(float, float) clears it after the gridlines.
    /// </summary>
    public Hashtable ᜰ = new Hashtable();

    /// <summary>
    /// wlw..wly is the inclusive row range and wlx..wlz the inclusive column range that every pass
    /// loops over.
    /// </summary>
    public int wlw;

    public int wlx;

    public int wly;

    public int wlz;

    /// <summary>
    /// wma, wmb, wmc and wmd hold the current rectangle's height, width, x and y; the fill and
    /// border passes write them before drawing, and the text and picture code reads them.
    /// </summary>
    public float wma;

    public float wmb;

    public float wmc;

    public float wmd;

    /// <summary>
    /// wme and wmf are passed unchanged to the fi layout built in ᜉ.
    /// </summary>
    public int wme;

    public int wmf;

    public float wmg;

    public float wmh;

    /// <summary>
    /// Fill colour of the current region, set from amz.ᜀ in the fill pass and read by the solid
    /// fill ᜂ(RectangleF).
    /// </summary>
    public Color wmi;

    /// <summary>
    /// When true, the fill pass and ᜍ return at once, and line and text colours are forced to
    /// black.
    /// </summary>
    public bool wmj;

    /// <summary>
    /// Six-slot pen list rebuilt by GetEdgeBorders and GetDiagonalBorders: slots 0 to 3 are left,
    /// top, right and bottom, slots 4 and 5 the two diagonals; empty slots stay null.
    /// </summary>
    public ArrayList ᜑ;

    /// <summary>
    /// wmk picks the vertical placement and wml the horizontal placement of text in LayoutText; a
    /// wml of bwo.ᜅ is replaced with the cell's own vhz().
    /// </summary>
    public bwo wmk;

    public bwo wml;

    /// <summary>
    /// Text rotation in degrees; zero keeps the unrotated layout, while positive and negative
    /// values anchor the text at different corners in ᜅ.
    /// </summary>
    public float wmm;

    public string wms = null;

    /// <summary>
    /// Text bounds computed by LayoutText; ᜅ anchors the text transform to one of its corners, and
    /// ᜉ draws the optional marker over it.
    /// </summary>
    public RectangleF wmt;

    /// <summary>
    /// wmu and wmv offset pictures from the cell origin (wmc, wmd).
    /// </summary>
    public float wmu;

    public float wmv;

    /// <summary>
    /// Edge keys touched by cells that have a fill: the value is 1 when the edge had no border, and
    /// 0 once a later cell gave it one.
    /// </summary>
    private Hashtable filledEdges = new Hashtable();

    /// <summary>
    /// Layout built in ᜉ; LayoutText reads its ᜃ as height and fpk as width.
    /// </summary>
    private fi textLayout;

    /// <summary>
    /// Queried for row and column sizes, cell styles and neighbour cells throughout.
    /// </summary>
    public atu ᜟ;

    public string ᜠ;

    public Color ᜡ;

    public float ᜢ;

    public bool ᜣ = false;

    public bool ᜤ = false;

    /// <summary>
    /// When set, ᜉ adds one marker built from wmt and ᜦ and then clears the flag, so the marker
    /// appears only once.
    /// </summary>
    public bool ᜥ;

    public string ᜦ = null;

    /// <summary>
    /// Current cell; the fill pass sets it per region, and most drawing methods read its spans and
    /// style from it.
    /// </summary>
    public sprᱡ ᜩ;

    /// <summary>
    /// Text runs processed and laid out by ᜉ.
    /// </summary>
    public ArrayList ᜪ;

    /// <summary>
    /// Scale factors: ᜫ[0] scales column widths, pen widths and text sizes, and ᜫ[1] scales row
    /// heights.
    /// </summary>
    public double[] ᜫ;

    /// <summary>
    /// Pictures keyed by the number built in ᜀ(Stream, sprả); created by ᜄ and emptied by ᜌ.
    /// </summary>
    private apf pictures;

    /// <summary>
    /// Shrink scale applied to text; 1 means no shrinking. LayoutText resets it before each layout.
    /// </summary>
    public float ᜮ;

    /// <summary>
    /// When true, fills, text and pictures are added without a clip rectangle.
    /// </summary>
    public bool ᜯ;

    /// <summary>
    /// Three keys that ᜆ looks up in ᜩ.vgs, in this order.
    /// </summary>
    private static string[] formatKeys;

    public spr᳭(sprᡢ A_0)
    {
        owner = A_0;
    }

    private void ResetTextState()
    {
        wms = null;
        ᜮ = 1f;
    }

    /// <summary>
    /// Lays out and emits the current cell's text, then clears wms and resets the shrink scale so
    /// the next cell starts unscaled.
    /// </summary>
    public void ᜃ()
    {
        ᜉ();
        ResetTextState();
    }

    /// <summary>
    /// Draws default gridlines for the range starting at (A_0, A_1), which also become wmc and wmd.
    /// Each visible cell side is drawn unless a stored pen with a nonzero style covers it. Sides on
    /// the range's outer rim (column wlx, row wlw, column wlz, row wly) use outerPen. Inner sides
    /// use innerPen and are drawn only when their edge key is not yet in ᜰ, so edges claimed by
    /// earlier border and merge passes are kept.
    /// </summary>
    internal void ᜂ(float A_0, float A_1)
    {
        wmd = A_1;
        wmc = A_0;
        int edgeKey = 0;
        // The pens follow StoreBorder's [width, Color, style] layout: the rim pen is 1 × ᜫ[0] wide
        // with style akn.ᜌ, and the inner pen 0.6 × ᜫ[0] with akn.ᜂ. With ᜫ[0] = 1.5 that gives
        // 1.5 and 0.9.
        ArrayList outerPen = new ArrayList();
        ArrayList innerPen = new ArrayList();
        outerPen.Add(1f * (float)ᜫ[0]);
        innerPen.Add(0.6f * (float)ᜫ[0]);
        outerPen.Add(Color.Black);
        innerPen.Add(Color.Black);
        outerPen.Add(akn.ᜌ);
        innerPen.Add(akn.ᜂ);
        float x = A_0;
        float y = A_1;

        foreach (DictionaryEntry entry in filledEdges)
        {
            if (entry.Value.ToString() != "d" || ᜰ.Contains((int)entry.Key))
            {
                continue;
            }

            ᜰ[(int)entry.Key] = 1;
        }

        // Rows and columns whose scaled size is exactly zero are skipped, so they get no gridlines
        // and do not move the drawing position.
        for (int row = wlw; row <= wly; row++)
        {
            float rowHeight = (float)ᜫ[1] * (float)ᜟ.oww(row);
            if (rowHeight == 0f)
            {
                continue;
            }

            x = A_0;
            for (int column = wlx; column <= wlz; column++)
            {
                // Column widths carry an extra factor of 72 that row heights from oww do not, as
                // in the other passes that use ows and oww.
                float columnWidth = (float)ᜫ[0] * (float)ᜟ.ows(column) * 72f;
                if (columnWidth == 0f)
                {
                    continue;
                }

                // Left edge example: row 2, column 3 gives edge key 4096 + 6 + 1 = 4103 and cell
                // key 2048 + 3 = 2051.
                edgeKey = (row << 11) + (column << 1) + 1;
                bool hasBorder = false;
                int cellKey = (row << 10) + column;
                if (wmr.ContainsKey(cellKey))
                {
                    ArrayList pen = wmr[cellKey] as ArrayList;
                    if ((akn)pen[2] != 0)
                    {
                        hasBorder = true;
                    }
                }

                if (!hasBorder)
                {
                    if (column == wlx)
                    {
                        ᜀ(wmn, 0, outerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                    else if (!ᜰ.Contains(edgeKey))
                    {
                        ᜀ(wmn, 0, innerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                }

                // Top edge drops the +1, so row 2, column 3 gives 4102.
                edgeKey = (row << 11) + (column << 1);
                hasBorder = false;
                cellKey = (row << 10) + column;
                if (wmq.ContainsKey(cellKey))
                {
                    ArrayList pen = wmq[cellKey] as ArrayList;
                    if ((akn)pen[2] != 0)
                    {
                        hasBorder = true;
                    }
                }

                if (!hasBorder)
                {
                    if (row == wlw)
                    {
                        ᜀ(wmn, 1, outerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                    else if (!ᜰ.Contains(edgeKey))
                    {
                        ᜀ(wmn, 1, innerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                }

                // The right edge uses the left-edge key of column + 1, so neighbouring cells share
                // one key per edge, and ᜰ lets only the first drawing through.
                edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                hasBorder = false;
                cellKey = (row << 10) + column + 1;
                if (wmq.ContainsKey(cellKey))
                {
                    ArrayList pen = wmq[cellKey] as ArrayList;
                    if ((akn)pen[2] != 0)
                    {
                        hasBorder = true;
                    }
                }

                if (!hasBorder)
                {
                    if (column == wlz)
                    {
                        ᜀ(wmn, 2, outerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                    else if (!ᜰ.Contains(edgeKey))
                    {
                        ᜀ(wmn, 2, innerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                }

                // Bottom edge uses the top-edge key of row + 1.
                edgeKey = ((row + 1) << 11) + (column << 1);
                hasBorder = false;
                cellKey = ((row + 1) << 10) + column;
                if (wmq.ContainsKey(cellKey))
                {
                    ArrayList pen = wmq[cellKey] as ArrayList;
                    if ((akn)pen[2] != 0)
                    {
                        hasBorder = true;
                    }
                }

                if (!hasBorder)
                {
                    if (row == wly)
                    {
                        ᜀ(wmn, 3, outerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                    else if (!ᜰ.Contains(edgeKey))
                    {
                        ᜀ(wmn, 3, innerPen, row, column, x, y, columnWidth, rowHeight);
                    }
                }

                x += columnWidth;
            }

            y += rowHeight;
        }
    }

    /// <summary>
    /// Gradient fill: ana.ᜀ turns the two fully opaque colours of ᜩ.ᜑ(), plus its ᜧ() and ᜣ(), into
    /// shapes inside A_0, and the end colour becomes white when sqr.ᜁ() holds. The shapes go into
    /// one container that is clipped to A_0 unless ᜯ is set, and that container is appended to ᜭ.
    /// </summary>
    internal void ᜀ(RectangleF A_0)
    {
        Color startColor = Color.FromArgb(255, ᜩ.ᜑ().ᜯ());
        Color endColor = Color.FromArgb(255, ᜩ.ᜑ().ᜉ());
        if (ᜩ.ᜑ().sqr.ᜁ())
        {
            endColor = Color.White;
        }

        ArrayList shapes = ana.ᜀ(startColor, endColor, A_0, ᜩ.ᜑ().ᜧ(), ᜩ.ᜑ().ᜣ());
        __ne091590ee55907f97b31bcfa obj = new __ne091590ee55907f97b31bcfa();
        if (!ᜯ)
        {
            obj.ᜀ(new __n030d291baa8f2b439b34b498(A_0));
        }
        else
        {
            obj.ᜀ((__n030d291baa8f2b439b34b498)null);
        }

        obj.ᜀ(new sprᶀ(A_0));
        foreach (sprᶀ item in shapes)
        {
            ((__n208eb1d30645b263f7582b5b)obj).ᜁ((spr᱉)item);
        }

        ((__n208eb1d30645b263f7582b5b)ᜭ).ᜁ((spr᱉)obj);
    }

    /// <summary>
    /// Returns the brush for a colour from the owner's lwl table, keyed by ToArgb(), creating and
    /// storing it on first use. The table stays locked for the whole lookup and insert, so
    /// concurrent callers that share the owner create each colour's brush once. The lockTaken
    /// pattern releases the lock only if it was acquired.
    /// </summary>
    private sprᨢ GetSolidBrush(Color A_0)
    {
        Hashtable cache = owner.lwl;
        bool lockTaken = false;
        sprᨢ result;
        try
        {
            Monitor.Enter(cache, ref lockTaken);
            sprᨢ brush = (sprᨢ)owner.lwl[A_0.ToArgb()];

            if (brush == null)
            {
                brush = new __ndce2560814da83e8d69bef09(__nc31b1f5ba050966a9c1cae36.ᜀ(A_0));
                owner.lwl[A_0.ToArgb()] = brush;
            }

            result = brush;
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(cache);
            }
        }

        return result;
    }

    /// <summary>
    /// Solid fill with wmi. White returns early, and the test uses an opaque copy, so white at any
    /// alpha counts. IsEmpty is checked on wmi itself because FromArgb(255, Color.Empty) yields
    /// opaque black, which passes the white test.
    /// </summary>
    internal void ᜂ(RectangleF A_0)
    {
        Color color = Color.FromArgb(255, wmi);
        if (color.R == 255 && color.G == 255 && color.B == 255)
        {
            return;
        }

        if (wmi.IsEmpty)
        {
            return;
        }

        // The shape covers the whole current rectangle plus 0.15 in width and height, while the
        // clip is the inset A_0 from ᜍ. Example: a 50 × 15 cell gives a 50.15 × 15.15 shape, so
        // fills of neighbouring cells overlap slightly.
        sprᶀ shape = sprᶀ.ᜀ(new RectangleF(wmc, wmd, wmb + 0.15f, wma + 0.15f), true);
        color = Color.FromArgb(255, wmi);
        shape.ᜀ(GetSolidBrush(color));
        __ne091590ee55907f97b31bcfa obj = new __ne091590ee55907f97b31bcfa();
        ((__n208eb1d30645b263f7582b5b)obj).ᜁ((spr᱉)shape);
        if (!ᜯ)
        {
            obj.ᜀ(new __n030d291baa8f2b439b34b498(A_0));
        }
        else
        {
            obj.ᜀ((__n030d291baa8f2b439b34b498)null);
        }

        ((__n208eb1d30645b263f7582b5b)ᜭ).ᜁ((spr᱉)obj);
    }

    /// <summary>
    /// Hatch fill: amz.ᜀ maps ᜩ.ᜑ().ᜥ() to a HatchStyle, which is drawn with the two opaque colours
    /// of ᜩ.ᜑ(). The background colour turns white when sqr.ᜁ() holds. Clipping and the append to ᜭ
    /// work as in the gradient fill.
    /// </summary>
    internal void ᜁ(RectangleF A_0)
    {
        sprᶀ shape = sprᶀ.ᜀ(A_0, true);
        HatchStyle hatchStyle = amz.ᜀ(ᜩ.ᜑ().ᜥ());
        Color foreColor = Color.FromArgb(255, ᜩ.ᜑ().ᜯ());
        Color backColor = Color.FromArgb(255, ᜩ.ᜑ().ᜉ());
        if (ᜩ.ᜑ().sqr.ᜁ())
        {
            backColor = Color.White;
        }

        sprᷟ brush = new sprᷟ(hatchStyle, __nc31b1f5ba050966a9c1cae36.ᜀ(foreColor), __nc31b1f5ba050966a9c1cae36.ᜀ(backColor));
        shape.ᜀ((sprᨢ)brush);
        __ne091590ee55907f97b31bcfa obj = new __ne091590ee55907f97b31bcfa();
        ((__n208eb1d30645b263f7582b5b)obj).ᜁ((spr᱉)shape);
        if (!ᜯ)
        {
            obj.ᜀ(new __n030d291baa8f2b439b34b498(A_0));
        }
        else
        {
            obj.ᜀ((__n030d291baa8f2b439b34b498)null);
        }

        ((__n208eb1d30645b263f7582b5b)ᜭ).ᜁ((spr᱉)obj);
    }

    /// <summary>
    /// Chooses the fill for the current rectangle: gradient when ᜩ.ᜑ().ᜎ() holds, solid when ᜥ() is
    /// 0 or da.ᜊ, and hatch otherwise. Nothing is drawn while wmj is set.
    /// </summary>
    internal void ᜍ()
    {
        if (wmj)
        {
            return;
        }

        // Insets 0.3 on each side: a cell at (10, 20) sized 50 × 15 gives (10.3, 20.3) sized 49.4
        // × 14.4.
        RectangleF rectF = new RectangleF(wmc + 0.3f, wmd + 0.3f, wmb - 0.6f, wma - 0.6f);
        if (ᜩ.ᜑ().ᜎ())
        {
            ᜀ(rectF);
        }
        else if (ᜩ.ᜑ().ᜥ() == 0 || ᜩ.ᜑ().ᜥ() == da.ᜊ)
        {
            ᜂ(rectF);
        }
        else
        {
            ᜁ(rectF);
        }
    }

    /// <summary>
    /// Starts a fresh ᜬ container, which text and markers are appended to later.
    /// </summary>
    internal void ᜂ()
    {
        ᜬ = new __ne091590ee55907f97b31bcfa();
    }

    /// <summary>
    /// Starts a fresh ᜭ container and empties wmp, wmq and wmr, so cell and border data from a
    /// previous range is not reused.
    /// </summary>
    internal void ᜎ()
    {
        ᜭ = new __ne091590ee55907f97b31bcfa();
        wmp = new Hashtable();
        wmq = new Hashtable();
        wmr = new Hashtable();
    }

    /// <summary>
    /// Resets the line container wmn, the drawn-edge set ᜰ and filledEdges.
    /// </summary>
    internal void ᜇ()
    {
        wmn = new __ne091590ee55907f97b31bcfa();
        ᜰ = new Hashtable();
        filledEdges = new Hashtable();
    }

    /// <summary>
    /// Adds gridlines when ᜟ.owm().ᜑ() holds, appends all lines collected in wmn to wlu, then
    /// clears ᜰ. Borders drawn into wmn before this call have already claimed their edges, so the
    /// gridlines skip them.
    /// </summary>
    internal void ᜁ(float A_0, float A_1)
    {
        if (ᜟ.owm().ᜑ())
        {
            ᜂ(A_0, A_1);
        }

        ((__n208eb1d30645b263f7582b5b)wlu).ᜁ((spr᱉)wmn);
        ᜰ.Clear();
    }

    /// <summary>
    /// Fill pass over the range starting at (A_0, A_1). The first loop groups the cells in wmp into
    /// regions: a merged cell is its own region, and a single cell grows right across neighbours
    /// with the same fill, then downward while each lower row matches that width. The second loop
    /// sums each region's extent, sets wmc, wmd, wmb, wma, ᜩ and wmi, and lets ᜍ paint it.
    /// </summary>
    internal void ᜀ(float A_0, float A_1, spr᩺ A_2)
    {
        if (wmj)
        {
            return;
        }

        float x = A_0;
        float y = A_1;
        // covered marks cells already inside a region so they do not start their own; regions maps
        // each region's top-left cell key to its sprᱡ.
        Hashtable covered = new Hashtable();
        Hashtable regions = new Hashtable();
        for (int row = wlw; row <= wly; row++)
        {
            for (int column = wlx; column <= wlz; column++)
            {
                int key = (row << 10) + column;
                if (!wmp.Contains(key))
                {
                    continue;
                }

                sprᱡ cell = wmp[key] as sprᱡ;
                sprᱡ region = new sprᱡ(row, column);
                region.ᜀ(cell.vic());
                region.ᜁ(cell.vid());
                // Merged cells (spanning more than one row or column) keep their own spans and are
                // never grown or joined.
                if (cell.vid() > 1 || cell.vic() > 1)
                {
                    regions[key] = region;
                    covered[key] = 1;
                    continue;
                }

                if (covered.Contains(key))
                {
                    continue;
                }

                // rowCount starts at the cell's row span and columnCount at its column span, both
                // 1 for a single cell; on lower rows columnCount restarts at 0.
                int rowCount = cell.vic();
                int columnCount = cell.vid();
                for (int currentRow = row; currentRow <= wly; currentRow++)
                {
                    if (currentRow > row)
                    {
                        columnCount = 0;
                    }

                    for (int currentColumn = column; currentColumn <= wlz; currentColumn++)
                    {
                        int otherKey = (currentRow << 10) + currentColumn;
                        if (otherKey == key)
                        {
                            continue;
                        }

                        if (currentRow < row + cell.vic() && currentColumn < column + cell.vid())
                        {
                            continue;
                        }

                        // On lower rows, cells more than one column past the region's width are
                        // ignored, so the count there reaches at most the width plus one.
                        if (currentRow > row && currentColumn > column + region.vid())
                        {
                            continue;
                        }

                        bool differs;
                        // A neighbour ends the run when it is already covered, missing from wmp,
                        // merged, or different in fill. Gradient cells compare six properties;
                        // other cells compare the two colours and ᜥ().
                        if (covered.Contains(otherKey) || !wmp.Contains(otherKey))
                        {
                            differs = true;
                        }
                        else
                        {
                            sprᱡ other = wmp[otherKey] as sprᱡ;
                            if (other.vid() > 1 || other.vic() > 1)
                            {
                                differs = true;
                            }
                            else if (cell.ᜑ().ᜎ())
                            {
                                differs = other.ᜑ().ᜯ() != cell.ᜑ().ᜯ()
                                    || other.ᜑ().ᜉ() != cell.ᜑ().ᜉ()
                                    || other.ᜑ().ᜧ() != cell.ᜑ().ᜧ()
                                    || other.ᜑ().ᜣ() != cell.ᜑ().ᜣ()
                                    || other.ᜑ().ᜎ() != cell.ᜑ().ᜎ()
                                    || other.ᜑ().sqr.ᜁ() != cell.ᜑ().sqr.ᜁ();
                            }
                            else
                            {
                                differs = other.ᜑ().ᜯ() != cell.ᜑ().ᜯ()
                                    || other.ᜑ().ᜉ() != cell.ᜑ().ᜉ()
                                    || other.ᜑ().ᜥ() != cell.ᜑ().ᜥ();
                            }
                        }

                        if (differs)
                        {
                            break;
                        }

                        columnCount++;
                    }

                    // The first row fixes the region width. A lower row joins only when its run
                    // equals that width, and otherwise stays uncovered for later regions. Example:
                    // with width 3, a lower run of 2 or 4 stops the growth, and a run of 3 adds a
                    // row.
                    if (currentRow == row)
                    {
                        region.ᜁ(columnCount);
                    }
                    else if (columnCount != region.vid())
                    {
                        break;
                    }
                    else
                    {
                        rowCount++;
                    }

                    // Marks this row's joined cells as covered.
                    for (int marked = column; marked < column + columnCount; marked++)
                    {
                        covered[(currentRow << 10) + marked] = 1;
                    }
                }

                region.ᜀ(rowCount);
                regions[key] = region;
            }
        }

        // Walks the visible rows and columns again to track the running x and y of each region's
        // top-left cell.
        for (int row = wlw; row <= wly; row++)
        {
            float rowHeight = (float)ᜫ[1] * (float)ᜟ.oww(row);
            if (rowHeight == 0f)
            {
                continue;
            }

            x = A_0;
            for (int column = wlx; column <= wlz; column++)
            {
                float columnWidth = (float)ᜫ[0] * (float)ᜟ.ows(column) * 72f;
                if (columnWidth == 0f)
                {
                    continue;
                }

                int key = (row << 10) + column;
                if (regions.Contains(key))
                {
                    sprᱡ region = regions[key] as sprᱡ;
                    float width = 0f;
                    float height = 0f;
                    int visibleRows = 0;
                    // Sums row heights until region.vic() rows of nonzero height are counted, so
                    // zero-height rows inside the span add nothing and do not count. The width is
                    // summed the same way, once, on the region's first row.
                    for (int currentRow = region.ᜇ(); visibleRows < region.vic() && currentRow <= wly; currentRow++)
                    {
                        float rowSize = (float)ᜟ.oww(currentRow);
                        height += (float)ᜫ[1] * rowSize;
                        if (rowSize > 0f)
                        {
                            visibleRows++;
                        }

                        if (currentRow == region.ᜇ())
                        {
                            int visibleColumns = 0;
                            for (int currentColumn = region.ᜊ(); visibleColumns < region.vid() && currentColumn <= wlz; currentColumn++)
                            {
                                float columnSize = (float)ᜟ.ows(currentColumn);
                                width += (float)ᜫ[0] * columnSize * 72f;
                                if (columnSize > 0f)
                                {
                                    visibleColumns++;
                                }
                            }
                        }
                    }

                    // When A_2.xnr.ᜡ() holds, x is mirrored inside A_2.xnt.ihh: with Left 0, Right
                    // 500, x 100 and width 60, wmc = 500 − 100 − 60 + 1 = 341.
                    if (A_2.xnr.ᜡ())
                    {
                        wmc = A_2.xnt.ihh.Right - (x - A_2.xnt.ihh.Left) - width + 1f;
                    }
                    else
                    {
                        wmc = x;
                    }

                    wmd = y;
                    wma = height;
                    wmb = width;
                    ᜩ = wmp[key] as sprᱡ;
                    // The colour comes from the cell in wmp, which for a grown region is its
                    // top-left cell.
                    wmi = amz.ᜀ((wmp[key] as sprᱡ).ᜑ());
                    ᜍ();
                }

                x += columnWidth;
            }

            y += rowHeight;
        }
    }

    /// <summary>
    /// Appends the fill container ᜭ to wlu.
    /// </summary>
    internal void ᜈ()
    {
        ((__n208eb1d30645b263f7582b5b)wlu).ᜁ((spr᱉)ᜭ);
    }

    /// <summary>
    /// Appends the text container ᜬ to wlu.
    /// </summary>
    internal void ᜏ()
    {
        ((__n208eb1d30645b263f7582b5b)wlu).ᜁ((spr᱉)ᜬ);
    }

    /// <summary>
    /// True when the cell's ᜊ() equals the range's first column wlx, or, when wlv.xny is at least 0
    /// and below wlx, when it equals wlv.xnw instead.
    /// </summary>
    private bool IsLeftEdge(sprᱡ A_0)
    {
        if (wlv.xny < 0 || wlx <= wlv.xny)
        {
            return A_0.ᜊ() == wlx;
        }

        return A_0.ᜊ() == wlv.xnw;
    }

    /// <summary>
    /// True when the cell's last column, ᜊ() + vid() − 1, reaches wlz; example: ᜊ() 4, vid() 3 and
    /// wlz 6 give 6 ≥ 6.
    /// </summary>
    private bool IsRightEdge(sprᱡ A_0)
    {
        return A_0.ᜊ() + A_0.vid() - 1 >= wlz;
    }

    /// <summary>
    /// Same choice as IsLeftEdge but for rows, comparing ᜇ() with wlw or with wlv.xnw.
    /// </summary>
    private bool IsTopEdge(sprᱡ A_0)
    {
        if (wlv.xnw < 0 || wlw <= wlv.xnw)
        {
            return A_0.ᜇ() == wlw;
        }

        return A_0.ᜇ() == wlv.xnw;
    }

    /// <summary>
    /// True when the cell's last row, ᜇ() + vic() − 1, reaches wly.
    /// </summary>
    private bool IsBottomEdge(sprᱡ A_0)
    {
        return A_0.ᜇ() + A_0.vic() - 1 >= wly;
    }

    /// <summary>
    /// Sets each side of A_1 for cell A_0 to akn.ᜂ when the cell's own border and the neighbour's
    /// facing border both weigh under 0.5 by blx.ᜀ and both ᜯ() colours are empty. A side on the
    /// range's outer rim then gets akn.ᜊ, overriding that. Right and bottom neighbours are looked
    /// up past the cell's full span, at column + vid() and row + vic().
    /// </summary>
    private void ApplyNeighbourGridlines(sprᱡ A_0, ako A_1)
    {
        int row = A_0.ᜇ();
        int column = A_0.ᜊ();
        sprắ leftNeighbourBorder = null;
        sprắ rightNeighbourBorder = null;
        sprắ topNeighbourBorder = null;
        sprắ bottomNeighbourBorder = null;
        Color leftFill = Color.Empty;
        Color rightFill = Color.Empty;
        Color topFill = Color.Empty;
        Color bottomFill = Color.Empty;
        Color fill = A_0.ᜑ().ᜯ();
        ako borders = A_0.ᜑ().ᜑ();

        bfo neighbour = ᜟ.ᜆ(row, column - 1);
        if (neighbour.ᜑ() != null)
        {
            if (A_1 != null)
            {
                leftNeighbourBorder = neighbour.ᜑ().ᜀ(sprᠿ.ᜄ);
            }

            leftFill = neighbour.ᜯ();
        }

        // For the left side, the cell's own ᜃ border is paired with the left neighbour's ᜄ; the
        // top pairs ᜅ with ᜀ, and the right and bottom sides pair them the other way round.
        sprắ ownBorder = borders == null ? null : borders.ᜀ(sprᠿ.ᜃ);
        if (blx.ᜀ(ownBorder) < 0.5 && blx.ᜀ(leftNeighbourBorder) < 0.5 && leftFill.IsEmpty && fill.IsEmpty)
        {
            A_1.ᜀ(sprᠿ.ᜃ).ᜁ(akn.ᜂ);
        }

        if (IsLeftEdge(A_0))
        {
            A_1.ᜀ(sprᠿ.ᜃ).ᜁ(akn.ᜊ);
        }

        neighbour = ᜟ.ᜆ(row - 1, column);
        if (neighbour.ᜑ() != null)
        {
            if (A_1 != null)
            {
                topNeighbourBorder = neighbour.ᜑ().ᜀ(sprᠿ.ᜀ);
            }

            topFill = neighbour.ᜯ();
        }

        ownBorder = borders == null ? null : borders.ᜀ(sprᠿ.ᜅ);
        if (blx.ᜀ(ownBorder) < 0.5 && blx.ᜀ(topNeighbourBorder) < 0.5 && topFill.IsEmpty && fill.IsEmpty)
        {
            A_1.ᜀ(sprᠿ.ᜅ).ᜁ(akn.ᜂ);
        }

        if (IsTopEdge(A_0))
        {
            A_1.ᜀ(sprᠿ.ᜅ).ᜁ(akn.ᜊ);
        }

        neighbour = ᜟ.ᜆ(row, column + A_0.vid());
        if (neighbour.ᜑ() != null)
        {
            if (A_1 != null)
            {
                rightNeighbourBorder = neighbour.ᜑ().ᜀ(sprᠿ.ᜃ);
            }

            rightFill = neighbour.ᜯ();
        }

        ownBorder = borders == null ? null : borders.ᜀ(sprᠿ.ᜄ);
        if (blx.ᜀ(ownBorder) < 0.5 && blx.ᜀ(rightNeighbourBorder) < 0.5 && rightFill.IsEmpty && fill.IsEmpty)
        {
            A_1.ᜀ(sprᠿ.ᜄ).ᜁ(akn.ᜂ);
        }

        if (IsRightEdge(A_0))
        {
            A_1.ᜀ(sprᠿ.ᜄ).ᜁ(akn.ᜊ);
        }

        neighbour = ᜟ.ᜆ(row + A_0.vic(), column);
        if (neighbour.ᜑ() != null)
        {
            if (A_1 != null)
            {
                bottomNeighbourBorder = neighbour.ᜑ().ᜀ(sprᠿ.ᜅ);
            }

            bottomFill = neighbour.ᜯ();
        }

        ownBorder = borders == null ? null : borders.ᜀ(sprᠿ.ᜀ);
        if (blx.ᜀ(ownBorder) < 0.5 && blx.ᜀ(bottomNeighbourBorder) < 0.5 && bottomFill.IsEmpty && fill.IsEmpty)
        {
            A_1.ᜀ(sprᠿ.ᜀ).ᜁ(akn.ᜂ);
        }

        if (IsBottomEdge(A_0))
        {
            A_1.ᜀ(sprᠿ.ᜀ).ᜁ(akn.ᜊ);
        }
    }

    /// <summary>
    /// Collects border pens for every grid cell covered by the current cell ᜩ into wmq and wmr,
    /// drawing any diagonal borders first. Each covered cell starts from its own style's borders
    /// and takes ᜩ's nonzero sides over them when ᜩ is a single cell or ᜩ.ᜁ() holds. Interior edges
    /// of a merged span get akn.ᜉ and are claimed in ᜰ, so gridlines do not cross the span. Pens
    /// are stored first-come: an edge already in wmq or wmr keeps its earlier pen.
    /// </summary>
    internal void ᜋ()
    {
        new sprᾶ();
        if ((ᜩ.vgx != null && ᜩ.vgx.ᜂ() != 0) || (ᜩ.vgy != null && ᜩ.vgy.ᜂ() != 0))
        {
            // GetDiagonalBorders leaves slots 0 to 3 null, and the line drawer returns on null
            // pens, so DrawBorderLines draws only slots 4 and 5 here.
            GetDiagonalBorders(ᜩ.ᜑ().ᜑ());
            DrawBorderLines(ᜑ, ᜩ.ᜇ(), ᜩ.ᜊ(), wmc, wmd, wmb, wma);
        }

        int firstColumn;
        // With a negative vht the span extends left from ᜊ(): ᜊ() 5 and vid() 3 start at column 3.
        // The start never goes below column 0.
        if (ᜩ.vht >= 0)
        {
            firstColumn = ᜩ.ᜊ();
        }
        else
        {
            firstColumn = ᜩ.ᜊ() - (ᜩ.vid() - 1);
            if (firstColumn < 0)
            {
                firstColumn = 0;
            }
        }

        int hiddenColumns = 0;
        int hiddenRows = 0;
        // Zero-height rows, and zero-width columns met on the first row, extend the loops, so the
        // span covers vic() rows and vid() columns of nonzero size; columns stop at 16383.
        for (int row = ᜩ.ᜇ(); row < ᜩ.ᜇ() + ᜩ.vic() + hiddenRows; row++)
        {
            float rowHeight = (float)(ᜟ.ᜇ(row) * ᜫ[1] * 72d);
            if (rowHeight == 0f)
            {
                hiddenRows++;
            }

            for (int column = firstColumn; column < firstColumn + ᜩ.vid() + hiddenColumns && column <= 16383; column++)
            {
                float columnWidth = (float)(ᜟ.ows(column) * ᜫ[0] * 72d);
                if (row == ᜩ.ᜇ() && columnWidth == 0f)
                {
                    hiddenColumns++;
                }

                // When ᜟ.ᜌ(row, column).ᜂ(false) returns null, the borders stay as created from
                // ᜟ.ᜬ().
                bfo style = ᜟ.ᜌ(row, column).ᜂ(false);
                ako borders = new ako(new bfo(ᜟ.ᜬ()));
                if (style != null)
                {
                    borders.ᜀ(style.ᜑ());
                }

                if (ᜩ.ᜑ() != null && ᜩ.ᜑ().ᜑ() != null && ((ᜩ.vid() == 1 && ᜩ.vic() == 1) || ᜩ.ᜁ()))
                {
                    ako own = ᜩ.ᜑ().ᜑ();
                    if (own.ᜀ(sprᠿ.ᜃ).ᜂ() != 0)
                    {
                        borders.ᜀ(sprᠿ.ᜃ).ᜁ(own.ᜀ(sprᠿ.ᜃ).ᜂ());
                        borders.ᜀ(sprᠿ.ᜃ).ᜀ(own.ᜀ(sprᠿ.ᜃ).ᜁ());
                    }

                    if (own.ᜀ(sprᠿ.ᜅ).ᜂ() != 0)
                    {
                        borders.ᜀ(sprᠿ.ᜅ).ᜁ(own.ᜀ(sprᠿ.ᜅ).ᜂ());
                        borders.ᜀ(sprᠿ.ᜅ).ᜀ(own.ᜀ(sprᠿ.ᜅ).ᜁ());
                    }

                    if (own.ᜀ(sprᠿ.ᜄ).ᜂ() != 0)
                    {
                        borders.ᜀ(sprᠿ.ᜄ).ᜁ(own.ᜀ(sprᠿ.ᜄ).ᜂ());
                        borders.ᜀ(sprᠿ.ᜄ).ᜀ(own.ᜀ(sprᠿ.ᜄ).ᜁ());
                    }

                    if (own.ᜀ(sprᠿ.ᜀ).ᜂ() != 0)
                    {
                        borders.ᜀ(sprᠿ.ᜀ).ᜁ(own.ᜀ(sprᠿ.ᜀ).ᜂ());
                        borders.ᜀ(sprᠿ.ᜀ).ᜀ(own.ᜀ(sprᠿ.ᜀ).ᜁ());
                    }
                }

                int edgeKey;
                // In a span wider than one column, every left edge except the first and every
                // right edge except the last is interior; the last column index includes
                // hiddenColumns.
                if (ᜩ.vid() > 1)
                {
                    if (column != firstColumn)
                    {
                        edgeKey = (row << 11) + (column << 1) + 1;
                        ᜰ[edgeKey] = 1;
                        borders.ᜀ(sprᠿ.ᜃ).ᜁ(akn.ᜉ);
                    }

                    if (column != firstColumn + ᜩ.vid() - 1 + hiddenColumns)
                    {
                        edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                        ᜰ[edgeKey] = 1;
                        borders.ᜀ(sprᠿ.ᜄ).ᜁ(akn.ᜉ);
                    }
                }

                if (ᜩ.vic() > 1)
                {
                    if (row != ᜩ.ᜇ())
                    {
                        edgeKey = (row << 11) + (column << 1);
                        ᜰ[edgeKey] = 1;
                        borders.ᜀ(sprᠿ.ᜅ).ᜁ(akn.ᜉ);
                    }

                    if (row != ᜩ.ᜇ() + ᜩ.vic() - 1 + hiddenRows)
                    {
                        edgeKey = ((row + 1) << 11) + (column << 1);
                        ᜰ[edgeKey] = 1;
                        borders.ᜀ(sprᠿ.ᜀ).ᜁ(akn.ᜉ);
                    }
                }

                // For a cell with a non-empty ᜯ() colour, each side's edge key goes into
                // filledEdges as 1 when that side has no border. A key already present is set to 0
                // once some cell gives that side a border.
                if (ᜩ.ᜑ() != null && ᜩ.ᜑ().ᜯ() != Color.Empty)
                {
                    edgeKey = (row << 11) + (column << 1);
                    bool marked = filledEdges.Contains(edgeKey);
                    if (!marked && borders.ᜀ(sprᠿ.ᜅ).ᜂ() == 0)
                    {
                        filledEdges[edgeKey] = 1;
                    }
                    else if (marked && borders.ᜀ(sprᠿ.ᜅ).ᜂ() != 0)
                    {
                        filledEdges[edgeKey] = 0;
                    }

                    edgeKey = (row << 11) + (column << 1) + 1;
                    marked = filledEdges.Contains(edgeKey);
                    if (!marked && borders.ᜀ(sprᠿ.ᜃ).ᜂ() == 0)
                    {
                        filledEdges[edgeKey] = 1;
                    }
                    else if (marked && borders.ᜀ(sprᠿ.ᜃ).ᜂ() != 0)
                    {
                        filledEdges[edgeKey] = 0;
                    }

                    edgeKey = ((row + 1) << 11) + (column << 1);
                    marked = filledEdges.Contains(edgeKey);
                    if (!marked && borders.ᜀ(sprᠿ.ᜀ).ᜂ() == 0)
                    {
                        filledEdges[edgeKey] = 1;
                    }
                    else if (marked && borders.ᜀ(sprᠿ.ᜀ).ᜂ() != 0)
                    {
                        filledEdges[edgeKey] = 0;
                    }

                    edgeKey = (row << 11) + ((column + 1) << 1) + 1;
                    marked = filledEdges.Contains(edgeKey);
                    if (!marked && borders.ᜀ(sprᠿ.ᜄ).ᜂ() == 0)
                    {
                        filledEdges[edgeKey] = 1;
                    }
                    else if (marked && borders.ᜀ(sprᠿ.ᜄ).ᜂ() != 0)
                    {
                        filledEdges[edgeKey] = 0;
                    }
                }

                // edges holds [left, top, right, bottom, diagonal, diagonal]; right and bottom are
                // stored under the neighbouring cell's key, as the left edge of column + 1 and the
                // top edge of row + 1.
                ArrayList edges = GetEdgeBorders(borders);
                int cellKey = (row << 10) + column;
                if (edges[1] != null && !wmq.ContainsKey(cellKey))
                {
                    wmq.Add(cellKey, edges[1]);
                }

                if (edges[0] != null && !wmr.ContainsKey(cellKey))
                {
                    wmr.Add(cellKey, edges[0]);
                }

                if (edges[2] != null)
                {
                    int rightKey = (row << 10) + column + 1;
                    if (!wmr.ContainsKey(rightKey))
                    {
                        wmr.Add(rightKey, edges[2]);
                    }
                }

                if (edges[3] != null)
                {
                    int bottomKey = ((row + 1) << 10) + column;
                    if (!wmq.ContainsKey(bottomKey))
                    {
                        wmq.Add(bottomKey, edges[3]);
                    }
                }
            }

            // A single-row cell returns after its first row, even when that row had zero height
            // and raised hiddenRows.
            if (ᜩ.vic() == 1)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Draws the pens in wmq and wmr as joined runs. Horizontal edges are scanned row by row,
    /// including row wly + 1 for the bottom of the range, and pens in consecutive columns join the
    /// first pen's run. Vertical edges are scanned column by column, including column wlz + 1,
    /// joining consecutive rows. Each run is then drawn once from its first cell across the summed
    /// width or height.
    /// </summary>
    internal void ᜁ(float A_0, float A_1, spr᩺ A_2)
    {
        float x;
        float y;
        if (wmq != null)
        {
            ArrayList joined = new ArrayList();
            Hashtable runs = new Hashtable();
            for (int row = wlw; row <= wly + 1; row++)
            {
                for (int column = wlx; column <= wlz; column++)
                {
                    int key = (row << 10) + column;
                    if (!wmq.Contains(key))
                    {
                        continue;
                    }

                    ArrayList pen = wmq[key] as ArrayList;
                    if (joined.Contains(key) || pen == null)
                    {
                        continue;
                    }

                    // The next pen joins when it is present, not yet joined, and matches in style,
                    // width and colour; a pen whose style is 0 joins any present neighbour. The
                    // length is appended in place as pen[3], so the drawing loop below can read it
                    // only after this scan.
                    int length = 1;
                    for (int next = column; next <= wlz; next++)
                    {
                        int nextKey = (row << 10) + next;
                        if (nextKey == key)
                        {
                            // A run starting at wlz has no neighbour to test, so it is closed here
                            // with length 1.
                            if (next == wlz)
                            {
                                pen.Add(length);
                                runs[key] = pen;
                            }

                            continue;
                        }

                        bool differs;
                        if (joined.Contains(nextKey) || !wmq.Contains(nextKey))
                        {
                            differs = true;
                        }
                        else
                        {
                            ArrayList nextPen = wmq[nextKey] as ArrayList;
                            if (nextPen == null)
                            {
                                differs = true;
                            }
                            else
                            {
                                differs = (akn)pen[2] != 0
                                    && ((akn)pen[2] != (akn)nextPen[2]
                                        || (float)pen[0] != (float)nextPen[0]
                                        || (Color)pen[1] != (Color)nextPen[1]);
                            }
                        }

                        if (differs)
                        {
                            pen.Add(length);
                            runs[key] = pen;
                            break;
                        }

                        length++;
                        joined.Add(nextKey);
                        if (next == wlz)
                        {
                            pen.Add(length);
                            runs[key] = pen;
                            break;
                        }
                    }
                }
            }

            y = A_1;
            // Rows stop at 1048575.
            for (int row = wlw; row <= wly + 1 && row <= 1048575; row++)
            {
                float rowHeight = (float)ᜫ[1] * (float)ᜟ.oww(row);
                x = A_0;
                for (int column = wlx; column <= wlz; column++)
                {
                    float columnWidth = (float)ᜫ[0] * (float)ᜟ.ows(column) * 72f;
                    int key = (row << 10) + column;
                    if (runs.Contains(key))
                    {
                        ArrayList pen = runs[key] as ArrayList;
                        int length = (int)pen[3];
                        // A run of one pen on a zero-width column is not drawn.
                        if (columnWidth != 0f || length != 1)
                        {
                            float runWidth = 0f;
                            for (int current = column; current < column + length; current++)
                            {
                                runWidth += (float)ᜫ[0] * (float)ᜟ.ows(current) * 72f;
                            }

                            if (A_2.xnr.ᜡ())
                            {
                                wmc = A_2.xnt.ihh.Right - (x - A_2.xnt.ihh.Left) - runWidth + 1f;
                            }
                            else
                            {
                                wmc = x;
                            }

                            wmd = y;
                            // Horizontal runs are drawn as side 1, the top edge of the run's cell,
                            // at the current y.
                            ᜀ(wmn, 1, pen, row, column, wmc, wmd, runWidth, runWidth);
                        }
                    }

                    x += columnWidth;
                }

                y += rowHeight;
            }
        }

        if (wmr == null)
        {
            return;
        }

        ArrayList joinedVertical = new ArrayList();
        Hashtable verticalRuns = new Hashtable();
        // Columns stop at 16383; joinedVertical plays the same role for vertical runs that joined
        // plays for horizontal ones.
        for (int column = wlx; column <= wlz + 1 && column <= 16383; column++)
        {
            for (int row = wlw; row <= wly; row++)
            {
                int key = (row << 10) + column;
                if (!wmr.Contains(key))
                {
                    continue;
                }

                ArrayList pen = wmr[key] as ArrayList;
                if (joinedVertical.Contains(key) || pen == null)
                {
                    continue;
                }

                int length = 1;
                for (int next = row; next <= wly; next++)
                {
                    int nextKey = (next << 10) + column;
                    if (nextKey == key)
                    {
                        if (next == wly)
                        {
                            pen.Add(length);
                            verticalRuns[key] = pen;
                        }

                        continue;
                    }

                    bool differs;
                    if (joinedVertical.Contains(nextKey) || !wmr.Contains(nextKey))
                    {
                        differs = true;
                    }
                    else
                    {
                        ArrayList nextPen = wmr[nextKey] as ArrayList;
                        if (nextPen == null)
                        {
                            differs = true;
                        }
                        else
                        {
                            differs = (akn)pen[2] != 0
                                && ((akn)pen[2] != (akn)nextPen[2]
                                    || (float)pen[0] != (float)nextPen[0]
                                    || (Color)pen[1] != (Color)nextPen[1]);
                        }
                    }

                    if (differs)
                    {
                        pen.Add(length);
                        verticalRuns[key] = pen;
                        break;
                    }

                    length++;
                    joinedVertical.Add(nextKey);
                    if (next == wly)
                    {
                        pen.Add(length);
                        verticalRuns[key] = pen;
                        break;
                    }
                }
            }
        }

        x = A_0;
        for (int column = wlx; column <= wlz + 1; column++)
        {
            float columnWidth = (float)ᜫ[0] * (float)ᜟ.ows(column) * 72f;
            // Zero-width columns are skipped, except the extra column wlz + 1, whose left edge
            // closes the range on the right.
            if (columnWidth == 0f && column < wlz + 1)
            {
                continue;
            }

            y = A_1;
            for (int row = wlw; row <= wly; row++)
            {
                float rowHeight = (float)ᜫ[1] * (float)ᜟ.oww(row);
                int key = (row << 10) + column;
                if (verticalRuns.Contains(key))
                {
                    ArrayList pen = verticalRuns[key] as ArrayList;
                    int length = (int)pen[3];
                    if (rowHeight != 0f || length != 1)
                    {
                        float runHeight = 0f;
                        for (int current = row; current < row + length; current++)
                        {
                            runHeight += (float)ᜫ[1] * (float)ᜟ.oww(current);
                        }

                        if (A_2.xnr.ᜡ())
                        {
                            // In mirrored layout, vertical runs subtract the pen width pen[0]
                            // rather than a run width.
                            wmc = A_2.xnt.ihh.Right - (x - A_2.xnt.ihh.Left) - (float)pen[0] + 1f;
                        }
                        else
                        {
                            wmc = x;
                        }

                        wmd = y;
                        // Vertical runs are drawn as side 0, the left edge of the column, spanning
                        // the summed run height.
                        ᜀ(wmn, 0, pen, row, column, wmc, wmd, runHeight, runHeight);
                    }
                }

                y += rowHeight;
            }

            x += columnWidth;
        }
    }

    /// <summary>
    /// Builds a [width, Color, style] pen from A_0 into slot A_1 of ᜑ. The width is ᜫ[0] scaled by
    /// the style: half for six styles, 0.667 for akn.ᜄ, double for akn.ᜌ, and unchanged otherwise.
    /// With ᜫ[0] = 1.5, akn.ᜌ gives 3 and akn.ᜂ gives 0.75. The colour is made fully opaque.
    /// </summary>
    private void StoreBorder(sprắ A_0, int A_1)
    {
        float factor = 1f;
        switch (A_0.ᜂ())
        {
            case akn.ᜍ:
            case akn.ᜂ:
            case akn.ᜃ:
            case akn.ᜅ:
            case akn.ᜀ:
            case akn.ᜁ:
                factor *= 0.5f;
                break;
            case akn.ᜄ:
                factor *= 0.667f;
                break;
            case akn.ᜌ:
                factor *= 2f;
                break;
        }

        int index = A_1;
        ArrayList pen = new ArrayList(4);
        pen.Add((float)(factor * ᜫ[0]));
        Color color = Color.FromArgb(255, A_0.ᜁ());
        pen.Add(color);
        pen.Add(A_0.ᜂ());
        ᜑ[index] = pen;
    }

    /// <summary>
    /// Rebuilds ᜑ with six null slots and fills slots 0 to 3 from those sides of A_0 (sprᠿ.ᜃ, ᜅ, ᜄ,
    /// ᜀ) whose style is nonzero. The list returned is ᜑ itself, so the next call here or to
    /// GetDiagonalBorders replaces it.
    /// </summary>
    private ArrayList GetEdgeBorders(ako A_0)
    {
        ᜑ = new ArrayList(6);
        for (int i = 0; i < 6; i++)
        {
            ᜑ.Add(null);
        }

        if (A_0.ᜀ(sprᠿ.ᜅ).ᜂ() != 0)
        {
            StoreBorder(A_0.ᜀ(sprᠿ.ᜅ), 1);
        }

        if (A_0.ᜀ(sprᠿ.ᜀ).ᜂ() != 0)
        {
            StoreBorder(A_0.ᜀ(sprᠿ.ᜀ), 3);
        }

        if (A_0.ᜀ(sprᠿ.ᜃ).ᜂ() != 0)
        {
            StoreBorder(A_0.ᜀ(sprᠿ.ᜃ), 0);
        }

        if (A_0.ᜀ(sprᠿ.ᜄ).ᜂ() != 0)
        {
            StoreBorder(A_0.ᜀ(sprᠿ.ᜄ), 2);
        }

        return ᜑ;
    }

    /// <summary>
    /// Same six-slot rebuild, filling only slots 4 and 5 from sprᠿ.ᜂ and sprᠿ.ᜁ.
    /// </summary>
    private ArrayList GetDiagonalBorders(ako A_0)
    {
        ᜑ = new ArrayList(6);
        for (int i = 0; i < 6; i++)
        {
            ᜑ.Add(null);
        }

        if (A_0.ᜀ(sprᠿ.ᜂ).ᜂ() != 0)
        {
            StoreBorder(A_0.ᜀ(sprᠿ.ᜂ), 4);
        }

        if (A_0.ᜀ(sprᠿ.ᜁ).ᜂ() != 0)
        {
            StoreBorder(A_0.ᜀ(sprᠿ.ᜁ), 5);
        }

        return ᜑ;
    }

    /// <summary>
    /// Adds a line for side A_1 of cell (A_3, A_4) to container A_0, at (A_5, A_6) with width A_7
    /// and height A_8, using pen list A_2. Sides 0 to 3 (left, top, right, bottom) are drawn only
    /// when their edge key is not yet in ᜰ, and are then claimed; vertical sides are also drawn
    /// again when ᜟ.owl().ᜡ() holds. Sides 4 and 5 are diagonals and bypass ᜰ. Style akn.ᜄ draws
    /// three parallel lines instead of one.
    /// </summary>
    private void ᜀ(__ne091590ee55907f97b31bcfa A_0, int A_1, ArrayList A_2, int A_3, int A_4, float A_5, float A_6, float A_7, float A_8)
    {
        if (A_2 == null)
        {
            return;
        }

        Color color = (Color)A_2[1];
        float width = (float)A_2[0];
        if (wmj)
        {
            color = Color.Black;
        }

        __n3e81639e8a0e9f582e8f8ea4 pen = new __n3e81639e8a0e9f582e8f8ea4(color, width);
        pen.ᜀ(1f);
        // Dash pattern elements scale with the pen width: with width 0.75, a dash is 3.75 and a
        // dot and a gap are 1.5 each.
        float dash = width * 5f;
        float dot = width * 2f;
        float gap = width * 2f;
        bool setCaps = true;
        // Line caps keep their defaults when wlv.xnr.ᝇ().ᜤ() is below 100.
        if (wlv != null && wlv.xnr != null && wlv.xnr.ᝇ() != null && wlv.xnr.ᝇ().ᜤ() < 100)
        {
            setCaps = false;
        }

        switch ((akn)A_2[2])
        {
            case akn.ᜍ:
            case akn.ᜊ:
            case akn.ᜌ:
                pen.ᜀ(DashStyle.Solid);
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                }

                break;
            case akn.ᜂ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap });
                // The dash offset is A_5 modulo the pattern length, so the phase depends only on
                // the absolute x; with pattern length 5.25, x 12 starts 1.5 into the pattern.
                pen.ᜁ(A_5 % (dash + gap));
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
                }

                break;
            case akn.ᜃ:
                pen.ᜀ(DashStyle.Solid);
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dot, gap });
                pen.ᜁ(A_5 % (dash + gap));
                break;
            case akn.ᜄ:
                pen.ᜀ(DashStyle.Solid);
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                }

                break;
            case akn.ᜅ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dot, gap });
                pen.ᜁ(A_5 % (dot + gap));
                break;
            case akn.ᜈ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap });
                pen.ᜁ(A_5 % (dash + gap));
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
                }

                break;
            case akn.ᜀ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap, dot, gap });
                break;
            case akn.ᜆ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap, dot, gap });
                pen.ᜁ(A_5 % (dash + gap + dot + gap));
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
                }

                break;
            case akn.ᜁ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap, dot, gap, dot, gap });
                pen.ᜁ(A_5 % (dash + gap + dot + gap + dot + gap));
                break;
            case akn.ᜇ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap, dot, gap, dot, gap });
                pen.ᜁ(A_5 % (dash + gap + dot + gap + dot + gap));
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
                }

                break;
            case akn.ᜋ:
                pen.ᜀ(DashStyle.Custom);
                pen.ᜁ(new float[] { dash, gap, dot, gap });
                pen.ᜁ(A_5 % (dash + gap + dot + gap));
                if (setCaps)
                {
                    pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
                }

                break;
        }

        float offset = width;
        int edgeKey;
        if ((akn)A_2[2] != akn.ᜄ)
        {
            sprᤪ line = null;
            switch (A_1)
            {
                case 0:
                    edgeKey = (A_3 << 11) + (A_4 << 1) + 1;
                    if (!ᜰ.Contains(edgeKey) || ᜟ.owl().ᜡ())
                    {
                        ᜰ[edgeKey] = 1;
                        // The coordinate across the line is rounded to three decimals: x for
                        // vertical lines, y for horizontal ones.
                        line = new sprᤪ(new PointF((float)Math.Round(A_5, 3), A_6), new PointF((float)Math.Round(A_5, 3), A_6 + A_8));
                    }

                    break;
                case 1:
                    edgeKey = (A_3 << 11) + (A_4 << 1);
                    if (!ᜰ.Contains(edgeKey))
                    {
                        ᜰ[edgeKey] = 1;
                        line = new sprᤪ(new PointF(A_5, (float)Math.Round(A_6, 3)), new PointF(A_5 + A_7, (float)Math.Round(A_6, 3)));
                    }

                    break;
                case 2:
                    edgeKey = (A_3 << 11) + ((A_4 + 1) << 1) + 1;
                    if (!ᜰ.Contains(edgeKey) || ᜟ.owl().ᜡ())
                    {
                        ᜰ[edgeKey] = 1;
                        line = new sprᤪ(new PointF((float)Math.Round(A_5 + A_7, 3), A_6), new PointF((float)Math.Round(A_5 + A_7, 3), A_6 + A_8));
                    }

                    break;
                case 3:
                    edgeKey = ((A_3 + 1) << 11) + (A_4 << 1);
                    if (!ᜰ.Contains(edgeKey))
                    {
                        ᜰ[edgeKey] = 1;
                        line = new sprᤪ(new PointF(A_5, (float)Math.Round(A_6 + A_8, 3)), new PointF(A_5 + A_7, (float)Math.Round(A_6 + A_8, 3)));
                    }

                    break;
                case 4:
                    line = new sprᤪ(new PointF(A_5, A_6 + A_8), new PointF(A_5 + A_7, A_6));
                    break;
                case 5:
                    line = new sprᤪ(new PointF(A_5, A_6), new PointF(A_5 + A_7, A_6 + A_8));
                    break;
            }

            if (line != null)
            {
                line.ᜂ = pen;
                ((__n208eb1d30645b263f7582b5b)A_0).ᜁ((spr᱉)line);
            }

            return;
        }

        // Three-line style: lines offset by ± the pen width on each side of the edge, plus a white
        // middle line of the same width. blx.ᜀ and blx.ᜁ, scaled by ᜫ, give the amounts cut from
        // each line's ends, computed from the cell pairs and sides passed in.
        float insetStart;
        float insetEnd;
        float outsetStart;
        float outsetEnd;
        float middleStart;
        float middleEnd;
        int row;
        int column;
        sprᶀ firstLine = new sprᶀ();
        sprᶀ secondLine = new sprᶀ();
        sprᶀ middleLine = new sprᶀ();
        switch (A_1)
        {
            case 0:
                edgeKey = (A_3 << 11) + (A_4 << 1) + 1;
                if (ᜰ.Contains(edgeKey))
                {
                    break;
                }

                ᜰ[edgeKey] = 1;
                insetStart = blx.ᜁ(ᜟ, A_3, A_4, A_3, A_4 - 1, sprᠿ.ᜅ) * (float)ᜫ[1];
                insetEnd = blx.ᜁ(ᜟ, A_3, A_4, A_3, A_4 - 1, sprᠿ.ᜀ) * (float)ᜫ[1];
                outsetStart = blx.ᜀ(ᜟ, A_3, A_4, A_3, A_4 - 1, sprᠿ.ᜅ) * (float)ᜫ[1];
                outsetEnd = blx.ᜀ(ᜟ, A_3, A_4, A_3, A_4 - 1, sprᠿ.ᜀ) * (float)ᜫ[1];
                middleStart = blx.ᜁ(ᜟ, A_3, A_4, A_3, A_4 - 1, sprᠿ.ᜅ, A_3 - 1, A_4, sprᠿ.ᜃ) * (float)ᜫ[1];
                middleEnd = blx.ᜁ(ᜟ, A_3, A_4, A_3, A_4 - 1, sprᠿ.ᜀ, A_3 + ᜩ.vic(), A_4, sprᠿ.ᜃ) * (float)ᜫ[1];
                firstLine = sprᶀ.ᜀ(new PointF(A_5 - offset, A_6 + outsetStart), new PointF(A_5 - offset, A_6 + A_8 - outsetEnd));
                secondLine = sprᶀ.ᜀ(new PointF(A_5 + offset, A_6 + insetStart), new PointF(A_5 + offset, A_6 + A_8 - insetEnd));
                middleLine = sprᶀ.ᜀ(new PointF(A_5, A_6 + middleStart), new PointF(A_5, A_6 + A_8 - middleEnd));
                break;
            case 1:
                edgeKey = (A_3 << 11) + (A_4 << 1);
                if (ᜰ.Contains(edgeKey))
                {
                    break;
                }

                ᜰ[edgeKey] = 1;
                insetStart = blx.ᜁ(ᜟ, A_3, A_4, A_3 - 1, A_4, sprᠿ.ᜃ) * (float)ᜫ[0];
                insetEnd = blx.ᜁ(ᜟ, A_3, A_4, A_3 - 1, A_4, sprᠿ.ᜄ) * (float)ᜫ[0];
                outsetStart = blx.ᜀ(ᜟ, A_3, A_4, A_3 - 1, A_4, sprᠿ.ᜃ) * (float)ᜫ[0];
                outsetEnd = blx.ᜀ(ᜟ, A_3, A_4, A_3 - 1, A_4, sprᠿ.ᜄ) * (float)ᜫ[0];
                middleStart = blx.ᜁ(ᜟ, A_3, A_4, A_3 - 1, A_4, sprᠿ.ᜃ, A_3, A_4 - 1, sprᠿ.ᜅ) * (float)ᜫ[0];
                middleEnd = blx.ᜁ(ᜟ, A_3, A_4, A_3 - 1, A_4, sprᠿ.ᜄ, A_3, A_4 + ᜩ.vid(), sprᠿ.ᜅ) * (float)ᜫ[0];
                firstLine = sprᶀ.ᜀ(new PointF(A_5 + insetStart, A_6 + offset), new PointF(A_5 + A_7 - insetEnd, A_6 + offset));
                secondLine = sprᶀ.ᜀ(new PointF(A_5 + outsetStart, A_6 - offset), new PointF(A_5 + A_7 - outsetEnd, A_6 - offset));
                middleLine = sprᶀ.ᜀ(new PointF(A_5 + middleStart, A_6), new PointF(A_5 + A_7 - middleEnd, A_6));
                break;
            case 2:
                edgeKey = (A_3 << 11) + ((A_4 + 1) << 1) + 1;
                if (ᜰ.Contains(edgeKey))
                {
                    break;
                }

                ᜰ[edgeKey] = 1;
                // Right and bottom sides take their end amounts at the far corner of ᜩ's span, row
                // A_3 + vic() − 1 and column A_4 + vid() − 1.
                column = A_4 + ᜩ.vid() - 1;
                row = A_3 + ᜩ.vic() - 1;
                insetStart = blx.ᜁ(ᜟ, row, column, row, column + 1, sprᠿ.ᜅ) * (float)ᜫ[1];
                insetEnd = blx.ᜁ(ᜟ, row, column, row, column + 1, sprᠿ.ᜀ) * (float)ᜫ[1];
                outsetStart = blx.ᜀ(ᜟ, row, column, row, column + 1, sprᠿ.ᜅ) * (float)ᜫ[1];
                outsetEnd = blx.ᜀ(ᜟ, row, column, row, column + 1, sprᠿ.ᜀ) * (float)ᜫ[1];
                middleStart = blx.ᜁ(ᜟ, row, column, row, column + 1, sprᠿ.ᜅ, row - 1, column, sprᠿ.ᜄ) * (float)ᜫ[1];
                middleEnd = blx.ᜁ(ᜟ, row, column, row, column + 1, sprᠿ.ᜀ, row + 1, column, sprᠿ.ᜄ) * (float)ᜫ[1];
                firstLine = sprᶀ.ᜀ(new PointF(A_5 - offset + A_7, A_6 + outsetStart), new PointF(A_5 - offset + A_7, A_6 + A_8 - outsetEnd));
                secondLine = sprᶀ.ᜀ(new PointF(A_5 + offset + A_7, A_6 + insetStart), new PointF(A_5 + offset + A_7, A_6 + A_8 - insetEnd));
                middleLine = sprᶀ.ᜀ(new PointF(A_5 + A_7, A_6 + middleStart), new PointF(A_5 + A_7, A_6 + A_8 - middleEnd));
                break;
            case 3:
                edgeKey = ((A_3 + 1) << 11) + (A_4 << 1);
                if (ᜰ.Contains(edgeKey))
                {
                    break;
                }

                ᜰ[edgeKey] = 1;
                column = A_4 + ᜩ.vid() - 1;
                row = A_3 + ᜩ.vic() - 1;
                insetStart = blx.ᜁ(ᜟ, row, column, row + 1, column, sprᠿ.ᜃ) * (float)ᜫ[0];
                insetEnd = blx.ᜁ(ᜟ, row, column, row + 1, column, sprᠿ.ᜄ) * (float)ᜫ[0];
                outsetStart = blx.ᜀ(ᜟ, row, column, row + 1, column, sprᠿ.ᜃ) * (float)ᜫ[0];
                outsetEnd = blx.ᜀ(ᜟ, row, column, row + 1, column, sprᠿ.ᜄ) * (float)ᜫ[0];
                middleStart = blx.ᜁ(ᜟ, row, column, row + 1, column, sprᠿ.ᜃ, row, column - 1, sprᠿ.ᜀ) * (float)ᜫ[0];
                middleEnd = blx.ᜁ(ᜟ, row, column, row + 1, column, sprᠿ.ᜄ, row, column + ᜩ.vid(), sprᠿ.ᜀ) * (float)ᜫ[0];
                firstLine = sprᶀ.ᜀ(new PointF(A_5 + insetStart, A_6 + A_8 - offset), new PointF(A_5 + A_7 - insetEnd, A_6 + A_8 - offset));
                secondLine = sprᶀ.ᜀ(new PointF(A_5 + outsetStart, A_6 + A_8 + offset), new PointF(A_5 + A_7 - outsetEnd, A_6 + A_8 + offset));
                middleLine = sprᶀ.ᜀ(new PointF(A_5 + middleStart, A_6 + A_8), new PointF(A_5 + A_7 - middleEnd, A_6 + A_8));
                break;
        }

        firstLine.ᜀ(pen);
        secondLine.ᜀ(pen);
        ((__n208eb1d30645b263f7582b5b)A_0).ᜁ((spr᱉)firstLine);
        ((__n208eb1d30645b263f7582b5b)A_0).ᜁ((spr᱉)secondLine);
        // The middle line uses a white pen with flat caps.
        __n3e81639e8a0e9f582e8f8ea4 gapPen = new __n3e81639e8a0e9f582e8f8ea4(Color.White, width);
        gapPen.ᜀ(LineCap.Flat, LineCap.Flat, DashCap.Flat);
        middleLine.ᜀ(gapPen);
        ((__n208eb1d30645b263f7582b5b)A_0).ᜁ((spr᱉)middleLine);
    }

    /// <summary>
    /// Passes each slot of A_0 to the line drawer with its index as the side, so slot 4 becomes
    /// diagonal side 4; the drawer skips null slots.
    /// </summary>
    private void DrawBorderLines(ArrayList A_0, int A_1, int A_2, float A_3, float A_4, float A_5, float A_6)
    {
        if (A_0 == null)
        {
            return;
        }

        int index = -1;
        foreach (ArrayList pen in A_0)
        {
            index++;
            ᜀ(wmn, index, pen, A_1, A_2, A_3, A_4, A_5, A_6);
        }
    }

    /// <summary>
    /// Computes the text box wmt inside the current rectangle from textLayout's size, the rotation
    /// wmm, the shrink option and the placements wmk and wml.
    /// </summary>
    private void LayoutText()
    {
        float height = 0f;
        float width = 0f;
        float left = 0f;
        float top = 0f;
        ᜮ = 1f;
        if (Math.Abs(wmm) < float.Epsilon)
        {
            height = textLayout.ᜃ;
            width = textLayout.fpk;
        }
        else
        {
            // Rotated extent: at 90° sin is 1 and cos about 0, so width ≈ ᜃ and height ≈ fpk,
            // swapping the unrotated sizes.
            double angle = Math.PI * wmm / 180d;
            width = Math.Abs(textLayout.ᜃ / (float)Math.Sin(angle) + textLayout.fpk * (float)Math.Cos(angle));
            height = Math.Abs(textLayout.fpk * (float)Math.Sin(angle) + textLayout.ᜃ * (float)Math.Cos(angle));
        }

        // Shrinking applies only when ᜩ.ᜑ().ᜡ() holds and the text is larger than the cell in
        // either direction; both sizes use the same factor.
        if (ᜩ.ᜑ().ᜡ() && (width > wmb || height > wma))
        {
            ᜮ = GetShrinkScale(wmb, wma, width, height);
            width *= ᜮ;
            height *= ᜮ;
        }

        // bwo.ᜀ puts the box 1 above the rectangle's bottom, bwo.ᜉ 1 below its top, and any other
        // value centres it.
        switch (wmk)
        {
            case bwo.ᜀ:
                top = wmd + wma - height - 1f;
                break;
            case bwo.ᜉ:
                top = wmd + 1f;
                break;
            default:
                top = wmd + (wma - height) * 0.5f;
                break;
        }

        if (wml == bwo.ᜅ)
        {
            wml = ᜩ.vhz();
        }

        // Rotated text wider than the cell starts 1 inside the left edge rather than being
        // centred. A wml outside the listed cases leaves left at 0.
        if (wmb < width && (wml == bwo.ᜁ || wml == bwo.ᜂ) && wmm != 0f)
        {
            left = wmc + 1f;
        }
        else
        {
            switch (wml)
            {
                case bwo.ᜁ:
                case bwo.ᜂ:
                    left = wmc + (wmb - width) * 0.5f;
                    break;
                case bwo.ᜆ:
                case bwo.ᜇ:
                    left = wmc + 1f;
                    break;
                case bwo.ᜈ:
                    // Example: wmc 10, wmb 60 and width 40 give left 10 + (60 − 40 − 1) = 29.
                    left = wmc + (wmb - width - 1f);
                    break;
            }
        }

        wmt = new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Smaller of the width ratio, with 2 taken from the cell width but never below 1, and the
    /// height ratio; example: cell 50 × 15 and text 96 × 12 give min(48 / 96, 15 / 12) = 0.5.
    /// </summary>
    private float GetShrinkScale(float A_0, float A_1, float A_2, float A_3)
    {
        return Math.Min(Math.Max(A_0 - 2f, 1f) / A_2, A_1 / A_3);
    }

    /// <summary>
    /// Half the size lost when A_1 is scaled by A_0: A_0 0.5 and A_1 40 give 10.
    /// </summary>
    private float GetCenterOffset(float A_0, float A_1)
    {
        return A_1 * (1f - A_0) * 0.5f;
    }

    /// <summary>
    /// Rebuilds ᜧ's transform: scale by ᜮ, rotate by −wmm about the origin, then translate to a
    /// corner of wmt (top-left for negative angles, bottom-right for positive, bottom-left for
    /// angles within float.Epsilon of zero). The translation is appended after the rotation, so it
    /// is not itself rotated. LayoutText must run first, since wmt and ᜮ come from it.
    /// </summary>
    public void ᜅ()
    {
        float angle;
        ᜧ.ᜀ((sprⲗ)null);
        if (wmm < -float.Epsilon)
        {
            angle = -wmm;
            ᜧ.ᜀ(new sprⲗ(1f * ᜮ, 0f, 0f, 1f * ᜮ, 0f, 0f));
            ᜧ.ᜀ().ᜀ(angle, new PointF(0f, 0f));
            ᜧ.ᜀ().ᜀ(wmt.Left, wmt.Top, MatrixOrder.Append);
        }
        else if (wmm > float.Epsilon)
        {
            angle = -wmm;
            ᜧ.ᜀ(new sprⲗ(1f * ᜮ, 0f, 0f, 1f * ᜮ, 0f, 0f));
            ᜧ.ᜀ().ᜀ(angle, new PointF(0f, 0f));
            ᜧ.ᜀ().ᜀ(wmt.Right, wmt.Bottom, MatrixOrder.Append);
        }
        else
        {
            ᜧ.ᜀ(new sprⲗ(1f * ᜮ, 0f, 0f, 1f * ᜮ, 0f, 0f));
            ᜧ.ᜀ().ᜀ(wmt.Left, wmt.Bottom, MatrixOrder.Append);
        }
    }

    internal void ᜀ(string A_0)
    {
        ᜠ = A_0;
    }

    /// <summary>
    /// Splits how far text of width A_0 overflows cell width A_1 into space taken from cells to the
    /// left (A_2) and to the right (A_3). Each walk stops at the first neighbour whose ᜪ() is not
    /// empty, or at column 0 on the left and ᜟ.ᜂ(0) on the right. The left walk takes the full
    /// overflow, the right walk half of it plus 1; example: text 120, cell 60 and neighbours 48
    /// wide give A_2 = 48 + 12 = 60 and A_3 = 31.
    /// </summary>
    private void ComputeOverflow(float A_0, float A_1, ref float A_2, ref float A_3)
    {
        float remaining = A_0 - A_1;
        A_2 = 0f;
        A_3 = 0f;
        // Without overflow both results stay 0.
        if (remaining <= 0f)
        {
            return;
        }

        int column = ᜩ.via().ᜧ();
        int row = ᜩ.via().kdy();
        for (int current = column - 1; current >= 0 && ᜟ.ᜄ(row, current, false).ᜪ().Length == 0; current--)
        {
            float width = (float)(ᜟ.ows(current) * 72d * ᜫ[0]);
            if (remaining < width)
            {
                A_2 += remaining;
                break;
            }

            A_2 += width;
            remaining -= width;
        }

        remaining = (A_0 - A_1) / 2f + 1f;
        for (int current = column + 1; current <= ᜟ.ᜂ((short)0) && ᜟ.ᜄ(row, current, false).ᜪ().Length == 0; current++)
        {
            float width = (float)(ᜟ.ows(current) * 72d * ᜫ[0]);
            if (remaining < width)
            {
                A_3 += remaining;
                return;
            }

            A_3 += width;
            remaining -= width;
        }
    }

    /// <summary>
    /// Emits the single run A_0 at the bottom of the current rectangle, placed by subtracting
    /// sg.ᜇ() from its bottom edge. The size is A_0.ᜁ.ljj() × ᜫ[0], rounded and at least 1, and
    /// four flags of A_0.ᜁ set the style. ᜧ is replaced by a new container holding the run, which
    /// is wrapped in a container clipped to the rectangle unless ᜯ is set, and appended to ᜬ.
    /// </summary>
    public void ᜁ(yy A_0)
    {
        float emSize = Math.Max(1f, (float)Math.Round(A_0.ᜁ.ljj() * (float)ᜫ[0], 0));
        Color color = Color.FromArgb(255, A_0.ᜁ.ljm());
        FontStyle fontStyle = FontStyle.Regular;
        if (A_0.ᜁ.ᜁ())
        {
            fontStyle |= FontStyle.Bold;
        }

        if (A_0.ᜁ.ᜈ())
        {
            fontStyle |= FontStyle.Italic;
        }

        if (A_0.ᜁ.ᜏ())
        {
            fontStyle |= FontStyle.Strikeout;
        }

        if (A_0.ᜁ.ᜋ() != 0)
        {
            fontStyle |= FontStyle.Underline;
        }

        sg sg = sg.ᜁ(A_0.ᜁ.ᜃ(), emSize, fontStyle);
        __n24d7dac4d0226a4638e2d39f text = new __n24d7dac4d0226a4638e2d39f(sg.ᜈ(), color, new PointF(wmc, wmd + wma - sg.ᜇ()), A_0.jjd, A_0.ᜁ.ᜄ(), A_0.ᜁ.ᜠ());
        ᜧ = new __ne091590ee55907f97b31bcfa();
        ((__n208eb1d30645b263f7582b5b)ᜧ).ᜁ((spr᱉)text);
        __ne091590ee55907f97b31bcfa obj = new __ne091590ee55907f97b31bcfa();
        ((__n208eb1d30645b263f7582b5b)obj).ᜁ((spr᱉)ᜧ);
        obj.ᜀ(new sprᶀ(new RectangleF(wmc, wmd, wmb, wma)));
        if (!ᜯ)
        {
            obj.ᜀ(new __n030d291baa8f2b439b34b498(wmc, wmd, wmb, wma));
        }
        else
        {
            obj.ᜀ((__n030d291baa8f2b439b34b498)null);
        }

        ((__n208eb1d30645b263f7582b5b)ᜬ).ᜁ((spr᱉)obj);
    }

    /// <summary>
    /// Lays out and emits the runs in ᜪ. bhz.ᜀ(ᜪ) decides whether aif.ᜀ processes the runs first,
    /// and the same flag goes to fi. sprῨ.ᜀ runs when ᜩ.ᜑ().ᜟ() is bwo.ᜃ, unless skipShaping holds.
    /// The layout fills ᜧ, LayoutText places it, ᜅ positions it, and the result goes into ᜬ inside
    /// bounds that can reach into neighbouring cells.
    /// </summary>
    public void ᜉ()
    {
        bool needsReordering = bhz.ᜀ(ᜪ);
        if (needsReordering)
        {
            aif reorder = new aif();
            reorder.ᜀ(ᜪ);
        }

        bool skipShaping = !needsReordering && ᜩ.vhz() == bwo.ᜈ && (ᜩ.ᜂ() == nh.ᜁ || ᜩ.ᜂ() == nh.ᜄ);
        if (!skipShaping && ᜩ.ᜑ() != null && ᜩ.ᜑ().ᜟ() == bwo.ᜃ)
        {
            sprῨ.ᜀ(ᜪ);
        }

        // wmj turns every run black before layout, changing the runs themselves.
        if (wmj)
        {
            foreach (yy run in ᜪ)
            {
                run.ᜁ.ᜀ(Color.Black);
            }
        }

        textLayout = new fi(ᜪ, ᜩ, wme, wmf, ᜫ, needsReordering);
        textLayout.ᜉ = wmo;
        ᜧ = new __ne091590ee55907f97b31bcfa();
        textLayout.ᜀ(ᜧ);
        // LayoutText must come before ᜅ, which reads wmt and ᜮ.
        LayoutText();
        if (ᜥ)
        {
            __n9f61bdee1d399cacfbb9d5cb marker = new __n9f61bdee1d399cacfbb9d5cb(wmt, ᜦ);
            ((__n208eb1d30645b263f7582b5b)ᜬ).ᜁ((spr᱉)marker);
            ᜥ = false;
        }

        ᜅ();
        __ne091590ee55907f97b31bcfa obj = new __ne091590ee55907f97b31bcfa();
        ((__n208eb1d30645b263f7582b5b)obj).ᜁ((spr᱉)ᜧ);
        float overflowLeft = 0f;
        float overflowRight = 0f;
        // Overflow into neighbours is computed only for placement bwo.ᜁ and only when ᜩ.ᜁ() is
        // false.
        if (wml == bwo.ᜁ && !ᜩ.ᜁ())
        {
            ComputeOverflow(wmt.Width, wmb, ref overflowLeft, ref overflowRight);
        }

        // Bounds are padded by 0.3: wmc 10, wmb 60 and overflow of 20 left and 31 right give x
        // −10.3 and width 111.6.
        RectangleF clip = new RectangleF(wmc - overflowLeft - 0.3f, wmd - 0.3f, wmb + overflowLeft + overflowRight + 0.6f, wma + 0.6f);
        obj.ᜀ(new sprᶀ(clip));
        // Rotated text gets no clip here; unrotated text is clipped to the padded bounds unless ᜯ
        // is set.
        if (ᜯ)
        {
            obj.ᜀ((__n030d291baa8f2b439b34b498)null);
        }
        else if (wmm == 0f)
        {
            obj.ᜀ(new __n030d291baa8f2b439b34b498(clip));
        }

        ((__n208eb1d30645b263f7582b5b)ᜬ).ᜁ((spr᱉)obj);
    }

    /// <summary>
    /// Measures string A_0 styled by A_1, using the same size rule and style flags as ᜁ(yy), and
    /// returns the run's measured size without drawing it.
    /// </summary>
    public System.Drawing.SizeF ᜀ(string A_0, sprⅭ A_1)
    {
        yy yy = new yy();
        yy.jjd = A_0;
        yy.ᜁ = A_1;
        float emSize = Math.Max(1, (int)Math.Round(yy.ᜁ.ljj() * (float)ᜫ[0], 0));
        FontStyle fontStyle = FontStyle.Regular;
        if (yy.ᜁ.ᜁ())
        {
            fontStyle |= FontStyle.Bold;
        }

        if (yy.ᜁ.ᜈ())
        {
            fontStyle |= FontStyle.Italic;
        }

        if (yy.ᜁ.ᜏ())
        {
            fontStyle |= FontStyle.Strikeout;
        }

        if (yy.ᜁ.ᜋ() != 0)
        {
            fontStyle |= FontStyle.Underline;
        }

        sg sg = sg.ᜁ(yy.ᜁ.ᜃ(), emSize, fontStyle);
        __n24d7dac4d0226a4638e2d39f obj = new __n24d7dac4d0226a4638e2d39f(sg.ᜈ(), Color.Black, new PointF(0f, 0f), yy.jjd, yy.ᜁ.ᜄ(), yy.ᜁ.ᜠ());
        return obj.__n6235e2d6b703075f237d6e78();
    }

    /// <summary>
    /// Same measurement for an existing run A_0.
    /// </summary>
    public System.Drawing.SizeF ᜀ(yy A_0)
    {
        float emSize = Math.Max(1, (int)Math.Round(A_0.ᜁ.ljj() * (float)ᜫ[0], 0));
        FontStyle fontStyle = FontStyle.Regular;
        if (A_0.ᜁ.ᜁ())
        {
            fontStyle |= FontStyle.Bold;
        }

        if (A_0.ᜁ.ᜈ())
        {
            fontStyle |= FontStyle.Italic;
        }

        if (A_0.ᜁ.ᜏ())
        {
            fontStyle |= FontStyle.Strikeout;
        }

        if (A_0.ᜁ.ᜋ() != 0)
        {
            fontStyle |= FontStyle.Underline;
        }

        sg sg = sg.ᜁ(A_0.ᜁ.ᜃ(), emSize, fontStyle);
        __n24d7dac4d0226a4638e2d39f obj = new __n24d7dac4d0226a4638e2d39f(sg.ᜈ(), Color.Black, new PointF(0f, 0f), A_0.jjd, A_0.ᜁ.ᜄ(), A_0.ᜁ.ᜠ());
        return obj.__n6235e2d6b703075f237d6e78();
    }

    public void ᜐ()
    {
    }

    public void ᜊ()
    {
    }

    /// <summary>
    /// Starts a new picture container ᜨ and creates the picture table if needed; this must run
    /// before ᜀ(Stream, sprả), which stores into that table.
    /// </summary>
    internal void ᜄ()
    {
        ᜨ = new __ne091590ee55907f97b31bcfa();
        if (pictures == null)
        {
            pictures = new apf();
        }
    }

    public void ᜀ(spr᱉ A_0)
    {
        ((__n208eb1d30645b263f7582b5b)ᜨ).ᜁ(A_0);
    }

    /// <summary>
    /// Builds a picture from A_0 at (wmc + wmu, wmd + wmv), sized wmb × wma. When ᜩ is null it goes
    /// straight into ᜨ; otherwise ᜨ's clip is set to those bounds unless ᜯ is set.
    /// </summary>
    public void ᜀ(Stream A_0)
    {
        __n3f3c72983a43705a0e9944a5 picture = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF(wmc + wmu, wmd + wmv), new SizeF(wmb, wma), A_0);
        RectangleF bounds = new RectangleF(wmc + wmu, wmd + wmv, wmb, wma);
        if (ᜩ == null)
        {
            ((__n208eb1d30645b263f7582b5b)ᜨ).ᜁ((spr᱉)picture);
            return;
        }

        if (!ᜯ)
        {
            ᜨ.ᜀ(new __n030d291baa8f2b439b34b498(bounds));
        }
        else
        {
            ᜨ.ᜀ((__n030d291baa8f2b439b34b498)null);
        }
    }

    public __n3f3c72983a43705a0e9944a5 ᜀ(Stream A_0, sprả A_1)
    {
        __n3f3c72983a43705a0e9944a5 result = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF(wmc + wmu, wmd + wmv), new SizeF(wmb, wma), A_0);
        // The key gives each gyc() value a block of 100000: gyc() 2 and eow() 7 give 300007.
        pictures.ᜂ((A_1.ᝥ().gyc() + 1) * 100000 + A_1.eow(), result);
        return result;
    }

    /// <summary>
    /// Flushes the stored pictures: each goes into its own container clipped by picture.ᜅ and is
    /// added to ᜨ, then ᜨ is appended to wlu and the table is emptied for the next batch.
    /// </summary>
    public void ᜌ()
    {
        for (int i = 0; i < pictures.ᜁ(); i++)
        {
            __ne091590ee55907f97b31bcfa obj = new __ne091590ee55907f97b31bcfa();
            __n3f3c72983a43705a0e9944a5 picture = (__n3f3c72983a43705a0e9944a5)pictures.ᜁ(i);
            ((__n208eb1d30645b263f7582b5b)obj).ᜁ((spr᱉)picture);
            obj.ᜀ(picture.ᜅ);
            ((__n208eb1d30645b263f7582b5b)ᜨ).ᜁ((spr᱉)obj);
        }

        ((__n208eb1d30645b263f7582b5b)wlu).ᜁ((spr᱉)ᜨ);
        pictures = new apf();
    }

    /// <summary>
    /// For each key in formatKeys present in ᜩ.vgs, asks the afy entry to build a container for the
    /// current rectangle and appends it to ᜭ. When afy.ᜀ() is false, ᜩ.ᜀ() is cleared afterwards.
    /// </summary>
    internal void ᜆ()
    {
        if (ᜩ.vgs == null || ᜩ.vgs.Count <= 0)
        {
            return;
        }

        RectangleF srcRect = new RectangleF(wmc, wmd, wmb, wma);
        string[] array = formatKeys;
        for (int i = 0; i < array.Length; i++)
        {
            string key = array[i];
            afy afy = (afy)ᜩ.vgs[key];
            if (afy == null)
            {
                continue;
            }

            __ne091590ee55907f97b31bcfa obj = afy.ᜀ(srcRect, ᜫ, ᜩ.ᜍ());
            if (obj == null)
            {
                continue;
            }

            ((__n208eb1d30645b263f7582b5b)ᜭ).ᜁ((spr᱉)obj);
            if (!afy.ᜀ() && ᜩ.ᜀ() != null)
            {
                ᜩ.ᜀ().Clear();
            }
        }
    }

    /// <summary>
    /// Fills formatKeys once for the type, before any instance runs ᜆ.
    /// </summary>
    static spr᳭()
    {
        formatKeys = new string[3]
        {
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18),
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)
        };
    }
}
