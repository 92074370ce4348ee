/*
 * Draws pie-family charts into a rendering context. DrawChart returns without drawing when the
 * count it gets for the chart's kind is non-zero; otherwise it dispatches on that kind. For pie
 * and doughnut it first lets Layout adjust the bounds, stores a copy of them on chart.ahct(),
 * paints the border, and then draws slices. DrawPieSlices makes three passes over the same points
 * in a fixed order: filled wedges, then wedge borders, then value labels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Scales the pie radius to give the labelOffset passed to the leader-line drawing at the end
    /// of DrawPieSlices.
    /// </summary>
    private static float InsetRatio;
    private static float OffsetRatio;

    internal static void DrawChart(RenderContext2 context, Rectangle bounds, ChartModel3 model)
    {
        // The series list and the count below are both looked up by the model's chart kind, which
        // is also the value the switch dispatches on.
        ChartModel4 chart = model.mvq();
        IList series = chart.ahcs().aryl(model.mwh(), new TokenKind[1] { model.__n8527a891e224136950ff32ca() });
        int otherCount = chart.ahcs().aryl(model, model.mwh(), new TokenKind[1] { model.__n8527a891e224136950ff32ca() });
        if (otherCount != 0)
            return;

        switch (model.__n8527a891e224136950ff32ca())
        {
            case TokenKind.SUNBURST:
                DrawSunburstRings(context, chart, bounds, series);
                return;
            case TokenKind.TREEMAP:
                DrawSunburstLevel(context, chart, bounds, series);
                return;
            case TokenKind.PIE:
                // Layout may change bounds, so agzm is copied only after it returns, and the
                // border is painted before the slices so they draw over it.
                Layout(context, chart, ref bounds, model);
                chart.ahct().agzm = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                BorderPainter.alfy(context, chart.ahct());
                DrawPieSlices(context, chart, bounds, model);
                return;
            case TokenKind.PIE_OF_PIE:
                DrawPieChart(context, chart, bounds, model);
                return;
            case TokenKind.DOUGHNUT:
                Layout(context, chart, ref bounds, model);
                chart.ahct().agzm = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                BorderPainter.alfy(context, chart.ahct());
                DrawPieSlices2(context, chart, bounds, model);
                return;
            case TokenKind.BAR_OF_PIE:
                DrawPieChart2(context, chart, bounds, model);
                return;
        }
    }

    /// <summary>
    /// Leaves bounds unchanged when it is already empty or either flag is false; otherwise it trims
    /// a fixed margin and then an inset scaled by the smaller side.
    /// </summary>
    internal static void ShrinkBounds(ChartModel4 chart, ref Rectangle bounds, ChartModel3 model)
    {
        int margin;
        int size;
        int inset;
        int minSize;

        if (bounds.Width <= 0 || bounds.Height <= 0)
            return;
        if (!model.mws())
            return;
        if (!chart.ahct().__n4fc82b26aecb47d2868c4efb())
            return;

        // A margin of 9 on every side reduces width and height by 18 each.
        margin = 9;
        bounds.X += margin;
        bounds.Y += margin;
        bounds.Width -= 2 * margin;
        bounds.Height -= 2 * margin;

        size = bounds.Width;
        if (bounds.Width > bounds.Height)
            size = bounds.Height;

        // Example: 300x220 becomes 282x202 after the margin, so size is 202 and the inset comes
        // from ayjo applied to 122/100*7 = 8.54; sizes from 80 up to 199 use ayjn instead.
        if (size >= 80)
        {
            if (size >= 200)
                inset = MathHelper.ayjo((size - 80) / 100f * 7f);
            else
                inset = MathHelper.ayjn((size - 80) / 100f * 7f);
        }
        else
        {
            // Below 80 the inset is negative, so the bounds grow: size 60 gives -ayjo(1.2).
            inset = -MathHelper.ayjo((80 - size) / 100f * 6f);
        }

        bounds.X += inset;
        bounds.Y += inset;
        bounds.Width -= 2 * inset;
        bounds.Height -= 2 * inset;

        // Only the width and height are clamped to 10; X and Y keep their inset values.
        minSize = 10;
        if (bounds.Width < minSize)
            bounds.Width = minSize;
        if (bounds.Height < minSize)
            bounds.Height = minSize;
    }

    private static void DrawPieSlices(RenderContext2 context, ChartModel4 chart, Rectangle bounds, ChartModel3 model)
    {
        int seriesIndex = model.mwj();
        // The total sums absolute values, so a negative point still takes a wedge sized by its
        // magnitude.
        double total = 0;
        DataPointCollection2 points = model.mvy();
        for (int k = 0; k < points.Count; k++)
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());

        // startAngle follows the clockwise angle convention that AddPie and AddArc use, so
        // subtracting 90 moves the start by a quarter turn. angle runs the other way for the point
        // helper, which is why it shrinks as startAngle grows.
        double startAngle = model.__n624b60c58c9d8bfb6ff1886c() - 90.0f;
        double sweep = 0;
        double angle = 90 - model.__n624b60c58c9d8bfb6ff1886c();
        GraphicsPath outline = new GraphicsPath();
        ArrayList slicePaths = new ArrayList();
        // Shrinks the radius by a percentage taken from the model. Example: width 200 and a value
        // of 25 give 100 / 1.25 = 80.
        double radius = (bounds.Width / 2.0) / (1.0f + model.__nd59eced1ded07f84c145592f() / 100.0f);
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        RectangleF pieBounds = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2 * radius), (float)(2 * radius));

        int i = 0;
        while (i < points.Count)
        {
            DataPoint3 point = points.GetAt(i);
            sweep = ayjv(points.__n5feceb66ffc86f38d952786c(i).__n8527a891e224136950ff32ca(), total);
            GraphicsPath slicePath = new GraphicsPath();
            // A zero sweep is replaced by 0.01 so that each point still gets a pie path and an
            // entry in slicePaths.
            slicePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)(sweep == 0 ? 0.01 : sweep));
            RectangleF sliceBounds = ayjv(pieBounds, (float)startAngle, (float)(sweep == 0 ? 0.01 : sweep));
            using (Brush brush = BrushFactory.uoh(point.__nd4735e3a265e16eee03f5971(), sliceBounds))
            {
                // For points with a positive explosion value, the fill is bracketed by the ayjv
                // call and __n4e07408562bedb8b60ce05c1, and the border pass below repeats the same
                // pairing.
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    ayjv(point, pieBounds, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);
                    context.__n5feceb66ffc86f38d952786c(brush, slicePath);
                    // Each wedge is added both to the combined outline, whose bounds feed the
                    // leader lines, and to slicePaths, which is passed to those lines as a list.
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
            startAngle += sweep;
            angle -= sweep;
            i++;
        }

        startAngle = model.__n624b60c58c9d8bfb6ff1886c() - 90.0f;
        sweep = 0;
        PointF startPoint = PointF.Empty;
        PointF endPoint = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        angle = 90 - model.__n624b60c58c9d8bfb6ff1886c();
        bool dotDrawn = false;

        int index = 0;
        while (index < points.Count)
        {
            DataPoint3 point = points.GetAt(index);
            using (Pen pen = LineRenderer.CreatePen(point.yep()))
            {
                sweep = ayjv(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca(), total);
                // Only the first start point is computed. Later wedges reuse the previous end
                // point, so adjacent borders meet on the same radius.
                if (index == 0)
                    startPoint = ayjv(centerX, centerY, angle, radius);
                endPoint = ayjv(centerX, centerY, angle - sweep, radius);

                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                    ayjv(point, pieBounds, startAngle, (float)(sweep == 0 ? 0.01 : sweep), angle);

                // A zero-sweep wedge, when bordered, is drawn as a single radius line from the
                // center.
                if (sweep == 0)
                {
                    if (point.yep().aykw())
                        context.__n6b86b273ff34fce19d6b804e(pen, center.X, center.Y, endPoint.X, endPoint.Y);
                }
                else if (point.yep().aykw())
                {
                    GraphicsPath borderPath = new GraphicsPath();
                    // A full 360-degree wedge gets only its arc, because both radii would
                    // coincide.
                    if (sweep != 360)
                    {
                        borderPath.AddLine(center, startPoint);
                        borderPath.AddArc(pieBounds, (float)startAngle, (float)sweep);
                        borderPath.AddLine(endPoint, center);
                    }
                    else
                    {
                        borderPath.AddArc(pieBounds, (float)startAngle, (float)sweep);
                    }
                    context.__n5feceb66ffc86f38d952786c(pen, borderPath);
                }
            }

            // At most one one-pixel black dot is drawn at the center, for the first bordered point
            // that has no positive explosion value.
            if (!dotDrawn && point.yep().aykw() && point.__n785f3ec7eb32f30b90cd0fcf() <= 0.0f)
            {
                context.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                dotDrawn = true;
            }
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                context.__n4e07408562bedb8b60ce05c1();

            startAngle += sweep;
            angle -= sweep;
            startPoint = endPoint;
            index++;
        }

        // The label pass starts at 90 minus the model's angle and subtracts each sweep, so it
        // tracks the same wedges as the drawing passes in counterclockwise angles.
        startAngle = 90f - model.__n624b60c58c9d8bfb6ff1886c();
        sweep = 0;
        float labelOffset = (float)(radius * InsetRatio);
        RectangleF outlineBounds = PathConverter.adtb(outline);
        // Each row holds the ratio formatted by string.Format, the ratio formatted by
        // CellRenderer3, and a derived remainder; PieLabelLayout.ayhb receives the whole table
        // after each filled row.
        string[,] labels = new string[points.Count, 3];

        for (int labelIndex = 0; labelIndex < points.Count; labelIndex++)
        {
            DataPoint3 point = points.GetAt(labelIndex);
            LabelInfo label = point.yeq();
            double ratio;
            // With a zero total each ratio becomes 0.01.
            if (total == 0)
                ratio = 0.01;
            else
                ratio = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;

            if (label.__n3fdba35f04dc8c462986c992())
            {
                string decimals = "";
                labels[labelIndex, 0] = string.Format("0." + decimals, ratio);
                labels[labelIndex, 1] = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), ratio, "0." + decimals, false);
                double remainder = Convert.ToDouble(labels[labelIndex, 0].Substring(4, 15)) - 5 * Math.Pow(10, labels[labelIndex, 0].Length - 5);
                labels[labelIndex, 2] = remainder.ToString();
                labels = PieLabelLayout.ayhb(labelIndex, labels, decimals.Length - 1);
                continue;
            }

            string format;
            if (label.__n5f9c4ab08cac7457e9111a30() == "")
                format = "0";
            else
                format = label.__n5f9c4ab08cac7457e9111a30();

            if (format.Substring(format.Length - 1, 1) == "0")
            {
                string decimals = format.Substring(0, format.Length - 1);
                if (decimals.Length == 1)
                {
                    labels[labelIndex, 0] = string.Format("0." + decimals, ratio);
                    labels[labelIndex, 1] = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), ratio, format, label.__n8527a891e224136950ff32ca());
                    double remainder = Convert.ToDouble(labels[labelIndex, 0].Substring(decimals.Length + 3, 15)) - 5 * Math.Pow(10, labels[labelIndex, 0].Length - decimals.Length - 4);
                    labels[labelIndex, 2] = remainder.ToString();
                    labels = PieLabelLayout.ayhb(labelIndex, labels, decimals.Length);
                }
                else if (decimals.Length > 2)
                {
                    labels[labelIndex, 0] = string.Format("0." + decimals, ratio);
                    labels[labelIndex, 1] = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), ratio, format, label.__n8527a891e224136950ff32ca());
                    double remainder = Convert.ToDouble(labels[labelIndex, 0].Substring(decimals.Length + 2, labels[labelIndex, 0].Length - decimals.Length - 2)) - 5 * Math.Pow(10, labels[labelIndex, 0].Length - decimals.Length - 3);
                    labels[labelIndex, 2] = remainder.ToString();
                    labels = PieLabelLayout.ayhb(labelIndex, labels, decimals.Length);
                }
            }
            else
            {
                labels[labelIndex, 0] = ratio.ToString();
            }
        }

        for (int labelIndex = 0; labelIndex < points.Count; labelIndex++)
        {
            DataPoint3 point = points.GetAt(labelIndex);
            LabelInfo label = point.yeq();
            // Points without a visible label still move startAngle by their sweep, so later labels
            // stay on their own wedges.
            if (!label.abnc())
            {
                startAngle -= ayjv(points.__n5feceb66ffc86f38d952786c(labelIndex).__n8527a891e224136950ff32ca(), total);
                continue;
            }

            double value = Convert.ToDouble(labels[labelIndex, 0]);
            sweep = ayjv(points.__n5feceb66ffc86f38d952786c(labelIndex).__n8527a891e224136950ff32ca(), total);
            // Example: with a model angle of 0 and a first sweep of 90, startAngle is 90 and the
            // middle angle is 45 degrees, which is up and to the right of the center.
            double midAngle = (startAngle - sweep / 2) * Math.PI / 180.0 % (2 * Math.PI);
            // The explosion value is a percentage, so 20 places the anchor at 1.2 times the
            // radius.
            float explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100.0f;
            double offsetX = (1 + explosion) * radius * Math.Cos(midAngle);
            double offsetY = (1 + explosion) * radius * Math.Sin(midAngle);
            // Y is subtracted because screen y grows downward while the angle is measured
            // counterclockwise.
            label.abmv = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            RectangleF labelBounds = label.abmt;
            DrawCellContent(context, chart, seriesIndex, labelIndex, value, labelBounds, 0);
            // A leader line is drawn only when the model enables it and both abmw and abmx are
            // set.
            if (model.__nc2356069e9d1e79ca9243781() && !label.abmw.IsEmpty && !label.abmx.IsEmpty)
                ayjv(context, outlineBounds, slicePaths, model.mwc(), labelBounds, label.abmv, labelOffset);
            startAngle -= sweep;
        }
    }
}
