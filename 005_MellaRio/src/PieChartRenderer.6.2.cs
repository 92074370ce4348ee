/*
 * Lays out the slices and data labels of a pie ring inside a rectangle. When overlap avoidance is
 * on, it also shrinks that rectangle so outside labels fit, then spreads clustered labels apart.
 * LayoutRing drives the process and calls LayoutRingBounds and LayoutSectors several times. Each
 * of those calls rewrites the bounds, clipBounds and midAngle of every label, and later steps
 * measure the label bounds from the most recent layout. LayoutSectors places labels in a y-up
 * frame centred on the pie and converts them to screen coordinates only at the end. The two anchor
 * helpers shift the text's corner so it sits beyond or within the slice edge.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Final pie bounds reach the caller through ref. When overlap avoidance is enabled, the bounds
    /// shrink on each side by how far non-clustered outside labels reach, capped at 30% of the
    /// width. Label spreading then runs up to ten times. It stops early when no clusters remain, or
    /// when the number of moved labels equals the number of entries still clustered.
    /// </summary>
    internal static void LayoutRing(RenderContext context, PlotArea2 plotArea, ref Rectangle bounds, Series2 series)
    {
        ArrayList clusters;
        LayoutRingBounds(context, plotArea, bounds, series);
        if (series.GetChart().GetOptions().GetAvoidOverlap())
        {
            // The trial span is measured on the layout just made and capped the same way. For
            // example, a width of 400 caps the span at 120.
            float span = ComputeSpan(bounds, series);
            if (span > bounds.Width * 0.3f)
            {
                span = bounds.Width * 0.3f;
            }
            RectangleF inner = new RectangleF();
            inner.X = bounds.X + span;
            inner.Width = bounds.Width - 2f * span;
            inner.Y = bounds.Y + span;
            inner.Height = bounds.Height - 2f * span;
            // Lays out a trial pie shrunk by the span, so labels are positioned as though room had
            // already been left for them.
            LayoutSectors(context, plotArea, inner, series);
            // Clusters come from the shrunk trial layout. The full-size relayout below only
            // refreshes label bounds, while these clusters still decide which labels the loop
            // skips.
            clusters = FindClusters(series, bounds);
            LayoutRingBounds(context, plotArea, bounds, series);
            float gap = 0f;
            // Only labels outside every cluster whose state is Automatic or OutsideEnd feed the
            // gap. Clustered labels are handled by the spreading loop instead.
            for (int pointIndex = 0; pointIndex < series.GetDataPoints().Count; pointIndex++)
            {
                bool clustered = false;
                for (int i = 0; i < clusters.Count; i++)
                {
                    ArrayList cluster = (ArrayList)clusters[i];
                    for (int j = 0; j < cluster.Count; j++)
                    {
                        if ((int)cluster[j] == pointIndex)
                        {
                            clustered = true;
                            break;
                        }
                    }
                    if (clustered)
                    {
                        break;
                    }
                }
                if (clustered)
                {
                    continue;
                }
                DataPoint2 point = series.GetDataPoints().GetPoint(pointIndex);
                DocumentRenderer label = point.GetDataLabel();
                if (label.GetState() == LabelPosition2.Automatic || label.GetState() == LabelPosition2.OutsideEnd)
                {
                    MeasureGap(bounds, label.bounds, ref gap);
                }
            }
            if (gap > bounds.Width * 0.3f)
            {
                gap = bounds.Width * 0.3f;
            }
            // The gap is truncated when applied. A gap of 10.6 moves X by 10 but shrinks Width by
            // 21.
            bounds.X += (int)gap;
            bounds.Width -= (int)(gap * 2f);
            bounds.Y += (int)gap;
            bounds.Height -= (int)(gap * 2f);
        }
        // Lays out again because the bounds may have shrunk, and every following step reads these
        // label bounds.
        LayoutRingBounds(context, plotArea, bounds, series);
        // The radius passed here uses integer halving, so a width of 301 gives 150.
        PositionLabels(series, (double)(bounds.Width / 2));
        clusters = FindClusters(series, bounds);
        int attempt = 0;
        while (attempt < 10 && clusters.Count > 0)
        {
            ArrangeLabelColumn(series, (double)(bounds.Width / 2), clusters);
            // ArrangeLabelPairs receives its own copies of the cluster lists, separate from the
            // lists handed to ResetLabelPositions.
            ArrayList copies = new ArrayList();
            for (int i = 0; i < clusters.Count; i++)
            {
                ArrayList cluster = (ArrayList)clusters[i];
                ArrayList copy = new ArrayList();
                for (int j = 0; j < cluster.Count; j++)
                {
                    copy.Add(cluster[j]);
                }
                copies.Add(copy);
            }
            ArrayList moved = new ArrayList();
            ResetLabelPositions(series, clusters, bounds, bounds, moved);
            ArrangeLabelPairs(series, (double)(bounds.Width / 2), copies, moved);
            clusters = FindClusters(series, bounds);
            int total = 0;
            foreach (ArrayList cluster in clusters)
            {
                total += cluster.Count;
            }
            // The boxed point indices of all remaining clusters are counted against the labels
            // reported as moved.
            if (moved.Count == total)
            {
                return;
            }
            attempt++;
        }
    }

    internal static float ComputeSpan(Rectangle bounds, Series2 series)
    {
        return ComputeSpan(MathHelper.ToRectangleF(bounds), series);
    }

    /// <summary>
    /// Each non-clustered Automatic or OutsideEnd label's bounds go to MeasureGap, which updates
    /// the running span. An empty series, or one whose labels are all clustered, returns 0.
    /// </summary>
    internal static float ComputeSpan(RectangleF bounds, Series2 series)
    {
        ArrayList clusters = FindClusters(series, bounds);
        float span = 0f;
        for (int pointIndex = 0; pointIndex < series.GetDataPoints().Count; pointIndex++)
        {
            bool clustered = false;
            for (int i = 0; i < clusters.Count; i++)
            {
                ArrayList cluster = (ArrayList)clusters[i];
                for (int j = 0; j < cluster.Count; j++)
                {
                    if ((int)cluster[j] == pointIndex)
                    {
                        clustered = true;
                        break;
                    }
                }
                if (clustered)
                {
                    break;
                }
            }
            if (clustered)
            {
                continue;
            }
            DataPoint2 point = series.GetDataPoints().GetPoint(pointIndex);
            DocumentRenderer label = point.GetDataLabel();
            if (label.GetState() == LabelPosition2.Automatic || label.GetState() == LabelPosition2.OutsideEnd)
            {
                MeasureGap(bounds, label.bounds, ref span);
            }
        }
        return span;
    }

    /// <summary>
    /// The rectangle is passed by value, so the caller's bounds are left unchanged.
    /// </summary>
    internal static void LayoutRingBounds(RenderContext context, PlotArea2 plotArea, Rectangle bounds, Series2 series)
    {
        RectangleF rectangleF = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        LayoutSectors(context, plotArea, rectangleF, series);
    }

    /// <summary>
    /// Slices run clockwise from the top, offset by the series' first slice angle. Each label gets
    /// its mid-slice angle in radians plus its bounds and clipBounds in screen coordinates.
    /// </summary>
    internal static void LayoutSectors(RenderContext context, PlotArea2 plotArea, RectangleF bounds, Series2 series)
    {
        int seriesIndex = series.GetIndex();
        double total = 0d;
        DataPointList points = series.GetDataPoints();
        for (int i = 0; i < points.Count; i++)
        {
            // Absolute values are used so that negative values still take a positive share of the
            // pie.
            total += Math.Abs(points.GetEntry(i).GetValue());
        }
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double startAngle = 90f - series.GetFirstSliceAngle();
        double sweep = 0d;
        double reverseAngle = -startAngle;
        float textScale = plotArea.GetTextScale();
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.GetPoint(index);
            DocumentRenderer label = point.GetDataLabel();
            float fontSize;
            if (!label.GetSource().GetManualLayout().GetIsEnabled())
            {
                // Labels without manual layout get a text size of 0.2 of the base font size, and
                // labels with it get 0.175.
                fontSize = plotArea.GetBaseFontSize() * 0.2f;
            }
            else
            {
                fontSize = plotArea.GetBaseFontSize() * 0.175f;
            }
            double ratio;
            // A zero total would divide by zero, so each slice is measured with a fixed ratio of
            // 0.01 instead.
            if (total == 0d)
            {
                ratio = 0.01;
            }
            else
            {
                ratio = Math.Abs(points.GetEntry(index).GetValue()) / total;
            }
            SizeF textSize = MeasureText(context, plotArea.GetTextFormat(), seriesIndex, index, ratio, fontSize, textScale, 0d);
            sweep = ComputeSweepAngle(points.GetEntry(index).GetValue(), total);
            // C# % keeps the sign of the dividend, so angles below zero stay negative. With a
            // first slice angle of 0 and 90-degree sweeps, the first midpoint is 45 and the next
            // is -45.
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double midRadians = midAngle * Math.PI / 180d;
            label.midAngle = midRadians;
            double explosion = point.GetExplosion() / 100f;
            double radius;
            // The radius reserves room for explosion. A width of 200 with 25% explosion gives a
            // radius of 80 and an offset of 20, so the slice still reaches 100. The Texture chart
            // type skips this reservation.
            if (plotArea.GetChartType() != TokenKind.Texture)
            {
                radius = bounds.Width / 2d / (1d + explosion);
            }
            else
            {
                radius = bounds.Width / 2d;
            }
            double offset = radius * explosion;
            double labelX = 0d;
            double labelY = 0d;
            bool placed = false;
            LabelPosition2 position = label.GetState();
            // This loop runs at most twice, because only the fallback branch can leave the label
            // unplaced and that branch switches the position to OutsideEnd.
            while (!placed)
            {
                double distance;
                if (position == LabelPosition2.Center)
                {
                    distance = offset + radius * 0.5;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    labelX -= textSize.Width / 2f;
                    // Y points up here, so adding the height lifts the top edge and centres the
                    // text on the point.
                    labelY += textSize.Height / 2f;
                    placed = true;
                }
                else if (position == LabelPosition2.InsideEnd)
                {
                    distance = offset + radius * 0.96;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    AdjustInnerAnchor(ref labelX, ref labelY, midAngle, textSize);
                    placed = true;
                }
                else if (position == LabelPosition2.OutsideEnd || position == LabelPosition2.Custom)
                {
                    distance = offset + radius * 1.04;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    AdjustOuterAnchor(ref labelX, ref labelY, midAngle, textSize);
                    placed = true;
                }
                else
                {
                    distance = offset + radius * 0.96;
                    labelX = distance * Math.Cos(midRadians);
                    labelY = distance * Math.Sin(midRadians);
                    AdjustInnerAnchor(ref labelX, ref labelY, midAngle, textSize);
                    RectangleF candidate = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
                    if (IsLabelClear(context, (float)reverseAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, candidate, label))
                    {
                        placed = true;
                    }
                    else
                    {
                        PointF anchor = ComputeLabelAnchor(context, (float)reverseAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, textSize, label);
                        // PointF.IsEmpty is true for (0,0), so an anchor exactly at the pie centre
                        // counts as not found.
                        if (!anchor.IsEmpty)
                        {
                            labelX = anchor.X;
                            labelY = anchor.Y;
                            placed = true;
                        }
                        else
                        {
                            position = LabelPosition2.OutsideEnd;
                        }
                    }
                }
            }
            // Converts the pie-relative, y-up coordinates to screen coordinates, where y grows
            // downward.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            // For Custom labels, the label source receives the rounded computed rectangle and
            // applies it. Its resulting location becomes the label position.
            if (label.GetState() == LabelPosition2.Custom)
            {
                label.GetSource().layoutBounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(textSize.Width), MathHelper.Round(textSize.Height));
                label.GetSource().Apply();
                labelX = label.GetSource().location.X;
                labelY = label.GetSource().location.Y;
            }
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
            // Both angles move by the same sweep, so reverseAngle always equals -startAngle.
            reverseAngle += sweep;
            startAngle -= sweep;
            label.bounds = labelBounds;
            label.clipBounds = labelBounds;
        }
    }

    /// <summary>
    /// The label's corner is shifted so the text grows outward from the pie at the given angle in
    /// degrees. Near the bottom (-90) and top (-270 or 90), the shift blends linearly. For example,
    /// at -90 the text moves left by half its width, while at -67.5 it does not move.
    /// </summary>
    private static void AdjustOuterAnchor(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle <= -67.5 && angle >= -112.5)
        {
            x = x - (-67.5 - angle) * size.Width / 45;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            x = x - size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x = x - (angle - -292.5) * size.Width / 45;
        }
        else if (angle >= 67.5 && angle <= 90)
        {
            x = x - (angle - 67.5) * size.Width / 45;
        }

        // Texts on the upper side are lifted by their full height. On the sides, the lift blends:
        // at -180 and at 0 it is half the height. Between -45 and -135 there is no lift, so the
        // text hangs below the point.
        if (angle <= -135 && angle >= -225)
        {
            y = y + (-135 - angle) * size.Height / 90;
        }
        else if (angle <= -225 && angle >= -315)
        {
            y = y + size.Height;
        }
        else if (angle <= 90 && angle >= 45)
        {
            y = y + size.Height;
        }
        else if (angle < -315 && angle >= -360)
        {
            y = y + (angle - -405) * size.Height / 90;
        }
        else if (angle <= 45 && angle >= -45)
        {
            y = y + (angle - -45) * size.Height / 90;
        }
    }

    /// <summary>
    /// The text is shifted to grow toward the pie centre. On the right side, the corner moves left
    /// by the full width. On the left side it does not move. Near the top and bottom, the shift
    /// blends; at -90 it moves left by half the width.
    /// </summary>
    private static void AdjustInnerAnchor(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle >= -112.5 && angle <= -67.5)
        {
            x = x - (angle - -112.5) * size.Width / 45;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x = x - (-247.5 - angle) * size.Width / 45;
        }
        else if (angle > 67.5 && angle <= 90)
        {
            x = x - (112.5 - angle) * size.Width / 45;
        }
        else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
        {
            x = x - size.Width;
        }

        // Around 0 and -180, the lift blends; at 0 it is half the height. The lower half takes a
        // full lift so the text sits above the point. The upper half takes none, so the text hangs
        // below the point toward the centre.
        if (angle >= -22.5 && angle <= 22.5)
        {
            y = y + (22.5 - angle) * size.Height / 45;
        }
        else if (angle <= -337.5)
        {
            y = y + (-337.5 - angle) * size.Height / 45;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            y = y + (angle - -202.5) * size.Height / 45;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            y = y + size.Height;
        }
    }
}
