/*
 * Builds pie slice paths for a series, hands them to the render context with a brush and a pen,
 * and lays out each slice's label anchor and connector. DrawPieSlices2 makes two passes over the
 * series values. The first builds one pie path per value and collects all slices into one combined
 * path. The second computes each slice's bisector and outer anchor, stores them on the label
 * object, calls DrawTextBlock and, when its conditions hold, calls RouteConnector with the
 * combined path. RouteConnector uses GetRegionCode to pick which label edge a connector leaves
 * from, while PlaceLabel uses PolarToPoint and the containment helpers to shift a point along a
 * bisector until a scaled rectangle fits.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Tries two-segment routes that run out from the midpoint of one label edge by offset and then
    /// on to the anchor. Each candidate is first probed with a copy ending at tangentPoint, widened
    /// by the pen and intersected with slicePath. Only if __n6b86b273ff34fce19d6b804e on the object
    /// from context.__n5feceb66ffc86f38d952786c() succeeds for that region, and the elbow does not
    /// pass the anchor, is the real route passed to the context with the pen; that route ends
    /// exactly at anchor.
    /// </summary>
    private static void RouteConnector(RenderContext context, ShapeFormat2 lineFormat, GraphicsPath slicePath, RectangleF labelRect, PointF anchor, float offset)
    {
        // slicePath is the union of all slices built by DrawPieSlices2, so this is the center of
        // the whole pie's bounding box, not of one slice.
        RectangleF bounds = GeometryConverter.GetPathBounds(slicePath);
        PointF center = new PointF(bounds.X + (bounds.Width / 2f), bounds.Y + (bounds.Height / 2f));
        // tangentPoint is the anchor moved 1 unit away from that center on each axis; e.g. center
        // (100,100) and anchor (150,80) give (151,79). Only the probe paths use it.
        PointF tangentPoint = anchor;
        if (anchor.X < center.X)
        {
            tangentPoint.X -= 1f;
        }
        else
        {
            tangentPoint.X += 1f;
        }
        if (anchor.Y < center.Y)
        {
            tangentPoint.Y -= 1f;
        }
        else
        {
            tangentPoint.Y += 1f;
        }
        // Midpoints of the four label edges, the possible start points of a connector.
        PointF left = new PointF(labelRect.Left, labelRect.Top + (labelRect.Height / 2f));
        PointF top = new PointF(labelRect.Left + (labelRect.Width / 2f), labelRect.Top);
        PointF right = new PointF(labelRect.Right, labelRect.Top + (labelRect.Height / 2f));
        PointF bottom = new PointF(labelRect.Left + (labelRect.Width / 2f), labelRect.Bottom);
        // Codes 1 to 8 run clockwise on screen, starting right of the label; 0 (anchor inside or
        // on the label) matches no case, so no connector is made.
        int num = GetRegionCode(anchor, labelRect);
        Pen pen = StrokeDrawing.CreatePen(lineFormat);
        GraphicsPath path = new GraphicsPath();
        Region region = null;
        PointF empty = PointF.Empty;
        GraphicsPath path3;
        switch (num)
        {
            // Anchor directly right: leave the right edge horizontally. Example: right (200,50)
            // and offset 10 give elbow (210,50), accepted only if 210 <= anchor.X.
            case 1:
            {
                empty = new PointF(right.X + offset, right.Y);
                path.AddLine(right, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.X <= anchor.X)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(right, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor below and right: the right-edge route is tried first and returns on success;
            // otherwise a route down from the bottom edge is tried.
            case 2:
            {
                path = new GraphicsPath();
                empty = new PointF(right.X + offset, right.Y);
                path.AddLine(right, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.X <= anchor.X)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(right, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                    return;
                }
                path = new GraphicsPath();
                // Fallback elbow sits offset below the bottom edge and must not pass anchor.Y.
                empty = new PointF(bottom.X, bottom.Y + offset);
                path.AddLine(bottom, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.Y <= anchor.Y)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(bottom, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor directly below: only the route down from the bottom edge is tried.
            case 3:
            {
                path = new GraphicsPath();
                empty = new PointF(bottom.X, bottom.Y + offset);
                path.AddLine(bottom, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.Y <= anchor.Y)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(bottom, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor below and left: the left-edge route is tried first, then the bottom-edge
            // route.
            case 4:
            {
                path = new GraphicsPath();
                empty = new PointF(left.X - offset, left.Y);
                path.AddLine(left, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.X >= anchor.X)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(left, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                    return;
                }
                path = new GraphicsPath();
                empty = new PointF(bottom.X, bottom.Y + offset);
                path.AddLine(bottom, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.Y <= anchor.Y)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(bottom, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor directly left: the elbow lies offset left of the left edge and must stay at
            // or right of anchor.X.
            case 5:
            {
                path = new GraphicsPath();
                empty = new PointF(left.X - offset, left.Y);
                path.AddLine(left, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.X >= anchor.X)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(left, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor above and left: left edge first, then up from the top edge with the elbow at
            // or below anchor.Y.
            case 6:
            {
                path = new GraphicsPath();
                empty = new PointF(left.X - offset, left.Y);
                path.AddLine(left, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.X >= anchor.X)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(left, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                    return;
                }
                path = new GraphicsPath();
                empty = new PointF(top.X, top.Y - offset);
                path.AddLine(top, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.Y >= anchor.Y)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(top, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor directly above: only the route up from the top edge is tried.
            case 7:
            {
                path = new GraphicsPath();
                empty = new PointF(top.X, top.Y - offset);
                path.AddLine(top, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.Y >= anchor.Y)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(top, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
            // Anchor above and right: right edge first, then the top edge.
            case 8:
            {
                path = new GraphicsPath();
                empty = new PointF(right.X + offset, right.Y);
                path.AddLine(right, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.X <= anchor.X)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(right, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                    return;
                }
                path = new GraphicsPath();
                empty = new PointF(top.X, top.Y - offset);
                path.AddLine(top, empty);
                path.AddLine(empty, tangentPoint);
                path.Widen(pen);
                region = new Region(path);
                region.Intersect(slicePath);
                if (context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) && empty.Y >= anchor.Y)
                {
                    path3 = new GraphicsPath();
                    path3.AddLine(top, empty);
                    path3.AddLine(empty, anchor);
                    context.__n5feceb66ffc86f38d952786c(pen, path3);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Compares with strict inequalities, so a point exactly on an edge counts as inside on that
    /// axis. Y grows downward, so Bottom &lt; point.Y means below. Example: rect (0,0,100,20) and
    /// point (150,30) give Right 100 &lt; 150 and Bottom 20 &lt; 30, so code 2.
    /// </summary>
    private static int GetRegionCode(PointF point, RectangleF rect)
    {
        int num2 = 0;
        if (rect.Right < point.X)
        {
            if (rect.Bottom < point.Y)
            {
                num2 = 2;
            }
            else if (rect.Top > point.Y)
            {
                num2 = 8;
            }
            else
            {
                num2 = 1;
            }
        }
        else if (rect.Left > point.X)
        {
            if (rect.Bottom < point.Y)
            {
                num2 = 4;
            }
            else if (rect.Top > point.Y)
            {
                num2 = 6;
            }
            else
            {
                num2 = 5;
            }
        }
        else if (rect.Bottom < point.Y)
        {
            num2 = 3;
        }
        else if (rect.Top > point.Y)
        {
            num2 = 7;
        }
        else
        {
            num2 = 0;
        }
        return num2;
    }

    /// <summary>
    /// Converts degrees to radians reduced modulo 2π and subtracts the sine term because screen Y
    /// grows downward, so angles turn counterclockwise on screen. Example: center (100,100), angle
    /// 90 and radius 50 give about (100,50). A negative angle stays negative after %, which Cos and
    /// Sin accept.
    /// </summary>
    private static PointF PolarToPoint(double centerX, double centerY, double angle, double radius)
    {
        angle = angle * Math.PI / 180.0 % 6.2831853071795862;
        double d = radius * Math.Cos(angle);
        double d2 = radius * Math.Sin(angle);
        d = centerX + d;
        d2 = centerY - d2;
        return new PointF((float)d, (float)d2);
    }

    /// <summary>
    /// Widens the integer rectangle to RectangleF and defers to IsWithin.
    /// </summary>
    private static bool IsWithinBounds(RectangleF inner, Rectangle outer)
    {
        RectangleF f8;
        f8 = new RectangleF((float)outer.X, (float)outer.Y, (float)outer.Width, (float)outer.Height);
        return IsWithin(inner, f8);
    }

    /// <summary>
    /// Inclusive containment: shared edges count as inside.
    /// </summary>
    private static bool IsWithin(RectangleF inner, RectangleF outer)
    {
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    /// <summary>
    /// Places a point on the bisector baseAngle - sweepAngle/2 at a distance set by the point's
    /// percentage value. That percentage steps one unit toward zero until the scaled rectangle fits
    /// destRect or the percentage reaches zero. The final offset of that point from the bounds
    /// center goes to g as a translation matrix.
    /// </summary>
    private static void PlaceLabel(DataPoint point, Rectangle bounds, double startAngle, double sweepAngle, double baseAngle)
    {
        ChartModel2 shape = point.__n2c624232cdd221771294dfbb();
        RenderContext g = shape.__n0b918943df0962bc7a1824c0();
        // destRect sits at the origin, with width and height taken from the two values read from
        // the shape.
        Rectangle destRect = new Rectangle(0, 0, shape.__n5feceb66ffc86f38d952786c(), shape.__n6b86b273ff34fce19d6b804e());
        int num = point.__nf5ca38f748a1d6eaf726b8a4();
        double num2 = bounds.X + (bounds.Width / 2.0);
        double num3 = bounds.Y + (bounds.Height / 2.0);
        double num4 = bounds.Width / 2.0;
        // num is a percentage of the half width; e.g. width 200 and num 25 give a distance of 25.
        double num5 = (num4 * num) / 100.0;
        PointF tf = PolarToPoint(num2, num3, baseAngle - (sweepAngle / 2.0), num5);
        // A bounds-sized rectangle whose top-left is tf minus the half width on both axes, so it
        // is centered on tf only when bounds is square.
        Rectangle rect = new Rectangle(GeometryHelper.RoundToInt(tf.X - num4), GeometryHelper.RoundToInt(tf.Y - num4), bounds.Width, bounds.Height);
        RectangleF f = ToScaledRectangle(rect, startAngle, sweepAngle);
        // Each loop moves num one step toward zero, so it ends after at most |num| steps; with num
        // already 0 neither loop runs and tf stays at the bounds center.
        if (num <= 0)
        {
            while (!IsWithinBounds(f, destRect) && num < 0)
            {
                num++;
                num5 = (num4 * num) / 100.0;
                tf = PolarToPoint(num2, num3, baseAngle - (sweepAngle / 2.0), num5);
                rect = new Rectangle(GeometryHelper.RoundToInt(tf.X - num4), GeometryHelper.RoundToInt(tf.Y - num4), bounds.Width, bounds.Height);
                f = ToScaledRectangle(rect, startAngle, sweepAngle);
            }
        }
        else
        {
            while (!IsWithinBounds(f, destRect) && num > 0)
            {
                num--;
                num5 = (num4 * num) / 100.0;
                tf = PolarToPoint(num2, num3, baseAngle - (sweepAngle / 2.0), num5);
                rect = new Rectangle(GeometryHelper.RoundToInt(tf.X - num4), GeometryHelper.RoundToInt(tf.Y - num4), bounds.Width, bounds.Height);
                f = ToScaledRectangle(rect, startAngle, sweepAngle);
            }
        }
        // Translation is tf minus the center, so a num of zero gives a zero shift.
        Matrix matrix2 = new Matrix();
        matrix2.Translate((float)(tf.X - num2), (float)(tf.Y - num3));
        g.__n6b86b273ff34fce19d6b804e(matrix2);
    }

    /// <summary>
    /// Both passes use the same angle bookkeeping: midAngle restarts from the series rotation
    /// before each pass so slice i gets the same bisector in both.
    /// </summary>
    private static void DrawPieSlices2(RenderContext context, ChartModel2 chart, Rectangle bounds, ChartSeries2 series)
    {
        chart.msc();
        int seriesIndex = series.IndexInParent();
        // Absolute values are summed, so negative values still take a share; total is 0 only when
        // every value is 0.
        double total = 0.0;
        DataSeries values = series.Values2();
        for (int i = 0; i < values.Count; i++)
        {
            total += Math.Abs(values.__n5feceb66ffc86f38d952786c(i).__n3fdba35f04dc8c462986c992());
        }
        double centerX = bounds.X + (bounds.Width / 2.0);
        double centerY = bounds.Y + (bounds.Height / 2.0);
        // startAngle is in GDI+ terms, degrees clockwise from the positive X axis, so rotation 0
        // starts at the top. midAngle is the same start counted counterclockwise, 90 minus
        // rotation, matching the cos and minus-sin math below.
        double startAngle = series.Rotation2() - 90f;
        double sweep = 0.0;
        double midAngle = 90f - series.Rotation2();
        GraphicsPath path = new GraphicsPath();
        for (int index = 0; index < values.Count; index++)
        {
            values.hvu(index).clw();
            sweep = ComputeSweepAngle(values.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992(), total);
            // Bisector of this slice in radians: the slice runs clockwise from midAngle, so half
            // its sweep is subtracted.
            double angle = (midAngle - (sweep / 2.0)) * Math.PI / 180.0 % 6.2831853071795862;
            DataPoint point = values.hvu(index);
            double explosion = point.__nf5ca38f748a1d6eaf726b8a4() / 100f;
            // Shrinks the radius so radius plus the explosion shift equals the half width; e.g.
            // width 200 and value 25 give explosion 0.25, radius 80, distance 20, and 80 + 20 =
            // 100.
            double radius = (bounds.Width / 2.0) / (1.0 + explosion);
            double distance = radius * explosion;
            double sliceX = centerX + (distance * Math.Cos(angle));
            double sliceY = centerY - (distance * Math.Sin(angle));
            // The int casts truncate, so the slice square can be up to one unit smaller than 2 *
            // radius.
            Rectangle rect = new Rectangle((int)(sliceX - radius), (int)(sliceY - radius), (int)(2.0 * radius), (int)(2.0 * radius));
            // A zero sweep becomes 0.001 so AddPie still gets a nonzero sweep; the second pass
            // recomputes sweep and keeps zero.
            if (sweep == 0.0)
            {
                sweep = 0.001;
            }
            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(rect, (float)startAngle, (float)sweep);
            RectangleF brushBounds = ToScaledRectangle(rect, (float)startAngle, (float)sweep);
            Brush brush = BrushFactory.ath(point.clt(), brushBounds);
            context.__n5feceb66ffc86f38d952786c(brush, slicePath);
            // Every slice is also added to path, which RouteConnector later receives as the pie
            // area.
            path.AddPath(slicePath, false);
            Pen pen = StrokeDrawing.CreatePen(point.clu());
            // A single full-circle slice is outlined with the arc alone, so the pie figure's
            // straight edges to the center are not stroked.
            if (sweep == 360.0)
            {
                slicePath = new GraphicsPath();
                slicePath.AddArc(rect, (float)startAngle, (float)sweep);
            }
            context.__n5feceb66ffc86f38d952786c(pen, slicePath);
            // Both angle trackers advance by the same sweep, in their opposite directions.
            startAngle += sweep;
            midAngle -= sweep;
        }
        midAngle = 90f - series.Rotation2();
        for (int index = 0; index < values.Count; index++)
        {
            DataPoint point = values.hvu(index);
            SliceLabel shape = point.clw();
            double weight;
            // weight is this value's share of total; when total is 0 a fixed 0.01 is used instead
            // of dividing by zero.
            if (total == 0.0)
            {
                weight = 0.01;
            }
            else
            {
                weight = Math.Abs(point.__n3fdba35f04dc8c462986c992()) / total;
            }
            sweep = ComputeSweepAngle(values.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992(), total);
            // Same bisector as the first pass, reduced modulo 360 degrees and stored in radians on
            // the label object.
            double d = (midAngle - (sweep / 2.0)) % 360.0;
            double angle = d * Math.PI / 180.0;
            shape.ckb = angle;
            double explosion = point.__nf5ca38f748a1d6eaf726b8a4() / 100f;
            double radius = (bounds.Width / 2.0) / (1.0 + explosion);
            // (1 + explosion) * radius equals the half width, so the anchor lies half the bounds
            // width from the center along the bisector whatever the explosion; e.g. width 200,
            // center (100,100) and bisector 90 degrees give (100,0).
            double labelX = (1.0 + explosion) * radius * Math.Cos(angle);
            double labelY = (1.0 + explosion) * radius * Math.Sin(angle);
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            // labelRect is read before DrawTextBlock and is the rectangle RouteConnector routes
            // from.
            RectangleF labelRect = shape.cjw;
            DrawTextBlock(context, chart, seriesIndex, index, weight, labelRect, 0.0);
            // The anchor is stored on the label object and read back as the connector's end point.
            shape.cjy = new PointF((float)labelX, (float)labelY);
            // The connector's elbow distance scales with the slice radius.
            float connectorOffset = (float)(radius * url);
            // A connector is requested only when series.Enabled() is true and at least one of the
            // three label checks holds.
            if (series.Enabled()
                && (shape.__n7902699be42c8a8e46fbbb45() == 0
                    || !shape.ckd().__n19581e27de7ced00ff1ce50b()
                    || !shape.ckd().__n4a44dc15364204a80fe80e90()))
            {
                RouteConnector(context, series.qbd(), path, labelRect, shape.cjy, connectorOffset);
            }
            midAngle -= sweep;
        }
    }
}
