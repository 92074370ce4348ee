/*
 * Lays out one series of a 100%-stacked column chart and returns, for each drawn point, a record
 * of its series index, point index, clipped rectangle, category axis and whether it sits above the
 * baseline. The plot rectangle A_2 is split into equal periods along the category axis, and each
 * period is shared by the series of the same stack group using a width, overlap and gap derived
 * from the series settings. Each point's height is its share of the absolute total of all stacked
 * values at that point. The point's offset from the baseline is the sum of same-signed values from
 * series earlier in the group. Per-point rectangles are clipped to A_2, optionally drawn and
 * labelled, and handed to MergeRectangleRuns, which accumulates into one mergedRects list across
 * the whole loop.
 */
using System;

using System.Drawing;

using System.Collections;

internal partial struct LabelLayoutHelper

{

    /// <summary>
    /// Returns an empty list when the series is not found in its stack group; otherwise returns one
    /// five-element object array per rectangle that survives clipping and is not excluded by the
    /// point flag.
    /// </summary>
    private static ArrayList LayoutLabels(RenderContext A_0, DataSeries A_1, Rectangle A_2)

    {

        ChartModel worksheetImpl = A_1.mmt();
        AxisKind worksheetType = A_1.mnm();
        ElementKind2 baseType = ElementKind2.Product;

        int categoryCount = worksheetImpl.agbb().Count;

        SeriesCollection autoAxisCalculator = worksheetImpl.agbb();

        float axisTickLabelSkip = A_1.__n4ec9599fc203d176a301536c() / 100f;

        float axisTickMarkSkip = A_1.__n4523540f1504cd17100c4835() / 100f;

        ValueAxis axisCategoryStart;

        ValueAxis axisCategoryEnd;

        ArrayList categories;

        // The axis kind selects the primary or secondary pair of axes, the category count for that
        // axis, and the flattened category list used for point positions.
        if (worksheetType == AxisKind.Primary)

        {

            axisCategoryStart = worksheetImpl.agaw();

            axisCategoryEnd = worksheetImpl.agbd();

            categoryCount = autoAxisCalculator.aqql(AxisKind.Primary, baseType);

            categories = LayoutEngine2.FlattenItems(worksheetImpl.agbb().aqqi() as IList, A_1.mmt().__n7a61b53701befdae0eeeffae());

        }

        else

        {

            axisCategoryStart = worksheetImpl.agax();

            axisCategoryEnd = worksheetImpl.agbe();

            categoryCount = autoAxisCalculator.aqql(AxisKind.Secondary, baseType);

            categories = LayoutEngine2.FlattenItems(worksheetImpl.agbb().aqqk() as IList, A_1.mmt().__n7a61b53701befdae0eeeffae());

        }

        // Baseline is where zero falls on the value axis. For example, with max 100, min 0, Y 0
        // and Height 200, the unflagged case gives 0 + 100/100*200 = 200, the bottom edge. The
        // flagged case gives Bottom - 200, which is the top edge.
        float baseline = 0f;

        if (axisCategoryEnd.__n2c624232cdd221771294dfbb())

            baseline = A_2.Bottom - (float)axisCategoryEnd.__nb17ef6d19c7a5b1ee83b907c() / (float)(axisCategoryEnd.__nb17ef6d19c7a5b1ee83b907c() - axisCategoryEnd.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;

        else

            baseline = A_2.Y + (float)axisCategoryEnd.__nb17ef6d19c7a5b1ee83b907c() / (float)(axisCategoryEnd.__nb17ef6d19c7a5b1ee83b907c() - axisCategoryEnd.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;

        axisCategoryEnd.__nf5ca38f748a1d6eaf726b8a4();

        axisCategoryEnd.__nb17ef6d19c7a5b1ee83b907c();

        ArrayList renderedCategories = new ArrayList();

        int pointCount = categories.Count;

        AxisScale scale = axisCategoryStart.__n86e50149658661312a9e0b35();

        int minCategory = (int)axisCategoryStart.__nf5ca38f748a1d6eaf726b8a4();

        int maxCategory = (int)axisCategoryStart.__nb17ef6d19c7a5b1ee83b907c();

        int periodCount;

        // With either flag set, the difference is made inclusive with +1 so the last period gets
        // its own slot. Otherwise it is only forced to at least 1, which keeps the division below
        // from dividing by zero.
        if (axisCategoryStart.__n5feceb66ffc86f38d952786c() || worksheetImpl.__ne29c9c180c6279b0b02abd6a())

        {

            periodCount = DashPainter.CalculateDateDifference(scale, maxCategory, minCategory, A_1.mmt().__n7a61b53701befdae0eeeffae()) + 1;

        }

        else

        {

            periodCount = DashPainter.CalculateDateDifference(scale, maxCategory, minCategory, A_1.mmt().__n7a61b53701befdae0eeeffae());

            if (periodCount == 0)

                periodCount = 1;

        }

        double periodWidth = (double)A_2.Width / periodCount;

        ArrayList mergedRects = new ArrayList();

        for (int i = 0; i < pointCount; i++)

        {

            DataPoint3 axisValues = A_1.mnb().ong(i);

            // Width is chosen so that n columns overlapping by the first fraction plus one gap
            // fill a period. For example, periodWidth 100, n 3, fractions 0.5 and 1.5 give 100/(3
            // - 0.5*2 + 1.5) ≈ 28.57, with overlap ≈ 14.29 and gap ≈ 42.86.
            float categoryWidth = (float)(periodWidth / (categoryCount - axisTickLabelSkip * (categoryCount - 1) + axisTickMarkSkip));

            float categorySkip = categoryWidth * axisTickLabelSkip;

            float axisTickMarkGap = categoryWidth * axisTickMarkSkip;

            // Category entries must be integer text; each is snapped to the start of its period on
            // the scale and turned into a period ordinal from the axis minimum.
            int index = int.Parse(categories[i].ToString());

            index = DashPainter.GetPeriodStart(scale, index, A_1.mmt().__n7a61b53701befdae0eeeffae());

            int ordinal = DashPainter.CalculateDateDifference(scale, index, minCategory, A_1.mmt().__n7a61b53701befdae0eeeffae());

            float xOffset = (float)(periodWidth * ordinal);

            // Without either flag, points are centred on period boundaries instead of inside
            // periods, so the offset moves back by half a period.
            if (!axisCategoryStart.__n5feceb66ffc86f38d952786c() && !worksheetImpl.__ne29c9c180c6279b0b02abd6a())

                xOffset -= (float)(periodWidth / 2d);

            float left;

            // When the category axis flag is set, columns are placed from the right edge leftward
            // and the gap and width are subtracted instead of added.
            if (!axisCategoryStart.__n2c624232cdd221771294dfbb())

                left = A_2.X + xOffset + axisTickMarkGap / 2 + 1;

            else

                left = A_2.X + A_2.Width - xOffset - axisTickMarkGap / 2f - categoryWidth - 1f;

            // The stack group and this series' position in it are looked up for every point, and
            // the position decides how far the column is shifted sideways.
            IList stackedSeries = autoAxisCalculator.aqqj(worksheetType, new ElementKind2[] { baseType });

            int seriesIndex = autoAxisCalculator.aqqj(A_1, worksheetType, new ElementKind2[] { baseType });

            if (seriesIndex == -1)

                return new ArrayList();

            int globalIndex = A_1.mnp();

            if (!axisCategoryStart.__n2c624232cdd221771294dfbb())

                left += seriesIndex * (categoryWidth - categorySkip);

            else

                left -= seriesIndex * (categoryWidth - categorySkip);

            ArrayList visibleRects = new ArrayList();

            // A null point produces no rectangle, but MergeRectangleRuns is still called with an
            // empty list for it.
            if (axisValues != null)

            {

                double value = axisValues.__n8527a891e224136950ff32ca();

                double stackTop = value;

                double total = 0d;

                // The stack offset sums only the earlier series whose values share this value's
                // sign. Positives stack upward from zero and non-positives stack downward, so
                // mixed signs do not cancel.
                if (value >= 0d)

                {

                    for (int j = 0; j < seriesIndex; j++)

                    {

                        DataPoint3 below = ((DataSeries)stackedSeries[j]).mnb().ong(i);

                        if (below != null)

                        {

                            double belowValue = below.__n8527a891e224136950ff32ca();

                            if (belowValue > 0d)

                                stackTop += belowValue;

                        }

                    }

                }

                else

                {

                    for (int j = 0; j < seriesIndex; j++)

                    {

                        DataPoint3 below = ((DataSeries)stackedSeries[j]).mnb().ong(i);

                        if (below != null)

                        {

                            double belowValue = below.__n8527a891e224136950ff32ca();

                            if (belowValue <= 0d)

                                stackTop += belowValue;

                        }

                    }

                }

                // Total is the sum of absolute values across every series in the group at this
                // point. When it is zero, continue skips the rest of this iteration, including
                // MergeRectangleRuns.
                for (int j = 0; j < stackedSeries.Count; j++)

                {

                    DataPoint3 member = ((DataSeries)stackedSeries[j]).mnb().ong(i);

                    if (member != null)

                    {

                        double memberValue = member.__n8527a891e224136950ff32ca();

                        total += Math.Abs(memberValue);

                    }

                }

                if (total == 0d)

                    continue;

                float valueRange = (float)(axisCategoryEnd.__nb17ef6d19c7a5b1ee83b907c() - axisCategoryEnd.__nf5ca38f748a1d6eaf726b8a4());

                // Both height and offset are percentages of the total rescaled to pixels. For
                // example, values 30 and 10 over range 0..100 with Height 200 give
                // 30*100/40/100*200 = 150 for the first.
                float height = (float)Math.Abs(value) * 100f / (float)total / valueRange * A_2.Height;

                float top = (float)Math.Abs(stackTop) * 100f / (float)total / valueRange * A_2.Height;

                bool isEmptyBar = false;

                if (height == 0f)

                    isEmptyBar = true;

                LabelPainter labels = A_1.mmv();

                // Labels are placed only when a painter exists, its kind is not None and the point
                // flag is clear. The anchor starts at the column's horizontal centre on the
                // baseline.
                if (labels != null && labels.__n4e07408562bedb8b60ce05c1() != ValueKind4.None && !axisValues.__n5feceb66ffc86f38d952786c())

                {

                    PointF anchor = new PointF(left + categoryWidth / 2f, baseline);

                    double lowerAmount = 0d;

                    double upperAmount = 0d;

                    float lowerOffset = 0f;

                    float upperOffset = 0f;

                    switch (labels.__ne7f6c011776e8db7cd330b54())

                    {

                        // Custom mode reads per-point amounts from two lists and falls back to 0
                        // when a list is shorter than the point index.
                        case LabelPosition2.Custom:

                            lowerAmount = labels.__n4b227777d4dd1fc61c6f884f().Count > i ? labels.axbm(labels.__n4b227777d4dd1fc61c6f884f()[i]) : 0d;

                            upperAmount = labels.__nef2d127de37b942baad06145().Count > i ? labels.axbm(labels.__nef2d127de37b942baad06145()[i]) : 0d;

                            break;

                        case LabelPosition2.Fixed:

                            lowerAmount = labels.__nd4735e3a265e16eee03f5971();

                            upperAmount = lowerAmount;

                            break;

                        case LabelPosition2.Percentage:

                            lowerAmount = labels.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;

                            upperAmount = lowerAmount;

                            break;

                    }

                    // Label amounts are rescaled into the same percentage-of-total units as the
                    // column before being converted to pixels.
                    upperAmount = total != 0d ? upperAmount * 100d / total : 0d;

                    lowerAmount = total != 0d ? lowerAmount * 100d / total : 0d;

                    lowerOffset = (float)lowerAmount / valueRange * A_2.Height;

                    upperOffset = (float)upperAmount / valueRange * A_2.Height;

                    // The anchor moves by the stack offset only, not the column height, toward the
                    // side the value's sign and the vertical flag point to.
                    if (axisCategoryEnd.__n2c624232cdd221771294dfbb())

                    {

                        if (value < 0d)

                            anchor.Y -= top;

                        else

                            anchor.Y += top;

                    }

                    else

                    {

                        if (value < 0d)

                            anchor.Y += top;

                        else

                            anchor.Y -= top;

                    }

                    labels.axbm(anchor, lowerOffset, upperOffset);

                }

                // Top is converted from an offset relative to the baseline into an absolute Y
                // coordinate; the height is subtracted when the column grows upward, so top is its
                // upper edge.
                if (axisCategoryEnd.__n2c624232cdd221771294dfbb())

                {

                    if (value < 0d)

                        top = baseline - top;

                    else

                        top = baseline + top - height;

                }

                else

                {

                    if (value < 0d)

                        top = baseline + top - height;

                    else

                        top = baseline - top;

                }

                if (axisValues.xid().axbb())

                    height--;

                // One pixel is added to the height here, after the optional one-pixel reduction
                // above.
                RectangleF area = new RectangleF(left, top, categoryWidth, height + 1f);

                // Vertical clipping trims the part above A_2; the bottom is trimmed only when it
                // overshoots by more than one pixel.
                if (area.Y < A_2.Y)

                {

                    area.Height -= A_2.Y - area.Y;

                    area.Y = A_2.Y;

                }

                if (area.Bottom > A_2.Bottom + 1)

                    area.Height -= area.Bottom - A_2.Bottom;

                // Columns wholly outside A_2 horizontally are dropped; otherwise only the
                // overhanging side is trimmed.
                if (area.Right >= A_2.X && area.Left <= A_2.Right)

                {

                    if (area.X < A_2.X)

                    {

                        area.Width -= A_2.X - area.X;

                        area.X = A_2.X;

                    }

                    else if (area.Right > A_2.Right)

                    {

                        area.Width -= area.Right - A_2.Right;

                    }

                    // Slivers are skipped. With categoryWidth 28.57 the threshold is about 9.19,
                    // so the clipped width must be at least about 8.19.
                    if (area.Width + 1f >= (categoryWidth - 1f) / 3f)

                    {

                        // Zero-height columns and flagged points are not drawn, but they still
                        // produce a record unless the flag excludes them below.
                        if (!isEmptyBar && !axisValues.__n5feceb66ffc86f38d952786c())

                            DrawCellBox(A_0, axisValues, area, worksheetImpl.__ne7f6c011776e8db7cd330b54(A_1.__n0b918943df0962bc7a1824c0()).ucv(globalIndex), baseline, axisCategoryEnd);

                        object[] data = new object[5];

                        bool isAbove;

                        // Above is decided by the rectangle's centre relative to the baseline. A
                        // zero value instead takes the opposite of the value axis flag, since its
                        // rectangle has no real extent.
                        if (area.Y + area.Height / 2f < baseline)

                            isAbove = true;

                        else if (value == 0d)

                            isAbove = !axisCategoryEnd.__n2c624232cdd221771294dfbb();

                        else

                            isAbove = false;

                        data[0] = globalIndex;

                        data[1] = i;

                        data[2] = area;

                        data[3] = axisCategoryStart;

                        data[4] = isAbove;

                        if (!axisValues.__n5feceb66ffc86f38d952786c())

                            renderedCategories.Add(data);

                        // visibleRects holds pairs of rectangle and bool in that order, and that
                        // is the layout MergeRectangleRuns receives.
                        if (A_1.__nc6f3ac57944a531490cd3990())

                        {

                            visibleRects.Add(area);

                            visibleRects.Add(isAbove);

                        }

                    }

                }

            }

            MergeRectangleRuns(A_0, A_1, ref mergedRects, visibleRects);
        }
        return renderedCategories;
    }
}
