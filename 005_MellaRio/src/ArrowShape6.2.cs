/*
 * Builds a horizontal block-arrow outline inside a rectangle. GetBasisPath turns up to two
 * adjustment values, scaled against 21600, into a shaft thickness and a head position. In some
 * cases where the thickness is not positive it falls back to a line figure or a triangle.
 * Otherwise it joins seven points laid out pointing right or left according to ShapeHost.FlipMode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

    internal class ArrowShape6 : ShapeBase
    {
        internal ArrowShape6(RenderContext shape, float width, float height, ShapeStyle shapeTypeModel)
            : base(shape, width, height, shapeTypeModel)
        {

        }
        internal override GraphicsPath GetBasisPath(RectangleF rect)
        {
            // hight is the shaft's vertical thickness, centred on the mid-line. width places the
            // head base, measured from the left edge for FlipMode 1 and 2 and from the right edge
            // for 3 and 4.
            float hight = 1;
            float width = 1;
            PointF[] pointStart = new PointF[7];
            GraphicsPath path = new GraphicsPath();
            switch (ShapeHost.Adjustments.Values.Count)
            {
                case 1:
                    // With one value, id 327 makes it the head position and any other id makes it
                    // the gap above and below the shaft; the other quantity keeps its default.
                    if (((ShapeParameter)ShapeHost.Adjustments.Values[0]).GetId() == 327)
                    {
                        width = Convert.ToSingle(((ShapeParameter)ShapeHost.Adjustments.Values[0]).GetValue()) / 21600.0f * rect.Width;
                        // With rect.Height 100 the default thickness is 100 - 2 × 23.36574 ≈
                        // 53.27.
                        hight = rect.Height - 2 * (rect.Height * 0.2336574f);
                    }
                    else
                    {
                        width = rect.Width * 0.74703705f;
                        // Example: 5400 on a height of 100 is a gap of 25 on each side, leaving a
                        // shaft of 50; values of 10800 and up make the thickness zero or negative.
                        hight = rect.Height - (2 * (Convert.ToSingle(((ShapeParameter)(ShapeHost.Adjustments.Values[0])).GetValue()) / 21600.0f
                            * rect.Height));
                    }
                    break;
                case 2:
                    // With two values the positions decide, not the ids: index 0 is the head
                    // position and index 1 the gap.
                    width = Convert.ToSingle(((ShapeParameter)ShapeHost.Adjustments.Values[0]).GetValue()) / 21600.0f * rect.Width;
                    hight = rect.Height - (2 * (Convert.ToSingle(((ShapeParameter)(ShapeHost.Adjustments.Values[1])).GetValue()) / 21600.0f 
                        * rect.Height));
                    break;
                default:
                    hight = rect.Height - 2 * (rect.Height * 0.2336574f);
                    width = rect.Width * 0.74703705f;
                    break;
            }
            // A zero or negative thickness with the head at the right edge gives an unclosed
            // figure: a mid-line from the left edge meeting a full-height vertical line at the
            // right edge.
            if (hight <= 0 && width == rect.Width)
            {
                pointStart[0] = new PointF(rect.X, rect.Height / 2 + rect.Y);
                pointStart[1] = new PointF(rect.Width + rect.X, rect.Y);
                pointStart[2] = new PointF(rect.Width + rect.X, rect.Height / 2 + rect.Y);
                pointStart[3] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
                path.AddLine(pointStart[0], pointStart[2]);
                path.AddLine(pointStart[1], pointStart[2]);
                path.AddLine(pointStart[2], pointStart[3]);
                return path;
            }
            // When both are zero or negative the shape becomes a triangle from the left corners to
            // the right mid-point; other non-positive cases go on to the seven-point layout.
            if (hight <= 0 && width <= 0)
            {
                pointStart[0] = new PointF(rect.X, rect.Y);
                pointStart[1] = new PointF(rect.Width + rect.X, rect.Height / 2 + rect.Y);
                pointStart[2] = new PointF(rect.X, rect.Height + rect.Y);
                path.AddLine(pointStart[0], pointStart[1]);
                path.AddLine(pointStart[1], pointStart[2]);
                path.AddLine(pointStart[2], pointStart[0]);
                return path;
            }
            switch (ShapeHost.FlipMode)
            {
                case 1:
                case 2:
                    // Example: rect 0,0,200,100 with default adjustments puts the head base at x ≈
                    // 149.41 and the shaft edges at y ≈ 23.37 and 76.63.
                    pointStart[0] = new PointF(rect.X, (rect.Height - hight) / 2 + rect.Y);
                    pointStart[1] = new PointF(width + rect.X, (rect.Height - hight) / 2 + rect.Y);
                    pointStart[2] = new PointF(width + rect.X, rect.Y);
                    pointStart[3] = new PointF(rect.Width + rect.X, rect.Height / 2 + rect.Y);
                    pointStart[4] = new PointF(width + rect.X, rect.Height + rect.Y);
                    pointStart[5] = new PointF(width + rect.X, rect.Height - (rect.Height - hight) / 2 + rect.Y);
                    pointStart[6] = new PointF(rect.X, rect.Height - (rect.Height - hight) / 2 + rect.Y);
                    break;
                case 3:
                case 4:
                    // The tip sits at the left mid-point and the head base at rect.Width - width.
                    pointStart[0] = new PointF(rect.X, rect.Height / 2 + rect.Y);
                    pointStart[1] = new PointF(rect.Width - width + rect.X, rect.Y);
                    pointStart[2] = new PointF(rect.Width - width + rect.X, (rect.Height - hight) / 2 + rect.Y);
                    pointStart[3] = new PointF(rect.Width + rect.X, (rect.Height - hight) / 2 + rect.Y);
                    pointStart[4] = new PointF(rect.Width + rect.X, (rect.Height - hight) / 2 + hight + rect.Y);
                    pointStart[5] = new PointF(rect.Width - width + rect.X, rect.Height - (rect.Height - hight) / 2 + rect.Y);
                    pointStart[6] = new PointF(rect.Width - width + rect.X, rect.Height + rect.Y);
                    break;
                // Other FlipMode values leave every point at PointF.Empty, so the path collapses
                // to the origin.
                default:
                    break;
            }
            path.AddLine(pointStart[0], pointStart[1]);
            path.AddLine(pointStart[1], pointStart[2]);
            path.AddLine(pointStart[2], pointStart[3]);
            path.AddLine(pointStart[3], pointStart[4]);
            path.AddLine(pointStart[4], pointStart[5]);
            path.AddLine(pointStart[5], pointStart[6]);
            path.AddLine(pointStart[6], pointStart[0]);
            path.CloseFigure();
            return path;
        }
    }
