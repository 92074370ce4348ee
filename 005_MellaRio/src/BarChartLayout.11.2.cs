/*
 * Lays out one series of a percent-stacked bar group. For each category value it finds the slot on
 * the horizontal scale, offsets the bar by the series' index in the group, and sizes it as that
 * series' share of the absolute sum of all group series at that point. Same-sign values from
 * earlier series are stacked beneath it. Each rectangle is clipped to the plot area, drawn,
 * optionally handed to the error bar, and passed to MergeSegments, which builds up a segments list
 * shared across the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal partial struct BarChartLayout
{
    /// <summary>
    /// A_2 is the plot rectangle. The result holds one object[5] per kept bar: style index, point
    /// index, clipped RectangleF, horizontal scale, and whether the bar lies above the baseline.
    /// </summary>
    static private ArrayList LayoutSeries(RenderContext A_0, DataSeries2 A_1, Rectangle A_2)
    {
        ChartModel macro;
        AxisKind plType;
        ArgumentKind colType;
        DataSeries rngGrp;
        AxisScale title;
        AxisScale catTitle;
        int segmentCount;
        ArrayList arrayList;
        ArrayList dataRecordOrder;
        ArrayList segments;
        ValueRange wbColor;
        int rgCount;
        int wbRed;
        int wbGreen;
        int slotCount;
        double slotWidth;
        float baseY;

        macro = A_1.moy();
        plType = A_1.mpr();
        // Only series of the PercentStacked kind are counted and stacked with this one.
        colType = ArgumentKind.PercentStacked;
        _ = macro.agdh().Count;
        rngGrp = macro.agdh();

        // Both series percentages become fractions, so 50 becomes 0.5. factorX is taken off once
        // for each extra series in the slot, and factorY is added once per slot.
        float factorX = A_1.__n4ec9599fc203d176a301536c() / (float)100;
        float factorY = A_1.__n4523540f1504cd17100c4835() / (float)100;
        // The axis kind selects the horizontal scale (title), the vertical scale (catTitle), how
        // many series share a slot, and the list of category values.
        if (plType == AxisKind.Primary)
        {
            title = macro.agdc();
            catTitle = macro.agdj();
            segmentCount = rngGrp.aqst(AxisKind.Primary, colType);
            arrayList = ListHelper.hle(macro.agdh().aqsq(), A_1.moy().__n7a61b53701befdae0eeeffae());
        }
        else
        {
            title = macro.agdd();
            catTitle = macro.agdk();
            segmentCount = rngGrp.aqst(AxisKind.Secondary, colType);
            arrayList = ListHelper.hle(macro.agdh().aqss(), A_1.moy().__n7a61b53701befdae0eeeffae());
        }

        baseY = 0f;
        // baseY is the pixel row of the zero value, at max/(max-min) of the height, measured up
        // from the bottom when the flag is set and down from the top otherwise. For example, with
        // min -50, max 50, height 200 and top 10, either branch gives 110.
        if (catTitle.__n2c624232cdd221771294dfbb())
        {
            baseY = A_2.Bottom - (float)catTitle.__nb17ef6d19c7a5b1ee83b907c() / (float)(catTitle.__nb17ef6d19c7a5b1ee83b907c() - catTitle.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
        }
        else
        {
            baseY = A_2.Y + (float)catTitle.__nb17ef6d19c7a5b1ee83b907c() / (float)(catTitle.__nb17ef6d19c7a5b1ee83b907c() - catTitle.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
        }
        catTitle.__nf5ca38f748a1d6eaf726b8a4();
        catTitle.__nb17ef6d19c7a5b1ee83b907c();

        dataRecordOrder = new ArrayList();
        rgCount = arrayList.Count;
        wbColor = title.__n86e50149658661312a9e0b35();
        wbRed = (int)title.__nf5ca38f748a1d6eaf726b8a4();
        wbGreen = (int)title.__nb17ef6d19c7a5b1ee83b907c();
        slotCount = 0;
        // When either flag is set, one extra slot is added. Otherwise the count is forced to at
        // least 1 so that slotWidth stays finite.
        if (title.__n5feceb66ffc86f38d952786c() || macro.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = ScaleMath.axdc(wbColor, wbGreen, wbRed, A_1.moy().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = ScaleMath.axdc(wbColor, wbGreen, wbRed, A_1.moy().__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
                slotCount = 1;
        }

        slotWidth = (double)A_2.Width / (double)slotCount;
        segments = new ArrayList();
        for (int wbBlue = 0; wbBlue < rgCount; wbBlue++)
        {
            DataPoint3 dataSrc = A_1.mpg().opl(wbBlue);
            // For example, with slotWidth 120, three series, factorX 0 and factorY 1, the divisor
            // is 3-0+1=4, giving a barWidth of 30 and a gapWidth of 30.
            float barWidth = (float)(slotWidth / (segmentCount - factorX * (segmentCount - 1) + factorY));
            float overlap = barWidth * factorX;
            float gapWidth = barWidth * factorY;
            // The category entry is parsed from its text, so an entry that is not an integer
            // throws FormatException.
            int wbValue = int.Parse(arrayList[wbBlue].ToString());
            wbValue = ScaleMath.axda(wbColor, wbValue, A_1.moy().__n7a61b53701befdae0eeeffae());
            int wbGreen27 = ScaleMath.axdc(wbColor, wbValue, wbRed, A_1.moy().__n7a61b53701befdae0eeeffae());
            float offset = (float)(slotWidth * wbGreen27);
            // Without either flag, slots are centred on their positions, so the bar moves back
            // half a slot.
            if (!title.__n5feceb66ffc86f38d952786c() && !macro.__ne29c9c180c6279b0b02abd6a())
                offset -= (float)(slotWidth / 2d);

            float posX = 0f;
            // When the flag is set, X is mirrored from the right edge. The bar's own width is
            // subtracted so posX stays its left edge, and a 1-pixel inset is kept on both
            // branches.
            if (title.__n2c624232cdd221771294dfbb())
                posX = A_2.X + A_2.Width - offset - gapWidth / 2f - barWidth - 1f;
            else
                posX = A_2.X + offset + gapWidth / 2f + 1f;

            IList allSeries = rngGrp.aqsr(plType, new ArgumentKind[] { colType });
            int rgIndex = rngGrp.aqsr(A_1, plType, new ArgumentKind[] { colType });
            // If this series is not in the group, the whole layout returns an empty list and any
            // entries already collected are lost.
            if (rgIndex == -1)
                return new ArrayList();

            int styleIndex = A_1.mpu();
            // Each earlier series moves the bar by one width less the overlap. With factorX 1, all
            // series share the same X.
            if (title.__n2c624232cdd221771294dfbb())
                posX -= rgIndex * (barWidth - overlap);
            else
                posX += rgIndex * (barWidth - overlap);

            ArrayList wdBarProperty = new ArrayList();
            if (dataSrc != null)
            {
                double value = dataSrc.__n8527a891e224136950ff32ca();
                double totalValue = value;
                double absTotal = 0d;
                // The stack under this bar includes only earlier series whose values have the same
                // sign. Positives count values above 0; negatives count values of 0 or below.
                if (value >= 0d)
                {
                    for (int below = 0; below < rgIndex; below++)
                    {
                        DataPoint3 belowSrc = ((DataSeries2)allSeries[below]).mpg().opl(wbBlue);
                        if (belowSrc != null)
                        {
                            double belowValue = belowSrc.__n8527a891e224136950ff32ca();
                            if (belowValue > 0d)
                                totalValue += belowValue;
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < rgIndex; below++)
                    {
                        DataPoint3 belowSrc = ((DataSeries2)allSeries[below]).mpg().opl(wbBlue);
                        if (belowSrc != null)
                        {
                            double belowValue = belowSrc.__n8527a891e224136950ff32ca();
                            if (belowValue <= 0d)
                                totalValue += belowValue;
                        }
                    }
                }

                // absTotal sums absolute values across every series in the group, so each bar
                // becomes a percentage of the whole column.
                for (int wbRange = 0; wbRange < allSeries.Count; wbRange++)
                {
                    DataPoint3 rangeSrc = ((DataSeries2)allSeries[wbRange]).mpg().opl(wbBlue);
                    if (rangeSrc != null)
                    {
                        double rangeValue = rangeSrc.__n8527a891e224136950ff32ca();
                        absTotal += Math.Abs(rangeValue);
                    }
                }
                // When all values are zero or missing, this point is skipped, including its
                // MergeSegments call.
                if (absTotal == 0d)
                    continue;

                // Percent share is scaled against the vertical range. For example, with values 30,
                // 10, 60, this series at index 1, an axis of 0..100 and a height of 200: barHeight
                // is 10% of 200, or 20, and barTop is 40%, or 80, measured from baseY.
                float barHeight = (float)Math.Abs(value) * 100f / (float)absTotal / (float)(catTitle.__nb17ef6d19c7a5b1ee83b907c() - catTitle.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
                float barTop = (float)Math.Abs(totalValue) * 100f / (float)absTotal / (float)(catTitle.__nb17ef6d19c7a5b1ee83b907c() - catTitle.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
                bool isEmpty = false;
                if (barHeight == 0f)
                    isEmpty = true;

                AxisScale2 errorBar = A_1.mpa();
                // Error bars are placed only when an error bar object exists, it is not Hidden,
                // and the point's flag is clear.
                if (errorBar != null && errorBar.__n4e07408562bedb8b60ce05c1() != ItemState.Hidden && !dataSrc.__n5feceb66ffc86f38d952786c())
                {
                    PointF topPoint = new PointF(posX + barWidth / 2f, baseY);
                    double minusValue = 0d;
                    double plusValue = 0d;
                    float minusPosition = 0f;
                    float plusPosition = 0f;
                    LabelMode mode = errorBar.__ne7f6c011776e8db7cd330b54();
                    switch (mode)
                    {
                        case LabelMode.Custom:
                            // Custom mode takes per-point minus and plus values. A point beyond
                            // either list's length gets 0.
                            if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > wbBlue)
                                minusValue = errorBar.axdx(errorBar.__n4b227777d4dd1fc61c6f884f()[wbBlue]);
                            else
                                minusValue = 0d;
                            if (errorBar.__nef2d127de37b942baad06145().Count > wbBlue)
                                plusValue = errorBar.axdx(errorBar.__nef2d127de37b942baad06145()[wbBlue]);
                            else
                                plusValue = 0d;
                            break;
                        case LabelMode.FixedValue:
                            minusValue = errorBar.__nd4735e3a265e16eee03f5971();
                            plusValue = minusValue;
                            break;
                        case LabelMode.Percentage:
                            // Percentage mode makes both arms that percentage of the point's
                            // absolute value.
                            minusValue = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            plusValue = minusValue;
                            break;
                    }
                    // The arms are converted to percent of absTotal and then to pixels, the same
                    // way as the bar itself.
                    plusValue = absTotal != 0d ? plusValue * 100d / absTotal : 0d;
                    minusValue = absTotal != 0d ? minusValue * 100d / absTotal : 0d;
                    minusPosition = (float)minusValue / (float)(catTitle.__nb17ef6d19c7a5b1ee83b907c() - catTitle.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
                    plusPosition = (float)plusValue / (float)(catTitle.__nb17ef6d19c7a5b1ee83b907c() - catTitle.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
                    // The anchor moves from baseY to the outer end of the stack up to and
                    // including this series, in the direction set by the sign and the flag.
                    if (catTitle.__n2c624232cdd221771294dfbb())
                    {
                        if (value < 0d)
                            topPoint.Y -= barTop;
                        else
                            topPoint.Y += barTop;
                    }
                    else
                    {
                        if (value < 0d)
                            topPoint.Y += barTop;
                        else
                            topPoint.Y -= barTop;
                    }
                    errorBar.axdx(topPoint, minusPosition, plusPosition);
                }

                // barTop is converted from a distance from baseY into the rectangle's top Y.
                // Positive bars end at the stack's far edge and negative bars start below or above
                // the baseline.
                if (catTitle.__n2c624232cdd221771294dfbb())
                {
                    if (value < 0d)
                        barTop = baseY - barTop;
                    else
                        barTop = baseY + barTop - barHeight;
                }
                else
                {
                    if (value < 0d)
                        barTop = baseY + barTop - barHeight;
                    else
                        barTop = baseY - barTop;
                }
                // When the point's xkj().axdm() is true, the bar loses one pixel, which offsets
                // the +1 added to the rectangle height below.
                if (dataSrc.xkj().axdm())
                    barHeight--;

                RectangleF sampleBoundary = new RectangleF(posX, barTop, barWidth, barHeight + 1f);
                // The top and bottom are clipped to the plot. The bottom is trimmed only when it
                // overshoots by more than one pixel.
                if (sampleBoundary.Y < A_2.Y)
                {
                    sampleBoundary.Height -= A_2.Y - sampleBoundary.Y;
                    sampleBoundary.Y = A_2.Y;
                }
                if (sampleBoundary.Bottom > A_2.Bottom + 1)
                {
                    sampleBoundary.Height -= sampleBoundary.Bottom - A_2.Bottom;
                }
                // Bars lying entirely outside the plot horizontally are dropped; otherwise only
                // one side is trimmed.
                if (sampleBoundary.Right >= A_2.X && sampleBoundary.Left <= A_2.Right)
                {
                    if (sampleBoundary.X < A_2.X)
                    {
                        sampleBoundary.Width -= A_2.X - sampleBoundary.X;
                        sampleBoundary.X = A_2.X;
                    }
                    else if (sampleBoundary.Right > A_2.Right)
                    {
                        sampleBoundary.Width -= sampleBoundary.Right - A_2.Right;
                    }
                    // Bars clipped too narrow are dropped. For example, with barWidth 31 the
                    // clipped width must be at least 9, since 9+1 ≥ 10.
                    if (sampleBoundary.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty && !dataSrc.__n5feceb66ffc86f38d952786c())
                        {
                            // Zero-height bars and flagged points still reach the entry and merge
                            // steps below but are not drawn.
                            DrawAxisSegment(A_0, dataSrc, sampleBoundary, macro.__ne7f6c011776e8db7cd330b54(A_1.__n0b918943df0962bc7a1824c0()).ufb(styleIndex), baseY, catTitle);
                        }
                        object[] entry = new object[5];
                        bool isAbove;
                        // A bar whose centre is above baseY counts as above. A zero value falls
                        // back to the inverse of the vertical scale's flag, so empty bars point
                        // the way positive ones would.
                        if (sampleBoundary.Y + sampleBoundary.Height / 2f < baseY)
                            isAbove = true;
                        else if (value != 0d)
                            isAbove = false;
                        else
                            isAbove = !catTitle.__n2c624232cdd221771294dfbb();
                        entry[0] = styleIndex;
                        entry[1] = wbBlue;
                        entry[2] = sampleBoundary;
                        entry[3] = title;
                        entry[4] = isAbove;
                        if (!dataSrc.__n5feceb66ffc86f38d952786c())
                            dataRecordOrder.Add(entry);
                        // When the series flag is set, the rectangle and its above/below result
                        // are passed as a pair to MergeSegments.
                        if (A_1.__nc6f3ac57944a531490cd3990())
                        {
                            wdBarProperty.Add(sampleBoundary);
                            wdBarProperty.Add(isAbove);
                        }
                    }
                }
            }
            // This runs for every point that reaches it, even with an empty list, and segments is
            // passed by ref so the accumulated state carries across iterations.
            MergeSegments(A_0, A_1, ref segments, wdBarProperty);
        }
        return dataRecordOrder;
    }
}
