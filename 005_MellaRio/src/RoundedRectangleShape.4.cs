/// <summary>
/// Builds the outline of a rectangle with rounded corners. The radius comes from the first geometry
/// adjustment scaled against 21600, or 20% of the shorter side when no adjustment exists. A radius
/// of zero or less gives a plain rectangle.
/// </summary>
internal class RoundedRectangleShape : PathShapeBase {
    internal RoundedRectangleShape(ImageConverter converter, float left, float top, RoundedShapeStyle style) : base(converter, left, top, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        float radius;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        if (Style.Geometry.Adjustments.Count > 0) {
            // Bounds of 100 by 50 with adjustment 5400 give a radius of 50 × 5400 / 21600 = 12.5.
            radius = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(((AdjustmentValue)Style.Geometry.Adjustments[0]).GetValue()) / 21600f;
        } else {
            radius = System.Math.Min(bounds.Width, bounds.Height) * 0.2f;
        }
        if (radius <= 0f) {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        float diameter = radius * 2f;
        System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
        System.Drawing.RectangleF arc = new System.Drawing.RectangleF(bounds.Location, size);
        // One diameter-sized square is moved clockwise from top-left through top-right and
        // bottom-right to bottom-left; the path joins the quarter arcs with straight sides.
        path.AddArc(arc, 180f, 90f);
        arc.X = bounds.Right - diameter;
        path.AddArc(arc, 270f, 90f);
        arc.Y = bounds.Bottom - diameter;
        path.AddArc(arc, 0f, 90f);
        arc.X = bounds.Left;
        path.AddArc(arc, 90f, 90f);
        path.CloseFigure();
        return path;
    }
}
