/*
 * Lays out one series group of a horizontal bar chart, where categories run along the height of
 * plotArea and values along its width. It picks the category axis, value axis, bar count and
 * category list for the group's axis group. Each category gets a band of equal height, which is
 * split into bar slots using the overlap and gap settings. Each visible bar is clipped to the plot
 * area, drawn with DrawCell, and recorded in the returned list along with which side of originX it
 * lies on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    private static ArrayList LayoutSeriesItems(RenderContext2 context, ChartModel4 model, ChartModel3 group, Rectangle plotArea, float originX, double crossesAt)
    {
        // Any axis group other than Primary takes the second set of axes and categories and counts
        // Secondary bar series. Only Primary uses the first set.
        LegendPosition axisGroup = group.mwh();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection seriesCollection = model.ahcs();

        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        int barCount;
        ArrayList categories;
        if (axisGroup != LegendPosition.Primary)
        {
            categoryAxis = model.ahco();
            valueAxis = model.ahcv();
            barCount = seriesCollection.aryn(LegendPosition.Secondary, TokenKind.Bar);
            categories = AxisTickCalculator.FlattenNestedLists((IList)model.ahcs().arym(), model.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = model.__n4a44dc15364204a80fe80e90();
            valueAxis = model.ahcu();
            barCount = seriesCollection.aryn(LegendPosition.Primary, TokenKind.Bar);
            categories = AxisTickCalculator.FlattenNestedLists((IList)model.ahcs().aryk(), model.__n7a61b53701befdae0eeeffae());
        }

        // When the value axis flag is set, max, min and crossesAt all pass through
        // MathHelper.ayjq, so the later width ratios compare numbers on one scale.
        double maxValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            crossesAt = MathHelper.ayjq(crossesAt);
        }

        // Both settings are stored as percentages. For example, 50 becomes 0.5.
        float overlap = group.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = group.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int count = categories.Count;
        AxisScale2 baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int categorySpan;
        // In the first branch the span counts both ends. For example, min 1 and max 5 give 5
        // slots. The other branch counts intervals and raises 0 to 1, so categoryHeight never
        // divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
        {
            categorySpan = ChartRenderer4.GetDateDifference(baseUnit, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            categorySpan = ChartRenderer4.GetDateDifference(baseUnit, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae());
            if (categorySpan == 0)
            {
                categorySpan = 1;
            }
        }

        double categoryHeight = (double)plotArea.Height / categorySpan;
        for (int index = 0; index < count; index++)
        {
            DataPoint3 point = group.mvy().oxl(index);
            // Each bar in a band gets one share. Overlap takes back part of every bar after the
            // first, and the gap adds gapWidth shares. For example, with a band of 100, 2 bars,
            // overlap 0.5 and gap 1.5, this gives 100 / (2 - 0.5 + 1.5) = 33.3.
            float barHeight = (float)(categoryHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // int.Parse throws on any category whose text is not an integer.
            int categoryValue = int.Parse(categories[index].ToString());
            categoryValue = ChartRenderer4.TruncateDatePart(baseUnit, categoryValue, model.__n7a61b53701befdae0eeeffae());
            int categoryIndex = ChartRenderer4.GetDateDifference(baseUnit, categoryValue, minCategory, model.__n7a61b53701befdae0eeeffae());
            float categoryOffset = (float)(categoryHeight * categoryIndex);
            // Here categories sit on band edges rather than centres. For example, with a height of
            // 400 and a span of 4, the band is 100, and category index 2 gives an offset of 200 -
            // 50 = 150.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__ne29c9c180c6279b0b02abd6a())
            {
                categoryOffset -= (float)(categoryHeight / 2d);
            }

            float top;
            // When the flag is false, bars are placed upward from the bottom edge. When it is
            // true, they are placed downward from the top edge.
            if (!categoryAxis.__n44cb730c420480a0477b505a())
            {
                top = plotArea.Y + plotArea.Height - barHeight - categoryOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(plotArea.Y + categoryOffset + gapHeight / 2f);
            }

            int seriesPosition = seriesCollection.aryl(group, axisGroup, new TokenKind[] { barKind });
            int seriesIndex = group.mwj();
            if (!categoryAxis.__n44cb730c420480a0477b505a())
            {
                // Each earlier series position moves the bar by the part of a bar that does not
                // overlap. In the example above that is 33.3 - 16.7 = 16.7.
                top -= seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesPosition * (barHeight - overlapHeight);
            }

            // Null or flagged points add no entry to the result.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            double value = point.__n8527a891e224136950ff32ca();
            // The sign comes from crossesAt minus value. With crossesAt 0, value 25, a range of 0
            // to 100 and a width of 400, this gives -100, which the branch at 155 turns into a bar
            // 100 wide.
            float barWidth = (float)(crossesAt - value) / (float)(maxValue - minValue) * plotArea.Width;
            bool isZero = barWidth == 0f;

            float left = originX;
            BarSeries errorBars = group.mvs();
            PointF errorOrigin = new PointF(originX, top + barHeight / 2f);
            double plusAmount = 0d;
            double minusAmount = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            // Error bars are passed to ayli before any clipping, so a bar that is later dropped
            // still reports its error bar.
            if (errorBars != null)
            {
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelMode.Custom:
                        // A missing custom entry for this index counts as 0.
                        plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        minusAmount = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[index])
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

                plusLength = (float)plusAmount / (float)(maxValue - minValue) * plotArea.Width;
                minusLength = (float)minusAmount / (float)(maxValue - minValue) * plotArea.Width;
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    // The origin moves by the signed bar width, so it lands on the far end of the
                    // bar.
                    errorOrigin.X += barWidth;
                }
                else
                {
                    errorOrigin.X -= barWidth;
                }

                errorBars.ayli(errorOrigin, plusLength, minusLength);
            }

            // With the value axis flag off, a negative width means the bar grows right from
            // originX and a positive width means it grows left. Setting the flag mirrors both
            // cases.
            if (valueAxis.__n44cb730c420480a0477b505a())
            {
                if (barWidth < 0f)
                {
                    barWidth = -barWidth;
                    left -= barWidth;
                }
            }
            else if (barWidth < 0f)
            {
                barWidth = -barWidth;
            }
            else
            {
                left -= barWidth;
            }

            // One extra pixel of width is added before clipping.
            RectangleF barRect = new RectangleF(left, top, barWidth + 1f, barHeight);
            if (barRect.Y < plotArea.Y)
            {
                barRect.Height -= plotArea.Y - barRect.Y;
                barRect.Y = plotArea.Y;
            }

            if (barRect.Bottom > plotArea.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - plotArea.Bottom;
            }

            // Bars lying entirely outside the plot area horizontally are dropped.
            if (!(barRect.Right >= plotArea.X) || !(barRect.Left <= plotArea.Right))
            {
                continue;
            }

            if (barRect.X < plotArea.X)
            {
                barRect.Width -= plotArea.X - barRect.X;
                barRect.X = plotArea.X;
            }
            else if (barRect.Right > plotArea.Right)
            {
                barRect.Width -= barRect.Right - plotArea.Right;
            }

            // A bar is dropped when vertical clipping leaves it too thin. For example, when
            // barHeight is 28 the threshold is 9, so any clipped height below 8 is dropped.
            if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // A zero-width bar is not drawn, but its entry is still added below.
            if (!isZero)
            {
                DrawCell(context, point, barRect, model.__n7902699be42c8a8e46fbbb45(group.__n0b918943df0962bc7a1824c0()).uoj(seriesIndex), originX, valueAxis);
            }

            bool isPositiveSide;
            // A bar at the origin with value 0 takes its side from the value axis flag.
            if (barRect.X < originX)
            {
                isPositiveSide = false;
            }
            else if (value != 0d)
            {
                isPositiveSide = true;
            }
            else
            {
                isPositiveSide = !valueAxis.__n44cb730c420480a0477b505a();
            }

            // Each entry holds the series index, the category index, the clipped rectangle and the
            // side flag, in that order.
            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = barRect;
            entry[3] = isPositiveSide;
            result.Add(entry);
        }

        return result;
    }
}
