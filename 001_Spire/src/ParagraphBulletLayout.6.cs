/*
 * Sizes, places and paints a box of entries, each a small marker drawn beside a text label, for
 * the data points of one series or for a list of cells. ComputeBulletSize and ComputeParagraphSize
 * choose one horizontal row, a grid of columns or a vertical stack. They base the choice on the
 * anchor from document.ᜑ() and on measured label sizes. PlaceBulletInRect and PlaceBulletAlongEdge
 * then write the box's corner and size into document.ᜁ().yxu and take room from the ref plot
 * rectangle on the anchored side. DrawParagraphBullets, DrawBulletRuns and RenderParagraph repeat
 * a similar column-and-gap calculation inside document.ᜁ().yxt and draw each entry through
 * DrawSingleBullet or DrawBulletItem, which pass marker shapes to DrawShapeBullet. The mutable
 * statics BulletIndent and BulletScale are read across both the measuring and the drawing methods,
 * so changing one shifts both.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Collections;

internal partial class ParagraphBulletLayout
{
    /// <summary>
    /// Left inset of the first column, the text padding in DrawParagraphBullets and, doubled, the
    /// top-plus-bottom padding there and in ComputeBulletSize; it is a mutable static, so a change
    /// applies to every later layout and draw call.
    /// </summary>
    internal static int BulletIndent = 4;

    internal static float BulletScale = 0.4f;

    internal static float DefaultSpacing = 5;

    /// <summary>
    /// Returns the largest measured width and the largest measured height over the names of the
    /// series in document.ᜁ().ᜇ().dto(). The two maximums are kept independently and may come from
    /// different series. With no series the result stays (0, 0), which MeasureNumberBox treats as
    /// its cue to measure a fallback string instead.
    /// </summary>
    private static SizeF MeasureSeriesNames(RenderContext5 context, SourceDocument document)
    {
        SizeF size = new SizeF();

        AxisScaler seriesList = document.ᜁ().ᜇ().dto();

        SizeF result = new SizeF(0, 0);

        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = seriesList.ᜁ(i);

            // Each name is measured with document.ᜁ().ᜆ() as the second argument, the same value
            // the label measurements use, so the marker cell height follows the label text height.
            size = context.ᜀ(series.__n19d038114b8b41930381dd60(), document.ᜁ().ᜆ());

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
    /// Returns true at once when seriesList.ᜋ() is true. Otherwise it needs at least one series for
    /// which series.ᜨ().ᜆ() is true, IsAreaKind returns false and series.ᜍ() is false. An empty
    /// list with ᜋ() false gives false. MeasureNumberBox widens the marker cell when this returns
    /// true.
    /// </summary>
    private static bool HasLineMarkers(AxisScaler seriesList)
    {
        if (seriesList.ᜋ())
        {
            return true;
        }
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = seriesList.ᜁ(i);
            // The three continue checks act as an AND: a series counts only if it passes all of
            // them, and the first such series ends the scan.
            if (!series.ᜨ().ᜆ())
            {
                continue;
            }
            if (IsAreaKind(series.ᝀ()))
            {
                continue;
            }
            if (series.ᜍ())
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives the size of the marker cell drawn before each label. The height is a measured text
    /// height; the width is BulletScale times that height, replaced by one and a half times the
    /// height when HasLineMarkers is true. A text height of 20 gives a cell 8 wide, or 30 wide with
    /// line markers. Both branches apply the same formula and differ only in where the height comes
    /// from.
    /// </summary>
    internal static SizeF MeasureNumberBox(RenderContext5 context, SourceDocument document)
    {
        SizeF size = MeasureSeriesNames(context, document);
        // A zero width means no series name produced any width, for example when there are no
        // series at all. A string from TextLineFormatCollection.b is then measured to get a usable
        // height.
        if (size.Width == 0)
        {
            Size sample = TextMeasurer2.ᜅ(context, TextLineFormatCollection.b("", 12), document.ᜁ().ᜆ());
            float width = sample.Height * BulletScale;
            float height = sample.Height;
            if (HasLineMarkers(document.ᜁ().ᜇ().dto()))
            {
                // HasLineMarkers accepts only series whose ᜨ().ᜆ() is true and whose kind
                // IsAreaKind rejects. These are the same conditions under which DrawBulletGlyph
                // draws a horizontal line across its bounds.
                width = 3 * height / 2;
            }
            return new SizeF(width, height);
        }
        else
        {
            // Same rule as the fallback branch, using the tallest measured series name as the
            // height.
            float width = size.Height * BulletScale;
            float height = size.Height;
            if (HasLineMarkers(document.ᜁ().ᜇ().dto()))
            {
                width = 3 * height / 2;
            }
            return new SizeF(width, height);
        }
    }

    /// <summary>
    /// Centres the box stored in document.ᜁ().yxu inside bounds along one axis only: anchors ᜀ and
    /// ᜅ move it horizontally, ᜂ and ᜄ move it vertically, and any other anchor leaves it alone.
    /// The box moves only when bounds is strictly larger on that axis, so an oversized box keeps
    /// its position. Division is integer: bounds X 10 and width 200 with a box 150 wide gives X =
    /// 10 + 25 = 35, and a leftover of 51 gives an offset of 25.
    /// </summary>
    internal static void AlignTextVertically(SourceDocument document, Rectangle bounds)
    {
        // Only Size is read; just X or Y is written back, so the other coordinate set by the
        // placement methods survives.
        Size size = document.ᜁ().yxu.Size;
        int height = bounds.Height;
        int width = bounds.Width;
        switch (document.ᜑ())
        {
            case ShapeAnchor.ᜀ:
            case ShapeAnchor.ᜅ:
                if (width > size.Width)
                {
                    document.ᜁ().yxu.X = bounds.X + (width - size.Width) / 2;
                }
                break;
            case ShapeAnchor.ᜂ:
            case ShapeAnchor.ᜄ:
                if (height > size.Height)
                {
                    document.ᜁ().yxu.Y = bounds.Y + (height - size.Height) / 2;
                }
                break;
        }
    }

    /// <summary>
    /// Returns false for the thirteen kinds listed and true for every other AxisKind value,
    /// including values the enum does not name. In the draw methods a true result sends the entry
    /// down the filled-square path, which ends drawing. HasLineMarkers skips series for which it is
    /// true.
    /// </summary>
    private static bool IsAreaKind(AxisKind kind)
    {
        if (kind == AxisKind.ᜥ || kind == AxisKind.ᜨ || kind == AxisKind.ᜩ || kind == AxisKind.ᜪ
            || kind == AxisKind.ᜦ || kind == AxisKind.ᜧ || kind == (AxisKind)60 || kind == (AxisKind)63
            || kind == AxisKind.ᝀ || kind == (AxisKind)61 || kind == (AxisKind)62 || kind == (AxisKind)57
            || kind == AxisKind.ᜌ)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true only for the eight listed kinds. The draw methods call it after the optional
    /// line step, and a false result means no marker shape is drawn over the line.
    /// </summary>
    internal static bool IsOpeningChar(AxisKind kind)
    {
        if (kind == AxisKind.ᜨ || kind == AxisKind.ᜩ || kind == AxisKind.ᜪ || kind == (AxisKind)60
            || kind == (AxisKind)63 || kind == (AxisKind)61 || kind == (AxisKind)58 || kind == AxisKind.ᜌ)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draws one series-level entry into bounds in up to three layers. A kind that IsAreaKind
    /// accepts becomes a filled, outlined square whose side is half the bounds height, placed at
    /// the left edge and centred vertically, and nothing else is drawn. Otherwise a horizontal line
    /// crosses the vertical middle when series.ᜨ().ᜆ() is true. Then, for kinds IsOpeningChar
    /// accepts, DrawShapeBullet centres a marker in bounds using series.ablp().
    /// </summary>
    internal static void DrawBulletGlyph(RenderContext5 context, RectangleF bounds, DataSeries series)
    {
        AxisKind shapeType = series.ᝀ();
        if (IsAreaKind(shapeType))
        {
            float side = bounds.Height / 2f;
            // Top is the vertical middle minus half the side: bounds Y 10 and height 20 give side
            // 10 and a square from Y 15 to 25.
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory.ᜀ(context, box, series.ᜏ());
            Painter.ᜀ(context, box, series.ᜨ());
            return;
        }

        if (series.ᜨ().ᜆ())
        {
            Painter.ᜁ(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.ᜨ());
        }

        if (!IsOpeningChar(shapeType))
        {
            return;
        }

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerWidth;
        // Marker width rule, repeated in DrawSingleBullet and DrawBulletItem: a zero stored size
        // in series.ablp() falls back to BulletScale times the bounds height, 8 for a height of
        // 20.
        if (series.ablp().ᜃ() == 0)
        {
            markerWidth = bounds.Height * BulletScale;
        }
        else
        {
            // series.ᜊ().ᜂ() is scaled by 72 over context.ᜇ() and truncated to int; if that is no
            // larger than the fallback width, the stored size is kept unchanged.
            int markerSize = (int)(series.ᜊ().ᜂ() * 72 / context.ᜇ());
            if (markerSize <= bounds.Height * BulletScale)
            {
                markerWidth = series.ablp().ᜃ();
            }
            else
            {
                // Otherwise the width grows with the ratio of that scaled size to
                // series.ᜫ().ᜏ().__n9ba8e90e2376b82eff7294a5(), capped at 1, so it is at most
                // twice the fallback. With height 20 and ratio 0.5 it is 8 × 1.5 = 12 before being
                // scaled back.
                float ratio = markerSize / series.ᜫ().ᜏ().__n9ba8e90e2376b82eff7294a5();
                if (ratio > 1f)
                {
                    ratio = 1f;
                }
                markerWidth = bounds.Height * BulletScale * (1f + ratio);
                // Multiplies by context.ᜇ() over 72, the inverse of the factor applied to
                // markerSize, and rounds to the nearest integer by adding 0.5 before the cast.
                markerWidth = (int)(markerWidth * context.ᜇ() / 72f + 0.5);
            }
        }

        // The chosen width, truncated to int, is written into series.ablp() through ᜀ, so drawing
        // modifies the series' marker style as a side effect. DrawShapeBullet then receives
        // series.ablp().ᜃ() as its size rather than markerWidth itself.
        series.ablp().ᜀ((int)markerWidth);
        DrawShapeBullet(context, centerX, centerY, series.ablp(), (float)series.ablp().ᜃ());
    }

    /// <summary>
    /// Picks a marker type for the entry at index. An index of -1 always gives ᜇ, and a series of
    /// kind ᜌ always gives ᜁ. Any other index cycles through nine types, so indices 0 and 9 both
    /// give ᜃ and index 8 gives ᜂ. C# remainder keeps the sign, so a negative index such as -2
    /// yields 0, matches no case and returns ᜅ, which DrawShapeBullet draws as nothing.
    /// </summary>
    internal static BulletType GetBulletKind(DataSeries series, int index)
    {
        if (index == -1)
        {
            return BulletType.ᜇ;
        }
        if (series.ᝀ() == AxisKind.ᜌ)
        {
            return BulletType.ᜁ;
        }
        int kind = (index % 9) + 2;
        switch (kind)
        {
            case 2: return BulletType.ᜃ;
            case 3: return BulletType.ᜇ;
            case 4: return BulletType.ᜉ;
            case 5: return BulletType.ᜊ;
            case 6: return BulletType.ᜈ;
            case 7: return BulletType.ᜁ;
            case 8: return BulletType.ᜆ;
            case 9: return BulletType.ᜄ;
            case 10: return BulletType.ᜂ;
        }
        return BulletType.ᜅ;
    }

    /// <summary>
    /// Draws one marker of the type from style.ᜀ(), centred on (centerX, centerY) and about size
    /// wide. It fills with the colour from style.ᜄ().ᜇ() and outlines with style.ᜂ().ᜇ(). Type ᜅ
    /// returns before any brush or pen is made, and a type with no case below draws nothing.
    /// Several cases first shrink size by 1 or 2, so a size of 10 yields an 8-wide square for ᜇ and
    /// a 9-wide diamond for ᜃ.
    /// </summary>
    internal static void DrawShapeBullet(RenderContext5 context, float centerX, float centerY, BulletStyle style, float size)
    {
        if (style.ᜀ() == BulletType.ᜅ)
        {
            return;
        }

        Brush fill = new SolidBrush(style.ᜄ().ᜇ());
        Pen outline = new Pen(style.ᜂ().ᜇ());
        // lineFill carries the outline colour and is used only by the two bar types ᜄ and ᜂ, which
        // fill a thin rectangle with no outline.
        Brush lineFill = new SolidBrush(style.ᜂ().ᜇ());
        float width;
        float height;
        switch (style.ᜀ())
        {
            case BulletType.ᜃ:
                {
                    // Diamond: four points half the reduced size away from the centre to the left,
                    // top, right and bottom, passed to the fill call and then the pen call.
                    size--;
                    PointF[] points = new PointF[4];
                    points[0].X = centerX - size / 2f;
                    points[0].Y = centerY;
                    points[1].X = centerX;
                    points[1].Y = centerY - size / 2f;
                    points[2].X = centerX + size / 2f;
                    points[2].Y = centerY;
                    points[3].X = centerX;
                    points[3].Y = centerY + size / 2f;
                    context.ᜁ(fill, points);
                    context.ᜄ(outline, points);
                    return;
                }
            case BulletType.ᜇ:
                // Square: reduced by 2, then the centre is shifted to the top-left corner, so size
                // 10 gives an 8 × 8 box starting at (centerX − 4, centerY − 4).
                size -= 2f;
                width = size;
                height = size;
                centerX -= width / 2f;
                centerY -= height / 2f;
                context.ᜁ(fill, centerX, centerY, width, height);
                context.ᜂ(outline, centerX, centerY, width, height);
                return;
            case BulletType.ᜉ:
                {
                    // Triangle with its apex at the top middle and base corners at lower left and
                    // lower right, each half the reduced size from the centre.
                    size--;
                    PointF[] points = new PointF[3];
                    points[0].X = centerX - size / 2f;
                    points[0].Y = centerY + size / 2f;
                    points[1].X = centerX;
                    points[1].Y = centerY - size / 2f;
                    points[2].X = centerX + size / 2f;
                    points[2].Y = centerY + size / 2f;
                    context.ᜁ(fill, points);
                    context.ᜄ(outline, points);
                    return;
                }
            case BulletType.ᜊ:
                // Full-size filled box with no outline rectangle; the two pen calls receive
                // coordinate pairs inset by 2 from opposite corners, spanning both diagonals.
                width = size;
                height = size;
                centerX -= width / 2f;
                centerY -= height / 2f;
                context.ᜁ(fill, centerX, centerY, width, height);
                context.ᜁ(outline, centerX + 2f, centerY + 2f, centerX + size - 2f, centerY + size - 2f);
                context.ᜁ(outline, centerX + 2f, centerY + size - 2f, centerX + size - 2f, centerY + 2f);
                return;
            case BulletType.ᜈ:
                // Reduced box filled, then pen calls with coordinate pairs for both full diagonals
                // and for the vertical middle.
                size -= 2f;
                width = size;
                height = size;
                centerX -= width / 2f;
                centerY -= height / 2f;
                context.ᜁ(fill, centerX, centerY, width, height);
                context.ᜁ(outline, centerX, centerY, centerX + width, centerY + height);
                context.ᜁ(outline, centerX, centerY + height, centerX + width, centerY);
                context.ᜁ(outline, centerX + width / 2f, centerY, centerX + width / 2f, centerY + height);
                return;
            case BulletType.ᜁ:
                // Same reduced box, but filled and outlined through context.ᜀ rather than the ᜁ
                // and ᜂ calls the square type uses.
                size -= 2f;
                width = size;
                height = size;
                centerX -= width / 2f;
                centerY -= height / 2f;
                context.ᜀ(fill, centerX, centerY, width, height);
                context.ᜀ(outline, centerX, centerY, width, height);
                return;
            case BulletType.ᜆ:
                // Reduced box filled, then pen calls with coordinate pairs for the horizontal
                // middle and the vertical middle.
                size -= 2f;
                width = size;
                height = size;
                centerX -= width / 2f;
                centerY -= height / 2f;
                context.ᜁ(fill, centerX, centerY, width, height);
                context.ᜁ(outline, centerX, centerY + height / 2f, centerX + width, centerY + height / 2f);
                context.ᜁ(outline, centerX + width / 2f, centerY, centerX + width / 2f, centerY + height);
                return;
            case BulletType.ᜄ:
                // Bar: width is half the rounded-up size plus one, truncated. Height is size over
                // 5, truncated, made even by the integer /2*2 step, and at least 2. Size 12 gives
                // 7 × 2 and size 25 gives 13 × 4. Only Y moves up by half the height, so this bar
                // starts at the centre and extends to the right.
                width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                height = (int)(size / 5f) / 2 * 2;
                if (height < 2f)
                {
                    height = 2f;
                }
                centerY -= height / 2f;
                context.ᜁ(lineFill, centerX, centerY, width, height);
                return;
            case BulletType.ᜂ:
                // Same bar doubled in width and centred on both axes, so size 12 gives a 14 × 2
                // bar from centerX − 7 to centerX + 7.
                width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                width *= 2f;
                height = (int)(size / 5f) / 2 * 2;
                if (height < 2f)
                {
                    height = 2f;
                }
                centerX -= width / 2f;
                centerY -= height / 2f;
                context.ᜁ(lineFill, centerX, centerY, width, height);
                return;
        }
    }

    /// <summary>
    /// Returns true only when the chart's series list holds exactly one series, that series' kind
    /// is one of the fifty listed, and the points qualify. series.ᜡ() being true is enough on its
    /// own. Otherwise there must be at least one point, and the points must not all match the first
    /// on the three properties AllPointsAlike compares. A single point therefore gives false unless
    /// ᜡ() is true.
    /// </summary>
    internal static bool IsNumberedParagraph(ChartData chart)
    {
        if (chart.dto().Count != 1)
        {
            return false;
        }

        DataSeries series = chart.dto().ᜁ(0);
        AxisKind[] kinds = new AxisKind[]
        {
            AxisKind.ᜎ, AxisKind.ᜐ, AxisKind.ᜑ, (AxisKind)20, (AxisKind)18, (AxisKind)19, AxisKind.ᜏ, AxisKind.ᜆ, AxisKind.ᜈ, AxisKind.ᜋ,
            AxisKind.ᜉ, AxisKind.ᜇ, AxisKind.ᜥ, AxisKind.ᜧ, AxisKind.ᜪ, AxisKind.ᜫ, AxisKind.ᜦ, AxisKind.ᜩ, AxisKind.ᜨ, (AxisKind)60,
            (AxisKind)61, (AxisKind)62, (AxisKind)63, AxisKind.ᝀ, (AxisKind)57, (AxisKind)59, (AxisKind)58, AxisKind.ᜌ, AxisKind.ᜍ, (AxisKind)28,
            (AxisKind)30, AxisKind.ᜟ, AxisKind.ᜡ, AxisKind.ᜠ, AxisKind.ᜢ, (AxisKind)29, (AxisKind)21, (AxisKind)23, (AxisKind)22, (AxisKind)24,
            (AxisKind)26, (AxisKind)25, (AxisKind)27, (AxisKind)50, (AxisKind)52, (AxisKind)53, (AxisKind)55, (AxisKind)54, (AxisKind)56, (AxisKind)51
        };

        int index;
        // Linear search: when no kind matches, the loop runs out with index equal to kinds.Length,
        // the not-found value tested next.
        for (index = 0; index < kinds.Length; index++)
        {
            if (series.ᝀ() == kinds[index])
            {
                break;
            }
        }

        if (index == kinds.Length)
        {
            return false;
        }

        BeamGroup points = series.ᜐ();
        // Checked before the point count, so a series with no points still returns true here.
        if (series.ᜡ())
        {
            return true;
        }
        if (points.Count <= 0)
        {
            return false;
        }
        if (AllPointsAlike(points))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares each point with the first on vry(), ᜟ() and ᜃ() through their ᜀ method and returns
    /// false at the first difference. With zero or one point the loop never runs and the result is
    /// true.
    /// </summary>
    private static bool AllPointsAlike(BeamGroup points)
    {
        for (int i = 1; i < points.Count; i++)
        {
            if (!points.ᜁ(0).vry().ᜀ(points.ᜁ(i).vry()))
            {
                return false;
            }
            if (!points.ᜁ(0).ᜟ().ᜀ(points.ᜁ(i).ᜟ()))
            {
                return false;
            }
            if (!points.ᜁ(0).ᜃ().ᜀ(points.ᜁ(i).ᜃ()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Paints the points of one series as entries inside document.ᜁ().yxt, each a marker cell from
    /// MeasureNumberBox followed by a label. When document.ᜁ().__n7e6de8310002e8a3b1672ab1() is
    /// false, the work goes to DrawBulletRuns instead. Otherwise it lays entries out as a grid
    /// whose column width comes from the widest label, switches to one row when every entry fits
    /// side by side, and draws entries in point order.
    /// </summary>
    internal static void DrawParagraphBullets(RenderContext5 context, SourceDocument document, DataSeries series)
    {
        if (!document.ᜁ().__n7e6de8310002e8a3b1672ab1())
        {
            DrawBulletRuns(context, document, series);
            return;
        }

        // The preparation calls on the document, the chart and the context run before any
        // measurement, in the same order DrawBulletRuns uses.
        document.ᜁ().yyi();
        int count = document.ᜀ(series);
        ChartData chart = document.ᜁ().ᜇ();
        chart.__nc88af6188d74664f0fe4e959();
        BeamGroup points = series.ᜐ();
        chart.ᜐ().ᜎ();
        RenderPreparer.ᜀ(context, document.ᜁ());

        // Labels are measured against a height of one third of chart.ᜤ(), here and in
        // DrawBulletRuns.
        float lineHeight = chart.ᜤ() / 3f;
        SizeF boxSize = MeasureNumberBox(context, document);
        // Label width budget: the area width less the left indent and one marker cell, e.g. 300 −
        // 4 − 8 = 288.
        int textWidth = document.ᜁ().yxt.Width - BulletIndent - (int)boxSize.Width;
        SizeF textArea = new SizeF((float)textWidth, lineHeight);
        SizeF groupSize = MeasureBulletGroup(context, document, series, textArea);

        int itemWidth = (int)(boxSize.Width + groupSize.Width);
        int areaWidth = document.ᜁ().yxt.Width;
        int areaHeight = document.ᜁ().yxt.Height;

        // Grid columns are the floor of the width after the indent divided by one entry width, at
        // least 1, and rows are rounded up. An area 204 wide with entries 60 wide gives 3 columns,
        // and 7 entries then need 3 rows.
        int columns = ShapeLayoutHelper.FloorToInt((float)(areaWidth - BulletIndent) / (float)itemWidth);
        if (columns < 1)
        {
            columns = 1;
        }
        int rows = ShapeLayoutHelper.CeilingToInt((float)count / (float)columns);
        // All operands are int, so the leftover is divided with integer truncation before becoming
        // a float: (204 − 4 − 180) / 3 = 6, not 6.67. A negative leftover from a forced single
        // column is clamped to 0.
        float columnGap = (areaWidth - BulletIndent - itemWidth * columns) / columns;
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        // The row gap spreads the height left after 2 × BulletIndent and all rows evenly over the
        // rows, truncated, and is clamped to 0 when the rows overflow.
        float rowGap = (int)((areaHeight - 2 * BulletIndent - groupSize.Height * rows) / rows);
        if (rowGap < 0f)
        {
            rowGap = 0f;
        }

        // Sum of all label widths plus one marker cell per point. If this fits in the width after
        // the indent, the grid is abandoned for a single row.
        SizeF runsSize = MeasureBulletRuns(context, document, series);
        int totalWidth = (int)(boxSize.Width * count + runsSize.Width);
        bool wrapped = totalWidth > areaWidth - BulletIndent;
        if (!wrapped)
        {
            columns = 1;
            rows = 1;
            // Single-row spacing: the leftover width is shared per point by integer division, and
            // the row gap is recomputed for one row without the 2 × BulletIndent padding used for
            // the grid.
            columnGap = (areaWidth - BulletIndent - totalWidth) / count;
            rowGap = (int)((areaHeight - groupSize.Height * rows) / rows);
        }

        float left = document.ᜁ().yxt.X + BulletIndent;
        float top = document.ᜁ().yxt.Y;
        // Half of each gap goes before the first column and row, so the leftover is split around
        // the entries rather than pushed to one side.
        left += columnGap / 2f;
        top += rowGap / 2f;

        // The graphics state is saved before the two context calls that take yxt, and restored
        // with context.ᜀ(state) after the loop; a break out of the loop still reaches that
        // restore.
        GraphicsState state = context.ᜄ();
        context.ᜆ();
        context.ᜃ(document.ᜁ().yxt);

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        float padding = BulletIndent;
        // One sample string height, measured with unlimited width, places every label vertically
        // the same way whatever its own text is.
        SizeF sampleSize = context.ᜀ(TextLineFormatCollection.b("", 12), document.ᜁ().ᜆ(), int.MaxValue, format);
        float sampleHeight = sampleSize.Height;

        ArrayList labels;
        // SeriesKind.ᜀ series take labels from dto().ᜅ() and all others from dto().ᜊ(); the
        // measuring methods make the same choice, so measured sizes and drawn text refer to the
        // same list.
        if (series.ᝃ() == SeriesKind.ᜀ)
        {
            labels = chart.dto().ᜅ();
        }
        else
        {
            labels = chart.dto().ᜊ();
        }

        // index is 1-based so its string serves as the default label, while points and labels are
        // addressed with index − 1.
        for (int index = 1; index <= points.Count; index++)
        {
            // Points for which document.ᜀ returns true are skipped without moving the drawing
            // position.
            if (document.ᜀ(index - 1))
            {
                continue;
            }

            float bottom = document.ᜁ().yxt.Y + document.ᜁ().yxt.Height;
            // Stops once the entry's upper part, 1 − BulletScale of the cell height, would not fit
            // above the bottom edge. With a cell 20 high, an entry whose top is at least 12 above
            // the bottom is still drawn and clipped.
            if (top + boxSize.Height * (1f - BulletScale) > bottom)
            {
                break;
            }

            RectangleF bulletRect = new RectangleF(left, top, boxSize.Width, boxSize.Height);
            DrawSingleBullet(context, bulletRect, series, index - 1);

            string text = index.ToString();
            // Label choice: the formatted label when one exists for this point; the point number
            // when there are no labels at all; a string from TextLineFormatCollection.b when
            // labels exist but run out before the points.
            if (index - 1 < labels.Count)
            {
                text = FormatLabel((BulletItem)labels[index - 1], chart.ᜰ());
            }
            else if (labels.Count != 0)
            {
                text = TextLineFormatCollection.b("", 12);
            }

            // The width after the indent is split evenly across the columns with integer division;
            // in single-row mode columns is 1, so this is the whole width.
            float cellWidth = (areaWidth - BulletIndent) / columns;
            float cellHeight = groupSize.Height;
            if (top + boxSize.Height > bottom)
            {
                cellHeight -= top + boxSize.Height - bottom;
            }

            RectangleF cellRect = new RectangleF(left + boxSize.Width, top, cellWidth, cellHeight);
            // rowSize is measured without the typographic format against the full label budget and
            // is used only to advance in single-row mode. textSize is measured with that format
            // inside the cell less padding on both sides and sizes the drawn rectangle.
            SizeF rowSize = context.ᜀ(text, document.ᜁ().ᜆ(), new SizeF((float)textWidth, lineHeight));
            SizeF textSize = context.ᜀ(text, document.ᜁ().ᜆ(), new SizeF(cellWidth - padding * 2f, lineHeight), format);
            float middle = cellRect.Y + boxSize.Height / 2f;
            // The label is centred on the middle of the marker cell using the sample height,
            // raised by half a unit, and the rectangle is then made one unit taller.
            RectangleF textRect = new RectangleF(cellRect.X + padding, middle - sampleHeight / 2f - 0.5f, textSize.Width, textSize.Height);
            textRect.Height += 1f;
            context.ᜀ(text, document.ᜁ().ᜆ(), new SolidBrush(document.ᜁ().ᜈ()), textRect, format);

            // Grid mode advances by one entry plus the column gap. After every columns-th point
            // number it returns to the first column and moves down by one group height plus the
            // row gap.
            if (wrapped)
            {
                left += itemWidth;
                left += columnGap;
                if (index % columns == 0)
                {
                    left = document.ᜁ().yxt.X + BulletIndent + columnGap / 2f;
                    top += groupSize.Height;
                    top += rowGap;
                }
            }
            else
            {
                // Single-row mode advances by the marker cell, this label's own measured width and
                // the shared gap, so entries are packed by their actual widths.
                left += boxSize.Width + rowSize.Width;
                left += columnGap;
            }
        }

        context.ᜀ(state);
    }

    /// <summary>
    /// Paints the same series entries as DrawParagraphBullets, but takes sizes and spacing from the
    /// document. The marker comes from GetEmptyBulletSize, a margin from ᜅ(), a spacing from ᜐ(),
    /// and two minimum row gaps from ᜈ() and ᜄ(). It uses one row holding every point when the
    /// summed widths from MeasureBulletSpan fit in the area less the margin, and a grid otherwise.
    /// Entries starting below the bottom of document.ᜁ().yxt are not drawn.
    /// </summary>
    internal static void DrawBulletRuns(RenderContext5 context, SourceDocument document, DataSeries series)
    {
        document.ᜁ().yyi();
        int count = document.ᜀ(series);
        ChartData chart = document.ᜁ().ᜇ();
        chart.__nc88af6188d74664f0fe4e959();
        BeamGroup points = series.ᜐ();
        chart.ᜐ().ᜎ();
        RenderPreparer.ᜀ(context, document.ᜁ());

        float lineHeight = chart.ᜤ() / 3f;
        SizeF bulletSize = GetEmptyBulletSize(document);
        int margin = document.ᜅ();
        int spacing = document.ᜐ();
        float singleLineGap = document.ᜈ();
        float multiLineGap = document.ᜄ();
        int lineCount = 1;
        int areaWidth = document.ᜁ().yxt.Width;
        int areaHeight = document.ᜁ().yxt.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF cellSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF spanSize = MeasureBulletSpan(context, document, series);
        int totalWidth = (int)(bulletSize.Width * count + spanSize.Width);
        bool singleRow = false;
        int columns;
        int rows;

        if (totalWidth > areaWidth - margin)
        {
            // In the grid, spacing is taken off the usable width once and added twice to every
            // entry, once on each side of the label. An inner width of 200 with entries 60 wide
            // gives 3 columns and a float gap of 20/3.
            int innerWidth = document.ᜁ().yxt.Width - margin - spacing;
            int textWidth = innerWidth - (int)bulletSize.Width;
            textArea = new SizeF((float)textWidth, lineHeight);
            cellSize = MeasureBulletWidth(context, document, series, textArea);
            itemWidth = (int)(bulletSize.Width + cellSize.Width + 2 * spacing);
            columns = ShapeLayoutHelper.FloorToInt((float)innerWidth / (float)itemWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = ShapeLayoutHelper.CeilingToInt((float)count / (float)columns);
            columnGap = (float)(innerWidth - itemWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - cellSize.Height * rows) / rows;
            // Lines per cell: the tallest label height over document.ᜁ().ᜋ(), rounded up. A label
            // 30 high with 14 gives 3, which selects the multi-line minimum row gap.
            lineCount = ShapeLayoutHelper.CeilingToInt(cellSize.Height / document.ᜁ().ᜋ());
        }
        else
        {
            // Single row: one column per point, and a row gap based on document.wrg() rather than
            // on measured text.
            columns = count;
            rows = 1;
            columnGap = (float)(areaWidth - margin - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - document.wrg() * rows) / (float)rows;
            singleRow = true;
        }

        // The gaps are then normalised: a negative column gap becomes 0, and the row gap is raised
        // to the single-line or multi-line minimum from the document, never lowered.
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }

        if (lineCount <= 1)
        {
            if (rowGap < singleLineGap)
            {
                rowGap = singleLineGap;
            }
        }
        else
        {
            if (rowGap < multiLineGap)
            {
                rowGap = multiLineGap;
            }
        }

        float left = document.ᜁ().yxt.X;
        float top = document.ᜁ().yxt.Y;
        left += margin;
        left += columnGap / 2f;
        // Only a positive row gap moves the first row down, by half the gap.
        if (rowGap > 0f)
        {
            top += rowGap / 2f;
        }

        GraphicsState state = context.ᜄ();
        context.ᜆ();
        context.ᜃ(document.ᜁ().yxt);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        ArrayList labels;
        if (series.ᝃ() == SeriesKind.ᜀ)
        {
            labels = chart.dto().ᜅ();
        }
        else
        {
            labels = chart.dto().ᜊ();
        }

        for (int index = 1; index <= points.Count; index++)
        {
            if (document.ᜀ(index - 1))
            {
                continue;
            }

            // Unlike DrawParagraphBullets, the stop test compares only the entry's top with the
            // area bottom, so any entry starting inside the area is drawn and clipped.
            if (top > document.ᜁ().yxt.Bottom)
            {
                break;
            }

            RectangleF bulletRect = new RectangleF(left, top, bulletSize.Width, bulletSize.Height);
            DrawSingleBullet(context, bulletRect, series, index - 1);

            string text = index.ToString();
            if (index - 1 < labels.Count)
            {
                text = FormatLabel((BulletItem)labels[index - 1], chart.ᜰ());
            }
            else if (labels.Count != 0)
            {
                // Labels that run short fall back to a different TextLineFormatCollection.b entry
                // than the one DrawParagraphBullets uses.
                text = TextLineFormatCollection.b("", 0);
            }

            // Text starts one spacing to the right of the marker, level with the entry's top.
            PointF origin = new PointF(left + bulletSize.Width + spacing, top);
            if (singleRow)
            {
                // Single row: text is drawn at a point with no wrapping. The next entry starts
                // after the marker, this label's measured width, spacing on both sides and the
                // column gap.
                context.ᜀ(text, document.ᜁ().ᜆ(), new SolidBrush(document.ᜁ().ᜈ()), origin.X, origin.Y, format);
                SizeF textSize = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), document.ᜁ().yxt.Size);
                left += bulletSize.Width + textSize.Width + 2 * spacing;
                left += columnGap;
            }
            else
            {
                // Grid: text goes into a rectangle the size of the label budget rounded up, and
                // the position advances by the fixed entry width, wrapping after each columns-th
                // point number as in DrawParagraphBullets.
                float textWidth = ShapeLayoutHelper.CeilingToInt(textArea.Width);
                float textHeight = ShapeLayoutHelper.CeilingToInt(textArea.Height);
                RectangleF textRect = new RectangleF(origin.X, origin.Y, textWidth, textHeight);
                context.ᜀ(text, document.ᜁ().ᜆ(), new SolidBrush(document.ᜁ().ᜈ()), textRect, format);
                left += itemWidth;
                left += columnGap;
                if (index % columns == 0)
                {
                    left = document.ᜁ().yxt.X + margin + columnGap / 2f;
                    top += cellSize.Height;
                    top += rowGap;
                }
            }
        }

        context.ᜀ(state);
    }

    /// <summary>
    /// Draws the marker for the point at index of a series into bounds, using the point's own fill,
    /// line and marker style. The point comes from series.ᜐ().ᜁ(index), with series.ablm() used
    /// when that returns null. Checks run in order and the first match ends drawing. series.ᜍ()
    /// gives a square sized by series.ᜫ().dtn().ᜎ(), and a kind IsAreaKind accepts gives a square
    /// as wide as bounds. Otherwise an optional line is drawn, plus a marker shape for kinds
    /// IsOpeningChar accepts.
    /// </summary>
    internal static void DrawSingleBullet(RenderContext5 context, RectangleF bounds, DataSeries series, int index)
    {
        AxisKind shapeType = series.ᝀ();
        // This chained call on series.ᜫ() runs on every call, before the point is looked up.
        series.ᜫ().ᜅ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(series.ablu());
        DataPoint2 point = series.ᜐ().ᜁ(index);
        if (point == null)
        {
            point = series.ablm();
        }

        if (series.ᜍ())
        {
            // The side comes from series.ᜫ().dtn().ᜎ(), not from bounds, and the square is centred
            // vertically at the left edge: bounds Y 0, height 20 and side 12 give Y 4.
            float side = series.ᜫ().dtn().ᜎ();
            RectangleF imageRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            Brush imageBrush = BrushFactory.ᜀ(point.vry(), imageRect);
            Pen imagePen = Painter.ᜀ(point.ᜟ());
            context.ᜀ(imageBrush, imageRect);
            context.ᜀ(imagePen, imageRect);
            return;
        }

        if (IsAreaKind(shapeType))
        {
            // The side equals the bounds width, so a cell 8 wide and 20 high gets an 8 × 8 square
            // centred vertically; DrawBulletGlyph uses half the height instead.
            float side = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory.ᜀ(context, box, point.vry());
            Painter.ᜀ(context, box, point.ᜟ());
            return;
        }

        // The line is skipped for AxisKind.ᜌ and AxisKind.ᜍ even when series.ᜨ().ᜆ() is true, and
        // it uses the point's ᜟ() rather than the series line.
        if (series.ᜨ().ᜆ() && series.ᝀ() != AxisKind.ᜌ && series.ᝀ() != AxisKind.ᜍ)
        {
            Painter.ᜁ(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, point.ᜟ());
        }

        if (!IsOpeningChar(shapeType))
        {
            return;
        }

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerWidth;
        // Same width rule as DrawBulletGlyph, still read from series.ablp() and series.ᜊ(); unlike
        // that method, nothing is written back to the series.
        if (series.ablp().ᜃ() == 0)
        {
            markerWidth = bounds.Height * BulletScale;
        }
        else
        {
            int markerSize = (int)(series.ᜊ().ᜂ() * 72 / context.ᜇ());
            if (markerSize <= bounds.Height * BulletScale)
            {
                markerWidth = series.ablp().ᜃ();
            }
            else
            {
                float ratio = markerSize / series.ᜫ().ᜏ().__n9ba8e90e2376b82eff7294a5();
                if (ratio > 1f)
                {
                    ratio = 1f;
                }
                markerWidth = bounds.Height * BulletScale * (1f + ratio);
                markerWidth = (int)(markerWidth * context.ᜇ() / 72f + 0.5);
            }
        }

        // Shape type and colours come from point.ᜃ(), while the size comes from the series-level
        // rule above.
        DrawShapeBullet(context, centerX, centerY, point.ᜃ(), markerWidth);
    }

    /// <summary>
    /// Returns the widest and tallest label over the entries. Real labels are measured by
    /// TextMeasurer2.ᜁ inside area and converted with sprỔ.ᜀ, using the list the draw methods pick
    /// by series kind. When labels exist but are fewer than the points, every entry is measured as
    /// one TextLineFormatCollection.b string through context.ᜀ, so the loop repeats one
    /// measurement. With no labels the numbers 1 to the point count are measured, and with no
    /// points the result is (0, 0).
    /// </summary>
    internal static SizeF MeasureBulletGroup(RenderContext5 context, SourceDocument document, DataSeries series, SizeF area)
    {
        BeamGroup points = series.ᜐ();
        SizeF result = new SizeF(0, 0);
        ChartData chart = document.ᜁ().ᜇ();

        ArrayList labels;
        if (series.ᝃ() == SeriesKind.ᜀ)
        {
            labels = chart.dto().ᜅ();
        }
        else
        {
            labels = chart.dto().ᜊ();
        }

        if (labels.Count > 0)
        {
            for (int k = 0; k < points.Count; k++)
            {
                SizeF size;
                // When there are at least as many labels as points, only the first points.Count
                // labels are measured; extra labels do not affect the size.
                if (labels.Count < points.Count)
                {
                    size = context.ᜀ(TextLineFormatCollection.b("", 11), document.ᜁ().ᜆ());
                }
                else
                {
                    string text = FormatLabel((BulletItem)labels[k], chart.ᜰ());
                    size = sprỔ.ᜀ(TextMeasurer2.ᜁ(context, text, 0, document.ᜁ().ᜆ(), area, TextAlignment2.ᜁ, TextAlignment2.ᜁ));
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
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = sprỔ.ᜀ(TextMeasurer2.ᜁ(context, number.ToString(), 0, document.ᜁ().ᜆ(), area, TextAlignment2.ᜁ, TextAlignment2.ᜁ));
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }

        return result;
    }

    private static string FormatLabel(BulletItem item, bool dateSystem)
    {
        string format = item.ᜆ();
        if (item.ᜀ())
        {
            double value = Convert.ToDouble(item.ᜁ());
            DateTime date = ShapeLayoutHelper.FromExcelDate(value, dateSystem);
            return NumberFormatter.ᜀ((object)date, format, false);
        }
        return NumberFormatter.ᜀ(item.ᜁ(), format, false);
    }

    /// <summary>
    /// Returns the width of all labels laid end to end and the tallest height, the width a single
    /// row would need, measured by the two-argument context.ᜀ. Unlike MeasureBulletGroup, the label
    /// branch loops over the labels rather than the points, so three labels and five points add the
    /// fallback string's width three times. Without labels it sums the numbers 1 to the point
    /// count; three numbers 7 wide give 21.
    /// </summary>
    internal static SizeF MeasureBulletRuns(RenderContext5 context, SourceDocument document, DataSeries series)
    {
        ChartData chart = document.ᜁ().ᜇ();
        BeamGroup points = series.ᜐ();
        SizeF result = new SizeF(0, 0);

        ArrayList labels;
        if (series.ᝃ() == SeriesKind.ᜀ)
        {
            labels = chart.dto().ᜅ();
        }
        else
        {
            labels = chart.dto().ᜊ();
        }

        if (labels.Count > 0)
        {
            for (int k = 0; k < labels.Count; k++)
            {
                SizeF size;
                if (labels.Count < points.Count)
                {
                    size = context.ᜀ(TextLineFormatCollection.b("", 11), document.ᜁ().ᜆ());
                }
                else
                {
                    string text = FormatLabel((BulletItem)labels[k], chart.ᜰ());
                    size = context.ᜀ(text, document.ᜁ().ᜆ());
                }

                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = context.ᜀ(number.ToString(), document.ᜁ().ᜆ());
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Measures the labels inside an area document.ᜊ().__n9d088a6996e792cf3545a42f() wide and one
    /// third of document.ᜊ().ᜤ() high. It returns a marker-shaped result: BulletScale times the
    /// tallest label height by that height, e.g. 8 × 20.
    /// </summary>
    internal static SizeF MeasureBulletLines(RenderContext5 context, SourceDocument document, DataSeries series)
    {
        SizeF size = MeasureBulletGroup(context, document, series, new SizeF((float)document.ᜊ().__n9d088a6996e792cf3545a42f(), document.ᜊ().ᜤ() / 3f));
        float width = size.Height * BulletScale;
        float height = size.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Returns the box size for a series' entries; when document.ᜁ().__n7e6de8310002e8a3b1672ab1()
    /// is false, document.ᜁ().ᜉ() is returned unchanged. For anchors ᜅ and ᜀ, and for ᜃ when
    /// document.ᜉ() is false, entries run horizontally as one row or a grid trimmed to whole rows
    /// near half of document.ᜊ().ᜪ().ᜅ(). Every other anchor stacks the entries in a box at most a
    /// third of document.ᜊ().__n9d088a6996e792cf3545a42f() wide. ListFilter.nln is taken off the
    /// edges in both cases.
    /// </summary>
    internal static Size ComputeBulletSize(RenderContext5 context, SourceDocument document, DataSeries series)
    {
        if (!document.ᜁ().__n7e6de8310002e8a3b1672ab1())
        {
            return document.ᜁ().ᜉ();
        }

        int count = document.ᜀ(series);
        int width;
        int height;
        ShapeAnchor anchor = document.ᜑ();

        if (anchor == ShapeAnchor.ᜅ || anchor == ShapeAnchor.ᜀ || (anchor == ShapeAnchor.ᜃ && !document.ᜉ()))
        {
            SizeF area = new SizeF((float)(document.ᜊ().__n9d088a6996e792cf3545a42f() - 2 * ListFilter.nln), (float)(document.ᜊ().ᜪ().ᜅ() / 2 - ListFilter.nln));
            SizeF boxSize = MeasureNumberBox(context, document);
            SizeF groupSize = MeasureBulletGroup(context, document, series, area);
            // One unit is added to each entry width and to the total width. columns is the integer
            // quotient of the available width, and a quotient of 0 becomes 1 so each row counts at
            // least one entry.
            int itemWidth = (int)(boxSize.Width + groupSize.Width) + 1;
            int available = document.ᜊ().ᜪ().ᜄ() - 2 * ListFilter.nln - BulletIndent;
            int columns = available / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }

            SizeF runsSize = MeasureBulletRuns(context, document, series);
            int totalWidth = (int)(boxSize.Width * count + runsSize.Width) + 1;
            if (totalWidth > available)
            {
                // Grid box: the indent plus whole columns wide. Each row is as high as the tallest
                // label from MeasureBulletRuns, plus BulletIndent above and below.
                width = BulletIndent + columns * itemWidth;
                height = ShapeLayoutHelper.CeilingToInt((float)count / (float)columns) * (int)runsSize.Height + 2 * BulletIndent;
                int limit = document.ᜊ().ᜪ().ᜅ() / 2 - ListFilter.nln;
                // When too tall, the loop adds one row at a time: it computes the height for the
                // rows holding shown entries, then raises shown by columns, until that height
                // passes limit or shown passes count. With columns 3, row 20, padding 8, limit 50
                // and 20 entries, it computes 8, 28, 48 and 68 and exits with shown 12. The last
                // branch then gives 68 − 20 = 48, two whole rows.
                if (height > limit)
                {
                    int rowsHeight = 0;
                    int shown = 0;
                    while (rowsHeight <= limit && shown <= count)
                    {
                        rowsHeight = ShapeLayoutHelper.CeilingToInt((float)shown / (float)columns) * (int)runsSize.Height + 2 * BulletIndent;
                        shown += columns;
                    }

                    if (shown >= count)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight == limit)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight > limit)
                    {
                        height = rowsHeight - (int)runsSize.Height;
                    }
                }
            }
            else
            {
                // Single row: the indent plus the summed width, and one label height plus padding
                // on both sides.
                width = BulletIndent + totalWidth;
                height = (int)runsSize.Height + 2 * BulletIndent;
            }

            // Final cap for the horizontal box: document.ᜊ().ᜪ().ᜅ() less ListFilter.nln on both
            // sides.
            if (height > document.ᜊ().ᜪ().ᜅ() - 2 * ListFilter.nln)
            {
                height = document.ᜊ().ᜪ().ᜅ() - 2 * ListFilter.nln;
            }
        }
        else
        {
            // Vertical stack: one group height per entry plus 2 × BulletIndent, so 10 entries 20
            // high give 208 before clamping. The width is the indent on both sides plus marker and
            // label plus one unit, and both sizes are clamped to their maximums.
            int maxHeight = document.ᜊ().ᜪ().ᜅ() - 2 * ListFilter.nln;
            int maxWidth = document.ᜊ().__n9d088a6996e792cf3545a42f() / 3;
            SizeF area = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF boxSize = MeasureNumberBox(context, document);
            SizeF groupSize = MeasureBulletGroup(context, document, series, area);
            width = (int)(2 * BulletIndent + boxSize.Width + groupSize.Width) + 1;
            height = (int)(groupSize.Height + 2 * BulletIndent + (count - 1) * groupSize.Height);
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
    /// Sizes the box with ComputeBulletSize, stores its size and corner in document.ᜁ().yxu and
    /// returns that corner, taking room from plotArea on the anchored side. ᜀ centres it at the
    /// bottom, and ᜅ centres it at the top below the yxu height of document.ᜊ().ᜩ().ᜀ(). ᜂ and ᜄ
    /// centre it vertically at the left or right edge, and ᜁ puts it at the right, near the top. ᜃ
    /// uses stored coordinates and leaves plotArea alone, as does any unlisted anchor, which leaves
    /// the box at (0, 0).
    /// </summary>
    internal static Point PlaceBulletInRect(RenderContext5 context, SourceDocument document, DataSeries series, ref Rectangle plotArea)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeBulletSize(context, document, series);
        int chartHeight = document.ᜊ().ᜤ();
        int chartWidth = document.ᜊ().__n9d088a6996e792cf3545a42f();
        int edge = ListFilter.nln;
        int gap = ListFilter.nlo;

        document.ᜁ().yxu.Size = size;
        switch (document.ᜑ())
        {
            case ShapeAnchor.ᜀ:
                // Centring uses int arithmetic before the float assignment, so an odd leftover
                // loses half a unit: (801 − 200) / 2 = 300.
                left = (chartWidth - size.Width) / 2;
                top = chartHeight - edge - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            case ShapeAnchor.ᜅ:
                left = (chartWidth - size.Width) / 2;
                top = edge + document.ᜊ().ᜩ().ᜀ().yxu.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
            case ShapeAnchor.ᜂ:
                left = edge;
                top = (chartHeight - size.Height) / 2;
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            case ShapeAnchor.ᜃ:
                // The stored position is scaled against the chart size in parts of 4000: a stored
                // 1000 with chartWidth 800 gives 200. The method returns here, so plotArea keeps
                // its full size.
                left = document.ᜁ().__n956e6de7a9f35b6174829277() * document.ᜊ().__n9d088a6996e792cf3545a42f() / 4000;
                top = document.ᜁ().__n844e20388dd97f9e974f1348() * document.ᜊ().ᜤ() / 4000;
                document.ᜁ().yxu.X = (int)left;
                document.ᜁ().yxu.Y = (int)top;
                document.ᜁ().yxu.Size = size;
                return new Point(document.ᜁ().yxu.X, document.ᜁ().yxu.Y);
            case ShapeAnchor.ᜄ:
                left = chartWidth - edge - size.Width;
                top = (chartHeight - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            case ShapeAnchor.ᜁ:
                left = chartWidth - edge - size.Width;
                if (document.ᜊ().ᜩ().ᜂ())
                {
                    top = edge + document.ᜊ().ᜩ().ᜀ().yxu.Height + gap;
                }
                else
                {
                    top = edge;
                }
                plotArea.Width -= size.Width + gap;
                // At the top right the plot always loses width but loses height only while twice
                // the box height is less than the plot height; a box 100 high against a plot 250
                // high takes 100 plus gap off it.
                if (size.Height * 2 < plotArea.Height)
                {
                    plotArea.Height -= size.Height + gap;
                }
                break;
        }

        document.ᜁ().yxu.X = (int)left;
        document.ᜁ().yxu.Y = (int)top;
        document.ᜁ().yxu.Size = size;
        return new Point(document.ᜁ().yxu.X, document.ᜁ().yxu.Y);
    }

    /// <summary>
    /// Like MeasureBulletGroup, returns the widest and tallest label over the points, but measures
    /// with TextMeasurer2.ᜀ inside area and uses another TextLineFormatCollection.b string when
    /// labels run short. DrawBulletRuns uses the result as its grid cell size.
    /// </summary>
    internal static SizeF MeasureBulletWidth(RenderContext5 context, SourceDocument document, DataSeries series, SizeF area)
    {
        BeamGroup points = series.ᜐ();
        SizeF result = new SizeF(0, 0);
        ChartData chart = document.ᜁ().ᜇ();

        ArrayList labels;
        if (series.ᝃ() == SeriesKind.ᜀ)
        {
            labels = chart.dto().ᜅ();
        }
        else
        {
            labels = chart.dto().ᜊ();
        }

        if (labels.Count > 0)
        {
            for (int k = 0; k < points.Count; k++)
            {
                string text;
                if (labels.Count < points.Count)
                {
                    text = TextLineFormatCollection.b("", 12);
                }
                else
                {
                    text = FormatLabel((BulletItem)labels[k], chart.ᜰ());
                }

                SizeF size = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), area);
                if (size.Width > result.Width)
                {
                    result.Width = size.Width;
                }
                if (size.Height > result.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string text = number.ToString();
                SizeF size = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), area);
                if (size.Width > result.Width)
                {
                    result.Width = size.Width;
                }
                if (size.Height > result.Height)
                {
                    result.Height = size.Height;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the summed width and the tallest height of every label, each measured by
    /// TextMeasurer2.ᜀ within the size of document.ᜁ().yxt and widened by the document spacing on
    /// both sides. DrawBulletRuns adds one marker per point and compares the total with the area
    /// width to choose between a single row and a grid. Labels 30 and 40 wide with spacing 3 give
    /// 36 + 46 = 82.
    /// </summary>
    internal static SizeF MeasureBulletSpan(RenderContext5 context, SourceDocument document, DataSeries series)
    {
        int spacing = document.ᜐ();
        ChartData chart = document.ᜁ().ᜇ();
        BeamGroup points = series.ᜐ();
        SizeF result = new SizeF(0, 0);

        ArrayList labels;
        if (series.ᝃ() == SeriesKind.ᜀ)
        {
            labels = chart.dto().ᜅ();
        }
        else
        {
            labels = chart.dto().ᜊ();
        }

        if (labels.Count > 0)
        {
            // As in MeasureBulletRuns, this loops over the labels, not the points, when labels
            // exist.
            for (int k = 0; k < labels.Count; k++)
            {
                string text;
                if (labels.Count < points.Count)
                {
                    text = TextLineFormatCollection.b("", 15);
                }
                else
                {
                    text = FormatLabel((BulletItem)labels[k], chart.ᜰ());
                }

                SizeF size = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), document.ᜁ().yxt.Size);
                size.Width += 2 * spacing;
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string text = number.ToString();
                SizeF size = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), document.ᜁ().yxt.Size);
                size.Width += 2 * spacing;
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Marker cell for DrawBulletRuns: one unit narrower than document.ᜎ() and as high as
    /// document.wrg().
    /// </summary>
    internal static SizeF GetEmptyBulletSize(SourceDocument document)
    {
        return new SizeF((float)(document.ᜎ() - 1), (float)document.wrg());
    }

    /// <summary>
    /// Works like PlaceBulletInRect for the box sized by ComputeParagraphSize, reading the chart
    /// sizes from document.ᜁ().ᜇ(). The box size reaches yxu only after the switch, or inside the ᜃ
    /// case. ᜃ takes its position straight from document.ᜁ().yyg() and yyh() without scaling.
    /// Anchor ᜁ always narrows plotArea and also moves it down and shortens it by the box height
    /// plus gap.
    /// </summary>
    internal static Point PlaceBulletAlongEdge(RenderContext5 context, SourceDocument document, ref Rectangle plotArea)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeParagraphSize(context, document);
        int chartHeight = document.ᜁ().ᜇ().ᜤ();
        int chartWidth = document.ᜁ().ᜇ().__n9d088a6996e792cf3545a42f();
        int edge = ListFilter.nln;
        int gap = ListFilter.nlo;

        switch (document.ᜑ())
        {
            case ShapeAnchor.ᜀ:
                left = (chartWidth - size.Width) / 2;
                top = chartHeight - edge - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            case ShapeAnchor.ᜅ:
                left = (chartWidth - size.Width) / 2;
                top = edge + document.ᜁ().ᜇ().ᜩ().ᜀ().yxu.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
            case ShapeAnchor.ᜂ:
                left = edge;
                top = (chartHeight - size.Height) / 2;
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            case ShapeAnchor.ᜃ:
                left = document.ᜁ().yyg();
                top = document.ᜁ().yyh();
                document.ᜁ().yxu.X = (int)left;
                document.ᜁ().yxu.Y = (int)top;
                document.ᜁ().yxu.Size = size;
                return new Point(document.ᜁ().yxu.X, document.ᜁ().yxu.Y);
            case ShapeAnchor.ᜄ:
                left = chartWidth - edge - size.Width;
                top = (chartHeight - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            case ShapeAnchor.ᜁ:
                left = chartWidth - edge - size.Width;
                if (document.ᜁ().ᜇ().ᜩ().ᜂ())
                {
                    top = edge + document.ᜁ().ᜇ().ᜩ().ᜀ().yxu.Height + gap;
                }
                else
                {
                    top = edge;
                }
                plotArea.Width -= size.Width + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
        }

        document.ᜁ().yxu.X = (int)left;
        document.ᜁ().yxu.Y = (int)top;
        document.ᜁ().yxu.Size = size;
        return new Point(document.ᜁ().yxu.X, document.ᜁ().yxu.Y);
    }

    /// <summary>
    /// Returns the box size for the entries in document.ᜂ() and, on every path except an
    /// overflowing grid of one column, sets a flag through document.ᜀ(bool). When
    /// __n7e6de8310002e8a3b1672ab1() is false, the stored size is returned and the flag is true
    /// when fewer than two entries fit across it. Otherwise horizontal anchors give one row (flag
    /// false) or a grid trimmed to whole rows near half of chart.ᜪ().ᜅ(), and other anchors give a
    /// vertical stack (flag true).
    /// </summary>
    internal static Size ComputeParagraphSize(RenderContext5 context, SourceDocument document)
    {
        SizeF bulletSize = GetBulletDefaultSize(context, document);

        if (!document.ᜁ().__n7e6de8310002e8a3b1672ab1())
        {
            Size size = document.ᜁ().ᜉ();
            SizeF rowSize = MeasureBulletRow(context, document, new SizeF((float)document.ᜁ().ᜇ().__n9d088a6996e792cf3545a42f(), (float)document.ᜁ().ᜇ().ᜤ()));
            int entryWidth = ShapeLayoutHelper.CeilingToInt(bulletSize.Width + rowSize.Width);
            // size.Width / entryWidth is int division before flooring: a box 100 wide with entries
            // 60 wide gives 1, so the flag becomes true.
            if (ShapeLayoutHelper.FloorToInt(size.Width / entryWidth) < 2)
            {
                document.ᜀ(true);
            }
            else
            {
                document.ᜀ(false);
            }
            return size;
        }

        int margin = document.ᜅ();
        int spacing = document.ᜐ();
        int count = document.ᜂ().ᜂ();
        ChartData chart = document.ᜁ().ᜇ();
        ShapeAnchor anchor = document.ᜑ();
        int width;
        int height;

        if (anchor == ShapeAnchor.ᜅ || anchor == ShapeAnchor.ᜀ || (anchor == ShapeAnchor.ᜃ && !document.ᜉ()))
        {
            // Horizontal layout area: chart.__n9d088a6996e792cf3545a42f() less ListFilter.nln on
            // both sides, by half of chart.ᜪ().ᜅ() less one nln; labels are measured within it.
            SizeF area = new SizeF((float)(chart.__n9d088a6996e792cf3545a42f() - 2 * ListFilter.nln), (float)(chart.ᜪ().ᜅ() / 2 - ListFilter.nln));
            SizeF rowSize = MeasureBulletRow(context, document, area);
            int itemWidth = ShapeLayoutHelper.CeilingToInt(bulletSize.Width + rowSize.Width);
            // Available width is the rounded area width less the margin; columns is its integer
            // quotient by the entry width, raised to 1 when zero.
            int available = ShapeLayoutHelper.RoundToInt(area.Width) - margin;
            int columns = available / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }

            // Width needed for one row: one marker per entry plus the summed label widths from
            // MeasureBulletCell, which already include spacing on both sides of each label.
            SizeF cellSize = MeasureBulletCell(context, document, area);
            int totalWidth = ShapeLayoutHelper.CeilingToInt(bulletSize.Width * count + cellSize.Width);
            if (totalWidth > available)
            {
                if (columns > 1)
                {
                    document.ᜀ(false);
                }
                // The row height adds one spacing to the tallest label. The grid width adds the
                // margin on the left and one spacing on the right, and the height has the margin
                // above and below.
                int rowHeight = ShapeLayoutHelper.CeilingToInt(rowSize.Height) + spacing;
                width = margin + columns * itemWidth + spacing;
                height = ShapeLayoutHelper.CeilingToInt((float)count / (float)columns) * rowHeight + 2 * margin;
                int limit = chart.ᜪ().ᜅ() / 2 - ListFilter.nln;
                // Same whole-row trimming loop as ComputeBulletSize, stepping by rowHeight with 2
                // × margin padding.
                if (height > limit)
                {
                    int rowsHeight = 0;
                    int shown = 0;
                    while (rowsHeight <= limit && shown <= count)
                    {
                        rowsHeight = ShapeLayoutHelper.CeilingToInt((float)shown / (float)columns) * rowHeight + 2 * margin;
                        shown += columns;
                    }

                    if (shown >= count)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight == limit)
                    {
                        height = rowsHeight;
                    }
                    else if (rowsHeight > limit)
                    {
                        height = rowsHeight - rowHeight;
                    }
                }
            }
            else
            {
                document.ᜀ(false);
                // Single row: margin plus total width plus one trailing spacing, and the tallest
                // label plus the margin above and below, rounded up.
                width = margin + totalWidth + spacing;
                height = ShapeLayoutHelper.CeilingToInt(cellSize.Height + 2 * margin);
            }
        }
        else
        {
            // Vertical stack: each entry takes its label height plus one spacing, so 5 entries 18
            // high with spacing 2 and margin 4 give 8 + 100 = 108. The width is capped at a third
            // of chart.__n9d088a6996e792cf3545a42f(); the height is capped only by the shared
            // check below.
            document.ᜀ(true);
            int maxHeight = chart.ᜪ().ᜅ() - 2 * ListFilter.nln;
            int maxWidth = chart.__n9d088a6996e792cf3545a42f() / 3;
            SizeF area = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF rowSize = MeasureBulletRow(context, document, area);
            width = ShapeLayoutHelper.CeilingToInt(margin + bulletSize.Width + rowSize.Width);
            height = ShapeLayoutHelper.CeilingToInt(2 * margin + count * (rowSize.Height + spacing));
            if (width > maxWidth)
            {
                width = maxWidth;
            }
        }

        // Shared cap for every computed path: chart.ᜪ().ᜅ() less ListFilter.nln on both sides.
        if (height > chart.ᜪ().ᜅ() - 2 * ListFilter.nln)
        {
            height = chart.ᜪ().ᜅ() - 2 * ListFilter.nln;
        }

        return new Size(width, height);
    }

    /// <summary>
    /// Sums the label widths of the cells, each widened by the spacing on both sides, and keeps the
    /// tallest height, giving the width of a single row. Cells whose Enabled() returns true are
    /// skipped, and with no cells left the result is (0, 0).
    /// </summary>
    internal static SizeF MeasureBulletCell(RenderContext5 context, SourceDocument document, SizeF area)
    {
        CellCollection cells = document.ᜂ();
        SizeF result = new SizeF(0, 0);
        int spacing = document.ᜐ();
        for (int j = 0; j < cells.Count; j++)
        {
            string text = cells.ᜀ(j).Label();
            if (cells.ᜀ(j).Enabled())
            {
                continue;
            }

            SizeF size = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), area);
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
    /// Marker cell for cell-based entries: document.ᜏ() when document.ᜂ().ᜀ() is true, otherwise
    /// document.ᜎ() wide and document.ᜁ().ᜋ() high.
    /// </summary>
    internal static SizeF GetBulletDefaultSize(RenderContext5 context, SourceDocument document)
    {
        if (document.ᜂ().ᜀ())
        {
            return document.ᜏ();
        }
        return new SizeF((float)document.ᜎ(), document.ᜁ().ᜋ());
    }

    /// <summary>
    /// Like MeasureBulletCell, but keeps the widest single label plus spacing on both sides instead
    /// of the sum, giving the width of one grid column; the same cells are skipped.
    /// </summary>
    internal static SizeF MeasureBulletRow(RenderContext5 context, SourceDocument document, SizeF area)
    {
        CellCollection cells = document.ᜂ();
        SizeF result = new SizeF(0, 0);
        int spacing = document.ᜐ();
        for (int j = 0; j < cells.Count; j++)
        {
            sprẅ cell = cells.ᜀ(j);
            if (cell.Enabled())
            {
                continue;
            }

            SizeF size = TextMeasurer2.ᜀ(context, cell.Label(), document.ᜁ().ᜆ(), area);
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
    /// Paints the entries returned by document.ᜂ().ᜀ(document.ᜇ(), includeHidden) inside
    /// document.ᜁ().yxt, each through DrawBulletItem and then its label. The layout mirrors
    /// DrawBulletRuns with cell-based measurements: GetBulletDefaultSize for the marker,
    /// MeasureBulletCell for the single-row total and MeasureBulletRow for the grid cell. Those
    /// widths already hold the spacing, so a grid entry is marker plus cell, and the usable width
    /// subtracts only the margin.
    /// </summary>
    internal static void RenderParagraph(RenderContext5 context, SourceDocument document, bool includeHidden, DataSeries series)
    {
        document.ᜁ().yyi();
        ArrayList items = document.ᜂ().ᜀ(document.ᜇ(), includeHidden);
        int count = items.Count;
        ChartData chart = document.ᜊ();
        RenderPreparer.ᜀ(context, document.ᜁ());

        float lineHeight = chart.ᜤ() / 3f;
        SizeF bulletSize = GetBulletDefaultSize(context, document);
        int margin = document.ᜅ();
        int spacing = document.ᜐ();
        float singleLineGap = document.ᜈ();
        float multiLineGap = document.ᜄ();
        int lineCount = 1;
        int areaWidth = document.ᜁ().yxt.Width;
        int areaHeight = document.ᜁ().yxt.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF cellSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        // The single-row total is measured against an area of chart.__n9d088a6996e792cf3545a42f()
        // by chart.ᜤ() rather than against yxt.
        SizeF totalCell = MeasureBulletCell(context, document, new SizeF((float)chart.__n9d088a6996e792cf3545a42f(), (float)chart.ᜤ()));
        int totalWidth = (int)(bulletSize.Width * count + totalCell.Width);
        bool singleRow = false;
        int columns;
        int rows;

        if (totalWidth > areaWidth - margin)
        {
            int innerWidth = document.ᜁ().yxt.Width - margin;
            int textWidth = innerWidth - (int)bulletSize.Width;
            textArea = new SizeF((float)textWidth, lineHeight);
            cellSize = MeasureBulletRow(context, document, textArea);
            itemWidth = (int)(bulletSize.Width + cellSize.Width);
            columns = ShapeLayoutHelper.FloorToInt((float)innerWidth / (float)itemWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = ShapeLayoutHelper.CeilingToInt((float)count / (float)columns);
            columnGap = (float)(innerWidth - itemWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - cellSize.Height * rows) / rows;
            // The minimum row gap is chosen by lines per cell, as in DrawBulletRuns.
            lineCount = ShapeLayoutHelper.CeilingToInt(cellSize.Height / document.ᜁ().ᜋ());
        }
        else
        {
            columns = count;
            rows = 1;
            columnGap = (float)(areaWidth - margin - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - document.wrg() * rows) / (float)rows;
            singleRow = true;
        }

        if (columnGap < 0f)
        {
            columnGap = 0f;
        }

        if (lineCount <= 1)
        {
            if (rowGap < singleLineGap)
            {
                rowGap = singleLineGap;
            }
        }
        else
        {
            if (rowGap < multiLineGap)
            {
                rowGap = multiLineGap;
            }
        }

        float left = document.ᜁ().yxt.X;
        float top = document.ᜁ().yxt.Y;
        left += margin;
        left += columnGap / 2f;
        // The absolute value moves the first row down by half the gap even when the gap is
        // negative.
        top += Math.Abs(rowGap) / 2f;

        GraphicsState state = context.ᜄ();
        context.ᜆ();
        context.ᜃ(document.ᜁ().yxt);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        // The index is 0-based here, so the grid wraps when index + 1 is a multiple of columns.
        // Items have no skip test, and the loop stops only at the area bottom.
        for (int index = 0; index < items.Count; index++)
        {
            sprẅ item = (sprẅ)items[index];
            if (top > document.ᜁ().yxt.Bottom)
            {
                break;
            }

            RectangleF bulletRect = new RectangleF(left, top, bulletSize.Width, bulletSize.Height);
            DrawBulletItem(context, document, bulletRect, item);
            string text = item.Label();
            PointF origin = new PointF(left + bulletSize.Width + spacing, top);

            if (singleRow)
            {
                context.ᜀ(text, document.ᜁ().ᜆ(), new SolidBrush(document.ᜁ().ᜈ()), origin.X, origin.Y, format);
                Size bounds = document.ᜁ().yxt.Size;
                // When the area is shorter than one document.ᜁ().ᜋ() line, the measuring bounds
                // are raised to that height plus one, rounded: 14.3 gives 15.
                if (bounds.Height < document.ᜁ().ᜋ())
                {
                    bounds.Height = ShapeLayoutHelper.RoundToInt(document.ᜁ().ᜋ() + 1f);
                }
                SizeF textSize = TextMeasurer2.ᜀ(context, text, document.ᜁ().ᜆ(), bounds);
                left += bulletSize.Width + textSize.Width + 2 * spacing;
                left += columnGap;
            }
            else
            {
                float textWidth = ShapeLayoutHelper.CeilingToInt(textArea.Width);
                float textHeight = ShapeLayoutHelper.CeilingToInt(textArea.Height);
                RectangleF textRect = new RectangleF(origin.X, origin.Y, textWidth, textHeight);
                context.ᜀ(text, document.ᜁ().ᜆ(), new SolidBrush(document.ᜁ().ᜈ()), textRect, format);
                left += itemWidth;
                left += columnGap;
                if ((index + 1) % columns == 0)
                {
                    left = document.ᜁ().yxt.X + margin + columnGap / 2f;
                    top += cellSize.Height;
                    top += rowGap;
                }
            }
        }

        context.ᜀ(state);
    }

    /// <summary>
    /// Draws the marker for one cell entry according to item.FormatSettings(). BulletShape.ᜁ gives
    /// a horizontal line across the middle with item.BrushSettings().ᜆ(). BulletShape.ᜀ draws from
    /// the series returned by item.DataBinding(), and any other value draws nothing. For that
    /// series, ᜍ() gives a square document.ᜎ() wide, and ᜑ() false gives a bar as wide as bounds
    /// and document.ᜎ() high, centred vertically. Otherwise an optional line and a marker follow,
    /// as in DrawBulletGlyph but gated on the marker type rather than on IsOpeningChar.
    /// </summary>
    internal static void DrawBulletItem(RenderContext5 context, SourceDocument document, RectangleF bounds, sprẅ item)
    {
        if (item.FormatSettings() == BulletShape.ᜁ)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            Painter.ᜀ(context, start, end, item.BrushSettings().ᜆ());
            return;
        }

        if (item.FormatSettings() != BulletShape.ᜀ)
        {
            return;
        }

        DataSeries series = item.DataBinding();
        if (series.ᜍ())
        {
            float side = document.ᜎ();
            RectangleF imageRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            Brush imageBrush = BrushFactory.ᜀ(series.ᜏ(), imageRect);
            Pen imagePen = Painter.ᜀ(series.ᜨ());
            context.ᜀ(imageBrush, imageRect);
            context.ᜀ(imagePen, imageRect);
            return;
        }

        if (!series.ᜑ())
        {
            float barWidth = bounds.Width;
            float barHeight = document.ᜎ();
            RectangleF barRect = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
            BrushFactory.ᜀ(context, barRect, series.ᜏ());
            Painter.ᜀ(context, barRect, series.ᜨ());
            return;
        }

        if (series.ᜨ().ᜆ())
        {
            Painter.ᜁ(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.ᜨ());
        }

        // Marker type ᜅ ends drawing here, before any size is computed; DrawShapeBullet would also
        // draw nothing for it.
        if (series.ablp().ᜀ() == BulletType.ᜅ)
        {
            return;
        }

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerWidth;
        if (series.ablp().ᜃ() == 0)
        {
            markerWidth = bounds.Height * BulletScale;
        }
        else
        {
            int markerSize = (int)(series.ᜊ().ᜂ() * 72 / context.ᜇ());
            if (markerSize <= bounds.Height * BulletScale)
            {
                markerWidth = series.ablp().ᜃ();
            }
            else
            {
                float ratio = markerSize / series.ᜫ().ᜏ().__n9ba8e90e2376b82eff7294a5();
                if (ratio > 1f)
                {
                    ratio = 1f;
                }
                markerWidth = bounds.Height * BulletScale * (1f + ratio);
                markerWidth = (int)(markerWidth * context.ᜇ() / 72f + 0.5);
            }
        }

        // The size rule matches DrawBulletGlyph, but markerWidth is passed directly and
        // series.ablp() is left unmodified.
        DrawShapeBullet(context, centerX, centerY, series.ablp(), markerWidth);
    }
}
