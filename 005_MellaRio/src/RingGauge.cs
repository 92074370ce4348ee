/// <summary>
/// Builds a 24-pointed star outline, with tips on the bounds ellipse and valleys on an inner
/// ellipse, then lays out a drawing area inside it. The path method writes innerRadius, and
/// LayoutAndDraw reads it to shrink the area's size by that amount and move its position by half of
/// it. Calling LayoutAndDraw first therefore leaves the field at 0.
/// </summary>
internal class RingGauge : ShapeBase2 {
    private float innerRadius;
    internal RingGauge(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        var left = bounds.X;
        var top = bounds.Y;
        var width = bounds.Width;
        var height = bounds.Height;
        // With no adjust value, the fixed factor gives height 100 an innerRadius of about 38.54,
        // while adj 2160 gives 50*(1-0.2) = 40.
        if (ShapeHost.atkf.afrr.Count > 0)
            innerRadius = height / 2 * (1 - System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 10800);
        else
            innerRadius = height / 2 * 0.7708333f;
        var gap = bounds.Height / 2 - innerRadius;
        var innerHeight = height - 2 * gap;
        var innerWidth = innerHeight * width / height;
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        var points = new System.Drawing.PointF[3];
        var step = 0;
        // The 24 steps of 15 degrees cover 0 to 360, and each valley sits 7.5 degrees past its
        // step's first tip.
        while (step < 24) {
            points[0] = new System.Drawing.PointF((float)(int)(left + width / 2 + System.Math.Cos(AngleMath.atne(step * 15)) * width / 2), (float)(int)(top + height / 2 + -System.Math.Sin(AngleMath.atne(step * 15)) * height / 2));
            points[2] = new System.Drawing.PointF((float)(int)(left + width / 2 + System.Math.Cos(AngleMath.atne((step + 1) * 15)) * width / 2), (float)(int)(top + height / 2 + -System.Math.Sin(AngleMath.atne((step + 1) * 15)) * height / 2));
            points[1] = new System.Drawing.PointF((float)(int)(left + width / 2 + System.Math.Cos(AngleMath.atne(7.5 + step * 15)) * innerWidth / 2), (float)(int)(top + height / 2 + -System.Math.Sin(AngleMath.atne(7.5 + step * 15)) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            step++;
        }
        return path;
    }
    internal override void LayoutAndDraw() {
        Canvas2.__n4e07408562bedb8b60ce05c1();
        var area = ShapeHost.atkw();
        area.Width -= innerRadius;
        area.Height -= innerRadius;
        // When awvf() is false, the area shrinks by half of awvm() on every side.
        if (!ShapeHost.atkq().awvf())
            area.Inflate(-(ShapeHost.atkq().awvm() / 2), -(ShapeHost.atkq().awvm() / 2));
        var indent = PaintFactory.hdl(ShapeHost.atky());
        // indent moves the left edge for Vertical and Stacked but only trims the width for
        // Horizontal and Vertical270; any other kind leaves the area unchanged.
        if (ShapeHost.atla() == ShapeKind3.Vertical || ShapeHost.atla() == ShapeKind3.Stacked)
            area.X += indent;
        else if (ShapeHost.atla() == ShapeKind3.Horizontal || ShapeHost.atla() == ShapeKind3.Vertical270)
            area.Width -= indent;
        area.X += (float)ShapeHost.atkm().adly() + innerRadius / 2;
        area.Y += (float)ShapeHost.atkm().adma() + innerRadius / 2;
        if (area.Height < ShapeHost.atky().Height) {
            var shift = (ShapeHost.atky().Height - area.Height) / 2;
            area = new System.Drawing.RectangleF(area.X, area.Y - shift, area.Width, (float)ShapeHost.atky().Height);
        }
        PaintFactory.hdl(Canvas2, ShapeHost, area, ShapeHost.atlj(), ShapeHost.atle(), ShapeHost.atky(), ShapeHost.atkz(), ShapeHost.atla(), ShapeHost.atlb());
    }
}
