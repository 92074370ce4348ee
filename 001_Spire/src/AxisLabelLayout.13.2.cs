/*
 * Draws the category labels along one chart axis. It first adds the axis line or lines to the
 * scale's line path, moved by the pixel distance to where the value axis crosses. It then splits
 * the axis into equal steps and places one label box per value, either spanning a step or centred
 * on a tick, and draws each label rotated inside its box. It ends with StrokeSegment, which
 * receives the same offset.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    private static void DrawSegmentLabels(RenderContext2 context, AxisScale scale)
    {
        ChartModel2 chart = scale.GetChart();
        PointF[] coordinates = ChartLayoutEngine.GetCornerPoints(chart);
        // Distance in value units from the value axis's starting end to its crossing point; a
        // reversed value axis counts from its maximum.
        double crossDistance;
        if (chart.GetValueAxis().IsReversed())
        {
            crossDistance = chart.GetValueAxis().GetMaximum() - chart.GetValueAxis().GetCrossesAt();
        }
        else
        {
            crossDistance = chart.GetValueAxis().GetCrossesAt() - chart.GetValueAxis().GetMinimum();
        }
        // Converts that distance into pixels of plot height, truncated to int, and uses 0 when
        // maximum equals minimum so it never divides by zero. Example: minimum 0, maximum 100,
        // crossing at 25 and height 400 gives (int)(25/100*400) = 100.
        int offset = chart.GetValueAxis().GetMaximum() == chart.GetValueAxis().GetMinimum() ? 0 : (int)(crossDistance / (chart.GetValueAxis().GetMaximum() - chart.GetValueAxis().GetMinimum()) * chart.GetPlotArea().GetHeight());
        if (offset != 0)
        {
            // A non-zero offset adds a second copy of the axis line, moved up by offset pixels.
            scale.GetLinePath().AddLine(coordinates[0].X, coordinates[0].Y - offset, coordinates[1].X, coordinates[1].Y - offset);
        }
        if (chart.GetAxisCrossing() >= 0)
        {
            // A non-negative crossing value also keeps the line at the unmoved corner position.
            scale.GetLinePath().AddLine(coordinates[0].X, coordinates[0].Y, coordinates[1].X, coordinates[1].Y);
        }
        // Low labels are measured from the moved line, so both endpoints shift up before any step
        // or box is computed.
        if (scale.GetLabelPosition() == Orientation.Low)
        {
            coordinates[0].Y -= offset;
            coordinates[1].Y -= offset;
        }
        TextStyle2 style = scale.GetTextStyle();
        ArrayList items = chart.GetCategoryAxis().GetItems();
        // Space between the line and its labels. When labels are shown, two terms derived from the
        // font size are added to it.
        float gap = scale.GetTextStyle().GetLabelOffset();
        if (scale.GetLabelPosition() != Orientation.None)
        {
            float fontSize = scale.GetTextStyle().GetFont().Size;
            gap += ScaleByPointFour(fontSize) + ScaleByPointTwoEight(fontSize);
        }
        double angle;
        // Axis slope measured from horizontal. A vertical axis is set to pi/2 directly, because
        // the Atan form would divide by zero.
        if (coordinates[1].X == coordinates[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((coordinates[0].Y - coordinates[1].Y) / (coordinates[1].X - coordinates[0].X)));
        }
        int maximum = (int)scale.GetMaximum();
        int minimum = (int)scale.GetMinimum();
        SeriesRange range = scale.GetSeriesRange();
        // When labels sit between ticks, the axis needs one more division than the counted
        // categories. Otherwise the count is kept at least 1 so stepX and stepY stay finite.
        bool crossBetween = scale.IsCrossBetween() || chart.IsCrossBetween();
        int divisions;
        if (crossBetween)
        {
            divisions = CountDivisions(range, maximum, minimum, scale.GetChart().GetGrouping()) + 1;
        }
        else
        {
            divisions = CountDivisions(range, maximum, minimum, scale.GetChart().GetGrouping());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // Per-division step along each screen axis. Example: x from 100 to 500 with 4 divisions
        // gives stepX = 100 and stepY = 0.
        float stepX = (coordinates[1].X - coordinates[0].X) / divisions;
        float stepY = (coordinates[1].Y - coordinates[0].Y) / divisions;
        ArrayList values = scale.Values;
        for (int index = 0; index < values.Count; index++)
        {
            int valueIndex = index;
            // A reversed scale walks the values backwards, while index still drives the position,
            // so the last value lands in the first slot.
            if (scale.IsReversed())
            {
                valueIndex = values.Count - 1 - index;
            }
            string text = "";
            Color color = style.GetColor();
            if (valueIndex < scale.Values.Count)
            {
                text = FormatLabel(scale, scale.Values[valueIndex]);
                color = TextFormatter.ResolveColor(scale.Values[valueIndex], style.GetNumberFormat(), color);
                // Per-item formats replace the style's number format. An index past the item list
                // falls back to an empty format code that is not source linked.
                if (style.HasItemFormats() && items.Count > 0)
                {
                    string formatCode = valueIndex < items.Count ? ((Item)items[valueIndex]).GetFormatCode() : "";
                    bool sourceLinked = valueIndex < items.Count ? ((Item)items[valueIndex]).IsSourceLinked() : false;
                    text = TextFormatter.Format(scale.Values[valueIndex], formatCode, sourceLinked);
                    color = TextFormatter.ResolveColor(scale.Values[valueIndex], formatCode, color);
                }
            }
            // With no label position, the text is still formatted but no box is built and nothing
            // is drawn for this value.
            if (scale.GetLabelPosition() == Orientation.None)
            {
                continue;
            }
            RectangleF rectangle = new RectangleF(0f, 0f, 0f, 0f);
            // In the between mode, each box covers a whole division. In the other mode, boxes are
            // centred on tick points at index * step.
            if (crossBetween)
            {
                if (chart.GetAxisCrossing() >= 0)
                {
                    if (coordinates[0].Y == coordinates[1].Y)
                    {
                        // Horizontal axis, labels below the line. The box starts at the division's
                        // left edge whichever way X runs. Example: stepX 100 and index 1 give X =
                        // 200 and width 100.
                        rectangle.X = stepX < 0f ? coordinates[0].X + (index + 1) * stepX : coordinates[0].X + index * stepX;
                        rectangle.Y = coordinates[0].Y + gap;
                        rectangle.Width = Math.Abs(stepX);
                        rectangle.Height = scale.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        rectangle.X = stepX < 0f ? coordinates[0].X + (index + 1) * stepX : coordinates[0].X + index * stepX;
                        rectangle.Y = stepY > 0f ? coordinates[0].Y + (index + 1) * stepY : coordinates[0].Y + index * stepY;
                        rectangle.Width = scale.LabelWidth;
                        rectangle.Height = scale.LabelHeight;
                    }
                    else
                    {
                        // Steep axis. The box moves sideways from the line by gap * sin(angle).
                        // The sign of stepX * stepY decides whether it goes right of the line or
                        // left by an extra full label width.
                        rectangle.X = stepY > 0f ? coordinates[0].X + index * stepX : coordinates[0].X + (index + 1) * stepX;
                        rectangle.X = stepX * stepY <= 0f ? rectangle.X + gap * (float)Math.Sin(angle) : rectangle.X - gap * (float)Math.Sin(angle) - scale.LabelWidth;
                        rectangle.Y = stepY > 0f ? coordinates[0].Y + index * stepY : coordinates[0].Y + (index + 1) * stepY;
                        // Centres the box vertically within its division, scaled by sin(angle).
                        rectangle.Y += (Math.Abs(stepY) - scale.LabelHeight) * (float)Math.Sin(angle) / 2f;
                        rectangle.Width = scale.LabelWidth;
                        rectangle.Height = scale.LabelHeight;
                    }
                }
                else if (crossDistance != 0d && scale.GetLabelPosition() == Orientation.Low)
                {
                    if (coordinates[0].Y == coordinates[1].Y)
                    {
                        rectangle.X = stepX > 0f ? coordinates[0].X + index * stepX : coordinates[0].X + (index + 1) * stepX;
                        rectangle.Y = coordinates[0].Y - scale.LabelHeight - gap;
                        rectangle.Width = Math.Abs(stepX);
                        rectangle.Height = scale.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        rectangle.X = stepX < 0f ? coordinates[0].X + (index + 1) * stepX : coordinates[0].X + index * stepX;
                        rectangle.Y = stepY < 0f ? coordinates[0].Y + (index + 1) * stepY : coordinates[0].Y + index * stepY;
                        rectangle.Y -= scale.LabelHeight;
                        rectangle.Width = scale.LabelWidth;
                        rectangle.Height = scale.LabelHeight;
                    }
                    else
                    {
                        rectangle.X = stepY < 0f ? coordinates[0].X + index * stepX : coordinates[0].X + (index + 1) * stepX;
                        // Uses the opposite sign test from the below-line case, so the box lands
                        // on the other side of the line.
                        rectangle.X = stepX * stepY >= 0f ? rectangle.X + gap * (float)Math.Sin(angle) : rectangle.X - gap * (float)Math.Sin(angle) - scale.LabelWidth;
                        rectangle.Y = stepY < 0f ? coordinates[0].Y + index * stepY : coordinates[0].Y + (index + 1) * stepY;
                        rectangle.Y -= (Math.Abs(stepY) - scale.LabelHeight) * (float)Math.Sin(angle) / 2f;
                        rectangle.Y -= scale.LabelHeight;
                        rectangle.Width = scale.LabelWidth;
                        rectangle.Height = scale.LabelHeight;
                    }
                }
            }
            else if (chart.GetAxisCrossing() >= 0)
            {
                if (coordinates[0].Y == coordinates[1].Y)
                {
                    // Box centred on the tick: it starts half a step before the tick. Example:
                    // stepX 100 and index 1 from X 100 give X = 150 and width 100, around the tick
                    // at 200.
                    rectangle.X = stepX < 0f ? coordinates[0].X + index * stepX + stepX / 2f : coordinates[0].X + index * stepX - stepX / 2f;
                    rectangle.Y = coordinates[0].Y + gap;
                    rectangle.Width = Math.Abs(stepX);
                    rectangle.Height = scale.LabelHeight;
                }
                else if (angle <= Math.PI / 4)
                {
                    rectangle.X = coordinates[0].X + index * stepX - Math.Abs(stepX) / 2f;
                    rectangle.Y = coordinates[0].Y + index * stepY + gap;
                    rectangle.Width = Math.Abs(stepX);
                    rectangle.Height = scale.LabelHeight;
                }
                else
                {
                    rectangle.X = coordinates[0].X + index * stepX;
                    rectangle.X = stepX * stepY <= 0f ? rectangle.X + gap * (float)Math.Sin(angle) : rectangle.X - gap * (float)Math.Sin(angle) - scale.LabelWidth;
                    // On steep axes the box is centred on the tick vertically by subtracting half
                    // the label height.
                    rectangle.Y = coordinates[0].Y + index * stepY - scale.LabelHeight / 2f;
                    rectangle.Width = scale.LabelWidth;
                    rectangle.Height = scale.LabelHeight;
                }
            }
            else if (crossDistance != 0d && scale.GetLabelPosition() == Orientation.Low)
            {
                if (coordinates[0].Y == coordinates[1].Y)
                {
                    // Same centring as the below-line case, with the box raised by its height plus
                    // the gap.
                    rectangle.X = stepX > 0f ? coordinates[0].X + index * stepX - stepX / 2f : coordinates[0].X + index * stepX + stepX / 2f;
                    rectangle.Y = coordinates[0].Y - scale.LabelHeight - gap;
                    rectangle.Width = Math.Abs(stepX);
                    rectangle.Height = scale.LabelHeight;
                }
                else if (angle <= Math.PI / 4)
                {
                    rectangle.X = coordinates[0].X + index * stepX - Math.Abs(stepX) / 2f;
                    rectangle.Y = coordinates[0].Y + index * stepY;
                    rectangle.Y -= scale.LabelHeight + gap;
                    rectangle.Width = Math.Abs(stepX);
                    rectangle.Height = scale.LabelHeight;
                }
                else
                {
                    rectangle.X = coordinates[0].X + index * stepX;
                    rectangle.X = stepX * stepY >= 0f ? rectangle.X + gap * (float)Math.Sin(angle) : rectangle.X - gap * (float)Math.Sin(angle) - scale.LabelWidth;
                    rectangle.Y = coordinates[0].Y + index * stepY - scale.LabelHeight / 2f;
                    rectangle.Width = scale.LabelWidth;
                    rectangle.Height = scale.LabelHeight;
                }
            }
            // Rounds the float box to whole pixels. The text is drawn centred both ways with the
            // style's rotation. If no placement branch matched, the box stays at its initial value
            // of zero position and size.
            DrawRotatedText(context, Rectangle.Round(rectangle), text, style.GetRotation(), style.GetFont(), color, Alignment.Center, Alignment.Center);
        }
        // Receives the offset computed at the start, the same distance used above to move the axis
        // line.
        StrokeSegment(context, scale, offset);
    }
}
