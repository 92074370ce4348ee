/// <summary>
/// Builds a rectangle outline whose corners are cut by quarter-circle notches, each centred on a
/// corner point and curving into the shape. The notch radius is the first adjustment value, read as
/// hundred-thousandths of the shorter side, or 0.13 of the height when there are no values. A
/// radius of zero or less returns a plain rectangle at the bounds as passed. The notched outline
/// instead sits at originX and originY, and uses only the size from bounds.
/// </summary>
internal class RoundedCornerPathBuilder : ShapeElement
{
    internal RoundedCornerPathBuilder(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] corners = new System.Drawing.PointF[8];
        float radius = 0f;
        if (element.Adjustments == null || element.Adjustments.Values.Count <= 0)
        {
            radius = bounds.Height * 0.13f;
        }
        else
        {
            radius = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
        }

        if (radius <= 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        float diameter = radius * 2f;
        System.Drawing.SizeF cornerSize = new System.Drawing.SizeF(diameter, diameter);
        // Shifting bounds to one radius above and left of the origin centres the first corner box
        // on the origin corner; Right and Bottom then centre the later boxes on the other corners.
        // For example, radius 13 on a 200 by 100 size puts the boxes at offsets (-13, -13), (187,
        // -13), (187, 87) and (-13, 87).
        bounds.X = -radius + originX;
        bounds.Y = -radius + originY;
        System.Drawing.RectangleF cornerRect = new System.Drawing.RectangleF(bounds.Location, cornerSize);
        corners[0] = new System.Drawing.PointF(radius + originX, originY);
        corners[1] = new System.Drawing.PointF(bounds.Width - radius + originX, originY);
        corners[2] = new System.Drawing.PointF(bounds.Width + originX, radius + originY);
        corners[3] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height - radius + originY);
        corners[4] = new System.Drawing.PointF(bounds.Width - radius + originX, bounds.Height + originY);
        corners[5] = new System.Drawing.PointF(radius + originX, bounds.Height + originY);
        corners[6] = new System.Drawing.PointF(originX, bounds.Height - radius + originY);
        corners[7] = new System.Drawing.PointF(originX, radius + originY);
        path.AddLine(corners[6], corners[7]);
        // Each arc starts at the end of one side and sweeps -90 degrees to the start of the next
        // side, which bends the outline inward around the corner point.
        path.AddArc(cornerRect, 90f, -90f);
        path.AddLine(corners[0], corners[1]);
        cornerRect.X = bounds.Right;
        path.AddArc(cornerRect, 180f, -90f);
        path.AddLine(corners[2], corners[3]);
        cornerRect.Y = bounds.Bottom;
        path.AddArc(cornerRect, 270f, -90f);
        path.AddLine(corners[4], corners[5]);
        cornerRect.X = bounds.Left;
        path.AddArc(cornerRect, 360f, -90f);
        // The left side is added again, ending at corners[7], where the outline began.
        path.AddLine(corners[6], corners[7]);
        return path;
    }
}
