/*
 * Draws the labels, axis lines and tick marks of a chart axis, positioning everything from the two
 * rotated corner points returned by PageLayout2.GetRotatedCorners. RenderAxisLabels handles a
 * horizontal value axis: it draws the axis line, places one centred label per tick value along X,
 * then calls RenderGridLines to draw major and minor tick marks. RenderSeriesLabels handles a
 * vertical axis by dividing the plot height into equal rows, then hands off to PaintBranch and
 * PaintLabelRows for multi-level labels, or to PaintRow when the axis is horizontal. Both read
 * tick values and label sizes already stored on the axis (TickValues, LabelWidth, LabelHeight,
 * MaxLabelWidth, MaxLabelHeight).
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
    /// <summary>
    /// Draws the axis line from corners[0] to corners[1], a label above or below each accepted tick
    /// value, and finally the tick marks.
    /// </summary>
    internal static void RenderAxisLabels(RenderContext context, ValueAxis axis)
    {
        // With an empty data table nothing is drawn at all, including the axis line and tick
        // marks.
        if (axis.GetModel().GetDataTable().IsEmpty())
        {
            return;
        }
        ChartModel model = axis.GetModel();
        ElementKind2 kind = model.GetElementKind();
        model.GetPlotArea();
        PointF[] corners = PageLayout2.GetRotatedCorners(model);
        StrokeDrawer.DrawLine(context, corners[0], corners[1], axis.GetLineFormat());
        CellStyle5 style = axis.GetLabelStyle();
        DataSeries series = model.GetSeriesCollection().GetSeries(0);
        DataPoint3 point = series.GetDataPoints().GetPoint(0);
        // Number format and date flag come from the first point of the first series; with no point
        // they fall back to an empty format and a non-date value.
        string numberFormat = point != null ? point.GetNumberFormat() : "";
        bool isDate = point != null && point.IsDate();
        bool useSourceFormat = false;
        if (style.IsSourceLinked() && point != null)
        {
            useSourceFormat = true;
        }
        // Labels start one major tick length past the axis line so they clear tick marks drawn on
        // that side.
        float top = corners[0].Y + axis.GetMajorTickLength();
        ArrayList values = axis.TickValues;
        // On a logarithmic axis the bounds and major unit are converted to log10, so tick gaps and
        // positions are compared in log space.
        double maximum = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMajorUnit()) : axis.GetMajorUnit();
        for (int index = 0; index < values.Count; index++)
        {
            double value = (double)values[index];
            double displayValue = axis.IsLogarithmic() ? MathUtil.SafeLog10(value) : value;
            // From index 2 onward a tick is kept only if its absolute Difference from the previous
            // tick equals majorUnit exactly. Indices 0 and 1 are checked against the next tick
            // instead, and a last tick with no successor is always kept.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathUtil.Difference(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count && Math.Abs(MathUtil.Difference(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
            {
                continue;
            }
            // Fraction of the axis range scaled to plot width. For example, minimum 0, maximum
            // 100, width 400 and value 25 give 100 pixels.
            float position = (float)((value - minimum) / (maximum - minimum) * model.GetPlotArea().GetWidth());
            // Reversed axes measure from corners[1] leftward; normal axes measure from corners[0]
            // rightward.
            if (axis.IsReversed())
            {
                position = corners[1].X - position;
            }
            else
            {
                position = corners[0].X + position;
            }
            // With no tick labels the loop draws nothing, but the axis line and tick marks are
            // still drawn.
            if (axis.GetTickLabelKind() == ItemKind.None)
            {
                continue;
            }
            // For these element kinds the value is divided by 100 and the source format is
            // dropped. The cleared numberFormat stays empty for every later tick too.
            if (LayoutEngine2.IsDelimiter(kind))
            {
                displayValue /= 100.0;
                numberFormat = "";
            }
            if (!axis.IsLogarithmic())
            {
                // Applies the display unit as a power of ten; exponent 3 turns 5 into 5000.
                // Logarithmic axes skip this scaling.
                displayValue = displayValue * Math.Pow(10.0, (int)axis.GetDisplayUnit().GetExponent());
            }
            Color color = style.GetFontColor();
            string text;
            // Source-linked labels use the first data point's format and date flag; otherwise
            // FormatCellValue applies the axis's own formatting. In both branches the number
            // format may replace the font colour.
            if (useSourceFormat)
            {
                text = TextFormatter.FormatValue(model.GetFormatProvider(), displayValue, numberFormat, isDate);
                color = TextFormatter.GetValueColor(displayValue, numberFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, displayValue);
                color = TextFormatter.GetValueColor(displayValue, style.GetNumberFormat(), color);
            }
            // The label box is LabelWidth wide, centred on the tick position and hanging down from
            // top.
            RectangleF labelBounds = new RectangleF(position - axis.LabelWidth / 2f, top, axis.LabelWidth, axis.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Top);
        }
        RenderGridLines(context, axis);
    }

    /// <summary>
    /// Walks the axis from one end to the other, drawing a short vertical segment at every major
    /// unit and then at every minor unit.
    /// </summary>
    private static void RenderGridLines(RenderContext context, ValueAxis axis)
    {
        ChartModel model = axis.GetModel();
        model.GetPlotArea();
        // Nothing is drawn when both tick styles are None, when the axis line is hidden, or when
        // the axis has zero length.
        if (axis.GetMajorTickMark() == Alignment3.None && axis.GetMinorTickMark() == Alignment3.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }
        PointF[] corners = PageLayout2.GetRotatedCorners(model);
        if (corners[0] == corners[1])
        {
            return;
        }
        bool drawAbove = false;
        bool drawBelow = false;
        // Cross draws on both sides, Inside only above the line, Outside only below it; any other
        // value draws nothing in this pass.
        switch (axis.GetMajorTickMark())
        {
            case Alignment3.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case Alignment3.Inside:
                drawAbove = true;
                break;
            case Alignment3.Outside:
                drawBelow = true;
                break;
        }
        PointF start;
        PointF end;
        // Swapping the endpoints on a reversed axis makes step negative, so x walks from
        // corners[1] back toward corners[0].
        if (axis.IsReversed())
        {
            start = corners[1];
            end = corners[0];
        }
        else
        {
            start = corners[0];
            end = corners[1];
        }
        // Pixels per axis unit. For example, start.X 100, end.X 500, minimum 0 and maximum 100
        // give a step of 4, so a major unit of 20 places ticks every 80 pixels at 100, 180, and so
        // on up to 500.
        float step = (float)((end.X - start.X) / (axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMaximum()) - MathUtil.Log10(axis.GetMinimum()) : axis.GetMaximum() - axis.GetMinimum()));
        float x = start.X;
        float y = start.Y;
        // Accepts x inside the span in either direction, or x that rounds to either endpoint, so
        // float drift on the last tick does not drop it.
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X) || Math.Round((double)x) == Math.Round((double)start.X) || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawAbove)
            {
                StrokeDrawer.DrawLineSegment(context, x, y - axis.GetMajorTickLength(), x, y, axis.GetLineFormat());
            }
            if (drawBelow)
            {
                StrokeDrawer.DrawLineSegment(context, x, y, x, y + axis.GetMajorTickLength(), axis.GetLineFormat());
            }
            x += step * (float)(axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMajorUnit()) : axis.GetMajorUnit());
        }
        drawAbove = false;
        drawBelow = false;
        switch (axis.GetMinorTickMark())
        {
            case Alignment3.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case Alignment3.Inside:
                drawAbove = true;
                break;
            case Alignment3.Outside:
                drawBelow = true;
                break;
        }
        // The minor pass restarts from the same start point and uses the minor tick length and
        // minor unit.
        x = start.X;
        y = start.Y;
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X) || Math.Round((double)x) == Math.Round((double)start.X) || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawAbove)
            {
                StrokeDrawer.DrawLineSegment(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetLineFormat());
            }
            if (drawBelow)
            {
                StrokeDrawer.DrawLineSegment(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetLineFormat());
            }
            x += step * (float)(axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMinorUnit()) : axis.GetMinorUnit());
        }
    }

    /// <summary>
    /// Draws a vertical axis with one label per row, splitting the plot height into count equal
    /// rows, then adds branch marks and any multi-level labels.
    /// </summary>
    internal static void RenderSeriesLabels(RenderContext context, ValueAxis axis, int count, Rectangle bounds)
    {
        if (axis.GetModel().GetDataTable().IsEmpty())
        {
            return;
        }
        // Horizontal axes are drawn entirely by PaintRow.
        if (axis.GetOrientation() == Orientation3.Horizontal)
        {
            PaintRow(context, axis);
            return;
        }
        ChartModel model = axis.GetModel();
        model.GetPlotArea();
        PointF[] corners = PageLayout2.GetRotatedCorners(model);
        PageLayout2.GetAnchorPoint(model);
        double crossDistance;
        // Distance from the cross axis origin to its crossing value, measured from the maximum
        // when that axis is reversed.
        if (model.GetCrossAxis().IsReversed())
        {
            crossDistance = model.GetCrossAxis().GetMaximum() - model.GetCrossAxis().GetCrossesAt();
        }
        else
        {
            crossDistance = model.GetCrossAxis().GetCrossesAt() - model.GetCrossAxis().GetMinimum();
        }
        // Crossing distance as a share of plot width. For example, minimum 0, maximum 10, crossing
        // at 5 and width 300 give an offset of 150.
        int offset = (int)(crossDistance / (model.GetCrossAxis().GetMaximum() - model.GetCrossAxis().GetMinimum()) * model.GetPlotArea().GetWidth());
        StrokeDrawer.DrawLineSegment(context, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - model.GetPlotArea().GetHeight(), axis.GetLineFormat());
        // A second vertical line is drawn at the crossing point only when it lies to the right of
        // corners[0].
        if (offset > 0)
        {
            StrokeDrawer.DrawLineSegment(context, corners[0].X + offset, corners[0].Y, corners[0].X + offset, corners[0].Y - model.GetPlotArea().GetHeight(), axis.GetLineFormat());
        }
        if (axis.GetTickLabelKind() == ItemKind.NextToAxis)
        {
            // Moving corners[0].X shifts the row labels and the multi-level labels so they sit
            // beside the crossing line.
            corners[0].X += offset;
        }
        float spacing = axis.GetLabelStyle().GetSpacing();
        TextAlignment alignment = TextAlignment.Right;
        // Labels are right-aligned in a box that ends spacing pixels left of the axis.
        float left = corners[0].X - axis.MaxLabelWidth - spacing;
        float rowHeight = model.GetPlotArea().GetHeight() / count;
        CellStyle5 style = axis.GetLabelStyle();
        ArrayList labels = axis.GetModel().GetSeriesCollection().GetLabels();
        bool useSourceFormat = false;
        if (style.IsSourceLinked() && labels.Count > 0)
        {
            useSourceFormat = true;
        }
        for (int index = 0; index < count; index++)
        {
            // Centre of the row. For example, a height of 200 and a count of 4 give a row height
            // of 50, so index 1 is centred 75 pixels from the starting edge.
            double rowOffset = index * rowHeight;
            rowOffset += rowHeight / 2f;
            float top;
            // Reversed rows count down from the top of the plot; normal rows count up from
            // corners[0].Y at the bottom.
            if (axis.IsReversed())
            {
                top = (float)(corners[0].Y - model.GetPlotArea().GetHeight() + rowOffset) - axis.MaxLabelHeight / 2f;
            }
            else
            {
                top = (float)(corners[0].Y - rowOffset) - axis.MaxLabelHeight / 2f;
            }
            // A row is left unlabelled when labels are off, when its index is not a multiple of
            // the label interval, or when it has no tick value.
            if (axis.GetTickLabelKind() == ItemKind.None || index % axis.GetLabelInterval() != 0 || index >= axis.TickValues.Count)
            {
                continue;
            }
            Color color = style.GetFontColor();
            string text;
            if (useSourceFormat)
            {
                // Rows beyond the label list get an empty format and are not treated as dates.
                string numberFormat = index < labels.Count ? ((LabelItem2)labels[index]).GetNumberFormat() : "";
                bool isDate = index < labels.Count && ((LabelItem2)labels[index]).IsDate();
                text = TextFormatter.FormatValue(model.GetFormatProvider(), axis.TickValues[index], numberFormat, isDate);
                color = TextFormatter.GetValueColor(axis.TickValues[index], numberFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, axis.TickValues[index]);
                color = TextFormatter.GetValueColor(axis.TickValues[index], style.GetNumberFormat(), color);
            }
            RectangleF cell = new RectangleF(left, top, axis.MaxLabelWidth, axis.MaxLabelHeight);
            DrawRotatedText(context, Rectangle.Round(cell), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
        }
        PaintBranch(context, axis, offset, count);
        ArrayList[] levels = model.GetSeriesCollection().GetLabelLevels();
        // Multi-level labels need at least one level, at least one label and visible tick labels.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || axis.GetTickLabelKind() == ItemKind.None)
        {
            return;
        }
        IList firstLevel = levels[0];
        // The first level must hold at least one item, because index 0 is read without a check.
        LabelItem2 firstItem = (LabelItem2)firstLevel[0];
        string firstText = TextFormatter.FormatValue(model.GetFormatProvider(), firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsDate());
        TextMeasurer.MeasureText(model.GetMeasureContext(), firstText, 0, style.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
        float levelTop;
        // Level rows start at the top of the plot for a reversed axis and at the bottom otherwise.
        if (axis.IsReversed())
        {
            levelTop = corners[0].Y - model.GetPlotArea().GetHeight();
        }
        else
        {
            levelTop = corners[0].Y;
        }
        // Leaves one spacing gap per level plus one more. For example, spacing 4 with two levels
        // places left 12 pixels plus LabelWidth before the axis.
        left = corners[0].X - spacing * (levels.Length + 1) - axis.LabelWidth;
        PaintLabelRows(context, levels, true, axis, style, (double)rowHeight, bounds, spacing, corners[0].X, left, levelTop);
    }
}
