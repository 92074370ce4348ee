/*
 * Computes enlarged rectangles for a ShapeStyle so that its line ends fit inside them.
 * GetItemBounds picks one AnchorSide from the shape's apqt() values. It then grows the apqr()
 * rectangle by multiples of the line width, chosen by that kind and by how apqk() compares with
 * apql(). GetGroupBounds instead adds per-end offsets filled in by ComputeOffsets, plus a shift
 * taken from appw, to the apqr() size. Both methods keep the origin at apqn(), apqo() and change
 * only width and height.
 */
using System;
using System.Drawing;

internal partial struct DrawingHelper
{
    internal static RectangleF GetItemBounds(ShapeStyle shape)
    {
        // Starts empty, so the early return below yields a zero-sized rectangle at 0,0.
        RectangleF rectangleF = new RectangleF();
        bool flag = false;
        bool flag2 = false;
        // When both ajfx() and ajfz() are set, the second check overwrites anchorSide, so the
        // ajfz() kind picks the case while flag and flag2 still record both ends.
        AnchorSide anchorSide = AnchorSide.None;
        if (shape.apqt().ajfx() != AnchorSide.None)
        {
            anchorSide = shape.apqt().ajfx();
            flag = true;
        }
        if (shape.apqt().ajfz() != AnchorSide.None)
        {
            anchorSide = shape.apqt().ajfz();
            flag2 = true;
        }
        float lineWidth = shape.apqt().ajfw();
        // Widths above 1 return the empty rectangle, and so does NaN because the comparison is
        // negated; only widths of at most 1 reach the sizing cases.
        if (!(lineWidth <= 1f))
        {
            return rectangleF;
        }
        // Doubles the margin in the cases that read it: a line width of 1 gives 4 for one end and
        // 8 for two.
        bool bothEnds = flag && flag2;
        RectangleF bounds = shape.apqr();
        float left = shape.apqn();
        float top = shape.apqo();
        switch (anchorSide)
        {
            case AnchorSide.Triangle:
                // The thin-extent tests run before the apqk()/apql() comparison, so a shape with
                // both extents at or below the line width takes this first branch.
                if (bounds.Height <= lineWidth)
                {
                    // With line width 1, bounds of 100 by 0.5 become 101.5 by 9.
                    rectangleF = new RectangleF(left, top, bounds.Width + lineWidth / 2f + 1f, 9f * lineWidth);
                }
                else if (bounds.Width <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, 9f * lineWidth, bounds.Height);
                }
                else if (shape.apqk() > shape.apql())
                {
                    // When apqk() exceeds apql() the margin goes to the height, otherwise to the
                    // width; equal values add nothing.
                    float extra = bothEnds ? 2f * (4f * lineWidth) : 4f * lineWidth;
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height + extra);
                }
                else if (shape.apqk() < shape.apql())
                {
                    float extra = bothEnds ? 2f * (4f * lineWidth) : 4f * lineWidth;
                    rectangleF = new RectangleF(left, top, bounds.Width + extra, bounds.Height);
                }
                else
                {
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height);
                }
                break;
            case AnchorSide.Stealth:
                if (bounds.Height <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + lineWidth / 2f + 1f, 9f * lineWidth);
                }
                else if (bounds.Width <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, 9f * lineWidth, bounds.Height);
                }
                else if (shape.apqk() > shape.apql())
                {
                    // Stealth always adds the two-end margin of 8 times the line width, whatever
                    // bothEnds is.
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height + 2f * (4f * lineWidth));
                }
                else if (shape.apqk() < shape.apql())
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
                }
                else
                {
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height);
                }
                break;
            // Diamond and Oval grow both sides when neither extent is thin: by 8 times the line
            // width here and by 10 times for Oval.
            case AnchorSide.Diamond:
                if (bounds.Height <= lineWidth)
                {
                    // With line width 1 and one end, bounds of 100 by 0.5 become 105 by 12; with
                    // both ends they become 110 by 12.
                    float extra = bothEnds ? lineWidth * 5f * 2f : lineWidth * 5f;
                    rectangleF = new RectangleF(left, top, bounds.Width + extra, 12f * lineWidth);
                }
                else if (bounds.Width <= lineWidth)
                {
                    float extra = bothEnds ? 5f * lineWidth * 2f : 5f * lineWidth;
                    rectangleF = new RectangleF(left, top, 12f * lineWidth, bounds.Height + extra);
                }
                else
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + 2f * (4f * lineWidth), bounds.Height + 2f * (4f * lineWidth));
                }
                break;
            case AnchorSide.Oval:
                if (bounds.Height <= lineWidth)
                {
                    float extra = bothEnds ? lineWidth * 5f * 2f : lineWidth * 5f;
                    rectangleF = new RectangleF(left, top, bounds.Width + extra, 12f * lineWidth);
                }
                else if (bounds.Width <= lineWidth)
                {
                    float extra = bothEnds ? 5f * lineWidth * 2f : 5f * lineWidth;
                    rectangleF = new RectangleF(left, top, 12f * lineWidth, bounds.Height + extra);
                }
                else
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + 2f * (5f * lineWidth), bounds.Height + 2f * (5f * lineWidth));
                }
                break;
            case AnchorSide.Arrow:
                if (bounds.Height <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + lineWidth / 2f + 1f, 12f * lineWidth);
                }
                else if (bounds.Width <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, 12f * lineWidth, bounds.Height + lineWidth / 2f + 1f);
                }
                else if (shape.apqk() > shape.apql())
                {
                    // Adds a fixed 10 to the width and 2 plus 8 times the line width to the
                    // height, independent of bothEnds.
                    rectangleF = new RectangleF(left, top, bounds.Width + 10f, bounds.Height + 2f + 2f * (4f * lineWidth));
                }
                else if (shape.apqk() < shape.apql())
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
                }
                else
                {
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height);
                }
                break;
            default:
                // Covers AnchorSide.None and any other kind; its thin cases use 2 times the line
                // width instead of 9 or 12.
                if (bounds.Height <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, bounds.Width + lineWidth / 2f + 1f, 2f * lineWidth);
                }
                else if (bounds.Width <= lineWidth)
                {
                    rectangleF = new RectangleF(left, top, 2f * lineWidth, bounds.Height);
                }
                else if (shape.apqk() > shape.apql())
                {
                    float extra = bothEnds ? 2f * (4f * lineWidth) : 4f * lineWidth;
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height + extra);
                }
                else if (shape.apqk() < shape.apql())
                {
                    float extra = bothEnds ? 2f * (4f * lineWidth) : 4f * lineWidth;
                    rectangleF = new RectangleF(left, top, bounds.Width + extra, bounds.Height);
                }
                else
                {
                    rectangleF = new RectangleF(left, top, bounds.Width, bounds.Height);
                }
                break;
        }
        return rectangleF;
    }

    /// <summary>
    /// Unlike GetItemBounds, this method has no line-width cutoff and does not branch on the anchor
    /// kind itself.
    /// </summary>
    internal static RectangleF GetGroupBounds(ShapeStyle shape)
    {
        float startOffset = 0f;
        float sharedOffset = 0f;
        float endOffset = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float shift = 0f;
        if (shape.appw != null)
        {
            float size = shape.apqk() > shape.apql() ? shape.apqk() : shape.apql();
            // Taking the larger of apqk() 200 and apql() 50 gives size 200; an lsm[0] of 75000
            // then gives 200 × 25000 / 100000 = 50, while 50000 gives no shift.
            shift = size * (Convert.ToSingle(shape.appw.lsm[0]) - 50000f) / 100000f;
        }
        if (shape.apqt().ajfx() != AnchorSide.None)
        {
            // ComputeOffsets writes startOffset for the ajfx() end and endOffset for the ajfz()
            // end; both calls share sharedOffset.
            ComputeOffsets(shape.apqt().ajfx(), shape.apqt().ajfq(), shape.apqt().ajfy(), shape.apqt(), ref sharedOffset, ref startOffset);
        }
        if (shape.apqt().ajfz() != AnchorSide.None)
        {
            ComputeOffsets(shape.apqt().ajfz(), shape.apqt().ajga(), shape.apqt().ajgb(), shape.apqt(), ref sharedOffset, ref endOffset);
        }
        if (shape.apqk() > shape.apql())
        {
            float lineWidth = shape.apqt().ajfw();
            // If either end offset exceeds apql(), the larger one is counted on both sides: apql()
            // 5 with offsets 8 and 3 adds the line width plus 16 rather than plus 11.
            if (shape.apql() < startOffset || shape.apql() < endOffset)
            {
                float largest = startOffset > endOffset ? startOffset : endOffset;
                extraHeight = extraHeight + (lineWidth + 2f * largest);
            }
            else
            {
                extraHeight += lineWidth + startOffset + endOffset;
            }
            // A shift past half of apqk() widens the rectangle by the overhang. With apqk() 80, a
            // shift of 50 and line width 2, that adds 50 − 40 + 1 = 11.
            if (shift > shape.apqk() / 2f || shift < -shape.apqk() / 2f)
            {
                extraWidth += Math.Abs(shift) - shape.apqk() / 2f + lineWidth / 2f;
            }
        }
        else
        {
            // When apqk() is not larger, which includes equal values, the roles swap: end offsets
            // widen the rectangle and shift overhang past half of apql() adds height.
            float lineWidth = shape.apqt().ajfw();
            extraWidth += lineWidth + startOffset + endOffset;
            if (shift > shape.apql() / 2f || shift < -shape.apql() / 2f)
            {
                extraHeight += Math.Abs(shift) - shape.apql() / 2f + lineWidth / 2f;
            }
        }
        return new RectangleF(shape.apqn(), shape.apqo(), shape.apqr().Width + extraWidth, shape.apqr().Height + extraHeight);
    }
}
