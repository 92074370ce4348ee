internal partial struct PieChartRenderer
{
    /// <summary>
    /// Places every slice label for the series. When the label layout is automatic, it also shrinks
    /// the ref bounds so the labels fit, and the caller gets back the smaller rectangle. It then
    /// runs up to ten rounds of SpreadLabels and ArrangeNodes on the groups from CollectGroups, and
    /// returns early once a round arranges as many indices as the new groups hold.
    /// </summary>
    internal static void LayoutSubtree(RenderContext context, ChartModel chart, ref System.Drawing.Rectangle bounds, DataSeries series)
    {
        // This first placement at the full bounds gives MeasureExtent label rectangles to measure.
        LayoutSubtreeAt(context, chart, bounds, series);
        if (series.GetFormat().GetLabelLayout().IsAuto())
        {
            float inset = MeasureExtent(bounds, series);
            // The inset is capped at 30% of the width, so at most 60% of the width is lost; a
            // width of 400 caps the inset at 120.
            if (inset > bounds.Width * 0.3f)
            {
                inset = bounds.Width * 0.3f;
            }
            System.Drawing.RectangleF inner = default(System.Drawing.RectangleF);
            inner.X = bounds.X + inset;
            inner.Width = bounds.Width - 2f * inset;
            inner.Y = bounds.Y + inset;
            inner.Height = bounds.Height - 2f * inset;
            PlaceSubtree(context, chart, inner, series);
            // Groups are taken from the trial layout in the inset rectangle. The labels are then
            // placed back at the full bounds, so the loop below measures full-size positions while
            // skipping indices that were grouped in the trial.
            System.Collections.ArrayList innerGroups = CollectGroups(series, bounds);
            LayoutSubtreeAt(context, chart, bounds, series);
            float offset = 0f;
            // An index listed in any group is skipped. Only labels outside every group feed
            // ComputeOffset, which grows offset through its ref parameter.
            for (int index = 0; index < series.GetPoints().Count; index++)
            {
                bool grouped = false;
                for (int i = 0; i < innerGroups.Count && !grouped; i++)
                {
                    System.Collections.ArrayList group = (System.Collections.ArrayList)innerGroups[i];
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
                SliceLabel label = series.GetPoints().GetItem(index).GetLabel();
                // Default and Outside labels are measured by Bounds. BestFit labels are measured
                // by OuterBounds, the plain outside-end rectangle set before rotation and distance
                // changes. Labels with other positions add nothing.
                if (label.GetPosition() == LabelPosition.Default || label.GetPosition() == LabelPosition.Outside)
                {
                    ComputeOffset(bounds, label.Bounds, ref offset);
                }
                else if (label.GetPosition() == LabelPosition.BestFit)
                {
                    ComputeOffset(bounds, label.OuterBounds, ref offset);
                }
            }
            // The same 30% cap applies here. The int casts truncate: an offset of 37.8 moves X and
            // Y by 37 and shrinks Width and Height by 75.
            if (offset > bounds.Width * 0.3f)
            {
                offset = bounds.Width * 0.3f;
            }
            bounds.X += (int)offset;
            bounds.Width -= (int)(offset * 2f);
            bounds.Y += (int)offset;
            bounds.Height -= (int)(offset * 2f);
        }

        LayoutSubtreeAt(context, chart, bounds, series);
        // The radius passed to SpreadLabels is half the width by integer division, so a width of
        // 301 gives 150.
        SpreadLabels(series, (double)(bounds.Width / 2));
        System.Collections.ArrayList groups = CollectGroups(series, bounds);
        // When CollectGroups finds no groups, the loop body never runs.
        for (int attempt = 0; attempt < 10 && groups.Count > 0; attempt++)
        {
            SpreadLabels(series, (double)(bounds.Width / 2), groups);
            // previous holds a separate copy of each group list as it stood before ArrangeNodes,
            // so SpreadLabels receives that snapshot alongside the arranged list.
            System.Collections.ArrayList previous = new System.Collections.ArrayList();
            for (int i = 0; i < groups.Count; i++)
            {
                System.Collections.ArrayList group = (System.Collections.ArrayList)groups[i];
                System.Collections.ArrayList copy = new System.Collections.ArrayList();
                for (int j = 0; j < group.Count; j++)
                {
                    copy.Add(group[j]);
                }
                previous.Add((object)copy);
            }
            System.Collections.ArrayList arranged = new System.Collections.ArrayList();
            ArrangeNodes(series, groups, bounds, bounds, arranged);
            SpreadLabels(series, (double)(bounds.Width / 2), previous, arranged);
            // Groups are recomputed after spreading. If arranged holds exactly as many entries as
            // all new groups together, layout is finished; otherwise the next round works on the
            // new groups.
            groups = CollectGroups(series, bounds);
            int total = 0;
            foreach (System.Collections.ArrayList group in groups)
            {
                total += group.Count;
            }
            if (arranged.Count == total)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Converts the integer rectangle to floats and measures with MeasureExtentF.
    /// </summary>
    internal static float MeasureExtent(System.Drawing.Rectangle bounds, DataSeries series)
    {
        System.Drawing.RectangleF area = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return MeasureExtentF(area, series);
    }

    /// <summary>
    /// Returns the margin needed by ungrouped labels, starting from 0, so a series whose labels are
    /// all grouped, or which has no points, gives 0. Unlike LayoutSubtree, this method builds its
    /// groups with BuildGroups.
    /// </summary>
    internal static float MeasureExtentF(System.Drawing.RectangleF bounds, DataSeries series)
    {
        System.Collections.ArrayList groups = BuildGroups(series, bounds);
        float offset = 0f;
        for (int index = 0; index < series.GetPoints().Count; index++)
        {
            bool grouped = false;
            for (int i = 0; i < groups.Count && !grouped; i++)
            {
                System.Collections.ArrayList group = (System.Collections.ArrayList)groups[i];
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
            SliceLabel label = series.GetPoints().GetItem(index).GetLabel();
            if (label.GetPosition() == LabelPosition.Default || label.GetPosition() == LabelPosition.Outside)
            {
                ComputeMinOffset(bounds, label.Bounds, ref offset);
            }
            else if (label.GetPosition() == LabelPosition.BestFit)
            {
                ComputeMinOffset(bounds, label.OuterBounds, ref offset);
            }
        }
        return offset;
    }

    /// <summary>
    /// Integer-rectangle entry point for PlaceSubtree.
    /// </summary>
    internal static void LayoutSubtreeAt(RenderContext context, ChartModel chart, System.Drawing.Rectangle bounds, DataSeries series)
    {
        System.Drawing.RectangleF area = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        PlaceSubtree(context, chart, area, series);
    }

    /// <summary>
    /// Sets each label's Angle, AnchorPoint, Bounds and OriginalBounds, and OuterBounds for
    /// outside-end positions. Angles are in degrees, counterclockwise from 3 o'clock. startAngle
    /// begins at 90 minus the first slice angle and drops by each sweep, so slices run clockwise
    /// from the top.
    /// </summary>
    internal static void PlaceSubtree(RenderContext context, ChartModel chart, System.Drawing.RectangleF bounds, DataSeries series)
    {
        int seriesIndex = series.GetIndex();
        // Absolute values are summed, so a negative point counts by its size.
        double total = 0d;
        NodeList points = series.GetPoints();
        for (int i = 0; i < points.Count; i++)
        {
            total += System.Math.Abs(points.GetPoint(i).GetValue());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double startAngle = 90f - series.GetFirstSliceAngle();
        for (int n = 0; n < points.Count; n++)
        {
            DataPoint3 point = points.GetItem(n);
            SliceLabel label = point.GetLabel();
            float maxWidth;
            // Text width is limited to 20% of the chart width when the text frame is not
            // auto-size, and to 17.5% when it is. Height may use the full chart height.
            if (!label.GetLayout().GetTextFrame().IsAutoSize())
            {
                maxWidth = chart.GetWidth() * 0.2f;
            }
            else
            {
                maxWidth = chart.GetWidth() * 0.175f;
            }
            float maxHeight = chart.GetHeight();
            double share;
            // A zero total, from an empty or all-zero series, gives every label a share of 0.01
            // instead of dividing by zero.
            if (total == 0d)
            {
                share = 0.01;
            }
            else
            {
                share = System.Math.Abs(points.GetPoint(n).GetValue()) / total;
            }
            System.Drawing.SizeF size = MeasureContent(context, chart.GetTextStyle(), seriesIndex, n, share, maxWidth, maxHeight, 0d);
            double sweep = AngleFraction(points.GetPoint(n).GetValue(), total);
            // This is the slice's mid angle. % keeps the sign, so degrees falls in (-360, 360),
            // which is why the adjust helpers test negative bands. Example: first angle 0, sweep
            // 90 gives 90 - 45 = 45.
            double degrees = (startAngle - sweep / 2d) % 360d;
            double radians = degrees * System.Math.PI / 180d;
            label.Angle = radians;
            // Explosion is a percent. Except for ExplodedPie charts, the radius shrinks so the
            // pulled-out slice still fits: width 200 and explosion 25 give radius 80, shift 20,
            // and an anchor 100 from the center.
            double explosion = point.GetExplosion() / 100f;
            double radius;
            if (chart.GetKind() != ElementKind2.ExplodedPie)
            {
                radius = bounds.Width / 2d / (1d + explosion);
            }
            else
            {
                radius = bounds.Width / 2d;
            }

            double shift = radius * explosion;
            double anchorX = (explosion + 1d) * radius * System.Math.Cos(radians);
            double anchorY = (explosion + 1d) * radius * System.Math.Sin(radians);
            // Y is subtracted because screen y grows downward while the angle math treats up as
            // positive.
            label.AnchorPoint = new System.Drawing.PointF((float)(centerX + anchorX), (float)(centerY - anchorY));
            // Both offsets are relative to the center with y pointing up. After the conversion
            // below they become the label's left edge and top edge.
            double offsetX = 0d;
            double offsetY = 0d;
            double distance;
            switch (label.GetPosition())
            {
                case LabelPosition.Center:
                    // Halfway out along the slice plus the explosion shift, with the box centred
                    // on that point.
                    distance = shift + radius * 0.5;
                    offsetX = distance * System.Math.Cos(radians);
                    offsetY = distance * System.Math.Sin(radians);
                    offsetX -= size.Width / 2f;
                    offsetY += size.Height / 2f;
                    break;
                case LabelPosition.InsideEnd:
                    // Just inside the rim; AdjustLabelOffsetArc then pulls the box inward.
                    distance = shift + radius * 0.97;
                    offsetX = distance * System.Math.Cos(radians);
                    offsetY = distance * System.Math.Sin(radians);
                    AdjustLabelOffsetArc(ref offsetX, ref offsetY, degrees, size);
                    break;
                case LabelPosition.OutsideEnd:
                default:
                    // Every other position, including Default, Outside and BestFit, starts 3%
                    // beyond the rim. OuterBounds records that spot.
                    distance = shift + radius * 1.03;
                    offsetX = distance * System.Math.Cos(radians);
                    offsetY = distance * System.Math.Sin(radians);
                    AdjustLabelOffset(ref offsetX, ref offsetY, degrees, size);
                    label.OuterBounds = new System.Drawing.RectangleF((float)(centerX + offsetX), (float)(centerY - offsetY), size.Width, size.Height);
                    // BestFit refines the spot. A manual layout turns the angle by its rotation in
                    // degrees, and a non-default distance adds radius times distance over 500;
                    // radius 80 with distance 100 adds 16. AdjustLabelOffset still receives the
                    // unrotated degrees.
                    if (label.GetPosition() == LabelPosition.BestFit)
                    {
                        if (!label.GetLayout().IsAuto())
                        {
                            radians -= label.GetLayout().GetRotation() * System.Math.PI / 180d;
                            radians %= 2d * System.Math.PI;
                        }
                        if (!label.GetLayout().HasDefaultDistance())
                        {
                            distance += radius * label.GetLayout().GetDistance() / 500d;
                        }
                        offsetX = distance * System.Math.Cos(radians);
                        offsetY = distance * System.Math.Sin(radians);
                        AdjustLabelOffset(ref offsetX, ref offsetY, degrees, size);
                    }
                    break;
            }

            offsetX = centerX + offsetX;
            offsetY = centerY - offsetY;
            System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float)offsetX, (float)offsetY, size.Width, size.Height);
            // Moves startAngle past this slice so the next slice's midpoint follows clockwise.
            startAngle -= sweep;
            label.Bounds = labelBounds;
            label.OriginalBounds = labelBounds;
        }
    }

    /// <summary>
    /// Shifts an outside label so it extends away from the pie from its anchor. Subtracting width
    /// moves the box left, and adding height moves it up, because offsetY later becomes the top
    /// edge.
    /// </summary>
    private static void AdjustLabelOffset(ref double offsetX, ref double offsetY, double angle, System.Drawing.SizeF size)
    {
        // Horizontal shift: at -90 the box moves left by half its width, so it is centred. Between
        // -112.5 and -247.5 it moves left by the full width, so its right edge touches the point.
        // At 90 it moves left by half. In between, the shift scales linearly across 45-degree
        // bands.
        if (angle <= -67.5 && angle >= -112.5)
        {
            offsetX = offsetX - (-67.5 - angle) * size.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            offsetX = offsetX - size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            offsetX = offsetX - (angle - -292.5) * size.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            offsetX = offsetX - (angle - 67.5) * size.Width / 45d;
        }

        // Vertical shift: at 0 and -180 it adds h/2, so the box is centred on the point. At 90 and
        // at -270 it adds h, so the box sits above. At -90 no band matches, so the box hangs below
        // the point.
        if (angle <= -135d && angle >= -225d)
        {
            offsetY = offsetY + (-135d - angle) * size.Height / 90d;
        }
        else if (angle <= -225d && angle >= -315d)
        {
            offsetY = offsetY + size.Height;
        }
        else if (angle <= 90d && angle >= 45d)
        {
            offsetY = offsetY + size.Height;
        }
        else if (angle < -315d && angle >= -360d)
        {
            offsetY = offsetY + (angle - -405d) * size.Height / 90d;
        }
        else if (angle <= 45d && angle >= -45d)
        {
            offsetY = offsetY + (angle - -45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// Counterpart for InsideEnd that pulls the box toward the center. At 0 it subtracts the full
    /// width and adds h/2, so the right edge meets the point. At -90 it subtracts half the width
    /// and adds h, so the box sits above. At 90 it subtracts half the width and adds nothing, so
    /// the box hangs below. At -180 it adds only h/2, so the box extends right.
    /// </summary>
    private static void AdjustLabelOffsetArc(ref double offsetX, ref double offsetY, double angle, System.Drawing.SizeF size)
    {
        if (angle >= -112.5 && angle <= -67.5)
        {
            offsetX = offsetX - (angle - -112.5) * size.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            offsetX = offsetX - (-247.5 - angle) * size.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            offsetX = offsetX - (112.5 - angle) * size.Width / 45d;
        }
        else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
        {
            offsetX = offsetX - size.Width;
        }

        // The 45-degree vertical bands join without jumps: at -157.5 the interpolation gives h,
        // matching the full-height band beside it, and at -22.5 the first band also gives h.
        if (angle <= 22.5 && angle >= -22.5)
        {
            offsetY = offsetY + (22.5 - angle) * size.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            offsetY = offsetY + (-337.5 - angle) * size.Height / 45d;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            offsetY = offsetY + (angle - -202.5) * size.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            offsetY = offsetY + size.Height;
        }
    }
}
