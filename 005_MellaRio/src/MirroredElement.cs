/*
 * Draws a shape from four adjustment values, with an optional flip or half-turn set on the canvas
 * when the element is built. The constructor picks the canvas transform from ShapeModel.arkt. The
 * path method and Paint repeat the same endpoint and shift arithmetic. The path method uses it to
 * build a rectangle plus a slanted line and a vertical line. Paint uses it to place the element's
 * box and hand it to DrawingHelper2.otf. Both move everything so that negative endpoints are
 * pulled back inside the box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredElement : ShapeBase
{
    internal MirroredElement(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
        // Each matrix maps the armz() area onto itself: 3 negates both axes and translates by
        // width and height, which is a half-turn; 2 flips vertically and 4 flips horizontally. Any
        // other value adds no transform.
        switch (ShapeModel.arkt)
        {
            case 3:
                {
                    Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, ShapeModel.armz().Width, ShapeModel.armz().Height);
                    Canvas.__n6b86b273ff34fce19d6b804e(matrix2);
                    break;
                }
            case 2:
                {
                    Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, ShapeModel.armz().Height);
                    Canvas.__n6b86b273ff34fce19d6b804e(matrix);
                    break;
                }
            case 4:
                {
                    Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, ShapeModel.armz().Width, 0f);
                    Canvas.__n6b86b273ff34fce19d6b804e(matrix3);
                    break;
                }
        }
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float startX = 0f;
        float endX = 0f;
        float startY = 0f;
        float endY = 0f;
        // Adjustments are in hundred-thousandths, so 50000 means half. mld[1] and mld[3] scale by
        // arlu() for x, and mld[0] and mld[2] scale by arlv() for y. With fewer than four values
        // the fixed defaults below are used.
        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 3)
        {
            startX = Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
            endX = Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
            startY = Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
            endY = Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
        }
        else
        {
            // For arlu() 120 and arlv() 80 the defaults give startX -10, endX -46, startY 15 and
            // endY 90.
            startX = -0.08333f * ShapeModel.arlu();
            endX = -0.38333f * ShapeModel.arlu();
            startY = 0.1875f * ShapeModel.arlv();
            endY = 1.125f * ShapeModel.arlv();
        }
        float minX = (startX > endX) ? endX : startX;
        float maxX = (startX < endX) ? endX : startX;
        float minY = (startY > endY) ? endY : startY;
        float maxY = (startY < endY) ? endY : startY;
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        // Negative minimums become a positive shift, and any overflow past the width or height is
        // recorded. With the defaults on a 120 by 80 box, shiftX is 46 and overflowY is 10. The
        // slanted line then runs from left + 36, top + 15 to left + 0, top + 90.
        if (minX < 0f)
        {
            shiftX = 0f - minX;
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
            shiftY = 0f - minY;
        }
        // When army() is set, the x endpoints are reflected across the width and the shift becomes
        // the overflow measured before reflection; armx() does the same for y.
        if (ShapeModel.army())
        {
            startX = 0f - startX + width;
            endX = 0f - endX + width;
            shiftX = overflowX;
        }
        if (ShapeModel.armx())
        {
            startY = 0f - startY + height;
            endY = 0f - endY + height;
            shiftY = overflowY;
        }
        RectangleF rect = new RectangleF(left + shiftX, top + shiftY, width, height);
        graphicsPath.AddRectangle(rect);
        graphicsPath.AddLine(left + startX + shiftX, top + startY + shiftY, left + endX + shiftX, top + endY + shiftY);
        // StartFigure keeps the vertical line at startX from being joined to the end of the
        // slanted line.
        graphicsPath.StartFigure();
        graphicsPath.AddLine(left + startX + shiftX, top + shiftY, left + startX + shiftX, top + height + shiftY);
        return graphicsPath;
    }

    internal override void Paint()
    {
        float left = ShapeModel.arlx();
        float top = ShapeModel.arly();
        float width = ShapeModel.arlu();
        float height = ShapeModel.arlv();
        float startX = 0f;
        float endX = 0f;
        float startY = 0f;
        float endY = 0f;
        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 3)
        {
            startX = Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
            endX = Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
            startY = Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
            endY = Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
        }
        else
        {
            startX = -0.08333f * ShapeModel.arlu();
            endX = -0.38333f * ShapeModel.arlu();
            startY = 0.1875f * ShapeModel.arlv();
            endY = 1.125f * ShapeModel.arlv();
        }
        float minX = (startX > endX) ? endX : startX;
        float maxX = (startX < endX) ? endX : startX;
        float minY = (startY > endY) ? endY : startY;
        float maxY = (startY < endY) ? endY : startY;
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            shiftX = 0f - minX;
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
            shiftY = 0f - minY;
        }
        // Unlike the path method, Paint only swaps the shifts when mirroring; the endpoints are
        // not reflected here.
        if (ShapeModel.army())
        {
            shiftX = overflowX;
        }
        if (ShapeModel.armx())
        {
            shiftY = overflowY;
        }
        RectangleF bounds = new RectangleF(left + shiftX, top + shiftY, width, height);
        if (!ShapeModel.armd().akwo())
        {
            // Shrinks the box by half the stroke width on each side; a 100-wide box with akwu() 4
            // becomes x + 2, width 96.
            bounds.Inflate(0f - ShapeModel.armd().akwu() / 2f, 0f - ShapeModel.armd().akwu() / 2f);
        }
        float lineWidth = DrawingHelper2.otf(ShapeModel.arme());
        switch ((uint)ShapeModel.armg())
        {
            case 7u:
            case 9u:
                bounds.X += lineWidth;
                break;
            case 0u:
            case 8u:
                bounds.Width -= lineWidth;
                break;
        }
        float offsetX = 0f;
        float offsetY = 0f;
        if (ShapeModel.arkv != null && (int)ShapeModel.arkv.arls() == 0)
        {
            ShapeBase.hdr(ShapeModel, out offsetX, out offsetY);
        }
        bounds.X -= offsetX;
        bounds.Y -= offsetY;
        DrawingHelper2.otf(Canvas, ShapeModel, bounds, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
    }
}
