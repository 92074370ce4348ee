/*
 * Builds a pie chart with a side bar for one series. The data points are split into a pie group
 * and a bar group, and the first pie slot holds the bar group's total. Each point receives fill
 * and outline geometry for its sector or bar segment. The series then gets connector lines from
 * that aggregate sector to the bar's corners, and a label is placed and drawn for every nonzero
 * pie slot and bar segment. Sector angles follow the clockwise degree convention of
 * GraphicsPath.AddPie, while label positions are computed with y pointing up and flipped to screen
 * coordinates at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// All geometry is appended to the points' shapes and outlines and to the series lines rather
    /// than returned, so the method has effects beyond drawing labels.
    /// </summary>
    private static void DrawPieLabels(RenderContext context, PlotArea2 plotArea, Rectangle bounds, Series2 series)
    {
        int pieRadius = plotArea.GetPieRadius();
        int barSize = plotArea.GetSecondaryWidth();
        int gapWidth = plotArea.GetGapWidth();
        DataPoint2 otherPoint = series.GetOtherPoint();
        // Leftover width is split evenly on both sides. For example, X 0, width 400, pie radius
        // 100, gap 50 and bar 60 give margin 90, pie centre 145 and bar left edge 295, which
        // leaves exactly the 50-pixel gap after the pie's right edge at 245.
        int margin = bounds.Width - (2 * pieRadius + gapWidth + barSize);
        int pieCenterX = bounds.X + margin / 2 + pieRadius;
        int pieCenterY = bounds.Y + bounds.Height / 2;
        int barX = bounds.Right - margin / 2 - barSize;
        int barCenterY = pieCenterY;
        plotArea.GetFont();
        int seriesIndex = series.GetIndex();
        DataPointList points = series.GetDataPoints();
        int count = points.Count;

        int pieCount;
        int barCount;
        // A single point goes into both groups, so it fills the whole pie through slot 0 and the
        // whole bar.
        if (count == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            // Without a usable split value, about a third of the points go to the bar; for
            // example, 6 points give 2 bar points. A split value is truncated and capped at the
            // point count, and a value below 1 truncates to 0 bar points.
            if (series.GetSplitType() == 0 || series.GetSplitValue() <= 0d)
            {
                barCount = MathHelper.Round(count / 3f);
            }
            else
            {
                barCount = (int)series.GetSplitValue();
                if (barCount > count)
                {
                    barCount = count;
                }
            }
            // The extra slot is slot 0 of the pie, which stands for the whole bar group.
            pieCount = count - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double total = 0d;
        // Points fill pie slots 1 onward in order, and the rest fill the bar. With 6 points and
        // pieCount 5, points 0 to 3 go to pie slots 1 to 4, and points 4 and 5 go to bar slots 0
        // and 1. Values are taken as absolute values.
        for (int k = 0; k < count; k++)
        {
            double value = Math.Abs(points.GetItem(k).GetValue());
            if (k + 1 < pieCount)
            {
                pieValues[k + 1] = value;
                pieTotal += value;
            }
            else
            {
                barValues[k + 1 - pieCount] = value;
                barTotal += value;
            }
            total += value;
        }
        // Slot 0 carries the bar total, and pieTotal includes it, so that sector's share of the
        // pie matches the bar group's share.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // Sector shapes of the main pie.
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        // The start angle centres slot 0 on 0°, the direction of the bar. With slot 0 holding 30
        // of 120, its 90° sweep runs from -45° to 45°. A single slot is a full circle, so it
        // starts at 0°.
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // Shrinking the radius by the series explosion keeps exploded sectors within pieRadius;
        // for example, explosion 25 turns radius 100 into 80.
        double radius = (double)pieRadius / (double)(1f + series.GetExplosion() / 100f);
        RectangleF pieBounds = new RectangleF((float)(pieCenterX - radius), (float)(pieCenterY - radius), (float)(2d * radius), (float)(2d * radius));
        double reverseAngle = -startAngle;
        for (int k = 0; k < pieValues.Length; k++)
        {
            // Zero slots are skipped without advancing the angle, so they take no room.
            if (pieValues[k] == 0d)
            {
                continue;
            }
            DataPoint2 point = null;
            if (k != 0)
            {
                point = points.GetPoint(k - 1);
            }
            else if (otherPoint != null)
            {
                // Slot 0 has no data point of its own. When an other point exists, it takes the
                // palette colour one past the last data point's colour.
                Color[] colors = plotArea.GetChart().GetPalette().GetColors(plotArea.GetColorScheme(), count + 1);
                Color otherColor = colors[count];
                otherPoint.GetShape().Append(otherColor);
                point = otherPoint;
            }
            sweepAngle = ComputeSweepAngle(pieValues[k], pieTotal);
            // A tiny minimum sweep keeps a degenerate sector from producing an empty pie path.
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            // Slot 0 with no other point still advances both angles, so the following sectors keep
            // their places.
            if (point == null)
            {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }
            // reverseAngle tracks the same walk in the opposite direction and is passed along with
            // startAngle to offset the exploded sector.
            if (point.GetExplosion() > 0f)
            {
                OffsetSector(point, pieBounds, startAngle, (double)(float)sweepAngle, reverseAngle);
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
            point.GetShape().Append(path);
            if (point.GetExplosion() > 0f)
            {
                // The context is invalidated after an exploded sector is appended.
                context.Invalidate();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Outlines of the main pie.
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        // The outline pass restarts from the same angles as the fill pass, so each outline lines
        // up with its sector.
        reverseAngle = -startAngle;
        for (int k = 0; k < pieValues.Length; k++)
        {
            if (pieValues[k] == 0d)
            {
                continue;
            }
            DataPoint2 point = null;
            if (k != 0)
            {
                point = points.GetPoint(k - 1);
            }
            else if (otherPoint != null)
            {
                point = otherPoint;
            }
            sweepAngle = ComputeSweepAngle(pieValues[k], pieTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point == null)
            {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }
            if (point.GetExplosion() > 0f)
            {
                OffsetSector(point, pieBounds, startAngle, (double)(float)sweepAngle, reverseAngle);
            }
            GraphicsPath outline = new GraphicsPath();
            // A full 360° sweep is added as an arc, so a lone sector's outline has no radial
            // edges.
            if (sweepAngle != 360d)
            {
                outline.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outline.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
            }
            point.GetOutline().Append(outline);
            if (point.GetExplosion() > 0f)
            {
                context.Invalidate();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Segments of the side bar.
        double barTop = barCenterY - barSize;
        // The bar spans 2 × barSize, centred on the pie's centre line, and each segment's height
        // is proportional to its value. With barSize 60 and bar values 10 and 30, the segments are
        // 30 and 90 pixels tall, stacked from the top.
        for (int k = 0; k < barValues.Length; k++)
        {
            if (barValues[k] == 0d)
            {
                continue;
            }
            // Bar slot k maps back to data point pieCount - 1 + k, which reverses the split made
            // in the value loop.
            DataPoint2 barPoint = points.GetPoint(pieValues.Length - 1 + k);
            double height = Math.Abs(barValues[k]) / barTotal * 2d * barSize;
            RectangleF barBounds = new RectangleF((float)barX, (float)barTop, (float)barSize, (float)height);
            barPoint.GetShape().Append(barBounds);
            barPoint.GetOutline().Append(barBounds);
            barTop += height;
        }

        // Connector lines between the pie and the bar.
        if (series.HasSeriesLines() && pieTotal != 0d)
        {
            PointF barTopLeft = new PointF((float)barX, (float)(barCenterY - barSize));
            PointF barBottomLeft = new PointF((float)barX, (float)(barCenterY + barSize));
            // This tests whether the aggregate sector covers more than half the pie.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                // Both centres share a y coordinate, so this distance is just the horizontal span
                // from the pie centre to the bar's left edge.
                double distance = Math.Sqrt(Math.Pow((double)(barCenterY - pieCenterY), 2d) + Math.Pow((double)(barX - pieCenterX), 2d));
                // acos(radius / distance) gives the angle at which a line from a point at that
                // distance touches the circle. The asin term widens the angle according to the
                // bar's half height.
                double angle = Math.Acos(radius / distance) + Math.Asin(barSize / distance);
                PointF upper = new PointF((float)(pieCenterX + radius * Math.Cos(angle)), (float)(pieCenterY - radius * Math.Sin(angle)));
                PointF lower = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)), (float)(pieCenterY - radius * Math.Sin(-angle)));
                // Slot 0 is centred on 0°, so exploding the other point moves its sector to the
                // right, and the line ends follow by the same offset.
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    float offset = (float)(radius * otherPoint.GetExplosion() / 100d);
                    upper.X += offset;
                    lower.X += offset;
                }
                // The upper pie point joins the bar's top-left corner, and the lower one joins its
                // bottom-left corner.
                series.GetSeriesLines().Append(upper, barTopLeft);
                series.GetSeriesLines().Append(lower, barBottomLeft);
            }
            else
            {
                // Half the aggregate sector's angle in radians, so the lines start at that
                // sector's two edges.
                double angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF upper = new PointF((float)(pieCenterX + radius * Math.Cos(angle)), (float)(pieCenterY - radius * Math.Sin(angle)));
                PointF lower = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)), (float)(pieCenterY - radius * Math.Sin(-angle)));
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    float offset = (float)(radius * otherPoint.GetExplosion() / 100d);
                    upper.X += offset;
                    lower.X += offset;
                }
                series.GetSeriesLines().Append(upper, barTopLeft);
                series.GetSeriesLines().Append(lower, barBottomLeft);
            }
        }

        // Labels of the main pie.
        DocumentRenderer labels = series.GetDataLabels();
        double labelValue;
        SizeF labelSize = new SizeF(0f, 0f);
        double labelX = 0d;
        double labelY = 0d;
        // Label angles run counter-clockwise with y up, so starting at half of slot 0's angle and
        // subtracting each sweep mirrors the clockwise sector walk. With 30 of 120, slot 0's label
        // midpoint is 0° and the next 30-value slot's is -45°.
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        double clockwiseAngle = -startAngle;
        // clockwiseAngle has already been taken from the unreset start angle at this point.
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float scale = plotArea.GetScale();
        for (int k = 0; k < pieValues.Length; k++)
        {
            if (pieValues[k] == 0d)
            {
                continue;
            }
            DataPoint2 labelPoint = null;
            double explosion = 0d;
            if (k != 0)
            {
                labelPoint = points.GetPoint(k - 1);
            }
            else if (otherPoint != null)
            {
                labelPoint = otherPoint;
            }
            if (labelPoint != null)
            {
                // A point's own label settings replace the current ones and stay in effect for
                // later slots that have no point.
                labels = labelPoint.GetDataLabels();
                explosion = labelPoint.GetExplosion() / 100f;
            }
            float fontSize;
            // Auto-sized text is measured at a slightly smaller fraction of the plot font size.
            if (labels.GetSource().GetTextFormat().IsAutoSize())
            {
                fontSize = plotArea.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = plotArea.GetFontSize() * 0.2f;
            }
            // The label value is the share of the grand total, bar values included, not of
            // pieTotal. A zero total yields 0.01.
            labelValue = total == 0d ? 0.01 : pieValues[k] / total;
            labelSize = MeasureText(context, plotArea.GetFont(), seriesIndex, k - 1, labelValue, fontSize, scale, pieValues[0]);
            // Unlike the sector passes, this sweep has no minimum and is zero when pieTotal is
            // zero.
            sweepAngle = pieTotal == 0d ? 0d : pieValues[k] / pieTotal * 360d;
            // The label moves out by the same radial distance as the exploded sector.
            double labelOffset = pieRadius * explosion;
            // The label sits on the slot's bisector, half a sweep past its start.
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = midAngle * Math.PI / 180d;
            labelX = 0d;
            labelY = 0d;
            bool useOutside = false;
            double distance;
            switch (labels.GetState())
            {
                case LabelPosition2.Center:
                    // The label is centred at half radius. Adding half the height while y points
                    // up makes the flipped value below the label's top edge.
                    distance = labelOffset + radius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition2.InsideEnd:
                    distance = labelOffset + radius * 0.96;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    AdjustInnerAnchor(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                case LabelPosition2.OutsideEnd:
                case LabelPosition2.Custom:
                    useOutside = true;
                    break;
                // Best fit tries the inside-end position first. If that label is not clear of its
                // sector, a computed anchor is tried, and the outside-end position is used as the
                // last resort.
                default:
                    distance = labelOffset + radius * 0.96;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    AdjustInnerAnchor(ref labelX, ref labelY, midAngle, labelSize);
                    RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                    if (!IsLabelClear(context, (float)clockwiseAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)labelOffset, labelBounds, labels))
                    {
                        PointF anchor = ComputeLabelAnchor(context, (float)clockwiseAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)labelOffset, labelSize, labels);
                        // An empty anchor, (0, 0), means no fitting anchor was found.
                        if (!anchor.IsEmpty)
                        {
                            labelX = anchor.X;
                            labelY = anchor.Y;
                        }
                        else
                        {
                            useOutside = true;
                        }
                    }
                    break;
            }
            if (useOutside)
            {
                distance = labelOffset + radius * 1.04;
                labelX = distance * Math.Cos(angle);
                labelY = distance * Math.Sin(angle);
                AdjustOuterAnchor(ref labelX, ref labelY, midAngle, labelSize);
            }
            // The offset is made relative to the pie centre, and y is flipped from up-positive to
            // screen coordinates.
            labelX = pieCenterX + labelX;
            labelY = pieCenterY - labelY;
            // For custom positions, the computed box is handed to the label source, which arranges
            // itself, and its resulting position is used.
            if (labels.GetState() == LabelPosition2.Custom)
            {
                labels.GetSource().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                labels.GetSource().Arrange();
                labelX = labels.GetSource().Position.X;
                labelY = labels.GetSource().Position.Y;
            }
            RectangleF pieLabelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            // Slot 0 is drawn with index -1, and data point i is drawn with index i - 1 + 1,
            // matching MeasureText.
            DrawLabel(context, plotArea, seriesIndex, k - 1, labelValue, pieLabelBounds, pieValues[0]);
            // Moving both angles by the full sweep keeps the two directions in step for the next
            // slot.
            startAngle -= sweepAngle;
            clockwiseAngle += sweepAngle;
        }

        // Labels of the side bar.
        double labelTop = barCenterY - barSize;
        // Bar labels start again from the series label settings and from the top of the bar.
        scale = plotArea.GetScale();
        labels = series.GetDataLabels();
        for (int k = 0; k < barValues.Length; k++)
        {
            if (barValues[k] == 0d)
            {
                continue;
            }
            DataPoint2 barPoint = null;
            // The bounds check allows a bar slot that has no data point behind it; its label then
            // uses the settings in effect.
            int pointIndex = pieValues.Length + k - 1;
            if (pointIndex < series.GetDataPoints().Count)
            {
                barPoint = points.GetPoint(pointIndex);
            }
            if (barPoint != null)
            {
                labels = barPoint.GetDataLabels();
            }
            float fontSize;
            if (labels.GetSource().GetTextFormat().IsAutoSize())
            {
                fontSize = plotArea.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = plotArea.GetFontSize() * 0.2f;
            }
            double height = Math.Abs(barValues[k]) / barTotal * 2d * barSize;
            labelX = barX;
            labelY = labelTop;
            labelTop += height;
            int labelIndex = pieValues.Length - 1 + k;
            labelValue = total == 0d ? 0.01 : barValues[k] / total;
            labelSize = MeasureText(context, plotArea.GetFont(), seriesIndex, labelIndex, labelValue, fontSize, scale, pieValues[0]);
            // Center places the label in the middle of its segment, and InsideEnd centres it
            // horizontally at the segment's top.
            switch (labels.GetState())
            {
                case LabelPosition2.Center:
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (height - labelSize.Height) / 2d;
                    break;
                case LabelPosition2.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                // Other positions, including OutsideEnd and Custom before arranging, put the label
                // one pixel right of the bar, vertically centred on its segment.
                default:
                    labelX = labelX + barSize + 1d;
                    labelY += (height - labelSize.Height) / 2d;
                    break;
            }
            // A custom label is arranged by its source from the default box, as in the pie pass.
            if (labels.GetState() == LabelPosition2.Custom)
            {
                labels.GetSource().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                labels.GetSource().Arrange();
                labelX = labels.GetSource().Position.X;
                labelY = labels.GetSource().Position.Y;
            }
            RectangleF barLabelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawLabel(context, plotArea, seriesIndex, labelIndex, labelValue, barLabelBounds, pieValues[0]);
        }
    }
}
