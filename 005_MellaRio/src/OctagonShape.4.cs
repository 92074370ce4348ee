/// <summary>
/// Builds the outline path of an octagon by cutting equal corners off a rectangle. The cut is a
/// fraction of the shorter side: 0.3 by default, or the first adjustment value divided by 100000.
/// </summary>
internal class OctagonShape : ShapeBase2
{
    internal OctagonShape(ShapeContext context, float offsetX, float offsetY, ShapeOptions options) : base(context, offsetX, offsetY, options)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        float corner;
        // A missing adjustment list and an empty one both fall back to the default fraction of
        // 0.3.
        if (this.Context.Adjustments == null)
        {
            float shortSide = System.Math.Min(bounds.Width, bounds.Height);
            corner = shortSide * 0.3f;
        }
        else if (this.Context.Adjustments.Values.Count <= 0)
        {
            float shortSide = System.Math.Min(bounds.Width, bounds.Height);
            corner = shortSide * 0.3f;
        }
        else
        {
            float shortSide = System.Math.Min(bounds.Width, bounds.Height);
            float factor = System.Convert.ToSingle(this.Context.Adjustments.Values[0]);
            factor /= 100000f;
            corner = shortSide * factor;
        }
        // A cut of zero or less, such as one from a zero or negative adjustment, gives the plain
        // bounds rectangle instead.
        if (corner <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        // The eight vertices run clockwise from the left end of the top edge. They are placed from
        // OffsetX and OffsetY and use only the bounds' width and height, not its X and Y. For a
        // 100 by 60 box with the default cut, corner is 18, so the top edge runs from x 18 to 82
        // and the left edge from y 18 to 42.
        System.Drawing.PointF[] points = new System.Drawing.PointF[8];
        points[0] = new System.Drawing.PointF(corner + this.OffsetX, this.OffsetY);
        points[1] = new System.Drawing.PointF(bounds.Width - corner + this.OffsetX, this.OffsetY);
        points[2] = new System.Drawing.PointF(bounds.Width + this.OffsetX, corner + this.OffsetY);
        points[3] = new System.Drawing.PointF(bounds.Width + this.OffsetX, bounds.Height - corner + this.OffsetY);
        points[4] = new System.Drawing.PointF(bounds.Width - corner + this.OffsetX, bounds.Height + this.OffsetY);
        points[5] = new System.Drawing.PointF(corner + this.OffsetX, bounds.Height + this.OffsetY);
        points[6] = new System.Drawing.PointF(this.OffsetX, bounds.Height - corner + this.OffsetY);
        points[7] = new System.Drawing.PointF(this.OffsetX, corner + this.OffsetY);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[7]);
        graphicsPath.AddLine(points[7], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
