internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Lays out one stacked horizontal bar series. Each category gets a horizontal slot of the plot
    /// area, and each series sits inside that slot by its index among the stacked series. The
    /// result is a list of four-element object arrays: row index, point index, clipped bounds, and
    /// whether the label sits on the right. originX is the x coordinate where bars start and from
    /// which they grow left or right.
    /// </summary>
    private static System.Collections.ArrayList LayoutBarSeries(RenderContext3 context, ChartModel chart, ChartSeries2 series, System.Drawing.Rectangle plotArea, float originX)
    {
        AxisGroup axisGroup = series.avkr();
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.BarStacked;
        ChartBuilder builder = chart.aggy();

        AxisScale2 valueAxis;
        AxisScale2 categoryAxis;
        int barsPerGroup;
        System.Collections.ArrayList categories;
        // Any axis group other than Primary takes the secondary category axis, value axis,
        // bars-per-group count and category list; Primary takes the primary ones.
        if (axisGroup != AxisGroup.Primary)
        {
            categoryAxis = chart.aggt();
            valueAxis = chart.aghb();
            barsPerGroup = builder.avlt(AxisGroup.Secondary, chartType);
            categories = AxisLabelLayout.CollectDescendants(chart.aggy().avls(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = chart.__n6b51d431df5d7f141cbececc();
            valueAxis = chart.agha();
            barsPerGroup = builder.avlt(AxisGroup.Primary, chartType);
            categories = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
        }

        // axisMin and axisMax are read once here; below they are only used for the
        // standard-deviation centre.
        double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages and become fractions of one bar height, so
        // 150 becomes 1.5 and -20 becomes -0.2.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        PairedIndex pairedIndex = categoryAxis.__n4523540f1504cd17100c4835();
        int categoryMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int categoryMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // When either flag is set, one extra slot is added to the count from pac. Otherwise the
        // count is forced to at least 1 so the slot height below never divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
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

        // slotHeight is the vertical space for one category, for example 300 / 3 = 100 pixels.
        double slotHeight = (double)plotArea.Height / (double)slotCount;
        System.Collections.ArrayList connectorPoints = new System.Collections.ArrayList();

        // The mean of the non-empty points in this series is used only by the standard-deviation
        // error bar.
        double average = 0d;
        int averagedCount = 0;
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.avkj().aeoa(index);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                average += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        // Divides by the number of non-empty points, so empty points are left out of the average.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            DataPoint dataPoint = series.avkj().aeoa(pointIndex);
            // With slotHeight 100, two bars per group, overlap 0 and gap 1.5, the divisor is 2 - 0
            // + 1.5 = 3.5, so barHeight ≈ 28.57 and gapHeight ≈ 42.86. Half the gap lies on each
            // side of the group.
            float barHeight = (float)(slotHeight / (barsPerGroup - overlap * (barsPerGroup - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category entry must have a text form that parses as an integer; otherwise
            // int.Parse throws and layout stops.
            int category = int.Parse(categories[pointIndex].ToString());
            category = ChartLabelLayout.pad(pairedIndex, category, chart.__n9f14025af0065b30e47e23eb());
            int slot = ChartLabelLayout.pac(pairedIndex, category, categoryMin, chart.__n9f14025af0065b30e47e23eb());
            float slotOffset = (float)(slotHeight * slot);
            // Without either flag, the offset moves back half a slot. This matches the slot count
            // that lacks the extra +1.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // When __n2c624232cdd221771294dfbb on the category axis is false, top is measured up
            // from the plot bottom. When it is true, top is measured down from the plot top.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
            }

            // seriesIndex is this series' position among the stacked series of the same axis group
            // and chart type. It sets both the bar's offset in the slot and how many earlier
            // series are stacked under it.
            System.Collections.IList stackedSeries = builder.avlr(axisGroup, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
            int seriesIndex = builder.avlr(series, axisGroup, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
            // If the series is not found in that group, the whole layout returns an empty list,
            // even when earlier points were already placed.
            if (seriesIndex == -1)
            {
                return new System.Collections.ArrayList();
            }

            int rowIndex = series.avkt();
            // Each later series moves one bar height less the overlap. With no overlap and
            // barHeight 28.57, series 1 sits 28.57 pixels away from series 0.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }

            System.Collections.ArrayList labelBounds = new System.Collections.ArrayList();
            if (dataPoint != null)
            {
                double value = dataPoint.__n3fdba35f04dc8c462986c992();
                double stackedValue = value;
                // Positive values stack only on earlier positive values, and negative values stack
                // only on earlier values that are zero or below. With earlier values 3, -2 and 5,
                // a value of 4 gives 12 and a value of -1 gives -3.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint otherPoint = ((ChartSeries2)stackedSeries[other]).avkj().aeoa(pointIndex);
                        if (otherPoint == null)
                        {
                            continue;
                        }
                        double otherValue = otherPoint.__n3fdba35f04dc8c462986c992();
                        if (otherValue > 0d)
                        {
                            stackedValue += otherValue;
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint otherPoint = ((ChartSeries2)stackedSeries[other]).avkj().aeoa(pointIndex);
                        if (otherPoint == null)
                        {
                            continue;
                        }
                        double otherValue = otherPoint.__n3fdba35f04dc8c462986c992();
                        if (otherValue <= 0d)
                        {
                            stackedValue += otherValue;
                        }
                    }
                }

                // Sizes are linear in the axis span. With the axis 0 to 20 and width 200, value 4
                // gives barWidth 40 and stacked 12 gives barEnd 120.
                float barWidth = (float)System.Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                float barEnd = (float)System.Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                // A zero-width bar is still clipped and measured, but it is left out of the result
                // and gets no label adjustment.
                bool isEmpty = barWidth == 0f;

                SeriesFormat errorBars = series.avkd();
                System.Drawing.PointF anchor = new System.Drawing.PointF(originX, top + barHeight / 2f);
                float plusLength = 0f;
                float minusLength = 0f;
                // Error bar lengths are computed in pixels per axis step. Then the anchor moves
                // from the bar's mid-height at originX to the stacked end.
                if (errorBars != null)
                {
                    TabStop errorBarType = errorBars.__n7902699be42c8a8e46fbbb45();
                    float centerY = 0f;
                    double amount;
                    switch (errorBarType)
                    {
                        case TabStop.Custom:
                            double customValue = 0d;
                            // An index past the end of the custom list gives 0. A failed
                            // conversion is logged, and the value held before the attempt is kept.
                            try
                            {
                                customValue = errorBars.__nef2d127de37b942baad06145().Count <= pointIndex
                                    ? 0d
                                    : System.Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            // Max(count - 1, 1) keeps the step size finite when ahxb has zero or
                            // one entries. With height 300 and six entries, one step is 60 pixels,
                            // scaled by customValue / __n8527a891e224136950ff32ca().
                            amount = (double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            // The length goes through text. If the text does not parse as a float,
                            // plusLength becomes 0.
                            float.TryParse(amount.ToString(), out plusLength);
                            try
                            {
                                customValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= pointIndex
                                    ? 0d
                                    : System.Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            amount = (double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out minusLength);
                            break;
                        case TabStop.FixedValue:
                            // A fixed value gives equal plus and minus lengths.
                            amount = (double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case TabStop.Percentage:
                            // The percentage case scales the point's own value by the percentage,
                            // for example 10 at 50% counts as 5 axis units.
                            amount = (double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(amount.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case TabStop.StandardDeviation:
                            // The standard-deviation length uses the series average computed
                            // before the loop. Its vertical centre comes from centerY, not from
                            // the bar.
                            amount = (double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * (average * errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out plusLength);
                            minusLength = plusLength;
                            centerY = (float)(average / (axisMax - axisMin) * plotArea.Height) - plotArea.Y / categoryCount;
                            break;
                        case TabStop.StandardError:
                            // The standard-error case ignores the data. It uses 1.2 axis steps
                            // when the plot is wider than tall, or 0.8 steps otherwise.
                            if (plotArea.Height <= plotArea.Width)
                            {
                                plusLength = (float)((double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * 1.2);
                            }
                            else
                            {
                                plusLength = (float)((double)plotArea.Height / System.Math.Max(valueAxis.ahxb.Count - 1, 1) * 0.8);
                            }
                            minusLength = plusLength;
                            break;
                    }

                    // The anchor moves to the far end of the stacked bar. The sign of the value
                    // and the value axis flag decide whether it moves left or right.
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (value > 0d)
                        {
                            anchor.X -= barEnd;
                        }
                        else
                        {
                            anchor.X += barEnd;
                        }
                    }
                    else
                    {
                        if (value > 0d)
                        {
                            anchor.X += barEnd;
                        }
                        else
                        {
                            anchor.X -= barEnd;
                        }
                    }

                    if (errorBarType == TabStop.StandardDeviation)
                    {
                        errorBars.rcv(new System.Drawing.PointF(anchor.X, centerY), plusLength, minusLength);
                    }
                    else
                    {
                        errorBars.rcv(anchor, plusLength, minusLength);
                    }
                }

                float barLeft;
                // The bar covers the last part of the stacked span. In the earlier example,
                // positive and not flagged: barLeft = originX + 120 - 40 = originX + 80.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    barLeft = value >= 0d ? originX - barEnd : originX + barEnd - barWidth;
                }
                else
                {
                    barLeft = value >= 0d ? originX + barEnd - barWidth : originX - barEnd;
                }

                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(barLeft, top, barWidth, barHeight);
                // The bar is cut to the plot area's top and bottom. The bottom allows one pixel of
                // slack before trimming.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Horizontal trimming happens only when the bar overlaps the plot area. Bars
                // wholly outside are dropped.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float)plotArea.X;
                    }
                    else if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // Bars clipped to a sliver are skipped. With barHeight 28.57 the limit is
                    // 27.57 / 3 ≈ 9.19, so the clipped height must be at least about 8.19.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            AdjustLabelBounds(context, dataPoint, bounds, originX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool labelOnRight;
                        // A bar whose centre lies left of originX puts its label on the left. A
                        // zero value falls back to the value axis flag.
                        if (bounds.X + bounds.Width / 2f < originX)
                        {
                            labelOnRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelOnRight = true;
                        }
                        else
                        {
                            labelOnRight = !valueAxis.__n2c624232cdd221771294dfbb();
                        }

                        entry[0] = (object)rowIndex;
                        entry[1] = (object)pointIndex;
                        entry[2] = (object)bounds;
                        entry[3] = (object)labelOnRight;
                        // Zero-width bars are kept out of the result, but their bounds can still
                        // go into labelBounds below.
                        if (!isEmpty)
                        {
                            result.Add((object)entry);
                        }

                        // labelBounds holds alternating entries: bounds, then the label-side flag.
                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            labelBounds.Add((object)bounds);
                            labelBounds.Add((object)labelOnRight);
                        }
                    }
                }
            }

            // Called once per category, including categories with no data point. connectorPoints
            // is passed by reference, so it builds up across the loop.
            BuildConnectorPoints(context, series, ref connectorPoints, labelBounds);
        }

        // The result holds entries only for kept, non-zero bars, in category order.
        return result;
    }
}
