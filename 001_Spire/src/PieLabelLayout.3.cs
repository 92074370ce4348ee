/*
 * Places pie data labels and sets two points, amgp and amgo, beside each label. FindLabelPosition
 * walks candidate angles out from a slice's middle toward its edges. It builds each candidate
 * rectangle with ComputeLabelRect and keeps the run of candidates that aemu accepts. The other
 * methods share state on each DataLabel: amgk holds the label rectangle, amgp and amgo the two
 * points, and a non-empty amgo makes InitLeaderLines and OffsetGroupLabels skip the label.
 * ArrangeSegments restores amgk from amgl and clears both points for every label listed in its
 * indices argument.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
    #region Methods
    /// <summary>
    /// Returns PointF.Empty when neither side yields an accepted candidate. Each scan moves in
    /// half-degree steps, either decreasing toward startAngle - sweepAngle or increasing toward
    /// startAngle. stepTotal sums every step walked and freeTotal only the steps whose rect aemu
    /// accepts, and a scan stops at the first rejection after an accepted run. Example: accepts at
    /// mid−1.5 through mid−3 and a rejection at mid−3.5 give stepTotal −3.5 and freeTotal −2, so
    /// the label goes at mid−2.5.
    /// </summary>
    private static PointF FindLabelPosition(RenderContext3 context, float gap, float startAngle, float sweepAngle, float radius, float offset, SizeF labelSize, DataLabel label)
    {
        // The slice's middle angle is its start minus half its sweep, and both scans begin here.
        float midAngle = startAngle - sweepAngle / 2;
        float stepTotal = 0;
        float freeTotal = 0;
        float step = -.5f;
        bool found = false;
        // A midAngle in (-90, 0) or [-270, -180) tries the decreasing side first; any other
        // midAngle tries the increasing side first.
        if ((midAngle > -90 && midAngle < 0) || (midAngle >= -270 && midAngle < -180))
        {
            for (float angle = midAngle; angle > startAngle - sweepAngle; )
            {
                angle += step;
                RectangleF rect = ComputeLabelRect(radius, angle, labelSize, startAngle, sweepAngle, offset);
                stepTotal += step;
                if (aemu(context, gap, startAngle, sweepAngle, radius, offset, rect, label))
                {
                    freeTotal += step;
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }
            // A hit on the first side returns at once, so the second scan runs only while found is
            // still false.
            if (found)
            {
                return ComputeLabelRect(radius, midAngle + stepTotal - (freeTotal / 2), labelSize, startAngle, sweepAngle, offset).Location;
            }
            // Both totals are cleared so the second scan measures its run from midAngle again.
            stepTotal = 0;
            freeTotal = 0;
            for (float angle = midAngle; angle < startAngle; )
            {
                angle -= step;
                RectangleF rect = ComputeLabelRect(radius, angle, labelSize, startAngle, sweepAngle, offset);
                stepTotal -= step;
                if (aemu(context, gap, startAngle, sweepAngle, radius, offset, rect, label))
                {
                    freeTotal -= step;
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }
        }
        else
        {
            for (float angle = midAngle; angle < startAngle; )
            {
                angle -= step;
                RectangleF rect = ComputeLabelRect(radius, angle, labelSize, startAngle, sweepAngle, offset);
                stepTotal -= step;
                if (aemu(context, gap, startAngle, sweepAngle, radius, offset, rect, label))
                {
                    freeTotal -= step;
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }
            if (found)
            {
                return ComputeLabelRect(radius, midAngle + stepTotal - (freeTotal / 2), labelSize, startAngle, sweepAngle, offset).Location;
            }
            stepTotal = 0;
            freeTotal = 0;
            for (float angle = midAngle; angle > startAngle - sweepAngle; )
            {
                angle += step;
                RectangleF rect = ComputeLabelRect(radius, angle, labelSize, startAngle, sweepAngle, offset);
                stepTotal += step;
                if (aemu(context, gap, startAngle, sweepAngle, radius, offset, rect, label))
                {
                    freeTotal += step;
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }
        }
        // found can only be true here if the second scan accepted a rect.
        if (found)
        {
            return ComputeLabelRect(radius, midAngle + stepTotal - (freeTotal / 2), labelSize, startAngle, sweepAngle, offset).Location;
        }
        return PointF.Empty;
    }
    private static RectangleF ComputeLabelRect(double radius, double angle, SizeF size, float startAngle, float sweepAngle, float offset)
    {
        // C# % keeps the sign, so negative angles stay negative, and the range tests below rely on
        // that.
        angle = angle % (360);
        double radians = angle * System.Math.PI / 180;
        // Shrinking the radius by 3% puts the candidate point just inside the rim.
        radius = radius - radius * 0.03;
        double x = radius * System.Math.Cos(radians);
        double y = radius * System.Math.Sin(radians);
        // Angles on the right half move the rect left by its width, so its right edge meets the
        // point. Example: −45° at radius 100 gives (68.6, −68.6) after shrinking; x becomes 68.6
        // minus the width, and the next test adds the height to y.
        if ((angle < 90 && angle > -90) || angle < -270)
        {
            x = x - size.Width;
        }
        // Angles in (-180, 0) move the rect down by its height.
        if (angle > -180 && angle < 0)
        {
            y = y + size.Height;
        }
        // The offset uses the slice's middle angle rather than the candidate angle, so every
        // candidate for one slice shifts by the same vector.
        radians = (startAngle - (sweepAngle / 2)) * System.Math.PI / 180 % (2 * System.Math.PI);
        double dx = offset * System.Math.Cos(radians);
        double dy = offset * System.Math.Sin(radians);
        x = x + dx;
        y = y + dy;
        return new RectangleF((float)x, (float)y, size.Width, size.Height);
    }
    private static void InitLeaderLines(ChartSeries2 series, double scale)
    {
        DataPointCollection2 points = series.avkj();
        // The scaled aems value is the horizontal gap between amgp and amgo.
        double offset = scale * aems;
        // Nothing is changed when this series call returns false.
        if (!series.__nc2356069e9d1e79ca9243781()) { return; }
        for (int index = 0; index < points.Count; index++)
        {
            IColorBox box = points.__n5feceb66ffc86f38d952786c(index).__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c();
            // Points whose colour box is both filled and opaque are skipped and keep their label
            // state unchanged.
            if (box.IsFilled() && box.IsOpaque()) { continue; }
            DataPoint point = points.aeoa(index);
            DataLabel label = point.amia();
            label.amgr = true;
            // amgr is set before this check, so labels that already have an amgo are still flagged
            // but keep their points.
            if (!label.amgo.IsEmpty) { continue; }
            // When amgu is true, amgp sits at the middle of the rect's right edge and amgo lies
            // offset further right. Otherwise amgp uses the left edge and amgo moves left.
            if (label.amgu())
            {
                label.amgp = new PointF(label.amgk.Right, label.amgk.Top + label.amgk.Height / 2);
                label.amgo = new PointF(label.amgk.Right + (float)offset, label.amgp.Y);
            }
            else
            {
                label.amgp = new PointF(label.amgk.X, label.amgk.Y + label.amgk.Height / 2);
                label.amgo = new PointF(label.amgk.X - (float)offset, label.amgp.Y);
            }
        }
    }
    private static void OffsetGroupLabels(ChartSeries2 series, double scale, System.Collections.ArrayList groups)
    {
        double offset, distance;
        // offset and distance are equal, so each label is pushed from amgn by offset plus a part
        // of distance that depends on amgq.
        offset = scale * aems;
        distance = offset;
        System.Collections.ArrayList group;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            group = (System.Collections.ArrayList)groups[groupIndex];
            for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
            {
                DataPoint point = series.avkj().aeoa((int)group[itemIndex]);
                DataLabel label = point.amia();
                label.amgr = true;
                if (!label.amgo.IsEmpty) { continue; }
                // amgq goes to Math.Cos and Math.Sin as radians, and only the absolute values are
                // used, so amgu and amgv alone pick the direction. Example: with offset = distance
                // = 10 and amgq = 0, amgu true gives X = amgn.X − width − 20, and the Y lines give
                // amgn.Y − height/2.
                if (label.amgu())
                {
                    label.amgk.X = (float)(label.amgn.X - label.amgk.Width - offset - distance * System.Math.Abs(System.Math.Cos(label.amgq)));
                }
                else
                {
                    label.amgk.X = (float)(label.amgn.X + offset + distance * System.Math.Abs(System.Math.Cos(label.amgq)));
                }
                // When amgv is true, the rect's centre goes below amgn by distance·|sin|;
                // otherwise it goes above.
                if (label.amgv())
                {
                    label.amgk.Y = (float)(label.amgn.Y + distance * System.Math.Abs(System.Math.Sin(label.amgq)) - label.amgk.Height / 2);
                }
                else
                {
                    label.amgk.Y = (float)(label.amgn.Y - distance * System.Math.Abs(System.Math.Sin(label.amgq)) - label.amgk.Height / 2);
                }
                // The points are rebuilt from the new rect by the same side rule as in
                // InitLeaderLines.
                if (label.amgu())
                {
                    label.amgp = new PointF(label.amgk.Right, label.amgk.Top + label.amgk.Height / 2);
                    label.amgo = new PointF(label.amgk.Right + (float)offset, label.amgp.Y);
                }
                else
                {
                    label.amgp = new PointF(label.amgk.X, label.amgk.Y + label.amgk.Height / 2);
                    label.amgo = new PointF(label.amgk.X - (float)offset, label.amgp.Y);
                }
            }
        }
    }
    private static void InitLeaderLinesExcept(ChartSeries2 series, double scale, System.Collections.ArrayList groups, System.Collections.ArrayList excluded)
    {
        double offset = scale * aems;
        System.Collections.ArrayList group;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            group = (System.Collections.ArrayList)groups[groupIndex];
            for (int itemIndex = 0; itemIndex < group.Count; itemIndex++)
            {
                int excludedIndex;
                // Linear search: excludedIndex reaches excluded.Count only when the index is not
                // listed, so each item costs one pass over excluded.
                for (excludedIndex = 0; excludedIndex < excluded.Count; excludedIndex++)
                {
                    if ((int)group[itemIndex] == (int)excluded[excludedIndex]) { break; }
                }
                if (excludedIndex != excluded.Count) { continue; }
                // Unlike the two methods above, this one neither sets amgr nor skips labels with a
                // non-empty amgo, so it rewrites the points of every label that is not excluded.
                DataPoint point = series.avkj().aeoa((int)group[itemIndex]);
                DataLabel label = point.amia();
                if (label.amgu())
                {
                    label.amgp = new PointF(label.amgk.Right, label.amgk.Top + label.amgk.Height / 2);
                    label.amgo = new PointF(label.amgk.Right + (float)offset, label.amgp.Y);
                }
                else
                {
                    label.amgp = new PointF(label.amgk.X, label.amgk.Y + label.amgk.Height / 2);
                    label.amgo = new PointF(label.amgk.X - (float)offset, label.amgp.Y);
                }
            }
        }
    }
    private static void ArrangeSegments(ChartSeries2 series, System.Collections.ArrayList segments, Rectangle area, Rectangle bounds, System.Collections.ArrayList indices)
    {
        // The same indices list is passed to every ArrangeSegment call.
        for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
        {
            ArrangeSegment(series, (System.Collections.ArrayList)segments[segmentIndex], area, bounds, indices);
        }
        // This loop runs after all segments are handled. Each listed label gets amgk back from
        // amgl and both points emptied, and the empty amgo lets InitLeaderLines and
        // OffsetGroupLabels process that label again.
        for (int index = 0; index < indices.Count; index++)
        {
            DataLabel label = series.avkj().aeoa((int)indices[index]).amia();
            label.amgk = label.amgl;
            label.amgp = PointF.Empty;
            label.amgo = PointF.Empty;
        }
    }
    #endregion
}
