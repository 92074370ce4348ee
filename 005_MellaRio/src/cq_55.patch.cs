/*
 * Computes padded bounding rectangles for a styled segment from the edge kinds, line width and
 * rectangle that ShapeStyle3 exposes through armt(), armn(), armo() and armr().
 * ComputeSegmentBounds widens or heightens the rectangle by a fixed pattern for each edge kind.
 * ComputeThumbBounds adds extents gathered by ApplyEdgeLimits for both ends, plus any overflow
 * from an adjustment value. Both methods place the result at the armn()/armo() corner and grow
 * only its size.
 */
using System;
using System.Drawing;

internal partial struct ShapeGeometry2
{
    /// <summary>
    /// Returns an empty default rectangle when the line is thicker than one unit. Otherwise it
    /// grows armr() according to a single edge kind, and when both ends carry one, the tail kind
    /// (akxn) wins.
    /// </summary>
    internal static RectangleF ComputeSegmentBounds(ShapeStyle3 style)
    {
        RectangleF bounds = default(RectangleF);
        bool hasHead = false;
        bool hasTail = false;
        EdgeKind kind = EdgeKind.None;

        if (style.armt().akxl() != EdgeKind.None)
        {
            kind = style.armt().akxl();
            hasHead = true;
        }
        // Runs after the head check, so when both ends are set, kind ends up as the tail's kind
        // while both flags stay true.
        if (style.armt().akxn() != EdgeKind.None)
        {
            kind = style.armt().akxn();
            hasTail = true;
        }

        float lineWidth = style.armt().akxk();
        // Written as a negated comparison, so a NaN width also takes the early return.
        if (!(lineWidth <= 1f))
            return bounds;

        float left = style.armn();
        float top = style.armo();
        RectangleF rect = style.armr();
        // With lineWidth 0.5 the gap is 2, so one end adds 2 and both ends add 4.
        float gap = 4f * lineWidth;
        bool bothEnds = hasHead && hasTail;

        switch (kind)
        {
            case EdgeKind.Triangle:
                // The first two branches of each case catch a rectangle whose height or width is
                // no larger than the line width, and give it a fixed thickness instead of adding
                // padding.
                if (rect.Height <= lineWidth)
                    bounds = new RectangleF(left, top, rect.Width + lineWidth / 2f + 1f, 9f * lineWidth);
                else if (rect.Width <= lineWidth)
                    bounds = new RectangleF(left, top, 9f * lineWidth, rect.Height);
                else if (style.armk() > style.arml())
                    bounds = new RectangleF(left, top, rect.Width, rect.Height + (bothEnds ? 2f * gap : gap));
                else if (style.armk() < style.arml())
                    bounds = new RectangleF(left, top, rect.Width + (bothEnds ? 2f * gap : gap), rect.Height);
                else
                    bounds = new RectangleF(left, top, rect.Width, rect.Height);
                break;

            case EdgeKind.Stealth:
                if (rect.Height <= lineWidth)
                    bounds = new RectangleF(left, top, rect.Width + lineWidth / 2f + 1f, 9f * lineWidth);
                else if (rect.Width <= lineWidth)
                    bounds = new RectangleF(left, top, 9f * lineWidth, rect.Height);
                else if (style.armk() > style.arml())
                    bounds = new RectangleF(left, top, rect.Width, rect.Height + 2f * gap);
                else if (style.armk() < style.arml())
                    bounds = new RectangleF(left, top, rect.Width + 2f * gap, rect.Height);
                else
                    bounds = new RectangleF(left, top, rect.Width, rect.Height);
                break;

            case EdgeKind.Diamond:
                if (rect.Height <= lineWidth)
                    bounds = new RectangleF(left, top, rect.Width + (bothEnds ? lineWidth * 5f * 2f : lineWidth * 5f), 12f * lineWidth);
                else if (rect.Width <= lineWidth)
                    bounds = new RectangleF(left, top, 12f * lineWidth, rect.Height + (bothEnds ? 5f * lineWidth * 2f : 5f * lineWidth));
                else
                    bounds = new RectangleF(left, top, rect.Width + 2f * gap, rect.Height + 2f * gap);
                break;

            case EdgeKind.Oval:
                if (rect.Height <= lineWidth)
                    bounds = new RectangleF(left, top, rect.Width + (bothEnds ? lineWidth * 5f * 2f : lineWidth * 5f), 12f * lineWidth);
                else if (rect.Width <= lineWidth)
                    bounds = new RectangleF(left, top, 12f * lineWidth, rect.Height + (bothEnds ? 5f * lineWidth * 2f : 5f * lineWidth));
                else
                    bounds = new RectangleF(left, top, rect.Width + 2f * (5f * lineWidth), rect.Height + 2f * (5f * lineWidth));
                break;

            case EdgeKind.Arrow:
                if (rect.Height <= lineWidth)
                    bounds = new RectangleF(left, top, rect.Width + lineWidth / 2f + 1f, 12f * lineWidth);
                else if (rect.Width <= lineWidth)
                    bounds = new RectangleF(left, top, 12f * lineWidth, rect.Height + lineWidth / 2f + 1f);
                else if (style.armk() > style.arml())
                    bounds = new RectangleF(left, top, rect.Width + 10f, rect.Height + 2f + 2f * gap);
                else if (style.armk() < style.arml())
                    bounds = new RectangleF(left, top, rect.Width + 2f * gap, rect.Height);
                else
                    bounds = new RectangleF(left, top, rect.Width, rect.Height);
                break;

            default:
                if (rect.Height <= lineWidth)
                    bounds = new RectangleF(left, top, rect.Width + lineWidth / 2f + 1f, 2f * lineWidth);
                else if (rect.Width <= lineWidth)
                    bounds = new RectangleF(left, top, 2f * lineWidth, rect.Height);
                else if (style.armk() > style.arml())
                    bounds = new RectangleF(left, top, rect.Width, rect.Height + (bothEnds ? 2f * gap : gap));
                else if (style.armk() < style.arml())
                    bounds = new RectangleF(left, top, rect.Width + (bothEnds ? 2f * gap : gap), rect.Height);
                else
                    bounds = new RectangleF(left, top, rect.Width, rect.Height);
                break;
        }

        return bounds;
    }

    internal static RectangleF ComputeThumbBounds(ShapeStyle3 style)
    {
        float headExtent = 0f;
        float edgeOffset = 0f;
        float tailExtent = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float adjustOffset = 0f;

        if (style.arlw != null)
        {
            float side = style.armk() > style.arml() ? style.armk() : style.arml();
            // Requires mls to hold at least one element convertible to float. For example, with
            // side 200 and mls[0] 75000: 200 * 25000 / 100000 = 50, and 25000 gives -50.
            adjustOffset = side * (Convert.ToSingle(style.arlw.mls[0]) - 50000f) / 100000f;
        }

        // ApplyEdgeLimits fills headExtent or tailExtent, and both calls share edgeOffset.
        if (style.armt().akxl() != EdgeKind.None)
            ApplyEdgeLimits(style.armt().akxl(), style.armt().akxd(), style.armt().akxm(), style.armt(), ref edgeOffset, ref headExtent);
        if (style.armt().akxn() != EdgeKind.None)
            ApplyEdgeLimits(style.armt().akxn(), style.armt().akxo(), style.armt().akxp(), style.armt(), ref edgeOffset, ref tailExtent);

        if (style.armk() > style.arml())
        {
            float lineWidth = style.armt().akxk();
            // If arml is smaller than either extent, twice the larger extent is used. For example,
            // head 3 and tail 5 with arml 4 give lineWidth + 10 rather than lineWidth + 8.
            if (style.arml() < headExtent || style.arml() < tailExtent)
                extraHeight = extraHeight + (lineWidth + 2f * (headExtent > tailExtent ? headExtent : tailExtent));
            else
                extraHeight += lineWidth + headExtent + tailExtent;

            // Only the part of the adjustment beyond half of armk is added, plus half a line. With
            // armk 80, adjustOffset -50 and lineWidth 1, that is 50 - 40 + 0.5 = 10.5.
            if (adjustOffset > style.armk() / 2f || adjustOffset < -style.armk() / 2f)
                extraWidth += Math.Abs(adjustOffset) - style.armk() / 2f + lineWidth / 2f;
        }
        else
        {
            float lineWidth = style.armt().akxk();
            extraWidth += lineWidth + headExtent + tailExtent;

            if (adjustOffset > style.arml() / 2f || adjustOffset < -style.arml() / 2f)
                extraHeight += Math.Abs(adjustOffset) - style.arml() / 2f + lineWidth / 2f;
        }

        float left = style.armn();
        float top = style.armo();
        RectangleF rect = style.armr();
        // Height is re-read from armr() instead of from rect; both come from the same call.
        return new RectangleF(left, top, rect.Width + extraWidth, style.armr().Height + extraHeight);
    }
}
