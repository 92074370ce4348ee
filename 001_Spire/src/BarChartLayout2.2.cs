using System;
using System.Drawing;

internal partial struct BarChartLayout2
{
    #region 其他方法

    /// <summary>
    /// Positions one data label beside its bar's textBounds and writes the result into the label's
    /// arsr rectangle. The vertical position is always centred on the bar. The horizontal position
    /// comes from the label position, whether the series is stacked and, for Bar series, a clamp
    /// against the bar edges. TextFormatter2.bavo is then called a second time, now passing the
    /// label's arsq instead of areaWidth.
    /// </summary>
    private static void PlaceLabel(RenderContext2 chart, ValueAxis chartDisplayInfo,
        ChartSeriesCollection chartData, int seriesIndex, int valIndex, RectangleF textBounds,
        bool seriesStacked, int areaWidth)
    {
        DataLabel DLabel =
            chartData.SeriesAt(seriesIndex).axva().ahyq(valIndex).ajul();
        SizeF myLabelSize = TextFormatter2.bavo(chart, chartDisplayInfo, chartData,
            seriesIndex, valIndex, areaWidth);
        float offsetX = 0;
        // Centres the label vertically, e.g. Y=100, Height=20, label height 12 gives 100 + (20 -
        // 12) / 2 = 104.
        float offsetY = textBounds.Y + (textBounds.Height - myLabelSize.Height) / 2;
        switch (DLabel.__n2c624232cdd221771294dfbb())
        {
            case LabelPosition.Centered:
                // For example, X=50, Width=40 and label width 10 give 50 + 20 - 5 = 65.
                offsetX = textBounds.X + textBounds.Width / 2 - myLabelSize.Width / 2;
                break;
            // When stacked, the label sits 5 units inside the bar's left edge; otherwise it is
            // flush with the right edge, inside the bar.
            case LabelPosition.InsideBase:
                if (seriesStacked)
                {
                    offsetX = textBounds.X;
                    offsetX += 5;
                }
                else
                {
                    offsetX = textBounds.X + textBounds.Width - myLabelSize.Width;
                }
                break;
            // This mirrors InsideBase: when stacked the label sits against the right edge less 1;
            // otherwise it sits 6 units in from the left edge.
            case LabelPosition.InsideEnd:
                if (seriesStacked)
                {
                    offsetX = textBounds.X + textBounds.Width - myLabelSize.Width;
                    offsetX -= 1;
                }
                else
                {
                    offsetX = textBounds.X;
                    offsetX += 6;
                }
                break;
            // Any other position puts the label outside the bar. When stacked it starts 5 units
            // past the right edge; otherwise it ends exactly at the left edge.
            default:
                if (seriesStacked)
                {
                    offsetX = textBounds.X + textBounds.Width;
                    offsetX += 5;
                }
                else
                {
                    offsetX = textBounds.X - myLabelSize.Width;
                }
                break;
        }

        if (chartData.SeriesAt(seriesIndex).axur(new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[]
            {
                Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar
            }))
        {
            if (seriesStacked)
            {
                // Pushes the label right so that offsetX minus the bavn margin does not fall left
                // of the bar, e.g. X=50, bavn=3, offsetX=51 gives 48 < 50, so offsetX becomes 53.
                if (offsetX - TextFormatter2.bavn < textBounds.X)
                {
                    offsetX += textBounds.X - (offsetX - TextFormatter2.bavn);
                }
            }
            else
            {
                // Pulls the label left so that its right edge plus bavn stays within the bar, e.g.
                // offsetX=80, width 20, bavn=3, Right=100 gives 103 > 100, so offsetX becomes 77.
                if (offsetX + TextFormatter2.bavn + myLabelSize.Width > textBounds.Right)
                {
                    offsetX -= offsetX + TextFormatter2.bavn + myLabelSize.Width - textBounds.Right;
                }
                // For bars 3 units wide or less, the label is moved to start at the bar's right
                // edge unless both amlo flags are true, overriding the clamp above.
                if ((!DLabel.amlo().__n19581e27de7ced00ff1ce50b() || !DLabel.amlo().__n4a44dc15364204a80fe80e90())
                    && textBounds.Width <= 3f)
                {
                    offsetX = textBounds.Right;
                }
            }
        }

        DLabel.amlo().arsr = new Rectangle(
            MathUtil.avmx(offsetX),
            MathUtil.avmx(offsetY),
            MathUtil.avmv(myLabelSize.Width), MathUtil.avmv(myLabelSize.Height));
        DLabel.amlo().artk();
        TextFormatter2.bavo(chart, chartDisplayInfo, chartData, seriesIndex, valIndex,
            DLabel.amlo().arsq);
    }

    /// <summary>
    /// Lays out the horizontal bars of one series and collects one entry per drawable point. Each
    /// entry is an object[] of { valIndex, point index j, clipped bar RectangleF, extendsForward
    /// flag }. Along the way it positions the series' error bar through aepb and paints each
    /// non-zero-length bar's border. Points that are null, flagged, fully outside the area or
    /// clipped too thin add no entry.
    /// </summary>
    private static System.Collections.ArrayList CollectLabelItems(RenderContext2 parentChart, ChartModel2 displayInfo,
        ChartSeries2 chartSeries, Rectangle areaBounds, float areaXPos, double valueRange)
    {
        ValueAxis chartDisplayInfo;
        ValueAxis displayView;
        System.Collections.ArrayList valueArray;
        int categoryCount;

        ChartGrouping axisGroup = chartSeries.axvi();
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart usingChartType = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar;
        ChartSeriesCollection chartData = displayInfo.cxp();

        // The primary group reads cxj/cxr and the category list; the secondary group reads cxk/cxs
        // and the series-name list. In both cases categoryCount holds the number of Bar series in
        // that group, not a number of categories.
        if (axisGroup == ChartGrouping.Primary)
        {
            chartDisplayInfo = displayInfo.cxj();
            displayView = displayInfo.cxr();
            categoryCount = chartData.CountByAxisAndType(ChartGrouping.Primary,
                Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar);
            valueArray = ListHelper.vdo((System.Collections.IList)displayInfo.cxp().Categories(), displayInfo.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            chartDisplayInfo = displayInfo.cxk();
            displayView = displayInfo.cxs();
            categoryCount = chartData.CountByAxisAndType(ChartGrouping.Secondary,
                Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar);
            valueArray = ListHelper.vdo((System.Collections.IList)displayInfo.cxp().SeriesNames(), displayInfo.__n9f14025af0065b30e47e23eb());
        }

        double axisMax = displayView.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(displayView.__nb17ef6d19c7a5b1ee83b907c())
            : displayView.__nb17ef6d19c7a5b1ee83b907c();
        double axisMin = displayView.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(displayView.__nf5ca38f748a1d6eaf726b8a4())
            : displayView.__nf5ca38f748a1d6eaf726b8a4();
        if (displayView.__ne7f6c011776e8db7cd330b54())
        {
            valueRange = MathUtil.avmy(valueRange);
        }

        // Overlap and gap are stored as percentages, e.g. 50 becomes 0.5.
        float overlapRatio = (float)(chartSeries.__n4ec9599fc203d176a301536c()) / 100.0F;
        float gapRatio = (float)(chartSeries.__n4523540f1504cd17100c4835()) / 100.0F;

        System.Collections.ArrayList listAreasKeyPoint = new System.Collections.ArrayList();

        int pointCount = valueArray.Count;
        SeriesRange seriesRange = chartDisplayInfo.__n4523540f1504cd17100c4835();
        int categoryMin = (int)chartDisplayInfo.__nf5ca38f748a1d6eaf726b8a4();
        int categoryMax = (int)chartDisplayInfo.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount;
        if (chartDisplayInfo.__n5feceb66ffc86f38d952786c() || displayInfo.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = LabelLayout3.ffw(seriesRange, categoryMax, categoryMin, displayInfo.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            slotCount = LabelLayout3.ffw(seriesRange, categoryMax, categoryMin, displayInfo.__n9f14025af0065b30e47e23eb());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)areaBounds.Height / (double)slotCount;
        double averageValue = 0d;
        int averagedCount = 0;
        // The mean of all non-null, unflagged point values is only used by the StandardDeviation
        // error-bar case. It stays 0 when no point qualifies.
        for (int k = 0; k < pointCount; k++)
        {
            DataPoint2 point = chartSeries.axva().ahyq(k);
            if (point != null && !point.__n5feceb66ffc86f38d952786c())
            {
                averageValue += point.__n3fdba35f04dc8c462986c992();
                averagedCount++;
            }
        }
        if (averagedCount > 0)
        {
            averageValue /= averagedCount;
        }

        for (int j = 0; j < pointCount; j++)
        {
            DataPoint2 dataPoint = chartSeries.axva().ahyq(j);
            // Each slot holds categoryCount bars that overlap by overlapRatio, plus one gap, e.g.
            // slotHeight 60, two series, overlap 0 and gap 1.0 give 60 / (2 - 0 + 1) = 20.
            float barHeight = (float)(slotHeight / (categoryCount - overlapRatio * (categoryCount - 1) + gapRatio));
            float overlapHeight = barHeight * overlapRatio;
            float gapHeight = barHeight * gapRatio;
            // Each entry of valueArray must format as an integer, or int.Parse throws.
            int category = int.Parse(valueArray[j].ToString());
            category = LabelLayout3.ffx(seriesRange, category, displayInfo.__n9f14025af0065b30e47e23eb());
            int slotIndex = LabelLayout3.ffw(seriesRange, category, categoryMin, displayInfo.__n9f14025af0065b30e47e23eb());
            float slotOffset = (float)(slotHeight * slotIndex);
            // Without either flag, bars are centred on their slot by moving back half a slot.
            if (!chartDisplayInfo.__n5feceb66ffc86f38d952786c() && !displayInfo.__n624b60c58c9d8bfb6ff1886c())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float barTop;
            // When this flag is set, slots run downward from the top of the area; otherwise they
            // run upward from the bottom.
            if (chartDisplayInfo.__n2c624232cdd221771294dfbb())
            {
                barTop = (float)(areaBounds.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                barTop = areaBounds.Y + areaBounds.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            int seriesOrder = chartData.IndexOfSeries(chartSeries, axisGroup,
                new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { usingChartType });
            int valIndex = chartSeries.axvk();
            if (chartDisplayInfo.__n2c624232cdd221771294dfbb())
            {
                // Each later series is offset by one bar height less the overlap, e.g. barHeight
                // 20, overlap 0, seriesOrder 1 moves the bar 20 units.
                barTop += seriesOrder * (barHeight - overlapHeight);
            }
            else
            {
                barTop -= seriesOrder * (barHeight - overlapHeight);
            }

            // Null or flagged points are skipped here, after positioning, so they add no entry and
            // no error bar.
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            double pointValue = dataPoint.__n3fdba35f04dc8c462986c992();
            float barLength = (float)(valueRange - pointValue) / (float)(axisMax - axisMin) * areaBounds.Width;
            bool isZeroLength = barLength == 0f;

            float barLeft = areaXPos;
            DataLabel3 errorBar = chartSeries.axuu();
            PointF labelPoint = new PointF(areaXPos, barTop + barHeight / 2f);
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBar != null)
            {
                double seriesValueRange;
                // With fewer than two pcl entries tickInterval is 0, which makes every error
                // length below 0.
                double tickInterval = displayView.pcl.Count > 1 ? (double)areaBounds.Height / (displayView.pcl.Count - 1) : 0d;
                switch (errorBar.__n7902699be42c8a8e46fbbb45())
                {
                    // Plus and minus lengths come from two separate per-point lists, and an index
                    // past a list's end reads 0. A failed conversion is logged, and
                    // seriesValueRange keeps its previous value. Results go through ToString and
                    // float.TryParse, so an unparsable string leaves the length at 0.
                    case LabelPosition2.Custom:
                        seriesValueRange = 0d;
                        try
                        {
                            seriesValueRange = (errorBar.__nef2d127de37b942baad06145().Count <= j)
                                ? 0.0
                                : Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[j]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aeqe(ex);
                        }
                        float.TryParse((tickInterval
                            * (seriesValueRange / displayView.__n8527a891e224136950ff32ca())).ToString(), out plusLength);
                        try
                        {
                            seriesValueRange = (errorBar.__ne7f6c011776e8db7cd330b54().Count <= j)
                                ? 0.0
                                : Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[j]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aeqe(ex);
                        }
                        float.TryParse((tickInterval
                            * (seriesValueRange / displayView.__n8527a891e224136950ff32ca())).ToString(), out minusLength);
                        break;
                    // For example, tickInterval 40, value 5 and divisor 10 give 40 * 0.5 = 20 for
                    // both sides.
                    case LabelPosition2.FixedValue:
                        float.TryParse((tickInterval
                            * (errorBar.__n4e07408562bedb8b60ce05c1() / displayView.__n8527a891e224136950ff32ca())).ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case LabelPosition2.Percentage:
                        // This scales the point's own value by the error value taken as a percent,
                        // e.g. 40 * (30 / 10 * 0.1) = 12.
                        float.TryParse((tickInterval
                            * (dataPoint.__n3fdba35f04dc8c462986c992() / displayView.__n8527a891e224136950ff32ca()
                            * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d))).ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case LabelPosition2.StandardDeviation:
                        float.TryParse((tickInterval
                            * averageValue * errorBar.__n4e07408562bedb8b60ce05c1()).ToString(), out plusLength);
                        minusLength = plusLength;
                        float labelY = (float)((averageValue - valueRange) / (axisMax - axisMin) * areaBounds.Height)
                            - areaBounds.Y / pointCount;
                        if (displayView.__n2c624232cdd221771294dfbb())
                        {
                            labelPoint.X += barLength;
                        }
                        else
                        {
                            labelPoint.X -= barLength;
                        }
                        errorBar.aepb(new PointF(labelPoint.X, labelY), plusLength, minusLength);
                        break;
                    case LabelPosition2.StandardError:
                        // Standard error uses a fixed multiple of tickInterval: 1.2 when the area
                        // is no taller than it is wide, otherwise 0.8.
                        if (areaBounds.Height <= areaBounds.Width)
                        {
                            plusLength = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            plusLength = (float)(tickInterval * 0.8);
                        }
                        minusLength = plusLength;
                        break;
                }

                // The remaining cases anchor the error bar at the bar's far end, at its vertical
                // centre.
                if (errorBar.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
                {
                    if (displayView.__n2c624232cdd221771294dfbb())
                    {
                        labelPoint.X += barLength;
                    }
                    else
                    {
                        labelPoint.X -= barLength;
                    }
                    errorBar.aepb(labelPoint, plusLength, minusLength);
                }
            }

            if (displayView.__n2c624232cdd221771294dfbb())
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

            // The extra 1 unit widens every bar slightly past its computed length.
            RectangleF barBounds = new RectangleF(barLeft, barTop, barLength + 1f, barHeight);
            // Clips the top to the area. The bottom is trimmed only when it overruns by more than
            // 1 unit.
            if (barBounds.Y < areaBounds.Y)
            {
                barBounds.Height -= areaBounds.Y - barBounds.Y;
                barBounds.Y = areaBounds.Y;
            }
            if (barBounds.Bottom > areaBounds.Bottom + 1)
            {
                barBounds.Height -= barBounds.Bottom - areaBounds.Bottom;
            }
            // Bars lying wholly left or right of the area are dropped.
            if (!(barBounds.Right >= areaBounds.X) || !(barBounds.Left <= areaBounds.Right))
            {
                continue;
            }
            // Only one horizontal side is clipped per bar, because of the else.
            if (barBounds.X < areaBounds.X)
            {
                barBounds.Width -= areaBounds.X - barBounds.X;
                barBounds.X = areaBounds.X;
            }
            else if (barBounds.Right > areaBounds.Right)
            {
                barBounds.Width -= barBounds.Right - areaBounds.Right;
            }
            // Bars clipped to under about a third of their height are dropped, e.g. barHeight 20
            // needs a clipped height of at least 19 / 3 - 1, about 5.33.
            if (!(barBounds.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // A zero-length bar gets no border but still yields an entry.
            if (!isZeroLength)
            {
                PaintBarBorder(parentChart, dataPoint, barBounds,
                    displayInfo.__ne7f6c011776e8db7cd330b54(chartSeries.__n7a61b53701befdae0eeeffae()).par(valIndex),
                    areaXPos, displayView);
            }

            // A bar starting left of areaXPos counts as not extending forward; a non-zero value
            // does extend forward. A zero value falls back to the negated axis flag.
            bool extendsForward;
            if (barBounds.X < areaXPos)
            {
                extendsForward = false;
            }
            else if (pointValue != 0d)
            {
                extendsForward = true;
            }
            else
            {
                extendsForward = !displayView.__n2c624232cdd221771294dfbb();
            }
            listAreasKeyPoint.Add(new object[] { valIndex, j, barBounds, extendsForward });
        }
        return listAreasKeyPoint;
    }
    #endregion
}
