/*
 * Draws a shape whose outline depends on one adjustment value. Render reads the first adjustment
 * (or a default), stores it in a snapshot that a segment record and axis layout accompany, and
 * builds a ShapeGeometry from these and a four-command series. The geometry is laid out in the
 * frame rectangle and each path is stroked with the shape's line under anti-aliasing, after which
 * the base content is drawn and the old smoothing mode restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartPageRenderer2 : ShapePainter2
{
    internal ChartPageRenderer2(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
      : base(context, originX, originY, style)
    {
    }

    internal override void Render()
    {
        // When the shape has no adjustment list or it is empty, 50000 is used; otherwise the first
        // value goes through Convert.ToInt64, which throws if it cannot be converted.
        long adjustment = 0L;
        if (ShapeData.Adjustments == null)
            adjustment = 50000L;
        else if (ShapeData.Adjustments.Values.Count <= 0)
            adjustment = 50000L;
        else
            adjustment = Convert.ToInt64(ShapeData.Adjustments.Values[0]);

        // The segment record below is built with a name from the same call with the same arguments
        // as this snapshot's name.
        Snapshot[] snapshots = new Snapshot[1];
        snapshots[0] = new Snapshot(RecordTableEnumerator.b("", 19), adjustment);
        SegmentRecord[] segments = new SegmentRecord[1];
        segments[0] = new SegmentRecord(RecordTableEnumerator.b("", 19), ContentKind.Default, -27273042329602L, 27273042316901L, 100000L, false);
        AxisLayout[] layouts = new AxisLayout[1];
        layouts[0] = new AxisLayout(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L);
        ChartSeriesData[] series = new ChartSeriesData[1];
        // Four commands go with eight values, twice the command count, as in ChartFrameRenderer's
        // three commands and six values.
        CommentVisibility[] commands = new CommentVisibility[4];
        commands[0] = CommentVisibility.MoveTo;
        commands[1] = CommentVisibility.LineTo;
        commands[2] = CommentVisibility.LineTo;
        commands[3] = CommentVisibility.LineTo;
        series[0] = new ChartSeriesData(commands, new long[]
        {
            -27273042329608L,
            -27273042329609L,
            -27273042329612L,
            -27273042329609L,
            -27273042329612L,
            -27273042329611L,
            -27273042329610L,
            -27273042329611L
        }, 0L, 0L, FillMode4.Normal, true, true);
        // Unlike ChartFrameRenderer, the geometry also receives the snapshot, segment and axis
        // layout arrays, which carry the adjustment.
        ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, null, layouts, series, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
        geometry.State(RenderMode.Normal);

        float left = 0f;
        float top = 0f;
        // Anchored or floating shapes start at the painter's origin; any other shape is offset by
        // the negative of its bounds position.
        if (ShapeData.IsAnchored || ShapeData.IsFloating)
        {
            left = OriginX;
            top = OriginY;
        }
        else
        {
            left = -ShapeData.GetBounds().X;
            top = -ShapeData.GetBounds().Y;
        }

        float width = ShapeData.GetFrame().Width;
        float height = ShapeData.GetFrame().Height;
        RectangleF rectangleF = new RectangleF(left, top, width, height);
        // The current smoothing mode is saved so it can be restored after the anti-aliased
        // drawing.
        SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        LabelLayout3.CreatePathBrush(ShapeData.GetFill(), graphicsPath);
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());
        GraphicsPath[] paths = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int count = paths.Length;
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            // Paths are stroked only when the shape has a line.
            if (!ShapeData.GetLine().IsEmpty())
                Graphics.DrawPath(pen, paths[i]);
        }
        // The base content is drawn after the outlines, so it lies on top of them.
        base.DrawContent();
        Graphics.SetSmoothingMode(smoothingMode);
    }
}
