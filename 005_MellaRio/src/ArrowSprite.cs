/*
 * Builds the outline of a rectangle joined by a bent line and a vertical line, and places text
 * inside that rectangle. The constructor may pass a flip matrix to canvas.ᜁ, depending on
 * transform.tmy. CreateOutline and DrawText each compute the same three points, tip, bend and
 * base. Each shifts the rectangle by how far those points reach past its edges and mirrors the
 * points when transform.ᜩ() or transform.tnw() is true. CreateOutline returns the result as a
 * path, while DrawText passes the shifted box to BrushFactory3.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowSprite : ShapeBase2
{
    internal ArrowSprite(RenderContext2 A_0, float A_1, float A_2, spr័ A_3) : base(A_0, A_1, A_2, A_3)
    {
        switch (transform.tmy)
        {
            case 3:
                {
                    // Negating both axes and translating by the full size turns the content half a
                    // turn: in a 100 by 50 box, (10, 5) maps to (90, 45).
                    Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, transform.ᜣ().Width, transform.ᜣ().Height);
                    canvas.ᜁ(matrix);
                    break;
                }
            case 2:
                {
                    // Only y is negated and shifted by the height, which gives a vertical flip.
                    Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, transform.ᜣ().Height);
                    canvas.ᜁ(matrix2);
                    break;
                }
            default:
                // Any other value passes no matrix to the canvas.
                return;
            case 4:
                {
                    // Only x is negated and shifted by the width, which gives a horizontal flip.
                    Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, transform.ᜣ().Width, 0f);
                    canvas.ᜁ(matrix3);
                    break;
                }
        }
    }

    /// <summary>
    /// The path holds four figures: the shifted rectangle, the line from tip to bend, the line from
    /// bend to base, and a vertical line.
    /// </summary>
    internal override GraphicsPath CreateOutline(RectangleF A_0)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float tipX = 0f;
        float tipY = 0f;
        float baseX = 0f;
        float baseY = 0f;
        float bendX = 0f;
        float bendY = 0f;
        if (transform.tnk == null)
        {
            // These are the default fractions; x values scale by transform.tnn() and y values by
            // transform.ᜡ().
            tipX = -0.46667f * transform.tnn();
            tipY = 1.125f * transform.ᜡ();
            baseX = -0.08333f * transform.tnn();
            baseY = 0.1875f * transform.ᜡ();
            bendX = -0.16667f * transform.tnn();
            bendY = 0.1875f * transform.ᜡ();
        }
        else
        {
            // The defaults are set first, so a list with fewer than six entries keeps them.
            tipX = -0.46667f * transform.tnn();
            tipY = 1.125f * transform.ᜡ();
            baseX = -0.08333f * transform.tnn();
            baseY = 0.1875f * transform.ᜡ();
            bendX = -0.16667f * transform.tnn();
            bendY = 0.1875f * transform.ᜡ();
            // Stored adjustments are in 1/100000 units, so 50000 means half the size. Indices pair
            // as y/x: 0 and 1 for base, 2 and 3 for bend, 4 and 5 for tip. They are read only
            // when at least six entries are present.
            if (transform.tnk.ᜀ.Count > 5)
            {
                tipX = Convert.ToSingle(transform.tnk.ᜀ[5]) / 100000f * transform.tnn();
                tipY = Convert.ToSingle(transform.tnk.ᜀ[4]) / 100000f * transform.ᜡ();
                baseX = Convert.ToSingle(transform.tnk.ᜀ[1]) / 100000f * transform.tnn();
                baseY = Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f * transform.ᜡ();
                bendX = Convert.ToSingle(transform.tnk.ᜀ[3]) / 100000f * transform.tnn();
                bendY = Convert.ToSingle(transform.tnk.ᜀ[2]) / 100000f * transform.ᜡ();
            }
        }
        // Paired ternaries give the three-way minimum and maximum on each axis.
        float minX = (tipX > baseX) ? baseX : tipX;
        minX = (bendX > minX) ? minX : bendX;
        float maxX = (tipX < baseX) ? baseX : tipX;
        maxX = (bendX < maxX) ? maxX : bendX;
        float minY = (tipY > baseY) ? baseY : tipY;
        minY = (bendY > minY) ? minY : bendY;
        float maxY = (tipY < baseY) ? baseY : tipY;
        maxY = (bendY < maxY) ? maxY : bendY;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        // A point left of or above the origin shifts everything by that amount. With the rect and
        // the transform both 120 by 80 and no adjustments, tip x is about -56.0, so offsetX is
        // about 56.0, while y values of 90, 15 and 15 leave offsetY at 0.
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        // Overflow past the right or bottom edge is kept apart because it becomes the shift after
        // mirroring; in the example, tip y of 90 exceeds 80, so overflowY is 10.
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        // Mirroring maps x to width minus x, so points that were past the right edge end up at
        // negative x; offsetX is therefore replaced by overflowX instead of keeping the left
        // shift.
        if (transform.ᜩ())
        {
            tipX = -tipX + width;
            baseX = -baseX + width;
            bendX = -bendX + width;
            offsetX = overflowX;
        }
        // The same rule holds for y: the example's tip y becomes -10, and the overflowY of 10
        // lifts it back to 0.
        if (transform.tnw())
        {
            tipY = -tipY + height;
            baseY = -baseY + height;
            bendY = -bendY + height;
            offsetY = overflowY;
        }
        RectangleF rectangleF = new RectangleF(x + offsetX, y + offsetY, width, height);
        graphicsPath.AddRectangle(rectangleF);
        graphicsPath.AddLine(x + tipX + offsetX, y + tipY + offsetY, x + bendX + offsetX, y + bendY + offsetY);
        // StartFigure keeps each line as its own open figure, so the base point is not joined to
        // the top of the vertical line that follows.
        graphicsPath.StartFigure();
        graphicsPath.AddLine(x + bendX + offsetX, y + bendY + offsetY, x + baseX + offsetX, y + baseY + offsetY);
        graphicsPath.StartFigure();
        // The vertical line spans the full rectangle height at the base x, whatever base y is.
        graphicsPath.AddLine(x + baseX + offsetX, y + offsetY, x + baseX + offsetX, y + height + offsetY);
        return graphicsPath;
    }

    /// <summary>
    /// Repeats CreateOutline's point, offset and mirror arithmetic, but from the transform's own
    /// position and size, so both calculations must change together for the text box to match the
    /// outline.
    /// </summary>
    internal override void DrawText()
    {
        float x = transform.ᜈ();
        float y = transform.ᜭ();
        float width = transform.tnn();
        float height = transform.ᜡ();
        float tipX = 0f;
        float tipY = 0f;
        float baseX = 0f;
        float baseY = 0f;
        float bendX = 0f;
        float bendY = 0f;
        if (transform.tnk == null)
        {
            tipX = -0.46667f * transform.tnn();
            tipY = 1.125f * transform.ᜡ();
            baseX = -0.08333f * transform.tnn();
            baseY = 0.1875f * transform.ᜡ();
            bendX = -0.16667f * transform.tnn();
            bendY = 0.1875f * transform.ᜡ();
        }
        else
        {
            tipX = -0.46667f * transform.tnn();
            tipY = 1.125f * transform.ᜡ();
            baseX = -0.08333f * transform.tnn();
            baseY = 0.1875f * transform.ᜡ();
            bendX = -0.16667f * transform.tnn();
            bendY = 0.1875f * transform.ᜡ();
            if (transform.tnk.ᜀ.Count > 5)
            {
                tipX = Convert.ToSingle(transform.tnk.ᜀ[5]) / 100000f * transform.tnn();
                tipY = Convert.ToSingle(transform.tnk.ᜀ[4]) / 100000f * transform.ᜡ();
                baseX = Convert.ToSingle(transform.tnk.ᜀ[1]) / 100000f * transform.tnn();
                baseY = Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f * transform.ᜡ();
                bendX = Convert.ToSingle(transform.tnk.ᜀ[3]) / 100000f * transform.tnn();
                bendY = Convert.ToSingle(transform.tnk.ᜀ[2]) / 100000f * transform.ᜡ();
            }
        }
        float minX = (tipX > baseX) ? baseX : tipX;
        minX = (bendX > minX) ? minX : bendX;
        float maxX = (tipX < baseX) ? baseX : tipX;
        maxX = (bendX < maxX) ? maxX : bendX;
        float minY = (tipY > baseY) ? baseY : tipY;
        minY = (bendY > minY) ? minY : bendY;
        float maxY = (tipY < baseY) ? baseY : tipY;
        maxY = (bendY < maxY) ? maxY : bendY;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (transform.ᜩ())
        {
            tipX = -tipX + width;
            baseX = -baseX + width;
            bendX = -bendX + width;
            offsetX = overflowX;
        }
        if (transform.tnw())
        {
            tipY = -tipY + height;
            baseY = -baseY + height;
            bendY = -bendY + height;
            offsetY = overflowY;
        }
        RectangleF rectangleF = new RectangleF(x + offsetX, y + offsetY, width, height);
        // Unless ᜊ().ᜊ() is true, the box shrinks by half of ᜊ().ᜃ() on each side; a value of 4
        // trims 2 per edge, so width and height each lose 4.
        if (!transform.ᜊ().ᜊ())
        {
            rectangleF.Inflate(-(transform.ᜊ().ᜃ() / 2f), -(transform.ᜊ().ᜃ() / 2f));
        }
        // The indent from BrushFactory3.ᜀ moves the box right for TokenKind7.ᜇ or ᜉ, keeping its
        // width so the right edge moves too, and pulls only the right edge in for ᜀ or ᜈ; any
        // other kind leaves the box as it is.
        float indent = BrushFactory3.ᜀ(transform.ᜨ());
        if (transform.tno() == TokenKind7.ᜇ || transform.tno() == TokenKind7.ᜉ)
        {
            rectangleF.X = rectangleF.X + indent;
        }
        else if (transform.tno() == TokenKind7.ᜀ || transform.tno() == TokenKind7.ᜈ)
        {
            rectangleF.Width = rectangleF.Width - indent;
        }
        BrushFactory3.ᜀ(this.canvas, this.transform, rectangleF, transform.tns(), transform.tnq(), transform.ᜨ(), transform.ᜐ(), transform.tno(), transform.ᜢ());
    }
}
