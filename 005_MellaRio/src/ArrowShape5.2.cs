/// <summary>
/// Paints a right-pointing arrow in the element's box as a seven-point polygon. The tail is
/// preceded by two thin rectangles as tall as the shaft. The first two adjustment values set the
/// shaft thickness and the head length. Each fill step is skipped when arms().aegf() is true, and
/// each outline step is skipped when armt().akxe() is true. Fills are drawn before outlines.
/// </summary>
internal class ArrowShape5 : ShapeElement
{
    internal ArrowShape5(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }
    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = this.originX;
        float top = this.originY;
        float width = this.element.armk();
        float height = this.element.arml();
        float shaftAdjust = 0f;
        float headAdjust = 0f;
        float minSide = System.Math.Min(width, height);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
        boundsPath.AddRectangle(bounds);
        System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(this.element.arms(), boundsPath);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(this.element.armt());
        // Adjustments are in hundred-thousandths of the shorter side. With no list, both values
        // default to half that side; with a one-entry list, only the head length uses the default.
        if (this.element.arlw != null && this.element.arlw.mls.Count > 0)
        {
            shaftAdjust = minSide * (System.Convert.ToSingle(this.element.arlw.mls[0]) / 100000f);
            headAdjust = this.element.arlw.mls.Count > 1 ? minSide * System.Convert.ToSingle(this.element.arlw.mls[1]) / 100000f : minSide * 0.5f;
        }
        else
        {
            shaftAdjust = minSide * 0.5f;
            headAdjust = minSide * 0.5f;
        }
        // Take a 200×100 box with the defaults. The head starts at x 150, and the shaft starts at
        // y 25 with height 50. With unit 100, the rectangles cover x 0–3.33 and 6.44–12.51, and
        // the polygon's tail starts at 15.78.
        float headLeft = width - headAdjust;
        float shaftTop = (height - shaftAdjust) / 2f;
        float shaftHeight = height - 2f * shaftTop;
        // unit equals minSide. The stripe offsets, the stripe widths and the tail position scale
        // with it, not with the adjustments.
        float unit = width > height ? height : width;
        float firstStripeWidth = 0.03333f * unit;
        float secondStripeWidth = 0.06065f * unit;
        System.Drawing.RectangleF firstStripe = new System.Drawing.RectangleF(left, top + shaftTop, firstStripeWidth, shaftHeight);
        System.Drawing.RectangleF secondStripe = new System.Drawing.RectangleF(left + 0.06444f * unit, top + shaftTop, secondStripeWidth, shaftHeight);
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath arrowPath = new System.Drawing.Drawing2D.GraphicsPath();
        points[0] = new System.Drawing.PointF(left + 0.15777f * unit, top + shaftTop);
        points[1] = new System.Drawing.PointF(left + headLeft, top + shaftTop);
        points[2] = new System.Drawing.PointF(left + headLeft, top);
        // The tip sits on the box's right edge at mid-height. Points 2 and 4 reach the top and
        // bottom of the box, so the head is as tall as the box.
        points[3] = new System.Drawing.PointF(left + width, top + height / 2f);
        points[4] = new System.Drawing.PointF(left + headLeft, top + height);
        points[5] = new System.Drawing.PointF(left + headLeft, top + height - shaftTop);
        points[6] = new System.Drawing.PointF(left + 0.15777f * unit, top + height - shaftTop);
        arrowPath.AddPolygon(points);
        if (!this.element.arms().aegf())
        {
            this.graphics.__n6b86b273ff34fce19d6b804e(brush, firstStripe);
            this.graphics.__n6b86b273ff34fce19d6b804e(brush, secondStripe);
            this.graphics.__n5feceb66ffc86f38d952786c(brush, arrowPath);
        }
        if (!this.element.armt().akxe())
        {
            this.graphics.__nd4735e3a265e16eee03f5971(pen, left, top + shaftTop, firstStripeWidth, shaftHeight);
            this.graphics.__nd4735e3a265e16eee03f5971(pen, left + 0.06444f * unit, top + shaftTop, secondStripeWidth, shaftHeight);
            this.graphics.__n5feceb66ffc86f38d952786c(pen, arrowPath);
        }
        base.LayoutContent();
    }

}
