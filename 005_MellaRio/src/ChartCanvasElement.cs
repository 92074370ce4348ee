/*
 * Draws a shape through a generic geometry engine. Up to two adjust values come from hex.armr,
 * each defaulting to 50000. They feed a ShapeGeometry made of fixed guide formulas, two handles
 * and a single five-command path. That geometry is then traced inside a rectangle placed either at
 * the element origin or at the negated arna() offset, and sized by arnm(). The current smoothing
 * mode is saved, switched to anti-aliasing while the outlines are stroked, and put back after
 * base.DrawContent runs.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartCanvasElement : ShapePainter2
{
    internal ChartCanvasElement(RenderContext2 context, float offsetX, float offsetY, ShapeStyle5 style)
        : base(context, offsetX, offsetY, style)
    {
    }

    /// <summary>
    /// Each call rebuilds the whole geometry from the current adjust list, so changes to hex.armr
    /// show up on the next draw without any cached state.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        int stringKey = 5;
        long firstAdjust = 50000L;
        long secondAdjust = 50000L;
        // A null or empty list keeps both defaults, and a list with one entry overrides only the
        // first; for example, [30000] gives 30000 and 50000.
        if (hex.armr != null && hex.armr.mmn.Count > 0)
        {
            firstAdjust = Convert.ToInt64(hex.armr.mmn[0]);
            secondAdjust = (hex.armr.mmn.Count > 1) ? Convert.ToInt64(hex.armr.mmn[1]) : 50000L;
        }

        Snapshot[] adjustValues = new Snapshot[2]
        {
            new Snapshot(RecordTableEnumerator.b("", stringKey), firstAdjust),
            new Snapshot(RecordTableEnumerator.b("", stringKey), secondAdjust)
        };
        // Each guide pairs a formula kind with two operands and a divisor: the two MultiplyDivide
        // entries divide by 100000 and the two AddDivide entries divide by 2.
        SegmentRecord[] guides = new SegmentRecord[4]
        {
            new SegmentRecord(RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new SegmentRecord(RecordTableEnumerator.b("", stringKey), ContentKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
            new SegmentRecord(RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new SegmentRecord(RecordTableEnumerator.b("", stringKey), ContentKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
        };
        // The first handle sets its second to fourth arguments and the second handle its fifth to
        // seventh, each leaving the other three at long.MaxValue, with the set ranges bounded by
        // -2147483647 and 2147483647.
        AxisLayout[] handles = new AxisLayout[2]
        {
            new AxisLayout(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L),
            new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
        };
        CommentVisibility[] commands = new CommentVisibility[5]
        {
            CommentVisibility.MoveTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo
        };
        // The ten point entries go with the five commands above, two per command.
        long[] points = new long[10]
        {
            -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L,
            -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L
        };
        ChartSeriesData[] paths = new ChartSeriesData[1];
        paths[0] = new ChartSeriesData(commands, points, 0L, 0L, FillMode4.Normal, true, true);
        CoordinateTriple[] connections = null;
        ShapeGeometry geometry = new ShapeGeometry(adjustValues, guides, connections, handles, paths, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
        geometry.State(RenderMode.Default);

        float left;
        float top;
        // When either armh or armj is set, the rectangle starts at the element origin; otherwise
        // it starts at the negation of arna(), so an arna() of (12, 8) places it at (-12, -8).
        if (hex.armh || hex.armj)
        {
            left = OriginX;
            top = OriginY;
        }
        else
        {
            left = -hex.arna().X;
            top = -hex.arna().Y;
        }

        float width = hex.arnm().Width;
        float height = hex.arnm().Height;
        RectangleF rectangleF = new RectangleF(left, top, width, height);
        // The current smoothing mode is captured so it can be restored after drawing, leaving
        // later painters with the mode they had.
        SmoothingMode smoothingMode = Graphics.__n8527a891e224136950ff32ca();
        Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        LabelLayout3.CreatePathBrush(hex.arnn(), graphicsPath);
        Pen pen = LabelLayout3.CreatePen(hex.arno());
        // The outlines come from the geometry evaluated against this rectangle's position and
        // size.
        GraphicsPath[] outlines = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int count = outlines.Length;
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            // The stroke is skipped when arno().akxz() is true; the check runs for each outline
            // even though its result does not depend on the index.
            if (!hex.arno().akxz())
            {
                Graphics.__n5feceb66ffc86f38d952786c(pen, outlines[index]);
            }
        }
        base.DrawContent();
        Graphics.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
