/*
 * Builds a fixed geometry from constant tables and strokes the resulting paths inside the shape's
 * box with the line pen. The tables are three adjustment snapshots, six segment records, three
 * axis layouts and one six-command path series. The three adjustable values come from the shape's
 * adjustments where present, and each missing value falls back to its own default. Where the box
 * is placed depends on whether the shape is grouped or embedded. Drawing is done under
 * antialiasing, then the base class draws the content and the previous smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartDataRenderer : ShapePainter2
{
    internal ChartDataRenderer(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
    {
    }

    internal override void Render()
    {
        int stringKey = 13;
        long adjust1;
        long adjust2;
        long adjust3;
        // With no adjustment values all three defaults apply. With one or two values, Values[0] is
        // always used and only the missing later values fall back.
        if (ShapeData.Adjustments == null || ShapeData.Adjustments.Values.Count <= 0)
        {
            adjust1 = -25532L;
            adjust2 = -670584L;
            adjust3 = 75000L;
        }
        else
        {
            adjust1 = Convert.ToInt64(ShapeData.Adjustments.Values[0]);
            adjust2 = ShapeData.Adjustments.Values.Count > 1 ? Convert.ToInt64(ShapeData.Adjustments.Values[1]) : -670584L;
            adjust3 = ShapeData.Adjustments.Values.Count > 2 ? Convert.ToInt64(ShapeData.Adjustments.Values[2]) : 75000L;
        }

        // Each snapshot pairs the same looked-up string with one adjustment value, in the order 1,
        // 2, 3.
        Snapshot[] snapshots = new Snapshot[]
        {
            new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), adjust1),
            new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), adjust2),
            new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), adjust3),
        };

        // The same long identifiers recur across the segment, axis, series and range tables, so
        // editing one occurrence on its own breaks the correspondence between them.
        SegmentRecord[] segments = new SegmentRecord[]
        {
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), ContentKind.Pin, -27273042329602L, 27273042316901L, 100000L, false),
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), ContentKind.Pin, -27273042329602L, 27273042316903L, 100000L, false),
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), ContentKind.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), ContentKind.Pin, -27273042329603L, 27273042316902L, 100000L, false),
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), ContentKind.AddDivide, -27273042329609L, -27273042329615L, 2L, false),
            new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey), ContentKind.AddDivide, -27273042329611L, -27273042329615L, 2L, false),
        };

        // Each axis entry fills either its first three slots or its second three with real values
        // and sets the other three to long.MaxValue. The first and third entries use the first
        // group and the second entry uses the second group.
        AxisLayout[] axes = new AxisLayout[]
        {
            new AxisLayout(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329616L),
            new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
            new AxisLayout(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329617L),
        };

        // One MoveTo is followed by five LineTo commands. The series below supplies 12 longs,
        // which is two per command.
        CommentVisibility[] commands = new CommentVisibility[]
        {
            CommentVisibility.MoveTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo,
            CommentVisibility.LineTo,
        };

        ChartSeriesData[] series = new ChartSeriesData[]
        {
            new ChartSeriesData(
                commands,
                new long[]
                {
                    -27273042329608L,
                    -27273042329609L,
                    -27273042329612L,
                    -27273042329609L,
                    -27273042329612L,
                    -27273042329615L,
                    -27273042329613L,
                    -27273042329615L,
                    -27273042329613L,
                    -27273042329611L,
                    -27273042329610L,
                    -27273042329611L,
                },
                0L,
                0L,
                FillMode4.Normal,
                true,
                true),
        };

        ShapeGeometry geometry = new ShapeGeometry(
            snapshots,
            segments,
            (CoordinateTriple[])null,
            axes,
            series,
            new ValueRange(-27273042329608L, -27273042329609L),
            new ValueRange(-27273042329610L, -27273042329611L));
        geometry.State(RenderMode.Default);

        float offsetX;
        float offsetY;
        // A grouped or embedded shape draws at its own origin. Otherwise the box is shifted by the
        // negative anchor position, so an anchor at (50, 30) starts the box at (-50, -30).
        if (ShapeData.IsInGroup || ShapeData.IsEmbedded)
        {
            offsetX = OriginX;
            offsetY = OriginY;
        }
        else
        {
            offsetX = -ShapeData.GetAnchorBounds().X;
            offsetY = -ShapeData.GetAnchorBounds().Y;
        }

        RectangleF bounds = new RectangleF(offsetX, offsetY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
        SmoothingMode previousMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath fillPath = new GraphicsPath();
        fillPath.AddRectangle(bounds);
        LabelLayout3.CreatePathBrush(ShapeData.GetFill(), fillPath);
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());
        GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // An empty result returns at once, so the base content is not drawn either.
        if (paths.Length == 0)
        {
            return;
        }

        for (int i = 0; i < paths.Length; i++)
        {
            // Paths are only stroked, never filled, and only when the shape's line is not none.
            if (!ShapeData.GetLine().IsNone())
            {
                Graphics.DrawPath(pen, paths[i]);
            }
        }

        base.DrawContent();
        Graphics.SetSmoothingMode(previousMode);
    }
}
