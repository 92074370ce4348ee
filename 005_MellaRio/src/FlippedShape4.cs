/*
 * Draws a rectangle with a three-segment leader line and a vertical line at the leader's first x
 * that spans the box height. The constructor may pass Graphics a mirroring matrix. CreatePath
 * builds the outline from eight adjustment values or from defaults. DrawContent repeats the same
 * point arithmetic only to find where the box sits, then lays text into it, so both methods must
 * stay in step or the text drifts off the drawn box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape4 : ShapePainter2
{
    internal FlippedShape4(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
        // hex.arme selects the matrix. 3 maps (x, y) to (Width - x, Height - y), 2 mirrors only y
        // about the height, and 4 mirrors only x about the width. Any other value passes no
        // matrix.
        switch (hex.arme)
        {
            case 3:
                Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, -1f, hex.arok().Width, hex.arok().Height));
                return;
            case 2:
                RectangleF bounds = hex.arok();
                Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(1f, 0f, 0f, -1f, 0f, bounds.Height));
                return;
            case 4:
                Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f));
                return;
            default:
                return;
        }
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float x1, y1, x2, y2, x3, y3, x4, y4;
        // Without eight adjustment values, defaults in fractions of the shape size put the leader
        // to the left of the box, with its tip below it.
        if (hex.armr == null || hex.armr.mmn.Count <= 7)
        {
            x1 = -0.08333f * hex.arnf();
            y1 = 0.1875f * hex.arng();
            x2 = -0.16667f * hex.arnf();
            y2 = 0.1875f * hex.arng();
            x3 = -0.16667f * hex.arnf();
            y3 = 1f * hex.arng();
            x4 = -0.08918f * hex.arnf();
            y4 = 1.12963f * hex.arng();
        }
        else
        {
            // Values come in pairs stored y first and scaled by 100000: indexes 1, 3, 5 and 7 give
            // x, and 0, 2, 4 and 6 give y, as fractions of arnf() or arng(). With arnf() at 120, a
            // value of 50000 gives x = 60.
            x1 = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
            y1 = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
            x2 = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
            y2 = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
            x3 = Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf();
            y3 = Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng();
            x4 = Convert.ToSingle(hex.armr.mmn[7]) / 100000f * hex.arnf();
            y4 = Convert.ToSingle(hex.armr.mmn[6]) / 100000f * hex.arng();
        }

        float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
        float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
        float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
        float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);

        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        // Points left of or above the box become offsets that push the box right or down, while
        // points past the right or bottom are only recorded as overflow. With the defaults, arnf()
        // at 120, arng() at 80 and height 80, x runs from -20 to -10.7, so offsetX is 20. The
        // largest y is 90.37, so overflowY is 10.37, and offsetY stays 0.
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
        // Mirroring x about the width turns the right-hand overflow into the part reaching past
        // the left edge, so that overflow becomes the shift.
        if (hex.aroj())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            offsetX = overflowX;
        }
        // For a vertical mirror, the bottom overflow likewise becomes the downward shift.
        if (hex.aroi())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            offsetY = overflowY;
        }

        // The box keeps its size and only moves, and the leader points get the same offsets so
        // they stay attached to it.
        graphicsPath.AddRectangle(new RectangleF(x + offsetX, y + offsetY, width, height));
        graphicsPath.AddLine(x + x1 + offsetX, y + y1 + offsetY, x + x2 + offsetX, y + y2 + offsetY);
        // StartFigure keeps each leader segment a separate open figure rather than one joined
        // polyline.
        graphicsPath.StartFigure();
        graphicsPath.AddLine(x + x2 + offsetX, y + y2 + offsetY, x + x3 + offsetX, y + y3 + offsetY);
        graphicsPath.StartFigure();
        graphicsPath.AddLine(x + x3 + offsetX, y + y3 + offsetY, x + x4 + offsetX, y + y4 + offsetY);
        graphicsPath.StartFigure();
        // With the default x1 this line lies left of the box.
        graphicsPath.AddLine(x + x1 + offsetX, y + offsetY, x + x1 + offsetX, y + height + offsetY);
        return graphicsPath;
    }

    internal override void DrawContent()
    {
        float left = hex.arni();
        float top = hex.arnj();
        float width = hex.arnf();
        float height = hex.arng();
        float x1, y1, x2, y2, x3, y3, x4, y4;
        // These are the same points as in CreatePath, but measured from arni() and arnj(). Only
        // the offsets derived from them are used.
        if (hex.armr == null || hex.armr.mmn.Count <= 7)
        {
            x1 = -0.08333f * hex.arnf();
            y1 = 0.1875f * hex.arng();
            x2 = -0.16667f * hex.arnf();
            y2 = 0.1875f * hex.arng();
            x3 = -0.16667f * hex.arnf();
            y3 = 1f * hex.arng();
            x4 = -0.08918f * hex.arnf();
            y4 = 1.12963f * hex.arng();
        }
        else
        {
            x1 = Convert.ToSingle(hex.armr.mmn[1]) / 100000f * hex.arnf();
            y1 = Convert.ToSingle(hex.armr.mmn[0]) / 100000f * hex.arng();
            x2 = Convert.ToSingle(hex.armr.mmn[3]) / 100000f * hex.arnf();
            y2 = Convert.ToSingle(hex.armr.mmn[2]) / 100000f * hex.arng();
            x3 = Convert.ToSingle(hex.armr.mmn[5]) / 100000f * hex.arnf();
            y3 = Convert.ToSingle(hex.armr.mmn[4]) / 100000f * hex.arng();
            x4 = Convert.ToSingle(hex.armr.mmn[7]) / 100000f * hex.arnf();
            y4 = Convert.ToSingle(hex.armr.mmn[6]) / 100000f * hex.arng();
        }

        float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
        float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
        float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
        float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);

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
        // Nothing is mirrored here because only the box position matters, and the offset swap
        // matches CreatePath.
        if (hex.aroj())
        {
            offsetX = overflowX;
        }
        if (hex.aroi())
        {
            offsetY = overflowY;
        }

        RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
        // Unless arno().akxz() is true, the text area shrinks by half of akyf() on each side.
        if (!hex.arno().akxz())
        {
            rectangleF.Inflate(-(hex.arno().akyf() / 2f), -(hex.arno().akyf() / 2f));
        }

        float lineSpacing = LabelLayout3.LineSpacing(hex.arnp());
        ShapeKind2 alignment = hex.arnr();
        // The distributed alignments move the left edge right by one line spacing, while Left and
        // Justify narrow the width by it.
        if (alignment == ShapeKind2.Distributed || alignment == ShapeKind2.ThaiDistributed)
        {
            rectangleF.X += lineSpacing;
        }
        else if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Justify)
        {
            rectangleF.Width -= lineSpacing;
        }

        float shiftX = 0f;
        float shiftY = 0f;
        // The ComputeOffset shift applies only when armg exists and its arnd() is 0.
        if (hex.armg != null && hex.armg.arnd() == 0)
        {
            ShapePainter2.ComputeOffset(hex, out shiftX, out shiftY);
        }
        rectangleF.X -= shiftX;
        rectangleF.Y -= shiftY;
        LabelLayout3.DrawRotatedText(Graphics, hex, rectangleF, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
    }
}
