/*
 * Builds axis tick lists and sets up category axes for chart layout. LayoutTickValues fills a list
 * of tick values from a step and a range, always leaving it ordered from largest to smallest, then
 * adds or drops ticks at the ends against the data range. PopulateChartSeries decides how an axis
 * is laid out: scatter and bubble charts go through the scatter path, and other charts go through
 * EnsureNumericSeries first. That method can switch an Auto axis to value layout when every
 * category after the first holds a number, boolean or date. Otherwise the axis is treated as
 * categories numbered from 1.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper {
    private static void LayoutTickValues(ValueAxis axis, int mode, double step, double minimum,
        double maximum, System.Collections.ArrayList values,
        double dataMaximum, double dataMinimum,
        bool autoMaximum, bool autoMinimum, bool alwaysTrim)
    {
        // The chart is read once here and reused by both trimming checks at the end.
        ChartModel2 chart = axis.GetChart();
        AllowsTickTrimming(axis.GetChart());
        values.Clear();

        if (mode == 1)
        {
            // Count down from the maximum.
            double tick = maximum;
            int digits = MathUtil.GetDecimalPlaces(step);
            // The loop goes on until a tick is a full step or more below the minimum, so the
            // lowest tick reaches the minimum. For example, maximum 10, minimum 1 and step 2 give
            // 10, 8, 6, 4, 2, 0.
            while (tick >= minimum || minimum - tick < step)
            {
                // Rounding to the step's decimal places stops float drift from building up, since
                // each step is subtracted from the rounded value.
                tick = Math.Round(tick, digits);
                if (!autoMinimum && tick < axis.GetFixedMinimum())
                    values.Add(axis.GetFixedMinimum());
                else
                    values.Add(tick);
                tick -= step;
            }

            if (autoMinimum)
            {
                double bottom = int.MaxValue;
                if (values.Count > 0)
                    bottom = (double)values[values.Count - 1];

                // The lowest tick is compared with the data minimum through a fixed ratio. For
                // example, maximum 10, bottom 0 and step 2 with a data minimum of 0.4 give
                // (0.4-10)/(0-10)=0.96, which is above the threshold, so -2 is appended. A data
                // minimum of 1 gives 0.9 and adds nothing.
                if (dataMinimum - bottom > step && Math.Round(bottom, 5) != 0d)
                {
                    bottom += step;
                    if ((dataMinimum - maximum) / (bottom - maximum) <= 0.9523809523809523)
                        values.RemoveAt(values.Count - 1);
                }
                else if ((dataMinimum - maximum) / (bottom - maximum) > 0.9523809523809523 && Math.Round(bottom, 5) != 0d)
                {
                    tick = Math.Round(bottom - step, digits);
                    values.Add(tick);
                }
            }
        }
        else if (mode == 2)
        {
            // Count up from the minimum.
            double tick = minimum;
            int digits = MathUtil.GetDecimalPlaces(step);
            // This mirrors the count-down branch. Ticks rise until one is a full step or more
            // above the maximum.
            while (tick <= maximum || tick < maximum + step)
            {
                tick = Math.Round(tick, digits);
                if (!autoMaximum && tick > axis.GetFixedMaximum())
                    values.Add(axis.GetFixedMaximum());
                else
                    values.Add(tick);
                tick += step;
            }

            if (autoMaximum)
            {
                double top = int.MinValue;
                if (values.Count > 0)
                    top = (double)values[values.Count - 1];

                // Here top is compared with zero as it stands, while the count-down branch rounds
                // bottom to 5 places first.
                if (top - dataMaximum > step && top != 0d)
                {
                    top -= step;
                    if ((dataMaximum - minimum) / (top - minimum) <= 0.9523809523809523)
                        values.RemoveAt(values.Count - 1);
                }
                else if ((dataMaximum - minimum) / (top - minimum) > 0.9523809523809523 && top != 0d)
                {
                    tick = Math.Round(top + step, digits);
                    values.Add(tick);
                }
            }

            // The list is built in ascending order, so it is reversed to match the descending
            // order the other branches produce.
            values.Reverse();
        }
        else
        {
            // Count outward from zero.
            double tick = 0d;
            int digits = MathUtil.GetDecimalPlaces(step);
            // Positive ticks start at zero, so zero is always a tick in this mode.
            while (tick <= maximum || tick - maximum < step)
            {
                tick = Math.Round(tick, digits);
                values.Add(tick);
                tick += step;
            }

            if (autoMaximum)
            {
                double top = int.MinValue;
                if (values.Count > 0)
                    top = (double)values[values.Count - 1];

                if (top - dataMaximum > step)
                {
                    top -= step;
                    // Unlike the other modes, the ratio here is taken against the data minimum
                    // rather than the axis minimum.
                    if ((dataMaximum - dataMinimum) / (top - dataMinimum) <= 0.9523809523809523)
                        values.RemoveAt(values.Count - 1);
                }
                else if ((dataMaximum - dataMinimum) / (top - dataMinimum) > 0.9523809523809523)
                {
                    tick = Math.Round(top + step, digits);
                    values.Add(tick);
                }
            }

            // After reversal the list runs from the top tick down to 0. The negative ticks are
            // then appended below it, which keeps the whole list descending.
            values.Reverse();

            // The loop starts one step below zero because zero is already in the list.
            tick = 0d - step;
            while (tick >= minimum || minimum - tick < step)
            {
                tick = Math.Round(tick, digits);
                values.Add(tick);
                tick -= step;
            }

            if (autoMinimum)
            {
                double bottom = int.MaxValue;
                if (values.Count > 0)
                    bottom = (double)values[values.Count - 1];

                if (dataMinimum - bottom > step)
                {
                    bottom += step;
                    if ((dataMinimum - dataMaximum) / (bottom - dataMaximum) <= 0.9523809523809523)
                        values.RemoveAt(values.Count - 1);
                }
                else if ((dataMinimum - dataMaximum) / (bottom - dataMaximum) > 0.9523809523809523)
                {
                    tick = Math.Round(bottom - step, digits);
                    values.Add(tick);
                }
            }
        }

        // With fewer than two ticks there are no separate ends to trim.
        if (values.Count < 2)
            return;

        // Drop a surplus tick at either end.
        if ((alwaysTrim || AllowsTickTrimming(chart))
            && (double)values[0] >= dataMaximum + step
            && (double)values[0] != 0d
            && autoMaximum
            && values.Count > 3)
        {
            // Index 0 is the highest tick because the list is descending. The count check means a
            // trim never leaves fewer than three ticks.
            values.RemoveAt(0);
        }

        if ((alwaysTrim || AllowsTickTrimming(chart))
            && (double)values[values.Count - 1] <= dataMinimum - step
            && (double)values[values.Count - 1] != 0d
            && autoMinimum
            && values.Count > 3)
        {
            // The last entry is the lowest tick. The count is checked again after the first trim,
            // so both ends are dropped only when at least five ticks were present.
            values.RemoveAt(values.Count - 1);
        }
    }

    /// <summary>
    /// Clears labels and fills them again for the axis, then sets the axis range and units. It
    /// returns early for scatter or bubble charts and for axes in value layout.
    /// </summary>
    internal static void PopulateChartSeries(RenderContext3 context, ValueAxis axis, ArrayList labels, Rectangle bounds,
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType, ChartBuilder seriesCollection, bool option)
    {
        labels.Clear();
        ChartModel2 chart = axis.GetChart();
        int itemCount = MaxItemCount(seriesCollection.GetSeriesList());

        if (IsScatterOrBubble(chartType))
        {
            // Any set bounds are cleared here, so the scatter layout works from the bounds
            // computed over all series.
            axis.ClearMinimum();
            axis.ClearMaximum();
            double minimum, maximum;
            ComputeValueBounds(seriesCollection.GetSeriesList(), out minimum, out maximum, axis);
            // Only the first series is passed to the scatter layout.
            LayoutScatterSeries(context, axis, maximum, minimum, labels, chartType, bounds, true, seriesCollection.GetSeries(0));
            return;
        }

        EnsureNumericSeries(axis);
        // EnsureNumericSeries may have just switched the position to Value. In that case the cells
        // are filled as values instead of categories.
        if (axis.GetPosition() == LabelPosition.Value)
        {
            FillChartCells(context, axis, bounds, chartType, seriesCollection, option);
            return;
        }

        ArrayList categories;
        if (axis.GetAxisGroup() != 0)
            categories = chart.GetData().GetSecondaryCategories();
        else
            categories = chart.GetData().GetPrimaryCategories();

        bool numberPoints = true;
        if (categories.Count > 0)
        {
            // Labels are capped at the largest series point count, so extra categories get no
            // label.
            for (int i = 0; i < categories.Count && i < itemCount; i++)
            {
                ChartDataPoint2 category = (ChartDataPoint2)categories[i];
                labels.Add(category.GetValue());
            }
        }
        else if (chartType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pie)
        {
            numberPoints = false;
            // For a pie with no categories, the labels count the first series' points. Placeholder
            // points are also added to the chart's own category list.
            for (int index = 1; index <= seriesCollection.ItemAt(0).GetPoints().Count; index++)
            {
                labels.Add(index);
                categories.Add(new ChartDataPoint2(null, index));
            }
        }
        else
        {
            for (int index = 1; index <= itemCount; index++)
            {
                labels.Add(index);
                categories.Add(new ChartDataPoint2(null, index));
            }
        }

        // Series x values are renumbered 1..n so that each point lines up with a category slot.
        // Pies skip this step.
        if (numberPoints)
        {
            for (int s = 0; s < seriesCollection.Count; s++)
            {
                ChartSeries2 series = seriesCollection.GetSeries(s);
                for (int p = 0; p < series.GetXValues().Count; p++)
                {
                    series.GetXValues().GetItem(p).SetValue(p + 1);
                }
            }
        }

        // The axis runs from 1 to the item count in whole steps, with minor ticks at half steps.
        // For example, 4 items give ticks 1 to 4 and minor ticks every 0.5.
        axis.SetMinimum(1d);
        axis.SetMaximum(itemCount);
        axis.SetMajorUnit(1d);
        axis.SetMinorUnit(axis.GetMajorUnit() / 2d);
    }

    /// <summary>
    /// Switches an Auto axis to value layout when the first category is text that passes
    /// IsValidSheetName and every later non-blank category is a boolean, int, double or date. The
    /// check is skipped when category point arrays exist. With a single category the loop never
    /// runs, so the axis switches.
    /// </summary>
    private static void EnsureNumericSeries(ValueAxis axis)
    {
        if (axis.GetPosition() != LabelPosition.Auto)
            return;

        ChartModel2 chart = axis.GetChart();
        ArrayList categories;
        ArrayList[] categoryPoints;

        if (axis.GetAxisGroup() != 0)
        {
            categories = chart.GetData().GetSecondaryCategories();
            categoryPoints = chart.GetData().GetSecondaryCategoryPoints();
        }
        else
        {
            categories = chart.GetData().GetPrimaryCategories();
            categoryPoints = chart.GetData().GetPrimaryCategoryPoints();
        }

        if (categoryPoints != null)
            return;

        if (categories.Count <= 0)
            return;

        ChartDataPoint2 header = (ChartDataPoint2)categories[0];
        if (!header.HasText())
            return;
        if (!IsValidSheetName(header.GetText()))
            return;

        bool numeric = true;
        for (int i = 1; i < categories.Count; i++)
        {
            ChartDataPoint2 category = (ChartDataPoint2)categories[i];
            // Blank categories are skipped, but null or empty-string values stop the check and
            // keep category layout.
            if (category.IsBlank())
                continue;

            bool empty = false;
            if (category.GetValue() == null)
                empty = true;
            else if (category.GetValue().Equals(""))
                empty = true;

            if (empty)
            {
                numeric = false;
                break;
            }

            TypeCode typeCode = Type.GetTypeCode(category.GetValue().GetType());
            bool check = false;
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    check = true;
                    break;
            }

            if (!check)
            {
                numeric = false;
                break;
            }
        }

        if (numeric)
            axis.SetPosition(LabelPosition.Value);
    }
}
