/*
 * DrawFrame fills and outlines the armr() area. PaintContent then narrows that area by the
 * outline, the font padding and the arme() margins, and passes it to
 * ShapeGeometry2.DrawRotatedText.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextBoxShape : ShapeElement
{
    internal TextBoxShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    private static void DrawFrame(RenderContext A_0, ShapeStyle3 A_1)
    {
        EdgeKind beginKind = default(EdgeKind);
        EdgeKind endKind = default(EdgeKind);
        Pen pen = null;
        if (!A_1.arms().aegf())
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(A_1.armr());
            Brush brush = ShapeGeometry2.CreatePathBrush(A_1.arms(), graphicsPath);
            A_0.__n6b86b273ff34fce19d6b804e(brush, A_1.armr());
        }
        // With armt().akxe() true, no outline is drawn. Otherwise both edge kinds are set to None
        // while the pen is made, so the pen is built without them. The saved kinds are restored
        // afterwards, leaving the style unchanged.
        if (A_1.armt().akxe())
        {
            return;
        }
        beginKind = A_1.armt().akxl();
        endKind = A_1.armt().akxn();
        A_1.armt().akxf(EdgeKind.None);
        A_1.armt().akxd(EdgeKind.None);
        pen = ShapeGeometry2.CreatePen(A_1.armt());
        // When akxk() is 1 or less, the rectangle is placed at arnp(); above 1, it is placed at
        // armn() and armo().
        if (A_1.armt().akxk() <= 1f)
        {
            A_0.__nd4735e3a265e16eee03f5971(pen, A_1.arnp().X, A_1.arnp().Y, A_1.armk(), A_1.arml());
        }
        else
        {
            A_0.__nd4735e3a265e16eee03f5971(pen, A_1.armn(), A_1.armo(), A_1.armk(), A_1.arml());
        }
        A_1.armt().akxf(beginKind);
        A_1.armt().akxd(endKind);
    }

    internal override void PaintContent()
    {
        DrawFrame(graphics, element);
        if (element.arnb() == 1)
        {
            graphics.__n4e07408562bedb8b60ce05c1();
        }
        RectangleF rectangleF = element.armr();
        if (!element.armt().akxe())
        {
            // When an outline is drawn, the area shrinks by half of akxk() on every side.
            rectangleF.Inflate(-(element.armt().akxk() / 2f), -(element.armt().akxk() / 2f));
        }
        float padding = ShapeGeometry2.GetFontPadding(element.armu());
        // Padding moves X right for Left and Distributed and trims Width for General and Right;
        // other kinds get none.
        if (element.armw() == ShapeKind2.Left || element.armw() == ShapeKind2.Distributed)
        {
            rectangleF.X += padding;
        }
        else if (element.armw() == ShapeKind2.General || element.armw() == ShapeKind2.Right)
        {
            rectangleF.Width -= padding;
        }
        rectangleF.X += (float)element.arme().aefu();
        rectangleF.Y += (float)element.arme().aefw();
        rectangleF.Width -= (float)element.arme().aefv();
        rectangleF.Height -= (float)element.arme().aefx();
        // An area shorter than the armu() height is grown to that height about its centre. For
        // example, height 10 with a font height of 16 gives num 3, so Y moves up by 3.
        if (rectangleF.Height < (float)element.armu().Height)
        {
            float num = (((float)element.armu().Height - rectangleF.Height) / 2f);
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num, rectangleF.Width, element.armu().Height);
        }
        ShapeGeometry2.DrawRotatedText(graphics, element, rectangleF, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
    }
}
