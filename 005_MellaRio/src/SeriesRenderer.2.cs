/*
 * Draws the bubbles and error bars of one bubble series and widens the primary axes so that
 * bubbles fit inside them. CollectSegments saves the graphics state and clips to the plot bounds.
 * It maps each in-range point to pixels, draws its X and Y error bars and then its bubble, and
 * returns one record per bubble drawn. Every bubble is scaled against the largest bubble size in
 * any bubble series of the chart, so all series share one scale. DrawSeries runs on its own path:
 * it finds the data extremes, pads the axis ends by a margin and may double the major step. It
 * then rebuilds the tick lists, writes the new limits back to the axes and measures the labels
 * again. Tick lists are treated as descending: index 0 is the maximum and the last entry is the
 * minimum.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds only static methods and no instance state.
/// </summary>
internal struct SeriesRenderer {
    /// <summary>
    /// Returns an ArrayList of object[4] records of series index, point index, bubble centre and
    /// category axis. A point gets no record when it is null, empty or X-empty, when its X or Y
    /// lies outside the axis range, or when DrawBubble declines to draw it. Each drawn point also
    /// gets its BubbleWidth set.
    /// </summary>
    internal static ArrayList CollectSegments(RenderContext2 context, DataSeries series, Rectangle bounds, float baseline, double crossValue, int pointCount) {
        AxisScale chartCategoryAxis;
        AxisScale chartValueAxis;
        // The saved state is restored just before returning, so the clip and the drawing setup do
        // not carry over to later drawing.
        GraphicsState gs = context.SaveState();
        context.PrepareDrawing();
        context.SetClip(bounds);
        ChartModel cg = series.GetChart();
        LegendPosition pt = series.GetAxisGroup();
        // Any group other than Primary uses the secondary axis pair.
        if(pt == LegendPosition.Primary) {
            chartCategoryAxis = cg.GetPrimaryXAxis();
            chartValueAxis = cg.GetPrimaryYAxis();
        } else {
            chartCategoryAxis = cg.GetSecondaryXAxis();
            chartValueAxis = cg.GetSecondaryYAxis();
        }
        SeriesCollection2 allSeries = cg.GetSeries();
        // For a log axis the limits and the cross value are moved into log space, so that the
        // pixel scale and the baseline offset use the same units.
        double seriesValueStart = chartValueAxis.IsLogScale() ? chartValueAxis.ToLogValue(chartValueAxis.GetMinimum()) : chartValueAxis.GetMinimum();
        double seriesValueEnd = chartValueAxis.IsLogScale() ? chartValueAxis.ToLogValue(chartValueAxis.GetMaximum()) : chartValueAxis.GetMaximum();
        if(chartValueAxis.IsLogScale()) {
            crossValue = chartValueAxis.ToLogValue(crossValue);
        }
        double start = chartCategoryAxis.IsLogScale() ? chartCategoryAxis.ToLogValue(chartCategoryAxis.GetMinimum()) : chartCategoryAxis.GetMinimum();
        double end = chartCategoryAxis.IsLogScale() ? chartCategoryAxis.ToLogValue(chartCategoryAxis.GetMaximum()) : chartCategoryAxis.GetMaximum();
        ArrayList rectangles = new ArrayList();
        // For example, a width of 400 and an X range of 0..10 give 40 pixels per unit.
        double pixelsPerUnitX = bounds.Width / (end - start);
        // Computed once per call over every series in the chart, not just this one.
        double maxBubbleSize = GetMaxBubbleSize(allSeries, seriesValueStart, seriesValueEnd, start, end);
        int seriesIndex = series.GetSeriesIndex();
        DataPointCollection plotSeries = series.GetPoints();
        for(int index = 0; index < pointCount; index++) {
            DataPoint2 plotPoint = plotSeries.GetPoint(index);
            if(plotPoint == null || plotPoint.IsEmpty() || plotPoint.IsXEmpty()) {
                continue;
            }
            if(plotPoint.GetYValue() > seriesValueEnd || plotPoint.GetYValue() < seriesValueStart) {
                continue;
            }
            if(plotPoint.GetXValue() > end || plotPoint.GetXValue() < start) {
                continue;
            }
            // With X = 2.5, start = 0 and 40 px per unit, the offset is 100. A normal axis puts
            // the point at bounds.X + 100, and a reversed axis puts it at bounds.X + Width - 100.
            double pointX = (float)pixelsPerUnitX * (plotPoint.GetXValue() - start);
            if(!chartCategoryAxis.IsReversed()) {
                pointX = bounds.X + pointX;
            } else {
                pointX = bounds.X + bounds.Width - pointX;
            }
            double pointY = baseline;
            double value = plotPoint.GetYValue();
            // This is the signed pixel distance from the cross value. For value 30, cross 0, range
            // 0..100 and height 200 it is 60. Screen Y grows downward, so a normal axis subtracts
            // it from the baseline and a reversed axis adds it.
            double len = (value - crossValue) / (seriesValueEnd - seriesValueStart) * bounds.Height;
            // The X error bars are drawn at the point before the bubble, so the bubble paints over
            // them.
            SeriesErrorBars seriesTextFormat = series.GetXErrorBars();
            PointF point = new PointF((float)pointX, baseline);
            if(chartValueAxis.IsReversed()) {
                point.Y += (float)len;
            } else {
                point.Y -= (float)len;
            }
            double plus = 0d;
            double minus = 0d;
            float shapeHeightLocal = 0f;
            float shapeHeightNext = 0f;
            // Custom reads per-point plus and minus lists and uses 0 when a list has no entry at
            // this index. FixedValue uses the same amount on both sides. Percentage takes a
            // percent of |X|, so amount 10 and X = -50 give 5 on each side. Any other type leaves
            // both at 0, but Draw is still called.
            if(seriesTextFormat != null) {
                switch(seriesTextFormat.GetErrorType()) {
                    case LabelMode.Custom:
                        if(seriesTextFormat.GetPlusValues().Count > index) {
                            plus = seriesTextFormat.ToDouble(seriesTextFormat.GetPlusValues()[index]);
                        } else {
                            plus = 0d;
                        }
                        if(seriesTextFormat.GetMinusValues().Count > index) {
                            minus = seriesTextFormat.ToDouble(seriesTextFormat.GetMinusValues()[index]);
                        } else {
                            minus = 0d;
                        }
                        break;
                    case LabelMode.FixedValue:
                        plus = seriesTextFormat.GetAmount();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        plus = seriesTextFormat.GetAmount() * Math.Abs(plotPoint.GetXValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Error amounts are turned into pixels on the category scale: plus 1 on a range of
                // 0..10 across 400 px is 40 px.
                shapeHeightLocal = (float)(plus / (end - start) * bounds.Width);
                shapeHeightNext = (float)(minus / (end - start) * bounds.Width);
                seriesTextFormat.Draw(point, shapeHeightLocal, shapeHeightNext);
            }
            // The Y error bars reuse the same locals, which are reset first so no X values leak
            // in. Percentage here is taken from |Y|.
            SeriesErrorBars seriesValueFormat = series.GetYErrorBars();
            plus = 0d;
            minus = 0d;
            shapeHeightLocal = 0f;
            shapeHeightNext = 0f;
            if(seriesValueFormat != null) {
                switch(seriesValueFormat.GetErrorType()) {
                    case LabelMode.Custom:
                        if(seriesValueFormat.GetPlusValues().Count > index) {
                            plus = seriesValueFormat.ToDouble(seriesValueFormat.GetPlusValues()[index]);
                        } else {
                            plus = 0d;
                        }
                        if(seriesValueFormat.GetMinusValues().Count > index) {
                            minus = seriesValueFormat.ToDouble(seriesValueFormat.GetMinusValues()[index]);
                        } else {
                            minus = 0d;
                        }
                        break;
                    case LabelMode.FixedValue:
                        plus = seriesValueFormat.GetAmount();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        plus = seriesValueFormat.GetAmount() * Math.Abs(plotPoint.GetYValue()) / 100d;
                        minus = plus;
                        break;
                }
                // Error amounts are turned into pixels on the value scale, with the same range as
                // len.
                shapeHeightLocal = (float)plus / (float)(seriesValueEnd - seriesValueStart) * bounds.Height;
                shapeHeightNext = (float)minus / (float)(seriesValueEnd - seriesValueStart) * bounds.Height;
                seriesValueFormat.Draw(point, shapeHeightLocal, shapeHeightNext);
            }
            // pointY gets the same offset as point.Y above, so topPoint matches the point the
            // error bars were drawn at.
            if(chartValueAxis.IsReversed()) {
                pointY += len;
            } else {
                pointY -= len;
            }
            PointF topPoint = new PointF((float)pointX, (float)pointY);
            float bubbleWidth = 0f;
            // The unit is an eighth of the shorter bounds side, cut to an int. When DrawBubble
            // returns false, no record is added and BubbleWidth keeps its old value.
            if(!DrawBubble(context, topPoint, series, plotPoint, maxBubbleSize, (int)GetUnitFromBounds(bounds), ref bubbleWidth)) {
                continue;
            }
            // Code that reads these records depends on this element order.
            object[] segment = new object[4];
            segment[0] = seriesIndex;
            segment[1] = index;
            segment[2] = topPoint;
            segment[3] = chartCategoryAxis;
            plotPoint.BubbleWidth = bubbleWidth;
            rectangles.Add(segment);
        }
        context.RestoreState(gs);
        return rectangles;
    }
    /// <summary>
    /// Returns false and draws nothing when the bubble size is zero, or when it is negative and
    /// negative bubbles are hidden. Otherwise it draws the bubble and returns its pixel width
    /// through width.
    /// </summary>
    private static bool DrawBubble(RenderContext2 context, PointF center, DataSeries series, DataPoint2 point, double maxBubbleSize, int unit, ref float width) {
        double radius;
        double value = point.GetBubbleSize();
        float overlap = series.GetBubbleScale() / 100f;
        FlagResult style = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();
        if(value == 0d) {
            return false;
        }
        if(showNegative) {
            value = Math.Abs(value);
        } else if(value < 0d) {
            return false;
        }
        double pieArea;
        // The linear case reduces to radius = value * unit / max, so the largest bubble gets
        // radius unit. The Area case reduces to unit * sqrt(value / max). With unit 50, value 25
        // and max 100, these give 12.5 and 25.
        if(style != FlagResult.Area) {
            pieArea = 2 * unit / maxBubbleSize;
            radius = value * pieArea / 2d;
        } else {
            pieArea = Math.PI * Math.Pow(unit, 2d) / maxBubbleSize;
            radius = Math.Sqrt(value * pieArea / Math.PI);
        }
        // The bubble scale is a percentage, so 100 leaves the radius unchanged and 50 halves it.
        radius *= overlap;
        // The square is centred on the point, and its side is 2 × radius rounded up. Its width is
        // what is reported back to the caller.
        RectangleF rectangle = new RectangleF(center.X - (float)radius, center.Y - (float)radius, (float)ShapeGeometry2.CeilingToInt(2f * (float)radius), (float)ShapeGeometry2.CeilingToInt(2f * (float)radius));
        GraphicsPath path = new GraphicsPath();
        path.AddEllipse(rectangle);
        // With a fill type other than 0, a positive size uses the point's own fill. A negative
        // size, drawn only when negatives are shown, gets white over the whole bounding rectangle
        // instead. The border is drawn in every case.
        if(point.GetFill().GetFillType() != 0) {
            if(point.GetBubbleSize() > 0d) {
                point.GetFill().FillPath(path);
            } else {
                context.FillRectangle(new SolidBrush(Color.White), rectangle);
            }
        }
        point.GetBorder().DrawPath(path);
        width = rectangle.Width;
        return true;
    }
    /// <summary>
    /// Scans every point of the Bubble and Bubble3D series only, skipping null and empty points.
    /// When negatives are shown, their absolute values count. The result starts at 0, so it stays 0
    /// when no positive size is found.
    /// </summary>
    private static double GetMaxBubbleSize(SeriesCollection2 seriesList, double valueMin, double valueMax, double categoryMin, double categoryMax) {
        double maximum = 0d;
        for(int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
            DataSeries group = seriesList.GetItem(seriesIndex);
            bool showNegative = group.ShowNegativeBubbles();
            if(group.GetChartType() != TokenKind.Bubble && group.GetChartType() != TokenKind.Bubble3D) {
                continue;
            }
            DataPointCollection values = group.GetPoints();
            for(int valueIndex = 0; valueIndex < values.Count; valueIndex++) {
                DataPoint2 tick = values.GetPoint(valueIndex);
                if(tick == null || tick.IsEmpty()) {
                    continue;
                }
                double value = tick.GetBubbleSize();
                if(showNegative) {
                    value = Math.Abs(value);
                }
                if(maximum < value) {
                    maximum = value;
                }
            }
        }
        return maximum;
    }
    /// <summary>
    /// For 400 × 240 bounds this returns 30.
    /// </summary>
    internal static float GetUnitFromBounds(Rectangle bounds) {
        RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return GetMinSideEighth(rect);
    }
    internal static float GetMinSideEighth(RectangleF bounds) {
        float rectSize;
        if(bounds.Width > bounds.Height) {
            rectSize = bounds.Height;
        } else {
            rectSize = bounds.Width;
        }
        return rectSize / 8.0f;
    }
    /// <summary>
    /// Changes only the primary axes of the first series' chart. Each auto flag lets one limit,
    /// step or minor unit change, and fixed settings are left alone. The value axis is handled
    /// first and the category axis after it.
    /// </summary>
    internal static void DrawSeries(RenderContext2 context, SeriesCollection2 seriesList, Rectangle bounds, int pointCount, bool autoCategoryMajor, bool autoCategoryMinor,
                              bool autoCategoryMax, bool autoCategoryMin, bool autoValueMajor, bool autoValueMinor, bool autoValueMax, bool autoValueMin) {
        ChartModel chartGroup = seriesList.GetItem(0).GetChart();
        AxisScale categoryAxis = chartGroup.GetPrimaryXAxis();
        AxisScale valueAxis = chartGroup.GetPrimaryYAxis();
        double valueAxisMin = valueAxis.GetMinimum();
        double valueAxisMax = valueAxis.GetMaximum();
        double valueAxisStep = valueAxis.GetMajorUnit();
        double categoryAxisMin = categoryAxis.GetMinimum();
        double categoryAxisMax = categoryAxis.GetMaximum();
        double categoryAxisStep = categoryAxis.GetMajorUnit();
        // Both extremes start at half the axis span, for example 5 for an axis of 0..10.
        // GetDataRange replaces them once any point qualifies.
        double dataCategoryMax = (categoryAxisMax - categoryAxisMin) / 2d;
        double dataCategoryMin = dataCategoryMax;
        double dataValueMax = (valueAxisMax - valueAxisMin) / 2d;
        double dataValueMin = dataValueMax;
        GetDataRange(seriesList, pointCount, ref dataCategoryMax, ref dataCategoryMin, ref dataValueMax, ref dataValueMin);
        double width = GetUnitFromBounds(bounds);
        // The margin is one unit of pixels turned into axis units. A unit of 30 on a range of
        // 0..100 across 600 px gives 5.
        double widthPerPixelX = width * (categoryAxisMax - categoryAxisMin) / bounds.Width;
        double widthPerPixelY = width * (valueAxisMax - valueAxisMin) / bounds.Height;
        // A log value axis is left unchanged, but the category axis is still processed.
        if(!valueAxis.IsLogScale()) {
            ArrayList valueLabels = valueAxis.TickValues;
            bool isValueChanged = false;
            // With min 0, step 10, data min 3 and margin 5, the padded value is -2, which is at or
            // below 0. The min drops to -10 and becomes the new last tick, and the margin is
            // recomputed for the wider range.
            if(autoValueMin && dataValueMin - widthPerPixelY <= valueAxisMin) {
                valueAxisMin = ShapeGeometry2.SubtractRounded(valueAxisMin, valueAxisStep);
                valueLabels.Add(valueAxisMin);
                widthPerPixelY = width * (valueAxisMax - valueAxisMin) / bounds.Height;
                isValueChanged = true;
            }
            // This mirrors the min case, but the new maximum goes to the front of the list.
            if(autoValueMax && dataValueMax + widthPerPixelY >= valueAxisMax) {
                valueAxisMax = ShapeGeometry2.AddRounded(valueAxisMax, valueAxisStep);
                valueLabels.Insert(0, valueAxisMax);
                widthPerPixelY = width * (valueAxisMax - valueAxisMin) / bounds.Height;
                isValueChanged = true;
            }
            // The step is doubled only when there are more than 11 ticks and the padded data at
            // either end lies within 35% of a step of the outer tick.
            if(autoValueMajor && valueAxis.TickValues.Count > 11) {
                double threshold = valueAxisStep * 0.35;
                if(dataValueMin - widthPerPixelY - (double)valueLabels[valueLabels.Count - 1] < threshold
                    || (double)valueLabels[0] - (dataValueMax + widthPerPixelY) < threshold) {
                    isValueChanged = true;
                    valueAxisStep *= 2d;
                    double first = (double)valueLabels[0];
                    double last = (double)valueLabels[valueLabels.Count - 1];
                    double step = valueAxisStep;
                    // Each rebuilt tick is rounded to the precision of the new step.
                    int decimalPlaces = ShapeGeometry2.CountDecimalDigits(step);
                    valueLabels.Clear();
                    int direction = GetTickDirection(autoValueMax, autoValueMin, first, last);
                    FillTicks(valueLabels, direction, first, last, step, decimalPlaces);
                }
            }
            // Limits are written back only when at least two ticks exist. The minor unit becomes a
            // fifth of the major unit. Labels are measured again whenever anything changed.
            if(isValueChanged) {
                if(valueLabels.Count >= 2) {
                    if(autoValueMax) {
                        valueAxis.SetMaximum((double)valueLabels[0]);
                    }
                    if(autoValueMin) {
                        valueAxis.SetMinimum((double)valueLabels[valueLabels.Count - 1]);
                    }
                    if(autoValueMajor) {
                        valueAxis.SetMajorUnit(valueAxisStep);
                    }
                    if(autoValueMinor) {
                        valueAxis.SetMinorUnit(valueAxisStep / 5d);
                    }
                }
                LabelLayout2.MeasureCell(context, valueAxis, seriesList.GetItem(0), false);
            }
        }
        // A log category axis ends the method, so nothing after this point runs for it.
        if(categoryAxis.IsLogScale()) {
            return;
        }
        ArrayList categoryLabels = categoryAxis.TickValues;
        bool isCategoryChanged = false;
        // Same padding as for the value axis, with the margin measured in category units.
        if(autoCategoryMin && dataCategoryMin - widthPerPixelX <= categoryAxisMin) {
            categoryAxisMin = ShapeGeometry2.SubtractRounded(categoryAxisMin, categoryAxisStep);
            categoryLabels.Add(categoryAxisMin);
            widthPerPixelX = width * (categoryAxisMax - categoryAxisMin) / bounds.Width;
            isCategoryChanged = true;
        }
        if(autoCategoryMax && dataCategoryMax + widthPerPixelX >= categoryAxisMax) {
            categoryAxisMax = ShapeGeometry2.AddRounded(categoryAxisMax, categoryAxisStep);
            categoryLabels.Insert(0, categoryAxisMax);
            widthPerPixelX = width * (categoryAxisMax - categoryAxisMin) / bounds.Width;
            isCategoryChanged = true;
        }
        // A second extension for min. The padded data span is divided by the distance from the
        // padded data max down to the axis min. For padded data 1..9 and axis min 0.8 that is 8 /
        // 8.2 = 0.976, which is over the threshold, so the min drops one more step.
        if(autoCategoryMin) {
            int decimalPlaces = ShapeGeometry2.CountDecimalDigits(categoryAxisStep);
            if((dataCategoryMin - widthPerPixelX - (dataCategoryMax + widthPerPixelX)) / (categoryAxisMin - (dataCategoryMax + widthPerPixelX)) > 0.9523809523809523) {
                double newMin = ShapeGeometry2.RoundToPrecision(categoryAxisMin - categoryAxisStep, decimalPlaces);
                categoryLabels.Add(newMin);
                categoryAxisMin = newMin;
                widthPerPixelX = width * (categoryAxisMax - categoryAxisMin) / bounds.Width;
                isCategoryChanged = true;
            }
        }
        // This mirrors the min test, using the distance from the padded data min up to the axis
        // max.
        if(autoCategoryMax) {
            int decimalPlaces = ShapeGeometry2.CountDecimalDigits(categoryAxisStep);
            if((dataCategoryMax + widthPerPixelX - (dataCategoryMin - widthPerPixelX)) / (categoryAxisMax - (dataCategoryMin - widthPerPixelX)) > 0.9523809523809523) {
                double newMax = ShapeGeometry2.RoundToPrecision(categoryAxisMax + categoryAxisStep, decimalPlaces);
                categoryLabels.Insert(0, newMax);
                categoryAxisMax = newMax;
                widthPerPixelX = width * (categoryAxisMax - categoryAxisMin) / bounds.Width;
                isCategoryChanged = true;
            }
        }
        // Unlike the value axis, this doubles the step whenever there are more than 11 ticks, with
        // no test of how close the data is to the ends.
        if(autoCategoryMajor && categoryLabels.Count > 11) {
            isCategoryChanged = true;
            categoryAxisStep *= 2d;
            double first = (double)categoryLabels[0];
            double last = (double)categoryLabels[categoryLabels.Count - 1];
            double step = categoryAxisStep;
            int decimalPlaces = ShapeGeometry2.CountDecimalDigits(step);
            categoryLabels.Clear();
            int direction = GetTickDirection(autoCategoryMax, autoCategoryMin, first, last);
            FillTicks(categoryLabels, direction, first, last, step, decimalPlaces);
        }
        // When nothing changed, the axis keeps its limits and its labels are not fitted again.
        if(!isCategoryChanged) {
            return;
        }
        if(categoryLabels.Count >= 2) {
            if(autoCategoryMax) {
                categoryAxis.SetMaximum((double)categoryLabels[0]);
            }
            if(autoCategoryMin) {
                categoryAxis.SetMinimum((double)categoryLabels[categoryLabels.Count - 1]);
            }
            if(autoCategoryMajor) {
                categoryAxis.SetMajorUnit(categoryAxisStep);
            }
            if(autoCategoryMinor) {
                categoryAxis.SetMinorUnit(categoryAxisStep / 5d);
            }
        }
        // Refits the category labels to the new tick set.
        LabelLayout2.FitLabelSize(context, categoryAxis, bounds, bounds, pointCount, false, seriesList.GetItem(0));
    }

    // Rebuilds the tick values in descending order: 1 walks down from the first value,
    // 2 walks up from the last value, 3 walks out from zero in both directions.
    private static void FillTicks(ArrayList labels, int direction, double first, double last, double step, int decimalPlaces) {
        double tick;
        // Each tick is rounded before it is stored, so repeated steps do not build up float drift.
        if(direction == 1) {
            tick = first;
            // The walk goes past last by one tick whenever the gap is under a step. For first 100,
            // last -30 and step 40 it yields 100, 60, 20, -20, -60.
            while(tick > last || ShapeGeometry2.SubtractRounded(last, tick) < step) {
                tick = ShapeGeometry2.RoundToPrecision(tick, decimalPlaces);
                labels.Add(tick);
                tick -= step;
            }
        } else if(direction == 2) {
            tick = last;
            // Climbs until it reaches first or passes it by less than a step. The list is then
            // reversed so it stays descending.
            while(tick <= first || ShapeGeometry2.SubtractRounded(tick, first) < step) {
                tick = ShapeGeometry2.RoundToPrecision(tick, decimalPlaces);
                labels.Add(tick);
                tick += step;
            }
            labels.Reverse();
        } else {
            // Zero is always a tick. The upward half is reversed first, and the negative half is
            // appended after it, which keeps the whole list descending.
            tick = 0d;
            while(tick <= first || ShapeGeometry2.SubtractRounded(tick, first) < step) {
                tick = ShapeGeometry2.RoundToPrecision(tick, decimalPlaces);
                labels.Add(tick);
                tick += step;
            }
            labels.Reverse();
            tick = -step;
            while(tick > last || ShapeGeometry2.SubtractRounded(last, tick) < step) {
                tick = ShapeGeometry2.RoundToPrecision(tick, decimalPlaces);
                labels.Add(tick);
                tick -= step;
            }
        }
    }

    /// <summary>
    /// The max and min parameters receive the first and last tick values. When both bounds are
    /// automatic: 2 if min is zero, 1 if max is zero and min is not, 3 otherwise. An automatic min
    /// with a fixed max walks down (1); every other case walks up (2).
    /// </summary>
    private static int GetTickDirection(bool isMaxAuto, bool isMinAuto, double max, double min)
    {
        if (isMaxAuto && isMinAuto)
        {
            // For example, with both bounds automatic, max 0 and min -50 give 1, max 50 and min 0
            // give 2, and max 50 and min -50 give 3.
            int ret = max != 0d ? 3 : 1;
            if (min == 0d)
            {
                ret = 2;
            }
            return ret;
        }
        if (!isMaxAuto && isMinAuto)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Looks at the first pointCount points of every series, whatever its chart type. X extremes
    /// come from points with a non-empty X, and Y extremes from non-empty points. The first
    /// qualifying point replaces the caller's defaults, so those defaults survive only when no
    /// point qualifies.
    /// </summary>
    private static void GetDataRange(SeriesCollection2 seriesList, int pointCount, ref double categoryMax, ref double categoryMin, ref double valueMax, ref double valueMin)
    {
        bool hasCategory = false;
        bool hasValue = false;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataPointCollection plotArea = seriesList.GetItem(seriesIndex).GetPoints();
            for (int index = 0; index < pointCount; index++)
            {
                DataPoint2 plotPoint = plotArea.GetPoint(index);
                if (plotPoint != null && !plotPoint.IsXEmpty())
                {
                    if (!hasCategory)
                    {
                        categoryMax = plotPoint.GetXValue();
                        categoryMin = categoryMax;
                        hasCategory = true;
                    }
                    else
                    {
                        if (plotPoint.GetXValue() > categoryMax)
                        {
                            categoryMax = plotPoint.GetXValue();
                        }
                        if (plotPoint.GetXValue() < categoryMin)
                        {
                            categoryMin = plotPoint.GetXValue();
                        }
                    }
                }
                if (plotPoint != null && !plotPoint.IsEmpty())
                {
                    if (!hasValue)
                    {
                        valueMax = plotPoint.GetYValue();
                        valueMin = valueMax;
                        hasValue = true;
                    }
                    else
                    {
                        if (plotPoint.GetYValue() > valueMax)
                        {
                            valueMax = plotPoint.GetYValue();
                        }
                        if (plotPoint.GetYValue() < valueMin)
                        {
                            valueMin = plotPoint.GetYValue();
                        }
                    }
                }
            }
        }
    }
}
