/*
 * Computes screen points for a stacked series on a category axis, or on a date axis through the
 * private overload, and returns the ArrayList that RenderCurveSegments is given to fill. Both
 * paths pick primary or secondary ranges by the series' axis side, find the zero line inside the
 * bounds, then trace the given series and, when it is not first, the stacked series before it.
 * Each point's height is its own value plus the values of every earlier series in the stacked
 * filter at the same index. Error-bar sizes are recorded only for the given series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry
{
    internal static ArrayList BuildGridLines(RenderContext context, Analyzer analyzer, DataPoint series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        // With fewer than two points the empty list is returned and nothing else runs, including
        // the date path.
        if (pointCount < 2)
        {
            return result;
        }
        AxisSide side = series.GetAxisSide();
        FormatOptions format = FormatOptions.Stacked;
        ValueRange categoryRange;
        ValueRange valueRange;
        if (side == AxisSide.Secondary)
        {
            categoryRange = analyzer.GetSecondaryCategoryRange();
            valueRange = analyzer.GetSecondaryValueRange();
        }
        else
        {
            categoryRange = analyzer.GetPrimaryCategoryRange();
            valueRange = analyzer.GetPrimaryValueRange();
        }
        // Date category axes place points by date offset rather than by index, so they take the
        // overload that ignores pointCount.
        if (categoryRange.GetStepKind() == StepKind2.Date)
        {
            return BuildGridLines(context, analyzer, series, bounds, baseline, side);
        }
        float zeroY;
        // zeroY is the pixel row of value zero: the share of the value span above zero, measured
        // from the top, or from the bottom when the axis is reversed. Example: max 10, min -10,
        // height 200, not reversed gives Y + 10/20*200 = Y + 100.
        if (valueRange.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }
        SeriesCollection allSeries = analyzer.GetSeries();
        bool smoothed = series.IsSmoothed();
        LayoutOptions layout = series.GetLayoutOptions();
        int categoryCount = pointCount;
        // A fixed axis maximum sets how many category slots divide the width, even when pointCount
        // differs.
        if (categoryRange.HasFixedMaximum)
        {
            categoryCount = (int)categoryRange.GetMaximum();
        }
        int intervals;
        // Cross-between axes and charts with bars give each category its own slot, so there are as
        // many intervals as categories. Otherwise points sit on the slot edges and there is one
        // fewer. The floor of 1 keeps a single category from dividing by zero.
        if (categoryRange.IsCrossBetween() || analyzer.HasBars())
        {
            intervals = categoryCount;
        }
        else
        {
            intervals = categoryCount - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }
        double step = (double)bounds.Width / (double)intervals;
        ArrayList pointLists = new ArrayList();
        // stackedSeries lists the stacked series on this side in order; its first stackIndex
        // entries are the ones summed under the current series.
        IList stackedSeries = allSeries.Filter(side, new FormatOptions[] { format });
        ArrayList seriesToDraw = new ArrayList();
        int seriesIndex = allSeries.IndexOf(series, side, new FormatOptions[] { format });
        DataPoint previous = null;
        // When the series is not the first in the stack, the one just before it is traced too, and
        // listed first, so both point lists reach RenderCurveSegments together.
        if (seriesIndex > 0)
        {
            previous = allSeries.GetByIndex(seriesIndex - 1, side, new FormatOptions[] { format });
        }
        if (previous != null)
        {
            seriesToDraw.Add(previous);
        }
        seriesToDraw.Add(series);
        for (int i = 0; i < seriesToDraw.Count; i++)
        {
            DataPoint current = (DataPoint)seriesToDraw[i];
            int stackIndex = allSeries.IndexOf(current, side, new FormatOptions[] { format });
            int dataIndex = current.GetSeriesIndex();
            ArrayList points = new ArrayList();
            // Values are read through the series' own data index, while stacking uses its position
            // in the stacked filter; the two can differ.
            ChartSheet elements = allSeries.GetByIndex(dataIndex).GetPoints();
            for (int j = 0; j < pointCount; j++)
            {
                ChartElement element = elements.GetPoint(j);
                // x is one step per index plus one pixel, with a half step more when categories
                // have slots. Example: width 400 and 4 intervals give step 100, so j = 2 gives
                // 201, or 251 with slots. Reversed category axes measure it from the right edge.
                double x = (float)step * j + 1f;
                if (categoryRange.IsCrossBetween() || analyzer.HasBars())
                {
                    x += (float)(step / 2d);
                }
                if (!categoryRange.IsReversed())
                {
                    x = bounds.X + x;
                }
                else
                {
                    x = bounds.X + bounds.Width - x;
                }
                // A missing value is placed on the baseline so the list keeps one point per index.
                if (element == null)
                {
                    points.Add(new PointF((float)x, baseline));
                    continue;
                }
                double value = element.Left();
                double total = value;
                // Sums this index's values from every stacked series ahead of the current one,
                // skipping missing points, so the point sits on top of them.
                for (int k = 0; k < stackIndex; k++)
                {
                    ChartElement below = ((DataPoint)stackedSeries[k]).GetPoints().GetPoint(j);
                    if (below != null)
                    {
                        total += below.Left();
                    }
                }
                // The stacked total becomes a height from zeroY, going up for positive totals and
                // down for zero or negative ones, swapped on a reversed value axis. Example: total
                // 5 with span 20 and height 200 is 50 pixels above zeroY.
                float y = (float)Math.Abs(total) / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                if (valueRange.IsReversed())
                {
                    y = total <= 0d ? zeroY - y : zeroY + y;
                }
                else
                {
                    y = total <= 0d ? zeroY + y : zeroY - y;
                }
                PointF point = new PointF((float)x, (float)y);
                points.Add(point);
                // Error bars are attached only to the requested series, not to the earlier series
                // traced for the stack.
                if (!current.Equals(series))
                {
                    continue;
                }
                AxisScale errorBars = series.GetScale();
                if (errorBars == null)
                {
                    continue;
                }
                double plus = 0d;
                double minus = 0d;
                switch (errorBars.GetKind())
                {
                    case Alignment2.Custom:
                        // Custom amounts are read per point; an index beyond either list counts as
                        // 0.
                        plus = errorBars.GetPlusValues().Count > j ? errorBars.ToDouble(errorBars.GetPlusValues()[j]) : 0d;
                        minus = errorBars.GetMinusValues().Count > j ? errorBars.ToDouble(errorBars.GetMinusValues()[j]) : 0d;
                        break;
                    case Alignment2.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case Alignment2.Percentage:
                        // Percentage amounts use the series' own value, not the stacked total.
                        // Example: amount 10 and value -40 give 4 both ways.
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }
                // Error amounts are scaled to pixels by the same value span as the points and
                // passed with the stacked point they belong to.
                float plusHeight = (float)plus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                float minusHeight = (float)minus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                errorBars.AddBar(point, plusHeight, minusHeight);
            }
            pointLists.Add(points);
        }
        RenderCurveSegments(context, seriesToDraw, pointLists, baseline, smoothed, layout, result, categoryRange, bounds);
        return result;
    }

    /// <summary>
    /// Date-axis version: the x of each point comes from its category date's offset from the axis
    /// minimum in the axis base unit. It returns an empty list when the side has no stacked series.
    /// </summary>
    private static ArrayList BuildGridLines(RenderContext context, Analyzer analyzer, DataPoint series, Rectangle bounds, float baseline, AxisSide side)
    {
        ArrayList result = new ArrayList();
        FormatOptions format = FormatOptions.Stacked;
        SeriesCollection allSeries = analyzer.GetSeries();
        DataPoint first = analyzer.GetSeries().GetFirst(side, format);
        if (first == null)
        {
            return result;
        }
        ValueRange categoryRange;
        ValueRange valueRange;
        ArrayList categories;
        if (side == AxisSide.Secondary)
        {
            categoryRange = analyzer.GetSecondaryCategoryRange();
            valueRange = analyzer.GetSecondaryValueRange();
            // Category values are converted with the workbook's 1904 date setting so they match
            // the axis minimum and maximum.
            categories = ArrayUtil.ToDateList(analyzer.GetSeries().GetSecondaryCategories(), analyzer.UseDate1904());
        }
        else
        {
            categoryRange = analyzer.GetPrimaryCategoryRange();
            valueRange = analyzer.GetPrimaryValueRange();
            categories = ArrayUtil.ToDateList(analyzer.GetSeries().GetPrimaryCategories(), analyzer.UseDate1904());
        }
        float zeroY;
        if (valueRange.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
        }
        bool smoothed = first.IsSmoothed();
        LayoutOptions layout = first.GetLayoutOptions();
        int categoryCount = categories.Count;
        Grid2 baseUnit = categoryRange.GetBaseUnit();
        int minimum = (int)categoryRange.GetMinimum();
        int maximum = (int)categoryRange.GetMaximum();
        int intervals;
        // CountUnits between the axis maximum and minimum sets the interval count, plus one slot
        // when categories sit between ticks or bars are present, and at least 1 otherwise.
        if (categoryRange.IsCrossBetween() || analyzer.HasBars())
        {
            intervals = ChartRenderer.CountUnits(baseUnit, maximum, minimum, analyzer.UseDate1904()) + 1;
        }
        else
        {
            intervals = ChartRenderer.CountUnits(baseUnit, maximum, minimum, analyzer.UseDate1904());
            if (intervals == 0)
            {
                intervals = 1;
            }
        }
        double step = (double)bounds.Width / (double)intervals;
        ArrayList pointLists = new ArrayList();
        IList stackedSeries = allSeries.Filter(side, new FormatOptions[] { format });
        ArrayList seriesToDraw = new ArrayList();
        int seriesIndex = allSeries.IndexOf(series, side, new FormatOptions[] { format });
        DataPoint previous = null;
        if (seriesIndex > 0)
        {
            previous = allSeries.GetByIndex(seriesIndex - 1, side, new FormatOptions[] { format });
        }
        if (previous != null)
        {
            seriesToDraw.Add(previous);
        }
        seriesToDraw.Add(series);
        for (int i = 0; i < seriesToDraw.Count; i++)
        {
            DataPoint current = (DataPoint)seriesToDraw[i];
            int stackIndex = allSeries.IndexOf(current, side, new FormatOptions[] { format });
            int dataIndex = current.GetSeriesIndex();
            ArrayList points = new ArrayList();
            // One point is made per category entry rather than per pointCount.
            for (int j = 0; j < categoryCount; j++)
            {
                ChartElement element = allSeries.GetByIndex(dataIndex).GetPoints().GetPoint(j);
                // Each category date is parsed back to an integer, aligned to the base unit, and
                // counted in units from the axis minimum to get its slot offset.
                int date = int.Parse(categories[j].ToString());
                date = ChartRenderer.AlignToUnit(baseUnit, date, analyzer.UseDate1904());
                int offset = ChartRenderer.CountUnits(baseUnit, date, minimum, analyzer.UseDate1904());
                float x = (float)(step * offset);
                ChartRenderer.CountUnits(baseUnit, ChartRenderer.AlignToUnit(categoryRange.GetBaseUnit(), categoryRange.GetMajorUnitScale(), (int)categoryRange.GetMajorUnit(), date, analyzer.UseDate1904()), date, analyzer.UseDate1904());
                if (categoryRange.IsCrossBetween() || analyzer.HasBars())
                {
                    x += (float)(step / 2d);
                }
                float px;
                if (!categoryRange.IsReversed())
                {
                    px = bounds.X + x;
                }
                else
                {
                    px = bounds.X + bounds.Width - x;
                }
                if (element == null)
                {
                    points.Add(new PointF(px, baseline));
                    continue;
                }
                double value = element.Left();
                double total = value;
                for (int k = 0; k < stackIndex; k++)
                {
                    ChartElement below = ((DataPoint)stackedSeries[k]).GetPoints().GetPoint(j);
                    if (below != null)
                    {
                        total += below.Left();
                    }
                }
                float py = (float)Math.Abs(total) / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                if (valueRange.IsReversed())
                {
                    py = total <= 0d ? zeroY - py : zeroY + py;
                }
                else
                {
                    py = total <= 0d ? zeroY + py : zeroY - py;
                }
                PointF point = new PointF(px, py);
                // Points are inserted before the first one with a larger X, so the list is ordered
                // left to right even when the category dates are not. Points for missing values
                // are appended directly at the baseline without this ordering.
                if (points.Count != 0)
                {
                    int index = 0;
                    for (; index < points.Count; index++)
                    {
                        if (points[index] == null)
                        {
                            continue;
                        }
                        PointF existing = (PointF)points[index];
                        if (point.X < existing.X)
                        {
                            points.Insert(index, point);
                            break;
                        }
                    }
                    // Having passed every stored point without inserting means the new point has
                    // the largest X so far, so it goes at the end.
                    if (index == points.Count)
                    {
                        points.Add(point);
                    }
                }
                else
                {
                    points.Add(point);
                }
                if (!current.Equals(series))
                {
                    continue;
                }
                // Error bars are handled as in the index-based method, using the date-placed
                // point.
                AxisScale errorBars = series.GetScale();
                if (errorBars == null)
                {
                    continue;
                }
                double plus = 0d;
                double minus = 0d;
                switch (errorBars.GetKind())
                {
                    case Alignment2.Custom:
                        plus = errorBars.GetPlusValues().Count > j ? errorBars.ToDouble(errorBars.GetPlusValues()[j]) : 0d;
                        minus = errorBars.GetMinusValues().Count > j ? errorBars.ToDouble(errorBars.GetMinusValues()[j]) : 0d;
                        break;
                    case Alignment2.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case Alignment2.Percentage:
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }
                float plusHeight = (float)plus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                float minusHeight = (float)minus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
                errorBars.AddBar(point, plusHeight, minusHeight);
            }
            pointLists.Add(points);
        }
        // The same RenderCurveSegments call as the index-based path receives the sorted lists and
        // fills result.
        RenderCurveSegments(context, seriesToDraw, pointLists, baseline, smoothed, layout, result, categoryRange, bounds);
        return result;
    }
}
