internal partial struct PieChartRenderer {
    /// <summary>
    /// Lays out slice labels inside the integer bounds and may shrink those bounds, since they are
    /// passed by ref. When the flag from data.mug().ahbi() is set, the bounds shrink on every side
    /// by the shift measured from labels that belong to no cluster. Then it runs up to 10 cluster
    /// placement passes at half the final width.
    /// </summary>
    internal static void LayoutRingRect(RenderContext context, LayoutContext layout, ref System.Drawing.Rectangle bounds, ChartData data)
    {
        // This first pass fills each label's ablj and abli rectangles, which MeasureRingSweep
        // reads through ComputeShift.
        LayoutRingBounds(context, layout, bounds, data);
        if (data.mug().ahbi().__n19581e27de7ced00ff1ce50b())
        {
            float inset = MeasureRingSweep(bounds, data);
            // The inset is capped at 30% of the width: with a width of 200 it is at most 60, so
            // the inner rectangle keeps at least 80 of width.
            if (inset > bounds.Width * 0.3f)
            {
                inset = bounds.Width * 0.3f;
            }

            // Each side moves in by the inset. The labels are then laid out around this smaller
            // ring so that the clusters reflect that tighter layout.
            System.Drawing.RectangleF inner = new System.Drawing.RectangleF();
            inner.X = bounds.X + inset;
            inner.Width = bounds.Width - 2f * inset;
            inner.Y = bounds.Y + inset;
            inner.Height = bounds.Height - 2f * inset;
            LayoutRingSegments(context, layout, inner, data);
            // Cluster membership comes from the inset layout. The next line lays out again on the
            // full bounds, so the shift below is measured from full-size label rectangles.
            System.Collections.ArrayList clusters = BuildClustersFromRect(data, bounds);
            LayoutRingBounds(context, layout, bounds, data);

            float shift = 0f;
            // Indices found in any cluster are skipped. Label positions 0 and 4 add to the shift
            // through ablj, position 9 through abli, and any other position adds nothing.
            for (int index = 0; index < data.muo().Count; index++)
            {
                bool found = false;
                for (int clusterIndex = 0; clusterIndex < clusters.Count; clusterIndex++)
                {
                    System.Collections.ArrayList cluster = (System.Collections.ArrayList)clusters[clusterIndex];
                    for (int item = 0; item < cluster.Count; item++)
                    {
                        if ((int)cluster[item] == index)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    continue;
                }

                DataPoint2 point = data.muo().owb(index);
                LabelInfo label = point.ydg();
                if ((int)label.__n7902699be42c8a8e46fbbb45() == 0 || label.__n7902699be42c8a8e46fbbb45() == (LabelPosition)4)
                {
                    ComputeShiftFromRect(bounds, label.ablj, ref shift);
                }
                else if (label.__n7902699be42c8a8e46fbbb45() == (LabelPosition)9)
                {
                    ComputeShiftFromRect(bounds, label.abli, ref shift);
                }
            }

            // The shift gets the same 30% cap. The casts then truncate it: a shift of 12.7 on a
            // width of 200 gives X += 12 and Width -= 25.
            if (shift > bounds.Width * 0.3f)
            {
                shift = bounds.Width * 0.3f;
            }
            bounds.X += (int)shift;
            bounds.Width -= (int)(shift * 2f);
            bounds.Y += (int)shift;
            bounds.Height -= (int)(shift * 2f);
        }

        // Integer division happens before the cast to double, so an odd width of 201 yields a
        // radius of 100.
        LayoutRingBounds(context, layout, bounds, data);
        AssignPortPoints(data, (double)(bounds.Width / 2));
        System.Collections.ArrayList groups = BuildClustersFromRect(data, bounds);
        // The loop stops after 10 attempts or as soon as no clusters remain. If no attempt places
        // every grouped index, the method simply ends with the last placement.
        for (int attempt = 0; attempt < 10 && groups.Count > 0; attempt++)
        {
            PlaceBranches(data, (double)(bounds.Width / 2), groups);
            // The group lists are copied one level deep, so ArrangeSiblings gets list objects
            // separate from groups that hold the same items.
            System.Collections.ArrayList snapshot = new System.Collections.ArrayList();
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                System.Collections.ArrayList source = (System.Collections.ArrayList)groups[groupIndex];
                System.Collections.ArrayList copy = new System.Collections.ArrayList();
                for (int item = 0; item < source.Count; item++)
                {
                    copy.Add(source[item]);
                }
                snapshot.Add(copy);
            }

            System.Collections.ArrayList placed = new System.Collections.ArrayList();
            ResetBounds(data, groups, bounds, bounds, placed);
            ArrangeSiblings(data, (double)(bounds.Width / 2), snapshot, placed);
            groups = BuildClustersFromRect(data, bounds);

            // This counts the indices across all rebuilt groups, not the number of groups. Success
            // means placed holds exactly that many entries.
            int total = 0;
            foreach (System.Collections.ArrayList group in groups)
            {
                total += group.Count;
            }
            if (placed.Count == total)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Converts the integer rectangle to float and delegates to MeasureRingSweepF.
    /// </summary>
    internal static float MeasureRingSweep(System.Drawing.Rectangle bounds, ChartData data)
    {
        System.Drawing.RectangleF area = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return MeasureRingSweepF(area, data);
    }

    /// <summary>
    /// Returns the shift accumulated by ComputeShift over labels that fall in no cluster. It
    /// returns 0 when there are no slices or every slice is clustered.
    /// </summary>
    internal static float MeasureRingSweepF(System.Drawing.RectangleF bounds, ChartData data)
    {
        System.Collections.ArrayList clusters = BuildClusters(data, bounds);
        float shift = 0f;
        for (int index = 0; index < data.muo().Count; index++)
        {
            // The membership test scans every cluster for each slice, so the cost grows with the
            // slice count times the clustered item count.
            bool found = false;
            for (int clusterIndex = 0; clusterIndex < clusters.Count; clusterIndex++)
            {
                System.Collections.ArrayList cluster = (System.Collections.ArrayList)clusters[clusterIndex];
                for (int item = 0; item < cluster.Count; item++)
                {
                    if ((int)cluster[item] == index)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (found)
            {
                continue;
            }

            DataPoint2 point = data.muo().owb(index);
            LabelInfo label = point.ydg();
            if ((int)label.__n7902699be42c8a8e46fbbb45() == 0 || label.__n7902699be42c8a8e46fbbb45() == (LabelPosition)4)
            {
                ComputeShift(bounds, label.ablj, ref shift);
            }
            else if (label.__n7902699be42c8a8e46fbbb45() == (LabelPosition)9)
            {
                ComputeShift(bounds, label.abli, ref shift);
            }
        }
        return shift;
    }

    /// <summary>
    /// A float-conversion wrapper around LayoutRingSegments.
    /// </summary>
    internal static void LayoutRingBounds(RenderContext context, LayoutContext layout, System.Drawing.Rectangle bounds, ChartData data)
    {
        System.Drawing.RectangleF area = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        LayoutRingSegments(context, layout, area, data);
    }

    /// <summary>
    /// For each slice, computes the mid-angle, the connector point and the label rectangle. It
    /// writes label.ablo (radians), abll (the connector point) and ablj/ablk. It writes abli only
    /// for default positions.
    /// </summary>
    internal static void LayoutRingSegments(RenderContext context, LayoutContext layout, System.Drawing.RectangleF bounds, ChartData data)
    {
        int seriesIndex = data.muz();
        double total = 0d;
        SliceCollection slices = data.muo();
        // Absolute values are summed, so negative slices still take a positive share.
        for (int index = 0; index < slices.Count; index++)
        {
            total += System.Math.Abs(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Angles start at 90 minus the data value and decrease as the loop advances.
        double startAngle = 90f - data.__n624b60c58c9d8bfb6ff1886c();
        double sweep = 0d;
        for (int index = 0; index < slices.Count; index++)
        {
            DataPoint2 point = slices.owb(index);
            LabelInfo label = point.ydg();
            float fontScale;
            if (!label.ablr().agyq().ayjj())
            {
                fontScale = layout.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            else
            {
                fontScale = layout.__nd4735e3a265e16eee03f5971() * 0.175f;
            }
            float maxWidth = layout.__nc6f3ac57944a531490cd3990();

            double ratio;
            // When the total is zero, the ratio falls back to 0.01 instead of dividing by zero.
            if (total == 0d)
            {
                ratio = 0.01;
            }
            else
            {
                ratio = System.Math.Abs(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca()) / total;
            }

            System.Drawing.SizeF size = MeasureCellText(context, layout.ahbh(), seriesIndex, index, ratio, fontScale, maxWidth, 0d);
            sweep = ComputeAngle(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
            // C# % keeps the sign of the dividend, so mid-angles can be negative, within (-360,
            // 360). For example, start 90 with sweep 60 gives 60, and the next slice at start 30
            // with sweep 90 gives -15. This is why both adjust methods test negative ranges.
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double radians = midAngle * System.Math.PI / 180d;
            label.ablo = radians;
            // A percentage becomes a fraction: 10 gives 0.1.
            double explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;

            double radius;
            // Except for kind 44, the radius shrinks so that the exploded slice still fits. With a
            // width of 200 and an explosion of 0.1, the radius is 100/1.1 ≈ 90.9 and the outer
            // edge lands at 100.
            if (layout.__n6b51d431df5d7f141cbececc() != (TokenKind)44)
            {
                radius = bounds.Width / 2d / (1d + explosion);
            }
            else
            {
                radius = bounds.Width / 2d;
            }

            double offset = radius * explosion;
            // The connector sits on the outer edge of the exploded slice. Y is subtracted below
            // because screen y grows downward.
            double connectorX = (explosion + 1d) * radius * System.Math.Cos(radians);
            double connectorY = (explosion + 1d) * radius * System.Math.Sin(radians);
            label.abll = new System.Drawing.PointF((float)(centerX + connectorX), (float)(centerY - connectorY));

            double x = 0d;
            double y = 0d;
            double distance;
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                // The rectangle is centred on the point at half the radius. Because y is later
                // subtracted from centerY, adding half the height raises the top edge by that
                // amount.
                case (LabelPosition)1:
                    distance = offset + radius * 0.5;
                    x = distance * System.Math.Cos(radians);
                    y = distance * System.Math.Sin(radians);
                    x -= size.Width / 2f;
                    y += size.Height / 2f;
                    break;
                // The label sits just inside the rim, and AdjustLabelAnchor pulls the rectangle
                // inward.
                case (LabelPosition)3:
                    distance = offset + radius * 0.97;
                    x = distance * System.Math.Cos(radians);
                    y = distance * System.Math.Sin(radians);
                    AdjustLabelAnchor(ref x, ref y, midAngle, size);
                    break;
                // The label sits just outside the rim. abli keeps this rectangle before any
                // position-9 rotation or push.
                default:
                    distance = offset + radius * 1.03;
                    x = distance * System.Math.Cos(radians);
                    y = distance * System.Math.Sin(radians);
                    AdjustLabelOffset(ref x, ref y, midAngle, size);
                    label.abli = new System.Drawing.RectangleF((float)(centerX + x), (float)(centerY - y), size.Width, size.Height);
                    // Each adjustment applies only when its flag is false: a rotation by a number
                    // of degrees, and a push of radius × value / 500 (a value of 50 on a radius of
                    // 100 adds 10). AdjustLabelOffset still receives the unrotated midAngle.
                    if (label.__n7902699be42c8a8e46fbbb45() == (LabelPosition)9)
                    {
                        if (!label.ablr().__n19581e27de7ced00ff1ce50b())
                        {
                            radians -= label.ablr().__ne7f6c011776e8db7cd330b54() * System.Math.PI / 180d;
                            radians %= 2 * System.Math.PI;
                        }
                        if (!label.ablr().__neb1e33e8a81b697b75855af6())
                        {
                            distance += radius * label.ablr().__n7902699be42c8a8e46fbbb45() / 500d;
                        }
                        x = distance * System.Math.Cos(radians);
                        y = distance * System.Math.Sin(radians);
                        AdjustLabelOffset(ref x, ref y, midAngle, size);
                    }
                    break;
            }

            // Offsets relative to the centre become absolute coordinates, with y flipped.
            x = centerX + x;
            y = centerY - y;
            System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float)x, (float)y, size.Width, size.Height);
            startAngle -= sweep;
            label.ablj = labelBounds;
            label.ablk = labelBounds;
        }
    }

    /// <summary>
    /// Moves a label rectangle so that it sits outside the ring point. Angle 90 or -270 is the top,
    /// -90 the bottom, and 0 or -180 the sides. The x shift ramps over 45-degree bands near the top
    /// and bottom and is a full width on the left side. For example, at -90 the label moves left by
    /// half its width so it is centred below the point.
    /// </summary>
    private static void AdjustLabelOffset(ref double x, ref double y, double angle, System.Drawing.SizeF size)
    {
        if (angle <= -67.5 && angle >= -112.5)
        {
            x = x - (-67.5 - angle) * size.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            x = x - size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x = x - (angle + 292.5) * size.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            x = x - (angle - 67.5) * size.Width / 45d;
        }

        // Only the first matching band applies, because each returns. Adding a full height puts
        // the label above the point, which happens in the upper bands. Between -45 and -135
        // nothing is added, so the label hangs below the point. At angle 0 with a height of 20, y
        // grows by 10, centring the label vertically.
        if (angle <= -135d && angle >= -225d)
        {
            y = y + (-135d - angle) * size.Height / 90d;
            return;
        }
        if (angle <= -225d && angle >= -315d)
        {
            y = y + size.Height;
            return;
        }
        if (angle <= 90d && angle >= 45d)
        {
            y = y + size.Height;
            return;
        }
        if (angle < -315d && angle >= -360d)
        {
            y = y + (angle + 405d) * size.Height / 90d;
            return;
        }
        if (angle <= 45d && angle >= -45d)
        {
            y = y + (angle + 45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// Moves a label rectangle inward from a point on the rim. At 0 it moves left by a full width
    /// and down to centre; at -90 it is centred horizontally and sits above the point. At -180 x is
    /// unchanged, so the label extends right, toward the centre.
    /// </summary>
    private static void AdjustLabelAnchor(ref double x, ref double y, double angle, System.Drawing.SizeF size)
    {
        if (angle >= -112.5 && angle <= -67.5)
        {
            x = x - (angle + 112.5) * size.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x = x - (-247.5 - angle) * size.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            x = x - (112.5 - angle) * size.Width / 45d;
        }
        else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
        {
            x = x - size.Width;
        }

        // The vertical bands overlap only at their edges, and the first match wins. Near the top,
        // y gets no change, so the label hangs below the point.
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
            y = y + (angle + 202.5) * size.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            y = y + size.Height;
        }
    }
}
