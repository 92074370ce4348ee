/// <summary>
/// Shape whose outline is a triangle inside the given bounds, made of the two top corners and the
/// midpoint of the bottom edge. For bounds (0, 0, 10, 6) the points are (0, 0), (10, 0) and (5, 6).
/// In GDI+ coordinates y grows downward, so the apex points down.
/// </summary>
internal class TriangleShape2 : ShapeBase2 {
    internal TriangleShape2(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        points[0] = new System.Drawing.PointF(x, y);
        points[1] = new System.Drawing.PointF(x + width, y);
        points[2] = new System.Drawing.PointF(x + (width / 2), y + height);
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        gp.AddPolygon(points);
        return gp;
    }
}
