/*
 * Draws a pie chart whose smaller trailing points are split off into a stacked bar beside it, with
 * one pie slice standing for the bar's combined total. The pie takes the left part of the bounds
 * and the bar sits against the right edge, both centred vertically. Four passes then run over the
 * same split values in order: slice fills, slice outlines, bar segments, and the optional series
 * lines that join the combined slice to the bar's top and bottom corners. Two more passes place
 * the data labels, first for the slices and then for the bar segments. The slice and label passes
 * all keep slot 0 of the pie values for the combined slice and map every other slot back to its
 * point.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;

internal partial struct PieChartRenderer
{
    private static void DrawPieChart(RenderContext context, LayoutContext layout, Rectangle bounds, ChartData chart)
    {
        int pieRadius = layout.PieRadius();
        int barSize = layout.BarWidth();
        layout.UpdateMetrics();
        DataPoint2 otherPoint = chart.GetOtherPoint();
        // The pie's left edge touches the bounds, so its centre is one radius in; the bar's left
        // edge is one bar width in from the right edge.
        int pieCenterX = bounds.X + pieRadius;
        int pieCenterY = bounds.Y + bounds.Height / 2;
        int barX = bounds.X + bounds.Width - barSize;
        int barCenterY = bounds.Y + bounds.Height / 2;
        layout.GetDataSource();
        int seriesIndex = chart.GetSeriesIndex();
        SliceCollection points = chart.GetPoints();
        int pointCount = points.Count;
        int pieCount = 0;
        int barCount = 0;
        // A single point has no real split: it goes to the bar, and slot 0 of the pie holds its
        // value as the combined slice.
        if (pointCount == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            if ((int)chart.GetSplitType() == 0 || chart.GetSplitValue() <= 0d)
            {
                // With no usable split value, about a third of the points go to the bar, e.g. 6
                // points give 2 bar points and 5 pie slots.
                barCount = MathHelper.RoundToInt(pointCount / 3f);
            }
            else
            {
                barCount = (int)chart.GetSplitValue();
                if (barCount > pointCount)
                {
                    barCount = pointCount;
                }
            }
            // The extra slot is slot 0, which holds the bar total; with 6 points and 2 in the bar,
            // points 0 to 3 fill slots 1 to 4.
            pieCount = pointCount - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double total = 0d;
        // Points are taken in order, so the leading points fill pie slots 1 onward and the rest
        // fill the bar in sequence. Values are stored as magnitudes, so negative values draw as
        // positive sizes.
        for (int index = 0; index < pointCount; index++)
        {
            if (index + 1 < pieCount)
            {
                pieValues[index + 1] = Math.Abs(points.GetPointAt(index).GetValue());
                pieTotal += pieValues[index + 1];
            }
            else
            {
                barValues[index + 1 - pieCount] = Math.Abs(points.GetPointAt(index).GetValue());
                barTotal += barValues[index + 1 - pieCount];
            }
            total += Math.Abs(points.GetPointAt(index).GetValue());
        }
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // Centres the combined slice on angle 0, which points toward the bar: a 25% share sweeps
        // 90 degrees, so drawing starts at -45 and ends at 45.
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // Shrinks the drawn radius so the explosion offset still fits, e.g. a radius of 100 with
        // 25% explosion draws at 80.
        double radius = (double)pieRadius / (1f + chart.GetPieExplosion() / 100f);
        RectangleF pieRect = new RectangleF((float)(pieCenterX - radius), (float)(pieCenterY - radius), (float)(2d * radius), (float)(2d * radius));
        double rotation = -startAngle;
        Color color;
        // Drawing angles run clockwise from the positive x axis, and each slice starts where the
        // previous one ended. Zero-valued slots are skipped, so they take no angle.
        for (int index = 0; index < pieValues.Length; index++)
        {
            if (pieValues[index] == 0d)
            {
                continue;
            }
            DataPoint2 point = null;
            if (index == 0)
            {
                // The combined slice takes the palette colour after the last point's, and when the
                // chart has an "other" point its fill is set to match, so later brushes and labels
                // use it.
                color = layout.GetPalette(chart.GetColorScheme()).GetColor(pointCount);
                if (otherPoint != null)
                {
                    otherPoint.GetFill().SetColor(color);
                    point = otherPoint;
                }
            }
            else
            {
                point = points.GetDataPoint(index - 1);
                color = layout.GetPalette(chart.GetColorScheme()).GetColor(index - 1);
            }
            sweepAngle = ComputeAngle(pieValues[index], pieTotal);
            if (sweepAngle == 0d)
            {
                // A zero sweep from a nonzero value is widened to a tiny arc so the path still has
                // a shape.
                sweepAngle = 0.001;
            }
            // Exploded points get the shifted position before the path is filled, and the context
            // transform is reset right after the fill so the next slice is not moved.
            if (point != null && point.GetExplosion() > 0f)
            {
                AdjustLabelPosition(point, pieRect, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), rotation);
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
                PieOutlineBounds(pieRect, (float)startAngle, (float)sweepAngle);
                brush = BrushFactory.CreateBrush(point.GetFill(), PathBounds.GetBounds(slicePath));
            }
            // Brushes are made per slice and disposed after each fill.
            context.FillPath(brush, slicePath);
            if (brush != null)
            {
                brush.Dispose();
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                context.ResetTransform();
            }
            startAngle += sweepAngle;
            rotation -= sweepAngle;
        }

        // The outline pass repeats the fill pass's angle sequence from the same start, so each
        // border matches the slice it surrounds.
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        rotation = -startAngle;
        for (int index = 0; index < pieValues.Length; index++)
        {
            if (pieValues[index] == 0d)
            {
                continue;
            }
            DataPoint2 point = null;
            if (index == 0)
            {
                // The combined slice is always outlined in black, and the "other" point's border
                // colour is set to that.
                color = Color.Black;
                if (otherPoint != null)
                {
                    otherPoint.GetBorder().SetColor(color);
                    point = otherPoint;
                }
            }
            else
            {
                point = points.GetDataPoint(index - 1);
                color = point.GetBorder().GetColor();
            }
            Pen pen;
            if (point == null)
            {
                pen = new Pen(color);
            }
            else
            {
                pen = ShapeDrawer.CreatePen(point.GetBorder());
            }
            sweepAngle = ComputeAngle(pieValues[index], pieTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                AdjustLabelPosition(point, pieRect, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), rotation);
            }
            GraphicsPath outlinePath = new GraphicsPath();
            // A slice covering the whole circle is drawn as a plain arc, so no radius line is
            // stroked from the centre to the edge.
            if (sweepAngle == 360d)
            {
                outlinePath.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outlinePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweepAngle);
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
            rotation -= sweepAngle;
        }

        // The bar spans twice the bar width in height, centred vertically, and segments stack
        // downward from its top: with a bar width of 50 and values 10 and 30, the heights are 25
        // and 75.
        double barY = barCenterY - barSize;
        double barHeight;
        for (int index = 0; index < barValues.Length; index++)
        {
            if (barValues[index] == 0d)
            {
                continue;
            }
            // Bar segment i is the point right after the last pie point, i.e. the original index
            // pieCount - 1 + i.
            int pointIndex = pieValues.Length - 1 + index;
            color = layout.GetPalette(chart.GetColorScheme()).GetColor(pointIndex);
            DataPoint2 barPoint = points.GetDataPoint(pointIndex);
            barPoint.GetFill().SetColor(color);
            // Every segment read here has a nonzero value, so the bar total is nonzero and the
            // division is defined.
            barHeight = Math.Abs(barValues[index]) / barTotal * 2d * barSize;
            RectangleF barRect = new RectangleF(barX, (float)barY, barSize, (float)barHeight);
            using (Brush brush = BrushFactory.CreateBrush(barPoint.GetFill(), barRect))
            {
                context.FillRectangle(brush, barRect);
            }
            using (Pen pen = ShapeDrawer.CreatePen(barPoint.GetBorder()))
            {
                context.DrawRectangle(pen, barX, (float)barY, barSize, (float)barHeight);
            }
            barY += barHeight;
        }

        // Series lines run from the pie rim to the bar's top and bottom left corners, mirrored
        // about the pie's horizontal centre line. Screen y grows downward, which is why the sine
        // is subtracted.
        if (chart.HasSeriesLines() && pieTotal != 0d)
        {
            PointF barTop = new PointF(barX, barCenterY - barSize);
            PointF barBottom = new PointF(barX, barCenterY + barSize);
            double halfAngle;
            // When the combined slice covers more than half the circle, its edges face away from
            // the bar. The start angle is then taken from the pie radius, the bar's half-height
            // and the distance between the two centres instead.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                double centerDistance = Math.Sqrt(Math.Pow(barCenterY - pieCenterY, 2d) + Math.Pow(barX - pieCenterX, 2d));
                halfAngle = Math.Acos(radius / centerDistance) + Math.Asin(barSize / centerDistance);
                PointF upperStart = new PointF((float)(pieCenterX + radius * Math.Cos(halfAngle)), (float)(pieCenterY - radius * Math.Sin(halfAngle)));
                PointF lowerStart = new PointF((float)(pieCenterX + radius * Math.Cos(-halfAngle)), (float)(pieCenterY - radius * Math.Sin(-halfAngle)));
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    // An exploded "other" point shifts both line starts right by the same share of
                    // the radius that the slice moved.
                    float shift = (float)(radius * otherPoint.GetExplosion() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                ShapeDrawer.DrawLine(context, upperStart, barTop, chart.GetSeriesLineFormat());
                ShapeDrawer.DrawLine(context, lowerStart, barBottom, chart.GetSeriesLineFormat());
            }
            else
            {
                // Otherwise the lines start at the two edges of the combined slice, which sit at
                // plus and minus half its angle.
                halfAngle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF upperStart = new PointF((float)(pieCenterX + radius * Math.Cos(halfAngle)), (float)(pieCenterY - radius * Math.Sin(halfAngle)));
                PointF lowerStart = new PointF((float)(pieCenterX + radius * Math.Cos(-halfAngle)), (float)(pieCenterY - radius * Math.Sin(-halfAngle)));
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(radius * otherPoint.GetExplosion() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                ShapeDrawer.DrawLine(context, upperStart, barTop, chart.GetSeriesLineFormat());
                ShapeDrawer.DrawLine(context, lowerStart, barBottom, chart.GetSeriesLineFormat());
            }
        }

        LabelInfo labels = chart.GetDataLabels();
        double valueRatio = pieValues[0];
        SizeF labelSize = new SizeF(0f, 0f);
        double labelX = 0d;
        double labelY = 0d;
        // Label angles use counter-clockwise degrees with y pointing up and count down from half
        // the combined slice, so midpoints follow the clockwise drawing order. For a 25% share the
        // start is 45 and the first midpoint is 0.
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float labelScale = layout.GetLabelScale();
        float fontSize;
        for (int index = 0; index < pieValues.Length; index++)
        {
            if (pieValues[index] == 0d)
            {
                continue;
            }
            DataPoint2 labelPoint = null;
            double explosion = 0d;
            if (index == 0)
            {
                if (otherPoint != null)
                {
                    labelPoint = otherPoint;
                }
            }
            else
            {
                labelPoint = points.GetDataPoint(index - 1);
            }
            if (labelPoint != null)
            {
                // A point's own label settings replace the chart's, and the replacement carries
                // over to later slots that have no point.
                labels = labelPoint.GetDataLabels();
                explosion = labelPoint.GetExplosion() / 100f;
            }
            if (labels.GetTextFrame().GetFont().IsBold())
            {
                // Bold label text is measured at a slightly smaller size than regular text.
                fontSize = layout.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = layout.GetFontSize() * 0.2f;
            }
            // The share is taken against the total of all points, not the pie total; with a zero
            // total, 0.01 is used.
            valueRatio = total == 0d ? 0.01 : pieValues[index] / total;
            // Slot 0 passes index -1, and the combined value is passed along with every label.
            labelSize = MeasureCellText(context, layout.GetDataSource(), seriesIndex, index - 1, valueRatio, fontSize, labelScale, pieValues[0]);
            sweepAngle = pieTotal == 0d ? 0d : pieValues[index] / pieTotal * 2d * 180d;
            // The explosion offset uses the full layout radius, while the base distance uses the
            // shrunk drawn radius.
            double explosionOffset = pieRadius * explosion;
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = midAngle * Math.PI / 180d;
            labelX = 0d;
            labelY = 0d;
            double distance;
            switch (labels.GetPosition())
            {
                case LabelPosition.Center:
                    distance = explosionOffset + radius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    // In y-up coordinates, subtracting half the width and adding half the height
                    // turns the anchor into the top-left corner of a box centred on it.
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition.InsideEnd:
                    distance = explosionOffset + radius * 0.97;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    AdjustLabelAnchor(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                case LabelPosition.OutsideEnd:
                default:
                    distance = explosionOffset + radius * 1.03;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    // Custom placement starts from the outside-end position and replaces it only
                    // when its text frame turns off automatic angle or distance.
                    if (labels.GetPosition() == LabelPosition.Custom)
                    {
                        if (!labels.GetTextFrame().IsAutoAngle())
                        {
                            angle -= labels.GetTextFrame().GetAngleOffset() * Math.PI / 180d;
                            angle %= 2d * Math.PI;
                        }
                        if (!labels.GetTextFrame().IsAutoDistance())
                        {
                            // The distance offset is scaled by 500, so an offset of 100 adds a
                            // fifth of the radius.
                            distance += radius * labels.GetTextFrame().GetDistanceOffset() / 500d;
                        }
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    }
                    break;
            }
            // Converts from pie-centred y-up coordinates to screen coordinates.
            labelX = pieCenterX + labelX;
            labelY = pieCenterY - labelY;
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, layout, seriesIndex, index - 1, valueRatio, labelRect, pieValues[0]);
            startAngle -= sweepAngle;
        }

        // The bar label pass starts again from the bar's top and from the chart-level label
        // settings.
        barY = barCenterY - barSize;
        labels = chart.GetDataLabels();
        for (int index = 0; index < barValues.Length; index++)
        {
            if (barValues[index] == 0d)
            {
                continue;
            }
            DataPoint2 barPoint = null;
            int dataIndex = pieValues.Length + index - 1;
            // Bar labels for indexes past the point list keep the label settings already in use.
            if (dataIndex < chart.GetPoints().Count)
            {
                barPoint = points.GetDataPoint(dataIndex);
            }
            if (barPoint != null)
            {
                labels = barPoint.GetDataLabels();
            }
            if (labels.GetTextFrame().GetFont().IsBold())
            {
                fontSize = layout.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = layout.GetFontSize() * 0.2f;
            }
            barHeight = Math.Abs(barValues[index]) / barTotal * 2d * barSize;
            labelX = barX;
            labelY = barY;
            // The next segment's top is advanced now, while labelY still holds this segment's top.
            barY += barHeight;
            int pointIndex = pieValues.Length - 1 + index;
            valueRatio = total == 0d ? 0.01 : barValues[index] / total;
            labelSize = MeasureCellText(context, layout.GetDataSource(), seriesIndex, pointIndex, valueRatio, fontSize, labelScale, pieValues[0]);
            switch (labels.GetPosition())
            {
                case LabelPosition.Center:
                    // Centre places the label in the middle of the segment; InsideEnd centres it
                    // horizontally at the segment's top edge.
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                case LabelPosition.OutsideEnd:
                default:
                    // Outside placement puts the label one unit to the right of the bar, centred
                    // on the segment vertically.
                    labelX = labelX + barSize + 1d;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, layout, seriesIndex, pointIndex, valueRatio, labelRect, pieValues[0]);
        }
    }
}
