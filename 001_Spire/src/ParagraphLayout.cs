/*
 * Measures, places and draws a list of chart entries, each made of a small key (filled box,
 * horizontal stroke, marker glyph or a mix of these) followed by a text label. The sizing methods
 * (ComputeLayoutSize, ComputeBodySize and the Measure helpers) measure labels with the context's
 * font metrics. From those sizes they pick either one row holding every item or a grid whose
 * height is capped. PlaceBulletArea and PlaceShapeArea call those sizing methods, write the result
 * into the shape's gqd rectangle according to its alignment, and take the used strip off the
 * caller's area through a ref parameter. DrawTextBody, DrawTextLines and DrawItemsWrapped repeat
 * the column arithmetic at paint time against the gqc rectangle. They draw each key through
 * DrawListItem or DrawBulletItem, then the label, and hand the saved GraphicsState back when they
 * finish.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds no instance data; every member is static. The three fields are mutable statics, so
/// assigning them changes every layout computed afterwards.
/// </summary>
internal struct ParagraphLayout
{
    /// <summary>
    /// Inset subtracted once from available widths and added twice (2 * Margin) to computed heights
    /// in the Measure, Compute and DrawTextBody paths.
    /// </summary>
    internal static int Margin = 4;
    /// <summary>
    /// Ratio of bullet width to text height, and the fraction of a row's height used as the default
    /// marker size; a row 20 high gives 8.
    /// </summary>
    internal static float ScaleRatio = 0.4f;
    internal static float DefaultSpacing = 5f;

    /// <summary>
    /// Measures every entry's text (__n19581e27de7ced00ff1ce50b) in the shape font and keeps the
    /// widest width and the tallest height independently, so the result can pair the width of one
    /// entry with the height of another; an empty list returns (0, 0).
    /// </summary>
    private static SizeF MeasureLargestEntry(RenderContext context, TextShape shape)
    {
        NodeList entries = shape.isz().gqn().msc();
        SizeF result = new SizeF(0f, 0f);
        for (int index = 0; index < entries.Count; index++)
        {
            ChartSeries2 series = entries.rdu(index);
            SizeF size = context.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b(), shape.isz().__ne7f6c011776e8db7cd330b54());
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
    /// True when entries.HasAnyNodes() is true. Otherwise it is true when at least one series meets
    /// all three conditions: its Trigger().mpz() is true, IsFilledKind is false for its kind, and
    /// IsSmartArtKind() is false. Those are the entries that DrawParagraph draws as a horizontal
    /// stroke instead of a filled box.
    /// </summary>
    private static bool HasLineEntries(NodeList entries)
    {
        if (entries.HasAnyNodes())
        {
            return true;
        }
        for (int index = 0; index < entries.Count; index++)
        {
            ChartSeries2 series = entries.rdu(index);
            if (series.Trigger().mpz() && !IsFilledKind(series.CurrentKind()) && !series.IsSmartArtKind())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Height comes from the tallest entry text. When no entry has width, which includes an empty
    /// list, it comes from a fixed sample string instead. Width is ScaleRatio of that height, so a
    /// height of 20 gives 8.
    /// </summary>
    internal static SizeF MeasureBulletArea(RenderContext context, TextShape shape)
    {
        SizeF largest = MeasureLargestEntry(context, shape);
        float width;
        float height;
        if (largest.Width == 0f)
        {
            Size textSize = TextMeasurer.MeasureTextSize(context, Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), shape.isz().__ne7f6c011776e8db7cd330b54());
            width = textSize.Height * ScaleRatio;
            height = textSize.Height;
        }
        else
        {
            width = largest.Height * ScaleRatio;
            height = largest.Height;
        }
        // A stroke needs horizontal room, so when any entry draws one the width becomes 1.5 ×
        // height: 30 for a height of 20.
        if (HasLineEntries(shape.isz().gqn().msc()))
        {
            width = 3f * height / 2f;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// For Top and Bottom alignment this centres gqd horizontally within bounds; for Left and Right
    /// it centres it vertically. The other axis is never touched, and nothing moves when the shape
    /// is at least as large as bounds on that axis. Example: bounds X 10 and width 200 with a shape
    /// width of 100 gives X = 10 + 50 = 60. The division is integer, so an odd leftover pixel is
    /// dropped.
    /// </summary>
    internal static void CenterShapeIn(TextShape shape, Rectangle bounds)
    {
        Size size = shape.isz().gqd.Size;
        int height = bounds.Height;
        int width = bounds.Width;
        switch (shape.__nd4735e3a265e16eee03f5971())
        {
            case Alignment2.Bottom:
            case Alignment2.Top:
                if (width > size.Width)
                {
                    shape.isz().gqd.X = bounds.X + (width - size.Width) / 2;
                }
                break;
            case Alignment2.Left:
            case Alignment2.Right:
                if (height > size.Height)
                {
                    shape.isz().gqd.Y = bounds.Y + (height - size.Height) / 2;
                }
                break;
        }
    }

    /// <summary>
    /// Returns false for the thirteen listed line, scatter, radar and bubble kinds and true for
    /// every other kind, including Bubble3D, RadarFilled and RadarMarkers. Drawing code gives true
    /// kinds a filled box, and false kinds a stroke and possibly a glyph.
    /// </summary>
    private static bool IsFilledKind(SymbolSet kind)
    {
        switch (kind)
        {
            case SymbolSet.Line:
            case SymbolSet.LineMarkers:
            case SymbolSet.LineMarkersStacked:
            case SymbolSet.LineMarkersStacked100:
            case SymbolSet.LineStacked:
            case SymbolSet.LineStacked100:
            case SymbolSet.ScatterMarkers:
            case SymbolSet.ScatterLineMarkers:
            case SymbolSet.ScatterLine:
            case SymbolSet.ScatterSmoothedLineMarkers:
            case SymbolSet.ScatterSmoothedLine:
            case SymbolSet.Radar:
            case SymbolSet.Bubble:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Returns true only for the eight listed kinds. DrawParagraph and DrawListItem draw a glyph
    /// only when this returns true, after the stroke step.
    /// </summary>
    internal static bool IsOpeningDelimiter(SymbolSet kind)
    {
        switch (kind)
        {
            case SymbolSet.LineMarkers:
            case SymbolSet.LineMarkersStacked:
            case SymbolSet.LineMarkersStacked100:
            case SymbolSet.ScatterMarkers:
            case SymbolSet.ScatterLineMarkers:
            case SymbolSet.ScatterSmoothedLineMarkers:
            case SymbolSet.RadarMarkers:
            case SymbolSet.Bubble:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Draws one series' key inside bounds. Kinds for which IsFilledKind is true get a
    /// left-aligned, vertically centred square whose side is half the bound height, filled from
    /// series.Bounds() and outlined with series.Trigger(), and nothing else. Other kinds get a
    /// mid-height line across the full width when Trigger().mpz() is true, then a glyph centred in
    /// bounds if IsOpeningDelimiter accepts the kind.
    /// </summary>
    internal static void DrawParagraph(RenderContext context, RectangleF bounds, ChartSeries2 series)
    {
        SymbolSet kind = series.CurrentKind();
        if (IsFilledKind(kind))
        {
            // Example: bounds height 20 gives side 10 and top Y + 10 - 5 = Y + 5, so the square
            // sits in the middle vertically.
            float side = bounds.Height / 2f;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory.ath(context, box, series.Bounds());
            StrokeDrawing.DrawRectangle(context, box, series.Trigger());
            return;
        }
        if (series.Trigger().mpz())
        {
            StrokeDrawing.DrawSegment(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.Trigger());
        }
        if (!IsOpeningDelimiter(kind))
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // With a non-zero style size, the value from __n2c624232cdd221771294dfbb is multiplied by
        // 72, divided by the context's __n7902699be42c8a8e46fbbb45 value and truncated. If that
        // fits within ScaleRatio of the row height, the style's own size is kept. Otherwise the
        // marker grows from the ScaleRatio size as computed below. A zero style size always uses
        // the plain ScaleRatio size.
        if (series.Sound().__nd4735e3a265e16eee03f5971() != 0)
        {
            int fontSize = (int)(series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / context.__n7902699be42c8a8e46fbbb45());
            if (fontSize <= bounds.Height * ScaleRatio)
            {
                markerSize = series.Sound().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                float scale = fontSize / series.Presentation().mry().__nef2d127de37b942baad06145();
                // Capping the factor at 1 limits the enlarged marker to twice the ScaleRatio size
                // before the final conversion.
                if (scale > 1f)
                {
                    scale = 1f;
                }
                // Example: height 20 with scale 0.5 gives 8 × 1.5 = 12; with a context value of 96
                // the next step gives 12 × 96 / 72 + 0.5 = 16.5, truncated to 16.
                markerSize = bounds.Height * ScaleRatio * (1f + scale);
                markerSize = (int)(markerSize * context.__n7902699be42c8a8e46fbbb45() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * ScaleRatio;
        }
        // The computed size is handed to series.Sound() here, and the glyph is drawn with whatever
        // size that style reports afterwards. DrawListItem and DrawBulletItem, by contrast, pass
        // markerSize straight to DrawBulletGlyph.
        series.Sound().__n5feceb66ffc86f38d952786c((int)markerSize);
        DrawBulletGlyph(context, centerX, centerY, series.Sound(), (float)series.Sound().__nd4735e3a265e16eee03f5971());
    }

    /// <summary>
    /// An index of -1 maps to Square, and any index of a Bubble series maps to Circle. Otherwise
    /// index mod 9 plus 2 cycles through nine shapes: 0 gives Diamond, 5 gives Plus, 8 gives Dash
    /// and 9 wraps back to Diamond. C# remainder keeps the sign, so a negative index other than -1
    /// (for example -4, giving -2) falls through to None.
    /// </summary>
    internal static ActionKind GetBulletShape(ChartSeries2 series, int index)
    {
        if (index == -1)
        {
            return ActionKind.Square;
        }
        if (series.CurrentKind() == SymbolSet.Bubble)
        {
            return ActionKind.Circle;
        }
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return ActionKind.Diamond;
            case 3:
                return ActionKind.Square;
            case 4:
                return ActionKind.Triangle;
            case 5:
                return ActionKind.X;
            case 6:
                return ActionKind.Star;
            case 7:
                return ActionKind.Circle;
            case 8:
                return ActionKind.Plus;
            case 9:
                return ActionKind.ShortDash;
            case 10:
                return ActionKind.Dash;
            default:
                return ActionKind.None;
        }
    }

    /// <summary>
    /// Draws the style's glyph centred on (x, y); a None style draws nothing. The fill brush comes
    /// from ogv(), and the outline pen and the solid line brush from ogw(). Most shapes first
    /// shrink size by 1 or 2, then move x and y from the centre to the top-left corner of a size ×
    /// size box.
    /// </summary>
    internal static void DrawBulletGlyph(RenderContext context, float x, float y, BulletStyle style, float size)
    {
        if (style.__n4e07408562bedb8b60ce05c1() == ActionKind.None)
        {
            return;
        }
        Brush fill = new SolidBrush(style.ogv().__n4e07408562bedb8b60ce05c1());
        Pen outline = new Pen(style.ogw().__n5feceb66ffc86f38d952786c());
        Brush lineFill = new SolidBrush(style.ogw().__n5feceb66ffc86f38d952786c());
        float width;
        float height;
        switch (style.__n4e07408562bedb8b60ce05c1())
        {
            case ActionKind.Diamond:
            {
                // The four points are the mid-edges of a box of side size - 1, in the order left,
                // top, right, bottom. Example: x = y = 10 with size 9 becomes 8 and gives (6,10),
                // (10,6), (14,10), (10,14).
                size--;
                PointF[] diamond = new PointF[4];
                diamond[0].X = x - size / 2f;
                diamond[0].Y = y;
                diamond[1].X = x;
                diamond[1].Y = y - size / 2f;
                diamond[2].X = x + size / 2f;
                diamond[2].Y = y;
                diamond[3].X = x;
                diamond[3].Y = y + size / 2f;
                context.__n6b86b273ff34fce19d6b804e(fill, diamond);
                context.__n4b227777d4dd1fc61c6f884f(outline, diamond);
                break;
            }
            case ActionKind.Square:
                size -= 2f;
                width = size;
                height = size;
                x -= width / 2f;
                y -= height / 2f;
                context.__n6b86b273ff34fce19d6b804e(fill, x, y, width, height);
                context.__nd4735e3a265e16eee03f5971(outline, x, y, width, height);
                break;
            case ActionKind.Triangle:
            {
                // Apex at the top centre, base along the bottom edge of a box of side size - 1;
                // the glyph fills the same square as the diamond.
                size--;
                PointF[] triangle = new PointF[3];
                triangle[0].X = x - size / 2f;
                triangle[0].Y = y + size / 2f;
                triangle[1].X = x;
                triangle[1].Y = y - size / 2f;
                triangle[2].X = x + size / 2f;
                triangle[2].Y = y + size / 2f;
                context.__n6b86b273ff34fce19d6b804e(fill, triangle);
                context.__n4b227777d4dd1fc61c6f884f(outline, triangle);
                break;
            }
            case ActionKind.X:
                width = size;
                height = size;
                x -= width / 2f;
                y -= height / 2f;
                context.__n6b86b273ff34fce19d6b804e(fill, x, y, width, height);
                context.__n6b86b273ff34fce19d6b804e(outline, x + 2f, y + 2f, x + size - 2f, y + size - 2f);
                context.__n6b86b273ff34fce19d6b804e(outline, x + 2f, y + size - 2f, x + size - 2f, y + 2f);
                break;
            case ActionKind.Star:
                size -= 2f;
                width = size;
                height = size;
                x -= width / 2f;
                y -= height / 2f;
                context.__n6b86b273ff34fce19d6b804e(fill, x, y, width, height);
                context.__n6b86b273ff34fce19d6b804e(outline, x, y, x + width, y + height);
                context.__n6b86b273ff34fce19d6b804e(outline, x, y + height, x + width, y);
                context.__n6b86b273ff34fce19d6b804e(outline, x + width / 2f, y, x + width / 2f, y + height);
                break;
            case ActionKind.Circle:
                size -= 2f;
                width = size;
                height = size;
                x -= width / 2f;
                y -= height / 2f;
                context.__n5feceb66ffc86f38d952786c(fill, x, y, width, height);
                context.__n5feceb66ffc86f38d952786c(outline, x, y, width, height);
                break;
            case ActionKind.Plus:
                size -= 2f;
                width = size;
                height = size;
                x -= width / 2f;
                y -= height / 2f;
                context.__n6b86b273ff34fce19d6b804e(fill, x, y, width, height);
                context.__n6b86b273ff34fce19d6b804e(outline, x, y + height / 2f, x + width, y + height / 2f);
                context.__n6b86b273ff34fce19d6b804e(outline, x + width / 2f, y, x + width / 2f, y + height);
                break;
            case ActionKind.ShortDash:
                // Width is half the rounded-up size plus one, truncated; height is size / 5
                // truncated down to an even number, never below 2. Example: size 13 gives width
                // 7.5 → 7 and height 2.6 → 2; size 25 gives height 5 → 4. Only y is moved, so the
                // bar starts at x rather than being centred on it.
                width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                height = (int)(size / 5f) / 2 * 2;
                if (height < 2f)
                {
                    height = 2f;
                }
                y -= height / 2f;
                context.__n6b86b273ff34fce19d6b804e(lineFill, x, y, width, height);
                break;
            case ActionKind.Dash:
                // Same width rule doubled, then centred on both axes: size 13 gives a bar 14 wide
                // starting at x - 7.
                width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                width *= 2f;
                height = (int)(size / 5f) / 2 * 2;
                if (height < 2f)
                {
                    height = 2f;
                }
                x -= width / 2f;
                y -= height / 2f;
                context.__n6b86b273ff34fce19d6b804e(lineFill, x, y, width, height);
                break;
        }
    }

    /// <summary>
    /// Returns true only when the chart model holds exactly one series whose kind is in the array
    /// below. A series whose Hidden() is true qualifies at once. Otherwise the series needs at
    /// least one point, and at least one point must differ from the first in clt, clu or clv. A
    /// single point counts as uniform and therefore yields false.
    /// </summary>
    internal static bool ContainsSymbolChars(ChartModel2 data)
    {
        if (data.msc().Count != 1)
        {
            return false;
        }
        ChartSeries2 series = data.msc().rdu(0);
        SymbolSet[] kinds = new SymbolSet[]
        {
            SymbolSet.ColumnClustered,
            SymbolSet.ColumnStacked100,
            SymbolSet.Column3DClustered,
            SymbolSet.Column3D,
            SymbolSet.Column3DStacked,
            SymbolSet.Column3DStacked100,
            SymbolSet.ColumnStacked,
            SymbolSet.BarClustered,
            SymbolSet.BarStacked100,
            SymbolSet.Bar3DStacked100,
            SymbolSet.Bar3DClustered,
            SymbolSet.BarStacked,
            SymbolSet.Line,
            SymbolSet.LineStacked100,
            SymbolSet.LineMarkersStacked100,
            SymbolSet.Line3D,
            SymbolSet.LineStacked,
            SymbolSet.LineMarkersStacked,
            SymbolSet.LineMarkers,
            SymbolSet.ScatterMarkers,
            SymbolSet.ScatterSmoothedLineMarkers,
            SymbolSet.ScatterSmoothedLine,
            SymbolSet.ScatterLineMarkers,
            SymbolSet.ScatterLine,
            SymbolSet.Radar,
            SymbolSet.RadarFilled,
            SymbolSet.RadarMarkers,
            SymbolSet.Bubble,
            SymbolSet.Bubble3D,
            SymbolSet.CylinderClustered,
            SymbolSet.CylinderStacked100,
            SymbolSet.CylinderBarClustered,
            SymbolSet.CylinderBarStacked100,
            SymbolSet.CylinderBarStacked,
            SymbolSet.CylinderClustered3D,
            SymbolSet.CylinderStacked,
            SymbolSet.ConeClustered,
            SymbolSet.ConeStacked100,
            SymbolSet.ConeStacked,
            SymbolSet.ConeBarClustered,
            SymbolSet.ConeBarStacked100,
            SymbolSet.ConeBarStacked,
            SymbolSet.ConeClustered3D,
            SymbolSet.PyramidClustered,
            SymbolSet.PyramidStacked100,
            SymbolSet.PyramidBarClustered,
            SymbolSet.PyramidBarStacked100,
            SymbolSet.PyramidBarStacked,
            SymbolSet.PyramidClustered3D,
            SymbolSet.PyramidStacked
        };
        if (Array.IndexOf(kinds, series.CurrentKind()) < 0)
        {
            return false;
        }
        DataSeries points = series.Values2();
        if (series.Hidden())
        {
            return true;
        }
        if (points.Count <= 0)
        {
            return false;
        }
        return !HasUniformPoints(points);
    }

    /// <summary>
    /// Compares each point from index 1 onward with point 0 on clt, clu and clv using
    /// __n5feceb66ffc86f38d952786c, and returns false at the first mismatch. Zero or one point
    /// returns true because the loop never runs.
    /// </summary>
    private static bool HasUniformPoints(DataSeries points)
    {
        for (int index = 1; index < points.Count; index++)
        {
            if (!points.hvu(0).clt().__n5feceb66ffc86f38d952786c(points.hvu(index).clt()))
            {
                return false;
            }
            if (!points.hvu(0).clu().__n5feceb66ffc86f38d952786c(points.hvu(index).clu()))
            {
                return false;
            }
            if (!points.hvu(0).clv().__n5feceb66ffc86f38d952786c(points.hvu(index).clv()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// When the shape's __n4fc82b26aecb47d2868c4efb flag is false, all drawing goes through
    /// DrawTextLines. Otherwise items are laid out in a grid. The column count is how many
    /// bullet-plus-label widths fit into the width less Margin, at least one; the rows follow from
    /// the item count, and leftover space becomes gaps. The loop then draws each point's key and
    /// label cell by cell.
    /// </summary>
    internal static void DrawTextBody(RenderContext context, TextShape shape, ChartSeries2 series)
    {
        if (!shape.isz().__n4fc82b26aecb47d2868c4efb())
        {
            DrawTextLines(context, shape, series);
            return;
        }
        shape.isz().gqw();
        int itemCount = shape.__n5feceb66ffc86f38d952786c(series);
        ChartModel2 data = shape.isz().gqn();
        data.__nd029fa3a95e174a19934857f();
        DataSeries points = series.Values2();
        data.mse().__n2c624232cdd221771294dfbb();
        GraphicsStateHelper.mpl(context, shape.isz());
        // A third of the chart model's __n6b86b273ff34fce19d6b804e value bounds the height of
        // every text measurement box below.
        float lineHeight = data.__n6b86b273ff34fce19d6b804e() / 3f;
        SizeF bulletSize = MeasureBulletArea(context, shape);
        // Label width is what remains of the area after Margin and the bullet; MeasureListItems
        // uses it as the wrapping limit.
        int textWidth = shape.isz().gqc.Width - Margin - (int)bulletSize.Width;
        SizeF textArea = new SizeF((float)textWidth, lineHeight);
        SizeF labelSize = MeasureListItems(context, shape, series, textArea);
        int itemWidth = (int)(bulletSize.Width + labelSize.Width);
        int areaWidth = shape.isz().gqc.Width;
        int areaHeight = shape.isz().gqc.Height;
        // Example: area width 200 and itemWidth 60 give floor(196 / 60) = 3 columns; 7 items then
        // need 3 rows.
        int columns = GeometryHelper.FloorToInt((float)(areaWidth - Margin) / (float)itemWidth);
        if (columns < 1)
        {
            columns = 1;
        }
        int rows = GeometryHelper.CeilToInt((float)itemCount / (float)columns);
        // Integer arithmetic: (196 - 180) / 3 = 5, with the remainder dropped; a row that
        // overfills gives a negative gap, which is clamped to 0. rowGap is computed in float and
        // then truncated.
        float columnGap = (areaWidth - Margin - itemWidth * columns) / columns;
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        float rowGap = (int)((areaHeight - 2 * Margin - labelSize.Height * rows) / rows);
        if (rowGap < 0f)
        {
            rowGap = 0f;
        }
        SizeF numberingSize = MeasureNumbering(context, shape, series);
        int totalWidth = (int)(bulletSize.Width * itemCount + numberingSize.Width);
        // Single-row override. If the bullets plus the summed numbering widths fit, everything
        // goes in one row and the spare width is shared per item: 196 - 150 = 46 over 5 items
        // gives 9. itemCount is an integer divisor here, so it must be non-zero on this path.
        if (totalWidth <= areaWidth - Margin)
        {
            columns = 1;
            rows = 1;
            columnGap = (areaWidth - Margin - totalWidth) / itemCount;
            rowGap = (int)((areaHeight - labelSize.Height * rows) / rows);
        }
        float x = shape.isz().gqc.X + Margin;
        float y = shape.isz().gqc.Y;
        // Starting half a gap in from the left and top splits each gap evenly around the items.
        x += (float)columnGap / 2f;
        y += (float)rowGap / 2f;
        // The GraphicsState returned here is handed back to the context after the loop, undoing
        // the state changes made by the next two calls.
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n3c4351361fa14f66fcf4aae9(shape.isz().gqc);
        float padding = Margin;
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        // The height of a fixed sample string, measured with a typographic format, centres every
        // label vertically on its bullet, whatever that label's own height.
        SizeF sampleSize = context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), shape.isz().__ne7f6c011776e8db7cd330b54(), int.MaxValue, format);
        float textHeight = sampleSize.Height;
        ArrayList labels;
        // Non-category modes take labels from GetLinks() and Categories mode from GetNodes().
        // Every measuring method repeats this choice, so the measured text matches the drawn text.
        if (series.Mode() != ArrowType2.Categories)
        {
            labels = data.msc().GetLinks();
        }
        else
        {
            labels = data.msc().GetNodes();
        }
        // Point numbers are 1-based. Items for which shape.__n5feceb66ffc86f38d952786c(index) is
        // true draw nothing and leave x alone, but their numbers still count in the number %
        // columns wrap test below.
        for (int number = 1; number <= points.Count; number++)
        {
            if (shape.__n5feceb66ffc86f38d952786c(number - 1))
            {
                continue;
            }
            // Stops once less than 60% of a bullet's height (1 - ScaleRatio) would fit above the
            // bottom of gqc.
            if (y + bulletSize.Height * (1f - ScaleRatio) > shape.isz().gqc.Y + shape.isz().gqc.Height)
            {
                break;
            }
            RectangleF bulletBounds = new RectangleF(x, y, bulletSize.Width, bulletSize.Height);
            DrawListItem(context, bulletBounds, series, number - 1);
            // Label text is the formatted label when one exists at this index, a fixed string when
            // labels exist but run out before the points do, and the 1-based point number when
            // there are no labels at all.
            string text = number.ToString();
            if (number - 1 < labels.Count)
            {
                text = FormatLabel((LabelEntry)labels[number - 1], data.__n9f14025af0065b30e47e23eb());
            }
            else if (labels.Count != 0)
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
            }
            float cellWidth = (areaWidth - Margin) / columns;
            float cellHeight = labelSize.Height;
            // When the bullet reaches past the bottom edge, the cell loses the overflow from its
            // height.
            if (y + bulletSize.Height > shape.isz().gqc.Y + shape.isz().gqc.Height)
            {
                cellHeight -= y + bulletSize.Height - (shape.isz().gqc.Y + shape.isz().gqc.Height);
            }
            RectangleF cell = new RectangleF(x + bulletSize.Width, y, cellWidth, cellHeight);
            // flowSize measures the label in the textWidth × lineHeight box and is used only to
            // advance x in single-row mode; textSize measures it within the cell width less
            // padding on both sides.
            SizeF flowSize = context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SizeF((float)textWidth, lineHeight));
            SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SizeF(cellWidth - padding * 2f, lineHeight), format);
            float middle = cell.Y + bulletSize.Height / 2f;
            // The text box starts padding units right of the bullet and is centred on the bullet's
            // middle using the sample height. It is nudged up 0.5 and made one unit taller.
            RectangleF textBounds = new RectangleF(cell.X + padding, middle - textHeight / 2f - 0.5f, textSize.Width, textSize.Height);
            textBounds.Height += 1f;
            context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SolidBrush(shape.isz().__n4e07408562bedb8b60ce05c1()), textBounds, format);
            // Grid mode advances by itemWidth plus the gap. After every columns-th number it
            // returns to the left start and moves down one label height plus rowGap. Single-row
            // mode advances by the bullet plus this label's own width plus the gap.
            if (totalWidth > areaWidth - Margin)
            {
                x += itemWidth;
                x += columnGap;
                if (number % columns == 0)
                {
                    x = shape.isz().gqc.X + Margin + (float)columnGap / 2f;
                    y += labelSize.Height;
                    y += rowGap;
                }
            }
            else
            {
                x += bulletSize.Width + flowSize.Width;
                x += columnGap;
            }
        }
        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// Draws the entries in one row when the summed bullet widths plus MeasureLevelItems fit within
    /// the area less padding (itf()). Otherwise it draws a grid of wrapped labels, with spacing
    /// (itg()) on both sides of each label. The bullet size is fixed by GetInnerSize rather than
    /// measured.
    /// </summary>
    internal static void DrawTextLines(RenderContext context, TextShape shape, ChartSeries2 series)
    {
        shape.isz().gqw();
        int itemCount = shape.__n5feceb66ffc86f38d952786c(series);
        ChartModel2 data = shape.isz().gqn();
        data.__nd029fa3a95e174a19934857f();
        DataSeries points = series.Values2();
        data.mse().__n2c624232cdd221771294dfbb();
        GraphicsStateHelper.mpl(context, shape.isz());
        float lineHeight = data.__n6b86b273ff34fce19d6b804e() / 3f;
        SizeF bulletSize = GetInnerSize(shape);
        int padding = shape.itf();
        int spacing = shape.itg();
        float minRowGap = shape.itk();
        float maxRowGap = shape.itl();
        int lineCount = 1;
        int areaWidth = shape.isz().gqc.Width;
        int areaHeight = shape.isz().gqc.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF labelSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF levelSize = MeasureLevelItems(context, shape, series);
        int totalWidth = (int)(bulletSize.Width * itemCount + levelSize.Width);
        bool singleRow = false;
        int columns;
        if (totalWidth > areaWidth - padding)
        {
            int usableWidth = shape.isz().gqc.Width - padding - spacing;
            int textWidth = usableWidth - (int)bulletSize.Width;
            textArea = new SizeF((float)textWidth, lineHeight);
            labelSize = MeasureNumberedLine(context, shape, series, textArea);
            // Example: bullet 11, label 50 and spacing 3 give itemWidth 67; a usable width of 200
            // - 4 - 3 = 193 gives floor(193 / 67) = 2 columns.
            itemWidth = (int)(bulletSize.Width + labelSize.Width + 2 * spacing);
            columns = GeometryHelper.FloorToInt((float)usableWidth / (float)itemWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            int rows = GeometryHelper.CeilToInt((float)itemCount / (float)columns);
            // Float division here, unlike DrawTextBody: (193 - 134) / 2 = 29.5.
            columnGap = (float)(usableWidth - itemWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - labelSize.Height * rows) / rows;
            // Line count of the tallest label, from its height over gqz(): 40 / 16 rounds up to 3.
            // The row-gap floor below depends on it.
            lineCount = GeometryHelper.CeilToInt(labelSize.Height / shape.isz().gqz());
        }
        else
        {
            columns = itemCount;
            int rows = 1;
            columnGap = (float)(areaWidth - padding - totalWidth) / (float)columns;
            // Single row: one column per item, and the row height comes from ite() rather than
            // from a measured label.
            rowGap = (float)(areaHeight - shape.ite() * rows) / (float)rows;
            singleRow = true;
        }
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        // Single-line labels get a gap of at least itk(), multi-line labels at least itl(). A
        // negative gap from an overfull height is therefore replaced by that floor.
        if (lineCount <= 1)
        {
            if (rowGap < minRowGap)
            {
                rowGap = minRowGap;
            }
        }
        else if (rowGap < maxRowGap)
        {
            rowGap = maxRowGap;
        }
        float x = shape.isz().gqc.X;
        float y = shape.isz().gqc.Y;
        x += padding;
        x += (float)columnGap / 2f;
        // Only a positive gap moves the first row down.
        if (rowGap > 0f)
        {
            y += (float)rowGap / 2f;
        }
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n3c4351361fa14f66fcf4aae9(shape.isz().gqc);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        ArrayList labels;
        if (series.Mode() != ArrowType2.Categories)
        {
            labels = data.msc().GetLinks();
        }
        else
        {
            labels = data.msc().GetNodes();
        }
        for (int number = 1; number <= points.Count; number++)
        {
            if (shape.__n5feceb66ffc86f38d952786c(number - 1))
            {
                continue;
            }
            // Stops once an item's top is below gqc.Bottom; an item starting just above the bottom
            // still draws.
            if (y > shape.isz().gqc.Bottom)
            {
                break;
            }
            RectangleF bulletBounds = new RectangleF(x, y, bulletSize.Width, bulletSize.Height);
            DrawListItem(context, bulletBounds, series, number - 1);
            string text = number.ToString();
            if (number - 1 < labels.Count)
            {
                text = FormatLabel((LabelEntry)labels[number - 1], data.__n9f14025af0065b30e47e23eb());
            }
            else if (labels.Count != 0)
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
            }
            PointF origin = new PointF(x + bulletSize.Width + spacing, y);
            // Single row: the label is drawn at a point with no box, then measured unbounded so x
            // can advance by bullet + label + 2 × spacing + gap. Grid: the label is drawn inside
            // the rounded-up textArea box, and x advances by the fixed itemWidth.
            if (singleRow)
            {
                context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SolidBrush(shape.isz().__n4e07408562bedb8b60ce05c1()), origin.X, origin.Y, format);
                SizeF textSize = TextMeasurer.MeasureUnboundedFromSize(context, text, shape.isz().__ne7f6c011776e8db7cd330b54(), shape.isz().gqc.Size);
                x += bulletSize.Width + textSize.Width + 2 * spacing;
                x += columnGap;
            }
            else
            {
                float width = GeometryHelper.CeilToInt(textArea.Width);
                float height = GeometryHelper.CeilToInt(textArea.Height);
                RectangleF textBounds = new RectangleF(origin.X, origin.Y, width, height);
                context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SolidBrush(shape.isz().__n4e07408562bedb8b60ce05c1()), textBounds, format);
                x += itemWidth;
                x += columnGap;
                if (number % columns == 0)
                {
                    x = shape.isz().gqc.X + padding + (float)columnGap / 2f;
                    y += labelSize.Height;
                    y += rowGap;
                }
            }
        }
        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// Draws the key for one data point of a series: fill from the point's clt(), stroke from
    /// clu(), glyph style from clv(). When the series has no point at that index, series.Sequence()
    /// is used instead. SmartArt kinds come first, then IsFilledKind boxes, then the optional
    /// stroke and glyph. markerSize goes straight to DrawBulletGlyph.
    /// </summary>
    internal static void DrawListItem(RenderContext context, RectangleF bounds, ChartSeries2 series, int index)
    {
        SymbolSet kind = series.CurrentKind();
        series.Presentation().__nef2d127de37b942baad06145(series.Marked()).utb(series.IndexInParent());
        DataPoint point = series.Values2().hvu(index);
        if (point == null)
        {
            point = series.Sequence();
        }
        if (series.IsSmartArtKind())
        {
            // The square's side comes from msb().ith() and not from bounds; the square is
            // vertically centred.
            float side = series.Presentation().msb().ith();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            Brush brush = BrushFactory.ath(point.clt(), box);
            Pen pen = StrokeDrawing.CreatePen(point.clu());
            context.__n5feceb66ffc86f38d952786c(brush, box);
            context.__n5feceb66ffc86f38d952786c(pen, box);
            return;
        }
        if (IsFilledKind(kind))
        {
            // The side equals the bound width and is vertically centred, so the square is taller
            // than bounds whenever bounds is wider than it is high.
            float side = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory.ath(context, box, point.clt());
            StrokeDrawing.DrawRectangle(context, box, point.clu());
            return;
        }
        // Bubble kinds never get the horizontal stroke, even when the series stroke reports mpz().
        if (series.Trigger().mpz() && kind != SymbolSet.Bubble && kind != SymbolSet.Bubble3D)
        {
            StrokeDrawing.DrawSegment(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, point.clu());
        }
        if (!IsOpeningDelimiter(kind))
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        if (series.Sound().__nd4735e3a265e16eee03f5971() != 0)
        {
            int fontSize = (int)(series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / context.__n7902699be42c8a8e46fbbb45());
            if (fontSize <= bounds.Height * ScaleRatio)
            {
                markerSize = series.Sound().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                float scale = fontSize / series.Presentation().mry().__nef2d127de37b942baad06145();
                if (scale > 1f)
                {
                    scale = 1f;
                }
                markerSize = bounds.Height * ScaleRatio * (1f + scale);
                markerSize = (int)(markerSize * context.__n7902699be42c8a8e46fbbb45() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * ScaleRatio;
        }
        DrawBulletGlyph(context, centerX, centerY, point.clv(), markerSize);
    }

    /// <summary>
    /// Returns the widest width and the tallest height, taken independently, over the labels as
    /// they will be drawn. Each is measured unrotated and centred within area. With no labels it
    /// measures the point numbers 1..N. When there are fewer labels than points, every point
    /// measures the same fixed string, so the result is that string's size. An empty series returns
    /// (0, 0).
    /// </summary>
    internal static SizeF MeasureListItems(RenderContext context, TextShape shape, ChartSeries2 series, SizeF area)
    {
        DataSeries points = series.Values2();
        SizeF result = new SizeF(0f, 0f);
        ChartModel2 data = shape.isz().gqn();
        ArrayList labels;
        if (series.Mode() != ArrowType2.Categories)
        {
            labels = data.msc().GetLinks();
        }
        else
        {
            labels = data.msc().GetNodes();
        }
        SizeF size;
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                size = GeometryConverter.ToSizeF(TextMeasurer.MeasureRotatedText(context, number.ToString(), 0, shape.isz().__ne7f6c011776e8db7cd330b54(), area, TextAlignment.Center, TextAlignment.Center));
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
            if (labels.Count < points.Count)
            {
                size = context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), shape.isz().__ne7f6c011776e8db7cd330b54());
            }
            else
            {
                LabelEntry entry = (LabelEntry)labels[index];
                string text = FormatLabel(entry, data.__n9f14025af0065b30e47e23eb());
                size = GeometryConverter.ToSizeF(TextMeasurer.MeasureRotatedText(context, text, 0, shape.isz().__ne7f6c011776e8db7cd330b54(), area, TextAlignment.Center, TextAlignment.Center));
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

    private static string FormatLabel(LabelEntry entry, bool dateSystemFlag)
    {
        string format = entry.__nd4735e3a265e16eee03f5971();
        if (entry.__n4e07408562bedb8b60ce05c1())
        {
            double value = Convert.ToDouble(entry.__n5feceb66ffc86f38d952786c());
            DateTime date = GeometryHelper.ConvertFromExcelDate(value, dateSystemFlag);
            return NumberDateFormatter.FormatValue(date, format, false);
        }
        return NumberDateFormatter.FormatValue(entry.__n5feceb66ffc86f38d952786c(), format, false);
    }

    /// <summary>
    /// Unlike MeasureListItems, this sums widths (the width of one row holding everything) and
    /// keeps the tallest height. When labels exist it iterates over the labels rather than the
    /// points, measuring each unbounded. Example: numbers 1, 2 and 3, each 7 wide, give 21.
    /// </summary>
    internal static SizeF MeasureNumbering(RenderContext context, TextShape shape, ChartSeries2 series)
    {
        ChartModel2 data = shape.isz().gqn();
        DataSeries points = series.Values2();
        SizeF result = new SizeF(0f, 0f);
        ArrayList labels;
        if (series.Mode() != ArrowType2.Categories)
        {
            labels = data.msc().GetLinks();
        }
        else
        {
            labels = data.msc().GetNodes();
        }
        SizeF size;
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                size = context.__n5feceb66ffc86f38d952786c(number.ToString(), shape.isz().__ne7f6c011776e8db7cd330b54());
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < labels.Count; index++)
        {
            if (labels.Count < points.Count)
            {
                size = context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), shape.isz().__ne7f6c011776e8db7cd330b54());
            }
            else
            {
                LabelEntry entry = (LabelEntry)labels[index];
                string text = FormatLabel(entry, data.__n9f14025af0065b30e47e23eb());
                size = context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54());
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
    /// Bullet from the tallest label measured within isy()'s width and a third of its height: a
    /// tallest label of 15 gives (6, 15).
    /// </summary>
    internal static SizeF MeasureBulletSize(RenderContext context, TextShape shape, ChartSeries2 series)
    {
        SizeF size = MeasureListItems(context, shape, series, new SizeF((float)shape.isy().__n5feceb66ffc86f38d952786c(), shape.isy().__n6b86b273ff34fce19d6b804e() / 3f));
        float width = size.Height * ScaleRatio;
        float height = size.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Returns gqr() unchanged when the shape's __n4fc82b26aecb47d2868c4efb flag is false. A
    /// horizontal layout applies for Top, Bottom, or Custom when __n6b86b273ff34fce19d6b804e is
    /// false; it tries one row of all items, then falls back to columns of itemWidth. Every other
    /// position stacks the items vertically within a third of isy()'s width.
    /// </summary>
    internal static Size ComputeLayoutSize(RenderContext context, TextShape shape, ChartSeries2 series)
    {
        if (!shape.isz().__n4fc82b26aecb47d2868c4efb())
        {
            return shape.isz().gqr();
        }
        int itemCount = shape.__n5feceb66ffc86f38d952786c(series);
        int width;
        int height;
        Alignment2 position = shape.__nd4735e3a265e16eee03f5971();
        if (position == Alignment2.Top || position == Alignment2.Bottom || (position == Alignment2.Custom && !shape.__n6b86b273ff34fce19d6b804e()))
        {
            SizeF available = new SizeF((float)(shape.isy().__n5feceb66ffc86f38d952786c() - 2 * ListHelper.urx), (float)(shape.isy().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() / 2 - ListHelper.urx));
            SizeF bulletSize = MeasureBulletSize(context, shape, series);
            SizeF labelSize = MeasureListItems(context, shape, series, available);
            int itemWidth = (int)(bulletSize.Width + labelSize.Width) + 1;
            int maxWidth = shape.isy().__n6b51d431df5d7f141cbececc().__n4b227777d4dd1fc61c6f884f() - 2 * ListHelper.urx - Margin;
            // Integer division: maxWidth 190 and itemWidth 61 give 3 columns; it gives 0 when a
            // single item is wider, which is raised to 1.
            int columns = maxWidth / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF numberingSize = MeasureNumbering(context, shape, series);
            int totalWidth = (int)(bulletSize.Width * itemCount + numberingSize.Width) + 1;
            if (totalWidth > maxWidth)
            {
                width = Margin + columns * itemWidth;
                // Grid height is the number of rows times the numbering height plus 2 × Margin,
                // checked against half the available height next.
                height = GeometryHelper.CeilToInt((float)itemCount / (float)columns) * (int)numberingSize.Height + 2 * Margin;
                int halfHeight = shape.isy().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() / 2 - ListHelper.urx;
                // The loop adds a column's worth of items until the rows reach past halfHeight.
                // Example: halfHeight 100, 2 columns, row height 20, Margin 4 and 14 items,
                // starting from 148. The loop reaches 108 with shown = 12 < 14, so the height
                // drops one row to 88. With only 10 items shown reaches 12 ≥ 10, so 108 is kept
                // and only the final clamp limits it.
                if (height > halfHeight)
                {
                    int rowsHeight = 0;
                    int shown = 0;
                    while (rowsHeight <= halfHeight && shown <= itemCount)
                    {
                        rowsHeight = GeometryHelper.CeilToInt((float)shown / (float)columns) * (int)numberingSize.Height + 2 * Margin;
                        shown += columns;
                    }
                    if (shown >= itemCount || rowsHeight == halfHeight)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight > halfHeight)
                    {
                        height = rowsHeight - (int)numberingSize.Height;
                    }
                }
            }
            else
            {
                width = Margin + totalWidth;
                height = (int)numberingSize.Height + 2 * Margin;
            }
            // Final clamp to the full height less 2 × urx on both layout paths.
            int maxHeight = shape.isy().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() - 2 * ListHelper.urx;
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        else
        {
            int maxHeight = shape.isy().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() - 2 * ListHelper.urx;
            int maxWidth = shape.isy().__n5feceb66ffc86f38d952786c() / 3;
            SizeF available = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF bulletSize = MeasureBulletArea(context, shape);
            SizeF labelSize = MeasureListItems(context, shape, series, available);
            width = (int)(2 * Margin + bulletSize.Width + labelSize.Width) + 1;
            // One label height per item plus 2 × Margin: 5 items 14 high give 78, before the clamp
            // to maxHeight.
            height = (int)(labelSize.Height + 2 * Margin + (itemCount - 1) * labelSize.Height);
            if (width > maxWidth)
            {
                width = maxWidth;
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the shape with ComputeLayoutSize and sets gqd's size and position for its alignment.
    /// It removes the used strip plus the ury gap from the caller's area, which is changed through
    /// ref, and returns gqd's final top-left. Positions are truncated to int, and Custom leaves
    /// area untouched.
    /// </summary>
    internal static Point PlaceBulletArea(RenderContext context, TextShape shape, ChartSeries2 series, ref Rectangle area)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeLayoutSize(context, shape, series);
        int height = shape.isy().__n6b86b273ff34fce19d6b804e();
        int width = shape.isy().__n5feceb66ffc86f38d952786c();
        int margin = ListHelper.urx;
        int gap = ListHelper.ury;
        shape.isz().gqd.Size = size;
        switch (shape.__nd4735e3a265e16eee03f5971())
        {
            case Alignment2.Bottom:
                // The integer division sends an odd leftover pixel to the right.
                left = (width - size.Width) / 2;
                top = height - margin - size.Height;
                area.Height -= size.Height + gap;
                break;
            case Alignment2.Corner:
                left = width - margin - size.Width;
                // When msg().gps() is true, the top sits below the gqd height of msg().gpr() plus
                // gap. Area always loses width, but loses height only when the shape is under half
                // the area's height: a size of 50 against 120 gives 100 < 120, so it shrinks.
                if (shape.isy().msg().gps())
                {
                    top = margin + shape.isy().msg().gpr().gqd.Height + gap;
                }
                else
                {
                    top = margin;
                }
                area.Width -= size.Width + gap;
                if (size.Height * 2 < area.Height)
                {
                    area.Height -= size.Height + gap;
                }
                break;
            case Alignment2.Left:
                left = margin;
                top = (height - size.Height) / 2;
                area.X += size.Width + gap;
                area.Width -= size.Width + gap;
                break;
            case Alignment2.Custom:
                // Custom position: isz()'s __ne7f6c011776e8db7cd330b54 and
                // __n7902699be42c8a8e46fbbb45 values are multiplied by isy()'s width and height
                // and divided by 4000.
                left = shape.isz().__ne7f6c011776e8db7cd330b54() * shape.isy().__n5feceb66ffc86f38d952786c() / 4000;
                top = shape.isz().__n7902699be42c8a8e46fbbb45() * shape.isy().__n6b86b273ff34fce19d6b804e() / 4000;
                break;
            case Alignment2.Right:
                left = width - margin - size.Width;
                top = (height - size.Height) / 2;
                area.Width -= size.Width + gap;
                break;
            case Alignment2.Top:
                left = (width - size.Width) / 2;
                // Top always places the shape below msg().gpr()'s gqd height plus margin and gap,
                // then moves area down by the shape height plus gap.
                top = margin + shape.isy().msg().gpr().gqd.Height + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
        }
        shape.isz().gqd.X = (int)left;
        shape.isz().gqd.Y = (int)top;
        shape.isz().gqd.Size = size;
        return new Point(shape.isz().gqd.X, shape.isz().gqd.Y);
    }

    /// <summary>
    /// Same rules as MeasureListItems, but each text is wrapped with MeasureWrappedText inside
    /// area, and the fallback for too few labels is a different fixed string.
    /// </summary>
    internal static SizeF MeasureNumberedLine(RenderContext context, TextShape shape, ChartSeries2 series, SizeF area)
    {
        DataSeries points = series.Values2();
        SizeF result = new SizeF(0f, 0f);
        ChartModel2 data = shape.isz().gqn();
        ArrayList labels;
        if (series.Mode() != ArrowType2.Categories)
        {
            labels = data.msc().GetLinks();
        }
        else
        {
            labels = data.msc().GetNodes();
        }
        SizeF size;
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string numberText = number.ToString();
                size = TextMeasurer.MeasureWrappedText(context, numberText, shape.isz().__ne7f6c011776e8db7cd330b54(), area);
                if (size.Width > result.Width)
                {
                    result.Width = size.Width;
                }
                if (size.Height > result.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < points.Count; index++)
        {
            string text;
            if (labels.Count < points.Count)
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
            }
            else
            {
                LabelEntry entry = (LabelEntry)labels[index];
                text = FormatLabel(entry, data.__n9f14025af0065b30e47e23eb());
            }
            size = TextMeasurer.MeasureWrappedText(context, text, shape.isz().__ne7f6c011776e8db7cd330b54(), area);
            if (size.Width > result.Width)
            {
                result.Width = size.Width;
            }
            if (size.Height > result.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Width of a single row: each label measured unbounded against gqc's size, plus 2 × spacing,
    /// all summed; the height is the tallest label. Example: labels 20 and 30 wide with spacing 3
    /// give 26 + 36 = 62.
    /// </summary>
    internal static SizeF MeasureLevelItems(RenderContext context, TextShape shape, ChartSeries2 series)
    {
        int spacing = shape.itg();
        ChartModel2 data = shape.isz().gqn();
        DataSeries points = series.Values2();
        SizeF result = new SizeF(0f, 0f);
        ArrayList labels;
        if (series.Mode() != ArrowType2.Categories)
        {
            labels = data.msc().GetLinks();
        }
        else
        {
            labels = data.msc().GetNodes();
        }
        SizeF size;
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string numberText = number.ToString();
                size = TextMeasurer.MeasureUnboundedFromSize(context, numberText, shape.isz().__ne7f6c011776e8db7cd330b54(), shape.isz().gqc.Size);
                size.Width += 2 * spacing;
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < labels.Count; index++)
        {
            string text;
            if (labels.Count < points.Count)
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
            }
            else
            {
                LabelEntry entry = (LabelEntry)labels[index];
                text = FormatLabel(entry, data.__n9f14025af0065b30e47e23eb());
            }
            size = TextMeasurer.MeasureUnboundedFromSize(context, text, shape.isz().__ne7f6c011776e8db7cd330b54(), shape.isz().gqc.Size);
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
    /// Bullet box one unit narrower than ith(), with ite() as its height.
    /// </summary>
    internal static SizeF GetInnerSize(TextShape shape)
    {
        return new SizeF((float)(shape.ith() - 1), (float)shape.ite());
    }

    /// <summary>
    /// Works like PlaceBulletArea with three differences. It sizes with ComputeBodySize and reads
    /// dimensions from the gqn() chart model. Custom takes gqu() and gqv() directly. Corner always
    /// moves area down and shrinks its height.
    /// </summary>
    internal static Point PlaceShapeArea(RenderContext context, TextShape shape, ref Rectangle area)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeBodySize(context, shape);
        int height = shape.isz().gqn().__n6b86b273ff34fce19d6b804e();
        int width = shape.isz().gqn().__n5feceb66ffc86f38d952786c();
        int margin = ListHelper.urx;
        int gap = ListHelper.ury;
        switch (shape.__nd4735e3a265e16eee03f5971())
        {
            case Alignment2.Bottom:
                left = (width - size.Width) / 2;
                top = height - margin - size.Height;
                area.Height -= size.Height + gap;
                break;
            case Alignment2.Corner:
                left = width - margin - size.Width;
                if (shape.isz().gqn().msg().gps())
                {
                    top = margin + shape.isz().gqn().msg().gpr().gqd.Height + gap;
                }
                else
                {
                    top = margin;
                }
                area.Width -= size.Width + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
            case Alignment2.Left:
                left = margin;
                top = (height - size.Height) / 2;
                area.X += size.Width + gap;
                area.Width -= size.Width + gap;
                break;
            case Alignment2.Custom:
                left = shape.isz().gqu();
                top = shape.isz().gqv();
                break;
            case Alignment2.Right:
                left = width - margin - size.Width;
                top = (height - size.Height) / 2;
                area.Width -= size.Width + gap;
                break;
            case Alignment2.Top:
                left = (width - size.Width) / 2;
                top = margin + shape.isz().gqn().msg().gpr().gqd.Height + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
        }
        shape.isz().gqd.X = (int)left;
        shape.isz().gqd.Y = (int)top;
        shape.isz().gqd.Size = size;
        return new Point(shape.isz().gqd.X, shape.isz().gqd.Y);
    }

    /// <summary>
    /// Returns the shape size and also sets the shape's boolean through
    /// __n5feceb66ffc86f38d952786c(bool). That flag is true when fewer than two items fit across,
    /// and always true in the vertical layout. It is false in a single row or in a grid of several
    /// columns. A grid of one column leaves it unchanged.
    /// </summary>
    internal static Size ComputeBodySize(RenderContext context, TextShape shape)
    {
        SizeF outerSize = MeasureOuterSize(context, shape);
        if (!shape.isz().__n4fc82b26aecb47d2868c4efb())
        {
            Size size = shape.isz().gqr();
            SizeF linesSize = MeasureWrappedLines(context, shape, new SizeF((float)shape.isz().gqn().__n5feceb66ffc86f38d952786c(), (float)shape.isz().gqn().__n6b86b273ff34fce19d6b804e()));
            int entryWidth = GeometryHelper.CeilToInt(outerSize.Width + linesSize.Width);
            // Example: a width of 100 and entryWidth 60 give 100 / 60 = 1 in integer division,
            // which is under 2, so the flag is set to true.
            if (GeometryHelper.FloorToInt(size.Width / entryWidth) < 2)
            {
                shape.__n5feceb66ffc86f38d952786c(true);
            }
            else
            {
                shape.__n5feceb66ffc86f38d952786c(false);
            }
            return size;
        }
        int padding = shape.itf();
        int spacing = shape.itg();
        // CountRoots() supplies the item count for every width and height product on this path.
        int count = shape.ita().CountRoots();
        int width;
        int height;
        Alignment2 position = shape.__nd4735e3a265e16eee03f5971();
        if (position == Alignment2.Top || position == Alignment2.Bottom || (position == Alignment2.Custom && !shape.__n6b86b273ff34fce19d6b804e()))
        {
            SizeF available = new SizeF((float)(shape.isz().gqn().__n5feceb66ffc86f38d952786c() - 2 * ListHelper.urx), (float)(shape.isz().gqn().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() / 2 - ListHelper.urx));
            SizeF lineSize = MeasureWrappedLines(context, shape, available);
            // Item width is the outer key width plus the widest wrapped line, rounded up.
            int itemWidth = GeometryHelper.CeilToInt(outerSize.Width + lineSize.Width);
            int maxWidth = GeometryHelper.RoundToInt(available.Width) - padding;
            int columns = maxWidth / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF itemsSize = MeasureLineItems(context, shape, available);
            int totalWidth = GeometryHelper.CeilToInt(outerSize.Width * count + itemsSize.Width);
            if (totalWidth > maxWidth)
            {
                if (columns > 1)
                {
                    shape.__n5feceb66ffc86f38d952786c(false);
                }
                // Each grid row includes spacing below the text, and the width adds one trailing
                // spacing after the last column.
                int rowHeight = GeometryHelper.CeilToInt(lineSize.Height) + spacing;
                width = padding + columns * itemWidth + spacing;
                height = GeometryHelper.CeilToInt((float)count / (float)columns) * rowHeight + 2 * padding;
                int halfHeight = shape.isz().gqn().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() / 2 - ListHelper.urx;
                if (height > halfHeight)
                {
                    int rowsHeight = 0;
                    int shown = 0;
                    // Same fitting loop as ComputeLayoutSize, with rowHeight and padding in place
                    // of the numbering height and Margin.
                    while (rowsHeight <= halfHeight && shown <= count)
                    {
                        rowsHeight = GeometryHelper.CeilToInt((float)shown / (float)columns) * rowHeight + 2 * padding;
                        shown += columns;
                    }
                    if (shown >= count || rowsHeight == halfHeight)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight > halfHeight)
                    {
                        height = rowsHeight - rowHeight;
                    }
                }
            }
            else
            {
                shape.__n5feceb66ffc86f38d952786c(false);
                width = padding + totalWidth + spacing;
                height = GeometryHelper.CeilToInt(itemsSize.Height + 2 * padding);
            }
            int maxHeight = shape.isz().gqn().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() - 2 * ListHelper.urx;
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        else
        {
            shape.__n5feceb66ffc86f38d952786c(true);
            int maxHeight = shape.isz().gqn().__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() - 2 * ListHelper.urx;
            int maxWidth = shape.isz().gqn().__n5feceb66ffc86f38d952786c() / 3;
            SizeF available = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF lineSize = MeasureWrappedLines(context, shape, available);
            width = GeometryHelper.CeilToInt(padding + outerSize.Width + lineSize.Width);
            // Example: 4 items of height 14 with spacing 3 and padding 4 give 4 × 17 + 8 = 76,
            // before the clamp.
            height = GeometryHelper.CeilToInt(2 * padding + count * (lineSize.Height + spacing));
            if (width > maxWidth)
            {
                width = maxWidth;
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sums the widths of rows whose __n4e07408562bedb8b60ce05c1 is false, each wrapped within area
    /// and padded by 2 × spacing; rows skipped that way add nothing. The height is the tallest row.
    /// </summary>
    internal static SizeF MeasureLineItems(RenderContext context, TextShape shape, SizeF area)
    {
        SegmentCollection segments = shape.ita();
        SizeF result = new SizeF(0f, 0f);
        int spacing = shape.itg();
        for (int index = 0; index < segments.Count; index++)
        {
            string text = segments.itn(index).ohg();
            if (segments.itn(index).__n4e07408562bedb8b60ce05c1())
            {
                continue;
            }
            SizeF size = TextMeasurer.MeasureWrappedText(context, text, shape.isz().__ne7f6c011776e8db7cd330b54(), area);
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
    /// Uses itj() when ita().HasMatch() is true; otherwise ith() wide and gqz() tall.
    /// </summary>
    internal static SizeF MeasureOuterSize(RenderContext context, TextShape shape)
    {
        if (shape.ita().HasMatch())
        {
            return shape.itj();
        }
        return new SizeF((float)shape.ith(), shape.isz().gqz());
    }

    /// <summary>
    /// Widest and tallest of the same non-skipped rows that MeasureLineItems sums, each padded by 2
    /// × spacing.
    /// </summary>
    internal static SizeF MeasureWrappedLines(RenderContext context, TextShape shape, SizeF area)
    {
        SegmentCollection segments = shape.ita();
        SizeF result = new SizeF(0f, 0f);
        int spacing = shape.itg();
        for (int index = 0; index < segments.Count; index++)
        {
            CellRow row = segments.itn(index);
            if (row.__n4e07408562bedb8b60ce05c1())
            {
                continue;
            }
            SizeF size = TextMeasurer.MeasureWrappedText(context, row.ohg(), shape.isz().__ne7f6c011776e8db7cd330b54(), area);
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
    /// Same layout as DrawTextLines, applied to the rows returned by GroupSegments(itd(), grouped)
    /// and drawn with DrawBulletItem. The key size comes from MeasureOuterSize. totalWidth sums the
    /// key width over the grouped rows and the label widths from MeasureLineItems, measured against
    /// isy()'s dimensions.
    /// </summary>
    internal static void DrawItemsWrapped(RenderContext context, TextShape shape, bool grouped, ChartSeries2 series)
    {
        shape.isz().gqw();
        ArrayList segments = shape.ita().GroupSegments(shape.itd(), grouped);
        int itemCount = segments.Count;
        ChartModel2 data = shape.isy();
        GraphicsStateHelper.mpl(context, shape.isz());
        float lineHeight = data.__n6b86b273ff34fce19d6b804e() / 3f;
        SizeF bulletSize = MeasureOuterSize(context, shape);
        int padding = shape.itf();
        int spacing = shape.itg();
        float minRowGap = shape.itk();
        float maxRowGap = shape.itl();
        int lineCount = 1;
        int areaWidth = shape.isz().gqc.Width;
        int areaHeight = shape.isz().gqc.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF labelSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF itemsSize = MeasureLineItems(context, shape, new SizeF((float)data.__n5feceb66ffc86f38d952786c(), (float)data.__n6b86b273ff34fce19d6b804e()));
        int totalWidth = (int)(bulletSize.Width * itemCount + itemsSize.Width);
        bool singleRow = false;
        int columns;
        if (totalWidth > areaWidth - padding)
        {
            int usableWidth = shape.isz().gqc.Width - padding;
            int textWidth = usableWidth - (int)bulletSize.Width;
            textArea = new SizeF((float)textWidth, lineHeight);
            labelSize = MeasureWrappedLines(context, shape, textArea);
            itemWidth = (int)(bulletSize.Width + labelSize.Width);
            columns = GeometryHelper.FloorToInt((float)usableWidth / (float)itemWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            int rows = GeometryHelper.CeilToInt((float)itemCount / (float)columns);
            columnGap = (float)(usableWidth - itemWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - labelSize.Height * rows) / rows;
            // Line count of the tallest wrapped label over gqz(); it decides which row-gap floor
            // applies below.
            lineCount = GeometryHelper.CeilToInt(labelSize.Height / shape.isz().gqz());
        }
        else
        {
            columns = itemCount;
            int rows = 1;
            columnGap = (float)(areaWidth - padding - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - shape.ite() * rows) / (float)rows;
            singleRow = true;
        }
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        if (lineCount <= 1)
        {
            if (rowGap < minRowGap)
            {
                rowGap = minRowGap;
            }
        }
        else if (rowGap < maxRowGap)
        {
            rowGap = maxRowGap;
        }
        float x = shape.isz().gqc.X;
        float y = shape.isz().gqc.Y;
        x += padding;
        x += (float)columnGap / 2f;
        // The absolute gap is used, so the first row's offset always moves it down.
        y += (float)Math.Abs(rowGap) / 2f;
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n3c4351361fa14f66fcf4aae9(shape.isz().gqc);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        for (int index = 0; index < segments.Count; index++)
        {
            CellRow row = (CellRow)segments[index];
            // Stops once a row's top is below gqc.Bottom; remaining rows are not drawn.
            if (y > shape.isz().gqc.Bottom)
            {
                break;
            }
            RectangleF bulletBounds = new RectangleF(x, y, bulletSize.Width, bulletSize.Height);
            DrawBulletItem(context, shape, bulletBounds, row);
            string text = row.ohg();
            PointF origin = new PointF(x + bulletSize.Width + spacing, y);
            if (singleRow)
            {
                context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SolidBrush(shape.isz().__n4e07408562bedb8b60ce05c1()), origin.X, origin.Y, format);
                Size measureArea = shape.isz().gqc.Size;
                // The measurement height is raised to one line (gqz() + 1, rounded) when gqc is
                // shorter than that, so the area is always at least one line tall.
                if (measureArea.Height < shape.isz().gqz())
                {
                    measureArea.Height = GeometryHelper.RoundToInt(shape.isz().gqz() + 1f);
                }
                SizeF textSize = TextMeasurer.MeasureUnboundedFromSize(context, text, shape.isz().__ne7f6c011776e8db7cd330b54(), measureArea);
                x += bulletSize.Width + textSize.Width + 2 * spacing;
                x += columnGap;
            }
            else
            {
                float width = GeometryHelper.CeilToInt(textArea.Width);
                float height = GeometryHelper.CeilToInt(textArea.Height);
                RectangleF textBounds = new RectangleF(origin.X, origin.Y, width, height);
                context.__n5feceb66ffc86f38d952786c(text, shape.isz().__ne7f6c011776e8db7cd330b54(), new SolidBrush(shape.isz().__n4e07408562bedb8b60ce05c1()), textBounds, format);
                x += itemWidth;
                x += columnGap;
                // index is 0-based, so index + 1 wraps after every columns-th row.
                if ((index + 1) % columns == 0)
                {
                    x = shape.isz().gqc.X + padding + (float)columnGap / 2f;
                    y += labelSize.Height;
                    y += rowGap;
                }
            }
        }
        context.__n5feceb66ffc86f38d952786c(state);
    }

    /// <summary>
    /// Trendline rows draw a horizontal mid-line across bounds with ohi().khp(); rows that are
    /// neither Trendline nor Series draw nothing. For Series rows, SmartArt kinds get a square of
    /// side ith(). Series for which IsRemote() is false get a box the full bound width and ith()
    /// tall. The rest get an optional stroke and, unless the style is None, a glyph. All of them
    /// use series-level fill and stroke.
    /// </summary>
    internal static void DrawBulletItem(RenderContext context, TextShape shape, RectangleF bounds, CellRow row)
    {
        if (row.ohh() == ColumnSpan.Trendline)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            StrokeDrawing.DrawLine(context, start, end, row.ohi().khp());
            return;
        }
        if (row.ohh() != ColumnSpan.Series)
        {
            return;
        }
        ChartSeries2 series = row.__n5feceb66ffc86f38d952786c();
        if (series.IsSmartArtKind())
        {
            float side = shape.ith();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            Brush brush = BrushFactory.ath(series.Bounds(), box);
            Pen pen = StrokeDrawing.CreatePen(series.Trigger());
            context.__n5feceb66ffc86f38d952786c(brush, box);
            context.__n5feceb66ffc86f38d952786c(pen, box);
            return;
        }
        if (!series.IsRemote())
        {
            float boxWidth = bounds.Width;
            float boxHeight = shape.ith();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - boxHeight / 2f, boxWidth, boxHeight);
            BrushFactory.ath(context, box, series.Bounds());
            StrokeDrawing.DrawRectangle(context, box, series.Trigger());
            return;
        }
        if (series.Trigger().mpz())
        {
            StrokeDrawing.DrawSegment(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.Trigger());
        }
        if (series.Sound().__n4e07408562bedb8b60ce05c1() == ActionKind.None)
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        if (series.Sound().__nd4735e3a265e16eee03f5971() != 0)
        {
            // Same marker sizing as DrawParagraph: the style's own size is kept when the converted
            // value fits within ScaleRatio of the row height; otherwise the marker is enlarged by
            // a capped factor and converted back, rounding half up.
            int fontSize = (int)(series.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / context.__n7902699be42c8a8e46fbbb45());
            if (fontSize <= bounds.Height * ScaleRatio)
            {
                markerSize = series.Sound().__nd4735e3a265e16eee03f5971();
            }
            else
            {
                float scale = fontSize / series.Presentation().mry().__nef2d127de37b942baad06145();
                if (scale > 1f)
                {
                    scale = 1f;
                }
                markerSize = bounds.Height * ScaleRatio * (1f + scale);
                markerSize = (int)(markerSize * context.__n7902699be42c8a8e46fbbb45() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * ScaleRatio;
        }
        DrawBulletGlyph(context, centerX, centerY, series.Sound(), markerSize);
    }
}
