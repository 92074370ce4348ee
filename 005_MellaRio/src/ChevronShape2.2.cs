/*
 * Builds the outline of a four-pointed star inside a rectangle, with outer points at the edge
 * midpoints and inward corners at the diagonals on a smaller ellipse. An optional first adjustment
 * value, in 100000ths, sets how far those inner corners reach from the centre. The override
 * returns a GraphicsPath of eight joined segments and does not call CloseFigure.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

    internal class ChevronShape2 : ShapePainter2
    {
        internal ChevronShape2(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3)
            : base(A_0, A_1, A_2, A_3)
        { }
        internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
        {
            float left = A_0.X;
            float top = A_0.Y;
            float width = A_0.Width;
            float height = A_0.Height;
            // num2 is the inner corners' vertical half-reach. Both branches reduce to height times
            // the fraction, because Min picks height when the box is wider and Max picks height
            // otherwise. For example, height 100 with the default 13542 gives 13.542.
            float num2;
            if (ShapeData.armr != null && ShapeData.armr.mmn.Count > 0)
            {
                if (width > height)
                {
                    num2 = Math.Min(width, height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
                }
                else
                {
                    num2 = Math.Max(width, height) * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
                }
            }
            else
            {
                if (width > height)
                {
                    num2 = Math.Min(width, height) * 13542f / 100000f;
                }
                else
                {
                    num2 = Math.Max(width, height) * 13542f / 100000f;
                }
            }

            // innerHeight comes out as 2 * num2, and innerWidth keeps the rectangle's aspect
            // ratio; for a 200 by 100 box with the default, that is 27.084 high by 54.168 wide.
            float num = height / 2f - num2;
            float innerHeight = height - 2f * num;
            float innerWidth = innerHeight * width / height;
            var graphicsPath = new GraphicsPath();
            var pointFArray = new PointF[3];
            // Each pass covers one quadrant, counter-clockwise from the right midpoint: the outer
            // point at k*90 degrees, the inner corner at 45 + k*90, then the next outer point.
            // Sine is negated because screen y grows downward. For 200 by 100 the first inner
            // corner lands about 19.15 right of and 9.58 above the centre.
            for (int num3 = 0; num3 < 4; num3++)
            {
                pointFArray[0] = new PointF((float)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(num3 * 90)) * width / 2d),
                    (float)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(num3 * 90)) * height / 2d));
                pointFArray[1] = new PointF((float)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(45 + num3 * 90)) * innerWidth / 2d),
                    (float)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(45 + num3 * 90)) * innerHeight / 2d));
                pointFArray[2] = new PointF((float)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians((num3 + 1) * 90)) * width / 2d),
                    (float)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians((num3 + 1) * 90)) * height / 2d));
                graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
            }
            return graphicsPath;
        }
    }
