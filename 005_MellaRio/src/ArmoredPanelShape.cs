/*
 * Builds the outline of a band bent around two corners, with an arrowhead on one end, as a
 * GraphicsPath fitted to a bounding rectangle. The single override reads five proportions from
 * ShapeData.armr, or falls back to built-in ones, and turns them into lengths relative to the
 * shorter side of the bounds. It then picks one of four mirrored layouts from ShapeData.arme. Each
 * layout traces the outer edge, the arrowhead and the inner edge as one continuous run, so the
 * closing call at the end joins the last point back to the first. The corner style depends on the
 * radii: rounded outer and inner corners, rounded outer with a square inner corner, or all square.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

/// <summary>
/// Only the path-building override is specialised here; construction is passed straight to
/// ShapePainter2.
/// </summary>
class ArmoredPanelShape : ShapePainter2
{
    /// <summary>
    /// Hands every argument to the base constructor unchanged; this class declares no fields of its
    /// own.
    /// </summary>
    internal ArmoredPanelShape(RenderContext2 context, float left, float top, ShapeStyle5 style): base(context, left, top, style)
    {
    }
    /// <summary>
    /// Returns a newly created path for bounds on each call. Coordinates are absolute, offset by
    /// bounds.X and bounds.Y, so the figure comes back already placed. Proportions and direction
    /// are read from ShapeData at each call rather than passed in.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Working values, assigned once the five lengths below are known.
        GraphicsPath path = default(GraphicsPath);
        float shaftOffset = default(float);
        float bendEnd = default(float);
        float innerRadius = default(float);
        int direction = default(int);
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // The five lengths that control the shape: shaftWidth is the band thickness, headHalfWidth
        // is half the arrowhead's base, headLength is the head's depth, bendRadius is the outer
        // corner radius, and arrowHeight is the distance from the bent edge to the arrow tip.
        float shaftWidth = 0f;
        float headHalfWidth = 0f;
        float headLength = 0f;
        float bendRadius = 0f;
        float arrowHeight = 0f;
        // All proportions scale against the shorter side, so a 200 by 100 box uses 100.
        float minSide = System.Math.Min(width, height);
        // Without adjustment data the defaults apply: 25% of minSide for the shaft, the head
        // half-width and the head length, and 42.665% for the bend radius.
        if (ShapeData.armr == null)
        {
            shaftWidth = minSide * 0.25f;
            headHalfWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            bendRadius = minSide * 0.42665f;
            // arrowHeight is meant to come out at 75% of the height in both branches. When the box
            // is taller than wide, minSide is the width, so dividing by width/height restores the
            // height: width 100 and height 200 give 100 × 75000 / (100000 × 0.5) = 150, which is
            // 0.75 × 200.
            if (height > width)
            {
                arrowHeight = minSide * (75000f / (100000f * (width / height)));
            }
            else
            {
                arrowHeight = minSide * 0.75f;
            }
        }
        else if (ShapeData.armr.mmn.Count > 4)
        {
            shaftWidth = minSide * (System.Convert.ToSingle(ShapeData.armr.mmn[0]) / 100000f);
            headHalfWidth = minSide * System.Convert.ToSingle(ShapeData.armr.mmn[1]) / 100000f;
            headLength = minSide * System.Convert.ToSingle(ShapeData.armr.mmn[2]) / 100000f;
            bendRadius = minSide * System.Convert.ToSingle(ShapeData.armr.mmn[3]) / 100000f;
            // Applies the same height correction as the defaults: with mmn[4] = 75000 in a 100 by
            // 200 box, 100 × 75000 / (100000 × 100 / 200) = 150.
            if (height > width)
            {
                arrowHeight = minSide * System.Convert.ToSingle(ShapeData.armr.mmn[4]) / (100000f * width / height);
            }
            else
            {
                arrowHeight = minSide * System.Convert.ToSingle(ShapeData.armr.mmn[4]) / 100000f;
            }
        }
        else
        {
            // Same defaults as the null case, here for a list of four or fewer values.
            shaftWidth = minSide * 0.25f;
            headHalfWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
            bendRadius = minSide * 0.42665f;
            if (height > width)
            {
                arrowHeight = minSide * (75000f / (100000f * (width / height)));
            }
            else
            {
                arrowHeight = minSide * 0.75f;
            }
        }
        // With no head width, the head is dropped (headLength becomes 0), and the shaft thickness
        // comes instead from ShapeData.arno().akyf() divided by four.
        if (headHalfWidth == 0f)
        {
            shaftWidth = ShapeData.arno().akyf() / 4f;
            headLength = 0f;
        }
        path = new GraphicsPath();
        // shaftOffset is how far each head wing reaches past the shaft, which keeps the shaft
        // centred under the head. With minSide 100 and the defaults, 25 − 12.5 = 12.5.
        shaftOffset = headHalfWidth - shaftWidth / 2f;
        // For directions 1 and 2, bendEnd is the x where the straight outer edge meets the far
        // corner arc. That arc's centre sits there, so its right side lands at left + width −
        // shaftOffset, the shaft's outer edge.
        bendEnd = left + (width - bendRadius - shaftOffset);
        // The inner corner follows the outer one at the band thickness: with the defaults and
        // minSide 100, 42.665 − 25 = 17.665. A zero or negative result selects the
        // square-inner-corner layouts.
        innerRadius = bendRadius - shaftWidth;
        // A zero arrowHeight also forces square inner corners.
        if (arrowHeight == 0f)
        {
            innerRadius = 0f;
        }
        // arme chooses the orientation. 1 puts the bend along the top with the arrow on the right
        // pointing down. 2 flips that vertically. 3 and 4 are the left-right mirrors of 2 and 1,
        // with the arrow on the left. Any other value adds no segments.
        direction = ShapeData.arme;
        switch (direction)
        {
            case 1:
                if (bendRadius > 0f)
                {
                    if (innerRadius > 0f)
                    {
                        // Rounded outer and inner corners. On screen, GDI+ angles run clockwise
                        // from the +x axis, so 180 to 270 is the top-left quarter; the trace
                        // starts on the left outer edge, level with the bottom of the bend.
                        path.AddArc(left, top, bendRadius * 2f, bendRadius * 2f, 180f, 90f);
                        path.AddLine(left + bendRadius, top, bendEnd, top);
                        path.AddArc(bendEnd - bendRadius, top, 2f * bendRadius, 2f * bendRadius, 270f, 90f);
                        // Runs down the shaft's outer edge to the base of the head, at top +
                        // arrowHeight − headLength.
                        path.AddLine(left + (width - shaftOffset), top + bendRadius, left + (width - shaftOffset), top + (arrowHeight - headLength));
                        path.AddLine(left + (width - shaftOffset), top + (arrowHeight - headLength), left + width, top + (arrowHeight - headLength));
                        // The head's wings span from left + width to left + width − 2 ×
                        // headHalfWidth, with the tip midway between them at top + arrowHeight.
                        path.AddLine(left + width, top + (arrowHeight - headLength), left + (width - headHalfWidth), top + arrowHeight);
                        path.AddLine(left + (width - headHalfWidth), top + arrowHeight, left + width - 2f * headHalfWidth, top + (arrowHeight - headLength));
                        // Steps back in to the shaft's inner edge. left + width − 2 ×
                        // headHalfWidth + shaftOffset equals left + width − shaftOffset −
                        // shaftWidth, which is also bendEnd + innerRadius, so the inner arc starts
                        // exactly where the next line ends.
                        path.AddLine(left + width - 2f * headHalfWidth, top + (arrowHeight - headLength), left + (width - 2f * headHalfWidth) + shaftOffset, top + (arrowHeight - headLength));
                        path.AddLine(left + (width - 2f * headHalfWidth) + shaftOffset, top + (arrowHeight - headLength), left + (width - 2f * headHalfWidth) + shaftOffset, top + (shaftWidth + innerRadius));
                        // Negative sweeps run counter-clockwise, retracing the corners from right
                        // to left along the inner edge. Both inner arcs are centred at top +
                        // bendRadius, on the same centres as the outer arcs, so the band keeps an
                        // even thickness around each bend.
                        path.AddArc(bendEnd - innerRadius, top + shaftWidth, 2f * innerRadius, 2f * innerRadius, 0f, -90f);
                        path.AddArc(left + shaftWidth, top + shaftWidth, 2f * innerRadius, 2f * innerRadius, 270f, -90f);
                        // Runs down the inner edge of the left leg, across its foot and up its
                        // outer edge; the closing call then joins this back to the first arc's
                        // start.
                        path.AddLine(left + shaftWidth, top + bendRadius, left + shaftWidth, top + height);
                        path.AddLine(left + shaftWidth, top + height, left, top + height);
                        path.AddLine(left, top + height, left, top + bendRadius);
                    }
                    else
                    {
                        // The outer corners stay rounded while the inner edge turns square at top
                        // + shaftWidth.
                        path.AddArc(left, top, bendRadius * 2f, bendRadius * 2f, 180f, 90f);
                        path.AddLine(left + bendRadius, top, bendEnd, top);
                        path.AddArc(bendEnd - bendRadius, top, 2f * bendRadius, 2f * bendRadius, 270f, 90f);
                        path.AddLine(left + (width - shaftOffset), top + bendRadius, left + (width - shaftOffset), top + (arrowHeight - headLength));
                        path.AddLine(left + (width - shaftOffset), top + (arrowHeight - headLength), left + width, top + (arrowHeight - headLength));
                        path.AddLine(left + width, top + (arrowHeight - headLength), left + (width - headHalfWidth), top + arrowHeight);
                        path.AddLine(left + (width - headHalfWidth), top + arrowHeight, left + width - 2f * headHalfWidth, top + (arrowHeight - headLength));
                        path.AddLine(left + width - 2f * headHalfWidth, top + (arrowHeight - headLength), left + (width - 2f * headHalfWidth) + shaftOffset, top + (arrowHeight - headLength));
                        path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + (arrowHeight - headLength), left + width - 2f * headHalfWidth + shaftOffset, top + shaftWidth);
                        path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + shaftWidth, left + shaftWidth, top + shaftWidth);
                        path.AddLine(left + shaftWidth, top + shaftWidth, left + shaftWidth, top + height);
                        path.AddLine(left + shaftWidth, top + height, left, top + height);
                        path.AddLine(left, top + height, left, top + bendRadius);
                    }
                }
                else if (bendRadius == 0f)
                {
                    // Square corners throughout. The tip x, left + width − (shaftWidth / 2 +
                    // shaftOffset), reduces to left + width − headHalfWidth, the same point the
                    // rounded layouts use.
                    path.AddLine(left, top, left + width - shaftOffset, top);
                    path.AddLine(left + width - shaftOffset, top, left + width - shaftOffset, top + arrowHeight - headLength);
                    path.AddLine(left + width - shaftOffset, top + arrowHeight - headLength, left + width, top + arrowHeight - headLength);
                    path.AddLine(left + width, top + arrowHeight - headLength, left + width - (shaftWidth / 2f + shaftOffset), top + arrowHeight);
                    path.AddLine(left + width - (shaftWidth / 2f + shaftOffset), top + arrowHeight, left + width - 2f * headHalfWidth, top + arrowHeight - headLength);
                    path.AddLine(left + width - 2f * headHalfWidth, top + arrowHeight - headLength, left + width - 2f * headHalfWidth + shaftOffset, top + arrowHeight - headLength);
                    path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + arrowHeight - headLength, left + width - 2f * headHalfWidth + shaftOffset, top + shaftWidth);
                    path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + shaftWidth, left + shaftWidth, top + shaftWidth);
                    path.AddLine(left + shaftWidth, top + shaftWidth, left + shaftWidth, top + height);
                    path.AddLine(left + shaftWidth, top + height, left, top + height);
                    path.AddLine(left, top + height, left, top);
                }
                break;
            case 2:
                if (bendRadius > 0f)
                {
                    if (innerRadius > 0f)
                    {
                        // Direction 1 flipped about the horizontal: each y becomes top + height
                        // minus the same offset and each arc sweep is reversed, so the bend lies
                        // along the bottom and the arrow points up.
                        path.AddArc(left, top + height - 2f * bendRadius, bendRadius * 2f, bendRadius * 2f, 180f, -90f);
                        path.AddLine(left + bendRadius, top + height, bendEnd, top + height);
                        path.AddArc(bendEnd - bendRadius, top + height - 2f * bendRadius, 2f * bendRadius, 2f * bendRadius, 90f, -90f);
                        path.AddLine(left + (width - shaftOffset), top + height - bendRadius, left + (width - shaftOffset), top + height - (arrowHeight - headLength));
                        path.AddLine(left + (width - shaftOffset), top + height - (arrowHeight - headLength), left + width, top + height - (arrowHeight - headLength));
                        path.AddLine(left + width, top + height - (arrowHeight - headLength), left + (width - headHalfWidth), top + height - arrowHeight);
                        path.AddLine(left + (width - headHalfWidth), top + height - arrowHeight, left + width - 2f * headHalfWidth, top + height - (arrowHeight - headLength));
                        path.AddLine(left + width - 2f * headHalfWidth, top + height - (arrowHeight - headLength), left + (width - 2f * headHalfWidth) + shaftOffset, top + height - (arrowHeight - headLength));
                        path.AddLine(left + (width - 2f * headHalfWidth) + shaftOffset, top + height - (arrowHeight - headLength), left + (width - 2f * headHalfWidth) + shaftOffset, top + height - (shaftWidth + innerRadius));
                        // The inner arcs again share centres with the outer ones, now at top +
                        // height − bendRadius.
                        path.AddArc(bendEnd - innerRadius, top + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 0f, 90f);
                        path.AddArc(left + shaftWidth, top + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, 90f);
                        path.AddLine(left + shaftWidth, top + height - bendRadius, left + shaftWidth, top);
                        path.AddLine(left + shaftWidth, top, left, top);
                        path.AddLine(left, top, left, top + height - bendRadius);
                    }
                    else
                    {
                        // Flipped version of the rounded-outer, square-inner layout; the inner
                        // edge runs along top + height − shaftWidth.
                        path.AddArc(left, top + height - 2f * bendRadius, bendRadius * 2f, bendRadius * 2f, 180f, -90f);
                        path.AddLine(left + bendRadius, top + height, bendEnd, top + height);
                        path.AddArc(bendEnd - bendRadius, top + height - 2f * bendRadius, 2f * bendRadius, 2f * bendRadius, 90f, -90f);
                        path.AddLine(left + (width - shaftOffset), top + height - bendRadius, left + (width - shaftOffset), top + height - (arrowHeight - headLength));
                        path.AddLine(left + (width - shaftOffset), top + height - (arrowHeight - headLength), left + width, top + height - (arrowHeight - headLength));
                        path.AddLine(left + width, top + height - (arrowHeight - headLength), left + (width - headHalfWidth), top + height - arrowHeight);
                        path.AddLine(left + (width - headHalfWidth), top + height - arrowHeight, left + width - 2f * headHalfWidth, top + height - (arrowHeight - headLength));
                        path.AddLine(left + width - 2f * headHalfWidth, top + height - (arrowHeight - headLength), left + (width - 2f * headHalfWidth) + shaftOffset, top + height - (arrowHeight - headLength));
                        path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + height - (arrowHeight - headLength), left + width - 2f * headHalfWidth + shaftOffset, top + height - shaftWidth);
                        path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + height - shaftWidth, left + shaftWidth, top + height - shaftWidth);
                        path.AddLine(left + shaftWidth, top + height - shaftWidth, left + shaftWidth, top);
                        path.AddLine(left + shaftWidth, top, left, top);
                        path.AddLine(left, top, left, top + height - bendRadius);
                    }
                }
                else if (bendRadius == 0f)
                {
                    // Square-corner version of the flipped shape, starting at the bottom-left
                    // corner.
                    path.AddLine(left, top + height, left + width - shaftOffset, top + height);
                    path.AddLine(left + width - shaftOffset, top + height, left + width - shaftOffset, top + height - arrowHeight + headLength);
                    path.AddLine(left + width - shaftOffset, top + height - arrowHeight + headLength, left + width, top + height - arrowHeight + headLength);
                    path.AddLine(left + width, top + height - arrowHeight + headLength, left + width - (shaftWidth / 2f + shaftOffset), top + height - arrowHeight);
                    path.AddLine(left + width - (shaftWidth / 2f + shaftOffset), top + height - arrowHeight, left + width - 2f * headHalfWidth, top + height - arrowHeight + headLength);
                    path.AddLine(left + width - 2f * headHalfWidth, top + height - arrowHeight + headLength, left + width - 2f * headHalfWidth + shaftOffset, top + height - arrowHeight + headLength);
                    path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + height - arrowHeight + headLength, left + width - 2f * headHalfWidth + shaftOffset, top + height - shaftWidth);
                    path.AddLine(left + width - 2f * headHalfWidth + shaftOffset, top + height - shaftWidth, left + shaftWidth, top + height - shaftWidth);
                    path.AddLine(left + shaftWidth, top + height - shaftWidth, left + shaftWidth, top);
                    path.AddLine(left + shaftWidth, top, left, top);
                    path.AddLine(left, top, left, top + height);
                }
                break;
            case 3:
                if (bendRadius > 0f)
                {
                    if (innerRadius > 0f)
                    {
                        // Direction 2 mirrored left-right: the bend is along the bottom, the long
                        // leg is on the right, and the arrow is on the left pointing up. The trace
                        // starts on the bottom-right corner arc.
                        path.AddArc(left + width - 2f * bendRadius, top + height - 2f * bendRadius, bendRadius * 2f, bendRadius * 2f, 0f, 90f);
                        path.AddLine(left + width - bendRadius, top + height, left + shaftOffset + bendRadius, top + height);
                        path.AddArc(left + shaftOffset, top + height - 2f * bendRadius, 2f * bendRadius, 2f * bendRadius, 90f, 90f);
                        // left + width − (width − shaftOffset) is simply left + shaftOffset, the
                        // mirror of the shaft's outer edge in direction 1.
                        path.AddLine(left + width - (width - shaftOffset), top + height - bendRadius, left + width - (width - shaftOffset), top + height - (arrowHeight - headLength));
                        path.AddLine(left + width - (width - shaftOffset), top + height - (arrowHeight - headLength), left, top + height - (arrowHeight - headLength));
                        path.AddLine(left, top + height - (arrowHeight - headLength), left + width - (width - headHalfWidth), top + height - arrowHeight);
                        path.AddLine(left + width - (width - headHalfWidth), top + height - arrowHeight, left + width - (width - 2f * headHalfWidth), top + height - (arrowHeight - headLength));
                        path.AddLine(left + width - (width - 2f * headHalfWidth), top + height - (arrowHeight - headLength), left + width - (width - 2f * headHalfWidth + shaftOffset), top + height - (arrowHeight - headLength));
                        path.AddLine(left + width - (width - 2f * headHalfWidth + shaftOffset), top + height - (arrowHeight - headLength), left + width - (width - 2f * headHalfWidth + shaftOffset), top + height - (shaftWidth + innerRadius));
                        // innerRadius > 0 here implies arrowHeight is nonzero, so innerRadius
                        // equals bendRadius − shaftWidth, and the 2 × (bendRadius − shaftWidth) in
                        // the next arc's x is the same 2 × innerRadius. Both inner arcs share
                        // centres with the outer corners.
                        path.AddArc(left + shaftWidth + shaftOffset, top + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 180f, -90f);
                        path.AddArc(left + width - shaftWidth - 2f * (bendRadius - shaftWidth), top + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, -90f);
                        path.AddLine(left + width - shaftWidth, top + height - bendRadius, left + width - shaftWidth, top);
                        path.AddLine(left + width - shaftWidth, top, left + width, top);
                        path.AddLine(left + width, top, left + width, top + height - bendRadius);
                    }
                    else
                    {
                        // Rounded outer and square inner corners; the arrowhead spans from left to
                        // left + 2 × headHalfWidth, with the tip at left + headHalfWidth.
                        path.AddArc(left + width - 2f * bendRadius, top + height - 2f * bendRadius, bendRadius * 2f, bendRadius * 2f, 0f, 90f);
                        path.AddLine(left + width - bendRadius, top + height, left + shaftOffset + bendRadius, top + height);
                        path.AddArc(left + shaftOffset, top + height - 2f * bendRadius, 2f * bendRadius, 2f * bendRadius, 90f, 90f);
                        path.AddLine(left + shaftOffset, top + height - bendRadius, left + shaftOffset, top + height - (arrowHeight - headLength));
                        path.AddLine(left + shaftOffset, top + height - (arrowHeight - headLength), left, top + height - (arrowHeight - headLength));
                        path.AddLine(left, top + height - (arrowHeight - headLength), left + headHalfWidth, top + height - arrowHeight);
                        path.AddLine(left + headHalfWidth, top + height - arrowHeight, left + 2f * headHalfWidth, top + height - (arrowHeight - headLength));
                        path.AddLine(left + 2f * headHalfWidth, top + height - (arrowHeight - headLength), left + 2f * headHalfWidth - shaftOffset, top + height - (arrowHeight - headLength));
                        path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + height - (arrowHeight - headLength), left + 2f * headHalfWidth - shaftOffset, top + height - shaftWidth);
                        path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + height - shaftWidth, left + width - shaftWidth, top + height - shaftWidth);
                        path.AddLine(left + width - shaftWidth, top + height - shaftWidth, left + width - shaftWidth, top);
                        path.AddLine(left + width - shaftWidth, top, left + width, top);
                        path.AddLine(left + width, top, left + width, top + height - bendRadius);
                    }
                }
                else if (bendRadius == 0f)
                {
                    // Square-corner version, starting at the bottom-right corner; its tip x
                    // reduces to left + headHalfWidth.
                    path.AddLine(left + width, top + height, left + shaftOffset, top + height);
                    path.AddLine(left + shaftOffset, top + height, left + shaftOffset, top + height - arrowHeight + headLength);
                    path.AddLine(left + shaftOffset, top + height - arrowHeight + headLength, left, top + height - arrowHeight + headLength);
                    path.AddLine(left, top + height - arrowHeight + headLength, left + (shaftWidth / 2f + shaftOffset), top + height - arrowHeight);
                    path.AddLine(left + (shaftWidth / 2f + shaftOffset), top + height - arrowHeight, left + 2f * headHalfWidth, top + height - arrowHeight + headLength);
                    path.AddLine(left + 2f * headHalfWidth, top + height - arrowHeight + headLength, left + 2f * headHalfWidth - shaftOffset, top + height - arrowHeight + headLength);
                    path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + height - arrowHeight + headLength, left + 2f * headHalfWidth - shaftOffset, top + height - shaftWidth);
                    path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + height - shaftWidth, left + width - shaftWidth, top + height - shaftWidth);
                    path.AddLine(left + width - shaftWidth, top + height - shaftWidth, left + width - shaftWidth, top);
                    path.AddLine(left + width - shaftWidth, top, left + width, top);
                    path.AddLine(left + width, top, left + width, top + height);
                }
                break;
            case 4:
                if (bendRadius > 0f)
                {
                    if (innerRadius > 0f)
                    {
                        // Direction 1 mirrored left-right: the bend is along the top, the long leg
                        // is on the right, and the arrow is on the left pointing down. The 0 to
                        // −90 sweep starts on the right outer edge at top + bendRadius.
                        path.AddArc(left + width - 2f * bendRadius, top, bendRadius * 2f, bendRadius * 2f, 0f, -90f);
                        path.AddLine(left + width - bendRadius, top, left + shaftOffset + bendRadius, top);
                        path.AddArc(left + shaftOffset, top, 2f * bendRadius, 2f * bendRadius, 270f, -90f);
                        // Written like the direction 1 formulas; each x reduces to left plus the
                        // same offset measured from the left edge.
                        path.AddLine(left + width - (width - shaftOffset), top + bendRadius, left + width - (width - shaftOffset), top + (arrowHeight - headLength));
                        path.AddLine(left + width - (width - shaftOffset), top + (arrowHeight - headLength), left, top + (arrowHeight - headLength));
                        path.AddLine(left, top + (arrowHeight - headLength), left + width - (width - headHalfWidth), top + arrowHeight);
                        path.AddLine(left + width - (width - headHalfWidth), top + arrowHeight, left + width - (width - 2f * headHalfWidth), top + (arrowHeight - headLength));
                        path.AddLine(left + width - (width - 2f * headHalfWidth), top + (arrowHeight - headLength), left + width - (width - 2f * headHalfWidth + shaftOffset), top + (arrowHeight - headLength));
                        path.AddLine(left + width - (width - 2f * headHalfWidth + shaftOffset), top + (arrowHeight - headLength), left + width - (width - 2f * headHalfWidth + shaftOffset), top + (shaftWidth + innerRadius));
                        // The inner arcs are centred at left + shaftOffset + bendRadius and left +
                        // width − bendRadius, matching the outer corners.
                        path.AddArc(left + shaftWidth + shaftOffset, top + shaftWidth, 2f * innerRadius, 2f * innerRadius, 180f, 90f);
                        path.AddArc(left + width - shaftWidth - 2f * innerRadius, top + shaftWidth, 2f * innerRadius, 2f * innerRadius, 270f, 90f);
                        path.AddLine(left + width - shaftWidth, top + bendRadius, left + width - shaftWidth, top + height);
                        path.AddLine(left + width - shaftWidth, top + height, left + width, top + height);
                        path.AddLine(left + width, top + height, left + width, top + bendRadius);
                    }
                    else
                    {
                        // Rounded outer and square inner corners; the inner edge runs along top +
                        // shaftWidth.
                        path.AddArc(left + width - 2f * bendRadius, top, bendRadius * 2f, bendRadius * 2f, 0f, -90f);
                        path.AddLine(left + width - bendRadius, top, left + shaftOffset + bendRadius, top);
                        path.AddArc(left + shaftOffset, top, 2f * bendRadius, 2f * bendRadius, 270f, -90f);
                        path.AddLine(left + shaftOffset, top + bendRadius, left + shaftOffset, top + (arrowHeight - headLength));
                        path.AddLine(left + shaftOffset, top + (arrowHeight - headLength), left, top + (arrowHeight - headLength));
                        path.AddLine(left, top + (arrowHeight - headLength), left + headHalfWidth, top + arrowHeight);
                        path.AddLine(left + headHalfWidth, top + arrowHeight, left + 2f * headHalfWidth, top + (arrowHeight - headLength));
                        path.AddLine(left + 2f * headHalfWidth, top + (arrowHeight - headLength), left + 2f * headHalfWidth - shaftOffset, top + (arrowHeight - headLength));
                        path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + (arrowHeight - headLength), left + 2f * headHalfWidth - shaftOffset, top + shaftWidth);
                        path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + shaftWidth, left + width - shaftWidth, top + shaftWidth);
                        path.AddLine(left + width - shaftWidth, top + shaftWidth, left + width - shaftWidth, top + height);
                        path.AddLine(left + width - shaftWidth, top + height, left + width, top + height);
                        path.AddLine(left + width, top + height, left + width, top + bendRadius);
                    }
                }
                else if (bendRadius == 0f)
                {
                    // Square-corner version, starting at the top-right corner.
                    path.AddLine(left + width, top, left + shaftOffset, top);
                    path.AddLine(left + shaftOffset, top, left + shaftOffset, top + arrowHeight - headLength);
                    path.AddLine(left + shaftOffset, top + arrowHeight - headLength, left, top + arrowHeight - headLength);
                    path.AddLine(left, top + arrowHeight - headLength, left + (shaftWidth / 2f + shaftOffset), top + arrowHeight);
                    path.AddLine(left + (shaftWidth / 2f + shaftOffset), top + arrowHeight, left + 2f * headHalfWidth, top + arrowHeight - headLength);
                    path.AddLine(left + 2f * headHalfWidth, top + arrowHeight - headLength, left + 2f * headHalfWidth - shaftOffset, top + arrowHeight - headLength);
                    path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + arrowHeight - headLength, left + 2f * headHalfWidth - shaftOffset, top + shaftWidth);
                    path.AddLine(left + 2f * headHalfWidth - shaftOffset, top + shaftWidth, left + width - shaftWidth, top + shaftWidth);
                    path.AddLine(left + width - shaftWidth, top + shaftWidth, left + width - shaftWidth, top + height);
                    path.AddLine(left + width - shaftWidth, top + height, left + width, top + height);
                    path.AddLine(left + width, top + height, left + width, top);
                }
                break;
            // Unrecognised directions leave the path with no figure.
            default:
            {
                break;
            }
        }
        // Joins the last point back to where the trace began, so each layout only needs to add the
        // edges in order.
        path.CloseFigure();
        return path;
    }
}
