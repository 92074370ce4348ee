/// <summary>
/// Builds an eleven-point polygon made of a rectangular box joined to a centred shaft that ends in
/// an arrowhead, placed at the painter's origin and sized from the shape's frame. Four hyperlink
/// values, or defaults, set shaft width, head half-width and head length as fractions of the
/// shorter side, and box height as a fraction of the height. Directions 1 and 4 put the box at the
/// top and the tip at the bottom; 2 and 3 reverse this.
/// </summary>
internal class VerticalArrowPathBuilder : ShapeBase
{
    internal VerticalArrowPathBuilder(IGraphicsCanvas canvas, float originX, float originY, DrawingShape shape) : base(canvas, originX, originY, shape)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF bounds)
    {
        float left = originX;
        float top = originY;
        float width = shape.Frame().Width;
        float height = shape.Frame().Height;
        float shaftWidth = 0f;
        float headHalfWidth = 0f;
        float headLength = 0f;
        float boxHeight = 0f;
        float headInset = 0f;
        float shaftInset = 0f;
        float boxEdge = 0f;
        float headStart = 0f;
        // minSide keeps shaft and head in proportion on wide or tall frames, while boxHeight
        // follows the height alone.
        float minSide = System.Math.Min(width, height);
        if (shape.hyperlink != null)
        {
            // All four values are needed; with three or fewer, every default applies.
            if (shape.hyperlink.values.Count > 3)
            {
                shaftWidth = minSide * (System.Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale);
                headHalfWidth = minSide * System.Convert.ToSingle(shape.hyperlink.values[1]) / adjustScale;
                headLength = minSide * System.Convert.ToSingle(shape.hyperlink.values[2]) / adjustScale;
                boxHeight = height * System.Convert.ToSingle(shape.hyperlink.values[3]) / adjustScale;
            }
            else
            {
                shaftWidth = minSide * 0.25f;
                headHalfWidth = minSide * 0.25f;
                headLength = minSide * 0.25f;
                boxHeight = height * 0.66019f;
            }
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headHalfWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            boxHeight = height * 0.66019f;
        }
        // For example, a 100 by 200 frame with defaults gives minSide 100, shaft 25, headHalfWidth
        // 25, head 25 and box about 132. Then headStart is 175, headInset 25 and shaftInset 37.5,
        // so the head spans 25 to 75 and the shaft 37.5 to 62.5.
        boxEdge = boxHeight;
        headStart = height - headLength;
        headInset = width / 2f - headHalfWidth;
        shaftInset = width / 2f - shaftWidth / 2f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[11];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // Any direction other than 1 to 4 leaves all eleven points at (0, 0).
        switch (shape.direction)
        {
            case 2:
            case 3:
                points[0] = new System.Drawing.PointF(left, top + height - boxEdge);
                points[1] = new System.Drawing.PointF(left + shaftInset, top + height - boxEdge);
                points[2] = new System.Drawing.PointF(left + shaftInset, top + headLength);
                points[3] = new System.Drawing.PointF(left + headInset, top + headLength);
                points[4] = new System.Drawing.PointF(left + width / 2f, top);
                points[5] = new System.Drawing.PointF(left + width - headInset, top + headLength);
                points[6] = new System.Drawing.PointF(left + width - shaftInset, top + headLength);
                points[7] = new System.Drawing.PointF(left + width - shaftInset, top + height - boxEdge);
                points[8] = new System.Drawing.PointF(left + width, top + height - boxEdge);
                points[9] = new System.Drawing.PointF(left + width, top + height);
                points[10] = new System.Drawing.PointF(left, top + height);
                break;
            case 1:
            case 4:
                points[0] = new System.Drawing.PointF(left, top);
                points[1] = new System.Drawing.PointF(left, top + boxEdge);
                points[2] = new System.Drawing.PointF(left + shaftInset, top + boxEdge);
                points[3] = new System.Drawing.PointF(left + shaftInset, top + headStart);
                points[4] = new System.Drawing.PointF(left + headInset, top + headStart);
                points[5] = new System.Drawing.PointF(left + width / 2f, top + height);
                points[6] = new System.Drawing.PointF(left + width - headInset, top + headStart);
                points[7] = new System.Drawing.PointF(left + width - shaftInset, top + headStart);
                points[8] = new System.Drawing.PointF(left + width - shaftInset, top + boxEdge);
                points[9] = new System.Drawing.PointF(left + width, top + boxEdge);
                points[10] = new System.Drawing.PointF(left + width, top);
                break;
        }

        // AddPolygon closes the figure itself, so no CloseFigure call is needed.
        path.AddPolygon(points);

        return path;
    }
}
