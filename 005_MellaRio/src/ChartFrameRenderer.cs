/*
 * Draws a shape whose outline comes from a small path description. Render builds a ShapeGeometry
 * from one series of drawing commands and two value ranges, lays it out in the shape's frame
 * rectangle, and strokes each resulting path with the shape's line before the base class draws the
 * content. Anti-aliasing is switched on while drawing, and the previous smoothing mode is put back
 * at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartFrameRenderer : ShapePainter2
{
    internal ChartFrameRenderer(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
    }

    internal override void Render()
    {
        Snapshot[] snapshots = new Snapshot[0];
        SegmentRecord[] segments = new SegmentRecord[0];
        ChartSeriesData[] series = new ChartSeriesData[1];
        // Three commands, one MoveTo and two LineTo, go with six values, twice the command count.
        CommentVisibility[] commands = new CommentVisibility[3];
        commands[0] = CommentVisibility.MoveTo;
        commands[1] = CommentVisibility.LineTo;
        commands[2] = CommentVisibility.LineTo;
        series[0] = new ChartSeriesData(commands, new long[]
        {
            -27273042329608L,
            -27273042329609L,
            -27273042329610L,
            -27273042329609L,
            -27273042329610L,
            -27273042329611L
        }, 0L, 0L, FillMode4.Normal, true, true);
        ShapeGeometry geometry = new ShapeGeometry(snapshots, segments, null, null, series, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
        // The geometry is put in normal mode before BuildPaths is asked for paths below.
        geometry.State(RenderMode.Normal);

        float left = 0f;
        float top = 0f;
        // Anchored or floating shapes are placed at the painter's origin; otherwise the frame is
        // moved by the negative of the bounds position, so bounds at (10, 20) give a frame
        // starting at (-10, -20).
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
        SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        LabelLayout3.CreatePathBrush(ShapeData.GetFill(), graphicsPath);
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());
        // The frame's position and size are handed to the geometry, which maps its description
        // onto this rectangle.
        GraphicsPath[] paths = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int count = paths.Length;
        // With no paths, nothing further is drawn.
        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            // Paths are stroked only when the shape has a line.
            if (!ShapeData.GetLine().IsEmpty())
                Graphics.DrawPath(pen, paths[i]);
        }
        base.DrawContent();
        Graphics.SetSmoothingMode(smoothingMode);
    }
}
