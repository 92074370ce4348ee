/// <summary>
/// Builds a 24-vertex star outline as a closed polygon that is scaled to fit a given rectangle.
/// </summary>
internal class StarShape : ShapeBase {
    internal StarShape(EmfMetafileContext context, float x, float y, ShapeStyle style) : base(context, x, y, style) {
    }
    /// <summary>
    /// Each vertex is x + fx*width, y + fy*height, where fx and fy are fixed fractions between 0
    /// and 1. For example, bounds (10, 20, 100, 50) put point 0 at (11.5, 25.25).
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // Point 4 touches the top edge, point 10 the right, point 16 the bottom and point 22 the
        // left, so the outline spans the full bounds.
        System.Drawing.PointF[] points = new System.Drawing.PointF[24];
        points[0] = new System.Drawing.PointF(x + 0.015f * width, y + 0.105f * height);
        points[1] = new System.Drawing.PointF(x + 0.3369f * width, y + 0.2916f * height);
        points[2] = new System.Drawing.PointF(x + 0.3841f * width, y + 0.105f * height);
        points[3] = new System.Drawing.PointF(x + 0.5f * width, y + 0.2682f * height);
        points[4] = new System.Drawing.PointF(x + 0.6717f * width, y + 0f * height);
        points[5] = new System.Drawing.PointF(x + 0.6545f * width, y + 0.2478f * height);
        points[6] = new System.Drawing.PointF(x + 0.8519f * width, y + 0.207f * height);
        points[7] = new System.Drawing.PointF(x + 0.7725f * width, y + 0.3382f * height);
        points[8] = new System.Drawing.PointF(x + 0.9742f * width, y + 0.3761f * height);
        points[9] = new System.Drawing.PointF(x + 0.8155f * width, y + 0.484f * height);
        points[10] = new System.Drawing.PointF(x + 1f * width, y + 0.6152f * height);
        points[11] = new System.Drawing.PointF(x + 0.779f * width, y + 0.6006f * height);
        points[12] = new System.Drawing.PointF(x + 0.8412f * width, y + 0.8367f * height);
        points[13] = new System.Drawing.PointF(x + 0.6502f * width, y + 0.6706f * height);
        points[14] = new System.Drawing.PointF(x + 0.6137f * width, y + 0.9155f * height);
        points[15] = new System.Drawing.PointF(x + 0.4871f * width, y + 0.691f * height);
        points[16] = new System.Drawing.PointF(x + 0.3927f * width, y + 1f * height);
        points[17] = new System.Drawing.PointF(x + 0.3562f * width, y + 0.7201f * height);
        points[18] = new System.Drawing.PointF(x + 0.221f * width, y + 0.8192f * height);
        points[19] = new System.Drawing.PointF(x + 0.2618f * width, y + 0.6443f * height);
        points[20] = new System.Drawing.PointF(x + 0.0064f * width, y + 0.6764f * height);
        points[21] = new System.Drawing.PointF(x + 0.1695f * width, y + 0.5481f * height);
        points[22] = new System.Drawing.PointF(x + 0f * width, y + 0.3994f * height);
        points[23] = new System.Drawing.PointF(x + 0.2124f * width, y + 0.3557f * height);
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // AddPolygon closes the figure, joining point 23 back to point 0.
        path.AddPolygon(points);
        return path;
    }
}
