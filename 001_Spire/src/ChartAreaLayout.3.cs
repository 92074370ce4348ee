/*
 * Computes pixel points for one series of a stacked area chart on one axis group, together with
 * the series directly beneath it in the stack. Category values are parsed as whole numbers,
 * snapped to the axis base unit and placed in horizontal slots measured from the category-axis
 * minimum. Each value is summed with the values of every lower series and then placed relative to
 * the value-axis zero line. Blank points borrow the lower series' point or sit on the given
 * baseline. Error bars are attached only for the requested series, and the per-series point lists
 * go to StackSeriesLabels along with the list this method returns.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartAreaLayout
{
    /// <summary>
    /// The stack position of serie is looked up among the AreaStacked series of axisGroup; realZero
    /// is the y given to blank points that no lower series can fill.
    /// </summary>
    private static ArrayList BuildSeriesLayout(RenderContext3 context, ChartModel2 model, ChartSeries2 serie, Rectangle area, float realZero, AxisGroup axisGroup)
    {
        ArrayList result = new ArrayList();
        ChartType_Chart chartType = ChartType_Chart.AreaStacked;
        ChartBuilder allSeries = model.GetSeriesCollection();

        // With no stacked-area series in this group nothing is laid out and the empty list comes
        // back.
        ChartSeries2 firstSeries = model.GetSeriesCollection().FindFirst(axisGroup, chartType);
        if (firstSeries == null)
            return result;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        ArrayList categories;
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = model.GetPrimaryCategoryAxis();
            valueAxis = model.GetPrimaryValueAxis();
            categories = ChartLayoutHelper.BuildNestedList((IList)model.GetSeriesCollection().GetPrimaryCategories(), model.Uses1904DateSystem());
        }
        else
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
            categories = ChartLayoutHelper.BuildNestedList((IList)model.GetSeriesCollection().GetSecondaryCategories(), model.Uses1904DateSystem());
        }

        // zeroY is the pixel y of value 0: the part of the range above zero, times the height,
        // measured down from the top, or up from the bottom when reversed. Example: min -10, max
        // 30, height 200, top 0 gives 30/40*200 = 150.
        float zeroY;
        if (valueAxis.IsReversed())
            zeroY = area.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;
        else
            zeroY = area.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;

        double yMin = valueAxis.GetMinimum();
        double yMax = valueAxis.GetMaximum();
        bool hasLabels = firstSeries.HasDataLabels();
        LabelFormat labelFormat = firstSeries.GetLabelFormat();
        int categoryCount = categories.Count;
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int axisMin = (int)categoryAxis.GetMinimum();
        int axisMax = (int)categoryAxis.GetMaximum();

        // Between categories, each unit gets its own slot, so a difference of 4 yields 5 slots.
        // Otherwise points sit on slot edges, giving 4 slots, and a zero difference is raised to 1
        // so slotWidth never divides by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || model.IsPlotBetweenCategories())
        {
            slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, axisMax, axisMin, model.Uses1904DateSystem()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, axisMax, axisMin, model.Uses1904DateSystem());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotWidth = (double)area.Width / (double)slotCount;
        ArrayList levels = new ArrayList();
        // stackedSeries is the stack order used to sum the values beneath a series; stackDepth
        // below indexes into it.
        IList stackedSeries = allSeries.GetSeries(axisGroup, new ChartType_Chart[] { chartType });
        ArrayList seriesToLayout = new ArrayList();
        // Only serie and the series just below it are laid out; the lower one's points serve as
        // fallbacks for blanks in serie.
        int seriesPosition = allSeries.IndexOf(serie, axisGroup, new ChartType_Chart[] { chartType });
        ChartSeries2 previousSeries = null;
        if (seriesPosition > 0)
            previousSeries = allSeries.GetSeries(seriesPosition - 1, axisGroup, new ChartType_Chart[] { chartType });
        if (previousSeries != null)
            seriesToLayout.Add(previousSeries);
        seriesToLayout.Add(serie);

        for (int s = 0; s < seriesToLayout.Count; s++)
        {
            ChartSeries2 current = (ChartSeries2)seriesToLayout[s];
            int stackDepth = allSeries.IndexOf(current, axisGroup, new ChartType_Chart[] { chartType });
            int currentIndex = current.GetIndex();
            ArrayList points = new ArrayList();

            // average and deviation are used only by StandardDeviation error bars.
            double average = 0d;
            int averagedCount = 0;
            for (int n = 0; n < categoryCount; n++)
            {
                DataPoint2 point = allSeries.GetSeries(currentIndex).GetPoints().GetPoint(n);
                if (point != null && !point.IsBlank())
                {
                    average += point.GetValue();
                    averagedCount++;
                }
            }
            // Blank and missing points are left out of the sum and the divisor.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }
            // Squared differences come from non-blank points only, but the divisor is
            // categoryCount, blanks included. Example: values 2 and 4 plus one blank give average
            // 3, sum 2, sqrt(2/3) ≈ 0.816.
            double deviation = 0d;
            for (int n = 0; n < categoryCount; n++)
            {
                DataPoint2 point = allSeries.GetSeries(currentIndex).GetPoints().GetPoint(n);
                if (point != null && !point.IsBlank())
                    deviation += (point.GetValue() - average) * (point.GetValue() - average);
            }
            deviation = Math.Sqrt(deviation / categoryCount);

            for (int k = 0; k < categoryCount; k++)
            {
                DataPoint2 dataPoint = allSeries.GetSeries(currentIndex).GetPoints().GetPoint(k);
                // Each category entry must print as integer text, or int.Parse throws.
                int category = int.Parse(categories[k].ToString());
                category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, model.Uses1904DateSystem());
                int offset = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, axisMin, model.Uses1904DateSystem());
                // Example: slotWidth 40 and offset 2 give 80, or 100 when plotting between
                // categories adds half a slot.
                float position = (float)(slotWidth * offset);
                if (categoryAxis.IsBetweenCategories() || model.IsPlotBetweenCategories())
                    position += (float)(slotWidth / 2d);

                float x;
                if (categoryAxis.IsReversed())
                    x = area.X + area.Width - position;
                else
                    x = area.X + position;

                // For the first laid-out series the loop does not run, so the point falls on
                // realZero. For serie, it takes the entry at index k of the lower series' list
                // when that entry is set.
                if (dataPoint == null || dataPoint.IsBlank())
                {
                    PointF fallback = new PointF(x, realZero);
                    int previous = s;
                    while (previous > 0)
                    {
                        object stored = ((ArrayList)levels[previous - 1])[k];
                        if (stored != null)
                        {
                            fallback = (PointF)stored;
                            break;
                        }
                        previous--;
                    }
                    // continue also skips error bars for blank points.
                    InsertPointByX(fallback, points);
                    continue;
                }

                double value = dataPoint.GetValue();
                // Null points beneath are skipped, so they count as zero in the stacked total.
                for (int v = 0; v < stackDepth; v++)
                {
                    DataPoint2 below = ((ChartSeries2)stackedSeries[v]).GetPoints().GetPoint(k);
                    if (below != null)
                        value += below.GetValue();
                }

                // Distance from zeroY scales the absolute total by the value range. Example: total
                // 20, range 40, height 200 gives 100 px, so y = 150 - 100 = 50 when not reversed.
                float y = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.Height;
                if (valueAxis.IsReversed())
                    y = value <= 0d ? zeroY - y : zeroY + y;
                else
                    y = value <= 0d ? zeroY + y : zeroY - y;

                PointF pointF = new PointF(x, y);
                InsertPointByX(pointF, points);

                // The lower series only supplies fallback points and gets no error bars here.
                if (!current.Equals(serie))
                    continue;

                DataLabel2 errorBars = serie.GetErrorBars();
                float plus = 0f;
                float minus = 0f;
                if (errorBars == null)
                    continue;

                double amount = 0d;
                double scaled;
                // Pixels per major unit, with tick labels spread evenly over the height: 200 px
                // and 5 labels give 50 px. Fewer than two labels makes every bar zero long.
                double tickInterval = valueAxis.TickLabels.Count > 1 ? (double)area.Height / (valueAxis.TickLabels.Count - 1) : 0d;
                switch (errorBars.GetErrorType())
                {
                    case TabStop.Custom:
                        // A failed conversion is logged and leaves amount unchanged: 0 for the
                        // plus side, and the plus amount for the minus side. Example: amount 4,
                        // major unit 10, tick 50 gives 20 px.
                        try
                        {
                            amount = errorBars.GetPlusValues().Count <= k ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[k]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        scaled = tickInterval * (amount / valueAxis.GetMajorUnit());
                        // A failed parse leaves plus at 0.
                        float.TryParse(scaled.ToString(), out plus);
                        try
                        {
                            amount = errorBars.GetMinusValues().Count <= k ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[k]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        scaled = tickInterval * (amount / valueAxis.GetMajorUnit());
                        float.TryParse(scaled.ToString(), out minus);
                        break;
                    case TabStop.FixedValue:
                        scaled = tickInterval * (errorBars.GetAmount() / valueAxis.GetMajorUnit());
                        float.TryParse(scaled.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.Percentage:
                        // The point's own value is used here, not the stacked total. Example:
                        // value 30, 10%, major unit 10, tick 50 gives 50*(3*0.1) = 15 px.
                        scaled = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetAmount() / 100d));
                        float.TryParse(scaled.ToString(), out plus);
                        minus = plus;
                        break;
                    // The bar is centered at the height of the series average above zeroY rather
                    // than at the point, and it is added here.
                    case TabStop.StandardDeviation:
                        scaled = tickInterval * (deviation * errorBars.GetAmount() / valueAxis.GetMajorUnit());
                        float.TryParse(scaled.ToString(), out plus);
                        minus = plus;
                        float averageOffset = (float)(average / (yMax - yMin) * area.Height);
                        float centerY = valueAxis.IsReversed() ? zeroY + averageOffset : zeroY - averageOffset;
                        errorBars.AddBar(new PointF(pointF.X, centerY), plus, minus);
                        break;
                    // Standard error ignores the data: 1.2 tick intervals when the area is no
                    // taller than it is wide, otherwise 0.8.
                    case TabStop.StandardError:
                        if (area.Height <= area.Width)
                            plus = (float)(tickInterval * 1.2);
                        else
                            plus = (float)(tickInterval * 0.8);
                        minus = plus;
                        break;
                }

                // StandardDeviation is excluded because its bar was already added at the average's
                // height.
                if (errorBars.GetErrorType() != TabStop.StandardDeviation)
                    errorBars.AddBar(pointF, plus, minus);
            }

            // levels is indexed like seriesToLayout, so with two series level 0 belongs to the
            // lower one.
            levels.Add(points);
        }

        // Label visibility and format come from the group's first stacked series, not from serie.
        StackSeriesLabels(context, (IList)seriesToLayout, (IList)levels, realZero, hasLabels, labelFormat, result, categoryAxis);
        return result;
    }
}
