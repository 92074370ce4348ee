internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Lays out slice labels and may shrink the caller's bounds in place, since bounds is passed by
    /// ref. The last part repeatedly resolves label overlaps, for at most 10 rounds. It stops early
    /// when ayja(series, bounds) returns no groups. It also stops when the placed list holds as
    /// many entries as the newly found groups hold indices.
    /// </summary>
    internal static void LayoutSegments(RenderContext context, ChartModel2 chart, ref System.Drawing.Rectangle bounds, DataSeries series)
    {
        LayoutSegmentsInRect(context, chart, bounds, series);
        // Only under this flag is the plot area shrunk to make room for outside labels. Otherwise
        // the labels are laid out directly in the bounds as given.
        if (series.muv().ahby().__n19581e27de7ced00ff1ce50b())
        {
            float inset = 0f;
            // A first estimate of how far outside labels reach, with the inset capped at 30% of
            // the width. For example, with a width of 400 and a measured 150, the cap is 120 and
            // the inner rectangle is 160 wide.
            inset = MeasureSweep(bounds, series);
            if (inset > bounds.Width * 0.3f)
            {
                inset = bounds.Width * 0.3f;
            }
            System.Drawing.RectangleF inner = new System.Drawing.RectangleF();
            inner.X = bounds.X + inset;
            inner.Width = bounds.Width - (2f * inset);
            inner.Y = bounds.Y + inset;
            inner.Height = bounds.Height - (2f * inset);
            LayoutSegmentsInRectF(context, chart, inner, series);
            // The groups are taken while the labels still sit where the shrunken inner layout put
            // them.
            System.Collections.ArrayList groups = ayja(series, bounds);
            // Recomputes the labels for the full bounds. The overflow loop below then measures
            // full-size positions, while skipping the indices grouped from the inner layout.
            LayoutSegmentsInRect(context, chart, bounds, series);
            float overflow = 0f;
            for (int index = 0; index < series.mvd().Count; index++)
            {
                bool grouped = false;
                for (int i = 0; i < groups.Count; i++)
                {
                    System.Collections.ArrayList group = (System.Collections.ArrayList) groups[i];
                    for (int j = 0; j < group.Count; j++)
                    {
                        if ((int) group[j] == index)
                        {
                            grouped = true;
                            break;
                        }
                    }
                    if (grouped)
                    {
                        break;
                    }
                }
                if (grouped)
                {
                    continue;
                }
                DataPoint3 point = series.mvd().GetSample(index);
                SliceLabel label = point.ydv();
                // Automatic and Outside labels are measured by their final rectangle ably. BestFit
                // labels are measured by ablx, their plain outside position before any BestFit
                // rotation or push. Other positions add nothing.
                switch (label.__n7902699be42c8a8e46fbbb45())
                {
                    case LabelPosition2.Automatic:
                    case LabelPosition2.Outside:
                        ayja(bounds, label.ably, ref overflow);
                        break;

                    case LabelPosition2.BestFit:
                        ayja(bounds, label.ablx, ref overflow);
                        break;
                }
            }
            // The same 30% cap as the first estimate. The casts below truncate, so an overflow of
            // 12.7 moves each edge in by 12.
            if (overflow > (bounds.Width * 0.3f))
            {
                overflow = bounds.Width * 0.3f;
            }
            bounds.X += (int) overflow;
            bounds.Width -= (int) (overflow * 2f);
            bounds.Y += (int) overflow;
            bounds.Height -= (int) (overflow * 2f);
        }
        // Every path reaches this final layout in the possibly shrunken bounds.
        LayoutSegmentsInRect(context, chart, bounds, series);
        // Width / 2 is integer division before the widening, so a width of 161 passes 80.
        PlaceRootConnectors(series, (double) (bounds.Width / 2));
        System.Collections.ArrayList overlaps = ayja(series, bounds);
        for (int attempt = 0; attempt < 10; attempt++)
        {
            if (overlaps.Count <= 0)
            {
                return;
            }
            AlignChildrenVertically(series, (double) (bounds.Width / 2), overlaps);
            // A copy of each group list, made before LayoutGroups runs. AdjustGroupSpacing then
            // receives the groups exactly as they stood when this round began.
            System.Collections.ArrayList snapshot = new System.Collections.ArrayList();
            for (int i = 0; i < overlaps.Count; i++)
            {
                System.Collections.ArrayList source = (System.Collections.ArrayList) overlaps[i];
                System.Collections.ArrayList copy = new System.Collections.ArrayList();
                for (int j = 0; j < source.Count; j++)
                {
                    copy.Add(source[j]);
                }
                snapshot.Add(copy);
            }
            System.Collections.ArrayList placed = new System.Collections.ArrayList();
            LayoutGroups(series, overlaps, bounds, bounds, placed);
            AdjustGroupSpacing(series, (double) (bounds.Width / 2), snapshot, placed);
            overlaps = ayja(series, bounds);
            int total = 0;
            foreach (System.Collections.ArrayList group in overlaps)
            {
                total += group.Count;
            }
            // If every index still found in a group was placed this round, another round is not
            // attempted.
            if (placed.Count == total)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Converts the integer rectangle and measures outside-label overflow against it, without
    /// changing any layout.
    /// </summary>
    internal static float MeasureSweep(System.Drawing.Rectangle bounds, DataSeries series)
    {
        System.Drawing.RectangleF ef = new System.Drawing.RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height);
        return MeasureSweepF(ef, series);
    }

    /// <summary>
    /// Starts from zero and skips every sample whose index appears in any group from ayja. Each
    /// remaining Automatic, Outside or BestFit label adds through the ref overflow. If no label
    /// qualifies, the result stays 0.
    /// </summary>
    internal static float MeasureSweepF(System.Drawing.RectangleF bounds, DataSeries series)
    {
        System.Collections.ArrayList groups = ayja(series, bounds);
        float overflow = 0f;
        for (int index = 0; index < series.mvd().Count; index++)
        {
            bool grouped = false;
            for (int i = 0; i < groups.Count; i++)
            {
                System.Collections.ArrayList group = (System.Collections.ArrayList) groups[i];
                for (int j = 0; j < group.Count; j++)
                {
                    if ((int) group[j] == index)
                    {
                        grouped = true;
                        break;
                    }
                }
                if (grouped)
                {
                    break;
                }
            }
            if (grouped)
            {
                continue;
            }
            DataPoint3 point = series.mvd().GetSample(index);
            SliceLabel label = point.ydv();
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                case LabelPosition2.Automatic:
                case LabelPosition2.Outside:
                    ayja(bounds, label.ably, ref overflow);
                    break;

                case LabelPosition2.BestFit:
                    ayja(bounds, label.ablx, ref overflow);
                    break;
            }
        }
        return overflow;
    }

    /// <summary>
    /// Integer-rectangle wrapper that widens the bounds to floats for the layout below.
    /// </summary>
    internal static void LayoutSegmentsInRect(RenderContext context, ChartModel2 chart, System.Drawing.Rectangle bounds, DataSeries series)
    {
        System.Drawing.RectangleF ef = new System.Drawing.RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height);
        LayoutSegmentsInRectF(context, chart, ef, series);
    }

    /// <summary>
    /// For each slice, computes the mid angle and the outer-edge anchor abma, plus the label
    /// rectangles ablx, ably and ablz. Angles run clockwise from startAngle: 90 is the top, 0 the
    /// right, -90 the bottom and -180 the left.
    /// </summary>
    internal static void LayoutSegmentsInRectF(RenderContext context, ChartModel2 chart, System.Drawing.RectangleF bounds, DataSeries series)
    {
        int styleIndex = series.mvo();
        double total = 0d;
        SampleCollection samples = series.mvd();
        // Magnitudes are summed, so negative values take the same share as positive ones.
        for (int i = 0; i < samples.Count; i++)
        {
            total += System.Math.Abs(samples.__n5feceb66ffc86f38d952786c(i).__n8527a891e224136950ff32ca());
        }
        double centerX = bounds.X + (bounds.Width / 2d);
        double centerY = bounds.Y + (bounds.Height / 2d);
        double startAngle = 90f - series.__n624b60c58c9d8bfb6ff1886c();
        double sweep = 0d;
        for (int index = 0; index < samples.Count; index++)
        {
            DataPoint3 point = samples.GetSample(index);
            SliceLabel label = point.ydv();
            float widthLimit;
            // The text width limit is 17.5% of the chart value under this flag and 20% otherwise.
            if (label.abmg().agzg().aykb())
            {
                widthLimit = chart.__nd4735e3a265e16eee03f5971() * 0.175f;
            }
            else
            {
                widthLimit = chart.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            float sizeLimit = chart.__nc6f3ac57944a531490cd3990();
            double share;
            // An all-zero series gives each slice a 0.01 share for text measuring, avoiding a
            // division by zero.
            if (total == 0d)
            {
                share = 0.01;
            }
            else
            {
                share = System.Math.Abs(samples.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca()) / total;
            }
            System.Drawing.SizeF textSize = MeasureCellText(context, chart.ahbx(), styleIndex, index, share, widthLimit, sizeLimit, 0d);
            sweep = ayja(samples.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
            // C# % keeps the sign, so angles stay in (-360, 360). With a start of 90 and a sweep
            // of 60 the mid angle is 60; the next slice then starts at 30.
            double midAngle = (startAngle - (sweep / 2d)) % 360d;
            double radians = midAngle * 3.141592653589793 / 180d;
            label.abmd = radians;
            // A value of 20 gives an explosion of 0.2.
            double explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            double radius;
            // Except for doughnuts, the radius shrinks so that an exploded slice still fits. With
            // a width of 300 and an explosion of 0.2, the radius is 125 and the offset is 25. Only
            // the width is used for the radius, not the height.
            if (chart.__n6b51d431df5d7f141cbececc() != TokenKind.Doughnut)
            {
                radius = bounds.Width / 2d / (1d + explosion);
            }
            else
            {
                radius = bounds.Width / 2d;
            }
            double offset = radius * explosion;
            double edgeX = (explosion + 1d) * radius * System.Math.Cos(radians);
            double edgeY = (explosion + 1d) * radius * System.Math.Sin(radians);
            // Screen y grows downward, so the mathematical y is subtracted from the centre.
            label.abma = new System.Drawing.PointF((float) (centerX + edgeX), (float) (centerY - edgeY));
            double x = 0d;
            double y = 0d;
            double distance;
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                // Half a radius out, with the text box centred on that point. Adding to y moves
                // the box up once it is flipped below.
                case LabelPosition2.Center:
                    distance = offset + (radius * 0.5);
                    x = distance * System.Math.Cos(radians);
                    y = distance * System.Math.Sin(radians);
                    x -= textSize.Width / 2f;
                    y += textSize.Height / 2f;
                    break;

                // Just inside the rim, with the box pulled toward the centre by OffsetLabelByArc.
                case LabelPosition2.InsideEnd:
                    distance = offset + (radius * 0.97);
                    x = distance * System.Math.Cos(radians);
                    y = distance * System.Math.Sin(radians);
                    OffsetLabelByArc(ref x, ref y, midAngle, textSize);
                    break;

                // Any position that is not Center or InsideEnd lands here, 3% beyond the rim.
                default:
                    distance = offset + (radius * 1.03);
                    x = distance * System.Math.Cos(radians);
                    y = distance * System.Math.Sin(radians);
                    OffsetLabelByQuadrant(ref x, ref y, midAngle, textSize);
                    // ablx keeps the unrotated outside rectangle. Center and InsideEnd labels
                    // leave any earlier ablx unchanged.
                    label.ablx = new System.Drawing.RectangleF((float) (centerX + x), (float) (centerY - y), textSize.Width, textSize.Height);
                    if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition2.BestFit)
                    {
                        if (!label.abmg().__n19581e27de7ced00ff1ce50b())
                        {
                            // Rotates the anchor by a configured angle in degrees. The quadrant
                            // offset below still uses the unrotated midAngle.
                            radians -= label.abmg().__ne7f6c011776e8db7cd330b54() * 3.141592653589793 / 180d;
                            radians %= 6.283185307179586;
                        }
                        if (!label.abmg().__neb1e33e8a81b697b75855af6())
                        {
                            // A setting of 100 pushes the label out by a further fifth of the
                            // radius.
                            distance += radius * label.abmg().__n7902699be42c8a8e46fbbb45() / 500d;
                        }
                        x = distance * System.Math.Cos(radians);
                        y = distance * System.Math.Sin(radians);
                        OffsetLabelByQuadrant(ref x, ref y, midAngle, textSize);
                    }
                    break;
            }
            x = centerX + x;
            y = centerY - y;
            System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float) x, (float) y, textSize.Width, textSize.Height);
            // The next slice starts where this one ends.
            startAngle -= sweep;
            // ably and ablz both receive the final rectangle.
            label.ably = labelBounds;
            label.ablz = labelBounds;
        }
    }

    /// <summary>
    /// Moves the top-left corner of a label placed outside the rim so the box sits beside its
    /// anchor rather than over the slice. Adding to y raises the box, because y is subtracted from
    /// the centre later.
    /// </summary>
    private static void OffsetLabelByQuadrant(ref double x, ref double y, double angle, System.Drawing.SizeF size)
    {
        // Near the bottom (-90) and the top (90 or -270) the box slides linearly so it is centred
        // there. For example, at -90 the shift is 22.5 × width / 45, half the width. On the left
        // side the whole width is subtracted.
        if ((angle <= -67.5) && (angle >= -112.5))
        {
            x -= (-67.5 - angle) * size.Width / 45d;
        }
        else if ((angle <= -112.5) && (angle >= -247.5))
        {
            x -= size.Width;
        }
        else if ((angle <= -247.5) && (angle >= -292.5))
        {
            x -= (angle - -292.5) * size.Width / 45d;
        }
        else if ((angle >= 67.5) && (angle <= 90d))
        {
            x -= (angle - 67.5) * size.Width / 45d;
        }

        // On the right, y rises linearly from 0 at -45 to the full height at 45, so at 0 the box
        // is vertically centred. The range from -315 to -360 continues that ramp: it gives the
        // full height at -315 and half the height at -360. Between -45 and -135 nothing is added,
        // so the box hangs below its anchor.
        if ((angle <= -135d) && (angle >= -225d))
        {
            y += (-135d - angle) * size.Height / 90d;
        }
        else if ((angle <= -225d) && (angle >= -315d))
        {
            y += size.Height;
        }
        else if ((angle <= 90d) && (angle >= 45d))
        {
            y += size.Height;
        }
        else if ((angle < -315d) && (angle >= -360d))
        {
            y += (angle - -405d) * size.Height / 90d;
        }
        else if ((angle <= 45d) && (angle >= -45d))
        {
            y += (angle - -45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// Moves the top-left corner of a label placed just inside the rim so the box extends back
    /// toward the centre.
    /// </summary>
    private static void OffsetLabelByArc(ref double x, ref double y, double angle, System.Drawing.SizeF size)
    {
        // On the right side the whole width is subtracted. At the bottom and top the box is
        // centred: at -90 the shift is 22.5 × width / 45. On the left side nothing is subtracted,
        // so the box grows rightward into the pie.
        if ((angle >= -112.5) && (angle <= -67.5))
        {
            x -= (angle - -112.5) * size.Width / 45d;
        }
        else if ((angle >= -292.5) && (angle <= -247.5))
        {
            x -= (-247.5 - angle) * size.Width / 45d;
        }
        else if ((angle > 67.5) && (angle <= 90d))
        {
            x -= (112.5 - angle) * size.Width / 45d;
        }
        else if (((angle >= -67.5) && (angle <= 67.5)) || (angle <= -292.5))
        {
            x -= size.Width;
        }

        // At 0, -180 and -360 the box is raised by half its height. Across the bottom, from -157.5
        // to -22.5, it is raised by its full height. Near the top nothing is added, so the box
        // hangs down into the slice.
        if ((angle <= 22.5) && (angle >= -22.5))
        {
            y += (22.5 - angle) * size.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            y += (-337.5 - angle) * size.Height / 45d;
        }
        else if ((angle >= -202.5) && (angle <= -157.5))
        {
            y += (angle - -202.5) * size.Height / 45d;
        }
        else if ((angle >= -157.5) && (angle <= -22.5))
        {
            y += size.Height;
        }
    }
}
