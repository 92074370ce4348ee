/// <summary>
/// Draws a twelve-pointed star-like outline inside a bounding rectangle and lays out text in a
/// smaller central box. The path builder walks twelve equal angular steps, joining each outer point
/// to an inner point by straight lines. The inner point's ellipse size comes from an adjust value
/// read from gee.asvn.aksh[0] in hundred-thousandths, or from a fixed ratio when that list is
/// empty. DrawShape passes the text box and several gee values to DrawingHelper.ayvy.
/// </summary>
internal class RadialBurstShape : ShapeBase2 {
    internal RadialBurstShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF A_0) {
        float adjustValue = 0;
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        if (gee.asvn != null && gee.asvn.aksh.Count > 0)
        {
            // Example with no fallback: for a 100 by 100 box and aksh[0] = 25000, adjustValue =
            // 25, radius = 25, divHeight = 50 and divWidth = 50. The inner points then lie on an
            // ellipse half the box's size.
            adjustValue = System.Math.Min(width, height) * System.Convert.ToSingle(gee.asvn.aksh[0]) / 100000;
        }
        else
        {
            adjustValue = System.Math.Max(width, height) * 38541 / 100000;
        }
        float radius = A_0.Height / 2 - adjustValue;

        // divHeight works out to 2 * adjustValue; divWidth scales it by the box's aspect ratio.
        float divHeight = height - 2 * radius;
        float divWidth = divHeight * width / height; 
        
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

        System.Drawing.PointF[] pf = new System.Drawing.PointF[3];

        int index = 0;
        // Each step moves the angle argument by 30, and the inner control point sits at the midway
        // value (+15). The int casts truncate each coordinate toward zero.
        while (index < 12)
        {
            //Cosinus x = cx + cos(angle) * radiusX
            //Start Angle
            pf[0] = new System.Drawing.PointF(
                (int)(x + width/2 + System.Math.Cos(AngleMath2.rxm(index * 30)) * width/2),
                (int)(y + height/2 + (-System.Math.Sin(AngleMath2.rxm(index * 30))) * height/2));
            //End Angle
            pf[2] = new System.Drawing.PointF(
                (int)(x + width / 2 + System.Math.Cos(AngleMath2.rxm((index + 1) * 30)) * width / 2),
                (int)(y + height / 2 + (-System.Math.Sin(AngleMath2.rxm((index + 1) * 30)))* height / 2));
            //Control Point
            pf[1] = new System.Drawing.PointF(
                (int)(x + width / 2 + System.Math.Cos(AngleMath2.rxm(15 + (index * 30))) * 
                divWidth / 2), (int)(y + height / 2 + 
                (-System.Math.Sin(AngleMath2.rxm(15 + (index * 30)))) * divHeight / 2));

            // Consecutive segments share endpoints, so the twelve steps chain into one continuous
            // open figure.
            gp.AddLine(pf[0], pf[1]);
            gp.AddLine(pf[1], pf[2]);

            index++;
        }
        return gp;
    }

    internal override void DrawShape() {
		DrawingHelper.ayvy(
			this.gea, 
			this.gee,
            GetTextBounds(), this.gee.aswx(), this.gee.aswr(), this.gee.aswl(), this.gee.aswm(), this.gee.aswn(), this.gee.aswp());
	}

    /// <summary>
    /// Starts from a box inset 26% horizontally and 27% vertically from gee.asxg(), covering 48% of
    /// its width and height. It is then shrunk by half of vgu() when vgn() is false.
    /// </summary>
    private System.Drawing.RectangleF GetTextBounds()
    {
        System.Drawing.RectangleF layRectangleF = 
            new System.Drawing.RectangleF(gee.asxg().X + gee.asxg().Width * 0.26f, gee.asxg().Y + gee.asxg().Height * 0.27f,
                                        gee.asxg().Width * 0.48f, gee.asxg().Height * 0.48f);

        if (!gee.aswk().vgn())
        {
            layRectangleF.Inflate(-(gee.aswk().vgu() / 2f), -(gee.aswk().vgu() / 2f));
        }

        float add = 0f;
        add = DrawingHelper.ayvy(gee.aswl());

        // The amount from DrawingHelper.ayvy shifts the box right for BLine and RWing, or narrows
        // it for LWing and BarLegend; other kinds leave it unchanged.
        if (gee.aswn() == ShapeKind.BLine || gee.aswn() == ShapeKind.RWing)
        {
            layRectangleF.X += add; 
        }
        else if (gee.aswn() == ShapeKind.LWing || gee.aswn() == ShapeKind.BarLegend)
        {
            layRectangleF.Width -= add;
        }

        // Applies the offsets from gee.asvv() last, after all resizing.
        layRectangleF.X += gee.asvv().aksd();
        layRectangleF.Y += gee.asvv().aksf();

        return layRectangleF;
    }
}
