/// <summary>
/// Builds the closed triangle outline as a GraphicsPath. The corners are placed from OriginX and
/// OriginY, and the width and height of the rectangle passed in give the size. The apex position
/// along the width comes from the first value in ShapeData.armr.mmn, and ShapeData.arme picks
/// whether the apex lies on the top or the bottom edge.
/// </summary>
class IsoscelesTriangleShape : ShapePainter2 {
    internal IsoscelesTriangleShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float apex;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        // With no armr, or an empty mmn list, the apex falls at the middle of the width. Otherwise
        // mmn[0] is read as a share of 100000, so a width of 200 with mmn[0] of 25000 puts the
        // apex at 50.
        if (ShapeData.armr == null) {
            apex = bounds.Width / 2f;
        } else if (ShapeData.armr.mmn.Count <= 0) {
            apex = bounds.Width / 2f;
        } else {
            apex = bounds.Width * System.Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
        }
        // Cases 1 and 4 put the apex on the top edge with the base along the bottom, and cases 2
        // and 3 flip it. Any other arme value leaves all three points at (0,0).
        switch (ShapeData.arme) {
        case 1:
            points[0] = new System.Drawing.PointF(apex + OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
            points[2] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
            break;
        case 2:
            points[0] = new System.Drawing.PointF(OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
            points[2] = new System.Drawing.PointF(apex + OriginX, bounds.Height + OriginY);
            break;
        case 3:
            points[0] = new System.Drawing.PointF(OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
            points[2] = new System.Drawing.PointF(apex + OriginX, bounds.Height + OriginY);
            break;
        case 4:
            points[0] = new System.Drawing.PointF(apex + OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
            points[2] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
            break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[0]);
        path.CloseFigure();
        return path;
    }
}
