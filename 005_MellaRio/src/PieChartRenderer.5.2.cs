/*
 * Builds slice outlines for pie and doughnut charts drawn as concentric rings, one ring per series
 * from the inside out, and places each point's data label at the middle of its slice. Both drawing
 * methods take the start angle and hole size from the first series. They make two passes. The
 * first stores one GraphicsPath per nonzero point on that point's fill and border shapes. The
 * second measures each label with MeasureText and draws it with DrawLabel. In both passes only the
 * outermost series is shifted by per-point explosion. FitLabelBounds insets a plot rectangle to
 * leave room for labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    #region Methods (3) 

    // Private Methods (2) 

    /// <summary>
    /// Draws the rings of a pie chart, one ring per series, and places the data labels of its points.
    /// </summary>
    private static void DrawPieChart(RenderContext context, PlotArea2 plotArea, Rectangle bounds, IList seriesList)
    {
        // Index 0 is read without a check, so seriesList must hold at least one Series2; that
        // first series sets the start angle and hole size for every ring.
        Series2 firstSeries = (Series2)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        // Only the width sets the radius, and the height affects just the center. For example,
        // width 200 and holeSize 40 give radius 100 and innerRadius 40, and two series then give
        // ringWidth 30.
        double radius = bounds.Width / 2d;
        double innerRadius = radius * holeSize / 100d;
        double ringWidth = (radius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Starts as the bounding square of the full circle, then shrinks by radius - innerRadius
        // on each side. In the example the inset is 60, so the 200-wide square becomes 80 wide, a
        // square around the hole whose radius equals ringRadius.
        RectangleF ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        ringRect.X += (float)(radius - innerRadius);
        ringRect.Y += (float)(radius - innerRadius);
        ringRect.Width -= 2f * (float)(radius - innerRadius);
        ringRect.Height -= 2f * (float)(radius - innerRadius);
        double ringRadius = innerRadius;

        // Each pass fills the band between ringRadius and ringRadius + ringWidth, then grows both
        // for the next series further out.
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            Series2 series = (Series2)seriesList[seriesIndex];
            // Summing absolute values makes negative values add to the total by magnitude instead
            // of cancelling positive ones.
            double total = 0d;
            DataPointList points = series.GetPoints();
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points.GetItem(i).GetValue());
            }

            // GDI+ angles run clockwise from the positive x-axis, so subtracting 90 puts a
            // first-slice angle of 0 at the 12 o'clock position.
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint2 point = points.GetPoint(pointIndex);
                // A zero-valued point gets no path and does not advance startAngle.
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
                // A nonzero value whose sweep comes out as zero still gets a tiny arc, so its path
                // spans a nonzero angle.
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }

                // Only the last, outermost series is exploded. Each of its slices moves along its
                // own mid-angle, and ringRect is rebuilt around that shifted center.
                if (seriesIndex == seriesList.Count - 1)
                {
                    // Using 360 minus the angle, and subtracting the y result from the center,
                    // turns the clockwise, y-down GDI+ angle into ordinary trigonometry. Dividing
                    // pi by 180 converts degrees to radians.
                    double explosionAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
                    // Explosion is a percentage of the outer radius: radius 100 with explosion 10
                    // moves the slice 10 units.
                    double offset = radius * point.GetExplosion() / 100d;
                    double offsetX = offset * Math.Cos(explosionAngle);
                    double offsetY = offset * Math.Sin(explosionAngle);
                    // Each offset is measured from the bounds center, so the offsets of earlier
                    // slices do not add up.
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                    ringRect.X = (float)(centerX - ringRadius);
                    ringRect.Y = (float)(centerY - ringRadius);
                    ringRect.Width = (float)(2d * ringRadius);
                    ringRect.Height = (float)(2d * ringRadius);
                }

                GraphicsPath path = new GraphicsPath();
                // The inner arc runs clockwise from startAngle. The edge points below use the same
                // angles, so the radial edges meet the arc ends.
                RectangleF innerArc = MathHelper.Normalize(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);
                // This is the end edge of the slice: innerEnd lies on the inner circle and
                // outerEnd lies ringWidth further out.
                double angle = (360d - startAngle - sweepAngle) * 3.141592653589793 / 180d;
                double x = ringRadius * Math.Cos(angle);
                double y = ringRadius * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF innerEnd = new PointF((float)x, (float)y);
                x = (ringRadius + ringWidth) * Math.Cos(angle);
                y = (ringRadius + ringWidth) * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF outerEnd = new PointF((float)x, (float)y);
                path.AddLine(innerEnd, outerEnd);
                // Reverse turns the figure so it runs from outerEnd back along the inner arc to
                // the start. The start edge then leads outward and the clockwise outer arc ends at
                // outerEnd again.
                path.Reverse();
                angle = (360d - startAngle) * 3.141592653589793 / 180d;
                x = ringRadius * Math.Cos(angle);
                y = ringRadius * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF innerStart = new PointF((float)x, (float)y);
                x = (ringRadius + ringWidth) * Math.Cos(angle);
                y = (ringRadius + ringWidth) * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF outerStart = new PointF((float)x, (float)y);
                path.AddLine(innerStart, outerStart);
                // This rectangle is ringRect grown by ringWidth on each side, which gives radius
                // ringRadius + ringWidth.
                RectangleF outerArc = MathHelper.Normalize(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                path.AddArc(outerArc, (float)startAngle, (float)sweepAngle);
                // The same path object serves as both the fill shape and the border shape.
                point.GetFillShape().SetPath(path);
                point.GetBorderShape().SetPath(path);
                startAngle += sweepAngle;
            }

            // Grows the ring for the next series. After the last series ringRect may sit around an
            // exploded center, but it is not read again.
            ringRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // Resets the center moved by explosion. Rings before the last use this unexploded center,
        // and the last ring recomputes its center for each point.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        float maxWidth = 0f;
        float maxHeight = plotArea.GetHeight();
        for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
        {
            Series2 series = (Series2)seriesList[ringIndex];
            int seriesNumber = series.GetSeriesIndex();
            DataPointList points = series.GetPoints();
            // The label pass repeats the start angle and sweep of the slice pass, so each label
            // follows its slice. Here a zero sweep is not replaced by 0.001.
            double labelAngle = firstSliceAngle - 90f;
            double labelSweep = 0d;
            double total = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points.GetItem(i).GetValue());
            }

            // Labels sit at the middle radius of their ring: innerRadius 40 and ringWidth 30 put
            // ring 1 at 40 + 30 + 15 = 85.
            double labelRadius = innerRadius + ringIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                DocumentRenderer label = points.GetPoint(pointIndex).GetDataLabel();
                // A label with a border gets a narrower width limit. With a plot width of 400,
                // that is 70 (17.5%) instead of 80 (20%).
                if (!label.GetSource().GetFormat().HasBorder())
                {
                    maxWidth = plotArea.GetWidth() * 0.2f;
                }
                else
                {
                    maxWidth = plotArea.GetWidth() * 0.175f;
                }

                double percent;
                // Avoids dividing by zero; 0.01 then goes to both MeasureText and DrawLabel.
                if (total == 0d)
                {
                    percent = 0.01;
                }
                else
                {
                    percent = Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
                }

                // The label is measured before it is placed, because its size decides the top-left
                // offset below.
                SizeF labelSize = MeasureText(context, plotArea.GetTextFormat(), seriesNumber, pointIndex, percent, maxWidth, maxHeight, 0d);
                labelSweep = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
                if (ringIndex == seriesList.Count - 1)
                {
                    double explosionAngle = (360d - labelAngle - labelSweep / 2d) * 3.141592653589793 / 180d;
                    double offset = radius * points.GetItem(pointIndex).GetExplosion() / 100d;
                    double offsetX = offset * Math.Cos(explosionAngle);
                    double offsetY = offset * Math.Sin(explosionAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                }

                // Puts the label's center on the slice's mid-angle at labelRadius, then subtracts
                // half the size to get the top-left corner.
                double midAngle = (360d - labelAngle - labelSweep / 2d) * 3.141592653589793 / 180d;
                double labelX = labelRadius * Math.Cos(midAngle);
                double labelY = labelRadius * Math.Sin(midAngle);
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                // For custom labels, the computed rectangle is rounded and handed to the label
                // source. Its UpdateLayout decides the final position, and only X and Y are read
                // back while the measured size is kept.
                if (label.GetState() == LabelPosition2.Custom)
                {
                    label.GetSource().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                    label.GetSource().UpdateLayout();
                    labelX = label.GetSource().LayoutBounds.X;
                    labelY = label.GetSource().LayoutBounds.Y;
                }

                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawLabel(context, plotArea, seriesNumber, pointIndex, percent, labelRect, 0d);
                labelAngle += labelSweep;
            }
        }
    }

    /// <summary>
    /// Draws the rings of a doughnut chart, one ring per series, and places the data labels of its points.
    /// </summary>
    private static void DrawDoughnutChart(RenderContext context, PlotArea2 plotArea, Rectangle bounds, IList seriesList)
    {
        // Same setup as the pie, except the radius is divided by 1 + explosion/100 of the first
        // series. That makes radius plus an offset of radius * explosion / 100 equal half the
        // width; for example, width 200 and explosion 25 give 100 / 1.25 = 80.
        Series2 firstSeries = (Series2)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        double radius = bounds.Width / 2d / (1f + firstSeries.GetExplosion() / 100f);
        double innerRadius = radius * holeSize / 100d;
        double ringWidth = (radius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double ringRadius = innerRadius;
        // Starts directly as the hole's square, matching ringRadius = innerRadius.
        RectangleF ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - ringRadius);
        ringRect.Y = (float)(centerY - ringRadius);
        ringRect.Width = (float)(2d * ringRadius);
        ringRect.Height = (float)(2d * ringRadius);

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            Series2 series = (Series2)seriesList[seriesIndex];
            double total = 0d;
            DataPointList points = series.GetPoints();
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points.GetItem(i).GetValue());
            }

            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint2 point = points.GetPoint(pointIndex);
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }

                // Same outermost-only explosion as in the pie pass, with the offset as a
                // percentage of the reduced radius.
                if (seriesIndex == seriesList.Count - 1)
                {
                    double explosionAngle = (360d - startAngle - sweepAngle / 2d) * 3.141592653589793 / 180d;
                    double offset = radius * point.GetExplosion() / 100d;
                    double offsetX = offset * Math.Cos(explosionAngle);
                    double offsetY = offset * Math.Sin(explosionAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                    ringRect.X = (float)(centerX - ringRadius);
                    ringRect.Y = (float)(centerY - ringRadius);
                    ringRect.Width = (float)(2d * ringRadius);
                    ringRect.Height = (float)(2d * ringRadius);
                }

                // The outline is built in drawing order without Reverse: the inner arc clockwise,
                // the end edge outward, the outer arc back, then the start edge inward.
                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = MathHelper.Normalize(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);
                double angle = (360d - startAngle - sweepAngle) * 3.141592653589793 / 180d;
                double x = ringRadius * Math.Cos(angle);
                double y = ringRadius * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF innerEnd = new PointF((float)x, (float)y);
                x = (ringRadius + ringWidth) * Math.Cos(angle);
                y = (ringRadius + ringWidth) * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF outerEnd = new PointF((float)x, (float)y);
                path.AddLine(innerEnd, outerEnd);
                RectangleF outerArc = MathHelper.Normalize(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                // A negative sweep that starts at the end angle draws the outer arc
                // counter-clockwise, ending at outerStart.
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                angle = (360d - startAngle) * 3.141592653589793 / 180d;
                x = ringRadius * Math.Cos(angle);
                y = ringRadius * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF innerStart = new PointF((float)x, (float)y);
                x = (ringRadius + ringWidth) * Math.Cos(angle);
                y = (ringRadius + ringWidth) * Math.Sin(angle);
                x = centerX + x;
                y = centerY - y;
                PointF outerStart = new PointF((float)x, (float)y);
                // Runs inward from outerStart to innerStart, the point where the inner arc began,
                // so the figure closes.
                path.AddLine(outerStart, innerStart);
                point.GetFillShape().SetPath(path);
                point.GetBorderShape().SetPath(path);
                // The next nonzero point starts where this slice ended, so the ring's slices sit
                // edge to edge.
                startAngle += sweepAngle;
            }

            ringRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The same label pass as the pie. The center is reset here because the last ring's
        // explosion moved it.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        float maxWidth = 0f;
        float maxHeight = plotArea.GetHeight();
        for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
        {
            Series2 series = (Series2)seriesList[ringIndex];
            int seriesNumber = series.GetSeriesIndex();
            DataPointList points = series.GetPoints();
            double labelAngle = firstSliceAngle - 90f;
            double labelSweep = 0d;
            double total = 0d;
            for (int i = 0; i < points.Count; i++)
            {
                total += Math.Abs(points.GetItem(i).GetValue());
            }

            // Each label sits at the middle of its own ring's band.
            double labelRadius = innerRadius + ringIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                DocumentRenderer label = points.GetPoint(pointIndex).GetDataLabel();
                // The border decides the width limit, as in the pie pass.
                if (!label.GetSource().GetFormat().HasBorder())
                {
                    maxWidth = plotArea.GetWidth() * 0.2f;
                }
                else
                {
                    maxWidth = plotArea.GetWidth() * 0.175f;
                }

                double percent;
                if (total == 0d)
                {
                    percent = 0.01;
                }
                else
                {
                    percent = Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
                }

                // The size is measured before the position, since the top-left corner depends on
                // it.
                SizeF labelSize = MeasureText(context, plotArea.GetTextFormat(), seriesNumber, pointIndex, percent, maxWidth, maxHeight, 0d);
                labelSweep = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
                if (ringIndex == seriesList.Count - 1)
                {
                    double explosionAngle = (360d - labelAngle - labelSweep / 2d) * 3.141592653589793 / 180d;
                    double offset = radius * points.GetItem(pointIndex).GetExplosion() / 100d;
                    double offsetX = offset * Math.Cos(explosionAngle);
                    double offsetY = offset * Math.Sin(explosionAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                }

                double midAngle = (360d - labelAngle - labelSweep / 2d) * 3.141592653589793 / 180d;
                double labelX = labelRadius * Math.Cos(midAngle);
                double labelY = labelRadius * Math.Sin(midAngle);
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                // Custom labels take their final position from the label source's layout.
                if (label.GetState() == LabelPosition2.Custom)
                {
                    label.GetSource().Bounds = new Rectangle(MathHelper.Round(labelX), MathHelper.Round(labelY), MathHelper.Round(labelSize.Width), MathHelper.Round(labelSize.Height));
                    label.GetSource().UpdateLayout();
                    labelX = label.GetSource().LayoutBounds.X;
                    labelY = label.GetSource().LayoutBounds.Y;
                }

                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawLabel(context, plotArea, seriesNumber, pointIndex, percent, labelRect, 0d);
                labelAngle += labelSweep;
            }
        }
    }

    // Internal Methods (1) 

    /// <summary>
    /// Shrinks the plot bounds so that data labels placed outside the slices still fit.
    /// </summary>
    internal static void FitLabelBounds(PlotArea2 plotArea, ref Rectangle bounds, Series2 series)
    {
        // Leaves bounds unchanged when the size is zero or negative, when the series is not valid,
        // or when the renderer's Finalize returns false.
        if (bounds.Width <= 0)
        {
            return;
        }

        if (bounds.Height <= 0)
        {
            return;
        }

        if (!series.IsValid())
        {
            return;
        }

        if (!plotArea.GetRenderer().Finalize())
        {
            return;
        }

        // A 4-unit margin on each side, so width 200 becomes 192.
        int margin = 4;
        bounds.X += margin;
        bounds.Y += margin;
        bounds.Width -= 2 * margin;
        bounds.Height -= 2 * margin;
        bool shrink = false;
        // Pie and PieExploded shrink whenever data labels exist; other chart types shrink only
        // when labels are OutsideEnd or Automatic.
        if (series.GetChartType() == TokenKind.Pie || series.GetChartType() == TokenKind.PieExploded)
        {
            if (series.HasDataLabels())
            {
                shrink = true;
            }
        }
        else if (series.HasDataLabels())
        {
            if (series.GetDataLabel().GetState() == LabelPosition2.OutsideEnd || series.GetDataLabel().GetState() == LabelPosition2.Automatic)
            {
                shrink = true;
            }
        }

        if (shrink)
        {
            // The inset is based on the smaller side, so a wide rectangle is inset by the same
            // amount on both axes.
            int size = bounds.Width;
            if (bounds.Width > bounds.Height)
            {
                size = bounds.Height;
            }

            // 7% of the smaller side, truncated: 192 gives 13.44, so 13, and the width becomes 192
            // - 26 = 166.
            int inset = MathHelper.Truncate(size / 100f * 7f);
            bounds.X += inset;
            bounds.Y += inset;
            bounds.Width -= 2 * inset;
            bounds.Height -= 2 * inset;
        }

        // The 10-unit floor applies after all insets and changes only Width and Height. X and Y
        // stay put, so a clamped rectangle is not re-centered.
        int minimumSize = 10;
        if (bounds.Width < minimumSize)
        {
            bounds.Width = minimumSize;
        }

        if (bounds.Height < minimumSize)
        {
            bounds.Height = minimumSize;
        }
    }

    #endregion Methods 
}
