/*
 * Builds the straight segment for a line shape as a GraphicsPath and paints it with antialiasing.
 * CreatePath picks one of three layouts by comparing the shape's size with the line weight. The
 * layout is vertical when the width is no larger than the weight, horizontal when the height is,
 * and diagonal otherwise. In each layout the endpoints are pulled in or pushed out by multiples of
 * the weight, depending on the arrowhead kind and on which ends carry one, and the Direction value
 * sets the order in which the two points are added. Render saves the helper's smoothing mode,
 * draws through the inherited DrawShape and then restores the mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A line shape whose geometry is a single segment; arrows, weight and visibility are all read from
/// the line format on ChartContext each time a path is built.
/// </summary>
internal class StyledBorder : ShapeBase {
    /// <summary>
    /// Passes the context, position and style straight to ShapeBase; no extra state is set up here.
    /// </summary>
    internal StyledBorder(RenderContext context, float x, float y, ShapeStyle style) :
        base(context, x, y, style)
    {
    }

    /// <summary>
    /// Returns a path holding one line segment. The path is empty when the line is hidden, or in
    /// the diagonal layout when Direction is outside 1 to 4. The left and top edges come from
    /// ChartContext, while x positions use the width of the bounds argument.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        // Only one arrow kind drives the offsets below, even when both ends have arrows; the two
        // flags record which ends are set.
        BorderSide arrow = BorderSide.None;
        bool hasBeginArrow = false;
        bool hasEndArrow = false;

        if (ChartContext.GetLineFormat().GetBeginArrow() != BorderSide.None)
        {
            arrow = ChartContext.GetLineFormat().GetBeginArrow();
            hasBeginArrow = true;
        }
        // Checked after the begin arrow, so when both ends are set the end arrow's kind wins. For
        // example, a begin Oval and an end Open give arrow Open with both flags true.
        if (ChartContext.GetLineFormat().GetEndArrow() != BorderSide.None)
        {
            arrow = ChartContext.GetLineFormat().GetEndArrow();
            hasEndArrow = true;
        }

        GraphicsPath path = new GraphicsPath();
        // A hidden line yields an empty path whatever arrows were read above.
        if (ChartContext.GetLineFormat().IsHidden())
        {
            return path;
        }

        // The weight picks the layout through the size comparisons below and scales every offset;
        // 1 is the threshold between thin and thick lines.
        float weight = ChartContext.GetLineFormat().GetWeight();
        float left = ChartContext.GetLeft();
        float top = ChartContext.GetTop();
        PointF start;
        PointF end;

        // Tested before the horizontal case, so a shape that is both narrower and shorter than the
        // weight is treated as vertical.
        if (ChartContext.GetWidth() <= weight)
        {
            // Vertical line.
            float shift = 0f;
            switch (arrow)
            {
                // With a thin line (weight at most 1) the shift applies only when a begin arrow is
                // set. With a thicker line it applies unless the only arrow is at the end.
                // Example: weight 2 with a begin diamond gives shift 2 * 1.5 + 1 = 4.
                case BorderSide.Diamond:
                    if (weight <= 1f)
                    {
                        if (hasBeginArrow)
                        {
                            shift = weight * 5f;
                        }
                    }
                    else if (hasBeginArrow || !hasEndArrow)
                    {
                        shift = weight * 1.5f + 1f;
                    }
                    break;

                // An oval moves the line only when the begin end has one; weight 0.5 gives shift
                // 2.5, and weight 3 gives 5.5.
                case BorderSide.Oval:
                    if (hasBeginArrow)
                    {
                        shift = weight <= 1f ? weight * 5f : weight * 1.5f + 1f;
                    }
                    break;

                // An open arrow moves a line thicker than 1 by half its weight, while thin lines
                // keep shift 0. Arrow kinds other than these three also leave shift at 0.
                case BorderSide.Open:
                    if (weight > 1f)
                    {
                        shift = weight / 2f;
                    }
                    break;
            }

            // Both points move down by the same shift, so the segment keeps its length and is only
            // translated; x sits at the middle of the bounds width.
            start = new PointF(left + bounds.Width / 2f, top + shift);
            end = new PointF(left + bounds.Width / 2f, top + ChartContext.GetHeight() + shift);
            // Directions 1 and 4 add the segment top to bottom; every other value, including
            // values outside 1 to 4, adds it bottom to top.
            if (ChartContext.Direction == 1 || ChartContext.Direction == 4)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        if (ChartContext.GetHeight() <= weight)
        {
            // Horizontal line.
            float startX = left;
            // By default the segment spans the full bounds width from the context's left edge.
            float endX = left + bounds.Width;
            switch (arrow)
            {
                case BorderSide.Diamond:
                case BorderSide.Oval:
                {
                    // Same formula as the vertical oval shift: weight 1 gives 5, and weight 2
                    // gives 4.
                    float shift = weight <= 1f ? weight * 5f : weight * 1.5f + 1f;
                    // With arrows at both ends both x values move inward. With left 10, width 100
                    // and weight 2 the shift is 4, so x runs from 14 to 106.
                    if (hasBeginArrow && hasEndArrow)
                    {
                        startX = left + shift;
                        endX = left + bounds.Width - shift;
                    }
                    else if (hasBeginArrow)
                    {
                        // A begin arrow alone moves the whole segment right by the shift, keeping
                        // its length.
                        startX = left + shift;
                        endX = left + bounds.Width + shift;
                    }
                    else if (weight <= 1f || arrow == BorderSide.Oval)
                    {
                        // Reached only when an end arrow is set alone. The end is pulled in by the
                        // shift for thin lines of either kind and for ovals of any weight, while a
                        // thicker diamond keeps the full width.
                        endX = left + bounds.Width - shift;
                    }
                    break;
                }

                case BorderSide.Open:
                    if (weight > 1f)
                    {
                        // A thick open arrow trims half the weight from the right end only; the
                        // start never moves for this kind.
                        endX = left + bounds.Width - weight / 2f;
                    }
                    break;
            }

            // y sits at the middle of the bounds height, so the segment runs through the centre of
            // the shape.
            start = new PointF(startX, top + bounds.Height / 2f);
            end = new PointF(endX, top + bounds.Height / 2f);
            // Directions 1 and 2 add the segment left to right; any other value adds it right to
            // left.
            if (ChartContext.Direction == 1 || ChartContext.Direction == 2)
            {
                path.AddLine(start, end);
            }
            else
            {
                path.AddLine(end, start);
            }
            return path;
        }

        // Diagonal line.
        int direction = ChartContext.Direction;
        // Unlike the vertical and horizontal layouts, the diagonal layout has no point order for
        // other Direction values, so it returns an empty path.
        if (direction < 1 || direction > 4)
        {
            return path;
        }

        // Thin lines get larger offsets of four or five times the weight. Thicker lines mostly use
        // half the weight, or 1.5 times the weight plus 1.
        bool thin = weight <= 1f;
        // For several thin cases this decides whether the offset moves the y values (wider than
        // tall) or the x values (as tall as or taller than wide).
        bool wide = ChartContext.GetWidth() > ChartContext.GetHeight();
        // Directions 1 and 3 place points along the top-left to bottom-right diagonal, and 2 and 4
        // along bottom-left to top-right. The final AddLine reverses the order for 3 and 4.
        bool mainDiagonal = direction == 1 || direction == 3;
        float right = left + bounds.Width;
        float bottom = top + bounds.Height;

        switch (arrow)
        {
            // In this and the other named arrow cases, the points depend only on the arrow kind,
            // thickness, box shape and diagonal, not on which end carries the arrow. Example: thin
            // weight 1 in a wide box on the main diagonal gives y from top + 4 to bottom - 4, with
            // x spanning the full width.
            case BorderSide.Stealth:
                if (mainDiagonal)
                {
                    if (!thin)
                    {
                        start = new PointF(left + weight / 2f, top + weight / 2f);
                        end = new PointF(right, bottom);
                    }
                    else if (wide)
                    {
                        start = new PointF(left, top + weight * 4f);
                        end = new PointF(right, bottom - weight * 4f);
                    }
                    else
                    {
                        start = new PointF(left + weight * 4f, top);
                        end = new PointF(right - weight * 4f, bottom);
                    }
                }
                else
                {
                    if (!thin)
                    {
                        start = new PointF(left, bottom);
                        end = new PointF(right, top);
                    }
                    else if (wide)
                    {
                        start = new PointF(left, bottom - weight * 4f);
                        end = new PointF(right, top + weight * 4f);
                    }
                    else
                    {
                        start = new PointF(left + weight * 4f, bottom);
                        end = new PointF(right - weight * 4f, top);
                    }
                }
                break;

            // On the main diagonal the end y here is the top plus the context height rather than
            // bottom from the bounds height. For a thin line it goes a further four times the
            // weight below that.
            case BorderSide.Diamond:
                if (mainDiagonal)
                {
                    if (!thin)
                    {
                        start = new PointF(left + weight / 2f, top + weight / 2f);
                        end = new PointF(right, top + ChartContext.GetHeight());
                    }
                    else
                    {
                        start = new PointF(left + weight * 4f, top + weight * 4f);
                        end = new PointF(right - weight * 4f, top + ChartContext.GetHeight() + weight * 4f);
                    }
                }
                else
                {
                    if (!thin)
                    {
                        start = new PointF(left, bottom);
                        end = new PointF(right, top);
                    }
                    else
                    {
                        start = new PointF(left + weight * 4f, bottom - weight * 4f);
                        end = new PointF(right - weight * 4f, top + weight * 4f);
                    }
                }
                break;

            // Thick ovals keep the start inset by half the weight and pull the end in by 1.5 times
            // the weight plus 1 on both axes; weight 2 gives right - 4 and bottom - 4. Thin ovals
            // inset both ends by five times the weight on each axis.
            case BorderSide.Oval:
                if (mainDiagonal)
                {
                    if (!thin)
                    {
                        start = new PointF(left + weight / 2f, top + weight / 2f);
                        end = new PointF(right - 1.5f * weight - 1f, bottom - 1.5f * weight - 1f);
                    }
                    else
                    {
                        start = new PointF(left + weight * 5f, top + weight * 5f);
                        end = new PointF(right - weight * 5f, bottom - weight * 5f);
                    }
                }
                else
                {
                    if (!thin)
                    {
                        start = new PointF(left, bottom);
                        end = new PointF(right, top);
                    }
                    else
                    {
                        start = new PointF(left + weight * 5f, bottom - weight * 5f);
                        end = new PointF(right - weight * 5f, top + weight * 5f);
                    }
                }
                break;

            case BorderSide.Open:
                if (mainDiagonal)
                {
                    if (!thin)
                    {
                        start = new PointF(left + weight / 2f, top + weight / 2f);
                        end = new PointF(right - weight / 2f, bottom - weight / 2f);
                    }
                    else if (wide)
                    {
                        start = new PointF(left, top + weight * 4f);
                        end = new PointF(right, bottom - weight * 4f);
                    }
                    else
                    {
                        start = new PointF(left + weight * 4f, top);
                        end = new PointF(right - weight * 4f, bottom);
                    }
                }
                else
                {
                    if (!thin)
                    {
                        // For thick lines, direction 4 in a wide box raises the start y by four
                        // times the weight, while direction 2 keeps it at the bottom.
                        start = new PointF(left, direction == 4 && wide ? bottom - weight * 4f : bottom);
                        end = new PointF(right, top);
                    }
                    else if (wide)
                    {
                        start = new PointF(left, bottom - weight * 4f);
                        end = new PointF(right, top + weight * 4f);
                    }
                    else
                    {
                        start = new PointF(left + weight * 4f, bottom);
                        end = new PointF(right - weight * 4f, top);
                    }
                }
                break;

            // Covers no arrow and any arrow kind not handled above. Here the offsets depend on
            // Direction and on which ends the flags mark.
            default:
                switch (direction)
                {
                    case 1:
                        if (!thin)
                        {
                            if (wide)
                            {
                                start = new PointF(left, top);
                                end = new PointF(right, bottom);
                            }
                            else
                            {
                                start = new PointF(left + weight / 2f, top);
                                end = new PointF(right, bottom - weight);
                            }
                        }
                        else if (wide)
                        {
                            // Thin wide case: ends with arrows move by four times the weight. When
                            // only the begin arrow is set, the far end still moves by one weight.
                            // The final branch covers both an end arrow alone and no arrow at all,
                            // so a plain thin line is still shortened at its end.
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left, top + weight * 4f);
                                end = new PointF(right, bottom - weight * 4f);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left, top + weight * 4f);
                                end = new PointF(right, bottom - weight);
                            }
                            else
                            {
                                start = new PointF(left, top);
                                end = new PointF(right, bottom - weight * 4f);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left + weight * 4f, top);
                                end = new PointF(right - weight * 4f, bottom);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left + weight * 4f, top);
                                end = new PointF(right - weight, bottom);
                            }
                            else
                            {
                                start = new PointF(left, top);
                                end = new PointF(right - weight * 4f, bottom);
                            }
                        }
                        break;

                    case 2:
                        if (!thin)
                        {
                            start = new PointF(left, bottom);
                            end = new PointF(right, top);
                        }
                        else if (wide)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left, bottom - weight * 4f);
                                end = new PointF(right, top + weight * 4f);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left, bottom - weight * 4f);
                                end = new PointF(right, top);
                            }
                            else
                            {
                                // Here the start is nudged right by a fixed 1 unit rather than by
                                // a multiple of the weight.
                                start = new PointF(left + 1f, bottom);
                                end = new PointF(right, top + weight * 4f);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left + weight * 4f, bottom);
                                end = new PointF(right - weight * 4f, top);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left + weight * 4f, bottom);
                                end = new PointF(right, top);
                            }
                            else
                            {
                                start = new PointF(left + 1f, bottom);
                                end = new PointF(right - weight * 4f, top);
                            }
                        }
                        break;

                    case 3:
                        if (!thin)
                        {
                            start = new PointF(left + weight / 2f, top);
                            end = new PointF(right, bottom - weight);
                        }
                        else if (wide)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left, top + weight * 4f);
                                end = new PointF(right, bottom - weight * 4f);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left, top);
                                end = new PointF(right, bottom - weight * 4f);
                            }
                            else
                            {
                                start = new PointF(left, top + weight * 4f);
                                // With only an end arrow or none, the end y moves up by a fixed 1
                                // unit rather than by the weight.
                                end = new PointF(right, bottom - 1f);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left + weight * 4f, top);
                                end = new PointF(right - weight * 4f, bottom);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left + weight, top);
                                end = new PointF(right - weight * 4f, bottom);
                            }
                            else
                            {
                                start = new PointF(left + weight * 4f, top);
                                end = new PointF(right - weight, bottom);
                            }
                        }
                        break;

                    default:
                        if (!thin)
                        {
                            start = new PointF(left, bottom);
                            end = new PointF(right, top);
                        }
                        else if (wide)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left, bottom - weight * 4f);
                                end = new PointF(right, top + weight * 4f);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left, bottom);
                                end = new PointF(right, top + weight * 4f);
                            }
                            else
                            {
                                start = new PointF(left, bottom - weight * 4f);
                                end = new PointF(right, top);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                start = new PointF(left + weight * 4f, bottom);
                                end = new PointF(right - weight * 4f, top);
                            }
                            else if (hasBeginArrow)
                            {
                                start = new PointF(left, bottom);
                                end = new PointF(right - weight * 4f, top);
                            }
                            else
                            {
                                start = new PointF(left + weight * 4f, bottom);
                                end = new PointF(right, top);
                            }
                        }
                        break;
                }
                break;
        }

        // Same ordering rule as the horizontal layout: directions 1 and 2 add start then end, and
        // 3 and 4 add them reversed.
        if (direction == 1 || direction == 2)
        {
            path.AddLine(start, end);
        }
        else
        {
            path.AddLine(end, start);
        }
        return path;
    }

    /// <summary>
    /// Draws nothing when the line format is hidden, but still sets and restores the smoothing
    /// mode.
    /// </summary>
    internal override void Render()
    {
        // The current mode is saved first so that the helper is left as it was after this shape
        // draws.
        System.Drawing.Drawing2D.SmoothingMode mode = GraphicsHelper.GetSmoothingMode();
        GraphicsHelper.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        if (!ChartContext.GetLineFormat().IsHidden())
        {
            // The position comes from the shape's own PositionX and PositionY, while the size
            // comes from the context's bounds.
            DrawShape(GraphicsHelper, PositionX, PositionY, ChartContext.GetBounds().Width, ChartContext.GetBounds().Height);
        }
        // Restoring after drawing keeps antialiasing from carrying over to later drawing through
        // the same helper.
        GraphicsHelper.SetSmoothingMode(mode);
    }
}
