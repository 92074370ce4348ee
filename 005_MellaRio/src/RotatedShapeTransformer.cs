/// <summary>
/// Draws a box whose rectangle is shifted so that a two-segment line, defined by three points taken
/// from six adjustment values, fits beside it. The constructor first applies a flip or half-turn
/// matrix to Canvas, chosen by arkt. The drawing method and DrawFill each recompute the same points
/// and overflow offsets from arlg.mld. The drawing method fills the box and draws the lines, then
/// calls DrawFill, which shrinks the box, adjusts it for bar kinds and hands it to
/// DrawingHelper2.otf.
/// </summary>
internal class RotatedShapeTransformer : ShapeBase
{
    internal RotatedShapeTransformer(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3)
    {
        // arkt picks the transform applied to Canvas before any drawing. Value 3 negates both axes
        // and shifts by armz() width and height, so (0,0) maps to (W,H). Value 2 maps y to H - y,
        // and value 4 maps x to W - x. Any other value leaves Canvas unchanged.
        int arkt2 = ShapeModel.arkt;
        if (arkt2 == 3)
        {
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeModel.armz().Width, ShapeModel.armz().Height);
            Canvas.__n6b86b273ff34fce19d6b804e(matrix);
        }
        else if (arkt2 == 2)
        {
            System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, ShapeModel.armz().Height);
            Canvas.__n6b86b273ff34fce19d6b804e(matrix2);
        }
        else if (arkt2 == 4)
        {
            System.Drawing.Drawing2D.Matrix matrix3 = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeModel.armz().Width, 0f);
            Canvas.__n6b86b273ff34fce19d6b804e(matrix3);
        }
    }
    internal override void __n5feceb66ffc86f38d952786c()
    {
        float num = ShapeModel.arlx();
        float num2 = ShapeModel.arly();
        float num3 = ShapeModel.arlu();
        float num4 = ShapeModel.arlv();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        // The three points are (num6,num5), (num10,num9) and (num8,num7). Each x is a fraction of
        // arlu() and each y a fraction of arlv(), with mld values read as parts per 100000. With
        // fewer than six values, or no list, the fixed defaults are used instead.
        if(ShapeModel.arlg != null)
        {
            if (ShapeModel.arlg.mld.Count > 5)
            {
                num6 = System.Convert.ToSingle(ShapeModel.arlg.mld[5]) / 100000f * ShapeModel.arlu();
                num5 = System.Convert.ToSingle(ShapeModel.arlg.mld[4]) / 100000f * ShapeModel.arlv();
                num8 = System.Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
                num7 = System.Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
                num10 = System.Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
                num9 = System.Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
            }
            else
            {
                num6 = -0.46667f * ShapeModel.arlu();
                num5 = 1.125f * ShapeModel.arlv();
                num8 = -0.08333f * ShapeModel.arlu();
                num7 = 0.1875f * ShapeModel.arlv();
                num10 = -0.16667f * ShapeModel.arlu();
                num9 = 0.1875f * ShapeModel.arlv();
            }
        }
        else
        {
            num6 = -0.46667f * ShapeModel.arlu();
            num5 = 1.125f * ShapeModel.arlv();
            num8 = -0.08333f * ShapeModel.arlu();
            num7 = 0.1875f * ShapeModel.arlv();
            num10 = -0.16667f * ShapeModel.arlu();
            num9 = 0.1875f * ShapeModel.arlv();
        }
        // num12 and num13 become the smallest and largest x of the three points, and num14 and
        // num16 the smallest and largest y.
        float num11;
        if (num10 <= ((num6 > num8) ? num8 : num6))
        {
            num11 = num10;
        }
        else if (num6 <= num8)
        {
            num11 = num6;
        }
        else
        {
            num11 = num8;
        }
        float num12 = num11;
        float num13;
        if (num10 >= ((num6 < num8) ? num8 : num6))
        {
            num13 = num10;
        }
        else if (num6 >= num8)
        {
            num13 = num6;
        }
        else
        {
            num13 = num8;
        }
        float num14;
        if (num9 <= ((num5 > num7) ? num7 : num5))
        {
            num14 = num9;
        }
        else if (num5 <= num7)
        {
            num14 = num5;
        }
        else
        {
            num14 = num7;
        }
        float num16;
        if (num9 >= ((num5 < num7) ? num7 : num5))
        {
            num16 = num9;
        }
        else if (num5 >= num7)
        {
            num16 = num5;
        }
        else
        {
            num16 = num7;
        }
        // num19 and num20 measure how far the points reach left of and above the box; num17 and
        // num18 measure how far they reach past its right and bottom edges. With the defaults in a
        // 120x80 box, the points are (-56,90), (-20,15) and (-10,15), giving num19 = 56, num18 =
        // 10 and 0 for the other two.
        float num17 = 0f;
        float num18 = 0f;
        float num19 = 0f;
        float num20 = 0f;
        if (num12 < 0f)
        {
            num19 = -num12;
        }
        if (num13 > num3)
        {
            num17 = num13 - num3;
        }
        if (num14 < 0f)
        {
            num20 = -num14;
        }
        if (num16 > num4)
        {
            num18 = num16 - num4;
        }
        // When army() is true, each x is mirrored across the width and the right overflow becomes
        // the left shift, because mirroring moves that overshoot to the left; armx() does the same
        // vertically. In the example, mirroring x gives 176, 140 and 130, and the left shift
        // becomes num17 = 0.
        if (ShapeModel.army())
        {
            num6 = -num6 + num3;
            num8 = -num8 + num3;
            num10 = -num10 + num3;
            num19 = num17;
        }
        if (ShapeModel.armx())
        {
            num5 = -num5 + num4;
            num7 = -num7 + num4;
            num9 = -num9 + num4;
            num20 = num18;
        }
        // The box and the line ends are both offset by num19 and num20. Points that reach left of
        // or above the origin therefore move the whole drawing right or down together.
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(num + num19, num2 + num20, num3, num4);
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        System.Drawing.Brush brush = DrawingHelper2.otf(ShapeModel.armc(), graphicsPath);
        System.Drawing.Pen pen = DrawingHelper2.otf(ShapeModel.armd());
        if (!ShapeModel.armc().aefp())
        {
            System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
            fillPath.AddRectangle(rectangleF);
            Canvas.__n5feceb66ffc86f38d952786c(brush, fillPath);
        }
        // The lines run from the first point to the middle point (num10,num9), and from there to
        // the third point.
        Canvas.__n6b86b273ff34fce19d6b804e(pen, num + num6 + num19, num2 + num5 + num20, num + num10 + num19, num2 + num9 + num20);
        Canvas.__n6b86b273ff34fce19d6b804e(pen, num + num10 + num19, num2 + num9 + num20, num + num8 + num19, num2 + num7 + num20);
        // DrawFill is overridden below, so this call runs this class's second pass, which
        // recomputes the same offsets before working with the box.
        DrawFill();
    }

    internal override void DrawFill()
    {
        float num = ShapeModel.arlx();
        float num2 = ShapeModel.arly();
        float num3 = ShapeModel.arlu();
        float num4 = ShapeModel.arlv();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        // This repeats the drawing method's point and overflow computation so the box lands in the
        // same place. The two copies must be changed together, or the box would drift away from
        // the filled rectangle.
        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 5)
        {
            num6 = System.Convert.ToSingle(ShapeModel.arlg.mld[5]) / 100000f * ShapeModel.arlu();
            num5 = System.Convert.ToSingle(ShapeModel.arlg.mld[4]) / 100000f * ShapeModel.arlv();
            num8 = System.Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
            num7 = System.Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
            num10 = System.Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
            num9 = System.Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
        }
        else
        {
            num6 = -0.46667f * ShapeModel.arlu();
            num5 = 1.125f * ShapeModel.arlv();
            num8 = -0.08333f * ShapeModel.arlu();
            num7 = 0.1875f * ShapeModel.arlv();
            num10 = -0.16667f * ShapeModel.arlu();
            num9 = 0.1875f * ShapeModel.arlv();
        }
        float num11;
        if (num10 <= ((num6 > num8) ? num8 : num6))
        {
            num11 = num10;
        }
        else if (num6 <= num8)
        {
            num11 = num6;
        }
        else
        {
            num11 = num8;
        }
        float num12 = num11;
        float num13;
        if (num10 >= ((num6 < num8) ? num8 : num6))
        {
            num13 = num10;
        }
        else if (num6 >= num8)
        {
            num13 = num6;
        }
        else
        {
            num13 = num8;
        }
        float num14;
        if (num9 <= ((num5 > num7) ? num7 : num5))
        {
            num14 = num9;
        }
        else if (num5 <= num7)
        {
            num14 = num5;
        }
        else
        {
            num14 = num7;
        }
        float num16;
        if (num9 >= ((num5 < num7) ? num7 : num5))
        {
            num16 = num9;
        }
        else if (num5 >= num7)
        {
            num16 = num5;
        }
        else
        {
            num16 = num7;
        }
        float num17 = 0f;
        float num18 = 0f;
        float num19 = 0f;
        float num20 = 0f;
        if (num12 < 0f)
        {
            num19 = -num12;
        }
        if (num13 > num3)
        {
            num17 = num13 - num3;
        }
        if (num16 > num4)
        {
            num18 = num16 - num4;
        }
        if (num14 < 0f)
        {
            num20 = -num14;
        }
        if (ShapeModel.army())
        {
            num6 = -num6 + num3;
            num8 = -num8 + num3;
            num10 = -num10 + num3;
            num19 = num17;
        }
        if (ShapeModel.armx())
        {
            num5 = -num5 + num4;
            num7 = -num7 + num4;
            num9 = -num9 + num4;
            num20 = num18;
        }
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(num + num19, num2 + num20, num3, num4);
        // When akwo() is false, the box shrinks by half of akwu() on every side. For example, a
        // value of 2 takes 1 off each edge, which keeps the content inside the stroke.
        if (!ShapeModel.armd().akwo())
        {
            rectangleF.Inflate(-(ShapeModel.armd().akwu() / 2f), -(ShapeModel.armd().akwu() / 2f));
        }
        // num21 is derived from arme(). For the two left-bar kinds it moves the left edge right;
        // for the two right-bar kinds it trims the width. Any other kind leaves the box as it is.
        float num21 = DrawingHelper2.otf(ShapeModel.arme());
        if (ShapeModel.armg() == ShapeKind2.LeftBar || ShapeModel.armg() == ShapeKind2.LeftBarBorder)
        {
            rectangleF.X += num21;
        }
        else if (ShapeModel.armg() == ShapeKind2.RightBar || ShapeModel.armg() == ShapeKind2.RightBarBorder)
        {
            rectangleF.Width -= num21;
        }
        // The hdr offset is subtracted only when arkv exists and arls() returns 0. Otherwise both
        // offsets stay 0 and the box is not moved.
        float num22 = 0f;
        float num23 = 0f;
        if (ShapeModel.arkv != null)
        {
            if (ShapeModel.arkv.arls() == 0)
            {
                ShapeBase.hdr(ShapeModel, out num22, out num23);
            }
        }
        rectangleF.X -= num22;
        rectangleF.Y -= num23;
        // The final box, already shrunk, bar-adjusted and offset, is passed with the model's other
        // settings to DrawingHelper2.otf on Canvas.
        DrawingHelper2.otf(Canvas, ShapeModel, rectangleF, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
    }
}
