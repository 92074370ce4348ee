/*
 * Draws pie-family chart series. RenderSeries looks up the group a series belongs to and draws
 * only from the series at position 0, choosing a routine by the element kind. The two pie kinds
 * first shrink the bounds, store them on the chart's object and paint it before drawing slices.
 * DrawFlatPie makes four passes over the same points: it fills slices and collects their paths,
 * draws outlines, builds a text table of percentages, then places labels and connectors. Each pass
 * restarts from the series' start angle and advances by each point's share of the absolute total.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Multiplies the pie radius to give the radius handed to DrawConnectorRoute; it is not
    /// assigned in this file.
    /// </summary>
    private static float LabelRadiusRatio;
    private static float SecondaryRadiusRatio;

    /// <summary>
    /// Both lookups use the same kind filter, so the index is this series' position inside the
    /// returned group; any series other than the first returns at once, which draws the group only
    /// once. The doughnut kinds receive the whole group, while the pie kinds receive only this
    /// series.
    /// </summary>
    internal static void RenderSeries(RenderContext context, Rectangle bounds, DataSeries series)
    {
        ChartModel chart = series.mmt();
        IList group = chart.agbb().aqqj(series.mnm(), new ElementKind2[] { series.__n8527a891e224136950ff32ca() });
        int seriesIndex = chart.agbb().aqqj(series, series.mnm(), new ElementKind2[] { series.__n8527a891e224136950ff32ca() });
        if (seriesIndex != 0)
        {
            return;
        }

        switch (series.__n8527a891e224136950ff32ca())
        {
            case ElementKind2.Doughnut:
                DrawPieChart(context, chart, bounds, group);
                return;

            case ElementKind2.DoughnutExploded:
                DrawSeriesGroup(context, chart, bounds, group);
                return;

            case ElementKind2.Pie:
                AdjustBoundsForLabel(chart, ref bounds, series);
                // Copies the adjusted rectangle onto the chart's object before BoundsPainter
                // paints it, so the painted area matches the shrunk pie rather than the bounds
                // passed in.
                chart.agbc().afxv = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                BoundsPainter.akbv(context, chart.agbc());
                DrawFlatPie(context, chart, bounds, series);
                return;

            case ElementKind2.PieOfPie:
                RenderPieSeries(context, chart, bounds, series);
                return;

            case ElementKind2.PieExploded:
                AdjustBoundsForLabel(chart, ref bounds, series);
                chart.agbc().afxv = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                BoundsPainter.akbv(context, chart.agbc());
                DrawPieSlices(context, chart, bounds, series);
                return;

            case ElementKind2.PieBar:
                DrawPieChart(context, chart, bounds, series);
                return;
        }
    }

    /// <summary>
    /// Leaves the bounds untouched when they are empty or either flag is false. Otherwise it insets
    /// 9 pixels per side, then applies a second offset scaled from the smaller side. Example:
    /// 300x200 becomes 282x182; size 182 falls in the middle band, giving (182-80)/100*7 = 7.14,
    /// passed to MathUtil.awzs.
    /// </summary>
    internal static void AdjustBoundsForLabel(ChartModel chart, ref Rectangle bounds, DataSeries series)
    {
        if ((bounds.Width <= 0) || (bounds.Height <= 0))
        {
            return;
        }
        if (!series.mny())
        {
            return;
        }
        if (!chart.agbc().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }

        int inset = 9;
        bounds.X += inset;
        bounds.Y += inset;
        bounds.Width -= 2 * inset;
        bounds.Height -= 2 * inset;

        int offset = 0;
        int size = bounds.Width;
        if (bounds.Width > bounds.Height)
        {
            size = bounds.Height;
        }

        // Below 80 the offset is negative, so the rectangle grows back out. Size 60 gives
        // (80-60)/100*6 = 1.2 before negation. At 200 and above, awzt is used instead of awzs.
        if (size < 80)
        {
            offset = -MathUtil.awzt((80 - size) / 100f * 6f);
        }
        else if (size >= 200)
        {
            offset = MathUtil.awzt((size - 80) / 100f * 7f);
        }
        else
        {
            offset = MathUtil.awzs((size - 80) / 100f * 7f);
        }

        bounds.X += offset;
        bounds.Y += offset;
        bounds.Width -= 2 * offset;
        bounds.Height -= 2 * offset;

        // The clamp keeps both sides at 10 or more, even after a large inset or offset.
        int minimumSize = 10;
        if (bounds.Width < minimumSize)
        {
            bounds.Width = minimumSize;
        }
        if (bounds.Height < minimumSize)
        {
            bounds.Height = minimumSize;
        }
    }

    private static void DrawFlatPie(RenderContext context, ChartModel chart, Rectangle bounds, DataSeries series)
    {
        int stringKey = 7;
        int seriesOrder = series.mnp();
        // Absolute values are summed, so a negative point takes a slice as large as its positive
        // value would.
        double total = 0d;
        NodeList points = series.mnb();
        for (int index = 0; index < points.Count; index++)
        {
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }

        // startAngle follows GDI+ convention, clockwise from the positive x-axis; subtracting 90
        // moves an angle of 0 to the top. remainingAngle tracks the same edge as 90 minus that
        // angle and falls by each sweep; only PointOnCircle uses it.
        double startAngle = series.__n624b60c58c9d8bfb6ff1886c() - 90f;
        double sweep = 0d;
        double remainingAngle = 90 - series.__n624b60c58c9d8bfb6ff1886c();
        GraphicsPath allSlices = new GraphicsPath();
        ArrayList slicePaths = new ArrayList();
        // Only the width sets the radius, and pieRect is a square centred in the bounds. The
        // series value shrinks the radius: width 200 with a value of 25 gives 100 / 1.25 = 80.
        double radius = bounds.Width / 2d / (1f + series.__nd59eced1ded07f84c145592f() / 100f);
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        RectangleF pieRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.ong(index);
            sweep = AngleFraction(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
            GraphicsPath slicePath = new GraphicsPath();
            // A zero sweep becomes 0.01 degrees, so a zero-value point still gets a slice path and
            // an outline rectangle for its brush.
            slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)(sweep == 0d ? 0.01 : sweep));
            RectangleF outline = GetPieOutline(pieRect, (float)startAngle, (float)(sweep == 0d ? 0.01 : sweep));
            using (Brush brush = BrushFactory.CreateBrush(point.xic(), outline))
            {
                // Each PlaceItemLabel call for a point with a positive value is followed by the
                // context call after drawing. The two must stay paired in this pass and in the
                // outline pass.
                bool exploded = point.__n785f3ec7eb32f30b90cd0fcf() > 0f;
                if (exploded)
                {
                    PlaceItemLabel(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), remainingAngle);
                }
                context.__n5feceb66ffc86f38d952786c(brush, slicePath);
                // allSlices supplies the overall slice bounds, and slicePaths is handed to
                // DrawConnectorRoute in the last pass.
                allSlices.AddPath(slicePath, false);
                slicePaths.Add(slicePath);
                if (exploded)
                {
                    context.__n4e07408562bedb8b60ce05c1();
                }
            }
            startAngle += sweep;
            remainingAngle -= sweep;
        }

        // The outline pass resets the angles so it walks the same slice edges as the fill pass.
        startAngle = series.__n624b60c58c9d8bfb6ff1886c() - 90f;
        sweep = 0d;
        PointF previousEdge = PointF.Empty;
        PointF currentEdge = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        remainingAngle = 90 - series.__n624b60c58c9d8bfb6ff1886c();
        bool centerMarked = false;

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.ong(index);
            using (Pen pen = StrokeDrawer.CreatePen(point.xid()))
            {
                sweep = AngleFraction(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
                // The first edge point is computed only for index 0. After that, previousEdge
                // takes the last slice's currentEdge, so neighbouring outlines meet at the same
                // point.
                if (index == 0)
                {
                    previousEdge = PointOnCircle(centerX, centerY, remainingAngle, radius);
                }
                currentEdge = PointOnCircle(centerX, centerY, remainingAngle - sweep, radius);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    PlaceItemLabel(point, pieRect, startAngle, (float)(sweep == 0d ? 0.01 : sweep), remainingAngle);
                }

                if (point.xid().axbb())
                {
                    // A zero-value slice is stroked as a single radius from the centre to its
                    // edge.
                    if (sweep == 0d)
                    {
                        context.__n6b86b273ff34fce19d6b804e(pen, center.X, center.Y, currentEdge.X, currentEdge.Y);
                    }
                    else
                    {
                        GraphicsPath outlinePath = new GraphicsPath();
                        // A slice holding the whole total (360 degrees) is outlined by its arc
                        // alone, with no radius lines.
                        if (sweep != 360d)
                        {
                            outlinePath.AddLine(center, previousEdge);
                            outlinePath.AddArc(pieRect, (float)startAngle, (float)sweep);
                            outlinePath.AddLine(currentEdge, center);
                        }
                        else
                        {
                            outlinePath.AddArc(pieRect, (float)startAngle, (float)sweep);
                        }
                        context.__n5feceb66ffc86f38d952786c(pen, outlinePath);
                    }
                }
            }

            // A 1-pixel black dot is drawn at the centre once, for the first point that has an
            // outline and a value of 0 or less.
            if (!centerMarked && point.xid().axbb() && point.__n785f3ec7eb32f30b90cd0fcf() <= 0f)
            {
                context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                centerMarked = true;
            }
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }

            startAngle += sweep;
            remainingAngle -= sweep;
            previousEdge = currentEdge;
        }

        // This pass runs counterclockwise: startAngle begins at 90 minus the series angle and
        // falls by each sweep, matching the cos/sin maths below.
        startAngle = 90f - series.__n624b60c58c9d8bfb6ff1886c();
        sweep = 0d;
        float labelRadius = (float)(radius * LabelRadiusRatio);
        RectangleF sliceBounds = PathConverter.acrl(allSlices);
        // Each row holds three strings: column 0 is the formatted fraction, later parsed as the
        // percent; column 1 is the chart-formatted text; column 2 is a remainder from column 0.
        // PieLabelLayout.AdjustPercentTable may rewrite the table after each row.
        string[,] labels = new string[points.Count, 3];

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.ong(index);
            SliceLabel label = point.xie();
            double fraction;
            // With a zero total, every point gets the fraction 0.01.
            if (total == 0d)
            {
                fraction = 0.01;
            }
            else
            {
                fraction = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;
            }

            if (label.__n3fdba35f04dc8c462986c992())
            {
                string format = RecordTableEnumerator.b("", stringKey);
                labels[index, 0] = string.Format(RecordTableEnumerator.b("", stringKey), fraction);
                labels[index, 1] = TextFormatter2.xfv(chart.__n02d20bbd7e394ad5999a4ceb(), fraction, RecordTableEnumerator.b("", stringKey), false);
                double remainder = Convert.ToDouble(labels[index, 0].Substring(4, 15)) - 5d * Math.Pow(10d, labels[index, 0].Length - 5);
                labels[index, 2] = remainder.ToString();
                labels = PieLabelLayout.AdjustPercentTable(index, labels, format.Length - 1);
                continue;
            }

            string numberFormat;
            if (label.__n6b51d431df5d7f141cbececc() == "")
            {
                numberFormat = RecordTableEnumerator.b("", stringKey);
            }
            else
            {
                numberFormat = label.__n6b51d431df5d7f141cbececc();
            }

            if (numberFormat.Substring(numberFormat.Length - 1, 1) != RecordTableEnumerator.b("", stringKey))
            {
                labels[index, 0] = fraction.ToString();
                continue;
            }

            string prefix = numberFormat.Substring(0, numberFormat.Length - 1);
            if (prefix.Length == 1)
            {
                labels[index, 0] = string.Format(RecordTableEnumerator.b("", stringKey), fraction);
                labels[index, 1] = TextFormatter2.xfv(chart.__n02d20bbd7e394ad5999a4ceb(), fraction, numberFormat, label.__n8527a891e224136950ff32ca());
                double remainder = Convert.ToDouble(labels[index, 0].Substring(prefix.Length + 3, 15)) - 5d * Math.Pow(10d, labels[index, 0].Length - prefix.Length - 4);
                labels[index, 2] = remainder.ToString();
                labels = PieLabelLayout.AdjustPercentTable(index, labels, prefix.Length);
            }
            else if (prefix.Length > 2)
            {
                labels[index, 0] = string.Format(RecordTableEnumerator.b("", stringKey), fraction);
                labels[index, 1] = TextFormatter2.xfv(chart.__n02d20bbd7e394ad5999a4ceb(), fraction, numberFormat, label.__n8527a891e224136950ff32ca());
                double remainder = Convert.ToDouble(labels[index, 0].Substring(prefix.Length + 2, labels[index, 0].Length - prefix.Length - 2)) - 5d * Math.Pow(10d, labels[index, 0].Length - prefix.Length - 3);
                labels[index, 2] = remainder.ToString();
                labels = PieLabelLayout.AdjustPercentTable(index, labels, prefix.Length);
            }
        }

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.ong(index);
            SliceLabel label = point.xie();
            if (!label.aaqd())
            {
                continue;
            }

            double percent = Convert.ToDouble(labels[index, 0]);
            sweep = AngleFraction(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
            // The label points at the middle of the slice, converted to radians. Example: a start
            // of 90 with a sweep of 90 gives 45 degrees, which is pi/4.
            double midAngle = (startAngle - sweep / 2d) * Math.PI / 180d % (2d * Math.PI);
            double explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            // The anchor sits on the rim, pushed out by the point's value as a fraction. A value
            // of 20 places it at 1.2 times the radius.
            double offsetX = (1d + explosion) * radius * Math.Cos(midAngle);
            double offsetY = (1d + explosion) * radius * Math.Sin(midAngle);
            // Y is subtracted because screen y grows downward while the angle is counterclockwise.
            label.aapw = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            RectangleF labelBounds = label.aapu;
            DrawContent(context, chart, seriesOrder, index, percent, labelBounds, 0d);
            // Connectors are drawn only when the series flag is set and both label points are
            // non-empty.
            if (series.__nc2356069e9d1e79ca9243781() && !label.aapx.IsEmpty && !label.aapy.IsEmpty)
            {
                DrawConnectorRoute(context, sliceBounds, slicePaths, series.mng(), labelBounds, label.aapw, labelRadius);
            }
            startAngle -= sweep;
        }
    }
}
