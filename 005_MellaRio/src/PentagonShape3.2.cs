/// <summary>
/// Builds a five-sided closed outline scaled to the rectangle's width and height and placed at
/// OriginX and OriginY. It uses fixed proportions and reads no adjustment values. ShapeData.arme
/// chooses a point-down form (2 and 3) or a point-up form (1 and 4), and any other value leaves all
/// points at (0,0).
/// </summary>
class PentagonShape3 : ShapePainter2 {
    internal PentagonShape3(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[5];
        switch (ShapeData.arme) {
        case 2:
        case 3:
            // Point-down form: for a 200 by 100 rectangle the flat top edge runs from x 38 to 162.
            // The side corners sit at y 62, which is half the height plus 24 percent of that half,
            // and the tip is at (100,100).
            points[0] = new System.Drawing.PointF(OriginX + bounds.Width / 2f * 0.38f, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + OriginX, OriginY);
            points[2] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height / 2f + bounds.Height / 2f * 0.24f + OriginY);
            points[3] = new System.Drawing.PointF(bounds.Width / 2f + OriginX, OriginY + bounds.Height);
            points[4] = new System.Drawing.PointF(OriginX, bounds.Height / 2f + bounds.Height / 2f * 0.24f + OriginY);
            break;
        case 1:
        case 4:
            // Point-up form is the mirror image: for the same rectangle the tip is at (100,0), the
            // side corners at y 38, and the bottom edge runs from x 38 to 162.
            points[0] = new System.Drawing.PointF(bounds.Width / 2f + OriginX, OriginY);
            points[1] = new System.Drawing.PointF(bounds.Width + OriginX, bounds.Height / 2f - bounds.Height / 2f * 0.24f + OriginY);
            points[2] = new System.Drawing.PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + OriginX, bounds.Height + OriginY);
            points[3] = new System.Drawing.PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + OriginX, bounds.Height + OriginY);
            points[4] = new System.Drawing.PointF(OriginX, bounds.Height / 2f - bounds.Height / 2f * 0.24f + OriginY);
            break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[0]);
        path.CloseFigure();
        return path;
    }
}
