/*
 * Works out where each bar of one series in a stacked horizontal bar chart goes, draws the bar
 * frames, and returns where the data labels go. Categories are spread along the height of the plot
 * area and values along its width, starting from the position x. For each category, the value is
 * added onto the values of earlier series with the same sign, which gives where the bar ends. The
 * bar rectangle is then clipped to the plot area and passed to DrawBarFrame. Error bars are placed
 * through errorBar.aeov, and DrawBarConnector runs once per category with a connector list that is
 * kept across categories.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries holding {pointIndex, category index, clipped
    /// RectangleF, isRight bool}, one for each bar that is drawn and not hidden. The list is empty
    /// if this series is not found among the stacked bar series of its axis group.
    /// </summary>
    private static ArrayList LayoutBarLabels(RenderContext3 graph, ChartModel2 grp, ChartSeries2 chartData, Rectangle axisPlaceArea, float x)
    {
        AxisGroup axisGroup = chartData.axvd();
        ChartType_Chart chartType = ChartType_Chart.BarStacked;
        ChartBuilder seriesCollection = grp.cxl();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int barCount;
        ArrayList categoryList;

        // The series' axis group decides which pair of category and value axes is used, which
        // category list is read, and how many stacked bar series there are to share a category
        // row.
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = grp.cxf();
            valueAxis = grp.cxn();
            barCount = seriesCollection.atjf(AxisGroup.Primary, chartType);
            categoryList = ChartLayoutHelper.BuildNestedList((IList)grp.cxl().atjc(), grp.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = grp.cxg();
            valueAxis = grp.cxo();
            barCount = seriesCollection.atjf(AxisGroup.Secondary, chartType);
            categoryList = ChartLayoutHelper.BuildNestedList((IList)grp.cxl().atje(), grp.__n9f14025af0065b30e47e23eb());
        }

        double minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        float overlap = chartData.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = chartData.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categoryList.Count;
        PairedIndex baseUnit = categoryAxis.__n4523540f1504cd17100c4835();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int unitCount;

        // When either flag is set, the difference gets one added to it, so both ends count.
        // Otherwise only the difference is used. A difference of 4 gives 5 units in the first case
        // and 4 in the second.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || grp.__n624b60c58c9d8bfb6ff1886c())
        {
            unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maxCategory, minCategory, grp.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maxCategory, minCategory, grp.__n9f14025af0065b30e47e23eb());
            // A difference of 0 is raised to 1, so the division below never divides by zero.
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        // Each category unit gets an equal share of the plot height. A height of 300 over 5 units
        // gives 60 per unit.
        double unitHeight = (double)axisPlaceArea.Height / (double)unitCount;

        // Average of all values of the series.
        double average = 0d;
        int averagedCount = 0;
        for (int k = 0; k < categoryCount; k++)
        {
            DataPoint2 point = chartData.axuv().ahyk(k);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        // Divides by the number of summed points, leaving out hidden and null points.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        ArrayList connectorList = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 dataPoint = chartData.axuv().ahyk(index);
            // The unit holds barCount bars, reduced by their overlaps, plus one gap. With
            // unitHeight 60, barCount 3, overlap 1.0 and gapWidth 1.5, the divisor is 3 - 2 + 1.5
            // = 2.5. That gives barHeight 24, overlapHeight 24 and gapHeight 36.
            float barHeight = (float)(unitHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category entry is read back from its text, and int.Parse throws if that text is
            // not an integer. The value is then truncated to the axis base unit before its offset
            // from minCategory is measured.
            int category = int.Parse(categoryList[index].ToString());
            category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, grp.__n9f14025af0065b30e47e23eb());
            int offset = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, minCategory, grp.__n9f14025af0065b30e47e23eb());
            float categoryOffset = (float)(unitHeight * offset);
            // Without either flag, the bar is moved back half a unit so that it is centred on its
            // category position. Offset 2 with unitHeight 60 gives 120 - 30 = 90.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !grp.__n624b60c58c9d8bfb6ff1886c())
            {
                categoryOffset -= (float)(unitHeight / 2d);
            }

            float top;
            // When the category-axis flag is not set, positions are measured upward from the
            // bottom edge of the plot area. When it is set, they are measured downward from the
            // top edge, with half the gap kept as margin on either side.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = axisPlaceArea.Y + axisPlaceArea.Height - barHeight - categoryOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(axisPlaceArea.Y + categoryOffset + gapHeight / 2f);
            }

            IList seriesList = seriesCollection.atjd(axisGroup, new ChartType_Chart[] { chartType });
            int seriesIndex = seriesCollection.atjd(chartData, axisGroup, new ChartType_Chart[] { chartType });
            // seriesIndex does not depend on the category, so a missing series returns on the
            // first pass with an empty list and nothing drawn.
            if (seriesIndex == -1)
            {
                return result;
            }

            int pointIndex = chartData.axvf();
            // Later series move by one bar less the overlap. With overlap 1.0 the move is zero, so
            // every stacked series shares the same row.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList barInfo = new ArrayList();
            if (dataPoint != null)
            {
                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double stackedValue = value;

                // Stack the values of the previous series with the same sign.
                if (value >= 0d)
                {
                    // Only earlier series with the same sign are added in. For earlier values 3
                    // and -2, a value of 4 stacks to 7 and a value of -1 stacks to -3. Zero values
                    // of other series count on the negative side.
                    for (int s = 0; s < seriesIndex; s++)
                    {
                        DataPoint2 other = ((ChartSeries2)seriesList[s]).axuv().ahyk(index);
                        if (other != null)
                        {
                            double otherValue = other.__n3fdba35f04dc8c462986c992();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int s = 0; s < seriesIndex; s++)
                    {
                        DataPoint2 other = ((ChartSeries2)seriesList[s]).axuv().ahyk(index);
                        if (other != null)
                        {
                            double otherValue = other.__n3fdba35f04dc8c462986c992();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // Both lengths are scaled by the value-axis span. On an axis from 0 to 10 that is
                // 200 wide, a value of 4 stacked to 7 gives barWidth 80 and barEnd 140.
                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * axisPlaceArea.Width;
                float barEnd = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * axisPlaceArea.Width;
                // A zero-width bar still gets a label entry and a connector entry, but no frame.
                bool isZero = barWidth == 0f;

                DataLabel2 errorBar = chartData.axup();
                PointF errorPoint = new PointF(x, top + barHeight / 2f);
                float plusSize = 0f;
                float minusSize = 0f;
                if (errorBar != null)
                {
                    // tickInterval is the plot height divided by the number of gaps between
                    // entries in pci. It is 0 when pci has fewer than two entries, and then every
                    // error-bar length below is 0.
                    double tickInterval = valueAxis.pci.Count > 1 ? (double)axisPlaceArea.Height / (valueAxis.pci.Count - 1) : 0d;
                    switch (errorBar.__n7902699be42c8a8e46fbbb45())
                    {
                        case TabStop.Custom:
                        {
                            double customValue = 0d;
                            try
                            {
                                // A custom list shorter than the category index counts as 0 for
                                // that point. If the conversion throws, the exception is logged
                                // and customValue keeps the value it held before.
                                if (errorBar.__nef2d127de37b942baad06145().Count <= index)
                                {
                                    customValue = 0d;
                                }
                                else
                                {
                                    customValue = Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[index]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            // The length is the custom value in units of the value-axis property,
                            // times tickInterval. If float.TryParse fails on the text, plusSize is
                            // set to 0.
                            double plusLength = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(plusLength.ToString(), out plusSize);

                            try
                            {
                                if (errorBar.__ne7f6c011776e8db7cd330b54().Count <= index)
                                {
                                    customValue = 0d;
                                }
                                else
                                {
                                    customValue = Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[index]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            double minusLength = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(minusLength.ToString(), out minusSize);
                            break;
                        }
                        case TabStop.FixedValue:
                        {
                            // A fixed amount gives the same length above and below.
                            double fixedLength = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(fixedLength.ToString(), out plusSize);
                            minusSize = plusSize;
                            break;
                        }
                        case TabStop.Percentage:
                        {
                            // The length is a percentage of this point's own value, not of the
                            // stacked total. For a value of 8 and a percentage of 25, this is 2
                            // value units.
                            double percentLength = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(percentLength.ToString(), out plusSize);
                            minusSize = plusSize;
                            break;
                        }
                        case TabStop.StandardDeviation:
                        {
                            // This type uses the series average computed above, not this point's
                            // value. It also places its own error bar here, at a vertical position
                            // taken from errorTop instead of the middle of the bar.
                            double deviationLength = tickInterval * (average * errorBar.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(deviationLength.ToString(), out plusSize);
                            minusSize = plusSize;
                            // errorTop is the average's fraction of the value range, applied to
                            // the plot height, less the plot top divided by the number of
                            // categories.
                            float errorTop = (float)(average / (maxValue - minValue) * axisPlaceArea.Height) - axisPlaceArea.Y / categoryCount;
                            if (valueAxis.__n2c624232cdd221771294dfbb())
                            {
                                if (value < 0d)
                                {
                                    errorPoint.X += barEnd;
                                }
                                else
                                {
                                    errorPoint.X -= barEnd;
                                }
                            }
                            else
                            {
                                if (value < 0d)
                                {
                                    errorPoint.X -= barEnd;
                                }
                                else
                                {
                                    errorPoint.X += barEnd;
                                }
                            }
                            errorBar.aeov(new PointF(errorPoint.X, errorTop), plusSize, minusSize);
                            break;
                        }
                        case TabStop.StandardError:
                        {
                            // Standard error gets a fixed length instead of one based on the data:
                            // 1.2 ticks when the plot is wider than it is tall, and 0.8 ticks
                            // otherwise.
                            if (axisPlaceArea.Height <= axisPlaceArea.Width)
                            {
                                plusSize = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plusSize = (float)(tickInterval * 0.8);
                            }
                            minusSize = plusSize;
                            break;
                        }
                    }

                    // For every other type, the anchor moves from x to the far end of the stacked
                    // bar, in the same direction the bar grows. It is then placed at the middle of
                    // the bar's height.
                    if (errorBar.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                    {
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                            {
                                errorPoint.X += barEnd;
                            }
                            else
                            {
                                errorPoint.X -= barEnd;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                errorPoint.X -= barEnd;
                            }
                            else
                            {
                                errorPoint.X += barEnd;
                            }
                        }
                        errorBar.aeov(errorPoint, plusSize, minusSize);
                    }
                }

                float left;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    // The bar covers the stretch from the end of the previous stack to barEnd.
                    // With barEnd 140 and barWidth 80, a positive value spans x+60 to x+140, or
                    // x-140 to x-60 when the value axis is reversed.
                    left = value >= 0d ? x - barEnd : x + barEnd - barWidth;
                }
                else
                {
                    left = value >= 0d ? x + barEnd - barWidth : x - barEnd;
                }

                RectangleF barRect = new RectangleF(left, top, barWidth, barHeight);

                // Clip the bar to the plot area.
                if (barRect.Y < axisPlaceArea.Y)
                {
                    // A bar that sticks out above the plot area is shortened, and its top is set
                    // to the edge.
                    barRect.Height -= axisPlaceArea.Y - barRect.Y;
                    barRect.Y = axisPlaceArea.Y;
                }
                // A one-pixel overshoot at the bottom is allowed before the bar is trimmed.
                if (barRect.Bottom > axisPlaceArea.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - axisPlaceArea.Bottom;
                }

                // Bars that lie fully to the left or right of the plot area are skipped. Only one
                // side is clipped, the left side checked first.
                if (barRect.Right >= axisPlaceArea.X && barRect.Left <= axisPlaceArea.Right)
                {
                    if (barRect.X < axisPlaceArea.X)
                    {
                        barRect.Width -= axisPlaceArea.X - barRect.X;
                        barRect.X = axisPlaceArea.X;
                    }
                    else if (barRect.Right > axisPlaceArea.Right)
                    {
                        barRect.Width -= barRect.Right - axisPlaceArea.Right;
                    }

                    // A bar is kept only if at least about a third of its height is left after
                    // clipping. With barHeight 24, the clipped height must be at least 23/3 - 1,
                    // about 6.67.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBarFrame(graph, dataPoint, barRect, grp.__ne7f6c011776e8db7cd330b54(chartData.__n7a61b53701befdae0eeeffae()).pao(pointIndex), x, valueAxis);
                        }

                        object[] labelInfo = new object[4];
                        bool isRight;
                        // A label goes to the right when the middle of the bar is at or past x. A
                        // zero value has no direction, so the value-axis reversed flag decides
                        // instead.
                        if (barRect.X + barRect.Width / 2f < x)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.__n2c624232cdd221771294dfbb();
                        }

                        labelInfo[0] = pointIndex;
                        labelInfo[1] = index;
                        labelInfo[2] = barRect;
                        labelInfo[3] = isRight;
                        // Points with the flag that the average also skips are drawn but get no
                        // label entry.
                        if (!dataPoint.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(labelInfo);
                        }
                        // Bar geometry is collected for connectors only when this series flag is
                        // set. Otherwise DrawBarConnector gets an empty list for this category.
                        if (chartData.__neb1e33e8a81b697b75855af6())
                        {
                            barInfo.Add(barRect);
                            barInfo.Add(isRight);
                        }
                    }
                }
            }

            // Runs for every category, including null points, with connectorList passed by ref so
            // that state carries over from one category to the next.
            DrawBarConnector(graph, chartData, ref connectorList, barInfo);
        }

        return result;
    }
}
