/*
 * Lays out horizontal bar slices for a chart: category positions are measured upward from the axis
 * bottom, and value lengths are measured from an origin along the value axis. Each builder walks
 * categories or date periods, then series in sorted order. It skips null, hidden or empty points,
 * converts values to pixel lengths, hands each bar to LayoutSlice and records a label anchor. All
 * anchors go to PlaceLabels once, at the end. BuildLayout places series side by side within a date
 * period, while the other builders give all series at a category one shared bar slot, with extents
 * taken from GeometryHelper. BuildRowLayout and BuildSegmentLayout compute the value-axis origin
 * themselves and hand date category axes to BuildColumnLayout and ArrangeSlices.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// Lays out one bar per series per date period, side by side. origin goes unchanged to
    /// LayoutSlice and the label calculation, and baseValue is the value at which a bar has zero
    /// length.
    /// </summary>
    private static void BuildLayout(RenderContext context, ChartModel2 data, float origin, double baseValue)
    {
        NodeList seriesList = data.GetSeries();
        AxisInfo axisInfo = data.GetAxisInfo();
        int seriesCount = seriesList.Count;
        AxisRange valueAxis = data.GetValueAxis();
        AxisRange categoryAxis = data.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        // Category axis bounds are date serials truncated to int. The slot count is the period
        // difference plus one so both end periods are counted; for example, a difference of 2
        // gives 3 slots.
        int maxDate = (int)categoryAxis.GetMaximum();
        int minDate = (int)categoryAxis.GetMinimum();
        CropMode baseUnit = categoryAxis.GetBaseUnit();
        int periodCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, data.Is1904DateSystem()) + 1;
        float categoryStep = axisInfo.GetCategoryLength() / periodCount;
        // Width is sized for periodCount slots holding seriesCount bars each, unlike the
        // shared-slot builders below, which pass 1.
        float barWidth = data.GetAxisInfo().GetBarWidth(true, periodCount, seriesCount);
        float barOffset = data.GetAxisInfo().GetBarOffset();
        // The gap is a percentage of one bar width, and half of it is applied before the first bar
        // of each slot.
        float gap = barWidth * data.GetGapWidth() / 100f;
        // dateIndex indexes this list and also serves as the point index into every series.
        ArrayList dates = ListHelper.CollectDateKeys(data.GetSeries().GetNodes(), data.Is1904DateSystem());
        int dateCount = dates.Count;
        for (int dateIndex = 0; dateIndex < dateCount; dateIndex++)
        {
            // On a reversed category axis, dates are read back to front so that each date stays
            // paired with the pointIndex mirrored below.
            int dateSlot = categoryAxis.IsReversed() ? dateCount - 1 - dateIndex : dateIndex;
            // Entries are held as objects and round-tripped through ToString, so a non-integer
            // entry makes int.Parse throw FormatException.
            int date = int.Parse(dates[dateSlot].ToString());
            // Snapping to the period start puts several dates that fall in one period into the
            // same slot.
            date = LayoutEngine.GetPeriodStart(baseUnit, date, data.Is1904DateSystem());
            int periodIndex = LayoutEngine.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), data.Is1904DateSystem());
            if (categoryAxis.IsReversed())
            {
                // The period of the mirrored point's date is mirrored across the slot grid.
                periodIndex = periodCount - 1 - periodIndex;
            }
            // position ends up one bar width below the slot's lower edge because the series loop
            // subtracts barWidth before using it. For example, with bottom 300, step 50,
            // periodIndex 2, gap 10 and barWidth 20, the result is 300 - 105 + 20 = 215, so the
            // first series sits at 195 and the next at 175.
            float offset = categoryStep * periodIndex;
            float position = offset + gap / 2f;
            position = data.GetAxisInfo().GetBottom() - position + barWidth;
            IList sortedSeries = seriesList.GetSortedNodes();
            for (int i = 0; i < sortedSeries.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[i];
                int seriesIndex = series.IndexInParent();
                // The decrement runs before the skip test, so a hidden or empty point still uses
                // up its slot and later series keep their positions.
                position -= barWidth;
                DataSeries points = series.Values2();
                int pointIndex = dateIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = dateCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsHidden() || point.IsEmpty())
                {
                    continue;
                }
                // The point value passes through the axis transform before scaling, while
                // baseValue is subtracted as given.
                double value = valueAxis.TransformValue(point.GetValue());
                // The length is the value's share of the axis range times the pixel length, so a
                // value below baseValue gives a negative length.
                float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }
                // The last argument is NaN here, whereas the shared-slot builders pass the end
                // value that GeometryHelper produced.
                LayoutSlice(context, point, data, position, barWidth, barOffset, origin, length, double.NaN);
                PointF labelPoint = ComputeLabelPoint(data, position, barWidth, barOffset, origin, length);
                // Each label record holds the series index, point index and anchor, and
                // PlaceLabels receives the records in traversal order.
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
        }
        PlaceLabels(context, data, labels);
    }

    /// <summary>
    /// Lays out one shared bar slot per category for every series. It first computes the value-axis
    /// origin used by both the category and date paths.
    /// </summary>
    internal static void BuildRowLayout(RenderContext context, ChartModel2 data, double baseValue, int categoryCount)
    {
        NodeList seriesList = data.GetSeries();
        AxisRange valueAxis = data.GetValueAxis();
        AxisRange categoryAxis = data.GetCategoryAxis();
        float origin;
        // origin is the pixel offset of zero from the left edge. For example, with min -20, max 80
        // and valueLength 200, 20/100*200 puts zero at left + 40. Reversed, |80|/100*200 gives
        // 160, because the axis then runs from max at the left.
        if (!data.GetValueAxis().IsReversed())
        {
            origin = data.GetAxisInfo().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * data.GetAxisInfo().GetValueLength();
        }
        else
        {
            origin = data.GetAxisInfo().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * data.GetAxisInfo().GetValueLength();
        }
        // Date category axes use period slots instead of categoryCount, so they go to
        // BuildColumnLayout with the same origin.
        if (categoryAxis.GetKind() == AxisKind.Date)
        {
            BuildColumnLayout(context, data, origin, baseValue);
            return;
        }
        ArrayList labels = new ArrayList();
        // With a categoryCount of zero the step is not finite, but the loop below does not run.
        float categoryStep = data.GetAxisInfo().GetCategoryLength() / categoryCount;
        // The width is sized for one bar per slot because every series in a category shares the
        // same position.
        float barWidth = data.GetAxisInfo().GetBarWidth(true, categoryCount, 1);
        float barOffset = data.GetAxisInfo().GetBarOffset();
        float gap = barWidth * data.GetGapWidth() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            // Slices for one category are collected first and laid out only after every series has
            // been visited, in the order InsertLabel leaves them.
            ArrayList slices = new ArrayList();
            IList sortedSeries = seriesList.GetSortedNodes();
            for (int i = 0; i < sortedSeries.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[i];
                int seriesIndex = series.IndexInParent();
                // There is no per-series offset, so each series in the category gets the same
                // position.
                float position = categoryStep * category + gap / 2f;
                position = data.GetAxisInfo().GetBottom() - position;
                DataSeries points = series.Values2();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    // On a reversed axis, category 0 reads the last point, which flips the
                    // on-screen order while slot positions stay fixed.
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsHidden() || point.IsEmpty())
                {
                    continue;
                }
                double start = point.GetValue();
                double end;
                // GeometryHelper reworks start in place and supplies end from the sorted series at
                // this point index. A false result drops the point, with neither a slice nor a
                // label.
                if (!GeometryHelper.TryAdjustSpacing(ref start, out end, sortedSeries, i, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                // Both values are scaled as shares of the axis range in pixels, without
                // subtracting the axis minimum or baseValue.
                float startLength = (float)start / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                float endLength = (float)end / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                float barStart;
                if (!valueAxis.IsReversed())
                {
                    // The bar begins at origin shifted by end minus start. When reversed, the
                    // shift goes left and startLength is negated so the bar extends leftward.
                    barStart = origin + (endLength - startLength);
                }
                else
                {
                    barStart = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                // The record's element types (DataPoint, float, float, float, double) must match
                // the unboxing casts before LayoutSlice. Storing any of them as a different
                // numeric type makes those casts throw InvalidCastException.
                InsertLabel(start, new object[] { point, position, barStart, startLength, end }, slices, valueAxis);
                // Label anchors are recorded in series order even though InsertLabel may order the
                // slices differently.
                PointF labelPoint = ComputeSliceAnchor(data, position, barWidth, barOffset, barStart, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
            for (int j = 0; j < slices.Count; j++)
            {
                object[] slice = (object[])slices[j];
                DataPoint slicePoint = (DataPoint)slice[0];
                LayoutSlice(context, slicePoint, data, (float)slice[1], barWidth, barOffset, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        PlaceLabels(context, data, labels);
    }

    /// <summary>
    /// The date-axis counterpart of BuildRowLayout finds slots from date periods as BuildLayout
    /// does, but all series share one bar per slot.
    /// </summary>
    private static void BuildColumnLayout(RenderContext context, ChartModel2 data, float origin, double baseValue)
    {
        NodeList seriesList = data.GetSeries();
        AxisRange valueAxis = data.GetValueAxis();
        AxisRange categoryAxis = data.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maxDate = (int)categoryAxis.GetMaximum();
        int minDate = (int)categoryAxis.GetMinimum();
        CropMode baseUnit = categoryAxis.GetBaseUnit();
        int periodCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, data.Is1904DateSystem()) + 1;
        float categoryStep = data.GetAxisInfo().GetCategoryLength() / periodCount;
        // One bar per period slot, matching the shared position below.
        float barWidth = data.GetAxisInfo().GetBarWidth(true, periodCount, 1);
        float barOffset = data.GetAxisInfo().GetBarOffset();
        float gap = barWidth * data.GetGapWidth() / 100f;
        ArrayList dates = ListHelper.CollectDateKeys(data.GetSeries().GetNodes(), data.Is1904DateSystem());
        int dateCount = dates.Count;
        for (int dateIndex = 0; dateIndex < dateCount; dateIndex++)
        {
            ArrayList slices = new ArrayList();
            // Mirrors the date read under a reversed axis so that it matches the mirrored
            // pointIndex below.
            int dateSlot = categoryAxis.IsReversed() ? dateCount - 1 - dateIndex : dateIndex;
            int date = int.Parse(dates[dateSlot].ToString());
            date = LayoutEngine.GetPeriodStart(baseUnit, date, data.Is1904DateSystem());
            int periodIndex = LayoutEngine.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), data.Is1904DateSystem());
            if (categoryAxis.IsReversed())
            {
                periodIndex = periodCount - 1 - periodIndex;
            }
            float offset = categoryStep * periodIndex;
            float position = offset + gap / 2f;
            // Unlike BuildLayout, no barWidth is added back, because no series shifts the
            // position.
            position = data.GetAxisInfo().GetBottom() - position;
            IList sortedSeries = seriesList.GetSortedNodes();
            for (int i = 0; i < sortedSeries.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[i];
                int seriesIndex = series.IndexInParent();
                DataSeries points = series.Values2();
                int pointIndex = dateIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = dateCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsHidden() || point.IsEmpty())
                {
                    continue;
                }
                double start = point.GetValue();
                double end;
                // As in BuildRowLayout, a false result skips the point, and start is rewritten
                // before scaling.
                if (!GeometryHelper.TryAdjustSpacing(ref start, out end, sortedSeries, i, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                float startLength = (float)start / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                float endLength = (float)end / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                float barStart;
                if (!valueAxis.IsReversed())
                {
                    barStart = origin + (endLength - startLength);
                }
                else
                {
                    barStart = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                // The record layout must match the unboxing casts in the slice loop below.
                InsertLabel(start, new object[] { point, position, barStart, startLength, end }, slices, valueAxis);
                PointF labelPoint = ComputeSliceAnchor(data, position, barWidth, barOffset, barStart, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
            for (int j = 0; j < slices.Count; j++)
            {
                object[] slice = (object[])slices[j];
                DataPoint slicePoint = (DataPoint)slice[0];
                LayoutSlice(context, slicePoint, data, (float)slice[1], barWidth, barOffset, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        PlaceLabels(context, data, labels);
    }

    /// <summary>
    /// Percent variant of BuildRowLayout, in which each point's extent is scaled by the total
    /// across series at that category.
    /// </summary>
    internal static void BuildSegmentLayout(RenderContext context, ChartModel2 data, double baseValue, int categoryCount)
    {
        NodeList seriesList = data.GetSeries();
        AxisRange valueAxis = data.GetValueAxis();
        AxisRange categoryAxis = data.GetCategoryAxis();
        float origin;
        if (!data.GetValueAxis().IsReversed())
        {
            origin = data.GetAxisInfo().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * data.GetAxisInfo().GetValueLength();
        }
        else
        {
            origin = data.GetAxisInfo().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * data.GetAxisInfo().GetValueLength();
        }
        if (categoryAxis.GetKind() == AxisKind.Date)
        {
            // Date category axes go to ArrangeSlices with the computed origin.
            ArrangeSlices(context, data, origin, baseValue);
            return;
        }
        ArrayList labels = new ArrayList();
        float categoryStep = data.GetAxisInfo().GetCategoryLength() / categoryCount;
        float barWidth = data.GetAxisInfo().GetBarWidth(true, categoryCount, 1);
        float barOffset = data.GetAxisInfo().GetBarOffset();
        float gap = barWidth * data.GetGapWidth() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList slices = new ArrayList();
            IList sortedSeries = seriesList.GetSortedNodes();
            for (int i = 0; i < sortedSeries.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[i];
                int seriesIndex = series.IndexInParent();
                float position = categoryStep * category + gap / 2f;
                position = data.GetAxisInfo().GetBottom() - position;
                DataSeries points = series.Values2();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsHidden() || point.IsEmpty())
                {
                    continue;
                }
                // The total is taken over all sorted series at this point index. A zero total
                // skips the point, which also keeps the divisions below from dividing by zero.
                double sum = GeometryHelper.SumAbsoluteDeltas(sortedSeries, pointIndex);
                if (sum == 0d)
                {
                    continue;
                }
                double start = point.GetValue();
                double end;
                if (!GeometryHelper.TryAdjustSpacingByPercent(ref start, out end, sortedSeries, i, pointIndex, valueAxis, sum))
                {
                    continue;
                }
                // Values become percentages of the total before pixel scaling. For example, start
                // 30 with sum 120 gives 25, and on an axis from 0 to 100 with valueLength 200 that
                // is 50 pixels.
                float startLength = (float)start * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                float endLength = (float)end * 100f / (float)sum / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * data.GetAxisInfo().GetValueLength();
                float barStart;
                if (!valueAxis.IsReversed())
                {
                    barStart = origin + (endLength - startLength);
                }
                else
                {
                    barStart = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                // Slices and labels follow the same path as in BuildRowLayout once the lengths are
                // in percent terms.
                InsertLabel(start, new object[] { point, position, barStart, startLength, end }, slices, valueAxis);
                PointF labelPoint = ComputeSliceAnchor(data, position, barWidth, barOffset, barStart, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
            for (int j = 0; j < slices.Count; j++)
            {
                object[] slice = (object[])slices[j];
                DataPoint slicePoint = (DataPoint)slice[0];
                LayoutSlice(context, slicePoint, data, (float)slice[1], barWidth, barOffset, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        // Labels from every category are placed together after all slices have been laid out.
        PlaceLabels(context, data, labels);
    }
}
