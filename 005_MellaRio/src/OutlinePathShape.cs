/*
 * Builds the outline of a straight line shape as a path holding one segment, and draws that
 * outline antialiased. CreateOutlinePath reads the line weight, the direction code and the begin
 * and end arrow styles from ShapeData. It then picks a layout: a vertical segment when the width
 * is no more than the weight, a horizontal one when the height is no more than the weight, and
 * otherwise a diagonal between opposite corners. In each layout the ends are pulled in or shifted
 * by amounts scaled by the weight (5×, 4×, 1×, weight/2 or 1.5×weight+1), chosen by arrow style,
 * stroke thickness and which ends carry arrows. The direction code picks the corner pair and which
 * end the segment starts from. Render switches the Graphics to antialiasing around the inherited
 * DrawOutline call and then restores the previous mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Painter for straight lines: it supplies its own outline geometry and rendering on top of
/// ShapePainter2 and keeps no fields of its own.
/// </summary>
internal class OutlinePathShape : ShapePainter2
{
    /// <summary>
    /// Passes the context, position and style straight to the base painter; there is nothing else
    /// to set up.
    /// </summary>
    internal OutlinePathShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Returns a path with at most one line segment. Its position comes from ShapeData.GetLeft and
    /// GetTop, while bounds supplies only the width and height used for centring and for the far
    /// edges. The path is empty when the line is hidden. In the diagonal layout it is also empty
    /// when the direction is not 1 to 4, because no branch there adds a segment.
    /// </summary>
    internal override GraphicsPath CreateOutlinePath(RectangleF bounds)
    {
        GraphicsPath path = null;
        PointF start = default(PointF);
        PointF end = default(PointF);
        PointF[] mainPoints = null;
        PointF[] diamondPoints = null;
        PointF[] openPoints = null;
        PointF[] ovalPoints = null;
        PointF[] stealthPoints = null;
        // The enum's default value stands for "no arrow" in every check below.
        ProtectionFlag arrowStyle = default(ProtectionFlag);
        bool hasBeginArrow = false;
        bool hasEndArrow = false;

        if (ShapeData.GetLine().GetBeginArrow() != default(ProtectionFlag))
        {
            arrowStyle = ShapeData.GetLine().GetBeginArrow();
            hasBeginArrow = true;
        }
        // The end arrow is read second, so its style wins when both ends have arrows; the two
        // flags still record each end separately.
        if (ShapeData.GetLine().GetEndArrow() != default(ProtectionFlag))
        {
            arrowStyle = ShapeData.GetLine().GetEndArrow();
            hasEndArrow = true;
        }

        // The path is created before the hidden check, so a hidden line gives an empty path rather
        // than null.
        path = new GraphicsPath();
        if (ShapeData.GetLine().IsHidden())
        {
            return path;
        }

        // The weight is both the threshold for the thin vertical and horizontal layouts and the
        // scale of every inset below.
        float left = ShapeData.GetLeft();
        float top = ShapeData.GetTop();
        float weight = ShapeData.GetLine().GetWeight();
        int direction = ShapeData.Direction;
        ProtectionFlag diagonalStyle;

        // A box no wider than its stroke, such as width 1 with weight 2, is drawn as a vertical
        // segment through its centre.
        if (ShapeData.GetWidth() <= weight)
        {
            // With an Open arrow the vertical segment is skipped and the diagonal switch below
            // runs its Diamond case on the corners. Only diamondPoints is allocated here, and that
            // case reads no other array.
            if (arrowStyle == ProtectionFlag.Open)
            {
                diagonalStyle = ProtectionFlag.Diamond;
                diamondPoints = new PointF[4];
            }
            else
            {
                // This offset moves both ends down by the same amount instead of shortening the
                // line. For example, a Diamond begin arrow with weight 2 gives 1.5×2+1 = 4, so the
                // segment runs from top+4 to top+height+4.
                float offset = 0f;
                if (arrowStyle == ProtectionFlag.Diamond)
                {
                    if (weight <= 1f)
                    {
                        if (hasBeginArrow)
                        {
                            // A thin stroke of 0.8 with a begin arrow gives an offset of 4.
                            offset = weight * 5f;
                        }
                    }
                    else if (hasBeginArrow || !hasEndArrow)
                    {
                        // The offset applies unless the end is the only one with an arrow.
                        offset = 1.5f * weight + 1f;
                    }
                }
                else if (arrowStyle == ProtectionFlag.Oval)
                {
                    // Same as Diamond, except that a heavy stroke is offset only when there is a
                    // begin arrow.
                    if (weight <= 1f)
                    {
                        if (hasBeginArrow)
                        {
                            offset = weight * 5f;
                        }
                    }
                    else if (hasBeginArrow)
                    {
                        offset = 1.5f * weight + 1f;
                    }
                }

                // Example: left 20 and bounds width 2 place the line at x = 21.
                float centerX = left + bounds.Width / 2f;
                start = new PointF(centerX, top + offset);
                end = new PointF(centerX, top + ShapeData.GetHeight() + offset);
                // Directions 1 and 4 run top to bottom; every other code, including values outside
                // 1 to 4, runs bottom to top.
                if (direction == 1 || direction == 4)
                {
                    path.AddLine(start, end);
                }
                else
                {
                    path.AddLine(end, start);
                }
                return path;
            }
        }
        else if (ShapeData.GetHeight() <= weight)
        {
            // The segment sits at the vertical middle of the bounds and starts as the full width;
            // the arrow rules below move its x ends.
            float middleY = top + bounds.Height / 2f;
            float startX = left;
            float endX = left + bounds.Width;
            switch (arrowStyle)
            {
                case ProtectionFlag.Diamond:
                case ProtectionFlag.Oval:
                    if (weight <= 1f)
                    {
                        // With arrows at both ends, both ends come in by 5×weight; weight 1 gives
                        // left+5 to left+width−5.
                        if (hasBeginArrow && hasEndArrow)
                        {
                            startX = left + weight * 5f;
                            endX = left + bounds.Width - weight * 5f;
                        }
                        else if (hasBeginArrow)
                        {
                            // With only a begin arrow, both x values move right by 5×weight, so
                            // the length stays the same.
                            startX = left + weight * 5f;
                            endX = left + bounds.Width + weight * 5f;
                        }
                        else
                        {
                            // Otherwise only the right end is pulled in by 5×weight.
                            endX = left + bounds.Width - 5f * weight;
                        }
                    }
                    else
                    {
                        // Example: weight 2 gives an inset of 4, so with left 10, width 100 and
                        // both arrows the line runs from 14 to 106.
                        float inset = 1.5f * weight + 1f;
                        if (hasBeginArrow && hasEndArrow)
                        {
                            startX = left + inset;
                            endX = left + bounds.Width - inset;
                        }
                        else if (hasBeginArrow)
                        {
                            startX = left + inset;
                            endX = left + bounds.Width + inset;
                        }
                        else if (arrowStyle == ProtectionFlag.Oval)
                        {
                            // With an end-only Diamond on a heavy stroke the full width is kept;
                            // only Oval pulls the right end in.
                            endX = left + bounds.Width - inset;
                        }
                    }
                    break;
                // A heavy Open stroke trims the right end by half the weight; thin Open strokes
                // and all other styles keep the full width.
                case ProtectionFlag.Open:
                    if (weight > 1f)
                    {
                        endX = left + bounds.Width - weight / 2f;
                    }
                    break;
            }

            start = new PointF(startX, middleY);
            end = new PointF(endX, middleY);
            // Directions 1 and 2 run left to right; any other code runs right to left.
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
        else
        {
            // In the diagonal layout, indexes 0 and 3 hold the top-left and bottom-right ends, and
            // 1 and 2 hold the bottom-left and top-right; each case fills only the pair its
            // direction uses.
            mainPoints = new PointF[4];
            diamondPoints = new PointF[4];
            openPoints = new PointF[4];
            ovalPoints = new PointF[4];
            stealthPoints = new PointF[4];
            diagonalStyle = arrowStyle;
        }

        // For thin strokes, isWide decides which axis takes the 4×weight insets. A wide box moves
        // the ends vertically and a tall box moves them horizontally, so each end slides along the
        // longer edge.
        bool isWide = ShapeData.GetWidth() > ShapeData.GetHeight();
        // Far edges come from the bounds size; the Diamond case below uses ShapeData.GetHeight for
        // its lower y instead.
        float right = left + bounds.Width;
        float bottom = top + bounds.Height;

        // Styles not listed, including "no arrow", fall through to the default case.
        switch (diagonalStyle)
        {
            case ProtectionFlag.Stealth:
                // Direction 1 runs top-left to bottom-right and 3 runs the reverse; 2 and 4 use
                // the other diagonal.
                if (direction == 1 || direction == 3)
                {
                    // A heavy stroke insets only the top-left end by half the weight on both axes;
                    // weight 4 starts at (left+2, top+2) and the other end stays on the corner.
                    if (weight > 1f)
                    {
                        stealthPoints[0] = new PointF(left + weight / 2f, top + weight / 2f);
                        stealthPoints[3] = new PointF(right, bottom);
                    }
                    else if (isWide)
                    {
                        // With weight 1 in a wide box the ends are (left, top+4) and (right,
                        // bottom−4).
                        stealthPoints[0] = new PointF(left, top + weight * 4f);
                        stealthPoints[3] = new PointF(right, bottom - 4f * weight);
                    }
                    else
                    {
                        stealthPoints[0] = new PointF(left + weight * 4f, top);
                        stealthPoints[3] = new PointF(right - weight * 4f, bottom);
                    }
                    if (direction == 1)
                    {
                        path.AddLine(stealthPoints[0], stealthPoints[3]);
                    }
                    else
                    {
                        path.AddLine(stealthPoints[3], stealthPoints[0]);
                    }
                }
                else if (direction == 2 || direction == 4)
                {
                    // On this diagonal a heavy Stealth line uses the exact corners.
                    if (weight > 1f)
                    {
                        stealthPoints[1] = new PointF(left, bottom);
                        stealthPoints[2] = new PointF(right, top);
                    }
                    else if (isWide)
                    {
                        stealthPoints[1] = new PointF(left, bottom - weight * 4f);
                        stealthPoints[2] = new PointF(right, top + 4f * weight);
                    }
                    else
                    {
                        stealthPoints[1] = new PointF(left + weight * 4f, bottom);
                        stealthPoints[2] = new PointF(right - weight * 4f, top);
                    }
                    if (direction == 2)
                    {
                        path.AddLine(stealthPoints[1], stealthPoints[2]);
                    }
                    else
                    {
                        path.AddLine(stealthPoints[2], stealthPoints[1]);
                    }
                }
                break;

            // For thin strokes Diamond insets both axes by 4×weight whatever the box shape, so
            // isWide is not consulted.
            case ProtectionFlag.Diamond:
                if (direction == 1 || direction == 3)
                {
                    if (weight > 1f)
                    {
                        diamondPoints[0] = new PointF(left + weight / 2f, top + weight / 2f);
                        diamondPoints[3] = new PointF(right, top + ShapeData.GetHeight());
                    }
                    else
                    {
                        // Example: weight 0.5 gives (left+2, top+2) to (right−2, top+height+2);
                        // the lower end's y is moved down, not up, by 4×weight.
                        diamondPoints[0] = new PointF(left + weight * 4f, top + weight * 4f);
                        diamondPoints[3] = new PointF(right - weight * 4f, top + ShapeData.GetHeight() + 4f * weight);
                    }
                    if (direction == 1)
                    {
                        path.AddLine(diamondPoints[0], diamondPoints[3]);
                    }
                    else
                    {
                        path.AddLine(diamondPoints[3], diamondPoints[0]);
                    }
                }
                else if (direction == 2 || direction == 4)
                {
                    if (weight > 1f)
                    {
                        diamondPoints[1] = new PointF(left, bottom);
                        diamondPoints[2] = new PointF(right, top);
                    }
                    else
                    {
                        diamondPoints[1] = new PointF(left + 4f * weight, bottom - 4f * weight);
                        diamondPoints[2] = new PointF(right - 4f * weight, top + 4f * weight);
                    }
                    if (direction == 2)
                    {
                        path.AddLine(diamondPoints[1], diamondPoints[2]);
                    }
                    else
                    {
                        path.AddLine(diamondPoints[2], diamondPoints[1]);
                    }
                }
                break;

            // Oval insets thin strokes by 5×weight on both axes, and pulls a heavy stroke's
            // bottom-right end in by 1.5×weight+1.
            case ProtectionFlag.Oval:
                if (direction == 1 || direction == 3)
                {
                    if (weight > 1f)
                    {
                        ovalPoints[0] = new PointF(left + weight / 2f, top + weight / 2f);
                        // Weight 2 puts this end at (right−4, bottom−4).
                        ovalPoints[3] = new PointF(right - 1.5f * weight - 1f, bottom - 1.5f * weight - 1f);
                    }
                    else
                    {
                        ovalPoints[0] = new PointF(left + weight * 5f, top + weight * 5f);
                        ovalPoints[3] = new PointF(right - weight * 5f, bottom - weight * 5f);
                    }
                    if (direction == 1)
                    {
                        path.AddLine(ovalPoints[0], ovalPoints[3]);
                    }
                    else
                    {
                        path.AddLine(ovalPoints[3], ovalPoints[0]);
                    }
                }
                else if (direction == 2 || direction == 4)
                {
                    if (weight > 1f)
                    {
                        ovalPoints[1] = new PointF(left, bottom);
                        ovalPoints[2] = new PointF(right, top);
                    }
                    else
                    {
                        ovalPoints[1] = new PointF(left + 5f * weight, bottom - 5f * weight);
                        ovalPoints[2] = new PointF(right - 5f * weight, top + 5f * weight);
                    }
                    if (direction == 2)
                    {
                        path.AddLine(ovalPoints[1], ovalPoints[2]);
                    }
                    else
                    {
                        path.AddLine(ovalPoints[2], ovalPoints[1]);
                    }
                }
                break;

            // Open handles directions 2 and 4 separately because a heavy, wide line in direction 4
            // lifts its bottom-left end, which direction 2 does not.
            case ProtectionFlag.Open:
                if (direction == 1 || direction == 3)
                {
                    if (weight > 1f)
                    {
                        openPoints[0] = new PointF(left + weight / 2f, top + weight / 2f);
                        openPoints[3] = new PointF(right - weight / 2f, bottom - weight / 2f);
                    }
                    else if (isWide)
                    {
                        openPoints[0] = new PointF(left, top + weight * 4f);
                        openPoints[3] = new PointF(right, bottom - weight * 4f);
                    }
                    else
                    {
                        openPoints[0] = new PointF(left + weight * 4f, top);
                        openPoints[3] = new PointF(right - weight * 4f, bottom);
                    }
                    if (direction == 1)
                    {
                        path.AddLine(openPoints[0], openPoints[3]);
                    }
                    else
                    {
                        path.AddLine(openPoints[3], openPoints[0]);
                    }
                }
                else if (direction == 2)
                {
                    // Direction 2 always runs bottom-left to top-right here.
                    if (weight > 1f)
                    {
                        openPoints[1] = new PointF(left, bottom);
                        openPoints[2] = new PointF(right, top);
                    }
                    else if (isWide)
                    {
                        openPoints[1] = new PointF(left, bottom - weight * 4f);
                        openPoints[2] = new PointF(right, top + 4f * weight);
                    }
                    else
                    {
                        openPoints[1] = new PointF(left + 4f * weight, bottom);
                        openPoints[2] = new PointF(right - 4f * weight, top);
                    }
                    path.AddLine(openPoints[1], openPoints[2]);
                }
                else if (direction == 4)
                {
                    // In a wide box a heavy stroke raises the bottom-left end by 4×weight; in a
                    // tall box it uses the exact corners.
                    if (weight > 1f)
                    {
                        if (isWide)
                        {
                            openPoints[1] = new PointF(left, bottom - weight * 4f);
                            openPoints[2] = new PointF(right, top);
                        }
                        else
                        {
                            openPoints[1] = new PointF(left, bottom);
                            openPoints[2] = new PointF(right, top);
                        }
                    }
                    else if (isWide)
                    {
                        openPoints[1] = new PointF(left, bottom - weight * 4f);
                        openPoints[2] = new PointF(right, top + weight * 4f);
                    }
                    else
                    {
                        openPoints[1] = new PointF(left + weight * 4f, bottom);
                        openPoints[2] = new PointF(right - weight * 4f, top);
                    }
                    // Direction 4 runs top-right to bottom-left.
                    path.AddLine(openPoints[2], openPoints[1]);
                }
                break;

            // Covers lines without an arrow style handled above. With no arrows both flags are
            // false, so the final else of each thin-stroke branch applies.
            default:
                switch (direction)
                {
                    // Direction 1 runs top-left to bottom-right. A heavy stroke keeps the exact
                    // corners in a wide box; in a tall box it moves the start right by weight/2
                    // and raises the end by the full weight.
                    case 1:
                        if (weight > 1f)
                        {
                            if (isWide)
                            {
                                mainPoints[0] = new PointF(left, top);
                                mainPoints[3] = new PointF(right, bottom);
                            }
                            else
                            {
                                mainPoints[0] = new PointF(left + weight / 2f, top);
                                mainPoints[3] = new PointF(right, bottom - weight);
                            }
                        }
                        else if (isWide)
                        {
                            // Thin wide box: an end inset by 4×weight is vertical. Example with
                            // weight 1 and only a begin arrow: (left, top+4) to (right, bottom−1).
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[0] = new PointF(left, top + weight * 4f);
                                mainPoints[3] = new PointF(right, bottom - 4f * weight);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[0] = new PointF(left, top + weight * 4f);
                                mainPoints[3] = new PointF(right, bottom - 1f * weight);
                            }
                            else
                            {
                                mainPoints[0] = new PointF(left, top);
                                mainPoints[3] = new PointF(right, bottom - 4f * weight);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[0] = new PointF(left + 4f * weight, top);
                                mainPoints[3] = new PointF(right - 4f * weight, bottom);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[0] = new PointF(left + 4f * weight, top);
                                mainPoints[3] = new PointF(right - 1f * weight, bottom);
                            }
                            else
                            {
                                mainPoints[0] = new PointF(left, top);
                                mainPoints[3] = new PointF(right - 4f * weight, bottom);
                            }
                        }
                        path.AddLine(mainPoints[0], mainPoints[3]);
                        break;

                    // Direction 2 runs bottom-left to top-right; a heavy stroke uses the exact
                    // corners.
                    case 2:
                        if (weight > 1f)
                        {
                            mainPoints[1] = new PointF(left, bottom);
                            mainPoints[2] = new PointF(right, top);
                        }
                        else if (isWide)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[1] = new PointF(left, bottom - 4f * weight);
                                mainPoints[2] = new PointF(right, top + 4f * weight);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[1] = new PointF(left, bottom - 4f * weight);
                                mainPoints[2] = new PointF(right, top);
                            }
                            else
                            {
                                // Without a begin arrow the start moves right by a fixed 1 unit,
                                // not scaled by weight.
                                mainPoints[1] = new PointF(left + 1f, bottom);
                                mainPoints[2] = new PointF(right, top + 4f * weight);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[1] = new PointF(left + 4f * weight, bottom);
                                mainPoints[2] = new PointF(right - 4f * weight, top);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[1] = new PointF(left + 4f * weight, bottom);
                                mainPoints[2] = new PointF(right, top);
                            }
                            else
                            {
                                mainPoints[1] = new PointF(left + 1f, bottom);
                                mainPoints[2] = new PointF(right - 4f * weight, top);
                            }
                        }
                        path.AddLine(mainPoints[1], mainPoints[2]);
                        break;

                    // Direction 3 uses the same diagonal as 1 but is drawn from the bottom-right.
                    // A heavy stroke takes the tall-box insets whatever the box shape.
                    case 3:
                        if (weight > 1f)
                        {
                            mainPoints[0] = new PointF(left + weight / 2f, top);
                            mainPoints[3] = new PointF(right, bottom - weight);
                        }
                        else if (isWide)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[0] = new PointF(left, top + 4f * weight);
                                mainPoints[3] = new PointF(right, bottom - 4f * weight);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[0] = new PointF(left, top);
                                mainPoints[3] = new PointF(right, bottom - 4f * weight);
                            }
                            else
                            {
                                mainPoints[0] = new PointF(left, top + 4f * weight);
                                // This end is raised by a fixed 1 unit, not scaled by weight.
                                mainPoints[3] = new PointF(right, bottom - 1f);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[0] = new PointF(left + weight * 4f, top);
                                mainPoints[3] = new PointF(right - weight * 4f, bottom);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[0] = new PointF(left + weight * 1f, top);
                                mainPoints[3] = new PointF(right - weight * 4f, bottom);
                            }
                            else
                            {
                                mainPoints[0] = new PointF(left + weight * 4f, top);
                                mainPoints[3] = new PointF(right - weight * 1f, bottom);
                            }
                        }
                        // Added from bottom-right to top-left, so the path starts at index 3.
                        path.AddLine(mainPoints[3], mainPoints[0]);
                        break;

                    // Direction 4 uses the direction-2 diagonal reversed. With only a begin arrow,
                    // the 4×weight inset lands on the top-right end, where the path starts.
                    case 4:
                        if (weight > 1f)
                        {
                            mainPoints[1] = new PointF(left, bottom);
                            mainPoints[2] = new PointF(right, top);
                        }
                        else if (isWide)
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[1] = new PointF(left, bottom - 4f * weight);
                                mainPoints[2] = new PointF(right, top + 4f * weight);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[1] = new PointF(left, bottom);
                                mainPoints[2] = new PointF(right, top + 4f * weight);
                            }
                            else
                            {
                                mainPoints[1] = new PointF(left, bottom - 4f * weight);
                                mainPoints[2] = new PointF(right, top);
                            }
                        }
                        else
                        {
                            if (hasBeginArrow && hasEndArrow)
                            {
                                mainPoints[1] = new PointF(left + 4f * weight, bottom);
                                mainPoints[2] = new PointF(right - 4f * weight, top);
                            }
                            else if (hasBeginArrow)
                            {
                                mainPoints[1] = new PointF(left, bottom);
                                mainPoints[2] = new PointF(right - 4f * weight, top);
                            }
                            else
                            {
                                mainPoints[1] = new PointF(left + 4f * weight, bottom);
                                mainPoints[2] = new PointF(right, top);
                            }
                        }
                        // Added from top-right to bottom-left.
                        path.AddLine(mainPoints[2], mainPoints[1]);
                        break;
                }
                break;
        }

        // Only the diagonal layout reaches this point; the vertical and horizontal layouts return
        // earlier.
        return path;
    }

    /// <summary>
    /// Draws the line outline unless it is hidden, leaving the Graphics smoothing mode as it found
    /// it.
    /// </summary>
    internal override void Render()
    {
        // The current mode is saved so that drawing done by other painters on this Graphics is not
        // left antialiased.
        SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        if (!ShapeData.GetLine().IsHidden())
        {
            // Draws at the painter's offsets with the shape's bounds size; skipping hidden lines
            // matches the empty path CreateOutlinePath gives them.
            DrawOutline(Graphics, OffsetX, OffsetY, ShapeData.GetBounds().Width, ShapeData.GetBounds().Height);
        }
        // Restores the mode saved before drawing, whether or not anything was drawn.
        Graphics.SetSmoothingMode(smoothingMode);
    }
}
