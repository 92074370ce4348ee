/*
 * Computes the rectangle of each visible, non-zero segment of one series in a 100%-stacked bar
 * chart, where categories run down the plot height and values run across its width. It returns one
 * object[4] per segment: row, category index, rectangle and a side flag. The series' axis group
 * chooses the axes and the category list. Each category gets an equal slot of bounds.Height, and
 * each series gets a bar inside that slot, offset by its position in the group. Along the way it
 * places the series' error bars through rcv, refines rectangles with AdjustLabelBounds, and passes
 * each category's rectangles to BuildConnectorPoints, which fills one list shared by all
 * categories.
 */
using Spire.Presentation.Converter.Cells.Charts;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Bar lengths and starts are measured from axisX along the x direction. bounds is the plot
    /// area: its height is split into category slots and its width spans the whole value-axis
    /// range.
    /// </summary>
    private static ArrayList LayoutDataLabels(RenderContext3 context, ChartModel chart, ChartSeries2 series, Rectangle bounds, float axisX)
    {
        AxisGroup chartType_Chart = series.avkr();
        ChartType_Chart barStacked = ChartType_Chart.Bar100PercentStacked;
        ChartBuilder chartGroups = chart.aggy();
        int num8 = chartGroups.Count;

        AxisScale2 catAx;
        AxisScale2 valAxis;
        int groupSeriesCount;
        ArrayList list2;
        // Only AxisGroup.Primary reads the first pair of axes and the avlq categories; every other
        // group value falls through to the second pair and avls.
        if (chartType_Chart == AxisGroup.Primary)
        {
            catAx = chart.__n6b51d431df5d7f141cbececc();
            valAxis = chart.agha();
            groupSeriesCount = chartGroups.avlt(AxisGroup.Primary, barStacked);
            list2 = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            catAx = chart.aggt();
            valAxis = chart.aghb();
            groupSeriesCount = chartGroups.avlt(AxisGroup.Secondary, barStacked);
            list2 = AxisLabelLayout.CollectDescendants(chart.aggy().avls(), chart.__n9f14025af0065b30e47e23eb());
        }

        double valueMin = valAxis.__nf5ca38f748a1d6eaf726b8a4();
        double valueMax = valAxis.__nb17ef6d19c7a5b1ee83b907c();
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList constantDataOfCells = new ArrayList();
        int categoryCount = list2.Count;
        PairedIndex pairedIndex = catAx.__n4523540f1504cd17100c4835();
        int categoryMin = (int)catAx.__nf5ca38f748a1d6eaf726b8a4();
        int categoryMax = (int)catAx.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // When either flag holds, the slot count gains one and bars sit inside their slots.
        // Otherwise bars are centred on positions, which the half-slot shift below matches, and a
        // zero count is raised to 1 so slotHeight stays finite.
        if (catAx.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = ChartLabelLayout.pac(pairedIndex, categoryMax, categoryMin, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout.pac(pairedIndex, categoryMax, categoryMin, chart.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList connectorPoints = new ArrayList();
        double average = 0.0;
        int averagedCount = 0;
        // Only the first categoryCount points are summed; null points and points whose
        // __n5feceb66ffc86f38d952786c() is true add nothing.
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.avkj().aeoa(index);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        // The average divides by the non-empty points only, and it feeds only the
        // standard-deviation error bars.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int cellIndex = 0; cellIndex < categoryCount; cellIndex++)
        {
            DataPoint dataPoint = series.avkj().aeoa(cellIndex);
            // Each slot holds groupSeriesCount bars that overlap by the overlap fraction, plus one
            // gap. Example: slotHeight 100, 3 series, overlap 0.5 and gap 1.5 give 100 / (3 - 1 +
            // 1.5) ≈ 28.57, an overlap of 14.29 and a gap of 42.86.
            float barHeight = (float)(slotHeight / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category entry must format as an integer, otherwise int.Parse throws and the
            // whole layout fails.
            int category = int.Parse(list2[cellIndex].ToString());
            category = ChartLabelLayout.pad(pairedIndex, category, chart.__n9f14025af0065b30e47e23eb());
            int slot = ChartLabelLayout.pac(pairedIndex, category, categoryMin, chart.__n9f14025af0065b30e47e23eb());
            float slotOffset = (float)(slotHeight * slot);
            // This pairs with the slot count that lacks the +1, so bars centre on the category
            // position instead of starting at it.
            if (!catAx.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                slotOffset -= (float)(slotHeight / 2.0);
            }

            float top;
            // When the category axis flag is set, slots advance downward from bounds.Y. Otherwise
            // they advance upward from the bottom edge, so the bar's own height is subtracted too.
            if (catAx.__n2c624232cdd221771294dfbb())
            {
                top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            // seriesIndex does not depend on cellIndex. If the series is not among the group's
            // stacked series, the method returns an empty list on the first category.
            IList groupSeries = chartGroups.avlr(chartType_Chart, new ChartType_Chart[] { barStacked });
            int seriesIndex = chartGroups.avlr(series, chartType_Chart, new ChartType_Chart[] { barStacked });
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }

            int row = series.avkt();
            // Each later series in the group is shifted by the non-overlapping part of a bar. In
            // the example above that is 28.57 - 14.29 ≈ 14.29 per series index.
            if (catAx.__n2c624232cdd221771294dfbb())
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList labelBounds = new ArrayList();
            if (dataPoint != null)
            {
                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double offsetValue = value;
                double total = 0.0;
                // Positive values stack only on earlier positive values, and negative values only
                // on earlier zero or negative ones. offsetValue therefore ends at the far edge of
                // this segment. Example: earlier values 20 and 30 with value 50 give 100.
                if (value >= 0.0)
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        DataPoint previous = ((ChartSeries2)groupSeries[index]).avkj().aeoa(cellIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.__n3fdba35f04dc8c462986c992();
                            if (previousValue > 0.0)
                            {
                                offsetValue += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        DataPoint previous = ((ChartSeries2)groupSeries[index]).avkj().aeoa(cellIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.__n3fdba35f04dc8c462986c992();
                            if (previousValue <= 0.0)
                            {
                                offsetValue += previousValue;
                            }
                        }
                    }
                }

                // The total includes every series in the group, this one too, as absolute values,
                // so each segment is a share of the whole category.
                for (int index = 0; index < groupSeries.Count; index++)
                {
                    DataPoint other = ((ChartSeries2)groupSeries[index]).avkj().aeoa(cellIndex);
                    if (other != null)
                    {
                        double otherValue = other.__n3fdba35f04dc8c462986c992();
                        total += Math.Abs(otherValue);
                    }
                }

                // A category whose points are all missing or zero is skipped entirely, including
                // the BuildConnectorPoints call at the end of the loop.
                if (total == 0.0)
                {
                    continue;
                }

                // Lengths are percentages of the total, scaled from the value-axis range to
                // bounds.Width. Example: value 50 of total 100, an axis from 0 to 100 and width
                // 400 give barLength 200, while offsetValue 100 gives barStart 400.
                float barLength = (float)Math.Abs(value) * 100f / (float)total / (float)(valAxis.__nb17ef6d19c7a5b1ee83b907c() - valAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float barStart = (float)Math.Abs(offsetValue) * 100f / (float)total / (float)(valAxis.__nb17ef6d19c7a5b1ee83b907c() - valAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                // A zero-length segment still places its error bar and may still add connector
                // bounds, but it is neither adjusted nor returned.
                bool isEmpty = barLength == 0f;

                SeriesFormat errorBars = series.avkd();
                PointF errorPoint = new PointF(axisX, top + barHeight / 2f);
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    TabStop errorType = errorBars.__n7902699be42c8a8e46fbbb45();
                    float centerY = 0f;
                    double length;
                    switch (errorType)
                    {
                        // Plus and minus values are read by category index, and an index past the
                        // list yields 0. A failed conversion is logged and leaves customValue as
                        // it was: 0 for the plus read, and the plus value for the minus read.
                        case TabStop.Custom:
                            double customValue = 0.0;
                            try
                            {
                                customValue = errorBars.__nef2d127de37b942baad06145().Count <= cellIndex ? 0.0 : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[cellIndex]);
                            }
                            catch (Exception exception)
                            {
                                ErrorLogger.aepy(exception);
                            }
                            // Every error length uses the same scale: bounds.Height divided into
                            // ahxb.Count - 1 steps, at least one. Example: height 300 and 6
                            // entries give 60 per step, so a value equal to
                            // __n8527a891e224136950ff32ca() maps to 60. The result reaches
                            // plusLength through its string form, and a failed parse leaves 0.
                            length = (double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * (customValue / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(length.ToString(), out plusLength);
                            try
                            {
                                customValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= cellIndex ? 0.0 : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[cellIndex]);
                            }
                            catch (Exception exception)
                            {
                                ErrorLogger.aepy(exception);
                            }
                            length = (double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * (customValue / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(length.ToString(), out minusLength);
                            break;

                        case TabStop.FixedValue:
                            length = (double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * (errorBars.__n4e07408562bedb8b60ce05c1() / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;

                        case TabStop.Percentage:
                            length = (double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * (dataPoint.__n3fdba35f04dc8c462986c992() / valAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;

                        case TabStop.StandardDeviation:
                            length = (double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * (average * errorBars.__n4e07408562bedb8b60ce05c1() / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            // Only the standard-deviation case sets a vertical centre; all other
                            // types keep the bar's mid-height from errorPoint.
                            centerY = (float)(average / (valueMax - valueMin) * bounds.Height) - bounds.Y / categoryCount;
                            break;

                        case TabStop.StandardError:
                            // Standard error ignores the data: it is 1.2 axis steps when the plot
                            // is at least as wide as it is tall, otherwise 0.8, and it is
                            // symmetric.
                            if (bounds.Height <= bounds.Width)
                            {
                                plusLength = (float)((double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * 1.2);
                            }
                            else
                            {
                                plusLength = (float)((double)bounds.Height / Math.Max(valAxis.ahxb.Count - 1, 1) * 0.8);
                            }
                            minusLength = plusLength;
                            break;
                    }

                    // The error bar is anchored at the segment's far end, barStart away from
                    // axisX. Its direction flips with the sign of the value and with the value
                    // axis's __n2c624232cdd221771294dfbb() flag.
                    if (valAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (value < 0.0)
                        {
                            errorPoint.X += barStart;
                        }
                        else
                        {
                            errorPoint.X -= barStart;
                        }
                    }
                    else
                    {
                        if (value < 0.0)
                        {
                            errorPoint.X -= barStart;
                        }
                        else
                        {
                            errorPoint.X += barStart;
                        }
                    }

                    if (errorType == TabStop.StandardDeviation)
                    {
                        errorBars.rcv(new PointF(errorPoint.X, centerY), plusLength, minusLength);
                    }
                    else
                    {
                        errorBars.rcv(errorPoint, plusLength, minusLength);
                    }
                }

                float labelX;
                // The rectangle's left edge is the end nearer the left. Example, unflagged and
                // positive: axisX + 400 - 200 places a 200-wide segment from axisX + 200 to axisX
                // + 400.
                if (valAxis.__n2c624232cdd221771294dfbb())
                {
                    labelX = value >= 0.0 ? axisX - barStart : axisX + barStart - barLength;
                }
                else
                {
                    labelX = value >= 0.0 ? axisX + barStart - barLength : axisX - barStart;
                }

                RectangleF rectangle1 = new RectangleF(labelX, top, barLength, barHeight);
                // The top edge is clipped exactly, but the bottom only when it overruns by more
                // than one unit. A rectangle clipped this way keeps its x position.
                if (rectangle1.Y < bounds.Y)
                {
                    rectangle1.Height -= bounds.Y - rectangle1.Y;
                    rectangle1.Y = bounds.Y;
                }
                if (rectangle1.Bottom > bounds.Bottom + 1)
                {
                    rectangle1.Height -= rectangle1.Bottom - bounds.Bottom;
                }

                // Segments entirely outside the horizontal range are dropped. Otherwise only the
                // single overrunning side is trimmed, left first.
                if (rectangle1.Right >= bounds.X && rectangle1.Left <= bounds.Right)
                {
                    if (rectangle1.X < bounds.X)
                    {
                        rectangle1.Width -= bounds.X - rectangle1.X;
                        rectangle1.X = bounds.X;
                    }
                    else if (rectangle1.Right > bounds.Right)
                    {
                        rectangle1.Width -= rectangle1.Right - bounds.Right;
                    }

                    // Rectangles left too short by vertical clipping are discarded. Example:
                    // barHeight 28.57 needs a height of at least about 8.19.
                    if (rectangle1.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            AdjustLabelBounds(context, dataPoint, rectangle1, axisX, valAxis);
                        }

                        object[] objArray = new object[4];
                        bool flag;
                        // The flag is false when the rectangle's centre lies left of axisX.
                        // Otherwise it is true for non-zero values, and for zero values it is the
                        // inverse of the value axis flag.
                        if (rectangle1.X + rectangle1.Width / 2f < axisX)
                        {
                            flag = false;
                        }
                        else if (value != 0.0)
                        {
                            flag = true;
                        }
                        else
                        {
                            flag = !valAxis.__n2c624232cdd221771294dfbb();
                        }
                        objArray[0] = row;
                        objArray[1] = cellIndex;
                        objArray[2] = rectangle1;
                        objArray[3] = flag;
                        if (!isEmpty)
                        {
                            constantDataOfCells.Add(objArray);
                        }
                        // labelBounds alternates rectangle and flag, and is rebuilt for every
                        // category before being handed on.
                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            labelBounds.Add(rectangle1);
                            labelBounds.Add(flag);
                        }
                    }
                }
            }

            // connectorPoints is passed by reference and is never reset inside the loop, so points
            // from every category accumulate in it.
            BuildConnectorPoints(context, series, ref connectorPoints, labelBounds);
        }

        return constantDataOfCells;
    }
}
