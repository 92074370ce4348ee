/*
 * Draws a rectangle plus a two-segment line through three points taken from six adjust values, and
 * moves the rectangle right or down by as far as those points reach past its left or top edge. The
 * constructor picks a flip or half-turn matrix from Layout2.CornerRadius and passes it to
 * Drawing2. The path builder and Render each compute the same points and offsets on their own. The
 * builder returns the whole outline, while Render keeps only the rectangle, adjusts it and hands
 * it to ShapeRenderer2.omr.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedShape : ShapeBase
{
    internal OrientedShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
        // With W and H from aqip(), case 3 sends (px, py) to (W - px, H - py), case 2 sends py to
        // H - py, and case 4 sends px to W - px; any other value passes no matrix.
        switch (this.Layout2.CornerRadius)
        {
            case 3:
                //旋轉180度
                this.Drawing2.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, -1f, (float) this.Layout2.aqip().Width,
                                                                (float) this.Layout2.aqip().Height));
                break;

            case 2:
                //垂直翻頁
                this.Drawing2.__n6b86b273ff34fce19d6b804e(new Matrix(1f, 0f, 0f, -1f, 0f, (float) this.Layout2.aqip().Height));
                break;

            case 4:
                //水平翻轉
                this.Drawing2.__n6b86b273ff34fce19d6b804e(new Matrix(-1f, 0f, 0f, 1f, (float) this.Layout2.aqip().Width, 0f));
                break;
        }
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        // Adjust values are in hundred-thousandths of the size, so 50000 on a width of 200 gives
        // 100. Indices 0 to 5 are read only when all six exist.
        if (this.Layout2.Segments != null && this.Layout2.Segments.Values2.Count > 5)
        {
            // Entries 5 and 4 give the first point's x and y, 3 and 2 the second's, and 1 and 0
            // the third's; they are scaled by Layout2's size, not by the bounds argument.
            num5 = (Convert.ToSingle(this.Layout2.Segments.Values2[5]) / 100000f) * this.Layout2.Width2();
            num6 = (Convert.ToSingle(this.Layout2.Segments.Values2[4]) / 100000f) * this.Layout2.Height2();
            num7 = (Convert.ToSingle(this.Layout2.Segments.Values2[1]) / 100000f) * this.Layout2.Width2();
            num8 = (Convert.ToSingle(this.Layout2.Segments.Values2[0]) / 100000f) * this.Layout2.Height2();
            num9 = (Convert.ToSingle(this.Layout2.Segments.Values2[3]) / 100000f) * this.Layout2.Width2();
            num10 = (Convert.ToSingle(this.Layout2.Segments.Values2[2]) / 100000f) * this.Layout2.Height2();
        }
        else
        {
            // With width 120 and height 80 the defaults give the points (-56, 90), (-20, 15) and
            // (-10, 15).
            num5 = -0.46667f * this.Layout2.Width2();
            num6 = 1.125f * this.Layout2.Height2();
            num7 = -0.08333f * this.Layout2.Width2();
            num8 = 0.1875f * this.Layout2.Height2();
            num9 = -0.16667f * this.Layout2.Width2();
            num10 = 0.1875f * this.Layout2.Height2();
        }
        // num3 and num12 end as the smallest and largest x of the three points, and num4 and num11
        // as the smallest and largest y.
        float num3 = (num5 > num7) ? num7 : num5;
        if (num9 < num3)
        {
            num3 = num9;
        }
        float num12 = (num5 < num7) ? num7 : num5;
        if (num9 > num12)
        {
            num12 = num9;
        }
        float num4 = (num6 > num8) ? num8 : num6;
        if (num10 < num4)
        {
            num4 = num10;
        }
        float num11 = (num6 < num8) ? num8 : num6;
        if (num10 > num11)
        {
            num11 = num10;
        }
        
        // Overshoots: num13 past the left, num14 past the right, num15 past the bottom and num16
        // past the top, each 0 when no point crosses that side; the defaults above give num13 56
        // and num15 10.
        float num13 = 0f;
        float num14 = 0f;
        float num15 = 0f;
        float num16 = 0f;
        if (num3 < 0f)
        {
            num13 = -num3;
        }
        if (num12 > width)
        {
            num14 = num12 - width;
        }
        if (num11 > height)
        {
            num15 = num11 - height;
        }
        if (num4 < 0f)
        {
            num16 = -num4;
        }
        // Mirroring x about the width swaps the sides, so the left shift is taken from the right
        // overshoot; the default x values become 176, 140 and 130, and num13 becomes 0.
        if (this.Layout2.aqio())
        {
            num5 = -num5 + width;
            num7 = -num7 + width;
            num9 = -num9 + width;
            num13 = num14;
        }
        // aqin() does the same for y about the height, taking the top shift from the bottom
        // overshoot.
        if (this.Layout2.aqin())
        {
            num6 = -num6 + height;
            num8 = -num8 + height;
            num10 = -num10 + height;
            num16 = num15;
        }
        // The rectangle keeps its size and moves by the same left and top shifts as every point,
        // so the lines stay in place relative to it.
        RectangleF rect = new RectangleF(x + num13, y + num16, width, height);
        path.AddRectangle(rect);
        path.AddLine((float) (x + num5 + num13), (float) (y + num6 + num16), (float) (x + num9 + num13),
                     (float) (y + num10 + num16));
        // StartFigure makes the second segment a separate open figure; the two segments share the
        // second point.
        path.StartFigure();
        path.AddLine((float) (x + num9 + num13), (float) (y + num10 + num16), (float) (x + num7 + num13),
                     (float) (y + num8 + num16));
        return path;
    }

    /// <summary>
    /// Works from Layout2's X2 and Y2 rather than a bounds argument, and uses the points only to
    /// place the rectangle.
    /// </summary>
    internal override void Render()
    {
        float x = this.Layout2.X2();
        float y = this.Layout2.Y2();
        float width = this.Layout2.Width2();
        float height = this.Layout2.Height2();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        // As in the path builder, a list with fewer than six entries falls back to the defaults.
        if (this.Layout2.Segments != null && this.Layout2.Segments.Values2.Count > 5)
        {
            num5 = (Convert.ToSingle(this.Layout2.Segments.Values2[5]) / 100000f) * this.Layout2.Width2();
            num6 = (Convert.ToSingle(this.Layout2.Segments.Values2[4]) / 100000f) * this.Layout2.Height2();
            num7 = (Convert.ToSingle(this.Layout2.Segments.Values2[1]) / 100000f) * this.Layout2.Width2();
            num8 = (Convert.ToSingle(this.Layout2.Segments.Values2[0]) / 100000f) * this.Layout2.Height2();
            num9 = (Convert.ToSingle(this.Layout2.Segments.Values2[3]) / 100000f) * this.Layout2.Width2();
            num10 = (Convert.ToSingle(this.Layout2.Segments.Values2[2]) / 100000f) * this.Layout2.Height2();
        }
        else
        {
            num5 = -0.46667f * this.Layout2.Width2();
            num6 = 1.125f * this.Layout2.Height2();
            num7 = -0.08333f * this.Layout2.Width2();
            num8 = 0.1875f * this.Layout2.Height2();
            num9 = -0.16667f * this.Layout2.Width2();
            num10 = 0.1875f * this.Layout2.Height2();
        }
        float num3 = (num5 > num7) ? num7 : num5;
        if (num9 < num3)
        {
            num3 = num9;
        }
        float num12 = (num5 < num7) ? num7 : num5;
        if (num9 > num12)
        {
            num12 = num9;
        }
        float num4 = (num6 > num8) ? num8 : num6;
        if (num10 < num4)
        {
            num4 = num10;
        }
        float num11 = (num6 < num8) ? num8 : num6;
        if (num10 > num11)
        {
            num11 = num10;
        }
        float num13 = 0f;
        float num14 = 0f;
        float num15 = 0f;
        float num16 = 0f;
        if (num3 < 0f)
        {
            num13 = -num3;
        }
        if (num12 > width)
        {
            num14 = num12 - width;
        }
        if (num11 > height)
        {
            num15 = num11 - height;
        }
        if (num4 < 0f)
        {
            num16 = -num4;
        }
        if (this.Layout2.aqio())
        {
            num5 = -num5 + width;
            num7 = -num7 + width;
            num9 = -num9 + width;
            num13 = num14;
        }
        if (this.Layout2.aqin())
        {
            num6 = -num6 + height;
            num8 = -num8 + height;
            num10 = -num10 + height;
            num16 = num15;
        }
        RectangleF rect = new RectangleF(x + num13, y + num16, width, height);
        // When ajwd() is false the rectangle is inset by half of ajwj() on every side, so an ajwj
        // of 4 moves each edge in by 2.
        if (!this.Layout2.StrokeStyle().ajwd())
        {
            rect.Inflate(-(this.Layout2.StrokeStyle().ajwj() / 2f), -(this.Layout2.StrokeStyle().ajwj() / 2f));
        }
        // Kinds const_7 and const_9 move the rectangle right by num17, while const_0 and const_8
        // pull its right edge in by num17.
        float num17 = ShapeRenderer2.omr(this.Layout2.aqhv());
        if ((this.Layout2.aqhx() == ShapeKind2.const_7) || (this.Layout2.aqhx() == ShapeKind2.const_9))
        {
            rect.X += num17;
        }
        else if ((this.Layout2.aqhx() == ShapeKind2.const_0) || (this.Layout2.aqhx() == ShapeKind2.const_8))
        {
            rect.Width -= num17;
        }
        // x1 and y1 stay 0 unless aqgm is set and reports spr544.const_0, in which case
        // ShapeBase.heo supplies amounts subtracted from the position.
        float y1 = 0f;
        float x1 = 0f;
        if ((this.Layout2.aqgm != null) && (this.Layout2.aqgm.aqhj() == spr544.const_0))
        {
            ShapeBase.heo(this.Layout2, out x1, out y1);
        }
        rect.X -= x1;
        rect.Y -= y1;
        ShapeRenderer2.omr(this.Drawing2, this.Layout2, rect, this.Layout2.aqig(), this.Layout2.aqib(),
                    this.Layout2.aqhv(), this.Layout2.aqhw(), this.Layout2.aqhx(), this.Layout2.aqhy());
    }
}
