/// <summary>
/// Builds a ring as two ellipses in one path. The outer ellipse fills the shape's bounds, and the
/// inner one is inset by a thickness taken from the first adjustment value times the shorter side.
/// </summary>
internal class EllipseRingShape : ShapePainter2 {
    internal EllipseRingShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF A_0) {
        System.Drawing.Drawing2D.GraphicsPath objectPath;
        System.Drawing.RectangleF retBounds;
        float floatLocalX;
        float floatLocalY;
        float floatLocalW;
        float floatLocalH;
        float floatLocalAdj1;
        float floatLocalMin_WH;
        float floatLocalEllipAdj;
        System.Drawing.RectangleF objectTempBounds;
        System.Drawing.RectangleF objectTempBounds2;
        floatLocalX = OriginX;
        floatLocalY = OriginY;
        objectTempBounds = Shape.GetBounds();
        floatLocalW = objectTempBounds.Width;
        objectTempBounds2 = Shape.GetBounds();
        floatLocalH = objectTempBounds2.Height;
        floatLocalAdj1 = 0.0f;
        // With a missing or empty adjustment list, the thickness fraction defaults to 0.25 of the
        // shorter side.
        if (Shape.Adjustments == null)
        {
            floatLocalAdj1 = (0.25f);
        }
        else
        {
            if (Shape.Adjustments.Values.Count <= 0)
            {
                floatLocalAdj1 = (0.25f);
            }
            else
            {
                // Values are in hundred-thousandths: 25000 becomes 0.25.
                floatLocalAdj1 = System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000.0f;
            }
        }
        objectPath = new System.Drawing.Drawing2D.GraphicsPath();
        retBounds = new System.Drawing.RectangleF(floatLocalX, floatLocalY, floatLocalW, floatLocalH);
        objectPath.AddEllipse(retBounds);
        // On a tie between width and height, the width is used. Both give the same number in that
        // case.
        if ((floatLocalW > floatLocalH))
        {
            floatLocalMin_WH = floatLocalH;
        }
        else
        {
            floatLocalMin_WH = floatLocalW;
        }
        // Example: W=200, H=100, fraction 0.25 gives an inset of 25 on each side, so the inner
        // ellipse is 150 by 50.
        floatLocalEllipAdj = floatLocalAdj1 * floatLocalMin_WH;
        retBounds.Inflate(-floatLocalEllipAdj, -floatLocalEllipAdj);
        // The inner ellipse is a second closed figure in the same path. Under GraphicsPath's
        // default alternate fill it becomes a hole, leaving only the ring filled.
        objectPath.AddEllipse(retBounds);
        return objectPath;
    }
}
