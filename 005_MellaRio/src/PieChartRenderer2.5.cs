/*
 * Draws a pie chart whose last samples are split off into a stacked bar beside it, with one pie
 * slice standing for the bar's total. PlaceLabel works out the pie/bar split and the value arrays
 * once, then makes passes in order: slice fills, slice outlines, bar segments, optional connector
 * lines from the pie edge to the bar's left corners, and text for pie slices and bar segments. The
 * slice angle is reset to the same centered start before each pie pass, so fills, outlines and
 * labels line up. Colors are written back into data points' fill and border, and brush and pen
 * creation later reads them from there.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
    /// <summary>
    /// The pie sits against the left edge of bounds and the bar against the right edge, both
    /// vertically centered. Pie slot 0 holds the aggregated slice, slots 1..pieCount-1 map to
    /// samples 0..pieCount-2, and bar slot i maps to sample pieCount-1+i.
    /// </summary>
    private static void PlaceLabel(RenderContext context, ChartModel2 chart, Rectangle bounds, DataSeries series)
    {
        int pieRadius = chart.GetPieRadius();
        int barSize = chart.GetBarSize();
        chart.GetGapWidth();
        DataPoint3 defaultPoint = series.GetDefaultPoint();
        int pieCenterX = bounds.X + pieRadius;
        int pieCenterY = bounds.Y + bounds.Height / 2;
        int barLeft = bounds.X + bounds.Width - barSize;
        int barCenterY = bounds.Y + bounds.Height / 2;
        chart.GetLabelFont();
        int seriesIndex = series.GetIndex();
        SampleCollection samples = series.GetSamples();
        int count = samples.Count;
        int pieCount = 0;
        int barCount = 0;

        // A single sample gives pieCount = barCount = 1: the value lands in the bar, and the pie
        // holds only the aggregated slice with that same value.
        if (count == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            // A nonzero split type with a positive split value fixes how many samples go to the
            // bar, capped at count; otherwise a third of them, rounded up, do. Example: 7 samples
            // give barCount 3 and pieCount 5 (four own slices plus the aggregated one).
            if (series.GetSplitType() != 0 && series.GetSplitValue() > 0d)
            {
                barCount = (int)series.GetSplitValue();
                if (barCount > count)
                {
                    barCount = count;
                }
            }
            else
            {
                barCount = MathHelper2.CeilingToInt(count / 3f);
            }
            // The +1 reserves pie slot 0 for the aggregated bar total.
            pieCount = count - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double grandTotal = 0d;
        // Samples with index+1 >= pieCount go to the bar; with pieCount 5, samples 0..3 fill
        // pieValues[1..4] and samples 4..6 fill barValues[0..2]. Values are taken as absolute, and
        // grandTotal counts each sample once, without the aggregated slot.
        for (int index = 0; index < count; index++)
        {
            if (index + 1 >= pieCount)
            {
                barValues[index + 1 - pieCount] = Math.Abs(samples.GetItem(index).GetValue());
                barTotal += barValues[index + 1 - pieCount];
            }
            else
            {
                pieValues[index + 1] = Math.Abs(samples.GetItem(index).GetValue());
                pieTotal += pieValues[index + 1];
            }
            grandTotal += Math.Abs(samples.GetItem(index).GetValue());
        }
        // Slot 0 gets its value only after the loop; pieTotal then includes it, so slice shares
        // are of pieTotal, not grandTotal.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // Starting at minus half its sweep centers the aggregated slice on 0 degrees, facing the
        // bar. Example: slot 0 = 30 of pieTotal 120 sweeps 90 degrees, from -45 to 45. With a
        // single pie slot the circle starts at 0.
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        double sweep = 0d;
        // Shrinks the radius so exploded slices still fit: pieRadius 100 with series explosion 25
        // gives 80.
        double radius = pieRadius / (double)(1f + series.GetExplosion() / 100f);
        RectangleF pieRect = new RectangleF((float)(pieCenterX - radius), (float)(pieCenterY - radius), (float)(2d * radius), (float)(2d * radius));
        // rotation is the negated start angle and moves opposite to it; it is passed to
        // PlaceRotated for each exploded slice.
        double rotation = -startAngle;

        for (int index = 0; index < pieValues.Length; index++)
        {
            DataPoint3 point = null;
            // Zero-value slots are skipped without advancing the angle.
            if (pieValues[index] == 0d)
            {
                continue;
            }
            Color color;
            // The aggregated slice takes palette color number count, past the colors used by
            // samples, and stores it into the default point's fill so the brush below picks it up.
            if (index != 0)
            {
                point = samples.GetSample(index - 1);
                color = chart.GetPalette(series.GetColorScheme()).GetColor(index - 1);
            }
            else
            {
                color = chart.GetPalette(series.GetColorScheme()).GetColor(count);
                if (defaultPoint != null)
                {
                    defaultPoint.GetFill().SetColor(color);
                    point = defaultPoint;
                }
            }
            sweep = SweepAngle(pieValues[index], pieTotal);
            // A zero sweep is bumped to 0.001 degrees before the path is built.
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            // PlaceRotated is called for exploded slices before the path is built; the transform
            // is reset after filling under the same condition, so the next slice starts from an
            // untransformed context.
            if (point != null && point.GetExplosion() > 0f)
            {
                PlaceRotated(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), rotation);
            }
            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
            Brush brush;
            // Without a data point the slice gets a plain solid brush; with one, the brush comes
            // from the point's fill, sized to the slice path bounds.
            if (point == null)
            {
                brush = new SolidBrush(color);
            }
            else
            {
                PieOutlineBounds(pieRect, (float)startAngle, (float)sweep);
                brush = BrushPainter.CreateBrush(point.GetFill(), PathBounds.GetBounds(slicePath));
            }
            context.FillPath(brush, slicePath);
            if (brush != null)
            {
                brush.Dispose();
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                context.ResetTransform();
            }
            startAngle += sweep;
            rotation -= sweep;
        }

        // The outline pass restarts from the same centered angle as the fill pass so borders match
        // fills.
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        rotation = -startAngle;

        for (int index = 0; index < pieValues.Length; index++)
        {
            DataPoint3 point = null;
            if (pieValues[index] == 0d)
            {
                continue;
            }
            Color color;
            if (index != 0)
            {
                point = samples.GetSample(index - 1);
                color = point.GetBorder().GetColor();
            }
            else
            {
                // The aggregated slice is outlined in black, written into the default point's
                // border so the pen factory uses it; without a default point a plain black pen is
                // used.
                color = Color.Black;
                if (defaultPoint != null)
                {
                    defaultPoint.GetBorder().SetColor(color);
                    point = defaultPoint;
                }
            }
            Pen pen;
            if (point == null)
            {
                pen = new Pen(color);
            }
            else
            {
                pen = PenFactory.CreatePen(point.GetBorder());
            }
            sweep = SweepAngle(pieValues[index], pieTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                PlaceRotated(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), rotation);
            }
            GraphicsPath outline = new GraphicsPath();
            // A slice covering the full circle is drawn as an arc only, so no radius line runs
            // from the center to the edge.
            if (sweep == 360d)
            {
                outline.AddArc(pieRect, (float)startAngle, (float)sweep);
            }
            else
            {
                outline.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweep);
            }
            context.DrawPath(pen, outline);
            if (pen != null)
            {
                pen.Dispose();
            }
            if (point != null && point.GetExplosion() > 0f)
            {
                context.ResetTransform();
            }
            startAngle += sweep;
            rotation -= sweep;
        }

        // The bar is 2 * barSize tall, centered on barCenterY, and segments stack downward from
        // its top. Each height is its share of barTotal: with barSize 50 and values 10 and 30,
        // segments are 25 and 75 pixels tall.
        double barY = barCenterY - barSize;
        for (int index = 0; index < barValues.Length; index++)
        {
            if (barValues[index] == 0d)
            {
                continue;
            }
            // Bar segment i belongs to sample pieCount - 1 + i; its palette color is stored into
            // that point's fill before the brush is made.
            int sampleIndex = pieValues.Length - 1 + index;
            Color color = chart.GetPalette(series.GetColorScheme()).GetColor(sampleIndex);
            DataPoint3 point = samples.GetSample(sampleIndex);
            point.GetFill().SetColor(color);
            double height = Math.Abs(barValues[index]) / barTotal * 2d * barSize;
            RectangleF barRect = new RectangleF((float)barLeft, (float)barY, (float)barSize, (float)height);
            using (Brush brush = BrushPainter.CreateBrush(point.GetFill(), barRect))
            {
                context.FillRectangle(brush, barRect);
            }
            using (Pen pen = PenFactory.CreatePen(point.GetBorder()))
            {
                context.DrawRectangle(pen, (float)barLeft, (float)barY, (float)barSize, (float)height);
            }
            barY += height;
        }

        // Connector lines run from the pie edge to the bar's top-left and bottom-left corners;
        // nothing is drawn when the pie total is zero.
        if (series.HasConnectorLines() && pieTotal != 0d)
        {
            PointF barTop = new PointF((float)barLeft, (float)(barCenterY - barSize));
            PointF barBottom = new PointF((float)barLeft, (float)(barCenterY + barSize));
            // Tests whether the aggregated slice spans more than half the circle.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                // In that case the slice edges face away from the bar, so the end points use angle
                // acos(radius / distance) + asin(barSize / distance), where distance runs from the
                // pie center to the bar's left edge (both centers share the same Y).
                double distance = Math.Sqrt(Math.Pow(barCenterY - pieCenterY, 2d) + Math.Pow(barLeft - pieCenterX, 2d));
                double angle = Math.Acos(radius / distance) + Math.Asin(barSize / distance);
                PointF upper = new PointF((float)(pieCenterX + radius * Math.Cos(angle)), (float)(pieCenterY - radius * Math.Sin(angle)));
                PointF lower = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)), (float)(pieCenterY - radius * Math.Sin(-angle)));
                // An exploded default point shifts both end points right by radius * explosion /
                // 100, since the aggregated slice is centered on 0 degrees and moves horizontally.
                if (defaultPoint != null && defaultPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(radius * defaultPoint.GetExplosion() / 100d);
                    upper.X += shift;
                    lower.X += shift;
                }
                PenFactory.DrawLine(context, upper, barTop, series.GetConnectorLine());
                PenFactory.DrawLine(context, lower, barBottom, series.GetConnectorLine());
            }
            else
            {
                // Otherwise the lines start at the aggregated slice's edges, at plus and minus
                // half its angle. Example: 30 of 120 gives 45 degrees, so the upper point is (cx +
                // 0.707r, cy - 0.707r); Y is subtracted because screen Y grows downward.
                double angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF upper = new PointF((float)(pieCenterX + radius * Math.Cos(angle)), (float)(pieCenterY - radius * Math.Sin(angle)));
                PointF lower = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)), (float)(pieCenterY - radius * Math.Sin(-angle)));
                if (defaultPoint != null && defaultPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(radius * defaultPoint.GetExplosion() / 100d);
                    upper.X += shift;
                    lower.X += shift;
                }
                PenFactory.DrawLine(context, upper, barTop, series.GetConnectorLine());
                PenFactory.DrawLine(context, lower, barBottom, series.GetConnectorLine());
            }
        }

        SliceLabel label = series.GetDataLabel();
        double ratio = pieValues[0];
        // Label angles run Y-up: starting at plus half the aggregated sweep and subtracting each
        // sweep walks slices in the same screen order as the drawing passes, and the aggregated
        // slice's mid-angle comes out as 0.
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        sweep = 0d;
        float textScale = chart.GetTextScale();

        for (int index = 0; index < pieValues.Length; index++)
        {
            if (pieValues[index] == 0d)
            {
                continue;
            }
            DataPoint3 point = null;
            double explosion = 0d;
            // When a slice has no data point, label keeps the one used by the previous slice,
            // starting from the series label.
            if (index != 0)
            {
                point = samples.GetSample(index - 1);
            }
            else if (defaultPoint != null)
            {
                point = defaultPoint;
            }
            if (point != null)
            {
                label = point.GetDataLabel();
                explosion = point.GetExplosion() / 100f;
            }
            float fontSize;
            // Bold labels use 0.175 of the chart font size, others 0.2.
            if (label.GetFormat().GetFont().IsBold())
            {
                fontSize = chart.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = chart.GetFontSize() * 0.2f;
            }
            // ratio is updated for this slice before the text is measured.
            ratio = grandTotal == 0d ? 0.01 : pieValues[index] / grandTotal;
            // For slot 0 the ratio is the bar total's share of grandTotal; 0.01 is used when all
            // values are zero.
            SizeF labelSize = MeasureCellText(context, chart.GetLabelFont(), seriesIndex, index - 1, ratio, fontSize, textScale, pieValues[0]);
            // Full sweep in degrees; midAngle below is the slice's center, half a sweep back from
            // its start.
            sweep = pieTotal == 0d ? 0d : pieValues[index] / pieTotal * 2d * 180d;
            double offset = pieRadius * explosion;
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double angle = midAngle * Math.PI / 180d;
            double labelX = 0d;
            double labelY = 0d;
            double distance;
            // Positions are Y-up offsets from the pie center, pushed out by the point's explosion
            // share of pieRadius: Center at half the radius, InsideEnd at 0.97, OutsideEnd and
            // default at 1.03.
            switch (label.GetPosition())
            {
                case LabelPosition2.Center:
                    distance = offset + radius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    // Adding half the height in Y-up coordinates raises the rectangle's top, so
                    // after the flip below the text is centered on the point.
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition2.InsideEnd:
                    distance = offset + radius * 0.97;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetLabelByArc(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                case LabelPosition2.OutsideEnd:
                default:
                    distance = offset + radius * 1.03;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetLabelByQuadrant(ref labelX, ref labelY, midAngle, labelSize);
                    // Manual falls into the OutsideEnd branch and then recomputes from its own
                    // rotation and offset when those are not automatic; an offset of 100 adds
                    // radius * 0.2 to the distance.
                    if (label.GetPosition() == LabelPosition2.Manual)
                    {
                        if (!label.GetFormat().IsAutoRotation())
                        {
                            angle -= label.GetFormat().GetRotation() * Math.PI / 180d;
                            angle %= 2d * Math.PI;
                        }
                        if (!label.GetFormat().IsAutoOffset())
                        {
                            distance += radius * label.GetFormat().GetOffset() / 500d;
                        }
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetLabelByQuadrant(ref labelX, ref labelY, midAngle, labelSize);
                    }
                    break;
            }
            // Converts to screen coordinates: X is added to the center, Y subtracted from it.
            labelX = pieCenterX + labelX;
            labelY = pieCenterY - labelY;
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, chart, seriesIndex, index - 1, ratio, labelRect, pieValues[0]);
            startAngle -= sweep;
        }

        // Bar labels restart at the bar's top and from the series label.
        barY = barCenterY - barSize;
        label = series.GetDataLabel();
        for (int index = 0; index < barValues.Length; index++)
        {
            if (barValues[index] == 0d)
            {
                continue;
            }
            DataPoint3 point = null;
            int sampleIndex = pieValues.Length + index - 1;
            if (sampleIndex < series.GetSamples().Count)
            {
                point = samples.GetSample(sampleIndex);
            }
            if (point != null)
            {
                label = point.GetDataLabel();
            }
            float fontSize;
            if (label.GetFormat().GetFont().IsBold())
            {
                fontSize = chart.GetFontSize() * 0.175f;
            }
            else
            {
                fontSize = chart.GetFontSize() * 0.2f;
            }
            double height = Math.Abs(barValues[index]) / barTotal * 2d * barSize;
            // The label position is taken from the segment top before barY moves on to the next
            // segment.
            double labelX = barLeft;
            double labelY = barY;
            barY += height;
            int labelIndex = pieValues.Length - 1 + index;
            ratio = grandTotal == 0d ? 0.01 : barValues[index] / grandTotal;
            SizeF labelSize = MeasureCellText(context, chart.GetLabelFont(), seriesIndex, labelIndex, ratio, fontSize, textScale, pieValues[0]);
            // Center centers the label in its segment, InsideEnd centers it horizontally at the
            // segment top, and OutsideEnd and default put it one pixel right of the bar,
            // vertically centered.
            switch (label.GetPosition())
            {
                case LabelPosition2.Center:
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (height - labelSize.Height) / 2d;
                    break;
                case LabelPosition2.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                case LabelPosition2.OutsideEnd:
                default:
                    labelX = labelX + barSize + 1d;
                    labelY += (height - labelSize.Height) / 2d;
                    break;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, chart, seriesIndex, labelIndex, ratio, labelRect, pieValues[0]);
        }
    }
}
