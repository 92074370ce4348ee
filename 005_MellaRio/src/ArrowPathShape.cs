/*
 * Builds the outline of a block arrow with a notched tail as one eight-point polygon inside the
 * given rectangle. Head length and shaft thickness come from the AdjustValue entries in
 * ShapeContext.aurl.agsc when there are one or two of them, and from fixed fractions of the width
 * and height otherwise. ShapeContext.InitialState decides whether the tip points right or left.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ArrowPathShape : ShapeBase2
{
    internal ArrowPathShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float headLength = 0f;
        float shaftHeight = 0f;
        // With two entries, the first sets the head to (21600 - xyp()) / 21600 of the width
        // (0x5460 is 21600) and the second sets the shaft to (10800 - xyp()) / 10800 of the height
        // (0x2a30 is 10800). For example, values 16200 and 5400 give a quarter-width head and a
        // half-height shaft.
        if (ShapeContext.aurl.agsc.Count == 2)
        {
            headLength = width * (System.Convert.ToSingle(0x5460 - ((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
            shaftHeight = height * System.Convert.ToSingle(0x2a30 - ((AdjustValue)ShapeContext.aurl.agsc[1]).xyp()) / 10800f;
        }
        else if (ShapeContext.aurl.agsc.Count == 1)
        {
            // With one entry, xyq() chooses what it drives: any value but 0x147 sets the shaft
            // height and 0x147 sets the head length, and the other dimension keeps its default
            // fraction.
            if (((AdjustValue)ShapeContext.aurl.agsc[0]).xyq() != 0x147)
            {
                headLength = width * 0.23333333f;
                shaftHeight = height * System.Convert.ToSingle(0x2a30 - ((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 10800f;
            }
            else
            {
                headLength = width * (System.Convert.ToSingle(0x5460 - ((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) / 21600f);
                shaftHeight = height * 0.46666667f;
            }
        }
        else
        {
            headLength = width * 0.23333333f;
            shaftHeight = height * 0.46666667f;
        }

        GraphicsPath path = new GraphicsPath();
        // margin is the gap between the shaft and the top or bottom edge. notch makes the tail cut
        // slope like the head, because notch / (shaftHeight / 2) equals headLength / (height / 2).
        // With width 100, height 60 and the defaults, headLength is about 23.33, shaftHeight 28,
        // margin 16 and notch about 10.89.
        float margin = (height - shaftHeight) / 2f;
        float notch = (shaftHeight / 2f) / (margin + shaftHeight / 2f) * headLength;
        PointF[] pointfArray = new PointF[8];
        // States 1 and 2 put the tip on the right edge and the notch on the left, and 3 and 4
        // mirror this; any other value leaves all eight points at (0,0).
        switch (ShapeContext.InitialState)
        {
            case 1:
            case 2:
                pointfArray[0] = new PointF(x, y + margin);
                pointfArray[1] = new PointF((x + width) - headLength, y + margin);
                pointfArray[2] = new PointF((x + width) - headLength, y);
                pointfArray[3] = new PointF(x + width, y + height / 2f);
                pointfArray[4] = new PointF((x + width) - headLength, y + height);
                pointfArray[5] = new PointF((x + width) - headLength, (y + height) - margin);
                pointfArray[6] = new PointF(x, (y + height) - margin);
                pointfArray[7] = new PointF(x + notch, (y + margin) + shaftHeight / 2f);
                break;
            case 3:
            case 4:
                pointfArray[0] = new PointF(x + width, y + margin);
                pointfArray[1] = new PointF(x + headLength, y + margin);
                pointfArray[2] = new PointF(x + headLength, y);
                pointfArray[3] = new PointF(x, y + height / 2f);
                pointfArray[4] = new PointF(x + headLength, y + height);
                pointfArray[5] = new PointF(x + headLength, y + height - margin);
                pointfArray[6] = new PointF(x + width, y + height - margin);
                pointfArray[7] = new PointF((x + width) - notch, (y + margin) + shaftHeight / 2f);
                break;
        }
        path.AddPolygon(pointfArray);
        return path;
    }
}
