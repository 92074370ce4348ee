/*
 * Renders a shape as a filled rectangle with a three-segment line through four points set by eight
 * adjustment values, then lays its text over the same rectangle. The constructor first mirrors the
 * canvas according to the flip mode, and Draw then fills, strokes and calls DrawBody. Draw and
 * DrawBody each recompute the same points, shift and flip from the same state, so the text box
 * lines up with the filled rectangle; any change to that geometry must be made in both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class OrientedFrameRenderer : ShapeBase
{
    /// <summary>
    /// FlipMode codes handled by the constructor; any other value applies no transform.
    /// </summary>
    private const int FlipVertical = 2;
    private const int FlipBoth = 3;
    private const int FlipHorizontal = 4;

    internal OrientedFrameRenderer(RenderContext baseShapeContainer, float width, float height, ShapeStyle shape)
        : base(baseShapeContainer, width, height, shape)
    {
        // Each matrix mirrors about the area's far edge so the image stays in place: with an area
        // width of 200, x 50 maps to -50 + 200 = 150 under the horizontal flip. The transform is
        // applied here, before Draw or DrawBody run.
        switch (DrawingState.FlipMode)
        {
            case FlipHorizontal:
                {
                    Matrix matX = new Matrix(-1, 0, 0, 1, DrawingState.GetArea().Width, 0);
                    Canvas.ApplyTransform(matX);
                    break;
                }
            case FlipVertical:
                {
                    Matrix matY = new Matrix(1, 0, 0, -1, 0, DrawingState.GetArea().Height);
                    Canvas.ApplyTransform(matY);
                    break;
                }
            case FlipBoth:
                {
                    Matrix matXY = new Matrix(-1, 0, 0, -1, DrawingState.GetArea().Width, DrawingState.GetArea().Height);
                    Canvas.ApplyTransform(matXY);
                    break;
                }
        }
    }

    /// <summary>
    /// Fills the frame rectangle, strokes the three-segment line over it, then draws the text
    /// through DrawBody.
    /// </summary>
    internal override void Draw()
    {
        GraphicsPath blockPath = new GraphicsPath();
        float areaLocationX = DrawingState.GetLeft();
        float areaLocationY = DrawingState.GetTop();
        float hErect = DrawingState.GetWidth();
        float wErect = DrawingState.GetHeight();
        // The four points are the pairs (leftArrowLength, rightArrowLength), (upArrowLength,
        // downArrowLength), (maxleftArrowLength, maxrightArrowLength) and (maxupArrowLength,
        // maxdownArrowLength), and the line runs through them in that order.
        float leftArrowLength = 0, rightArrowLength = 0, upArrowLength = 0, downArrowLength = 0;
        float maxleftArrowLength = 0;
        float maxrightArrowLength = 0;
        float maxupArrowLength = 0;
        float maxdownArrowLength = 0;

        // Adjustment values are in hundred-thousandths of the frame size: 50000 on a 200-wide
        // frame gives 100. The list is indexed up to 7 only when it holds at least eight values.
        if (DrawingState.Adjustments != null && DrawingState.Adjustments.Values.Count > 7)
        {
            // Odd indices become x values scaled by the width, and even indices become y values
            // scaled by the height.
            leftArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[1]) / 100000 * DrawingState.GetWidth();
            rightArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[0]) / 100000 * DrawingState.GetHeight();
            upArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[3]) / 100000 * DrawingState.GetWidth();
            downArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[2]) / 100000 * DrawingState.GetHeight();
            maxleftArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[5]) / 100000 * DrawingState.GetWidth();
            maxrightArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[4]) / 100000 * DrawingState.GetHeight();
            maxupArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[7]) / 100000 * DrawingState.GetWidth();
            maxdownArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[6]) / 100000 * DrawingState.GetHeight();
        }
        else
        {
            // With fewer than eight adjustments, fixed fractions are used: on a 120 by 160 frame
            // the points are (-10, 30), (-20, 30), (-20, 160) and (-10, 180.74), so the line
            // reaches past the rectangle on the left and below.
            leftArrowLength = (float)-0.08333 * DrawingState.GetWidth();
            rightArrowLength = (float)0.1875 * DrawingState.GetHeight();
            upArrowLength = (float)-0.16667 * DrawingState.GetWidth();
            downArrowLength = (float)0.1875 * DrawingState.GetHeight();
            maxleftArrowLength = (float)-0.16667 * DrawingState.GetWidth();
            maxrightArrowLength = (float)1.0 * DrawingState.GetHeight();
            maxupArrowLength = (float)-0.08333 * DrawingState.GetWidth();
            maxdownArrowLength = (float)1.12963 * DrawingState.GetHeight();
        }

        // This is the bounding box of the four points; x values are compared only with x values
        // and y values only with y values.
        float minX = Math.Min(Math.Min(maxleftArrowLength, Math.Min(leftArrowLength, upArrowLength)), maxupArrowLength);
        float maxX = Math.Max(Math.Max(maxleftArrowLength, Math.Max(leftArrowLength, upArrowLength)), maxupArrowLength);
        float minY = Math.Min(Math.Min(maxrightArrowLength, Math.Min(rightArrowLength, downArrowLength)), maxdownArrowLength);
        float maxY = Math.Max(Math.Max(maxrightArrowLength, Math.Max(rightArrowLength, downArrowLength)), maxdownArrowLength);

        float xAdjust = 0;
        float overflowX = 0;
        float yAdjust = 0;
        float overflowY = 0;

        // A negative coordinate shifts both the rectangle and the line right by its size. With the
        // defaults above, minX is -20, so xAdjust is 20 and the leftmost point lands on the
        // original left edge.
        if (minX < 0)
        {
            xAdjust = -minX;
        }

        // Overflow past the far edge is used only when that axis is flipped; the defaults give
        // overflowY = 180.74 - 160 = 20.74.
        if (maxX > hErect)
        {
            overflowX = maxX - hErect;
        }

        if (maxY > wErect)
        {
            overflowY = maxY - wErect;
        }

        if (minY < 0)
        {
            yAdjust = -minY;
        }

        // Mirroring x as width minus x turns overflow on the right into negative values, so the
        // shift becomes overflowX in place of the minX-based one. With width 100 and maxX 130,
        // that point moves to -30, and a shift of 30 brings it back to the left edge.
        if (DrawingState.IsFlippedHorizontally())
        {
            leftArrowLength = -leftArrowLength + hErect;
            upArrowLength = -upArrowLength + hErect;
            maxleftArrowLength = -maxleftArrowLength + hErect;
            maxupArrowLength = -maxupArrowLength + hErect;
            xAdjust = overflowX;
        }
        // y is reflected only under the vertical flip.
        if (DrawingState.IsFlippedVertically())
        {
            rightArrowLength = -rightArrowLength + wErect;
            downArrowLength = -downArrowLength + wErect;
            maxrightArrowLength = -maxrightArrowLength + wErect;
            maxdownArrowLength = -maxdownArrowLength + wErect;
            yAdjust = overflowY;
        }

        // The rectangle keeps its size and moves only by the shift, so the fill and the line share
        // one offset.
        RectangleF area = new RectangleF(areaLocationX + xAdjust, areaLocationY + yAdjust, hErect, wErect);
        GraphicsPath areaPath = new GraphicsPath();
        areaPath.AddRectangle(area);
        // The brush covers the shifted rectangle's path. The pen is built even when no fill is
        // drawn, because the segments below are stroked in every case.
        Brush blockBrush = BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), areaPath);
        Pen borderLinePen = BoundsCalculator.CreatePen(DrawingState.GetLine());

        if (!DrawingState.GetFill().IsEmpty())
        {
            blockPath.AddRectangle(area);
            Canvas.FillPath(blockBrush, blockPath);
        }

        // The three segments join the four points in order, each offset by the frame origin plus
        // the shift.
        Canvas.DrawLine(borderLinePen, areaLocationX + leftArrowLength + xAdjust, areaLocationY + rightArrowLength + yAdjust, areaLocationX + upArrowLength + xAdjust, areaLocationY + downArrowLength + yAdjust);
        Canvas.DrawLine(borderLinePen, areaLocationX + upArrowLength + xAdjust, areaLocationY + downArrowLength + yAdjust, areaLocationX + maxleftArrowLength + xAdjust, areaLocationY + maxrightArrowLength + yAdjust);
        Canvas.DrawLine(borderLinePen, areaLocationX + maxleftArrowLength + xAdjust, areaLocationY + maxrightArrowLength + yAdjust, areaLocationX + maxupArrowLength + xAdjust, areaLocationY + maxdownArrowLength + yAdjust);

        // Text is drawn last, so it sits above both the fill and the line.
        DrawBody();
    }

    /// <summary>
    /// Recomputes the shifted rectangle exactly as Draw does, then narrows it for the border and
    /// the padding before handing it to the rotated-label routine.
    /// </summary>
    internal override void DrawBody()
    {
        float areaLocationX = DrawingState.GetLeft();
        float areaLocationY = DrawingState.GetTop();
        float hErect = DrawingState.GetWidth();
        float wErect = DrawingState.GetHeight();
        float leftArrowLength = 0, rightArrowLength = 0, upArrowLength = 0, downArrowLength = 0;
        float maxleftArrowLength = 0;
        float maxrightArrowLength = 0;
        float maxupArrowLength = 0;
        float maxdownArrowLength = 0;

        // Same reading of the adjustments as in Draw; if the two drift apart, the text no longer
        // matches the filled rectangle.
        if (DrawingState.Adjustments != null && DrawingState.Adjustments.Values.Count > 7)
        {
            leftArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[1]) / 100000 * DrawingState.GetWidth();
            rightArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[0]) / 100000 * DrawingState.GetHeight();
            upArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[3]) / 100000 * DrawingState.GetWidth();
            downArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[2]) / 100000 * DrawingState.GetHeight();
            maxleftArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[5]) / 100000 * DrawingState.GetWidth();
            maxrightArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[4]) / 100000 * DrawingState.GetHeight();
            maxupArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[7]) / 100000 * DrawingState.GetWidth();
            maxdownArrowLength = System.Convert.ToSingle(DrawingState.Adjustments.Values[6]) / 100000 * DrawingState.GetHeight();
        }
        else
        {
            leftArrowLength = (float)-0.08333 * DrawingState.GetWidth();
            rightArrowLength = (float)0.1875 * DrawingState.GetHeight();
            upArrowLength = (float)-0.16667 * DrawingState.GetWidth();
            downArrowLength = (float)0.1875 * DrawingState.GetHeight();
            maxleftArrowLength = (float)-0.16667 * DrawingState.GetWidth();
            maxrightArrowLength = (float)1.0 * DrawingState.GetHeight();
            maxupArrowLength = (float)-0.08333 * DrawingState.GetWidth();
            maxdownArrowLength = (float)1.12963 * DrawingState.GetHeight();
        }

        float minX = Math.Min(Math.Min(maxleftArrowLength, Math.Min(leftArrowLength, upArrowLength)), maxupArrowLength);
        float maxX = Math.Max(Math.Max(maxleftArrowLength, Math.Max(leftArrowLength, upArrowLength)), maxupArrowLength);
        float minY = Math.Min(Math.Min(maxrightArrowLength, Math.Min(rightArrowLength, downArrowLength)), maxdownArrowLength);
        float maxY = Math.Max(Math.Max(maxrightArrowLength, Math.Max(rightArrowLength, downArrowLength)), maxdownArrowLength);

        float xAdjust = 0;
        float overflowX = 0;
        float yAdjust = 0;
        float overflowY = 0;

        if (minX < 0)
        {
            xAdjust = -minX;
        }

        if (maxX > hErect)
        {
            overflowX = maxX - hErect;
        }

        if (maxY > wErect)
        {
            overflowY = maxY - wErect;
        }

        if (minY < 0)
        {
            yAdjust = -minY;
        }

        if (DrawingState.IsFlippedHorizontally())
        {
            leftArrowLength = -leftArrowLength + hErect;
            upArrowLength = -upArrowLength + hErect;
            maxleftArrowLength = -maxleftArrowLength + hErect;
            maxupArrowLength = -maxupArrowLength + hErect;
            xAdjust = overflowX;
        }
        if (DrawingState.IsFlippedVertically())
        {
            rightArrowLength = -rightArrowLength + wErect;
            downArrowLength = -downArrowLength + wErect;
            maxrightArrowLength = -maxrightArrowLength + wErect;
            maxdownArrowLength = -maxdownArrowLength + wErect;
            yAdjust = overflowY;
        }

        RectangleF area = new RectangleF(areaLocationX + xAdjust, areaLocationY + yAdjust, hErect, wErect);

        if (!DrawingState.GetLine().IsEmpty())
        {
            // Shrinking by half the line width on each side keeps text inside the stroke: a 4-wide
            // line turns a 100 by 50 box into 96 by 46.
            area.Inflate(-(DrawingState.GetLine().GetWidth() / 2f), -(DrawingState.GetLine().GetWidth() / 2f));
        }

        // Left-aligned text moves right by the padding, right-aligned text loses that much width
        // on its right, and other alignments leave the box unchanged.
        float fontPadding = BoundsCalculator.GetFontPadding(DrawingState.GetFont());
        ShapeKind3 alignment = DrawingState.GetHorizontalAlignment();
        if (alignment == ShapeKind3.Left || alignment == ShapeKind3.JustifyLeft)
        {
            area.X += fontPadding;
        }
        else if (alignment == ShapeKind3.Right || alignment == ShapeKind3.JustifyRight)
        {
            area.Width -= fontPadding;
        }

        float offsetX = 0f;
        float offsetY = 0f;
        // An extra text offset is fetched only when the parent reports kind 0. The box is then
        // moved back by it, so positive offsets move the text left and up.
        if (DrawingState.Parent != null && DrawingState.Parent.GetKind() == 0)
        {
            ShapeBase.GetTextOffset(DrawingState, out offsetX, out offsetY);
        }

        area.X -= offsetX;
        area.Y -= offsetY;

        BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, area, DrawingState.GetText(), DrawingState.GetTextFormat(), DrawingState.GetFont(), DrawingState.GetTextColor(), alignment, DrawingState.GetVerticalAlignment());
    }
}
