/*
 * Lays out one series' horizontal bars for a chart whose categories run down the vertical axis and
 * whose values run across it from the pixel column origin. LayoutBars picks the category range,
 * value range, cluster count and category list for the series' axis group, then divides
 * bounds.Height into equal category slots. For each category it places the series' bar inside its
 * slot, shifts it along the value axis by the same-signed values of the series before it, and
 * clips it to bounds. It also positions error bars, draws the bar frame and hands rectangle data
 * to AppendRectangleCorners. It returns one label record per visible bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    private static ArrayList LayoutBars(RenderContext context, ChartModel2 chart, DataSeries series, Rectangle bounds, float origin)
    {
        AxisKind axisGroup = series.mvm();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection allSeries = chart.ahbx();

        ValueRange categoryRange;
        ValueRange valueRange;
        int clusterCount;
        ArrayList categories;
        // Primary and secondary series read separate ranges, counts and category lists from the
        // chart, so bars on the two axis groups are scaled independently.
        if (axisGroup == AxisKind.Primary)
        {
            categoryRange = chart.__n4a44dc15364204a80fe80e90();
            valueRange = chart.ahbz();
            clusterCount = allSeries.arxs(AxisKind.Primary, barKind);
            categories = ChartLayoutHelper.CollectChildLists(chart.ahbx().arxp(), chart.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryRange = chart.ahbt();
            valueRange = chart.ahca();
            clusterCount = allSeries.arxs(AxisKind.Secondary, barKind);
            categories = ChartLayoutHelper.CollectChildLists(chart.ahbx().arxr(), chart.__n7a61b53701befdae0eeeffae());
        }

        // Overlap and gap width are stored as percentages; dividing by 100 turns 50 into 0.5 of a
        // bar height.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList labels = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo baseDate = categoryRange.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // When either flag holds, categories sit on slot boundaries and one extra slot is needed.
        // Otherwise the count is used as is and forced to at least 1 so the division below never
        // divides by zero.
        if (categoryRange.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout2.CountYearsBetween(baseDate, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.CountYearsBetween(baseDate, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / slotCount;
        ArrayList corners = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 point = series.mvd().owq(index);
            // A slot holds clusterCount bars, each overlapping the next by overlap of a bar, plus
            // a gap of gapWidth bars. For example, slotHeight 100, clusterCount 2, overlap 0 and
            // gapWidth 1.5 give 100 / 3.5 ≈ 28.57 pixels per bar.
            float barHeight = (float)(slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // int.Parse throws FormatException if a category entry's text is not an integer.
            int category = int.Parse(categories[index].ToString());
            category = LabelLayout2.TruncateToPeriod(baseDate, category, chart.__n7a61b53701befdae0eeeffae());
            int offset = LabelLayout2.CountYearsBetween(baseDate, category, minCategory, chart.__n7a61b53701befdae0eeeffae());
            float slotOffset = (float)(slotHeight * offset);
            // When categories are centred in their slots, the offset moves back half a slot.
            if (!categoryRange.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // When this flag is true, slots are counted down from the top of bounds; otherwise
            // bars are placed upward from the bottom edge.
            if (categoryRange.__n44cb730c420480a0477b505a())
            {
                top = bounds.Y + slotOffset + gapHeight / 2f;
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            IList stackedSeries = allSeries.arxq(axisGroup, new TokenKind[] { barKind });
            int seriesIndex = allSeries.arxq(series, axisGroup, new TokenKind[] { barKind });
            // seriesIndex does not depend on the category, so this returns on the first pass with
            // an empty list and appends no corners.
            if (seriesIndex == -1)
            {
                return labels;
            }

            int seriesNumber = series.mvo();
            // Each earlier series in the cluster moves this bar by one bar height less the
            // overlap.
            if (categoryRange.__n44cb730c420480a0477b505a())
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList frame = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double total = value;
                // Stacking adds only earlier values of the same sign as this one. For example,
                // with earlier values 3 and -2, a value of 4 gives total 7, and a value of -1
                // gives total -3.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint3 previous = ((DataSeries)stackedSeries[i]).mvd().owq(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d)
                            {
                                total += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint3 previous = ((DataSeries)stackedSeries[i]).mvd().owq(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue <= 0d)
                            {
                                total += previousValue;
                            }
                        }
                    }
                }

                // Both lengths scale by bounds.Width over the value span. barWidth is this bar's
                // own length, and barLeft is the distance from origin to the bar's far end. With
                // range 0..10, width 200, value 4 and total 7, this gives 80 and 140 pixels.
                float barWidth = (float)Math.Abs(value) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float barLeft = (float)Math.Abs(total) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = barWidth == 0f;

                Axis errorBars = series.mux();
                PointF errorPoint = new PointF(origin, top + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                if (errorBars != null)
                {
                    // Custom takes per-category amounts and uses 0 when a list is shorter than the
                    // index. Fixed uses one constant for both directions. Percent takes that
                    // constant as a percentage of the bar's magnitude.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelPosition.Custom:
                            plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                                ? errorBars.aykn(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                                : 0d;
                            minusAmount = errorBars.__nef2d127de37b942baad06145().Count > index
                                ? errorBars.aykn(errorBars.__nef2d127de37b942baad06145()[index])
                                : 0d;
                            break;
                        case LabelPosition.Fixed:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            minusAmount = plusAmount;
                            break;
                        case LabelPosition.Percent:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }

                    plusWidth = (float)plusAmount / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusWidth = (float)minusAmount / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;

                    // The error point starts at origin at the bar's vertical centre and moves to
                    // the stacked far end, mirrored when the value axis flag is set.
                    if (valueRange.__n44cb730c420480a0477b505a())
                    {
                        if (value < 0d)
                        {
                            errorPoint.X += barLeft;
                        }
                        else
                        {
                            errorPoint.X -= barLeft;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.X -= barLeft;
                        }
                        else
                        {
                            errorPoint.X += barLeft;
                        }
                    }

                    errorBars.aykn(errorPoint, plusWidth, minusWidth);
                }

                if (valueRange.__n44cb730c420480a0477b505a())
                {
                    // Continuing the example without the flag, a positive bar starts at origin +
                    // 140 - 80 = origin + 60 and ends at origin + 140.
                    barLeft = value >= 0d ? origin - barLeft : origin + barLeft - barWidth;
                }
                else
                {
                    barLeft = value >= 0d ? origin + barLeft - barWidth : origin - barLeft;
                }

                RectangleF barBounds = new RectangleF(barLeft, top, barWidth, barHeight);
                // The top is always clipped to bounds, but the bottom is trimmed only when it
                // overshoots by more than one pixel.
                if (barBounds.Y < bounds.Y)
                {
                    barBounds.Height -= bounds.Y - barBounds.Y;
                    barBounds.Y = bounds.Y;
                }
                if (barBounds.Bottom > bounds.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside bounds horizontally are skipped. Only one side is
                // trimmed, because of the else-if.
                if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
                {
                    if (barBounds.X < bounds.X)
                    {
                        barBounds.Width -= bounds.X - barBounds.X;
                        barBounds.X = bounds.X;
                    }
                    else if (barBounds.Right > bounds.Right)
                    {
                        barBounds.Width -= barBounds.Right - bounds.Right;
                    }

                    // Bars clipped to under about a third of their height are dropped. For
                    // barHeight 28.57 the clipped height must be at least 8.19.
                    if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        // A zero-length bar gets no frame but can still get a label.
                        if (!isEmpty)
                        {
                            DrawBarFrame(context, point, barBounds, chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(seriesNumber), origin, valueRange);
                        }

                        object[] label = new object[4];
                        bool alignRight;
                        // The label aligns left when the bar's centre lies left of origin and
                        // right for any other nonzero value. A zero value follows the inverse of
                        // the value axis flag.
                        if (barBounds.X + barBounds.Width / 2f < origin)
                        {
                            alignRight = false;
                        }
                        else if (value != 0d)
                        {
                            alignRight = true;
                        }
                        else
                        {
                            alignRight = !valueRange.__n44cb730c420480a0477b505a();
                        }

                        // Label layout: series number, category index, clipped rectangle,
                        // alignment.
                        label[0] = seriesNumber;
                        label[1] = index;
                        label[2] = barBounds;
                        label[3] = alignRight;
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            labels.Add(label);
                        }

                        // frame receives the rectangle and alignment only when the series flag is
                        // set.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            frame.Add(barBounds);
                            frame.Add(alignRight);
                        }
                    }
                }
            }

            // This runs for every category, with an empty frame when the point is null or the bar
            // was skipped.
            AppendRectangleCorners(context, series, ref corners, frame);
        }

        return labels;
    }
}
