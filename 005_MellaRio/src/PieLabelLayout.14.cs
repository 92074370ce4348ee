/*
 * Works out where a pie chart's plot rectangle and its data labels go. ApplyLabelMargins shrinks a
 * rectangle for 3D pie kinds. RenderSeriesLabels collects colors, values and label text for each
 * point of the first series, fits the plot rectangle to the 3D projection through FitPieBounds,
 * and hands it all to a LabelLayoutContext to draw. LayoutLabelArea measures every label through
 * MeasureLabelBounds, which stores each label rectangle on the point's label format (atue).
 * GetLabelOverflow reads those stored rectangles afterwards, so measuring must come first. The
 * overflow it finds is capped and cut from both sides before the pie is refitted.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Edits bounds in place and leaves it untouched when it is empty, when the canvas kind is
    /// neither Pie3D nor Pie3DExploded, or when canvas.akdi() reports false.
    /// </summary>
    internal static void ApplyLabelMargins(Canvas canvas, ref Rectangle bounds, ChartSeries series)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }
        if (canvas.__n6b51d431df5d7f141cbececc() != ArgumentKind.Pie3D && canvas.__n6b51d431df5d7f141cbececc() != ArgumentKind.Pie3DExploded)
        {
            return;
        }
        if (!canvas.akdi().__n4fc82b26aecb47d2868c4efb())
        {
            return;
        }
        // This inset is applied before the label check, so a qualifying 3D pie loses 4 pixels on
        // every side even without labels; a width of 200 becomes 192.
        int frameInset = 4;
        bounds.X += frameInset;
        bounds.Y += frameInset;
        bounds.Width -= 2 * frameInset;
        bounds.Height -= 2 * frameInset;
        if (!series.afyy())
        {
            return;
        }
        // Only OutsideEnd and Automatic labels get extra room, 6% of the two canvas values per
        // side; with 500 as the first value, 500 / 100 * 6 = 30, so the width shrinks by 60.
        LabelPosition position = series.afxr().__n7902699be42c8a8e46fbbb45();
        if (position == LabelPosition.OutsideEnd || position == LabelPosition.Automatic)
        {
            int marginX = GeometryHelper.adwx(canvas.__nd4735e3a265e16eee03f5971() / 100f * 6f);
            int marginY = GeometryHelper.adwx(canvas.__n4e07408562bedb8b60ce05c1() / 100f * 6f);
            bounds.X += marginX;
            bounds.Y += marginY;
            bounds.Width -= 2 * marginX;
            bounds.Height -= 2 * marginY;
        }
    }

    /// <summary>
    /// Trims 0.75% from each side, then reshapes bounds so that a tilted pie of this width, plus
    /// its side depth, fits. It also stores the depth-to-height ratio on the canvas, so calling it
    /// has a side effect even when the caller discards the rectangle.
    /// </summary>
    private static void FitPieBounds(ref Rectangle bounds, Canvas canvas)
    {
        // Width / 400 * 3 is 0.75% of the width; a width of 400 gives an inset of 3 per side.
        int insetX = GeometryHelper.adwx(bounds.Width / 400f * 3f);
        int insetY = GeometryHelper.adwx(bounds.Height / 400f * 3f);
        bounds.X += insetX;
        bounds.Y += insetY;
        bounds.Width -= 2 * insetX;
        bounds.Height -= 2 * insetY;
        // The constant works out to about 0.1451 (1/7 divided by cos 10°), and scales the
        // percentage depth into a depth relative to the pie width.
        double depthFactor = (1.0 / 7.0) / Math.Cos(10.0 * Math.PI / 180.0);
        double elevation = canvas.__n59e19706d51d39f66711c265() * Math.PI / 180d;
        // Vertical extent for the current width is width * (sin e + 0.1451 * depth% * cos e). At
        // 30° with 100% depth the factor is 0.5 + 0.1451 * 0.866 ≈ 0.626, so a width of 300 needs
        // about 188.
        double projectedHeight = bounds.Width * (Math.Sin(elevation) + depthFactor * canvas.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(elevation));
        double fittedWidth = bounds.Height / (Math.Sin(elevation) + depthFactor * canvas.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(elevation));
        // Whichever dimension is tighter sets the size: if the projection fits, the height is
        // reduced and centered vertically; otherwise the width is reduced to height / factor and
        // centered horizontally.
        if (projectedHeight <= bounds.Height)
        {
            bounds.Y = GeometryHelper.adwz(bounds.Y + bounds.Height / 2f - projectedHeight / 2d);
            bounds.Height = GeometryHelper.adwz(projectedHeight);
        }
        else
        {
            bounds.X = GeometryHelper.adwz(bounds.X + bounds.Width / 2f - fittedWidth / 2d);
            bounds.Width = GeometryHelper.adwz(fittedWidth);
        }
        // Depth is recomputed from the final width; continuing the example, 300 * 0.1451 * 0.866 ≈
        // 37.7 against a height of 188 gives a ratio of about 0.2.
        double depth = bounds.Width * depthFactor * canvas.__n35135aaa6cc23891b40cb3f3() / 100d * Math.Cos(elevation);
        double depthRatio = depth / bounds.Height;
        canvas.akdb((float)depthRatio);
    }

    internal static void RenderSeriesLabels(RenderContext renderContext, Canvas canvas)
    {
        // Only the first series of the canvas is laid out here.
        ChartSeries series = (ChartSeries)canvas.akdh().oow()[0];
        PointList points = series.afxy();
        Color[] colors = new Color[points.Count];
        Color[] palette = canvas.akdq().rpc().alxu(canvas.__n785f3ec7eb32f30b90cd0fcf(), points.Count);
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.hjg(index);
            // With the flag set, each point takes its own palette color; otherwise every point
            // takes the series color. The colors array then reads back whatever the point now
            // holds.
            if (series.__nb17ef6d19c7a5b1ee83b907c())
            {
                point.aqmr().__n5feceb66ffc86f38d952786c(palette[index]);
            }
            else
            {
                point.aqmr().__n5feceb66ffc86f38d952786c(series.afxv().__n4e07408562bedb8b60ce05c1());
            }
            colors[index] = point.aqmr().__n4e07408562bedb8b60ce05c1();
        }
        double[] values = new double[points.Count];
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.hjg(index);
            values[index] = (double)point.__n8527a891e224136950ff32ca();
        }
        string[] labels = new string[points.Count];
        // The total sums absolute values, so negative points still count toward the whole.
        double total = 0;
        for (int index = 0; index < points.Count; index++)
        {
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }
        // When every value is zero no share can be formed, and the method returns before any
        // layout or drawing.
        if (total == 0)
        {
            return;
        }
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.hjg(index);
            double value = point.__n8527a891e224136950ff32ca();
            double share = 0;
            if (total != 0)
            {
                // The signed value is divided by the absolute total, so values 3 and -1 give a
                // total of 4 and shares of 0.75 and -0.25.
                share = value / total;
            }
            labels[index] = BuildLabelText(series, index, share);
        }
        // Rectangle is a value type, so fitting this local copy leaves the canvas rectangle itself
        // unchanged. FitPieBounds still updates the canvas depth ratio.
        Rectangle plotBounds = canvas.akdi().hjt;
        FitPieBounds(ref plotBounds, canvas);
        // The context is disposed once drawing ends; the three calls on it are kept in the shown
        // order.
        using (LabelLayoutContext context = new LabelLayoutContext((float)plotBounds.X, (float)plotBounds.Y, (float)plotBounds.Width, (float)plotBounds.Height, values, colors, canvas.akdy(), labels, points))
        {
            context.rnx(series);
            context.__n6b86b273ff34fce19d6b804e(renderContext);
            context.rnx(renderContext);
        }
    }

    /// <summary>
    /// Builds the label from up to four parts, each gated by a format flag, in fixed order: series
    /// name, category, value, percentage. A separator goes before a part only when earlier text
    /// exists.
    /// </summary>
    private static string BuildLabelText(ChartSeries series, int pointIndex, double percentage)
    {
        Canvas canvas = series.afxq();
        DataPoint2 point = series.afxy().hjg(pointIndex);
        ArrayList categories = canvas.akdh().oon();
        AxisScale3 scale = canvas.akdc();
        LabelFormat2 format = point.aqmt();
        bool formatFlag = format.__n8527a891e224136950ff32ca();
        bool sourceLinked = format.__n3fdba35f04dc8c462986c992();
        string valueFormat = format.__n4e07408562bedb8b60ce05c1() ? "" : format.__n6b51d431df5d7f141cbececc();
        string percentFormat;
        if (format.__n6b51d431df5d7f141cbececc() == "")
        {
            percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        }
        else
        {
            percentFormat = format.__n6b51d431df5d7f141cbececc();
        }
        string seriesName = series.__n19581e27de7ced00ff1ce50b();
        // The category text is empty for a point index past the end of scale.aqoq, so a point
        // without a category still gets a label.
        string categoryText = pointIndex < scale.aqoq.Count
            ? TextFormatter.xib(canvas.__n3d914f9348c9cc0ff8a79716(), scale.aqoq[pointIndex], valueFormat, formatFlag)
            : "";
        string valueText = TextFormatter.xib(canvas.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), valueFormat, formatFlag);
        // When linked, the category is formatted with its own item format and flag, and the value
        // with the point's own format, replacing the label-level format used above.
        if (sourceLinked)
        {
            // The index is checked against the categories list separately, because it can be
            // shorter than the point list.
            bool hasCategory = pointIndex >= 0 && pointIndex < categories.Count;
            string categoryFormat = hasCategory ? ((ItemValue)categories[pointIndex]).__nd4735e3a265e16eee03f5971() : "";
            bool categoryFlag = hasCategory && ((ItemValue)categories[pointIndex]).__n6b86b273ff34fce19d6b804e();
            categoryText = pointIndex >= 0 && pointIndex < scale.aqoq.Count
                ? TextFormatter.xib(canvas.__n3d914f9348c9cc0ff8a79716(), scale.aqoq[pointIndex], categoryFormat, categoryFlag)
                : "";
            valueText = TextFormatter.xib(canvas.__n3d914f9348c9cc0ff8a79716(), (object)point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
        }
        string percentText = TextFormatter.xib(canvas.__n3d914f9348c9cc0ff8a79716(), (object)percentage, percentFormat, formatFlag);
        string separator = TextFormatter.xib(format.__n6b51d431df5d7f141cbececc());
        format.atum().__n670671cd97404156226e5079();
        format.__n19581e27de7ced00ff1ce50b();
        format.__n4a44dc15364204a80fe80e90();
        format.__n4fc82b26aecb47d2868c4efb();
        string text = "";
        // Example: with only the name and percentage flags set, the result is the series name,
        // then the separator, then the percentage text.
        if (format.__nef2d127de37b942baad06145())
        {
            text += seriesName;
        }
        if (format.__n535fa30d7e25dd8a49f15367())
        {
            if (text != "")
            {
                text += separator;
            }
            text += categoryText;
        }
        if (format.__n4b227777d4dd1fc61c6f884f())
        {
            if (text != "")
            {
                text += separator;
            }
            text += valueText;
        }
        if (format.__n4e07408562bedb8b60ce05c1())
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
    /// Returns bounds unchanged unless canvas.akdi() enables the adjustment. The context is built
    /// on the full bounds, so labels are measured around the unshrunk pie.
    /// </summary>
    internal static Rectangle LayoutLabelArea(RenderContext renderContext, ChartSeries series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        Canvas canvas = series.afxq();
        PointList points = series.afxy();
        using (LabelLayoutContext context = new LabelLayoutContext((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, values, colors, canvas.akdy(), labels, points))
        {
            context.rnx(series);
            Rectangle plotArea = bounds;
            // Run for its side effect: each label rectangle is stored on its format, where
            // GetLabelOverflow reads it. The returned list is not used here.
            MeasureLabelBounds(renderContext, context);
            if (series.afxq().akdi().__n19581e27de7ced00ff1ce50b())
            {
                // Overflow is capped at 30% per axis and taken off both sides. With a width of 400
                // and a label 150 past the edge, the cap gives 120, so X moves by 120 and the
                // width becomes 160.
                SizeF overflow = GetLabelOverflow(bounds, series);
                if (overflow.Width > bounds.Width * 0.3f)
                {
                    overflow.Width = bounds.Width * 0.3f;
                }
                if (overflow.Height > bounds.Height * 0.3f)
                {
                    overflow.Height = bounds.Height * 0.3f;
                }
                plotArea.X = bounds.X + (int)overflow.Width;
                plotArea.Width = bounds.Width - 2 * (int)overflow.Width;
                plotArea.Y = bounds.Y + (int)overflow.Height;
                plotArea.Height = bounds.Height - 2 * (int)overflow.Height;
                FitPieBounds(ref plotArea, canvas);
            }
            return plotArea;
        }
    }

    /// <summary>
    /// Sizes and positions every label of the context and returns their rectangles. It also writes
    /// each one to the point's format.atue for the later overflow pass.
    /// </summary>
    private static ArrayList MeasureLabelBounds(RenderContext renderContext, LabelLayoutContext context)
    {
        Canvas canvas = context.rny().__n5feceb66ffc86f38d952786c();
        double total = 0.0;
        double[] values = context.rnw();
        for (int index = 0; index < values.Length; index++)
        {
            total += values[index];
        }
        ArrayList labelBounds = new ArrayList();
        LabelItem2[] items = context.rnv();
        for (int index = 0; index < items.Length; index++)
        {
            LabelItem2 item = items[index];
            // Null items and items whose atse() is empty produce no rectangle, so the result can
            // hold fewer entries than there are points.
            if (item == null)
            {
                continue;
            }
            if (item.atse().Length < 1)
            {
                continue;
            }
            DataPoint2 point = item.atsp();
            ChartSeries series = point.aqmp().hjg();
            LabelFormat2 format = point.aqmt();
            double share;
            // A zero total falls back to a share of 0.01 and avoids dividing by zero.
            if (total != 0)
            {
                share = Math.Abs(point.__n8527a891e224136950ff32ca()) / total;
            }
            else
            {
                share = 0.01;
            }
            float labelWidth;
            // The width allowance is 17.5% or 20% of the first canvas value, depending on the
            // flag; the height allowance is the full second canvas value.
            if (format.atum().hkj().afzm())
            {
                labelWidth = canvas.__nd4735e3a265e16eee03f5971() * 0.175f;
            }
            else
            {
                labelWidth = canvas.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            float labelHeight = canvas.__n4e07408562bedb8b60ce05c1();
            SizeF size = LabelSizer.awzr(renderContext, canvas.akdh(), series.afym(), point.aqmv(), share, labelWidth, labelHeight, 0d);
            PointF location;
            float angle;
            switch (format.__n7902699be42c8a8e46fbbb45())
            {
                case LabelPosition.Center:
                {
                    // Center anchors at item parameter 0.25 and centers the label box on that
                    // point.
                    location = item.__n5feceb66ffc86f38d952786c(0.25f, out angle);
                    location.X -= size.Width / 2f;
                    location.Y -= size.Height / 2f;
                    break;
                }
                case LabelPosition.InsideEnd:
                {
                    // InsideEnd anchors at parameter 0.5. It shifts left by width * cos only when
                    // the angle is below 90 or above 270, and up by height * sin only when the
                    // angle is between 0 and 180.
                    location = item.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    double radians = angle * Math.PI / 180d;
                    if (angle > 270f || angle < 90f)
                    {
                        location.X = location.X - (float)(size.Width * Math.Cos(radians));
                    }
                    if (angle > 0f && angle < 180f)
                    {
                        location.Y = location.Y - (float)(size.Height * Math.Sin(radians));
                    }
                    break;
                }
                default:
                {
                    location = item.__n5feceb66ffc86f38d952786c(0.5f, out angle);
                    // Across 67.5–112.5 degrees the left shift ramps from 0 to the full width; at
                    // 90 it is (22.5) * w / 45 = w / 2, so the box is centered.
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
                        // Across 247.5–292.5 the shift ramps back from the full width; at 270 it
                        // is -w + 22.5 * w / 45 = -w / 2.
                        location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
                    }
                    if (angle >= 0f && angle <= 180f)
                    {
                        location.Y += item.atsm();
                    }
                    else if (angle > 180f && angle < 225f)
                    {
                        // From 180 to 225 the upward shift grows from half the height to the full
                        // height; at 180 it is 45 * h / 90 = h / 2.
                        location.Y = location.Y - (angle - 135f) * size.Height / 90f;
                    }
                    else if (angle >= 225f && angle <= 315f)
                    {
                        location.Y = location.Y - size.Height;
                    }
                    else if (angle > 315f && angle <= 360f)
                    {
                        // From 315 to 360 the shift falls from the full height back to half; at
                        // 360 it is -h + 45 * h / 90 = -h / 2.
                        location.Y = location.Y - size.Height + (angle - 315f) * size.Height / 90f;
                    }
                    break;
                }
            }
            RectangleF bounds = new RectangleF(location, size);
            // This stored copy is the one GetLabelOverflow reads through format.atue.
            format.atue = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            labelBounds.Add(bounds);
        }
        return labelBounds;
    }

    /// <summary>
    /// Converts the integer rectangle with GeometryHelper.adxb and defers to the float overload.
    /// </summary>
    private static SizeF GetLabelOverflow(Rectangle plotBounds, ChartSeries series)
    {
        return GetLabelOverflow(GeometryHelper.adxb(plotBounds), series);
    }

    private static SizeF GetLabelOverflow(RectangleF plotBounds, ChartSeries series)
    {
        SizeF overflow = new SizeF(0, 0);
        for (int index = 0; index < series.afxy().Count; index++)
        {
            DataPoint2 point = series.afxy().hjg(index);
            LabelFormat2 format = point.aqmt();
            LabelPosition position = format.__n7902699be42c8a8e46fbbb45();
            // Only Automatic, OutsideEnd and BestFit labels count; Center and InsideEnd labels are
            // ignored.
            if (position == LabelPosition.Automatic || position == LabelPosition.OutsideEnd || position == LabelPosition.BestFit)
            {
                AccumulateOverflow(plotBounds, format.atue, ref overflow);
            }
        }
        return overflow;
    }

    /// <summary>
    /// Keeps the single largest protrusion per axis, not a sum. A label 10 past the left edge and
    /// another 25 past the right gives a width overflow of 25, which callers then remove from both
    /// sides.
    /// </summary>
    private static void AccumulateOverflow(RectangleF plotBounds, RectangleF labelBounds, ref SizeF overflow)
    {
        // An empty rectangle adds no overflow.
        if (labelBounds.IsEmpty)
        {
            return;
        }
        if (labelBounds.Left < plotBounds.Left)
        {
            float left = plotBounds.Left - labelBounds.Left;
            if (left > overflow.Width)
            {
                overflow.Width = left;
            }
        }
        if (labelBounds.Right > plotBounds.Right)
        {
            float right = labelBounds.Right - plotBounds.Right;
            if (right > overflow.Width)
            {
                overflow.Width = right;
            }
        }
        if (labelBounds.Top < plotBounds.Top)
        {
            float top = plotBounds.Top - labelBounds.Top;
            if (top > overflow.Height)
            {
                overflow.Height = top;
            }
        }
        if (labelBounds.Bottom > plotBounds.Bottom)
        {
            float bottom = labelBounds.Bottom - plotBounds.Bottom;
            if (bottom > overflow.Height)
            {
                overflow.Height = bottom;
            }
        }
    }
}
