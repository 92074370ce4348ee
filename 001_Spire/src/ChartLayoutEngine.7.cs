/*
 * Lays out and draws one line series on a category axis whose categories are integer serials,
 * optionally date-based, and also computes pixel positions for every sibling Line or
 * LineWithDataMarkers series in the same axis group. Only the requested series gets drop lines,
 * markers, error bars and its connecting line. The other siblings' positions feed a second pass,
 * which draws high-low lines and up-down bars per category from all line series together. The
 * method returns one entry per drawn point of the requested series.
 */
using System;
using System.Drawing;
using System.Collections;

using Spire.Presentation;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Values are placed vertically relative to baseY, and originValue is the value that maps onto
    /// baseY. Positions are measured from the edges of bounds.
    /// </summary>
    private static ArrayList BuildDataPoints(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseY, double originValue)
    {
        ArrayList ptsArr = new ArrayList();
        ChartModel2 pChart = series.GetChart();

        // These two types select the sibling series whose points are combined for high-low lines
        // and up-down bars.
        ChartType_Chart[] lineTypes = new ChartType_Chart[2];
        lineTypes[0] = ChartType_Chart.Line;
        lineTypes[1] = ChartType_Chart.LineWithDataMarkers;

        AxisGroup axisGroup = series.GetAxisGroup();
        ChartBuilder allSeries = pChart.GetSeries();
        int seriesCount = allSeries.Count;
        // This is the gap width as a fraction (for example, 150 becomes 1.5). It is used only to
        // narrow the up-down bars.
        float valueToChartUnit = series.GetGapWidth() / 100.0f;

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        ArrayList categories;
        if (axisGroup != AxisGroup.Primary)
        {
            categoryAxis = pChart.GetSecondaryCategoryAxis();
            valueAxis = pChart.GetSecondaryValueAxis();
            categories = ChartLayoutHelper.BuildNestedList(pChart.GetSeries().GetSecondaryCategories(), series.GetChart().GetDate1904());
        }
        else
        {
            categoryAxis = pChart.GetPrimaryCategoryAxis();
            valueAxis = pChart.GetPrimaryValueAxis();
            categories = ChartLayoutHelper.BuildNestedList(pChart.GetSeries().GetPrimaryCategories(), series.GetChart().GetDate1904());
        }

        // On a logarithmic axis the limits and the origin move to log10 space, so the vertical
        // scale below divides by the log range.
        double maximum;
        if (valueAxis.IsLogarithmic())
            maximum = MathUtil.Log10(valueAxis.GetMaximum());
        else
            maximum = valueAxis.GetMaximum();

        double minimum;
        if (valueAxis.IsLogarithmic())
            minimum = MathUtil.Log10(valueAxis.GetMinimum());
        else
            minimum = valueAxis.GetMinimum();

        if (valueAxis.IsLogarithmic())
            originValue = MathUtil.Log10(originValue);

        bool hasDropLines = series.HasDropLines();
        LabelFormat dropLinesFormat = series.GetDropLinesFormat();
        LabelFormat highLowLinesFormat = series.GetHighLowLinesFormat();
        BarStyle upBars = series.GetUpBars();
        BarStyle downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();

        // Suppose the categories run from day 0 to day 4. If points sit between categories, or the
        // chart has bar series, there are 5 slots and each point is centered in its slot.
        // Otherwise there are 4 intervals, with points on the slot edges. A zero difference is
        // forced to 1 so slotWidth stays finite.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || pChart.HasBarSeries())
        {
            slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.GetChart().GetDate1904()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.GetChart().GetDate1904());
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        // This keeps the value from the last visible point processed, and the up-down bars below
        // use it.
        float barWidth = 0f;
        ArrayList seriesPoints = new ArrayList();
        IList ilsPoints = allSeries.GetSeriesByType(axisGroup, lineTypes);

        for (int serial = 0; serial < ilsPoints.Count; serial++)
        {
            ChartSeries2 current = (ChartSeries2)ilsPoints[serial];
            int seriesIndex = current.GetIndex();
            // The pen is replaced at each visible point, so the connecting line uses the last
            // visible point's format, or the series format when no point is visible.
            Pen l = PenFactory.CreatePen(current.GetLineFormat()); // line pen
            ArrayList ptsList = new ArrayList();
            // ptsList is re-sorted by X for drawing lines. columnPoints stays indexed by category
            // for the second pass.
            ArrayList columnPoints = new ArrayList();

            // This computes the mean and the population standard deviation over categoryCount.
            // Null items add nothing but still count in the divisor. Blank and hidden points are
            // included. For example, values 2, 4 and null give mean 2 and deviation sqrt(4/3),
            // about 1.155.
            double average = 0d;
            for (int i = 0; i < categoryCount; i++)
            {
                DataPoint2 item = current.GetPoints().GetItem(i);
                if (item != null)
                    average += item.GetValue();
            }
            average /= categoryCount;
            double deviation = 0d;
            for (int i = 0; i < categoryCount; i++)
            {
                DataPoint2 item = current.GetPoints().GetItem(i);
                if (item != null)
                    deviation += (item.GetValue() - average) * (item.GetValue() - average);
            }
            deviation = Math.Sqrt(deviation / categoryCount);

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 point = current.GetPoints().GetItem(pointIndex);
                // Null placeholders keep both lists aligned with category indexes, which the
                // lookup at the second pass depends on.
                if (point == null || point.IsBlank() || point.IsHidden())
                {
                    ptsList.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                l = PenFactory.CreatePen(point.GetLineFormat());
                // The category text must parse as an integer, otherwise int.Parse throws. The
                // value is truncated to the base unit, and its slot is its unit distance from
                // minCategory.
                int categoryValue = int.Parse(categories[pointIndex].ToString());
                categoryValue = ChartLabelLayout3.TruncateDateToUnit(baseUnit, categoryValue, series.GetChart().GetDate1904());
                int slotIndex = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryValue, minCategory, series.GetChart().GetDate1904());
                float ti = (float)(slotWidth * slotIndex);
                // This gives the pixel width of one major unit: the unit distance from the
                // category to the category plus one major unit, times slotWidth. For example, a
                // 7-day major unit with a 10 px slot gives 70.
                barWidth = (float)(slotWidth * ChartLabelLayout3.CalculateDateDifference(baseUnit,
                    ChartLabelLayout3.AddDateUnits(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), categoryValue, series.GetChart().GetDate1904()),
                    categoryValue, series.GetChart().GetDate1904()));

                if (categoryAxis.IsBetweenCategories() || pChart.HasBarSeries())
                    ti += (float)(slotWidth / 2d);

                float xPos;
                if (categoryAxis.IsReversed())
                    xPos = bounds.X + bounds.Width - ti;
                else
                    xPos = bounds.X + ti;

                float y = baseY;
                float baseValue = (float)point.GetValue();
                // This is the pixel offset from baseY. For example, value 30 with origin 0, a
                // range of 0 to 100 and a height of 200 gives 60.
                float by = (float)((baseValue - originValue) / (maximum - minimum) * bounds.Height);

                // The error bars belong to the requested series, but they are evaluated for every
                // sibling. Only points of the requested series are recorded.
                DataLabel2 errorBars = series.GetErrorBars();
                PointF errorBarPoint = new PointF(xPos, baseY);
                float plus = 0f;
                float minus = 0f;

                if (errorBars != null)
                {
                    double valPix;
                    double customValue;
                    // Fewer than two ticks gives zero, so every tick-based error size becomes 0.
                    double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        case TabStop.Custom:
                            customValue = 0d;
                            try
                            {
                                // A missing entry gives 0. A failed conversion is logged and
                                // leaves customValue unchanged: 0 for plus, or the plus value for
                                // minus.
                                if (errorBars.GetPlusValues().Count <= pointIndex)
                                    customValue = 0d;
                                else
                                    customValue = Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // One major unit maps to one tick interval, e.g. height 300 with 4
                            // ticks is 100 px per unit, so custom 5 on major unit 10 is 50 px.
                            // Values are picked by the point's index.
                            valPix = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            // The size round-trips through text in the current culture. If the
                            // parse fails, TryParse sets the out value to 0.
                            float.TryParse(valPix.ToString(), out plus);

                            try
                            {
                                if (errorBars.GetMinusValues().Count <= pointIndex)
                                    customValue = 0d;
                                else
                                    customValue = Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            valPix = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            float.TryParse(valPix.ToString(), out minus);
                            break;

                        case TabStop.Fixed:
                            valPix = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(valPix.ToString(), out plus);
                            minus = plus;
                            break;

                        case TabStop.Percentage:
                            // For example, value 40 at 10% with major unit 10 and 100 px per tick
                            // gives 40 * 0.1 / 10 * 100 = 40 px in each direction.
                            valPix = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                            float.TryParse(valPix.ToString(), out plus);
                            minus = plus;
                            break;

                        case TabStop.StandardDeviation:
                            // The size is the deviation times the multiplier, in major units. The
                            // bar is anchored at the series mean's Y instead of the point's Y. It
                            // is recorded here because the common path below skips this type, so
                            // one bar is added at the same mean position per visible point.
                            valPix = tickInterval * (deviation * errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(valPix.ToString(), out plus);
                            minus = plus;
                            float meanOffset = (float)((average - originValue) / (maximum - minimum) * bounds.Height);
                            float meanY = valueAxis.IsReversed() ? baseY + meanOffset : baseY - meanOffset;
                            if (valueAxis.IsReversed())
                                errorBarPoint.Y += by;
                            else
                                errorBarPoint.Y -= by;
                            PointF meanPoint = new PointF(errorBarPoint.X, meanY);
                            if (current.Equals(series))
                                errorBars.AddErrorBar(meanPoint, plus, minus);
                            break;

                        case TabStop.StandardError:
                            // Standard error ignores the data. Its size is 1.2 tick intervals for
                            // a wide or square plot and 0.8 for a tall one.
                            if (bounds.Height <= bounds.Width)
                                plus = (float)(tickInterval * 1.2);
                            else
                                plus = (float)(tickInterval * 0.8);
                            minus = plus;
                            break;
                    }

                    // All other error types are anchored at the point's own Y.
                    if (errorBars.GetValueType() != TabStop.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                            errorBarPoint.Y += by;
                        else
                            errorBarPoint.Y -= by;
                    }
                }

                if (current.Equals(series) && errorBars != null && errorBars.GetValueType() != TabStop.StandardDeviation)
                    errorBars.AddErrorBar(errorBarPoint, plus, minus);

                // A reversed value axis grows downward from baseY, while a normal axis grows
                // upward.
                if (valueAxis.IsReversed())
                    y += by;
                else
                    y -= by;

                PointF location = new PointF(xPos, y);
                columnPoints.Add(location);
                // ptsList is kept in ascending X order, and nulls stay where they were appended. A
                // new point goes before the first non-null point with a larger X, or at the end.
                // On a reversed axis, 300 followed by 200 becomes [200, 300].
                if (ptsList.Count == 0)
                {
                    ptsList.Add(location);
                }
                else
                {
                    int position = 0;
                    for (; position < ptsList.Count; position++)
                    {
                        if (ptsList[position] == null)
                            continue;
                        PointF existing = (PointF)ptsList[position];
                        if (location.X < existing.X)
                        {
                            ptsList.Insert(position, location);
                            break;
                        }
                    }
                    if (position == ptsList.Count)
                        ptsList.Add(location);
                }

                // Only the requested series is drawn here. Siblings only contribute columnPoints.
                if (current.Equals(series))
                {
                    if (hasDropLines)
                        PenFactory.DrawLine(context, xPos, y, xPos, baseY, dropLinesFormat);

                    ShapeDrawer2.DrawMarker(context, xPos, y, point.GetMarker(), (float)point.GetMarker().GetSize());
                    // Each entry holds the series index, point index, pixel location and category
                    // axis.
                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = pointIndex;
                    entry[2] = location;
                    entry[3] = categoryAxis;
                    ptsArr.Add(entry);
                }
            }

            if (current.Equals(series))
                DrawSeriesLines(context, series, ptsList, l, bounds);

            // The order of seriesPoints follows ilsPoints. The second pass takes the open value
            // from the first list and the close value from the last.
            seriesPoints.Add(columnPoints);
        }

        // For each category, the second pass combines the positions of all sibling line series.
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            bool hasFirst = false;
            bool hasSecond = false;
            float maxY = 0f;
            float minY = 0f;
            float barX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float openY = 0f;
            float closeY = 0f;

            for (int s = 0; s < seriesPoints.Count; s++)
            {
                ArrayList points = (ArrayList)seriesPoints[s];
                if (points.Count <= pointIndex || points[pointIndex] == null)
                    continue;

                PointF p = (PointF)points[pointIndex];
                // barX ends up at the X of the last series that has a point in this category.
                barX = p.X;
                // This tracks the largest and smallest pixel Y. minY is only set once a second
                // point appears, so high-low lines need at least two series. For example, Ys of
                // 120, 80 and 150 give max 150 and min 80.
                if (!hasFirst)
                {
                    maxY = p.Y;
                    hasFirst = true;
                }
                else if (!hasSecond)
                {
                    if (maxY < p.Y)
                    {
                        minY = maxY;
                        maxY = p.Y;
                    }
                    else
                    {
                        minY = p.Y;
                    }
                    hasSecond = true;
                }
                else
                {
                    if (maxY < p.Y)
                        maxY = p.Y;
                    if (minY > p.Y)
                        minY = p.Y;
                }

                // Open comes from the first line series and close from the last line series on
                // this axis group.
                if (s == 0)
                {
                    openY = p.Y;
                    hasOpen = true;
                }
                else if (s == seriesPoints.Count - 1)
                {
                    // Because of the else-if, close is only set for a series other than the first.
                    // A single line series, or a first series with no point in this category,
                    // produces no up-down bar.
                    closeY = p.Y;
                    hasClose = true;
                }
            }

            // barX is passed as both X coordinates. The line is drawn only when clipping to bounds
            // succeeds.
            if (series.HasHighLowLines() && hasFirst && hasSecond
                && TryClipLabel(bounds, ref barX, ref maxY, ref barX, ref minY))
            {
                PenFactory.DrawLine(context, barX, maxY, barX, minY, highLowLinesFormat);
            }

            if (series.HasUpDownBars() && hasOpen && hasClose)
            {
                // For example, a barWidth of 60 with gap width 150 gives 60 / 2.5 = 24 px.
                int width = (int)(barWidth / (1f + valueToChartUnit));
                RectangleF barRect = new RectangleF();
                // When openY is less than or equal to closeY, the close sits at or below the open
                // on screen, which is a lower value on a normal axis, so downBars is used. Equal
                // Ys give a zero-height bar.
                if (openY <= closeY)
                {
                    barRect.Width = width;
                    barRect.Height = closeY - openY;
                    barRect.X = barX - barRect.Width / 2f;
                    barRect.Y = openY;
                    FillBarBackground(context, downBars, barRect);
                }
                else
                {
                    barRect.Width = width;
                    barRect.Height = openY - closeY;
                    barRect.X = barX - barRect.Width / 2f;
                    barRect.Y = closeY;
                    FillBarBackground(context, upBars, barRect);
                }
            }
        }

        // The result has one entry per visible point of the requested series, in category order.
        return ptsArr;
    }
}
