/*
 * Builds an eight-point polygon for a horizontal arrow with a notched tail, sizing its head and
 * shaft from up to two ShapeParameter values on ShapeHost.ausc and pointing it by ShapeHost.aurq.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

class ArrowShape : ShapeBase {
    internal ArrowShape(RenderContext context, float width, float height, ShapeStyle shapeStyle) : base(context, width, height, shapeStyle) {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftHeight = 0;
        float headLength = 0;
        // Head length is the fraction (21600 - value)/21600 of the width and shaft height is
        // (10800 - value)/10800 of the height; for example 16200 gives a head of 0.25 width and
        // 5400 gives a shaft of half the height.
        if (ShapeHost.ausc.agss.Count == 2) {
            headLength = width * (Convert.ToSingle(21600 - ((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
            shaftHeight = height * Convert.ToSingle(10800 - ((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) / 10800f;
        }
        else if (ShapeHost.ausc.agss.Count == 1) {
            // With a single parameter, an xzf() code of 327 marks it as the head value; otherwise
            // it is read as the shaft value, and the other measure takes its default fraction.
            if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327) {
                headLength = width * (Convert.ToSingle(21600 - ((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
                shaftHeight = height * 0.46666667f;
            }
            else {
                headLength = width * 0.23333333f;
                shaftHeight = height * Convert.ToSingle(10800 - ((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 10800f;
            }
        }
        else {
            headLength = width * 0.23333333f;
            shaftHeight = height * 0.46666667f;
        }
        GraphicsPath path = new GraphicsPath();
        float shaftTop = (height - shaftHeight) / 2;
        // shaftTop + shaftHeight/2 equals height/2, so the notch depth is headLength scaled by
        // shaftHeight/height: height 100, shaft 50 and head 25 give a notch of 12.5.
        float notch = shaftHeight / 2 / (shaftTop + shaftHeight / 2) * headLength;
        PointF[] points = new PointF[8];
        // Cases 3 and 4 mirror 1 and 2 so the head points left; for other values every point stays
        // at (0,0).
        switch (ShapeHost.aurq) {
        case 1:
        case 2:
            points[0] = new PointF(x, y + shaftTop);
            points[1] = new PointF(x + width - headLength, y + shaftTop);
            points[2] = new PointF(x + width - headLength, y);
            points[3] = new PointF(x + width, y + height / 2);
            points[4] = new PointF(x + width - headLength, y + height);
            points[5] = new PointF(x + width - headLength, y + height - shaftTop);
            points[6] = new PointF(x, y + height - shaftTop);
            points[7] = new PointF(x + notch, y + shaftTop + shaftHeight / 2);
            break;
        case 3:
        case 4:
            points[0] = new PointF(x + width, y + shaftTop);
            points[1] = new PointF(x + headLength, y + shaftTop);
            points[2] = new PointF(x + headLength, y);
            points[3] = new PointF(x, y + height / 2);
            points[4] = new PointF(x + headLength, y + height);
            points[5] = new PointF(x + headLength, y + height - shaftTop);
            points[6] = new PointF(x + width, y + height - shaftTop);
            points[7] = new PointF(x + width - notch, y + shaftTop + shaftHeight / 2);
            break;
        }
        path.AddPolygon(points);
        return path;
    }
}
