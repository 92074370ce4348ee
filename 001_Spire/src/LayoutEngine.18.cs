/*
 * Draws chart axes: a horizontal value axis with numeric labels and tick marks, and a vertical
 * category axis with row labels, crossing lines and grouped label columns. Both entry points
 * return without drawing when the chart settings report hidden, and both get the axis endpoints
 * from PathBuilder2.GetAxisPoints. RenderTextBlock maps each tick value linearly across the
 * plot-area width, draws its label and then calls DrawTickMarks. RenderParagraphs passes date axes
 * to RenderTree. For other axes it splits the plot height into levelCount rows, labels them, calls
 * RenderLevel and finally DrawColumns for grouped labels. Logarithmic axes work in log10 space, so
 * minimum, maximum and units are converted before positions are computed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Draws the axis line between the two axis points, then a label for each tick value whose
    /// spacing to its neighbour equals the major unit, and finally the tick marks.
    /// </summary>
    internal static void RenderTextBlock(RenderContext context, AxisRange axis)
    {
        if (axis.GetChartData().GetSettings().IsHidden())
        {
            return;
        }

        ChartModel2 chartData = axis.GetChartData();
        SymbolSet symbols = chartData.GetSymbols();
        chartData.GetPlotArea();
        PointF[] axisPoints = PathBuilder2.GetAxisPoints(chartData);
        StrokeDrawing.DrawLine(context, axisPoints[0], axisPoints[1], axis.GetLineFormat());
        TextFormat textFormat = axis.GetTextFormat();
        ChartSeries2 series = chartData.GetSeriesCollection().GetSeries(0);
        DataPoint firstPoint = series.Values2().GetAt(0);
        // The number format and source link come from the first value of series 0; they apply only
        // when the text format is source-linked and that point exists.
        string sourceFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
        bool sourceLinked = firstPoint != null && firstPoint.IsLinkedToSource();
        bool useSourceFormat = textFormat.IsSourceLinked() && firstPoint != null;

        // Labels start below the axis line, offset by a gap derived from the text size through
        // ScaleTo40Percent.
        float labelTop = axisPoints[0].Y + ScaleTo40Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        ArrayList tickValues = axis.TickValues;

        // Tick values on a logarithmic axis are in log space (the label is recovered through
        // PowerOfTen), so the range and unit are converted the same way to keep the mapping
        // linear.
        double maximum = axis.IsLogarithmic()
            ? GeometryHelper.ComputeLog10(axis.GetMaximum())
            : axis.GetMaximum();
        double minimum = axis.IsLogarithmic()
            ? GeometryHelper.ComputeLog10(axis.GetMinimum())
            : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic()
            ? GeometryHelper.ComputeLog10(axis.GetMajorUnit())
            : axis.GetMajorUnit();

        for (int index = 0; index < tickValues.Count; index++)
        {
            double tickValue = (double)tickValues[index];
            double labelValue = axis.IsLogarithmic() ? GeometryHelper.PowerOfTen(tickValue) : tickValue;

            // From index 2 on, a tick is compared with its predecessor; indices 0 and 1 are
            // compared with their successor instead. A tick whose absolute rounded gap is not
            // exactly majorUnit gets no label, so irregular end values are skipped.
            if (index - 1 > 0)
            {
                if (Math.Abs(GeometryHelper.RoundedDifference(tickValue, (double)tickValues[index - 1])) != majorUnit)
                {
                    continue;
                }
            }
            else if (index + 1 < tickValues.Count
                && Math.Abs(GeometryHelper.RoundedDifference(tickValue, (double)tickValues[index + 1])) != majorUnit)
            {
                continue;
            }

            // Example: min 0, max 50, plot width 400 and tick 20 give (20 - 0) / 50 * 400 = 160,
            // so x is axisPoints[0].X + 160, or axisPoints[1].X - 160 when reversed.
            float position = (float)((tickValue - minimum) / (maximum - minimum) * chartData.GetPlotArea().GetWidth());
            if (axis.IsReversed())
            {
                position = axisPoints[1].X - position;
            }
            else
            {
                position = axisPoints[0].X + position;
            }

            // No label position still lets the loop run, but nothing is drawn; tick marks are
            // drawn afterwards regardless.
            if (axis.GetLabelPosition() == QuadKind.None)
            {
                continue;
            }

            // Percentage values are divided by 100. The source format is set to empty, and it
            // stays empty for every later tick.
            if (ListHelper.IsPercentage(symbols))
            {
                labelValue /= 100d;
                sourceFormat = "";
            }

            if (!axis.IsLogarithmic())
            {
                // The exponent is truncated to int before scaling; for example, exponent 3 turns
                // 2.5 into 2500.
                labelValue = labelValue * Math.Pow(10d, (double)(int)axis.GetDisplayUnit().GetExponent());
            }

            Color labelColor = textFormat.ForeColor();
            string labelText;
            // Both paths pass the text fore colour to ParseColorOrDefault as the fallback, so the
            // colour can vary per value only through the format string.
            if (useSourceFormat)
            {
                labelText = TextLayoutHelper.FormatValue((object)labelValue, sourceFormat, sourceLinked);
                labelColor = TextLayoutHelper.ParseColorOrDefault((object)labelValue, sourceFormat, labelColor);
            }
            else
            {
                labelText = FormatCellValue(axis, (object)labelValue);
                labelColor = TextLayoutHelper.ParseColorOrDefault((object)labelValue, textFormat.Caption(), labelColor);
            }

            // The label box is centred horizontally on the tick position and is LabelWidth wide.
            RectangleF labelBounds = new RectangleF(position - axis.LabelWidth / 2f, labelTop, axis.LabelWidth, axis.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), labelColor, TextAlignment.Center, TextAlignment.Top);
        }

        DrawTickMarks(context, axis);
    }

    /// <summary>
    /// Draws major then minor tick marks along the axis line. Nothing is drawn when both kinds are
    /// None, the line is not visible, or the two axis points coincide.
    /// </summary>
    private static void DrawTickMarks(RenderContext context, AxisRange axis)
    {
        ChartModel2 chartData = axis.GetChartData();
        chartData.GetPlotArea();

        if (axis.GetMajorTickMark() == Alignment6.None && axis.GetMinorTickMark() == Alignment6.None)
        {
            return;
        }

        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }

        // Major ticks use a longer length than minor ticks, both scaled from the same text size.
        float majorLength = ScaleTo40Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        float minorLength = ScaleTo28Percent(axis.GetTextFormat().GetDefaultSpacing().Size);
        PointF[] axisPoints = PathBuilder2.GetAxisPoints(chartData);
        if (axisPoints[0] == axisPoints[1])
        {
            return;
        }

        bool drawInside = false;
        bool drawOutside = false;
        // Cross draws on both sides, Inside above the baseline (y minus length) and Outside below
        // it; any other value leaves both flags false, so the loop walks but draws nothing.
        switch (axis.GetMajorTickMark())
        {
            case Alignment6.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case Alignment6.Inside:
                drawInside = true;
                break;
            case Alignment6.Outside:
                drawOutside = true;
                break;
        }

        PointF start;
        PointF end;
        // When reversed, the walk starts from the far endpoint, and step becomes negative.
        if (axis.IsReversed())
        {
            start = axisPoints[1];
            end = axisPoints[0];
        }
        else
        {
            start = axisPoints[0];
            end = axisPoints[1];
        }

        // Step is pixels per axis unit. Example: a 400 px axis from 0 to 50 gives 8 px per unit,
        // and a major unit of 10 advances 80 px, giving six ticks at offsets 0 through 400.
        float step = (float)((end.X - start.X) / (axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.GetMaximum()) - GeometryHelper.ComputeLog10(axis.GetMinimum()) : axis.GetMaximum() - axis.GetMinimum()));
        float position = start.X;
        float baseline = start.Y;

        // Accepts positions between start and end in either direction. It also accepts positions
        // that round to either endpoint, so float drift at the last tick still draws it.
        while ((start.X <= position && position <= end.X)
            || (start.X >= position && position >= end.X)
            || Math.Round((double)position) == Math.Round((double)start.X)
            || Math.Round((double)position) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                StrokeDrawing.DrawSegment(context, position, baseline - majorLength, position, baseline, axis.GetLineFormat());
            }

            if (drawOutside)
            {
                StrokeDrawing.DrawSegment(context, position, baseline, position, baseline + majorLength, axis.GetLineFormat());
            }

            position += step * (float)(axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.GetMajorUnit()) : axis.GetMajorUnit());
        }

        // The flags are cleared so the minor settings do not inherit the major ones.
        drawInside = false;
        drawOutside = false;
        switch (axis.GetMinorTickMark())
        {
            case Alignment6.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case Alignment6.Inside:
                drawInside = true;
                break;
            case Alignment6.Outside:
                drawOutside = true;
                break;
        }

        // The minor pass restarts at the start point and advances by the minor unit instead.
        position = start.X;
        baseline = start.Y;

        while ((start.X <= position && position <= end.X)
            || (start.X >= position && position >= end.X)
            || Math.Round((double)position) == Math.Round((double)start.X)
            || Math.Round((double)position) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                StrokeDrawing.DrawSegment(context, position, baseline - minorLength, position, baseline, axis.GetLineFormat());
            }

            if (drawOutside)
            {
                StrokeDrawing.DrawSegment(context, position, baseline, position, baseline + minorLength, axis.GetLineFormat());
            }

            position += step * (float)(axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.GetMinorUnit()) : axis.GetMinorUnit());
        }
    }

    /// <summary>
    /// Draws the vertical category axis. It draws the axis edge and an optional crossing line,
    /// labels up to levelCount rows, then RenderLevel, and then the group columns when groups and
    /// labels exist.
    /// </summary>
    internal static void RenderParagraphs(RenderContext context, AxisRange axis, int levelCount, Rectangle bounds)
    {
        if (axis.GetChartData().GetSettings().IsHidden())
        {
            return;
        }

        if (axis.GetAxisKind() == AxisKind.Date)
        {
            RenderTree(context, axis);
            return;
        }

        ChartModel2 chartData = axis.GetChartData();
        chartData.GetPlotArea();
        PointF[] axisPoints = PathBuilder2.GetAxisPoints(chartData);
        PathBuilder2.PrepareAxis(chartData);

        // Distance from the value axis minimum (or maximum when reversed) to the crossing value,
        // in axis units.
        double crossOffset;
        if (chartData.GetValueAxis().IsReversed())
        {
            crossOffset = chartData.GetValueAxis().GetMaximum() - chartData.GetValueAxis().GetCrossesAt();
        }
        else
        {
            crossOffset = chartData.GetValueAxis().GetCrossesAt() - chartData.GetValueAxis().GetMinimum();
        }

        // Example: min 0, max 100, crossesAt 25 and width 400 give 100 px. Equal min and max yield
        // 0, which avoids dividing by zero.
        int crossPosition = chartData.GetValueAxis().GetMaximum() == chartData.GetValueAxis().GetMinimum() ? 0 : (int)(crossOffset / (chartData.GetValueAxis().GetMaximum() - chartData.GetValueAxis().GetMinimum()) * chartData.GetPlotArea().GetWidth());
        StrokeDrawing.DrawSegment(context, axisPoints[0].X, axisPoints[0].Y, axisPoints[0].X, axisPoints[0].Y - chartData.GetPlotArea().GetHeight(), axis.GetLineFormat());
        // The second vertical line is drawn only when the crossing lies right of the axis edge.
        if (crossPosition > 0)
        {
            StrokeDrawing.DrawSegment(context, axisPoints[0].X + crossPosition, axisPoints[0].Y, axisPoints[0].X + crossPosition, axisPoints[0].Y - chartData.GetPlotArea().GetHeight(), axis.GetLineFormat());
        }

        if (axis.GetLabelPosition() == QuadKind.High)
        {
            // With High labels, the reference x moves to the crossing line, and later label and
            // column positions follow it.
            axisPoints[0].X += crossPosition;
        }

        // This value serves as the gap between the labels and the axis, and between group columns.
        float indent = axis.GetTextFormat().GetAlphaLevel();
        TextAlignment horizontalAlignment = TextAlignment.Right;
        float labelLeft = axisPoints[0].X - axis.VerticalLabelWidth - indent;
        // Each row is centred at (index + 0.5) * rowHeight, measured up from the bottom or down
        // from the top when reversed. Example: height 300 and 3 levels give centres at 50, 150 and
        // 250.
        float rowHeight = chartData.GetPlotArea().GetHeight() / levelCount;
        TextFormat textFormat = axis.GetTextFormat();
        ArrayList labels = axis.GetChartData().GetSeriesCollection().GetLabels();
        bool useSourceFormat = textFormat.IsSourceLinked() && labels.Count > 0;

        for (int index = 0; index < levelCount; index++)
        {
            double offset = index * rowHeight;
            offset += rowHeight / 2f;

            float labelTop;
            if (axis.IsReversed())
            {
                labelTop = (float)(axisPoints[0].Y - chartData.GetPlotArea().GetHeight() + offset) - axis.VerticalLabelHeight / 2f;
            }
            else
            {
                labelTop = (float)(axisPoints[0].Y - offset) - axis.VerticalLabelHeight / 2f;
            }

            // A row gets no label when labels are off, its index is not a multiple of the
            // interval, or it has no tick value.
            if (axis.GetLabelPosition() == QuadKind.None
                || index % axis.GetLabelInterval() != 0
                || index >= axis.TickValues.Count)
            {
                continue;
            }

            Color labelColor = textFormat.ForeColor();
            string labelText;
            if (useSourceFormat)
            {
                // Rows past the end of the label list use an empty format and are treated as not
                // linked to source.
                string numberFormat = index < labels.Count ? ((LabelEntry)labels[index]).GetNumberFormat() : "";
                bool linkedToSource = index < labels.Count && ((LabelEntry)labels[index]).IsLinkedToSource();
                labelText = TextLayoutHelper.FormatValue(axis.TickValues[index], numberFormat, linkedToSource);
                labelColor = TextLayoutHelper.ParseColorOrDefault(axis.TickValues[index], numberFormat, labelColor);
            }
            else
            {
                labelText = FormatCellValue(axis, axis.TickValues[index]);
                labelColor = TextLayoutHelper.ParseColorOrDefault(axis.TickValues[index], textFormat.Caption(), labelColor);
            }

            RectangleF labelBounds = new RectangleF(labelLeft, labelTop, axis.VerticalLabelWidth, axis.VerticalLabelHeight);
            DrawRotatedText(context, Rectangle.Round(labelBounds), labelText, textFormat.GetRotation(), textFormat.GetDefaultSpacing(), labelColor, horizontalAlignment, TextAlignment.Center);
        }

        // RenderLevel receives the crossing offset and runs even when no row labels were drawn.
        RenderLevel(context, axis, crossPosition, levelCount);
        ArrayList[] groups = chartData.GetSeriesCollection().GetGroups();
        if (groups == null || groups.Length <= 0 || labels.Count <= 0 || axis.GetLabelPosition() == QuadKind.None)
        {
            return;
        }

        IList firstGroup = groups[0];
        LabelEntry firstLabel = (LabelEntry)firstGroup[0];
        string sampleText = TextLayoutHelper.FormatValue(firstLabel.GetValue(), firstLabel.GetNumberFormat(), firstLabel.IsLinkedToSource());
        TextMeasurer.MeasureRotatedText(axis.GetChartData().GetRenderContext(), sampleText, 0, textFormat.GetDefaultSpacing(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);

        // The group columns start from the bottom of the plot, or from its top when reversed.
        float baseline;
        if (axis.IsReversed())
        {
            baseline = axisPoints[0].Y - chartData.GetPlotArea().GetHeight();
        }
        else
        {
            baseline = axisPoints[0].Y;
        }

        // Room is left for one indent per group plus one, and for a label width, to the left of
        // the axis.
        labelLeft = axisPoints[0].X - indent * (groups.Length + 1) - axis.LabelWidth;
        float axisLeft = axisPoints[0].X;
        DrawColumns(context, groups, true, axis, textFormat, (double)rowHeight, bounds, indent, axisLeft, labelLeft, baseline);
    }
}
