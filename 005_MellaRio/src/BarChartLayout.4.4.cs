/*
 * Lays out the horizontal bars of one chart series and draws each visible one. The plot height is
 * split into one slot per category step, and each bar's thickness comes from the series count,
 * overlap and gap settings. Bar length and left edge come from the point's value and from
 * same-signed values of earlier sibling series, scaled to the value range and the plot width.
 * Error-bar marks are placed, and bars are clipped to the plot area and drawn through DrawCell.
 * Per-category cells go to AppendSegment, and an ArrayList of per-bar entries is returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns entries of object[4] holding colorIndex, category index, clipped bounds and the
    /// pointsRight flag; origin is the x position of the value axis zero that bar edges are
    /// measured from.
    /// </summary>
    private static ArrayList LayoutBars(RenderContext3 context, ChartData2 chart, ChartSeries2 series, Rectangle plotArea, float origin)
    {
        Orientation3 axisGroup = series.mcf();
        TokenKind3 chartKind = TokenKind3.Bar;
        SeriesCollection seriesCollection = chart.afnh();

        AxisScale categoryScale;
        AxisScale valueScale;
        int seriesCount;
        ArrayList categories;
        // The scales, series count and category list all come from the primary or the secondary
        // group, so every later measurement uses the same axis pair.
        if (axisGroup == Orientation3.Primary)
        {
            categoryScale = chart.__n4a44dc15364204a80fe80e90();
            valueScale = chart.afnj();
            seriesCount = seriesCollection.aqbs(Orientation3.Primary, chartKind);
            categories = LayoutCalculator.CollectDescendants((IList)chart.afnh().aqbp(), chart.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryScale = chart.afnd();
            valueScale = chart.afnk();
            seriesCount = seriesCollection.aqbs(Orientation3.Secondary, chartKind);
            categories = LayoutCalculator.CollectDescendants((IList)chart.afnh().aqbr(), chart.__n7a61b53701befdae0eeeffae());
        }

        // Both settings are stored as percentages, so 50 becomes 0.5 and 150 becomes 1.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        Affine2D dateOrigin = categoryScale.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryScale.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryScale.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // If either flag is set, the endpoints of the range count as separate slots: a step count
        // of 4 from GetDateDifference gives 5 slots. Otherwise the step count itself is used.
        if (categoryScale.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout.GetDateDifference(dateOrigin, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout.GetDateDifference(dateOrigin, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae());
            // A zero step count would make slotHeight divide by zero, so at least one slot is
            // kept.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList segments = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.mbw().obx(index);
            // The slot holds seriesCount bars, minus the overlapped parts, plus one gap. With
            // slotHeight 100, three series, overlap 0 and gapWidth 1.5, each bar is 100 / 4.5 ≈
            // 22.2 high and the gap is ≈ 33.3.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapSize = barHeight * overlap;
            float gapSize = barHeight * gapWidth;
            // int.Parse throws a FormatException if a category's text is not an integer.
            int categoryValue = int.Parse(categories[index].ToString());
            categoryValue = LabelLayout.TruncateDateToUnit(dateOrigin, categoryValue, chart.__n7a61b53701befdae0eeeffae());
            int categoryStep = LabelLayout.GetDateDifference(dateOrigin, categoryValue, minCategory, chart.__n7a61b53701befdae0eeeffae());
            float categoryOffset = (float)(slotHeight * categoryStep);
            // In the unflagged case the offset is pulled back by half a slot. With slotHeight 50
            // and step 2, the offset becomes 100 − 25 = 75.
            if (!categoryScale.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
            {
                categoryOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // When the category scale flag is false, positions are measured up from the bottom
            // edge. When it is true, they are measured down from the top edge, and half the gap is
            // kept on the leading side.
            if (!categoryScale.__n44cb730c420480a0477b505a())
            {
                top = plotArea.Y + plotArea.Height - barHeight - categoryOffset - gapSize / 2f;
            }
            else
            {
                top = (float)(plotArea.Y + categoryOffset + gapSize / 2f);
            }

            IList siblingSeries = seriesCollection.aqbq(axisGroup, new TokenKind3[] { chartKind });
            int seriesIndex = seriesCollection.aqbq(series, axisGroup, new TokenKind3[] { chartKind });
            // A series not found among its siblings ends the whole layout early and returns the
            // entries gathered so far.
            if (seriesIndex == -1)
            {
                return result;
            }

            int colorIndex = series.mch();
            // Each earlier sibling moves this bar one bar height, less the overlap, away from the
            // category start, in the same direction the category offset runs.
            if (!categoryScale.__n44cb730c420480a0477b505a())
            {
                top -= seriesIndex * (barHeight - overlapSize);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapSize);
            }

            ArrayList cells = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                // Only earlier siblings with the same sign are summed, so positive and negative
                // bars stack on separate sides. For earlier values 2 and −1 and a current value of
                // 3, stackedValue is 5.
                if (value >= 0d)
                {
                    for (int j = 0; j < seriesIndex; j++)
                    {
                        DataPoint other = ((ChartSeries2)siblingSeries[j]).mbw().obx(index);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < seriesIndex; j++)
                    {
                        DataPoint other = ((ChartSeries2)siblingSeries[j]).mbw().obx(index);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // Lengths are a share of the value range times the plot width. With a range of 10,
                // a width of 200, value 3 and a stacked 5, barWidth is 60 and left is 100.
                float barWidth = (float)Math.Abs(value) / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                float left = (float)Math.Abs(stackedValue) / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                bool isEmpty = false;
                if (barWidth == 0f)
                {
                    isEmpty = true;
                }

                Accumulator errorBars = series.mbq();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Other error-bar kinds leave both amounts at 0. Even then, the anchor is still
                // moved to the end of the stacked bar.
                if (errorBars != null)
                {
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelPosition.Custom:
                            // Custom amounts are read per category, and a list shorter than index
                            // + 1 gives 0 for that side.
                            if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
                            {
                                plusAmount = errorBars.awme(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                            }
                            else
                            {
                                plusAmount = 0d;
                            }
                            if (errorBars.__nef2d127de37b942baad06145().Count > index)
                            {
                                minusAmount = errorBars.awme(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            else
                            {
                                minusAmount = 0d;
                            }
                            break;
                        case LabelPosition.Fixed:
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            minusAmount = plusAmount;
                            break;
                        case LabelPosition.Percent:
                            // With a setting of 10 and a value of −40, both error-bar amounts are
                            // 4.
                            plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }

                    // Error-bar lengths use the same range-to-width scale as the bars.
                    plusLength = (float)plusAmount / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                    minusLength = (float)minusAmount / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c() - valueScale.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;

                    // The anchor starts at origin, level with the bar's middle, and moves out by
                    // the stacked extent. The direction follows the value's sign and is mirrored
                    // when the value scale flag is set.
                    if (valueScale.__n44cb730c420480a0477b505a())
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }
                }
                // This runs only when the series has error bars.
                if (errorBars != null)
                {
                    errorBars.awme(anchor, plusLength, minusLength);
                }

                // The stacked extent measures to the bar's far end, so the bar's near edge is
                // found by stepping back barWidth. In the earlier example, left becomes origin +
                // 100 − 60, so the bar spans origin + 40 to origin + 100.
                if (valueScale.__n44cb730c420480a0477b505a())
                {
                    if (value >= 0d)
                    {
                        left = origin - left;
                    }
                    else
                    {
                        left = origin + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = origin + left - barWidth;
                    }
                    else
                    {
                        left = origin - left;
                    }
                }

                RectangleF bounds = new RectangleF(left, top, barWidth, barHeight);
                // The bar is trimmed to the plot's top edge. The bottom is trimmed only when it
                // passes more than one unit beyond the plot.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // Bars wholly outside the plot horizontally are skipped. Otherwise only one side
                // is trimmed: the left if it starts before the plot, else the right.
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

                    // A bar trimmed to less than about a third of its thickness is neither drawn
                    // nor recorded. A zero-width bar still gets an entry but is not drawn.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            DrawCell(context, point, bounds, chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(colorIndex), origin, valueScale);
                        }

                        object[] entry = new object[4];
                        bool pointsRight;
                        // pointsRight is false when the bar's centre lies left of origin. For a
                        // zero value, it follows the inverse of the value scale flag.
                        if (bounds.X + bounds.Width / 2f < origin)
                        {
                            pointsRight = false;
                        }
                        else if (value != 0d)
                        {
                            pointsRight = true;
                        }
                        else
                        {
                            pointsRight = !valueScale.__n44cb730c420480a0477b505a();
                        }

                        entry[0] = (object)colorIndex;
                        entry[1] = (object)index;
                        entry[2] = (object)bounds;
                        entry[3] = (object)pointsRight;
                        // Points whose flag is set are drawn but left out of the returned entries.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add((object)entry);
                        }
                        // Cells hold bounds and pointsRight pairs, filled only when the series
                        // flag is set.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            cells.Add((object)bounds);
                            cells.Add((object)pointsRight);
                        }
                    }
                }
            }

            // This runs for every category, even with a null point, in which case the cells list
            // is empty.
            AppendSegment(context, series, ref segments, cells);
        }

        return result;
    }
}
