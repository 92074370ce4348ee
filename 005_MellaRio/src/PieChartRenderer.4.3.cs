/*
 * Draws a pie chart with a second, smaller pie beside it: the leading points form the left pie,
 * and the trailing points are drawn in the right pie and also merged into one combined slice of
 * the left pie. The values are first split into two arrays, `t` and `xValues`. The drawing then
 * runs in passes: fill and outline each pie, draw optional lines joining the combined slice to the
 * right pie, and place labels for both. The outline pass of the right pie records each slice's
 * start and sweep, and the connector pass reads them back to find which slice each line meets.
 */
using System;
using System.Drawing;

internal partial struct PieChartRenderer {
    /// <summary>
    /// Each pie's slice angles are GDI+ angles in degrees, measured clockwise from the positive x
    /// axis. The connector and label passes instead use counter-clockwise maths angles, and flip Y
    /// when converting back to screen coordinates.
    /// </summary>
    private static void RenderPieSeries(RenderContext context, ChartModel chart, System.Drawing.Rectangle bounds, DataSeries dataSeries) {
        double[] t, xValues;

        // `leftMargin` and `rightMargin` serve both as the horizontal offsets of the two pie
        // centres and, once scaled below, as the two radii.
        int leftMargin = chart.agbn(), rightMargin = chart.__n7902699be42c8a8e46fbbb45();
        chart.agbo();
        DataPoint3 serie = dataSeries.mms();
        // centres of the two pies
        int left = bounds.Left + leftMargin, top = bounds.Top + bounds.Height / 2;
        // `top` and `bottom` are the same vertical midpoint, so both centres lie on one horizontal
        // line, which the tangent geometry of the connector lines relies on.
        int right = bounds.Left + bounds.Width - rightMargin, bottom = bounds.Top + bounds.Height / 2;
        chart.agbb();
        int labelOptions = dataSeries.mnp();
        NodeList Series = dataSeries.mnb();
        int count = Series.Count;
        int mainCount = 0;
        int segment = 0;
        // With a single point, `mainCount` is 1, so the left pie holds only the combined slice,
        // and the point itself goes to the right pie.
        if (count == 1) {
            mainCount = 1;
            segment = 1;
        } else {
            // When the configured split count is zero or not positive, the right pie takes a share
            // derived from a third of the points. Otherwise it takes the configured count, capped
            // at `count`.
            if (dataSeries.__n3d914f9348c9cc0ff8a79716() == 0 || dataSeries.__n73475cb40a568e8da8a045ce() <= 0d) {
                segment = MathUtil.awzs(count / 3f);
            } else {
                segment = (int)dataSeries.__n73475cb40a568e8da8a045ce();
                if (segment > count) {
                    segment = count;
                }
            }
            // `mainCount` counts the left pie's own points plus one for the combined slice. For
            // example, 5 points with `segment` 2 give `mainCount` 4.
            mainCount = count - segment + 1;
        }
        // `t[0]` is reserved for the combined slice, and `t[1..]` hold the left pie's own points
        // in order. `xValues` holds the trailing `segment` points.
        t = new double[mainCount];
        xValues = new double[segment];

        double sum = 0, ySum = 0, total = 0;

        // Values are taken as absolute values. Continuing the example with 5 points and
        // `mainCount` 4, points 0 to 2 land in `t[1..3]`, and points 3 and 4 land in `xValues[0]`
        // and `xValues[1]`. With one point, index 0 fails the first test and goes to `xValues[0]`.
        for (int index = 0; index < count; index++) {
            if (index + 1 < mainCount) {
                t[index + 1] = Math.Abs(Series.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                sum += t[index + 1];
            } else {
                xValues[index + 1 - mainCount] = Math.Abs(Series.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                ySum += xValues[index + 1 - mainCount];
            }
            total += Math.Abs(Series.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }

        // The combined slice holds the right pie's total, so `sum` becomes the left pie's full
        // total.
        t[0] = ySum;
        sum += ySum;

        // Starting half the combined slice's angle before 0° centres that slice on the direction
        // facing the right pie. For example, `t[0]`/`sum` = 0.25 gives a start of −45° and a 90°
        // sweep, ending at +45°.
        double angleCut = (sum != 0) ? -Math.Abs(t[0]) / sum * 360 / 2 : 0;

        double start, legendAngle;
        if (mainCount == 1)
            start = 0;
        else
            start = angleCut;
        double sweep = 0;

        // The radius is the margin divided by 1 + p/100, where p is the series percentage. For
        // example, a margin of 100 and p = 25 give a radius of 80.
        double value = (double)leftMargin / (double)(1f + dataSeries.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF rect = new RectangleF((float)(left - value), (float)(top - value),
                                 (float)(2 * value), (float)(2 * value));

        // `legendAngle` runs counter to `start`, decreasing as `start` increases, and is handed to
        // `PlaceItemLabel`.
        legendAngle = -start;

        // fill the slices of the main pie
        for (int depth = 0; depth < t.Length; depth++) {
            DataPoint3 ser = null;
            // Zero-valued slices are skipped entirely, so they add no angle and draw nothing.
            if (t[depth] == 0)
                continue;
            Color clr;
            // Ordinary points use their own palette index. The combined slice uses index `count`,
            // one past the last point, and writes that colour into `serie`'s fill so that `serie`
            // is drawn like a real point.
            if (depth != 0) {
                ser = Series.ong(depth - 1);
                clr = chart.__ne7f6c011776e8db7cd330b54(dataSeries.__n0b918943df0962bc7a1824c0()).ucv(depth - 1);
            } else {
                clr = chart.__ne7f6c011776e8db7cd330b54(dataSeries.__n0b918943df0962bc7a1824c0()).ucv(count);
                if (serie != null) {
                    serie.xic().hky(clr);
                    ser = serie;
                }
            }
            sweep = AngleFraction(t[depth], sum);
            // A zero sweep is bumped to a tiny positive angle so that `AddPie` still gets a
            // non-empty sector.
            if (sweep == 0)
                sweep = 0.001;
            // `PlaceItemLabel` and the later context call run under the same percentage test, so
            // each call before drawing is matched by one after it.
            if (ser != null && ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                PlaceItemLabel(ser, rect, start, (float)((sweep == 0.00) ? .01 : sweep), legendAngle);

            System.Drawing.Drawing2D.GraphicsPath sector = new System.Drawing.Drawing2D.GraphicsPath();
            sector.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)start, (float)sweep);
            Brush brush;
            if (ser == null)
                brush = new SolidBrush(clr);
            else
                brush = BrushFactory.CreateBrush(ser.xic(), GetPieOutline(rect, (float)start, (float)sweep));
            context.__n5feceb66ffc86f38d952786c(brush, sector);
            if (brush != null)
                brush.Dispose();
            if (ser != null && ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                context.__n4e07408562bedb8b60ce05c1();

            start += sweep;
            legendAngle -= sweep;
        }

        // outline the slices of the main pie
        start = (sum != 0) ? -Math.Abs(t[0]) / sum * 360 / 2 : 0;
        if (mainCount == 1)
            start = 0;
        legendAngle = -start;
        for (int depth = 0; depth < t.Length; depth++) {
            DataPoint3 ser = null;
            if (t[depth] == 0)
                continue;
            Color clr1;
            if (depth != 0) {
                ser = Series.ong(depth - 1);
                // Each point slice is outlined with the point's own line settings. The combined
                // slice uses black, which is also written into `serie`'s line settings.
                clr1 = ser.xid().__n5feceb66ffc86f38d952786c();
            } else {
                clr1 = Color.Black;
                if (serie != null) {
                    serie.xid().__n5feceb66ffc86f38d952786c(clr1);
                    ser = serie;
                }
            }

            Pen outerpen;
            if (ser == null)
                outerpen = new Pen(clr1);
            else
                outerpen = StrokeDrawer.CreatePen(ser.xid());

            sweep = AngleFraction(t[depth], sum);
            if (sweep == 0)
                sweep = 0.001;

            if (ser != null && ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                PlaceItemLabel(ser, rect, start, (float)((sweep == 0.00) ? .01 : sweep), legendAngle);

            System.Drawing.Drawing2D.GraphicsPath mainSector = new System.Drawing.Drawing2D.GraphicsPath();
            // A full 360° sweep is drawn as an arc alone, so the outline is the circle without a
            // radius line to the centre.
            if (sweep != 360)
                mainSector.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)start, (float)sweep);
            else
                mainSector.AddArc(rect, (float)start, (float)sweep);

            context.__n5feceb66ffc86f38d952786c(outerpen, mainSector);
            if (ser != null && ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                context.__n4e07408562bedb8b60ce05c1();
            if (outerpen != null)
                outerpen.Dispose();

            start += sweep;
            legendAngle -= sweep;
        }

        // fill the slices of the second pie
        start = (sum != 0) ? Math.Abs(t[0]) / sum * 360 / 2 : 0;
        if (mainCount == 1)
            start = 0;
        // The right pie's radius is scaled from `rightMargin` the same way as the left pie's
        // radius.
        double subValue = (double)rightMargin / (double)(1f + dataSeries.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF rectSeries = new RectangleF((float)(right - subValue), (float)(bottom - subValue),
                                 (float)(2 * subValue), (float)(2 * subValue));

        legendAngle = -start;
        for (int index = 0; index < xValues.Length; index++) {
            if (xValues[index] == 0)
                continue;
            // Index `tindex` = `mainCount` − 1 + `index` maps back to the same point that filled
            // `xValues[index]`.
            int tindex = t.Length - 1 + index;
            Color clr = chart.__ne7f6c011776e8db7cd330b54(dataSeries.__n0b918943df0962bc7a1824c0()).ucv(tindex);
            DataPoint3 ser = Series.ong(tindex);
            // Right-pie sweeps are fractions of `ySum` rather than `sum`, so the right pie's
            // slices together fill a whole circle.
            sweep = AngleFraction(xValues[index], ySum);
            sweep = (sweep == 0) ? .001 : sweep;

            if (ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                PlaceItemLabel(ser, rectSeries, start, (float)((sweep == 0.00) ? .01 : sweep), legendAngle);

            System.Drawing.Drawing2D.GraphicsPath mainSector = new System.Drawing.Drawing2D.GraphicsPath();
            mainSector.AddPie(rectSeries.X, rectSeries.Y, rectSeries.Width, rectSeries.Height, (float)start, (float)sweep);
            System.Drawing.RectangleF r = GetPieOutline(rectSeries, (float)start, (float)sweep);
            using (System.Drawing.Brush brush = BrushFactory.CreateBrush(ser.xic(), r)) {
                context.__n5feceb66ffc86f38d952786c(brush, mainSector);
            }
            if (ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                context.__n4e07408562bedb8b60ce05c1();

            start += sweep;
            legendAngle -= sweep;
        }

        // outline the slices of the second pie and keep their angles
        start = (sum != 0) ? Math.Abs(t[0]) / sum * 360 / 2 : 0;
        if (mainCount == 1)
            start = 0;
        legendAngle = -start;
        // Slices skipped for a zero value keep start and sweep 0 in these arrays.
        double[] starts = new double[xValues.Length];
        double[] sweeps = new double[xValues.Length];
        for (int index = 0; index < xValues.Length; index++) {
            if (xValues[index] == 0)
                continue;
            int tindex = t.Length - 1 + index;
            DataPoint3 ser = Series.ong(tindex);
            using (System.Drawing.Pen pen = StrokeDrawer.CreatePen(ser.xid())) {
                sweep = AngleFraction(xValues[index], ySum);
                if (sweep == 0)
                    sweep = .001;
                if (ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                    PlaceItemLabel(ser, rectSeries, start, (float)((sweep == 0.00) ? .01 : sweep), legendAngle);

                System.Drawing.Drawing2D.GraphicsPath mainSector = new System.Drawing.Drawing2D.GraphicsPath();
                if (sweep != 360)
                    mainSector.AddPie(rectSeries.X, rectSeries.Y, rectSeries.Width, rectSeries.Height, (float)start, (float)sweep);
                else
                    mainSector.AddArc(rectSeries, (float)start, (float)sweep);
                context.__n5feceb66ffc86f38d952786c(pen, mainSector);
                if (ser.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                    context.__n4e07408562bedb8b60ce05c1();
            }
            starts[index] = start;
            sweeps[index] = sweep;
            start += sweep;
            legendAngle -= sweep;
        }

        // lines joining the two pies
        if (dataSeries.__nc6f3ac57944a531490cd3990() && sum != 0) {
            // When the combined slice spans more than half of the left pie, the lines are the two
            // outer common tangents of the circles. Otherwise they run from the combined slice's
            // two edge points to the right pie.
            if (Math.Abs(t[0]) / sum * 2 * Math.PI > Math.PI) {
                // (value - subValue)/(right - left) must stay within [-1, 1], or Acos returns
                // NaN.
                double angle = Math.Acos((value - subValue) / (right - left));
                // For outer tangents of circles on one horizontal line, the tangent points lie at
                // the maths angle ±`angle` on both circles. `p1`/`p2` are the upper pair and
                // `p3`/`p4` the lower pair.
                PointF p1 = new PointF((float)(left + value * Math.Cos(angle)), (float)(top - value * Math.Sin(angle)));
                PointF p2 = new PointF((float)(right + subValue * Math.Cos(angle)), (float)(bottom - subValue * Math.Sin(angle)));
                PointF p3 = new PointF((float)(left + value * Math.Cos(-angle)), (float)(top - value * Math.Sin(-angle)));
                PointF p4 = new PointF((float)(right + subValue * Math.Cos(-angle)), (float)(bottom - subValue * Math.Sin(-angle)));
                // When `serie` has a positive percentage, the left-pie ends are pushed right by
                // that percentage of the radius, the direction the combined slice faces.
                if (serie != null && serie.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
                    float shift = (float)(value * serie.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    p1.X += shift;
                    p3.X += shift;
                }
                // The clockwise angle `angle` is where `p4` sits on the right pie, so the slice
                // found there decides `p4`'s shift. Likewise, 360 − `angle` decides `p2`'s shift.
                int arc = FindArcIndex(starts, sweeps, angle * 180 / Math.PI);
                DataPoint3 point = dataSeries.mnb().ong(t.Length - 1 + arc);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
                    float shift = (float)(subValue * point.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    // `mid` turns the slice's clockwise middle angle into a counter-clockwise
                    // angle in radians. The end point then moves by the slice's percentage of
                    // `subValue` along that direction.
                    double mid = (360 - starts[arc] - sweeps[arc] / 2) * Math.PI / 180 % (2 * Math.PI);
                    p4.X += (float)(shift * Math.Cos(mid));
                    p4.Y -= (float)(shift * Math.Sin(mid));
                }
                arc = FindArcIndex(starts, sweeps, 360 - angle * 180 / Math.PI);
                point = dataSeries.mnb().ong(t.Length - 1 + arc);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
                    float shift = (float)(subValue * point.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double mid = (360 - starts[arc] - sweeps[arc] / 2) * Math.PI / 180 % (2 * Math.PI);
                    p2.X += (float)(shift * Math.Cos(mid));
                    p2.Y -= (float)(shift * Math.Sin(mid));
                }
                StrokeDrawer.DrawLine(context, p1, p2, dataSeries.mnj());
                StrokeDrawer.DrawLine(context, p3, p4, dataSeries.mnj());
            } else {
                // `start` here is half the combined slice's angle in radians, so the edge points
                // are at ±`start` on the left pie.
                start = (sum != 0) ? Math.Abs(t[0]) / sum * Math.PI : 0;
                if (mainCount == 1)
                    start = 0;
                double edgeX = left + value * Math.Cos(start);
                double edgeY = top - value * Math.Sin(start);
                double centreDistance = Math.Sqrt(Math.Pow(edgeY - bottom, 2d) + Math.Pow(edgeX - right, 2d));
                // `angle` adds the direction from the edge point toward the right centre to the
                // angle `acos(subValue / centreDistance)` between that line and the tangent
                // radius. This places `p2` at π − `angle` and `p4` at π + `angle`.
                double angle = Math.Acos((right - edgeX) / centreDistance) + Math.Acos(subValue / centreDistance);
                PointF p1 = new PointF((float)edgeX, (float)edgeY);
                PointF p2 = new PointF((float)(right + subValue * Math.Cos(Math.PI - angle)), (float)(bottom - subValue * Math.Sin(Math.PI - angle)));
                PointF p3 = new PointF((float)(left + value * Math.Cos(-start)), (float)(top - value * Math.Sin(-start)));
                PointF p4 = new PointF((float)(right + subValue * Math.Cos(angle + Math.PI)), (float)(bottom - subValue * Math.Sin(angle + Math.PI)));
                if (serie != null && serie.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
                    float shift = (float)(value * serie.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    p1.X += shift;
                    p3.X += shift;
                }
                int arc = FindArcIndex(starts, sweeps, angle * 180 / Math.PI);
                DataPoint3 point = dataSeries.mnb().ong(t.Length - 1 + arc);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
                    float shift = (float)(subValue * point.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double mid = (360 - starts[arc] - sweeps[arc] / 2) * Math.PI / 180 % (2 * Math.PI);
                    p4.X += (float)(shift * Math.Cos(mid));
                    p4.Y -= (float)(shift * Math.Sin(mid));
                }
                arc = FindArcIndex(starts, sweeps, 360 - angle * 180 / Math.PI);
                point = dataSeries.mnb().ong(t.Length - 1 + arc);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
                    float shift = (float)(subValue * point.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double mid = (360 - starts[arc] - sweeps[arc] / 2) * Math.PI / 180 % (2 * Math.PI);
                    p2.X += (float)(shift * Math.Cos(mid));
                    p2.Y -= (float)(shift * Math.Sin(mid));
                }
                StrokeDrawer.DrawLine(context, p1, p2, dataSeries.mnj());
                StrokeDrawer.DrawLine(context, p3, p4, dataSeries.mnj());
            }
        }

        // labels of both pies
        SliceLabel label = dataSeries.mmu();
        // Label angles walk clockwise from half the combined slice's angle, so the first label,
        // for the combined slice, sits at angle 0.
        start = (sum != 0) ? Math.Abs(t[0]) / sum * 180 : 0;
        if (mainCount == 1)
            start = 0;
        sweep = 0;
        // The label loop covers `mainCount` + `segment` entries, which is `count` + 1. Entry 0 is
        // the combined slice, and entry n is point n − 1.
        float legendOffset = chart.__n4e07408562bedb8b60ce05c1();

        for (int srsNo = 0; srsNo < t.Length + xValues.Length; srsNo++) {
            DataPoint3 point = null;
            double thickness = 0;
            if (srsNo != 0)
                point = Series.ong(srsNo - 1);
            else if (serie != null)
                point = serie;
            if (point != null) {
                // A point's own label settings replace the series default. When a point is
                // missing, the previous entry's label settings stay in use.
                label = point.xie();
                thickness = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            }

            float X;
            if (!label.aaqc().afyk().axbb())
                X = chart.__nd4735e3a265e16eee03f5971() * 0.2f;
            else
                X = chart.__nd4735e3a265e16eee03f5971() * 0.175f;

            double maxX = t[0];
            SizeF lblSize = new SizeF(0, 0);
            // The size is measured before any zero-value skip, with index −1 for the combined
            // slice and `t[0]` as the measure value.
            lblSize = MeasureContent(context, chart.agbb(), labelOptions, srsNo - 1, maxX, X, legendOffset, t[0]);

            double posX = 0, posY = 0, offset = 0, radius, distance;
            if (srsNo < mainCount) {
                // `maxX` is reused as the entry's share of all points, and falls back to 0.01 when
                // the total is zero.
                maxX = (total != 0) ? t[srsNo] / total : 0.01;
                sweep = (sum != 0) ? t[srsNo] / sum * 360 : 0;
                radius = value;
                offset = value * thickness;
            } else {
                maxX = (total != 0) ? xValues[srsNo - mainCount] / total : 0.01;
                // On the first right-pie entry, the angle restarts at minus half the combined
                // slice's angle, matching the clockwise start of the right pie's slices.
                if (srsNo == mainCount) {
                    start = (sum != 0) ? -Math.Abs(t[0]) / sum * 180 : 0;
                    if (mainCount == 1)
                        start = 0;
                }
                sweep = (ySum != 0) ? xValues[srsNo - mainCount] / ySum * 360 : 0;
                radius = subValue;
                offset = subValue * thickness;
            }

            // Zero-valued entries get no label, and `start` does not move for them.
            if (sweep == 0)
                continue;

            //the angle where the label (centre) will be placed
            double start2 = (start - sweep / 2) % 360;
            // `offset` adds the entry's percentage of the radius to the label distance in every
            // position mode.
            double number = start2 * Math.PI / 180;
            switch (label.__n7902699be42c8a8e46fbbb45()) {
                case LabelPosition.Center: {
                        distance = offset + radius * 0.5;
                        posX = distance * Math.Cos(number);
                        posY = distance * Math.Sin(number);
                        // offset the position of half the lbl size
                        posX = posX - lblSize.Width / 2;
                        // Y is added rather than subtracted because it is flipped when converted
                        // to screen coordinates. This centres the box on the computed point.
                        posY = posY + lblSize.Height / 2;
                    }
                    break;
                case LabelPosition.InsideEnd: {
                        // The label sits just inside the rim at 0.97 of the radius and is then
                        // adjusted for the arc.
                        distance = offset + radius * 0.97;
                        posX = distance * Math.Cos(number);
                        posY = distance * Math.Sin(number);
                        AdjustLabelOffsetArc(ref posX, ref posY, start2, lblSize);
                    }
                    break;
                case LabelPosition.OutsideEnd:
                default: {
                        // push the lbl outside
                        distance = offset + radius * 1.03;
                        posX = distance * Math.Cos(number);
                        posY = distance * Math.Sin(number);
                        AdjustLabelOffset(ref posX, ref posY, start2, lblSize);
                        // Best-fit labels reach here through the default case. The label's angle
                        // is rotated by a degree setting, and its distance is extended by `radius`
                        // × setting / 500, each unless its flag is set, before the point is
                        // recomputed.
                        if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit) {
                            if (!label.aaqc().__n19581e27de7ced00ff1ce50b()) {
                                number -= label.aaqc().__ne29c9c180c6279b0b02abd6a() * Math.PI / 180;
                                number %= 2 * Math.PI;
                            }
                            if (!label.aaqc().__n4a44dc15364204a80fe80e90())
                                distance += radius * label.aaqc().__n7902699be42c8a8e46fbbb45() / 500d;
                            posX = distance * Math.Cos(number);
                            posY = distance * Math.Sin(number);
                            AdjustLabelOffset(ref posX, ref posY, start2, lblSize);
                        }
                    }
                    break;
            }

            // center position
            if (srsNo < mainCount) {
                // The offsets are relative to the owning pie's centre. Y is subtracted because
                // screen Y grows downward.
                posX = left + posX;
                posY = top - posY;
            } else {
                posX = right + posX;
                posY = bottom - posY;
            }

            RectangleF rectPie = new RectangleF((float)posX, (float)posY,
                    lblSize.Width, lblSize.Height);
            DrawContent(context, chart, labelOptions, srsNo - 1, maxX, rectPie, t[0]);
            // Moving the angle back by the sweep sets the next label's slice to start where this
            // one ends.
            start -= sweep;
        }
    }
}
