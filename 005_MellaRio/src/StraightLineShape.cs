/*
 * Builds the drawing path for a straight connector line and paints it with anti-aliasing.
 * CreatePath reads the line settings from GuideValues and picks one edge kind from the start and
 * end markers. It then hands the work to a vertical, horizontal or diagonal builder, chosen by how
 * the shape's width and height compare with the line width. Each builder shifts or shortens the
 * endpoints by amounts derived from the line width and the kind, then adds one segment whose point
 * order follows GuideValues.Direction. The diagonal builder delegates the arrow case and some thin
 * cases to two static helpers that return endpoints through out parameters.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape made of a single straight segment; its geometry comes from the inherited GuideValues
/// rather than from the constructor arguments.
/// </summary>
internal class StraightLineShape : ShapeBase2
{
    internal StraightLineShape(RenderContext context, float x, float y, ShapeProperties properties)
        : base(context, x, y, properties)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        // Arrow is the fallback when neither end has a marker; the end marker is read last, so it
        // wins when both ends have one, e.g. start Oval and end Diamond gives Diamond with both
        // flags true.
        EdgeKind kind = EdgeKind.Arrow;
        bool hasStart = false;
        bool hasEnd = false;

        EdgeKind startKind = GuideValues.GetLine().GetStartKind();
        // Comparing with 0 tests for the enum's zero value, which here counts as no marker at that
        // end.
        if (startKind != 0)
        {
            kind = startKind;
            hasStart = true;
        }

        EdgeKind endKind = GuideValues.GetLine().GetEndKind();
        if (endKind != 0)
        {
            kind = endKind;
            hasEnd = true;
        }

        GraphicsPath path = new GraphicsPath();
        // A hidden line returns an empty path rather than null, so every path through this method
        // yields a usable GraphicsPath.
        if (GuideValues.GetLine().IsHidden())
        {
            return path;
        }

        float lineWidth = GuideValues.GetLine().GetWidth();
        float left = GuideValues.GetLeft();
        float top = GuideValues.GetTop();

        // The vertical test runs first, so a shape that is both narrow and short, e.g. 1 by 1 with
        // a 2-unit stroke, is drawn as vertical.
        if (GuideValues.GetWidth() <= lineWidth)
        {
            AddVerticalLine(path, bounds, kind, hasStart, hasEnd, lineWidth, left, top);
            return path;
        }

        if (GuideValues.GetHeight() <= lineWidth)
        {
            AddHorizontalLine(path, bounds, kind, hasStart, hasEnd, lineWidth, left, top);
            return path;
        }

        // Reached only when both dimensions exceed the stroke width.
        AddDiagonalLine(path, bounds, kind, hasStart, hasEnd, lineWidth, left, top);
        return path;
    }

    private void AddVerticalLine(GraphicsPath path, RectangleF bounds, EdgeKind kind, bool hasStart, bool hasEnd, float lineWidth, float left, float top)
    {
        // x is centred in the bounds width, but the segment length below comes from the
        // GuideValues height, not bounds.Height.
        float x = left + bounds.Width / 2f;
        float offset = 0f;

        // Arrow, Stealth and any other kind keep a zero offset and the centred x.
        switch (kind)
        {
            case EdgeKind.Diamond:
                if (lineWidth <= 1f)
                {
                    // Thin lines shift by five stroke widths, e.g. 0.5 gives 2.5, and only when
                    // the start carries the marker.
                    offset = hasStart ? lineWidth * 5f : 0f;
                }
                else
                {
                    // Kind is Diamond only when at least one flag is set, so this condition
                    // reduces to hasStart; a 2-unit stroke gives 1.5*2+1 = 4.
                    offset = (hasStart || !hasEnd) ? 1.5f * lineWidth + 1f : 0f;
                }
                break;
            case EdgeKind.Oval:
                if (lineWidth <= 1f)
                {
                    offset = hasStart ? lineWidth * 5f : 0f;
                }
                else
                {
                    offset = hasStart ? 1.5f * lineWidth + 1f : 0f;
                }
                break;
            case EdgeKind.Open:
                if (lineWidth <= 1f)
                {
                    // Thin open lines sit on the left edge of the bounds instead of the centre.
                    x = left;
                }
                else
                {
                    offset = lineWidth / 2f;
                }
                break;
        }

        // The offset moves both endpoints down by the same amount, so the segment keeps its length
        // and only slides.
        PointF start = new PointF(x, top + offset);
        PointF end = new PointF(x, top + GuideValues.GetHeight() + offset);

        int direction = GuideValues.Direction;
        // Directions 1 and 4 run top to bottom; every other value runs bottom to top.
        if (direction == 1 || direction == 4)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    private void AddHorizontalLine(GraphicsPath path, RectangleF bounds, EdgeKind kind, bool hasStart, bool hasEnd, float lineWidth, float left, float top)
    {
        float y = top + bounds.Height / 2f;
        float right = left + bounds.Width;
        float startX = left;
        float endX = right;
        // One inset formula covers both stroke ranges: a 1-unit stroke gives 5, a 2-unit stroke
        // gives 1.5*2+1 = 4.
        float inset = lineWidth <= 1f ? lineWidth * 5f : 1.5f * lineWidth + 1f;

        switch (kind)
        {
            case EdgeKind.Diamond:
            case EdgeKind.Oval:
                // With markers at both ends, each end is pulled in by the inset.
                if (hasStart && hasEnd)
                {
                    startX = left + inset;
                    endX = right - inset;
                }
                else if (hasStart)
                {
                    // With only a start marker the whole segment slides right instead of
                    // shrinking, e.g. left 0, right 100, inset 5 gives 5 to 105.
                    startX = left + inset;
                    endX = right + inset;
                }
                else if (lineWidth <= 1f || kind == EdgeKind.Oval)
                {
                    endX = right - inset;
                }
                break;
            case EdgeKind.Open:
                // Thick open lines lose half a stroke at the right end; thin ones keep full
                // length.
                if (!(lineWidth <= 1f))
                {
                    endX = right - lineWidth / 2f;
                }
                break;
        }

        PointF start = new PointF(startX, y);
        PointF end = new PointF(endX, y);

        int direction = GuideValues.Direction;
        // Directions 1 and 2 draw left to right; every other value draws right to left.
        if (direction == 1 || direction == 2)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
    }

    private void AddDiagonalLine(GraphicsPath path, RectangleF bounds, EdgeKind kind, bool hasStart, bool hasEnd, float lineWidth, float left, float top)
    {
        int direction = GuideValues.Direction;
        // Any direction outside 1 to 4 leaves the path empty.
        if (direction < 1 || direction > 4)
        {
            return;
        }

        float right = left + bounds.Width;
        float bottom = top + bounds.Height;
        float half = lineWidth / 2f;
        // Falling lines join the top-left and bottom-right corners; directions 2 and 4 join
        // bottom-left and top-right.
        bool falling = direction == 1 || direction == 3;
        bool thin = !(lineWidth > 1f);
        // wide compares the GuideValues width and height, not the bounds, and decides whether thin
        // insets move the y or the x coordinates.
        bool wide = GuideValues.GetWidth() > GuideValues.GetHeight();

        PointF from;
        PointF to;

        switch (kind)
        {
            case EdgeKind.Arrow:
                GetArrowPoints(direction, wide, thin, hasStart, hasEnd, lineWidth, left, top, right, bottom, out from, out to);
                break;
            case EdgeKind.Stealth:
                // Thin stealth lines use the four-width insets; thick falling ones only indent the
                // start by half a stroke.
                if (thin)
                {
                    GetInsetPoints(falling, wide, lineWidth, left, top, right, bottom, out from, out to);
                }
                else if (falling)
                {
                    from = new PointF(left + half, top + half);
                    to = new PointF(right, bottom);
                }
                else
                {
                    from = new PointF(left, bottom);
                    to = new PointF(right, top);
                }
                break;
            case EdgeKind.Diamond:
            {
                // Diamonds inset by four widths, e.g. a 1-unit stroke gives 4; the thin falling
                // end uses top plus GuideValues height plus the inset, so it lands below that
                // height rather than inside the bottom.
                float inset = 4f * lineWidth;
                float height = GuideValues.GetHeight();
                if (falling)
                {
                    if (thin)
                    {
                        from = new PointF(left + inset, top + inset);
                        to = new PointF(right - inset, top + height + inset);
                    }
                    else
                    {
                        from = new PointF(left + half, top + half);
                        to = new PointF(right, top + height);
                    }
                }
                else if (thin)
                {
                    from = new PointF(left + inset, bottom - inset);
                    to = new PointF(right - inset, top + inset);
                }
                else
                {
                    from = new PointF(left, bottom);
                    to = new PointF(right, top);
                }
                break;
            }
            case EdgeKind.Oval:
            {
                // Ovals inset by five widths; the thick falling end is pulled back 1.5 widths plus
                // 1 on both axes, e.g. 4 for a 2-unit stroke.
                float inset = 5f * lineWidth;
                if (falling)
                {
                    if (thin)
                    {
                        from = new PointF(left + inset, top + inset);
                        to = new PointF(right - inset, bottom - inset);
                    }
                    else
                    {
                        from = new PointF(left + half, top + half);
                        to = new PointF(right - 1.5f * lineWidth - 1f, bottom - 1.5f * lineWidth - 1f);
                    }
                }
                else if (thin)
                {
                    from = new PointF(left + inset, bottom - inset);
                    to = new PointF(right - inset, top + inset);
                }
                else
                {
                    from = new PointF(left, bottom);
                    to = new PointF(right, top);
                }
                break;
            }
            case EdgeKind.Open:
                if (thin)
                {
                    GetInsetPoints(falling, wide, lineWidth, left, top, right, bottom, out from, out to);
                }
                else if (falling)
                {
                    from = new PointF(left + half, top + half);
                    to = new PointF(right - half, bottom - half);
                }
                else if (direction == 4 && wide)
                {
                    from = new PointF(left, bottom - lineWidth * 4f);
                    to = new PointF(right, top);
                }
                else
                {
                    from = new PointF(left, bottom);
                    to = new PointF(right, top);
                }
                break;
            // Kinds without a case here add no segment.
            default:
                return;
        }

        // Directions 3 and 4 add the same points reversed, so 3 runs bottom-right to top-left and
        // 4 runs top-right to bottom-left.
        if (direction == 3 || direction == 4)
        {
            path.AddLine(to, from);
        }
        else
        {
            path.AddLine(from, to);
        }
    }

    /// <summary>
    /// Moves both endpoints four stroke widths toward each other along one axis: y for wide shapes,
    /// x for tall ones, keeping the other coordinate on the bounds edge. A 1-unit falling wide line
    /// gives (left, top+4) to (right, bottom-4).
    /// </summary>
    private static void GetInsetPoints(bool falling, bool wide, float lineWidth, float left, float top, float right, float bottom, out PointF from, out PointF to)
    {
        float inset = lineWidth * 4f;
        if (falling)
        {
            if (wide)
            {
                from = new PointF(left, top + inset);
                to = new PointF(right, bottom - inset);
            }
            else
            {
                from = new PointF(left + inset, top);
                to = new PointF(right - inset, bottom);
            }
        }
        else if (wide)
        {
            from = new PointF(left, bottom - inset);
            to = new PointF(right, top + inset);
        }
        else
        {
            from = new PointF(left + inset, bottom);
            to = new PointF(right - inset, top);
        }
    }

    /// <summary>
    /// Picks arrow endpoints per direction; the caller limits direction to 1 to 4, so the default
    /// case handles 4. Thick lines ignore the marker flags; thin lines inset ends by four widths
    /// depending on hasStart and startOnly, e.g. direction 1, thin, wide, start only, width 1 gives
    /// (left, top+4) to (right, bottom-1).
    /// </summary>
    private static void GetArrowPoints(int direction, bool wide, bool thin, bool hasStart, bool hasEnd, float lineWidth, float left, float top, float right, float bottom, out PointF from, out PointF to)
    {
        float inset = lineWidth * 4f;
        // startOnly holds only when the kind came from the start marker alone.
        bool startOnly = hasStart && !hasEnd;

        switch (direction)
        {
            case 1:
                if (!thin)
                {
                    if (wide)
                    {
                        from = new PointF(left, top);
                        to = new PointF(right, bottom);
                    }
                    else
                    {
                        from = new PointF(left + lineWidth / 2f, top);
                        to = new PointF(right, bottom - lineWidth);
                    }
                }
                else if (wide)
                {
                    from = new PointF(left, hasStart ? top + inset : top);
                    to = new PointF(right, startOnly ? bottom - lineWidth : bottom - inset);
                }
                else
                {
                    from = new PointF(hasStart ? left + inset : left, top);
                    to = new PointF(startOnly ? right - lineWidth : right - inset, bottom);
                }
                break;
            case 2:
                if (!thin)
                {
                    from = new PointF(left, bottom);
                    to = new PointF(right, top);
                }
                else if (wide)
                {
                    // Without a start marker the start point moves one unit right instead of up by
                    // the inset.
                    from = hasStart ? new PointF(left, bottom - inset) : new PointF(left + 1f, bottom);
                    to = new PointF(right, startOnly ? top : top + inset);
                }
                else
                {
                    from = new PointF(hasStart ? left + inset : left + 1f, bottom);
                    to = new PointF(startOnly ? right : right - inset, top);
                }
                break;
            case 3:
                if (!thin)
                {
                    from = new PointF(left + lineWidth / 2f, top);
                    to = new PointF(right, bottom - lineWidth);
                }
                else if (wide)
                {
                    from = new PointF(left, startOnly ? top : top + inset);
                    to = new PointF(right, hasStart ? bottom - inset : bottom - 1f);
                }
                else
                {
                    // A start-only thin line pulls each end in by one stroke width rather than
                    // four.
                    from = new PointF(startOnly ? left + lineWidth : left + inset, top);
                    to = new PointF(hasStart ? right - inset : right - lineWidth, bottom);
                }
                break;
            default:
                if (!thin)
                {
                    from = new PointF(left, bottom);
                    to = new PointF(right, top);
                }
                else if (wide)
                {
                    from = new PointF(left, startOnly ? bottom : bottom - inset);
                    to = new PointF(right, hasStart ? top + inset : top);
                }
                else
                {
                    from = new PointF(startOnly ? left : left + inset, bottom);
                    to = new PointF(hasStart ? right - inset : right, top);
                }
                break;
        }
    }

    internal override void Paint()
    {
        // The current smoothing mode is saved so anti-aliasing is switched on only for this line
        // and restored afterwards.
        SmoothingMode previousMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        // A hidden line skips rendering, but the smoothing mode is still restored below.
        if (!GuideValues.GetLine().IsHidden())
        {
            RectangleF bounds = GuideValues.GetBounds();
            float width = bounds.Width;
            // Width and height both come from the GuideValues bounds, while OffsetX and OffsetY
            // are inherited.
            this.Render(Canvas, OffsetX, OffsetY, width, GuideValues.GetBounds().Height);
        }

        Canvas.SetSmoothingMode(previousMode);
    }
}
