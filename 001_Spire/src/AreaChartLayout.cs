/*
 * Turns one area-chart series into pixel positions inside the plot rectangle, places its error
 * bars and hands the points to DrawAreaSeries, which fills the returned location list. The
 * internal BuildPoints picks primary or secondary axes and spaces categories evenly. When the
 * category axis is a date axis it defers to the private overload, which spaces points by how many
 * date units each category lies from the axis minimum. Both overloads follow the same order:
 * compute the mean and standard deviation of the non-empty values, compute each point's x and y,
 * add the point through InsertPointSorted, size its error bars against the value axis tick
 * spacing, then draw once with a single point group.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AreaChartLayout
{
    /// <summary>
    /// 计算面积图系列各数据点的位置，设置误差线并绘制该系列。
    /// </summary>
    internal static ArrayList BuildPoints(
        RenderContext2 categoryAxisData,
        ChartModel2 chart,
        ChartSeries2 lineSeriesItem,
        Rectangle rectangle,
        float FirstScalePosition,
        double MaximumOfValues,
        int categoryCount)
    {
        // Returned to the caller and filled only by DrawAreaSeries at the end; with fewer than two
        // categories it comes back empty and nothing is drawn.
        ArrayList dataPointsLocationList = new ArrayList();
        if (categoryCount < 2)
            return dataPointsLocationList;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        // Any grouping other than Primary takes both the category and the value axis from the
        // secondary pair.
        if (lineSeriesItem.GetGrouping() != ChartGrouping.Primary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
        }

        // On a date axis, MaximumOfValues is cast to float and passed as FirstAxisCustomized, the
        // baseline value that y offsets are measured from; the date overload applies no
        // logarithmic conversion.
        if (categoryAxis.GetAxisType() == AxisPosition.Date)
            return BuildPoints(categoryAxisData, chart, lineSeriesItem, rectangle, FirstScalePosition, (float)MaximumOfValues);

        // On a logarithmic axis the bounds and the baseline are converted to log10, so that the
        // span used for scaling and the baseline are in the same units.
        double axisMaximum = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.Maximum()) : valueAxis.Maximum();
        double axisMinimum = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.Minimum()) : valueAxis.Minimum();
        MaximumOfValues = valueAxis.IsLogarithmic() ? MathUtil.Log10(MaximumOfValues) : MaximumOfValues;
        bool smooth = lineSeriesItem.IsSmoothed();
        ChartDataLabels dataLabels = lineSeriesItem.GetDataLabels();

        int intervalCount;
        // Between categories, or when the chart also has bar series, each category gets its own
        // slot and points sit at slot centres; otherwise points sit on the ticks, with the first
        // and last at the edges. For width 400 and 5 categories: between gives step 80 and x = 41,
        // 121, …; otherwise step 100 and x = 1, 101, …, 401.
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            intervalCount = categoryCount;
        }
        else
        {
            intervalCount = categoryCount - 1;
            if (intervalCount == 0)
                intervalCount = 1;
        }

        double step = (double)rectangle.Width / (double)intervalCount;
        ArrayList pointGroups = new ArrayList();
        // UpdatePoints is called before GetPoints and before the loops that read values by index.
        lineSeriesItem.UpdatePoints();
        ArrayList points = new ArrayList();
        DataPointList dataPoints = lineSeriesItem.GetPoints();

        // The mean is only used by StandardDeviation error bars, both to measure spread and to
        // place the bars' centre.
        double average = 0d;
        int averagedCount = 0;
        for (int i = 0; i < categoryCount; i++)
        {
            DataPoint2 item = dataPoints.GetAt(i);
            if (item != null && !item.IsEmpty())
            {
                average += item.Value();
                averagedCount++;
            }
        }
        // Empty or missing points are left out of both the sum and the divisor.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }
        double deviation = 0d;
        for (int k = 0; k < categoryCount; k++)
        {
            DataPoint2 item = dataPoints.GetAt(k);
            if (item != null && !item.IsEmpty())
                deviation += (item.Value() - average) * (item.Value() - average);
        }
        // The sum of squares is divided by categoryCount. For values 2, 4, 6 the mean is 4, the
        // squares sum to 8, and the result is sqrt(8/3), about 1.63.
        deviation = Math.Sqrt(deviation / categoryCount);

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 dataPoint = dataPoints.GetAt(index);
            // Positions start one pixel in; on a reversed category axis the same distance is
            // measured back from the right edge.
            double x = (float)step * index + 1f;
            if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
                x += (float)(step / 2d);
            if (!categoryAxis.IsReversed())
                x = rectangle.X + x;
            else
                x = rectangle.X + rectangle.Width - x;

            // Empty or missing points are placed on the baseline FirstScalePosition, so the filled
            // area drops to the baseline there and has no gap; they get no error bars.
            if (dataPoint == null || dataPoint.IsEmpty())
            {
                InsertPointSorted(new PointF((float)x, FirstScalePosition), points);
                continue;
            }

            double y = FirstScalePosition;
            // The value's distance from the baseline value is scaled by height over axis span.
            // With axis 0..100, height 200, baseline 0 and value 25, offset is 50, so y is 50
            // pixels above FirstScalePosition; a reversed value axis moves it down instead.
            double offset = (dataPoint.Value() - MaximumOfValues) / (axisMaximum - axisMinimum) * rectangle.Height;
            if (valueAxis.IsReversed())
                y += offset;
            else
                y -= offset;

            PointF location = new PointF((float)x, (float)y);
            InsertPointSorted(location, points);
            // With no error bars the point is still kept; only the bar sizing is skipped.
            DataLabel3 errorBars = lineSeriesItem.GetErrorBars();
            float plus = 0f;
            float minus = 0f;
            if (errorBars == null)
                continue;

            // Pixel distance between neighbouring ticks; value / MajorUnit * tickInterval turns
            // data units into pixels. Height 200 with 5 ticks gives 50 px; with major unit 25, an
            // error of 10 becomes 20 px. With fewer than two ticks it is 0 and every bar has zero
            // length.
            double tickInterval = valueAxis.TickMarks.Count > 1 ? (double)rectangle.Height / (valueAxis.TickMarks.Count - 1) : 0d;
            switch (errorBars.GetValueType())
            {
                case LabelPosition2.Custom:
                    double value = 0d;
                    try
                    {
                        // Custom bars read this point's entry by index; a list shorter than the
                        // index gives 0, and a failed conversion is logged while value keeps its
                        // prior content.
                        value = errorBars.PlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.PlusValues()[index]);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(ex);
                    }
                    double plusSize = tickInterval * (value / valueAxis.MajorUnit());
                    // The double goes through its string form into a float; float.TryParse sets
                    // plus to 0 if that text cannot be parsed.
                    float.TryParse(plusSize.ToString(), out plus);
                    try
                    {
                        value = errorBars.MinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.MinusValues()[index]);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(ex);
                    }
                    double minusSize = tickInterval * (value / valueAxis.MajorUnit());
                    float.TryParse(minusSize.ToString(), out minus);
                    break;
                case LabelPosition2.FixedValue:
                    double fixedSize = tickInterval * (errorBars.Value() / valueAxis.MajorUnit());
                    float.TryParse(fixedSize.ToString(), out plus);
                    minus = plus;
                    break;
                case LabelPosition2.Percentage:
                    // Percentage bars scale with the point's own value, so a value of 40 at 10
                    // percent sizes like a fixed error of 4.
                    double percentSize = tickInterval * (dataPoint.Value() / valueAxis.MajorUnit() * (errorBars.Value() / 100d));
                    float.TryParse(percentSize.ToString(), out plus);
                    minus = plus;
                    break;
                case LabelPosition2.StandardDeviation:
                    // StandardDeviation bars are centred on the mean's y rather than on the point,
                    // so Arrange is called here with that centre and skipped after the switch.
                    double deviationSize = tickInterval * (deviation * errorBars.Value() / valueAxis.MajorUnit());
                    float.TryParse(deviationSize.ToString(), out plus);
                    minus = plus;
                    double centerDelta = (average - MaximumOfValues) / (axisMaximum - axisMinimum) * rectangle.Height;
                    float averageY = (float)(valueAxis.IsReversed() ? FirstScalePosition + centerDelta : FirstScalePosition - centerDelta);
                    errorBars.Arrange(new PointF(location.X, averageY), plus, minus);
                    break;
                case LabelPosition2.StandardError:
                    // StandardError bars ignore the data: 1.2 tick intervals when the plot is at
                    // least as wide as tall, otherwise 0.8.
                    if (rectangle.Height <= rectangle.Width)
                        plus = (float)(tickInterval * 1.2);
                    else
                        plus = (float)(tickInterval * 0.8);
                    minus = plus;
                    break;
            }

            // Every other type is arranged around the point itself with the plus and minus lengths
            // computed above.
            if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                errorBars.Arrange(location, plus, minus);
        }

        // All points go into one group, so the series is drawn as a single area.
        pointGroups.Add(points);
        DrawAreaSeries(categoryAxisData, lineSeriesItem, pointGroups, FirstScalePosition, smooth, dataLabels, dataPointsLocationList, categoryAxis);
        return dataPointsLocationList;
    }

    /// <summary>
    /// 按日期坐标轴计算面积图系列各数据点的位置，设置误差线并绘制该系列。
    /// </summary>
    private static ArrayList BuildPoints(
        RenderContext2 categoryAxisData,
        ChartModel2 chart,
        ChartSeries2 lineSeriesItem,
        Rectangle rectangle,
        float FirstScalePosition,
        float FirstAxisCustomized)
    {
        ArrayList dataPointsLocationList = new ArrayList();
        ValueAxis dateAxis;
        ValueAxis valueAxis;
        ArrayList categoryValues;
        // Secondary series take their dates from the series names, primary series from the
        // categories; both are turned into date values using the chart's 1904 date setting.
        if (lineSeriesItem.GetGrouping() != ChartGrouping.Primary)
        {
            dateAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categoryValues = ListHelper.ToDateValues(chart.GetSeries().SeriesNames(), chart.IsDate1904());
        }
        else
        {
            dateAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            categoryValues = ListHelper.ToDateValues(chart.GetSeries().Categories(), chart.IsDate1904());
        }

        // Unlike the category path, the value axis bounds are used as they are, without log10.
        double axisMinimum = valueAxis.Minimum();
        double axisMaximum = valueAxis.Maximum();
        bool smooth = lineSeriesItem.IsSmoothed();
        ChartDataLabels dataLabels = lineSeriesItem.GetDataLabels();
        int categoryCount = categoryValues.Count;
        SeriesRange dateRange = dateAxis.GetDateRange();
        // Axis bounds are truncated to whole date numbers before counting units between them.
        int dateMinimum = (int)dateAxis.Minimum();
        int dateMaximum = (int)dateAxis.Maximum();

        int intervalCount;
        // The number of slots is the count of date units from axis minimum to maximum, plus one
        // when points sit between slots. If CountUnits gives 30 on a 300-pixel plot, step is 10;
        // between categories it is 300/31, about 9.68.
        if (dateAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            intervalCount = LabelLayout3.CountUnits(dateRange, dateMaximum, dateMinimum, chart.IsDate1904()) + 1;
        }
        else
        {
            intervalCount = LabelLayout3.CountUnits(dateRange, dateMaximum, dateMinimum, chart.IsDate1904());
            if (intervalCount == 0)
                intervalCount = 1;
        }

        double step = (double)rectangle.Width / (double)intervalCount;
        ArrayList pointGroups = new ArrayList();
        lineSeriesItem.UpdatePoints();
        ArrayList points = new ArrayList();

        // Same mean and deviation as the category path, with the points read by index again on
        // each pass.
        double average = 0d;
        int averagedCount = 0;
        for (int i = 0; i < categoryCount; i++)
        {
            DataPoint2 item = lineSeriesItem.GetPoints().GetAt(i);
            if (item != null && !item.IsEmpty())
            {
                average += item.Value();
                averagedCount++;
            }
        }
        // Empty points are left out of the divisor here as well.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }
        double deviation = 0d;
        for (int k = 0; k < categoryCount; k++)
        {
            DataPoint2 item = lineSeriesItem.GetPoints().GetAt(k);
            if (item != null && !item.IsEmpty())
                deviation += (item.Value() - average) * (item.Value() - average);
        }
        deviation = Math.Sqrt(deviation / categoryCount);

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 dataPoint = lineSeriesItem.GetPoints().GetAt(index);
            // Each category is parsed as an integer date, aligned to the axis unit, and placed by
            // how many units it lies from the axis minimum, so missing dates leave horizontal
            // gaps. Unit index 4 with step 10 gives offsetX 40.
            int dateValue = int.Parse(categoryValues[index].ToString());
            dateValue = LabelLayout3.AlignToUnit(dateRange, dateValue, chart.IsDate1904());
            int unitIndex = LabelLayout3.CountUnits(dateRange, dateValue, dateMinimum, chart.IsDate1904());
            float offsetX = (float)(step * unitIndex);
            LabelLayout3.CountUnits(dateRange, LabelLayout3.AlignToMajorUnit(dateAxis.GetDateRange(), dateAxis.GetBaseUnit(), (int)dateAxis.MajorUnit(), dateValue, chart.IsDate1904()), dateValue, chart.IsDate1904());
            if (dateAxis.IsBetweenCategories() || chart.HasBarSeries())
                offsetX += (float)(step / 2d);

            float x;
            if (!dateAxis.IsReversed())
                x = rectangle.X + offsetX;
            else
                x = rectangle.X + rectangle.Width - offsetX;

            // Empty points sit on the baseline, as in the category path.
            if (dataPoint == null || dataPoint.IsEmpty())
            {
                InsertPointSorted(new PointF(x, FirstScalePosition), points);
                continue;
            }

            float y = FirstScalePosition;
            float pointValue = (float)dataPoint.Value();
            // Computed in float, measured from FirstAxisCustomized; a reversed value axis adds the
            // offset instead of subtracting it.
            float offsetY = (pointValue - FirstAxisCustomized) / (float)(axisMaximum - axisMinimum) * rectangle.Height;
            if (valueAxis.IsReversed())
                y += offsetY;
            else
                y -= offsetY;

            PointF location = new PointF(x, y);
            InsertPointSorted(location, points);
            DataLabel3 errorBars = lineSeriesItem.GetErrorBars();
            float plus = 0f;
            float minus = 0f;
            if (errorBars == null)
                continue;

            // Same tick-based conversion from data units to pixels as in the category path.
            double tickInterval = valueAxis.TickMarks.Count > 1 ? (double)rectangle.Height / (valueAxis.TickMarks.Count - 1) : 0d;
            switch (errorBars.GetValueType())
            {
                case LabelPosition2.Custom:
                    double value = 0d;
                    try
                    {
                        value = errorBars.PlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.PlusValues()[index]);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(ex);
                    }
                    double plusSize = tickInterval * (value / valueAxis.MajorUnit());
                    float.TryParse(plusSize.ToString(), out plus);
                    try
                    {
                        value = errorBars.MinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.MinusValues()[index]);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(ex);
                    }
                    double minusSize = tickInterval * (value / valueAxis.MajorUnit());
                    float.TryParse(minusSize.ToString(), out minus);
                    break;
                case LabelPosition2.FixedValue:
                    double fixedSize = tickInterval * (errorBars.Value() / valueAxis.MajorUnit());
                    float.TryParse(fixedSize.ToString(), out plus);
                    minus = plus;
                    break;
                case LabelPosition2.Percentage:
                    double percentSize = tickInterval * (dataPoint.Value() / valueAxis.MajorUnit() * (errorBars.Value() / 100d));
                    float.TryParse(percentSize.ToString(), out plus);
                    minus = plus;
                    break;
                case LabelPosition2.StandardDeviation:
                    double deviationSize = tickInterval * (deviation * errorBars.Value() / valueAxis.MajorUnit());
                    float.TryParse(deviationSize.ToString(), out plus);
                    minus = plus;
                    // Bars are centred on the mean measured from the same baseline as the points.
                    double centerDelta = (average - FirstAxisCustomized) / (axisMaximum - axisMinimum) * rectangle.Height;
                    float averageY = (float)(valueAxis.IsReversed() ? FirstScalePosition + centerDelta : FirstScalePosition - centerDelta);
                    errorBars.Arrange(new PointF(location.X, averageY), plus, minus);
                    break;
                case LabelPosition2.StandardError:
                    if (rectangle.Height <= rectangle.Width)
                        plus = (float)(tickInterval * 1.2);
                    else
                        plus = (float)(tickInterval * 0.8);
                    minus = plus;
                    break;
            }

            if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                errorBars.Arrange(location, plus, minus);
        }

        pointGroups.Add(points);
        // The single point group is drawn against the date axis, and DrawAreaSeries fills the list
        // returned here.
        DrawAreaSeries(categoryAxisData, lineSeriesItem, pointGroups, FirstScalePosition, smooth, dataLabels, dataPointsLocationList, dateAxis);
        return dataPointsLocationList;
    }
}
