/*
 * Builds the outline of an S-shaped curve made of two elliptical arcs, where the first adjustment
 * value moves the point where the arcs join. The public GetOutline turns that adjustment into a
 * signed pixel offset, negates it for some flips, and passes it with the origin, size and line
 * width to the private overload. The private overload asks MeasureArrow how much room the begin
 * and end arrowheads need across the line and uses it to shift the arcs. It then picks one of 24
 * arc pairs by orientation, flip combination and where the offset falls relative to half the long
 * side. Draw paints the shape only while its line format is visible.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// An AutoShape whose outline is made of two elliptical arcs that meet at a point
/// set by the first adjustment value.
/// </summary>
internal class RoundedFrame : ShapeBase2
{
    /// <summary>
    /// Constructs the AutoShape with the specified position and style.
    /// </summary>
    /// <param name="context">The render context of the AutoShape.</param>
    /// <param name="left">The left edge of the AutoShape.</param>
    /// <param name="top">The top of the AutoShape.</param>
    /// <param name="style">The style of the AutoShape.</param>
    internal RoundedFrame(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {
    }

    /// <summary>
    /// Returns the outline of the AutoShape within the specified bounds, using the
    /// adjustment value defined by the shape's only adjustment handle.
    /// </summary>
    /// <param name="rcf">The bounds of the AutoShape.</param>
    /// <returns>A <see cref="GraphicsPath"/> that represents the outline of the AutoShape.</returns>
    internal override GraphicsPath GetOutline(RectangleF rcf)
    {
        //the adjust number ,it's value bind the outline
        float num1 = 0F;
        // Without geometry the offset stays 0, which puts the join at the middle of the long side.
        if (ShapeHost.Geometry != null)
        {
            // The offset scales with the longer side, so the adjustment range maps onto the
            // direction the curve runs in.
            float diameter = rcf.Width > rcf.Height ? rcf.Width : rcf.Height;
            // Maps the 0..21600 adjustment onto -diameter/2..+diameter/2; for a 200 by 100 box and
            // a value of 16200 this gives 200 * 5400 / 21600 = 50. The explicit cast requires the
            // first adjustment to be an AdjustValue2, or it throws InvalidCastException.
            num1 = diameter * (Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.Adjustments[0]).GetValue()) - 10800f) / 21600f;
        }
        else
        {
            // The default adjustment of 10800 is the neutral middle, so the offset is 0.
            num1 = 0F;
        }
        // The offset is mirrored only by a flip across the long axis: a vertical flip on a wide
        // box or a horizontal flip on a tall or square one. The other flip is handled by choosing
        // different arc angles below.
        if ((ShapeHost.GetFlipHorizontal() && rcf.Width <= rcf.Height)
            || (ShapeHost.GetFlipVertical() && rcf.Width > rcf.Height))
        {
            num1 = -num1;
        }
        // The origin is passed as the first two arguments; the arcs below start the curve at that
        // point and end it one width or height further on.
        return GetOutline(OriginX, OriginY, num1, rcf.Width, rcf.Height, ShapeHost.GetFormat().GetLineWidth());
    }

    /// <summary>
    /// Appends exactly two arcs to a new path, chosen by whether the box is wider than tall, which
    /// flips are set, and whether the offset lies below, within or above half the long side. In the
    /// within-range cases the two ellipses meet at long-axis coordinate origin + extent/2 + offset.
    /// </summary>
    private GraphicsPath GetOutline(float horizontalCenter, float verticalCenter,
        float pinAdjustValue, float initialWidth, float initialHeight, float pw)
    {
        GraphicsPath path = new GraphicsPath();
        // leftWidthValue and rightWidthValue receive the across-line room of the begin and end
        // arrowheads; they start at 0 so an absent arrowhead adds no shift.
        float leftWidthValue = 0;
        float rightWidthValue = 0;
        float widthMax = 0;
        // rightValue stays 0, so angle expressions such as -(90 + rightValue) reduce to plain
        // multiples of 90 degrees.
        float rightValue = 0;
        // MeasureArrow is only called for an arrowhead that is present; it writes the across-line
        // room into the last ref argument.
        if (ShapeHost.GetFormat().GetBeginArrowHead() != CornerStyle.None)
        {
            MeasureArrow(ShapeHost.GetFormat().GetBeginArrowHead(), ShapeHost.GetFormat().GetBeginArrowLength(),
                ShapeHost.GetFormat().GetBeginArrowWidth(), ShapeHost.GetFormat(), ref widthMax, ref leftWidthValue);
        }
        if (ShapeHost.GetFormat().GetEndArrowHead() != CornerStyle.None)
        {
            MeasureArrow(ShapeHost.GetFormat().GetEndArrowHead(), ShapeHost.GetFormat().GetEndArrowLength(),
                ShapeHost.GetFormat().GetEndArrowWidth(), ShapeHost.GetFormat(), ref widthMax, ref rightWidthValue);
        }
        // Which arrow offset is applied depends on orientation: a wide box switches to
        // rightWidthValue when flipped horizontally, a tall or square box when flipped vertically.
        bool flipH = ShapeHost.GetFlipHorizontal();
        bool flipV = ShapeHost.GetFlipVertical();

        // A square box is not wider than tall, so it takes the vertical branch.
        if (initialWidth > initialHeight)
        {
            // Unflipped wide curve: runs from the top at x = horizontalCenter to the bottom at x =
            // horizontalCenter + initialWidth.
            if (!flipV && !flipH)
            {
                // An offset past -initialWidth/2 would make the left ellipse's width negative, so
                // both ellipses are anchored on the same left edge instead.
                if (pinAdjustValue < -initialWidth / 2)
                {
                    // Both arcs share the left edge at horizontalCenter + pw/2, so they meet at
                    // their leftmost points; the width -initialWidth - 2 * pinAdjustValue is
                    // positive only in this branch.
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + leftWidthValue + pw / 2, -initialWidth - 2 * pinAdjustValue, initialHeight, -(90 + rightValue), -(90 - rightValue));
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + leftWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -180, -(90 - rightValue));
                }
                else if (pinAdjustValue <= initialWidth / 2)
                {
                    // With horizontalCenter 0, width 200, height 100 and offset 50, this ellipse
                    // spans x -150..150 and its top-right quarter runs from (0, top) to the join
                    // at (150, middle).
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, -(90 - rightValue), -(-90 + rightValue));
                    // Continuing the example, this ellipse spans x 150..250, and its quarter from
                    // the left point counter-clockwise to the bottom ends at x = 200, the right
                    // edge of the box.
                    path.AddArc(horizontalCenter + initialWidth / 2 + pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -180, -(90 - rightValue));
                }
                else
                {
                    // Same first arc as the within-range case; only the second ellipse changes,
                    // because initialWidth - 2 * pinAdjustValue would go negative.
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, -(90 - rightValue), -(-90 + rightValue));
                    // This ellipse's right edge is horizontalCenter + 3w/2 - p + (2p - w) =
                    // horizontalCenter + w/2 + p, so the arcs join at their rightmost points.
                    path.AddArc(horizontalCenter + 3 * initialWidth / 2 - pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, 2 * pinAdjustValue - initialWidth, initialHeight, 0, -(-90 + rightValue));
                }
            }
            else if (!flipV)
            {
                // Horizontal flip only: the same ellipses as the unflipped case, but the angles
                // run the curve from the bottom-left to the top-right, and the arrow shift uses
                // the end arrowhead.
                if (pinAdjustValue < -initialWidth / 2)
                {
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + rightWidthValue + pw / 2, -initialWidth - 2 * pinAdjustValue, initialHeight, -270, 90);
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + rightWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -180, 90);
                }
                else if (pinAdjustValue <= initialWidth / 2)
                {
                    // Starts at the bottom of the left ellipse (-270 equals 90 degrees) and sweeps
                    // counter-clockwise to its right point at the join.
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, -270, -90);
                    path.AddArc(horizontalCenter + initialWidth / 2 + pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -180, 90);
                }
                else
                {
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, -270, -90);
                    path.AddArc(horizontalCenter + 3 * initialWidth / 2 - pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, 2 * pinAdjustValue - initialWidth, initialHeight, 0, -90);
                }
            }
            else if (!flipH)
            {
                // Vertical flip only: the offset arrives already negated, and the path starts at
                // the top-right corner and ends at the bottom-left.
                if (pinAdjustValue < -initialWidth / 2)
                {
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + leftWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -90, -90);
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + leftWidthValue + pw / 2, -initialWidth - 2 * pinAdjustValue, initialHeight, -180, -90);
                }
                else if (pinAdjustValue <= initialWidth / 2)
                {
                    // The right ellipse's top lies at x = horizontalCenter + initialWidth;
                    // sweeping counter-clockwise from there reaches the join at its left point.
                    path.AddArc(horizontalCenter + initialWidth / 2 + pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -90, -90);
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, 0, 90);
                }
                else
                {
                    path.AddArc(horizontalCenter + 3 * initialWidth / 2 - pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, 2 * pinAdjustValue - initialWidth, initialHeight, -90, 90);
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + leftWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, 0, 90);
                }
            }
            else
            {
                // Both flips: the curve runs from the bottom-right to the top-left, a half-turn of
                // the unflipped shape, again with the negated offset.
                if (pinAdjustValue < -initialWidth / 2)
                {
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + rightWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -270, 90);
                    path.AddArc(horizontalCenter + pw / 2, verticalCenter + rightWidthValue + pw / 2, -initialWidth - 2 * pinAdjustValue, initialHeight, -180, 90);
                }
                else if (pinAdjustValue <= initialWidth / 2)
                {
                    path.AddArc(horizontalCenter + initialWidth / 2 + pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, initialWidth - 2 * pinAdjustValue, initialHeight, -270, 90);
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, 0, -90);
                }
                else
                {
                    path.AddArc(horizontalCenter + 3 * initialWidth / 2 - pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, 2 * pinAdjustValue - initialWidth, initialHeight, -270, -90);
                    path.AddArc(horizontalCenter - initialWidth / 2 - pinAdjustValue, verticalCenter + rightWidthValue + pw / 2, initialWidth + 2 * pinAdjustValue, initialHeight, 0, -90);
                }
            }
        }
        else
        {
            // Tall or square box: the same construction along the vertical axis, with ellipse
            // heights varying and every ellipse keeping the full initialWidth.
            if (!flipV && !flipH)
            {
                // An offset past -initialHeight/2 anchors both ellipses on the same top edge, so
                // they meet at their topmost points.
                if (pinAdjustValue < -initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, -2 * pinAdjustValue - initialHeight, -180, 90);
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, initialHeight - 2 * pinAdjustValue, -90, 90);
                }
                else if (pinAdjustValue <= initialHeight / 2)
                {
                    // With verticalCenter 0, height 200 and offset 50, this ellipse spans y
                    // -150..150 and the arc runs from its left point at y 0 counter-clockwise down
                    // to the join at y 150.
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, initialHeight + 2 * pinAdjustValue, -180, -90);
                    // The second ellipse spans y 150..250; sweeping clockwise from its top ends at
                    // its right point, y 200, the far end of the box.
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + initialHeight / 2 + pinAdjustValue, initialWidth, initialHeight - 2 * pinAdjustValue, -90, 90);
                }
                else
                {
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, initialHeight + 2 * pinAdjustValue, -180, -90);
                    // This ellipse's bottom is verticalCenter + 3h/2 - p + (2p - h) =
                    // verticalCenter + h/2 + p, so the arcs join at their bottommost points.
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + 3 * initialHeight / 2 - pinAdjustValue, initialWidth, 2 * pinAdjustValue - initialHeight, -270, -90);
                }
            }
            else if (!flipV)
            {
                // Horizontal flip only on a tall box: the offset arrives negated, and the path
                // starts at the join side nearest the left and ends at the top.
                if (pinAdjustValue < -initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, -2 * pinAdjustValue + initialHeight, -180, 90);
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, -initialHeight - 2 * pinAdjustValue, -90, 90);
                }
                else if (pinAdjustValue <= initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + initialHeight / 2 + pinAdjustValue, initialWidth, initialHeight - 2 * pinAdjustValue, -180, 90);
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, initialHeight + 2 * pinAdjustValue, -270, -90);
                }
                else
                {
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter + 3 * initialHeight / 2 - pinAdjustValue, initialWidth, -initialHeight + 2 * pinAdjustValue, -180, -90);
                    path.AddArc(horizontalCenter + leftWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, 2 * pinAdjustValue + initialHeight, -270, -90);
                }
            }
            else if (!flipH)
            {
                // Vertical flip only on a tall box: the arrow shift switches to the end arrowhead
                // and the arcs start from the right side.
                if (pinAdjustValue < -initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, -2 * pinAdjustValue - initialHeight, 0, -90);
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, initialHeight - 2 * pinAdjustValue, -90, -90);
                }
                else if (pinAdjustValue <= initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, initialHeight + 2 * pinAdjustValue, 0, 90);
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + initialHeight / 2 + pinAdjustValue, initialWidth, initialHeight - 2 * pinAdjustValue, -90, -90);
                }
                else
                {
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, initialHeight + 2 * pinAdjustValue, 0, 90);
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + 3 * initialHeight / 2 - pinAdjustValue, initialWidth, 2 * pinAdjustValue - initialHeight, -270, 90);
                }
            }
            else
            {
                // Both flips on a tall box: the end-arrow shift is used together with the negated
                // offset.
                if (pinAdjustValue < -initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, -2 * pinAdjustValue + initialHeight, 0, -90);
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + pw / 2, initialWidth, -initialHeight - 2 * pinAdjustValue, -90, -90);
                }
                else if (pinAdjustValue <= initialHeight / 2)
                {
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + initialHeight / 2 + pinAdjustValue, initialWidth, initialHeight - 2 * pinAdjustValue, 0, -90);
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, initialHeight + 2 * pinAdjustValue, -270, 90);
                }
                else
                {
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter + 3 * initialHeight / 2 - pinAdjustValue, initialWidth, -initialHeight + 2 * pinAdjustValue, 0, 90);
                    path.AddArc(horizontalCenter + rightWidthValue + pw / 2, verticalCenter - initialHeight / 2 - pinAdjustValue, initialWidth, 2 * pinAdjustValue + initialHeight, -270, 90);
                }
            }
        }
        // The path is created here and handed to the caller, who must dispose it.
        return path;
    }

    /// <summary>
    /// Calculates the room an arrowhead needs at one end of the outline, based on its
    /// head style, length, width and the width of the line stroke.
    /// </summary>
    /// <param name="head">The style of the arrowhead.</param>
    /// <param name="length">The length of the arrowhead.</param>
    /// <param name="width">The width of the arrowhead.</param>
    /// <param name="format">The line format of the shape.</param>
    /// <param name="widthMax">Receives the extent along the line.</param>
    /// <param name="heightMax">Receives the extent across the line.</param>
    private static void MeasureArrow(CornerStyle head, EdgeMode length, ArcStyle width, SizeProvider format,
        ref float widthMax, ref float heightMax)
    {
        // Lines up to 1 unit thick use a per-head lookup; thicker lines take fixed sizes of 3 or 5
        // whatever the head.
        if (format.GetLineWidth() <= 1f)
        {
            // The length selects the along-line extent only for Short and Medium; other lengths
            // write heightMax, which the width switch below then sets again for the same five
            // heads.
            switch (length)
            {
                case EdgeMode.Short:
                case EdgeMode.Medium:
                    // A head style other than these five leaves the ref value unchanged.
                    switch (head)
                    {
                        case CornerStyle.Triangle:
                        case CornerStyle.Stealth:
                        case CornerStyle.Diamond:
                        case CornerStyle.Oval:
                            // For example, a Short Triangle on a 1-unit line needs 4 units along
                            // the line, while an Open head at the same length needs 8.
                            widthMax = 4;
                            break;
                        case CornerStyle.Open:
                            widthMax = 8;
                            break;
                    }
                    break;
                default:
                    switch (head)
                    {
                        case CornerStyle.Triangle:
                        case CornerStyle.Stealth:
                        case CornerStyle.Diamond:
                        case CornerStyle.Oval:
                            heightMax = 4;
                            break;
                        case CornerStyle.Open:
                            heightMax = 8;
                            break;
                    }
                    break;
            }
            // The width switch decides the across-line extent, which is the value the caller turns
            // into the arc shift.
            switch (width)
            {
                case ArcStyle.Narrow:
                    switch (head)
                    {
                        case CornerStyle.Triangle:
                        case CornerStyle.Stealth:
                        case CornerStyle.Diamond:
                        case CornerStyle.Oval:
                            heightMax = 4;
                            break;
                        case CornerStyle.Open:
                            heightMax = 8;
                            break;
                    }
                    break;
                // A Medium width widens only Triangle (6) and Open (10); Stealth, Diamond and Oval
                // keep 4.
                case ArcStyle.Medium:
                    switch (head)
                    {
                        case CornerStyle.Triangle:
                            heightMax = 6;
                            break;
                        case CornerStyle.Stealth:
                        case CornerStyle.Diamond:
                        case CornerStyle.Oval:
                            heightMax = 4;
                            break;
                        case CornerStyle.Open:
                            heightMax = 10;
                            break;
                    }
                    break;
                // Every width other than Narrow and Medium, such as a wide setting, gives 6 for
                // filled heads and 10 for Open.
                default:
                    switch (head)
                    {
                        case CornerStyle.Triangle:
                        case CornerStyle.Stealth:
                        case CornerStyle.Diamond:
                        case CornerStyle.Oval:
                            heightMax = 6;
                            break;
                        case CornerStyle.Open:
                            heightMax = 10;
                            break;
                    }
                    break;
            }
        }
        else
        {
            // For thick lines the head style plays no part: Short or Medium length gives 3, any
            // other length gives 5.
            switch (length)
            {
                case EdgeMode.Short:
                case EdgeMode.Medium:
                    widthMax = 3;
                    break;
                default:
                    widthMax = 5;
                    break;
            }
            // Narrow or Medium width gives 3 across the line and any other width gives 5, so a
            // wide arrowhead shifts the arcs by 5 units.
            switch (width)
            {
                case ArcStyle.Narrow:
                case ArcStyle.Medium:
                    heightMax = 3;
                    break;
                default:
                    heightMax = 5;
                    break;
            }
        }
    }

    /// <summary>
    /// Paints the shape at its current position and bounds size.
    /// </summary>
    internal override void Draw()
    {
        // When the line format reports invisible, the method returns without drawing anything.
        if (!ShapeHost.GetFormat().IsInvisible())
        {
            // Width and height come from the host's bounds rather than the stored left and top, so
            // a resize takes effect on the next draw.
            Draw(Canvas2, Left, Top, ShapeHost.GetBounds().Width, ShapeHost.GetBounds().Height);
        }
    }
}
