/// <summary>
/// Builds a closed triangle path that spans the width and height of bounds, is anchored at originX
/// and originY, and has its apex placed along the width by apexX. Directions 1 and 4 put the apex
/// on the top edge above a bottom base, and directions 2 and 3 put it on the bottom edge below a
/// top base.
/// </summary>
internal class TriangleShape4 : ShapeElement
{
    internal TriangleShape4(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        var points = new System.Drawing.PointF[3];
        // The apex offset is half the width unless a first adjustment value exists; then it is
        // width * value / 100000, so width 120 with 25000 gives 30.
        var apexX = element.Adjustments != null ? (element.Adjustments.Values.Count <= 0 ? (bounds.Width / 2f) : (bounds.Width * System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f)) : (bounds.Width / 2f);
        // Any other direction leaves all three points at (0, 0).
        switch (element.Direction)
        {
            case 1:
                points[0] = new System.Drawing.PointF(apexX + originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                points[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                break;
            case 2:
                points[0] = new System.Drawing.PointF(originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
                points[2] = new System.Drawing.PointF(apexX + originX, bounds.Height + originY);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
                points[2] = new System.Drawing.PointF(apexX + originX, bounds.Height + originY);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(apexX + originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                points[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                break;
        }

        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
