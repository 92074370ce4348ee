/*
 * Draws the labels and tick marks of a chart axis onto a render context. RenderHeaders draws the
 * axis line and places labels for the axis value list along the plot width, using either the axis
 * number format or the first data point's format. It then calls DrawGridBorders to add major and
 * minor tick marks. RenderNestedHeaders handles an axis whose labels sit in rows down the plot
 * height: it draws crossing lines, one label per row, segment dividers and then multi-level
 * category groups. Both methods swap in the chart area's default font when the current font cannot
 * render a label, which changes the shared text style for every later label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
    internal static void RenderHeaders(RenderContext context, AxisRange axis, Rectangle bounds)
    {
        int formatKey = 12;
        // Nothing is drawn, not even the axis line, when the plot area is empty.
        if (axis.GetChartArea().GetPlotArea().IsEmpty())
        {
            return;
        }
        ChartArea area = axis.GetChartArea();
        ElementKind2 chartKind = area.GetChartKind();
        area.GetPlotBounds();
        PointF[] axisPoints = GeometryHelper.GetAxisPoints(area);
        // The axis line runs between the first two axis points and is drawn before any label.
        axis.GetLineDrawer().DrawLine(axisPoints[0], axisPoints[1]);
        TextStyle2 style = axis.GetTextStyle();
        DataSeries2 series = area.GetSeriesData().GetSeries(0);
        DataPoint2 firstPoint = series.GetPoints().GetPoint(0);
        string pointFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool pointFormatLinked = firstPoint != null && firstPoint.IsFormatLinked();
        // The source format is used only when the text style is linked to source and the first
        // series has a first point; from then on every label is formatted with that point's number
        // format.
        bool useSourceFormat = false;
        if (style.IsFormatLinked() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        // Labels start one major tick length below the axis line; with LabelPosition 2 they
        // instead start one tick length above the top of bounds.
        float top = axisPoints[0].Y + axis.GetMajorTickLength();
        axis.GetDisplayUnit();
        float tickLength = axis.GetMajorTickLength();
        if (axis.LabelPosition == 2)
        {
            top = bounds.Y;
            top -= tickLength;
        }

        _ = area.GetPlotBounds().GetWidth() / (axis.GetMaximum() - axis.GetMinimum());
        ArrayList values = axis.Values;
        // On logarithmic axes the limits and major unit pass through TransformLimit, so the span
        // arithmetic below works in the transformed scale.
        double maximum = axis.IsLogarithmic() ? axis.TransformLimit(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.TransformLimit(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? axis.TransformLimit(axis.GetMajorUnit()) : axis.GetMajorUnit();

        for (int index = 0; index < axis.Values.Count; index++)
        {
            double current = (double)axis.Values[index];
            double value = axis.IsLogarithmic() ? axis.TransformValue(current) : current;

            bool onStep;
            // A value gets a label only when its distance from a neighbour, as
            // MathHelper.Difference measures it, equals the major unit exactly. The first entries
            // are checked against the next value, later ones against the previous value, and a
            // first entry with no successor always passes.
            if (index - 1 <= 0)
            {
                onStep = index + 1 >= values.Count
                    || Math.Abs(MathHelper.Difference(current, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
                onStep = Math.Abs(MathHelper.Difference(current, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            if (!onStep)
            {
                continue;
            }

            // The offset is the value's fraction of the axis span times the plot width. With
            // minimum 0, maximum 100, width 400 and value 25, it is 100 pixels, added to the left
            // point or subtracted from the right point when the axis is reversed.
            float position = (float)((current - minimum) / (maximum - minimum) * area.GetPlotBounds().GetWidth());
            if (axis.IsReversed())
            {
                position = axisPoints[1].X - position;
            }
            else
            {
                position = axisPoints[0].X + position;
            }

            // When tick labels are turned off, every value is skipped, but DrawGridBorders still
            // runs after the loop.
            if (axis.GetTickLabelPosition() == ItemKind.None)
            {
                continue;
            }

            // On percent-stacked charts the value is divided by 100, so 50 becomes 0.5, and the
            // point format is replaced by the string DecodeString returns for formatKey.
            if (ListBuilder.IsPercentStacked(chartKind))
            {
                value /= 100d;
                pointFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", formatKey);
            }

            string text = "";
            if (!axis.IsLogarithmic())
            {
                // Linear values are scaled by ten to the display unit's exponent; an exponent of 3
                // turns 2 into 2000.
                value = value * Math.Pow(10d, (double)(int)axis.GetDisplayUnit().GetExponent());
            }
            Color color = style.GetColor();
            // The style colour is the default, and GetValueColor may replace it based on the
            // format that applies to this value.
            if (!useSourceFormat)
            {
                text = FormatCellValue(axis, (object)value);
                color = TextFormatter2.GetValueColor((object)value, style.GetNumberFormat(), color);
            }
            else
            {
                text = TextFormatter2.FormatValue(area.GetWorkbook(), (object)value, pointFormat, pointFormatLinked);
                color = TextFormatter2.GetValueColor((object)value, pointFormat, color);
            }

            // The label box is LabelWidth wide and centred horizontally on the computed position.
            RectangleF labelBounds = new RectangleF(position - axis.LabelWidth / 2f, top, axis.LabelWidth, axis.LabelHeight);
            bool canRender = FontFactory.CanRender(style.GetFont().Name, style.GetFont().Style, text);
            // If the current font cannot render the text, the default font's name is used at the
            // same size and style. If building that font throws, the style FindFamily reports as
            // supported is used instead.
            if (!canRender)
            {
                double fontSize = style.GetFont().Size;
                FontStyle fontStyle = style.GetFont().Style;
                string fontName = area.GetDefaultFont().Name;
                try
                {
                    style.SetFont(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    FontFamilyInfo family = FontFactory.FindFamily(fontName, fontStyle, false);
                    style.SetFont(new Font(fontName, (float)fontSize, family.GetSupportedStyle()));
                }
            }
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Top);
        }

        // Tick marks are drawn after all labels, so they paint over any label that overlaps them.
        DrawGridBorders(context, axis);
    }

    /// <summary>
    /// Walks the axis line in pixel steps and draws major and then minor tick marks. It returns
    /// early if both marks are off, the axis line is hidden or the axis has zero length.
    /// </summary>
    private static void DrawGridBorders(RenderContext context, AxisRange axis)
    {
        ChartArea area = axis.GetChartArea();
        area.GetPlotBounds();
        if (axis.GetMajorTickMark() == Alignment3.None && axis.GetMinorTickMark() == Alignment3.None)
        {
            return;
        }
        if (!axis.GetLineDrawer().IsVisible())
        {
            return;
        }

        PointF[] axisPoints = GeometryHelper.GetAxisPoints(area);
        if (axisPoints[0] == axisPoints[1])
        {
            return;
        }
        // Cross draws on both sides, Inside draws above the line (y minus the length) and Outside
        // draws below it; any other value draws no major ticks.
        bool drawInside = false;
        bool drawOutside = false;
        switch (axis.GetMajorTickMark())
        {
            case Alignment3.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case Alignment3.Inside:
                drawInside = true;
                break;
            case Alignment3.Outside:
                drawOutside = true;
                break;
        }

        PointF start;
        PointF end;
        // On a reversed axis start and end are swapped, so the walk runs from right to left.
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

        // step is pixels per axis unit. A 400-pixel axis from 0 to 100 gives 4, so a major unit of
        // 20 advances 80 pixels per tick.
        float step = (float)((end.X - start.X) / (axis.IsLogarithmic() ? axis.TransformLimit(axis.GetMaximum()) - axis.TransformLimit(axis.GetMinimum()) : axis.GetMaximum() - axis.GetMinimum()));
        float x = start.X;
        float y = start.Y;
        // The condition accepts x between start and end in either direction. It also accepts x
        // when it rounds to the same pixel as either end, so rounding drift on the last tick does
        // not drop it.
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                axis.GetLineDrawer().DrawLine(x, y - axis.GetMajorTickLength(), x, y);
            }
            if (drawOutside)
            {
                axis.GetLineDrawer().DrawLine(x, y, x, y + axis.GetMajorTickLength());
            }
            x += step * (float)(axis.IsLogarithmic() ? axis.TransformLimit(axis.GetMajorUnit()) : axis.GetMajorUnit());
        }

        // Minor ticks reuse the same step and restart from the start point, advancing by the minor
        // unit instead.
        drawInside = false;
        drawOutside = false;
        switch (axis.GetMinorTickMark())
        {
            case Alignment3.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case Alignment3.Inside:
                drawInside = true;
                break;
            case Alignment3.Outside:
                drawOutside = true;
                break;
        }

        x = start.X;
        y = start.Y;
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                axis.GetLineDrawer().DrawLine(x, y - axis.GetMinorTickLength(), x, y);
            }
            if (drawOutside)
            {
                axis.GetLineDrawer().DrawLine(x, y, x, y + axis.GetMinorTickLength());
            }
            x += step * (float)(axis.IsLogarithmic() ? axis.TransformLimit(axis.GetMinorUnit()) : axis.GetMinorUnit());
        }
    }

    /// <summary>
    /// Draws the axis as stacked rows of right-aligned labels to the left of the axis point. A
    /// vertical orientation is handed entirely to DrawLabels.
    /// </summary>
    internal static void RenderNestedHeaders(RenderContext context, AxisRange axis, int count, Rectangle bounds)
    {
        if (axis.GetChartArea().GetPlotArea().IsEmpty())
        {
            return;
        }
        if (axis.GetOrientation() == Orientation3.Vertical)
        {
            DrawLabels(context, axis);
            return;
        }

        ChartArea area = axis.GetChartArea();
        area.GetPlotBounds();
        PointF[] axisPoints = GeometryHelper.GetAxisPoints(area);
        GeometryHelper.GetCrossAxisPoints(area);

        double crossSpan;
        // crossSpan is the value-axis distance from its minimum, or from its maximum when
        // reversed, to the crossing value. With minimum 0, maximum 50, crossing at 10 and width
        // 500, crossOffset is 100 pixels.
        if (!area.GetValueAxis().IsReversed())
        {
            crossSpan = area.GetValueAxis().GetCrossesAt() - area.GetValueAxis().GetMinimum();
        }
        else
        {
            crossSpan = area.GetValueAxis().GetMaximum() - area.GetValueAxis().GetCrossesAt();
        }
        int crossOffset = (int)(crossSpan / (area.GetValueAxis().GetMaximum() - area.GetValueAxis().GetMinimum()) * area.GetPlotBounds().GetWidth());
        if (crossOffset != 0)
        {
            axis.GetLineDrawer().DrawLine(axisPoints[0].X + crossOffset, axisPoints[0].Y, axisPoints[0].X + crossOffset, axisPoints[0].Y - area.GetPlotBounds().GetHeight());
        }
        // A vertical line at the axis point is also drawn whenever the area's axis offset is not
        // negative.
        if (area.GetAxisOffset() >= 0)
        {
            axis.GetLineDrawer().DrawLine(axisPoints[0].X, axisPoints[0].Y, axisPoints[0].X, axisPoints[0].Y - area.GetPlotBounds().GetHeight());
        }
        // With Low label placement, the anchor moves by crossOffset. The array element itself
        // changes, so the later label column and group layout move too.
        if (axis.GetTickLabelPosition() == ItemKind.Low)
        {
            axisPoints[0].X += crossOffset;
        }

        // The gap from the axis is the style indent, plus both tick lengths unless labels are
        // turned off.
        float spacing = axis.GetTextStyle().GetIndent();
        if (axis.GetTickLabelPosition() != ItemKind.None)
        {
            spacing += axis.GetMajorTickLength() + axis.GetMinorTickLength();
        }

        TextAlignment alignment = TextAlignment.Right;
        float left = axisPoints[0].X - axis.ColumnWidth - spacing;
        float rowHeight = area.GetPlotBounds().GetHeight() / count;
        TextStyle2 style = axis.GetTextStyle();
        ArrayList categories = axis.GetChartArea().GetSeriesData().GetCategories();
        bool useCategoryFormat = false;
        if (style.IsFormatLinked() && categories.Count > 0)
        {
            useCategoryFormat = true;
        }

        for (int index = 0; index < count; index++)
        {
            // Row centres are measured up from the axis point, or down from the plot top when
            // reversed. With height 300 and count 3, rows are 100 tall, and row 0's box top is the
            // axis point minus 50 minus half of RowHeight.
            double center = index * rowHeight;
            center += rowHeight / 2f;
            float top;
            if (!axis.IsReversed())
            {
                top = (float)(axisPoints[0].Y - center) - axis.RowHeight / 2f;
            }
            else
            {
                top = (float)(axisPoints[0].Y - area.GetPlotBounds().GetHeight() + center) - axis.RowHeight / 2f;
            }

            if (axis.GetTickLabelPosition() == ItemKind.None)
            {
                continue;
            }
            // Only every LabelInterval-th row gets a label, and rows past the end of the value
            // list are skipped.
            if (index % axis.GetLabelInterval() != 0)
            {
                continue;
            }
            if (index >= axis.Values.Count)
            {
                continue;
            }

            string text = "";
            Color color = style.GetColor();
            if (!useCategoryFormat)
            {
                text = FormatCellValue(axis, axis.Values[index]);
                color = TextFormatter2.GetValueColor(axis.Values[index], style.GetNumberFormat(), color);
            }
            else
            {
                // Each row uses its own category's format and link flag, and falls back to an
                // empty, unlinked format when there are fewer categories than rows.
                string format = index < categories.Count ? ((LabelItem)categories[index]).GetFormat() : "";
                bool formatLinked = index < categories.Count ? ((LabelItem)categories[index]).IsFormatLinked() : false;
                text = TextFormatter2.FormatValue(area.GetWorkbook(), axis.Values[index], format, formatLinked);
                color = TextFormatter2.GetValueColor(axis.Values[index], format, color);
            }

            RectangleF labelBounds = new RectangleF(left, top, axis.ColumnWidth, axis.RowHeight);
            bool canRender = FontFactory.CanRender(style.GetFont().Name, style.GetFont().Style, text);
            if (!canRender)
            {
                double fontSize = style.GetFont().Size;
                FontStyle fontStyle = style.GetFont().Style;
                string fontName = area.GetDefaultFont().Name;
                try
                {
                    style.SetFont(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    FontFamilyInfo family = FontFactory.FindFamily(fontName, fontStyle, false);
                    style.SetFont(new Font(fontName, (float)fontSize, family.GetSupportedStyle()));
                }
            }
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, TextAlignment.Center);
        }

        // Segment dividers are drawn after the row labels, using the same crossOffset.
        DrawSegments(context, axis, crossOffset, count);
        area.GetValueAxis().IsReversed();
        ArrayList[] levels = area.GetSeriesData().GetCategoryLevels();
        // Multi-level category groups need at least one level, some categories and visible tick
        // labels.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0 || axis.GetTickLabelPosition() == ItemKind.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        LabelItem firstItem = (LabelItem)firstLevel[0];
        string sampleText = TextFormatter2.FormatValue(area.GetWorkbook(), firstItem.GetValue(), firstItem.GetFormat(), firstItem.IsFormatLinked());
        TextMeasurer2.MeasureString(axis.GetChartArea().GetGraphics(), sampleText, 0, style.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);

        float baseline;
        if (axis.IsReversed())
        {
            baseline = axisPoints[0].Y - area.GetPlotBounds().GetHeight();
        }
        else
        {
            baseline = axisPoints[0].Y;
        }

        // The group column's left edge leaves one spacing per level plus one, and LabelWidth, to
        // the left of the axis point.
        left = axisPoints[0].X - spacing * (levels.Length + 1) - axis.LabelWidth;
        float axisX = axisPoints[0].X;
        bool drawFromRight = true;
        DrawColumnGroups(context, levels, drawFromRight, axis, style, (double)rowHeight, bounds, spacing, axisX, left, baseline);
    }
}
