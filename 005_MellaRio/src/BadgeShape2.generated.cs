/// <summary>
/// Builds a closed seven-sided badge outline whose corners are fixed fractions of the given width
/// and height, measured from the painter's origin. Orientations 1 and 4 put the apex at the top
/// centre, and orientations 2 and 3 mirror it top to bottom. Only Width and Height are read from
/// bounds; its X and Y are ignored.
/// </summary>
internal class BadgeShape2 : ShapePainter2
{
    internal BadgeShape2(RenderContext2 context, float x, float y, ShapeStyle5 info)
        : base(context, x, y, info)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        // The position comes from OriginX and OriginY, not from bounds.X and bounds.Y, so moving
        // bounds alone does not move the outline.
        var left = OriginX;
        var top = OriginY;
        var width = bounds.Width;
        var height = bounds.Height;
        var points = new System.Drawing.PointF[7];
        // Orientation values other than 1 to 4 match no case, so all seven points stay at (0,0)
        // and the path collapses to a single point.
        switch (this.Info.Orientation)
        {
            case 1:
            case 4:
                // With origin (0,0), width 100 and height 50, this case gives (50,0), (90,10),
                // (100,32), (72,50), (28,50), (0,32), (10,10): the apex is at the top centre and
                // the bottom edge is flat.
                points[0] = new System.Drawing.PointF(left + 0.5f * width, top);
                points[1] = new System.Drawing.PointF(left + 0.9f * width, top + 0.2f * height);
                points[2] = new System.Drawing.PointF(left + width, top + 0.64f * height);
                points[3] = new System.Drawing.PointF(left + 0.72f * width, top + height);
                points[4] = new System.Drawing.PointF(left + 0.28f * width, top + height);
                points[5] = new System.Drawing.PointF(left, top + 0.64f * height);
                points[6] = new System.Drawing.PointF(left + 0.1f * width, top + 0.2f * height);
                break;
            case 2:
            case 3:
                // This is the first case mirrored top to bottom (1 − 0.64 = 0.36, 1 − 0.2 = 0.8):
                // the flat top edge runs from 28% to 72% of the width and the apex sits at the
                // bottom centre.
                points[0] = new System.Drawing.PointF(left + 0.28f * width, top);
                points[1] = new System.Drawing.PointF(left + 0.72f * width, top);
                points[2] = new System.Drawing.PointF(left + width, top + 0.36f * height);
                points[3] = new System.Drawing.PointF(left + 0.9f * width, top + 0.8f * height);
                points[4] = new System.Drawing.PointF(left + 0.5f * width, top + height);
                points[5] = new System.Drawing.PointF(left + 0.1f * width, top + 0.8f * height);
                points[6] = new System.Drawing.PointF(left, top + 0.36f * height);
                break;
        }
        // The seventh segment runs back to points[0], so the outline is already closed before
        // CloseFigure is called.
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
