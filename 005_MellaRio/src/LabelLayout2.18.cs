/*
 * Draws the value and category axes of a chart onto a render context: the axis lines, formatted
 * tick labels and tick marks. DrawValueAxis places labels along a horizontal line between two
 * corner points from ChartLabelLayout, then calls DrawTickMarks, which steps along the same line
 * in pixels per axis unit. DrawCategoryAxis draws a vertical axis with one label per category row.
 * It hands time-scaled axes to DrawTimeAxis, draws ticks through DrawCategoryTicks and passes
 * multi-level category labels to DrawColumns. On log-scale axes, tick values and ranges are
 * handled as base-10 logarithms, while label text is formatted from the value raised back to a
 * power of ten.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    // Draws a horizontal value axis: the axis line, one label per major tick value, then the tick marks.
    internal static void DrawValueAxis(RenderContext graphics, ValueRange axis)
    {
        // A hidden chart draws nothing, not even tick marks.
        if (axis.GetChart().GetDisplayOptions().IsHidden())
        {
            return;
        }

        ChartModel2 loc_chart = axis.GetChart();
        TokenKind loc_groupKind = loc_chart.GetGroupKind();
        loc_chart.GetPlotArea();
        // Corners 0 and 1 are the two ends of the axis line, and every label and tick position is
        // measured from them.
        PointF[] loc_corners = ChartLabelLayout.ComputeLabelCorners(loc_chart);
        PenFactory.DrawLine(graphics, loc_corners[0], loc_corners[1], axis.GetLinePen());
        TextStyle loc_labelStyle = axis.GetTickLabelStyle();
        // The number format comes from the first point of the first series only; when that point
        // is absent, the format is empty and not source-linked.
        DataSeries loc_series = loc_chart.GetSeriesData().GetSeries(0);
        DataPoint3 loc_point = loc_series.GetPoints().GetPoint(0);
        string loc_pointFormat = loc_point != null ? loc_point.GetNumberFormat() : "";
        bool loc_pointSourceLinked = loc_point != null && loc_point.IsSourceLinked();
        bool loc_usePointFormat = false;
        // Labels take the point's format only when the tick label style is source-linked and that
        // point exists; otherwise the axis's own format is applied through FormatCellText.
        if (loc_labelStyle.IsSourceLinked() && loc_point != null)
        {
            loc_usePointFormat = true;
        }

        // Labels start one major tick length below the line, so they clear ticks drawn below it.
        float loc_labelTop = loc_corners[0].Y + axis.GetMajorTickLength();
        ArrayList loc_values = axis.TickValues;

        double loc_max;
        // On a log axis the range and major unit are turned into base-10 logs so they share units
        // with the stored tick values; for example, a maximum of 1000 becomes 3.
        if (axis.IsLogScale())
        {
            loc_max = MathHelper2.Log10(axis.GetMaximum());
        }
        else
        {
            loc_max = axis.GetMaximum();
        }

        double loc_min;
        if (axis.IsLogScale())
        {
            loc_min = MathHelper2.Log10(axis.GetMinimum());
        }
        else
        {
            loc_min = axis.GetMinimum();
        }

        double loc_majorUnit;
        if (axis.IsLogScale())
        {
            loc_majorUnit = MathHelper2.Log10(axis.GetMajorUnit());
        }
        else
        {
            loc_majorUnit = axis.GetMajorUnit();
        }

        for (int loc_i = 0; loc_i < axis.TickValues.Count; loc_i++)
        {
            double loc_raw = (double)axis.TickValues[loc_i];
            double loc_value;
            if (axis.IsLogScale())
            {
                // On a log axis the stored value is an exponent, so a raw value of 2 is labelled
                // as 100.
                loc_value = MathHelper2.Pow10(loc_raw);
            }
            else
            {
                loc_value = loc_raw;
            }

            // Only values that lie one major unit from their neighbour get a label.
            if (loc_i - 1 > 0)
            {
                // From index 2 on, a value is compared with the one before it, and the exact
                // difference must equal the major unit: with a unit of 20, values 80 and 90 differ
                // by 10, so 90 gets no label.
                if (Math.Abs(MathHelper2.Subtract(loc_raw, Convert.ToDouble(loc_values[loc_i - 1]))) != loc_majorUnit)
                {
                    continue;
                }
            }
            else if (loc_i + 1 < loc_values.Count)
            {
                // Indices 0 and 1 are compared with the following value instead; a value with no
                // neighbour to compare against is labelled.
                if (Math.Abs(MathHelper2.Subtract(loc_raw, Convert.ToDouble(loc_values[loc_i + 1]))) != loc_majorUnit)
                {
                    continue;
                }
            }

            // The value's share of the range times the plot width gives the pixel offset: a range
            // of 0 to 100, a width of 400 and a value of 25 give 100. A reversed axis measures
            // this offset back from the right end, otherwise forward from the left end.
            float loc_x = (float)((loc_raw - loc_min) / (loc_max - loc_min) * loc_chart.GetPlotArea().GetWidth());
            if (axis.IsReversed())
            {
                loc_x = loc_corners[1].X - loc_x;
            }
            else
            {
                loc_x = loc_corners[0].X + loc_x;
            }

            // With labels turned off, each value is still skipped in turn, and tick marks are
            // drawn after the loop.
            if (axis.GetTickLabelMode() == LayoutMode2.None)
            {
                continue;
            }

            // Percent-stacked groups hold values scaled to 100, so they are divided back to
            // fractions and given a fixed format; that format only takes effect when the point
            // format is in use.
            if (ChartLayoutHelper.IsPercentStacked(loc_groupKind))
            {
                loc_value /= 100d;
                loc_pointFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            }

            string loc_text;
            // Linear labels are scaled by ten to the display unit's power, so a power of 3 turns 5
            // into 5000; log labels are left as they are.
            if (!axis.IsLogScale())
            {
                loc_value = loc_value * Math.Pow(10d, (double)(int)axis.GetDisplayUnit().GetPower());
            }
            Color loc_color = loc_labelStyle.GetColor();
            if (!loc_usePointFormat)
            {
                loc_text = FormatCellText(axis, (object)loc_value);
                // The colour is resolved from the value and the number format in use, starting
                // from the style colour.
                loc_color = TextFormatter.ResolveColor((object)loc_value, loc_labelStyle.GetNumberFormat(), loc_color);
            }
            else
            {
                loc_text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), (object)loc_value, loc_pointFormat, loc_pointSourceLinked);
                loc_color = TextFormatter.ResolveColor((object)loc_value, loc_pointFormat, loc_color);
            }

            // The label box is LabelAreaWidth wide and centred on the tick's x, with the text
            // centred horizontally and aligned to its top.
            RectangleF loc_bounds = new RectangleF(loc_x - axis.LabelAreaWidth / 2f, loc_labelTop, axis.LabelAreaWidth, axis.LabelAreaHeight);
            DrawRotatedString(graphics, Rectangle.Round(loc_bounds), loc_text, loc_labelStyle.GetRotation(), loc_labelStyle.GetFont(), loc_color, TextAlignment.Center, TextAlignment.Top);
        }

        // Tick marks are drawn after the labels, so they are painted over them where the two
        // overlap.
        DrawTickMarks(graphics, axis);
    }

    // Draws the major and minor tick marks along a horizontal axis.
    private static void DrawTickMarks(RenderContext graphics, ValueRange axis)
    {
        ChartModel2 loc_chart = axis.GetChart();
        loc_chart.GetPlotArea();
        // Nothing is drawn when both tick kinds are off, when the line pen is not visible, or when
        // the two axis ends coincide.
        if (axis.GetMajorTickMark() == LabelPosition4.None && axis.GetMinorTickMark() == LabelPosition4.None)
        {
            return;
        }
        if (!axis.GetLinePen().IsVisible())
        {
            return;
        }

        PointF[] loc_corners = ChartLabelLayout.ComputeLabelCorners(loc_chart);
        if (loc_corners[0] == loc_corners[1])
        {
            return;
        }
        bool loc_drawAbove = false;
        bool loc_drawBelow = false;
        // Cross draws on both sides of the line, Inside above it and Outside below it; any other
        // value leaves both flags false and draws nothing in that pass.
        switch (axis.GetMajorTickMark())
        {
            case LabelPosition4.Cross:
                loc_drawAbove = true;
                loc_drawBelow = true;
                break;
            case LabelPosition4.Inside:
                loc_drawAbove = true;
                break;
            case LabelPosition4.Outside:
                loc_drawBelow = true;
                break;
        }

        PointF loc_start;
        PointF loc_end;
        // A reversed axis starts stepping from the far end, so the step comes out negative and
        // ticks are laid from right to left.
        if (axis.IsReversed())
        {
            loc_start = loc_corners[1];
            loc_end = loc_corners[0];
        }
        else
        {
            loc_start = loc_corners[0];
            loc_end = loc_corners[1];
        }

        // The step is pixels per axis unit: ends at x 50 and 450 with a range of 0 to 100 give 4,
        // and a major unit of 20 then puts ticks every 80 pixels, at 50, 130 and so on up to 450.
        float loc_step = (float)((loc_end.X - loc_start.X) / (axis.IsLogScale() ? MathHelper2.Log10(axis.GetMaximum()) - MathHelper2.Log10(axis.GetMinimum()) : axis.GetMaximum() - axis.GetMinimum()));
        float loc_x = loc_start.X;
        float loc_y = loc_start.Y;
        // The walk continues while x lies between the two ends in either direction, or rounds to
        // the same pixel as an end, so a last tick that drifts past the end by float error is
        // still drawn.
        while ((loc_start.X <= loc_x && loc_x <= loc_end.X)
            || (loc_start.X >= loc_x && loc_x >= loc_end.X)
            || Math.Round((double)loc_x) == Math.Round((double)loc_start.X)
            || Math.Round((double)loc_x) == Math.Round((double)loc_end.X))
        {
            if (loc_drawAbove)
            {
                PenFactory.DrawLine(graphics, loc_x, loc_y - axis.GetMajorTickLength(), loc_x, loc_y, axis.GetLinePen());
            }
            if (loc_drawBelow)
            {
                PenFactory.DrawLine(graphics, loc_x, loc_y, loc_x, loc_y + axis.GetMajorTickLength(), axis.GetLinePen());
            }
            loc_x += loc_step * (float)(axis.IsLogScale() ? MathHelper2.Log10(axis.GetMajorUnit()) : axis.GetMajorUnit());
        }

        // Minor ticks repeat the walk from the same start, with their own sides, the minor unit
        // and the minor tick length.
        loc_drawAbove = false;
        loc_drawBelow = false;
        switch (axis.GetMinorTickMark())
        {
            case LabelPosition4.Cross:
                loc_drawAbove = true;
                loc_drawBelow = true;
                break;
            case LabelPosition4.Inside:
                loc_drawAbove = true;
                break;
            case LabelPosition4.Outside:
                loc_drawBelow = true;
                break;
        }

        loc_x = loc_start.X;
        loc_y = loc_start.Y;
        while ((loc_start.X <= loc_x && loc_x <= loc_end.X)
            || (loc_start.X >= loc_x && loc_x >= loc_end.X)
            || Math.Round((double)loc_x) == Math.Round((double)loc_start.X)
            || Math.Round((double)loc_x) == Math.Round((double)loc_end.X))
        {
            if (loc_drawAbove)
            {
                PenFactory.DrawLine(graphics, loc_x, loc_y - axis.GetMinorTickLength(), loc_x, loc_y, axis.GetLinePen());
            }
            if (loc_drawBelow)
            {
                PenFactory.DrawLine(graphics, loc_x, loc_y, loc_x, loc_y + axis.GetMinorTickLength(), axis.GetLinePen());
            }
            loc_x += loc_step * (float)(axis.IsLogScale() ? MathHelper2.Log10(axis.GetMinorUnit()) : axis.GetMinorUnit());
        }
    }

    // Draws a vertical category axis: the axis line, the crossing line, one label per category and any multi-level labels.
    internal static void DrawCategoryAxis(RenderContext graphics, ValueRange axis, int categoryCount, Rectangle bounds)
    {
        if (axis.GetChart().GetDisplayOptions().IsHidden())
        {
            return;
        }
        // Time-scaled axes are drawn entirely by DrawTimeAxis.
        if (axis.GetScaleKind() == ScaleKind2.Time)
        {
            DrawTimeAxis(graphics, axis);
            return;
        }

        ChartModel2 loc_chart = axis.GetChart();
        loc_chart.GetPlotArea();
        PointF[] loc_corners = ChartLabelLayout.ComputeLabelCorners(loc_chart);
        ChartLabelLayout.ComputeLabelAnchor(loc_chart);

        double loc_crossDistance;
        // The crossing distance is measured from the value axis minimum, or from its maximum when
        // that axis is reversed, and scaled to the plot width: a minimum of 0, maximum of 50,
        // crossing at 10 and width of 500 give 100 pixels.
        if (!loc_chart.GetValueAxis().IsReversed())
        {
            loc_crossDistance = loc_chart.GetValueAxis().GetCrossesAt() - loc_chart.GetValueAxis().GetMinimum();
        }
        else
        {
            loc_crossDistance = loc_chart.GetValueAxis().GetMaximum() - loc_chart.GetValueAxis().GetCrossesAt();
        }

        int loc_crossOffset = (int)(loc_crossDistance / (loc_chart.GetValueAxis().GetMaximum() - loc_chart.GetValueAxis().GetMinimum()) * loc_chart.GetPlotArea().GetWidth());
        // The axis line runs up from corner 0 by the plot height; a second line is drawn at the
        // crossing offset only when that offset is positive.
        PenFactory.DrawLine(graphics, loc_corners[0].X, loc_corners[0].Y, loc_corners[0].X, loc_corners[0].Y - loc_chart.GetPlotArea().GetHeight(), axis.GetLinePen());
        if (loc_crossOffset > 0)
        {
            PenFactory.DrawLine(graphics, loc_corners[0].X + loc_crossOffset, loc_corners[0].Y, loc_corners[0].X + loc_crossOffset, loc_corners[0].Y - loc_chart.GetPlotArea().GetHeight(), axis.GetLinePen());
        }
        // In High mode the corner is shifted, so the labels and multi-level columns that follow
        // are anchored at the crossing line rather than at the left edge.
        if (axis.GetTickLabelMode() == LayoutMode2.High)
        {
            loc_corners[0].X += loc_crossOffset;
        }

        float loc_labelOffset = axis.GetTickLabelStyle().GetLabelOffset();
        TextAlignment loc_alignment = TextAlignment.Right;
        // Labels sit left of the line, LabelWidth wide and pushed further out by the style's label
        // offset, and are right-aligned toward it.
        float loc_labelLeft = loc_corners[0].X - axis.LabelWidth - loc_labelOffset;
        // Each category gets an equal row: a height of 300 with 3 categories gives rows of 100,
        // with centres at 50, 150 and 250.
        float loc_rowHeight = loc_chart.GetPlotArea().GetHeight() / categoryCount;
        TextStyle loc_labelStyle = axis.GetTickLabelStyle();
        ArrayList loc_items = axis.GetChart().GetSeriesData().GetCategoryItems();
        bool loc_useItemFormat = false;
        if (loc_labelStyle.IsSourceLinked() && loc_items.Count > 0)
        {
            loc_useItemFormat = true;
        }

        for (int loc_i = 0; loc_i < categoryCount; loc_i++)
        {
            double loc_offset = loc_i * loc_rowHeight;
            loc_offset += loc_rowHeight / 2f;
            float loc_labelTop;
            // Rows are counted upward from the bottom, or downward from the top on a reversed
            // axis, and the label box is centred vertically on the row centre.
            if (!axis.IsReversed())
            {
                loc_labelTop = (float)(loc_corners[0].Y - loc_offset) - axis.LabelHeight / 2f;
            }
            else
            {
                loc_labelTop = (float)(loc_corners[0].Y - loc_chart.GetPlotArea().GetHeight() + loc_offset) - axis.LabelHeight / 2f;
            }

            // A row is skipped when labels are off, when its index is not a multiple of the label
            // spacing (spacing 2 keeps 0, 2 and 4), or when no tick value exists for it.
            if (axis.GetTickLabelMode() == LayoutMode2.None)
            {
                continue;
            }
            if (loc_i % axis.GetTickLabelSpacing() != 0)
            {
                continue;
            }
            if (loc_i >= axis.TickValues.Count)
            {
                continue;
            }

            string loc_text;
            Color loc_color = loc_labelStyle.GetColor();
            // Source-linked labels use each category item's own format, and categories beyond the
            // item list fall back to an empty, unlinked format.
            if (loc_useItemFormat)
            {
                string loc_itemFormat;
                if (loc_i < loc_items.Count)
                {
                    loc_itemFormat = ((SeriesItem)loc_items[loc_i]).GetNumberFormat();
                }
                else
                {
                    loc_itemFormat = "";
                }

                bool loc_itemSourceLinked;
                if (loc_i < loc_items.Count)
                {
                    loc_itemSourceLinked = ((SeriesItem)loc_items[loc_i]).IsSourceLinked();
                }
                else
                {
                    loc_itemSourceLinked = false;
                }

                loc_text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), axis.TickValues[loc_i], loc_itemFormat, loc_itemSourceLinked);
                loc_color = TextFormatter.ResolveColor(axis.TickValues[loc_i], loc_itemFormat, loc_color);
            }
            else
            {
                loc_text = FormatCellText(axis, axis.TickValues[loc_i]);
                loc_color = TextFormatter.ResolveColor(axis.TickValues[loc_i], loc_labelStyle.GetNumberFormat(), loc_color);
            }

            RectangleF loc_labelBounds = new RectangleF(loc_labelLeft, loc_labelTop, axis.LabelWidth, axis.LabelHeight);
            DrawRotatedString(graphics, Rectangle.Round(loc_labelBounds), loc_text, loc_labelStyle.GetRotation(), loc_labelStyle.GetFont(), loc_color, loc_alignment, TextAlignment.Center);
        }

        // Multi-level columns follow the tick marks only when levels and category items exist and
        // labels are on.
        DrawCategoryTicks(graphics, axis, loc_crossOffset, categoryCount);
        ArrayList[] loc_levels = loc_chart.GetSeriesData().GetCategoryLevels();
        if (loc_levels == null || loc_levels.Length <= 0)
        {
            return;
        }
        if (loc_items.Count <= 0)
        {
            return;
        }
        if (axis.GetTickLabelMode() == LayoutMode2.None)
        {
            return;
        }

        IList loc_firstLevel = loc_levels[0];
        SeriesItem loc_firstItem = (SeriesItem)loc_firstLevel[0];
        string loc_firstText = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), loc_firstItem.GetValue(), loc_firstItem.GetNumberFormat(), loc_firstItem.IsSourceLinked());
        TextMeasurer.MeasureString(axis.GetChart().GetFont(), loc_firstText, 0, loc_labelStyle.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);

        float loc_levelTop;
        // The level columns start at the bottom of the plot, or at its top on a reversed axis.
        if (axis.IsReversed())
        {
            loc_levelTop = loc_corners[0].Y - loc_chart.GetPlotArea().GetHeight();
        }
        else
        {
            loc_levelTop = loc_corners[0].Y;
        }

        // The columns' left edge moves out by one label offset per level plus one, and by the
        // label area width: two levels with an offset of 4 start 12 pixels plus that width left of
        // the axis.
        loc_labelLeft = loc_corners[0].X - loc_labelOffset * (loc_levels.Length + 1) - axis.LabelAreaWidth;
        float loc_axisX = loc_corners[0].X;
        DrawColumns(graphics, loc_levels, true, axis, loc_labelStyle, (double)loc_rowHeight, bounds, loc_labelOffset, loc_axisX, loc_labelLeft, loc_levelTop);
    }
}
