/*
 * Lays out a horizontal percent-stacked bar series, draws leader lines from a data-point label to
 * a rectangle, and places labels for bars on a non-date category axis. LayoutBarSeries takes its
 * axes, group count and category list from the primary or secondary side, splits the bounds height
 * into category slots, stacks each point after earlier same-sign points of its group, and sizes
 * each bar by its share of the absolute total. It clips the bars, hands them to ClipBounds, and
 * returns label entries. PlaceBarLabels builds a path and label point for each visible point and
 * passes all of them to DrawLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Returns one object[] entry per visible bar, holding series order, point index, bar rectangle
    /// and side flag. It returns an empty list when the series is not found in its group.
    /// ClipBounds runs once per category and shares one clipped list across all the categories.
    /// </summary>
    private static ArrayList LayoutBarSeries(
        RenderContext context, // 使用的图形对象
        PlotArea2 plotArea, // 数据信息
        Series2 series, // 基本参数
        Rectangle bounds, // 绘制范围
        float centerX) // 中央X坐标
    {
        AxisKind axisGroup = series.agxa();
        // The chart type is fixed, so the group count and the group list only cover
        // percent-stacked bar series on the same axis group as this series.
        TokenKind chartType = TokenKind.PercentStackedBar;
        SeriesCollection2 seriesList = plotArea.aleg();
        Canvas2 valueAxis;
        Canvas2 categoryAxis;
        int groupCount;
        ArrayList categories;
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
            valueAxis = plotArea.alei();
            groupCount = seriesList.ovu(AxisKind.Primary, chartType);
            categories = LayoutEngine.Flatten(plotArea.aleg().ovr(), plotArea.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = plotArea.alec();
            valueAxis = plotArea.alej();
            groupCount = seriesList.ovu(AxisKind.Secondary, chartType);
            categories = LayoutEngine.Flatten(plotArea.aleg().ovt(), plotArea.__n7a61b53701befdae0eeeffae());
        }

        valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages and become fractions here, so 100 becomes
        // 1.0.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList labels = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int slotCount;
        // When either flag is set, bars sit inside slots and the count includes both end
        // categories. Otherwise bars are centred on slot boundaries (see the half-slot shift
        // below) and the count is kept at least 1, so the division by slotCount never divides by
        // zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = LabelLayout.CalculateDateDifference(scale, maxCategory, minCategory, plotArea.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            slotCount = LabelLayout.CalculateDateDifference(scale, maxCategory, minCategory, plotArea.__n7a61b53701befdae0eeeffae());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        ArrayList clipped = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = series.agwr().hiz(index);
            // A slot holds groupCount bars, less the overlapping parts, plus one gap. With
            // slotHeight 100, groupCount 2, overlap 0 and gapWidth 1.5, this gives barHeight 100 /
            // 3.5 ≈ 28.57 and a gap of ≈ 42.86, which fills the slot exactly.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category must be integer text, or int.Parse throws. It is truncated to the axis
            // unit and then measured from minCategory to get its slot index.
            int category = int.Parse(categories[index].ToString());
            category = LabelLayout.TruncateDateToUnit(scale, category, plotArea.__n7a61b53701befdae0eeeffae());
            int slotIndex = LabelLayout.CalculateDateDifference(scale, category, minCategory, plotArea.__n7a61b53701befdae0eeeffae());
            float slotTop = (float)(slotHeight * slotIndex);
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !plotArea.__ne29c9c180c6279b0b02abd6a())
            {
                slotTop -= (float)(slotHeight / 2d);
            }

            float top;
            // With this category-axis flag set, slots run downward from bounds.Y. Otherwise they
            // run upward, so top is measured from the bottom edge less one bar height.
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top = (float)(bounds.Y + slotTop + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - slotTop - gapHeight / 2f;
            }

            IList groupSeries = seriesList.ovs(axisGroup, new TokenKind[] { chartType });
            int seriesIndex = seriesList.ovs(series, axisGroup, new TokenKind[] { chartType });
            // A series missing from its own group stops the whole layout, and any label entries
            // already gathered are dropped.
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }

            int seriesOrder = series.agxc();
            // Each earlier series in the group shifts this bar by one bar height minus the
            // overlap. For example, barHeight 28.57 with overlap 0.25 moves the bar 21.43 per
            // series, upward for bottom-up slots and downward for top-down slots.
            if (!categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList barBounds = new ArrayList();

            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stackedValue = value;
                double total = 0d;

                // A positive or zero value stacks on the earlier positive values, and a negative
                // value stacks on the earlier values that are zero or below. With earlier values 3
                // and -2 and a current value of 5, stackedValue becomes 8, which is the far end of
                // this bar.
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint2 previous = ((Series2)groupSeries[k]).agwr().hiz(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesIndex; k++)
                    {
                        DataPoint2 previous = ((Series2)groupSeries[k]).agwr().hiz(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values across every series in the group for
                // this category, this one included. If it is zero, the category is skipped and
                // ClipBounds is not called for it either.
                for (int k = 0; k < groupSeries.Count; k++)
                {
                    DataPoint2 other = ((Series2)groupSeries[k]).agwr().hiz(index);
                    if (other != null)
                    {
                        total += Math.Abs(other.__n8527a891e224136950ff32ca());
                    }
                }

                if (total == 0d)
                {
                    continue;
                }

                // Widths are percentages of the total scaled by the value-axis range. With value
                // 5, total 20, axis 0..100 and width 400, barWidth is 25% of 400, which is 100.
                // With stackedValue 8, left is 40% of 400, which is 160, the distance from centerX
                // to the bar's far end.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float left = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                // A zero-width bar gets no label clipping and no label entry, but it is still
                // recorded in barBounds.
                bool hidden = barWidth == 0f;

                BarRenderer errorBars = series.agwl();
                // 点坐标
                PointF anchor = new PointF(centerX, top + barHeight / 2f);
                double firstValue = 0d;
                double secondValue = 0d;
                float firstWidth = 0f;
                float secondWidth = 0f;

                // Custom reads per-point values and treats an entry beyond the list's length as 0.
                // Fixed uses one value for both sides. Percentage takes that value as a percent of
                // |value|. Any other kind leaves both sides at 0.
                if (errorBars != null)
                {
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelPosition.Custom:
                            if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
                            {
                                firstValue = errorBars.yby(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                            }
                            else
                            {
                                firstValue = 0d;
                            }
                            if (errorBars.__nef2d127de37b942baad06145().Count > index)
                            {
                                secondValue = errorBars.yby(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            else
                            {
                                secondValue = 0d;
                            }
                            break;
                        case LabelPosition.Fixed:
                            firstValue = errorBars.__nd4735e3a265e16eee03f5971();
                            secondValue = firstValue;
                            break;
                        case LabelPosition.Percentage:
                            firstValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            secondValue = firstValue;
                            break;
                    }

                    // Error amounts are converted the same way as bar widths. For example,
                    // Percentage 10 on value 5 gives 0.5, which is 2.5% of a total of 20, or 10
                    // pixels on the axis above.
                    secondValue = secondValue * 100d / total;
                    firstValue = firstValue * 100d / total;
                    firstWidth = (float)firstValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    secondWidth = (float)secondValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;

                    // The anchor starts at centerX in the middle of the bar's height and is moved
                    // by left to the bar's far end. The direction depends on the value's sign and
                    // the value-axis flag. The anchor is only moved when error bars exist.
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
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

                    errorBars.yby(anchor, firstWidth, secondWidth);
                }

                // This turns left from a distance into an x coordinate. In the example above, a
                // positive bar without the flag gets left = centerX + 160 - 100, which is centerX
                // + 60.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    if (value >= 0d)
                    {
                        left = centerX - left;
                    }
                    else
                    {
                        left = centerX + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = centerX + left - barWidth;
                    }
                    else
                    {
                        left = centerX - left;
                    }
                }

                // 创建图表区
                RectangleF barRect = new RectangleF(left, top, barWidth, barHeight);

                // The bar is trimmed to the bounds vertically. The bottom edge may overshoot by up
                // to 1 pixel before it is cut.
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = (float)bounds.Y;
                }

                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }

                // A bar wholly outside the bounds horizontally is dropped. Only one side is
                // trimmed, because the right edge is not checked once the left edge has been cut.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = (float)bounds.X;
                    }
                    else if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // A bar clipped to under about a third of its height is dropped. With
                    // barHeight 28, the threshold is 9, so the rectangle is kept when its height
                    // is at least 8.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!hidden)
                        {
                            ClipLabelBounds(context, point, barRect, centerX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool rightSide;
                        // The side is chosen by where the bar's centre lies relative to centerX. A
                        // zero-valued bar takes the side opposite the value-axis flag.
                        if (barRect.X + barRect.Width / 2f < centerX)
                        {
                            rightSide = false;
                        }
                        else if (value != 0d)
                        {
                            rightSide = true;
                        }
                        else
                        {
                            rightSide = !valueAxis.__n73475cb40a568e8da8a045ce();
                        }

                        entry[0] = seriesOrder;
                        entry[1] = index;
                        entry[2] = barRect;
                        entry[3] = rightSide;

                        if (!hidden)
                        {
                            labels.Add(entry);
                        }

                        // barBounds holds alternating rectangle and side pairs, and only when this
                        // series flag is set.
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            barBounds.Add(barRect);
                            barBounds.Add(rightSide);
                        }
                    }
                }
            }

            ClipBounds(context, series, ref clipped, barBounds);
        }

        return labels;
    }

    /// <summary>
    /// The label rectangle comes from the point. When both its width and height are zero, neither
    /// branch draws anything.
    /// </summary>
    internal static void DrawLeaderLines(DataPoint2 point, Rectangle bounds, RenderContext context)
    {
        RectangleF label = point.arrs();

        // When this branch applies, the line starts at the label's top centre and aims at the left
        // middle of the bounds. If that target is not at least 3 pixels right of the start, a
        // single line goes to the bottom centre instead. Otherwise two segments are drawn, meeting
        // at an elbow 3 pixels left of the target.
        if (label.X + label.Width < bounds.X || label.Y - label.Height > bounds.Y)
        {
            if (label.Width > 0f || label.Height > 0f)
            {
                Pen pen = new Pen(Color.Black);
                PointF start = new PointF(label.X + label.Width / 2f, label.Y);
                PointF end = new PointF((float)bounds.X, (float)(bounds.Y + bounds.Height / 2));
                if (end.X - 3f < start.X)
                {
                    end = new PointF((float)(bounds.X + bounds.Width / 2), (float)(bounds.Y + bounds.Height));
                    context.__n5feceb66ffc86f38d952786c(pen, start, end);
                    return;
                }

                PointF elbow = new PointF(end.X - 3f, end.Y);
                context.__n5feceb66ffc86f38d952786c(pen, elbow, end);
                context.__n5feceb66ffc86f38d952786c(pen, start, elbow);
                return;
            }
        }

        // This mirrors the branch above, but the line starts at the label's bottom centre and the
        // single-line target is the top centre of the bounds. It is only reached when the first
        // branch did not draw.
        if (label.X + label.Width < bounds.X || label.Y + label.Height < bounds.Y)
        {
            if (label.Width > 0f || label.Height > 0f)
            {
                Pen pen = new Pen(Color.Black);
                PointF start = new PointF(label.X + label.Width / 2f, label.Y + label.Height);
                PointF end = new PointF((float)bounds.X, (float)(bounds.Y + bounds.Height / 2));
                if (end.X - 3f < start.X)
                {
                    end = new PointF((float)(bounds.X + bounds.Width / 2), (float)bounds.Y);
                    context.__n5feceb66ffc86f38d952786c(pen, start, end);
                    return;
                }

                PointF elbow = new PointF(end.X - 3f, end.Y);
                context.__n5feceb66ffc86f38d952786c(pen, elbow, end);
                context.__n5feceb66ffc86f38d952786c(pen, start, elbow);
            }
        }
    }

    /// <summary>
    /// Date category axes are handed to LayoutSeries as a whole. The rest of the method applies to
    /// other scales.
    /// </summary>
    internal static void PlaceBarLabels(RenderContext context, PlotArea2 plotArea, float baseX, double minValue, int categoryCount)
    {
        SeriesCollection2 seriesList = plotArea.aleg();
        int seriesCount = seriesList.Count;
        Canvas2 valueAxis = plotArea.alei();
        Canvas2 categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            LayoutSeries(context, plotArea, baseX, minValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryHeight = plotArea.alem().aguf() / categoryCount;
        float barHeight = plotArea.alem().agty(true, categoryCount, seriesCount);
        float barGap = plotArea.alem().aguh();
        // The gap is a percentage of one bar height, and half of it offsets the first bar in each
        // category.
        float gapHeight = barHeight * plotArea.__n670671cd97404156226e5079() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList ordered = seriesList.owa();
            // With this category-axis flag set, series are walked in reverse order, and point
            // indexes are mirrored below. With 5 categories, category 0 reads point 4.
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                ordered.Reverse();
            }

            for (int index = 0; index < ordered.Count; index++)
            {
                Series2 current = (Series2)ordered[index];
                int seriesOrder = current.agxc();
                float offset = index * barHeight;
                float y = categoryHeight * category + gapHeight / 2f + offset;
                // y is first measured as a distance and is then flipped against the plot's
                // reference value, so category 0 ends up nearest that edge.
                y = plotArea.alem().aguc() - y;
                DataPointList points = current.agwr();
                int pointIndex = category;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint2 point = points.hiz(pointIndex);
                // Missing points, and points with this flag set, get neither a path nor a label
                // entry.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double scaled = valueAxis.__n2c624232cdd221771294dfbb(point.__n8527a891e224136950ff32ca());
                // Length is the scaled value above minValue as a share of the axis range. With
                // scaled 30, minValue 0, range 100 and width 400, the length is 120, which becomes
                // -120 when the value-axis flag is set.
                float length = (float)(scaled - minValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.alem().agud();
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    length = -length;
                }

                BuildArcPath(context, point, plotArea, y, barHeight, barGap, baseX, length, float.NaN);
                PointF labelPoint = GetArcLabelPoint(plotArea, y, barHeight, barGap, baseX, length);
                // Entries hold series order, point index and label point, and DrawLabels receives
                // them all at once after every category is done.
                object[] entry = { seriesOrder, pointIndex, labelPoint };
                labels.Add(entry);
            }
        }

        DrawLabels(context, plotArea, labels);
    }
}
