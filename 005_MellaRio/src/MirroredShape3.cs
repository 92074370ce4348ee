/*
 * Builds a rectangle outline with a line between two adjustable points, and lays out text in the
 * same box. Both the outline and the text box are moved so that points falling left of or above
 * the box stay inside the area. The constructor first hands graphics a reflection matrix chosen by
 * element.arlj. __n5feceb66ffc86f38d952786c builds the outline for the bounds it is given.
 * LayoutContent repeats the same offset arithmetic on the element's own box before drawing rotated
 * text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape3 : ShapeElement
{
    internal MirroredShape3(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
        // Case 4 maps x to Width minus x, case 3 reflects both x and y across the box, and case 2
        // maps y to Height minus y; any other value passes no matrix.
        switch (element.arlj)
        {
            case 4:
            {
                Matrix mtx24 = new Matrix(-1f, 0f, 0f, 1f, element.arnp().Width, 0f);
                graphics.__n6b86b273ff34fce19d6b804e(mtx24);
                break;
            }
            case 3:
            {
                Matrix mtx = new Matrix(-1f, 0f, 0f, -1f, element.arnp().Width, element.arnp().Height);
                graphics.__n6b86b273ff34fce19d6b804e(mtx);
                break;
            }
            case 2:
            {
                Matrix mtx2 = new Matrix(1f, 0f, 0f, -1f, 0f, element.arnp().Height);
                graphics.__n6b86b273ff34fce19d6b804e(mtx2);
                break;
            }
        }
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath extrusionPath = new GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float y1;
        float x1;
        float y2;
        float x2;
        // Values are in 1/100000 of a size, so 18750 gives 0.1875. A list with fewer than four
        // entries uses the defaults.
        if (element.arlw != null && element.arlw.mls.Count > 3)
        {
            y1 = Convert.ToSingle(element.arlw.mls[0]) / 100000f * element.arml();
            x1 = Convert.ToSingle(element.arlw.mls[1]) / 100000f * element.armk();
            y2 = Convert.ToSingle(element.arlw.mls[2]) / 100000f * element.arml();
            x2 = Convert.ToSingle(element.arlw.mls[3]) / 100000f * element.armk();
        }
        else
        {
            y1 = 0.1875f * element.arml();
            x1 = -0.08333f * element.armk();
            y2 = 1.125f * element.arml();
            x2 = -0.38333f * element.armk();
        }
        // With no list and a 100 by 80 box, the defaults give y1 15, x1 about -8.33, y2 90 and x2
        // about -38.33, so offsetX becomes 38.33, overflowY becomes 10 and offsetY stays 0.
        float minX = Math.Min(x1, x2);
        float maxX = Math.Max(x1, x2);
        float minY = Math.Min(y1, y2);
        float maxY = Math.Max(y1, y2);
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        // Reflection replaces the left or top offset with the matching overflow. In the example,
        // arnn() turns y1 into 65 and y2 into -10, and offsetY of 10 brings y2 back to the top
        // edge.
        if (element.arno())
        {
            x1 = width - x1;
            x2 = width - x2;
            offsetX = overflowX;
        }
        if (element.arnn())
        {
            y1 = height - y1;
            y2 = height - y2;
            offsetY = overflowY;
        }
        // The rectangle keeps its full size and only moves by the offsets; the line endpoints move
        // with it.
        RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
        extrusionPath.AddRectangle(rect);
        extrusionPath.AddLine(left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
        return extrusionPath;
    }

    internal override void LayoutContent()
    {
        float left = element.armn();
        float top = element.armo();
        float width = element.armk();
        float height = element.arml();
        float y1;
        float x1;
        float y2;
        float x2;
        // This repeats the point and offset arithmetic of the path method, except that the points
        // are not reflected, because only the offsets are used here.
        if (element.arlw != null && element.arlw.mls.Count > 3)
        {
            y1 = Convert.ToSingle(element.arlw.mls[0]) / 100000f * element.arml();
            x1 = Convert.ToSingle(element.arlw.mls[1]) / 100000f * element.armk();
            y2 = Convert.ToSingle(element.arlw.mls[2]) / 100000f * element.arml();
            x2 = Convert.ToSingle(element.arlw.mls[3]) / 100000f * element.armk();
        }
        else
        {
            y1 = 0.1875f * element.arml();
            x1 = -0.08333f * element.armk();
            y2 = 1.125f * element.arml();
            x2 = -0.38333f * element.armk();
        }
        float minX = Math.Min(x1, x2);
        float maxX = Math.Max(x1, x2);
        float minY = Math.Min(y1, y2);
        float maxY = Math.Max(y1, y2);
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        if (element.arno())
        {
            offsetX = overflowX;
        }
        if (element.arnn())
        {
            offsetY = overflowY;
        }
        RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
        // Unless akxe() is true, the box shrinks by half of akxk() on every side, so a value of 4
        // takes 4 off both the width and the height.
        if (!element.armt().akxe())
        {
            rect.Inflate(-(element.armt().akxk() / 2f), -(element.armt().akxk() / 2f));
        }
        float padding = ShapeGeometry2.GetFontPadding(element.armu());
        // Left and Justify move the box right by the padding and keep its width, 0 and Right trim
        // the padding off the width instead, and other kinds leave the box as is.
        if (element.armw() == ShapeKind2.Left || element.armw() == ShapeKind2.Justify)
        {
            rect.X += padding;
        }
        else if (element.armw() == 0 || element.armw() == ShapeKind2.Right)
        {
            rect.Width -= padding;
        }
        float shiftX = 0f;
        float shiftY = 0f;
        // The shift is computed only when arll exists and its armi() is 0; otherwise both shifts
        // stay 0 and the box does not move.
        if (element.arll != null && element.arll.armi() == 0)
        {
            ShapeElement.ComputeOffset(element, out shiftX, out shiftY);
        }
        rect.X -= shiftX;
        rect.Y -= shiftY;
        ShapeGeometry2.DrawRotatedText(graphics, element, rect, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
    }
}
