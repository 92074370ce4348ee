/*
 * Draws a shape as a filled rectangle plus a four-point polyline and a vertical line, with the
 * points taken from eight adjustment values or from fixed default fractions of the shape size. The
 * constructor multiplies any flip into the shared Graphics transform before drawing. DrawShape
 * then computes the points and the bounding box of those points. It shifts the rectangle so that
 * points lying outside it on the left or top land at the shape's origin, fills it, strokes the
 * lines and ends by calling DrawContent. DrawContent repeats the same point and offset arithmetic,
 * then lays out and draws the text inside the shifted rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// DrawShape and DrawContent each derive the same offsets on their own, so any change to the point
/// or offset arithmetic must be made in both to keep the text aligned with the outline.
/// </summary>
internal class OrientedPart : ShapePainter2
{
    /// <summary>
    /// The flip is multiplied into the Graphics transform here, before any drawing, so everything
    /// later drawn through Graphics is mirrored about the shape bounds.
    /// </summary>
    internal OrientedPart(RenderContext2 context, float x, float y, ShapeStyle5 shape) :
        base(context, x, y, shape)
    {
        switch (ShapeData.FlipType)
        {
            case ExcelFlipType.FlipBoth:
                // Maps (x, y) to (W - x, H - y), where W and H come from GetBounds(); with W =
                // 100, a point at x = 10 ends up at 90.
                Matrix matrix = new Matrix(-1, 0, 0, -1, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
                Graphics.MultiplyTransform(matrix);
                break;
            case ExcelFlipType.FlipHorizontal:
                // Mirrors x only, as (W - x, y).
                Matrix horMatrix = new Matrix(-1, 0, 0, 1, ShapeData.GetBounds().Width, 0);
                Graphics.MultiplyTransform(horMatrix);
                break;
            case ExcelFlipType.FlipVertical:
                // Mirrors y only, as (x, H - y).
                Matrix verMatrix = new Matrix(1, 0, 0, -1, 0, ShapeData.GetBounds().Height);
                Graphics.MultiplyTransform(verMatrix);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Works in shape-local coordinates first and adds the shape's left and top only when drawing.
    /// </summary>
    internal override void DrawShape()
    {
        float firstX, firstY;
        float secondX, secondY;
        float thirdX, thirdY;
        float fourthX, fourthY;

        GraphicsPath rootPath = new GraphicsPath();
        float originalX = ShapeData.GetLeft(), originalY = ShapeData.GetTop();
        float width = ShapeData.GetWidth(), height = ShapeData.GetHeight();

        if (ShapeData.Adjustments != null && ShapeData.Adjustments.Values.Count > 7)
        {
            // Adjustment values are fractions scaled by 100000 and come in Y,X pairs, so odd
            // indexes are X and even are Y; fewer than eight values take the defaults.
            firstX = Convert.ToSingle(ShapeData.Adjustments.Values[1]) / 100000 * ShapeData.GetWidth();
            firstY = Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000 * ShapeData.GetHeight();

            secondX = Convert.ToSingle(ShapeData.Adjustments.Values[3]) / 100000 * ShapeData.GetWidth();
            secondY = Convert.ToSingle(ShapeData.Adjustments.Values[2]) / 100000 * ShapeData.GetHeight();

            thirdX = Convert.ToSingle(ShapeData.Adjustments.Values[5]) / 100000 * ShapeData.GetWidth();
            thirdY = Convert.ToSingle(ShapeData.Adjustments.Values[4]) / 100000 * ShapeData.GetHeight();

            fourthX = Convert.ToSingle(ShapeData.Adjustments.Values[7]) / 100000 * ShapeData.GetWidth();
            fourthY = Convert.ToSingle(ShapeData.Adjustments.Values[6]) / 100000 * ShapeData.GetHeight();
        }
        else
        {
            // With width 100 and height 200, these give the points (-8.33, 37.5), (-16.67, 37.5),
            // (-16.67, 200) and (-8.33, 225.93), which lie left of and below the shape box.
            firstX = -0.08333f * ShapeData.GetWidth();
            firstY = 0.1875f * ShapeData.GetHeight();

            secondX = -0.16667f * ShapeData.GetWidth();
            secondY = 0.1875f * ShapeData.GetHeight();

            thirdX = -0.16667f * ShapeData.GetWidth();
            thirdY = 1 * ShapeData.GetHeight();

            fourthX = -0.08333f * ShapeData.GetWidth();
            fourthY = 1.12963f * ShapeData.GetHeight();
        }

        float minX, maxX, minY, maxY;

        // These nested comparisons give the minimum of the four X values. The fourth check uses
        // !(>), so a tie or a NaN takes fourthX. The three blocks below compute max X, min Y and
        // max Y the same way.
        if (thirdX > (firstX > secondX ? secondX : firstX))
        {
            minX = firstX > secondX ? secondX : firstX;
        }
        else
        {
            minX = thirdX;
        }
        if (!(fourthX > minX))
        {
            minX = fourthX;
        }

        if (thirdX < (firstX < secondX ? secondX : firstX))
        {
            maxX = firstX < secondX ? secondX : firstX;
        }
        else
        {
            maxX = thirdX;
        }
        if (!(fourthX < maxX))
        {
            maxX = fourthX;
        }

        if (thirdY > (firstY > secondY ? secondY : firstY))
        {
            minY = firstY > secondY ? secondY : firstY;
        }
        else
        {
            minY = thirdY;
        }
        if (!(fourthY > minY))
        {
            minY = fourthY;
        }

        if (thirdY < (firstY < secondY ? secondY : firstY))
        {
            maxY = firstY < secondY ? secondY : firstY;
        }
        else
        {
            maxY = thirdY;
        }
        if (!(fourthY < maxY))
        {
            maxY = fourthY;
        }

        // Each offset is how far the points overhang one side of the width-by-height box. With the
        // defaults above, offsetLeft is 16.67 because min X is -16.67, and offsetBottom is 25.93
        // because max Y is 225.93; offsetRight and offsetTop stay 0.
        float offsetLeft = 0f, offsetRight = 0f, offsetTop = 0f, offsetBottom = 0f;

        if (minX < 0f)
        {
            offsetLeft = -minX;
        }

        if (maxX > width)
        {
            offsetRight = maxX - width;
        }

        if (maxY > height)
        {
            offsetBottom = maxY - height;
        }

        if (minY < 0f)
        {
            offsetTop = -minY;
        }

        // Mirroring gives x' = width - x, so points that overhung the right side by offsetRight
        // now overhang the left by the same amount, which is why offsetLeft takes that value.
        if (ShapeData.IsFlippedHorizontally())
        {
            firstX = -firstX + width;
            secondX = -secondX + width;
            thirdX = -thirdX + width;
            fourthX = -fourthX + width;

            offsetLeft = offsetRight;
        }

        // This is the vertical counterpart: after y' = height - y, the bottom overhang becomes the
        // top overhang.
        if (ShapeData.IsFlippedVertically())
        {
            firstY = -firstY + height;
            secondY = -secondY + height;
            thirdY = -thirdY + height;
            fourthY = -fourthY + height;

            offsetTop = offsetBottom;
        }

        // The rectangle keeps the shape's own size but moves by the offsets, so the leftmost or
        // topmost point lands exactly on the shape's left or top edge.
        RectangleF bounds = new RectangleF(originalX + offsetLeft, originalY + offsetTop, width, height);
        GraphicsPath brushPath = new GraphicsPath();
        brushPath.AddRectangle(bounds);
        Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFill(), brushPath);
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());

        // The brush and pen are created in every case, but the rectangle is added and filled only
        // when a fill is present.
        if (!ShapeData.GetFill().IsEmpty())
        {
            rootPath.AddRectangle(bounds);
            Graphics.FillPath(brush, rootPath);
        }

        // The first three lines join the four points in order as one open polyline.
        Graphics.DrawLine(pen, originalX + firstX + offsetLeft, originalY + firstY + offsetTop, originalX + secondX + offsetLeft, originalY + secondY + offsetTop);
        Graphics.DrawLine(pen, originalX + secondX + offsetLeft, originalY + secondY + offsetTop, originalX + thirdX + offsetLeft, originalY + thirdY + offsetTop);
        Graphics.DrawLine(pen, originalX + thirdX + offsetLeft, originalY + thirdY + offsetTop, originalX + fourthX + offsetLeft, originalY + fourthY + offsetTop);
        // This line is vertical at firstX and spans the rectangle's top to bottom edge, not the
        // range of the points.
        Graphics.DrawLine(pen, originalX + firstX + offsetLeft, originalY + offsetTop, originalX + firstX + offsetLeft, originalY + height + offsetTop);
        // DrawContent runs last, so the text is painted over the fill and the lines.
        DrawContent();
    }

    /// <summary>
    /// This method recomputes the points only to get the same offsets as DrawShape; the points
    /// themselves are never drawn here.
    /// </summary>
    internal override void DrawContent()
    {
        float firstX, firstY;
        float secondX, secondY;
        float thirdX, thirdY;
        float fourthX, fourthY;

        float originalX = ShapeData.GetLeft(), originalY = ShapeData.GetTop();
        float width = ShapeData.GetWidth(), height = ShapeData.GetHeight();

        if (ShapeData.Adjustments != null && ShapeData.Adjustments.Values.Count > 7)
        {
            firstX = Convert.ToSingle(ShapeData.Adjustments.Values[1]) / 100000 * ShapeData.GetWidth();
            firstY = Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000 * ShapeData.GetHeight();

            secondX = Convert.ToSingle(ShapeData.Adjustments.Values[3]) / 100000 * ShapeData.GetWidth();
            secondY = Convert.ToSingle(ShapeData.Adjustments.Values[2]) / 100000 * ShapeData.GetHeight();

            thirdX = Convert.ToSingle(ShapeData.Adjustments.Values[5]) / 100000 * ShapeData.GetWidth();
            thirdY = Convert.ToSingle(ShapeData.Adjustments.Values[4]) / 100000 * ShapeData.GetHeight();

            fourthX = Convert.ToSingle(ShapeData.Adjustments.Values[7]) / 100000 * ShapeData.GetWidth();
            fourthY = Convert.ToSingle(ShapeData.Adjustments.Values[6]) / 100000 * ShapeData.GetHeight();
        }
        else
        {
            firstX = -0.08333f * ShapeData.GetWidth();
            firstY = 0.1875f * ShapeData.GetHeight();

            secondX = -0.16667f * ShapeData.GetWidth();
            secondY = 0.1875f * ShapeData.GetHeight();

            thirdX = -0.16667f * ShapeData.GetWidth();
            thirdY = 1 * ShapeData.GetHeight();

            fourthX = -0.08333f * ShapeData.GetWidth();
            fourthY = 1.12963f * ShapeData.GetHeight();
        }

        float minX, maxX, minY, maxY;

        if (thirdX > (firstX > secondX ? secondX : firstX))
        {
            minX = firstX > secondX ? secondX : firstX;
        }
        else
        {
            minX = thirdX;
        }
        if (!(fourthX > minX))
        {
            minX = fourthX;
        }

        if (thirdX < (firstX < secondX ? secondX : firstX))
        {
            maxX = firstX < secondX ? secondX : firstX;
        }
        else
        {
            maxX = thirdX;
        }
        if (!(fourthX < maxX))
        {
            maxX = fourthX;
        }

        if (thirdY > (firstY > secondY ? secondY : firstY))
        {
            minY = firstY > secondY ? secondY : firstY;
        }
        else
        {
            minY = thirdY;
        }
        if (!(fourthY > minY))
        {
            minY = fourthY;
        }

        if (thirdY < (firstY < secondY ? secondY : firstY))
        {
            maxY = firstY < secondY ? secondY : firstY;
        }
        else
        {
            maxY = thirdY;
        }
        if (!(fourthY < maxY))
        {
            maxY = fourthY;
        }

        float offsetLeft = 0f, offsetRight = 0f, offsetTop = 0f, offsetBottom = 0f;

        if (minX < 0f)
        {
            offsetLeft = -minX;
        }

        if (maxX > width)
        {
            offsetRight = maxX - width;
        }

        if (maxY > height)
        {
            offsetBottom = maxY - height;
        }

        if (minY < 0f)
        {
            offsetTop = -minY;
        }

        // Only the offsets are swapped here, because the mirrored point coordinates would not
        // change the text rectangle.
        if (ShapeData.IsFlippedHorizontally())
        {
            offsetLeft = offsetRight;
        }

        if (ShapeData.IsFlippedVertically())
        {
            offsetTop = offsetBottom;
        }

        RectangleF textBounds = new RectangleF(originalX + offsetLeft, originalY + offsetTop, width, height);

        // The text rectangle is inset by half the line weight on every side; a weight of 2 shrinks
        // it by 1 per side, 2 in total per dimension.
        if (!ShapeData.GetLine().IsInvisible())
        {
            textBounds.Inflate(-(ShapeData.GetLine().GetWeight() / 2f), -(ShapeData.GetLine().GetWeight() / 2f));
        }

        float spacing = LabelLayout3.LineSpacing(ShapeData.GetFont());

        // For Right and Distributed alignment, X moves by one line spacing while the width is
        // kept, so both edges shift right. For Left and Justify, only the width shrinks.
        if (ShapeData.GetHorizontalAlignment() == ShapeKind2.Right || ShapeData.GetHorizontalAlignment() == ShapeKind2.Distributed)
        {
            textBounds.X += spacing;
        }
        else if (ShapeData.GetHorizontalAlignment() == ShapeKind2.Left || ShapeData.GetHorizontalAlignment() == ShapeKind2.Justify)
        {
            textBounds.Width -= spacing;
        }

        float offsetX = 0f;
        float offsetY = 0f;
        // The extra offset applies only when a text frame exists and its anchor type is None;
        // otherwise both values stay 0 and the rectangle is not moved.
        if (ShapeData.TextFrame != null && ShapeData.TextFrame.GetAnchorType() == TextAnchorType.None)
        {
            ShapePainter2.ComputeOffset(ShapeData, out offsetX, out offsetY);
        }

        textBounds.X -= offsetX;
        textBounds.Y -= offsetY;
        LabelLayout3.DrawRotatedText(Graphics, ShapeData, textBounds, ShapeData.GetText(), ShapeData.GetTextFormat(), ShapeData.GetFont(), ShapeData.GetFontColor(), ShapeData.GetHorizontalAlignment(), ShapeData.GetVerticalAlignment());
    }
}
