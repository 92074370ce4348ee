/// <summary>
/// Builds a five-point arrow outline inside the given bounds. The outline is a rectangular body
/// plus a triangular head that spans the full height, pointing right or left depending on
/// ShapeHost.aurq. The head length comes from the first entry of ShapeHost.ausc.agss when there is
/// one, and otherwise from a fixed fraction of the width.
/// </summary>
internal class ArrowShape3 : ShapeBase {
    internal ArrowShape3(RenderContext context, float left, float top, ShapeStyle style)
        : base(context, left, top, style) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float headLength;
        // With no entries the body takes 0.73583335 of the width, so a width of 100 gives a head
        // length of about 26.42.
        if (ShapeHost.ausc.agss.Count <= 0)
        {
            headLength = width - width * 0.73583335f;
        }
        else
        {
            // The entry is divided by 21600 and the result taken from one, so 16200 on a width of
            // 216 gives a head of 54 and a body ending at x + 162.
            headLength = width - width * (System.Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
        }

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[5];
        // Values 1 and 2 put the tip at the middle of the right edge, and 3 and 4 mirror it to the
        // left edge; any other value returns the path with no figure.
        switch (ShapeHost.aurq)
        {
        case 1:
        case 2:
            points[0] = new System.Drawing.PointF(x, y);
            points[1] = new System.Drawing.PointF(x + width - headLength, y);
            points[2] = new System.Drawing.PointF(x + width, y + height / 2f);
            points[3] = new System.Drawing.PointF(x + width - headLength, y + height);
            points[4] = new System.Drawing.PointF(x, y + height);
            path.AddPolygon(points);
            break;
        case 3:
        case 4:
            points[0] = new System.Drawing.PointF(x + width, y);
            points[1] = new System.Drawing.PointF(x + headLength, y);
            points[2] = new System.Drawing.PointF(x, y + height / 2f);
            points[3] = new System.Drawing.PointF(x + headLength, y + height);
            points[4] = new System.Drawing.PointF(x + width, y + height);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            path.AddLine(points[3], points[4]);
            path.AddLine(points[4], points[0]);
            break;
        }
        return path;
    }
}
