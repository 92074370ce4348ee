/*
 * Builds the outline of a box with a three-segment bent line and a vertical rule, and places the
 * text drawn inside that box. Four control points come from the element's adjustment list or from
 * fixed defaults, scaled by armk() and arml(). The outline method and LayoutContent both work out
 * how far those points reach past the box and shift the box by that amount, so the two must change
 * together. The constructor picks a mirror matrix from arlj and passes it to graphics before
 * either method runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter135 : ShapeElement
{
    internal ItemPainter135(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
        // Values 2, 3 and 4 each build a mirror matrix. Its translation uses arnp()'s Width or
        // Height, so mirrored points land back inside that size. Value 1, or any other value, adds
        // no matrix.
        switch (element.arlj)
        {
            case 2:
                // Maps (x, y) to (x, Height - y): with Height 80, a point at y 10 moves to y 70.
                Matrix flipVertical = new Matrix(1, 0, 0, -1, 0, element.arnp().Height);
                graphics.__n6b86b273ff34fce19d6b804e(flipVertical);
                break;
            case 3:
                // Negates both axes, then translates by Width and Height, so (0, 0) lands at the
                // opposite corner (Width, Height).
                Matrix flipBoth = new Matrix(-1, 0, 0, -1, element.arnp().Width, element.arnp().Height);
                graphics.__n6b86b273ff34fce19d6b804e(flipBoth);
                break;
            case 4:
                Matrix flipHorizontal = new Matrix(-1, 0, 0, 1, element.arnp().Width, 0);
                graphics.__n6b86b273ff34fce19d6b804e(flipHorizontal);
                break;
            case 1:
                break;
        }
    }

    /// <summary>
    /// Returns the frame rectangle and the line segments as figures of one path, each coordinate
    /// measured from the top-left corner of bounds.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float x1 = 0;
        float y1 = 0;
        float x2 = 0;
        float y2 = 0;
        float x3 = 0;
        float y3 = 0;
        float x4 = 0;
        float y4 = 0;
        // Values come in y,x pairs: odd indexes scale by armk, even by arml. Eight entries are
        // read; a shorter list takes the defaults.
        if (element.arlw != null && element.arlw.mls.Count > 7)
        {
            x1 = Convert.ToSingle(element.arlw.mls[1]) / 100000 * element.armk();
            y1 = Convert.ToSingle(element.arlw.mls[0]) / 100000 * element.arml();
            x2 = Convert.ToSingle(element.arlw.mls[3]) / 100000 * element.armk();
            y2 = Convert.ToSingle(element.arlw.mls[2]) / 100000 * element.arml();
            x3 = Convert.ToSingle(element.arlw.mls[5]) / 100000 * element.armk();
            y3 = Convert.ToSingle(element.arlw.mls[4]) / 100000 * element.arml();
            x4 = Convert.ToSingle(element.arlw.mls[7]) / 100000 * element.armk();
            y4 = Convert.ToSingle(element.arlw.mls[6]) / 100000 * element.arml();
        }
        else
        {
            // With armk() 120 and arml() 80, the defaults give points near (-10, 15), (-20, 15),
            // (-20, 80) and (-10.7, 90.4). The line therefore sits left of the box, and its end
            // drops below it.
            x1 = -(0.08333f) * element.armk();
            y1 = (0.1875f) * element.arml();
            x2 = -(0.16667f) * element.armk();
            y2 = (0.1875f) * element.arml();
            x3 = -(0.16667f) * element.armk();
            y3 = (1.0f) * element.arml();
            x4 = -(0.08918f) * element.armk();
            y4 = (1.12963f) * element.arml();
        }

        // Nested ternaries pick the minimum and maximum of the four x and four y values. In the
        // default example, minX is about -20 and maxY about 90.4.
        float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
        minX = x4 > minX ? minX : x4;
        float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
        maxX = x4 < maxX ? maxX : x4;
        float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
        minY = y4 > minY ? minY : y4;
        float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
        maxY = y4 < maxY ? maxY : y4;

        // offsetX and offsetY move everything right or down by however far a point reaches past
        // the left or top edge. overflowX and overflowY hold how far points reach past the right
        // or bottom edge. With the defaults and bounds of 120 by 80, offsetX is about 20 and
        // overflowY about 10.4.
        float offsetX = 0;
        float overflowX = 0;
        float offsetY = 0;
        float overflowY = 0;
        if (minX < 0)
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

        if (minY < 0)
        {
            offsetY = -minY;
        }

        // Mirroring turns each x into width - x. The point that reached overflowX past the right
        // edge now sits overflowX left of 0, so offsetX switches to overflowX to bring it back to
        // 0.
        if (element.arno())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            offsetX = overflowX;
        }

        if (element.arnn())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            offsetY = overflowY;
        }

        RectangleF frame = new RectangleF(left + offsetX, top + offsetY, width, height);
        path.AddRectangle(frame);
        // StartFigure before each later AddLine keeps the segments from being joined. Without it,
        // GDI+ would also draw a stray join from (x4, y4) to the start of the vertical line at
        // (x1, top).
        path.AddLine(left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
        path.StartFigure();
        path.AddLine(left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
        path.StartFigure();
        path.AddLine(left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
        path.StartFigure();
        path.AddLine(left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
        return path;
    }

    /// <summary>
    /// Repeats the outline's point and offset math so the text box sits on the shifted frame. It
    /// then trims the box and hands it to the text drawing call.
    /// </summary>
    internal override void LayoutContent()
    {
        float left = element.armn();
        float top = element.armo();
        float width = element.armk();
        float height = element.arml();
        float x1 = 0;
        float y1 = 0;
        float x2 = 0;
        float y2 = 0;
        float x3 = 0;
        float y3 = 0;
        float x4 = 0;
        float y4 = 0;
        // As in the outline, a list of fewer than eight entries takes the defaults.
        if (element.arlw != null && element.arlw.mls.Count > 7)
        {
            x1 = Convert.ToSingle(element.arlw.mls[1]) / 100000 * element.armk();
            y1 = Convert.ToSingle(element.arlw.mls[0]) / 100000 * element.arml();
            x2 = Convert.ToSingle(element.arlw.mls[3]) / 100000 * element.armk();
            y2 = Convert.ToSingle(element.arlw.mls[2]) / 100000 * element.arml();
            x3 = Convert.ToSingle(element.arlw.mls[5]) / 100000 * element.armk();
            y3 = Convert.ToSingle(element.arlw.mls[4]) / 100000 * element.arml();
            x4 = Convert.ToSingle(element.arlw.mls[7]) / 100000 * element.armk();
            y4 = Convert.ToSingle(element.arlw.mls[6]) / 100000 * element.arml();
        }
        else
        {
            x1 = -(0.08333f) * element.armk();
            y1 = (0.1875f) * element.arml();
            x2 = -(0.16667f) * element.armk();
            y2 = (0.1875f) * element.arml();
            x3 = -(0.16667f) * element.armk();
            y3 = (1.0f) * element.arml();
            x4 = -(0.08918f) * element.armk();
            y4 = (1.12963f) * element.arml();
        }

        float minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
        minX = x4 > minX ? minX : x4;
        float maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
        maxX = x4 < maxX ? maxX : x4;
        float minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
        minY = y4 > minY ? minY : y4;
        float maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
        maxY = y4 < maxY ? maxY : y4;

        float offsetX = 0;
        float overflowX = 0;
        float offsetY = 0;
        float overflowY = 0;
        if (minX < 0)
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

        if (minY < 0)
        {
            offsetY = -minY;
        }

        // Only the offsets are swapped here; the points are not mirrored, because the text box
        // uses nothing but the offsets.
        if (element.arno())
        {
            offsetX = overflowX;
        }

        if (element.arnn())
        {
            offsetY = overflowY;
        }

        RectangleF textBounds = new RectangleF(left + offsetX, top + offsetY, width, height);
        // Unless akxe() is true, the box shrinks by half of akxk() on every side. With akxk() 4, a
        // 120 by 80 box becomes 116 by 76, moved 2 right and 2 down.
        if (!element.armt().akxe())
        {
            textBounds.Inflate(-(element.armt().akxk() / 2f), -(element.armt().akxk() / 2f));
        }

        // Left and BottomLeft move the box right by the padding without narrowing it. Right and
        // BottomRight narrow it without moving it. Other kinds leave it unchanged.
        float padding = ShapeGeometry2.GetFontPadding(element.armu());
        if (element.armw() == ShapeKind2.Left || element.armw() == ShapeKind2.BottomLeft)
        {
            textBounds.X = textBounds.X + padding;
        }
        else if (element.armw() == ShapeKind2.Right || element.armw() == ShapeKind2.BottomRight)
        {
            textBounds.Width = textBounds.Width - padding;
        }

        float shiftX = 0;
        float shiftY = 0;
        // The shift applies only when arll exists and armi() gives 0. It is subtracted, so
        // positive values move the text left and up.
        if (element.arll != null && (int)element.arll.armi() == 0)
        {
            ShapeElement.ComputeOffset(element, out shiftX, out shiftY);
        }

        textBounds.X = textBounds.X - shiftX;
        textBounds.Y = textBounds.Y - shiftY;
        ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
    }
}
