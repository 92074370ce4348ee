/*
 * Draws a freeform shape whose outline comes as groups of path segments, each group becoming one
 * GraphicsPath. CreatePaths walks every group's rows, scales their points from the group's own
 * coordinate extent into the target bounds, and issues move, line, curve and close commands.
 * Render then fills and strokes each path in group order and draws the shape's content afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class FreeformShape : ShapeRenderer6
{
    internal FreeformShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
        : base(context, offsetX, offsetY, style)
    {
    }
    /// <summary>
    /// Returns null when the shape has no path data, otherwise one path per child; an empty child
    /// list gives an empty array, which Render treats as nothing to draw.
    /// </summary>
    private GraphicsPath[] CreatePaths(RectangleF bounds)
    {
        // Each group gets its own path object, created at the start of the loop below.
        GraphicsPath path = new GraphicsPath();
        if (Shape.PathData() == null)
        {
            return null;
        }
        PathGroup pathGroup = Shape.PathData();
        int pathCount = pathGroup.Children().Count;
        GraphicsPath[] paths = new GraphicsPath[pathCount];
        int scaleWidth = 0;
        int scaleHeight = 0;
        // The pen position lives outside the group loop, so a group that does not begin with
        // MoveTo continues from where the previous group ended, or from (0, 0) for the first
        // group.
        int endX = 0;
        int endY = 0;
        int control1X = 0;
        int control1Y = 0;
        int control2X = 0;
        int control2Y = 0;
        int currentX = 0;
        int currentY = 0;
        int left = (int)bounds.X;
        int top = (int)bounds.Y;
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;
        int index = 0;
        while (index < pathCount)
        {
            path = new GraphicsPath();
            // These two offsets are the group's coordinate extent that every point is divided by;
            // a zero value throws DivideByZeroException once a segment is scaled.
            scaleWidth = (int)((CacheState)pathGroup.Children()[index]).EndOffset();
            scaleHeight = (int)((CacheState)pathGroup.Children()[index]).StartOffset();
            foreach (PathSegment2 segment in ((CacheState)pathGroup.Children()[index]).Rows())
            {
                // Unused slots stay at (0, 0), so a row whose point count is not 1, 2 or 4 scales
                // zero points; each element is unboxed as Point, so any other element type throws
                // InvalidCastException.
                Point[] points = new Point[4];
                switch (segment.Points().Count)
                {
                case 2:
                    points[0] = (Point)(segment.Points()[0]);
                    points[1] = (Point)(segment.Points()[1]);
                    break;
                case 1:
                    points[0] = (Point)(segment.Points()[0]);
                    break;
                case 4:
                    points[0] = (Point)(segment.Points()[0]);
                    points[1] = (Point)(segment.Points()[1]);
                    points[2] = (Point)(segment.Points()[2]);
                    points[3] = (Point)(segment.Points()[3]);
                    break;
                default:
                    break;
                }
                // LineTo takes points[1] as its end, so it expects a two-point row; CurveTo reads
                // points 1 to 3 and MoveTo only point 0.
                switch (segment.Command())
                {
                case PathCommand3.LineTo:
                    // Multiplying before dividing keeps integer precision: x = 500, width = 200,
                    // scaleWidth = 1000, left = 10 gives 500 * 200 / 1000 + 10 = 110, truncated
                    // toward zero.
                    endX = points[1].X * width / scaleWidth + left;
                    endY = points[1].Y * height / scaleHeight + top;
                    path.AddLine(currentX, currentY, endX, endY);
                    currentX = endX;
                    currentY = endY;
                    break;
                case PathCommand3.CurveTo:
                    control1X = points[1].X * width / scaleWidth + left;
                    control1Y = points[1].Y * height / scaleHeight + top;
                    control2X = points[2].X * width / scaleWidth + left;
                    control2Y = points[2].Y * height / scaleHeight + top;
                    endX = points[3].X * width / scaleWidth + left;
                    endY = points[3].Y * height / scaleHeight + top;
                    path.AddBezier(currentX, currentY, control1X, control1Y, control2X, control2Y, endX, endY);
                    currentX = endX;
                    currentY = endY;
                    break;
                case PathCommand3.MoveTo:
                    path.StartFigure();
                    currentX = points[0].X * width / scaleWidth + left;
                    currentY = points[0].Y * height / scaleHeight + top;
                    break;
                case PathCommand3.Close:
                    path.CloseFigure();
                    break;
                }
            }
            paths[index++] = path;
        }
        return paths;
    }
    internal override void Render()
    {
        float left = Shape.Bounds().X;
        float top = Shape.Bounds().Y;
        float width = Shape.Bounds().Width;
        float height = Shape.Bounds().Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        SmoothingMode previousMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        Pen pen = BrushFactory2.CreatePen(Shape.Line());
        GraphicsPath[] paths = CreatePaths(bounds);
        int count = 0;
        Brush brush = null;
        if (paths == null)
        {
            return;
        }
        count = paths.Length;
        if (count == 0)
        {
            return;
        }
        // Each path is filled before it is stroked, so the outline is painted over its own fill;
        // one pen serves all paths, while a brush is made per path from that path.
        for (int index = 0; index < count; index++)
        {
            if (!Shape.Fill().IsNone())
            {
                brush = BrushFactory2.CreateBrush(Shape.Fill(), paths[index]);
                Canvas.FillPath(brush, paths[index]);
            }
            if (!Shape.Line().IsNone())
            {
                Canvas.DrawPath(pen, paths[index]);
            }
        }
        // The previous smoothing mode is put back only after the content is rendered, so that
        // content is also drawn antialiased.
        base.RenderContent();
        Canvas.SetSmoothingMode(previousMode);
    }
}
