/// <summary>
/// Builds a rectangle outline whose corners may be rounded, reading its settings from shared static
/// state rather than from its own fields. CreatePath takes up to two radii from ActiveGeometry's
/// adjust values, each scaled to the shorter side of the bounds, and uses
/// GuideStateCodes.CornerMode to decide which diagonal pair of corners gets which radius. When only
/// one radius is set, one of the two corner-pair helpers draws that pair rounded and leaves the
/// other two corners square. When both are set, AddFourArcs rounds all four corners. The helpers
/// take the arc rectangle by value and move their own copy from corner to corner.
/// </summary>
internal class RoundedCornerShape : ShapeBase2
{
    internal RoundedCornerShape(ShapeContext context, float firstValue, float secondValue, ShapeOptions options) : base(context, firstValue, secondValue, options)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float firstRadius = 0f;
        float secondRadius = 0f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[6];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

        // Adjust values are read as parts of 100000 of the shorter side. For example, bounds of
        // 200 by 100 with a first value of 16667 give a radius of 100 × 16667 / 100000 ≈ 16.67.
        if (GuideStateCodes.ActiveGeometry != null && GuideStateCodes.ActiveGeometry.AdjustValues.Count > 0)
        {
            firstRadius = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(GuideStateCodes.ActiveGeometry.AdjustValues[0]) / 100000f;
            secondRadius = GuideStateCodes.ActiveGeometry.AdjustValues.Count > 1 ? System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(GuideStateCodes.ActiveGeometry.AdjustValues[1]) / 100000f : 0f;
        }
        else
        {
            // With no adjust values, the default radius is 16% of the shorter side, and no second
            // radius is used.
            firstRadius = System.Math.Min(bounds.Width, bounds.Height) * 0.16f;
            secondRadius = 0f;
        }

        // With no positive first radius and no second radius, the outline is a plain rectangle,
        // and the corner logic is skipped.
        if (firstRadius <= 0f && secondRadius == 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        // Each arc's bounding square is twice the radius wide and starts at the top-left corner.
        // The helpers move it to the other corners.
        System.Drawing.RectangleF firstArc = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(firstRadius * 2f, firstRadius * 2f));
        System.Drawing.RectangleF secondArc = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(secondRadius * 2f, secondRadius * 2f));

        if (firstRadius == 0f)
        {
            if (secondRadius != 0f)
            {
                // CornerMode 1 or 3 puts the second radius on the top-right and bottom-left
                // corners. Mode 2 or 4 puts it on the top-left and bottom-right corners instead.
                // Any other mode adds nothing before the figure is closed.
                switch (GuideStateCodes.CornerMode)
                {
                    case 1:
                    case 3:
                        AddTopRightAndBottomLeftArcs(path, points, secondArc, secondRadius, bounds);
                        break;
                    case 2:
                    case 4:
                        AddTopLeftAndBottomRightArcs(path, points, secondArc, secondRadius, bounds);
                        break;
                }
            }
        }
        else if (secondRadius == 0f)
        {
            switch (GuideStateCodes.CornerMode)
            {
                case 1:
                case 3:
                    // In modes 1 and 3 the first radius rounds the top-left and bottom-right
                    // corners. Modes 2 and 4 move it to the other diagonal.
                    AddTopLeftAndBottomRightArcs(path, points, firstArc, firstRadius, bounds);
                    break;
                case 2:
                case 4:
                    AddTopRightAndBottomLeftArcs(path, points, firstArc, firstRadius, bounds);
                    break;
            }
        }
        else
        {
            switch (GuideStateCodes.CornerMode)
            {
                case 1:
                case 3:
                    // Swapping the argument pairs changes which radius lands on the top-left and
                    // bottom-right diagonal.
                    AddFourArcs(path, firstArc, firstRadius, secondArc, secondRadius, bounds);
                    break;
                case 2:
                case 4:
                    AddFourArcs(path, secondArc, secondRadius, firstArc, firstRadius, bounds);
                    break;
            }
        }

        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Traces clockwise from the top-left arc, through the square top-right corner, to the
    /// bottom-right arc, then through the square bottom-left corner. The caller supplies a
    /// six-point scratch array, and this method overwrites it.
    /// </summary>
    private static void AddTopLeftAndBottomRightArcs(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.PointF[] points, System.Drawing.RectangleF arc, float radius, System.Drawing.RectangleF bounds)
    {
        points[0] = new System.Drawing.PointF(radius + bounds.X, bounds.Y);
        points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
        points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - radius);
        points[3] = new System.Drawing.PointF(bounds.Right - radius, bounds.Bottom);
        points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
        points[5] = new System.Drawing.PointF(bounds.X, radius + bounds.Y);
        path.AddArc(arc, 180f, 90f);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        // The arc square moves so that its bottom-right corner meets the bounds. That is where the
        // 0° to 90° sweep draws the bottom-right rounding.
        arc.X = bounds.Right - radius * 2f;
        arc.Y = bounds.Bottom - radius * 2f;
        path.AddArc(arc, 0f, 90f);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
    }

    private static void AddTopRightAndBottomLeftArcs(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.PointF[] points, System.Drawing.RectangleF arc, float radius, System.Drawing.RectangleF bounds)
    {
        // Starts at the square top-left corner, so the figure opens with a straight top edge that
        // ends where the top-right arc begins.
        points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
        points[1] = new System.Drawing.PointF(bounds.Right - radius, bounds.Y);
        points[2] = new System.Drawing.PointF(bounds.Right, radius + bounds.Y);
        points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
        points[4] = new System.Drawing.PointF(radius + bounds.X, bounds.Bottom);
        points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - radius);
        path.AddLine(points[0], points[1]);
        // Only X moves here, because the arc square already starts at the top edge, from its
        // construction at the bounds' location.
        arc.X = bounds.Right - radius * 2f;
        path.AddArc(arc, 270f, 90f);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        arc.X = bounds.Left;
        arc.Y = bounds.Bottom - radius * 2f;
        path.AddArc(arc, 90f, 90f);
        path.AddLine(points[5], points[0]);
    }

    private static void AddFourArcs(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.RectangleF diagonalArc, float diagonalRadius, System.Drawing.RectangleF otherArc, float otherRadius, System.Drawing.RectangleF bounds)
    {
        // No lines are added between the arcs. GraphicsPath joins each new arc to the end of the
        // previous segment in the open figure, and CloseFigure in the caller joins the last arc
        // back to the first.
        path.AddArc(diagonalArc, 180f, 90f);
        otherArc.X = bounds.Right - otherRadius * 2f;
        path.AddArc(otherArc, 270f, 90f);
        diagonalArc.X = bounds.Right - diagonalRadius * 2f;
        diagonalArc.Y = bounds.Bottom - diagonalRadius * 2f;
        path.AddArc(diagonalArc, 0f, 90f);
        otherArc.X = bounds.Left;
        otherArc.Y = bounds.Bottom - otherRadius * 2f;
        path.AddArc(otherArc, 90f, 90f);
    }
}
