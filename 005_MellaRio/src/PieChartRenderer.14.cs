/*
 * Draws a pie-family chart element and prepares its plot rectangle. RenderElement gets a fill list
 * and a count from the same series collection, stops if the count is nonzero, and otherwise hands
 * off to a drawing routine chosen by chart kind. ArrangeElement shrinks the rectangle in place by
 * a fixed margin and a size-dependent inset. RenderPieSlices draws a pie in four passes over the
 * same slices: fills, borders, label text, then label placement with connectors. The fill and
 * border passes share one angle convention, and the label passes use its mirror image.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Fraction of the pie radius used as the connector length for label leaders; static, so every
    /// render shares it.
    /// </summary>
    private static float ConnectorRatio;
    private static float GapSpacing;

    /// <summary>
    /// Kinds with no case in the switch draw nothing. The two arxa calls take the same mode and a
    /// one-element kind array, but each gets its own array.
    /// </summary>
    internal static void RenderElement(RenderContext context, Rectangle bounds, ChartData chart)
    {
        LayoutContext layout = chart.mug();
        SeriesCollection series = layout.ahbh();
        ScaleMode mode = chart.mux();
        TokenKind[] kinds = new TokenKind[1];
        kinds[0] = chart.__n8527a891e224136950ff32ca();
        IList fillList = series.arxa(mode, kinds);
        SeriesCollection countSeries = layout.ahbh();
        ScaleMode countMode = chart.mux();
        TokenKind[] countKinds = new TokenKind[1];
        countKinds[0] = chart.__n8527a891e224136950ff32ca();
        // A nonzero count ends rendering before anything is drawn, even though the fill list has
        // already been fetched.
        int skipCount = countSeries.arxa(chart, countMode, countKinds);
        if (skipCount != 0)
        {
            return;
        }

        TokenKind kind = chart.__n8527a891e224136950ff32ca();
        switch (kind)
        {
            case TokenKind.Doughnut:
                DrawPieSeries(context, layout, bounds, fillList);
                return;
            case TokenKind.DoughnutExploded:
                DrawPieSeriesBounds(context, layout, bounds, fillList);
                return;
            case TokenKind.Pie:
                // LayoutRingRect takes bounds by ref, so the rectangle stored on the next line and
                // passed to the slice renderer is the adjusted one.
                LayoutRingRect(context, layout, ref bounds, chart);
                layout.ahbi().agyb = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                RoundedRectanglePainter.PaintShape(context, layout.ahbi());
                RenderPieSlices(context, layout, bounds, chart);
                return;
            case TokenKind.PieOfPie:
                DrawPieSlices(context, layout, bounds, chart);
                return;
            case TokenKind.PieExploded:
                LayoutRingRect(context, layout, ref bounds, chart);
                layout.ahbi().agyb = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                RoundedRectanglePainter.PaintShape(context, layout.ahbi());
                DrawPies(context, layout, bounds, chart);
                return;
            case TokenKind.BarOfPie:
                DrawPieChart(context, layout, bounds, chart);
                return;
        }
    }

    /// <summary>
    /// Leaves bounds unchanged when they are empty, or when either the chart check or the layout
    /// check is false.
    /// </summary>
    internal static void ArrangeElement(LayoutContext layout, ref Rectangle bounds, ChartData chart)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }
        if (!chart.mvi())
        {
            return;
        }
        if (!layout.ahbi().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }

        // A 9-pixel margin on every side, so width and height each lose 18.
        int margin = 9;
        bounds.X += margin;
        bounds.Y += margin;
        bounds.Width -= 2 * margin;
        bounds.Height -= 2 * margin;

        int inset = 0;
        int side = bounds.Width;
        if (bounds.Width > bounds.Height)
        {
            side = bounds.Height;
        }

        // The inset is scaled from the shorter side. Side 50 gives -(30/100*6) = -1.8 before
        // rounding, side 130 gives 3.5, and side 280 gives 14. The band from 80 up to 200 uses a
        // different rounding helper.
        if (side < 80)
        {
            inset = -MathHelper.ayib((80 - side) / 100f * 6f);
        }
        else if (side >= 200)
        {
            inset = MathHelper.ayib((side - 80) / 100f * 7f);
        }
        else
        {
            inset = MathHelper.ayia((side - 80) / 100f * 7f);
        }

        // A negative inset, used for sides under 80, grows the rectangle outward instead of
        // shrinking it.
        bounds.X += inset;
        bounds.Y += inset;
        bounds.Width -= 2 * inset;
        bounds.Height -= 2 * inset;

        // The 10-pixel floor is applied last and does not move X or Y, so a clamped rectangle
        // keeps its origin.
        int minimum = 10;
        if (bounds.Width < minimum)
        {
            bounds.Width = minimum;
        }
        if (bounds.Height < minimum)
        {
            bounds.Height = minimum;
        }
    }

    private static void RenderPieSlices(RenderContext context, LayoutContext layout, Rectangle bounds, ChartData chart)
    {
        // Every format string in this method is fetched with this same key.
        int stringKey = 11;
        int labelKind = chart.muz();
        double total = 0d;
        SliceCollection slices = chart.muo();
        // Slices are summed by magnitude, so negative values count as positive shares.
        for (int index = 0; index < slices.Count; index++)
        {
            total += Math.Abs(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }

        // startAngle is in clockwise GDI+ degrees, shifted by -90 so that zero points up.
        // remainingAngle is always its negation and is the form GetPointOnCircle receives.
        double startAngle = chart.__n624b60c58c9d8bfb6ff1886c() - 90f;
        double sweepAngle = 0d;
        double remainingAngle = 90 - chart.__n624b60c58c9d8bfb6ff1886c();
        GraphicsPath outline = new GraphicsPath();
        ArrayList slicePaths = new ArrayList();
        // Half the width is divided by (1 + c/100). Width 200 with c = 25 gives 100 / 1.25 = 80.
        // The height is ignored, so the pie is a square centered in bounds.
        double radius = bounds.Width / 2d / (1f + chart.__nd59eced1ded07f84c145592f() / 100f);
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        RectangleF pieRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));

        for (int index = 0; index < slices.Count; index++)
        {
            DataPoint2 point = slices.owb(index);
            sweepAngle = ComputeAngle(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
            GraphicsPath slicePath = new GraphicsPath();
            // A zero-sweep slice is given 0.01 degrees so it still yields a pie figure and a
            // rectangle for its brush.
            slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle));
            RectangleF brushBounds = PieOutlineBounds(pieRect, (float)startAngle, (double)(float)(sweepAngle == 0d ? 0.01 : sweepAngle));
            using (Brush brush = BrushFactory.CreateBrush(point.__nd4735e3a265e16eee03f5971(), brushBounds))
            {
                // For a slice with a positive offset, AdjustLabelPosition runs before the fill and
                // the paired context call runs after it. The border pass repeats the same pairing.
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    AdjustLabelPosition(point, pieRect, startAngle, (double)(float)(sweepAngle == 0d ? 0.01 : sweepAngle), remainingAngle);
                    context.__n5feceb66ffc86f38d952786c(brush, slicePath);
                    // Every slice path is collected both into one combined outline and into a
                    // list. Both are used later for connector routing.
                    outline.AddPath(slicePath, false);
                    slicePaths.Add(slicePath);
                    context.__n4e07408562bedb8b60ce05c1();
                }
                else
                {
                    context.__n5feceb66ffc86f38d952786c(brush, slicePath);
                    outline.AddPath(slicePath, false);
                    slicePaths.Add(slicePath);
                }
            }
            startAngle += sweepAngle;
            remainingAngle -= sweepAngle;
        }

        // The border pass restarts from the same angles as the fill pass so each border lines up
        // with its fill.
        startAngle = chart.__n624b60c58c9d8bfb6ff1886c() - 90f;
        sweepAngle = 0d;
        PointF arcStart = PointF.Empty;
        PointF arcEnd = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        remainingAngle = 90 - chart.__n624b60c58c9d8bfb6ff1886c();
        bool centerDrawn = false;

        for (int index = 0; index < slices.Count; index++)
        {
            DataPoint2 point = slices.owb(index);
            using (Pen pen = ShapeDrawer.CreatePen(point.ydf()))
            {
                sweepAngle = ComputeAngle(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
                // Only the first slice computes its arc start. After that, arcStart takes the
                // previous arcEnd (see the end of the loop), so neighbouring borders share
                // endpoints.
                if (index == 0)
                {
                    arcStart = GetPointOnCircle(centerX, centerY, remainingAngle, radius);
                }
                arcEnd = GetPointOnCircle(centerX, centerY, remainingAngle - sweepAngle, radius);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    AdjustLabelPosition(point, pieRect, startAngle, (double)(float)(sweepAngle == 0d ? 0.01 : sweepAngle), remainingAngle);
                }

                // A zero-sweep slice gets only a radius line from the center to its arc point, and
                // only when its border is enabled.
                if (sweepAngle == 0d)
                {
                    if (point.ydf().ayjj())
                    {
                        context.__n6b86b273ff34fce19d6b804e(pen, center.X, center.Y, arcEnd.X, arcEnd.Y);
                    }
                }
                else if (point.ydf().ayjj())
                {
                    GraphicsPath border = new GraphicsPath();
                    // A full 360-degree slice is drawn as a bare arc, with no radius lines across
                    // it.
                    if (sweepAngle != 360d)
                    {
                        border.AddLine(center, arcStart);
                        border.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
                        border.AddLine(arcEnd, center);
                    }
                    else
                    {
                        border.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
                    }
                    context.__n5feceb66ffc86f38d952786c(pen, border);
                }
            }

            // The one-pixel black center dot is drawn at most once: for the first slice that has
            // its border enabled and no positive offset.
            if (!centerDrawn && point.ydf().ayjj() && point.__n785f3ec7eb32f30b90cd0fcf() <= 0f)
            {
                context.__n5feceb66ffc86f38d952786c((Brush)new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                centerDrawn = true;
            }
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            startAngle += sweepAngle;
            remainingAngle -= sweepAngle;
            arcStart = arcEnd;
        }

        // Label passes count angles counter-clockwise from the mathematical x axis (90 minus the
        // chart angle) and subtract each sweep.
        startAngle = 90f - chart.__n624b60c58c9d8bfb6ff1886c();
        sweepAngle = 0d;
        float connectorLength = (float)(radius * ConnectorRatio);
        RectangleF outlineBounds = PathBounds.adrq(outline);
        // One row per slice, with three columns of formatted text filled in by the branches below.
        string[,] labelTexts = new string[slices.Count, 3];

        for (int index = 0; index < slices.Count; index++)
        {
            DataPoint2 point = slices.owb(index);
            LabelInfo label = point.ydg();
            double share;
            // With a zero total, every slice gets the fixed share 0.01.
            if (total == 0d)
            {
                share = 0.01;
            }
            else
            {
                share = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;
            }

            string prefix;
            if (label.__n3fdba35f04dc8c462986c992())
            {
                prefix = RecordTableEnumerator.b("", stringKey);
                labelTexts[index, 0] = string.Format(RecordTableEnumerator.b("", stringKey), (object)share);
                labelTexts[index, 1] = FormatHelper.yax(layout.__n3d914f9348c9cc0ff8a79716(), (object)share, RecordTableEnumerator.b("", stringKey), false);
                // Parsing a 15-character substring that starts at index 4 requires the formatted
                // text to be at least 19 characters long, or Substring throws. The subtracted term
                // is 5 * 10^(length - 5), so a 20-character text subtracts 5e15.
                double rounded = Convert.ToDouble(labelTexts[index, 0].Substring(4, 15)) - 5d * Math.Pow(10d, (double)(labelTexts[index, 0].Length - 5));
                labelTexts[index, 2] = rounded.ToString();
                // ArrayResizer returns the array that is kept from here on. The continue skips the
                // custom-format handling.
                labelTexts = ArrayResizer.ayfo(index, labelTexts, prefix.Length - 1);
                continue;
            }

            string numberFormat;
            // An empty custom format falls back to the shared format string.
            if (label.__n5f9c4ab08cac7457e9111a30() == "")
            {
                numberFormat = RecordTableEnumerator.b("", stringKey);
            }
            else
            {
                numberFormat = label.__n5f9c4ab08cac7457e9111a30();
            }

            // If the format's last character does not match, column 0 gets the share's default
            // ToString and columns 1 and 2 stay null.
            if (!(numberFormat.Substring(numberFormat.Length - 1, 1) == RecordTableEnumerator.b("", stringKey)))
            {
                labelTexts[index, 0] = share.ToString();
                continue;
            }

            prefix = numberFormat.Substring(0, numberFormat.Length - 1);
            if (prefix.Length == 1)
            {
                labelTexts[index, 0] = string.Format(RecordTableEnumerator.b("", stringKey), (object)share);
                labelTexts[index, 1] = FormatHelper.yax(layout.__n3d914f9348c9cc0ff8a79716(), (object)share, numberFormat, label.__n8527a891e224136950ff32ca());
                double rounded = Convert.ToDouble(labelTexts[index, 0].Substring(prefix.Length + 3, 15)) - 5d * Math.Pow(10d, (double)(labelTexts[index, 0].Length - prefix.Length - 4));
                labelTexts[index, 2] = rounded.ToString();
                labelTexts = ArrayResizer.ayfo(index, labelTexts, prefix.Length);
            }
            else if (prefix.Length > 2)
            {
                labelTexts[index, 0] = string.Format(RecordTableEnumerator.b("", stringKey), (object)share);
                labelTexts[index, 1] = FormatHelper.yax(layout.__n3d914f9348c9cc0ff8a79716(), (object)share, numberFormat, label.__n8527a891e224136950ff32ca());
                double rounded = Convert.ToDouble(labelTexts[index, 0].Substring(prefix.Length + 2, labelTexts[index, 0].Length - prefix.Length - 2)) - 5d * Math.Pow(10d, (double)(labelTexts[index, 0].Length - prefix.Length - 3));
                labelTexts[index, 2] = rounded.ToString();
                labelTexts = ArrayResizer.ayfo(index, labelTexts, prefix.Length);
            }
        }

        // Places and draws labels only for points whose label check is true.
        for (int index = 0; index < slices.Count; index++)
        {
            DataPoint2 point = slices.owb(index);
            LabelInfo label = point.ydg();
            if (!label.abls())
            {
                continue;
            }

            double value = Convert.ToDouble(labelTexts[index, 0]);
            sweepAngle = ComputeAngle(slices.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
            // The mid-slice angle is converted to radians and reduced modulo 2π. With startAngle
            // 90 and sweep 90 it is 45 degrees, which is π/4.
            double midAngle = (startAngle - sweepAngle / 2d) * Math.PI / 180d % (2d * Math.PI);
            // The point's offset percentage pushes the anchor past the rim. With radius 80, offset
            // 0 and 45 degrees, dx and dy are both about 56.6.
            double offset = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            double dx = (1d + offset) * radius * Math.Cos(midAngle);
            double dy = (1d + offset) * radius * Math.Sin(midAngle);
            // Subtracting dy turns the mathematical upward y into screen coordinates, where y
            // grows downward.
            label.abll = new PointF((float)(centerX + dx), (float)(centerY - dy));
            RectangleF labelBounds = label.ablj;
            DrawCellText(context, layout, labelKind, index, value, labelBounds, 0d);
            // A connector is drawn only when the chart flag is set and both label points are
            // non-empty, and it is capped at the shared connector length.
            if (chart.__nc2356069e9d1e79ca9243781() && !label.ablm.IsEmpty && !label.abln.IsEmpty)
            {
                DrawRoutedConnector(context, outlineBounds, slicePaths, chart.mus(), labelBounds, label.abll, connectorLength);
            }
            // Subtracting keeps this pass in the same counter-clockwise order as its starting
            // angle.
            startAngle -= sweepAngle;
        }
    }
}
