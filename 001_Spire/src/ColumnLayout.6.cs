/*
 * Places pie-slice data labels and their leader lines in chart-space coordinates, where angles are
 * in degrees and are mostly negative. ComputeLabelPoint walks candidate angles across a slice,
 * placing a label box at each with ComputeArcPosition and testing it with OverlapsRegion. The
 * Arrange methods work on SliceLabel2 objects taken from the series' data points. They move their
 * Bounds and set LeaderStart and LeaderEnd, and a set LeaderEnd marks a label that the group and
 * single passes leave alone. ArrangeAllLabels relayouts each column first, then restores the
 * original bounds of every index listed in resetIndexes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ColumnLayout
{

    #region Methods
    #region Private

    /// <summary>
    /// Builds a region of the page rectangle XOR the slice's pie, intersects it with the label box,
    /// and returns the canvas's Intersects result for that region. Inside the page, the region is
    /// the part of the label box that lies outside the slice.
    /// </summary>
    private static bool OverlapsRegion(RenderContext context, float startAngle, float endAngle, float sweepAngle, float radius, float offset, RectangleF bounds, SliceLabel2 label)
    {
        // Stays empty unless the label has a filled border, and an empty colour later causes the
        // box to shrink by the text padding.
        Color borderColor = Color.Empty;

        //GRAPHICS PATH
        PrintLayout layout = label.GetStyle().GetLayout();
        // The page-sized rectangle is centred on the origin, so the pie centre at (0,0) is the
        // middle of the page.
        GraphicsPath gp = new GraphicsPath();
        RectangleF defaultRect = new RectangleF((float)(-layout.GetPageWidthValue() / 2), (float)(-layout.GetPageHeightValue() / 2), (float)layout.GetPageWidthValue(), (float)layout.GetPageHeightValue());
        gp.AddRectangle(defaultRect);
        GraphicsPath circle = new GraphicsPath();
        // Mid-angle of the slice in radians. C# % keeps the sign, so for endAngle -30 and sweep 60
        // the mid-angle -60° gives about -1.047.
        double gradeToRate = (endAngle - sweepAngle / 2f) * System.Math.PI / 180 % (2 * System.Math.PI);
        double cosine = offset * System.Math.Cos(gradeToRate);
        double sine = offset * System.Math.Sin(gradeToRate);
        // The pie is moved along the mid-angle by offset, which matches the displacement
        // ComputeArcPosition adds to label boxes. Y is stored as sine + radius and negated on the
        // next line to flip into the drawing's downward Y axis.
        RectangleF circleBounds = new RectangleF((float)cosine - radius, (float)sine + radius, 2 * radius, 2 * radius);
        circle.AddPie(circleBounds.X, -circleBounds.Y, circleBounds.Width, circleBounds.Height, startAngle, sweepAngle);
        // XOR keeps the page area outside the pie, plus any part of the pie that falls outside the
        // page.
        Region region = new Region(gp);
        region.Xor(circle);

        if (label.GetStyle().GetBorder().GetFillType() != BorderFillType.None)
            borderColor = label.GetStyle().GetBorder().GetColor();
        // Labels without a border are tested on a box shrunk by the padding on each side, so blank
        // padding is not counted as overlap.
        if (borderColor.IsEmpty)
            bounds.Inflate(-(float)TextBlockRenderer.PaddingPixels, -(float)TextBlockRenderer.PaddingPixels);

        // The label's Y is negated to match the flipped pie coordinates built above.
        region.Intersect(new RectangleF(bounds.X, -bounds.Y, bounds.Width, bounds.Height));
        return context.GetCanvas().Intersects(region);
    }

    /// <summary>
    /// Steps the label in 0.5° increments from the mid-angle towards one end of the slice, then
    /// towards the other. On the first run of overlapping steps that ends, or that reaches the
    /// slice end, it returns a point shifted back by half the overlapping span. It returns
    /// PointF.Empty if no tested step ever overlaps.
    /// </summary>
    private static PointF ComputeLabelPoint(RenderContext context, float startAngle, float endAngle, float sweepAngle, float radius, float offset, SizeF size, SliceLabel2 label)
    {
        float midAngle = endAngle - sweepAngle / 2f;
        float shift = 0f;
        float overlap = 0f;
        // Negative, so "ang += increment" moves towards the slice start (endAngle - sweepAngle)
        // and "ang -= increment" moves towards endAngle. Halves are exact in float, so the loop
        // bounds are reached without drift.
        float increment = -0.5f;
        bool found = false;
        float ang;
        RectangleF layoutBounds;

        // Mid-angles in (-90,0) or [-270,-180) search towards the slice start first. Every other
        // mid-angle searches towards the end first.
        if ((midAngle > -90f && midAngle < 0f) || (midAngle >= -270f && midAngle < -180f))
        {
            //LOOP A: towards the start of the slice
            ang = midAngle;
            while (ang > endAngle - sweepAngle)
            {
                ang += increment;
                layoutBounds = ComputeArcPosition(radius, ang, size, endAngle, sweepAngle, offset);
                // shift tracks the total distance walked from the mid-angle, and overlap tracks
                // the part of that distance where OverlapsRegion was true.
                shift += increment;
                if (OverlapsRegion(context, startAngle, endAngle, sweepAngle, radius, offset, layoutBounds, label))
                {
                    overlap += increment;
                    found = true;
                }
                else if (found)
                    return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;
            }
            // Reached when the overlapping run lasts to the slice boundary. The same formula is
            // used with the accumulated totals.
            if (found)
                return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;

            //LOOP B: towards the end of the slice
            ang = midAngle;
            // Only shift and overlap need resetting, because found is still false whenever this
            // second loop runs.
            shift = 0f;
            overlap = 0f;
            while (ang < endAngle)
            {
                ang -= increment;
                layoutBounds = ComputeArcPosition(radius, ang, size, endAngle, sweepAngle, offset);
                shift -= increment;
                if (OverlapsRegion(context, startAngle, endAngle, sweepAngle, radius, offset, layoutBounds, label))
                {
                    overlap -= increment;
                    found = true;
                }
                else if (found)
                    return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;
            }
            if (found)
                return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;
        }
        else
        {
            //LOOP A: towards the end of the slice
            ang = midAngle;
            while (ang < endAngle)
            {
                ang -= increment;
                layoutBounds = ComputeArcPosition(radius, ang, size, endAngle, sweepAngle, offset);
                shift -= increment;
                if (OverlapsRegion(context, startAngle, endAngle, sweepAngle, radius, offset, layoutBounds, label))
                {
                    overlap -= increment;
                    found = true;
                }
                else if (found)
                    return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;
            }
            if (found)
                return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;

            //LOOP B: towards the start of the slice
            ang = midAngle;
            shift = 0f;
            overlap = 0f;
            while (ang > endAngle - sweepAngle)
            {
                ang += increment;
                layoutBounds = ComputeArcPosition(radius, ang, size, endAngle, sweepAngle, offset);
                shift += increment;
                if (OverlapsRegion(context, startAngle, endAngle, sweepAngle, radius, offset, layoutBounds, label))
                {
                    overlap += increment;
                    found = true;
                }
                else if (found)
                    return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;
            }
            if (found)
                return ComputeArcPosition(radius, midAngle + shift - overlap / 2f, size, endAngle, sweepAngle, offset).Location;
        }
        // Neither direction found an overlapping step.
        return PointF.Empty;
    }

    /// <summary>
    /// Returns the label box for an angle on a circle shrunk by 3%. For radius 100 and angle -45,
    /// the point is about (68.6, -68.6).
    /// </summary>
    private static RectangleF ComputeArcPosition(double radius, double angle, SizeF size, float endAngle, float sweepAngle, float offset)
    {
        // % keeps the sign, so -400 becomes -40 rather than 320. The quadrant tests below rely on
        // angles staying in (-360, 360).
        angle %= 360;
        double angleRad = angle * System.Math.PI / 180;
        radius -= radius * 0.03;
        double x = radius * System.Math.Cos(angleRad);
        double y = radius * System.Math.Sin(angleRad);

        // On the right half of the circle the box is moved left by its width, so its right edge
        // sits on the arc point.
        if ((angle < 90 && angle > -90) || angle < -270)
            x -= size.Width;
        // For angles in (-180, 0) the box is moved down by its height.
        if (angle > -180 && angle < 0)
            y += size.Height;

        // Moves the box along the slice's mid-angle by offset, the same displacement applied to
        // the pie in OverlapsRegion.
        double midRad = (endAngle - sweepAngle / 2f) * System.Math.PI / 180 % (2 * System.Math.PI);
        x += offset * System.Math.Cos(midRad);
        y += offset * System.Math.Sin(midRad);
        return new RectangleF((float)x, (float)y, size.Width, size.Height);
    }

    /// <summary>
    /// Gives each visible label a horizontal leader of length shift * OffsetRatio that points
    /// towards the pie side. Labels that already have a LeaderEnd keep their leader but are still
    /// marked as arranged.
    /// </summary>
    private static void ArrangeLabels(ChartSeries2 series, double shift)
    {
        PointCollection points = series.GetDataPoints();
        double s = shift * OffsetRatio;
        if (!series.HasDataLabels())
            return;
        for (int i = 0; i < points.Count; i++)
        {
            ContentNode node = points.GetItem(i).GetLabel().GetContent();
            // Labels whose content is defined and deleted are skipped and are not marked as
            // arranged.
            if (node.IsDefined() && node.IsDeleted())
                continue;

            SliceLabel2 label = points.GetEntry(i).Trigger();
            label.IsArranged = true;
            if (!label.LeaderEnd.IsEmpty)
                continue;

            if (label.IsLeftSide())
            {
                label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                label.LeaderEnd = new PointF(label.Bounds.Right + (float)s, label.LeaderStart.Y); // right
            }
            else
            {
                label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                label.LeaderEnd = new PointF(label.Bounds.X - (float)s, label.LeaderStart.Y); // left
            }
        }
    }

    /// <summary>
    /// For each label in each group of point indexes that has no leader yet, moves its Bounds out
    /// from Anchor, then adds a leader of length s1.
    /// </summary>
    private static void ArrangeLabelsForGroups(ChartSeries2 series, double shift, ArrayList childrenNodes)
    {
        double s1 = shift * OffsetRatio;
        // s equals s1, so the horizontal gap is s1 * (1 + |cos Angle|). Angle is passed straight
        // to Math.Cos and Math.Sin, so it is taken as radians.
        double s = s1;

        //Loop1: Groups
        for (int i = 0; i < childrenNodes.Count; i++)
        {
            ArrayList childrenNodes2 = (ArrayList)childrenNodes[i];
            int x = 0;

            //Loop2: Labels of the group
            while (x < childrenNodes2.Count)
            {
                SliceLabel2 label = series.GetDataPoints().GetEntry((int)childrenNodes2[x]).Trigger();
                label.IsArranged = true;
                if (label.LeaderEnd.IsEmpty)
                {
                    // Example: s1 = 10 and Angle = 0 give a horizontal gap of 20 from Anchor and
                    // no vertical shift, with the box centred on Anchor.Y.
                    if (label.IsLeftSide())
                        label.Bounds.X = (float)(label.Anchor.X - label.Bounds.Width - s1 - s * System.Math.Abs(System.Math.Cos(label.Angle)));
                    else
                        label.Bounds.X = (float)(label.Anchor.X + s1 + s * System.Math.Abs(System.Math.Cos(label.Angle)));

                    if (label.IsLowerHalf())
                        label.Bounds.Y = (float)(label.Anchor.Y + s * System.Math.Abs(System.Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
                    else
                        label.Bounds.Y = (float)(label.Anchor.Y - s * System.Math.Abs(System.Math.Sin(label.Angle)) - label.Bounds.Height / 2f);

                    if (label.IsLeftSide())
                    {
                        label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                        label.LeaderEnd = new PointF(label.Bounds.Right + (float)s1, label.LeaderStart.Y); // right
                    }
                    else
                    {
                        label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                        label.LeaderEnd = new PointF(label.Bounds.X - (float)s1, label.LeaderStart.Y); // left
                    }
                }

                x++;
            }
        }
    }

    /// <summary>
    /// Sets leaders only for group indexes that are absent from nodeIndex, using a linear search
    /// for each index. Unlike the other passes, it neither checks LeaderEnd nor sets IsArranged, so
    /// existing leaders are overwritten.
    /// </summary>
    private static void ArrangeLabelsPaired(ChartSeries2 series, double shift, ArrayList childrenNodes, ArrayList nodeIndex)
    {
        ArrayList nodeIndex2;
        double s = shift * OffsetRatio;

        int num2 = 0;
        while (num2 < childrenNodes.Count)
        {
            nodeIndex2 = (ArrayList)childrenNodes[num2];
            int num3 = 0;
            while (num3 < nodeIndex2.Count)
            {
                int num4 = 0;
                while (num4 < nodeIndex.Count && (int)nodeIndex2[num3] != (int)nodeIndex[num4])
                    num4++;

                // The search ran off the end, which means this index is not in nodeIndex.
                if (num4 == nodeIndex.Count)
                {
                    SliceLabel2 label = series.GetDataPoints().GetEntry((int)nodeIndex2[num3]).Trigger();
                    if (label.IsLeftSide())
                    {
                        label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                        label.LeaderEnd = new PointF(label.Bounds.Right + (float)s, label.LeaderStart.Y); // right
                    }
                    else
                    {
                        label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f); //left
                        label.LeaderEnd = new PointF(label.Bounds.X - (float)s, label.LeaderStart.Y);
                    }
                }
                num3++;
            }
            num2++;
        }
    }

    /// <summary>
    /// Runs RelayoutColumn on every column before any reset. resetIndexes is passed into each call
    /// as well.
    /// </summary>
    private static void ArrangeAllLabels(ChartSeries2 series, ArrayList columns, Rectangle plotBounds, Rectangle chartBounds, ArrayList resetIndexes)
    {
        for (int index = 0; index < columns.Count; index++)
        {
            ArrayList column = (ArrayList)columns[index];
            RelayoutColumn(series, column, plotBounds, chartBounds, resetIndexes);
        }

        // Because this runs after all columns, it undoes any bounds or leaders set for these
        // indexes during the column pass. A repeated index is simply reset twice.
        for (int index = 0; index < resetIndexes.Count; index++)
        {
            SliceLabel2 label = series.GetDataPoints().GetEntry((int)resetIndexes[index]).Trigger();
            label.Bounds = label.OriginalBounds;
            label.LeaderStart = PointF.Empty;
            label.LeaderEnd = PointF.Empty;
        }
    }

    #endregion
    #endregion

}
