/*
 * Positions pie-chart data labels and builds their two-segment leader lines. ComputeAnchorPoint
 * moves a label along its slice's arc in half-degree steps. ComputeNodeBounds builds each
 * candidate rectangle, and IntersectsOthers tests it for overlap; the search settles next to a run
 * of colliding positions. The Arrange methods work on each point's ChartElement label: they set
 * Bounds where needed and derive LeaderStart from the label's inner edge, with LeaderElbow a
 * horizontal distance (length times MinStep) toward the pie. ArrangeAllLevels runs ArrangeItems
 * once per level, then restores the labels listed for reset.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Starts at the slice's mid-angle and searches toward each edge of the slice in turn. It
    /// returns the location of the first usable candidate rectangle, or PointF.Empty when neither
    /// direction meets any collision.
    /// </summary>
    private static PointF ComputeAnchorPoint(RenderContext2 context, float spacing, float startAngle, float sweepAngle, float radius, float explosion, SizeF labelSize, ChartElement element)
    {
        // Mid-angle of the slice: startAngle -30 with sweepAngle 60 gives -60.
        float angle = startAngle - (sweepAngle / 2F);
        float gapSum = 0F;
        float width = 0F;
        // Each step moves half a degree. gapSum totals the shift so far, width totals the shift
        // spent on colliding candidates, and v2axe records that a colliding run has begun.
        float heightGap = -0.5F;
        RectangleF labelRectangle;
        bool v2axe = false;
        float current;
        // For mid-angles in (-90,0) or [-270,-180), the search goes first toward startAngle -
        // sweepAngle and then back toward startAngle. Every other angle searches in the reverse
        // order.
        if ((angle > -90F && angle < 0F) || (angle >= -270F && angle < -180F))
        {
            current = angle;
            while (current > startAngle - sweepAngle)
            {
                current += heightGap;
                labelRectangle = ComputeNodeBounds(radius, current, labelSize, startAngle, sweepAngle, explosion);
                gapSum += heightGap;
                // Free candidates met before any collision are passed over; only a free candidate
                // that follows a collision ends the search.
                if (IntersectsOthers(context, spacing, startAngle, sweepAngle, radius, explosion, labelRectangle, element))
                {
                    width += heightGap;
                    v2axe = true;
                }
                else if (v2axe)
                {
                    // Three colliding steps followed by a free fourth give gapSum -2 and width
                    // -1.5, so the label goes at angle - 2 + 0.75 = angle - 1.25.
                    return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
                }
            }
            // The edge was reached while still colliding, so the totals at the edge are used.
            if (v2axe)
            {
                return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
            }
            // Counters are reset for the opposite direction, where steps are +0.5, so gapSum and
            // width grow positive.
            v2axe = false;
            current = angle;
            gapSum = 0F;
            width = 0F;
            while (current < startAngle)
            {
                current -= heightGap;
                labelRectangle = ComputeNodeBounds(radius, current, labelSize, startAngle, sweepAngle, explosion);
                gapSum -= heightGap;
                if (IntersectsOthers(context, spacing, startAngle, sweepAngle, radius, explosion, labelRectangle, element))
                {
                    width -= heightGap;
                    v2axe = true;
                }
                else if (v2axe)
                {
                    return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
                }
            }
            if (v2axe)
            {
                return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
            }
            // No candidate in either direction collided.
            return PointF.Empty;
        }

        // Same two-pass search with the directions swapped.
        current = angle;
        while (current < startAngle)
        {
            current -= heightGap;
            labelRectangle = ComputeNodeBounds(radius, current, labelSize, startAngle, sweepAngle, explosion);
            gapSum -= heightGap;
            if (IntersectsOthers(context, spacing, startAngle, sweepAngle, radius, explosion, labelRectangle, element))
            {
                width -= heightGap;
                v2axe = true;
            }
            else if (v2axe)
            {
                return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
            }
        }
        if (v2axe)
        {
            return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
        }
        v2axe = false;
        current = angle;
        gapSum = 0F;
        width = 0F;
        while (current > startAngle - sweepAngle)
        {
            current += heightGap;
            labelRectangle = ComputeNodeBounds(radius, current, labelSize, startAngle, sweepAngle, explosion);
            gapSum += heightGap;
            if (IntersectsOthers(context, spacing, startAngle, sweepAngle, radius, explosion, labelRectangle, element))
            {
                width += heightGap;
                v2axe = true;
            }
            else if (v2axe)
            {
                return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
            }
        }
        if (v2axe)
        {
            return ComputeNodeBounds(radius, angle + gapSum - width / 2F, labelSize, startAngle, sweepAngle, explosion).Location;
        }
        // Neither direction ever produced a collision.
        return PointF.Empty;
    }

    private static RectangleF ComputeNodeBounds(double radius, double angle, SizeF size, float startAngle, float sweepAngle, float explosion)
    {
        // C# % keeps the sign, so -400 becomes -40 and angles stay within (-360,360).
        angle %= 360d;
        double radians = angle * Math.PI / 180d;
        // Pulls the label point 3% inside the radius: 100 becomes 97.
        radius -= radius * 0.03;
        double x = radius * Math.Cos(radians);
        double y = radius * Math.Sin(radians);
        // On the right half the rectangle is shifted left so it ends at the arc point. At -45
        // degrees with radius 97, x = 68.6 - width.
        if ((angle < 90d && angle > -90d) || angle < -270d)
        {
            x -= size.Width;
        }
        // Angles in (-180,0) push the rectangle down by its own height.
        if (angle > -180d && angle < 0d)
        {
            y += size.Height;
        }
        // The explosion offset uses the slice's mid-angle, not the candidate angle, so every
        // candidate of one slice moves by the same vector.
        radians = (startAngle - sweepAngle / 2f) * Math.PI / 180d % (2d * Math.PI);
        double offsetX = explosion * Math.Cos(radians);
        double offsetY = explosion * Math.Sin(radians);
        x += offsetX;
        y += offsetY;
        // No centre is added, so the rectangle is in coordinates whose origin is the pie's centre.
        return new RectangleF((float)x, (float)y, size.Width, size.Height);
    }

    private static void ArrangeChildren(ChartSeries3 series, double length)
    {
        PointCollection points = series.GetPoints();
        // Horizontal length of the leader's elbow segment.
        double distance = length * MinStep;
        // Leaves every label untouched when the series has no data labels.
        if (!series.HasDataLabels())
        {
            return;
        }
        for (int index = 0; index < points.Count; index++)
        {
            NodeCursor cursor = points.GetEntry(index).GetDataLabel().GetCursor();
            // Labels whose cursor is set and marked deleted are skipped and keep their IsArranged
            // value.
            if (cursor.IsSet() && cursor.IsDeleted())
            {
                continue;
            }
            DataPoint3 point = points.GetPoint(index);
            ChartElement label = point.GetLabel();
            // Marked arranged even when the next check skips it.
            label.IsArranged = true;
            // An existing elbow means the leader was already routed and is kept.
            if (!label.LeaderElbow.IsEmpty)
            {
                continue;
            }
            // A left-side label's leader starts at the middle of its right edge, and the elbow
            // lies distance further right. With bounds (10,20,40,10) and distance 5, start is
            // (50,25) and elbow (55,25). Right-side labels mirror this.
            if (label.IsOnLeftSide())
            {
                label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                label.LeaderElbow = new PointF(label.Bounds.Right + (float)distance, label.LeaderStart.Y);
            }
            else
            {
                label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                label.LeaderElbow = new PointF(label.Bounds.X - (float)distance, label.LeaderStart.Y);
            }
        }
    }

    private static void ArrangeSiblings(ChartSeries3 series, double length, ArrayList groups)
    {
        double distance = length * MinStep;
        // offset equals distance and never changes, so every label is pushed by the same amount,
        // scaled by |cos| and |sin| of its Angle.
        double offset = distance;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ArrayList group = (ArrayList)groups[groupIndex];
            for (int index = 0; index < group.Count; index++)
            {
                DataPoint3 point = series.GetPoints().GetPoint((int)group[index]);
                ChartElement label = point.GetLabel();
                label.IsArranged = true;
                if (!label.LeaderElbow.IsEmpty)
                {
                    continue;
                }
                if (label.IsOnLeftSide())
                {
                    // With Anchor.X 50, width 40, distance 10, offset 10 and |cos| 0.6, X = 50 -
                    // 40 - 10 - 6 = -6.
                    label.Bounds.X = (float)(label.Anchor.X - label.Bounds.Width - distance - offset * Math.Abs(Math.Cos(label.Angle)));
                }
                else
                {
                    label.Bounds.X = (float)(label.Anchor.X + distance + offset * Math.Abs(Math.Cos(label.Angle)));
                }
                // The label is centred vertically on the anchor shifted up or down by offset times
                // |sin|.
                if (!label.IsInLowerHalf())
                {
                    label.Bounds.Y = (float)(label.Anchor.Y - offset * Math.Abs(Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
                }
                else
                {
                    label.Bounds.Y = (float)(label.Anchor.Y + offset * Math.Abs(Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
                }
                // The leader is rebuilt from the bounds just moved.
                if (label.IsOnLeftSide())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.Right + (float)distance, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.X - (float)distance, label.LeaderStart.Y);
                }
            }
        }
    }

    private static void ArrangeCommonNodes(ChartSeries3 series, double length, ArrayList groups, ArrayList excluded)
    {
        double distance = length * MinStep;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ArrayList group = (ArrayList)groups[groupIndex];
            for (int index = 0; index < group.Count; index++)
            {
                int match = 0;
                // Linear search; match equal to excluded.Count means the index was not found.
                while (match < excluded.Count)
                {
                    if ((int)group[index] == (int)excluded[match])
                    {
                        break;
                    }
                    match++;
                }
                if (match != excluded.Count)
                {
                    continue;
                }
                DataPoint3 point = series.GetPoints().GetPoint((int)group[index]);
                ChartElement label = point.GetLabel();
                // Unlike the other methods, this one overwrites existing leader points and changes
                // neither IsArranged nor Bounds.
                if (label.IsOnLeftSide())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.Right + (float)distance, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.X - (float)distance, label.LeaderStart.Y);
                }
            }
        }
    }

    private static void ArrangeAllLevels(ChartSeries3 series, ArrayList levels, Rectangle plotArea, Rectangle chartArea, ArrayList resetItems)
    {
        for (int levelIndex = 0; levelIndex < levels.Count; levelIndex++)
        {
            ArrayList level = (ArrayList)levels[levelIndex];
            ArrangeItems(series, level, plotArea, chartArea, resetItems);
        }
        // Runs after every level, so these labels end with OriginalBounds and empty leaders
        // whatever the level passes gave them.
        for (int index = 0; index < resetItems.Count; index++)
        {
            ChartElement label = series.GetPoints().GetPoint((int)resetItems[index]).GetLabel();
            label.Bounds = label.OriginalBounds;
            label.LeaderStart = PointF.Empty;
            label.LeaderElbow = PointF.Empty;
        }
    }
}
