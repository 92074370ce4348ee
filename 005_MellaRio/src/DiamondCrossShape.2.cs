/// <summary>
/// Outlines a diamond whose four corners are the midpoints of the bounding rectangle's edges, added
/// as one closed polygon, then adds a horizontal line from the left corner to the right corner
/// through the centre. No adjustment values are read, so only the rectangle decides the shape.
/// </summary>
internal class DiamondCrossShape : ShapeBase2
{
    internal DiamondCrossShape(RenderContext2 context, float width, float height, ShapeTransform shapeTransform)
    : base(context, width, height, shapeTransform)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF rect)
    {
        float left = rect.X;
        float top = rect.Y;
        float width = rect.Width;
        float height = rect.Height;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[] {
            new System.Drawing.PointF(left + width / 2, top),
            new System.Drawing.PointF(left + width, top + height / 2),
            new System.Drawing.PointF(left + width / 2, top + height),
            new System.Drawing.PointF(left, top + height / 2)
        };
        graphicsPath.AddPolygon(points);
        graphicsPath.AddLine(left, top + height / 2, left + width, top + height / 2);
        return graphicsPath;
    }
}
