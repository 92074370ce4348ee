/*
 * Draws a chart axis with its labels and tick marks. DrawChart puts value labels along the line
 * between the chart's first two corner points and then calls DrawAxisLines for the major and minor
 * tick marks. ArrangeRadially hands right-positioned axes to RenderRow; otherwise it draws the
 * axis and cross lines, one label per slot down the plot height, then RenderCell and column layout
 * of item groups. Positions map a value's share of the axis range onto plot width or height, in
 * log space when the axis is logarithmic. Label text uses the first data point's or item's number
 * format when the style links formats, else FormatLabel.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Draws value labels along the axis, each centred on its value's position, then draws the tick
    /// marks; a hidden chart draws nothing.
    /// </summary>
    internal static void DrawChart(RenderContext2 context, AxisScale axis)
    {
        if (axis.GetChart().GetDisplayOptions().IsHidden())
            return;

        ChartModel2 chart = axis.GetChart();
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = chart.GetChartType();
        chart.GetPlotArea();
        PointF[] corners = ChartLayoutEngine.GetCornerPoints(chart);
        axis.GetLineFormat().DrawLine(corners[0], corners[1]);
        TextStyle2 style = axis.GetTextStyle();
        ChartSeries3 series = chart.GetSeriesCollection().GetSeries(0);
        DataPoint3 point = series.GetPoints().GetPoint(0);
        // The number format and source-link flag come from the first point of the first series and
        // are shared by every label.
        string numberFormat = point != null ? point.GetNumberFormat() : null;
        bool sourceLinked = point != null && point.IsSourceLinked();
        bool usePointFormat = style.IsNumberFormatLinked() && point != null;

        // Labels start below the axis line, offset in proportion to the label font size.
        float labelTop = corners[0].Y + ScaleByPointFour(axis.GetTextStyle().GetFont().Size);
        ArrayList labels = axis.Labels;

        // On a logarithmic axis the range and unit are taken in log space, so positions and unit
        // spacing below are linear in that space.
        double maximum = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMajorUnit()) : axis.GetMajorUnit();

        for (int index = 0; index < axis.Labels.Count; index++)
        {
            double rawValue = (double)axis.Labels[index];
            // rawValue stays in axis space for positioning, while value is converted back from log
            // scale for the label text.
            double value = axis.IsLogarithmic() ? axis.FromLogScale(rawValue) : rawValue;

            bool onUnit;
            // Indexes 0 and 1 compare with the next label and the rest with the previous one; a
            // label is drawn only when that gap equals the major unit, and a label with no next
            // neighbour always passes.
            if (index - 1 <= 0)
                onUnit = index + 1 >= labels.Count
                    || Math.Abs(MathHelper.Difference(rawValue, (double)labels[index + 1])) == majorUnit;
            else
                onUnit = Math.Abs(MathHelper.Difference(rawValue, (double)labels[index - 1])) == majorUnit;
            if (!onUnit)
                continue;

            // Maps the value's share of the range onto plot width; for example minimum 0, maximum
            // 100, width 400 and raw value 25 give 100, added to the left corner or subtracted
            // from the right corner when reversed.
            float offset = (float)((rawValue - minimum) / (maximum - minimum) * chart.GetPlotArea().GetWidth());
            offset = axis.IsReversed() ? corners[1].X - offset : corners[0].X + offset;

            if (axis.GetTickLabelPosition() == Orientation.None)
                continue;

            if (ChartLayoutHelper2.IsPercentStacked(chartType))
            {
                // A maximum above 1.1 means the values are whole percentages, so 50 becomes 0.5
                // before formatting.
                if (maximum > 1.1)
                    value /= 100d;
                // This replaces numberFormat for this and every later label, because the variable
                // lives outside the loop.
                numberFormat = Spire.Presentation.Collections.TextLineFormatCollection.b("", 12);
            }

            string text;
            // Applies the display unit by scaling with ten to its exponent; log-axis values are
            // left unscaled.
            value = axis.IsLogarithmic()
                ? value
                : value * Math.Pow(10d, (int)axis.GetDisplayUnit().GetExponent());
            Color color = style.GetColor();
            if (usePointFormat)
            {
                text = TextFormatter.FormatValue(value, numberFormat, sourceLinked);
                color = TextFormatter.ResolveColor(value, numberFormat, color);
            }
            else
            {
                text = FormatLabel(axis, value);
                color = TextFormatter.ResolveColor(value, style.GetNumberFormat(), color);
            }

            // The label box is LabelWidth wide and centred horizontally on the computed offset.
            RectangleF textRec = new RectangleF(offset - axis.LabelWidth / 2f, labelTop,
                axis.LabelWidth, axis.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(textRec), text, style.GetRotation(),
                style.GetFont(), color, Alignment.Center, Alignment.Top);
        }

        DrawAxisLines(context, axis);
    }

    /// <summary>
    /// Draws major then minor tick marks along the axis line, stepping from the start corner by the
    /// unit converted to pixels; it returns early when both tick marks are None, the line is
    /// invisible or the two corners coincide.
    /// </summary>
    private static void DrawAxisLines(RenderContext2 context, AxisScale axis)
    {
        ChartModel2 chart = axis.GetChart();
        chart.GetPlotArea();
        if (axis.GetMajorTickMark() == LayoutMode.None && axis.GetMinorTickMark() == LayoutMode.None)
            return;
        if (!axis.GetLineFormat().IsVisible())
            return;

        PointF[] corners = ChartLayoutEngine.GetCornerPoints(chart);
        if (corners[0] == corners[1])
            return;
        bool drawInside = false;
        bool drawOutside = false;
        // Cross draws ticks on both sides of the line, Inside only above and Outside only below;
        // any other value draws none.
        switch (axis.GetMajorTickMark())
        {
            case LayoutMode.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case LayoutMode.Inside:
                drawInside = true;
                break;
            case LayoutMode.Outside:
                drawOutside = true;
                break;
        }

        // A reversed axis swaps the start and end corners, so ticks are laid from the right end.
        PointF start = axis.IsReversed() ? corners[1] : corners[0];
        PointF end = axis.IsReversed() ? corners[0] : corners[1];

        // Pixels per axis unit; for example corners at 100 and 500 with range 0 to 100 give 4, so
        // a major unit of 20 steps 80 pixels and marks 100, 180, up to 500.
        float step = (float)((end.X - start.X) / (axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMaximum()) - axis.ToLogScale(axis.GetMinimum()) : axis.GetMaximum() - axis.GetMinimum()));
        float x = start.X;
        float y = start.Y;
        float majorLength = ScaleByPointFour(axis.GetTextStyle().GetFont().Size);
        // The loop runs while x lies between start and end in either direction, and the
        // rounded-endpoint tests keep a final tick that float drift moved just past the end.
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
        {
            if (drawInside)
                axis.GetLineFormat().DrawLine(x, y - majorLength, x, y);
            if (drawOutside)
                axis.GetLineFormat().DrawLine(x, y, x, y + majorLength);
            x += step * (float)(axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMajorUnit()) : axis.GetMajorUnit());
        }

        drawInside = false;
        drawOutside = false;
        switch (axis.GetMinorTickMark())
        {
            case LayoutMode.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case LayoutMode.Inside:
                drawInside = true;
                break;
            case LayoutMode.Outside:
                drawOutside = true;
                break;
        }

        x = start.X;
        y = start.Y;
        // Minor ticks use a shorter font-scaled length and restart from the start corner with the
        // minor unit.
        float minorLength = ScaleByPointTwoEight(axis.GetTextStyle().GetFont().Size);
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
        {
            if (drawInside)
                axis.GetLineFormat().DrawLine(x, y - minorLength, x, y);
            if (drawOutside)
                axis.GetLineFormat().DrawLine(x, y, x, y + minorLength);
            x += step * (float)(axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMinorUnit()) : axis.GetMinorUnit());
        }
    }

    /// <summary>
    /// Lays out this axis's labels in count equal slots along the plot height, then item-group
    /// columns to its left; right-positioned axes go to RenderRow instead.
    /// </summary>
    internal static void ArrangeRadially(RenderContext2 context, AxisScale axis, int count,
        Rectangle bounds)
    {
        if (axis.GetChart().GetDisplayOptions().IsHidden())
            return;

        if (axis.GetPosition() == AxisPosition.Right)
        {
            RenderRow(context, axis);
            return;
        }

        ChartModel2 chart = axis.GetChart();
        chart.GetPlotArea();
        PointF[] points = ChartLayoutEngine.GetCornerPoints(chart);
        ChartLayoutEngine.GetAnchorPoint(chart);

        // Distance from the cross axis's start to its crossing value, measured from the maximum
        // when that axis is reversed.
        double distance = chart.GetCrossAxis().IsReversed()
            ? chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetCrossesAt()
            : chart.GetCrossAxis().GetCrossesAt() - chart.GetCrossAxis().GetMinimum();
        // Turns that distance into pixels across plot width; for example range 0 to 10 crossing at
        // 5 with width 200 gives 100.
        int crossOffset = (int)(distance / (chart.GetCrossAxis().GetMaximum() - chart.GetCrossAxis().GetMinimum())
            * chart.GetPlotArea().GetWidth());

        if (crossOffset != 0)
            axis.GetLineFormat().DrawLine(points[0].X + crossOffset, points[0].Y,
                points[0].X + crossOffset, points[0].Y - chart.GetPlotArea().GetHeight());
        // A non-negative axis line mode also draws the line at the plot's left edge.
        if (chart.GetAxisLineMode() >= 0)
            axis.GetLineFormat().DrawLine(points[0].X, points[0].Y,
                points[0].X, points[0].Y - chart.GetPlotArea().GetHeight());

        // With next-to-axis labels, the labels follow the crossing line rather than the plot edge.
        if (axis.GetTickLabelPosition() == Orientation.NextToAxis)
            points[0].X += crossOffset;

        float margin = axis.GetTextStyle().GetMargin();
        if (axis.GetTickLabelPosition() != Orientation.None)
        {
            float fontSize = axis.GetTextStyle().GetFont().Size;
            // Visible labels keep clear of the tick marks by adding both font-scaled tick lengths
            // to the text margin.
            margin += ScaleByPointFour(fontSize) + ScaleByPointTwoEight(fontSize);
        }

        Alignment horizontalAlignment = Alignment.Right;
        float left = points[0].X - axis.VerticalLabelWidth - margin;
        // Each label gets an equal slot; height 300 and count 3 give slots of 100 with centres at
        // 50, 150 and 250.
        float itemInterval = chart.GetPlotArea().GetHeight() / count;
        TextStyle2 style = axis.GetTextStyle();
        ArrayList items = axis.GetChart().GetSeriesCollection().GetItems();
        bool useItemFormats = style.IsNumberFormatLinked() && items.Count > 0;

        for (int i = 0; i < count; i++)
        {
            double center = i * itemInterval;
            center += itemInterval / 2f;
            // Unreversed slots are counted upward from the bottom corner and reversed ones
            // downward from the plot top; either way the label box is centred on the slot centre.
            float top = axis.IsReversed()
                ? (float)(points[0].Y - chart.GetPlotArea().GetHeight() + center) - axis.VerticalLabelHeight / 2f
                : (float)(points[0].Y - center) - axis.VerticalLabelHeight / 2f;

            if (axis.GetTickLabelPosition() == Orientation.None)
                continue;
            // Only every GetLabelSkip-th slot is labelled, and slots past the end of Labels are
            // left empty.
            if (i % axis.GetLabelSkip() != 0)
                continue;
            if (i >= axis.Labels.Count)
                continue;

            string text;
            Color newfontColor = style.GetColor();
            if (useItemFormats)
            {
                // An item's own format is used only when an item exists at this index; otherwise
                // an empty format and no source link are used.
                string format = i < items.Count ? ((Item)items[i]).GetNumberFormat() : "";
                bool linked = i < items.Count && ((Item)items[i]).IsSourceLinked();
                text = TextFormatter.FormatValue(axis.Labels[i], format, linked);
                newfontColor = TextFormatter.ResolveColor(axis.Labels[i], format, newfontColor);
            }
            else
            {
                text = FormatLabel(axis, axis.Labels[i]);
                newfontColor = TextFormatter.ResolveColor(axis.Labels[i], style.GetNumberFormat(), newfontColor);
            }

            RectangleF textRec = new RectangleF(left, top, axis.VerticalLabelWidth, axis.VerticalLabelHeight);
            DrawRotatedText(context, Rectangle.Round(textRec), text, style.GetRotation(),
                style.GetFont(), newfontColor, horizontalAlignment, Alignment.Center);
        }

        RenderCell(context, axis, crossOffset, count);

        // Group columns need at least one group, at least one item and visible tick labels.
        ArrayList[] arrayLists = chart.GetSeriesCollection().GetItemGroups();
        if (arrayLists == null || arrayLists.Length <= 0 || items.Count <= 0
            || axis.GetTickLabelPosition() == Orientation.None)
            return;

        IList iList = arrayLists[0];
        Item firstItem = (Item)iList[0];
        string sample = TextFormatter.FormatValue(firstItem.GetValue(), firstItem.GetNumberFormat(),
            firstItem.IsSourceLinked());
        TextMeasurer2.MeasureString(axis.GetChart().GetRenderTarget(), sample, 0, style.GetFont(),
            new SizeF(bounds.Width, bounds.Height), Alignment.Center, Alignment.Center);

        float groupTop = axis.IsReversed() ? points[0].Y - chart.GetPlotArea().GetHeight() : points[0].Y;
        // Group columns start further left than the labels, one margin for each group plus one,
        // and LayoutColumns places them from there.
        left = points[0].X - margin * (arrayLists.Length + 1) - axis.LabelWidth;
        LayoutColumns(context, arrayLists, true, axis, style, itemInterval, bounds, margin,
            points[0].X, left, groupTop);
    }
}
