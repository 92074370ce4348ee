/// <summary>
/// Builds a closed eight-sided outline: a rectangle with each corner cut off by a diagonal, placed
/// by OffsetX and OffsetY. The cut depth is the shorter side times a fraction. That fraction is the
/// first adjustment value divided by 100000, or 0.3 when there are no adjustments or the list is
/// empty. A cut of zero or less falls back to a plain rectangle.
/// </summary>
class ChamferedShape: ShapeBase {
    internal ChamferedShape(RenderContext element, float width, float height, ShapeStyle part): base(element, width, height, part) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF rectangle) {
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        float cut = 0;
        if (DialSettings.Adjustments == null) {
            cut = System.Math.Min(rectangle.Width, rectangle.Height) * 0.3f;
        }
        else if (DialSettings.Adjustments.Values.Count > 0) {
            // A value of 25000 on a 200 by 100 rectangle gives 100 * 0.25 = 25 units cut at each
            // corner.
            cut = System.Math.Min(rectangle.Width, rectangle.Height) * (System.Convert.ToSingle(DialSettings.Adjustments.Values[0])/100000);
        }
        else {
            cut = System.Math.Min(rectangle.Width, rectangle.Height) * 0.3f;
        }

        if (0 < cut) {
            System.Drawing.PointF[] points = new System.Drawing.PointF[8];
            // Only the rectangle's size is used here, and the offsets supply the position. Points
            // run clockwise from the top edge. Each corner is replaced by a diagonal joining the
            // two points that lie cut units from it along its sides.
            points[0] = new System.Drawing.PointF(cut + OffsetX, OffsetY);
            points[1] = new System.Drawing.PointF(rectangle.Width - cut + OffsetX, OffsetY);
            points[2] = new System.Drawing.PointF(rectangle.Width + OffsetX, cut + OffsetY);
            points[3] = new System.Drawing.PointF(rectangle.Width + OffsetX, rectangle.Height - cut + OffsetY);
            points[4] = new System.Drawing.PointF(rectangle.Width - cut + OffsetX, rectangle.Height + OffsetY);
            points[5] = new System.Drawing.PointF(cut + OffsetX, rectangle.Height + OffsetY);
            points[6] = new System.Drawing.PointF(OffsetX, rectangle.Height - cut + OffsetY);
            points[7] = new System.Drawing.PointF(OffsetX, cut + OffsetY);
            gp.AddLine(points[0], points[1]);
            gp.AddLine(points[1], points[2]);
            gp.AddLine(points[2], points[3]);
            gp.AddLine(points[3], points[4]);
            gp.AddLine(points[4], points[5]);
            gp.AddLine(points[5], points[6]);
            gp.AddLine(points[6], points[7]);
            gp.AddLine(points[7], points[0]);
        }
        else {
            gp.AddRectangle(rectangle);
        }

        gp.CloseFigure();
        return gp;
    }
}
