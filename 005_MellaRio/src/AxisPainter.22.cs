/*
 * Draws one axis line and its labels, returning at once when the axis metrics report a hidden
 * state. The point where the cross axis crosses is turned into a pixel shift; the line is drawn
 * shifted by it, and again at its end points when the metrics position is non-negative. The
 * segment between the two end points is cut into one equal step per label. Each label gets a
 * rectangle built for a horizontal, shallow (up to 45 degrees) or steep line. A non-negative
 * position puts labels on one side of the line; cross layout on a cross axis with distinct start
 * and end puts them on the other, and any other case draws none.
 */
using System;
using System.Drawing;

internal partial struct AxisPainter
{
    internal static void PlaceLabels(RenderContext3 context, AxisRange axis)
    {
        if (axis.GetMetrics().GetState().IsHidden())
        {
            return;
        }
        TextMetrics metrics = axis.GetMetrics();
        metrics.GetPlotArea();
        PointF[] points = CurveGeometry.GetEndPoints(metrics);
        AxisRange crossAxis = metrics.GetCrossAxis();
        double maximum = crossAxis.GetMaximum();
        double minimum = crossAxis.GetMinimum();
        double crossValue = crossAxis.GetCrossesAt();
        bool isFlat = false;
        if (crossAxis.GetStart() == crossAxis.GetEnd())
        {
            isFlat = true;
        }
        // A reversed cross axis measures the crossing from its maximum, e.g. range 0..100 crossing
        // 25 gives 75 instead of 25.
        if (crossAxis.IsReversed())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        // Offset in pixels of the crossing value along the cross axis, e.g. range 0..100, crossing
        // 25, plot length 200 gives 50; maximum equal to minimum gives zero.
        int shift = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * metrics.GetPlotArea().GetLength());
        // Subtracting the shift from Y draws the crossing line higher on screen.
        if (shift != 0)
        {
            axis.GetLineRenderer().DrawLine(points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift);
        }
        if (metrics.GetPosition() >= 0)
        {
            axis.GetLineRenderer().DrawLine(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }
        // In cross layout the end points move onto the shifted line, so every later label
        // rectangle follows it.
        if (axis.GetLayoutMode() == LayoutMode2.Cross)
        {
            points[0].Y -= shift;
            points[1].Y -= shift;
        }
        metrics.GetLayout();
        LabelStyle style = axis.GetLabelStyle();
        metrics.GetLayout().Prepare();
        float spacing = axis.GetLabelStyle().GetSpacing();

        double angle;
        // A vertical line is given an angle of pi/2, which also keeps the slope division from
        // dividing by zero.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        // One step per label, e.g. x from 0 to 300 with three labels gives stepX 100; with no
        // labels the loop never runs.
        float stepX = (points[1].X - points[0].X) / axis.Labels.Count;
        float stepY = (points[1].Y - points[0].Y) / axis.Labels.Count;

        for (int index = 0; index < axis.Labels.Count; index++)
        {
            // A reversed axis fills slot 0 with the last label, slot 1 with the one before it, and
            // so on.
            int labelIndex = index;
            if (axis.IsReversed())
            {
                labelIndex = axis.Labels.Count - 1 - index;
            }
            string text = FormatCellText(axis, axis.Labels[labelIndex]);
            // The interval test uses the label's own index, not its slot, so interval 2 keeps
            // labels 0, 2, 4.
            if (axis.GetLayoutMode() == LayoutMode2.Hidden || labelIndex % axis.GetLabelInterval() != 0)
            {
                continue;
            }

            RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
            if (metrics.GetPosition() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    // A negative step takes the slot's left edge from its far end, e.g. start 300,
                    // stepX -100, slot 0 gives X 200 and width 100.
                    bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                    bounds.Y = points[0].Y + spacing;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.LabelHeight;
                }
                else if (angle <= Math.PI / 4)
                {
                    bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                    bounds.Y = stepY > 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.LabelHeight;
                }
                else
                {
                    bounds.X = stepY > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                    // Opposite-signed or zero steps put the box right of the line by spacing times
                    // sin(angle); otherwise it goes left and also subtracts the label width.
                    bounds.X = stepX * stepY <= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - axis.LabelWidth;
                    bounds.Y = stepY > 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
                    // Centres the label in the step by half the spare height, scaled by
                    // sin(angle).
                    bounds.Y += (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
                    bounds.Width = axis.LabelWidth;
                    bounds.Height = axis.LabelHeight;
                }
            }
            else if (!isFlat && axis.GetLayoutMode() == LayoutMode2.Cross)
            {
                if (points[0].Y == points[1].Y)
                {
                    bounds.X = stepX > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                    // On this side the label sits above the line, raised by its height plus the
                    // spacing.
                    bounds.Y = points[0].Y - axis.LabelHeight - spacing;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.LabelHeight;
                }
                else if (angle <= Math.PI / 4)
                {
                    bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
                    bounds.Y = stepY < 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
                    // Raising by the full height puts the box above the line.
                    bounds.Y -= axis.LabelHeight;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.LabelHeight;
                }
                else
                {
                    bounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
                    bounds.X = stepX * stepY >= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - axis.LabelWidth;
                    bounds.Y = stepY < 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
                    bounds.Y -= (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
                    bounds.Y -= axis.LabelHeight;
                    bounds.Width = axis.LabelWidth;
                    bounds.Height = axis.LabelHeight;
                }
            }
            // Labels that no branch above placed are left undrawn.
            else
            {
                continue;
            }
            // Bounds are rounded to whole pixels and text is centred both ways.
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetAngle(), style.GetFont(), style.GetColor(), TextAlignment.Center, TextAlignment.Center);
        }
        RenderStroke(context, axis, shift, axis.Labels.Count);
    }
}
