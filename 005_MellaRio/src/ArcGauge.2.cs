/// <summary>
/// Builds an eight-pointed star outline whose tips lie on the bounds ellipse and whose valleys lie
/// on a smaller inner ellipse, then places a drawing area inside it. The path method stores
/// innerRadius, and LayoutAndDraw later reads it to shrink and center the area. The path must
/// therefore be built first; otherwise the field is still 0 and the area is not shrunk.
/// </summary>
internal class ArcGauge : ShapeBase2 {
    private float innerRadius;
    internal ArcGauge(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        var left = bounds.X;
        var top = bounds.Y;
        var width = bounds.Width;
        var height = bounds.Height;
        // innerRadius is height/2 * (1 - adj/10800). For example, adj 5400 on height 100 gives 25,
        // and with no adjust value the fixed factor gives about 36.82.
        if (ShapeHost.atkf.afrr.Count > 0)
            innerRadius = height / 2 * (1 - System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 10800);
        else
            innerRadius = height / 2 * 0.7364815f;
        // innerHeight works out to 2*innerRadius, and innerWidth keeps the bounds' aspect ratio.
        var gap = bounds.Height / 2 - innerRadius;
        var innerHeight = height - 2 * gap;
        var innerWidth = innerHeight * width / height;
        var path = new System.Drawing.Drawing2D.GraphicsPath();
        var points = new System.Drawing.PointF[3];
        var step = 0;
        // Each of the 8 steps spans 45 degrees, with tips at step*45 and (step+1)*45 and a valley
        // at the midway angle. The y coordinate subtracts the sine because screen y grows
        // downward, and every coordinate is truncated to whole pixels.
        while (step < 8) {
            points[0] = new System.Drawing.PointF((float)(int)(left + width / 2 + System.Math.Cos(AngleMath.atne(step * 45)) * width / 2), (float)(int)(top + height / 2 - System.Math.Sin(AngleMath.atne(step * 45)) * height / 2));
            points[2] = new System.Drawing.PointF((float)(int)(left + width / 2 + System.Math.Cos(AngleMath.atne((step + 1) * 45)) * width / 2), (float)(int)(top + height / 2 - System.Math.Sin(AngleMath.atne((step + 1) * 45)) * height / 2));
            points[1] = new System.Drawing.PointF((float)(int)(left + width / 2 + System.Math.Cos(AngleMath.atne(22.5 + step * 45)) * innerWidth / 2), (float)(int)(top + height / 2 - System.Math.Sin(AngleMath.atne(22.5 + step * 45)) * innerHeight / 2));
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
        if (!ShapeHost.atkq().awvf())
            area.Inflate(-(ShapeHost.atkq().awvm() / 2), -(ShapeHost.atkq().awvm() / 2));
        var indent = PaintFactory.hdl(ShapeHost.atky());
        if (ShapeHost.atla() == ShapeKind3.Vertical || ShapeHost.atla() == ShapeKind3.Stacked)
            area.X += indent;
        else if (ShapeHost.atla() == ShapeKind3.Horizontal || ShapeHost.atla() == ShapeKind3.Vertical270)
            area.Width -= indent;
        area.X += (float)ShapeHost.atkm().adly() + innerRadius / 2;
        area.Y += (float)ShapeHost.atkm().adma() + innerRadius / 2;
        // A too-short area grows to atky().Height and moves up by half the difference, so a height
        // of 40 against 60 shifts Y up by 10.
        if (area.Height < ShapeHost.atky().Height) {
            var shift = (ShapeHost.atky().Height - area.Height) / 2;
            area = new System.Drawing.RectangleF(area.X, area.Y - shift, area.Width, (float)ShapeHost.atky().Height);
        }
        PaintFactory.hdl(Canvas2, ShapeHost, area, ShapeHost.atlj(), ShapeHost.atle(), ShapeHost.atky(), ShapeHost.atkz(), ShapeHost.atla(), ShapeHost.atlb());
    }
}
