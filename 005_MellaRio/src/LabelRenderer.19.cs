/*
 * Draws chart axes: the axis line, the tick labels and the tick marks. RenderSeries handles a
 * horizontal value axis. It draws the line between the endpoints from GeometryHelper, places a
 * label at each regular value in node.TickValues, then calls RenderAxisLines for the major and
 * minor tick marks. RenderLabels handles a category axis: it passes horizontal orientation to
 * RenderLabels2, and otherwise draws vertical lines, stacks one label per row, then calls
 * RenderRows and DrawChildBranches for multi-level categories. Each label is formatted either with
 * the source cell's number format or with the node's own format through FormatCellText.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer
{
    internal static void RenderSeries(RenderContext context, LayoutNode node)
    {
        // A hidden format skips everything, tick marks included, because RenderAxisLines is only
        // reached at the end of this method.
        if (node.GetSeries().GetFormat().IsHidden())
        {
            return;
        }

        ChartSeries series = node.GetSeries();
        CellKind4 kind = series.GetCellKind();
        PointF[] axisPoints = GeometryHelper.GetAxisEndpoints(series);
        LineRenderer.DrawLine(context, axisPoints[0], axisPoints[1], node.GetLineFormat());

        TextStyle style = node.GetTextStyle();
        CellItem firstItem = series.GetCategories().GetItem(0);
        // The first data point of the first category supplies the number format and date flag for
        // every label; when that point is null, the format is empty and dates are off.
        DataPoint2 firstPoint = firstItem.GetDataPoints().GetItem(0);
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool isDate = firstPoint != null && firstPoint.IsDate();
        bool useSourceFormat = false;
        // Source-linked formatting needs a first data point; without one, each label uses the
        // style's own number format.
        if (style.IsSourceLinked() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        // Labels start one major tick length below the axis start point, so ticks drawn below the
        // axis do not overlap them.
        float labelTop = axisPoints[0].Y + node.GetMajorTickLength();
        ArrayList values = node.TickValues;

        double maximum = node.IsLogScale() ? MathHelper3.ToLogScale(node.GetMaximum()) : node.GetMaximum();
        double minimum = node.IsLogScale() ? MathHelper3.ToLogScale(node.GetMinimum()) : node.GetMinimum();
        double majorUnit = node.IsLogScale() ? MathHelper3.ToLogScale(node.GetMajorUnit()) : node.GetMajorUnit();

        for (int index = 0; index < values.Count; index++)
        {
            double tick = (double)values[index];
            double value = node.IsLogScale() ? MathHelper3.FromLogScale(tick) : tick;

            // Only ticks that are one major unit away from their neighbour get a label
            bool regular;
            // Ticks at index 0 and 1 are compared with the following tick, and a tick with no
            // follower counts as regular; later ticks are compared with the preceding tick, using
            // exact equality on doubles.
            if (index - 1 <= 0)
            {
                regular = index + 1 >= values.Count
                    || Math.Abs(MathHelper3.Difference(tick, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
                regular = Math.Abs(MathHelper3.Difference(tick, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            if (!regular)
            {
                continue;
            }

            // Example: minimum 0, maximum 100, plot width 400, tick 25 gives 100 px, measured from
            // the left endpoint, or leftward from the right endpoint when reversed.
            float position = (float)((tick - minimum) / (maximum - minimum) * series.GetPlotArea().GetWidth());
            if (node.IsReversed())
            {
                position = axisPoints[1].X - position;
            }
            else
            {
                position = axisPoints[0].X + position;
            }

            // With no axis kind, labels are skipped but the loop still runs, and tick marks are
            // still drawn afterwards.
            if (node.GetAxisKind() == AxisKind2.None)
            {
                continue;
            }

            // Separator kinds divide the value by 100 and replace numberFormat, and that
            // replacement stays in effect for all later ticks.
            if (AxisScaleCalculator.IsSeparatorKind(kind))
            {
                value /= 100d;
                numberFormat = RecordTableEnumerator.DecodeString("", 6);
            }

            string text = "";
            if (!node.IsLogScale())
            {
                // A display-unit power p multiplies the value by 10^p, e.g. p = -3 turns 5000 into
                // 5; log-scale values are left unscaled.
                value = value * Math.Pow(10d, (int)node.GetDisplayUnit().GetPower());
            }
            Color color = style.GetColor();
            if (useSourceFormat)
            {
                text = TextFormatter2.FormatValue(node.GetSeries().GetWorkbook(), value, numberFormat, isDate);
                color = TextFormatter2.GetFormatColor(value, numberFormat, color);
            }
            else
            {
                text = FormatCellText(node, value);
                color = TextFormatter2.GetFormatColor(value, style.GetNumberFormat(), color);
            }

            // The label box is LabelWidth wide, centred horizontally on the tick position, and
            // hangs below labelTop.
            RectangleF labelBounds = new RectangleF(position - node.LabelWidth / 2f, labelTop, node.LabelWidth, node.LabelHeight);
            DrawAlignedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, Alignment4.Center, Alignment4.Top);
        }

        RenderAxisLines(context, node);
    }

    /// <summary>
    /// Draws major then minor tick marks along the axis, and returns early when both marks are
    /// None, the line is invisible or the axis has zero length.
    /// </summary>
    private static void RenderAxisLines(RenderContext context, LayoutNode node)
    {
        ChartSeries series = node.GetSeries();
        if (node.GetMajorTickMark() == EdgeKind.None && node.GetMinorTickMark() == EdgeKind.None)
        {
            return;
        }
        if (!node.GetLineFormat().IsVisible())
        {
            return;
        }

        PointF[] axisPoints = GeometryHelper.GetAxisEndpoints(series);
        // With coincident endpoints the step would be zero, and the loops below would never move
        // past the start.
        if (axisPoints[0] == axisPoints[1])
        {
            return;
        }
        bool drawAbove = false;
        bool drawBelow = false;
        // Inside draws above the axis (smaller y), Outside below it, and Cross both; any other
        // mark draws nothing while the loop still walks the axis.
        switch (node.GetMajorTickMark())
        {
            case EdgeKind.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case EdgeKind.Inside:
                drawAbove = true;
                break;
            case EdgeKind.Outside:
                drawBelow = true;
                break;
        }

        PointF start;
        PointF end;
        // A reversed axis walks from the right endpoint to the left, which makes step negative.
        if (node.IsReversed())
        {
            start = axisPoints[1];
            end = axisPoints[0];
        }
        else
        {
            start = axisPoints[0];
            end = axisPoints[1];
        }

        // step is pixels per axis unit: 400 px over the range 0..100 gives 4, so a major unit of
        // 20 places ticks every 80 px.
        float step = (float)((end.X - start.X) / (node.IsLogScale() ? MathHelper3.ToLogScale(node.GetMaximum()) - MathHelper3.ToLogScale(node.GetMinimum()) : node.GetMaximum() - node.GetMinimum()));
        // Each loop accepts x between start and end in either direction, plus any x that rounds to
        // an endpoint, so float drift does not drop the final tick.
        float x = start.X;
        float y = start.Y;

        // Major tick marks
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawAbove)
            {
                LineRenderer.DrawLine(context, x, y - node.GetMajorTickLength(), x, y, node.GetLineFormat());
            }
            if (drawBelow)
            {
                LineRenderer.DrawLine(context, x, y, x, y + node.GetMajorTickLength(), node.GetLineFormat());
            }
            // On a log scale the advance uses the log of the unit, matching the log-space range
            // used for step.
            x += step * (float)(node.IsLogScale() ? MathHelper3.ToLogScale(node.GetMajorUnit()) : node.GetMajorUnit());
        }

        drawAbove = false;
        drawBelow = false;
        switch (node.GetMinorTickMark())
        {
            case EdgeKind.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case EdgeKind.Inside:
                drawAbove = true;
                break;
            case EdgeKind.Outside:
                drawBelow = true;
                break;
        }

        // Minor ticks restart from the start point with their own flags, length and unit.
        x = start.X;
        y = start.Y;

        // Minor tick marks
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawAbove)
            {
                LineRenderer.DrawLine(context, x, y - node.GetMinorTickLength(), x, y, node.GetLineFormat());
            }
            if (drawBelow)
            {
                LineRenderer.DrawLine(context, x, y, x, y + node.GetMinorTickLength(), node.GetLineFormat());
            }
            x += step * (float)(node.IsLogScale() ? MathHelper3.ToLogScale(node.GetMinorUnit()) : node.GetMinorUnit());
        }
    }

    /// <summary>
    /// count is the number of category rows, and bounds limits text measuring and the multi-level
    /// branches.
    /// </summary>
    internal static void RenderLabels(RenderContext context, LayoutNode node, int count, Rectangle bounds)
    {
        if (node.GetSeries().GetFormat().IsHidden())
        {
            return;
        }
        if (node.GetOrientation() == Orientation3.Horizontal)
        {
            RenderLabels2(context, node);
            return;
        }

        ChartSeries series = node.GetSeries();
        PointF[] axisPoints = GeometryHelper.GetAxisEndpoints(series);
        GeometryHelper.ComputeBounds(series);

        double span;
        // span runs from the value axis minimum (or maximum when reversed) to its crossing value.
        // Example: min 0, max 50, crosses at 10, width 500 gives an offset of 100 px.
        if (series.GetValueAxis().IsReversed())
        {
            span = series.GetValueAxis().GetMaximum() - series.GetValueAxis().GetCrossesAt();
        }
        else
        {
            span = series.GetValueAxis().GetCrossesAt() - series.GetValueAxis().GetMinimum();
        }

        int offset = (int)(span / (series.GetValueAxis().GetMaximum() - series.GetValueAxis().GetMinimum()) * series.GetPlotArea().GetWidth());
        LineRenderer.DrawLine(context, axisPoints[0].X, axisPoints[0].Y, axisPoints[0].X, axisPoints[0].Y - series.GetPlotArea().GetHeight(), node.GetLineFormat());
        // A second vertical line is drawn at the crossing point only when it lies to the right of
        // the axis start.
        if (offset > 0)
        {
            LineRenderer.DrawLine(context, axisPoints[0].X + offset, axisPoints[0].Y, axisPoints[0].X + offset, axisPoints[0].Y - series.GetPlotArea().GetHeight(), node.GetLineFormat());
        }
        // NextToAxis moves the label column and branches to the crossing line instead of the plot
        // edge.
        if (node.GetAxisKind() == AxisKind2.NextToAxis)
        {
            axisPoints[0].X += offset;
        }

        float padding = node.GetTextStyle().GetPadding();
        Alignment4 alignment = Alignment4.Right;
        // Labels are right-aligned in a column that ends one padding to the left of the axis.
        float left = axisPoints[0].X - node.ColumnWidth - padding;
        float rowHeight = series.GetPlotArea().GetHeight() / count;
        TextStyle style = node.GetTextStyle();
        ArrayList categoryValues = node.GetSeries().GetCategories().GetValues();
        bool useSourceFormat = false;
        if (style.IsSourceLinked() && categoryValues.Count > 0)
        {
            useSourceFormat = true;
        }

        for (int index = 0; index < count; index++)
        {
            // Row centres: height 300 with count 3 gives rows of 100 and centres at 50, 150 and
            // 250, measured upward from the axis, or downward from the top when reversed.
            double center = index * rowHeight;
            center += rowHeight / 2f;

            float top;
            if (node.IsReversed())
            {
                top = (float)(axisPoints[0].Y - series.GetPlotArea().GetHeight() + center) - node.RowHeight / 2f;
            }
            else
            {
                top = (float)(axisPoints[0].Y - center) - node.RowHeight / 2f;
            }

            if (node.GetAxisKind() == AxisKind2.None)
            {
                continue;
            }
            // Only every interval-th row gets a label, e.g. interval 2 labels rows 0, 2 and 4.
            if (index % node.GetLabelInterval() != 0)
            {
                continue;
            }
            // Rows with no matching tick value get no label.
            if (index >= node.TickValues.Count)
            {
                continue;
            }

            string text = "";
            Color color = style.GetColor();
            if (useSourceFormat)
            {
                // Each row takes its format and date flag from the category value at the same
                // index; rows past the end of the values get an empty format and no date handling.
                string format = index < categoryValues.Count ? ((CellValue3)categoryValues[index]).GetNumberFormat() : "";
                bool isDate = index < categoryValues.Count ? ((CellValue3)categoryValues[index]).IsDate() : false;
                text = TextFormatter2.FormatValue(node.GetSeries().GetWorkbook(), node.TickValues[index], format, isDate);
                color = TextFormatter2.GetFormatColor(node.TickValues[index], format, color);
            }
            else
            {
                text = FormatCellText(node, node.TickValues[index]);
                color = TextFormatter2.GetFormatColor(node.TickValues[index], style.GetNumberFormat(), color);
            }

            RectangleF labelBounds = new RectangleF(left, top, node.ColumnWidth, node.RowHeight);
            DrawAlignedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
        }

        // Row lines are drawn after the labels, using the same crossing offset and row count.
        RenderRows(context, node, offset, count);

        ArrayList[] levels = series.GetCategories().GetLevels();
        // Multi-level branches need at least one level, a non-empty category list and an axis kind
        // other than None.
        if (levels == null || levels.Length <= 0 || categoryValues.Count <= 0 || node.GetAxisKind() == AxisKind2.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        CellValue3 firstValue = (CellValue3)firstLevel[0];
        string firstText = TextFormatter2.FormatValue(node.GetSeries().GetWorkbook(), firstValue.GetValue(), firstValue.GetNumberFormat(), firstValue.IsDate());
        TextMeasure.MeasureString(node.GetSeries().GetGraphics(), firstText, 0, style.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), Alignment4.Center, Alignment4.Center);

        // The baseline is the bottom of the axis, or its top when the axis is reversed.
        float baseline;
        if (node.IsReversed())
        {
            baseline = axisPoints[0].Y - series.GetPlotArea().GetHeight();
        }
        else
        {
            baseline = axisPoints[0].Y;
        }

        // Example: 2 levels, padding 4 and label width 60 start the branches 72 px left of the
        // axis.
        float branchLeft = axisPoints[0].X - padding * (levels.Length + 1) - node.LabelWidth;
        DrawChildBranches(context, levels, true, node, style, (double)rowHeight, bounds, padding, axisPoints[0].X, branchLeft, baseline);
    }
}
