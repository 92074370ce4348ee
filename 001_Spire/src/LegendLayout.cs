/*
 * Sizes, positions and draws chart legends through two routines. The first works from one series'
 * points and the category labels of the data source: MeasureItems, MeasureLabels and
 * MeasureContent measure text, MeasureGrid and PlaceItem fix the legend rectangle, and LayoutItems
 * with DrawItemAt paint each point. The second works from the node's entry list: MeasureText and
 * MeasureWithin measure, ComputeLayout and PlaceAnchor size and place the legend, and RenderItems
 * with RenderShape draw it. Both Place methods write the legend's size and position into
 * node.ᜁ().veh and shrink the caller's plot rectangle through a ref argument. Margin and
 * ScaleFactor are static values shared by every call, set once by the static constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct LegendLayout
{
    /// <summary>
    /// Inset in pixels, set to 4 by the static constructor. It is used as the left inset of a row
    /// and, doubled, as the top plus bottom padding added to computed heights.
    /// </summary>
    internal static int Margin;

    /// <summary>
    /// Fraction of a row height, set to 0.4, that sizes markers in DrawItemAt and MeasureRowSize.
    /// LayoutItems also uses (1 - ScaleFactor), that is 0.6 of a marker height, as the most a row
    /// may overlap the next or run past the bottom edge.
    /// </summary>
    internal static float ScaleFactor;

    /// <summary>
    /// Returns the element-wise maximum width and height over every entry's text, measured with the
    /// node font ᜅ(). When node.ᜂ() holds items, each entry is measured against every item and the
    /// larger of the two sizes counts, so the result covers the widest and tallest case. Example:
    /// entry sizes (30,12) and (50,10) with no items give (50,12).
    /// </summary>
    private static SizeF MeasureLargestEntry(LayoutContext context, ShapeNode node)
    {
        sprᩮ entries = node.ᜁ().ᜆ().ᜨ();
        SizeF result = new SizeF(0f, 0f);
        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            sprẼ entry = entries.ᜁ(entryIndex);
            // With a null or empty item list only the entry's own text is measured, and the item
            // loop below is skipped by the continue.
            if (node.ᜂ() == null || node.ᜂ().Count <= 0)
            {
                SizeF size = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), node.ᜁ().ᜅ());
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
                continue;
            }
            for (int itemIndex = 0; itemIndex < node.ᜂ().Count; itemIndex++)
            {
                SizeF itemSize;
                // The item's ᜄ() value is used only when the item, ᜄ() and its Name are all
                // non-null; otherwise the entry text with the node font is measured instead, so a
                // missing item never ends the measurement.
                if (node.ᜂ().ᜀ(itemIndex) != null && node.ᜂ().ᜀ(itemIndex).ᜄ() != null && node.ᜂ().ᜀ(itemIndex).ᜄ().Name != null)
                {
                    itemSize = context.ᜀ(node.ᜂ().ᜀ(itemIndex).ᜄ().Name, node.ᜂ().ᜀ(itemIndex).ᜄ());
                }
                else
                {
                    itemSize = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), node.ᜁ().ᜅ());
                }
                SizeF defaultSize = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), node.ᜁ().ᜅ());
                // Width and height are raised on their own, each to the larger of the item and
                // default measurement, and only when one of them beats the current maximum.
                if (result.Width < itemSize.Width || result.Width < defaultSize.Width)
                {
                    result.Width = itemSize.Width <= defaultSize.Width ? defaultSize.Width : itemSize.Width;
                }
                if (result.Height < itemSize.Height || result.Height < defaultSize.Height)
                {
                    result.Height = itemSize.Height <= defaultSize.Height ? defaultSize.Height : itemSize.Height;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Measures the extent of all entries laid out side by side: widths are summed and the height
    /// is the tallest one. Example: sizes (20,10) and (30,12) give (50,12).
    /// </summary>
    internal static SizeF MeasureTotalWidth(LayoutContext context, ShapeNode node)
    {
        sprᩮ entries = node.ᜁ().ᜆ().ᜨ();
        SizeF result = new SizeF(0f, 0f);
        for (int index = 0; index < entries.Count; index++)
        {
            sprẼ entry = entries.ᜁ(index);
            SizeF size = context.ᜀ(entry.__n8b3ded6986c981496ff2e029(), node.ᜁ().ᜅ());
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true as soon as one entry has both ᜧ().ᜂ() and ᜐ() true; the loop stops at the first
    /// match, and an empty collection gives false.
    /// </summary>
    private static bool HasLineEntry(sprᩮ entries)
    {
        bool found = false;
        for (int index = 0; index < entries.Count; index++)
        {
            sprẼ entry = entries.ᜁ(index);
            if (entry.ᜧ().ᜂ() && entry.ᜐ())
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Gives the symbol cell that precedes each legend text. Its height is the tallest entry text
    /// from MeasureLargestEntry. Its width is that height times Metrics.ᜁ, unless any entry passes
    /// HasLineEntry, in which case the fixed width Metrics.ᜀ is used instead.
    /// </summary>
    internal static SizeF MeasureBlock(LayoutContext context, ShapeNode node)
    {
        SizeF largest = MeasureLargestEntry(context, node);
        float width = largest.Height * Metrics.ᜁ;
        float height = largest.Height;
        bool hasLine = HasLineEntry(node.ᜁ().ᜆ().ᜨ());
        if (hasLine)
        {
            width = Metrics.ᜀ;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Checks in order that the item list exists, is not empty, and that the item at index and its
    /// ᜄ() are non-null. Callers use the item's ᜄ() for measuring and drawing only when this is
    /// true, and otherwise fall back to the node font ᜅ().
    /// </summary>
    private static bool HasItemFont(ShapeNode node, int index)
    {
        return node.ᜂ() != null && node.ᜂ().Count > 0 && node.ᜂ().ᜀ(index) != null && node.ᜂ().ᜀ(index).ᜄ() != null;
    }

    /// <summary>
    /// Centers the already sized element within bounds along one axis. Anchors ᜀ and ᜅ center
    /// horizontally, ᜂ and ᜄ center vertically, and any other anchor leaves the position unchanged.
    /// Integer division truncates: bounds width 100 and element width 37 put X at bounds.X + 31.
    /// </summary>
    internal static void AlignElement(ShapeNode node, Rectangle bounds)
    {
        Size size = node.ᜁ().veh.Size;
        int height = bounds.Height;
        int width = bounds.Width;
        switch (node.ᜏ())
        {
            case Anchor.ᜀ:
            case Anchor.ᜅ:
                node.ᜁ().veh.X = bounds.X + (width - size.Width) / 2;
                break;
            case Anchor.ᜂ:
            case Anchor.ᜄ:
                node.ᜁ().veh.Y = bounds.Y + (height - size.Height) / 2;
                break;
        }
    }

    /// <summary>
    /// Draws one series symbol into bounds, picking the first case that applies: a circle for ᜌ(),
    /// a square when ᜐ() is false, or else an optional horizontal line plus a centered marker. The
    /// outline is drawn with a clone of series.ᜧ() whose width is capped at 2, so the cap changes
    /// the clone and not the series' own value.
    /// </summary>
    internal static void DrawShape(LayoutContext context, RectangleF bounds, sprẼ series)
    {
        series.__n19d038114b8b41930381dd60();
        spr᫂ line = (spr᫂)series.ᜧ().Clone();
        int lineWidth = line.ᜁ();
        if (lineWidth > 2)
        {
            lineWidth = 2;
        }
        line.ᜊ().ᜀ((double)lineWidth);
        if (series.ᜌ())
        {
            float diameter = bounds.Width;
            // The circle's diameter is the bounds width and it is centered vertically: bounds 10
            // wide and 16 tall put its top at bounds.Y + 3. The path is filled through series.ᜎ()
            // before the outline is drawn on it.
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.ᜎ().ᜀ(path);
            line.ᜀ(path);
            return;
        }
        if (!series.ᜐ())
        {
            float side = bounds.Width;
            RectangleF square = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            series.ᜎ().ᜀ(square);
            line.ᜀ(square);
            return;
        }
        if (series.ᜧ().ᜂ())
        {
            // The line runs through the vertical middle of bounds, from the left edge to the right
            // edge.
            line.ᜀ(new PointF(bounds.X, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f));
        }
        if (series.dtp().ᜂ())
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            // The marker size from dtp().ᜄ() is capped at bounds.Height times Metrics.ᜁ, so the
            // marker stays within the row height.
            float maxSize = bounds.Height * Metrics.ᜁ;
            float markerSize = series.dtp().ᜄ();
            if (markerSize > maxSize)
            {
                markerSize = maxSize;
            }
            series.dtp().ᜀ(centerX, centerY, markerSize);
        }
    }

    /// <summary>
    /// Maps an entry index to a Placement. Index -1 always gives ᜇ, and series of kind Cell2.ᜌ
    /// always give ᜁ. Any other non-negative index cycles through nine placements using index % 9 +
    /// 2, which lies in 2 to 10. Example: index 11 becomes 11 % 9 + 2 = 4, which gives ᜉ.
    /// </summary>
    internal static Placement ResolveAnchor(sprẼ series, int index)
    {
        if (index == -1)
        {
            return Placement.ᜇ;
        }
        if (series.__n19d038114b8b41930381dd60() == Cell2.ᜌ)
        {
            return Placement.ᜁ;
        }
        // C# keeps the sign in %, so a negative index other than -1 ends up between -6 and 1 and
        // falls through to the default ᜅ. For example, -5 becomes -3.
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return Placement.ᜃ;
            case 3:
                return Placement.ᜇ;
            case 4:
                return Placement.ᜉ;
            case 5:
                return Placement.ᜊ;
            case 6:
                return Placement.ᜈ;
            case 7:
                return Placement.ᜁ;
            case 8:
                return Placement.ᜆ;
            case 9:
                return Placement.ᜄ;
            case 10:
                return Placement.ᜂ;
            default:
                return Placement.ᜅ;
        }
    }

    /// <summary>
    /// Returns true only when the source has exactly one series, its kind is in the list below, and
    /// either series.ᜠ() is true or the series has points that differ from each other. A series
    /// whose points are all alike under CellsMatch, or that has no points, gives false.
    /// </summary>
    internal static bool ContainsSpecialKind(DataSource source)
    {
        if (source.ᜨ().Count != 1)
        {
            return false;
        }
        sprẼ series = source.ᜨ().ᜁ(0);
        Cell2[] kinds = new Cell2[]
        {
            Cell2.ᜎ, Cell2.ᜐ, Cell2.ᜑ, (Cell2)20, (Cell2)18, (Cell2)19, Cell2.ᜏ, Cell2.ᜆ, Cell2.ᜈ, Cell2.ᜋ,
            Cell2.ᜉ, Cell2.ᜇ, Cell2.ᜥ, Cell2.ᜧ, Cell2.ᜪ, Cell2.ᜫ, Cell2.ᜦ, Cell2.ᜩ, Cell2.ᜨ, (Cell2)60,
            (Cell2)61, (Cell2)62, (Cell2)63, Cell2.ᝀ, (Cell2)57, (Cell2)59, (Cell2)58, Cell2.ᜌ, Cell2.ᜍ, (Cell2)28,
            (Cell2)30, Cell2.ᜟ, Cell2.ᜡ, Cell2.ᜠ, Cell2.ᜢ, (Cell2)29, (Cell2)21, (Cell2)23, (Cell2)22, (Cell2)24,
            (Cell2)26, (Cell2)25, (Cell2)27, (Cell2)50, (Cell2)52, (Cell2)53, (Cell2)55, (Cell2)54, (Cell2)56, (Cell2)51
        };
        // Linear search through the kinds array. Reaching kinds.Length means the series kind is
        // not listed, and the method returns false.
        int kindIndex = 0;
        while (kindIndex < kinds.Length && series.__n19d038114b8b41930381dd60() != kinds[kindIndex])
        {
            kindIndex++;
        }
        if (kindIndex == kinds.Length)
        {
            return false;
        }
        CellRow points = series.ᜏ();
        series.__n19d038114b8b41930381dd60();
        if (series.ᜠ())
        {
            return true;
        }
        // An empty point list gives false here, before CellsMatch is reached.
        if (points.Count <= 0)
        {
            return false;
        }
        if (CellsMatch(points))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares every point with the first on sxu(), sxv() and ᜃ(), each through its ᜀ method, and
    /// returns false at the first difference. With one point the loop does not run and the result
    /// is true.
    /// </summary>
    private static bool CellsMatch(CellRow points)
    {
        for (int index = 1; index < points.Count; index++)
        {
            if (!points.ᜁ(0).sxu().ᜀ(points.ᜁ(index).sxu()))
            {
                return false;
            }
            if (!points.ᜁ(0).sxv().ᜀ(points.ᜁ(index).sxv()))
            {
                return false;
            }
            if (!points.ᜁ(0).ᜃ().ᜀ(points.ᜁ(index).ᜃ()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Lays out and draws one legend item per series point inside the area node.ᜁ().veg. The method
    /// first tries a grid of equal-width cells. If every marker and label fits on a single line, it
    /// switches to one row in which each item advances by its own measured width. Drawing stops
    /// early once a row would fall too far below the area.
    /// </summary>
    internal static void LayoutItems(LayoutContext context, ShapeNode node, sprẼ series)
    {
        int otherKey = 16;
        node.ᜁ().vew();
        DataSource source = node.ᜁ().ᜆ();
        source.__n353581f5e56762bc03effb33();
        CellRow points = series.ᜏ();
        source.ᜰ().ᜎ();
        node.ᜁ().ᜏ();
        SizeF markerSize = MeasureBlock(context, node);
        SizeF labelSize = MeasureLabels(context, node, series);
        // MeasureLabels sets its width to node.ᜁ().veh.Width whenever categories exist, so a cell
        // is one marker plus that full width.
        int itemWidth = (int)(markerSize.Width + labelSize.Width);
        int areaWidth = node.ᜁ().veg.Width;
        int areaHeight = node.ᜁ().veg.Height;
        // Example: areaWidth 205 and itemWidth 60 give (205 - 4) / 60 = 3 columns. The minimum of
        // 1 keeps the column count used for the divisions below above zero.
        int columns = (areaWidth - Margin) / itemWidth;
        if (columns <= 0)
        {
            columns = 1;
        }
        int rows = BarGeometry.ᜄ((float)points.Count / (float)columns);
        // This is integer division before the value is stored as a float. In the example above,
        // (205 - 180) / 3 gives a gap of 8, not 8.33.
        float horizontalGap = (areaWidth - itemWidth * columns) / columns;
        if (horizontalGap < 0f)
        {
            horizontalGap = 0f;
        }
        // The leftover height per row, truncated to an int, may be negative when rows do not fit.
        // The clamp below limits how far rows overlap to 0.6 of a marker height.
        float verticalGap = (int)((areaHeight - 2 * Margin - labelSize.Height * rows) / rows);
        if (verticalGap < 0f && -verticalGap > markerSize.Height * (1f - ScaleFactor))
        {
            verticalGap = -markerSize.Height * (1f - ScaleFactor);
        }
        SizeF contentSize = MeasureContent(context, node, series);
        int totalWidth = (int)(markerSize.Width * points.Count + contentSize.Width);
        // When every marker plus every label fits on one line, the grid is dropped. The free width
        // is split evenly per point using integer division, and the row is centered vertically in
        // the full area height.
        if (totalWidth <= areaWidth - Margin)
        {
            columns = 1;
            rows = 1;
            horizontalGap = (areaWidth - Margin - totalWidth) / points.Count;
            verticalGap = (int)((areaHeight - labelSize.Height * rows) / rows);
        }
        float left = node.ᜁ().veg.X + Margin;
        float top = node.ᜁ().veg.Y;
        // Starting at half a gap spreads the spacing evenly, with half a gap before the first
        // item.
        left += horizontalGap / 2f;
        top += verticalGap / 2f;
        ArrayList categories;
        // The series orientation decides which of the two category lists of source.ᜨ() supplies
        // the labels. MeasureItems, MeasureLabels and MeasureContent make the same choice, so
        // measuring and drawing agree.
        if (series.ᝁ() != Orientation.ᜀ)
        {
            categories = source.ᜨ().ᜊ();
        }
        else
        {
            categories = source.ᜨ().ᜅ();
        }
        for (int number = 1; number <= points.Count; number++)
        {
            // Drawing stops entirely, not just for this row, once less than 60% of the next
            // marker's height (1 - ScaleFactor) would still fit above the bottom of the area.
            if (top + markerSize.Height * (1f - ScaleFactor) > node.ᜁ().veg.Y + node.ᜁ().veg.Height)
            {
                return;
            }
            RectangleF markerBounds = new RectangleF(left, top, markerSize.Width, markerSize.Height);
            DrawItemAt(context, markerBounds, series, number - 1);
            // The label defaults to the 1-based point number. A point with a matching category
            // shows the category path. When categories exist but run out before the points do, the
            // string returned by GradientStopDataCollection.b for key 16 is shown.
            string text = number.ToString();
            if (number - 1 < categories.Count)
            {
                text = FormatCategoryPath((sprụ)(DataItem)categories[number - 1], source.__ndd235c913ad50da834ff0bb6());
            }
            else if (categories.Count != 0)
            {
                text = Spire.Presentation.Collections.GradientStopDataCollection.b("", otherKey);
            }
            // Every label box gets an equal share of the inset width, one per column, whatever its
            // own text needs.
            float textWidth = (areaWidth - Margin) / columns;
            float textHeight = labelSize.Height;
            // When the marker would cross the area bottom, the label box is shortened by the
            // overflow so the text is not drawn below the area.
            if (top + markerSize.Height > node.ᜁ().veg.Y + node.ᜁ().veg.Height)
            {
                textHeight -= top + markerSize.Height - (node.ᜁ().veg.Y + node.ᜁ().veg.Height);
            }
            RectangleF textBounds = new RectangleF(left + markerSize.Width, top, textWidth, textHeight);
            // textSize is measured with the same font used for drawing. It is only read in the
            // single-row branch, to advance by the real text width.
            SizeF textSize = default(SizeF);
            if (HasItemFont(node, number - 1))
            {
                textSize = context.ᜀ(text, node.ᜂ().ᜀ(number - 1).ᜄ());
            }
            else
            {
                textSize = context.ᜀ(text, node.ᜁ().ᜅ());
            }
            if (HasItemFont(node, number - 1))
            {
                context.ᜀ(text, node.ᜂ().ᜀ(number - 1).ᜄ(), (Brush)new SolidBrush(node.ᜁ().ᜇ()), textBounds);
            }
            else
            {
                context.ᜀ(text, node.ᜁ().ᜅ(), (Brush)new SolidBrush(node.ᜁ().ᜇ()), textBounds);
            }
            // Grid mode advances by a fixed cell width plus gap and wraps after every columns-th
            // item. On a wrap the next row moves down by an even share of the area height when
            // every category label fits stacked, otherwise by label height plus verticalGap.
            // Example: height 120, 4 categories and label height 20 give 80 ≤ 120, so top moves by
            // 120 / 4 = 30.
            if (totalWidth > areaWidth - Margin)
            {
                left += itemWidth;
                left += horizontalGap;
                if (number % columns == 0)
                {
                    left = node.ᜁ().veg.X + Margin + horizontalGap / 2f;
                    if (categories != null && categories.Count > 0 && !(labelSize.Height * categories.Count > areaHeight))
                    {
                        top += areaHeight / categories.Count;
                    }
                    else
                    {
                        top += labelSize.Height + verticalGap;
                    }
                }
            }
            else
            {
                left += markerSize.Width + textSize.Width;
                left += horizontalGap;
            }
        }
    }

    /// <summary>
    /// Draws the legend symbol for one point, taking the point's own sxu/sxv styles. When the
    /// series has no point at index, series.dtm() is used instead. The shape follows the same
    /// three-way choice as DrawShape, but sizes differ: the circle diameter comes from the series
    /// rather than bounds, and the box is half the bounds height.
    /// </summary>
    internal static void DrawItemAt(LayoutContext context, RectangleF bounds, sprẼ series, int index)
    {
        series.__n19d038114b8b41930381dd60();
        DataPoint point = series.ᜏ().ᜁ(index);
        if (point == null)
        {
            point = series.dtm();
        }
        if (series.ᜌ())
        {
            float diameter = series.ᜪ().wbf().ᜍ();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            point.sxu().ᜀ(path);
            point.sxv().ᜀ(path);
            return;
        }
        if (!series.ᜐ())
        {
            float width = bounds.Width;
            float height = bounds.Height / 2f;
            // The box is vertically centered: bounds 16 high give a box 8 high starting at
            // bounds.Y + 4.
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            point.sxu().ᜀ(box);
            point.sxv().ᜀ(box);
            return;
        }
        if (series.ᜧ().ᜂ())
        {
            point.sxv().ᜀ(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        // Points whose ᜃ() reports ᜂ() false get no marker; only the line, if any, is drawn.
        if (!point.ᜃ().ᜂ())
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // A zero marker size means height × ScaleFactor, which is 8 for a 20-pixel row. A size up
        // to that is used as is. A larger size is scaled between 1× and 2× of that base by its
        // ratio to the series value, with the ratio capped at 1, so the marker never exceeds 16 in
        // this example.
        if (series.dtp().ᜄ() == 0)
        {
            markerSize = bounds.Height * ScaleFactor;
        }
        else if (series.dtp().ᜄ() <= bounds.Height * ScaleFactor)
        {
            markerSize = series.dtp().ᜄ();
        }
        else
        {
            float ratio = series.dtp().ᜄ() / series.ᜪ().ᜬ().__n9ba8e90e2376b82eff7294a5();
            if (ratio > 1f)
            {
                ratio = 1f;
            }
            markerSize = bounds.Height * ScaleFactor * (1f + ratio);
        }
        point.ᜃ().ᜀ(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Returns the largest single legend label (max width and max height) for the series. Without
    /// categories the labels are the numbers 1 to Count. If there are fewer categories than points,
    /// every label is measured as the string from GradientStopDataCollection.b for key 3, not just
    /// the missing ones. Otherwise each category path is measured, using the item font when
    /// HasItemFont allows.
    /// </summary>
    internal static SizeF MeasureItems(LayoutContext context, ShapeNode node, sprẼ series)
    {
        int placeholderKey = 3;
        CellRow points = series.ᜏ();
        SizeF result = new SizeF(0f, 0f);
        DataSource source = node.ᜁ().ᜆ();
        ArrayList categories;
        if (series.ᝁ() != Orientation.ᜀ)
        {
            categories = source.ᜨ().ᜊ();
        }
        else
        {
            categories = source.ᜨ().ᜅ();
        }
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = context.ᜀ(number.ToString(), node.ᜁ().ᜅ());
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < points.Count; index++)
        {
            SizeF size;
            if (categories.Count < points.Count)
            {
                size = context.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", placeholderKey), node.ᜁ().ᜅ());
            }
            else
            {
                DataItem category = (DataItem)categories[index];
                string text = FormatCategoryPath((sprụ)category, source.__ndd235c913ad50da834ff0bb6());
                if (HasItemFont(node, index))
                {
                    size = context.ᜀ(text, node.ᜂ().ᜀ(index).ᜄ());
                }
                else
                {
                    size = context.ᜀ(text, node.ᜁ().ᜅ());
                }
            }
            if (result.Width < size.Width)
            {
                result.Width = size.Width;
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Like MeasureItems, but a category label wider than node.ᜁ().veh.Width is word-wrapped and
    /// its height multiplied by its line count. The returned width is then forced to veh.Width.
    /// That only happens on the category path: with no categories the early return keeps the widest
    /// number's measured width.
    /// </summary>
    internal static SizeF MeasureLabels(LayoutContext context, ShapeNode node, sprẼ series)
    {
        int separatorKey = 9;
        CellRow points = series.ᜏ();
        SizeF result = new SizeF(0f, 0f);
        DataSource source = node.ᜁ().ᜆ();
        ArrayList categories;
        if (series.ᝁ() != Orientation.ᜀ)
        {
            categories = source.ᜨ().ᜊ();
        }
        else
        {
            categories = source.ᜨ().ᜅ();
        }
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = context.ᜀ(number.ToString(), node.ᜁ().ᜅ());
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < points.Count; index++)
        {
            SizeF size;
            if (categories.Count < points.Count)
            {
                size = context.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", separatorKey), node.ᜁ().ᜅ());
            }
            else
            {
                DataItem category = (DataItem)categories[index];
                string text = FormatCategoryPath((sprụ)category, source.__ndd235c913ad50da834ff0bb6());
                if (HasItemFont(node, index))
                {
                    size = context.ᜀ(text, node.ᜂ().ᜀ(index).ᜄ());
                }
                else
                {
                    size = context.ᜀ(text, node.ᜁ().ᜅ());
                }
                if (size.Width > node.ᜁ().veh.Width)
                {
                    // Greedy wrap: words are joined with the string from key 9. When the running
                    // line gets too wide, it restarts with the current word and the line count
                    // grows. Example: three words that each fit alone but no two together give 3
                    // lines, so the height triples.
                    string[] words = text.Split(new char[] { ' ' });
                    string line = "";
                    int lineCount = 1;
                    for (int wordIndex = 0; wordIndex < words.Length; wordIndex++)
                    {
                        line = string.Concat(line, words[wordIndex], Spire.Presentation.Collections.GradientStopDataCollection.b("", separatorKey));
                        if (wordIndex == words.Length - 1)
                        {
                            // After the last word, the final character is removed from the
                            // accumulated line before it is measured.
                            line = line.Substring(0, line.Length - 1);
                        }
                        // lineSize is only measured when the item has its own font. Otherwise it
                        // stays zero-width, the wrap never triggers, and lineCount stays 1.
                        SizeF lineSize = default(SizeF);
                        if (HasItemFont(node, index))
                        {
                            lineSize = context.ᜀ(line, node.ᜂ().ᜀ(index).ᜄ());
                        }
                        if (lineSize.Width > node.ᜁ().veh.Width)
                        {
                            line = string.Concat(words[wordIndex], Spire.Presentation.Collections.GradientStopDataCollection.b("", separatorKey));
                            lineCount++;
                        }
                    }
                    size.Height = size.Height * lineCount;
                }
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        result.Width = (float)node.ᜁ().veh.Width;
        return result;
    }

    /// <summary>
    /// Builds a label from the category and all its ancestors reached through ᜆ(). Each parent's
    /// text is prepended with the key-10 string between them, so a leaf "Q1" under parent "North"
    /// gives "North", separator, "Q1". The loop ends at the first category whose ᜆ() is null.
    /// </summary>
    private static string FormatCategoryPath(sprụ category, bool use1904Dates)
    {
        int separatorKey = 10;
        string text = FormatCategory(category, use1904Dates);
        while (category.ᜆ() != null)
        {
            category = category.ᜆ();
            text = FormatCategory(category, use1904Dates) + Spire.Presentation.Collections.GradientStopDataCollection.b("", separatorKey) + text;
        }
        return text;
    }

    private static string FormatCategory(sprụ category, bool use1904Dates)
    {
        string format = category.ᜂ();
        if (category.ᜃ())
        {
            double serial = Convert.ToDouble(category.ᜀ());
            DateTime date = BarGeometry.ᜀ(serial, use1904Dates);
            return Formatter.ᜀ((object)date, format, false);
        }
        return Formatter.ᜀ(category.ᜀ(), format, false);
    }

    /// <summary>
    /// Measures all labels as if placed in one row: widths are summed, height is the maximum.
    /// LayoutItems and MeasureGrid add this to the marker widths to decide whether a single row
    /// fits. The category branch loops over categories.Count rather than the point count. When
    /// categories are fewer than points, every term is the key-12 string.
    /// </summary>
    internal static SizeF MeasureContent(LayoutContext context, ShapeNode node, sprẼ series)
    {
        int placeholderKey = 12;
        DataSource source = node.ᜁ().ᜆ();
        CellRow points = series.ᜏ();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (series.ᝁ() != Orientation.ᜀ)
        {
            categories = source.ᜨ().ᜊ();
        }
        else
        {
            categories = source.ᜨ().ᜅ();
        }
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size;
                // Here the font lookup index is the 1-based number itself, unlike the 0-based
                // index used by the other measuring methods.
                if (HasItemFont(node, number))
                {
                    size = context.ᜀ(number.ToString(), node.ᜂ().ᜀ(number).ᜄ());
                }
                else
                {
                    size = context.ᜀ(number.ToString(), node.ᜁ().ᜅ());
                }
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < categories.Count; index++)
        {
            SizeF size;
            if (categories.Count < points.Count)
            {
                size = context.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", placeholderKey), node.ᜁ().ᜅ());
            }
            else
            {
                DataItem category = (DataItem)categories[index];
                string text = FormatCategoryPath((sprụ)category, source.__ndd235c913ad50da834ff0bb6());
                if (HasItemFont(node, index))
                {
                    size = context.ᜀ(text, node.ᜂ().ᜀ(index).ᜄ());
                }
                else
                {
                    size = context.ᜀ(text, node.ᜁ().ᜅ());
                }
            }
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Size of a marker cell next to the tallest item label: its width is ScaleFactor (0.4) times
    /// that height, so a 20-pixel label gives an 8 × 20 cell.
    /// </summary>
    internal static SizeF MeasureRowSize(LayoutContext context, ShapeNode node, sprẼ series)
    {
        SizeF itemSize = MeasureItems(context, node, series);
        float width = itemSize.Height * ScaleFactor;
        float height = itemSize.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Computes the legend size for the series. When node.ᜁ().__n956…() is false, the stored size
    /// ᜈ() is returned unchanged. Anchor ᜅ or 0 gives a horizontal layout, one row or a grid. Any
    /// other anchor gives one column that is at most the source width. The height is then capped to
    /// the area height from source.ᜬ() minus 2 × ColumnCollector.mby.
    /// </summary>
    internal static Size MeasureGrid(LayoutContext context, ShapeNode node, sprẼ series)
    {
        if (!node.ᜁ().__n956e6de7a9f35b6174829277())
        {
            return node.ᜁ().ᜈ();
        }
        CellRow points = series.ᜏ();
        int width;
        int height;
        if (node.ᜏ() == Anchor.ᜅ || node.ᜏ() == 0)
        {
            SizeF markerSize = MeasureBlock(context, node);
            SizeF itemSize = MeasureItems(context, node, series);
            // The extra pixel added to cellWidth and rowWidth covers the truncation of the float
            // sizes by the int casts.
            int cellWidth = (int)(markerSize.Width + itemSize.Width) + 1;
            int availableWidth = node.ᜁ().ᜆ().ᜬ().__ne22aa5195d3e052c35b9387e() - 2 * ColumnCollector.mby - Margin;
            int columns = availableWidth / cellWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF contentSize = MeasureContent(context, node, series);
            int rowWidth = (int)(markerSize.Width * series.ᜏ().Count + contentSize.Width) + 1;
            // A row too wide for the space becomes a grid. perRow is recomputed from the row
            // count, so the width matches the widest row actually used, not the column maximum.
            if (rowWidth > availableWidth)
            {
                int rows = BarGeometry.ᜄ((double)series.ᜏ().Count / (double)columns);
                int perRow = BarGeometry.ᜄ((double)series.ᜏ().Count / (double)rows);
                width = Margin + perRow * cellWidth;
                height = rows * (int)contentSize.Height + 2 * Margin;
            }
            else
            {
                width = Margin + rowWidth;
                height = (int)contentSize.Height + 2 * Margin;
            }
        }
        else
        {
            SizeF markerSize = MeasureBlock(context, node);
            SizeF itemSize = MeasureItems(context, node, series);
            width = (int)(Margin + markerSize.Width + itemSize.Width) + 1;
            // This equals itemHeight × Count plus the padding: 5 items 14 pixels high with Margin
            // 4 give 70 + 8 = 78.
            height = (int)(itemSize.Height + 2 * Margin + (points.Count - 1) * itemSize.Height);
            if (width > node.ᜁ().ᜆ().ᜟ())
            {
                width = node.ᜁ().ᜆ().ᜟ();
            }
        }
        if (height > node.ᜁ().ᜆ().ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * ColumnCollector.mby)
        {
            height = node.ᜁ().ᜆ().ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * ColumnCollector.mby;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the legend with MeasureGrid, positions it inside source.wbm() according to the anchor,
    /// and takes its size plus gap ColumnCollector.mbz from the side of plotArea it occupies.
    /// Anchor ᜃ uses stored offsets and leaves plotArea unchanged. Results land in node.ᜁ().veh,
    /// and the top-left corner is also returned.
    /// </summary>
    internal static Point PlaceItem(LayoutContext context, ShapeNode node, sprẼ series, ref Rectangle plotArea)
    {
        DataSource source = node.ᜁ().ᜆ();
        float left = 0f;
        float top = 0f;
        Size size = MeasureGrid(context, node, series);
        int edgeMargin = ColumnCollector.mby;
        int gap = ColumnCollector.mbz;
        node.ᜁ().veh.Size = size;
        switch (node.ᜏ())
        {
            case Anchor.ᜀ:
                left = (source.ᜟ() - size.Width) / 2;
                // Anchor ᜀ: centered horizontally at the bottom edge; only the plot height
                // shrinks, so the plot keeps its top.
                top = source.wbm().Bottom - edgeMargin - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            case Anchor.ᜁ:
                left = source.wbm().Right - edgeMargin - size.Width;
                // Anchor ᜁ: at the right edge. When wbh().ᜃ() is true, the top is pushed below the
                // height of the wbh().ᜀ() element plus a gap.
                if (!node.ᜁ().ᜆ().wbh().ᜃ())
                {
                    top = source.wbm().Y + edgeMargin;
                }
                else
                {
                    top = source.wbm().Y + edgeMargin + node.ᜁ().ᜆ().wbh().ᜀ().veh.Height + gap;
                }
                plotArea.Width -= size.Width + gap;
                break;
            case Anchor.ᜂ:
                left = source.wbm().X + edgeMargin;
                top = (source.__nf1d07b80994e46a0992108fb() - size.Height) / 2;
                // Anchor ᜂ: at the left edge, so the plot moves right and narrows by the same
                // amount.
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            case Anchor.ᜃ:
                int offsetX = node.ᜁ().__n844e20388dd97f9e974f1348();
                // Anchor ᜃ: the stored offsets are scaled per 4000 of the wbm size using integer
                // math. An offset of 1000 on an 800-pixel width gives left 200.
                left = offsetX * source.wbm().Width / 4000;
                int offsetY = node.ᜁ().__n31947bfb9e0da96472aaac41();
                top = offsetY * source.wbm().Height / 4000;
                break;
            case Anchor.ᜄ:
                left = source.wbm().Right - edgeMargin - size.Width;
                top = (source.__nf1d07b80994e46a0992108fb() - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            case Anchor.ᜅ:
                left = (source.ᜟ() - size.Width) / 2;
                // Anchor ᜅ: centered horizontally below the wbh().ᜀ() element, so the plot moves
                // down and shortens.
                top = source.wbm().Y + edgeMargin + node.ᜁ().ᜆ().wbh().ᜀ().veh.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
        }
        node.ᜁ().veh.X = (int)left;
        node.ᜁ().veh.Y = (int)top;
        node.ᜁ().veh.Size = size;
        return new Point(node.ᜁ().veh.X, node.ᜁ().veh.Y);
    }

    /// <summary>
    /// Same placement scheme as PlaceItem, but the size comes from ComputeLayout and coordinates
    /// are measured from 0 instead of from wbm(). Anchor ᜁ here also moves the plot top down and
    /// shortens it, on top of narrowing it. Anchor ᜃ takes veu() and vev() as they are.
    /// </summary>
    internal static Point PlaceAnchor(LayoutContext context, ShapeNode node, ref Rectangle plotArea)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeLayout(context, node);
        int areaHeight = node.ᜁ().ᜆ().__nf1d07b80994e46a0992108fb();
        int areaWidth = node.ᜁ().ᜆ().ᜟ();
        int edgeMargin = ColumnCollector.mby;
        int gap = ColumnCollector.mbz;
        switch (node.ᜏ())
        {
            case Anchor.ᜀ:
                left = (areaWidth - size.Width) / 2;
                top = areaHeight - edgeMargin - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            case Anchor.ᜁ:
                left = areaWidth - edgeMargin - size.Width;
                if (!node.ᜁ().ᜆ().wbh().ᜃ())
                {
                    top = edgeMargin;
                }
                else
                {
                    top = edgeMargin + node.ᜁ().ᜆ().wbh().ᜀ().veh.Height + gap;
                }
                plotArea.Width -= size.Width + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
            case Anchor.ᜂ:
                left = edgeMargin;
                top = (areaHeight - size.Height) / 2;
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            case Anchor.ᜃ:
                left = node.ᜁ().veu();
                top = node.ᜁ().vev();
                break;
            case Anchor.ᜄ:
                left = areaWidth - edgeMargin - size.Width;
                top = (areaHeight - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            case Anchor.ᜅ:
                left = (areaWidth - size.Width) / 2;
                top = edgeMargin + node.ᜁ().ᜆ().wbh().ᜀ().veh.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
        }
        node.ᜁ().veh.X = (int)left;
        node.ᜁ().veh.Y = (int)top;
        node.ᜁ().veh.Size = size;
        return new Point(node.ᜁ().veh.X, node.ᜁ().veh.Y);
    }

    /// <summary>
    /// Computes the legend size from the entry list and records through node.ᜀ(bool) whether the
    /// layout is a column (true) or rows (false). The stored size is used when holder.__n956…() is
    /// false; then only the flag is set from the anchor, and anchor ᜃ leaves it untouched.
    /// Otherwise anchor ᜅ, 0, or ᜃ with ᜉ() false give a horizontal layout limited to half the area
    /// height, and any other anchor gives a column at most a third of the width.
    /// </summary>
    internal static Size ComputeLayout(LayoutContext context, ShapeNode node)
    {
        SizeF symbolSize = MeasureDefault(context, node);
        DataSource source = node.ᜁ().ᜆ();
        ShapeHolder holder = node.ᜁ();
        if (!holder.__n956e6de7a9f35b6174829277())
        {
            Size size = holder.ᜈ();
            SizeF textSize = MeasureWithin(context, node, new SizeF((float)source.ᜟ(), (float)source.__nf1d07b80994e46a0992108fb()));
            BarGeometry.ᜄ(symbolSize.Width + textSize.Width);
            switch (node.ᜏ())
            {
                case Anchor.ᜀ:
                case Anchor.ᜅ:
                    node.ᜀ(false);
                    break;
                case Anchor.ᜁ:
                case Anchor.ᜂ:
                case Anchor.ᜄ:
                    node.ᜀ(true);
                    break;
            }
            return size;
        }
        int padding = node.ᜅ();
        int spacing = node.ᜎ();
        node.ᜁ().ᜆ().ᜨ();
        int itemCount = node.ᜂ().ᜂ();
        int maxHeight = source.ᜬ().__n9ba8e90e2376b82eff7294a5() - 2 * ColumnCollector.mby;
        int width;
        int height;
        if (node.ᜏ() == Anchor.ᜅ || node.ᜏ() == 0 || (node.ᜏ() == Anchor.ᜃ && !node.ᜉ()))
        {
            // The horizontal layout may use the full width minus both edge margins, and at most
            // half of the area height minus one margin.
            SizeF available = new SizeF((float)(node.ᜁ().ᜆ().ᜟ() - 2 * ColumnCollector.mby), (float)(node.ᜁ().ᜆ().ᜬ().__n9ba8e90e2376b82eff7294a5() / 2 - ColumnCollector.mby));
            SizeF textSize = MeasureWithin(context, node, available);
            int cellWidth = BarGeometry.ᜄ(symbolSize.Width + textSize.Width);
            int maxWidth = BarGeometry.ᜂ((double)available.Width) - padding;
            int columns = maxWidth / cellWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF rowSize = MeasureText(context, node, available);
            int rowWidth = BarGeometry.ᜄ(symbolSize.Width * itemCount + rowSize.Width);
            // Entries that do not fit on one line are arranged as a grid of columns × cellWidth.
            // The height is the number of rows times a row height of text plus spacing, plus top
            // and bottom padding.
            if (rowWidth > maxWidth)
            {
                node.ᜀ(false);
                width = padding + columns * cellWidth + spacing;
                height = BarGeometry.ᜄ((float)itemCount / (float)columns) * (BarGeometry.ᜄ(textSize.Height) + spacing) + 2 * padding;
                int halfHeight = source.ᜬ().__n9ba8e90e2376b82eff7294a5() / 2 - ColumnCollector.mby;
                if (height > halfHeight)
                {
                    int rowsHeight = 0;
                    int shown = 0;
                    // When the grid is taller than half the area, the loop adds one row of columns
                    // entries per pass until the height passes halfHeight or all entries are
                    // counted. An overshoot is undone by removing one row, so the legend is cut to
                    // whole rows that fit.
                    while (rowsHeight <= halfHeight && shown <= itemCount)
                    {
                        rowsHeight = BarGeometry.ᜄ((float)shown / (float)columns) * (BarGeometry.ᜄ(textSize.Height) + spacing) + 2 * padding;
                        shown += columns;
                    }
                    if (shown >= itemCount || rowsHeight == halfHeight)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight > halfHeight)
                    {
                        height = rowsHeight - (BarGeometry.ᜄ(textSize.Height) + spacing);
                    }
                }
            }
            else
            {
                node.ᜀ(false);
                width = padding + rowWidth + spacing;
                height = BarGeometry.ᜄ(rowSize.Height + 2 * padding);
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
            return new Size(width, height);
        }
        // Column layout: each entry takes one line of the tallest measured text plus spacing,
        // inside padding. Example: padding 4, three entries, text height 14 and spacing 2 give 8 +
        // 48 = 56 before BarGeometry.ᜄ.
        node.ᜀ(true);
        int maxColumnWidth = source.ᜟ() / 3;
        SizeF bounds = new SizeF((float)maxColumnWidth, (float)maxHeight);
        SizeF columnText = MeasureWithin(context, node, bounds);
        width = BarGeometry.ᜄ(padding + symbolSize.Width + columnText.Width);
        height = BarGeometry.ᜄ(2 * padding + itemCount * (columnText.Height + spacing));
        if (width > maxColumnWidth)
        {
            width = maxColumnWidth;
        }
        if (height > maxHeight)
        {
            height = maxHeight;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Measures entries as one row. Entries whose ᜃ() is true are skipped, and each remaining width
    /// gets 2 × spacing added before summing; height is the maximum. Example: widths 30 and 40 with
    /// spacing 3 give 36 + 46 = 82.
    /// </summary>
    internal static SizeF MeasureText(LayoutContext context, ShapeNode node, SizeF available)
    {
        node.ᜁ().ᜆ();
        LineItems items = node.ᜂ();
        SizeF result = new SizeF(0f, 0f);
        int spacing = node.ᜎ();
        for (int index = 0; index < items.Count; index++)
        {
            string text = items.ᜀ(index).ᜁ();
            if (items.ᜀ(index).ᜃ())
            {
                continue;
            }
            SizeF size = FontMetrics.ᜀ(context, text, node.ᜁ().ᜅ(), available);
            size.Width += 2 * spacing;
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// The symbol cell size: node.ᜋ() when node.ᜂ().ᜀ() is true, otherwise the width node.ᜍ()
    /// paired with the line value ᜊ() of node.ᜁ().
    /// </summary>
    internal static SizeF MeasureDefault(LayoutContext context, ShapeNode node)
    {
        if (node.ᜂ().ᜀ())
        {
            return node.ᜋ();
        }
        return new SizeF((float)node.ᜍ(), node.ᜁ().ᜊ());
    }

    /// <summary>
    /// Like MeasureText, but keeps the widest single padded entry rather than the sum, giving the
    /// cell size used by the grid and column layouts.
    /// </summary>
    internal static SizeF MeasureWithin(LayoutContext context, ShapeNode node, SizeF available)
    {
        LineItems items = node.ᜂ();
        SizeF result = new SizeF(0f, 0f);
        int spacing = node.ᜎ();
        for (int index = 0; index < items.Count; index++)
        {
            Cell3 item = items.ᜀ(index);
            if (item.ᜃ())
            {
                continue;
            }
            SizeF size = FontMetrics.ᜀ(context, item.ᜁ(), node.ᜁ().ᜅ(), available);
            size.Width += 2 * spacing;
            if (result.Width < size.Width)
            {
                result.Width = size.Width;
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Draws the entry list inside node.ᜁ().veg, in the order given by node.ᜂ().ᜀ(node.ᜇ(),
    /// reverse). If all symbols and texts fit on one line, they go in a single row spaced evenly.
    /// Otherwise a grid of equal cells is used, with text boxes a third of the area height tall.
    /// The GraphicsState taken before drawing is passed back to context.ᜀ after the loop.
    /// </summary>
    internal static void RenderItems(LayoutContext context, ShapeNode node, bool reverse, sprẼ series)
    {
        node.ᜁ().vew();
        ArrayList entries = node.ᜂ().ᜀ(node.ᜇ(), reverse);
        int entryCount = entries.Count;
        DataSource source = node.ᜁ().ᜆ();
        node.ᜁ().ᜏ();
        float maxTextHeight = source.__nf1d07b80994e46a0992108fb() / 3f;
        SizeF symbolSize = MeasureDefault(context, node);
        int leftPadding = node.ᜅ();
        int spacing = node.ᜎ();
        float minRowGap = node.ᜈ();
        float wrappedRowGap = node.ᜄ();
        int lineCount = 1;
        int areaWidth = node.ᜁ().veg.Width;
        int areaHeight = node.ᜁ().veg.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF textSize = SizeF.Empty;
        int cellWidth = 0;
        SizeF textBounds = SizeF.Empty;
        SizeF totalTextSize = MeasureText(context, node, new SizeF((float)source.ᜟ(), (float)source.__nf1d07b80994e46a0992108fb()));
        int totalWidth = (int)(symbolSize.Width * entryCount + totalTextSize.Width);
        bool singleRow = false;
        int columns;
        int rows;
        if (totalWidth > areaWidth - leftPadding)
        {
            int innerWidth = node.ᜁ().veg.Width - leftPadding;
            int textWidth = innerWidth - (int)symbolSize.Width;
            textBounds = new SizeF((float)textWidth, maxTextHeight);
            textSize = MeasureWithin(context, node, textBounds);
            cellWidth = (int)(symbolSize.Width + textSize.Width);
            // Grid mode: the text box spans the inner width minus one symbol. The column count, at
            // least 1, is how many symbol-plus-text cells fit, and lineCount estimates how many
            // text lines the tallest entry uses.
            columns = BarGeometry.ᜃ((float)innerWidth / (float)cellWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = BarGeometry.ᜄ((float)entryCount / (float)columns);
            columnGap = (float)(innerWidth - cellWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - textSize.Height * rows) / rows;
            lineCount = BarGeometry.ᜄ(textSize.Height / node.ᜁ().ᜊ());
        }
        else
        {
            columns = entryCount;
            rows = 1;
            // Single-row mode: the leftover width is split into columns + 1 gaps, one before,
            // between and after the entries. Example: areaWidth 300, padding 10, total 230 with 4
            // entries give 60 / 5 = 12 per gap.
            columnGap = (float)(areaWidth - leftPadding - totalWidth) / (float)(columns + 1);
            rowGap = (float)(areaHeight - node.ᜐ() * rows) / (float)rows;
            singleRow = true;
        }
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        // Row gaps never drop below a minimum: node.ᜈ() for single-line text, node.ᜄ() when
        // entries wrap.
        if (lineCount <= 1)
        {
            if (rowGap < minRowGap)
            {
                rowGap = minRowGap;
            }
        }
        else if (rowGap < wrappedRowGap)
        {
            rowGap = wrappedRowGap;
        }
        float left = node.ᜁ().veg.X;
        float top = node.ᜁ().veg.Y;
        left += leftPadding;
        left += columnGap;
        top += rowGap / 2f;
        GraphicsState state = context.ᜄ();
        context.ᜆ();
        context.ᜃ(node.ᜁ().veg);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        for (int index = 0; index < entries.Count; index++)
        {
            Cell3 entry = (Cell3)entries[index];
            // Entries that would start below the area bottom are not drawn, and the loop ends
            // there.
            if (top > node.ᜁ().veg.Bottom)
            {
                break;
            }
            RectangleF symbolBounds = new RectangleF(left, top, symbolSize.Width, symbolSize.Height);
            RenderShape(context, node, symbolBounds, entry);
            string text = entry.ᜁ();
            PointF textOrigin = new PointF(left + symbolSize.Width + spacing, top);
            if (singleRow)
            {
                context.ᜀ(text, node.ᜁ().ᜅ(), (Brush)new SolidBrush(node.ᜁ().ᜇ()), textOrigin.X, textOrigin.Y, format);
                Size available = node.ᜁ().veg.Size;
                // The measuring height is raised to at least one text line so the measured width
                // is not reduced by a too-short area. Each entry then advances by its own width
                // plus 2 × spacing and the gap.
                if (available.Height < node.ᜁ().ᜊ())
                {
                    available.Height = BarGeometry.ᜂ((double)(node.ᜁ().ᜊ() + 1f));
                }
                SizeF drawnSize = FontMetrics.ᜀ(context, text, node.ᜁ().ᜅ(), available);
                left += symbolSize.Width + drawnSize.Width + 2 * spacing;
                left += columnGap;
            }
            else
            {
                float boxWidth = BarGeometry.ᜄ(textBounds.Width);
                float boxHeight = BarGeometry.ᜄ(textBounds.Height);
                RectangleF textRect = new RectangleF(textOrigin.X, textOrigin.Y, boxWidth, boxHeight);
                context.ᜀ(text, node.ᜁ().ᜅ(), (Brush)new SolidBrush(node.ᜁ().ᜇ()), textRect, format);
                left += cellWidth;
                left += columnGap;
                // After every columns-th entry the next one starts a new row at the left inset,
                // one text height plus the row gap lower.
                if ((index + 1) % columns == 0)
                {
                    left = node.ᜁ().veg.X + leftPadding + columnGap;
                    top += textSize.Height;
                    top += rowGap;
                }
            }
        }
        context.ᜀ(state);
    }

    /// <summary>
    /// Draws one entry's symbol. OutlineMode.ᜁ draws a horizontal line with a clone of
    /// entry.ᜂ().ᜆ(). OutlineMode.ᜀ draws the series symbol like DrawShape, sized from node.ᜍ().
    /// Any other mode draws nothing. Outline widths are capped by ComputeLineWidth, on the clones
    /// only.
    /// </summary>
    internal static void RenderShape(LayoutContext context, ShapeNode node, RectangleF bounds, Cell3 entry)
    {
        int lineWidth = ComputeLineWidth(node);
        if (entry.ᜅ() == OutlineMode.ᜁ)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            spr᫂ line = (spr᫂)entry.ᜂ().ᜆ().Clone();
            if (line.ᜁ() > lineWidth)
            {
                line.ᜊ().ᜀ((double)lineWidth);
            }
            line.ᜀ(start, end);
            return;
        }
        if (entry.ᜅ() != OutlineMode.ᜀ)
        {
            return;
        }
        sprẼ series = entry.ᜀ();
        spr᫂ outline = (spr᫂)series.ᜧ().Clone();
        if (outline.ᜁ() > lineWidth)
        {
            outline.ᜊ().ᜀ((double)lineWidth);
        }
        if (series.ᜌ())
        {
            float diameter = node.ᜍ();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.ᜎ().ᜀ(path);
            outline.ᜀ(path);
            return;
        }
        if (!series.ᜐ())
        {
            float width = bounds.Width;
            float height = node.ᜍ();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            series.ᜎ().ᜀ(box);
            outline.ᜀ(box);
            return;
        }
        if (outline.ᜂ())
        {
            outline.ᜀ(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        // A marker placement of ᜅ means no marker; otherwise the marker is centered. A zero size,
        // or one larger than bounds.Height × Metrics.ᜁ, is set to that product.
        if (series.dtp().ᜁ() == Placement.ᜅ)
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        if (series.dtp().ᜄ() == 0)
        {
            markerSize = bounds.Height * Metrics.ᜁ;
        }
        else if (series.dtp().ᜄ() <= bounds.Height * Metrics.ᜁ)
        {
            markerSize = series.dtp().ᜄ();
        }
        else
        {
            markerSize = bounds.Height * Metrics.ᜁ;
        }
        series.dtp().ᜀ(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Derives a line width from the legend font. A line value ᜊ() of 8 or less gives 1. Otherwise
    /// the font Size rounded by BarGeometry.ᜂ, minus 8, sets a width of two per step of five. One
    /// is added unless the remainder of that excess modulo 5 is 1 or 2.
    /// </summary>
    private static int ComputeLineWidth(ShapeNode node)
    {
        if (node.ᜁ().ᜊ() <= 8f)
        {
            return 1;
        }
        int extra = BarGeometry.ᜂ((double)node.ᜁ().ᜅ().Size) - 8;
        int width = BarGeometry.ᜄ(extra / 5d) * 2;
        int remainder = extra % 5;
        if (remainder == 1 || remainder == 2)
        {
            return width;
        }
        return width + 1;
    }

    /// <summary>
    /// Sets the shared Margin and ScaleFactor before any static member of LegendLayout runs.
    /// </summary>
    static LegendLayout()
    {
        Margin = 4;
        ScaleFactor = 0.4f;
    }
}
