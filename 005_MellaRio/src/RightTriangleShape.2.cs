/// <summary>
/// Builds a closed right-triangle outline whose legs run along two edges of a rectangle placed at
/// OriginX and OriginY, sized by the width and height passed in. ShapeData.arme picks which corner
/// holds the right angle.
/// </summary>
class RightTriangleShape : ShapePainter2 {
    internal RightTriangleShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        // Case 1 puts the right angle at bottom left, case 2 at top left, case 3 at top right and
        // case 4 at bottom right, and the third side joins the other two corners. Any other arme
        // value leaves all three points at (0,0).
        switch (ShapeData.arme) {
        case 1:
            points[0] = new System.Drawing.PointF(OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
            points[2] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
            break;
        case 2:
            points[0] = new System.Drawing.PointF(OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
            points[2] = new System.Drawing.PointF(OriginX, bounds.Height + OriginY);
            break;
        case 3:
            points[0] = new System.Drawing.PointF(OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
            points[2] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height + OriginY);
            break;
        case 4:
            points[0] = new System.Drawing.PointF(bounds.Width + OriginX, OriginY);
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
