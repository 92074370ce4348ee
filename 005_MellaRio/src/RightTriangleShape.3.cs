/// <summary>
/// Builds a closed right-triangle path that spans the width and height of bounds but is anchored at
/// originX and originY instead of bounds.X and bounds.Y. element.Direction chooses the corner with
/// the right angle: 1 is bottom-left, 2 top-left, 3 top-right and 4 bottom-right.
/// </summary>
internal class RightTriangleShape : ShapeElement
{
    internal RightTriangleShape(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        var points = new System.Drawing.PointF[3];
        // Any other direction leaves all three points at (0, 0), which gives a degenerate path.
        switch (element.Direction)
        {
            case 1:
                points[0] = new System.Drawing.PointF(originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                points[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                break;
            case 2:
                points[0] = new System.Drawing.PointF(originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
                points[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
                points[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(bounds.Width + originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                points[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                break;
        }

        // The three edges are added in order, and CloseFigure ends them as one closed figure.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
