/*
 * Draws one series as two pies. The leading points become slices of a main pie whose extra first
 * slice totals the trailing points, and the trailing points are drawn again as a second pie to the
 * right of it. The method lays out both circles in the plot area and splits the point values. It
 * then makes four drawing passes: main pie paths go to tpt() and then to ᜣ(), and the second pie
 * does the same, so each later pass paints over the earlier ones. It can join the aggregate slice
 * to the second pie with two segments, and then measures, places and draws one label per slice,
 * aggregate first. Drawing angles follow GDI+ (clockwise degrees from the x axis), while label
 * angles run counterclockwise with y flipped at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct spr᪵
{
    /// <summary>
    /// Everything is local. Point values are read once into mainValues and secondValues, and
    /// startAngle, reverseAngle and sweep are reset before each pass, so every pass walks the same
    /// slice boundaries.
    /// </summary>
    private static void ᜂ(hh canvas, ayk chart, System.Drawing.Rectangle plotArea, auh series)
    {
        var mainRadius = chart.rby();
        var secondRadius = chart.ᜉ();
        var gapWidth = chart.rbz();

        var otherFormat = series.ᝄ();

        // The width left over after both diameters and the gap is split evenly on both sides. For
        // example, width 500, radii 100 and 60 and gap 50 give spare 130. The main centre is then
        // 165 from the left and the second centre 125 from the right, so the centres are 210
        // apart, which is 100 + 50 + 60.
        var spare = plotArea.Width - (2 * mainRadius + gapWidth + 2 * secondRadius);
        var mainCenterX = plotArea.X + spare / 2 + mainRadius;
        var mainCenterY = plotArea.Y + plotArea.Height / 2;

        var secondCenterX = plotArea.Right - spare / 2 - secondRadius;
        var secondCenterY = mainCenterY;

        chart.ᜪ();

        var seriesIndex = series.oys();

        var points = series.ᜏ();
        var pointCount = points.Count;
        var mainCount = 0;
        var secondCount = 0;
        // A lone point fills both pies: it lands in secondValues[0] and then also becomes the
        // aggregate mainValues[0].
        if (pointCount == 1)
        {
            mainCount = 1;
            secondCount = 1;
        }
        else
        {
            // Without a positive count from ᜰ(), the second pie's count is derived from pointCount
            // / 3 through sprឈ.ᜅ. Otherwise the truncated ᜰ() value is used, capped at pointCount.
            if (series.ᜧ() == 0 || series.ᜰ() <= 0d)
            {
                secondCount = sprឈ.ᜅ(pointCount / 3f);
            }
            else
            {
                secondCount = (int)series.ᜰ();
                if (secondCount > pointCount)
                {
                    secondCount = pointCount;
                }
            }

            // The +1 reserves mainValues[0] for the aggregate slice; for example, 6 points with
            // secondCount 2 give mainCount 5.
            mainCount = pointCount - secondCount + 1;
        }

        double[] mainValues = new double[mainCount];
        double[] secondValues = new double[secondCount];
        double mainTotal = 0;
        double secondTotal = 0, grandTotal = 0;

        int index = 0;
        // Continuing that example, points 0–3 go to mainValues[1..4] and points 4–5 go to
        // secondValues[0..1]. Values are stored as magnitudes, and grandTotal sums all of them for
        // the label ratios.
        while (index < pointCount)
        {
            if (index + 1 >= mainCount)
            {
                secondValues[index + 1 - mainCount] = Math.Abs(points.ᜀ(index).ᜎ());
                secondTotal += secondValues[index + 1 - mainCount];
            }
            else
            {
                mainValues[index + 1] = Math.Abs(points.ᜀ(index).ᜎ());
                mainTotal += mainValues[index + 1];
            }

            grandTotal += Math.Abs(points.ᜀ(index).ᜎ());
            index++;
        }

        // Slot 0 becomes the aggregate slice. mainTotal so far held only the leading points, so
        // adding secondTotal completes the main pie.
        mainValues[0] = secondTotal;
        mainTotal += secondTotal;

        // Starting at minus half the aggregate sweep centres the aggregate on 0°, facing the
        // second pie; a 25% aggregate sweeps 90°, from -45° to 45°. With a single main slot the
        // start is 0.
        double startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }

        double sweep = 0d;
        // Both radii are divided by 1 + series.__n844e20388dd97f9e974f1348() / 100; for example,
        // 20 gives radius / 1.2.
        double mainRadiusF = (double)mainRadius / (1f + series.__n844e20388dd97f9e974f1348() / 100f);
        var mainBounds = new RectangleF((float)(mainCenterX - mainRadiusF), (float)(mainCenterY - mainRadiusF), (float)(2d * mainRadiusF), (float)(2d * mainRadiusF));
        // reverseAngle mirrors startAngle and moves opposite to it. It is only passed to the ᜀ
        // helper called before a slice is drawn.
        double reverseAngle = -startAngle;

        int slice = 0;
        while (slice < mainValues.Length)
        {
            bkf format = null;
            // Zero-valued slices are skipped without advancing any angle, so they take no space.
            if (mainValues[slice] != 0d)
            {
                if (slice != 0)
                {
                    // The mainValues index runs one ahead of the point index because slot 0 holds
                    // the aggregate.
                    format = points.ᜁ(slice - 1);
                }
                else if (otherFormat != null)
                {
                    // For the aggregate, a palette of pointCount + 1 entries is built, and its
                    // last entry, which no real point index reaches, is applied through
                    // otherFormat.tpt().
                    var palette = chart.ᜬ().ᜀ().ᜀ(chart.__n8e460346e8391531988bbcb9(), pointCount + 1);
                    otherFormat.tpt().ᜀ(palette[pointCount]);
                    format = otherFormat;
                }

                // The sweep comes from the ᜀ(value, total) helper. A zero result is raised to
                // 0.001 so that a non-zero value still yields a slice.
                sweep = ᜀ(mainValues[slice], mainTotal);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                // A slice with no format, that is, the aggregate when otherFormat is null, still
                // consumes its angle so later slices keep their places.
                if (format == null)
                {
                    startAngle += sweep;
                    reverseAngle -= sweep;
                    slice++;
                    continue;
                }

                // When format.__n8e460346e8391531988bbcb9() is positive, this ᜀ call and the
                // canvas.ᜃ() call after the path form a pair. Both checks read the same value, so
                // the pair stays balanced.
                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    ᜀ(format, mainBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), reverseAngle);
                }

                GraphicsPath fillPath = new GraphicsPath();
                fillPath.AddPie(mainBounds.X, mainBounds.Y, mainBounds.Width, mainBounds.Height, (float)startAngle, (float)sweep);
                format.tpt().ᜀ(fillPath);

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    canvas.ᜃ();
                }

                startAngle += sweep;
                reverseAngle -= sweep;
            }

            slice++;
        }

        // The angles reset to the same start, so this pass retraces the first pass's boundaries.
        // Since every ᜣ() path is handled after all tpt() paths, a slice drawn later cannot cover
        // an earlier slice's edge.
        startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }

        reverseAngle = -startAngle;
        slice = 0;
        while (slice < mainValues.Length)
        {
            bkf format = null;
            if (mainValues[slice] != 0d)
            {
                if (slice != 0)
                {
                    format = points.ᜁ(slice - 1);
                }
                else if (otherFormat != null)
                {
                    // Unlike the first pass, this pass does not reapply the palette entry.
                    format = otherFormat;
                }

                sweep = ᜀ(mainValues[slice], mainTotal);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                if (format == null)
                {
                    startAngle += sweep;
                    reverseAngle -= sweep;
                    slice++;
                    continue;
                }

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    ᜀ(format, mainBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), reverseAngle);
                }

                GraphicsPath outlinePath = new GraphicsPath();
                // A full 360° slice gets a plain arc, because a pie figure would add radial edges
                // to the centre.
                if (sweep != 360d)
                {
                    outlinePath.AddPie(mainBounds.X, mainBounds.Y, mainBounds.Width, mainBounds.Height, (float)startAngle, (float)sweep);
                }
                else
                {
                    outlinePath.AddArc(mainBounds, (float)startAngle, (float)sweep);
                }

                format.ᜣ().ᜀ(outlinePath);

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    canvas.ᜃ();
                }

                startAngle += sweep;
                reverseAngle -= sweep;
            }

            slice++;
        }

        // The second pie starts at plus half the aggregate sweep, for example 45° for a 25%
        // aggregate; a mainCount of 1 resets it to 0.
        startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }

        double secondRadiusF = (double)secondRadius / (1f + series.__n844e20388dd97f9e974f1348() / 100f);
        var secondBounds = new RectangleF((float)(secondCenterX - secondRadiusF), (float)(secondCenterY - secondRadiusF), (float)(2d * secondRadiusF), (float)(2d * secondRadiusF));
        reverseAngle = -startAngle;

        slice = 0;
        while (slice < secondValues.Length)
        {
            if (secondValues[slice] != 0d)
            {
                // Second-pie slice i belongs to point mainValues.Length - 1 + i; with mainCount 5,
                // slice 0 is point 4.
                var format = points.ᜁ(mainValues.Length - 1 + slice);
                sweep = ᜀ(secondValues[slice], secondTotal);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    ᜀ(format, secondBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), reverseAngle);
                }

                GraphicsPath fillPath = new GraphicsPath();
                fillPath.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweep);
                format.tpt().ᜀ(fillPath);

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    canvas.ᜃ();
                }

                startAngle += sweep;
                reverseAngle -= sweep;
            }

            slice++;
        }

        startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }

        reverseAngle = -startAngle;
        // These arrays keep each second-pie slice's GDI+ start and sweep for the connector lookup
        // below. Zero-valued slices keep 0 in both arrays.
        double[] secondStarts = new double[secondValues.Length];
        double[] secondSweeps = new double[secondValues.Length];

        slice = 0;
        while (slice < secondValues.Length)
        {
            if (secondValues[slice] != 0d)
            {
                var format = points.ᜁ(mainValues.Length - 1 + slice);
                sweep = ᜀ(secondValues[slice], secondTotal);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    ᜀ(format, secondBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), reverseAngle);
                }

                GraphicsPath outlinePath = new GraphicsPath();
                if (sweep != 360d)
                {
                    outlinePath.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweep);
                }
                else
                {
                    outlinePath.AddArc(secondBounds, (float)startAngle, (float)sweep);
                }

                format.ᜣ().ᜀ(outlinePath);

                if (format.__n8e460346e8391531988bbcb9() > 0f)
                {
                    canvas.ᜃ();
                }

                secondStarts[slice] = startAngle;
                secondSweeps[slice] = sweep;
                startAngle += sweep;
                reverseAngle -= sweep;
            }

            slice++;
        }

        // Connectors appear only when series.ᜇ() holds and the main pie has a total. Each one is
        // handed to series.ᜤ().ᜀ as a pair of points.
        if (series.ᜇ() && mainTotal != 0d)
        {
            // When the aggregate covers more than half the main pie, its edges face away from the
            // second pie, so the segments become the two outer tangents of the circles instead.
            if (Math.Abs(mainValues[0]) / mainTotal * 2d * Math.PI > Math.PI)
            {
                // For outer tangents, cos θ = (R − r) / d, where d is the centre distance, and the
                // touch points sit at ±θ on both circles. With 100, 60 and 210, θ = acos(40/210) ≈
                // 79°.
                double angle = Math.Acos((mainRadiusF - secondRadiusF) / (secondCenterX - mainCenterX));
                var mainTop = new PointF((float)(mainCenterX + mainRadiusF * Math.Cos(angle)), (float)(mainCenterY - mainRadiusF * Math.Sin(angle)));
                var secondTop = new PointF((float)(secondCenterX + secondRadiusF * Math.Cos(angle)), (float)(secondCenterY - secondRadiusF * Math.Sin(angle)));
                var mainBottom = new PointF((float)(mainCenterX + mainRadiusF * Math.Cos(-angle)), (float)(mainCenterY - mainRadiusF * Math.Sin(-angle)));
                var secondBottom = new PointF((float)(secondCenterX + secondRadiusF * Math.Cos(-angle)), (float)(secondCenterY - secondRadiusF * Math.Sin(-angle)));

                if (otherFormat != null && otherFormat.__n8e460346e8391531988bbcb9() > 0f)
                {
                    // An offset aggregate slice moves right by its radius times the percentage, so
                    // both main endpoints shift by that same amount.
                    float shift = (float)(mainRadiusF * otherFormat.__n8e460346e8391531988bbcb9() / 100d);
                    mainTop.X += shift;
                    mainBottom.X += shift;
                }

                // ᜀ(secondStarts, secondSweeps, degrees) picks the second-pie slice holding the
                // given angle. If that slice has its own offset, the endpoint moves along the
                // slice's middle direction.
                int found = ᜀ(secondStarts, secondSweeps, angle * 180d / Math.PI);
                var foundFormat = series.ᜏ().ᜁ(mainValues.Length - 1 + found);
                if (foundFormat.__n8e460346e8391531988bbcb9() > 0f)
                {
                    float shift = (float)(secondRadiusF * foundFormat.__n8e460346e8391531988bbcb9() / 100d);
                    // Taking 360 minus the GDI+ middle angle turns the clockwise angle
                    // counterclockwise, which is why the y shift is subtracted.
                    double middle = (360d - secondStarts[found] - secondSweeps[found] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondBottom.X += (float)(shift * Math.Cos(middle));
                    secondBottom.Y -= (float)(shift * Math.Sin(middle));
                }

                // The mirrored angle 360 − θ selects the slice under the other endpoint.
                found = ᜀ(secondStarts, secondSweeps, 360d - angle * 180d / Math.PI);
                foundFormat = series.ᜏ().ᜁ(mainValues.Length - 1 + found);
                if (foundFormat.__n8e460346e8391531988bbcb9() > 0f)
                {
                    float shift = (float)(secondRadiusF * foundFormat.__n8e460346e8391531988bbcb9() / 100d);
                    double middle = (360d - secondStarts[found] - secondSweeps[found] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondTop.X += (float)(shift * Math.Cos(middle));
                    secondTop.Y -= (float)(shift * Math.Sin(middle));
                }

                series.ᜤ().ᜀ(mainTop, secondTop);
                series.ᜤ().ᜀ(mainBottom, secondBottom);
            }
            else
            {
                // Otherwise the segments start at the aggregate's own edges, at plus and minus
                // half its sweep in radians, for example π/4 for 25%.
                double edgeAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * Math.PI;
                if (mainCount == 1)
                {
                    edgeAngle = 0d;
                }

                double edgeX = mainCenterX + mainRadiusF * Math.Cos(edgeAngle);
                double edgeY = mainCenterY - mainRadiusF * Math.Sin(edgeAngle);
                double distance = Math.Sqrt(Math.Pow(edgeY - secondCenterY, 2d) + Math.Pow(edgeX - secondCenterX, 2d));
                // The first acos gives the direction from the edge point to the second centre, and
                // the second gives the angle between that line and the tangent radius. Their sum
                // places the point where a line from the edge grazes the second circle.
                double angle = Math.Acos((secondCenterX - edgeX) / distance) + Math.Acos(secondRadiusF / distance);

                var mainTop = new PointF((float)edgeX, (float)edgeY);
                var secondTop = new PointF((float)(secondCenterX + secondRadiusF * Math.Cos(Math.PI - angle)), (float)(secondCenterY - secondRadiusF * Math.Sin(Math.PI - angle)));
                var mainBottom = new PointF((float)(mainCenterX + mainRadiusF * Math.Cos(-edgeAngle)), (float)(mainCenterY - mainRadiusF * Math.Sin(-edgeAngle)));
                var secondBottom = new PointF((float)(secondCenterX + secondRadiusF * Math.Cos(angle + Math.PI)), (float)(secondCenterY - secondRadiusF * Math.Sin(angle + Math.PI)));

                if (otherFormat != null && otherFormat.__n8e460346e8391531988bbcb9() > 0f)
                {
                    float shift = (float)(mainRadiusF * otherFormat.__n8e460346e8391531988bbcb9() / 100d);
                    mainTop.X += shift;
                    mainBottom.X += shift;
                }

                int found = ᜀ(secondStarts, secondSweeps, angle * 180d / Math.PI);
                var foundFormat = series.ᜏ().ᜁ(mainValues.Length - 1 + found);
                if (foundFormat.__n8e460346e8391531988bbcb9() > 0f)
                {
                    float shift = (float)(secondRadiusF * foundFormat.__n8e460346e8391531988bbcb9() / 100d);
                    double middle = (360d - secondStarts[found] - secondSweeps[found] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondBottom.X += (float)(shift * Math.Cos(middle));
                    secondBottom.Y -= (float)(shift * Math.Sin(middle));
                }

                found = ᜀ(secondStarts, secondSweeps, 360d - angle * 180d / Math.PI);
                foundFormat = series.ᜏ().ᜁ(mainValues.Length - 1 + found);
                if (foundFormat.__n8e460346e8391531988bbcb9() > 0f)
                {
                    float shift = (float)(secondRadiusF * foundFormat.__n8e460346e8391531988bbcb9() / 100d);
                    double middle = (360d - secondStarts[found] - secondSweeps[found] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondTop.X += (float)(shift * Math.Cos(middle));
                    secondTop.Y -= (float)(shift * Math.Sin(middle));
                }

                series.ᜤ().ᜀ(mainTop, secondTop);
                series.ᜤ().ᜀ(mainBottom, secondBottom);
            }
        }

        // Labels use counterclockwise angles. The main pie starts at plus half the aggregate sweep
        // and steps clockwise by decreasing startAngle, which matches the GDI+ start at minus
        // half. labelAngle mirrors startAngle and only feeds the fit helpers.
        var labelFormat = series.ᝌ();
        startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 180d;
        double labelAngle = -startAngle;
        if (mainCount == 1)
        {
            startAngle = 0d;
        }

        sweep = 0d;
        float fontSize = chart.__n353581f5e56762bc03effb33();

        int position = 0;
        while (position < mainValues.Length + secondValues.Length)
        {
            bkf labelPoint = null;
            double explosion = 0d;
            // Position 0 is the aggregate and uses otherFormat when it is set. A point's own label
            // format replaces the series one, and its __n8e460346e8391531988bbcb9() value becomes
            // a fraction of the radius that pushes the label outward.
            if (position != 0)
            {
                labelPoint = points.ᜁ(position - 1);
            }
            else if (otherFormat != null)
            {
                labelPoint = otherFormat;
            }

            if (labelPoint != null)
            {
                labelFormat = labelPoint.ᜠ();
                explosion = labelPoint.__n8e460346e8391531988bbcb9() / 100f;
            }

            float maxWidth;
            // The width limit is 17.5% or 20% of chart.ᜢ(), chosen by labelFormat.vaa().ᜣ().ᜂ().
            if (labelFormat.vaa().ᜣ().ᜂ())
            {
                maxWidth = chart.ᜢ() * 0.175f;
            }
            else
            {
                maxWidth = chart.ᜢ() * 0.2f;
            }

            // When grandTotal is 0 the ratio falls back to 0.01. position − 1 is the point index,
            // which is −1 for the aggregate, both for measuring here and for drawing below.
            double ratio = grandTotal == 0d ? 0.01 : (position < mainCount ? mainValues[position] : secondValues[position - mainCount]) / grandTotal;
            SizeF labelSize = ᜀ(canvas, chart.ᜪ(), seriesIndex, position - 1, ratio, maxWidth, fontSize, mainValues[0]);
            double labelX = 0d;
            double labelY = 0d;
            double offset = 0d;
            double radius;

            if (position < mainCount)
            {
                ratio = grandTotal == 0d ? 0.01 : mainValues[position] / grandTotal;
                sweep = mainTotal == 0d ? 0d : mainValues[position] / mainTotal * 360d;
                radius = mainRadiusF;
                offset = mainRadiusF * explosion;
            }
            else
            {
                ratio = grandTotal == 0d ? 0.01 : secondValues[position - mainCount] / grandTotal;
                // Entering the second pie resets the angles to minus half the aggregate sweep,
                // matching the GDI+ start used by the second-pie passes.
                if (position == mainCount)
                {
                    startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 180d;
                    labelAngle = -startAngle;
                    if (mainCount == 1)
                    {
                        startAngle = 0d;
                    }
                }

                sweep = secondTotal == 0d ? 0d : secondValues[position - mainCount] / secondTotal * 360d;
                radius = secondRadiusF;
                offset = secondRadiusF * explosion;
            }

            // A zero slice gets no label and does not move the angle, consistent with the drawing
            // passes.
            if (sweep != 0d)
            {
                double midAngle = (startAngle - sweep / 2d) % 360d;
                double angle = midAngle * Math.PI / 180d;
                bool placed = false;
                sprᵰ placement = labelFormat.__n01485efd6a05ab365aec7ee8();
                // The loop repeats only when the default case gives up and switches to ᜄ, which
                // always places the label, so it runs at most twice.
                while (!placed)
                {
                    double distance;
                    switch (placement)
                    {
                        // The label is centred at half the radius by moving it back half its width
                        // and up half its height in y-up coordinates, which are flipped to screen
                        // coordinates below.
                        case sprᵰ.ᜁ:
                            distance = offset + radius * 0.5;
                            labelX = distance * Math.Cos(angle);
                            labelY = distance * Math.Sin(angle);
                            labelX -= labelSize.Width / 2f;
                            labelY += labelSize.Height / 2f;
                            placed = true;
                            break;
                        // The label sits just inside the rim at 0.96 of the radius and is then
                        // adjusted by ᜀ(ref, ref) from the middle angle and the label size.
                        case sprᵰ.ᜃ:
                            distance = offset + radius * 0.96;
                            labelX = distance * Math.Cos(angle);
                            labelY = distance * Math.Sin(angle);
                            ᜀ(ref labelX, ref labelY, midAngle, labelSize);
                            placed = true;
                            break;
                        case sprᵰ.ᜄ:
                        // The label sits just outside the rim at 1.04 of the radius and is
                        // adjusted by ᜁ instead.
                        case sprᵰ.ᜉ:
                            distance = offset + radius * 1.04;
                            labelX = distance * Math.Cos(angle);
                            labelY = distance * Math.Sin(angle);
                            ᜁ(ref labelX, ref labelY, midAngle, labelSize);
                            placed = true;
                            break;
                        // The inside-rim spot is tried first. If that rectangle fails the fit
                        // check, a best-fit spot is searched for, and an empty result falls back
                        // to ᜄ.
                        default:
                            distance = offset + radius * 0.96;
                            labelX = distance * Math.Cos(angle);
                            labelY = distance * Math.Sin(angle);
                            ᜀ(ref labelX, ref labelY, midAngle, labelSize);
                            var labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                            if (ᜀ(canvas, (float)labelAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, labelBounds, labelFormat))
                            {
                                placed = true;
                            }
                            else
                            {
                                var bestFit = ᜀ(canvas, (float)labelAngle, (float)startAngle, (float)sweep, (float)radius, (float)offset, labelSize, labelFormat);
                                if (!bestFit.IsEmpty)
                                {
                                    labelX = bestFit.X;
                                    labelY = bestFit.Y;
                                    placed = true;
                                }
                                else
                                {
                                    placement = sprᵰ.ᜄ;
                                }
                            }
                            break;
                    }
                }

                // Offsets are relative to the owning pie's centre with y pointing up. Adding x to
                // the centre and subtracting y converts them to screen coordinates.
                if (position >= mainCount)
                {
                    labelX = secondCenterX + labelX;
                    labelY = secondCenterY - labelY;
                }
                else
                {
                    labelX = mainCenterX + labelX;
                    labelY = mainCenterY - labelY;
                }

                // For ᜉ, the rounded rectangle is stored in vaa().fic, fis() runs, and the final
                // position is read back from vaa().fib.
                if (labelFormat.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ)
                {
                    labelFormat.vaa().fic = new Rectangle(sprឈ.ᜅ(labelX), sprឈ.ᜅ(labelY), sprឈ.ᜅ(labelSize.Width), sprឈ.ᜅ(labelSize.Height));
                    labelFormat.vaa().fis();
                    labelX = labelFormat.vaa().fib.X;
                    labelY = labelFormat.vaa().fib.Y;
                }

                var textBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                ᜀ(canvas, chart, seriesIndex, position - 1, ratio, textBounds, mainValues[0]);
                // The angles step clockwise to where the next slice begins.
                startAngle -= sweep;
                labelAngle += sweep;
            }

            position++;
        }
    }
}
