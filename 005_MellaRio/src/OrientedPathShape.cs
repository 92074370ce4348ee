/*
 * Builds a rectangle with an attached three-segment line through four points, either as a
 * GraphicsPath for given bounds or by rendering through ShapeRenderer2. The constructor picks a
 * mirror or half-turn matrix from Layout2.CornerRadius and passes it to Drawing2. Both the path
 * builder and Render compute the same four points from Layout2.Segments or from defaults. They
 * then shift the rectangle so points left of or above it land at non-negative offsets, and mirror
 * the points when aqio or aqin is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedPathShape : ShapeBase
{
    internal OrientedPathShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
        // Value 3 gives a half turn (x becomes aqip().Width minus x, y becomes aqip().Height minus
        // y), 2 flips only y and 4 flips only x; any other value applies no matrix.
        switch (this.Layout2.CornerRadius)
        {
            case 3:
                {
                    Matrix b = new Matrix(-1f, 0f, 0f, -1f, this.Layout2.aqip().Width, this.Layout2.aqip().Height);
                    this.Drawing2.__n6b86b273ff34fce19d6b804e(b);
                    break;
                }
            case 2:
                {
                    Matrix a = new Matrix(1f, 0f, 0f, -1f, 0f, this.Layout2.aqip().Height);
                    this.Drawing2.__n6b86b273ff34fce19d6b804e(a);
                    break;
                }
            case 4:
                {
                    Matrix c = new Matrix(-1f, 0f, 0f, 1f, this.Layout2.aqip().Width, 0f);
                    this.Drawing2.__n6b86b273ff34fce19d6b804e(c);
                    break;
                }
        }
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float x1 = 0f;
        float y1 = 0f;
        float x2 = 0f;
        float y2 = 0f;
        float x3 = 0f;
        float y3 = 0f;
        float x4 = 0f;
        float y4 = 0f;
        if (this.Layout2.Segments != null && this.Layout2.Segments.Values2.Count > 7)
        {
            // Adjustment values are fractions of 100000 and come in y,x pairs, so even indices
            // scale by height and odd indices by width; 50000 on a 200-wide box gives x = 100.
            // Fewer than eight values take the defaults.
            x1 = Convert.ToSingle(this.Layout2.Segments.Values2[1]) / 100000f * this.Layout2.Width2();
            y1 = Convert.ToSingle(this.Layout2.Segments.Values2[0]) / 100000f * this.Layout2.Height2();
            x2 = Convert.ToSingle(this.Layout2.Segments.Values2[3]) / 100000f * this.Layout2.Width2();
            y2 = Convert.ToSingle(this.Layout2.Segments.Values2[2]) / 100000f * this.Layout2.Height2();
            x3 = Convert.ToSingle(this.Layout2.Segments.Values2[5]) / 100000f * this.Layout2.Width2();
            y3 = Convert.ToSingle(this.Layout2.Segments.Values2[4]) / 100000f * this.Layout2.Height2();
            x4 = Convert.ToSingle(this.Layout2.Segments.Values2[7]) / 100000f * this.Layout2.Width2();
            y4 = Convert.ToSingle(this.Layout2.Segments.Values2[6]) / 100000f * this.Layout2.Height2();
        }
        else
        {
            // The defaults put the line left of the box: for a 120x80 box they give x1 = -10, x2 =
            // x3 = -20, x4 = -10, y1 = y2 = 15, y3 = 80 and y4 about 90.4.
            x1 = -0.08333f * this.Layout2.Width2();
            y1 = 0.1875f * this.Layout2.Height2();
            x2 = -0.16667f * this.Layout2.Width2();
            y2 = 0.1875f * this.Layout2.Height2();
            x3 = -0.16667f * this.Layout2.Width2();
            y3 = 1f * this.Layout2.Height2();
            x4 = -0.08333f * this.Layout2.Width2();
            y4 = 1.12963f * this.Layout2.Height2();
        }
        // Only the extremes matter: a point left of or above the box becomes a positive shift, and
        // a point past its right or bottom edge becomes an overflow amount.
        float minX = Math.Min(x4, Math.Min(x3, Math.Min(x1, x2)));
        float maxX = Math.Max(x4, Math.Max(x3, Math.Max(x1, x2)));
        float minY = Math.Min(y4, Math.Min(y3, Math.Min(y1, y2)));
        float maxY = Math.Max(y4, Math.Max(y3, Math.Max(y1, y2)));
        float shiftY = 0f;
        float overflowX = 0f;
        float shiftX = 0f;
        float overflowY = 0f;
        // With the defaults, minX = -20 gives shiftX = 20, which puts the line's leftmost point
        // exactly at x; maxY of about 90.4 gives overflowY of about 10.4.
        if (minX < 0f)
        {
            shiftX = -minX;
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
            shiftY = -minY;
        }
        // Mirroring x to width minus x turns a right overflow into a negative coordinate, so the
        // shift becomes the old overflow instead; with the defaults the mirrored points reach 140
        // on a 120-wide box and shiftX drops from 20 to 0.
        if (this.Layout2.aqio())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            shiftX = overflowX;
        }
        // The Y mirror tests the vertical flag, so each axis is mirrored only by its own flip.
        if (this.Layout2.aqin())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            shiftY = overflowY;
        }
        // The rectangle is a closed figure of its own, and StartFigure before the second and third
        // segments makes each segment a separate open figure rather than one joined polyline.
        graphicsPath.AddRectangle(new RectangleF(x + shiftX, y + shiftY, width, height));
        graphicsPath.AddLine(x + x1 + shiftX, y + y1 + shiftY, x + x2 + shiftX, y + y2 + shiftY);
        graphicsPath.StartFigure();
        graphicsPath.AddLine(x + x2 + shiftX, y + y2 + shiftY, x + x3 + shiftX, y + y3 + shiftY);
        graphicsPath.StartFigure();
        graphicsPath.AddLine(x + x3 + shiftX, y + y3 + shiftY, x + x4 + shiftX, y + y4 + shiftY);
        return graphicsPath;
    }

    /// <summary>
    /// Repeats the point and shift computation against Layout2's own position and size, but only
    /// the resulting shifts are used here; the points themselves are never drawn by this method.
    /// </summary>
    internal override void Render()
    {
        float left = this.Layout2.X2();
        float top = this.Layout2.Y2();
        float width = this.Layout2.Width2();
        float height = this.Layout2.Height2();
        float x1 = 0f;
        float y1 = 0f;
        float x2 = 0f;
        float y2 = 0f;
        float x3 = 0f;
        float y3 = 0f;
        float x4 = 0f;
        float y4 = 0f;
        if (this.Layout2.Segments != null && this.Layout2.Segments.Values2.Count > 7)
        {
            x1 = Convert.ToSingle(this.Layout2.Segments.Values2[1]) / 100000f * this.Layout2.Width2();
            y1 = Convert.ToSingle(this.Layout2.Segments.Values2[0]) / 100000f * this.Layout2.Height2();
            x2 = Convert.ToSingle(this.Layout2.Segments.Values2[3]) / 100000f * this.Layout2.Width2();
            y2 = Convert.ToSingle(this.Layout2.Segments.Values2[2]) / 100000f * this.Layout2.Height2();
            x3 = Convert.ToSingle(this.Layout2.Segments.Values2[5]) / 100000f * this.Layout2.Width2();
            y3 = Convert.ToSingle(this.Layout2.Segments.Values2[4]) / 100000f * this.Layout2.Height2();
            x4 = Convert.ToSingle(this.Layout2.Segments.Values2[7]) / 100000f * this.Layout2.Width2();
            y4 = Convert.ToSingle(this.Layout2.Segments.Values2[6]) / 100000f * this.Layout2.Height2();
        }
        else
        {
            x1 = -0.08333f * this.Layout2.Width2();
            y1 = 0.1875f * this.Layout2.Height2();
            x2 = -0.16667f * this.Layout2.Width2();
            y2 = 0.1875f * this.Layout2.Height2();
            x3 = -0.16667f * this.Layout2.Width2();
            y3 = 1f * this.Layout2.Height2();
            x4 = -0.08333f * this.Layout2.Width2();
            y4 = 1.12963f * this.Layout2.Height2();
        }
        float minX = Math.Min(x4, Math.Min(x3, Math.Min(x1, x2)));
        float maxX = Math.Max(x4, Math.Max(x3, Math.Max(x1, x2)));
        float minY = Math.Min(y4, Math.Min(y3, Math.Min(y1, y2)));
        float maxY = Math.Max(y4, Math.Max(y3, Math.Max(y1, y2)));
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            shiftX = -minX;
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
            shiftY = -minY;
        }
        if (this.Layout2.aqio())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            shiftX = overflowX;
        }
        if (this.Layout2.aqin())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            shiftY = overflowY;
        }
        RectangleF rectangle = new RectangleF(left + shiftX, top + shiftY, width, height);
        // When ajwd() is false the box shrinks by half of ajwj() on every side, so ajwj() = 4
        // turns a 120x80 box at (0,0) into 116x76 at (2,2).
        if (!this.Layout2.StrokeStyle().ajwd())
        {
            rectangle.Inflate(-(this.Layout2.StrokeStyle().ajwj() / 2f), -(this.Layout2.StrokeStyle().ajwj() / 2f));
        }
        float indent = ShapeRenderer2.omr(this.Layout2.aqhv());
        // Kinds 7 and 9 move the box right by the indent without narrowing it, while kinds 0 and 8
        // keep x and narrow the box; any other kind leaves it unchanged.
        if (this.Layout2.aqhx() == (ShapeKind2)7 || this.Layout2.aqhx() == (ShapeKind2)9)
        {
            rectangle.X += indent;
        }
        else if (this.Layout2.aqhx() == 0 || this.Layout2.aqhx() == (ShapeKind2)8)
        {
            rectangle.Width -= indent;
        }
        float offsetX = 0f;
        float offsetY = 0f;
        // Offsets are taken from heo only when aqgm exists and its aqhj() is 0; otherwise both
        // stay 0 and the subtraction below changes nothing.
        if (this.Layout2.aqgm != null && this.Layout2.aqgm.aqhj() == 0)
        {
            ShapeBase.heo(this.Layout2, out offsetX, out offsetY);
        }
        rectangle.X -= offsetX;
        rectangle.Y -= offsetY;
        // Every adjustment above acts only on the rectangle passed here, together with Layout2's
        // values as they stand.
        ShapeRenderer2.omr(this.Drawing2, this.Layout2, rectangle, this.Layout2.aqig(), this.Layout2.aqib(), this.Layout2.aqhv(), this.Layout2.aqhw(), this.Layout2.aqhx(), this.Layout2.aqhy());
    }
}
