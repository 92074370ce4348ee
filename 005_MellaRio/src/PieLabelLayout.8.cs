/*
 * Places the data labels of pie slices and sets up their leader lines. ComputeLabelLocation steps
 * a candidate angle outward from the middle of a slice in half-degree steps. For each angle it
 * gets a rectangle from GetLabelRectangle and tests it with SectorOverlapsBounds, which builds
 * GDI+ regions and asks the canvas about them. The geometry is worked out with y pointing up and
 * is negated when paths and regions are built. The leader methods share one rule: a leader starts
 * at the midpoint of the label edge that faces the pie, with its elbow one gap further out, and an
 * empty LeaderElbow marks a label that has no leader points yet.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Tests whether the label bounds intersect the exploded slice of the chart.
    /// </summary>
    /// <param name="context">the device context for painting operations</param>
    /// <param name="drawStartAngle">the angle the pie is drawn from</param>
    /// <param name="startAngle">the start angle of the slice, measured in degree</param>
    /// <param name="sweepAngle">the sweep angle of the slice, measured in degree</param>
    /// <param name="radius">the radius of the slice</param>
    /// <param name="explodeOffset">the distance the slice is moved from the center</param>
    /// <param name="bounds">the bounds of the label</param>
    /// <param name="label">the label of the slice</param>
    /// <returns>true if the bounds intersect the slice</returns>
    private static bool SectorOverlapsBounds(RenderContext2 context,
        float drawStartAngle, float startAngle, float sweepAngle, float radius,
        float explodeOffset, RectangleF bounds, SliceLabel label)
    {
        ChartModel model = label.GetOwner().GetModel();
        GraphicsPath path = new GraphicsPath();
        Region region;

        // The rectangle is the model size centred on the origin, so the slice geometry below is
        // expressed relative to the pie centre.
        RectangleF rectCenter = new RectangleF((float)(-model.GetWidth() / 2), (float)(-model.GetHeight() / 2),
            (float)model.GetWidth(), (float)model.GetHeight());
        path.AddRectangle(rectCenter);

        GraphicsPath center_path = new GraphicsPath();

        // The explode direction is the slice's mid angle, startAngle minus half the sweep, in
        // radians. The % keeps the sign, so a mid angle of -45 degrees gives about -0.785.
        double rad_center = (startAngle - sweepAngle / 2f)
            * Math.PI / 180d % (2 * Math.PI);

        double x_center = explodeOffset * Math.Cos(rad_center);
        double y_center = explodeOffset * Math.Sin(rad_center);

        // The pie box is centred on the exploded centre. Its y-up top edge, y_center + radius, is
        // negated in AddPie to turn it into a device top edge.
        RectangleF rCenter = new RectangleF((float)x_center - radius,
            (float)y_center + radius, 2f * radius, 2f * radius);
        center_path.AddPie(rCenter.X, -rCenter.Y, rCenter.Width,
            rCenter.Height, drawStartAngle, sweepAngle);

        // Xor leaves the model rectangle minus the slice, plus any part of the slice outside that
        // rectangle. Intersecting it with the label then keeps only the label area that is not
        // covered by the slice.
        region = new Region(path);
        region.Xor(center_path);

        // With no fill or no fore colour, the label is shrunk on every side by the gap. For
        // example, a Gap of 2 turns a 40x20 box into 36x16, so a thin margin touching the slice
        // edge is not counted.
        if (label.GetOwner().GetFormat().GetFillType() == 0 ||
            label.GetOwner().GetFormat().GetForeColor().IsEmpty)
        {
            bounds.Inflate((float)(-CellRenderer3.Gap), (float)(-CellRenderer3.Gap));
        }

        // The label rectangle's Y is negated so that it uses the same flipped axis as the pie
        // path.
        region.Intersect(new RectangleF(bounds.X, -bounds.Y,
            bounds.Width, bounds.Height));

        bool visible = context.GetCanvas().IsVisible(region);
        region.Dispose();
        region = null;
        return visible;
    }

    /// <summary>
    /// Scans the angles of the slice for a place where the label fits and returns its location.
    /// </summary>
    /// <returns>the location of the label, or an empty point if no place was found</returns>
    private static PointF ComputeLabelLocation(RenderContext2 context,
        float drawStartAngle, float startAngle, float sweepAngle, float radius,
        float explodeOffset, SizeF labelSize, SliceLabel label)
    {
        // Both scans start at the slice's middle angle and stay inside the slice, that is, above
        // startAngle - sweepAngle and below startAngle. With a sweep of 0, neither loop runs and
        // the method returns PointF.Empty.
        float midAngle = startAngle - sweepAngle / 2f;
        float shift = 0f;
        float overlap = 0f;
        // Each step is half a degree, so a 60-degree slice tests up to 60 rectangles on each side
        // of its middle, and each test builds fresh regions.
        float offset_angle = -0.5f;
        bool found = false;
        float angle;
        RectangleF rect;

        // For middle angles in (-90, 0) or [-270, -180), the scan goes toward the slice end first
        // and then toward its start. All other middle angles use the opposite order.
        if ((midAngle > -90f && midAngle < 0f) || (midAngle >= -270f && midAngle < -180f))
        {
            angle = midAngle;
            // The shift tracks how far the angle has moved, and the overlap sums only the steps
            // whose rectangle tested true. A run of true results followed by a false one ends the
            // scan.
            while (angle > startAngle - sweepAngle)
            {
                angle += offset_angle;
                rect = GetLabelRectangle(radius, angle, labelSize, startAngle, sweepAngle, explodeOffset);
                shift += offset_angle;

                if (SectorOverlapsBounds(context, drawStartAngle, startAngle, sweepAngle, radius,
                    explodeOffset, rect, label))
                {
                    overlap += offset_angle;
                    found = true;
                }
                else if (found)
                {
                    // The angle returned is midAngle + shift - overlap/2. For example, with a mid
                    // angle of -45, tests true at steps 1 to 4 and false at step 5, the shift is
                    // -2.5 and the overlap is -2, so the label goes at -45 - 2.5 + 1 = -46.5.
                    return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                        startAngle, sweepAngle, explodeOffset).Location;
                }
            }

            if (found)
            {
                return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                    startAngle, sweepAngle, explodeOffset).Location;
            }

            // Nothing tested true on this side, so the counters are reset before the scan runs
            // from the middle toward startAngle.
            found = false;
            angle = midAngle;
            shift = 0f;
            overlap = 0f;

            while (angle < startAngle)
            {
                angle -= offset_angle;
                rect = GetLabelRectangle(radius, angle, labelSize, startAngle, sweepAngle, explodeOffset);
                shift -= offset_angle;

                if (SectorOverlapsBounds(context, drawStartAngle, startAngle, sweepAngle, radius,
                    explodeOffset, rect, label))
                {
                    overlap -= offset_angle;
                    found = true;
                }
                else if (found)
                {
                    return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                        startAngle, sweepAngle, explodeOffset).Location;
                }
            }
        }
        else
        {
            // This is the mirror of the branch above: the scan goes toward startAngle first, then
            // toward the slice end.
            angle = midAngle;
            while (angle < startAngle)
            {
                angle -= offset_angle;
                rect = GetLabelRectangle(radius, angle, labelSize, startAngle, sweepAngle, explodeOffset);
                shift -= offset_angle;

                if (SectorOverlapsBounds(context, drawStartAngle, startAngle, sweepAngle, radius,
                    explodeOffset, rect, label))
                {
                    overlap -= offset_angle;
                    found = true;
                }
                else if (found)
                {
                    return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                        startAngle, sweepAngle, explodeOffset).Location;
                }
            }

            if (found)
            {
                return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                    startAngle, sweepAngle, explodeOffset).Location;
            }

            found = false;
            angle = midAngle;
            shift = 0f;
            overlap = 0f;

            while (angle > startAngle - sweepAngle)
            {
                angle += offset_angle;
                rect = GetLabelRectangle(radius, angle, labelSize, startAngle, sweepAngle, explodeOffset);
                shift += offset_angle;

                if (SectorOverlapsBounds(context, drawStartAngle, startAngle, sweepAngle, radius,
                    explodeOffset, rect, label))
                {
                    overlap += offset_angle;
                    found = true;
                }
                else if (found)
                {
                    return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                        startAngle, sweepAngle, explodeOffset).Location;
                }
            }
        }

        // This covers a run of true results that lasts until the second scan reaches the slice
        // edge.
        if (found)
        {
            return GetLabelRectangle(radius, midAngle + shift - overlap / 2f, labelSize,
                startAngle, sweepAngle, explodeOffset).Location;
        }

        // PointF.Empty is (0, 0), so a caller cannot tell "not found" apart from a real location
        // at the origin.
        return PointF.Empty;
    }

    /// <summary>
    /// Gets the rectangle of a label placed at the specified angle.
    /// </summary>
    private static RectangleF GetLabelRectangle(double radius, double angle, SizeF labelSize,
        float startAngle, float sweepAngle, float explodeOffset)
    {
        // C# % keeps the sign, so -400 becomes -40 and 400 becomes 40. The range checks below are
        // written for angles in (-360, 360).
        angle %= 360d;

        double rad = angle * Math.PI / 180d;

        // The anchor point sits at 97% of the radius; for example, a radius of 100 gives a point
        // at distance 97.
        radius -= radius * 0.03;
        double x = radius * Math.Cos(rad);
        double y = radius * Math.Sin(rad);

        // For angles in (-90, 90) or below -270, the rectangle is moved left by its width, so its
        // right edge ends on the anchor point.
        if ((angle < 90d && angle > -90d) || angle < -270d)
        {
            x -= labelSize.Width;
        }

        // In (-180, 0) the sine is negative and y is treated as the top edge, so adding the height
        // puts the bottom edge on the point. At -45 degrees with a radius of 100, the result is x
        // = 68.59 - width and y = -68.59 + height.
        if (angle > -180d && angle < 0d)
        {
            y += labelSize.Height;
        }

        // The whole rectangle is then moved by the same explode offset along the slice's mid angle
        // that SectorOverlapsBounds applies to the pie.
        rad = (startAngle - sweepAngle / 2f) * Math.PI / 180d % (2 * Math.PI);

        double x_offset = explodeOffset * Math.Cos(rad);
        double y_offset = explodeOffset * Math.Sin(rad);

        x += x_offset;
        y += y_offset;

        return new RectangleF((float)x, (float)y, labelSize.Width, labelSize.Height);
    }

    /// <summary>
    /// Sets the leader line points of the labels placed outside the slices.
    /// </summary>
    private static void SetLeaderPoints(DataSeries series, double scale)
    {
        DataPointCollection points = series.GetDataPoints();
        // The gap is the horizontal length from the label edge to the elbow, and it grows with
        // scale.
        double gap = scale * CellPaddingRatio;

        if (!series.HasLeaderLines())
            return;

        for (int i = 0; i < points.Count; i++)
        {
            // Only labels positioned BestFit get leader points here. These labels are flagged to
            // show a leader even when their points are kept.
            if (points.GetFormat(i).GetDataLabels().GetPosition() != LabelPosition.BestFit)
                continue;

            DataPoint2 point = points.GetPoint(i);
            SliceLabel label = point.GetLabel();
            label.ShowLeader = true;

            // A non-empty elbow means leader points were already set, for example by
            // AdjustLabelPositions, so they are left as they are.
            if (!label.LeaderElbow.IsEmpty)
                continue;

            // A left-side label has its leader start on the right edge. For example, with bounds
            // (10, 20, 50, 10) and a gap of 4, the start is (60, 25) and the elbow is (64, 25).
            if (label.IsLeftSide())
            {
                label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                label.LeaderElbow = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
            }
            else
            {
                label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                label.LeaderElbow = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
            }
        }
    }

    /// <summary>
    /// Moves the grouped labels away from their anchors and sets their leader line points.
    /// </summary>
    private static void AdjustLabelPositions(DataSeries series, double scale, ArrayList groups)
    {
        // The distance equals the gap, so a label moves out from its anchor by a gap plus up to
        // one more gap, split by the cosine and sine of its angle.
        double gap = scale * CellPaddingRatio;
        double distance = gap;

        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList)groups[i];

            for (int j = 0; j < group.Count; j++)
            {
                // The group entries are data point indices boxed as int. An entry that is not an
                // int makes the cast throw.
                DataPoint2 point = series.GetDataPoints().GetPoint((int)group[j]);
                SliceLabel label = point.GetLabel();
                label.ShowLeader = true;

                if (!label.LeaderElbow.IsEmpty)
                    continue;

                if (label.IsLeftSide())
                {
                    // Math.Cos reads label.Angle in radians. For example, with the anchor x at
                    // 100, a width of 40, a gap of 5 and |cos| = 0.6, the left edge lands at 100 -
                    // 40 - 5 - 3 = 52.
                    label.Bounds.X = (float)(label.Anchor.X - label.Bounds.Width - gap
                        - distance * Math.Abs(Math.Cos(label.Angle)));
                }
                else
                {
                    label.Bounds.X = (float)(label.Anchor.X + gap
                        + distance * Math.Abs(Math.Cos(label.Angle)));
                }

                // The label's centre moves vertically from the anchor by distance times |sin|.
                // With an anchor y of 50, a height of 10 and |sin| = 0.8, a top-half label gets Y
                // = 50 + 4 - 5 = 49.
                if (label.IsTopHalf())
                {
                    label.Bounds.Y = (float)(label.Anchor.Y + distance * Math.Abs(Math.Sin(label.Angle))
                        - label.Bounds.Height / 2f);
                }
                else
                {
                    label.Bounds.Y = (float)(label.Anchor.Y - distance * Math.Abs(Math.Sin(label.Angle))
                        - label.Bounds.Height / 2f);
                }

                // The leader points must be computed after the bounds move, because they are read
                // from the new bounds.
                if (label.IsLeftSide())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
                }
            }
        }
    }

    /// <summary>
    /// Sets the leader line points of the grouped labels that are not in the excluded list.
    /// </summary>
    private static void AdjustLabelGroups(DataSeries series, double scale, ArrayList groups, ArrayList excluded)
    {
        double gap = scale * CellPaddingRatio;

        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList)groups[i];

            for (int j = 0; j < group.Count; j++)
            {
                int k;
                // This is a linear search: k reaches excluded.Count only when the index is not
                // listed.
                for (k = 0; k < excluded.Count; k++)
                {
                    if ((int)group[j] == (int)excluded[k])
                        break;
                }

                // Excluded labels keep their current leader points. The others get points from
                // their current bounds, without being moved or having ShowLeader set.
                if (k != excluded.Count)
                    continue;

                DataPoint2 point = series.GetDataPoints().GetPoint((int)group[j]);
                SliceLabel label = point.GetLabel();

                if (label.IsLeftSide())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.LeaderElbow = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
                }
            }
        }
    }

    /// <summary>
    /// Arranges every group of labels and restores the original layout of the listed labels.
    /// </summary>
    private static void ResetLabelLayout(DataSeries series, ArrayList groups, Rectangle bounds,
        Rectangle plotArea, ArrayList indices)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList)groups[i];
            // ArrangeRange is given the same indices list for every group.
            ArrangeRange(series, group, bounds, plotArea, indices);
        }

        // This runs after all groups are arranged, so the listed labels end with their original
        // bounds whatever ArrangeRange did. Clearing the elbow to empty makes SetLeaderPoints and
        // AdjustLabelPositions treat them as not yet routed.
        for (int i = 0; i < indices.Count; i++)
        {
            SliceLabel label = series.GetDataPoints().GetPoint((int)indices[i]).GetLabel();
            label.Bounds = label.OriginalBounds;
            label.LeaderStart = PointF.Empty;
            label.LeaderElbow = PointF.Empty;
        }
    }
}
