/*
 * Computes a rectangle for each category point of one bar series on a horizontal bar chart, clips
 * it to the plot area, and collects one record for each bar it keeps. It chooses the primary or
 * secondary axes from the series' axis group and derives a slot height from the category-axis
 * span. Within its category slot, each bar is placed by series position, overlap and gap width.
 * Bar length is the value's distance from the cross value, scaled from the value-axis range to the
 * plot width. Error-bar geometry is passed to the series' error-bar object, and bars of non-zero
 * length are drawn through DrawBarFrame while the list is built.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries: series index, category index, clipped RectangleF
    /// and a visibility flag. baseX is the x coordinate that bars grow from, and crossValue is
    /// taken in plain axis units.
    /// </summary>
    static ArrayList BuildLayoutRows(RenderContext context, ChartModel2 chart, DataSeries series, Rectangle plotArea, float baseX, double crossValue)
    {
        ValueRange valueAxis = default, categoryAxis = default;
        int seriesCount = default;
        ArrayList barProperties = default;
        double maxValue = default, minValue = default;
        float overlap = default, gapWidth = default;
        ArrayList categoryLabels = default;
        int totalCategory = default;
        ScaleInfo scaleInfo = default;
        int axisMin = default, axisMax = default, slotCount = default;
        double slotHeight = default;
        DataPoint3 category = default;
        float barHeight = default, overlapHeight = default, gapHeight = default, categoryOffset = default, barTop = default;
        int seriesPosition = default, seriesIndex = default;
        double value = default;
        float barLength = default;
        bool isZero = default;
        float barLeft = default;
        Axis errorBars = default;
        PointF errorBarPoint = default;
        double plusAmount = default, minusAmount = default;
        float plusLength = default, minusLength = default;
        RectangleF barRect = default;
        object[] barProperty = default;
        bool Visibility = default;
        int position = default, offset = default;

        AxisKind axisKind = series.GetAxisGroup();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection seriesCollection = chart.GetSeries();
        bool date1904 = chart.UsesDate1904();

        // Only bar series in the same axis group are counted, so they share slots only with each
        // other.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            seriesCount = seriesCollection.CountSeries(AxisKind.Primary, TokenKind.Bar);
            categoryLabels = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetPrimaryCategories(), date1904);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = seriesCollection.CountSeries(AxisKind.Secondary, TokenKind.Bar);
            categoryLabels = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetSecondaryCategories(), date1904);
        }

        // On a log axis the bounds and the cross value are converted together, so the later ratios
        // use the same scale.
        maxValue = valueAxis.IsLogScale() ? MathHelper2.ToLogScale(valueAxis.GetMax()) : valueAxis.GetMax();
        minValue = valueAxis.IsLogScale() ? MathHelper2.ToLogScale(valueAxis.GetMin()) : valueAxis.GetMin();
        crossValue = valueAxis.IsLogScale() ? MathHelper2.ToLogScale(crossValue) : crossValue;

        // Percentages become fractions, so 50 becomes 0.5.
        overlap = series.GetOverlap() / 100f;
        gapWidth = series.GetGapWidth() / 100f;
        barProperties = new ArrayList();
        totalCategory = categoryLabels.Count;
        scaleInfo = categoryAxis.GetScaleInfo();
        axisMin = (int)categoryAxis.GetMin();
        axisMax = (int)categoryAxis.GetMax();

        // Crossing between categories adds one extra slot. Otherwise a zero count is raised to 1,
        // so the slot height never divides by zero.
        if (categoryAxis.IsCrossBetween() || chart.IsCrossBetween())
        {
            slotCount = LabelLayout2.CountYearsBetween(scaleInfo, axisMax, axisMin, date1904) + 1;
        }
        else
        {
            slotCount = LabelLayout2.CountYearsBetween(scaleInfo, axisMax, axisMin, date1904);
            if (slotCount == 0) slotCount = 1;
        }

        slotHeight = (double)plotArea.Height / (double)slotCount;

        for (int categoryIndex = 0; categoryIndex < totalCategory; categoryIndex++)
        {
            category = series.GetPoints().GetPoint(categoryIndex);
            // Example: slot 60, 3 series, overlap 0, gap 1.5 gives 60 / (3 - 0 + 1.5) = 13.33 per
            // bar, and gapHeight is 20.
            barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            overlapHeight = barHeight * overlap;
            gapHeight = barHeight * gapWidth;

            // Labels must parse as integers, or int.Parse throws. The label is truncated to the
            // scale period and counted from axisMin to give its slot.
            position = int.Parse(categoryLabels[categoryIndex].ToString());
            position = LabelLayout2.TruncateToPeriod(scaleInfo, position, date1904);
            offset = LabelLayout2.CountYearsBetween(scaleInfo, position, axisMin, date1904);
            categoryOffset = (float)(slotHeight * offset);
            // Without cross-between, categories sit on slot boundaries, so the bar is pulled back
            // half a slot to centre on it.
            if (!categoryAxis.IsCrossBetween() && !chart.IsCrossBetween())
                categoryOffset -= (float)(slotHeight / 2d);

            // When not reversed, categories run bottom-up from the plot bottom, leaving half the
            // gap below the bar.
            if (!categoryAxis.IsReversed())
                barTop = plotArea.Y + plotArea.Height - barHeight - categoryOffset - gapHeight / 2f;
            else
                barTop = (float)(plotArea.Y + categoryOffset + gapHeight / 2f);

            seriesPosition = seriesCollection.IndexOfSeries(series, axisKind, new TokenKind[] { barKind });
            seriesIndex = series.GetIndex();

            // Each earlier series shifts the bar by one bar height less the overlap.
            if (!categoryAxis.IsReversed())
                barTop -= seriesPosition * (barHeight - overlapHeight);
            else
                barTop += seriesPosition * (barHeight - overlapHeight);

            // The check comes after placement, so an empty point simply produces no entry.
            if (category == null || category.IsEmpty()) continue;

            value = category.GetValue();
            // Example: cross 0, value 50, range 0..100, width 400 gives -200. A negative length
            // means the value lies beyond the cross value.
            barLength = (float)(crossValue - value) / (float)(maxValue - minValue) * plotArea.Width;
            isZero = barLength == 0f;

            barLeft = baseX;
            errorBars = series.GetErrorBars();
            errorBarPoint = new PointF(baseX, barTop + barHeight / 2f);
            plusAmount = 0d;
            minusAmount = 0d;
            plusLength = 0f;
            minusLength = 0f;

            if (errorBars != null)
            {
                switch (errorBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        // Custom amounts are read per category, and a missing entry counts as 0.
                        plusAmount = errorBars.GetPlusValues().Count > categoryIndex ? errorBars.ToNumber(errorBars.GetPlusValues()[categoryIndex]) : 0d;
                        minusAmount = errorBars.GetMinusValues().Count > categoryIndex ? errorBars.ToNumber(errorBars.GetMinusValues()[categoryIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plusAmount = errorBars.GetValue();
                        minusAmount = plusAmount;
                        break;
                    case LabelPosition.Percentage:
                        plusAmount = errorBars.GetValue() * Math.Abs(value) / 100d;
                        minusAmount = plusAmount;
                        break;
                }

                plusLength = (float)plusAmount / (float)(maxValue - minValue) * plotArea.Width;
                minusLength = (float)minusAmount / (float)(maxValue - minValue) * plotArea.Width;

                // Moves the error-bar anchor to the bar's far end. With barLength -200 on a normal
                // axis, the anchor becomes baseX + 200.
                if (valueAxis.IsReversed())
                    errorBarPoint.X += barLength;
                else
                    errorBarPoint.X -= barLength;

                errorBars.AddBar(errorBarPoint, plusLength, minusLength);
            }

            // Turns the length positive and sets the left edge, so that on a normal axis a value
            // above the cross value grows right from baseX.
            if (valueAxis.IsReversed())
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                    barLeft -= barLength;
                }
            }
            else
            {
                if (barLength < 0f)
                    barLength = -barLength;
                else
                    barLeft -= barLength;
            }

            // One pixel is added to the width. Vertical clipping trims the bottom only when it
            // overshoots by more than a pixel.
            barRect = new RectangleF(barLeft, barTop, barLength + 1f, barHeight);
            if (barRect.Y < plotArea.Y)
            {
                barRect.Height -= plotArea.Y - barRect.Y;
                barRect.Y = plotArea.Y;
            }
            if (barRect.Bottom > plotArea.Bottom + 1)
                barRect.Height -= barRect.Bottom - plotArea.Bottom;

            // Bars lying wholly outside the plot horizontally are dropped before any horizontal
            // trimming.
            if (!(barRect.Right >= plotArea.X)) continue;
            if (!(barRect.Left <= plotArea.Right)) continue;

            if (barRect.X < plotArea.X)
            {
                barRect.Width -= plotArea.X - barRect.X;
                barRect.X = plotArea.X;
            }
            else if (barRect.Right > plotArea.Right)
            {
                barRect.Width -= barRect.Right - plotArea.Right;
            }

            // A bar clipped to less than about a third of its height is dropped.
            if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f)) continue;

            // A zero-length bar is not drawn but is still recorded.
            if (!isZero)
                DrawBarFrame(context, category, barRect, chart.GetColorScheme(series.GetColorIndex()).GetColor(seriesIndex), baseX, valueAxis);

            barProperty = new object[4];
            // A bar starting left of baseX is marked hidden. A bar for a zero value is visible
            // only when the value axis is not reversed.
            if (barRect.X < baseX)
                Visibility = false;
            else if (value == 0d)
                Visibility = !valueAxis.IsReversed();
            else
                Visibility = true;

            barProperty[0] = seriesIndex;
            barProperty[1] = categoryIndex;
            barProperty[2] = barRect;
            barProperty[3] = Visibility;
            barProperties.Add(barProperty);
        }

        return barProperties;
    }
}
