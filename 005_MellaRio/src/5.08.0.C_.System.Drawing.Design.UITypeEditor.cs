/*
 * Builds concentric ring charts with one ring per series, plus a helper that trims a plot
 * rectangle before drawing. Both ring methods take the first-slice angle and hole size from the
 * first series and split the space between the hole and the rim evenly among the series. Each
 * nonzero point becomes a closed ring segment whose path is handed to two of the point's members.
 * A second pass then measures and places one label per segment at the middle of its ring. The two
 * methods differ in radius: ᜁ uses half the bounds width, while ᜀ shrinks it so that the outermost
 * series' offset slices stay inside; only the outermost series has its slices moved outward.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct spr᪵
{
    #region Methods

    /// <summary>
    /// The radius is half of bounds.Width, with no room kept for offset slices, and the height is
    /// used only to find the center. Example: width 200, hole size 50 and two series give radius
    /// 100, hole radius 50 and rings 25 wide.
    /// </summary>
    private static void ᜁ(hh renderer, ayk chart, Rectangle bounds, IList seriesList)
    {
        auh firstSeries = (auh)seriesList[0];
        int firstSliceAngle = firstSeries.__n844e20388dd97f9e974f1348();
        int holeSize = firstSeries.__n956e6de7a9f35b6174829277();
        double radius = bounds.Width / 2.0;
        double holeRadius = radius * holeSize / 100.0;
        double ringWidth = (radius - holeRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        RectangleF ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2.0 * radius), (float)(2.0 * radius));
        // ringRect starts as the full circle and is pulled in by radius - holeRadius on every
        // side, leaving the hole's circle: with the numbers above, a 200-wide square loses 50 per
        // side and ends 100 wide.
        ringRect.X += (float)(radius - holeRadius);
        ringRect.Y += (float)(radius - holeRadius);
        ringRect.Width -= 2f * (float)(radius - holeRadius);
        ringRect.Height -= 2f * (float)(radius - holeRadius);
        // innerRadius is the inner edge of the ring being drawn. It and ringRect both grow by
        // ringWidth after each series, so they must change together or the arcs and the edge lines
        // stop meeting.
        double innerRadius = holeRadius;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            auh series = (auh)seriesList[seriesIndex];
            series.oys();
            double total = 0.0;
            sprἤ points = series.ᜏ();
            // Totals use absolute values, so a negative point takes a share by its size.
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                total += Math.Abs(points.ᜀ(pointIndex).ᜎ());
            // GDI+ arcs measure angles clockwise from +X, so subtracting 90 makes a first-slice
            // angle of 0 start at the top. Every series restarts from this same angle, which keeps
            // the rings' slice boundaries aligned.
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0.0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                bkf point = points.ᜁ(pointIndex);
                // A zero-valued point gets no path and no label, and startAngle does not advance,
                // so it takes no room on the ring.
                if (points.ᜀ(pointIndex).ᜎ() == 0.0)
                    continue;
                sweepAngle = ᜀ(points.ᜀ(pointIndex).ᜎ(), total);
                if (sweepAngle == 0.0)
                    sweepAngle = 0.001;
                // Only the outer ring is exploded. For each of its points, the center moves out
                // along the slice's middle angle, and ringRect is rebuilt around that center at
                // the current inner radius. centerX and centerY stay moved afterwards.
                if (seriesIndex == seriesList.Count - 1)
                {
                    // Taking (360 - angle) and subtracting the sine maps GDI+'s clockwise screen
                    // angle to a screen point, since cos(360-a) = cos a and -sin(360-a) = sin a.
                    // An angle of 0 lands on +X and 90 lands straight down.
                    double middleAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                    // The explosion is a percentage of the radius: radius 100 and a value of 10
                    // move the slice 10 pixels.
                    double explosion = radius * point.__n8e460346e8391531988bbcb9() / 100.0;
                    centerX = bounds.X + bounds.Width / 2.0 + explosion * Math.Cos(middleAngle);
                    centerY = bounds.Y + bounds.Height / 2.0 - explosion * Math.Sin(middleAngle);
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2.0 * innerRadius);
                    ringRect.Height = (float)(2.0 * innerRadius);
                }
                // The segment is traced as an inner arc forward from startAngle, a line out to the
                // outer circle, the outer arc backwards, and a line back in to the inner start
                // point. This gives one closed outline with no crossing edges.
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddArc(sprឈ.ᜀ(ringRect), (float)startAngle, (float)sweepAngle);
                double endAngle = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
                PointF innerEnd = new PointF((float)(centerX + innerRadius * Math.Cos(endAngle)), (float)(centerY - innerRadius * Math.Sin(endAngle)));
                PointF outerEnd = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(endAngle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(endAngle)));
                graphicsPath.AddLine(innerEnd, outerEnd);
                // outerRect is ringRect widened by ringWidth on each side, which is the circle at
                // innerRadius + ringWidth.
                RectangleF outerRect = sprឈ.ᜀ(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                graphicsPath.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                double beginAngle = (360.0 - startAngle) * Math.PI / 180.0;
                PointF innerStart = new PointF((float)(centerX + innerRadius * Math.Cos(beginAngle)), (float)(centerY - innerRadius * Math.Sin(beginAngle)));
                PointF outerStart = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(beginAngle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(beginAngle)));
                graphicsPath.AddLine(outerStart, innerStart);
                point.tpt().ᜀ(graphicsPath);
                point.ᜣ().ᜀ(graphicsPath);
                // Each slice starts where the previous nonzero slice ended.
                startAngle += sweepAngle;
            }
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }
        // The outer-ring pass left the center at the last exploded slice. The label pass starts
        // again from the true center and reapplies each explosion itself.
        centerX = bounds.X + bounds.Width / 2.0;
        centerY = bounds.Y + bounds.Height / 2.0;
        float sizeFactor = chart.__n353581f5e56762bc03effb33();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            auh series = (auh)seriesList[seriesIndex];
            int seriesNumber = series.oys();
            sprἤ points = series.ᜏ();
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0.0;
            double total = 0.0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                total += Math.Abs(points.ᜀ(pointIndex).ᜎ());
            // Label radius is the middle of this series' ring. Example: hole radius 50, ring width
            // 25 and series index 1 give 50 + 25 + 12.5 = 87.5.
            double labelRadius = holeRadius + seriesIndex * ringWidth + ringWidth / 2.0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.ᜀ(pointIndex).ᜎ() == 0.0)
                    continue;
                bpa label = points.ᜁ(pointIndex).ᜠ();
                // The width limit is 17.5% or 20% of chart.ᜢ() depending on the flag: for 400,
                // that is 70 or 80.
                float widthLimit = label.vaa().ᜣ().ᜂ() ? chart.ᜢ() * 0.175f : chart.ᜢ() * 0.2f;
                double share = total == 0.0 ? 0.01 : Math.Abs(points.ᜀ(pointIndex).ᜎ()) / total;
                SizeF labelSize = ᜀ(renderer, chart.ᜪ(), seriesNumber, pointIndex, share, widthLimit, sizeFactor, 0.0);
                sweepAngle = ᜀ(points.ᜀ(pointIndex).ᜎ(), total);
                if (seriesIndex == seriesList.Count - 1)
                {
                    double middleAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                    double explosion = radius * points.ᜀ(pointIndex).__n8e460346e8391531988bbcb9() / 100.0;
                    centerX = bounds.X + bounds.Width / 2.0 + explosion * Math.Cos(middleAngle);
                    centerY = bounds.Y + bounds.Height / 2.0 - explosion * Math.Sin(middleAngle);
                }
                // The label box is centered on the ring's midline at the slice's middle angle; the
                // next two lines shift it by half its measured size.
                double labelAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                double labelX = centerX + labelRadius * Math.Cos(labelAngle);
                double labelY = centerY - labelRadius * Math.Sin(labelAngle);
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                // In mode sprᵰ.ᜉ, the centered box is stored in fic and fis() runs. The label is
                // then drawn at fib's position, so fis() decides the final spot, while the size
                // stays the measured one.
                if (label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ)
                {
                    label.vaa().fic = new Rectangle(sprឈ.ᜅ(labelX), sprឈ.ᜅ(labelY), sprឈ.ᜅ(labelSize.Width), sprឈ.ᜅ(labelSize.Height));
                    label.vaa().fis();
                    labelX = label.vaa().fib.X;
                    labelY = label.vaa().fib.Y;
                }
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                ᜀ(renderer, chart, seriesNumber, pointIndex, share, labelRect, 0.0);
                startAngle += sweepAngle;
            }
        }
    }

    /// <summary>
    /// Same steps as ᜁ, except that the radius leaves room for exploded outer slices and ringRect
    /// starts directly as the hole's circle.
    /// </summary>
    private static void ᜀ(hh renderer, ayk chart, Rectangle bounds, IList seriesList)
    {
        auh firstSeries = (auh)seriesList[0];
        int firstSliceAngle = firstSeries.__n844e20388dd97f9e974f1348();
        int holeSize = firstSeries.__n956e6de7a9f35b6174829277();
        // The radius is the half-width divided by (1 + the outer series' largest explosion / 100),
        // so its exploded slices still fit. For example, width 200 and explosion 50 give
        // 100 / 1.5, about 66.7.
        double maxExplosion = 0.0;
        // Only the last series is scanned because only its slices get moved. An empty last series
        // leaves maxExplosion at 0, so the radius is half the width.
        sprἤ outerPoints = ((auh)seriesList[seriesList.Count - 1]).ᜏ();
        for (int pointIndex = 0; pointIndex < outerPoints.Count; pointIndex++)
            maxExplosion = Math.Max(maxExplosion, outerPoints.ᜁ(pointIndex).__n8e460346e8391531988bbcb9());
        double radius = bounds.Width / 2.0 / (1f + maxExplosion / 100f);
        double holeRadius = radius * holeSize / 100.0;
        // Continuing the existing example, hole size 50 on radius 66.7 gives a hole of about 33.3.
        // With two series, each ring is about 16.7 wide.
        double ringWidth = (radius - holeRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2.0;
        double centerY = bounds.Y + bounds.Height / 2.0;
        double innerRadius = holeRadius;
        RectangleF ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - innerRadius);
        ringRect.Y = (float)(centerY - innerRadius);
        ringRect.Width = (float)(2.0 * innerRadius);
        ringRect.Height = (float)(2.0 * innerRadius);
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            auh series = (auh)seriesList[seriesIndex];
            series.oys();
            double total = 0.0;
            sprἤ points = series.ᜏ();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                total += Math.Abs(points.ᜀ(pointIndex).ᜎ());
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0.0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                bkf point = points.ᜁ(pointIndex);
                if (points.ᜀ(pointIndex).ᜎ() == 0.0)
                    continue;
                sweepAngle = ᜀ(points.ᜀ(pointIndex).ᜎ(), total);
                if (sweepAngle == 0.0)
                    sweepAngle = 0.001;
                // As in ᜁ, only the outer ring is shifted, but here the shift uses the reduced
                // radius: 50% of 66.7 moves a slice about 33.3, so its rim reaches 66.7 + 33.3 =
                // 100, exactly half the width.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double middleAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                    double explosion = radius * point.__n8e460346e8391531988bbcb9() / 100.0;
                    centerX = bounds.X + bounds.Width / 2.0 + explosion * Math.Cos(middleAngle);
                    centerY = bounds.Y + bounds.Height / 2.0 - explosion * Math.Sin(middleAngle);
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2.0 * innerRadius);
                    ringRect.Height = (float)(2.0 * innerRadius);
                }
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddArc(sprឈ.ᜀ(ringRect), (float)startAngle, (float)sweepAngle);
                double endAngle = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
                PointF innerEnd = new PointF((float)(centerX + innerRadius * Math.Cos(endAngle)), (float)(centerY - innerRadius * Math.Sin(endAngle)));
                PointF outerEnd = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(endAngle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(endAngle)));
                graphicsPath.AddLine(innerEnd, outerEnd);
                RectangleF outerRect = sprឈ.ᜀ(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                graphicsPath.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                double beginAngle = (360.0 - startAngle) * Math.PI / 180.0;
                PointF innerStart = new PointF((float)(centerX + innerRadius * Math.Cos(beginAngle)), (float)(centerY - innerRadius * Math.Sin(beginAngle)));
                PointF outerStart = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(beginAngle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(beginAngle)));
                graphicsPath.AddLine(outerStart, innerStart);
                point.tpt().ᜀ(graphicsPath);
                point.ᜣ().ᜀ(graphicsPath);
                startAngle += sweepAngle;
            }
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }
        // Undo the last exploded center before placing labels, as in ᜁ.
        centerX = bounds.X + bounds.Width / 2.0;
        centerY = bounds.Y + bounds.Height / 2.0;
        float sizeFactor = chart.__n353581f5e56762bc03effb33();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            auh series = (auh)seriesList[seriesIndex];
            int seriesNumber = series.oys();
            sprἤ points = series.ᜏ();
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0.0;
            double total = 0.0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                total += Math.Abs(points.ᜀ(pointIndex).ᜎ());
            double labelRadius = holeRadius + seriesIndex * ringWidth + ringWidth / 2.0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.ᜀ(pointIndex).ᜎ() == 0.0)
                    continue;
                bpa label = points.ᜁ(pointIndex).ᜠ();
                float widthLimit = label.vaa().ᜣ().ᜂ() ? chart.ᜢ() * 0.175f : chart.ᜢ() * 0.2f;
                double share = total == 0.0 ? 0.01 : Math.Abs(points.ᜀ(pointIndex).ᜎ()) / total;
                SizeF labelSize = ᜀ(renderer, chart.ᜪ(), seriesNumber, pointIndex, share, widthLimit, sizeFactor, 0.0);
                sweepAngle = ᜀ(points.ᜀ(pointIndex).ᜎ(), total);
                if (seriesIndex == seriesList.Count - 1)
                {
                    double middleAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                    double explosion = radius * points.ᜀ(pointIndex).__n8e460346e8391531988bbcb9() / 100.0;
                    centerX = bounds.X + bounds.Width / 2.0 + explosion * Math.Cos(middleAngle);
                    centerY = bounds.Y + bounds.Height / 2.0 - explosion * Math.Sin(middleAngle);
                }
                double labelAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
                double labelX = centerX + labelRadius * Math.Cos(labelAngle);
                double labelY = centerY - labelRadius * Math.Sin(labelAngle);
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                // As in ᜁ, fis() may move the label, and only its X and Y are read back.
                if (label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ)
                {
                    label.vaa().fic = new Rectangle(sprឈ.ᜅ(labelX), sprឈ.ᜅ(labelY), sprឈ.ᜅ(labelSize.Width), sprឈ.ᜅ(labelSize.Height));
                    label.vaa().fis();
                    labelX = label.vaa().fib.X;
                    labelY = label.vaa().fib.Y;
                }
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                ᜀ(renderer, chart, seriesNumber, pointIndex, share, labelRect, 0.0);
                startAngle += sweepAngle;
            }
        }
    }

    /// <summary>
    /// Trims plotArea in place: a 4-pixel margin on each side, then an extra inset of 7% of the
    /// shorter side when the shrink rule holds, then a floor of 10 on width and height. Example:
    /// 300 x 200 becomes 292 x 192 after the margin, and 192 / 100 * 7 = 13.44 goes through sprឈ.ᜄ
    /// to give the inset.
    /// </summary>
    internal static void ᜀ(ayk chart, ref Rectangle plotArea, auh series)
    {
        // The rectangle is left untouched when it has no positive area, when series.ᜮ() is false,
        // or when chart.ᝄ().ᜢ() is false.
        if (plotArea.Width <= 0 || plotArea.Height <= 0 || !series.ᜮ())
            return;
        if (!chart.ᝄ().ᜢ())
            return;
        int margin = 4;
        plotArea.X += margin;
        plotArea.Y += margin;
        plotArea.Width -= 2 * margin;
        plotArea.Height -= 2 * margin;
        bool shrink = false;
        // For series kinds aha.ᜣ and aha.ᜤ, the extra inset depends only on series.ᜱ(). For other
        // kinds, ᜱ() must hold and series.ᝌ()'s mode must be sprᵰ.ᜄ or the default value.
        if (series.ᝇ() == aha.ᜣ || series.ᝇ() == aha.ᜤ)
        {
            if (series.ᜱ())
                shrink = true;
        }
        else if (series.ᜱ() && (series.ᝌ().__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜄ || series.ᝌ().__n01485efd6a05ab365aec7ee8() == default(sprᵰ)))
        {
            shrink = true;
        }
        if (shrink)
        {
            int side = plotArea.Width <= plotArea.Height ? plotArea.Width : plotArea.Height;
            int inset = sprឈ.ᜄ(side / 100f * 7f);
            plotArea.X += inset;
            plotArea.Y += inset;
            plotArea.Width -= 2 * inset;
            plotArea.Height -= 2 * inset;
        }
        // The subtractions can drive width or height to zero or below. They are raised to 10 while
        // X and Y keep their shifted values, so a very small area can reach past its original
        // right or bottom edge.
        int minimumSize = 10;
        if (plotArea.Width < minimumSize)
            plotArea.Width = minimumSize;
        if (plotArea.Height < minimumSize)
            plotArea.Height = minimumSize;
    }
    #endregion
}
