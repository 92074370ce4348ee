/*
 * Lays out multi-ring doughnut charts. Each series in the list becomes one ring, from the hole
 * outward, and each nonzero point becomes a ring segment whose outline is built as a GraphicsPath
 * and handed to two objects obtained from the point. A second pass over the same series places one
 * label per nonzero point at the middle of its segment, lets the BestFit routine move it when
 * asked, and draws it with DrawCellText. The two layer methods share this flow but differ in how
 * the radius is sized and how the outline is assembled; in both, only the outermost ring is offset
 * by per-point explosion. InsetBounds separately shrinks a plot rectangle in place by padding, an
 * optional proportional margin and a minimum size.
 */
using System;
using System.Drawing;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Sizes the rings from A_2's width alone, so exploded outer segments can reach outside A_2.
    /// The first series supplies the start angle and hole size for every ring. A_3 must hold at
    /// least one DataSeries2, since its first item is read and its count divides the ring width.
    /// </summary>
    private static void DrawChartLayerUnscaled(RenderContext A_0, ChartArea A_1, Rectangle A_2, System.Collections.IList A_3)
    {
        DataSeries2 firstSeries = (DataSeries2)A_3[0];
        int firstAngle = firstSeries.__n624b60c58c9d8bfb6ff1886c();
        int holeSize = firstSeries.__neb1e33e8a81b697b75855af6();
        double radius = A_2.Width / 2d;
        // Example: width 200 and holeSize 50 give radius 100 and holeRadius 50; with two series,
        // ringWidth is 25, so the rings span 50 to 75 and 75 to 100.
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / A_3.Count;
        double centerX = A_2.X + A_2.Width / 2d;
        double centerY = A_2.Y + A_2.Height / 2d;
        RectangleF innerRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        // Shrinking the outer square by (radius - holeRadius) on each side leaves the square
        // bounding the hole, which is the inner arc of the first ring. Here radius comes from the
        // width alone, with no room kept for explosion.
        innerRect.X += (float)(radius - holeRadius);
        innerRect.Y += (float)(radius - holeRadius);
        innerRect.Width -= 2f * (float)(radius - holeRadius);
        innerRect.Height -= 2f * (float)(radius - holeRadius);
        // Tracks the inner edge of the ring being built and grows by ringWidth after each series.
        double innerRadius = holeRadius;

        for (int seriesPos = 0; seriesPos < A_3.Count; seriesPos++)
        {
            DataSeries2 series = (DataSeries2)A_3[seriesPos];
            series.afwg();
            // The total sums absolute values, so a negative value adds to it rather than
            // cancelling a positive one.
            double total = 0d;
            ValueList values = series.afvs();
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
            }

            // GDI+ angles run clockwise from the positive x-axis, so subtracting 90 makes a first
            // angle of 0 start at twelve o'clock. Each segment then starts where the previous one
            // ended.
            double angle = firstAngle - 90f;
            for (int pointPos = 0; pointPos < values.Count; pointPos++)
            {
                DataPoint2 point = values.hgz(pointPos);
                // A zero-valued point gets no path and does not advance the angle.
                if (values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca() == 0d)
                {
                    continue;
                }

                double sweep = ArcSweepDegrees(values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca(), total);
                // A nonzero value whose sweep comes back as zero is given a tiny sweep, so the
                // segment still gets a path.
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                // Only the last series, the outermost ring, is exploded. The center moves out
                // along the segment's middle angle by the point's explosion percent of radius, and
                // the inner square is rebuilt around it. Example: radius 100, explosion 10 and a
                // middle angle pointing right shift the center 10 to the right. Because this is
                // the last ring, the moved square is never grown for another ring.
                if (seriesPos == A_3.Count - 1)
                {
                    double middle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    double explosion = radius * point.__n785f3ec7eb32f30b90cd0fcf() / 100d;
                    centerX = A_2.X + A_2.Width / 2d + explosion * Math.Cos(middle);
                    centerY = A_2.Y + A_2.Height / 2d - explosion * Math.Sin(middle);
                    innerRect.X = (float)(centerX - innerRadius);
                    innerRect.Y = (float)(centerY - innerRadius);
                    innerRect.Width = (float)(2d * innerRadius);
                    innerRect.Height = (float)(2d * innerRadius);
                }

                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                RectangleF innerArc = MathHelper.aduq(innerRect);
                path.AddArc(innerArc, (float)angle, (float)sweep);

                // Taking 360 minus the GDI+ angle and subtracting the sine from y puts this point
                // exactly where AddArc ends the inner arc, at angle plus sweep.
                double edge = (360d - angle - sweep) * Math.PI / 180d;
                PointF innerEnd = new PointF(
                    (float)(centerX + innerRadius * Math.Cos(edge)),
                    (float)(centerY - innerRadius * Math.Sin(edge)));
                PointF outerEnd = new PointF(
                    (float)(centerX + (innerRadius + ringWidth) * Math.Cos(edge)),
                    (float)(centerY - (innerRadius + ringWidth) * Math.Sin(edge)));
                path.AddLine(innerEnd, outerEnd);
                // After reversing, the path runs from the outer end back along the inner arc to
                // the inner start. The start edge and the forward outer arc then continue from
                // there and finish at the outer end, which closes the outline.
                path.Reverse();

                edge = (360d - angle) * Math.PI / 180d;
                PointF innerStart = new PointF(
                    (float)(centerX + innerRadius * Math.Cos(edge)),
                    (float)(centerY - innerRadius * Math.Sin(edge)));
                PointF outerStart = new PointF(
                    (float)(centerX + (innerRadius + ringWidth) * Math.Cos(edge)),
                    (float)(centerY - (innerRadius + ringWidth) * Math.Sin(edge)));
                path.AddLine(innerStart, outerStart);

                // The outer arc's square is the inner square grown by ringWidth on each side.
                RectangleF outerArc = MathHelper.aduq(innerRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                path.AddArc(outerArc, (float)angle, (float)sweep);

                point.aqkj().__n5feceb66ffc86f38d952786c(path);
                point.aqkk().afxf(path);
                angle += sweep;
            }

            // The next series uses this ring's outer edge as its inner edge.
            innerRadius += ringWidth;
            innerRect.X -= (float)ringWidth;
            innerRect.Y -= (float)ringWidth;
            innerRect.Width += 2f * (float)ringWidth;
            innerRect.Height += 2f * (float)ringWidth;
        }

        // The label pass restores the unexploded center, because the drawing pass can leave it
        // shifted by the outer ring's last point. Labels of the inner rings rely on this.
        centerX = A_2.X + A_2.Width / 2d;
        centerY = A_2.Y + A_2.Height / 2d;
        float labelExtent = A_1.__n4e07408562bedb8b60ce05c1();
        for (int seriesPos = 0; seriesPos < A_3.Count; seriesPos++)
        {
            DataSeries2 series = (DataSeries2)A_3[seriesPos];
            // Here the result of afwg is kept as the series index that awxg and DrawCellText
            // receive; the drawing pass discards it.
            int seriesIndex = series.afwg();
            ValueList values = series.afvs();
            double angle = firstAngle - 90f;
            double total = 0d;
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
            }

            // Labels sit halfway across their ring. Example: holeRadius 50 and ringWidth 25 put
            // the labels of seriesPos 1 at radius 87.5.
            double labelRadius = holeRadius + seriesPos * ringWidth + ringWidth / 2d;
            for (int pointPos = 0; pointPos < values.Count; pointPos++)
            {
                if (values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca() == 0d)
                {
                    continue;
                }

                LabelInfo label = values.hgz(pointPos).aqkl();
                float maxLabelWidth;
                // Caps the label width at 20 percent of the chart area's value, or at 17.5 percent
                // when the flag checked here is true.
                if (!label.atse().hic().afxg())
                {
                    maxLabelWidth = A_1.__nd4735e3a265e16eee03f5971() * 0.2f;
                }
                else
                {
                    maxLabelWidth = A_1.__nd4735e3a265e16eee03f5971() * 0.175f;
                }

                double percent;
                // A zero total falls back to a fixed 0.01 fraction instead of dividing by zero.
                if (total == 0d)
                {
                    percent = 0.01;
                }
                else
                {
                    // This is a fraction, not a percentage: a value of -30 in a total of 120 gives
                    // 0.25.
                    percent = Math.Abs(values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca()) / total;
                }

                SizeF labelSize = awxg(A_0, A_1.akaz(), seriesIndex, pointPos, percent, maxLabelWidth, labelExtent, 0d);
                // This sweep is used as it comes, with no minimum, because here it only sets the
                // label's middle angle.
                double sweep = ArcSweepDegrees(values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca(), total);

                // Repeats the explosion so labels follow exploded outer segments. The center is
                // not reset for each point, but only the last series changes it, and that series
                // runs last.
                if (seriesPos == A_3.Count - 1)
                {
                    double middle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    double explosion = radius * values.__n5feceb66ffc86f38d952786c(pointPos).__n785f3ec7eb32f30b90cd0fcf() / 100d;
                    centerX = A_2.X + A_2.Width / 2d + explosion * Math.Cos(middle);
                    centerY = A_2.Y + A_2.Height / 2d - explosion * Math.Sin(middle);
                }

                double labelAngle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + labelRadius * Math.Cos(labelAngle);
                double labelY = centerY - labelRadius * Math.Sin(labelAngle);
                // Shifts the box so that its center, not its corner, lies on the computed point.
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;

                // For BestFit, the proposed rectangle is stored in hhm and hii is called; the
                // position is then read back from hhl, while the measured size is kept.
                if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit)
                {
                    label.atse().hhm = new Rectangle(MathHelper.adur(labelX), MathHelper.adur(labelY), MathHelper.adur(labelSize.Width), MathHelper.adur(labelSize.Height));
                    label.atse().hii();
                    labelX = label.atse().hhl.X;
                    labelY = label.atse().hhl.Y;
                }

                RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawCellText(A_0, A_1, seriesIndex, pointPos, percent, labelBounds, 0d);
                angle += sweep;
            }
        }
    }

    /// <summary>
    /// Runs the same two passes as DrawChartLayerUnscaled, but the radius keeps room for the first
    /// series' explosion percent, and the outline is built in one direction with no reversal.
    /// Example: width 200 and explosion 25 give radius 80, and an outer segment shifted by 25
    /// percent of 80, which is 20, reaches exactly 100.
    /// </summary>
    private static void DrawChartLayer(RenderContext A_0, ChartArea A_1, Rectangle A_2, System.Collections.IList A_3)
    {
        DataSeries2 firstSeries = (DataSeries2)A_3[0];
        int firstAngle = firstSeries.__n624b60c58c9d8bfb6ff1886c();
        int holeSize = firstSeries.__neb1e33e8a81b697b75855af6();
        double radius = A_2.Width / 2d / (1f + firstSeries.__nd59eced1ded07f84c145592f() / 100f);
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / A_3.Count;
        double centerX = A_2.X + A_2.Width / 2d;
        double centerY = A_2.Y + A_2.Height / 2d;
        double innerRadius = holeRadius;
        // The square starts directly around the hole rather than being shrunk from the outer
        // square.
        RectangleF innerRect = RectangleF.Empty;
        innerRect.X = (float)(centerX - innerRadius);
        innerRect.Y = (float)(centerY - innerRadius);
        innerRect.Width = (float)(2d * innerRadius);
        innerRect.Height = (float)(2d * innerRadius);

        for (int seriesPos = 0; seriesPos < A_3.Count; seriesPos++)
        {
            DataSeries2 series = (DataSeries2)A_3[seriesPos];
            series.afwg();
            double total = 0d;
            ValueList values = series.afvs();
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
            }

            double angle = firstAngle - 90f;
            for (int pointPos = 0; pointPos < values.Count; pointPos++)
            {
                DataPoint2 point = values.hgz(pointPos);
                if (values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca() == 0d)
                {
                    continue;
                }

                double sweep = ArcSweepDegrees(values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca(), total);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }

                if (seriesPos == A_3.Count - 1)
                {
                    double middle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    double explosion = radius * point.__n785f3ec7eb32f30b90cd0fcf() / 100d;
                    centerX = A_2.X + A_2.Width / 2d + explosion * Math.Cos(middle);
                    centerY = A_2.Y + A_2.Height / 2d - explosion * Math.Sin(middle);
                    innerRect.X = (float)(centerX - innerRadius);
                    innerRect.Y = (float)(centerY - innerRadius);
                    innerRect.Width = (float)(2d * innerRadius);
                    innerRect.Height = (float)(2d * innerRadius);
                }

                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                RectangleF innerArc = MathHelper.aduq(innerRect);
                // The outline runs along the inner arc forward, out along the end edge, back along
                // the outer arc, and in along the start edge, so it closes where it began.
                path.AddArc(innerArc, (float)angle, (float)sweep);

                double edge = (360d - angle - sweep) * Math.PI / 180d;
                PointF innerEnd = new PointF(
                    (float)(centerX + innerRadius * Math.Cos(edge)),
                    (float)(centerY - innerRadius * Math.Sin(edge)));
                PointF outerEnd = new PointF(
                    (float)(centerX + (innerRadius + ringWidth) * Math.Cos(edge)),
                    (float)(centerY - (innerRadius + ringWidth) * Math.Sin(edge)));
                path.AddLine(innerEnd, outerEnd);

                RectangleF outerArc = MathHelper.aduq(innerRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                // A negative sweep traces the outer arc backward from the segment's end angle to
                // its start angle.
                path.AddArc(outerArc, (float)(angle + sweep), -(float)sweep);

                edge = (360d - angle) * Math.PI / 180d;
                PointF innerStart = new PointF(
                    (float)(centerX + innerRadius * Math.Cos(edge)),
                    (float)(centerY - innerRadius * Math.Sin(edge)));
                PointF outerStart = new PointF(
                    (float)(centerX + (innerRadius + ringWidth) * Math.Cos(edge)),
                    (float)(centerY - (innerRadius + ringWidth) * Math.Sin(edge)));
                // Ends at the inner arc's starting point, closing the segment.
                path.AddLine(outerStart, innerStart);

                point.aqkj().__n5feceb66ffc86f38d952786c(path);
                point.aqkk().afxf(path);
                angle += sweep;
            }

            innerRadius += ringWidth;
            innerRect.X -= (float)ringWidth;
            innerRect.Y -= (float)ringWidth;
            innerRect.Width += 2f * (float)ringWidth;
            innerRect.Height += 2f * (float)ringWidth;
        }

        // As in the unscaled pass, the center is restored before labels, and only the outermost
        // ring moves it again.
        centerX = A_2.X + A_2.Width / 2d;
        centerY = A_2.Y + A_2.Height / 2d;
        float labelExtent = A_1.__n4e07408562bedb8b60ce05c1();
        for (int seriesPos = 0; seriesPos < A_3.Count; seriesPos++)
        {
            DataSeries2 series = (DataSeries2)A_3[seriesPos];
            int seriesIndex = series.afwg();
            ValueList values = series.afvs();
            double angle = firstAngle - 90f;
            double total = 0d;
            for (int k = 0; k < values.Count; k++)
            {
                total += Math.Abs(values.__n5feceb66ffc86f38d952786c(k).__n8527a891e224136950ff32ca());
            }

            // This is the same mid-ring radius as in the unscaled pass, but here holeRadius and
            // ringWidth come from the reduced radius.
            double labelRadius = holeRadius + seriesPos * ringWidth + ringWidth / 2d;
            for (int pointPos = 0; pointPos < values.Count; pointPos++)
            {
                if (values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca() == 0d)
                {
                    continue;
                }

                LabelInfo label = values.hgz(pointPos).aqkl();
                float maxLabelWidth;
                if (!label.atse().hic().afxg())
                {
                    maxLabelWidth = A_1.__nd4735e3a265e16eee03f5971() * 0.2f;
                }
                else
                {
                    maxLabelWidth = A_1.__nd4735e3a265e16eee03f5971() * 0.175f;
                }

                double percent;
                if (total == 0d)
                {
                    percent = 0.01;
                }
                else
                {
                    percent = Math.Abs(values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca()) / total;
                }

                SizeF labelSize = awxg(A_0, A_1.akaz(), seriesIndex, pointPos, percent, maxLabelWidth, labelExtent, 0d);
                double sweep = ArcSweepDegrees(values.__n5feceb66ffc86f38d952786c(pointPos).__n8527a891e224136950ff32ca(), total);

                // The explosion offset here uses the reduced radius, matching the drawing pass
                // above.
                if (seriesPos == A_3.Count - 1)
                {
                    double middle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    double explosion = radius * values.__n5feceb66ffc86f38d952786c(pointPos).__n785f3ec7eb32f30b90cd0fcf() / 100d;
                    centerX = A_2.X + A_2.Width / 2d + explosion * Math.Cos(middle);
                    centerY = A_2.Y + A_2.Height / 2d - explosion * Math.Sin(middle);
                }

                double labelAngle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + labelRadius * Math.Cos(labelAngle);
                double labelY = centerY - labelRadius * Math.Sin(labelAngle);
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;

                // BestFit hands the proposed rectangle to hhm and takes the adjusted position from
                // hhl after hii runs.
                if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit)
                {
                    label.atse().hhm = new Rectangle(MathHelper.adur(labelX), MathHelper.adur(labelY), MathHelper.adur(labelSize.Width), MathHelper.adur(labelSize.Height));
                    label.atse().hii();
                    labelX = label.atse().hhl.X;
                    labelY = label.atse().hhl.Y;
                }

                RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawCellText(A_0, A_1, seriesIndex, pointPos, percent, labelBounds, 0d);
                angle += sweep;
            }
        }
    }

    /// <summary>
    /// Changes A_1 in place. It returns unchanged when A_1 has no area, when A_2.afwo() is false,
    /// or when the check on A_0.akba() fails; otherwise it applies padding, an optional margin, and
    /// then a minimum size.
    /// </summary>
    internal static void InsetBounds(ChartArea A_0, ref Rectangle A_1, DataSeries2 A_2)
    {
        if (A_1.Width <= 0 || A_1.Height <= 0 || !A_2.afwo())
        {
            return;
        }

        if (!A_0.akba().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }

        // Removes 4 on each side, so 8 in total from both the width and the height.
        int padding = 4;
        A_1.X += padding;
        A_1.Y += padding;
        A_1.Width -= 2 * padding;
        A_1.Height -= 2 * padding;

        bool reserveLabelSpace = false;
        // The doughnut kinds keep the margin whenever afws() is true; every other kind also needs
        // its label position to be OutsideEnd or Automatic.
        if (A_2.__n8527a891e224136950ff32ca() == ElementKind2.Doughnut || A_2.__n8527a891e224136950ff32ca() == ElementKind2.DoughnutExploded)
        {
            if (A_2.afws())
            {
                reserveLabelSpace = true;
            }
        }
        else if (A_2.afws())
        {
            if (A_2.afvl().__n7902699be42c8a8e46fbbb45() == LabelPosition.OutsideEnd || A_2.afvl().__n7902699be42c8a8e46fbbb45() == LabelPosition.Automatic)
            {
                reserveLabelSpace = true;
            }
        }

        if (reserveLabelSpace)
        {
            // Uses the smaller side, so the margin is the same on all four sides.
            int size = A_1.Width;
            if (A_1.Width > A_1.Height)
            {
                size = A_1.Height;
            }

            // The margin is 7 percent of the smaller side. Example: 300 by 200 gives 200 / 100 * 7
            // = 14 before adus turns it into the int margin.
            int margin = MathHelper.adus(size / 100f * 7f);
            A_1.X += margin;
            A_1.Y += margin;
            A_1.Width -= 2 * margin;
            A_1.Height -= 2 * margin;
        }

        // Width and height are raised to at least 10 without moving X or Y. Example: a 14 by 14
        // input becomes 6 by 6 after padding and then 10 by 10, still starting 4 in from the
        // original corner.
        int minimumSize = 10;
        if (A_1.Width < minimumSize)
        {
            A_1.Width = minimumSize;
        }

        if (A_1.Height < minimumSize)
        {
            A_1.Height = minimumSize;
        }
    }
}
