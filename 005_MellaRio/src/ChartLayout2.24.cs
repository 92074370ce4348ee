/*
 * Lays out and draws the bars of one bar-chart series, one rectangle per data point, and returns a
 * record for each bar that survives clipping. LayoutCells picks the primary or secondary axis pair
 * from the chart's axis group. When the category axis label position is Between, it hands the
 * whole job to LayoutBarSegments. Otherwise it turns each point's value into a signed height
 * measured from base_y and clips the rectangle to the plot area. It renders error bars when
 * configured, draws each non-zero bar through DrawBarSegment, and collects an object array for the
 * bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    internal static ArrayList LayoutCells(RenderContext2 context, ChartModel3 chart, Rectangle plot_area, float base_y, double cross_value, int default_count)
    {
        ArrayList a = new ArrayList();
        ChartModel4 chart_model = chart.GetChartModel();
        SeriesCollection chart_series = chart_model.GetSeriesCollection();
        LegendPosition axis_group = chart.GetAxisGroup();

        ChartSeries2 category_axis;
        ChartSeries2 value_axis;
        int bar_count;
        if (axis_group == LegendPosition.Primary)
        {
            category_axis = chart_model.GetPrimaryCategoryAxis();
            value_axis = chart_model.GetPrimaryValueAxis();
            bar_count = chart_series.GetSeriesCount(LegendPosition.Primary);
        }
        else
        {
            category_axis = chart_model.GetSecondaryCategoryAxis();
            value_axis = chart_model.GetSecondaryValueAxis();
            bar_count = chart_series.GetSeriesCount(LegendPosition.Secondary);
        }

        if (category_axis.GetLabelPosition() == LabelPosition2.Between)
            return LayoutBarSegments(context, chart, plot_area, base_y, cross_value);

        // On a log-scale value axis the limits and the cross value are moved to Log10 space, so
        // heights are measured along the log axis.
        double lim_max = value_axis.IsLogScale() ? MathHelper.Log10(value_axis.GetMaxValue()) : value_axis.GetMaxValue();
        double lim_min = value_axis.IsLogScale() ? MathHelper.Log10(value_axis.GetMinValue()) : value_axis.GetMinValue();
        cross_value = value_axis.IsLogScale() ? MathHelper.Log10(cross_value) : cross_value;

        // Without a group model, bars do not overlap and the gap is 1.5 bar widths; group values
        // are percentages, so 150 becomes 1.5.
        float overlap = 0f;
        float gap_width = 1.5f;
        ChartModel3 group_model = chart_model.GetSeriesCollection().GetGroupModel(axis_group);
        if (group_model != null)
        {
            overlap = group_model.GetOverlap() / 100f;
            gap_width = group_model.GetGapWidth() / 100f;
        }

        int category_count = default_count;
        // A set maximum on the category axis overrides default_count and is truncated to an int.
        if (category_axis.MaxValueSet)
            category_count = (int)category_axis.GetMaxValue();

        int slot_count;
        // Between tick marks, each category owns a full slot. On the tick marks, n categories span
        // only n-1 intervals, so 5 categories give 4 slots. A single category is floored to 1 slot
        // so x_step never divides by zero.
        if (category_axis.IsBetweenTickMarks() || chart_model.IsCategoryBetween())
        {
            slot_count = category_count;
        }
        else
        {
            slot_count = category_count - 1;
            if (slot_count == 0)
                slot_count = 1;
        }

        double x_step = (double)plot_area.Width / (double)slot_count;
        // A result of -1 means the chart is not among the bar series of this axis group, and an
        // empty list is returned.
        int series_index = chart_series.GetSeriesIndex(chart, axis_group, new TokenKind[] { TokenKind.Bar });
        if (series_index == -1)
            return a;

        int color_index = chart.GetIndex();
        DataPointCollection2 points = chart.GetDataPoints();
        for (int iterator_j = 0; iterator_j < points.Count; iterator_j++)
        {
            DataPoint3 point = points.GetAt(iterator_j);
            // Each slot holds bar_count bars, less their shared overlaps, plus one gap. For x_step
            // 100, two series, overlap 0 and gap 1.5, the bar width is 100/3.5 ≈ 28.57 and the gap
            // ≈ 42.86. Series 1 then shifts by 28.57, so x = 100*j + 21.43 + 28.57.
            float bar_width = (float)x_step / (bar_count - overlap * (bar_count - 1) + gap_width);
            float overlap_width = bar_width * overlap;
            float gap = bar_width * gap_width;
            float shift = series_index * (bar_width - overlap_width);
            float x = (float)x_step * iterator_j + gap / 2f + shift;
            // When points sit on the tick marks, the cluster moves left by half a step so it
            // straddles the tick.
            if (!category_axis.IsBetweenTickMarks() && !chart_model.IsCategoryBetween())
                x -= (float)(x_step / 2d);

            if (!category_axis.IsReversed())
                x = plot_area.X + x;
            else
                x = plot_area.X + plot_area.Width - x - bar_width;

            if (point == null || point.IsEmpty())
                continue;

            double value = point.GetValue();
            // The height is signed: with limits 0..10, cross 0, value 5 and a plot height of 200,
            // it is -100.
            float height = (float)(cross_value - value) / (float)(lim_max - lim_min) * plot_area.Height;
            bool zero_height = false;
            if (height == 0f)
                zero_height = true;

            BarSeries error_bars = chart.GetBarSeries();
            if (error_bars != null && error_bars.GetDirection() != FlagKind.None)
            {
                PointF anchor = new PointF(x + bar_width / 2f, base_y);
                double plus_value = 0d;
                double minus_value = 0d;
                // Custom mode reads per-point lists and uses 0 past their end. Fixed mode uses one
                // amount for both directions. Percentage mode scales |value|, so an amount of 10
                // with a value of -40 gives 4.
                switch (error_bars.GetMode())
                {
                    case LabelMode.Custom:
                        plus_value = error_bars.GetPlusValues().Count > iterator_j ? error_bars.ToDouble(error_bars.GetPlusValues()[iterator_j]) : 0d;
                        minus_value = error_bars.GetMinusValues().Count > iterator_j ? error_bars.ToDouble(error_bars.GetMinusValues()[iterator_j]) : 0d;
                        break;
                    case LabelMode.Fixed:
                        plus_value = error_bars.GetAmount();
                        minus_value = plus_value;
                        break;
                    case LabelMode.Percentage:
                        plus_value = error_bars.GetAmount() * Math.Abs(value) / 100d;
                        minus_value = plus_value;
                        break;
                }

                float plus_height = (float)plus_value / (float)(lim_max - lim_min) * plot_area.Height;
                float minus_height = (float)minus_value / (float)(lim_max - lim_min) * plot_area.Height;
                // The anchor starts at the bar's horizontal centre on base_y and moves by the
                // signed height to the bar's value end.
                if (value_axis.IsReversed())
                    anchor.Y -= height;
                else
                    anchor.Y += height;
                error_bars.Render(anchor, plus_height, minus_height);
            }

            float y = base_y;
            // Both branches leave a positive height with y as the top edge. For -100 on a normal
            // axis, y becomes base_y - 100, so the bar rises from the base.
            if (value_axis.IsReversed())
            {
                if (height < 0f)
                    height = -height;
                else
                    y -= height;
            }
            else if (height < 0f)
            {
                height = -height;
                y -= height;
            }

            // One pixel is added to the height; the top is then clipped to the plot. The bottom is
            // trimmed only when it overshoots by more than one pixel.
            RectangleF rectangle = new RectangleF(x, y, bar_width, (float)height + 1f);
            if (rectangle.Y < plot_area.Y)
            {
                rectangle.Height -= plot_area.Y - rectangle.Y;
                rectangle.Y = (float)plot_area.Y;
            }
            if (rectangle.Bottom > plot_area.Bottom + 1)
                rectangle.Height -= rectangle.Bottom - plot_area.Bottom;

            if (!(rectangle.Right >= plot_area.X) || !(rectangle.Left <= plot_area.Right))
                continue;

            if (rectangle.X < plot_area.X)
            {
                rectangle.Width -= plot_area.X - rectangle.X;
                rectangle.X = (float)plot_area.X;
            }
            else if (rectangle.Right > plot_area.Right)
            {
                rectangle.Width -= rectangle.Right - plot_area.Right;
            }

            // Bars clipped narrower than about a third of their width are dropped. For a width of
            // 28.57, a bar needs at least 8.19 pixels.
            if (!(rectangle.Width + 1f >= (bar_width - 1f) / 3f))
                continue;

            // Zero-height bars are not drawn but are still recorded.
            if (!zero_height)
                DrawBarSegment(context, point, rectangle, chart_model.GetPalette(chart.GetColorScheme()).GetColor(color_index), base_y, value_axis);

            bool painting_normal_order;
            // The flag is true when the bar lies above base_y; for a zero value it follows the
            // value axis direction.
            if (rectangle.Y < base_y)
                painting_normal_order = true;
            else if (value == 0d)
                painting_normal_order = !value_axis.IsReversed();
            else
                painting_normal_order = false;

            a.Add(new object[] {
                color_index,
                iterator_j,
                rectangle,
                category_axis,
                painting_normal_order
            });
        }
        return a;
    }
}
