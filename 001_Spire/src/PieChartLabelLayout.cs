/*
 * Computes the plot rectangle and data-label placement for 3D pie charts. LayoutChartLabels drives
 * the pass: it gathers per-point colors, values and label strings, then ArrangeLabelsWithinBounds
 * does a trial placement in which PositionLabels writes each label's rectangle into the label's
 * amla field. MeasureLabelOverflow reads those stored rectangles back to find how far labels spill
 * outside the plot, and the plot is shrunk by that amount. FitRotatedRectangle then fits the
 * tilted pie into the remaining area and records a depth ratio on the chart. The final
 * ChartLabelLayout2 is built from the resulting rectangle, so the trial placement must run before
 * it.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct PieChartLabelLayout
{
    /// <summary>
    /// Only the Pie3D and Pie3DExploded chart types are changed; a rectangle with a non-positive
    /// width or height is left as it is.
    /// </summary>
    internal static void AdjustPieChartBounds(ChartModel2 chart, ref Rectangle bounds)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = chart.__n4a44dc15364204a80fe80e90();
        if (chartType != Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pie3D
            && chartType != Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pie3DExploded)
        {
            return;
        }
        // size is the smaller of the two chart values compared below, and the margin grows with
        // it.
        int size = chart.__n5feceb66ffc86f38d952786c();
        if (chart.__n6b86b273ff34fce19d6b804e() < size)
        {
            size = chart.__n6b86b273ff34fce19d6b804e();
        }
        int margin = 6;
        // For example, a size of 300 gives (300 - 70) * 14 / 230 = 14, so the margin is 6 plus
        // MathUtil.avmq of 14. A size below 70 makes the added term negative.
        margin += MathUtil.avmq((size - 70) * 14f / 230f);
        // When this flag is set, the margin is applied here and again inside FitRotatedRectangle,
        // so the bounds shrink by it twice on each side.
        if (chart.cxm().__n4fc82b26aecb47d2868c4efb())
        {
            bounds.X += margin;
            bounds.Y += margin;
            bounds.Width -= 2 * margin;
            bounds.Height -= 2 * margin;
        }
        FitRotatedRectangle(ref bounds, chart, margin);
    }

    /// <summary>
    /// Fits a tilted pie into rect. The factor sin(angle) + depthFactor * depth% / 100 * cos(angle)
    /// turns the pie's width into its on-screen height. If width times that factor fits in the
    /// height, the rectangle is inset by margin and its height is reduced and centred vertically.
    /// Otherwise its width is reduced to height divided by the factor and centred horizontally. A
    /// margin of 0 leaves the inset step doing nothing.
    /// </summary>
    internal static void FitRotatedRectangle(ref Rectangle rect, ChartModel2 chart, int margin)
    {
        double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        double angle = chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d;
        double projectedHeight = rect.Width * (Math.Sin(angle) + depthFactor * chart.__n670671cd97404156226e5079() / 100d * Math.Cos(angle));
        double projectedWidth = rect.Height / (Math.Sin(angle) + depthFactor * chart.__n670671cd97404156226e5079() / 100d * Math.Cos(angle));
        if (projectedHeight <= rect.Height)
        {
            rect.X += margin;
            rect.Y += margin;
            rect.Width -= 2 * margin;
            rect.Height -= 2 * margin;
            // The projected height is recomputed because the inset has just changed rect.Width.
            projectedHeight = rect.Width * (Math.Sin(angle) + depthFactor * chart.__n670671cd97404156226e5079() / 100d * Math.Cos(angle));
            rect.Y = MathUtil.avms(rect.Y + rect.Height / 2f - projectedHeight / 2d);
            rect.Height = MathUtil.avms(projectedHeight);
        }
        else
        {
            rect.X = MathUtil.avms(rect.X + rect.Width / 2f - projectedWidth / 2d);
            rect.Width = MathUtil.avms(projectedWidth);
        }
        // The depth is measured against the final rectangle, and its ratio to the height is stored
        // on the chart through cxe.
        double depth = rect.Width * depthFactor * chart.__n670671cd97404156226e5079() / 100d * Math.Cos(angle);
        double depthRatio = depth / rect.Height;
        chart.cxe((float)depthRatio);
    }

    /// <summary>
    /// Only the first series is laid out, since pie labels come from a single series.
    /// </summary>
    internal static void LayoutChartLabels(RenderContext3 context, ChartModel2 chart)
    {
        ChartSeries2 series = (ChartSeries2)chart.cxl().atjl()[0];
        PointCollection points = series.axuv();
        Color[] colors = new Color[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.ahyk(index);
            // When this series flag is set, each point takes its own color from the chart's
            // collection by index. Otherwise every point uses the series color. colors keeps
            // whichever color ends up on the point.
            if (series.__nb17ef6d19c7a5b1ee83b907c())
            {
                point.ajud().__n5feceb66ffc86f38d952786c(chart.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).pao(index));
            }
            else
            {
                point.ajud().__n5feceb66ffc86f38d952786c(series.axus().__n4e07408562bedb8b60ce05c1());
            }
            colors[index] = point.ajud().__n4e07408562bedb8b60ce05c1();
        }

        double[] values = new double[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.ahyk(index);
            values[index] = (double)point.__n3fdba35f04dc8c462986c992();
        }

        string[] labels = new string[points.Count];
        double total = 0d;
        // The percent base is the sum of absolute values, so negative points still count toward
        // the total.
        for (int index = 0; index < points.Count; index++)
        {
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n3fdba35f04dc8c462986c992());
        }
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.ahyk(index);
            double value = point.__n3fdba35f04dc8c462986c992();
            // A point whose value is 3 in a total of 12 gets a percent of 0.25. The format applied
            // in BuildLabelText decides how that number is shown.
            double percent = value / total;
            labels[index] = BuildLabelText(series, index, percent);
        }

        Rectangle bounds = chart.cxm().arsm;
        // Exploded pies lose 5 pixels at the top and at the bottom before labels are arranged.
        if (chart.__n4a44dc15364204a80fe80e90() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pie3DExploded)
        {
            bounds.Y += 5;
            bounds.Height -= 10;
        }
        // The bounds are first shrunk to leave room for labels. The result is written back to the
        // chart's plot area before the final label layout is built on it.
        bounds = ArrangeLabelsWithinBounds(context, series, bounds, values, colors, labels);
        chart.cxm().arsm = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        ChartBoundsHelper.ajsn(context, chart.cxm());
        ChartLabelLayout2 labelLayout = new ChartLabelLayout2((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, chart.cxz(), labels, points);
        labelLayout.avny(series);
        labelLayout.avoa(context);
        labelLayout.avoj(context);
    }

    /// <summary>
    /// Builds one point's label text from up to four parts: series name, category, value and
    /// percent. Each part is gated by its own flag on the point's label and added in that order.
    /// The separator is placed only after text that is already non-empty, so with the name "S", the
    /// category "A" and only those two flags set, the result is "S", separator, "A".
    /// </summary>
    private static string BuildLabelText(ChartSeries2 series, int index, double percent)
    {
        ChartModel2 chart = series.axun();
        DataPoint2 point = series.axuv().ahyk(index);
        ArrayList categoryPoints = chart.cxl().atjc();
        ValueAxis axis = chart.cxf();
        BoundsHolder label = point.ajuf();
        bool sourceLinked = label.__ne629fa6598d732768f7c726b();
        bool usePointFormats = label.__n8527a891e224136950ff32ca();

        // The same flag that later adds the percent part also clears the number format used for
        // the category and the value.
        string numberFormat = label.__n4b227777d4dd1fc61c6f884f() ? "" : label.__n3fdba35f04dc8c462986c992();
        // An empty label format falls back to a fixed default for the percent text.
        string percentFormat = label.__n3fdba35f04dc8c462986c992() == ""
            ? Spire.Presentation.Collections.TextLineFormatCollection.b("", 17)
            : label.__n3fdba35f04dc8c462986c992();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        // Category text comes from the axis value at this index, or is empty when the axis has
        // fewer entries.
        string categoryText = index < axis.pci.Count
            ? TableCellPainter.FormatValue(axis.pci[index], numberFormat, sourceLinked)
            : "";
        // With per-point formats on, the category and value are formatted again using the format
        // and link flag stored on the category data point and on the point itself.
        if (usePointFormats)
        {
            bool hasCategoryPoint = index >= 0 && index < categoryPoints.Count;
            string categoryFormat = hasCategoryPoint ? ((ChartDataPoint2)categoryPoints[index]).__nd4735e3a265e16eee03f5971() : "";
            bool categoryLinked = hasCategoryPoint && ((ChartDataPoint2)categoryPoints[index]).__n6b86b273ff34fce19d6b804e();
            categoryText = index >= 0 && index < axis.pci.Count
                ? TableCellPainter.FormatValue(axis.pci[index], categoryFormat, categoryLinked)
                : "";
        }

        string valueText = TableCellPainter.FormatValue((object)point.__n3fdba35f04dc8c462986c992(), numberFormat, sourceLinked);
        if (usePointFormats)
        {
            valueText = TableCellPainter.FormatValue((object)point.__n3fdba35f04dc8c462986c992(), point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
        }
        string percentText = TableCellPainter.FormatValue((object)percent, percentFormat, sourceLinked);
        string separator = TableCellPainter.EnumToText(label.__n19581e27de7ced00ff1ce50b());
        label.amli().__nc2356069e9d1e79ca9243781();
        label.__n4a44dc15364204a80fe80e90();
        label.__n4fc82b26aecb47d2868c4efb();
        label.__n6b51d431df5d7f141cbececc();

        string text = "";
        if (label.__nd4735e3a265e16eee03f5971())
        {
            text += seriesName;
        }
        if (label.__n6b86b273ff34fce19d6b804e())
        {
            if (text != "")
            {
                text += separator;
            }
            text += categoryText;
        }
        if (label.__nef2d127de37b942baad06145())
        {
            if (text != "")
            {
                text += separator;
            }
            text += valueText;
        }
        if (label.__n4b227777d4dd1fc61c6f884f())
        {
            if (text != "")
            {
                text += separator;
            }
            text += percentText;
        }
        return text;
    }

    /// <summary>
    /// Places labels on a trial layout over bounds and returns the bounds unchanged unless the
    /// plot-area flag at the if below is set. In that case the rectangle is inset on each side by
    /// the measured label overflow and then refitted with FitRotatedRectangle using no margin.
    /// </summary>
    internal static Rectangle ArrangeLabelsWithinBounds(RenderContext3 context, ChartSeries2 series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        ChartModel2 chart = series.axun();
        PointCollection points = series.axuv();
        ChartLabelLayout2 labelLayout = new ChartLabelLayout2((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, chart.cxz(), labels, points);
        labelLayout.avny(series);
        Rectangle result = default(Rectangle);
        result = bounds;
        // The returned list is not used here; what matters is that PositionLabels stores each
        // label's rectangle, which MeasureLabelOverflow reads next.
        PositionLabels(context, labelLayout);
        if (series.axun().cxm().__n19581e27de7ced00ff1ce50b())
        {
            SizeF overflow = MeasureLabelOverflow(bounds, series);
            // The inset is capped at 30% of each dimension per side. A 200-pixel-wide area
            // therefore gives up at most 60 pixels on the left and 60 on the right.
            if (overflow.Width > bounds.Width * 0.3f)
            {
                overflow.Width = bounds.Width * 0.3f;
            }
            if (overflow.Height > bounds.Height * 0.3f)
            {
                overflow.Height = bounds.Height * 0.3f;
            }
            result.X = bounds.X + (int)overflow.Width;
            result.Width = bounds.Width - 2 * (int)overflow.Width;
            result.Y = bounds.Y + (int)overflow.Height;
            result.Height = bounds.Height - 2 * (int)overflow.Height;
            FitRotatedRectangle(ref result, chart, 0);
        }
        return result;
    }

    /// <summary>
    /// Computes each label's rectangle from its text line's anchor point and angle. The rectangle
    /// is stored on the label and also returned in a list. Lines that are null or have an empty
    /// tei() result are skipped.
    /// </summary>
    private static ArrayList PositionLabels(RenderContext3 context, ChartLabelLayout2 layout)
    {
        ChartModel2 chart = layout.avnz().ahyk();
        double total = 0d;
        double[] values = layout.avnx();
        for (int index = 0; index < values.Length; index++)
        {
            double value = (double)values[index];
            total += value;
        }

        ArrayList labelBounds = new ArrayList();
        TextLine[] lines = layout.avol();
        for (int index = 0; index < lines.Length; index++)
        {
            TextLine line = lines[index];
            if (line == null || line.tei().Length < 1)
            {
                continue;
            }
            DataPoint2 point = line.teq();
            ChartSeries2 series = point.ajua().ahyj();
            BoundsHolder label = point.ajuf();
            double share;
            // A zero total gives every label a 1% share instead of dividing by zero.
            if (total != 0d)
            {
                share = Math.Abs(point.__n3fdba35f04dc8c462986c992()) / total;
            }
            else
            {
                share = 0.01;
            }
            float fontScale;
            // The font scale is 0.175 or 0.2 times the chart value, depending on this flag.
            if (label.amli().arsz().avpg())
            {
                fontScale = chart.__n5feceb66ffc86f38d952786c() * 0.175f;
            }
            else
            {
                fontScale = chart.__n5feceb66ffc86f38d952786c() * 0.2f;
            }
            float depth = chart.__n6b86b273ff34fce19d6b804e();
            SizeF size = PieChartRenderer.MeasureText(context, chart.cxl(), series.axvf(), point.__n4e07408562bedb8b60ce05c1(), share, fontScale, depth, 0d);
            LabelPosition2 position = label.__n2c624232cdd221771294dfbb();
            PointF location;
            float angle;
            // Position 1 anchors at 0.25 along the line and centres the label box on that point.
            if (position == (LabelPosition2)1)
            {
                location = line.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                location.X -= size.Width / 2f;
                location.Y -= size.Height / 2f;
            }
            else if (position == (LabelPosition2)3)
            {
                location = line.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                double radians = angle * Math.PI / 180d;
                if (angle > 270f || angle < 90f)
                {
                    location.X = location.X - (float)(size.Width * Math.Cos(radians));
                }
                if (angle > 0f && angle < 180f)
                {
                    location.Y = location.Y - (float)(size.Height * Math.Sin(radians));
                }
            }
            else
            {
                location = line.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                // Between 67.5 and 112.5 degrees the box slides from left-aligned to
                // right-aligned. At 90 degrees it moves left by (90 - 67.5) * width / 45 = half
                // the width, which centres it on the anchor.
                if (angle > 67.5 && angle < 112.5)
                {
                    location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
                }
                else if (angle >= 112.5 && angle <= 247.5)
                {
                    location.X = location.X - size.Width;
                }
                else if (angle > 247.5 && angle < 292.5)
                {
                    location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
                }

                // From 0 to 180 degrees the box drops by tem(). Between 180 and 225 it rises by
                // (angle - 135) / 90 of its height, which is half the height at 180 and the full
                // height at 225. From 225 to 315 it sits fully above the anchor, and from 315 to
                // 360 it moves back down toward the anchor.
                if (angle >= 0f && angle <= 180f)
                {
                    location.Y += line.tem();
                }
                else if (angle < 225f && angle > 180f)
                {
                    location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
                }
                else if (angle >= 225f && angle <= 315f)
                {
                    location.Y = location.Y - size.Height;
                }
                else if (angle > 315f && angle <= 360f)
                {
                    location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
                }
            }
            RectangleF rect = new RectangleF(location, size);
            label.amla = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            labelBounds.Add((object)rect);
        }
        return labelBounds;
    }

    /// <summary>
    /// Returns the largest distance any stored label rectangle sticks out past the area. Width and
    /// height are tracked separately, and each takes the maximum over left or right and over top or
    /// bottom.
    /// </summary>
    private static SizeF MeasureLabelOverflow(RectangleF area, ChartSeries2 series)
    {
        SizeF overflow = new SizeF(0f, 0f);
        for (int index = 0; index < series.axuv().Count; index++)
        {
            DataPoint2 point = series.axuv().ahyk(index);
            BoundsHolder label = point.ajuf();
            // A label is left out when its position is neither 0 nor 4 and both of the two flags
            // are set.
            if (label.__n2c624232cdd221771294dfbb() != (LabelPosition2)0
                && label.__n2c624232cdd221771294dfbb() != (LabelPosition2)4
                && label.amli().__n19581e27de7ced00ff1ce50b()
                && label.amli().__n4a44dc15364204a80fe80e90())
            {
                continue;
            }
            ExpandOverflow(area, label.amla, ref overflow);
        }
        return overflow;
    }

    private static SizeF MeasureLabelOverflow(Rectangle area, ChartSeries2 series)
    {
        RectangleF rect = new RectangleF((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height);
        return MeasureLabelOverflow(rect, series);
    }

    private static void ExpandOverflow(RectangleF area, RectangleF label, ref SizeF overflow)
    {
        // An empty rectangle is ignored, so a label that never received bounds adds no overflow.
        if (label.IsEmpty)
        {
            return;
        }
        // Only the single worst side counts on each axis. A label 8 pixels past the left edge and
        // another 5 pixels past the right edge give a width overflow of 8, which the caller then
        // removes from both sides.
        if (label.Left < area.Left)
        {
            float left = area.Left - label.Left;
            if (left > overflow.Width)
            {
                overflow.Width = left;
            }
        }
        if (label.Right > area.Right)
        {
            float right = label.Right - area.Right;
            if (right > overflow.Width)
            {
                overflow.Width = right;
            }
        }
        if (label.Top < area.Top)
        {
            float top = area.Top - label.Top;
            if (top > overflow.Height)
            {
                overflow.Height = top;
            }
        }
        if (label.Bottom > area.Bottom)
        {
            float bottom = label.Bottom - area.Bottom;
            if (bottom > overflow.Height)
            {
                overflow.Height = bottom;
            }
        }
    }
}
