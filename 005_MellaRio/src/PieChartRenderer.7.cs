/*
 * Lays out the data labels of a pie-style chart. Each label is placed around its slice's
 * mid-angle, the plot rectangle is shrunk so outside labels fit, and overlapping labels are then
 * rearranged in repeated passes. The ref Layout overload drives this: it calls the RectangleF
 * Layout to place every label, measures label overflow through ComputeRingWidth and
 * UpdateOverflow, and then runs PlaceRootNodes, PositionChildren, LayoutGroups and ResolveOverlaps
 * in a loop on the groups reported by GetOverlapGroups. State is shared only through each point's
 * LabelInfo, which every Layout call overwrites, so each later step reads whatever the most recent
 * Layout left there.
 */
using System;

using System.Drawing;
using System.Collections;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// When the plot area is automatic, this shrinks bounds, then tries to untangle overlapping
    /// labels. Because bounds is ref, the caller gets the reduced plot rectangle back.
    /// </summary>
    internal static void Layout(RenderContext2 context, ChartModel4 chart, ref Rectangle bounds, ChartModel3 series)
    {
        ArrayList groups;

        // This first placement uses the full rectangle, so ComputeRingWidth measures the labels at
        // their unshrunk positions.
        Layout(context, chart, bounds, series);

        if (series.GetChartFormat().GetPlotArea().IsAuto())
        {
            // The ring width is capped at 30% of the width, so a 400-pixel-wide plot never gives
            // up more than 120 pixels per side.
            float ringWidth = ComputeRingWidth(bounds, series);
            if (ringWidth > bounds.Width * 0.3f)
            {
                ringWidth = bounds.Width * 0.3f;
            }

            RectangleF inner = new RectangleF();
            inner.X = bounds.X + ringWidth;
            inner.Width = bounds.Width - 2f * ringWidth;
            inner.Y = bounds.Y + ringWidth;
            inner.Height = bounds.Height - 2f * ringWidth;
            // Labels are laid out in the inset rectangle only to find which ones overlap there.
            // The groups are taken against bounds, and the labels are then placed back in the full
            // rectangle before overflow is measured.
            Layout(context, chart, inner, series);
            groups = GetOverlapGroups(series, bounds);
            Layout(context, chart, bounds, series);

            float overflow = 0f;
            // Labels in an overlap group are skipped because the passes below move them anyway.
            // Only free Auto, BestFit and Custom labels feed the overflow.
            for (int index = 0; index < series.GetPoints().Count; index++)
            {
                bool grouped = false;
                for (int i = 0; i < groups.Count && !grouped; i++)
                {
                    ArrayList group = (ArrayList)groups[i];
                    for (int n = 0; n < group.Count; n++)
                    {
                        if ((int)group[n] == index)
                        {
                            grouped = true;
                            break;
                        }
                    }
                }
                if (grouped)
                {
                    continue;
                }

                DataPoint3 point = series.GetPoints().GetAt(index);
                LabelInfo label = point.GetLabel();
                LabelPosition position = label.GetPosition();
                if (position == LabelPosition.Auto || position == LabelPosition.BestFit)
                {
                    UpdateOverflow(bounds, label.Bounds, ref overflow);
                }
                else if (position == LabelPosition.Custom)
                {
                    // Custom labels are measured by OutsideBounds, their outside-end rectangle
                    // before the user offset, not by Bounds.
                    UpdateOverflow(bounds, label.OutsideBounds, ref overflow);
                }
            }

            if (overflow > bounds.Width * 0.3f)
            {
                overflow = bounds.Width * 0.3f;
            }
            // The overflow is truncated to whole pixels and removed from each side. For example,
            // 12.7 trims 12 from X and Y and 25 from Width and Height.
            bounds.X += (int)overflow;
            bounds.Width -= (int)(overflow * 2f);
            bounds.Y += (int)overflow;
            bounds.Height -= (int)(overflow * 2f);
        }

        Layout(context, chart, bounds, series);
        // Width / 2 is integer division on Rectangle, so an odd width such as 301 gives a radius
        // of 150.
        PlaceRootNodes(series, (double)(bounds.Width / 2));
        groups = GetOverlapGroups(series, bounds);

        // There are at most ten rearranging passes. The loop stops early when no overlap groups
        // remain, or when every label still in a group was placed in the last pass.
        for (int attempt = 0; attempt < 10; attempt++)
        {
            if (groups.Count <= 0)
            {
                return;
            }

            PositionChildren(series, (double)(bounds.Width / 2), groups);
            // The groups are copied before LayoutGroups runs, so ResolveOverlaps receives the
            // membership as it was at the start of this pass.
            ArrayList copies = new ArrayList();
            foreach (ArrayList group in groups)
            {
                ArrayList copy = new ArrayList();
                foreach (object item in group)
                {
                    copy.Add(item);
                }
                copies.Add(copy);
            }

            ArrayList placed = new ArrayList();
            LayoutGroups(series, groups, bounds, bounds, placed);
            ResolveOverlaps(series, (double)(bounds.Width / 2), copies, placed);
            groups = GetOverlapGroups(series, bounds);

            int groupedCount = 0;
            foreach (ArrayList group in groups)
            {
                groupedCount += group.Count;
            }
            // placed holds what LayoutGroups placed; when it matches the number of members still
            // left in groups, the loop ends.
            if (placed.Count == groupedCount)
            {
                return;
            }
        }
    }

    internal static float ComputeRingWidth(Rectangle bounds, ChartModel3 series)
    {
        RectangleF rectangleF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return ComputeRingWidth(rectangleF, series);
    }

    /// <summary>
    /// Accumulates through UpdateOverflow how far the free (ungrouped) labels reach outside bounds,
    /// using the same Auto/BestFit and Custom rules as the overflow pass in Layout. Grouped points
    /// and labels in other positions add nothing, and an empty series returns 0.
    /// </summary>
    internal static float ComputeRingWidth(RectangleF bounds, ChartModel3 series)
    {
        ArrayList groups = GetOverlapGroups(series, bounds);
        float width = 0f;
        for (int index = 0; index < series.GetPoints().Count; index++)
        {
            bool grouped = false;
            for (int i = 0; i < groups.Count && !grouped; i++)
            {
                ArrayList group = (ArrayList)groups[i];
                for (int n = 0; n < group.Count; n++)
                {
                    if ((int)group[n] == index)
                    {
                        grouped = true;
                        break;
                    }
                }
            }
            if (grouped)
            {
                continue;
            }

            DataPoint3 point = series.GetPoints().GetAt(index);
            LabelInfo label = point.GetLabel();
            LabelPosition position = label.GetPosition();
            if (position == LabelPosition.Auto || position == LabelPosition.BestFit)
            {
                UpdateOverflow(bounds, label.Bounds, ref width);
            }
            else if (position == LabelPosition.Custom)
            {
                UpdateOverflow(bounds, label.OutsideBounds, ref width);
            }
        }
        return width;
    }

    internal static void Layout(RenderContext2 context, ChartModel4 chart, Rectangle bounds, ChartModel3 series)
    {
        Layout(context, chart, new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height), series);
    }

    /// <summary>
    /// Places every label from slice geometry alone, ignoring collisions. It writes MidAngle,
    /// AnchorPoint, OutsideBounds (for outside positions), Bounds and DrawBounds into each point's
    /// LabelInfo.
    /// </summary>
    internal static void Layout(RenderContext2 context, ChartModel4 chart, RectangleF bounds, ChartModel3 series)
    {
        int seriesIndex = series.GetSeriesIndex();
        // Absolute values are totalled so that negative points still get a slice share.
        double total = 0d;
        DataPointCollection2 points = series.GetPoints();
        for (int i = 0; i < points.Count; i++)
        {
            total += Math.Abs(points.GetEntry(i).GetValue());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Angles are in degrees, counterclockwise from the positive x axis. Starting at 90 minus
        // the first slice angle begins at the top, and slices advance clockwise as startAngle
        // decreases.
        double startAngle = 90f - series.GetFirstSliceAngle();

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.GetAt(index);
            LabelInfo label = point.GetLabel();

            float padding;
            if (!label.GetFormat().GetFrame().IsVisible())
            {
                padding = chart.GetFontSize() * 0.2f;
            }
            else
            {
                padding = chart.GetFontSize() * 0.175f;
            }
            float zoom = chart.GetZoom();

            double share;
            if (total == 0d)
            {
                // With an all-zero series, each label is measured as if its share were 1%.
                share = 0.01;
            }
            else
            {
                share = Math.Abs(points.GetEntry(index).GetValue()) / total;
            }

            SizeF size = MeasureCellContent(context, chart.GetDataSource(), seriesIndex, index, share, padding, zoom, 0d);
            double sweep = ToSweepAngle(points.GetEntry(index).GetValue(), total);
            // C# % keeps the sign, so the mid-angle stays in (-360, 360) and is usually negative,
            // and the Adjust helpers' ranges rely on that. Example: a first slice angle of 0 and a
            // 90-degree sweep give 90 - 45 = 45.
            double midDegrees = (startAngle - sweep / 2d) % 360d;
            double midAngle = midDegrees * 3.141592653589793 / 180d;
            label.MidAngle = midAngle;
            double explosion = point.GetExplosion() / 100f;

            double radius;
            // Non-sunburst radii shrink so an exploded slice still fits. Width 200 with 25%
            // explosion gives radius 100 / 1.25 = 80, offset 20, and an anchor 100 from the
            // center, on the edge of bounds.
            if (chart.GetChartKind() != TokenKind.Sunburst)
            {
                radius = bounds.Width / 2d / (1d + explosion);
            }
            else
            {
                radius = bounds.Width / 2d;
            }

            double offset = radius * explosion;
            double anchorX = (explosion + 1d) * radius * Math.Cos(midAngle);
            double anchorY = (explosion + 1d) * radius * Math.Sin(midAngle);
            // Screen y grows downward, so the math-space y is subtracted from the center.
            label.AnchorPoint = new PointF((float)(centerX + anchorX), (float)(centerY - anchorY));

            double x = 0d;
            double y = 0d;
            double distance;
            LabelPosition position = label.GetPosition();
            switch (position)
            {
                case LabelPosition.Center:
                    distance = offset + radius * 0.5;
                    x = distance * Math.Cos(midAngle);
                    y = distance * Math.Sin(midAngle);
                    // Shifting by half the size centers the label on the half-radius point. y is
                    // still in upward math space, so the top edge lies above the point.
                    x -= size.Width / 2f;
                    y += size.Height / 2f;
                    break;

                case LabelPosition.InsideEnd:
                    distance = offset + radius * 0.97;
                    x = distance * Math.Cos(midAngle);
                    y = distance * Math.Sin(midAngle);
                    AdjustLabelOffset(ref x, ref y, midDegrees, size);
                    break;

                default:
                    distance = offset + radius * 1.03;
                    x = distance * Math.Cos(midAngle);
                    y = distance * Math.Sin(midAngle);
                    AdjustLabelPosition(ref x, ref y, midDegrees, size);
                    // OutsideBounds is recorded before any Custom offset, so it always holds the
                    // default outside-end rectangle.
                    label.OutsideBounds = new RectangleF((float)(centerX + x), (float)(centerY - y), size.Width, size.Height);
                    if (position == LabelPosition.Custom)
                    {
                        if (!label.GetFormat().IsAuto())
                        {
                            // Only the position angle is rotated; the alignment below is still
                            // chosen from midDegrees.
                            midAngle -= label.GetFormat().GetRotation() * 3.141592653589793 / 180d;
                            midAngle %= 6.283185307179586;
                        }
                        if (!label.GetFormat().HasDefaultDistance())
                        {
                            // The custom distance is scaled by radius / 500, so a distance of 100
                            // pushes the label a fifth of the radius further out.
                            distance += radius * label.GetFormat().GetDistance() / 500d;
                        }
                        x = distance * Math.Cos(midAngle);
                        y = distance * Math.Sin(midAngle);
                        AdjustLabelPosition(ref x, ref y, midDegrees, size);
                    }
                    break;
            }

            x = centerX + x;
            y = centerY - y;
            RectangleF rectangleF = new RectangleF((float)x, (float)y, size.Width, size.Height);
            // Moves on to the next slice, clockwise.
            startAngle -= sweep;
            label.Bounds = rectangleF;
            label.DrawBounds = rectangleF;
        }
    }

    /// <summary>
    /// Turns the outside-end point (math space, y up) into the label's top-left corner so the label
    /// sits outside the slice. x shifts left by up to the label width and y rises by up to its
    /// height, blending linearly across transition bands. At -90 (bottom), x moves half a width,
    /// centering the label below the point.
    /// </summary>
    private static void AdjustLabelPosition(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle <= -67.5 && angle >= -112.5)
        {
            x = x - (-67.5 - angle) * size.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            // On the left side, the whole label lies left of the point; right-side angles leave x
            // unchanged.
            x = x - size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x = x - (angle - -292.5) * size.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            x = x - (angle - 67.5) * size.Width / 45d;
        }

        if (angle <= -135d && angle >= -225d)
        {
            // From -135 to -225, the rise grows from 0 to a full height, so at -180 the label is
            // vertically centered.
            y = y + (-135d - angle) * size.Height / 90d;
        }
        else if (angle <= -225d && angle >= -315d)
        {
            y = y + size.Height;
        }
        else if (angle <= 90d && angle >= 45d)
        {
            y = y + size.Height;
        }
        else if (angle < -315d && angle >= -360d)
        {
            // Past -315 the rise is (angle + 405) / 90 of the height, which is half at -360.
            // Between -45 and -135, y is unchanged, so the label hangs below the point.
            y = y + (angle - -405d) * size.Height / 90d;
        }
        else if (angle <= 45d && angle >= -45d)
        {
            y = y + (angle - -45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// The InsideEnd counterpart of AdjustLabelPosition: the label is pulled toward the center so
    /// it stays inside the slice. For example, on the right side (-67.5 to 67.5) it ends at the
    /// point instead of starting there.
    /// </summary>
    private static void AdjustLabelOffset(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle >= -112.5 && angle <= -67.5)
        {
            // This shifts half a width at -90 and a full width at -67.5.
            x = x - (angle - -112.5) * size.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x = x - (-247.5 - angle) * size.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            x = x - (112.5 - angle) * size.Width / 45d;
        }
        else if (angle >= -67.5 && angle <= 67.5)
        {
            x = x - size.Width;
        }
        else if (angle <= -292.5)
        {
            x = x - size.Width;
        }

        // At 0, the label is centered vertically on the point; at 22.5 it gets no rise, and at
        // -22.5 a full height.
        if (angle <= 22.5 && angle >= -22.5)
        {
            y = y + (22.5 - angle) * size.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            y = y + (-337.5 - angle) * size.Height / 45d;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            y = y + (angle - -202.5) * size.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            // In the lower half, the label is raised a full height so it sits above the point,
            // inside the slice. Upper-half angles get no shift and hang below the point.
            y = y + size.Height;
        }
    }
}
