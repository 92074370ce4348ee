/*
 * Holds an anchor position with separate horizontal and vertical float offsets, all three set
 * together by the constructor.
 */
using System.Drawing;

internal struct PlotPoint
{
    internal PointF Anchor;

    internal float HorizontalOffset;

    internal float VerticalOffset;

    internal PlotPoint(PointF anchor, float horizontalOffset, float verticalOffset)
    {
        this.Anchor = anchor;
        this.HorizontalOffset = horizontalOffset;
        this.VerticalOffset = verticalOffset;
    }
}
