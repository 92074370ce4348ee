/// <summary>
/// Builds an L-shaped outline inside the given bounds. Two adjust values set the thickness of the
/// two arms, ShapeState.asva chooses which corner is cut away, and every point is shifted by geg
/// and geh. When both thicknesses are zero or below, only an open pair of edges is returned.
/// </summary>
internal class NotchedRectangleShape : ShapeBase2
{
    internal NotchedRectangleShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float notchHeight = 0f;
        float notchWidth = 0f;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[6];

        // Thicknesses are fractions of the shorter side in units of 1/100000, and both default to
        // half when there are no adjust values. Example: with bounds of 200 by 100, aksh[0] =
        // 25000 gives notchHeight = 100 * 25000 / 100000 = 25, and a missing aksh[1] falls back to
        // 50000, so notchWidth = 50.
        if (ShapeState.asvn == null || ShapeState.asvn.aksh.Count <= 0)
        {
            notchHeight = System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
            notchWidth = System.Math.Min(bounds.Width, bounds.Height) * 0.5f;
        }
        else
        {
            notchHeight = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(ShapeState.asvn.aksh[0]) / 100000f;
            notchWidth = System.Math.Min(bounds.Width, bounds.Height) * (ShapeState.asvn.aksh.Count > 1 ? System.Convert.ToSingle(ShapeState.asvn.aksh[1]) : 50000f) / 100000f;
        }

        // This runs only when both thicknesses are non-positive: the path is the left and bottom
        // edges, left open with no CloseFigure.
        if (notchHeight <= 0f && notchWidth <= 0f)
        {
            points[0] = new System.Drawing.PointF(geg, geh);
            points[1] = new System.Drawing.PointF(geg, bounds.Height + geh);
            points[2] = new System.Drawing.PointF(bounds.Width + geg, bounds.Height + geh);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            return path;
        }

        // Each case lists the six corners in order around the outline. Case 1 keeps a left arm
        // notchWidth wide and a bottom arm notchHeight tall, cutting away the top-right. Case 2
        // keeps the top and left arms and cuts the bottom-right. Case 3 keeps the top and right
        // arms and cuts the bottom-left. Case 4 keeps the right and bottom arms and cuts the
        // top-left. Any other asva leaves all six points at the origin.
        switch (ShapeState.asva)
        {
            case 1:
                points[0] = new System.Drawing.PointF(geg, geh);
                points[1] = new System.Drawing.PointF(notchWidth + geg, geh);
                points[2] = new System.Drawing.PointF(notchWidth + geg, bounds.Height - notchHeight + geh);
                points[3] = new System.Drawing.PointF(bounds.Width + geg, bounds.Height - notchHeight + geh);
                points[4] = new System.Drawing.PointF(bounds.Width + geg, bounds.Height + geh);
                points[5] = new System.Drawing.PointF(geg, bounds.Height + geh);
                break;
            case 2:
                points[0] = new System.Drawing.PointF(geg, geh);
                points[1] = new System.Drawing.PointF(bounds.Width + geg, geh);
                points[2] = new System.Drawing.PointF(bounds.Width + geg, notchHeight + geh);
                points[3] = new System.Drawing.PointF(notchWidth + geg, notchHeight + geh);
                points[4] = new System.Drawing.PointF(notchWidth + geg, bounds.Height + geh);
                points[5] = new System.Drawing.PointF(geg, bounds.Height + geh);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(geg, geh);
                points[1] = new System.Drawing.PointF(bounds.Width + geg, geh);
                points[2] = new System.Drawing.PointF(bounds.Width + geg, bounds.Height + geh);
                points[3] = new System.Drawing.PointF(bounds.Width - notchWidth + geg, bounds.Height + geh);
                points[4] = new System.Drawing.PointF(bounds.Width - notchWidth + geg, notchHeight + geh);
                points[5] = new System.Drawing.PointF(geg, notchHeight + geh);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(bounds.Width - notchWidth + geg, geh);
                points[1] = new System.Drawing.PointF(bounds.Width + geg, geh);
                points[2] = new System.Drawing.PointF(bounds.Width + geg, bounds.Height + geh);
                points[3] = new System.Drawing.PointF(geg, bounds.Height + geh);
                points[4] = new System.Drawing.PointF(geg, bounds.Height - notchHeight + geh);
                points[5] = new System.Drawing.PointF(bounds.Width - notchWidth + geg, bounds.Height - notchHeight + geh);
                break;
        }

        // No line from points[4] to points[5] is added. GraphicsPath joins each new line to the
        // end of the previous one in an open figure, so that edge still appears, and CloseFigure
        // then seals the outline.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[5], points[0]);
        path.CloseFigure();
        return path;
    }
}
