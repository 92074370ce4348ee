/*
 * Builds the outline of two horizontal bars crossed by a slanted bar, sized from the element's
 * short side and three optional adjustment values. The constructor mirrors the graphics transform
 * according to the element's flip mode, so CreatePath does no flipping of its own. CreatePath
 * turns the adjustments into a bar thickness, a crossing angle and a gap, and finds the slanted
 * bar's offsets with trigonometry. It emits one closed 20-point figure, and its vertex formulas
 * differ depending on whether the angle is acute or obtuse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RotatedCalloutShape : ShapeElement
{
    internal RotatedCalloutShape(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
        // Each matrix mirrors within the element's bounds. For example, (-1,0,0,-1,w,h) sends
        // (x,y) to (w-x,h-y), so with width 200 a point at x=50 lands at x=150. Mode 2 mirrors
        // only y and mode 4 only x. Any other mode leaves the transform untouched.
        switch (element.FlipMode)
        {
            case 3:
                var flipBoth = new Matrix(-1f, 0f, 0f, -1f, element.GetBounds().Width, element.GetBounds().Height);
                graphics.MultiplyTransform(flipBoth);
                break;
            case 2:
                var flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, element.GetBounds().Height);
                graphics.MultiplyTransform(flipVertical);
                break;
            case 4:
                var flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, element.GetBounds().Width, 0f);
                graphics.MultiplyTransform(flipHorizontal);
                break;
        }
    }

    /// <summary>
    /// The outline starts at the upper-left corner of the top bar and goes around the slanted bar's
    /// upper tip. It then follows the right ends of both bars, goes around the lower tip, and
    /// returns along the left ends. Coordinates use bounds.Width and bounds.Height offset by
    /// originX and originY, not bounds.X or bounds.Y.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        if (element.Adjustments == null)
        {
            // The defaults give a thickness of 23.52% and a gap of 11.759% of the short side, with
            // an angle of 110 degrees. With a short side of 100, that is 23.52 and 11.759. A list
            // of fewer than three values falls back to the same defaults below.
            num = element.GetShortSide() * 23520f / 100000f;
            num2 = 110f;
            num3 = element.GetShortSide() * 11759f / 100000f;
        }
        else if (element.Adjustments.Values.Count > 2)
        {
            // Values[0] to Values[2] are read only when all three exist; a shorter list uses the
            // defaults.
            num = element.GetShortSide() * Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
            // The second value is in 60000ths of a degree, so 6600000 gives 110. The other two
            // values are in 100000ths of the short side.
            num2 = Convert.ToSingle(element.Adjustments.Values[1]) / 60000f;
            num3 = element.GetShortSide() * Convert.ToSingle(element.Adjustments.Values[2]) / 100000f;
        }
        else
        {
            num = element.GetShortSide() * 23520f / 100000f;
            num2 = 110f;
            num3 = element.GetShortSide() * 11759f / 100000f;
        }

        // Obtuse angles are folded to their supplement, so 110 becomes 70 degrees. The original
        // num2 is still used below to pick which vertex formulas apply.
        float angle = num2 < 90f
            ? (float)AngleMath.ToRadians(num2)
            : (float)AngleMath.ToRadians(180f - num2);
        // The horizontal bars are inset by 13.5% of the width on each side; with a width of 200,
        // left is 27 and right is 173.
        float left = 0.135f * bounds.Width;
        float right = bounds.Width - left;
        // top centres the two bars and their gap vertically. A height of 100, thickness 23.52 and
        // gap 11.759 give (100 - 58.799) / 2 ≈ 20.6, so bottom ≈ 79.4.
        float top = (bounds.Height - num * 2f - num3) / 2f;
        float bottom = bounds.Height - top;
        // edgeX and edgeY split the thickness along the angle and place the corners at the slanted
        // bar's tips.
        float edgeY = (float)(num * Math.Cos(angle));
        float edgeX = (float)(num * Math.Sin(angle));
        float rise = top - edgeY;
        // shift is the slanted bar's horizontal travel over the height rise, and run is its travel
        // from top down to the bottom edge. baseX splits the leftover width evenly, which centres
        // the bar's horizontal span.
        float shift = (float)(rise / Math.Tan(angle));
        float run = (float)((bounds.Height - top) / Math.Tan(angle));
        float baseX = (bounds.Width - edgeX - run) / 2f;

        // A thickness of zero or less, for example from a zero first adjustment, yields an empty
        // path.
        if (num <= 0f)
        {
            return graphicsPath;
        }

        float num4 = (float)Math.Tan(angle);
        float num5;
        if (num2 < 90f)
        {
            // Each crossing x is offset from the right side by its vertical distance divided by
            // tan(angle). Moving down by one bar thickness therefore moves the crossing num /
            // tan(angle) sideways.
            num5 = bounds.Width - baseX - (num * 2f + num3 + rise) / num4;
            float num6 = bounds.Width - baseX - (rise + num + num3) / num4;
            float num7 = bounds.Width - baseX - (rise + num) / num4;
            float num8 = bounds.Width - baseX - rise / num4;
            float num9 = bounds.Width - baseX;
            float num10 = (rise + 2f * num + num3) / num4 + baseX;
            float num12 = (rise + num + num3) / num4 + baseX;
            float num13 = (rise + num) / num4 + baseX;
            PointF[] points = new PointF[20]
            {
                new PointF(originX + left, originY + top),
                new PointF(originX + baseX + shift, originY + top),
                new PointF(originX + baseX, originY + edgeY),
                new PointF(originX + baseX + edgeX, originY),
                new PointF(originX + num5 + shift, originY + top),
                new PointF(originX + right, originY + top),
                new PointF(originX + right, originY + top + num),
                new PointF(originX + num6 + shift, originY + top + num),
                new PointF(originX + num7 + shift, originY + top + num + num3),
                new PointF(originX + right, originY + top + num + num3),
                new PointF(originX + right, originY + top + num * 2f + num3),
                new PointF(originX + num8 + shift, originY + top + num * 2f + num3),
                new PointF(originX + num9 + shift, originY + bounds.Height - edgeY),
                new PointF(originX + bounds.Width - baseX - edgeX + shift, originY + bounds.Height),
                new PointF(originX + num10, originY + bottom),
                new PointF(originX + left, originY + bottom),
                new PointF(originX + left, originY + top + num + num3),
                new PointF(originX + num12, originY + top + num + num3),
                new PointF(originX + num13, originY + top + num),
                new PointF(originX + left, originY + top + num)
            };
            // points[14] to points[15] gets no AddLine of its own. GraphicsPath still joins them,
            // because each added line is connected to the end of the previous one in the open
            // figure.
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            graphicsPath.AddLine(points[3], points[4]);
            graphicsPath.AddLine(points[4], points[5]);
            graphicsPath.AddLine(points[5], points[6]);
            graphicsPath.AddLine(points[6], points[7]);
            graphicsPath.AddLine(points[7], points[8]);
            graphicsPath.AddLine(points[8], points[9]);
            graphicsPath.AddLine(points[9], points[10]);
            graphicsPath.AddLine(points[10], points[11]);
            graphicsPath.AddLine(points[11], points[12]);
            graphicsPath.AddLine(points[12], points[13]);
            graphicsPath.AddLine(points[13], points[14]);
            graphicsPath.AddLine(points[15], points[16]);
            graphicsPath.AddLine(points[16], points[17]);
            graphicsPath.AddLine(points[17], points[18]);
            graphicsPath.AddLine(points[18], points[19]);
            graphicsPath.AddLine(points[19], points[0]);
            graphicsPath.CloseFigure();
        }
        else
        {
            // The obtuse case mirrors the construction: shift is subtracted instead of added. The
            // upper tip sits at baseX + run and the lower one near baseX.
            num5 = bounds.Width - baseX - shift;
            float num15 = bounds.Width - baseX - (rise + num) / num4;
            float num16 = bounds.Width - baseX - (rise + num + num3) / num4;
            float num17 = bounds.Width - baseX - (rise + num * 2f + num3) / num4;
            float num18 = bounds.Width - baseX - (rise + num * 2f + num3 + top) / num4;
            float num19 = (rise + num * 2f + num3) / num4 + baseX;
            float num20 = (rise + num) / num4 + baseX;
            float num21 = (rise + num + num3) / num4 + baseX;
            PointF[] points = new PointF[20]
            {
                new PointF(originX + left, originY + top),
                new PointF(originX + num19 - shift, originY + top),
                new PointF(originX + baseX + run, originY),
                new PointF(originX + baseX + run + edgeX, originY + edgeY),
                new PointF(originX + num5, originY + top),
                new PointF(originX + right, originY + top),
                new PointF(originX + right, originY + top + num),
                new PointF(originX + num15, originY + top + num),
                new PointF(originX + num16, originY + top + num + num3),
                new PointF(originX + right, originY + top + num + num3),
                new PointF(originX + right, originY + top + num * 2f + num3),
                new PointF(originX + num17, originY + top + num * 2f + num3),
                new PointF(originX + num18, originY + bounds.Height),
                new PointF(originX + baseX - shift, originY + bounds.Height - edgeY),
                new PointF(originX + baseX, originY + bottom),
                new PointF(originX + left, originY + bottom),
                new PointF(originX + left, originY + top + num + num3),
                new PointF(originX + num20 - shift, originY + top + num + num3),
                new PointF(originX + num21 - shift, originY + top + num),
                new PointF(originX + left, originY + top + num)
            };
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[3]);
            graphicsPath.AddLine(points[3], points[4]);
            graphicsPath.AddLine(points[4], points[5]);
            graphicsPath.AddLine(points[5], points[6]);
            graphicsPath.AddLine(points[6], points[7]);
            graphicsPath.AddLine(points[7], points[8]);
            graphicsPath.AddLine(points[8], points[9]);
            graphicsPath.AddLine(points[9], points[10]);
            graphicsPath.AddLine(points[10], points[11]);
            graphicsPath.AddLine(points[11], points[12]);
            graphicsPath.AddLine(points[12], points[13]);
            graphicsPath.AddLine(points[13], points[14]);
            graphicsPath.AddLine(points[15], points[16]);
            graphicsPath.AddLine(points[16], points[17]);
            graphicsPath.AddLine(points[17], points[18]);
            graphicsPath.AddLine(points[18], points[19]);
            graphicsPath.AddLine(points[19], points[0]);
            graphicsPath.CloseFigure();
        }

        return graphicsPath;
    }
}
