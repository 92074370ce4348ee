/// <summary>
/// Builds a single closed polygon: a rectangular box with a narrow shaft running from it to an
/// arrowhead. The box, shaft width, head width and head length all come from four adjustment
/// values. Shape.Direction picks whether the box sits at the top with the tip pointing down, or at
/// the bottom with the tip pointing up.
/// </summary>
internal class ChevronShape : ShapePainter2 {
    internal ChevronShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF A_0) {
        System.Drawing.PointF[] aryPoint;
        System.Drawing.Drawing2D.GraphicsPath objectPath;
        int intC;
        float floatLocalX;
        float floatLocalY;
        float floatLocalW;
        float floatLocalH;
        float floatLocalAdj1;
        float floatLocalAdj2;
        float floatLocalAdj3;
        float floatLocalAdj4;
        float floatLocalTy;
        float floatLocalBy;
        float floatLocalDx2;
        float floatLocalDx1;
        float floatLocalMin_WH;
        System.Drawing.RectangleF objectTempBounds;
        System.Drawing.RectangleF objectTempBounds2;
        // The position comes from OriginX and OriginY, and the size from the shape's bounds.
        floatLocalX = OriginX;
        floatLocalY = OriginY;
        objectTempBounds = Shape.GetBounds();
        floatLocalW = objectTempBounds.Width;
        objectTempBounds2 = Shape.GetBounds();
        floatLocalH = objectTempBounds2.Height;
        floatLocalAdj1 = 0.0f;
        floatLocalAdj2 = 0.0f;
        floatLocalAdj3 = 0.0f;
        floatLocalAdj4 = 0.0f;
        floatLocalTy = 0.0f;
        floatLocalBy = 0.0f;
        floatLocalDx2 = 0.0f;
        floatLocalDx1 = 0.0f;
        // The first three adjustments scale against the shorter side, so the head and shaft keep
        // their proportions on wide or tall shapes.
        floatLocalMin_WH = System.Math.Min(floatLocalW, floatLocalH);
        // With no adjustments, the first three sizes default to a quarter of the shorter side. The
        // fourth defaults to a fixed fraction of the height.
        if (Shape.Adjustments == null)
        {
            floatLocalAdj1 = floatLocalMin_WH * (0.25f);
            floatLocalAdj2 = floatLocalMin_WH * (0.25f);
            floatLocalAdj3 = floatLocalMin_WH * (0.25f);
            floatLocalAdj4 = floatLocalH * (0.66019f);
        }
        else
        {
            // All four values are needed. A list of three or fewer falls back to every default,
            // not just the missing ones.
            if (Shape.Adjustments.Values.Count <= 3)
            {
                floatLocalAdj1 = floatLocalMin_WH * (0.25f);
                floatLocalAdj2 = floatLocalMin_WH * (0.25f);
                floatLocalAdj3 = floatLocalMin_WH * (0.25f);
                floatLocalAdj4 = floatLocalH * (0.66019f);
            }
            else
            {
                // Stored values are in hundred-thousandths: 25000 becomes 0.25 of the shorter
                // side.
                floatLocalAdj1 = floatLocalMin_WH * (System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000.0f);
                floatLocalAdj2 = floatLocalMin_WH * (System.Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000.0f);
                floatLocalAdj3 = floatLocalMin_WH * (System.Convert.ToSingle(Shape.Adjustments.Values[2]) / 100000.0f);
                // The fourth value scales against the full height, not the shorter side, because
                // it sets the depth of the box.
                floatLocalAdj4 = floatLocalH * (System.Convert.ToSingle(Shape.Adjustments.Values[3]) / 100000.0f);
            }
        }
        // Worked example with W=200, H=100 and defaults: By is about 66.02, Ty=100-25=75,
        // Dx1=100-25=75 and Dx2=100-12.5=87.5. That gives a box of depth 66.02, a shaft from
        // x=87.5 to 112.5, a head from x=75 to 125 starting at y=75, and a tip at (100,100).
        floatLocalBy = floatLocalAdj4;
        floatLocalTy = floatLocalH - floatLocalAdj3;
        floatLocalDx1 = floatLocalW / 2.0f - floatLocalAdj2;
        floatLocalDx2 = floatLocalW / 2.0f - floatLocalAdj1 / 2.0f;
        // Eleven vertices describe the outline. Each direction branch sets all eleven in order
        // around the shape.
        aryPoint = new System.Drawing.PointF[11];
        objectPath = new System.Drawing.Drawing2D.GraphicsPath();
        intC = Shape.Direction;
        // Directions 1 and 4: the trace runs down the box's left edge, in to the shaft, down to
        // the head, out to its left corner, to the tip at the bottom centre, and back up the right
        // side to the top right corner.
        if (intC == 1 || intC == 4)
        {
            aryPoint[0] = new System.Drawing.PointF(floatLocalX, floatLocalY);
            aryPoint[1] = new System.Drawing.PointF(floatLocalX, floatLocalY + floatLocalBy);
            aryPoint[2] = new System.Drawing.PointF(floatLocalX + floatLocalDx2, floatLocalY + floatLocalBy);
            aryPoint[3] = new System.Drawing.PointF(floatLocalX + floatLocalDx2, floatLocalY + floatLocalTy);
            aryPoint[4] = new System.Drawing.PointF(floatLocalX + floatLocalDx1, floatLocalY + floatLocalTy);
            aryPoint[5] = new System.Drawing.PointF(floatLocalX + floatLocalW / 2.0f, floatLocalY + floatLocalH);
            aryPoint[6] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalDx1, floatLocalY + floatLocalTy);
            aryPoint[7] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalDx2, floatLocalY + floatLocalTy);
            aryPoint[8] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalDx2, floatLocalY + floatLocalBy);
            aryPoint[9] = new System.Drawing.PointF(floatLocalX + floatLocalW, floatLocalY + floatLocalBy);
            aryPoint[10] = new System.Drawing.PointF(floatLocalX + floatLocalW, floatLocalY);
        }
        else if (intC == 2 || intC == 3)
        {
            aryPoint[0] = new System.Drawing.PointF(floatLocalX, floatLocalY + floatLocalH - floatLocalBy);
            aryPoint[1] = new System.Drawing.PointF(floatLocalX + floatLocalDx2, floatLocalY + floatLocalH - floatLocalBy);
            aryPoint[2] = new System.Drawing.PointF(floatLocalX + floatLocalDx2, floatLocalY + floatLocalAdj3);
            aryPoint[3] = new System.Drawing.PointF(floatLocalX + floatLocalDx1, floatLocalY + floatLocalAdj3);
            aryPoint[4] = new System.Drawing.PointF(floatLocalX + floatLocalW / 2.0f, floatLocalY);
            aryPoint[5] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalDx1, floatLocalY + floatLocalAdj3);
            aryPoint[6] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalDx2, floatLocalY + floatLocalAdj3);
            aryPoint[7] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalDx2, floatLocalY + floatLocalH - floatLocalBy);
            aryPoint[8] = new System.Drawing.PointF(floatLocalX + floatLocalW, floatLocalY + floatLocalH - floatLocalBy);
            aryPoint[9] = new System.Drawing.PointF(floatLocalX + floatLocalW, floatLocalY + floatLocalH);
            aryPoint[10] = new System.Drawing.PointF(floatLocalX, floatLocalY + floatLocalH);
        }
        // AddPolygon joins the last vertex back to the first, so the outline closes without an
        // explicit final point.
        objectPath.AddPolygon(aryPoint);
        return objectPath;
    }
}
