/// <summary>
/// Builds a closed rounded-rectangle outline for the base renderer, with a corner radius of 20% of
/// the shorter side, so a 100 by 50 rectangle gets a radius of 10 and 20-wide corner arcs.
/// </summary>
internal class RoundedRectangleShape : ShapeRenderer6
{
    internal RoundedRectangleShape(RenderContext2 context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {

    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rect)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float radius = System.Math.Min(rect.Width, rect.Height) * 0.2f;

        // A zero or negative width or height gives no positive radius, so a plain rectangle is
        // returned instead of arcs.
        if (radius <= 0)
        {
            graphicsPath.AddRectangle(rect);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        float diameter = radius * 2;
        System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
        System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(rect.Location, size);

        // The four 90-degree arcs run clockwise from top-left through top-right and bottom-right
        // to bottom-left; GraphicsPath joins consecutive arcs in one figure with straight edges.
        graphicsPath.AddArc(arcRect, 180, 90);

        // One arc box is reused, moved right, then down, then back left, so each corner sits flush
        // against the rectangle's sides.
        arcRect.X = rect.Right - diameter;
        graphicsPath.AddArc(arcRect, 270, 90);
        arcRect.Y = rect.Bottom - diameter;
        graphicsPath.AddArc(arcRect, 0, 90);

        arcRect.X = rect.Left;
        graphicsPath.AddArc(arcRect, 90, 90);
        graphicsPath.CloseFigure();

        return graphicsPath;
    }
}
