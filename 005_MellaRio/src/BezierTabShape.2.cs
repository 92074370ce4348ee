/*
 * Builds the outline of a four-sided tab in which one edge is an S-shaped cubic Bezier and the
 * other three are straight lines along the sides of bounds. The shared ChartContext.aqeh value
 * picks whether the curve is on the top or the bottom edge, and which way it rises. The figure is
 * closed, and the caller gets a new GraphicsPath on every call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BezierTabShape : ShapeBase
{
    internal BezierTabShape(RenderContext renderContext, float x, float y, ShapeStyle style)
        : base(renderContext, x, y, style)
    {
    }

    /// <summary>
    /// When aqeh is none of 1 to 4, no segment is added, so the returned path is empty and
    /// CloseFigure runs on nothing.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // Corners run clockwise from the top-left. The curved edge joins points[0] and points[1]
        // in cases 2 and 3, and points[2] and points[3] in cases 1 and 4.
        PointF[] points = new PointF[4];
        PointF innerControl;
        PointF outerControl;
        switch (ChartContext.aqeh)
        {
            // With bounds (0, 0, 100, 50), points[0] is (0, 10) and points[1] is (100, 3.5), so
            // the top edge starts lower on the left. The controls are (50, -6.5) and (50, 10).
            case 3:
                {
                    points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
                    outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
                    innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
                    // Control order shapes the wave: the inner control sits at the left end's
                    // height and the outer one lies above bounds.Y, so the curve bends toward the
                    // higher right end.
                    graphicsPath.AddBezier(points[0], innerControl, outerControl, points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddLine(points[2], points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
            // Mirror of case 3: the left end is the higher one (0.07 of the height), so the outer
            // control is passed first.
            case 2:
                {
                    points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
                    outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
                    innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
                    graphicsPath.AddBezier(points[0], outerControl, innerControl, points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddLine(points[2], points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
            // Curved bottom edge, drawn from right to left: the right corner sits at 0.93 of the
            // height and the left corner at 0.8, and the outer control hangs 0.13 of the height
            // below bounds.
            case 4:
                {
                    points[0] = new PointF(bounds.X, bounds.Y);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
                    outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
                    innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddBezier(points[2], outerControl, innerControl, points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
            // Mirror of case 4: the left bottom corner is the lower one (0.93), so the inner
            // control comes first in the Bezier.
            case 1:
                {
                    points[0] = new PointF(bounds.X, bounds.Y);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + 0.93f * bounds.Height);
                    outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
                    innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddBezier(points[2], innerControl, outerControl, points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
        }

        // Joins the last point back to the first, so fills and outlines treat the tab as one
        // closed shape.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
