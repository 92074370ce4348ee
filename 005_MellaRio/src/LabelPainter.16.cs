/*
 * Draws the text labels along a category or date axis of a chart. The axis line is first drawn,
 * possibly moved by the pixel distance at which the value axis crosses it. The axis is then split
 * into equal slots counted in date units. Each label's text and colour come from the canvas values
 * and optional per-point formats. A bounds rectangle is then placed per label, depending on
 * whether labels sit between or on ticks, which side of the axis they go, and how steep the axis
 * is.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
    /// <summary>
    /// Reads all layout state from the canvas and its plot area, draws through context, and
    /// finishes by handing the computed shift to DrawBranch.
    /// </summary>
    private static void DrawLabels2(RenderContext context, ChartCanvas canvas)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        plotArea.GetPlotBounds();
        PointF[] axisLine = GeometryHelper.GetAxisLine(plotArea);

        // Distance in value-axis units from the axis start to the crossing value, measured from
        // the maximum instead of the minimum when the value axis is reversed.
        double crossOffset;
        if (!plotArea.GetValueAxis().IsReversed())
            crossOffset = plotArea.GetValueAxis().CrossValue() - plotArea.GetValueAxis().Minimum();
        else
            crossOffset = plotArea.GetValueAxis().Maximum() - plotArea.GetValueAxis().CrossValue();

        // Converts that distance to pixels of plot height; for example min 0, max 100, cross 25,
        // height 200 gives 25 / 100 * 200 = 50. The cast truncates toward zero.
        int shift = (int)(crossOffset / (plotArea.GetValueAxis().Maximum() - plotArea.GetValueAxis().Minimum()) * plotArea.GetPlotBounds().GetHeight());
        // A nonzero shift draws a second axis line raised by shift pixels, where the value axis
        // crosses.
        if (shift != 0)
            canvas.GetAxisRenderer().DrawLine(axisLine[0].X, axisLine[0].Y - shift, axisLine[1].X, axisLine[1].Y - shift);
        if (plotArea.CrossPosition() >= 0)
            canvas.GetAxisRenderer().DrawLine(axisLine[0].X, axisLine[0].Y, axisLine[1].X, axisLine[1].Y);
        // Only in crossing layout do the labels follow the raised line; later bounds are all
        // measured from axisLine.
        if (canvas.Layout() == LayoutMode.Crossing)
        {
            axisLine[0].Y -= shift;
            axisLine[1].Y -= shift;
        }

        plotArea.GetSeriesGroup();
        ChartLabelStyle style = canvas.LabelStyle();
        ArrayList items = plotArea.GetSeriesGroup().GetLabelItems();
        // Label distance from the axis; outside hidden layout it also clears the tick marks and
        // the gap after them.
        float offset = canvas.LabelStyle().Offset();
        if (canvas.Layout() != LayoutMode.Hidden)
            offset += canvas.TickLength() + canvas.LabelGap();

        // Axis slope as an angle between 0 and PI/2, using only the absolute rise over run. A
        // vertical axis is set to PI/2 directly so the division by zero run is never reached.
        double angle = axisLine[1].X == axisLine[0].X
            ? Math.PI / 2
            : Math.Atan((double)Math.Abs((axisLine[0].Y - axisLine[1].Y) / (axisLine[1].X - axisLine[0].X)));
        int maximum = (int)canvas.Maximum();
        int minimum = (int)canvas.Minimum();
        DateUnit unit = canvas.Unit();

        // Either the canvas or the plot area can switch on between-categories placement.
        bool betweenCategories = canvas.BetweenCategories() ? true : plotArea.BetweenCategories();

        int count;
        // Between categories, labels fill slots bounded by ticks, so one more slot than unit steps
        // is needed; for 4 units that is 5 slots.
        if (betweenCategories)
        {
            count = CountUnits(unit, maximum, minimum, canvas.GetPlotArea().BaseDate()) + 1;
        }
        else
        {
            count = CountUnits(unit, maximum, minimum, canvas.GetPlotArea().BaseDate());
            // On-tick placement uses the unit count itself, kept at least 1 so the step division
            // below never divides by zero.
            if (count == 0)
                count = 1;
        }

        // Per-slot offsets along the axis; a negative sign means the axis runs right to left or
        // upward on screen.
        float stepX = (float)(axisLine[1].X - axisLine[0].X) / count;
        float stepY = (float)(axisLine[1].Y - axisLine[0].Y) / count;
        ArrayList values = canvas.Values;

        for (int index = 0; index < values.Count; index++)
        {
            int valueIndex = index;
            // For a reversed axis the text is read from the mirrored value while the position
            // still uses index; with 3 values, index 0 shows value 2.
            if (canvas.IsReversed())
                valueIndex = values.Count - 1 - index;

            int unitValue = Convert.ToInt32(canvas.Values[index]);
            int unitPosition = CountUnits(unit, unitValue, minimum, canvas.GetPlotArea().BaseDate());

            string text = "";
            Color color = style.Color();
            if (valueIndex < canvas.Values.Count)
            {
                text = GetLabelText(canvas, canvas.Values[valueIndex]);
                color = TextFormatter.ResolveColor(canvas.Values[valueIndex], style.Label(), color);
                if (style.UsePointFormats() && items.Count > 0)
                {
                    // When fewer label items exist than values, the format falls back to empty and
                    // source linking to false.
                    string format = valueIndex < items.Count ? ((LabelItem)items[valueIndex]).NumberFormat() : "";
                    bool linked = valueIndex < items.Count && ((LabelItem)items[valueIndex]).SourceLinked();
                    text = TextFormatter.FormatValue(plotArea.FormatContext(), canvas.Values[valueIndex], format, linked);
                    color = TextFormatter.ResolveColor(canvas.Values[valueIndex], format, color);
                }
            }

            // Hidden layout still resolves text and colour but never draws, so no bounds are
            // built.
            if (canvas.Layout() == LayoutMode.Hidden)
                continue;

            // Stays an all-zero rectangle if neither placement branch below applies.
            RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
            if (betweenCategories)
            {
                // A non-negative cross position puts labels below or beside the axis on its outer
                // side.
                if (plotArea.CrossPosition() >= 0)
                {
                    if (axisLine[0].Y == axisLine[1].Y)
                    {
                        // A slot spans index to index + 1; with a negative step its left edge is
                        // the index + 1 end.
                        bounds.X = stepX < 0f ? axisLine[0].X + (index + 1) * stepX : axisLine[0].X + index * stepX;
                        bounds.Y = axisLine[0].Y + offset;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = stepX < 0f ? axisLine[0].X + (index + 1) * stepX : axisLine[0].X + index * stepX;
                        bounds.Y = stepY > 0f ? axisLine[0].Y + (index + 1) * stepY : axisLine[0].Y + index * stepY;
                        bounds.Width = canvas.LabelWidth;
                        bounds.Height = canvas.LabelHeight;
                    }
                    else
                    {
                        // For a steep axis the label is offset sideways by the horizontal part of
                        // offset, and the sign of stepX * stepY decides whether it goes right or
                        // ends labelWidth to the left.
                        bounds.X = stepY > 0f ? axisLine[0].X + index * stepX : axisLine[0].X + (index + 1) * stepX;
                        bounds.X = stepX * stepY <= 0f ? bounds.X + offset * (float)Math.Sin(angle) : bounds.X - offset * (float)Math.Sin(angle) - canvas.LabelWidth;
                        bounds.Y = stepY > 0f ? axisLine[0].Y + index * stepY : axisLine[0].Y + (index + 1) * stepY;
                        // Centres the label vertically within its slot, scaled by the axis slope.
                        bounds.Y += (Math.Abs(stepY) - canvas.LabelHeight) * (float)Math.Sin(angle) / 2f;
                        bounds.Width = canvas.LabelWidth;
                        bounds.Height = canvas.LabelHeight;
                    }
                }
                else if (crossOffset != 0d && canvas.Layout() == LayoutMode.Crossing)
                {
                    if (axisLine[0].Y == axisLine[1].Y)
                    {
                        bounds.X = stepX > 0f ? axisLine[0].X + index * stepX : axisLine[0].X + (index + 1) * stepX;
                        // Places the label above the axis, so its own height is subtracted as well
                        // as the offset.
                        bounds.Y = axisLine[0].Y - canvas.LabelHeight - offset;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = stepX < 0f ? axisLine[0].X + (index + 1) * stepX : axisLine[0].X + index * stepX;
                        bounds.Y = stepY < 0f ? axisLine[0].Y + (index + 1) * stepY : axisLine[0].Y + index * stepY;
                        bounds.Y -= canvas.LabelHeight;
                        bounds.Width = canvas.LabelWidth;
                        bounds.Height = canvas.LabelHeight;
                    }
                    else
                    {
                        bounds.X = stepY < 0f ? axisLine[0].X + index * stepX : axisLine[0].X + (index + 1) * stepX;
                        bounds.X = stepX * stepY >= 0f ? bounds.X + offset * (float)Math.Sin(angle) : bounds.X - offset * (float)Math.Sin(angle) - canvas.LabelWidth;
                        bounds.Y = stepY < 0f ? axisLine[0].Y + index * stepY : axisLine[0].Y + (index + 1) * stepY;
                        // Mirrors the vertical centring of the other side, then lifts by label
                        // height.
                        bounds.Y -= (Math.Abs(stepY) - canvas.LabelHeight) * (float)Math.Sin(angle) / 2f;
                        bounds.Y -= canvas.LabelHeight;
                        bounds.Width = canvas.LabelWidth;
                        bounds.Height = canvas.LabelHeight;
                    }
                }
            }
            else
            {
                // On-tick placement centres each label on its tick rather than filling a slot.
                if (plotArea.CrossPosition() >= 0)
                {
                    if (axisLine[0].Y == axisLine[1].Y)
                    {
                        // Half a step back from the tick gives a slot-wide box centred on it; the
                        // sign picks the correct edge.
                        bounds.X = stepX < 0f ? axisLine[0].X + index * stepX + stepX / 2f : axisLine[0].X + index * stepX - stepX / 2f;
                        bounds.Y = axisLine[0].Y + offset;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = axisLine[0].X + index * stepX - Math.Abs(stepX) / 2f;
                        bounds.Y = axisLine[0].Y + index * stepY + offset;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.LabelHeight;
                    }
                    else
                    {
                        bounds.X = axisLine[0].X + index * stepX;
                        bounds.X = stepX * stepY <= 0f ? bounds.X + offset * (float)Math.Sin(angle) : bounds.X - offset * (float)Math.Sin(angle) - canvas.LabelWidth;
                        // Centres the label vertically on the tick point.
                        bounds.Y = axisLine[0].Y + index * stepY - canvas.LabelHeight / 2f;
                        bounds.Width = canvas.LabelWidth;
                        bounds.Height = canvas.LabelHeight;
                    }
                }
                else if (crossOffset != 0d && canvas.Layout() == LayoutMode.Crossing)
                {
                    if (axisLine[0].Y == axisLine[1].Y)
                    {
                        bounds.X = stepX > 0f ? axisLine[0].X + index * stepX - stepX / 2f : axisLine[0].X + index * stepX + stepX / 2f;
                        // Same centring as above, but the box sits above the raised axis.
                        bounds.Y = axisLine[0].Y - canvas.LabelHeight - offset;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        bounds.X = axisLine[0].X + index * stepX - Math.Abs(stepX) / 2f;
                        bounds.Y = axisLine[0].Y + index * stepY;
                        bounds.Y -= canvas.LabelHeight + offset;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = canvas.LabelHeight;
                    }
                    else
                    {
                        bounds.X = axisLine[0].X + index * stepX;
                        // The side rule is inverted relative to the non-crossing steep case,
                        // putting the label on the other side of the axis.
                        bounds.X = stepX * stepY >= 0f ? bounds.X + offset * (float)Math.Sin(angle) : bounds.X - offset * (float)Math.Sin(angle) - canvas.LabelWidth;
                        bounds.Y = axisLine[0].Y + index * stepY - canvas.LabelHeight / 2f;
                        bounds.Width = canvas.LabelWidth;
                        bounds.Height = canvas.LabelHeight;
                    }
                }
            }

            // Bounds are rounded to whole pixels, and text is centred both ways inside them at the
            // style's rotation.
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.Angle(), style.Font(), color, Alignment.Center, Alignment.Center);
        }

        // Receives the same pixel shift used for the raised axis line.
        DrawBranch(context, canvas, shift);
    }
}
