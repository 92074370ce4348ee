internal partial struct spr᪵
{
    /// <summary>
    /// Multiplied by the pie radius to give labelOffset, which is passed to the final per-label
    /// drawing call in ᜄ.
    /// </summary>
    private static float wgj;
    private static float wgk;
    /// <summary>
    /// First queries the chart for the series that match this group's axis group and its single
    /// chart type, then queries it a second time for an integer status. Any nonzero status ends
    /// drawing before anything is drawn. The group's chart type then picks the drawing routine, and
    /// a type without a case draws nothing. Two of the cases run the chart-group overload of ᜀ
    /// first, then ᜄ or ᜃ.
    /// </summary>
    internal static void ᜀ(hh graphics, System.Drawing.Rectangle plotArea, auh chartGroup)
    {
        ayk chart = chartGroup.ᜯ();
        spr⃫ seriesSource = chart.ᜪ();
        bko axisGroup = chartGroup.ᝁ();
        // The query takes an array of types, so a one-element array restricts it to this group's
        // own type.
        aha[] seriesTypes = new aha[1];
        seriesTypes[0] = chartGroup.ᝇ();
        System.Collections.IList series = seriesSource.ᜀ(axisGroup, seriesTypes);
        spr⃫ countSource = chart.ᜪ();
        bko countAxisGroup = chartGroup.ᝁ();
        aha[] countTypes = new aha[1];
        countTypes[0] = chartGroup.ᝇ();
        // The second query uses the same kind of one-element type filter but also passes the chart
        // group itself.
        int result = countSource.ᜀ(chartGroup, countAxisGroup, countTypes);
        if (result != 0) {
            return;
        }
        aha chartType = chartGroup.ᝇ();
        switch (chartType) {
        case aha.ᜣ:
            {
                ᜁ(graphics, chart, plotArea, series);
                break;
            }

        case aha.ᜤ:
            {
                ᜀ(graphics, chart, plotArea, series);
                break;
            }

        case aha.ᜬ:
            {
                ᜀ(graphics, chart, plotArea, chartGroup);
                ᜄ(graphics, chart, plotArea, chartGroup);
                break;
            }

        case aha.ᜮ:
            {
                ᜂ(graphics, chart, plotArea, chartGroup);
                break;
            }

        case aha.ᜯ:
            {
                ᜀ(graphics, chart, plotArea, chartGroup);
                ᜃ(graphics, chart, plotArea, chartGroup);
                break;
            }

        case aha.ᜱ:
            {
                ᜁ(graphics, chart, plotArea, chartGroup);
                break;
            }
        }
    }

    /// <summary>
    /// Draws the pie in four passes over the same points: slice fill paths, slice outlines, label
    /// text, and label placement. Each pass resets the angles and recomputes every sweep through
    /// ᜀ(value, total), so the passes stay aligned slice for slice.
    /// </summary>
    private static void ᜄ(hh graphics, ayk chart, System.Drawing.Rectangle plotArea, auh chartGroup)
    {
        int stringKey = 9;
        int groupIndex = chartGroup.oys();
        double total = 0d;
        double maxExplosion = 0d;
        sprἤ points = chartGroup.ᜏ();
        for (int index = 0; index < points.Count; index++) {
            // Absolute values are summed, so a negative value adds its magnitude to the pie
            // instead of shrinking it. The largest per-point value read here sets maxExplosion.
            total += System.Math.Abs(points.ᜀ(index).ᜎ());
            maxExplosion = System.Math.Max(maxExplosion, (double)points.ᜁ(index).__n8e460346e8391531988bbcb9());
        }
        // A zero total would make every sweep undefined, so the method returns before creating any
        // paths.
        if (total == 0d) {
            return;
        }

        // startAngle is in GDI+ terms, measured clockwise from the positive x axis, and the -90
        // shifts the first slice to the top. turnAngle holds the same position measured
        // counterclockwise, which the point helper ᜀ(x, y, angle, r) needs.
        double startAngle = chartGroup.__n844e20388dd97f9e974f1348() - 90f;
        double sweepAngle = 0d;
        double turnAngle = 90f - chartGroup.__n844e20388dd97f9e974f1348();
        System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
        System.Collections.ArrayList slicePaths = new System.Collections.ArrayList();
        // The radius shrinks so the slice pushed out furthest still fits in half the plot width.
        // For example, width 200 with maxExplosion 25 gives 100 / 1.25 = 80, so pieBounds is a 160
        // by 160 square around the plot centre.
        double radius = plotArea.Width / 2d / (1.0 + maxExplosion / 100.0);
        double centerX = plotArea.X + plotArea.Width / 2.0;
        double centerY = plotArea.Y + plotArea.Height / 2.0;
        System.Drawing.RectangleF pieBounds = new System.Drawing.RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            bkf point = points.ᜁ(pointIndex);
            sweepAngle = ᜀ(points.ᜀ(pointIndex).ᜎ(), total);
            // A zero sweep is passed as 0.01 because AddPie with a zero sweep gives an empty
            // figure. Points with a positive value here call ᜀ(point, ...) before their path is
            // built and graphics.ᜃ() after it.
            if (point.__n8e460346e8391531988bbcb9() > 0f) {
                ᜀ(point, pieBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), turnAngle);
                System.Drawing.Drawing2D.GraphicsPath explodedPath = new System.Drawing.Drawing2D.GraphicsPath();
                explodedPath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle));
                point.tpt().ᜀ(explodedPath);
                // Each slice path goes both into outline, whose bounds are used in the label pass,
                // and into slicePaths, which the final label drawing call receives.
                outline.AddPath(explodedPath, false);
                slicePaths.Add(explodedPath);
                graphics.ᜃ();
            } else {
                System.Drawing.Drawing2D.GraphicsPath slicePath = new System.Drawing.Drawing2D.GraphicsPath();
                slicePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle));
                point.tpt().ᜀ(slicePath);
                outline.AddPath(slicePath, false);
                slicePaths.Add(slicePath);
            }
            // The two angles move in opposite directions because they are measured in opposite
            // senses.
            startAngle += sweepAngle;
            turnAngle -= sweepAngle;
        }

        startAngle = chartGroup.__n844e20388dd97f9e974f1348() - 90f;
        sweepAngle = 0d;
        System.Drawing.PointF arcStart = System.Drawing.PointF.Empty;
        System.Drawing.PointF arcEnd = System.Drawing.PointF.Empty;
        System.Drawing.PointF center = new System.Drawing.PointF((float)centerX, (float)centerY);
        turnAngle = 90f - chartGroup.__n844e20388dd97f9e974f1348();
        bool centerMarked = false;
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            bkf point = points.ᜁ(pointIndex);
            sweepAngle = ᜀ(points.ᜀ(pointIndex).ᜎ(), total);
            if (pointIndex == 0) {
                // The first arc start is computed only once. After that, each slice starts where
                // the previous one ended (see arcStart = arcEnd below).
                arcStart = ᜀ(centerX, centerY, turnAngle, radius);
            }
            arcEnd = ᜀ(centerX, centerY, turnAngle - sweepAngle, radius);
            if (point.__n8e460346e8391531988bbcb9() > 0f) {
                ᜀ(point, pieBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), turnAngle);
            }
            if (sweepAngle == 0d) {
                // This is the float 0.01 widened to double, so the sweep matches the 0.01 passed
                // to the point helper above.
                sweepAngle = 0.009999999776482582;
            }
            System.Drawing.Drawing2D.GraphicsPath sliceOutline = new System.Drawing.Drawing2D.GraphicsPath();
            // A single slice covering the whole circle is outlined as a bare arc, without radius
            // lines to the centre.
            if (sweepAngle == 360d) {
                sliceOutline.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
            } else {
                sliceOutline.AddLine(center, arcStart);
                sliceOutline.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
                sliceOutline.AddLine(arcEnd, center);
            }
            point.ᜣ().ᜀ(sliceOutline);
            // The 1 by 1 dot at the centre is drawn at most once: for the first point whose
            // outline test ᜂ() passes and whose value from __n8e460346e8391531988bbcb9 is zero or
            // less.
            if (!centerMarked && point.ᜣ().ᜂ() && point.__n8e460346e8391531988bbcb9() <= 0f) {
                graphics.ᜀ(new System.Drawing.SolidBrush(System.Drawing.Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                centerMarked = true;
            }
            if (point.__n8e460346e8391531988bbcb9() > 0f) {
                graphics.ᜃ();
            }
            startAngle += sweepAngle;
            turnAngle -= sweepAngle;
            arcStart = arcEnd;
        }

        // The label pass measures angles counterclockwise from 90 minus the group angle and
        // subtracts each sweep as it goes.
        startAngle = 90f - chartGroup.__n844e20388dd97f9e974f1348();
        sweepAngle = 0d;
        float labelOffset = (float)(radius * wgj);
        System.Drawing.RectangleF outlineBounds = sprự.ᜀ(outline);
        // There are three columns per point. Column 0 is later parsed as the label value, column 1
        // holds the text from agv.ᜀ, and column 2 holds the adjusted number. A point's row may
        // then be rewritten by ᜀ(index, labels, n).
        string[,] labelTexts = new string[points.Count, 3];
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            bkf point = points.ᜁ(pointIndex);
            bpa dataLabel = point.ᜠ();
            double percentage;
            if (total != 0d) {
                // percentage is a fraction of the absolute total. For example, 25 out of a total
                // of 100 gives 0.25.
                percentage = System.Math.Abs(point.__nf49f21b85715087a7275ff65()) / total;
            } else {
                percentage = 0.01;
            }
            // In this branch the keyed format is used and the custom-format path below is skipped.
            // Substring(4, 15) throws ArgumentOutOfRangeException if the formatted text is shorter
            // than 19 characters.
            if (dataLabel.ᜃ()) {
                string format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey);
                labelTexts[pointIndex, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey), percentage);
                labelTexts[pointIndex, 1] = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), percentage, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey), false);
                double rounded = System.Convert.ToDouble(labelTexts[pointIndex, 0].Substring(4, 15)) - 5d * System.Math.Pow(10d, (labelTexts[pointIndex, 0].Length - 5));
                labelTexts[pointIndex, 2] = rounded.ToString();
                labelTexts = ᜀ(pointIndex, labelTexts, format.Length - 1);
                continue;
            }
            string numberFormat;
            if (dataLabel.__ndaa8f60f065c43639695d66b() == string.Empty) {
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey);
            } else {
                numberFormat = dataLabel.__ndaa8f60f065c43639695d66b();
            }
            if (numberFormat.Substring(numberFormat.Length - 1, 1) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey)) {
                string format = numberFormat.Substring(0, numberFormat.Length - 1);
                if (format.Length == 1) {
                    labelTexts[pointIndex, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey), percentage);
                    labelTexts[pointIndex, 1] = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), percentage, numberFormat, dataLabel.__n8e460346e8391531988bbcb9());
                    double rounded = System.Convert.ToDouble(labelTexts[pointIndex, 0].Substring(format.Length + 3, 15)) - 5d * System.Math.Pow(10d, labelTexts[pointIndex, 0].Length - format.Length - 4);
                    labelTexts[pointIndex, 2] = rounded.ToString();
                    labelTexts = ᜀ(pointIndex, labelTexts, format.Length);
                } else if (format.Length > 2) {
                    labelTexts[pointIndex, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey), percentage);
                    labelTexts[pointIndex, 1] = agv.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), percentage, numberFormat, dataLabel.__n8e460346e8391531988bbcb9());
                    double rounded = System.Convert.ToDouble(labelTexts[pointIndex, 0].Substring(format.Length + 2, labelTexts[pointIndex, 0].Length - format.Length - 2)) - 5d * System.Math.Pow(10d, (labelTexts[pointIndex, 0].Length - format.Length - 3));
                    labelTexts[pointIndex, 2] = rounded.ToString();
                    labelTexts = ᜀ(pointIndex, labelTexts, format.Length);
                }
            } else {
                // Any other format stores the raw fraction text, for example "0.25", which the
                // placement loop parses back.
                labelTexts[pointIndex, 0] = percentage.ToString();
            }
        }

        for (int labelIndex = 0; labelIndex < points.Count; labelIndex++) {
            bkf point = points.ᜁ(labelIndex);
            bpa dataLabel = point.ᜠ();
            // Points whose label test ᜏ() fails are skipped without changing startAngle, so their
            // sweep does not advance the later labels.
            if (!dataLabel.ᜏ()) {
                continue;
            }
            double labelValue = System.Convert.ToDouble(labelTexts[labelIndex, 0]);
            sweepAngle = ᜀ(point.__nf49f21b85715087a7275ff65(), total);
            // The mid-slice angle is converted to radians and wrapped into one turn. For example,
            // startAngle 90 with sweep 90 gives 45 degrees, which is π/4.
            double midAngle = (startAngle - sweepAngle / 2d) * System.Math.PI / 180d % (2d * System.Math.PI);
            double explosion = point.__n8e460346e8391531988bbcb9() / 100.0;
            double offsetX = (1.0 + explosion) * radius * System.Math.Cos(midAngle);
            // The anchor sits on the circle, pushed outward by the point's value as a percentage
            // of the radius: 20 gives 1.2 times the radius.
            double offsetY = (1.0 + explosion) * radius * System.Math.Sin(midAngle);
            System.Drawing.RectangleF labelBounds = dataLabel.uzs;
            // The label bounds are copied so chart.ᜀ can adjust them by ref without changing the
            // stored uzs.
            chart.ᜀ(ref labelBounds);
            ᜀ(graphics, chart, groupIndex, labelIndex, labelValue, labelBounds, 0d);
            // Y is subtracted because screen y grows downward while the angle is counterclockwise.
            dataLabel.uzu = new System.Drawing.PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            // The extra drawing with the slice paths runs only when the group flag is set and the
            // label's position value equals sprᵰ.ᜉ.
            if (chartGroup.__nb90eea43b1018d208bd0d121() && dataLabel.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ) {
                ᜀ(graphics, outlineBounds, slicePaths, chartGroup.oyl(), labelBounds, dataLabel.uzu, labelOffset);
            }
            startAngle -= sweepAngle;
        }
    }
}
