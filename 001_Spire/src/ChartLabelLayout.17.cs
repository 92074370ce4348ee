/*
 * Draws axis labels and tick marks for a chart scale. LayoutDataLabels spaces labels along the
 * edge between the first two plot corners, interpolating each value between the scale's minimum
 * and maximum, then calls DrawTickMarks. LayoutTextBlocks stacks labels in equal rows to the left
 * of the plot, draws axis lines at the cross position, then draws ticks and any multi-level
 * category columns. Both return at once when the chart settings are hidden; in LayoutTextBlocks,
 * LabelPosition.High is handed to RenderLabels instead. Formatting uses either the source-linked
 * format of the data or the axis text style's own format.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout
{
    internal static void LayoutDataLabels(RenderContext3 context, AxisScale2 scale)
    {
        if (scale.GetChart().GetSettings().IsHidden())
            return;

        ChartModel chart = scale.GetChart();
        ChartType_Chart chartType = chart.GetChartType();
        PointF[] corners = GeometryHelper2.GetPlotCorners(chart);
        // The axis line is drawn between the first two plot corners before any label is placed.
        scale.GetRenderer().DrawLine(corners[0], corners[1]);
        TextStyle3 style = scale.GetTextStyle();
        // Only the first point of the first series supplies a source format; with no point,
        // numberFormat is null and sourceLinked is false.
        ChartSeries2 series = chart.GetSeries().GetItem(0);
        DataPoint point = series.GetPoints().GetItem(0);
        string numberFormat = point != null ? point.GetNumberFormat() : null;
        bool sourceLinked = point != null && point.IsLinkedToSource();
        bool usePointFormat = false;
        if (style.IsLinkedToSource() && point != null)
            usePointFormat = true;

        // Labels start one major tick length past the axis line, so outside ticks do not overlap
        // the text.
        float top = corners[0].Y + GetMajorTickLength(scale.GetTextStyle().GetFont().Size);
        ArrayList values = scale.Values;
        // For logarithmic scales the bounds and major unit are converted with ToLogScale before
        // use.
        double max = scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMaximum()) : scale.GetMaximum();
        double min = scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMinimum()) : scale.GetMinimum();
        double majorUnit = scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMajorUnit()) : scale.GetMajorUnit();

        for (int index = 0; index < scale.Values.Count; index++)
        {
            double rawValue = (double)scale.Values[index];
            double value = scale.IsLogarithmic() ? scale.ToLogValue(rawValue) : rawValue;

            // Index 2 and later are compared with the previous value, while index 0 and 1 are
            // compared with the next. A value is skipped when that gap differs from majorUnit. For
            // example, values 0, 10, 20 with unit 10 all pass. A single value has no neighbour and
            // is always kept.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathHelper3.Subtract(rawValue, (double)values[index - 1])) != majorUnit)
                    continue;
            }
            else if (index + 1 < values.Count
                && Math.Abs(MathHelper3.Subtract(rawValue, (double)values[index + 1])) != majorUnit)
            {
                continue;
            }

            // The value's share of the range is scaled to plot width. For min 0, max 100, value 25
            // and width 400, the offset is 100, added to the left corner or subtracted from the
            // right corner when reversed.
            float x = (float)((rawValue - min) / (max - min) * chart.GetPlotArea().GetWidth());
            if (scale.IsReversed())
                x = corners[1].X - x;
            else
                x = corners[0].X + x;

            // Depth axes draw no labels here but still get tick marks after the loop.
            if (scale.GetKind() == ChartKind.Depth)
                continue;

            // When max exceeds 1.1, the values are taken as percentages, so 50 becomes 0.5. The
            // cleared numberFormat stays empty for later iterations too.
            if (AxisLabelLayout.IsPercentStacked(chartType))
            {
                if (max > 1.1)
                    value /= 100d;
                numberFormat = "";
            }

            // The display unit exponent is truncated to int. With exponent 3, a value of 2 becomes
            // 2000. Log scales skip this step.
            if (!scale.IsLogarithmic())
                value = value * Math.Pow(10d, (int)scale.GetDisplayUnit().GetExponent());

            string text;
            Color color = style.GetColor();
            if (usePointFormat)
            {
                text = TextLayoutHelper.FormatValue(value, numberFormat, sourceLinked);
                color = TextLayoutHelper.ResolveColor(value, numberFormat, color);
            }
            else
            {
                text = FormatAxisValue(scale, value);
                color = TextLayoutHelper.ResolveColor(value, style.GetNumberFormat(), color);
            }

            // The label box is centred horizontally on x and hangs down from top.
            RectangleF bounds = new RectangleF(x - scale.LabelWidth / 2f, top, scale.LabelWidth, scale.LabelHeight);
            DrawText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Near);
        }

        DrawTickMarks(context, scale);
    }

    /// <summary>
    /// Major ticks are drawn first, then minor ticks, each walking from start to end. The method
    /// returns early when both marks are None, the renderer is disabled, or the two corners
    /// coincide.
    /// </summary>
    private static void DrawTickMarks(RenderContext3 context, AxisScale2 scale)
    {
        ChartModel chart = scale.GetChart();
        if (scale.GetMajorTickMark() == FillKind3.None && scale.GetMinorTickMark() == FillKind3.None)
            return;
        if (!scale.GetRenderer().IsEnabled())
            return;

        PointF[] corners = GeometryHelper2.GetPlotCorners(chart);
        if (corners[0] == corners[1])
            return;
        bool inside = false;
        bool outside = false;
        // Cross draws both directions; any mark not listed draws nothing in this pass.
        switch (scale.GetMajorTickMark())
        {
            case FillKind3.Cross:
                inside = true;
                outside = true;
                break;
            case FillKind3.Inside:
                inside = true;
                break;
            case FillKind3.Outside:
                outside = true;
                break;
        }

        PointF start;
        PointF end;
        // When reversed, the walk starts at the right corner, so step comes out negative and x
        // moves leftward.
        if (scale.IsReversed())
        {
            start = corners[1];
            end = corners[0];
        }
        else
        {
            start = corners[0];
            end = corners[1];
        }

        // step is pixels per unit of value. With a 400 px span and range 0 to 100, step is 4, so a
        // major unit of 20 places ticks 80 px apart.
        float step = (float)((end.X - start.X) / (scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMaximum()) - scale.ToLogScale(scale.GetMinimum()) : scale.GetMaximum() - scale.GetMinimum()));
        float x = start.X;
        float y = start.Y;
        float majorLength = GetMajorTickLength(scale.GetTextStyle().GetFont().Size);
        // The loop runs while x lies between start and end in either direction, or rounds to the
        // same pixel as either end. That tolerance lets float drift keep the last tick.
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            // Inside ticks extend toward smaller y; outside ticks extend toward larger y.
            if (inside)
                scale.GetRenderer().DrawLine(x, y - majorLength, x, y);
            if (outside)
                scale.GetRenderer().DrawLine(x, y, x, y + majorLength);
            x += step * (float)(scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMajorUnit()) : scale.GetMajorUnit());
        }

        inside = false;
        outside = false;
        switch (scale.GetMinorTickMark())
        {
            case FillKind3.Cross:
                inside = true;
                outside = true;
                break;
            case FillKind3.Inside:
                inside = true;
                break;
            case FillKind3.Outside:
                outside = true;
                break;
        }

        // The minor pass restarts at start, so minor ticks also fall on major positions.
        x = start.X;
        y = start.Y;
        float minorLength = GetMinorTickLength(scale.GetTextStyle().GetFont().Size);
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (inside)
                scale.GetRenderer().DrawLine(x, y - minorLength, x, y);
            if (outside)
                scale.GetRenderer().DrawLine(x, y, x, y + minorLength);
            x += step * (float)(scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMinorUnit()) : scale.GetMinorUnit());
        }
    }

    internal static void LayoutTextBlocks(RenderContext3 context, AxisScale2 scale, int count, Rectangle bounds)
    {
        if (scale.GetChart().GetSettings().IsHidden())
            return;

        if (scale.GetLabelPosition() == LabelPosition.High)
        {
            RenderLabels(context, scale);
            return;
        }

        ChartModel chart = scale.GetChart();
        PointF[] corners = GeometryHelper2.GetPlotCorners(chart);
        GeometryHelper2.UpdatePlotArea(chart);

        // The crossing distance is measured from the minimum, or from the maximum when the cross
        // axis is reversed. For min 0, max 10, crossesAt 5 and width 400, crossOffset is 200. It
        // is 0 when max equals min.
        double crossDistance;
        if (chart.GetCrossAxis().IsReversed())
            crossDistance = chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetCrossesAt();
        else
            crossDistance = chart.GetCrossAxis().GetCrossesAt() - chart.GetCrossAxis().GetMinimum();
        int crossOffset = chart.GetCrossAxis().GetMaximum() == chart.GetCrossAxis().GetMinimum() ? 0 : (int)(crossDistance / (chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetMinimum()) * chart.GetPlotArea().GetWidth());

        // A second vertical line marks the crossing only when it is off the left edge. The left
        // axis line is drawn whenever the line width is at least zero.
        if (crossOffset != 0)
            scale.GetRenderer().DrawLine(corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - chart.GetPlotArea().GetHeight());
        if (chart.GetAxisLineWidth() >= 0)
            scale.GetRenderer().DrawLine(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - chart.GetPlotArea().GetHeight());
        // Only category axes shift the label anchor by the cross offset; this changes the local
        // corners array.
        if (scale.GetKind() == ChartKind.Category)
            corners[0].X += crossOffset;

        // Except on depth axes, the gap to the axis reserves room for both tick lengths.
        float margin = scale.GetTextStyle().GetMargin();
        if (scale.GetKind() != ChartKind.Depth)
        {
            float fontSize = scale.GetTextStyle().GetFont().Size;
            margin += GetMajorTickLength(fontSize) + GetMinorTickLength(fontSize);
        }

        TextAlignment horizontalAlignment = TextAlignment.Far;
        float labelLeft = corners[0].X - scale.VerticalLabelWidth - margin;
        // Rows split the plot height evenly. With height 300 and count 3, label centres fall at
        // 50, 150 and 250.
        float rowHeight = chart.GetPlotArea().GetHeight() / count;
        TextStyle3 style = scale.GetTextStyle();
        ArrayList categories = scale.GetChart().GetSeries().GetCategories();
        bool useCategoryFormat = false;
        if (style.IsLinkedToSource() && categories.Count > 0)
            useCategoryFormat = true;

        for (int index = 0; index < count; index++)
        {
            double center = index * rowHeight;
            center += rowHeight / 2f;
            float labelTop;
            // Reversed axes count rows down from the top of the plot; otherwise rows count up from
            // the bottom corner.
            if (scale.IsReversed())
                labelTop = (float)(corners[0].Y - chart.GetPlotArea().GetHeight() + center) - scale.VerticalLabelHeight / 2f;
            else
                labelTop = (float)(corners[0].Y - center) - scale.VerticalLabelHeight / 2f;

            if (scale.GetKind() == ChartKind.Depth)
                continue;
            // Rows off the label interval, or beyond the scale's values, are skipped, but the row
            // slots still keep their positions.
            if (index % scale.GetLabelInterval() != 0)
                continue;
            if (index >= scale.Values.Count)
                continue;

            string text;
            Color color = style.GetColor();
            if (useCategoryFormat)
            {
                // Indexes past the category list fall back to an empty format and no source link.
                string format = index < categories.Count ? ((ListItem)categories[index]).GetNumberFormat() : "";
                bool linked = index < categories.Count && ((ListItem)categories[index]).IsLinkedToSource();
                text = TextLayoutHelper.FormatValue(scale.Values[index], format, linked);
                color = TextLayoutHelper.ResolveColor(scale.Values[index], format, color);
            }
            else
            {
                text = FormatAxisValue(scale, scale.Values[index]);
                color = TextLayoutHelper.ResolveColor(scale.Values[index], style.GetNumberFormat(), color);
            }

            RectangleF labelBounds = new RectangleF(labelLeft, labelTop, scale.VerticalLabelWidth, scale.VerticalLabelHeight);
            DrawText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, horizontalAlignment, TextAlignment.Center);
        }

        RenderAxisTicks(context, scale, crossOffset, count);

        ArrayList[] levels = chart.GetSeries().GetCategoryLevels();
        // Multi-level category columns need at least one level, a non-empty category list and a
        // non-depth axis.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0 || scale.GetKind() == ChartKind.Depth)
            return;

        ListItem firstItem = (ListItem)levels[0][0];
        string firstText = TextLayoutHelper.FormatValue(firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsLinkedToSource());
        TextMeasurer2.MeasureText(scale.GetChart().GetGraphics(), firstText, 0, style.GetFont(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);

        // Level columns start at the plot top when reversed, otherwise at the bottom corner.
        float levelTop;
        if (scale.IsReversed())
            levelTop = corners[0].Y - chart.GetPlotArea().GetHeight();
        else
            levelTop = corners[0].Y;

        // Columns sit further left, by one margin per level plus one. With 2 levels and margin 5,
        // that is 15 px plus LabelWidth.
        labelLeft = corners[0].X - margin * (levels.Length + 1) - scale.LabelWidth;
        LayoutColumns(context, levels, true, scale, style, (double)rowHeight, bounds, margin, corners[0].X, labelLeft, levelTop);
    }
}
