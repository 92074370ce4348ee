/*
 * Places and draws the data label of one chart point around an anchor. It measures the label,
 * offsets it from the anchor according to the label position, and stores the rounded rectangle in
 * the label's layout. It then draws into the layout's Bounds, read after Update, rather than the
 * raw rectangle.
 */
using System.Drawing;

internal partial struct ChartLayoutEngine
{
    internal static void LayoutCallout(RenderContext3 context, ValueAxis axis, int seriesIndex, int pointIndex, System.Drawing.PointF anchor, int flags)
    {
        ChartBuilder slide = axis.GetChart().GetSeriesCollection();
        ChartSeries2 series = slide.GetItem(seriesIndex);
        DataPoint2 point = series.GetPoints().GetItem(pointIndex);
        BoundsHolder textFrame = point.GetLabel();
        System.Drawing.SizeF size = TableCellPainter.MeasureCell(context, axis, slide, seriesIndex, pointIndex, flags);
        float x = 0;
        float y = 0;
        // Distance kept between the anchor and the label's near edge; it starts at 4.
        float width = 4;

        if (point.GetMarker().GetSymbol() != ShapeKind3.None)
        {
            // Half the marker size, truncated: a size of 7 gives 3.5, cast to 3, so the distance
            // becomes 7.
            width += (int)(point.GetMarker().GetSize() / 2f);
        }

        switch (textFrame.GetPosition())
        {
            case LabelPosition2.Center:
                x = anchor.X - size.Width / 2;
                y = anchor.Y - size.Height / 2;
                break;
            case LabelPosition2.Top:
                x = anchor.X - size.Width / 2;
                y = anchor.Y - size.Height - width;
                y -= TableCellPainter.LabelGap;
                break;
            case LabelPosition2.Bottom:
                x = anchor.X - size.Width / 2;
                y = anchor.Y + width;
                y += TableCellPainter.LabelGap;
                break;
            case LabelPosition2.Left:
                x = anchor.X - size.Width - width;
                y = anchor.Y - size.Height / 2;
                // Left and right add the gap only when padding is used; top and bottom always add
                // it.
                if (textFrame.UsesPadding())
                {
                    x -= TableCellPainter.LabelGap;
                }
                break;
            // Any position other than the four listed, including right, places the label to the
            // right of the anchor.
            default:
                x = anchor.X + width;
                y = anchor.Y - size.Height / 2;
                if (textFrame.UsesPadding())
                {
                    x += TableCellPainter.LabelGap;
                }
                break;
        }

        textFrame.GetLayout().RawBounds = new System.Drawing.Rectangle(MathUtil.RoundPosition(x), MathUtil.RoundPosition(y), MathUtil.RoundSize(size.Width), MathUtil.RoundSize(size.Height));
        textFrame.GetLayout().Update();
        TableCellPainter.DrawCellInRectangle(context, axis, slide, seriesIndex, pointIndex, textFrame.GetLayout().Bounds);
    }
}
