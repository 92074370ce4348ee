/*
 * Builds a block arrow outline inside a rectangle: a centred shaft of width ka joined to a
 * triangular head that spans the full width. Two optional adjustment values in 100000ths size the
 * shaft width and the shaft length, which together fix the head length. ShapeData.arme picks
 * whether the head points down (1 or 4) or up (2 or 3). A zero or negative shaft width can take
 * shortcut paths instead of the seven-point outline, which is otherwise closed before return.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ComplexShape : ShapePainter2
    {
        internal ComplexShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3)
            : base(A_0, A_1, A_2, A_3)
        { }
        internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
        {
            float ka = 1f;
            float num = 1f;
            var pointFArray = new PointF[7];
            var graphicsPath = new GraphicsPath();

            // ratio makes the head length follow the width on tall rectangles. For 100 wide by 200
            // high, ratio is 2 and the default gives num = 200 * (1 - 50000 / 200000) = 150,
            // leaving a 50-high head, the same as Width * 0.5. On wide rectangles ratio is 1 and
            // the head is Height times the fraction.
            float ratio = A_0.Height > A_0.Width ? A_0.Height / A_0.Width : 1f;
            if (ShapeData.armr != null && ShapeData.armr.mmn.Count > 0)
            {
                // ka is the shaft width and num the shaft length, both from 100000ths; a single
                // value leaves the second at its default of 50000.
                ka = A_0.Width * Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f;
                num = A_0.Height * (1f - (ShapeData.armr.mmn.Count > 1 ? Convert.ToSingle(ShapeData.armr.mmn[1]) : 50000f) / (100000f * ratio));
            }
            else
            {
                ka = A_0.Width * 0.5f;
                num = A_0.Height * (1f - 50000f / (100000f * ratio));
            }

            // With no shaft, num equal to Height means the head has no length, so only a bar along
            // the top edge and a stroke down the middle are drawn. num at or below zero means the
            // head fills the box, giving a triangle with its apex at top centre whatever arme is.
            // Any other num falls through to the normal outline with a zero-width shaft.
            if (ka <= 0f)
            {
                if (num == A_0.Height)
                {
                    pointFArray[0] = new PointF(A_0.X,
                        A_0.Y);
                    pointFArray[1] = new PointF(A_0.X + A_0.Width / 2.0f,
                        A_0.Y);
                    pointFArray[2] = new PointF(A_0.Width + A_0.X,
                        A_0.Y);
                    pointFArray[3] = new PointF(A_0.Width / 2.0f + A_0.X,
                        A_0.Height + A_0.Y);
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                    // This segment starts again from the top middle instead of continuing from the
                    // last point, so the path holds an open T of lines rather than a closed
                    // figure.
                    graphicsPath.AddLine(pointFArray[1], pointFArray[3]);
                    return graphicsPath;
                }
                if (num <= 0f)
                {
                    pointFArray[0] = new PointF(A_0.Width / 2.0f + A_0.X,
                        A_0.Y);
                    pointFArray[1] = new PointF(A_0.Width + A_0.X,
                        A_0.Height + A_0.Y);
                    pointFArray[2] = new PointF(A_0.X,
                        A_0.Height + A_0.Y);
                    graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                    graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                    graphicsPath.AddLine(pointFArray[2], pointFArray[0]);
                    return graphicsPath;
                }
            }

            int num4 = ShapeData.arme;
            // Cases 1 and 4 trace clockwise from the shaft's top-left corner: the shaft runs down
            // to y = num, out to the right edge, down to the apex at bottom centre, back to the
            // left edge and in to the shaft.
            switch (num4)
            {
                case 1:
                case 4:
                    pointFArray[0] = new PointF((A_0.Width - ka) / 2.0f + A_0.X,
                        A_0.Y);
                    pointFArray[1] = new PointF((A_0.Width - ka) / 2.0f + ka + A_0.X,
                        A_0.Y);
                    pointFArray[2] = new PointF((A_0.Width - ka) / 2.0f + ka + A_0.X,
                        num + A_0.Y);
                    pointFArray[3] = new PointF(A_0.Width + A_0.X,
                        num + A_0.Y);
                    pointFArray[4] = new PointF(A_0.Width / 2.0f + A_0.X,
                        A_0.Height + A_0.Y);
                    pointFArray[5] = new PointF(A_0.X,
                        num + A_0.Y);
                    pointFArray[6] = new PointF((A_0.Width - ka) / 2.0f + A_0.X,
                        num + A_0.Y);
                    break;
                // Cases 2 and 3 mirror that vertically: the head's base sits at Height - num from
                // the top, the apex is at top centre, and the shaft runs from the base to the
                // bottom edge.
                case 2:
                case 3:
                    pointFArray[0] = new PointF(A_0.X,
                        A_0.Height - num + A_0.Y);
                    pointFArray[1] = new PointF(A_0.Width / 2.0f + A_0.X,
                        A_0.Y);
                    pointFArray[2] = new PointF(A_0.Width + A_0.X,
                        A_0.Height - num + A_0.Y);
                    pointFArray[3] = new PointF((A_0.Width - ka) / 2.0f + ka + A_0.X,
                        A_0.Height - num + A_0.Y);
                    pointFArray[4] = new PointF((A_0.Width - ka) / 2.0f + ka + A_0.X,
                        A_0.Height + A_0.Y);
                    pointFArray[5] = new PointF((A_0.Width - ka) / 2.0f + A_0.X,
                        A_0.Height + A_0.Y);
                    pointFArray[6] = new PointF((A_0.Width - ka) / 2.0f + A_0.X,
                        A_0.Height - num + A_0.Y);
                    break;
            }

            // The seven segments plus CloseFigure join the last point back to the first, so the
            // outline fills as one polygon.
            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
            graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
            graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
            graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
            graphicsPath.AddLine(pointFArray[5], pointFArray[6]);
            graphicsPath.AddLine(pointFArray[6], pointFArray[0]);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
