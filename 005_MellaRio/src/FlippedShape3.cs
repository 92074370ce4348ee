/*
 * Draws a box whose position is shifted so that two connector lines, placed by fractional
 * adjustment values that may lie outside the box, stay in the drawn area, then lays text into the
 * same shifted box. The constructor first applies a mirroring transform chosen by hex.arme. Render
 * works out the line ends and the shifts, fills the box, draws the lines and then calls
 * DrawContent. DrawContent redoes the same shift arithmetic so the text box lines up with the
 * fill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class FlippedShape3 : ShapePainter2
{
    internal FlippedShape3(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
        // Matrix(m11, m12, m21, m22, dx, dy) maps (x, y) to (m11·x + m21·y + dx, m12·x + m22·y +
        // dy); values other than 2, 3 and 4 leave the drawing untransformed.
        switch (this.hex.arme)
        {
            case 2:
                // Case 2 gives (x, H − y), a vertical mirror within the height from arok().
                this.Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(1f, 0f, 0f, -1f, 0f, this.hex.arok().Height));
                break;
            case 3:
                // Case 3 gives (W − x, H − y), turning the drawing half a turn within the arok()
                // size.
                this.Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, -1f, this.hex.arok().Width, this.hex.arok().Height));
                break;
            case 4:
                // Case 4 gives (W − x, y), a horizontal mirror within the width.
                this.Graphics.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, 1f, this.hex.arok().Width, 0f));
                break;
        }
    }
    internal override void Render()
    {
        GraphicsPath fillPath = new GraphicsPath();
        float left = this.hex.arni();
        float top = this.hex.arnj();
        float width = this.hex.arnf();
        float height = this.hex.arng();
        float x1;
        float x2;
        float y1;
        float y2;
        // Without at least four adjustment values the fixed defaults are used; with them, mmn[0]
        // and mmn[2] are y fractions and mmn[1] and mmn[3] are x fractions, each in units of
        // 1/100000.
        if (this.hex.armr == null || this.hex.armr.mmn.Count <= 3)
        {
            // Example with width 120 and height 80: x1 = −10, x2 = −46, y1 = 15, y2 = 90.
            x1 = -0.08333f * this.hex.arnf();
            x2 = -0.38333f * this.hex.arnf();
            y1 = 0.1875f * this.hex.arng();
            y2 = 1.125f * this.hex.arng();
        }
        else
        {
            x1 = Convert.ToSingle(this.hex.armr.mmn[1]) / 100000f * this.hex.arnf();
            x2 = Convert.ToSingle(this.hex.armr.mmn[3]) / 100000f * this.hex.arnf();
            y1 = Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f * this.hex.arng();
            y2 = Convert.ToSingle(this.hex.armr.mmn[2]) / 100000f * this.hex.arng();
        }
        float minX = (x1 > x2) ? x2 : x1;
        float maxX = (x1 < x2) ? x2 : x1;
        float minY = (y1 > y2) ? y2 : y1;
        float maxY = (y1 < y2) ? y2 : y1;
        float offsetLeft = 0f;
        float overflowRight = 0f;
        float offsetTop = 0f;
        float overflowBottom = 0f;
        // Tracing those defaults: minX −46 gives offsetLeft 46, maxY 90 gives overflowBottom 10,
        // and minY 15 leaves offsetTop 0, so the box moves right until the far line end sits at
        // left.
        if (minX < 0f)
        {
            offsetLeft = -minX;
        }
        if (maxX > width)
        {
            overflowRight = maxX - width;
        }
        if (maxY > height)
        {
            overflowBottom = maxY - height;
        }
        if (minY < 0f)
        {
            offsetTop = -minY;
        }
        // When aroj() is set, the x values are reflected across the width and the right overflow,
        // measured before reflection, becomes the left shift; aroi() does the same vertically.
        if (this.hex.aroj())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            offsetLeft = overflowRight;
        }
        if (this.hex.aroi())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            offsetTop = overflowBottom;
        }
        RectangleF rect = new RectangleF(left + offsetLeft, top + offsetTop, width, height);
        GraphicsPath brushPath = new GraphicsPath();
        brushPath.AddRectangle(rect);
        // The brush is built over the shifted rectangle, so its fill is laid out on the box rather
        // than on the line ends.
        System.Drawing.Brush fillBrush = LabelLayout3.CreatePathBrush(this.hex.arnn(), brushPath);
        System.Drawing.Pen linePen = LabelLayout3.CreatePen(this.hex.arno());
        // The fill is skipped when aeha() on the fill settings is true, but the lines are still
        // drawn.
        if (!this.hex.arnn().aeha())
        {
            fillPath.AddRectangle(rect);
            base.Graphics.__n5feceb66ffc86f38d952786c(fillBrush, fillPath);
        }
        // First the slanted line from (x1, y1) to (x2, y2), then a vertical line at x1 spanning
        // the full box height, both in shifted coordinates.
        base.Graphics.__n6b86b273ff34fce19d6b804e(linePen, left + x1 + offsetLeft, top + y1 + offsetTop, left + x2 + offsetLeft, top + y2 + offsetTop);
        base.Graphics.__n6b86b273ff34fce19d6b804e(linePen, left + x1 + offsetLeft, top + offsetTop, left + x1 + offsetLeft, top + height + offsetTop);
        // Text is drawn last so it lies over the fill and the lines.
        this.DrawContent();
    }
    /// <summary>
    /// Repeats Render's shift arithmetic but does not reflect the x and y values, since only the
    /// shifts are needed to place the text box.
    /// </summary>
    internal override void DrawContent()
    {
        float left = this.hex.arni();
        float top = this.hex.arnj();
        float width = this.hex.arnf();
        float height = this.hex.arng();
        float x1;
        float x2;
        float y1;
        float y2;
        if (this.hex.armr == null || this.hex.armr.mmn.Count <= 3)
        {
            x1 = -0.08333f * this.hex.arnf();
            x2 = -0.38333f * this.hex.arnf();
            y1 = 0.1875f * this.hex.arng();
            y2 = 1.125f * this.hex.arng();
        }
        else
        {
            x1 = Convert.ToSingle(this.hex.armr.mmn[1]) / 100000f * this.hex.arnf();
            x2 = Convert.ToSingle(this.hex.armr.mmn[3]) / 100000f * this.hex.arnf();
            y1 = Convert.ToSingle(this.hex.armr.mmn[0]) / 100000f * this.hex.arng();
            y2 = Convert.ToSingle(this.hex.armr.mmn[2]) / 100000f * this.hex.arng();
        }
        float minX = (x1 > x2) ? x2 : x1;
        float maxX = (x1 < x2) ? x2 : x1;
        float minY = (y1 > y2) ? y2 : y1;
        float maxY = (y1 < y2) ? y2 : y1;
        float offsetLeft = 0f;
        float overflowRight = 0f;
        float offsetTop = 0f;
        float overflowBottom = 0f;
        if (minX < 0f)
        {
            offsetLeft = -minX;
        }
        if (maxX > width)
        {
            overflowRight = maxX - width;
        }
        if (maxY > height)
        {
            overflowBottom = maxY - height;
        }
        if (minY < 0f)
        {
            offsetTop = -minY;
        }
        if (this.hex.aroj())
        {
            offsetLeft = overflowRight;
        }
        if (this.hex.aroi())
        {
            offsetTop = overflowBottom;
        }
        RectangleF rect = new RectangleF(left + offsetLeft, top + offsetTop, width, height);
        // Unless akxz() holds, the box shrinks by half of akyf() on each side; an akyf() of 2
        // removes 1 from each edge and 2 from width and height.
        if (!this.hex.arno().akxz())
        {
            rect.Inflate(-(this.hex.arno().akyf() / 2f), -(this.hex.arno().akyf() / 2f));
        }
        float indent = LabelLayout3.LineSpacing(this.hex.arnp());
        // Left and Justify move the box right by the spacing while keeping its width; General and
        // Right keep X and narrow the width; other kinds leave it unchanged.
        if (this.hex.arnr() == ShapeKind2.Left || this.hex.arnr() == ShapeKind2.Justify)
        {
            rect.X += indent;
        }
        else if (this.hex.arnr() == ShapeKind2.General || this.hex.arnr() == ShapeKind2.Right)
        {
            rect.Width -= indent;
        }
        float offsetX = 0f;
        float offsetY = 0f;
        // The extra offset is taken only when armg exists and its arnd() value converts to 0, and
        // it is subtracted from the box position.
        if (this.hex.armg != null && (int)this.hex.armg.arnd() == 0)
        {
            ShapePainter2.ComputeOffset(this.hex, out offsetX, out offsetY);
        }
        rect.X -= offsetX;
        rect.Y -= offsetY;
        LabelLayout3.DrawRotatedText(base.Graphics, this.hex, rect, this.hex.arob(), this.hex.arnv(), this.hex.arnp(), this.hex.arnq(), this.hex.arnr(), this.hex.arnt());
    }
}
