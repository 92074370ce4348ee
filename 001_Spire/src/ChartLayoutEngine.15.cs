/*
 * Lays out and draws one line series of a chart and returns the points it drew. The series list
 * used for stacking comes from the axis group and two 100-percent-stacked line types. Every series
 * in that list is walked so that each point's stacked share of its category total can be computed.
 * Markers, drop lines, error bars and the connecting line are drawn only for the series equal to
 * the one passed in. Each series' screen points are stored per category in seriesPoints, and a
 * final pass reads them to draw high-low lines and up/down bars at each category.
 */
using System;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// 绘制折线类图表
    /// </summary>
    private static System.Collections.ArrayList BuildSeriesPoints(RenderContext3 graph, ChartSeries2 chart, System.Drawing.Rectangle clientBounds, float factor)
    {
        ChartModel2 model = chart.axun();
        // These two types are passed with the axis group to atjd, which returns the list of series
        // that stacking, totals and the final pass work over.
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] arrType = { Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Line100PercentStacked, Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Line100PercentStackedWithDataMarkers };
        AxisGroup seType = chart.axvd();

        //系列集合
        ChartBuilder plotAres = model.cxl();
        int iDeep = plotAres.Count;
        float wallThickness = chart.__n4ec9599fc203d176a301536c() / 100.0f;
        float depthThickness = chart.__n4523540f1504cd17100c4835() / 100.0f;

        //坐标轴
        ValueAxis catAxis;
        ValueAxis valAxis;
        System.Collections.ArrayList categories;
        // The axis group selects the pair of axes and the category source; every value other than
        // Secondary takes the second branch.
        if (seType == AxisGroup.Secondary)
        {
            catAxis = model.cxf();
            valAxis = model.cxn();
            categories = ChartLayoutHelper.BuildNestedList((System.Collections.IList)model.cxl().atjc(), chart.axun().__n9f14025af0065b30e47e23eb());
        }
        else
        {
            catAxis = model.cxg();
            valAxis = model.cxo();
            categories = ChartLayoutHelper.BuildNestedList((System.Collections.IList)model.cxl().atje(), chart.axun().__n9f14025af0065b30e47e23eb());
        }

        //零值基线
        float fBaseY;
        // Example: with axis range 0 to 100, Y 50 and height 200, the second branch gives 50 +
        // 100/100*200 = 250, the bottom edge. With the flag set it gives 250 - 200 = 50, the top
        // edge, so this flag mirrors every vertical placement below.
        if (valAxis.__n2c624232cdd221771294dfbb())
            fBaseY = clientBounds.Bottom - (float)valAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valAxis.__nb17ef6d19c7a5b1ee83b907c() - valAxis.__nf5ca38f748a1d6eaf726b8a4()) * clientBounds.Height;
        else
            fBaseY = clientBounds.Y + (float)valAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valAxis.__nb17ef6d19c7a5b1ee83b907c() - valAxis.__nf5ca38f748a1d6eaf726b8a4()) * clientBounds.Height;

        double dMin = valAxis.__nf5ca38f748a1d6eaf726b8a4();
        double dMax = valAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool bDropLines = chart.__n9400f1b21cb527d7fa3d3eab();
        LabelFormat dropLineFormat = chart.axuy();
        LabelFormat hiLowLineFormat = chart.axuz();
        BarStyle upBars = chart.__n4e07408562bedb8b60ce05c1();
        BarStyle downBars = chart.axvb();
        int iCount = categories.Count;
        PairedIndex catIndex = catAxis.__n4523540f1504cd17100c4835();
        int iCatMin = (int)catAxis.__nf5ca38f748a1d6eaf726b8a4();
        int iCatMax = (int)catAxis.__nb17ef6d19c7a5b1ee83b907c();
        int iCatCount;
        // When either flag is set, each point is centred in its slot, so a distance of 4 between
        // minimum and maximum needs 5 slots. Otherwise a zero distance is raised to 1 so the width
        // division cannot divide by zero.
        if (catAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            iCatCount = ChartLabelLayout3.CalculateDateDifference(catIndex, iCatMax, iCatMin, chart.axun().__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            iCatCount = ChartLabelLayout3.CalculateDateDifference(catIndex, iCatMax, iCatMin, chart.axun().__n9f14025af0065b30e47e23eb());
            if (iCatCount == 0)
                iCatCount = 1;
        }

        //比例
        double dCatWidth = (double)clientBounds.Width / (double)iCatCount;
        float fBarWidth = 0f;
        System.Collections.ArrayList arrlst = new System.Collections.ArrayList();
        System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
        System.Collections.IList ilstSer = plotAres.atjd(seType, arrType);

        // The stacked value of a point depends on the series before it, and its share depends on
        // all of them, so every series is walked. Only the one equal to chart is drawn.
        for (int si = 0; si < ilstSer.Count; si++)
        {
            ChartSeries2 ser = (ChartSeries2)ilstSer[si];
            // iSerIndex is later used as an exclusive upper bound into ilstSer to find the series
            // stacked beneath this one.
            int iSerIndex = plotAres.atjd(ser, seType, arrType);
            int iSerNo = ser.axvf();
            System.Drawing.Pen penSerFormat = PenFactory.amig(ser.axur());
            System.Collections.ArrayList points = new System.Collections.ArrayList();
            System.Collections.ArrayList categoryPoints = new System.Collections.ArrayList();

            //平均值
            double dAverage = 0d;
            int averagedCount = 0;
            for (int vi = 0; vi < iCount; vi++)
            {
                DataPoint2 pt = ser.axuv().ahyk(vi);
                if (pt != null && !pt.__n5feceb66ffc86f38d952786c())
                {
                    dAverage += pt.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }
            // The divisor counts only the summed points, leaving out null or flagged ones.
            if (averagedCount > 0)
            {
                dAverage /= averagedCount;
            }

            // Each category adds exactly one entry (a point or null) to categoryPoints, keeping
            // its indexes aligned with categories for the final pass.
            for (int ci = 0; ci < iCount; ci++)
            {
                DataPoint2 dataPoint = ser.axuv().ahyk(ci);
                if (dataPoint == null)
                {
                    points.Add(null);
                    categoryPoints.Add(null);
                    continue;
                }

                // The pen is replaced for every non-null point, so the line drawn after this loop
                // uses the pen of the last non-null point, even one later dropped for a zero
                // total.
                penSerFormat = PenFactory.amig(dataPoint.ajue());
                // int.Parse throws a FormatException when a category's text is not an integer, and
                // nothing here catches it.
                int iCatVal = int.Parse(categories[ci].ToString());
                iCatVal = ChartLabelLayout3.TruncateDateToUnit(catIndex, iCatVal, chart.axun().__n9f14025af0065b30e47e23eb());
                int iCatPos = ChartLabelLayout3.CalculateDateDifference(catIndex, iCatVal, iCatMin, chart.axun().__n9f14025af0065b30e47e23eb());
                float fOffset = (float)(dCatWidth * iCatPos);
                // This is the pixel width of the step from this category to the value AddDateUnits
                // returns; a one-slot step at 80 per slot gives 80. It is overwritten for each
                // point, and the last value sizes every up/down bar.
                fBarWidth = (float)(dCatWidth * ChartLabelLayout3.CalculateDateDifference(catIndex, ChartLabelLayout3.AddDateUnits(catAxis.__n4523540f1504cd17100c4835(), catAxis.__ne629fa6598d732768f7c726b(), (int)catAxis.__n8527a891e224136950ff32ca(), iCatVal, chart.axun().__n9f14025af0065b30e47e23eb()), iCatVal, chart.axun().__n9f14025af0065b30e47e23eb()));
                if (catAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
                    fOffset += (float)(dCatWidth / 2d);

                float fX;
                // With this flag set, positions are measured from the right edge: an offset of 40
                // in a 400-wide rectangle at X 0 lands at 360 instead of 40.
                if (!catAxis.__n2c624232cdd221771294dfbb())
                    fX = clientBounds.X + fOffset;
                else
                    fX = clientBounds.X + clientBounds.Width - fOffset;

                //堆积值
                double dVal = dataPoint.__n3fdba35f04dc8c462986c992();
                double dStack = dVal;
                double dTotal = 0d;
                // Zero or positive values stack on the positive values of earlier series, and
                // negative values stack on the zero-or-negative ones, at the same category.
                // Example with series values 30, -10, 20: the third series stacks to 20 + 30 = 50,
                // and the second stays at -10.
                if (dVal >= 0d)
                {
                    for (int bi = 0; bi < iSerIndex; bi++)
                    {
                        DataPoint2 prev = ((ChartSeries2)ilstSer[bi]).axuv().ahyk(ci);
                        if (prev == null)
                            continue;
                        double dPrev = prev.__n3fdba35f04dc8c462986c992();
                        if (dPrev > 0d)
                            dStack += dPrev;
                    }
                }
                else
                {
                    for (int bi = 0; bi < iSerIndex; bi++)
                    {
                        DataPoint2 prev = ((ChartSeries2)ilstSer[bi]).axuv().ahyk(ci);
                        if (prev == null)
                            continue;
                        double dPrev = prev.__n3fdba35f04dc8c462986c992();
                        if (dPrev <= 0d)
                            dStack += dPrev;
                    }
                }

                // The total sums absolute values over all series, including later ones, so each
                // stacked value becomes a share of the whole category; for 30, -10, 20 it is 60.
                for (int bi = 0; bi < ilstSer.Count; bi++)
                {
                    DataPoint2 other = ((ChartSeries2)ilstSer[bi]).axuv().ahyk(ci);
                    if (other != null)
                        dTotal += Math.Abs(other.__n3fdba35f04dc8c462986c992());
                }

                // When every series is empty or zero at this category, a null entry is added, so
                // this series' list keeps one entry per category.
                if (dTotal == 0d)
                {
                    points.Add(null);
                    categoryPoints.Add(null);
                    continue;
                }

                // fY is still a distance from the baseline, not a coordinate. With stack 50, total
                // 60, axis range 0 to 100 and height 200, it is 50*100/60/100*200 ≈ 166.7 pixels.
                float fY = (float)Math.Abs(dStack) * 100f / (float)dTotal / (float)(valAxis.__nb17ef6d19c7a5b1ee83b907c() - valAxis.__nf5ca38f748a1d6eaf726b8a4()) * clientBounds.Height;

                //误差线
                DataLabel2 errorBar = chart.axup();
                System.Drawing.PointF ptErr = new System.Drawing.PointF((float)fX, fBaseY);
                float fPlus = 0f;
                float fMinus = 0f;
                if (errorBar != null && !dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    double dErr;
                    double dLen;
                    // tickInterval is the pixel spacing between adjacent entries of pci; 5 entries
                    // over a height of 200 gives 50. With fewer than two entries, every length
                    // derived from it is zero.
                    double tickInterval = valAxis.pci.Count > 1 ? (double)clientBounds.Height / (valAxis.pci.Count - 1) : 0d;
                    switch (errorBar.__n7902699be42c8a8e46fbbb45())
                    {
                        // The plus and minus amounts come from two lists indexed by si, the
                        // position in the filtered series list, and are 0 when a list is too
                        // short. A failed conversion is logged and leaves dErr unchanged, so a
                        // failed minus conversion reuses the plus amount.
                        case TabStop.Custom:
                            dErr = 0d;
                            try
                            {
                                dErr = errorBar.__nef2d127de37b942baad06145().Count > si ? Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[si]) : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            // The amount is divided by the value axis's
                            // __n8527a891e224136950ff32ca value and scaled by tick spacing; amount
                            // 10, divisor 20 and spacing 50 give 25 pixels. The length goes
                            // through its string form into a float, and a failed parse leaves it
                            // at 0.
                            dLen = tickInterval * (dErr / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(dLen.ToString(), out fPlus);
                            try
                            {
                                dErr = errorBar.__ne7f6c011776e8db7cd330b54().Count <= si ? 0d : Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[si]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            dLen = tickInterval * (dErr / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(dLen.ToString(), out fMinus);
                            break;
                        case TabStop.FixedValue:
                            dLen = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / valAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(dLen.ToString(), out fPlus);
                            fMinus = fPlus;
                            break;
                        case TabStop.Percentage:
                            // The length scales with the point's raw value, not its stacked share.
                            // Value 40, divisor 20, percentage 5 and spacing 50 give
                            // 50*(40/20*0.05) = 5 pixels.
                            dLen = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valAxis.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(dLen.ToString(), out fPlus);
                            fMinus = fPlus;
                            break;
                        case TabStop.StandardDeviation:
                            // This case draws at once, at a Y taken from the series average, for
                            // every series in the list. It is excluded from the anchor shift and
                            // the draw that follow.
                            dLen = tickInterval * dAverage * errorBar.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(dLen.ToString(), out fPlus);
                            fMinus = fPlus;
                            float fMeanY = (float)(dAverage / (dMax - dMin) * clientBounds.Height) - clientBounds.Y / iCount;
                            errorBar.aeov(new System.Drawing.PointF(ptErr.X, fMeanY), fPlus, fMinus);
                            break;
                        case TabStop.StandardError:
                            // Standard error ignores the data: it is 1.2 tick spacings when the
                            // plot is wider than or as wide as it is tall, and 0.8 otherwise.
                            if (clientBounds.Height <= clientBounds.Width)
                                fPlus = (float)(tickInterval * 1.2);
                            else
                                fPlus = (float)(tickInterval * 0.8);
                            fMinus = fPlus;
                            break;
                        default: break;
                    }

                    // The anchor starts at the baseline and moves by fY in the same direction the
                    // point will move below, so the bar sits on the point.
                    if (errorBar.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                    {
                        if (valAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (dVal < 0d)
                                ptErr.Y -= fY;
                            else
                                ptErr.Y += fY;
                        }
                        else
                        {
                            if (dVal < 0d)
                                ptErr.Y += fY;
                            else
                                ptErr.Y -= fY;
                        }
                    }
                }

                // Only the series passed in draws its error bars, and only for points that are not
                // flagged.
                if (ser.Equals(chart) && !dataPoint.__n5feceb66ffc86f38d952786c() && errorBar != null && errorBar.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                    errorBar.aeov(ptErr, fPlus, fMinus);

                //数据点位置
                if (valAxis.__n2c624232cdd221771294dfbb())
                    fY = dVal < 0d ? fBaseY - fY : fBaseY + fY;
                else
                    fY = dVal < 0d ? fBaseY + fY : fBaseY - fY;

                System.Drawing.PointF ptNow = new System.Drawing.PointF(fX, fY);
                categoryPoints.Add(ptNow);
                // points is kept sorted by X for line drawing. A new point goes before the first
                // non-null entry with a larger X, and a point with an equal X goes after it. Null
                // entries stay in place but are skipped in the comparison.
                if (points.Count == 0)
                {
                    points.Add(ptNow);
                }
                else
                {
                    int pi;
                    for (pi = 0; pi < points.Count; pi++)
                    {
                        if (points[pi] == null)
                            continue;
                        if (ptNow.X < ((System.Drawing.PointF)points[pi]).X)
                        {
                            points.Insert(pi, ptNow);
                            break;
                        }
                    }
                    // If no insert happened, the loop ran to the end and pi equals Count, so the
                    // point is appended. After an insert, the break leaves pi below the grown
                    // Count.
                    if (pi == points.Count)
                        points.Add(ptNow);
                }

                // Flagged points still get a marker and drop line here, but they are left out of
                // the returned list.
                if (ser.Equals(chart))
                {
                    if (bDropLines)
                        PenFactory.amif(graph, fX, fY, fX, factor, dropLineFormat);

                    ShapeDrawer2.tfd(graph, (float)fX, (float)fY, dataPoint.ajub(), (float)dataPoint.ajub().__nd4735e3a265e16eee03f5971());
                    if (!dataPoint.__n5feceb66ffc86f38d952786c())
                        arrlst.Add(new object[] { iSerNo, ci, ptNow, catAxis });
                }
            }

            // The X-sorted list, nulls included, reaches DrawSeriesLines once and only for the
            // passed series.
            if (ser.Equals(chart))
                DrawSeriesLines(graph, ser, (System.Collections.IList)points, penSerFormat, clientBounds);

            seriesPoints.Add(categoryPoints);
        }

        //高低点连线与涨跌柱线
        for (int gi = 0; gi < iCount; gi++)
        {
            bool bHasMax = false;
            bool bHasMin = false;
            float fMaxY = 0f;
            float fMinY = 0f;
            float fLineX = 0f;
            bool bHasFirst = false;
            bool bHasLast = false;
            float fFirstY = 0f;
            float fLastY = 0f;
            // The first series is index 0 in the filtered list. The last one is the final entry
            // of the filtered list, so up/down bars need both of those
            // series to have a point here.
            for (int pi = 0; pi < seriesPoints.Count; pi++)
            {
                System.Collections.ArrayList arReal = (System.Collections.ArrayList)seriesPoints[pi];
                // Categories without a point hold null, and the index is also checked against the
                // length.
                if (arReal.Count <= gi || arReal[gi] == null)
                    continue;

                System.Drawing.PointF pt = (System.Drawing.PointF)arReal[gi];
                fLineX = pt.X;
                // The first point seeds fMaxY and the second settles the order; after that both
                // extremes are updated as points arrive. For Ys 80, 120 and 100 the result is max
                // 120, min 80. fMaxY is the largest coordinate, which is not necessarily the
                // largest value.
                if (!bHasMax)
                {
                    fMaxY = pt.Y;
                    bHasMax = true;
                }
                else if (!bHasMin)
                {
                    if (fMaxY < pt.Y)
                    {
                        fMinY = fMaxY;
                        fMaxY = pt.Y;
                    }
                    else
                    {
                        fMinY = pt.Y;
                    }
                    bHasMin = true;
                }
                else
                {
                    if (fMaxY < pt.Y)
                        fMaxY = pt.Y;
                    if (fMinY > pt.Y)
                        fMinY = pt.Y;
                }

                // With a single series, index 0 is both first and last, but the else-if records
                // only the first, so no up/down bar is drawn.
                if (pi == 0)
                {
                    fFirstY = pt.Y;
                    bHasFirst = true;
                }
                else if (pi == seriesPoints.Count - 1)
                {
                    fLastY = pt.Y;
                    bHasLast = true;
                }
            }

            // The line needs points from at least two series at this category, and it runs at the
            // X of the last series that has one. TryClipLabel receives both endpoints by reference
            // (the same fLineX for both X values), and the line is drawn only when it returns
            // true.
            if (chart.__nf5ca38f748a1d6eaf726b8a4() && bHasMax && bHasMin && TryClipLabel(clientBounds, ref fLineX, ref fMaxY, ref fLineX, ref fMinY))
                PenFactory.amif(graph, fLineX, fMaxY, fLineX, fMinY, hiLowLineFormat);

            if (chart.__n6f4b6612125fb3a0daecd279() && bHasFirst && bHasLast)
            {
                // Example: an 80-pixel step with a thickness of 0.6 gives a bar 50 pixels wide
                // after truncation.
                int iBarWidth = (int)(fBarWidth / (1f + depthThickness));
                System.Drawing.RectangleF rec2 = default(System.Drawing.RectangleF);
                // When the first series' Y is at or above the last's on screen, the rectangle runs
                // down from first to last and uses downBars; otherwise it runs from last to first
                // with upBars. Equal Ys give a zero-height down bar.
                if (fFirstY <= fLastY)
                {
                    rec2.Width = (float)iBarWidth;
                    rec2.Height = fLastY - fFirstY;
                    rec2.X = fLineX - rec2.Width / 2f;
                    rec2.Y = fFirstY;
                    FillBarBackground(graph, downBars, rec2);
                }
                else
                {
                    rec2.Width = (float)iBarWidth;
                    rec2.Height = fFirstY - fLastY;
                    rec2.X = fLineX - rec2.Width / 2f;
                    rec2.Y = fLastY;
                    FillBarBackground(graph, upBars, rec2);
                }
            }
        }

        // Each entry holds the series number, category index, point and category axis of a
        // non-flagged point of the passed series, in category order.
        return arrlst;
    }
}
