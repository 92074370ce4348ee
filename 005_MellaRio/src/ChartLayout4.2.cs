/*
 * Lays out one bar series as horizontal bars, returning one entry per drawable data point. It
 * first picks the primary or secondary axes and bar-series count from the series' position. It
 * then divides the plot height into category slots counted by LabelLayout2.DateDifference. Each
 * category gets a band, offset by the series' index among bars sharing the axis, and the point
 * value maps to a length along the plot width. Error-bar geometry is passed to the series' error
 * bar, and each rectangle is clipped to the plot area before being recorded.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
    private static ArrayList LayoutBarRows(RenderContext2 renderContext, ChartModel chartDataInfo, DataSeries series, Rectangle plotArea, float originX, double baseValue)
    {
        AxisScale group;
        AxisScale serAxis;
        int catsNumOfCat;
        ArrayList CategoryTextR;
        LegendPosition position = series.agxv();
        TokenKind kind = TokenKind.Bar;
        SeriesCollection2 seriesCollection = chartDataInfo.alfb();
        // Any position other than Primary uses the secondary axes. catsNumOfCat is the number of
        // bar series on the chosen side, and each slot is split among them.
        if (position != LegendPosition.Primary)
        {
            group = chartDataInfo.alex();
            serAxis = chartDataInfo.alfe();
            catsNumOfCat = seriesCollection.owp(LegendPosition.Secondary, TokenKind.Bar);
            CategoryTextR = AxisLabelLayout.CollectDescendants(chartDataInfo.alfb().owo(), chartDataInfo.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            group = chartDataInfo.__n3fdba35f04dc8c462986c992();
            serAxis = chartDataInfo.alfd();
            catsNumOfCat = seriesCollection.owp(LegendPosition.Primary, TokenKind.Bar);
            CategoryTextR = AxisLabelLayout.CollectDescendants(chartDataInfo.alfb().owm(), chartDataInfo.__n7a61b53701befdae0eeeffae());
        }
        double MinValue;
        // When this axis flag is set, min, max and base all go through arvc, so the length formula
        // below works in one consistent space.
        if (serAxis.__ne7f6c011776e8db7cd330b54())
        {
            MinValue = serAxis.arvc(serAxis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            MinValue = serAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        double maxValue;
        if (serAxis.__ne7f6c011776e8db7cd330b54())
        {
            maxValue = serAxis.arvc(serAxis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            maxValue = serAxis.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (serAxis.__ne7f6c011776e8db7cd330b54())
        {
            baseValue = serAxis.arvc(baseValue);
        }
        float overlapRatio = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList arrayList = new ArrayList();
        int categoryCount = CategoryTextR.Count;
        AxisScale2 dateAxis = group.__nd4735e3a265e16eee03f5971();
        int yMax = (int)group.__nf5ca38f748a1d6eaf726b8a4();
        int yMin = (int)group.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount;
        // With either flag set, the slot count is the difference plus one. Otherwise it is the
        // plain difference, raised from 0 to 1 so the division at 73 never divides by zero. For
        // yMin=0 and yMax=4 that gives 5 slots versus 4.
        if (group.__n5feceb66ffc86f38d952786c() || chartDataInfo.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout2.DateDifference(dateAxis, yMin, yMax, chartDataInfo.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.DateDifference(dateAxis, yMin, yMax, chartDataInfo.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double singleCatWidth = (double)plotArea.Height / (double)slotCount;
        for (int catIndex = 0; catIndex < categoryCount; catIndex++)
        {
            DataPoint2 dataPoint = series.agxm().hju(catIndex);
            // The slot is shared by n bars that overlap by overlapRatio of a bar, plus one gap of
            // gapRatio bars. For a slot of 100, n=2, no overlap and gapRatio 1.5: height = 100/3.5
            // ≈ 28.6, so two bars (57.1) plus the gap (42.9) fill the slot.
            float height = (float)(singleCatWidth / (catsNumOfCat - overlapRatio * (catsNumOfCat - 1) + gapRatio));
            float overlapHeight = height * overlapRatio;
            float gapWidth = height * gapRatio;
            // Category text must parse as an integer, otherwise int.Parse throws.
            int categoryValue = int.Parse(CategoryTextR[catIndex].ToString());
            categoryValue = LabelLayout2.ResolveDatePeriodStart(dateAxis, categoryValue, chartDataInfo.__n7a61b53701befdae0eeeffae());
            int categoryIndex = LabelLayout2.DateDifference(dateAxis, categoryValue, yMax, chartDataInfo.__n7a61b53701befdae0eeeffae());
            float categoryOffset = (float)(singleCatWidth * categoryIndex);
            if (!group.__n5feceb66ffc86f38d952786c() && !chartDataInfo.__ne29c9c180c6279b0b02abd6a())
            {
                // Without the flags, bands sit half a slot lower, matching the slot count that
                // lacks the extra one.
                categoryOffset -= (float)(singleCatWidth / 2d);
            }
            float barTop;
            // When this group flag is clear, bands are placed upward from the plot bottom; when
            // set, downward from the top.
            if (!group.__n73475cb40a568e8da8a045ce())
            {
                barTop = plotArea.Y + plotArea.Height - height - categoryOffset - gapWidth / 2f;
            }
            else
            {
                barTop = (float)(plotArea.Y + categoryOffset + gapWidth / 2f);
            }
            // A series not found among bars at this position makes the whole method return an
            // empty list, dropping any entries already gathered.
            int seriesIndex = seriesCollection.own(series, position, new TokenKind[] { kind });
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }
            int seriesId = series.agxx();
            if (!group.__n73475cb40a568e8da8a045ce())
            {
                // Each later series moves by height minus overlap: overlap 0 makes bars touch, and
                // overlap 1 stacks them exactly.
                barTop -= seriesIndex * (height - overlapHeight);
            }
            else
            {
                barTop += seriesIndex * (height - overlapHeight);
            }
            // Points that are missing or flagged produce no entry.
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }
            double pointValue = dataPoint.__n8527a891e224136950ff32ca();
            // This equals (value − base)/(max − min) × width. With min 0, max 100, base 0, value
            // 25 and width 200, the length is 50. Values below the base give negative lengths.
            float barLength = (float)(baseValue - pointValue) / (float)(MinValue - maxValue) * plotArea.Width;
            bool isZeroLength = false;
            // The zero check is made here because the rectangle later gets one extra unit of
            // width.
            if (barLength == 0f)
            {
                isZeroLength = true;
            }
            float barLeft = originX;
            SeriesErrorBars errorBar = series.agxg();
            PointF anchor = new PointF(originX, barTop + height / 2f);
            double minusAmount = 0d;
            double plusAmount = 0d;
            float minusLength = 0f;
            float plusLength = 0f;
            // Custom mode reads per-category minus and plus amounts only when each list is long
            // enough, otherwise 0. Fixed uses one value for both sides, and Percentage applies
            // that value as a percentage of |value|. Amounts are scaled like the bar length, and
            // the anchor moves to the bar's far end at its vertical centre.
            if (errorBar != null)
            {
                LabelMode errorMode = errorBar.__ne7f6c011776e8db7cd330b54();
                switch (errorMode)
                {
                    case LabelMode.Custom:
                        if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > catIndex)
                        {
                            minusAmount = errorBar.yct(errorBar.__n4b227777d4dd1fc61c6f884f()[catIndex]);
                        }
                        if (errorBar.__nef2d127de37b942baad06145().Count > catIndex)
                        {
                            plusAmount = errorBar.yct(errorBar.__nef2d127de37b942baad06145()[catIndex]);
                        }
                        break;
                    case LabelMode.Fixed:
                        minusAmount = errorBar.__nd4735e3a265e16eee03f5971();
                        plusAmount = minusAmount;
                        break;
                    case LabelMode.Percentage:
                        minusAmount = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
                        plusAmount = minusAmount;
                        break;
                }
                minusLength = (float)minusAmount / (float)(MinValue - maxValue) * plotArea.Width;
                plusLength = (float)plusAmount / (float)(MinValue - maxValue) * plotArea.Width;
                if (serAxis.__n73475cb40a568e8da8a045ce())
                {
                    anchor.X += barLength;
                }
                else
                {
                    anchor.X -= barLength;
                }
                errorBar.yct(anchor, minusLength, plusLength);
            }
            // With the value-axis flag set, bars grow right from originX and negative lengths
            // extend left. Otherwise positive lengths grow left and negative ones grow right.
            if (serAxis.__n73475cb40a568e8da8a045ce())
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
                {
                    barLength = -barLength;
                }
                else
                {
                    barLeft -= barLength;
                }
            }
            // The extra unit keeps zero-length bars visible.
            RectangleF barRect = new RectangleF(barLeft, barTop, barLength + 1f, height);
            if (barRect.Y < plotArea.Y)
            {
                barRect.Height -= plotArea.Y - barRect.Y;
                barRect.Y = (float)plotArea.Y;
            }
            // The bottom edge gets one unit of tolerance before it is trimmed.
            if (barRect.Bottom > plotArea.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - plotArea.Bottom;
            }
            // Bars lying wholly left or right of the plot are dropped.
            if (!(barRect.Right >= plotArea.X) || !(barRect.Left <= plotArea.Right))
            {
                continue;
            }
            if (barRect.X < plotArea.X)
            {
                barRect.Width -= plotArea.X - barRect.X;
                barRect.X = (float)plotArea.X;
            }
            else if (barRect.Right > plotArea.Right)
            {
                barRect.Width -= barRect.Right - plotArea.Right;
            }
            // Bars trimmed below about a third of their height are dropped. For height 10, the
            // clipped height must be at least 2.
            if (!(barRect.Height + 1f >= (height - 1f) / 3f))
            {
                continue;
            }
            if (!isZeroLength)
            {
                // Zero-length bars skip label clamping.
                ClampLabelRect(renderContext, dataPoint, barRect, originX, serAxis);
            }
            object[] entry = new object[4];
            bool isForward;
            // isForward is false for bars starting left of the origin. For zero values it follows
            // the inverse of the axis flag, and it is true otherwise.
            if (barRect.X < originX)
            {
                isForward = false;
            }
            else if (pointValue == 0d)
            {
                isForward = !serAxis.__n73475cb40a568e8da8a045ce();
            }
            else
            {
                isForward = true;
            }
            // Entry layout: series id, category index, rectangle, direction.
            entry[0] = seriesId;
            entry[1] = catIndex;
            entry[2] = barRect;
            entry[3] = isForward;
            arrayList.Add(entry);
        }
        return arrayList;
    }
}
