/*
 * Picks positions for pie-slice labels and sets the short horizontal leader segments that attach
 * to them. FindLabelLocation walks candidate angles in half-degree steps away from a slice's
 * middle, builds each candidate rectangle with GetLabelRect and tests it with
 * IsLabelPlacementValid. It returns a point near the middle of the first run of valid angles. The
 * other helpers work on a series' LabelInfo records: they move label rectangles (atrw) and set two
 * points per label, atsa on the rectangle's side and atrz a distance spacing times awxe beyond it.
 * ArrangeGroups restores the saved rectangles and clears those points for listed indices.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Geometry here is y-up with the chart area centred on the origin, and Y is negated whenever a
    /// GDI+ path or region is built. The label's part inside the area-versus-slice symmetric
    /// difference is handed to the context, and its answer is returned.
    /// </summary>
    private static bool IsLabelPlacementValid(RenderContext context, float startAngle, float endAngle, float sweepAngle, float radius, float explosion, RectangleF labelBounds, LabelInfo label)
    {
        ChartArea area = label.atse().hhz();
        GraphicsPath areaPath = new GraphicsPath();
        RectangleF areaRect = new RectangleF((float)(-area.__nd4735e3a265e16eee03f5971() / 2), (float)(-area.__n4e07408562bedb8b60ce05c1() / 2), (float)area.__nd4735e3a265e16eee03f5971(), (float)area.__n4e07408562bedb8b60ce05c1());
        areaPath.AddRectangle(areaRect);
        GraphicsPath piePath = new GraphicsPath();
        // Slice midpoint in radians, reduced modulo 2π; the explosion shifts the slice centre
        // along it, the same offset GetLabelRect applies.
        double midAngle = ((((endAngle - (sweepAngle / 2f))) * Math.PI) / 180.0) % 6.2831853071795862;
        double centerX = explosion * Math.Cos(midAngle);
        double centerY = explosion * Math.Sin(midAngle);
        // Y is centerY + radius, the top edge in y-up terms; negating it in AddPie turns it into
        // the GDI+ top edge.
        RectangleF pieRect = new RectangleF((float)centerX - radius, (float)centerY + radius, 2f * radius, 2f * radius);
        piePath.AddPie(pieRect.X, -pieRect.Y, pieRect.Width, pieRect.Height, startAngle, sweepAngle);
        Region clip = new Region(areaPath);
        // After Xor the region holds area outside the slice plus any slice outside the area.
        clip.Xor(piePath);
        // When this holds, the label is shrunk by TextFormatter2.xfu on every side, so overlap
        // inside that border is not counted.
        if (label.atse().hic().__nd4735e3a265e16eee03f5971() == 0 || label.atse().hic().__n5feceb66ffc86f38d952786c().IsEmpty)
        {
            labelBounds.Inflate((float)(-TextFormatter2.xfu), (float)(-TextFormatter2.xfu));
        }
        clip.Intersect(new RectangleF(labelBounds.X, -labelBounds.Y, labelBounds.Width, labelBounds.Height));
        // The region is disposed before returning; only the boolean leaves this method.
        bool result = context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(clip);
        clip.Dispose();
        return result;
    }

    /// <summary>
    /// Returns the top-left of a valid label rectangle, or PointF.Empty when no tested angle in the
    /// slice passes.
    /// </summary>
    private static PointF FindLabelLocation(RenderContext context, float startAngle, float endAngle, float sweepAngle, float radius, float explosion, SizeF labelSize, LabelInfo label)
    {
        float midAngle = endAngle - (sweepAngle / 2f);
        float offset = 0f;
        float freeSpan = 0f;
        float step = -0.5f;
        bool found = false;
        float angle;
        RectangleF bounds;
        // For a midpoint in (-90, 0) or [-270, -180) the scan goes toward the start angle
        // (endAngle - sweepAngle) first; otherwise it goes toward endAngle first.
        if ((midAngle > -90f && midAngle < 0f) || (midAngle >= -270f && midAngle < -180f))
        {
            angle = midAngle;
            // offset tracks total distance walked from the midpoint and freeSpan the summed length
            // of valid steps; both grow negative here because step is -0.5.
            while (angle > (endAngle - sweepAngle))
            {
                angle += step;
                bounds = GetLabelRect(radius, angle, labelSize, endAngle, sweepAngle, explosion);
                offset += step;
                if (IsLabelPlacementValid(context, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
                {
                    freeSpan += step;
                    found = true;
                }
                else if (found)
                {
                    // The first invalid step after valid ones ends a single run, so this backs up
                    // half the run from the current angle. Example: midpoint -45, valid at -46,
                    // -46.5 and -47, invalid at -47.5, gives offset -2.5 and freeSpan -1.5, so -45
                    // - 2.5 + 0.75 = -46.75.
                    return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
                }
            }
            // A run that reaches the slice edge is returned the same way.
            if (found)
            {
                return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
            }
            // found is false here, so the second scan starts from a clean state in the other
            // direction.
            angle = midAngle;
            offset = 0f;
            freeSpan = 0f;
            while (angle < endAngle)
            {
                angle -= step;
                bounds = GetLabelRect(radius, angle, labelSize, endAngle, sweepAngle, explosion);
                offset -= step;
                if (IsLabelPlacementValid(context, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
                {
                    freeSpan -= step;
                    found = true;
                }
                else if (found)
                {
                    return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
                }
            }
        }
        else
        {
            // Same scans in reverse order, with the increasing-angle walk first.
            angle = midAngle;
            while (angle < endAngle)
            {
                angle -= step;
                bounds = GetLabelRect(radius, angle, labelSize, endAngle, sweepAngle, explosion);
                offset -= step;
                if (IsLabelPlacementValid(context, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
                {
                    freeSpan -= step;
                    found = true;
                }
                else if (found)
                {
                    return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
                }
            }
            if (found)
            {
                return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
            }
            angle = midAngle;
            offset = 0f;
            freeSpan = 0f;
            while (angle > (endAngle - sweepAngle))
            {
                angle += step;
                bounds = GetLabelRect(radius, angle, labelSize, endAngle, sweepAngle, explosion);
                offset += step;
                if (IsLabelPlacementValid(context, startAngle, endAngle, sweepAngle, radius, explosion, bounds, label))
                {
                    freeSpan += step;
                    found = true;
                }
                else if (found)
                {
                    return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
                }
            }
        }
        // Reached after the second scan of either branch; a run touching the edge still yields a
        // point.
        if (found)
        {
            return GetLabelRect(radius, (midAngle + offset) - (freeSpan / 2f), labelSize, endAngle, sweepAngle, explosion).Location;
        }
        return PointF.Empty;
    }

    /// <summary>
    /// Places a label of the given size at the angle on a circle 3% inside the radius, then shifts
    /// it by the slice's explosion offset.
    /// </summary>
    private static RectangleF GetLabelRect(double radius, double angle, SizeF size, float endAngle, float sweepAngle, float explosion)
    {
        // C# % keeps the sign, so negative angles stay in (-360, 0] and match the negative ranges
        // tested below.
        angle %= 360.0;
        double radians = (angle * Math.PI) / 180.0;
        radius -= radius * 0.029999999999999999;
        double x = radius * Math.Cos(radians);
        double y = radius * Math.Sin(radians);
        // For these angles the cosine is positive, so subtracting the width puts the right edge on
        // the point and the label extends toward the centre. Example: angle -45, radius 100, size
        // 40x20 gives x = 97·cos(-45°) ≈ 68.6, then 28.6.
        if ((angle > -90.0 && angle < 90.0) || angle < -270.0)
        {
            x -= size.Width;
        }
        // Y is the top edge in the y-up frame, so adding the height below the centre puts the
        // bottom edge on the point; in the example y ≈ -68.6 becomes -48.6.
        if (angle > -180.0 && angle < 0.0)
        {
            y += size.Height;
        }
        // Uses the slice midpoint, not the label angle, so every candidate shares one explosion
        // shift.
        radians = ((((endAngle - (sweepAngle / 2f))) * Math.PI) / 180.0) % 6.2831853071795862;
        double offsetX = explosion * Math.Cos(radians);
        double offsetY = explosion * Math.Sin(radians);
        x += offsetX;
        y += offsetY;
        return new RectangleF((float)x, (float)y, size.Width, size.Height);
    }

    /// <summary>
    /// Only labels whose position is LabelPosition.BestFit are touched, and nothing happens unless
    /// the series check passes.
    /// </summary>
    private static void AttachOutsideLeaderLines(DataSeries2 series, double spacing)
    {
        ValueList values = series.afvs();
        double length = spacing * awxe;
        if (!series.__nc2356069e9d1e79ca9243781())
        {
            return;
        }
        for (int i = 0; i < values.Count; i++)
        {
            if (values.__n5feceb66ffc86f38d952786c(i).__n2c624232cdd221771294dfbb().__n7902699be42c8a8e46fbbb45() != LabelPosition.BestFit)
            {
                continue;
            }
            LabelInfo info = values.hgz(i).aqkl();
            // The flag is set even when the label is skipped just below.
            info.atsc = true;
            // A non-empty atrz means the leader points are already set, so the label is left as
            // is.
            if (!info.atrz.IsEmpty)
            {
                continue;
            }
            // atsk picks the side: true puts atsa at the middle of the right edge with atrz
            // further right, false mirrors it on the left.
            if (info.atsk())
            {
                info.atsa = new PointF(info.atrw.Right, info.atrw.Top + (info.atrw.Height / 2f));
                info.atrz = new PointF(info.atrw.Right + ((float)length), info.atsa.Y);
            }
            else
            {
                info.atsa = new PointF(info.atrw.X, info.atrw.Y + (info.atrw.Height / 2f));
                info.atrz = new PointF(info.atrw.X - ((float)length), info.atsa.Y);
            }
        }
    }

    /// <summary>
    /// Moves each grouped label off its anchor atry by gap plus reach scaled by the cosine and sine
    /// of atsb (radians), then sets its leader points.
    /// </summary>
    private static void PlaceGroupedLabels(DataSeries2 series, double spacing, ArrayList groups)
    {
        double gap = spacing * awxe;
        double reach = gap;
        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList)groups[i];
            for (int j = 0; j < group.Count; j++)
            {
                LabelInfo info = series.afvs().hgz((int)group[j]).aqkl();
                info.atsc = true;
                if (!info.atrz.IsEmpty)
                {
                    continue;
                }
                if (info.atsk())
                {
                    // Example: gap 10 and atsb 0 give |cos| 1 and |sin| 0, so the right edge lands
                    // 20 left of atry.X and the label is centred on atry.Y.
                    info.atrw.X = (float)(info.atry.X - info.atrw.Width - gap - reach * Math.Abs(Math.Cos(info.atsb)));
                }
                else
                {
                    info.atrw.X = (float)(info.atry.X + gap + reach * Math.Abs(Math.Cos(info.atsb)));
                }
                // The check chooses whether the vertical shift goes up or down from atry; either
                // way the rectangle is centred on the shifted Y.
                if (info.__nd4735e3a265e16eee03f5971())
                {
                    info.atrw.Y = (float)(info.atry.Y + reach * Math.Abs(Math.Sin(info.atsb)) - info.atrw.Height / 2f);
                }
                else
                {
                    info.atrw.Y = (float)(info.atry.Y - reach * Math.Abs(Math.Sin(info.atsb)) - info.atrw.Height / 2f);
                }
                // Runs after atrw moves, so the leader points follow the new rectangle.
                if (info.atsk())
                {
                    info.atsa = new PointF(info.atrw.Right, info.atrw.Top + (info.atrw.Height / 2f));
                    info.atrz = new PointF(info.atrw.Right + ((float)gap), info.atsa.Y);
                }
                else
                {
                    info.atsa = new PointF(info.atrw.X, info.atrw.Y + (info.atrw.Height / 2f));
                    info.atrz = new PointF(info.atrw.X - ((float)gap), info.atsa.Y);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the helpers above, this sets leader points even when atrz is already non-empty, and
    /// it does not set atsc.
    /// </summary>
    private static void AttachLeaderLinesExcept(DataSeries2 series, double spacing, ArrayList groups, ArrayList excluded)
    {
        double length = spacing * awxe;
        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList)groups[i];
            for (int j = 0; j < group.Count; j++)
            {
                // Linear search in excluded; reaching the end means the index was not excluded.
                int k = 0;
                while (k < excluded.Count && (int)group[j] != (int)excluded[k])
                {
                    k++;
                }
                if (k != excluded.Count)
                {
                    continue;
                }
                LabelInfo info = series.afvs().hgz((int)group[j]).aqkl();
                if (info.atsk())
                {
                    info.atsa = new PointF(info.atrw.Right, info.atrw.Top + (info.atrw.Height / 2f));
                    info.atrz = new PointF(info.atrw.Right + ((float)length), info.atsa.Y);
                }
                else
                {
                    info.atsa = new PointF(info.atrw.X, info.atrw.Y + (info.atrw.Height / 2f));
                    info.atrz = new PointF(info.atrw.X - ((float)length), info.atsa.Y);
                }
            }
        }
    }

    /// <summary>
    /// All groups are arranged before any reset, so every index in resetIndices ends with its
    /// rectangle restored.
    /// </summary>
    private static void ArrangeGroups(DataSeries2 series, ArrayList groups, Rectangle bounds, Rectangle plotBounds, ArrayList resetIndices)
    {
        for (int k = 0; k < groups.Count; k++)
        {
            ArrayList list = (ArrayList)groups[k];
            ArrangeItems(series, list, bounds, plotBounds, resetIndices);
        }
        for (int i = 0; i < resetIndices.Count; i++)
        {
            // atrw takes the saved atrx, and both leader points become empty, which lets
            // AttachOutsideLeaderLines and PlaceGroupedLabels set them again.
            LabelInfo info = series.afvs().hgz((int)resetIndices[i]).aqkl();
            info.atrw = info.atrx;
            info.atsa = PointF.Empty;
            info.atrz = PointF.Empty;
        }
    }
}
