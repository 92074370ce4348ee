/*
 * Computes horizontal bar rectangles for one series inside plotRect and returns one entry for each
 * data point that can be drawn. Categories map to vertical slots that divide the plot height. Each
 * slot is shared by the bar series of the same axis group, using overlap and gap fractions. A bar
 * runs from baseX by the point's distance from baseValue, scaled over the value axis range. Error
 * bars get their origin and lengths along the way, bars are clipped to the plot, and each kept bar
 * becomes an object[4] of series index, point index, bounds and a direction flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    private static ArrayList ComputeBarLayout(RenderContext context, PlotArea2 plotArea, Series2 series, Rectangle plotRect, float baseX, double baseValue)
    {
        AxisKind axisGroup = series.agxa();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection2 seriesList = plotArea.aleg();

        Canvas2 categoryAxis;
        Canvas2 valueAxis;
        int barCount;
        ArrayList categories;

        // Any axis group other than Primary takes the secondary branch, which uses the other axis
        // pair, bar count and category source.
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
            valueAxis = plotArea.alei();
            barCount = seriesList.ovu(AxisKind.Primary, TokenKind.Bar);
            categories = LayoutEngine.Flatten(plotArea.aleg().ovr(), plotArea.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = plotArea.alec();
            valueAxis = plotArea.alej();
            barCount = seriesList.ovu(AxisKind.Secondary, TokenKind.Bar);
            categories = LayoutEngine.Flatten(plotArea.aleg().ovt(), plotArea.__n7a61b53701befdae0eeeffae());
        }

        // When this flag is set, both axis bounds and baseValue go through aruh, so the ratios
        // below use one scale.
        double axisMax = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.aruh(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double axisMin = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.aruh(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            baseValue = valueAxis.aruh(baseValue);
        }

        // Both settings are percentages, so a value of 50 becomes 0.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int categoryMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int categoryMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int slotCount;
        // A difference of 4 gives 5 slots here but only 4 slots in the else branch, where bars are
        // centred on slot boundaries instead.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout.CalculateDateDifference(scale, categoryMax, categoryMin, plotArea.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout.CalculateDateDifference(scale, categoryMax, categoryMin, plotArea.__n7a61b53701befdae0eeeffae());
            // This keeps slotCount positive so slotHeight stays finite.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotRect.Height / (double)slotCount;

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = series.agwr().hiz(index);
            // A slot holds barCount bars, where neighbours share an overlap fraction, plus one
            // gap. For example, slotHeight 100, two bars, overlap 0 and gap 1.5 give 100 / 3.5 ≈
            // 28.6, and the 42.9 gap is split above and below.
            float barHeight = (float)(slotHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;

            // Each category is parsed as an integer from its string form, so a non-integer entry
            // throws FormatException.
            int category = int.Parse(categories[index].ToString());
            category = LabelLayout.TruncateDateToUnit(scale, category, plotArea.__n7a61b53701befdae0eeeffae());
            int slotIndex = LabelLayout.CalculateDateDifference(scale, category, categoryMin, plotArea.__n7a61b53701befdae0eeeffae());
            float slotOffset = (float)(slotHeight * slotIndex);
            // In the centred layout the offset moves back by half a slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !plotArea.__ne29c9c180c6279b0b02abd6a())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // With the flag unset, slots stack upward from the plot bottom; otherwise they stack
            // downward from the top.
            if (!categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top = plotRect.Y + plotRect.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            else
            {
                top = (float)(plotRect.Y + slotOffset + gapHeight / 2f);
            }

            // Each earlier series moves the bar by barHeight minus its overlap share, so with
            // barHeight 20 and overlap 0.5 the second series shifts by 10.
            int seriesPosition = seriesList.ovs(series, axisGroup, new TokenKind[] { barKind });
            if (seriesPosition == -1)
            {
                // This result does not depend on index, so a series that is not found makes the
                // method return an empty list at the first iteration.
                return new ArrayList();
            }

            int seriesIndex = series.agxc();
            if (!categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top -= seriesPosition * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesPosition * (barHeight - overlapHeight);
            }

            // Null or flagged points are skipped after positioning and add no entry.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            double pointValue = point.__n8527a891e224136950ff32ca();
            // The value is signed, so with base 0, range 0..100, width 400 and point 25 it gives
            // -100.
            float barWidth = (float)(baseValue - pointValue) / (float)(axisMax - axisMin) * plotRect.Width;
            bool isZeroWidth = barWidth == 0f;

            float left = baseX;
            BarRenderer errorBars = series.agwl();
            PointF errorBarOrigin = new PointF(baseX, top + barHeight / 2f);
            double minusAmount = 0d;
            double plusAmount = 0d;
            float minusLength = 0f;
            float plusLength = 0f;

            if (errorBars != null)
            {
                // Custom reads per-index amounts and uses 0 when a list is too short. Fixed uses
                // one amount on both sides. Percentage scales by |value|, so 10% of -30 gives 3.
                // Any other kind leaves both amounts at 0.
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelPosition.Custom:
                        minusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.yby(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        plusAmount = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.yby(errorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        minusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                        plusAmount = minusAmount;
                        break;
                    case LabelPosition.Percentage:
                        minusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
                        plusAmount = minusAmount;
                        break;
                }

                minusLength = (float)minusAmount / (float)(axisMax - axisMin) * plotRect.Width;
                plusLength = (float)plusAmount / (float)(axisMax - axisMin) * plotRect.Width;

                // The origin moves to the bar's far end using the signed barWidth, before the
                // width is made positive below.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    errorBarOrigin.X += barWidth;
                }
                else
                {
                    errorBarOrigin.X -= barWidth;
                }

                errorBars.yby(errorBarOrigin, minusLength, plusLength);
            }

            // With the flag unset, a value above baseValue grows right from baseX and a value
            // below grows left; setting the flag reverses this.
            if (valueAxis.__n73475cb40a568e8da8a045ce())
            {
                if (barWidth < 0f)
                {
                    barWidth = -barWidth;
                    left -= barWidth;
                }
            }
            else
            {
                if (barWidth < 0f)
                {
                    barWidth = -barWidth;
                }
                else
                {
                    left -= barWidth;
                }
            }

            // One extra pixel is added to the width. The vertical clip allows a bottom overrun of
            // up to 1 before trimming.
            RectangleF bounds = new RectangleF(left, top, barWidth + 1f, barHeight);
            if (bounds.Y < plotRect.Y)
            {
                bounds.Height -= plotRect.Y - bounds.Y;
                bounds.Y = (float)plotRect.Y;
            }
            if (bounds.Bottom > plotRect.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotRect.Bottom;
            }

            // Bars fully outside the plot horizontally are dropped. A partly outside bar is
            // trimmed on one side only, left first.
            if (!(bounds.Right >= plotRect.X) || !(bounds.Left <= plotRect.Right))
            {
                continue;
            }

            if (bounds.X < plotRect.X)
            {
                bounds.Width -= plotRect.X - bounds.X;
                bounds.X = (float)plotRect.X;
            }
            else if (bounds.Right > plotRect.Right)
            {
                bounds.Width -= bounds.Right - plotRect.Right;
            }

            // Bars whose clipped height fell below about a third of barHeight are dropped; with
            // barHeight 31 the visible height must reach 9.
            if (!(bounds.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-width bars skip ClipLabelBounds.
            if (!isZeroWidth)
            {
                ClipLabelBounds(context, point, bounds, baseX, valueAxis);
            }

            object[] entry = new object[4];
            bool isForward;
            // A bar starting left of baseX is not forward. For a zero value the flag is the
            // inverse of the value axis flag.
            if (bounds.X < baseX)
            {
                isForward = false;
            }
            else if (pointValue != 0d)
            {
                isForward = true;
            }
            else
            {
                isForward = !valueAxis.__n73475cb40a568e8da8a045ce();
            }

            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = bounds;
            entry[3] = isForward;
            result.Add(entry);
        }

        return result;
    }
}
