/*
 * Lays out the bars of one horizontal stacked bar series. The method first picks the category
 * axis, value axis, bar-series count and category list for the series' axis group. It then divides
 * the plot height into category slots, places this series' bar inside each slot using overlap and
 * gap width, and measures the bar's horizontal extent from the running total of same-signed values
 * in earlier series. Error bars, label clamping and outline collection are handled per point along
 * the way. The result is a list of four-element entries: series id, point index, clipped rectangle
 * and a direction flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
    private static ArrayList LayoutStackedBars(RenderContext2 context, ChartModel chart,
        DataSeries series, Rectangle plotArea, float baseline)
    {
        LegendPosition axisGroup = series.agxv();
        TokenKind chartKind = TokenKind.Bar;
        SeriesCollection2 seriesCollection = chart.alfb();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupCount;
        ArrayList categories;
        // The axis group decides which pair of axes, which bar-series count and which category
        // list are used for the rest of the layout.
        if (axisGroup == LegendPosition.Primary)
        {
            categoryAxis = chart.__n3fdba35f04dc8c462986c992();
            valueAxis = chart.alfd();
            groupCount = seriesCollection.owp(LegendPosition.Primary, chartKind);
            categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(),
                                                            chart.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.alex();
            valueAxis = chart.alfe();
            groupCount = seriesCollection.owp(LegendPosition.Secondary, chartKind);
            categories = AxisLabelLayout.CollectDescendants(chart.alfb().owo(),
                                                            chart.__n7a61b53701befdae0eeeffae());
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages, so 100 becomes 1.0 and 150 becomes 1.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale2 baseDate = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // When either flag is set, both ends of the category range count as slots, so a
        // DateDifference of 4 gives 5 slots. Otherwise 4 slots are used, and a result of 0 is
        // raised to 1 so that slotHeight never divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout2.DateDifference(baseDate, maxCategory, minCategory,
                                                    chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.DateDifference(baseDate, maxCategory, minCategory,
                                                    chart.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList outlines = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = series.agxm().hju(index);
            // Each slot holds groupCount bars minus their overlaps plus one gap. With slotHeight
            // 100, three bar series, overlap 0 and gap 1.5, the bar height is 100 / 4.5 ≈ 22.2 and
            // the gap height is ≈ 33.3.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are parsed as integers, so a category whose text is not an integer throws
            // FormatException here.
            int categoryValue = int.Parse(categories[index].ToString());
            categoryValue = LabelLayout2.ResolveDatePeriodStart(baseDate, categoryValue,
                                                                chart.__n7a61b53701befdae0eeeffae());
            int slotIndex = LabelLayout2.DateDifference(baseDate, categoryValue, minCategory,
                                                        chart.__n7a61b53701befdae0eeeffae());
            float slotOffset = (float)(slotHeight * slotIndex);
            // Without the extra end slot, the slot is moved back by half its height to match the
            // shorter slot count chosen above.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float barTop;
            // The flag chooses whether slots run downward from the top edge or upward from the
            // bottom edge. Half the gap sits on each side of the bar group.
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                barTop = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                barTop = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            IList stackedSeries = seriesCollection.own(axisGroup, new TokenKind[] { chartKind });
            int seriesIndex = seriesCollection.own(series, axisGroup, new TokenKind[] { chartKind });
            // The series position does not depend on the point index, so a series missing from the
            // stacked collection returns on the first pass, before anything has been added to the
            // result.
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }

            int seriesId = series.agxx();
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                // Each earlier series shifts the bar by its height less the overlap. With overlap
                // 1.0 the shift is zero, so every series shares one row and the bars stack end to
                // end.
                barTop += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                barTop -= seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList outlineRects = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                // A non-negative value stacks onto the earlier positive values, and a negative
                // value stacks onto the earlier non-positive ones. With earlier values 3 and -2, a
                // value of 4 gives 7 and a value of -1 gives -3.
                double stackedValue = value;
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint2 otherPoint = ((DataSeries)stackedSeries[other]).agxm().hju(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.__n8527a891e224136950ff32ca();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint2 otherPoint = ((DataSeries)stackedSeries[other]).agxm().hju(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // Lengths scale by the value range over the plot width. For a value of 4 with a
                // range of 0 to 20 and a width of 200, barLength is 40; a stacked total of 7 gives
                // a stackEnd of 70.
                float barLength = (float)Math.Abs(value)
                                  / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                                  * plotArea.Width;
                float stackEnd = (float)Math.Abs(stackedValue)
                                 / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                                 * plotArea.Width;
                // Zero-length bars skip label clamping and are left out of the result, but they
                // can still add an outline.
                bool isEmpty = false;
                if (barLength == 0f)
                {
                    isEmpty = true;
                }

                SeriesErrorBars errorBars = series.agxg();
                PointF anchor = new PointF(baseline, barTop + barHeight / 2f);
                if (errorBars != null)
                {
                    double plusAmount = 0d;
                    double minusAmount = 0d;
                    // Custom mode reads per-point amounts and uses 0 when a list is shorter than
                    // the index. Fixed mode uses one amount both ways. Percentage mode takes that
                    // percent of |value|, so 10 percent of 4 gives 0.4. Any other mode leaves both
                    // amounts at 0.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelMode.Custom:
                            plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                                         ? errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                                         : 0d;
                            minusAmount = errorBars.__nef2d127de37b942baad06145().Count > index
                                          ? errorBars.yct(errorBars.__nef2d127de37b942baad06145()[index])
                                          : 0d;
                            break;
                        case LabelMode.Fixed:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            minusAmount = plusAmount;
                            break;
                        case LabelMode.Percentage:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }

                    float plusLength = (float)plusAmount
                                       / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                                       * plotArea.Width;
                    float minusLength = (float)minusAmount
                                        / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                                        * plotArea.Width;

                    // The anchor moves from the baseline to the outer end of the stack. The value
                    // axis flag reverses the direction.
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                    {
                        if (value < 0d)
                        {
                            anchor.X += stackEnd;
                        }
                        else
                        {
                            anchor.X -= stackEnd;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= stackEnd;
                        }
                        else
                        {
                            anchor.X += stackEnd;
                        }
                    }

                    errorBars.yct(anchor, plusLength, minusLength);
                }

                float barLeft;
                // On a non-reversed axis, a positive bar ends at baseline plus stackEnd. With
                // baseline 50, stackEnd 70 and length 40, it spans x from 80 to 120. A negative
                // bar starts at baseline minus stackEnd.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    barLeft = value >= 0d ? baseline - stackEnd : baseline + stackEnd - barLength;
                }
                else
                {
                    barLeft = value >= 0d ? baseline + stackEnd - barLength : baseline - stackEnd;
                }

                RectangleF barRect = new RectangleF(barLeft, barTop, barLength, barHeight);
                // Vertical overhang is trimmed to the plot area, but the bottom edge is trimmed
                // only when the bar overshoots by more than one pixel.
                if (barRect.Y < plotArea.Y)
                {
                    barRect.Height -= plotArea.Y - barRect.Y;
                    barRect.Y = plotArea.Y;
                }
                if (barRect.Bottom > plotArea.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - plotArea.Bottom;
                }

                // Bars that lie fully outside the plot area horizontally are dropped. A bar that
                // overlaps is trimmed on the left or the right, never both.
                if (barRect.Right >= plotArea.X && barRect.Left <= plotArea.Right)
                {
                    if (barRect.X < plotArea.X)
                    {
                        barRect.Width -= plotArea.X - barRect.X;
                        barRect.X = plotArea.X;
                    }
                    else if (barRect.Right > plotArea.Right)
                    {
                        barRect.Width -= barRect.Right - plotArea.Right;
                    }

                    // A bar is dropped when vertical trimming leaves less than about a third of
                    // its height. For a bar height of 22.2 the threshold is 7.07, so the clipped
                    // height must be at least 6.07.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ClampLabelRect(context, point, barRect, baseline, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool extendsRight;
                        // A bar whose centre lies left of the baseline extends left. Otherwise a
                        // non-zero value extends right, and a zero value takes the opposite of the
                        // value axis flag.
                        if (barRect.X + barRect.Width / 2f < baseline)
                        {
                            extendsRight = false;
                        }
                        else if (value != 0d)
                        {
                            extendsRight = true;
                        }
                        else
                        {
                            extendsRight = !valueAxis.__n73475cb40a568e8da8a045ce();
                        }

                        entry[0] = seriesId;
                        entry[1] = index;
                        entry[2] = barRect;
                        entry[3] = extendsRight;
                        // The entry is built for zero-length bars too, but only non-empty bars are
                        // added to the result.
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        // Outline data is stored as pairs: each rectangle is followed by its
                        // direction flag.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            outlineRects.Add(barRect);
                            outlineRects.Add(extendsRight);
                        }
                    }
                }
            }

            // DrawOutline is called for every category, even when no outline rectangles were
            // collected. The outlines list is shared across iterations by reference.
            DrawOutline(context, series, ref outlines, outlineRects);
        }

        return result;
    }
}
