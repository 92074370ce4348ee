/// <summary>
/// Returns the outline of a ten-sided polygon inscribed in the bounds, for the base painter to use
/// as the shape path. Its size comes from the bounds width and height, and its position from
/// OriginX and OriginY.
/// </summary>
internal class StarShape2 : ShapePainter2
{
    internal StarShape2(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
         { }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path
            = new System.Drawing.Drawing2D.GraphicsPath();

        float left = this.OriginX;
        float top = this.OriginY;
        float width = bounds.Width;
        float height = bounds.Height;
        System.Drawing.PointF[] points
            = new System.Drawing.PointF[10];

        // Vertices are fixed fractions of width and height, mirrored about both centre lines and
        // going clockwise from the top edge. For example, a 100 by 50 box at the origin gives
        // (34,0), (66,0), (90,9.5), (100,25) and so on, touching each side of the box.
        points[0] = new System.Drawing.PointF(left + 0.34f*width, top);
        points[1] = new System.Drawing.PointF(left + 0.66f*width, top);
        points[2] = new System.Drawing.PointF(left + 0.90f*width, top + 0.19f*height);
        points[3] = new System.Drawing.PointF(left + 1.0f*width, top + 0.50f*height);
        points[4] = new System.Drawing.PointF(left + 0.90f*width, top + 0.81f*height);
        points[5] = new System.Drawing.PointF(left + 0.66f*width, top + 1.0f*height);
        points[6] = new System.Drawing.PointF(left + 0.34f*width, top + 1.0f*height);
        points[7] = new System.Drawing.PointF(left + 0.10f*width, top + 0.81f*height);
        points[8] = new System.Drawing.PointF(left + 0.00f*width, top + 0.50f*height);
        points[9] = new System.Drawing.PointF(left + 0.10f*width, top + 0.19f*height);

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        // This closing segment back to the first vertex completes the ring of ten edges.
        path.AddLine(points[9], points[0]);

        path.CloseFigure();

        return path;
    }
}
