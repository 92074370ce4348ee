/*
 * Builds and draws a single straight line segment for a line shape. CreatePath reads the shape's
 * end settings to get one BorderState and two end flags. It then compares auth() and autj() with
 * the line weight to pick a vertical, horizontal or diagonal builder. Each builder pulls the
 * endpoints in or shifts them by a multiple of the weight, depending on arrow style, on whether
 * the weight is above 1, and on which ends are flagged. It then adds the segment in the direction
 * chosen by Shape.ausl. Draw switches the canvas to anti-aliasing around the outline call and puts
 * the previous smoothing mode back afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlinePathShape2 : ShapeRenderer3
{
    /// <summary>
    /// Passes the context, position and style straight to ShapeRenderer3; this class keeps no state
    /// of its own, and every value it needs is read from Shape on each call.
    /// </summary>
    internal OutlinePathShape2(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    /// <summary>
    /// Returns a new path holding at most one segment. Only the width and height of bounds are
    /// used; the origin comes from Shape.autk() and Shape.autm(), so a bounds rectangle with a
    /// different location does not move the line.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        // Arrow is the fallback when neither end value is nonzero. The vertical and horizontal
        // builders have no Arrow case, so for them it falls into their default branch; only the
        // diagonal builder handles it specially.
        BorderState arrowStyle = BorderState.Arrow;
        bool hasStartArrow = false;
        bool hasEndArrow = false;

        if (Shape.autt().ayfi() != 0)
        {
            arrowStyle = Shape.autt().ayfi();
            hasStartArrow = true;
        }
        // This check runs after the ayfi() check. When both end values are nonzero, the style from
        // ayfk() replaces the one from ayfi(), and both flags end up true.
        if (Shape.autt().ayfk() != 0)
        {
            arrowStyle = Shape.autt().ayfk();
            hasEndArrow = true;
        }

        GraphicsPath path = new GraphicsPath();
        // When ayfa() is true an empty path is returned, even though the arrow values were already
        // read. Draw tests the same value and skips drawing in that case.
        if (Shape.autt().ayfa())
        {
            return path;
        }

        float weight = Shape.autt().ayfh();
        float left = Shape.autk();
        float top = Shape.autm();

        // The auth() test runs first. So a shape whose auth() and autj() are both within the
        // weight becomes a vertical segment, and the diagonal builder only sees shapes larger than
        // the weight in both measures.
        if (Shape.auth() <= weight)
        {
            AddVerticalLine(path, arrowStyle, hasStartArrow, weight, left, top, bounds.Width);
        }
        else if (Shape.autj() <= weight)
        {
            AddHorizontalLine(path, arrowStyle, hasStartArrow, hasEndArrow, weight, left, top, bounds.Width, bounds.Height);
        }
        else
        {
            AddDiagonalLine(path, arrowStyle, hasStartArrow, hasEndArrow, weight, left, top, bounds.Width, bounds.Height);
        }
        return path;
    }

    private void AddVerticalLine(GraphicsPath path, BorderState arrowStyle, bool hasStartArrow,
        float weight, float left, float top, float width)
    {
        // The segment keeps a constant x at the middle of the bounds width. Its length is autj()
        // rather than the bounds height. The one exception is a thin Open line, which sits on
        // left.
        float centerX = left + width / 2f;
        float lineHeight = Shape.autj();
        PointF start;
        PointF end;

        switch (arrowStyle)
        {
            case BorderState.Diamond:
            case BorderState.Oval:
            {
                float offset = 0f;
                if (hasStartArrow)
                {
                    // The whole segment is shifted down by the offset, so its length is unchanged.
                    // For weight 0.75 the offset is 3.75; for weight 2 it is 1.5*2+1 = 4. Only the
                    // start flag is looked at here, because the end flag is not passed in.
                    offset = weight <= 1f ? weight * 5f : 1.5f * weight + 1f;
                }
                start = new PointF(centerX, top + offset);
                end = new PointF(centerX, top + lineHeight + offset);
                break;
            }
            case BorderState.Open:
                if (weight <= 1f)
                {
                    start = new PointF(left, top);
                    end = new PointF(left, top + lineHeight);
                }
                else
                {
                    // A thick Open line moves both ends down by half the weight, e.g. 1.5 for
                    // weight 3, and stays centred horizontally.
                    start = new PointF(centerX, top + weight / 2f);
                    end = new PointF(centerX, top + lineHeight + weight / 2f);
                }
                break;
            default:
                start = new PointF(centerX, top);
                end = new PointF(centerX, top + lineHeight);
                break;
        }

        // A ausl of 1 or 4 draws from the top end downward; any other value, including ones
        // outside 1–4, draws the same points in reverse order.
        if (Shape.ausl == 1 || Shape.ausl == 4)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    private void AddHorizontalLine(GraphicsPath path, BorderState arrowStyle, bool hasStartArrow, bool hasEndArrow,
        float weight, float left, float top, float width, float height)
    {
        // The horizontal segment lies on the vertical middle of the bounds and spans left to left
        // + width before any arrow adjustment.
        float centerY = top + height / 2f;
        float startX;
        float endX;

        switch (arrowStyle)
        {
            case BorderState.Diamond:
            case BorderState.Oval:
                if (weight <= 1f)
                {
                    // For thin lines the gap is five times the weight, so weight 0.5 gives a gap
                    // of 2.5.
                    float gap = weight * 5f;
                    if (hasStartArrow && hasEndArrow)
                    {
                        // With both ends flagged, both ends are pulled in. With left 10, width 100
                        // and weight 2, the gap is 4, giving x from 14 to 106.
                        startX = left + gap;
                        endX = left + width - gap;
                    }
                    else if (hasStartArrow)
                    {
                        startX = left + gap;
                        // With only the start flagged, both ends move right by the gap, so the
                        // segment keeps its full width. With the same numbers it runs from 14 to
                        // 114.
                        endX = left + width + gap;
                    }
                    else
                    {
                        startX = left;
                        endX = left + width - gap;
                    }
                }
                else
                {
                    // For thick lines the gap is 1.5 times the weight plus 1; weight 2 gives 4,
                    // and weight 4 gives 7.
                    float gap = weight * 1.5f + 1f;
                    if (hasStartArrow && hasEndArrow)
                    {
                        startX = left + gap;
                        endX = left + width - gap;
                    }
                    else if (hasStartArrow)
                    {
                        startX = left + gap;
                        endX = left + width + gap;
                    }
                    else
                    {
                        startX = left;
                        // When only the end is flagged and the line is thick, Oval pulls the right
                        // end in by the gap, while Diamond leaves it at the full width.
                        endX = arrowStyle == BorderState.Oval ? left + width - gap : left + width;
                    }
                }
                break;
            case BorderState.Open:
                startX = left;
                // A thick Open line loses half its weight at the right end only; weight 4 shortens
                // it by 2.
                endX = weight <= 1f ? left + width : left + width - weight / 2f;
                break;
            default:
                startX = left;
                endX = left + width;
                break;
        }

        PointF start = new PointF(startX, centerY);
        PointF end = new PointF(endX, centerY);
        // A ausl of 1 or 2 draws left to right; anything else reverses the same two points.
        if (Shape.ausl == 1 || Shape.ausl == 2)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    private void AddDiagonalLine(GraphicsPath path, BorderState arrowStyle, bool hasStartArrow, bool hasEndArrow,
        float weight, float left, float top, float width, float height)
    {
        // isWide compares auth() with autj() and decides which axis gets the 4*weight inset in
        // thin cases. isThick splits at weight 1, matching the weight <= 1 tests in the other
        // builders.
        bool isWide = Shape.auth() > Shape.autj();
        bool isThick = weight > 1f;
        // lineHeight is autj(), not the bounds height; only the Diamond branch uses it for the
        // lower corner.
        float lineHeight = Shape.autj();
        PointF topLeft;
        PointF bottomRight;
        PointF bottomLeft;
        PointF topRight;

        switch (arrowStyle)
        {
            // Arrow adds its own segment in AddArrowDiagonal, so this path returns before the
            // shared corner-to-segment step below.
            case BorderState.Arrow:
                AddArrowDiagonal(path, hasStartArrow, hasEndArrow, isWide, weight, left, top, width, height);
                return;
            case BorderState.Stealth:
                if (isThick)
                {
                    // A thick Stealth line moves only the top-left corner inward, by half the
                    // weight. The other three corners stay on the bounds corners.
                    topLeft = new PointF(left + weight / 2f, top + weight / 2f);
                    bottomRight = new PointF(left + width, top + height);
                    bottomLeft = new PointF(left, top + height);
                    topRight = new PointF(left + width, top);
                }
                else if (isWide)
                {
                    // For thin, wide Stealth lines every corner moves vertically by four times the
                    // weight. With weight 1, top 0 and height 50, the y values become 4 and 46.
                    topLeft = new PointF(left, top + weight * 4f);
                    bottomRight = new PointF(left + width, top + height - weight * 4f);
                    bottomLeft = new PointF(left, top + height - weight * 4f);
                    topRight = new PointF(left + width, top + weight * 4f);
                }
                else
                {
                    topLeft = new PointF(left + weight * 4f, top);
                    bottomRight = new PointF(left + width - weight * 4f, top + height);
                    bottomLeft = new PointF(left + weight * 4f, top + height);
                    topRight = new PointF(left + width - weight * 4f, top);
                }
                break;
            case BorderState.Diamond:
                if (isThick)
                {
                    topLeft = new PointF(left + weight / 2f, top + weight / 2f);
                    // The thick Diamond branch puts the lower-right corner at top + autj() instead
                    // of top + height, so it only matches the bounds corner when the two are
                    // equal.
                    bottomRight = new PointF(left + width, top + lineHeight);
                    bottomLeft = new PointF(left, top + height);
                    topRight = new PointF(left + width, top);
                }
                else
                {
                    topLeft = new PointF(left + weight * 4f, top + weight * 4f);
                    // The thin Diamond branch adds 4*weight to the lower-right y instead of
                    // subtracting it, unlike the lower-left corner.
                    bottomRight = new PointF(left + width - weight * 4f, top + lineHeight + weight * 4f);
                    bottomLeft = new PointF(left + weight * 4f, top + height - weight * 4f);
                    topRight = new PointF(left + width - weight * 4f, top + weight * 4f);
                }
                break;
            case BorderState.Oval:
                if (isThick)
                {
                    topLeft = new PointF(left + weight / 2f, top + weight / 2f);
                    // A thick Oval line pulls the lower-right corner in by 1.5*weight + 1 on both
                    // axes. Weight 2 moves it 4 units left and 4 up.
                    bottomRight = new PointF(left + width - 1.5f * weight - 1f, top + height - 1.5f * weight - 1f);
                    bottomLeft = new PointF(left, top + height);
                    topRight = new PointF(left + width, top);
                }
                else
                {
                    // A thin Oval line insets every corner by five times the weight on both axes,
                    // so weight 1 moves each corner 5 units toward the centre.
                    topLeft = new PointF(left + weight * 5f, top + weight * 5f);
                    bottomRight = new PointF(left + width - weight * 5f, top + height - weight * 5f);
                    bottomLeft = new PointF(left + weight * 5f, top + height - weight * 5f);
                    topRight = new PointF(left + width - weight * 5f, top + weight * 5f);
                }
                break;
            case BorderState.Open:
                if (isThick)
                {
                    topLeft = new PointF(left + weight / 2f, top + weight / 2f);
                    bottomRight = new PointF(left + width - weight / 2f, top + height - weight / 2f);
                    bottomLeft = new PointF(left, top + height);
                    topRight = new PointF(left + width, top);
                    // Only a wide, thick Open line drawn with ausl 4 raises the lower-left end by
                    // four times the weight; other directions keep the plain corner.
                    if (isWide && Shape.ausl == 4)
                    {
                        bottomLeft = new PointF(left, top + height - weight * 4f);
                    }
                }
                else if (isWide)
                {
                    topLeft = new PointF(left, top + weight * 4f);
                    bottomRight = new PointF(left + width, top + height - weight * 4f);
                    bottomLeft = new PointF(left, top + height - weight * 4f);
                    topRight = new PointF(left + width, top + weight * 4f);
                }
                else
                {
                    topLeft = new PointF(left + weight * 4f, top);
                    bottomRight = new PointF(left + width - weight * 4f, top + height);
                    bottomLeft = new PointF(left + weight * 4f, top + height);
                    topRight = new PointF(left + width - weight * 4f, top);
                }
                break;
            default:
                // Any other style leaves the path empty.
                return;
        }

        // The ausl value sets the direction: 1 goes top-left to bottom-right, 2 bottom-left to
        // top-right, 3 bottom-right to top-left, and 4 top-right to bottom-left. Other values add
        // nothing.
        switch (Shape.ausl)
        {
            case 1:
                path.AddLine(topLeft, bottomRight);
                break;
            case 2:
                path.AddLine(bottomLeft, topRight);
                break;
            case 3:
                path.AddLine(bottomRight, topLeft);
                break;
            case 4:
                path.AddLine(topRight, bottomLeft);
                break;
        }
    }

    private void AddArrowDiagonal(GraphicsPath path, bool hasStartArrow, bool hasEndArrow, bool isWide,
        float weight, float left, float top, float width, float height)
    {
        // For thin lines, the ends get different insets. Both flags pull both ends in by 4*weight.
        // Start alone pulls the first end in by 4*weight and the other by only weight, or not at
        // all. Neither flag pulls only the second end in.
        bool hasBothArrows = hasStartArrow && hasEndArrow;
        PointF from;
        PointF to;

        switch (Shape.ausl)
        {
            case 1:
                // Thick lines ignore the end flags. Only the tall case moves ends, shifting the
                // start right by half the weight and lifting the end by the full weight.
                if (weight > 1f)
                {
                    if (isWide)
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + width, top + height);
                    }
                    else
                    {
                        from = new PointF(left + weight / 2f, top);
                        to = new PointF(left + width, top + height - weight);
                    }
                }
                else if (isWide)
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left, top + weight * 4f);
                        to = new PointF(left + width, top + height - weight * 4f);
                    }
                    else if (hasStartArrow)
                    {
                        // Wide, start-only example with weight 1, top 0 and height 50: the segment
                        // runs from y 4 down to y 49.
                        from = new PointF(left, top + weight * 4f);
                        to = new PointF(left + width, top + height - weight);
                    }
                    else
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + width, top + height - weight * 4f);
                    }
                }
                else
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left + weight * 4f, top);
                        to = new PointF(left + width - weight * 4f, top + height);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(left + weight * 4f, top);
                        to = new PointF(left + width - weight, top + height);
                    }
                    else
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + width - weight * 4f, top + height);
                    }
                }
                break;
            case 2:
                if (weight > 1f)
                {
                    from = new PointF(left, top + height);
                    to = new PointF(left + width, top);
                }
                else if (isWide)
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left, top + height - weight * 4f);
                        to = new PointF(left + width, top + weight * 4f);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(left, top + height - weight * 4f);
                        to = new PointF(left + width, top);
                    }
                    else
                    {
                        // When only the end is flagged, the start is nudged 1 unit right of left,
                        // independent of the weight.
                        from = new PointF(left + 1f, top + height);
                        to = new PointF(left + width, top + weight * 4f);
                    }
                }
                else
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left + weight * 4f, top + height);
                        to = new PointF(left + width - weight * 4f, top);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(left + weight * 4f, top + height);
                        to = new PointF(left + width, top);
                    }
                    else
                    {
                        from = new PointF(left + 1f, top + height);
                        to = new PointF(left + width - weight * 4f, top);
                    }
                }
                break;
            case 3:
                if (weight > 1f)
                {
                    // Thick ausl 3 is the thick tall ausl 1 segment drawn in reverse, but here the
                    // inset applies whether or not the shape is wide.
                    from = new PointF(left + width, top + height - weight);
                    to = new PointF(left + weight / 2f, top);
                }
                else if (isWide)
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left + width, top + height - weight * 4f);
                        to = new PointF(left, top + weight * 4f);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(left + width, top + height - weight * 4f);
                        to = new PointF(left, top);
                    }
                    else
                    {
                        // The start is raised by a fixed 1 unit rather than by a multiple of the
                        // weight.
                        from = new PointF(left + width, top + height - 1f);
                        to = new PointF(left, top + weight * 4f);
                    }
                }
                else
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left + width - weight * 4f, top + height);
                        to = new PointF(left + weight * 4f, top);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(left + width - weight * 4f, top + height);
                        to = new PointF(left + weight, top);
                    }
                    else
                    {
                        from = new PointF(left + width - weight, top + height);
                        to = new PointF(left + weight * 4f, top);
                    }
                }
                break;
            case 4:
                if (weight > 1f)
                {
                    from = new PointF(left + width, top);
                    to = new PointF(left, top + height);
                }
                else if (isWide)
                {
                    if (hasBothArrows)
                    {
                        from = new PointF(left + width, top + weight * 4f);
                        to = new PointF(left, top + height - weight * 4f);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(left + width, top + weight * 4f);
                        to = new PointF(left, top + height);
                    }
                    else
                    {
                        from = new PointF(left + width, top);
                        to = new PointF(left, top + height - weight * 4f);
                    }
                }
                else
                {
                    if (hasBothArrows)
                    {
                        // The sum width - 4*weight + left is the same point as left + width -
                        // 4*weight used in the other cases.
                        from = new PointF(width - weight * 4f + left, top);
                        to = new PointF(left + weight * 4f, top + height);
                    }
                    else if (hasStartArrow)
                    {
                        from = new PointF(width - weight * 4f + left, top);
                        to = new PointF(left, top + height);
                    }
                    else
                    {
                        from = new PointF(width + left, top);
                        to = new PointF(left + weight * 4f, top + height);
                    }
                }
                break;
            default:
                // A ausl outside 1–4 returns before AddLine, so the path stays empty.
                return;
        }

        path.AddLine(from, to);
    }

    internal override void Draw()
    {
        // The current smoothing mode is read first so it can be put back after drawing.
        SmoothingMode smoothingMode = Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        if (!Shape.autt().ayfa())
        {
            // Drawing is skipped under the same ayfa() condition that makes CreatePath return an
            // empty path. The size comes from Shape.auul() rather than from a bounds argument.
            DrawOutline(Canvas, Left, Top, Shape.auul().Width, Shape.auul().Height);
        }
        // Restoring the saved mode keeps anti-aliasing from leaking into whatever draws on this
        // canvas next. Because there is no try/finally, an exception thrown in DrawOutline would
        // skip this step.
        Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
