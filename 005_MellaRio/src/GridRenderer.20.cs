/*
 * Draws an axis's labels and ticks. It takes the axis endpoints, shifts them by where the value
 * axis crosses, splits the axis into equal slots (one per label), and draws each shown label
 * rotated in a box beside its slot. A hidden chart-area layout stops it before anything is drawn,
 * and the pixel offset it computes is passed on to DrawAxisTicks at the end.
 */
using System;
using System.Drawing;

internal partial struct GridRenderer
{
    internal static void PaintTree(RenderContext A_0, AxisRange A_1)
    {
        if (A_1.GetChartArea().GetLayout().IsHidden())
        {
            return;
        }
        ChartArea chartArea = A_1.GetChartArea();
        chartArea.GetPlotBounds();
        PointF[] points = GeometryHelper.GetAxisPoints(chartArea);
        AxisRange valueAxis = chartArea.GetValueAxis();
        double maximum = valueAxis.GetMaximum();
        double minimum = valueAxis.GetMinimum();
        double crossesAt = valueAxis.GetCrossesAt();
        bool crossesAtDefault = false;
        if (valueAxis.GetCrossesType() == valueAxis.GetDefaultCrossesType())
        {
            crossesAtDefault = true;
        }
        // The crossing point becomes a distance from the axis start, e.g. minimum 0, maximum 100,
        // crosses at 25 gives 25 normally and 75 when reversed.
        if (!valueAxis.IsReversed())
        {
            crossesAt -= minimum;
        }
        else
        {
            crossesAt = maximum - crossesAt;
        }
        // That distance is scaled to plot pixels, e.g. 25 of a 0 to 100 range over a height of 200
        // gives 50; an empty range yields 0 so nothing divides by zero.
        int offset = (maximum == minimum) ? 0 : (int)(crossesAt / (maximum - minimum) * chartArea.GetPlotBounds().GetHeight());
        if (offset != 0)
        {
            // Subtracting the offset raises the line on screen, since Y grows downward.
            A_1.GetAxisLine().SetLine(points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset);
        }
        // With a non-negative orientation the line is set again from the unshifted points,
        // replacing the shifted line above.
        if (chartArea.GetOrientation() >= 0)
        {
            A_1.GetAxisLine().SetLine(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }
        // High labels move with the crossing, so their base points take the same offset.
        if (A_1.GetLabelPosition() == ItemKind.High)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }
        chartArea.GetLabelFormat();
        TextStyle2 textStyle = A_1.GetTextStyle();
        chartArea.GetLabelFormat().Refresh();
        float labelOffset = A_1.GetTextStyle().GetOffset();
        double angle;
        // The angle is the axis slope's magnitude, from 0 to π/2; a vertical axis gets π/2
        // directly to avoid dividing by a zero run.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2.0;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        // Each label owns an equal slice of the axis, e.g. 300 pixels over 6 labels gives 50 per
        // slot; with no labels the loop below never runs.
        float stepX = (points[1].X - points[0].X) / A_1.Labels.Count;
        float stepY = (points[1].Y - points[0].Y) / A_1.Labels.Count;
        for (int i = 0; i < A_1.Labels.Count; i++)
        {
            int index = i;
            // A reversed axis reads labels from the end but still places them in slot i.
            if (A_1.IsReversed())
            {
                index = A_1.Labels.Count - 1 - i;
            }
            string text = FormatCellValue(A_1, A_1.Labels[index]);
            if (A_1.GetLabelPosition() == ItemKind.None)
            {
                continue;
            }
            // An interval of 2 draws indexes 0, 2, 4 and so on; an interval of 0 throws
            // DivideByZeroException.
            if (index % A_1.GetLabelInterval() != 0)
            {
                continue;
            }
            RectangleF rectangleF = new RectangleF(0f, 0f, 0f, 0f);
            // Three layouts follow: a horizontal axis, a shallow one at most 45 degrees, and a
            // steep one.
            if (chartArea.GetOrientation() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    // When the axis runs leftward the slot's left edge is at i + 1, e.g. step -50
                    // puts slot 0 at the start X minus 50.
                    rectangleF.X = stepX < 0f ? points[0].X + (i + 1) * stepX : points[0].X + i * stepX;
                    rectangleF.Y = points[0].Y + labelOffset;
                    rectangleF.Width = Math.Abs(stepX);
                    rectangleF.Height = A_1.LabelHeight;
                }
                else if (angle <= Math.PI / 4.0)
                {
                    rectangleF.X = stepX < 0f ? points[0].X + (i + 1) * stepX : points[0].X + i * stepX;
                    rectangleF.Y = stepY > 0f ? points[0].Y + (i + 1) * stepY : points[0].Y + i * stepY;
                    rectangleF.Width = Math.Abs(stepX);
                    rectangleF.Height = A_1.LabelHeight;
                }
                else
                {
                    rectangleF.X = stepY > 0f ? points[0].X + i * stepX : points[0].X + (i + 1) * stepX;
                    // On a steep axis the label sits to one side or the other depending on whether
                    // X and Y move in the same direction.
                    rectangleF.X = stepX * stepY <= 0f ? rectangleF.X + labelOffset * (float)Math.Sin(angle) : rectangleF.X - labelOffset * (float)Math.Sin(angle) - A_1.LabelWidth;
                    rectangleF.Y = stepY > 0f ? points[0].Y + i * stepY : points[0].Y + (i + 1) * stepY;
                    // This centers the label vertically in its slot, scaled by the slope.
                    rectangleF.Y += (Math.Abs(stepY) - A_1.LabelHeight) * (float)Math.Sin(angle) / 2f;
                    rectangleF.Width = A_1.LabelWidth;
                    rectangleF.Height = A_1.LabelHeight;
                }
            }
            else if (!crossesAtDefault && A_1.GetLabelPosition() == ItemKind.High)
            {
                if (points[0].Y == points[1].Y)
                {
                    rectangleF.X = stepX > 0f ? points[0].X + i * stepX : points[0].X + (i + 1) * stepX;
                    rectangleF.Y = points[0].Y - A_1.LabelHeight - labelOffset;
                    rectangleF.Width = Math.Abs(stepX);
                    rectangleF.Height = A_1.LabelHeight;
                }
                else if (angle <= Math.PI / 4.0)
                {
                    rectangleF.X = stepX < 0f ? points[0].X + (i + 1) * stepX : points[0].X + i * stepX;
                    rectangleF.Y = stepY < 0f ? points[0].Y + (i + 1) * stepY : points[0].Y + i * stepY;
                    rectangleF.Y -= A_1.LabelHeight;
                    rectangleF.Width = Math.Abs(stepX);
                    rectangleF.Height = A_1.LabelHeight;
                }
                else
                {
                    rectangleF.X = stepY < 0f ? points[0].X + i * stepX : points[0].X + (i + 1) * stepX;
                    rectangleF.X = stepX * stepY >= 0f ? rectangleF.X + labelOffset * (float)Math.Sin(angle) : rectangleF.X - labelOffset * (float)Math.Sin(angle) - A_1.LabelWidth;
                    rectangleF.Y = stepY < 0f ? points[0].Y + i * stepY : points[0].Y + (i + 1) * stepY;
                    rectangleF.Y -= (Math.Abs(stepY) - A_1.LabelHeight) * (float)Math.Sin(angle) / 2f;
                    rectangleF.Y -= A_1.LabelHeight;
                    rectangleF.Width = A_1.LabelWidth;
                    rectangleF.Height = A_1.LabelHeight;
                }
            }
            else
            {
                // Any other case draws no label for this index.
                continue;
            }
            // Every branch ends with a LabelWidth by LabelHeight box; only the X and Y computed
            // above differ.
            rectangleF.Width = A_1.LabelWidth;
            rectangleF.Height = A_1.LabelHeight;
            DrawRotatedText(A_0, Rectangle.Round(rectangleF), text, textStyle.GetRotation(), textStyle.GetFont(), textStyle.GetColor(), TextAlignment.Center, TextAlignment.Center);
        }
        // Ticks are drawn after all labels, using the same crossing offset.
        DrawAxisTicks(A_0, A_1, offset, A_1.Labels.Count);
    }
}
