/*
 * Draws a filled rectangle with a bent three-segment line and a vertical bar attached to it, after
 * the constructor optionally flips or rotates the canvas. Four points come from eight model values
 * or from fixed defaults, as fractions of the shape's width and height. When points fall outside
 * the box, the box is shifted so that the outermost point lands on its left or top edge. The draw
 * method fills and strokes, then calls DrawContent, which repeats the same point and shift
 * arithmetic to place the text in the shifted box. Any change to the shift rules must therefore be
 * made in both methods.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RotatedShape : ShapeBase
{
    internal RotatedShape(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
        // Apply flips (horizontal, vertical) and the 180-degree rotation
        switch ((int)ShapeModel.arkt)
        {
            // Negating both axes and translating by the armz() size maps (x, y) to (Width - x,
            // Height - y); any other arkt value leaves the canvas untransformed.
            case 3:
                {
                    Matrix matrix2 = new Matrix(-1f, 0f, 0f, -1f, ShapeModel.armz().Width, ShapeModel.armz().Height);
                    Canvas.__n6b86b273ff34fce19d6b804e(matrix2);
                    break;
                }
            case 2:
                {
                    // Only y is negated here, so a point maps to (x, Height - y).
                    Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, ShapeModel.armz().Height);
                    Canvas.__n6b86b273ff34fce19d6b804e(matrix);
                    break;
                }
            case 4:
                {
                    // Only x is negated here, so a point maps to (Width - x, y).
                    Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, ShapeModel.armz().Width, 0f);
                    Canvas.__n6b86b273ff34fce19d6b804e(matrix3);
                    break;
                }
        }
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        GraphicsPath fillPath = new GraphicsPath();
        float left = ShapeModel.arlx();
        float top = ShapeModel.arly();
        float width = ShapeModel.arlu();
        float height = ShapeModel.arlv();
        float x1 = 0f, y1 = 0f, x2 = 0f, y2 = 0f, x3 = 0f, y3 = 0f, x4 = 0f, y4 = 0f;

        // All eight values are needed; with seven or fewer, all four points take the defaults
        // rather than a mix.
        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 7)
        {
            // Odd indices are x fractions of the width and even indices are y fractions of the
            // height, in 1/100000 units. A list of fewer than eight entries takes the defaults. For
            // example, 18750 with a height of 80 gives 15.
            x1 = Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
            y1 = Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
            x2 = Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
            y2 = Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
            x3 = Convert.ToSingle(ShapeModel.arlg.mld[5]) / 100000f * ShapeModel.arlu();
            y3 = Convert.ToSingle(ShapeModel.arlg.mld[4]) / 100000f * ShapeModel.arlv();
            x4 = Convert.ToSingle(ShapeModel.arlg.mld[7]) / 100000f * ShapeModel.arlu();
            y4 = Convert.ToSingle(ShapeModel.arlg.mld[6]) / 100000f * ShapeModel.arlv();
        }
        else
        {
            // The defaults put the points left of the box, with the last one below it; a width of
            // 120 and a height of 80 give (-10, 15), (-20, 15), (-20, 80) and (-10, about 90.4).
            x1 = -0.08333f * ShapeModel.arlu();
            y1 = 0.1875f * ShapeModel.arlv();
            x2 = -0.16667f * ShapeModel.arlu();
            y2 = 0.1875f * ShapeModel.arlv();
            x3 = -0.16667f * ShapeModel.arlu();
            y3 = 1f * ShapeModel.arlv();
            x4 = -0.08333f * ShapeModel.arlu();
            y4 = 1.12963f * ShapeModel.arlv();
        }

        float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
        float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
        float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
        float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);

        float offsetX = 0f, overflowRight = 0f, offsetY = 0f, overflowBottom = 0f;

        // Points left of the box push the box right by the deepest overshoot; with those defaults
        // minX is -20, so offsetX is 20 and the leftmost point lands on left.
        if (minX < 0f)
        {
            offsetX = -minX;
        }

        if (maxX > width)
        {
            overflowRight = maxX - width;
        }

        // Overshoot below the box is kept for the vertical mirror; in the example it is about
        // 10.4, while offsetY stays 0 because minY is 15.
        if (maxY > height)
        {
            overflowBottom = maxY - height;
        }

        if (minY < 0f)
        {
            offsetY = -minY;
        }

        // Mirroring x as width - x turns any overshoot past the right edge into negative x, so the
        // right overflow replaces the left offset.
        if (ShapeModel.army())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            offsetX = overflowRight;
        }

        // The vertical mirror works the same way, using the bottom overflow as the top offset.
        if (ShapeModel.armx())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            offsetY = overflowBottom;
        }

        // The box keeps its size and moves only by the offsets, so the points keep their place
        // relative to it.
        RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
        GraphicsPath brushPath = new GraphicsPath();
        brushPath.AddRectangle(bounds);
        Brush brush = DrawingHelper2.otf(ShapeModel.armc(), brushPath);
        Pen pen = DrawingHelper2.otf(ShapeModel.armd());

        // When armc().aefp() is true the fill is skipped, but the lines are still drawn.
        if (!ShapeModel.armc().aefp())
        {
            fillPath.AddRectangle(bounds);
            Canvas.__n5feceb66ffc86f38d952786c(brush, fillPath);
        }

        // The lines are drawn after the fill so they sit on top of it; the first three join points
        // 1 to 4 in order.
        Canvas.__n6b86b273ff34fce19d6b804e(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
        Canvas.__n6b86b273ff34fce19d6b804e(pen, left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
        Canvas.__n6b86b273ff34fce19d6b804e(pen, left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
        // The fourth line is a vertical bar at x1 that spans the full box height.
        Canvas.__n6b86b273ff34fce19d6b804e(pen, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);

        // The text is drawn last, so it lies over both the fill and the lines.
        DrawContent();
    }

    /// <summary>
    /// Places the text in the same shifted box as the draw method. It recomputes the points because
    /// the two methods share no stored offsets. Only the offsets matter here, so the points
    /// themselves are not mirrored.
    /// </summary>
    internal override void DrawContent()
    {
        float left = ShapeModel.arlx();
        float top = ShapeModel.arly();
        float width = ShapeModel.arlu();
        float height = ShapeModel.arlv();
        float x1 = 0f, y1 = 0f, x2 = 0f, y2 = 0f, x3 = 0f, y3 = 0f, x4 = 0f, y4 = 0f;

        if (ShapeModel.arlg != null && ShapeModel.arlg.mld.Count > 7)
        {
            x1 = Convert.ToSingle(ShapeModel.arlg.mld[1]) / 100000f * ShapeModel.arlu();
            y1 = Convert.ToSingle(ShapeModel.arlg.mld[0]) / 100000f * ShapeModel.arlv();
            x2 = Convert.ToSingle(ShapeModel.arlg.mld[3]) / 100000f * ShapeModel.arlu();
            y2 = Convert.ToSingle(ShapeModel.arlg.mld[2]) / 100000f * ShapeModel.arlv();
            x3 = Convert.ToSingle(ShapeModel.arlg.mld[5]) / 100000f * ShapeModel.arlu();
            y3 = Convert.ToSingle(ShapeModel.arlg.mld[4]) / 100000f * ShapeModel.arlv();
            x4 = Convert.ToSingle(ShapeModel.arlg.mld[7]) / 100000f * ShapeModel.arlu();
            y4 = Convert.ToSingle(ShapeModel.arlg.mld[6]) / 100000f * ShapeModel.arlv();
        }
        else
        {
            x1 = -0.08333f * ShapeModel.arlu();
            y1 = 0.1875f * ShapeModel.arlv();
            x2 = -0.16667f * ShapeModel.arlu();
            y2 = 0.1875f * ShapeModel.arlv();
            x3 = -0.16667f * ShapeModel.arlu();
            y3 = 1f * ShapeModel.arlv();
            x4 = -0.08333f * ShapeModel.arlu();
            y4 = 1.12963f * ShapeModel.arlv();
        }

        float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
        float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
        float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
        float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);

        float offsetX = 0f, overflowRight = 0f, offsetY = 0f, overflowBottom = 0f;

        if (minX < 0f)
        {
            offsetX = -minX;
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
            offsetY = -minY;
        }

        if (ShapeModel.army())
        {
            offsetX = overflowRight;
        }

        if (ShapeModel.armx())
        {
            offsetY = overflowBottom;
        }

        RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);

        // When akwo() is false, the area shrinks by half of armd().akwu() on each side.
        if (!ShapeModel.armd().akwo())
        {
            rect.Inflate(-(ShapeModel.armd().akwu() / 2f), -(ShapeModel.armd().akwu() / 2f));
        }

        float indent = DrawingHelper2.otf(ShapeModel.arme());

        // Values 7 and 9 move the left edge right by the indent, while 0 and 8 shorten the width
        // instead; any other value leaves the area unchanged.
        if (ShapeModel.armg() == (ShapeKind2)7 || ShapeModel.armg() == (ShapeKind2)9)
        {
            rect.X += indent;
        }
        else if ((int)ShapeModel.armg() == 0 || ShapeModel.armg() == (ShapeKind2)8)
        {
            rect.Width -= indent;
        }

        float shiftX = 0f;
        float shiftY = 0f;

        // A shift from hdr is subtracted only when arkv exists and its arls() is 0.
        if (ShapeModel.arkv != null && (int)ShapeModel.arkv.arls() == 0)
        {
            ShapeBase.hdr(ShapeModel, out shiftX, out shiftY);
        }

        rect.X -= shiftX;
        rect.Y -= shiftY;

        DrawingHelper2.otf(Canvas, ShapeModel, rect, ShapeModel.armq(), ShapeModel.armk(), ShapeModel.arme(), ShapeModel.armf(), ShapeModel.armg(), ShapeModel.armi());
    }
}
