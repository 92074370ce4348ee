/*
 * Lays out and draws a pie chart from the first series of a chart model. RenderPieSeries gathers
 * each point's colour, value and label text, trims the plot rectangle for exploded 3D pies, and
 * calls LayoutLabelBounds. That method places every data label using a provisional PieRenderer
 * and, for auto-laid-out plot areas, shrinks the rectangle by how far the labels spill outside it,
 * capped at 30% per axis. ApplyPerspectiveBounds is shared with InsetPlotArea; it fits the
 * rectangle to the tilted pie and stores a depth ratio on the model. Label rectangles written onto
 * each DataLabel during layout are what the overflow pass reads back, so labels must be placed
 * before overflow is measured.
 */
using System;

using System.Drawing;

using System.Collections;

using Spire.Presentation.Collections;

using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;



/// <summary>
/// Holds no state; every member is static and works on the rectangle or model passed in.
/// </summary>
internal struct PieChartLayout
{
    /// <summary>
    /// Acts only for the two 3D pie types and a rectangle with positive width and height. The
    /// margin grows with the smaller chart dimension: 300 gives 6 + round(230 * 14 / 230) = 20, 70
    /// gives 6, and 0 gives 6 + round(-4.26) = 2.
    /// </summary>
    internal static void InsetPlotArea(ChartModel2 dataSource, ref Rectangle bounds)
    {
        if (bounds.Width <= 0)
        {
            return;
        }
        if (bounds.Height <= 0)
        {
            return;
        }
        if ((dataSource.GetChartType() != ChartType_Chart.Pie3D) && (dataSource.GetChartType() != ChartType_Chart.Pie3DExploded))
        {
            return;
        }
        int size = dataSource.GetChartWidth();
        if ((dataSource.GetChartHeight() < size))
        {
            size = dataSource.GetChartHeight();
        }
        int margin = 6;
        margin += MathUtil.RoundToInt((size - 70) * 14f / 230f);
        // The inset is applied only when the plot area enables an inner margin, but the same
        // margin is still passed on to the perspective fit below.
        if (dataSource.GetPlotArea().IsInnerMarginEnabled())
        {
            bounds.X += margin;
            bounds.Y += margin;
            bounds.Width -= 2 * margin;
            bounds.Height -= 2 * margin;
        }
        ApplyPerspectiveBounds(ref bounds, dataSource, margin);
    }

    /// <summary>
    /// Fits the rectangle to the projected pie and records the depth ratio on the model. For 3D
    /// pies, call it only after any insets, because the ratio is measured against the final height.
    /// </summary>
    internal static void ApplyPerspectiveBounds(ref Rectangle bounds, ChartModel2 dataSource, int margin)
    {
        // The constant factor scales the depth percent into a vertical thickness. It is computed
        // the same way each call and does not depend on the model.
        double depthFactor = (1d / 7d) / Math.Cos(10d * Math.PI / 180);
        double rotation = dataSource.GetRotationX() * Math.PI / 180;
        // The height needed to show the full width at this tilt, and the width allowed by the full
        // height. For example, with rotation 30 and depth 100 the multiplier is about 0.5 + 0.145
        // * 0.866 ≈ 0.626, so a width of 400 needs a height of about 250.
        double projectedHeight = (bounds.Width * (Math.Sin(rotation) + (depthFactor * dataSource.GetDepthPercent()) / 100 * Math.Cos(rotation)));
        double projectedWidth = (bounds.Height / (Math.Sin(rotation) + (depthFactor * dataSource.GetDepthPercent()) / 100 * Math.Cos(rotation)));
        // If the full width fits, the width is kept after the margin inset and the height is
        // shrunk and centred vertically. Otherwise the width is shrunk to the allowed value and
        // centred horizontally, and the margin is not applied.
        if (projectedHeight <= bounds.Height)
        {
            bounds.X += margin;
            bounds.Y += margin;
            bounds.Width -= 2 * margin;
            bounds.Height -= 2 * margin;
            // Recomputed because the margin inset changed the width that the first value was based
            // on.
            projectedHeight = (bounds.Width * (Math.Sin(rotation) + (depthFactor * dataSource.GetDepthPercent()) / 100 * Math.Cos(rotation)));
            bounds.Y = MathUtil.ToInt(bounds.Y + bounds.Height / 2f - projectedHeight / 2d);
            bounds.Height = MathUtil.ToInt(projectedHeight);
        }
        else
        {
            bounds.X = MathUtil.ToInt(bounds.X + bounds.Width / 2f - projectedWidth / 2d);
            bounds.Width = MathUtil.ToInt(projectedWidth);
        }
        // The pie's thickness comes from the final width. Dividing it by the final height gives
        // the ratio stored for the renderer.
        double depth = (bounds.Width * depthFactor * dataSource.GetDepthPercent()) / 100 * Math.Cos(rotation);
        double depthRatio = depth / bounds.Height;
        dataSource.SetDepthRatio((float)depthRatio);
    }

    /// <summary>
    /// Uses only the first series of the chart, so the chart must have at least one series.
    /// Colours, values and label texts are built as parallel arrays indexed by data point.
    /// </summary>
    internal static void RenderPieSeries(RenderContext2 context, ChartModel2 dataSource)
    {
        ChartSeries2 series = ((ChartSeries2)dataSource.GetChart().GetSeries()[0]);
        DataPointList points = series.GetDataPoints();
        Color[] colors = new Color[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.GetPoint(i);
            // With varied colours each point takes the palette colour at its own index. Otherwise
            // every point gets the series format colour. Either colour is written back onto the
            // point's fill.
            if (series.GetVaryColors())
            {
                point.GetFill().SetColor(dataSource.GetPalette(series.GetPaletteKind()).GetColor(i));
            }
            else
            {
                point.GetFill().SetColor(series.GetFormat().GetColor());
            }
            colors[i] = point.GetFill().GetColor();
        }
        double[] values = new double[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.GetPoint(i);
            values[i] = (double)point.GetValue();
        }
        string[] labels = new string[points.Count];
        // Percentages are each signed value over the sum of absolute values. A negative point
        // therefore yields a negative ratio.
        double total = 0;
        for (int i = 0; i < points.Count; i++)
        {
            total += Math.Abs(points.GetItem(i).GetValue());
        }
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.GetPoint(i);
            double value = point.GetValue();
            double ratio = value / total;
            labels[i] = BuildLabelText(series, i, ratio);
        }
        Rectangle bounds = dataSource.GetPlotArea().Bounds;
        // Exploded 3D pies give up 5 units at the top and the bottom before the labels are laid
        // out.
        if ((dataSource.GetChartType() == ChartType_Chart.Pie3DExploded))
        {
            bounds.Y += 5;
            bounds.Height -= 10;
        }
        // Label layout may shrink the rectangle. The result is stored back on the plot area so
        // that FormatPlotArea and the final renderer both use it.
        bounds = LayoutLabelBounds(context, series, bounds, values, colors, labels);
        dataSource.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        ChartFormatter.FormatPlotArea(context, dataSource.GetPlotArea());
        // A fresh renderer is built with the final bounds. The slices are drawn before the labels
        // so the labels sit on top.
        PieRenderer renderer = new PieRenderer(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, dataSource.GetPieOptions(), labels, points);
        renderer.SetSeries(series);
        renderer.Draw(context);
        renderer.DrawLabels(context);
    }

    /// <summary>
    /// Builds one point's label from its series name, category, value and percentage. Each part is
    /// included only when the label's matching flag is set.
    /// </summary>
    private static string BuildLabelText(ChartSeries2 series, int index, double percentage)
    {
        ChartModel2 dataSource = series.GetDataSource();
        DataPoint2 point = series.GetDataPoints().GetPoint(index);
        ArrayList categories = dataSource.GetChart().GetCategories();
        ValueAxis axis = dataSource.GetValueAxis();
        DataLabel label = point.GetDataLabel();
        bool formatLinked = label.IsFormatLinked();
        bool useSourceFormat = label.UseSourceFormat();
        // When the percentage is shown, the category and value are formatted with an empty format
        // string instead of the label's number format.
        string numberFormat = label.ShowPercentage() ? "" : label.GetNumberFormat();
        string percentFormat;
        // An empty label number format falls back to the default string supplied by
        // TextLineFormatCollection. Otherwise the label's own format is reused for the percentage.
        if ((label.GetNumberFormat() == ""))
        {
            percentFormat = TextLineFormatCollection.GetString("", 15);
        }
        else
        {
            percentFormat = label.GetNumberFormat();
        }
        string seriesName = series.GetName();
        string categoryText;
        // The category text comes from the value axis item at the same index. It is empty when the
        // index runs past the axis items.
        if ((index < axis.Items.Count))
        {
            categoryText = TextFormatter2.Format(axis.Items[index], numberFormat, formatLinked);
        }
        else
        {
            categoryText = "";
        }
        // With source formatting, the category's own format code and link flag are read from the
        // chart categories. The category list and the axis items are bounds-checked separately,
        // and an index outside either gives default values.
        if (useSourceFormat)
        {
            string sourceFormat = "";
            if ((index >= 0) && (index < categories.Count))
            {
                sourceFormat = ((LabelItem)categories[index]).GetFormatCode();
            }
            bool sourceLinked = false;
            if ((index >= 0) && (index < categories.Count))
            {
                sourceLinked = ((LabelItem)categories[index]).IsSourceLinked();
            }
            if ((index < 0) || (index >= axis.Items.Count))
            {
                categoryText = "";
            }
            else
            {
                categoryText = TextFormatter2.Format(axis.Items[index], sourceFormat, sourceLinked);
            }
        }
        string valueText = TextFormatter2.Format((object)point.GetValue(), numberFormat, formatLinked);
        // Source formatting replaces the value text with one formatted by the point's own format
        // code and link flag.
        if (useSourceFormat)
        {
            valueText = TextFormatter2.Format((object)point.GetValue(), point.GetFormatCode(), point.IsSourceLinked());
        }
        string percentText = TextFormatter2.Format((object)percentage, percentFormat, formatLinked);
        string separator = TextFormatter2.Format(label.GetSeparator());
        label.GetTextProperties().GetFont();
        label.ShowLegendKey();
        label.ShowLeaderLines();
        label.ShowBubbleSize();
        // Parts join in a fixed order: series name, category, value, percentage. A separator is
        // added only when text already exists, so with separator ";" and only category "A" and
        // value "12" shown, the result is "A;12".
        string text = "";
        if (label.ShowSeriesName())
        {
            text += seriesName;
        }
        if (label.ShowCategoryName())
        {
            if (text != "")
            {
                text += separator;
            }
            text += categoryText;
        }
        if (label.ShowValue())
        {
            if (text != "")
            {
                text += separator;
            }
            text += valueText;
        }
        if (label.ShowPercentage())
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
    /// Lays out every label against the given rectangle and returns the plot rectangle to use. The
    /// labels are laid out even when the rectangle is returned unchanged.
    /// </summary>
    internal static Rectangle LayoutLabelBounds(RenderContext2 context, ChartSeries2 series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        ChartModel2 dataSource = series.GetDataSource();
        DataPointList points = series.GetDataPoints();
        PieRenderer renderer = new PieRenderer(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, dataSource.GetPieOptions(), labels, points);
        renderer.SetSeries(series);
        Rectangle result = default(Rectangle);
        result = bounds;
        LayoutLabels(context, renderer);
        // When the plot area is not auto-laid-out, the original bounds come back untouched and
        // only the label positions change.
        if (!series.GetDataSource().GetPlotArea().IsAutoLayout())
        {
            return result;
        }
        SizeF overflow = GetLabelOverflow(bounds, series);
        // Each overflow is capped at 30% of the side. For a width of 400 and a measured overflow
        // of 150, the cap gives 120, so X moves by 120 and the width becomes 160.
        if ((overflow.Width > (bounds.Width * 0.3f)))
        {
            overflow.Width = (bounds.Width * 0.3f);
        }
        if ((overflow.Height > (bounds.Height * 0.3f)))
        {
            overflow.Height = (bounds.Height * 0.3f);
        }
        // The overflow is truncated to whole units and removed from both sides.
        result.X = bounds.X + (int)overflow.Width;
        result.Width = bounds.Width - 2 * (int)overflow.Width;
        result.Y = bounds.Y + (int)overflow.Height;
        result.Height = bounds.Height - 2 * (int)overflow.Height;
        // A margin of 0 refits the shrunken rectangle to the pie's tilt without any further inset.
        ApplyPerspectiveBounds(ref result, dataSource, 0);
        return result;
    }

    /// <summary>
    /// Positions each segment's label and stores the rectangle on its DataLabel. The returned list
    /// holds the same rectangles. The total here is a signed sum, unlike the absolute sum used for
    /// the label percentages.
    /// </summary>
    private static ArrayList LayoutLabels(RenderContext2 context, PieRenderer renderer)
    {
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Center;
        format.LineAlignment = StringAlignment.Center;
        ChartModel2 dataSource = renderer.GetOwner().GetDataSource();
        double total = 0;
        double[] values = renderer.GetValues();
        for (int i = 0; i < values.Length; i++)
        {
            double value = values[i];
            total += value;
        }
        ArrayList result = new ArrayList();
        Segment[] segments = renderer.GetSegments();
        for (int i = 0; i < segments.Length; i++)
        {
            Segment segment = segments[i];
            if (segment == null)
            {
                continue;
            }
            // Missing segments and segments whose outline has no points get no label position.
            if (segment.GetOutline().Length < 1)
            {
                continue;
            }
            DataPoint2 point = segment.GetDataPoint();
            ChartSeries2 series = point.GetOwner().GetSeries();
            DataLabel label = point.GetDataLabel();
            double ratio;
            // With a zero total every label is measured as if its slice were 0.01 of the pie,
            // which avoids dividing by zero.
            if (total != 0d)
            {
                ratio = Math.Abs(point.GetValue()) / total;
            }
            else
            {
                ratio = 0.01;
            }
            // Label width is limited to 17.5% of the chart width for wrapped text and 20%
            // otherwise. The height is limited only by the chart height.
            float maxWidth = label.GetTextProperties().GetBodyProperties().IsWrapped() ? dataSource.GetChartWidth() * 0.175f : dataSource.GetChartWidth() * 0.2f;
            float maxHeight = dataSource.GetChartHeight();
            SizeF size = LabelLayoutHelper.MeasureLabel(context, dataSource.GetChart(), series.GetLabelFont(), point.GetText(), ratio, maxWidth, maxHeight, 0d);
            RectangleF labelBounds = RectangleF.Empty;
            PointF location;
            float angle;
            // Centre places the label centred on a point at radius factor 0.25. BestFit starts at
            // factor 0.5 and pulls the label back toward the centre by its size times the cosine
            // and sine of the angle. For example, at 45° it moves left by 0.707 of its width and
            // up by 0.707 of its height.
            switch (label.GetPosition())
            {
                case LabelPosition.Center:
                    location = segment.GetPointAtRadius(0.25f, out angle);
                    location.X -= size.Width / 2f;
                    location.Y -= size.Height / 2f;
                    break;
                case LabelPosition.BestFit:
                    location = segment.GetPointAtRadius(0.5f, out angle);
                    double radians = angle * Math.PI / 180;
                    if ((angle > 270f) || (angle < 90f))
                    {
                        location.X = location.X - (float)(size.Width * Math.Cos(radians));
                    }
                    if ((angle > 0f) && (angle < 180f))
                    {
                        location.Y = location.Y - (float)(size.Height * Math.Sin(radians));
                    }
                    break;
                default:
                    location = segment.GetPointAtRadius(0.5f, out angle);
                    // Horizontally the label moves from right of the anchor to left of it across
                    // 45° bands. At angle 90 it shifts by (90 - 67.5) * w / 45 = w / 2, which
                    // centres it.
                    if ((angle > 67.5) && (angle < 112.5))
                    {
                        location.X = (float)(location.X - (angle - 67.5) * size.Width / 45d);
                    }
                    else if ((angle >= 112.5) && (angle <= 247.5))
                    {
                        location.X = location.X - size.Width;
                    }
                    else if ((angle > 247.5) && (angle < 292.5))
                    {
                        location.X = (float)(location.X - size.Width + (angle - 247.5) * size.Width / 45d);
                    }
                    // Vertically, angles 0 to 180 drop the label by the segment depth, 225 to 315
                    // place it fully above the anchor, and the bands on either side blend between
                    // the two.
                    if ((angle >= 0f) && (angle <= 180f))
                    {
                        location.Y += segment.GetDepth();
                    }
                    else if ((angle > 180f) && (angle < 225f))
                    {
                        location.Y = (float)(location.Y - (angle - 135f) * size.Height / 90f);
                    }
                    else if ((angle >= 225f) && (angle <= 315f))
                    {
                        location.Y = location.Y - size.Height;
                    }
                    else if ((angle > 315f) && (angle <= 360f))
                    {
                        location.Y = (float)(location.Y - size.Height + (angle - 315f) * size.Height / 90f);
                    }
                    break;
            }
            // This stored rectangle is what GetLabelOverflow later reads to measure how far the
            // label spills outside the plot area.
            labelBounds = new RectangleF(location, size);
            label.Bounds = new RectangleF(labelBounds.X, labelBounds.Y, labelBounds.Width, labelBounds.Height);
            result.Add(labelBounds);
        }
        return result;
    }

    /// <summary>
    /// Finds the largest spill per axis over all the series' labels. A label is skipped only when
    /// it is manually laid out, is an overlay, and has a position other than Default and InsideEnd.
    /// </summary>
    private static SizeF GetLabelOverflow(RectangleF area, ChartSeries2 series)
    {
        SizeF overflow = new SizeF(0, 0);
        for (int i = 0; i < series.GetDataPoints().Count; i++)
        {
            DataPoint2 point = series.GetDataPoints().GetPoint(i);
            DataLabel label = point.GetDataLabel();
            if ((label.GetPosition() == LabelPosition.Default)
                || (label.GetPosition() == LabelPosition.InsideEnd)
                || !label.GetTextProperties().IsManualLayout()
                || !label.GetTextProperties().IsOverlay())
            {
                AccumulateOverflow(area, label.Bounds, ref overflow);
            }
        }
        return overflow;
    }

    /// <summary>
    /// Converts the integer rectangle so that both overloads share one implementation.
    /// </summary>
    private static SizeF GetLabelOverflow(Rectangle area, ChartSeries2 series)
    {
        RectangleF areaF = new RectangleF(area.X, area.Y, area.Width, area.Height);
        return GetLabelOverflow(areaF, series);
    }

    /// <summary>
    /// Keeps the largest single-side spill per axis rather than a sum of sides, and ignores empty
    /// label rectangles. For an area spanning 0 to 100 and a label spanning -10 to 115, the width
    /// overflow is 15, and the caller removes it from both sides.
    /// </summary>
    private static void AccumulateOverflow(RectangleF area, RectangleF labelBounds, ref SizeF overflow)
    {
        if (labelBounds.IsEmpty)
        {
            return;
        }
        if ((labelBounds.Left < area.Left))
        {
            float left = (area.Left - labelBounds.Left);
            if (left > overflow.Width)
            {
                overflow.Width = left;
            }
        }
        if ((labelBounds.Right > area.Right))
        {
            float right = (labelBounds.Right - area.Right);
            if (right > overflow.Width)
            {
                overflow.Width = right;
            }
        }
        if ((labelBounds.Top < area.Top))
        {
            float top = (area.Top - labelBounds.Top);
            if (top > overflow.Height)
            {
                overflow.Height = top;
            }
        }
        if ((labelBounds.Bottom > area.Bottom))
        {
            float bottom = (labelBounds.Bottom - area.Bottom);
            if (bottom > overflow.Height)
            {
                overflow.Height = bottom;
            }
        }
    }
}
