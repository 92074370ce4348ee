/// <summary>
/// Builds a closed 24-point polygon shaped like a four-way arrow: a cross-shaped shaft with an
/// arrowhead at the middle of each side. The shaft width, head width and head length come from
/// three adjustment values scaled by the shorter side. Unlike the other painters, it sizes and
/// places the shape from the rectangle passed in.
/// </summary>
internal class RoundedRectShape2 : ShapePainter2 {
    internal RoundedRectShape2(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF A_0) {
        float floatLocalX;
        float floatLocalY;
        float floatLocalW;
        float floatLocalH;
        float floatLocalAdj1;
        float floatLocalAdj2;
        float floatLocalAdj3;
        float floatLocalMin_WH;
        float floatLocalRX;
        float floatLocalRY;
        float floatLocalDX;
        float floatLocalDY;
        float floatLocalEX;
        System.Drawing.PointF[] aryPoint;
        System.Drawing.Drawing2D.GraphicsPath objectPath;
        // Position and size come from A_0, not from OriginX or the shape's bounds.
        floatLocalX = A_0.X;
        floatLocalY = A_0.Y;
        floatLocalW = A_0.Width;
        floatLocalH = A_0.Height;
        floatLocalAdj1 = 0.0f;
        floatLocalAdj2 = 0.0f;
        floatLocalAdj3 = 0.0f;
        floatLocalMin_WH = System.Math.Min(floatLocalW, floatLocalH);
        if (Shape.Adjustments == null)
        {
            floatLocalAdj1 = floatLocalMin_WH * 0.25f;
            floatLocalAdj2 = floatLocalMin_WH * 0.25f;
            floatLocalAdj3 = floatLocalMin_WH * 0.25f;
        }
        else
        {
            // All three values are needed. Two or fewer fall back to every default, each a quarter
            // of the shorter side.
            if (Shape.Adjustments.Values.Count <= 2)
            {
                floatLocalAdj1 = floatLocalMin_WH * (0.25f);
                floatLocalAdj2 = floatLocalMin_WH * (0.25f);
                floatLocalAdj3 = floatLocalMin_WH * (0.25f);
            }
            else
            {
                // Values are in hundred-thousandths of the shorter side: 50000 gives half of it.
                floatLocalAdj1 = floatLocalMin_WH * (System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000.0f);
                floatLocalAdj2 = floatLocalMin_WH * (System.Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000.0f);
                floatLocalAdj3 = floatLocalMin_WH * (System.Convert.ToSingle(Shape.Adjustments.Values[2]) / 100000.0f);
            }
        }
        // RX is where a head's base starts, measured from the left. RY is the head length. DX is
        // half the shaft width, DY is how far each head reaches past the shaft, and EX is where
        // the shaft starts, measured from the left.
        floatLocalRX = floatLocalW / 2.0f - floatLocalAdj2;
        floatLocalRY = floatLocalAdj3;
        floatLocalDX = floatLocalAdj1 / 2.0f;
        floatLocalDY = floatLocalAdj2 - floatLocalAdj1 / 2.0f;
        // Example: W=H=200 with defaults gives adjustments of 50 each, so RX=50, RY=50, DX=25,
        // DY=25 and EX=75. The shaft then spans 75 to 125 on each axis, and each head spans
        // 100±50.
        floatLocalEX = floatLocalW / 2.0f - floatLocalDX;
        aryPoint = new System.Drawing.PointF[24];
        // The points run clockwise from the top head: top tip, right head, bottom head, then the
        // left head, with shaft corners between each pair.
        aryPoint[0] = new System.Drawing.PointF(floatLocalX + floatLocalRX, floatLocalY + floatLocalRY);
        aryPoint[1] = new System.Drawing.PointF(floatLocalX + floatLocalW / 2.0f, floatLocalY);
        aryPoint[2] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalRX, floatLocalY + floatLocalRY);
        aryPoint[3] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalEX, floatLocalY + floatLocalRY);
        aryPoint[4] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalEX, floatLocalY + floatLocalH / 2.0f - floatLocalDX);
        aryPoint[5] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalRY, floatLocalY + floatLocalH / 2.0f - floatLocalDX);
        aryPoint[6] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalRY, floatLocalY + floatLocalH / 2.0f - floatLocalDX - floatLocalDY);
        // The right tip sits at the middle of the right edge. Its head reaches DX+DY, which equals
        // Adj2, above and below the centre line.
        aryPoint[7] = new System.Drawing.PointF(floatLocalX + floatLocalW, floatLocalY + floatLocalH / 2.0f);
        aryPoint[8] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalRY, floatLocalY + floatLocalH / 2.0f + floatLocalDX + floatLocalDY);
        aryPoint[9] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalRY, floatLocalY + floatLocalH / 2.0f + floatLocalDX);
        aryPoint[10] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalEX, floatLocalY + floatLocalH / 2.0f + floatLocalDX);
        aryPoint[11] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalEX, floatLocalY + floatLocalH - floatLocalRY);
        aryPoint[12] = new System.Drawing.PointF(floatLocalX + floatLocalW - floatLocalRX, floatLocalY + floatLocalH - floatLocalRY);
        // The bottom tip mirrors the top tip at the middle of the bottom edge.
        aryPoint[13] = new System.Drawing.PointF(floatLocalX + floatLocalW / 2.0f, floatLocalY + floatLocalH);
        aryPoint[14] = new System.Drawing.PointF(floatLocalX + floatLocalRX, floatLocalY + floatLocalH - floatLocalRY);
        // RX+DY works out to W/2-Adj1/2, which equals EX, so these points lie on the shaft's left
        // edge.
        aryPoint[15] = new System.Drawing.PointF(floatLocalX + floatLocalRX + floatLocalDY, floatLocalY + floatLocalH - floatLocalRY);
        aryPoint[16] = new System.Drawing.PointF(floatLocalX + floatLocalRX + floatLocalDY, floatLocalY + floatLocalH / 2.0f + floatLocalDX);
        aryPoint[17] = new System.Drawing.PointF(floatLocalX + floatLocalRY, floatLocalY + floatLocalH / 2.0f + floatLocalDX);
        aryPoint[18] = new System.Drawing.PointF(floatLocalX + floatLocalRY, floatLocalY + floatLocalH / 2.0f + floatLocalDX + floatLocalDY);
        // The left tip mirrors the right tip at the middle of the left edge.
        aryPoint[19] = new System.Drawing.PointF(floatLocalX, floatLocalY + floatLocalH / 2.0f);
        aryPoint[20] = new System.Drawing.PointF(floatLocalX + floatLocalRY, floatLocalY + floatLocalH / 2.0f - floatLocalDX - floatLocalDY);
        aryPoint[21] = new System.Drawing.PointF(floatLocalX + floatLocalRY, floatLocalY + floatLocalH / 2.0f - floatLocalDX);
        aryPoint[22] = new System.Drawing.PointF(floatLocalX + floatLocalRX + floatLocalDY, floatLocalY + floatLocalH / 2.0f - floatLocalDX);
        aryPoint[23] = new System.Drawing.PointF(floatLocalX + floatLocalRX + floatLocalDY, floatLocalY + floatLocalRY);
        objectPath = new System.Drawing.Drawing2D.GraphicsPath();
        // AddPolygon closes the outline from the last point back to the first, which sits at the
        // base of the top head.
        objectPath.AddPolygon(aryPoint);
        return objectPath;
    }
}
