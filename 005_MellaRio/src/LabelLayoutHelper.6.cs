/*
 * Lays out the bars of one series along a vertical category axis and returns a five-element entry
 * per bar. Each bar's rectangle comes from the value range, slot width, overlap and gap fractions,
 * and the same-sign values of earlier series at the same index. Bars that pass the clip and width
 * checks are drawn with DrawCellBox and may get an error-bar anchor. When the series flag
 * __nc6f3ac57944a531490cd3990 is set, each bar is joined to the previous one by
 * MergeRectangleRuns, which carries the last run across loop passes by ref. Horizontal category
 * axes go to BuildRows instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    //将点按X增序插入ArrayList
    private static void InsertSortedPoint(PointF point, ArrayList points, bool fromStart)
    {
        // Ties: the forward scan places the point before the first element with equal X. The
        // backward scan places it after the last element with equal or smaller X. For [1,3,5] and
        // X=3, forward gives index 1 and backward gives index 2.
        bool inserted = false;
        if (fromStart)
        {
            for (int index = 0; index <= points.Count - 1; index++)
            {
                // A null entry is skipped here, but in the backward scan a null stops the search
                // and the point goes right after it.
                if (points[index] == null)
                {
                    continue;
                }
                PointF current = (PointF) points[index];
                if (point.X <= current.X)
                {
                    points.Insert(index, point);
                    inserted = true;
                    break;
                }
            }
            // No element had X greater or equal, or the list was empty, so the point belongs at
            // the end.
            if (!inserted)
            {
                points.Add(point);
            }
            return;
        }
        for (int index = points.Count - 1; index >= 0; index--)
        {
            if ((points[index] == null) || (point.X >= ((PointF) points[index]).X))
            {
                if (index != (points.Count - 1))
                {
                    points.Insert(index + 1, point);
                }
                else
                {
                    points.Add(point);
                }
                inserted = true;
                break;
            }
        }
        // Every non-null element had a larger X, or the list was empty, so the point goes first.
        if (!inserted)
        {
            points.Insert(0, point);
        }
    }

    internal static ArrayList LayoutChartBars(RenderContext context, DataSeries messuresAxis, Rectangle clipRect, int categoryCount)
    {
        ChartModel chartGroup = messuresAxis.mmt();
        ElementKind2 kind = ElementKind2.Waterfall;
        SeriesCollection seriesCollection = chartGroup.agbb();
        AxisKind axisKind = messuresAxis.mnm();
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int seriesCount;
        // Any kind other than Primary uses the second pair of axes and counts Secondary series;
        // seriesCount sizes the bars in each slot.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chartGroup.agax();
            valueAxis = chartGroup.agbe();
            seriesCount = seriesCollection.aqql(AxisKind.Secondary, kind);
        }
        else
        {
            categoryAxis = chartGroup.agaw();
            valueAxis = chartGroup.agbd();
            seriesCount = seriesCollection.aqql(AxisKind.Primary, kind);
        }
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Horizontal)
        {
            return BuildRows(context, messuresAxis, clipRect);
        }

        double maxValue;
        // The same flag decides whether both range bounds pass through MathUtil.awzv before any
        // pixel math.
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            maxValue = MathUtil.awzv(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        double minValue;
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            minValue = MathUtil.awzv(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        }
        float baseline;
        // The baseline is the pixel row of value zero. Example: max 100, min -50, height 300,
        // bottom 400 gives 400 - (100/150)*300 = 200 when the flag is set, or Y + 200 otherwise.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            baseline = clipRect.Bottom - (((float) maxValue) / ((float) (maxValue - minValue))) * clipRect.Height;
        }
        else
        {
            baseline = clipRect.Y + (((float) maxValue) / ((float) (maxValue - minValue))) * clipRect.Height;
        }

        // Overlap and gap are stored as percentages, so 50 becomes 0.5.
        float overlap = messuresAxis.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = messuresAxis.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int categories = categoryCount;
        // When opj is set, the category count is the axis upper bound truncated to int, and the
        // parameter is ignored.
        if (categoryAxis.opj)
        {
            categories = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        int slotCount;
        // With either flag set, each category gets its own slot. Otherwise points sit on slot
        // boundaries, so 5 categories give 4 slots, and 1 category is raised from 0 to 1 to avoid
        // dividing by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartGroup.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = categories;
        }
        else
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = ((double) clipRect.Width) / ((double) slotCount);
        float offset = 0f;
        IList stackedSeries = seriesCollection.aqqj(axisKind, new ElementKind2[] { kind });
        int seriesIndex = seriesCollection.aqqj(messuresAxis, axisKind, new ElementKind2[] { kind });
        // A result of -1 means this series is not among the matching series, so nothing is laid
        // out.
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesOrder = messuresAxis.mnp();
        NodeList points = messuresAxis.mnb();
        // Holds the rectangle and side flag of the last bar that produced a run, so a connector
        // can bridge points that were skipped.
        ArrayList previousRun = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint3 point = points.ong(pointIndex);
            // The slot holds seriesCount bars overlapping by the overlap fraction, plus one gap.
            // Example: slot 100, 3 series, overlap 0, gap 1.5 gives 100/4.5 = 22.22, a gap of
            // 33.33, and half of the gap on each side.
            float barWidth = ((float) slotWidth) / ((seriesCount - (overlap * (seriesCount - 1))) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            // offset is set afresh on every point, so its value depends only on this series'
            // position within the slot.
            offset = seriesIndex * (barWidth - overlapWidth);
            float left = (((float) slotWidth) * pointIndex) + (gapSpace / 2f) + offset;
            // Without either flag, the bar is shifted back half a slot so the group centres on the
            // category boundary.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chartGroup.__ne29c9c180c6279b0b02abd6a())
            {
                left -= (float) (slotWidth / 2d);
            }
            // When the flag is set, the position is mirrored from the right edge, and barWidth is
            // subtracted so the bar covers the mirrored span.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                left = clipRect.X + left;
            }
            else
            {
                left = ((clipRect.X + clipRect.Width) - left) - barWidth;
            }

            ArrayList currentRun = new ArrayList();
            double value = point.__n8527a891e224136950ff32ca();
            // A non-negative value adds only strictly positive earlier values, and a negative
            // value adds only non-positive ones. Earlier values 10, -5 and 20 with this value 15
            // give a total of 45, the distance to the bar's far end.
            double total = value;
            if (value >= 0d)
            {
                for (int index = 0; index < seriesIndex; index++)
                {
                    // Assumes stackedSeries lists series in the same order that seriesIndex
                    // counts; a missing point at this index contributes nothing.
                    DataPoint3 other = ((DataSeries) stackedSeries[index]).mnb().ong(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.__n8527a891e224136950ff32ca();
                        if (otherValue > 0d)
                        {
                            total += otherValue;
                        }
                    }
                }
            }
            else
            {
                for (int index = 0; index < seriesIndex; index++)
                {
                    DataPoint3 other = ((DataSeries) stackedSeries[index]).mnb().ong(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.__n8527a891e224136950ff32ca();
                        if (otherValue <= 0d)
                        {
                            total += otherValue;
                        }
                    }
                }
            }

            // Pixels are the fraction of the range times the clip height. With range 150, height
            // 300, value 15 and total 45, barHeight is 30 and top is 90 before it becomes a
            // coordinate.
            float barHeight = (((float) Math.Abs(value)) / ((float) (maxValue - minValue))) * clipRect.Height;
            float top = (((float) Math.Abs(total)) / ((float) (maxValue - minValue))) * clipRect.Height;
            // A zero-height bar is not drawn but can still yield an entry and a run.
            bool isEmpty = barHeight == 0f;

            LabelPainter errorBars = messuresAxis.mmv();
            // The anchor starts at the bar's horizontal centre on the baseline and is moved by the
            // stacked distance toward the bar's far end.
            if ((errorBars != null) && (errorBars.__n4e07408562bedb8b60ce05c1() != ValueKind4.None))
            {
                PointF anchor = new PointF(left + (barWidth / 2f), baseline);
                double plusValue = 0d;
                double minusValue = 0d;
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    // Custom takes per-point amounts from two lists and uses 0 when a list is
                    // shorter than the point index.
                    case LabelPosition2.Custom:
                        if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
                        {
                            plusValue = errorBars.axbm(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
                        }
                        else
                        {
                            plusValue = 0d;
                        }
                        if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
                        {
                            minusValue = errorBars.axbm(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                        }
                        else
                        {
                            minusValue = 0d;
                        }
                        break;

                    case LabelPosition2.Fixed:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971();
                        minusValue = plusValue;
                        break;

                    // The amount is a percentage of the absolute value, so 5 with a value of 40
                    // gives 2 on each side.
                    case LabelPosition2.Percentage:
                        plusValue = (errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value)) / 100d;
                        minusValue = plusValue;
                        break;
                }
                float plusLength = (((float) plusValue) / ((float) (maxValue - minValue))) * clipRect.Height;
                float minusLength = (((float) minusValue) / ((float) (maxValue - minValue))) * clipRect.Height;
                // When this flag is set, positive values extend downward from the baseline, which
                // matches the baseline being measured up from the bottom.
                if (valueAxis.__n2c624232cdd221771294dfbb())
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
                else if (value > 0d)
                {
                    anchor.Y -= top;
                }
                else
                {
                    anchor.Y += top;
                }
                errorBars.axbm(anchor, plusLength, minusLength);
            }

            // Turns the far-end distance into the rectangle's Y. Example: baseline 200, distance
            // 90, height 30, upward positive gives Y=110, spanning 110 to 140 above the earlier
            // stack.
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                if (value >= 0d)
                {
                    top = (baseline + top) - barHeight;
                }
                else
                {
                    top = baseline - top;
                }
            }
            else if (value >= 0d)
            {
                top = baseline - top;
            }
            else
            {
                top = (baseline + top) - barHeight;
            }

            // When this is true, the one-pixel extra height added below is cancelled.
            if (point.xid().axbb())
            {
                barHeight--;
            }
            RectangleF bar = new RectangleF(left, top, barWidth, barHeight + 1f);
            // The part above the clip is cut, and the bottom may overhang by one pixel before it
            // is trimmed.
            if (bar.Y < clipRect.Y)
            {
                bar.Height -= clipRect.Y - bar.Y;
                bar.Y = clipRect.Y;
            }
            if (bar.Bottom > (clipRect.Bottom + 1))
            {
                bar.Height -= bar.Bottom - clipRect.Bottom;
            }
            // A bar entirely outside horizontally gets no drawing, no entry and no run.
            if ((bar.Right >= clipRect.X) && (bar.Left <= clipRect.Right))
            {
                if (bar.X < clipRect.X)
                {
                    bar.Width -= clipRect.X - bar.X;
                    bar.X = clipRect.X;
                }
                else if (bar.Right > clipRect.Right)
                {
                    bar.Width -= bar.Right - clipRect.Right;
                }
                // Bars clipped to less than about a third of their width are dropped; with
                // barWidth 22.22 the width plus one must be at least 7.07.
                if ((bar.Width + 1f) >= ((barWidth - 1f) / 3f))
                {
                    if (!isEmpty)
                    {
                        DrawCellBox(context, point, bar, chartGroup.__ne7f6c011776e8db7cd330b54(messuresAxis.__n0b918943df0962bc7a1824c0()).ucv(seriesOrder), baseline, valueAxis);
                    }
                    object[] entry = new object[5];
                    bool isAboveBaseline;
                    // The side is decided by the bar centre against the baseline. A zero value
                    // whose centre is not above counts as above unless the value-axis flag is set.
                    if ((bar.Y + (bar.Height / 2f)) < baseline)
                    {
                        isAboveBaseline = true;
                    }
                    else if (value != 0d)
                    {
                        isAboveBaseline = false;
                    }
                    else
                    {
                        isAboveBaseline = !valueAxis.__n2c624232cdd221771294dfbb();
                    }
                    // Consumers read the entries by position: series order, point index,
                    // RectangleF, category axis, and side flag.
                    entry[0] = seriesOrder;
                    entry[1] = pointIndex;
                    entry[2] = bar;
                    entry[3] = categoryAxis;
                    entry[4] = isAboveBaseline;
                    // Points for which this returns true are drawn but left out of the result.
                    if (!point.__n5feceb66ffc86f38d952786c())
                    {
                        result.Add(entry);
                    }
                    if (messuresAxis.__nc6f3ac57944a531490cd3990())
                    {
                        currentRun.Add(bar);
                        currentRun.Add(isAboveBaseline);
                    }
                }
            }
            // This is called for every point; an empty run leaves previousRun unchanged.
            MergeRectangleRuns(context, messuresAxis, ref previousRun, currentRun);
        }
        return result;
    }

    private static void MergeRectangleRuns(RenderContext context, DataSeries series, ref ArrayList previousRun, ArrayList currentRun)
    {
        // A connector needs a bar on both sides and the series flag, which is checked again here.
        if ((previousRun.Count > 0) && (currentRun.Count > 0) && series.__nc6f3ac57944a531490cd3990())
        {
            RectangleF previous = (RectangleF) previousRun[0];
            bool previousAbove = (bool) previousRun[1];
            RectangleF current = (RectangleF) currentRun[0];
            bool currentAbove = (bool) currentRun[1];
            PointF start;
            PointF end;
            // Joins facing edges: the right of the earlier bar to the left of the current one, or
            // the reverse when the axis runs right to left. It uses the top for bars above the
            // baseline and the bottom otherwise, which is the end away from the baseline.
            if (previous.X < current.X)
            {
                if (!previousAbove)
                {
                    start = new PointF(previous.Right, previous.Bottom);
                }
                else
                {
                    start = new PointF(previous.Right, previous.Top);
                }
                if (!currentAbove)
                {
                    end = new PointF(current.Left, current.Bottom);
                }
                else
                {
                    end = new PointF(current.Left, current.Top);
                }
            }
            else
            {
                if (!previousAbove)
                {
                    start = new PointF(previous.Left, previous.Bottom);
                }
                else
                {
                    start = new PointF(previous.Left, previous.Top);
                }
                if (!currentAbove)
                {
                    end = new PointF(current.Right, current.Bottom);
                }
                else
                {
                    end = new PointF(current.Right, current.Top);
                }
            }
            // The line is stroked with the style returned by series.mnj().
            StrokeDrawer.DrawLine(context, start, end, series.mnj());
        }
        // Only a non-empty run replaces the previous one, so the next connector starts from the
        // last bar that was kept.
        if (currentRun.Count > 0)
        {
            previousRun = currentRun;
        }
    }
}
