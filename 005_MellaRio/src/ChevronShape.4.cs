/*
 * Builds the outline of a six-point chevron inside a given rectangle and places the shape's text.
 * The depth of the point and of the notch comes from the first entry of element.arlw.mls. That
 * entry is read as a fraction out of 100000 of the shorter side, or half that side when the list
 * is null or empty. The arlj value picks the direction: 1 or 2 points right, 3 or 4 points left,
 * and any other value returns an empty path. LayoutContent narrows the element's rectangle before
 * passing it to ShapeGeometry2.DrawRotatedText.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ChevronShape : ShapeElement
{
    internal ChevronShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) : base(A_0, A_1, A_2, A_3)
    {

    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float num = Math.Min(width, height);
        PointF[] apt2 = new PointF[6];
        float num4 = 0f;
        if (element.arlw != null && element.arlw.mls.Count > 0)
        {
            // Example: width 200, height 100 and an entry of 25000 give 100 * 25000 / 100000 = 25
            // units of depth.
            num4 = num * (Convert.ToSingle(element.arlw.mls[0]) / 100000f);
        }
        else
        {
            num4 = num * 0.5f;
        }
        switch (element.arlj)
        {
            case 1:
            case 2:
                {
                    // With the default depth of 50 in a 200 by 100 box, the points run (0,0),
                    // (150,0), (200,50), (150,100), (0,100), (50,50) from the box corner.
                    apt2[0] = new PointF(x, y);
                    apt2[1] = new PointF(x + width - num4, y);
                    apt2[2] = new PointF(x + width, y + height / 2f);
                    apt2[3] = new PointF(x + width - num4, y + height);
                    apt2[4] = new PointF(x, y + height);
                    apt2[5] = new PointF(x + num4, y + height / 2f);
                    graphicsPath.AddPolygon(apt2);
                    break;
                }
            case 3:
            case 4:
                {
                    apt2[0] = new PointF(x + width, y);
                    apt2[1] = new PointF(x + num4, y);
                    apt2[2] = new PointF(x, y + height / 2f);
                    apt2[3] = new PointF(x + num4, y + height);
                    apt2[4] = new PointF(x + width, y + height);
                    apt2[5] = new PointF(x + width - num4, y + height / 2f);

                    // The mirrored points are joined edge by edge, and the sixth line returns to
                    // the first point.
                    graphicsPath.AddLine(apt2[0], apt2[1]);
                    graphicsPath.AddLine(apt2[1], apt2[2]);
                    graphicsPath.AddLine(apt2[2], apt2[3]);
                    graphicsPath.AddLine(apt2[3], apt2[4]);
                    graphicsPath.AddLine(apt2[4], apt2[5]);
                    graphicsPath.AddLine(apt2[5], apt2[0]);


                    break;
                }
        }
        return graphicsPath;
    }

    internal override void LayoutContent()
    {
        float num = 0f;
        float num2 = 0f;
        RectangleF rectangleF = element.armr();
        if (!element.armt().akxe())
        {
            // A negative amount shrinks each side by half of akxk, so the width and the height
            // each lose the full akxk.
            rectangleF.Inflate((0f - element.armt().akxk()) / 2f, (0f - element.armt().akxk()) / 2f);
        }
        // The third is taken from the width of armr(), not from the shrunk copy. Example: width
        // 300 and padding 4 give 100 + 4 = 104 to take off below.
        num = element.armr().Width / 3f;
        num2 = ShapeGeometry2.GetFontPadding(element.armu());
        if (element.armw() == ShapeKind2.b)
        {
            // For kinds b and d the box moves right and narrows by the same amount, and for c and a
            // it loses width on the right. Any other kind leaves the box unchanged.
            rectangleF.X += num2 + num;
            rectangleF.Width -= num2 + num;
        }
        else if (element.armw() == ShapeKind2.c)
        {
            rectangleF.Width -= num2 + num;
        }
        else if (element.armw() == ShapeKind2.d)
        {
            rectangleF.X += num2 + num;
            rectangleF.Width -= num2 + num;
        }
        else if (element.armw() == ShapeKind2.a)
        {
            rectangleF.Width -= num2 + num;
        }
        ShapeGeometry2.DrawRotatedText(graphics, element, rectangleF, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
    }
}
