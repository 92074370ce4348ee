/// <summary>
/// Draws a right-pointing block arrow with two narrow vertical bars in front of it, inside the box
/// at (hdp, hdq) sized arlu() by arlv(). Sizes come from up to two adjustment values in arlg.mld,
/// each read as parts per 100000 of the shorter side. The bars and the arrow polygon are filled and
/// outlined separately, depending on the model's fill and line settings, and base.DrawFill() runs
/// afterwards.
/// </summary>
internal class BlockArrowShape : ShapeBase
{
    internal BlockArrowShape(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3)
    {
    }
    internal override void __n5feceb66ffc86f38d952786c()
    {
        float num = hdp;
        float num2 = hdq;
        float num3 = ShapeModel.arlu();
        float num4 = ShapeModel.arlv();
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(num, num2, num3, num4);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        // The brush is built against the whole bounding rectangle, so one brush covers the bars
        // and the arrow as a single area.
        System.Drawing.Brush brush = DrawingHelper2.otf(ShapeModel.armc(), graphicsPath);
        System.Drawing.Pen pen = DrawingHelper2.otf(ShapeModel.armd());
        float num5 = 0f;
        float num6 = 0f;
        // num7 is the shorter side, and both adjustments scale by it, so a wide or a tall box
        // keeps the same proportions.
        float num7 = System.Math.Min(num3, num4);
        if (ShapeModel.arlg != null)
        {
            if (ShapeModel.arlg.mld.Count > 0)
            {
                // mld[0] sets the shaft thickness and mld[1] the head length. If the second value
                // is missing, or there is no adjustment list at all, each falls back to half the
                // shorter side. Example: a 200x100 box with the defaults gives thickness 50 and
                // head length 50.
                num5 = num7 * (System.Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f);
                num6 = ShapeModel.arlg.mld.Count > 1 ? num7 * System.Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f : num7 * 0.5f;
            }
            else
            {
                num5 = num7 * 0.5f;
                num6 = num7 * 0.5f;
            }
        }
        else
        {
            num5 = num7 * 0.5f;
            num6 = num7 * 0.5f;
        }
        // num10 is the x offset where the head starts, and num11 is the gap above and below the
        // shaft. In the 200x100 example these are 150 and 25, and num12 comes back to the shaft
        // thickness of 50.
        float num10 = num3 - num6;
        float num11 = (num4 - num5) / 2f;
        float num12 = num4 - 2f * num11;
        float num13;
        if (num4 <= num3)
        {
            num13 = num4;
        }
        else
        {
            num13 = num3;
        }
        // num14 repeats the shorter side. Bar widths, bar positions and the shaft start are fixed
        // fractions of it, so with a shorter side of 100 the bars start at x and x+6.444 and the
        // shaft starts at x+15.777.
        float num14 = num13;
        float num15 = 0.03333f * num14;
        float num16 = 0.06065f * num14;
        System.Drawing.RectangleF rectangleF2 = new System.Drawing.RectangleF(num, num2 + num11, num15, num12);
        System.Drawing.RectangleF rectangleF3 = new System.Drawing.RectangleF(num + 0.06444f * num14, num2 + num11, num16, num12);
        // The seven points trace the shaft top, rise to the head's upper corner, reach the tip at
        // mid-height, then come back along the shaft bottom. AddPolygon closes the outline.
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        points[0] = new System.Drawing.PointF(num + 0.15777f * num14, num2 + num11);
        points[1] = new System.Drawing.PointF(num + num10, num2 + num11);
        points[2] = new System.Drawing.PointF(num + num10, num2);
        points[3] = new System.Drawing.PointF(num + num3, num2 + num4 / 2f);
        points[4] = new System.Drawing.PointF(num + num10, num2 + num4);
        points[5] = new System.Drawing.PointF(num + num10, num2 + num4 - num11);
        points[6] = new System.Drawing.PointF(num + 0.15777f * num14, num2 + num4 - num11);
        path.AddPolygon(points);
        // Fill and outline are independent. The bars and arrow are filled only when aefp() is
        // false and outlined only when akwo() is false.
        if (!ShapeModel.armc().aefp())
        {
            Canvas.__n6b86b273ff34fce19d6b804e(brush, rectangleF2);
            Canvas.__n6b86b273ff34fce19d6b804e(brush, rectangleF3);
            Canvas.__n5feceb66ffc86f38d952786c(brush, path);
        }
        if (!ShapeModel.armd().akwo())
        {
            Canvas.__nd4735e3a265e16eee03f5971(pen, num, num2 + num11, num15, num12);
            Canvas.__nd4735e3a265e16eee03f5971(pen, num + 0.06444f * num14, num2 + num11, num16, num12);
            Canvas.__n5feceb66ffc86f38d952786c(pen, path);
        }
        base.DrawFill();
    }
}
