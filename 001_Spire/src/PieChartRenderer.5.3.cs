/*
 * Draws multi-series doughnut charts as concentric rings, one ring per series, and lays out their
 * slice labels. DrawSegments and DrawRings each make two passes over the series list. The first
 * pass builds, fills and outlines one closed ring-segment path per nonzero point, widening a
 * shared rectangle outward by one ring per series. The second pass measures each point's text
 * block and centres it on the middle of its ring and sweep. DrawRings also shrinks the radius by
 * 15% and pushes every slice of the outermost series outward along its bisector. DrawBands shrinks
 * the plot bounds to make room for outside labels, then repeats label stacking and leader-line
 * attachment for up to ten rounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Series 0 becomes the innermost ring. The start angle and hole percentage are read from the
    /// first series only and applied to every ring.
    /// </summary>
    private static void DrawSegments(RenderContext context, ChartModel2 chartData, Rectangle bounds, IList seriesList)
    {
        ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];
        int startAngle = firstSeries.Rotation2();
        int holeSize = firstSeries.MinDelay();
        // Only the width sets the radius; the height is used only to find the centre.
        double outerRadius = bounds.Width / 2d;
        // Example: width 200 and a hole value of 50 give outer 100 and inner 50. With two series,
        // ringWidth is 25, so ring 0 spans radii 50–75 and ring 1 spans 75–100.
        double innerRadius = outerRadius * holeSize / 100d;
        double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;

        // Shrinks the outer square by (outer - inner) on every side, so this rectangle
        // circumscribes the hole and is the inner arc of the first ring.
        RectangleF ringRect = new RectangleF((float)(centerX - outerRadius), (float)(centerY - outerRadius), (float)(2d * outerRadius), (float)(2d * outerRadius));
        ringRect.X += (float)(outerRadius - innerRadius);
        ringRect.Y += (float)(outerRadius - innerRadius);
        ringRect.Width -= 2f * (float)(outerRadius - innerRadius);
        ringRect.Height -= 2f * (float)(outerRadius - innerRadius);
        // radius holds the inner radius of the ring being drawn and is kept in step with ringRect;
        // both grow by ringWidth after each series.
        double radius = innerRadius;

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
            series.IndexInParent();
            // Absolute values are summed, so a negative point takes a share by its magnitude.
            double total = 0d;
            DataSeries values = series.Values2();
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n3fdba35f04dc8c462986c992());
            }

            // GDI+ arc angles run clockwise from three o'clock with y pointing down. Subtracting
            // 90 makes a rotation of 0 start at twelve o'clock.
            double angle = startAngle - 90f;
            double sweep = 0d;
            for (int pointIndex = 0; pointIndex < values.Count; pointIndex++)
            {
                DataPoint point = values.hvu(pointIndex);
                double value = values.__n5feceb66ffc86f38d952786c(pointIndex).__n3fdba35f04dc8c462986c992();
                // Zero points draw nothing and do not advance the angle.
                if (value == 0d)
                {
                    continue;
                }

                sweep = ComputeSweepAngle(value, total);
                // A value too small to yield any angle still gets 0.001 degrees, so its arc is not
                // degenerate.
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = GeometryHelper.CloneRectangleF(ringRect);
                path.AddArc(innerArc, (float)angle, (float)sweep);

                // Converts the clockwise GDI+ angle into a counterclockwise trig angle (360 − a)
                // and subtracts the sine because screen y grows downward. Example: angle −90 with
                // sweep 90 ends at 0, so radians is 2π and the point lies at (centerX + r,
                // centerY).
                double radians = (360d - angle - sweep) * Math.PI / 180d;
                PointF innerEnd = new PointF(
                    (float)(centerX + radius * Math.Cos(radians)),
                    (float)(centerY - radius * Math.Sin(radians)));
                PointF outerEnd = new PointF(
                    (float)(centerX + (radius + ringWidth) * Math.Cos(radians)),
                    (float)(centerY - (radius + ringWidth) * Math.Sin(radians)));
                path.AddLine(innerEnd, outerEnd);

                RectangleF outerArc = GeometryHelper.CloneRectangleF(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                // The outer arc runs backward from the end angle to the start angle. The path then
                // goes inner arc, end edge, outer arc reversed, start edge, and returns to where
                // it began, giving one closed outline.
                path.AddArc(outerArc, (float)(angle + sweep), -(float)sweep);

                radians = (360d - angle) * Math.PI / 180d;
                PointF innerStart = new PointF(
                    (float)(centerX + radius * Math.Cos(radians)),
                    (float)(centerY - radius * Math.Sin(radians)));
                PointF outerStart = new PointF(
                    (float)(centerX + (radius + ringWidth) * Math.Cos(radians)),
                    (float)(centerY - (radius + ringWidth) * Math.Sin(radians)));
                path.AddLine(outerStart, innerStart);

                // The brush is built from the slice's own path bounds, then the slice is filled
                // before its outline is stroked.
                RectangleF pathBounds = GeometryConverter.GetPathBounds(path);
                Brush brush = BrushFactory.ath(point.clt(), pathBounds);
                context.__n5feceb66ffc86f38d952786c(brush, path);
                Pen pen = StrokeDrawing.CreatePen(point.clu());
                context.__n5feceb66ffc86f38d952786c(pen, path);
                // The angle advances only for slices that were drawn, so the next slice starts
                // where this one ended.
                angle += sweep;
            }

            // Moves to the next ring out: both the radius and the arc rectangle grow by one ring
            // width on every side.
            radius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The label width limit is 20% of a chart-level value unless chartData.msd() reports true,
        // in which case it is the full diameter.
        float maxTextWidth;
        if (!chartData.msd().__n19581e27de7ced00ff1ce50b())
        {
            maxTextWidth = chartData.__n5feceb66ffc86f38d952786c() * 0.2f;
        }
        else
        {
            maxTextWidth = (float)(2d * outerRadius);
        }
        float textScale = chartData.__n6b86b273ff34fce19d6b804e();

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
            int seriesNumber = series.IndexInParent();
            DataSeries values = series.Values2();
            double angle = startAngle - 90f;
            double sweep = 0d;
            double total = 0d;
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n3fdba35f04dc8c462986c992());
            }

            // Labels sit at the middle of their ring. Example: inner 50, ringWidth 25, series 1
            // gives 50 + 25 + 12.5 = 87.5.
            double labelRadius = innerRadius + seriesIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < values.Count; pointIndex++)
            {
                double value = values.__n5feceb66ffc86f38d952786c(pointIndex).__n3fdba35f04dc8c462986c992();
                if (value == 0d)
                {
                    continue;
                }

                // ratio is the point's share of the series' absolute total; for example, 30 of 120
                // gives 0.25. It is passed to both MeasureTextBlock and DrawTextBlock.
                double ratio;
                if (total == 0d)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = Math.Abs(value) / total;
                }

                SizeF textSize = MeasureTextBlock(context, chartData.msc(), seriesNumber, pointIndex, ratio, maxTextWidth, textScale, 0d);
                // No 0.001 minimum is applied here. Otherwise the angle advances exactly as in the
                // drawing pass, so each label follows its slice.
                sweep = ComputeSweepAngle(value, total);

                // Uses the slice's bisector. Half the text size is subtracted so the block is
                // centred on the point at labelRadius.
                double radians = (360d - angle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + labelRadius * Math.Cos(radians) - textSize.Width / 2f;
                double labelY = centerY - labelRadius * Math.Sin(radians) - textSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
                DrawTextBlock(context, chartData, seriesNumber, pointIndex, ratio, labelRect, 0d);
                angle += sweep;
            }
        }
    }

    /// <summary>
    /// Same two-pass ring drawing as DrawSegments, but it leaves a margin so that slices of the
    /// last series can be offset outward.
    /// </summary>
    private static void DrawRings(RenderContext context, ChartModel2 chartData, Rectangle bounds, IList seriesList)
    {
        double explodeRatio = 0.15f;
        ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];
        int startAngle = firstSeries.Rotation2();
        int holeSize = firstSeries.MinDelay();
        double outerRadius = bounds.Width / 2d;
        // Example: width 200 gives an offset of 15 and an outer radius of 85. A hole value of 50
        // then gives inner 42.5, and with two series ringWidth is 21.25.
        double explodeOffset = explodeRatio * outerRadius;
        outerRadius -= explodeOffset;
        double innerRadius = outerRadius * holeSize / 100d;
        double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = innerRadius;

        // Unlike DrawSegments, the rectangle is built directly around the inner circle of the
        // first ring.
        RectangleF ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - radius);
        ringRect.Y = (float)(centerY - radius);
        ringRect.Width = (float)(2d * radius);
        ringRect.Height = (float)(2d * radius);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
            series.IndexInParent();
            double total = 0d;
            DataSeries values = series.Values2();
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n3fdba35f04dc8c462986c992());
            }

            double angle = startAngle - 90f;
            double sweep = 0d;
            for (int pointIndex = 0; pointIndex < values.Count; pointIndex++)
            {
                DataPoint point = values.hvu(pointIndex);
                double value = values.__n5feceb66ffc86f38d952786c(pointIndex).__n3fdba35f04dc8c462986c992();
                if (value == 0d)
                {
                    continue;
                }

                sweep = ComputeSweepAngle(value, total);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                // Only the outermost series is exploded. Its centre and rectangle are rebuilt from
                // the true bounds centre for every slice, so offsets do not accumulate. radius
                // here is still the inner radius of that ring.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double midRadians = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    centerX = bounds.X + bounds.Width / 2d + explodeOffset * Math.Cos(midRadians);
                    centerY = bounds.Y + bounds.Height / 2d - explodeOffset * Math.Sin(midRadians);
                    ringRect.X = (float)(centerX - radius);
                    ringRect.Y = (float)(centerY - radius);
                    ringRect.Width = (float)(2d * radius);
                    ringRect.Height = (float)(2d * radius);
                }

                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = GeometryHelper.CloneRectangleF(ringRect);
                path.AddArc(innerArc, (float)angle, (float)sweep);

                double radians = (360d - angle - sweep) * Math.PI / 180d;
                PointF innerEnd = new PointF(
                    (float)(centerX + radius * Math.Cos(radians)),
                    (float)(centerY - radius * Math.Sin(radians)));
                PointF outerEnd = new PointF(
                    (float)(centerX + (radius + ringWidth) * Math.Cos(radians)),
                    (float)(centerY - (radius + ringWidth) * Math.Sin(radians)));
                path.AddLine(innerEnd, outerEnd);

                RectangleF outerArc = GeometryHelper.CloneRectangleF(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                path.AddArc(outerArc, (float)(angle + sweep), -(float)sweep);

                radians = (360d - angle) * Math.PI / 180d;
                PointF innerStart = new PointF(
                    (float)(centerX + radius * Math.Cos(radians)),
                    (float)(centerY - radius * Math.Sin(radians)));
                PointF outerStart = new PointF(
                    (float)(centerX + (radius + ringWidth) * Math.Cos(radians)),
                    (float)(centerY - (radius + ringWidth) * Math.Sin(radians)));
                path.AddLine(outerStart, innerStart);

                RectangleF pathBounds = GeometryConverter.GetPathBounds(path);
                Brush brush = BrushFactory.ath(point.clt(), pathBounds);
                context.__n5feceb66ffc86f38d952786c(brush, path);
                Pen pen = StrokeDrawing.CreatePen(point.clu());
                context.__n5feceb66ffc86f38d952786c(pen, path);
                angle += sweep;
            }

            radius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The last exploded slice left the centre shifted, so it is restored before labels for the
        // inner rings are placed.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;

        float maxTextWidth;
        if (!chartData.msd().__n19581e27de7ced00ff1ce50b())
        {
            maxTextWidth = chartData.__n5feceb66ffc86f38d952786c() * 0.2f;
        }
        else
        {
            // After the loop, radius equals innerRadius plus all ring widths, which is the reduced
            // outer radius. This gives a limit of 170 in the example above.
            maxTextWidth = (float)(2d * radius);
        }
        float textScale = chartData.__n6b86b273ff34fce19d6b804e();

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
            int seriesNumber = series.IndexInParent();
            DataSeries values = series.Values2();
            double angle = startAngle - 90f;
            double sweep = 0d;
            double total = 0d;
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n3fdba35f04dc8c462986c992());
            }

            // radius is reused as the label radius at the middle of the current ring.
            radius = innerRadius + seriesIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < values.Count; pointIndex++)
            {
                double value = values.__n5feceb66ffc86f38d952786c(pointIndex).__n3fdba35f04dc8c462986c992();
                if (value == 0d)
                {
                    continue;
                }

                double ratio;
                if (total == 0d)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = Math.Abs(value) / total;
                }

                SizeF textSize = MeasureTextBlock(context, chartData.msc(), seriesNumber, pointIndex, ratio, maxTextWidth, textScale, 0d);
                sweep = ComputeSweepAngle(value, total);

                // Applies the same bisector offset as the drawn slice, so labels of the outermost
                // ring move with their exploded slices.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double midRadians = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    centerX = bounds.X + bounds.Width / 2d + explodeOffset * Math.Cos(midRadians);
                    centerY = bounds.Y + bounds.Height / 2d - explodeOffset * Math.Sin(midRadians);
                }

                double radians = (360d - angle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + radius * Math.Cos(radians) - textSize.Width / 2f;
                double labelY = centerY - radius * Math.Sin(radians) - textSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
                DrawTextBlock(context, chartData, seriesNumber, pointIndex, ratio, labelRect, 0d);
                angle += sweep;
            }
        }
    }

    /// <summary>
    /// bounds is passed by reference and may be shrunk to leave room for labels placed outside the
    /// pie.
    /// </summary>
    internal static void DrawBands(RenderContext context, ChartModel2 chartData, ref Rectangle bounds, ChartSeries2 series)
    {
        PlaceLabelsInRectangle(context, chartData, bounds, series);
        // The inset step runs only when the series' presentation flag is true; otherwise labels
        // are laid out in the bounds as given.
        if (series.Presentation().msd().__n19581e27de7ced00ff1ce50b())
        {
            // The radius is capped at 30% of the width. Example: width 400 limits it to 120.
            float radius = MeasureRadius(bounds, series);
            if (radius > bounds.Width * 0.3f)
            {
                radius = bounds.Width * 0.3f;
            }

            // Labels are placed once inside the bounds inset by that radius on every side.
            // Clusters are then collected against the full bounds, before labels are placed in
            // them again.
            RectangleF pieArea = default(RectangleF);
            pieArea.X = bounds.X + radius;
            pieArea.Width = bounds.Width - 2f * radius;
            pieArea.Y = bounds.Y + radius;
            pieArea.Height = bounds.Height - 2f * radius;
            PlaceLabels(context, chartData, pieArea, series);
            ArrayList clusters = CollectClustersFromRect(series, bounds);
            PlaceLabelsInRectangle(context, chartData, bounds, series);

            float inset = 0f;
            // Points already in any cluster are skipped; the remaining points contribute to the
            // inset.
            for (int pointIndex = 0; pointIndex < series.Values2().Count; pointIndex++)
            {
                bool inCluster = false;
                for (int clusterIndex = 0; clusterIndex < clusters.Count; clusterIndex++)
                {
                    ArrayList cluster = (ArrayList)clusters[clusterIndex];
                    for (int k = 0; k < cluster.Count; k++)
                    {
                        if ((int)cluster[k] == pointIndex)
                        {
                            inCluster = true;
                            break;
                        }
                    }
                    if (inCluster)
                    {
                        break;
                    }
                }
                if (inCluster)
                {
                    continue;
                }

                DataPoint point = series.Values2().hvu(pointIndex);
                SliceLabel label = point.clw();
                // OutsideEnd and BestFit labels are measured through cjw. Other labels use cjv
                // unless both ckd() flags are true. NudgeFromRect gets inset by reference and can
                // update it.
                if (label.__n7902699be42c8a8e46fbbb45() == LabelPlacement.OutsideEnd
                    || label.__n7902699be42c8a8e46fbbb45() == LabelPlacement.BestFit)
                {
                    NudgeFromRect(bounds, label.cjw, ref inset);
                }
                else if (!label.ckd().__n19581e27de7ced00ff1ce50b() || !label.ckd().__n4a44dc15364204a80fe80e90())
                {
                    NudgeFromRect(bounds, label.cjv, ref inset);
                }
            }

            // The cap keeps at least 40% of the width. Example: width 400 and inset 150 → 120, so
            // X grows by 120 and Width shrinks by 240.
            if (inset > bounds.Width * 0.3f)
            {
                inset = bounds.Width * 0.3f;
            }
            // Casts truncate toward zero, so an inset of 12.7 moves X by 12 and reduces Width by
            // (int)25.4 = 25.
            bounds.X += (int)inset;
            bounds.Width -= (int)(inset * 2f);
            bounds.Y += (int)inset;
            bounds.Height -= (int)(inset * 2f);
        }

        PlaceLabelsInRectangle(context, chartData, bounds, series);
        // bounds.Width / 2 is integer division before the cast; for example, 201 gives 100.
        BuildLeaderLines(series, (double)(bounds.Width / 2));
        ArrayList groups = CollectClustersFromRect(series, bounds);
        // At most ten rounds are made. If labels still fail to place, the method ends with the
        // last layout.
        for (int attempt = 0; attempt < 10; attempt++)
        {
            if (groups.Count <= 0)
            {
                return;
            }

            StackLabelColumns(series, (double)(bounds.Width / 2), groups);
            // Each group is copied into a new list. AttachLeaderLines then receives the membership
            // as it stood before LayoutGroups, separate from the lists passed to LayoutGroups.
            ArrayList snapshot = new ArrayList();
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                ArrayList source = (ArrayList)groups[groupIndex];
                ArrayList copy = new ArrayList();
                for (int k = 0; k < source.Count; k++)
                {
                    copy.Add(source[k]);
                }
                snapshot.Add(copy);
            }

            ArrayList placed = new ArrayList();
            LayoutGroups(series, groups, bounds, bounds, placed);
            AttachLeaderLines(series, (double)(bounds.Width / 2), snapshot, placed);
            groups = CollectClustersFromRect(series, bounds);

            // Stops early once the number of labels placed this round equals the number still
            // found in clusters.
            int total = 0;
            foreach (ArrayList remaining in groups)
            {
                total += remaining.Count;
            }
            if (placed.Count == total)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Converts the integer bounds to a RectangleF and returns ComputeRadialExtent's result;
    /// DrawBands uses it as the label inset.
    /// </summary>
    internal static float MeasureRadius(Rectangle bounds, ChartSeries2 series)
    {
        RectangleF area = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return ComputeRadialExtent(area, series);
    }
}
