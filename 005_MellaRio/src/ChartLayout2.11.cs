internal partial struct ChartLayout2
{
    /// <summary>
    /// Lays out one series of a 100% stacked column chart inside area, one category at a time. It
    /// draws each visible segment and passes band points to FillBandEdges. It returns label
    /// entries, each an object[5] of series index, category index, clipped bounds, category axis
    /// and an above-baseline flag. If the series is not found in its stack, it returns a new empty
    /// list and drops any entries already gathered.
    /// </summary>
    private static System.Collections.ArrayList LayoutBars(RenderContext2 context, ChartModel3 model, System.Drawing.Rectangle area){
        ChartModel4 chart = model.mvq();
        LegendPosition axisGroup = model.mwh();
        // The kind is fixed, so both the stack membership and the series count below only consider
        // series of this kind.
        TokenKind chartKind = TokenKind.ColumnStacked100;
        SeriesCollection seriesList = chart.ahcs();
        // Overlap and gap are converted from percents to fractions of one bar width: an overlap of
        // 100 gives 1.0 and a gap of 150 gives 1.5.
        float overlap = model.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = model.__n4523540f1504cd17100c4835() / 100f;
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        int groupSeriesCount;
        System.Collections.IList categories;
        if (axisGroup == LegendPosition.Primary)
        {
            categoryAxis = chart.__n4a44dc15364204a80fe80e90();
            valueAxis = chart.ahcu();
            groupSeriesCount = seriesList.aryn(LegendPosition.Primary, chartKind);
            categories = AxisTickCalculator.FlattenNestedLists((System.Collections.IList)chart.ahcs().aryk(), model.mvq().__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = chart.ahco();
            valueAxis = chart.ahcv();
            groupSeriesCount = seriesList.aryn(LegendPosition.Secondary, chartKind);
            categories = AxisTickCalculator.FlattenNestedLists((System.Collections.IList)chart.ahcs().arym(), model.mvq().__n7a61b53701befdae0eeeffae());
        }
        float baseline = 0f;
        // Baseline is the pixel y of value zero: max/(max-min) of the height, measured from the
        // top, or from the bottom when this flag is true. With Y=0, height 200, min -50 and max
        // 100, that is 0 + 100/150*200 = 133.3, or 66.7 when measured from the bottom.
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
            baseline = area.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.Height;
        }
        else
        {
            baseline = area.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.Height;
        }
        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        System.Collections.ArrayList labelInfos = new System.Collections.ArrayList();
        int categoryCount = categories.Count;
        AxisScale2 baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int unitCount = 0;
        // With either flag set, the slot count includes both ends, so a difference of 4 gives 5
        // slots. Otherwise it is the bare difference, raised to 1 so the division below never uses
        // zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            unitCount = ChartRenderer4.GetDateDifference(baseUnit, maxCategory, minCategory, model.mvq().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            unitCount = ChartRenderer4.GetDateDifference(baseUnit, maxCategory, minCategory, model.mvq().__n7a61b53701befdae0eeeffae());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }
        // For example, a width of 500 over 5 slots gives 100 px per slot.
        double unitWidth = (double)area.Width / (double)unitCount;
        System.Collections.ArrayList edges = new System.Collections.ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 point = model.mvy().oxl(index);
            // The slot holds the group's bars, less their shared overlaps, plus one gap. With 100
            // px, 2 series, overlap 0 and gap 1.5, bars are 100/3.5 = 28.57 px and the gap is
            // 42.86 px.
            float barWidth = (float)(unitWidth / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapWidthPx = barWidth * gapWidth;
            // The category must print as an integer, or int.Parse throws. It is truncated to the
            // base unit before its distance from the minimum is measured.
            int category = int.Parse(categories[index].ToString());
            category = ChartRenderer4.TruncateDatePart(baseUnit, category, model.mvq().__n7a61b53701befdae0eeeffae());
            int offsetUnits = ChartRenderer4.GetDateDifference(baseUnit, category, minCategory, model.mvq().__n7a61b53701befdae0eeeffae());
            float offset = (float)(unitWidth * offsetUnits);
            // Without either flag the slot count omits one end, so the bar is moved back half a
            // slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
            {
                offset -= (float)(unitWidth / 2d);
            }
            float left = 0f;
            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                // In the mirrored case the offset is taken from the right edge, and the bar width
                // is subtracted so the bar's right side lands there.
                left = area.X + area.Width - offset - gapWidthPx / 2f - barWidth - 1f;
            }
            else
            {
                left = area.X + offset + gapWidthPx / 2f + 1f;
            }
            // stackSeries is the ordered list of series in this axis group and kind; stackIndex is
            // this series' position in it.
            System.Collections.IList stackSeries = seriesList.aryl(axisGroup, new TokenKind[] { chartKind });
            int stackIndex = seriesList.aryl(model, axisGroup, new TokenKind[] { chartKind });
            if (stackIndex == -1)
            {
                return new System.Collections.ArrayList();
            }
            int seriesIndex = model.mwj();
            // Each earlier series moves the bar by one bar width less the overlap. With overlap
            // 1.0 the shift is zero, so all segments share one x.
            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                left -= stackIndex * (barWidth - overlapWidth);
            }
            else
            {
                left += stackIndex * (barWidth - overlapWidth);
            }
            System.Collections.ArrayList bandPoints = new System.Collections.ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                // stackTop is the far end of this segment: its own value plus earlier series of
                // the same sign. Positives add only positives, and non-positives add only values
                // <= 0. With earlier values 10 and -5 and this value 20, stackTop is 30.
                double stackTop = value;
                double total = 0d;
                if (value >= 0d)
                {
                    for (int lower = 0; lower < stackIndex; lower++)
                    {
                        DataPoint3 lowerPoint = ((ChartModel3)stackSeries[lower]).mvy().oxl(index);
                        if (lowerPoint != null)
                        {
                            double lowerValue = lowerPoint.__n8527a891e224136950ff32ca();
                            if (lowerValue > 0d)
                            {
                                stackTop += lowerValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int lower = 0; lower < stackIndex; lower++)
                    {
                        DataPoint3 lowerPoint = ((ChartModel3)stackSeries[lower]).mvy().oxl(index);
                        if (lowerPoint != null)
                        {
                            double lowerValue = lowerPoint.__n8527a891e224136950ff32ca();
                            if (lowerValue <= 0d)
                            {
                                stackTop += lowerValue;
                            }
                        }
                    }
                }
                // Total is the sum of absolute values across the whole stack at this category.
                // When it is zero, the category is skipped, including its FillBandEdges call.
                for (int member = 0; member < stackSeries.Count; member++)
                {
                    DataPoint3 memberPoint = ((ChartModel3)stackSeries[member]).mvy().oxl(index);
                    if (memberPoint != null)
                    {
                        double memberValue = memberPoint.__n8527a891e224136950ff32ca();
                        total += System.Math.Abs(memberValue);
                    }
                }
                if (total == 0d)
                {
                    continue;
                }
                // Both lengths become percents of the total, then pixels over the axis span. With
                // values 10, -5, 20 and 15 the total is 50. On a 0..100 axis 200 px high, value 20
                // gives 40% = 80 px and stackTop 30 gives 120 px.
                float barHeight = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.Height;
                float top = (float)System.Math.Abs(stackTop) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.Height;
                // The flag is taken before the one-pixel trim below, so only a truly empty segment
                // skips drawing.
                bool isZeroHeight = false;
                if (barHeight == 0f)
                {
                    isZeroHeight = true;
                }
                BarSeries errorBars = model.mvs();
                if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.Hidden && !point.__n5feceb66ffc86f38d952786c())
                {
                    // The error bar anchor starts at the bar's horizontal center on the baseline
                    // and is moved to the segment's far end below.
                    System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
                    double minusAmount = 0d;
                    double plusAmount = 0d;
                    float minusLength = 0f;
                    float plusLength = 0f;
                    LabelMode errorMode = errorBars.__ne7f6c011776e8db7cd330b54();
                    // Custom takes per-index minus and plus amounts, using 0 where a list is too
                    // short. Fixed uses one amount for both sides. Percentage takes that percent
                    // of |value|, so 10 with value 20 gives 2. Any other mode leaves both at 0.
                    switch (errorMode)
                    {
                        case LabelMode.Custom:
                            if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
                            {
                                minusAmount = errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                            }
                            else
                            {
                                minusAmount = 0d;
                            }
                            if (errorBars.__nef2d127de37b942baad06145().Count > index)
                            {
                                plusAmount = errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            else
                            {
                                plusAmount = 0d;
                            }
                            break;

                        case LabelMode.Fixed:
                            minusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                            plusAmount = minusAmount;
                            break;

                        case LabelMode.Percentage:
                            minusAmount = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                            plusAmount = minusAmount;
                            break;

                        default: break;
                    }
                    // The amounts are scaled like the bar height. An amount of 2 with total 50 is
                    // 4 percent, which is 8 px on a 0..100 span of 200 px.
                    plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
                    minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
                    minusLength = (float)minusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.Height;
                    plusLength = (float)plusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * area.Height;
                    // Pixel y grows downward, so positive values move the anchor up unless the
                    // value axis flag flips the direction. Zero values take the else branches
                    // here.
                    if (valueAxis.__n44cb730c420480a0477b505a())
                    {
                        if (value > 0d)
                        {
                            anchor.Y += top;
                        }
                        else
                        {
                            anchor.Y -= top;
                        }
                    }
                    else
                    {
                        if (value > 0d)
                        {
                            anchor.Y -= top;
                        }
                        else
                        {
                            anchor.Y += top;
                        }
                    }
                    errorBars.ayli(anchor, minusLength, plusLength);
                }
                // This turns the far-end distance into the rectangle's top y. Positive on the
                // normal axis: 133.3 - 120 = 13.3, and the 80 px bar ends at 93.3. For negative
                // values the top edge is the near end, at baseline + top - height.
                if (valueAxis.__n44cb730c420480a0477b505a())
                {
                    if (value < 0d)
                    {
                        top = baseline - top;
                    }
                    else
                    {
                        top = baseline + top - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        top = baseline + top - barHeight;
                    }
                    else
                    {
                        top = baseline - top;
                    }
                }
                // The decrement and the +1 below leave the rectangle either barHeight or barHeight
                // + 1 tall.
                if (point.yep().aykw())
                {
                    barHeight--;
                }
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, barWidth, barHeight + 1f);
                // Vertical clipping to the area; the bottom tolerates 1 px of overhang before
                // trimming.
                if (bounds.Y < area.Y)
                {
                    bounds.Height -= area.Y - bounds.Y;
                    bounds.Y = area.Y;
                }
                if (bounds.Bottom > area.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - area.Bottom;
                }
                // Bars wholly outside the area horizontally are neither drawn nor labelled. Within
                // it, only one side is clipped.
                if (bounds.Right >= area.X && bounds.Left <= area.Right)
                {
                    if (bounds.X < area.X)
                    {
                        bounds.Width -= area.X - bounds.X;
                        bounds.X = area.X;
                    }
                    else if (bounds.Right > area.Right)
                    {
                        bounds.Width -= bounds.Right - area.Right;
                    }
                    // Bars clipped to under about a third of their width are dropped. With a 28.57
                    // px bar, width + 1 must reach 9.19.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // Zero-height or flagged segments are not drawn but still reach the band
                        // list; flagged points get no label entry.
                        if (!isZeroHeight && !point.__n5feceb66ffc86f38d952786c())
                        {
                            DrawBarSegment(context, point, bounds, chart.__n7902699be42c8a8e46fbbb45(model.__n0b918943df0962bc7a1824c0()).uoj(seriesIndex), baseline, valueAxis);
                        }
                        object[] info = new object[5];
                        bool isAbove;
                        // A segment is above when its center is above the baseline. Otherwise a
                        // nonzero value is below, and a zero value is above unless the value axis
                        // flag is set.
                        if (bounds.Y + bounds.Height / 2f < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = !valueAxis.__n44cb730c420480a0477b505a();
                        }
                        info[0] = seriesIndex;
                        info[1] = index;
                        info[2] = bounds;
                        info[3] = categoryAxis;
                        info[4] = isAbove;
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            labelInfos.Add(info);
                        }
                        if (model.__nc6f3ac57944a531490cd3990())
                        {
                            // Band points are stored as pairs of bounds and the above flag, in
                            // that order.
                            bandPoints.Add(bounds);
                            bandPoints.Add(isAbove);
                        }
                    }
                }
            }
            // Edges is passed by ref so it accumulates across categories; the call runs even when
            // the point is null and bandPoints is empty.
            FillBandEdges(context, model, ref edges, bandPoints);
        }
        return labelInfos;
    }
}
