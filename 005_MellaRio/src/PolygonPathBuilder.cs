/// <summary>
/// Builds a seven-point closed arrow outline inside the given bounds, with a centred shaft and a
/// head pointing down for directions 1 and 4 or up for directions 2 and 3. BuildPath reads shaft
/// width and body length from the first two hyperlink values scaled by adjustScale, or uses
/// defaults. Two degenerate inputs return an open line figure or a triangle instead. The head
/// length works out to a fraction of the shorter side, because the aspect factor divides the
/// adjustment when the bounds are taller than wide.
/// </summary>
internal class PolygonPathBuilder : ShapeBase
{
    internal PolygonPathBuilder(IGraphicsCanvas canvas, float originX, float originY, DrawingShape shape) : base(canvas, originX, originY, shape)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath BuildPath(System.Drawing.RectangleF bounds)
    {
        // These starting values are replaced on every branch below before any point is computed.
        float shaftWidth = 1f;
        float bodyLength = 1f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        if (shape.hyperlink != null)
        {
            // Two or more values are needed; with fewer, both defaults apply.
            if (shape.hyperlink.values.Count > 1)
            {
                // Shaft width is the first value over adjustScale, times the width.
                shaftWidth = bounds.Width * System.Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
                float aspect;
                // Aspect is Height / Width only for tall bounds, so the head length Height -
                // bodyLength equals value * min(Width, Height) / adjustScale. For 40 by 80 bounds
                // aspect is 2, bodyLength = 80 * (1 - value / (2 * adjustScale)), and the head is
                // value * 40 / adjustScale long.
                if (bounds.Height > bounds.Width)
                {
                    aspect = bounds.Height / bounds.Width;
                }
                else
                {
                    aspect = 1f;
                }
                bodyLength = bounds.Height * (1f - System.Convert.ToSingle(shape.hyperlink.values[1]) / (adjustScale * aspect));
            }
            else
            {
                // The default shaft is half the width, and the head uses 50000 in the same formula
                // as above.
                shaftWidth = bounds.Width * 0.5f;
                float aspect;
                if (bounds.Height > bounds.Width)
                {
                    aspect = bounds.Height / bounds.Width;
                }
                else
                {
                    aspect = 1f;
                }
                bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect));
            }
        }
        else
        {
            shaftWidth = bounds.Width * 0.5f;
            float aspect;
            if (bounds.Height > bounds.Width)
            {
                aspect = bounds.Height / bounds.Width;
            }
            else
            {
                aspect = 1f;
            }
            bodyLength = bounds.Height * (1f - 50000f / (adjustScale * aspect));
        }
        // A zero or negative shaft with bodyLength equal to the full height (a head value of
        // exactly 0) gives an open figure. It has a line across the top split at the middle and a
        // line from the top middle straight down to the bottom, with no CloseFigure.
        if (shaftWidth <= 0f && bodyLength == bounds.Height)
        {
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
            points[3] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[1], points[3]);
            return path;
        }
        // A zero or negative shaft with no body left (a head value of at least adjustScale *
        // aspect) gives a triangle with its apex at the top middle and its base along the bottom.
        if (shaftWidth <= 0f && bodyLength <= 0f)
        {
            points[0] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }
        // Directions 1 and 4 give the same downward arrow: the shaft runs from the top to
        // bodyLength and the tip sits at the bottom middle. Directions 2 and 3 give the same
        // upward arrow, with the body measured from the bottom. Any other direction leaves all
        // seven points at (0, 0).
        switch (shape.direction)
        {
            case 1:
                points[0] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bodyLength + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bodyLength + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.X, bodyLength + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bodyLength + bounds.Y);
                break;
            case 2:
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Height - bodyLength + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height - bodyLength + bounds.Y);
                points[3] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height - bodyLength + bounds.Y);
                points[4] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height + bounds.Y);
                points[5] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height - bodyLength + bounds.Y);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Height - bodyLength + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height - bodyLength + bounds.Y);
                points[3] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height - bodyLength + bounds.Y);
                points[4] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height + bounds.Y);
                points[5] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height - bodyLength + bounds.Y);
                break;
            case 4:
                points[0] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bodyLength + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, bodyLength + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.X, bodyLength + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bodyLength + bounds.Y);
                break;
        }

        // The seven edges are added in point order and the figure is closed, so points 0 to 6 must
        // run around the outline in sequence.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }
}
