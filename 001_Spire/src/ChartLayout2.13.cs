/*
 * Computes the pixel positions of a 100% stacked line series inside a plot rectangle and places
 * the decorations that depend on them. For every series on the same axis group with one of the two
 * stacked-line chart types, each point's value is added to the earlier series' values of the same
 * sign. That sum is divided by the category's total of absolute values and scaled against the
 * value axis range. Only the series passed in gets error bars, drop lines, moved point layouts,
 * drawn lines and result entries. Every series' points are kept so that a second pass can place
 * high-low lines and up/down bars across all series in each category.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Lays out the points of a 100% stacked line series and places its error bars,
    /// drop lines, high-low lines and up/down bars.
    /// </summary>
    /// <returns>Entries of series index, category index, point location and category axis.</returns>
    private static ArrayList LayoutPoints(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float axisY)
    {
        ChartModel chart = series.GetChart();
        // These two types decide which series share the stack, because builder.GetSeries and
        // GetSeriesIndex below both filter by them and by the axis group.
        ChartType_Chart[] chartTypes = new ChartType_Chart[2];
        chartTypes[0] = ChartType_Chart.Line100PercentStacked;
        chartTypes[1] = ChartType_Chart.Line100PercentStackedWithDataMarkers;
        AxisGroup axisGroup = series.GetAxisGroup();
        ChartBuilder builder = chart.GetBuilder();
        float gapRatio = series.GetGapWidth() / 100f;

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        ArrayList categories;
        // Any axis group other than Secondary uses the primary axes and categories.
        if (axisGroup != AxisGroup.Secondary)
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            categories = AxisLabelLayout.CollectDescendants(chart.GetBuilder().GetCategories(), chart.IsDateCategory());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = AxisLabelLayout.CollectDescendants(chart.GetBuilder().GetSecondaryCategories(), chart.IsDateCategory());
        }

        // The zero line is placed max/(max-min) of the height from the bottom edge on a reversed
        // axis, or from the top edge otherwise. For example, min 0, max 100, bounds.Y 10 and
        // height 200 give zeroY = 10 + 1 * 200 = 210, the bottom edge.
        float zeroY;
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool hasDropLines = series.HasDropLines();
        AxisOwner dropLines = series.GetDropLines();
        AxisOwner highLowLines = series.GetHighLowLines();
        LabelBounds upBars = series.GetUpBars();
        LabelBounds downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        PairedIndex indexMap = categoryAxis.GetIndexMap();
        int categoryMin = (int)categoryAxis.GetMinimum();
        int categoryMax = (int)categoryAxis.GetMaximum();
        int slotCount;
        // With an axis between categories, one extra slot lets points sit in slot centers. For
        // example, a span of 4 gives 5 slots, so a width of 500 gives a slotWidth of 100.
        // Otherwise a zero span is raised to 1 so slotWidth never divides by zero.
        if (categoryAxis.IsBetweenCategories() || chart.HasAxisBetweenCategories())
        {
            slotCount = ChartLabelLayout.GetCategorySpan(indexMap, categoryMax, categoryMin, chart.IsDateCategory()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout.GetCategorySpan(indexMap, categoryMax, categoryMin, chart.IsDateCategory());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        // barWidth is overwritten at each laid-out point, so the up/down bars at the end use the
        // width from the last non-blank point.
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        IList seriesList = builder.GetSeries(axisGroup, chartTypes);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)seriesList[seriesIndex];
            // The sign-matched loops further down sum only the seriesList entries whose index is
            // below stackIndex.
            int stackIndex = builder.GetSeriesIndex(current, axisGroup, chartTypes);
            int currentIndex = current.GetIndex();
            ArrayList points = new ArrayList();
            ArrayList columnPoints = new ArrayList();
            double average = 0d;
            int averagedCount = 0;
            for (int k = 0; k < categoryCount; k++)
            {
                DataPoint row = current.GetPoints().Get(k);
                if (row != null && !row.IsBlank() && !row.IsHidden())
                {
                    average += row.GetValue();
                    averagedCount++;
                }
            }
            // The mean is taken over the non-blank, visible points. It is used only to place
            // standard deviation error bars.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            // columnPoints gets exactly one entry per category, null or a location, so its index
            // always equals the category index. points is kept in X order for line drawing and may
            // not line up with categories.
            for (int category = 0; category < categoryCount; category++)
            {
                DataPoint point = current.GetPoints().Get(category);
                if (point == null || point.IsBlank())
                {
                    // Blank or missing points leave null gaps. Hidden points are excluded only
                    // from the mean, not from layout.
                    points.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                // Category entries are parsed as integer positions, so a non-integer entry makes
                // int.Parse throw.
                int position = int.Parse(categories[category].ToString());
                position = ChartLabelLayout.AlignCategory(indexMap, position, chart.IsDateCategory());
                // offset is the number of slots from the axis minimum to this position. With
                // slotWidth 100 and offset 2, distance is 200, and an axis between categories adds
                // half a slot to make 250.
                int offset = ChartLabelLayout.GetCategorySpan(indexMap, position, categoryMin, chart.IsDateCategory());
                float distance = (float)(slotWidth * offset);
                // The bar width is the span from this position to the position one major unit
                // later, in slots, times slotWidth.
                barWidth = (float)(slotWidth * ChartLabelLayout.GetCategorySpan(indexMap, ChartLabelLayout.AdvanceCategory(categoryAxis.GetIndexMap(), categoryAxis.GetMajorTimeUnit(), (int)categoryAxis.GetMajorUnit(), position, chart.IsDateCategory()), position, chart.IsDateCategory()));
                if (categoryAxis.IsBetweenCategories() || chart.HasAxisBetweenCategories())
                {
                    distance += (float)(slotWidth / 2d);
                }

                float x;
                // A reversed category axis measures distance from the right edge instead of the
                // left.
                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + distance;
                }
                else
                {
                    x = bounds.X + bounds.Width - distance;
                }

                double value = point.GetValue();
                double stacked = value;
                double total = 0d;
                // A zero or positive value adds only earlier positive values, and a negative value
                // adds earlier values that are zero or below. For example, with earlier values 30
                // and -10 and a current value of 20, stacked is 50.
                if (value >= 0d)
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint other = ((ChartSeries2)seriesList[k]).GetPoints().Get(category);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < stackIndex; k++)
                    {
                        DataPoint other = ((ChartSeries2)seriesList[k]).GetPoints().Get(category);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // The total runs over all series in the category, later ones included. Only null
                // points are skipped here, so blank points still add their value.
                for (int k = 0; k < seriesList.Count; k++)
                {
                    DataPoint other = ((ChartSeries2)seriesList[k]).GetPoints().Get(category);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetValue());
                    }
                }
                // A category with no nonzero values has no share. It gets only an empty
                // placeholder, no point and no error bar.
                if (total == 0d)
                {
                    points.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                // The share becomes a percentage, which is divided by the axis range and scaled to
                // pixels. For example, stacked 50 of a total of 100 is 50 percent, and on a 0..100
                // axis with height 200 this gives 100 px.
                float height = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                SeriesFormat errorBars = series.GetErrorBars();
                PointF barPoint = new PointF(x, zeroY);
                float plus = 0f;
                float minus = 0f;
                if (errorBars != null)
                {
                    double errorValue;
                    double scaled;
                    // This is the pixel distance between adjacent ticks. With fewer than two ticks
                    // it is 0, which makes every error-bar length below 0.
                    double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        // Custom error bars read per-category plus and minus values. A category
                        // beyond a list's length gets 0, and conversion failures are logged rather
                        // than thrown.
                        case TabStop.Custom:
                            errorValue = 0d;
                            try
                            {
                                if (errorBars.GetPlusValues().Count <= category)
                                {
                                    errorValue = 0d;
                                }
                                else
                                {
                                    errorValue = Convert.ToDouble(errorBars.GetPlusValues()[category]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // The error amount divided by the major unit is a number of ticks, and
                            // times tickInterval it becomes pixels. For example, an error of 10, a
                            // major unit of 20 and tickInterval 40 give 20 px.
                            scaled = tickInterval * (errorValue / valueAxis.GetMajorUnit());
                            // float.TryParse leaves plus at 0 if the text cannot be parsed.
                            float.TryParse(scaled.ToString(), out plus);
                            try
                            {
                                if (errorBars.GetMinusValues().Count > category)
                                {
                                    errorValue = Convert.ToDouble(errorBars.GetMinusValues()[category]);
                                }
                                else
                                {
                                    errorValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            scaled = tickInterval * (errorValue / valueAxis.GetMajorUnit());
                            float.TryParse(scaled.ToString(), out minus);
                            break;
                        case TabStop.FixedValue:
                            scaled = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(scaled.ToString(), out plus);
                            minus = plus;
                            break;
                        case TabStop.Percentage:
                            // The percentage is taken of the point's raw value, not of its stacked
                            // share.
                            scaled = tickInterval * (value / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                            float.TryParse(scaled.ToString(), out plus);
                            minus = plus;
                            break;
                        case TabStop.StandardDeviation:
                            // The length is the multiplier times tickInterval. The bar is anchored
                            // at the series mean instead of the point.
                            scaled = tickInterval * errorBars.GetValue();
                            float.TryParse(scaled.ToString(), out plus);
                            minus = plus;
                            // The mean is placed from axisY using the raw axis range, not the 100%
                            // share scale used for points.
                            float meanY = axisY - (float)(average / (maximum - minimum) * bounds.Height);
                            if (current.Equals(series))
                            {
                                errorBars.SetBar(new PointF(barPoint.X, meanY), plus, minus);
                            }
                            break;
                        case TabStop.StandardError:
                            // The standard error length is a fixed fraction of tickInterval,
                            // chosen by whether the plot is wider than tall. No data values are
                            // used.
                            if (bounds.Height <= bounds.Width)
                            {
                                plus = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plus = (float)(tickInterval * 0.8);
                            }
                            minus = plus;
                            break;
                    }

                    // barPoint starts at zeroY and moves by height in the same direction as pointY
                    // below, so these error bars center on the plotted point.
                    if (errorBars.GetValueType() != TabStop.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                barPoint.Y -= height;
                            }
                            else
                            {
                                barPoint.Y += height;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                barPoint.Y += height;
                            }
                            else
                            {
                                barPoint.Y -= height;
                            }
                        }
                    }
                }

                // Only the series passed in records bars. SetBar is called once for each of its
                // non-blank categories with a nonzero total.
                if (current.Equals(series) && errorBars != null && errorBars.GetValueType() != TabStop.StandardDeviation)
                {
                    errorBars.SetBar(barPoint, plus, minus);
                }

                float pointY;
                if (valueAxis.IsReversed())
                {
                    pointY = value < 0d ? zeroY - height : zeroY + height;
                }
                else
                {
                    pointY = value < 0d ? zeroY + height : zeroY - height;
                }

                PointF location = new PointF(x, pointY);
                columnPoints.Add(location);
                // Each location is inserted before the first non-null entry with a larger X, which
                // keeps points in left-to-right order. On a reversed axis X shrinks with each
                // category, so each new point goes in front of the earlier ones.
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    int slot = 0;
                    for (; slot < points.Count; slot++)
                    {
                        if (points[slot] != null && location.X < ((PointF)points[slot]).X)
                        {
                            points.Insert(slot, location);
                            break;
                        }
                    }
                    // If no entry has a larger X, the loop ends with slot equal to Count and the
                    // location is appended.
                    if (slot == points.Count)
                    {
                        points.Add(location);
                    }
                }

                if (current.Equals(series))
                {
                    if (hasDropLines)
                    {
                        // The drop line runs straight down or up from the point to axisY.
                        dropLines.SetLine(x, pointY, x, axisY);
                    }
                    point.GetLayout().MoveTo(x, pointY);
                    // Each entry holds the series index, category index, point location and
                    // category axis, in that order.
                    object[] entry = new object[4];
                    entry[0] = currentIndex;
                    entry[1] = category;
                    entry[2] = location;
                    entry[3] = categoryAxis;
                    result.Add(entry);
                }
            }

            if (current.Equals(series))
            {
                // The line drawing gets the X-ordered list with its null gaps for blank
                // categories.
                DrawSeriesLines(context, current, points, bounds);
            }
            // One columnPoints list is stored per series in seriesList order. The second pass
            // indexes these lists by category.
            seriesPoints.Add(columnPoints);
        }

        // The second pass scans each category across every stored series.
        for (int category = 0; category < categoryCount; category++)
        {
            bool hasMaxY = false;
            bool hasMinY = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            for (int k = 0; k < seriesPoints.Count; k++)
            {
                ArrayList points = (ArrayList)seriesPoints[k];
                if (points.Count <= category || points[category] == null)
                {
                    continue;
                }

                PointF location = (PointF)points[category];
                lineX = location.X;
                // The first point sets maxY, the second splits into maxY and minY, and later
                // points widen the range. High-low lines therefore need at least two non-null
                // points in the category.
                if (!hasMaxY)
                {
                    maxY = location.Y;
                    hasMaxY = true;
                }
                else if (!hasMinY)
                {
                    if (maxY < location.Y)
                    {
                        minY = maxY;
                        maxY = location.Y;
                    }
                    else
                    {
                        minY = location.Y;
                    }
                    hasMinY = true;
                }
                else
                {
                    if (maxY < location.Y)
                    {
                        maxY = location.Y;
                    }
                    if (minY > location.Y)
                    {
                        minY = location.Y;
                    }
                }

                // firstY comes only from series 0 and lastY only from the last series. If either
                // is null at this category, or there is a single series, no up/down bar is placed.
                if (k == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (k == seriesPoints.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            if (series.HasHighLowLines() && hasMaxY && hasMinY)
            {
                highLowLines.SetLine(lineX, maxY, lineX, minY);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // The gap ratio narrows the bar. For example, barWidth 100 and a gap width of 150
                // give 100 / 2.5 = 40 px.
                int width = (int)(barWidth / (1f + gapRatio));
                RectangleF barBounds = default(RectangleF);
                // When the first series is at or above the last on screen, the rectangle spans
                // firstY down to lastY and goes to the down bars. Otherwise it spans lastY down to
                // firstY and goes to the up bars.
                if (firstY <= lastY)
                {
                    barBounds.Width = (float)width;
                    barBounds.Height = lastY - firstY;
                    barBounds.X = lineX - barBounds.Width / 2f;
                    barBounds.Y = firstY;
                    FitLabelRect(context, downBars, barBounds);
                }
                else
                {
                    barBounds.Width = (float)width;
                    barBounds.Height = firstY - lastY;
                    barBounds.X = lineX - barBounds.Width / 2f;
                    barBounds.Y = lastY;
                    FitLabelRect(context, upBars, barBounds);
                }
            }
        }

        return result;
    }
}
