/*
 * Draws a pie chart whose trailing points are pulled out of the pie into one combined slice and
 * broken down as a stacked bar on the right. DrawPieChart first splits the point values into a pie
 * array, with slot 0 holding the bar total, and a bar array. It then makes several passes over
 * these arrays: slice fills, slice outlines, bar segments, connector lines from the combined slice
 * to the bar, slice labels and bar labels. The palette color picked for the combined slice is
 * written onto the series' other point, and bar colors onto their points, before brushes are built
 * from those fills.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Lays out the pie on the left, with its center pieSize right of the left edge, and a bar
    /// barSize wide against the right edge, both vertically centered in the bounds.
    /// </summary>
    private static void DrawPieChart(RenderContext context, ChartModel chart, Rectangle bounds, DataSeries series)
    {
        int pieSize = chart.GetPieSize();
        int barSize = chart.GetBarSize();
        chart.UpdateLayout();
        DataPoint3 otherPoint = series.GetOtherPoint();
        int centerX = bounds.X + pieSize;
        int centerY = bounds.Y + bounds.Height / 2;
        int barX = bounds.X + bounds.Width - barSize;
        int barCenterY = bounds.Y + bounds.Height / 2;
        chart.GetTextFormat();
        int seriesIndex = series.GetIndex();
        NodeList points = series.GetPoints();
        int pointCount = points.Count;
        int pieCount = 0;
        int barCount = 0;
        // A single point goes entirely to the bar, so the pie holds only the combined slice.
        // Otherwise, with no split setting, about a third of the points go to the bar: 6 points
        // give round(2.0) = 2 bar points and 6 - 2 + 1 = 5 pie slots. A split value larger than
        // the point count is capped, which leaves only the combined slice in the pie.
        if (pointCount == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            if ((int)series.GetSplitType() == 0 || series.GetSplitValue() <= 0d)
            {
                barCount = MathUtil.RoundToInt(pointCount / 3f);
            }
            else
            {
                barCount = (int)series.GetSplitValue();
                if (barCount > pointCount)
                {
                    barCount = pointCount;
                }
            }
            pieCount = pointCount - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double total = 0d;
        // The first pieCount - 1 points fill pie slots 1 and up, and the remaining points fill the
        // bar in order. With 6 points and pieCount 5, indexes 0 to 3 go to pieValues[1..4] and
        // indexes 4 and 5 go to barValues[0..1]. Only magnitudes are used.
        for (int index = 0; index < pointCount; index++)
        {
            double value = Math.Abs(points.GetNode(index).GetValue());
            if (index + 1 < pieCount)
            {
                pieValues[index + 1] = value;
                pieTotal += value;
            }
            else
            {
                barValues[index + 1 - pieCount] = value;
                barTotal += value;
            }
            total += value;
        }
        // Slot 0 becomes the combined slice, so pieTotal covers every point exactly once.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // Fill the pie slices; slice 0 is the combined slice that is broken down in the bar.
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // The radius shrinks so that an exploded slice still fits. For example, pieSize 100 with
        // explosion 25 gives radius 80.
        double radius = (double)pieSize / (double)(1f + series.GetExplosion() / 100f);
        RectangleF pieRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        double reverseAngle = -startAngle;
        for (int sliceIndex = 0; sliceIndex < pieValues.Length; sliceIndex++)
        {
            DataPoint3 point = null;
            if (pieValues[sliceIndex] == 0d)
            {
                continue;
            }
            Color color;
            if (sliceIndex == 0)
            {
                // Palette index pointCount is one past the last point's index, so the combined
                // slice does not share a color with any point. The color is stored on the other
                // point's fill so that its brush uses it.
                color = chart.GetPalette(series.GetPaletteKey()).GetColor(pointCount);
                if (otherPoint != null)
                {
                    otherPoint.GetFill().SetColor(color);
                    point = otherPoint;
                }
            }
            else
            {
                // Pie slot n is point n - 1, because slot 0 is the combined slice.
                point = points.GetPoint(sliceIndex - 1);
                color = chart.GetPalette(series.GetPaletteKey()).GetColor(sliceIndex - 1);
            }
            sweepAngle = AngleFraction(pieValues[sliceIndex], pieTotal);
            // A zero sweep is replaced by a tiny positive one before the path is built.
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                PlaceItemLabel(point, pieRect, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }
            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweepAngle);
            Brush brush;
            if (point == null)
            {
                brush = new SolidBrush(color);
            }
            else
            {
                GetPieOutline(pieRect, (float)startAngle, (float)sweepAngle);
                brush = BrushFactory.CreateBrush(point.GetFill(), PathConverter.GetBounds(slicePath));
            }
            context.FillPath(brush, slicePath);
            if (brush != null)
            {
                brush.Dispose();
            }
            // Clears the context transform after an exploded slice so the next slice is drawn
            // without it.
            if (point != null && point.GetExplosion() > 0f)
            {
                context.ResetTransform();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Outline the pie slices.
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        reverseAngle = -startAngle;
        for (int sliceIndex = 0; sliceIndex < pieValues.Length; sliceIndex++)
        {
            DataPoint3 point = null;
            if (pieValues[sliceIndex] == 0d)
            {
                continue;
            }
            Color color;
            if (sliceIndex == 0)
            {
                // The combined slice's border is forced to black and written onto the other point,
                // so the pen built from that border uses it.
                color = Color.Black;
                if (otherPoint != null)
                {
                    otherPoint.GetBorder().SetColor(color);
                    point = otherPoint;
                }
            }
            else
            {
                point = points.GetPoint(sliceIndex - 1);
                color = point.GetBorder().GetColor();
            }
            Pen pen;
            if (point == null)
            {
                pen = new Pen(color);
            }
            else
            {
                pen = StrokeDrawer.CreatePen(point.GetBorder());
            }
            sweepAngle = AngleFraction(pieValues[sliceIndex], pieTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                PlaceItemLabel(point, pieRect, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }
            GraphicsPath outlinePath = new GraphicsPath();
            // A full 360° slice is added as an arc only, so no radius line is drawn from the
            // center.
            if (sweepAngle != 360d)
            {
                outlinePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outlinePath.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
            }
            context.DrawPath(pen, outlinePath);
            if (pen != null)
            {
                pen.Dispose();
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                context.ResetTransform();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Draw the stacked bar segments.
        double barTop = barCenterY - barSize;
        for (int barIndex = 0; barIndex < barValues.Length; barIndex++)
        {
            if (barValues[barIndex] == 0d)
            {
                continue;
            }
            // Bar segment k is point pieCount - 1 + k, since the pie's own points come first.
            int pointIndex = pieValues.Length - 1 + barIndex;
            Color color = chart.GetPalette(series.GetPaletteKey()).GetColor(pointIndex);
            DataPoint3 barPoint = points.GetPoint(pointIndex);
            barPoint.GetFill().SetColor(color);
            double barHeight = Math.Abs(barValues[barIndex]) / barTotal * 2d * barSize;
            RectangleF barRect = new RectangleF((float)barX, (float)barTop, (float)barSize, (float)barHeight);
            using (Brush barBrush = BrushFactory.CreateBrush(barPoint.GetFill(), barRect))
            {
                context.FillRectangle(barBrush, barRect);
            }
            using (Pen barPen = StrokeDrawer.CreatePen(barPoint.GetBorder()))
            {
                context.DrawRectangle(barPen, (float)barX, (float)barTop, (float)barSize, (float)barHeight);
            }
            barTop += barHeight;
        }

        // Connector lines between the combined slice and the bar.
        if (series.HasSeriesLines() && pieTotal != 0d)
        {
            PointF barTopCorner = new PointF((float)barX, (float)(barCenterY - barSize));
            PointF barBottomCorner = new PointF((float)barX, (float)(barCenterY + barSize));
            // When the combined slice covers more than half the circle, its edges face away from
            // the bar. The connectors then start at the points where lines from the bar's left
            // center touch the circle, found from the center distance, the radius and barSize.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                if (pieCount == 1)
                {
                    startAngle = 0d;
                }
                // barCenterY equals centerY, so this distance is the horizontal gap barX -
                // centerX.
                double centerDistance = Math.Sqrt(Math.Pow((double)(barCenterY - centerY), 2d) + Math.Pow((double)(barX - centerX), 2d));
                double tangentAngle = Math.Acos(radius / centerDistance) + Math.Asin(barSize / centerDistance);
                // Angles here run counterclockwise, with y flipped by subtracting from centerY, so
                // a positive angle lands above the center line.
                PointF upperStart = new PointF((float)(centerX + radius * Math.Cos(tangentAngle)), (float)(centerY - radius * Math.Sin(tangentAngle)));
                PointF lowerStart = new PointF((float)(centerX + radius * Math.Cos(-tangentAngle)), (float)(centerY - radius * Math.Sin(-tangentAngle)));
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    // The combined slice is centered on 0° and moves right when exploded, so both
                    // connector starts shift right by the same fraction of the radius.
                    float shift = (float)(radius * otherPoint.GetExplosion() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                StrokeDrawer.DrawLine(context, upperStart, barTopCorner, series.GetSeriesLines());
                StrokeDrawer.DrawLine(context, lowerStart, barBottomCorner, series.GetSeriesLines());
            }
            else
            {
                // Otherwise the connectors start at the combined slice's two edges, at plus and
                // minus half its angle. A slice that is a quarter of the pie gives 45°.
                double edgeAngle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF upperStart = new PointF((float)(centerX + radius * Math.Cos(edgeAngle)), (float)(centerY - radius * Math.Sin(edgeAngle)));
                PointF lowerStart = new PointF((float)(centerX + radius * Math.Cos(-edgeAngle)), (float)(centerY - radius * Math.Sin(-edgeAngle)));
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(radius * otherPoint.GetExplosion() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                StrokeDrawer.DrawLine(context, upperStart, barTopCorner, series.GetSeriesLines());
                StrokeDrawer.DrawLine(context, lowerStart, barBottomCorner, series.GetSeriesLines());
            }
        }

        // Labels of the pie slices.
        SliceLabel label = series.GetDataLabels();
        double percent = pieValues[0];
        SizeF labelSize = new SizeF(0f, 0f);
        double labelX = 0d;
        double labelY = 0d;
        double labelAngle;
        float fontSize;
        // Label angles run counterclockwise and are decremented per slice, which on screen walks
        // clockwise like the fill pass. Slot 0 starts at half its sweep, so its middle angle is 0.
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float labelScale = chart.GetScale();
        for (int sliceIndex = 0; sliceIndex < pieValues.Length; sliceIndex++)
        {
            if (pieValues[sliceIndex] == 0d)
            {
                continue;
            }
            DataPoint3 labelPoint = null;
            double explosionRatio = 0d;
            if (sliceIndex == 0)
            {
                if (otherPoint != null)
                {
                    labelPoint = otherPoint;
                }
            }
            else
            {
                labelPoint = points.GetPoint(sliceIndex - 1);
            }
            // When a slice has no point, label keeps the last value assigned, which is the series
            // labels on the first slice or the previous slice's label after that.
            if (labelPoint != null)
            {
                label = labelPoint.GetDataLabel();
                explosionRatio = labelPoint.GetExplosion() / 100f;
            }
            // Compact text frames use 0.175 of the chart font size, and others use 0.2.
            if (label.GetLayout().GetTextFrame().IsCompact())
            {
                fontSize = chart.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = chart.GetFontSize() * 0.2f;
            }
            // Percent is the slice's share of all points, not just of the pie. The combined slice
            // reports barTotal / total, and a zero total gives 0.01.
            percent = total == 0d ? 0.01 : pieValues[sliceIndex] / total;
            // The item index is sliceIndex - 1, so the combined slice is passed as -1 and pie
            // points keep their point indexes.
            labelSize = MeasureContent(context, chart.GetTextFormat(), seriesIndex, sliceIndex - 1, percent, fontSize, labelScale, pieValues[0]);
            sweepAngle = pieTotal == 0d ? 0d : pieValues[sliceIndex] / pieTotal * 2d * 180d;
            // An exploded slice's label moves outward by pieSize times its explosion ratio.
            double explosionOffset = pieSize * explosionRatio;
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            labelAngle = midAngle * Math.PI / 180d;
            labelX = 0d;
            labelY = 0d;
            double labelRadius;
            LabelPosition position = label.GetPosition();
            switch (position)
            {
                // Offsets are computed with y pointing up. Adding half the height before the flip
                // at centerY - labelY raises the rectangle's top by that much, which centers the
                // label on the half-radius point.
                case LabelPosition.Center:
                    labelRadius = explosionOffset + radius * 0.5;
                    labelX = labelRadius * Math.Cos(labelAngle);
                    labelY = labelRadius * Math.Sin(labelAngle);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition.InsideEnd:
                    labelRadius = explosionOffset + radius * 0.97;
                    labelX = labelRadius * Math.Cos(labelAngle);
                    labelY = labelRadius * Math.Sin(labelAngle);
                    AdjustLabelOffsetArc(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                default:
                    // Outside and Custom labels start just beyond the rim at 1.03 radius.
                    labelRadius = explosionOffset + radius * 1.03;
                    labelX = labelRadius * Math.Cos(labelAngle);
                    labelY = labelRadius * Math.Sin(labelAngle);
                    AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    if (label.GetPosition() == LabelPosition.Custom)
                    {
                        if (!label.GetLayout().IsAutoRotation())
                        {
                            // A manual rotation turns the label's anchor angle, and a manual
                            // distance pushes it outward by distance / 500 of the radius. A
                            // distance of 100 adds 0.2 radius.
                            labelAngle -= label.GetLayout().GetRotation() * Math.PI / 180d;
                            labelAngle %= 2d * Math.PI;
                        }
                        if (!label.GetLayout().IsAutoDistance())
                        {
                            labelRadius += radius * label.GetLayout().GetDistance() / 500d;
                        }
                        labelX = labelRadius * Math.Cos(labelAngle);
                        labelY = labelRadius * Math.Sin(labelAngle);
                        AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    }
                    break;
            }
            // Converts the offsets to screen coordinates, with y flipped back.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawContent(context, chart, seriesIndex, sliceIndex - 1, percent, labelRect, pieValues[0]);
            startAngle -= sweepAngle;
        }

        // Labels of the bar segments.
        barTop = barCenterY - barSize;
        label = series.GetDataLabels();
        for (int barIndex = 0; barIndex < barValues.Length; barIndex++)
        {
            if (barValues[barIndex] == 0d)
            {
                continue;
            }
            DataPoint3 barPoint = null;
            int pointIndex = pieValues.Length + barIndex - 1;
            // When no point exists at this index, label keeps the last value assigned.
            if (pointIndex < series.GetPoints().Count)
            {
                barPoint = points.GetPoint(pointIndex);
            }
            if (barPoint != null)
            {
                label = barPoint.GetDataLabel();
            }
            if (label.GetLayout().GetTextFrame().IsCompact())
            {
                fontSize = chart.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = chart.GetFontSize() * 0.2f;
            }
            // Recomputes the same segment height as the fill pass and advances barTop before
            // placing the label, so labelY keeps the segment's top.
            double barHeight = Math.Abs(barValues[barIndex]) / barTotal * 2d * barSize;
            labelX = barX;
            labelY = barTop;
            barTop += barHeight;
            int itemIndex = pieValues.Length - 1 + barIndex;
            percent = total == 0d ? 0.01 : barValues[barIndex] / total;
            labelSize = MeasureContent(context, chart.GetTextFormat(), seriesIndex, itemIndex, percent, fontSize, labelScale, pieValues[0]);
            labelAngle = 0d;
            // Center centers the label in the segment, InsideEnd centers it horizontally at the
            // segment's top, and any other position puts it 1 pixel right of the bar, vertically
            // centered. These coordinates are already screen coordinates.
            switch (label.GetPosition())
            {
                case LabelPosition.Center:
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                default:
                    labelX = labelX + barSize + 1d;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawContent(context, chart, seriesIndex, itemIndex, percent, labelRect, pieValues[0]);
        }
    }
}
