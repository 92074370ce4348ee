/// <summary>
/// Builds the outline of a rectangle with a square notch cut out of each of its four corners, for
/// the base painter to use as the shape path. The notch size comes from the first entry of
/// hex.armr.mmn scaled by the shorter side, with a fixed fraction as fallback. The twelve vertices
/// are placed from OriginX and OriginY, not from the bounds' own position.
/// </summary>
internal class CornerCutShape : ShapePainter2
{
    internal CornerCutShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
       { }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

        System.Drawing.PointF[] points = new System.Drawing.PointF[12];
        float cut = 0.0f;

        // The notch side is the shorter bounds side times mmn[0]/100000, or times 0.24 when armr
        // is null or mmn is empty. For example, 200 by 100 bounds give 100*0.24 = 24 by default,
        // or 100*50000/100000 = 50 when mmn[0] is 50000.
        if (this.hex.armr == null)
        {
            cut = System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }
        else if (this.hex.armr.mmn.Count > 0)
        {
            cut = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(this.hex.armr.mmn[0]) / 100000.0f;
        }
        else
        {
            cut = System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }

        // A zero or negative notch yields the plain bounds rectangle, placed at bounds.X and
        // bounds.Y.
        if (cut <= 0.0f) { path.AddRectangle(bounds); path.CloseFigure(); return path; }

        // Vertices go clockwise from the left edge, with three points per corner stepping in,
        // across and out. With 200 by 100 and cut 24, the top-left notch is (0,24), (24,24),
        // (24,0) from the origin.
        points[0] = new System.Drawing.PointF(this.OriginX, cut + this.OriginY);
        points[1] = new System.Drawing.PointF(cut + this.OriginX, cut + this.OriginY);
        points[2] = new System.Drawing.PointF(cut + this.OriginX, this.OriginY);
        points[3] = new System.Drawing.PointF(bounds.Width - cut + this.OriginX, this.OriginY);
        points[4] = new System.Drawing.PointF(bounds.Width - cut + this.OriginX, cut + this.OriginY);
        points[5] = new System.Drawing.PointF(bounds.Width + this.OriginX, cut + this.OriginY);
        points[6] = new System.Drawing.PointF(bounds.Width + this.OriginX, bounds.Height - cut + this.OriginY);
        points[7] = new System.Drawing.PointF(bounds.Width - cut + this.OriginX, bounds.Height - cut + this.OriginY);
        points[8] = new System.Drawing.PointF(bounds.Width - cut + this.OriginX, bounds.Height + this.OriginY);
        points[9] = new System.Drawing.PointF(cut + this.OriginX, bounds.Height + this.OriginY);
        points[10] = new System.Drawing.PointF(cut + this.OriginX, bounds.Height - cut + this.OriginY);
        points[11] = new System.Drawing.PointF(this.OriginX, bounds.Height - cut + this.OriginY);

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[10]);
        path.AddLine(points[10], points[11]);
        // This segment returns to the first vertex, so the twelve lines form one closed ring.
        path.AddLine(points[11], points[0]);

        path.CloseFigure();

        return path;
    }
}
