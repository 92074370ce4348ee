/*
 * Builds a thick arc band between an outer ellipse filling the frame and an inner ellipse inset by
 * the thickness on every side. The constructor first sets a flip transform on interface83_0 chosen
 * by class1065_0.int_3, and that transform affects everything drawn on the canvas after it. The
 * start angle, end angle and thickness come from the first three hyperlink values, or defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class FlippedArc : ShapeBase
{
    internal FlippedArc(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
        switch (class1065_0.int_3)
        {
            case 2:
                {
                    // This maps y to Height - y, mirroring top and bottom within LayoutBounds.
                    Matrix verticalFlip = new Matrix(1f, 0f, 0f, -1f, 0f, class1065_0.LayoutBounds().Height);
                    interface83_0.SetTransform(verticalFlip);
                    break;
                }
            case 3:
                {
                    // Case 3 negates both axes and offsets by both sizes, which amounts to a
                    // 180-degree turn within LayoutBounds.
                    Matrix bothFlip = new Matrix(-1f, 0f, 0f, -1f, class1065_0.LayoutBounds().Width, class1065_0.LayoutBounds().Height);
                    interface83_0.SetTransform(bothFlip);
                    break;
                }
            case 4:
                {
                    Matrix horizontalFlip = new Matrix(-1f, 0f, 0f, 1f, class1065_0.LayoutBounds().Width, 0f);
                    interface83_0.SetTransform(horizontalFlip);
                    break;
                }
            default:
                break;
        }
    }

    internal override GraphicsPath CreatePath(RectangleF rect)
    {
        float startAngle = 0f;
        float endAngle = 0f;
        float thickness = 0f;
        float minSide = Math.Min(rect.Width, rect.Height);
        // All three values are needed. With two or fewer, every setting falls back to a default,
        // including the angles.
        if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 2)
        {
            // Angles are stored in 60000ths of a degree, so 10800000 is 180.
            startAngle = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / 60000f;
            endAngle = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / 60000f;
            thickness = minSide * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2;
        }
        else
        {
            startAngle = 180f;
            endAngle = 0f;
            // The default thickness is the shorter side times 25000 over float_2.
            thickness = minSide * 25000f / float_2;
        }
        GraphicsPath path = new GraphicsPath();
        float x = float_4;
        float y = float_5;
        float width = class1065_0.Frame().Width;
        float height = class1065_0.Frame().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        // An end angle in (180, 360] uses end - start as the sweep. Any other end wraps through
        // 360, so the default of 180 to 0 sweeps 360 - 180 + 0 = 180.
        if (endAngle > 180f && endAngle <= 360f)
        {
            path.AddArc(bounds, startAngle, endAngle - startAngle);
        }
        else
        {
            path.AddArc(bounds, startAngle, 360f - startAngle + endAngle);
        }
        if (endAngle > 180f && endAngle <= 360f)
        {
            // The inner arc runs backwards from end to start with a negative sweep. CloseFigure
            // can then join its end to the outer arc's start, forming the band.
            path.AddArc(x + thickness, y + thickness, width - 2f * thickness, height - 2f * thickness, endAngle, -(endAngle - startAngle));
        }
        else
        {
            path.AddArc(x + thickness, y + thickness, width - 2f * thickness, height - 2f * thickness, endAngle, -(360f - startAngle + endAngle));
        }
        path.CloseFigure();
        return path;
    }
}
