/// <summary>
/// Builds the outline of a block arrow as a single eleven-point polygon in a GraphicsPath. The
/// arrow's body is a full-height box, joined by a narrower shaft to a triangular head. The path
/// method reads the reference size from ShapeHost.atkw() and the origin from hda and hdb. It then
/// fills four geometry values from the host's adjust list, matching each entry's id through
/// IsAdjust and reading its value through AdjustAt. Each value is a fraction of width or height out
/// of 21600, with built-in defaults for any slot the list does not supply. ShapeHost.atjt then
/// picks whether the head points right (1 or 2) or left (3 or 4).
/// </summary>
internal class BracketShape : ShapeBase2
{
    internal BracketShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style) { }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF rect)
    {
        System.Drawing.Drawing2D.GraphicsPath path;
        System.Drawing.PointF[] points;

        // Origin of the polygon; every point is offset from it, while width and height come from
        // the host bounds below.
        float refX = hda;
        float refY = hdb;

        System.Drawing.RectangleF bounds = ShapeHost.atkw();
        float refWidth = bounds.Width;

        System.Drawing.RectangleF bounds1 = ShapeHost.atkw();
        float refHeight = bounds1.Height;

        // The four values start at zero, so a list whose ids match no branch of the switch below
        // leaves all four at zero rather than falling back to the defaults.
        float boxWidth = 0f;
        float headOffset = 0f;
        float headX = 0f;
        float shaftOffset = 0f;

        // The number of adjust entries selects the case; counts of zero or above four fall to the
        // defaults. Entries must appear in ascending id order, 327 before 328 and so on, because
        // each branch tests fixed positions.
        int adjustCount = ShapeHost.atkf.afrr.Count;
        switch (adjustCount)
        {
            case 1:
                {
                    // A single entry overrides just the slot its id names: 327 feeds boxWidth, 328
                    // headOffset, 329 headX and 330 shaftOffset, and the other three keep their
                    // defaults.
                    if (IsAdjust(0, 327))
                    {
                        // Worked: an entry of 10800 on bounds 200 wide gives boxWidth 200 * 0.5 =
                        // 100.
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 328))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * AdjustAt(0) / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 329))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * AdjustAt(0) / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 330))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * AdjustAt(0) / 21600f;
                    }

                    break;
                }

            case 2:
                {
                    // With two entries, each pair of distinct ids in ascending order has its own
                    // branch; a pair out of order, such as 328 then 327, matches none and leaves
                    // all four values at zero.
                    if (IsAdjust(0, 327) && IsAdjust(1, 328))
                    {
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * AdjustAt(1) / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 327) && IsAdjust(1, 329))
                    {
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * AdjustAt(1) / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 327) && IsAdjust(1, 330))
                    {
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * AdjustAt(1) / 21600f;
                    }
                    else if (IsAdjust(0, 328) && IsAdjust(1, 329))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * AdjustAt(0) / 21600f;
                        headX = refWidth * AdjustAt(1) / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 328) && IsAdjust(1, 330))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * AdjustAt(0) / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * AdjustAt(1) / 21600f;
                    }
                    else if (IsAdjust(0, 329) && IsAdjust(1, 330))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * AdjustAt(0) / 21600f;
                        shaftOffset = refHeight * AdjustAt(1) / 21600f;
                    }

                    break;
                }

            case 3:
                {
                    // Three entries cover the four ways to leave one slot at its default, again
                    // only in ascending id order.
                    if (IsAdjust(0, 327) && IsAdjust(1, 328) && IsAdjust(2, 329))
                    {
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * AdjustAt(1) / 21600f;
                        headX = refWidth * AdjustAt(2) / 21600f;
                        shaftOffset = refHeight * 7905f / 21600f;
                    }
                    else if (IsAdjust(0, 327) && IsAdjust(1, 328) && IsAdjust(2, 330))
                    {
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * AdjustAt(1) / 21600f;
                        headX = refWidth * 18106f / 21600f;
                        shaftOffset = refHeight * AdjustAt(2) / 21600f;
                    }
                    else if (IsAdjust(0, 327) && IsAdjust(1, 329) && IsAdjust(2, 330))
                    {
                        boxWidth = refWidth * (AdjustAt(0) / 21600f);
                        headOffset = refHeight * 5233f / 21600f;
                        headX = refWidth * AdjustAt(1) / 21600f;
                        shaftOffset = refHeight * AdjustAt(2) / 21600f;
                    }
                    else if (IsAdjust(0, 328) && IsAdjust(1, 329) && IsAdjust(2, 330))
                    {
                        boxWidth = refWidth * 14294f / 21600f;
                        headOffset = refHeight * AdjustAt(0) / 21600f;
                        headX = refWidth * AdjustAt(1) / 21600f;
                        shaftOffset = refHeight * AdjustAt(2) / 21600f;
                    }

                    break;
                }

            case 4:
                {
                    // Four entries are read by position with no id check, so their order alone
                    // decides which slot each feeds.
                    boxWidth = refWidth * (AdjustAt(0) / 21600f);
                    headOffset = refHeight * AdjustAt(1) / 21600f;
                    headX = refWidth * AdjustAt(2) / 21600f;
                    shaftOffset = refHeight * AdjustAt(3) / 21600f;
                    break;
                }

            default:
                {
                    // Defaults as fractions of 21600: on bounds of 200 by 100, boxWidth is about
                    // 132.4, headOffset about 24.2, headX about 167.6 and shaftOffset about 36.6.
                    boxWidth = refWidth * 14294f / 21600f;
                    headOffset = refHeight * 5233f / 21600f;
                    headX = refWidth * 18106f / 21600f;
                    shaftOffset = refHeight * 7905f / 21600f;
                    break;
                }
        }

        // shaftOffset is the gap above and below the shaft, so the shaft takes what remains; with
        // the default 36.6 on height 100 it is 26.8 thick.
        float shaftThickness = refHeight - 2f * shaftOffset;
        // headTop and shaftTop work back to headOffset and shaftOffset, and headBase to headX, so
        // each ends as a distance from the top or left edge. With the defaults on width 200,
        // headLength is about 32.4.
        float headHalfHeight = refHeight / 2f - headOffset;
        float headLength = refWidth - headX;
        float boxEdge = boxWidth;
        float headBase = refWidth - headLength;
        float headTop = refHeight / 2f - headHalfHeight;
        float shaftTop = refHeight / 2f - shaftThickness / 2f;

        path = new System.Drawing.Drawing2D.GraphicsPath();
        // Eleven points trace the outline once around: box corners, the step in to the shaft, the
        // head's base and tip, then back out symmetrically.
        points = new System.Drawing.PointF[11];

        // Any atjt value other than 1 to 4 adds no points, so the path is returned empty.
        switch (ShapeHost.atjt)
        {
            case 1:
            case 2:
                {
                    // Head points right: the box spans from refX to boxEdge at full height, the
                    // shaft runs on to headBase, and the tip at point 5 sits at the full width and
                    // mid height.
                    points[0] = new System.Drawing.PointF(refX, refY);
                    points[1] = new System.Drawing.PointF(refX + boxEdge, refY);
                    points[2] = new System.Drawing.PointF(refX + boxEdge, refY + shaftTop);
                    points[3] = new System.Drawing.PointF(refX + headBase, refY + shaftTop);
                    points[4] = new System.Drawing.PointF(refX + headBase, refY + headTop);
                    points[5] = new System.Drawing.PointF(refX + refWidth, refY + refHeight / 2f);
                    points[6] = new System.Drawing.PointF(refX + headBase, refY + refHeight - headTop);
                    points[7] = new System.Drawing.PointF(refX + headBase, refY + refHeight - shaftTop);
                    points[8] = new System.Drawing.PointF(refX + boxEdge, refY + refHeight - shaftTop);
                    points[9] = new System.Drawing.PointF(refX + boxEdge, refY + refHeight);
                    points[10] = new System.Drawing.PointF(refX, refY + refHeight);
                    path.AddPolygon(points);
                    break;
                }

            case 3:
            case 4:
                {
                    // Head points left: the same outline is mirrored, with the box against the
                    // right edge and the tip at point 7 on the left edge. headLength, the head's
                    // width, now gives the x of the head's base measured from the left.
                    points[0] = new System.Drawing.PointF(refX + refWidth - boxEdge, refY);
                    points[1] = new System.Drawing.PointF(refX + refWidth, refY);
                    points[2] = new System.Drawing.PointF(refX + refWidth, refY + refHeight);
                    points[3] = new System.Drawing.PointF(refX + refWidth - boxEdge, refY + refHeight);
                    points[4] = new System.Drawing.PointF(refX + refWidth - boxEdge, refY + refHeight - shaftTop);
                    points[5] = new System.Drawing.PointF(refX + headLength, refY + refHeight - shaftTop);
                    points[6] = new System.Drawing.PointF(refX + headLength, refY + refHeight - headTop);
                    points[7] = new System.Drawing.PointF(refX, refY + refHeight / 2f);
                    points[8] = new System.Drawing.PointF(refX + headLength, refY + headTop);
                    points[9] = new System.Drawing.PointF(refX + headLength, refY + shaftTop);
                    points[10] = new System.Drawing.PointF(refX + refWidth - boxEdge, refY + shaftTop);
                    path.AddPolygon(points);
                    break;
                }
        }

        return path;
    }

    /// <summary>
    /// True when the entry at index carries the given id, as returned by xdo(). The entry is cast
    /// to AdjustValue2, so an entry of any other type throws.
    /// </summary>
    private bool IsAdjust(int index, int name)
    {
        return ((AdjustValue2)ShapeHost.atkf.afrr[index]).xdo() == name;
    }

    /// <summary>
    /// Returns the value of the entry at index, from xdn(), converted to float. Callers pass only
    /// indices below the list count that the switch has already checked.
    /// </summary>
    private float AdjustAt(int index)
    {
        return System.Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[index]).xdn());
    }
}
