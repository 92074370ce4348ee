/*
 * Builds slice outlines for doughnut charts, places their data labels, and trims plot bounds to
 * leave room for labels. Both drawing methods treat each series as one concentric ring, working
 * from the hole outward, and make two passes. The first pass gives every nonzero point a
 * GraphicsPath, used for both its fill and its outline. The second pass repeats the same angle
 * walk and centres each label in the middle of its slice within its ring. The exploded variant
 * shrinks the rings by an offset and pushes only the outermost ring's slices out along their
 * middle angle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Draws the rings of a doughnut chart and places the data labels on them.
    /// </summary>
    private static void DrawDoughnutSeries(RenderContext3 context, ChartModel chart, Rectangle bounds, IList seriesList)
    {
        // The first series alone supplies the first-slice angle and hole size for every ring, so
        // the list must hold at least one series.
        ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        double outerRadius = bounds.Width / 2d;
        // holeSize is a percentage of the outer radius, and the radius comes from the width only.
        // For example, width 200 and hole 50 give an outer radius of 100 and an inner radius of
        // 50; with two series, ringWidth is (100 - 50) / 2 = 25.
        double innerRadius = outerRadius * holeSize / 100d;
        double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;

        // ringRect starts as the bounds and is inset by the ring band on each side, so its radius
        // equals innerRadius: in the example the 200-wide box becomes 100 wide, radius 50. It is
        // the inner-arc ellipse of the ring being built.
        RectangleF ringRect = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        float holeInset = (float)(outerRadius - innerRadius);
        ringRect.X += holeInset;
        ringRect.Y += holeInset;
        ringRect.Width -= 2f * holeInset;
        ringRect.Height -= 2f * holeInset;
        // radius is the inner radius of the current ring and grows by ringWidth after each series.
        double radius = innerRadius;

        for (int seriesNumber = 0; seriesNumber < seriesList.Count; seriesNumber++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesNumber];
            series.GetIndex();
            DataPointCollection2 points = series.GetDataPoints();
            // Absolute values are summed, so negative points add to the whole instead of
            // cancelling positive ones.
            double total = 0d;
            for (int index = 0; index < points.Count; index++)
            {
                total += Math.Abs(points.GetEntry(index).GetValue());
            }

            // Subtracting 90 maps the chart's first-slice angle onto GDI+ arc angles, which run
            // clockwise from the positive x-axis. A first-slice angle of 0 becomes -90, straight
            // up.
            double startAngle = firstSliceAngle - 90f;
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint point = points.GetPoint(index);
                double value = points.GetEntry(index).GetValue();
                // Zero points get no path and do not advance startAngle. The label pass skips the
                // same points, so both passes keep the same angles.
                if (value == 0d)
                    continue;

                double sweep = ComputeSweepAngle(value, total);
                // A nonzero value whose computed sweep is zero is widened to 0.001 degrees, so the
                // point still receives a non-degenerate path.
                if (sweep == 0d)
                    sweep = 0.001;

                GraphicsPath path = new GraphicsPath();
                path.AddArc(MathHelper3.Normalize(ringRect), (float)startAngle, (float)sweep);

                // Taking 360 minus the GDI+ angle and subtracting the sine from centerY reproduces
                // the clockwise GDI+ direction, so the corner points land on the arc ends. For
                // startAngle -90 this gives 450 degrees, cos 0 and sin 1: a point radius above the
                // centre.
                double endRadians = (360d - startAngle - sweep) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + radius * Math.Cos(endRadians)), (float)(centerY - radius * Math.Sin(endRadians)));
                PointF outerEnd = new PointF((float)(centerX + (radius + ringWidth) * Math.Cos(endRadians)), (float)(centerY - (radius + ringWidth) * Math.Sin(endRadians)));
                path.AddLine(innerEnd, outerEnd);
                // After reversing, the path runs from the outer end corner back along the inner
                // arc to the start angle. The next line then continues outward from innerStart,
                // and the outer arc runs forward to the outer end corner, forming one continuous
                // outline.
                path.Reverse();

                double startRadians = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(centerX + radius * Math.Cos(startRadians)), (float)(centerY - radius * Math.Sin(startRadians)));
                PointF outerStart = new PointF((float)(centerX + (radius + ringWidth) * Math.Cos(startRadians)), (float)(centerY - (radius + ringWidth) * Math.Sin(startRadians)));
                path.AddLine(innerStart, outerStart);

                // The outer arc uses the current ellipse grown by ringWidth on every side, so its
                // radius is radius + ringWidth, matching the outer corner points.
                RectangleF outerRect = MathHelper3.Normalize(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                path.AddArc(outerRect, (float)startAngle, (float)sweep);

                // Fill and outline receive the same GraphicsPath instance.
                point.GetFill().SetPath(path);
                point.GetOutline().SetPath(path);
                startAngle += sweep;
            }

            // Growing ringRect by ringWidth turns this ring's outer ellipse into the next series'
            // inner ellipse, so adjacent rings share an edge without gaps.
            radius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The label pass restarts the angle walk from the first-slice angle, because the drawing
        // pass keeps no per-slice angles.
        float textScale = chart.GetTextScale();
        for (int seriesNumber = 0; seriesNumber < seriesList.Count; seriesNumber++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesNumber];
            int seriesIndex = series.GetIndex();
            DataPointCollection2 points = series.GetDataPoints();
            double startAngle = firstSliceAngle - 90f;
            double sweep = 0d;
            double total = 0d;
            for (int index = 0; index < points.Count; index++)
            {
                total += Math.Abs(points.GetEntry(index).GetValue());
            }

            // Labels sit halfway across their ring's band. For series 1 in the earlier example
            // that is 50 + 25 + 12.5 = 87.5.
            double labelRadius = innerRadius + seriesNumber * ringWidth + ringWidth / 2d;
            for (int index = 0; index < points.Count; index++)
            {
                if (points.GetEntry(index).GetValue() == 0d)
                    continue;

                DataLabel label = points.GetPoint(index).GetDataLabel();
                float fontSize;
                // Compact text formats use 17.5 percent of the chart font size; other formats use
                // 20 percent.
                if (!label.GetLayout().GetTextFormat().IsCompact())
                    fontSize = chart.GetFontSize() * 0.2f;
                else
                    fontSize = chart.GetFontSize() * 0.175f;

                // percent is the point's share of the absolute total and goes to both measuring
                // and layout. The 0.01 fallback avoids dividing by a zero total.
                double percent = total == 0d ? 0.01 : Math.Abs(points.GetEntry(index).GetValue()) / total;
                SizeF textSize = MeasureMergedText(context, chart.GetTextSource(), seriesIndex, index, percent, fontSize, textScale, 0d);
                // The sweep is computed as in the drawing pass, but without the 0.001 floor.
                sweep = ComputeSweepAngle(points.GetEntry(index).GetValue(), total);

                // The label box is centred on the point at labelRadius along the slice's middle
                // angle, by subtracting half the measured width and height.
                double middleRadians = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + labelRadius * Math.Cos(middleRadians) - textSize.Width / 2f;
                double labelY = centerY - labelRadius * Math.Sin(middleRadians) - textSize.Height / 2f;

                // Unless the label is both manually laid out and fixed in position, the computed
                // box is written to its layout, and the final position is read back from
                // ActualBounds after UpdateBounds. A fixed manual label keeps the coordinates
                // computed here.
                if (!label.GetLayout().IsManualLayout() || !label.GetLayout().IsPositionFixed())
                {
                    label.GetLayout().Bounds = new Rectangle(MathHelper3.ToInt(labelX), MathHelper3.ToInt(labelY), MathHelper3.ToInt(textSize.Width), MathHelper3.ToInt(textSize.Height));
                    label.GetLayout().UpdateBounds();
                    labelX = label.GetLayout().ActualBounds.X;
                    labelY = label.GetLayout().ActualBounds.Y;
                }

                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
                // The final rectangle is laid out with the same series index, point index and
                // percent used when measuring.
                LayoutTextLines(context, chart, seriesIndex, index, percent, labelRect, 0d);
                startAngle += sweep;
            }
        }
    }

    /// <summary>
    /// Draws the rings of an exploded doughnut chart, moving the outer ring away from the centre.
    /// </summary>
    private static void DrawDoughnutRings(RenderContext3 context, ChartModel chart, Rectangle bounds, IList seriesList)
    {
        // The default explosion is 15 percent of the outer radius. A nonzero explosion on the
        // first series' first point format replaces it, scaled by 0.6: for example, 25 gives 25 /
        // 100 * 0.6 = 0.15.
        double explosion = 0.15f;
        ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];
        if (firstSeries.GetPointFormats().GetItem(0).GetExplosion() != 0)
            explosion = firstSeries.GetPointFormats().GetItem(0).GetExplosion() / 100f * 0.6f;

        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        double outerRadius = bounds.Width / 2d;
        // The rings shrink by the offset so an exploded outer slice still ends within the bounds.
        // Width 200 with 0.15 gives an offset of 15 and an outer radius of 85; with hole 50 and
        // two series, the inner radius is 42.5 and ringWidth is 21.25.
        double offset = explosion * outerRadius;
        outerRadius -= offset;
        double innerRadius = outerRadius * holeSize / 100d;
        double ringWidth = (outerRadius - innerRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Only the last series, the outermost ring, is exploded.
        int lastSeries = seriesList.Count - 1;

        double radius = innerRadius;
        // Here ringRect is built directly from the centre and innerRadius rather than by insetting
        // the bounds.
        RectangleF ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - radius);
        ringRect.Y = (float)(centerY - radius);
        ringRect.Width = (float)(2d * radius);
        ringRect.Height = (float)(2d * radius);

        for (int seriesNumber = 0; seriesNumber < seriesList.Count; seriesNumber++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesNumber];
            series.GetIndex();
            double total = 0d;
            DataPointCollection2 points = series.GetDataPoints();
            for (int index = 0; index < points.Count; index++)
            {
                total += Math.Abs(points.GetEntry(index).GetValue());
            }

            double startAngle = firstSliceAngle - 90f;
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint point = points.GetPoint(index);
                double value = points.GetEntry(index).GetValue();
                if (value == 0d)
                    continue;

                double sweep = ComputeSweepAngle(value, total);
                if (sweep == 0d)
                    sweep = 0.001;

                double sliceCenterX = centerX;
                double sliceCenterY = centerY;
                // In the outermost ring, each slice's centre moves offset units along its middle
                // angle. ringRect is re-centred there with the current radius, and the corner
                // points below use the same moved centre, so each slice stays a closed outline.
                if (seriesNumber == lastSeries)
                {
                    double middleRadians = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                    sliceCenterX = centerX + offset * Math.Cos(middleRadians);
                    sliceCenterY = centerY - offset * Math.Sin(middleRadians);
                    ringRect.X = (float)(sliceCenterX - radius);
                    ringRect.Y = (float)(sliceCenterY - radius);
                    ringRect.Width = (float)(2d * radius);
                    ringRect.Height = (float)(2d * radius);
                }

                GraphicsPath path = new GraphicsPath();
                path.AddArc(MathHelper3.Normalize(ringRect), (float)startAngle, (float)sweep);

                double endRadians = (360d - startAngle - sweep) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(sliceCenterX + radius * Math.Cos(endRadians)), (float)(sliceCenterY - radius * Math.Sin(endRadians)));
                PointF outerEnd = new PointF((float)(sliceCenterX + (radius + ringWidth) * Math.Cos(endRadians)), (float)(sliceCenterY - (radius + ringWidth) * Math.Sin(endRadians)));
                path.AddLine(innerEnd, outerEnd);
                path.Reverse();

                double startRadians = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(sliceCenterX + radius * Math.Cos(startRadians)), (float)(sliceCenterY - radius * Math.Sin(startRadians)));
                PointF outerStart = new PointF((float)(sliceCenterX + (radius + ringWidth) * Math.Cos(startRadians)), (float)(sliceCenterY - (radius + ringWidth) * Math.Sin(startRadians)));
                path.AddLine(innerStart, outerStart);

                RectangleF outerRect = MathHelper3.Normalize(ringRect);
                outerRect.X -= (float)ringWidth;
                outerRect.Y -= (float)ringWidth;
                outerRect.Width += 2f * (float)ringWidth;
                outerRect.Height += 2f * (float)ringWidth;
                path.AddArc(outerRect, (float)startAngle, (float)sweep);

                point.GetFill().SetPath(path);
                point.GetOutline().SetPath(path);
                startAngle += sweep;
            }

            // In the last series ringRect was re-centred on a moved slice, but the loop ends, so
            // that shifted rectangle is not reused.
            radius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        float textScale = chart.GetTextScale();
        for (int seriesNumber = 0; seriesNumber < seriesList.Count; seriesNumber++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[seriesNumber];
            int seriesIndex = series.GetIndex();
            DataPointCollection2 points = series.GetDataPoints();
            double startAngle = firstSliceAngle - 90f;
            double sweep = 0d;
            double total = 0d;
            for (int index = 0; index < points.Count; index++)
            {
                total += Math.Abs(points.GetEntry(index).GetValue());
            }

            // The label radius matches the unexploded variant. For the outermost ring, the slice's
            // moved centre is added below, so the label follows its slice.
            double labelRadius = innerRadius + seriesNumber * ringWidth + ringWidth / 2d;
            for (int index = 0; index < points.Count; index++)
            {
                if (points.GetEntry(index).GetValue() == 0d)
                    continue;

                DataLabel label = points.GetPoint(index).GetDataLabel();
                float fontSize;
                if (!label.GetLayout().GetTextFormat().IsCompact())
                    fontSize = chart.GetFontSize() * 0.2f;
                else
                    fontSize = chart.GetFontSize() * 0.175f;

                double percent = total == 0d ? 0.01 : Math.Abs(points.GetEntry(index).GetValue()) / total;
                SizeF textSize = MeasureMergedText(context, chart.GetTextSource(), seriesIndex, index, percent, fontSize, textScale, 0d);
                sweep = ComputeSweepAngle(points.GetEntry(index).GetValue(), total);

                // The middle angle serves both the slice shift and the label direction, keeping
                // the label on the moved slice.
                double middleRadians = (360d - startAngle - sweep / 2d) * Math.PI / 180d;
                double sliceCenterX = centerX;
                double sliceCenterY = centerY;
                if (seriesNumber == lastSeries)
                {
                    sliceCenterX = centerX + offset * Math.Cos(middleRadians);
                    sliceCenterY = centerY - offset * Math.Sin(middleRadians);
                }

                double labelX = sliceCenterX + labelRadius * Math.Cos(middleRadians) - textSize.Width / 2f;
                double labelY = sliceCenterY - labelRadius * Math.Sin(middleRadians) - textSize.Height / 2f;

                if (!label.GetLayout().IsManualLayout() || !label.GetLayout().IsPositionFixed())
                {
                    label.GetLayout().Bounds = new Rectangle(MathHelper3.ToInt(labelX), MathHelper3.ToInt(labelY), MathHelper3.ToInt(textSize.Width), MathHelper3.ToInt(textSize.Height));
                    label.GetLayout().UpdateBounds();
                    labelX = label.GetLayout().ActualBounds.X;
                    labelY = label.GetLayout().ActualBounds.Y;
                }

                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
                LayoutTextLines(context, chart, seriesIndex, index, percent, labelRect, 0d);
                startAngle += sweep;
            }
        }
    }

    /// <summary>
    /// Shrinks the plot bounds so that labels drawn outside the slices still fit.
    /// </summary>
    internal static void ApplyChartPadding(ChartModel chart, ref Rectangle bounds, ChartSeries2 series)
    {
        // Empty bounds, a hidden series or a manually laid-out plot area leave the bounds
        // unchanged.
        if (bounds.Width <= 0 || bounds.Height <= 0)
            return;
        if (!series.IsVisible())
            return;
        if (!chart.GetPlotArea().IsAutoLayout())
            return;

        // A fixed margin of 4 on every side comes first; for example, 308 x 208 becomes 300 x 200.
        int margin = 4;
        bounds.X += margin;
        bounds.Y += margin;
        bounds.Width -= 2 * margin;
        bounds.Height -= 2 * margin;

        bool needsLabelSpace = false;
        ChartType_Chart chartType = series.GetChartType();
        // Doughnut series need label room whenever they have data labels; other chart types need
        // it only for OutsideEnd or BestFit labels.
        if (chartType == ChartType_Chart.Doughnut || chartType == ChartType_Chart.DoughnutExploded)
        {
            if (series.HasDataLabels())
                needsLabelSpace = true;
        }
        else if (series.HasDataLabels())
        {
            LabelPosition2 position = series.GetDataLabels().GetPosition();
            if (position == LabelPosition2.OutsideEnd || position == LabelPosition2.BestFit)
                needsLabelSpace = true;
        }

        if (needsLabelSpace)
        {
            // The label inset is 7 percent of the shorter side per edge: 300 x 200 gives 200 / 100
            // * 7 = 14, leaving 272 x 172.
            int size = bounds.Width <= bounds.Height ? bounds.Width : bounds.Height;
            int labelInset = MathHelper3.RoundToInt(size / 100f * 7f);
            bounds.X += labelInset;
            bounds.Y += labelInset;
            bounds.Width -= 2 * labelInset;
            bounds.Height -= 2 * labelInset;
        }

        // Width and height are raised to at least 10 when the insets drive them lower, without
        // moving X or Y. For example, a width of 16 drops to 8 after the margin and becomes 10.
        int minimumSize = 10;
        if (bounds.Width < minimumSize)
            bounds.Width = minimumSize;
        if (bounds.Height < minimumSize)
            bounds.Height = minimumSize;
    }
}
