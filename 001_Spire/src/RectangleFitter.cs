/*
 * Fits the plot rectangle of a 3D pie chart and lays out its slice labels. LayoutSlideShapes
 * drives the work: it colours each point, builds the value and label arrays, and calls
 * ComputeChartBounds. That call places every label once on the original area and measures how far
 * the labels spill past it. When auto-fit is on, it shrinks the area by that spill.
 * FitRotatedBounds then resizes the area to the tilted pie's projected shape and stores a depth
 * ratio on the chart model. ApplyTextMargins is a separate entry that insets the bounds by a
 * size-dependent margin before the same fitting.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;

internal struct RectangleFitter
{
    /// <summary>
    /// Does nothing for empty bounds or for chart kinds other than Pie3D and ExplodedPie3D. The
    /// margin grows with the smaller chart side. For a side of 300 the added term is
    /// (300-70)·14/230 = 14, so the margin is 20. When UseMargins is set, the bounds are inset here
    /// and then inset again by FitRotatedBounds, because it takes the same margin in its fitting
    /// branch.
    /// </summary>
    internal static void ApplyTextMargins(ChartModel2 data, ref Rectangle bounds)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }
        if (data.ChartKind() != SymbolSet.Pie3D && data.ChartKind() != SymbolSet.ExplodedPie3D)
        {
            return;
        }

        int size = data.ChartWidth();
        if (data.ChartHeight() < size)
        {
            size = data.ChartHeight();
        }

        int margin = 6;
        margin += GeometryHelper.CeilToInt((size - 70) * 14f / 230f);

        if (data.PlotArea().UseMargins())
        {
            bounds.X += margin;
            bounds.Y += margin;
            bounds.Width -= 2 * margin;
            bounds.Height -= 2 * margin;
        }
        FitRotatedBounds(ref bounds, data, margin);
    }

    /// <summary>
    /// The tilt factor is the height-to-width ratio of the pie's projection: the sine of the
    /// elevation plus a depth term scaled by DepthPercent and the cosine. Example with margin 0,
    /// elevation 30° and depth 0: the tilt is 0.5. A 200×150 box projects to a height of 100, which
    /// fits. Y moves down by 75-50 = 25 and the height becomes 100.
    /// </summary>
    internal static void FitRotatedBounds(ref Rectangle bounds, ChartModel2 data, int margin)
    {
        double depthFactor = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        double elevation = data.Elevation() * Math.PI / 180d;
        double tilt = Math.Sin(elevation) + depthFactor * data.DepthPercent() / 100d * Math.Cos(elevation);
        double projectedHeight = bounds.Width * tilt;
        double fittedWidth = bounds.Height / tilt;

        // The margin inset applies only when the projected ellipse fits vertically. Otherwise the
        // height is kept and the width is narrowed to height/tilt, centred on the old middle.
        if (projectedHeight <= bounds.Height)
        {
            bounds.X += margin;
            bounds.Y += margin;
            bounds.Width -= 2 * margin;
            bounds.Height -= 2 * margin;
            projectedHeight = bounds.Width * tilt;
            bounds.Y = GeometryHelper.RoundToInt(bounds.Y + bounds.Height / 2f - projectedHeight / 2d);
            bounds.Height = GeometryHelper.RoundToInt(projectedHeight);
        }
        else
        {
            bounds.X = GeometryHelper.RoundToInt(bounds.X + bounds.Width / 2f - fittedWidth / 2d);
            bounds.Width = GeometryHelper.RoundToInt(fittedWidth);
        }

        // The ratio of the rendered depth to the final height is computed from the adjusted
        // bounds. It is stored on the model, so it must come after the bounds are final.
        double depth = bounds.Width * depthFactor * data.DepthPercent() / 100d * Math.Cos(elevation);
        double ratio = depth / bounds.Height;
        data.SetDepthRatio((float)ratio);
    }

    /// <summary>
    /// Only the first series is laid out. Label layout must run against a provisional layout first,
    /// because ComputeChartBounds needs the measured label rectangles to shrink the area. The final
    /// ChartLayout is then built on the shrunk area for rendering.
    /// </summary>
    internal static void LayoutSlideShapes(RenderContext context, ChartModel2 data)
    {
        ChartSeries2 series = (ChartSeries2)data.Chart().SeriesList()[0];
        DataSeries points = series.Values2();

        Color[] colors = new Color[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            // A hidden series takes per-point palette colours indexed by point position. Otherwise
            // every point takes the single series colour. The chosen colour is written back to the
            // point's fill.
            if (series.Hidden())
            {
                point.Fill().SetColor(data.GetPalette(series.Marked()).ColorAt(i));
            }
            else
            {
                point.Fill().SetColor(series.Bounds().GetColor());
            }
            colors[i] = point.Fill().GetColor();
        }

        double[] values = new double[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            values[i] = (double)point.Value();
        }

        string[] labels = new string[points.Count];
        // The percentage base sums absolute values, so negative points still count toward the
        // whole.
        double total = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            total += Math.Abs(points.PointAt(i).Value());
        }
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            double value = point.Value();
            double percent = value / total;
            labels[i] = BuildLabelText(series, i, percent);
        }

        Rectangle area = data.PlotArea().Area;
        // The exploded variant loses 5 pixels at the top and the bottom, leaving room for slices
        // pushed outward.
        if (data.ChartKind() == SymbolSet.ExplodedPie3D)
        {
            area.Y += 5;
            area.Height -= 10;
        }

        area = ComputeChartBounds(context, series, area, values, colors, labels);
        data.PlotArea().Area = new Rectangle(area.X, area.Y, area.Width, area.Height);
        GraphicsStateHelper.DrawPlotArea(context, data.PlotArea());

        ChartLayout layout = new ChartLayout((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height, values, colors, data.Settings(), labels, points);
        layout.SetSeries(series);
        layout.Render(context);
        layout.DrawLabels(context);
    }

    /// <summary>
    /// The text joins up to four parts in the fixed order series name, category, value, percent. A
    /// separator goes before a part only when the text so far is non-empty, so an empty series name
    /// adds no leading separator.
    /// </summary>
    private static string BuildLabelText(ChartSeries2 series, int index, double percent)
    {
        ChartModel2 data = series.Presentation();
        DataPoint point = series.Values2().GetPoint(index);
        ArrayList entries = data.Chart().LabelEntries();
        AxisRange categories = data.CategoryAxis();
        SliceLabel label = point.Label();
        bool linked = label.IsSourceLinked();
        bool useEntries = label.UseLinkedData();

        // When percent is shown, the value and non-entry category text are formatted with an empty
        // format. The label's own number format then serves the percent. If that format is empty,
        // a format from AnimationEffectCollection.b is used instead.
        string valueFormat = label.ShowPercent() ? "" : label.NumberFormat();
        string percentFormat = label.NumberFormat() == "" ? AnimationEffectCollection.b("", 16) : label.NumberFormat();
        string seriesName = series.Name();

        string categoryText;
        // In linked-data mode, the category uses the format and linked flag of the label entry at
        // the same index, with bounds checks on both lists. The value uses the point's own format.
        if (useEntries)
        {
            string entryFormat = index >= 0 && index < entries.Count ? ((LabelEntry)entries[index]).Format() : "";
            bool entryLinked = index >= 0 && index < entries.Count && ((LabelEntry)entries[index]).IsLinked();
            categoryText = index >= 0 && index < categories.Items.Count
                ? TextLayoutHelper.FormatValue(categories.Items[index], entryFormat, entryLinked)
                : "";
        }
        else
        {
            categoryText = index < categories.Items.Count
                ? TextLayoutHelper.FormatValue(categories.Items[index], valueFormat, linked)
                : "";
        }

        string valueText;
        if (useEntries)
        {
            valueText = TextLayoutHelper.FormatValue((object)point.Value(), point.NumberFormat(), point.IsSourceLinked());
        }
        else
        {
            valueText = TextLayoutHelper.FormatValue((object)point.Value(), valueFormat, linked);
        }

        string percentText = TextLayoutHelper.FormatValue((object)percent, percentFormat, linked);
        string separator = TextLayoutHelper.ConvertCaseToText(label.Separator());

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
        if (label.ShowPercent())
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
    /// LayoutLabels is called only for its side effect of setting each label's Bounds; its returned
    /// list is ignored here. Without auto-fit the input area is returned unchanged.
    /// </summary>
    internal static Rectangle ComputeChartBounds(RenderContext context, ChartSeries2 series, Rectangle area, double[] values, Color[] colors, string[] labels)
    {
        ChartModel2 data = series.Presentation();
        DataSeries points = series.Values2();
        ChartLayout layout = new ChartLayout((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height, values, colors, data.Settings(), labels, points);
        layout.SetSeries(series);

        Rectangle result = area;
        LayoutLabels(context, layout);

        if (series.Presentation().PlotArea().AutoFit())
        {
            // The overflow is capped at 30% of each dimension and removed from both sides. For
            // example, a 400-wide area with a 150 spill is capped to 120, giving X+120 and a width
            // of 160. The result is then refitted to the pie's projected shape with no margin.
            SizeF overflow = MeasureLabelOverflow(area, series);
            if (overflow.Width > area.Width * 0.3f)
            {
                overflow.Width = area.Width * 0.3f;
            }
            if (overflow.Height > area.Height * 0.3f)
            {
                overflow.Height = area.Height * 0.3f;
            }
            result.X = area.X + (int)overflow.Width;
            result.Width = area.Width - 2 * (int)overflow.Width;
            result.Y = area.Y + (int)overflow.Height;
            result.Height = area.Height - 2 * (int)overflow.Height;
            FitRotatedBounds(ref result, data, 0);
        }
        return result;
    }

    /// <summary>
    /// The total sums signed values, but each share uses the absolute value. A zero total yields a
    /// fixed share of 0.01 instead of dividing. The font size is a fraction of the chart width,
    /// smaller for small fonts. Each label's rectangle is stored on the label and added to the
    /// returned list. Items that are null or have no segments are skipped.
    /// </summary>
    private static ArrayList LayoutLabels(RenderContext context, ChartLayout layout)
    {
        ChartModel2 data = layout.Source().Data();

        double total = 0d;
        double[] values = layout.Values();
        for (int i = 0; i < values.Length; i++)
        {
            double value = (double)values[i];
            total += (double)value;
        }

        ArrayList result = new ArrayList();
        LabelItem[] items = layout.Items();
        for (int index = 0; index < items.Length; index++)
        {
            LabelItem item = items[index];
            if (item == null || item.Segments().Length < 1)
            {
                continue;
            }

            DataPoint point = item.Point();
            ChartSeries2 series = point.Parent().Series();
            SliceLabel label = point.Label();

            double share;
            if (total != 0d)
            {
                share = Math.Abs(point.Value()) / total;
            }
            else
            {
                share = 0.01;
            }

            float fontSize;
            if (label.TextProperties().Font().IsSmall())
            {
                fontSize = data.ChartWidth() * 0.175f;
            }
            else
            {
                fontSize = data.ChartWidth() * 0.2f;
            }

            float height = data.ChartHeight();
            SizeF size = PieChartRenderer.MeasureTextBlock(context, data.Chart(), series.IndexInParent(), point.Index(), share, fontSize, height, 0d);
            RectangleF bounds = RectangleF.Empty;
            PointF location;
            float angle;

            switch (label.Placement())
            {
                // Center placement anchors at a quarter of the item's anchor parameter and centres
                // the text box on that point.
                case LabelPlacement.Center:
                    location = item.GetAnchor(0.25f, out angle);
                    location.X -= size.Width / 2f;
                    location.Y -= size.Height / 2f;
                    break;

                // The box is pushed back along the anchor angle by its width times the cosine and
                // its height times the sine. The horizontal shift applies only on the right half,
                // above 270° or below 90°. The vertical shift applies only between 0° and 180°.
                case LabelPlacement.InsideEnd:
                    location = item.GetAnchor(0.5f, out angle);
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

                // Outside labels slide horizontally with the angle. Below 67.5° the box starts at
                // the anchor. From 67.5° to 112.5° it shifts linearly, so at 90° it moves left by
                // half its width and is centred. It sits fully left through 247.5°, then slides
                // back by 292.5°.
                default:
                    location = item.GetAnchor(0.5f, out angle);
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

                    // The vertical shift also follows the angle. The lower half, 0° to 180°, only
                    // adds the item's Y offset. From 180° to 225° the box rises from half to full
                    // height. It stays a full height up through 315°, and by 360° it is back to
                    // half height.
                    if (angle >= 0f && angle <= 180f)
                    {
                        location.Y += item.OffsetY();
                    }
                    else if (angle > 180f && angle < 225f)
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
                    break;
            }

            bounds = new RectangleF(location, size);
            label.Bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            result.Add((object)bounds);
        }
        return result;
    }

    /// <summary>
    /// Every label counts unless it has a non-BestFit, non-Default placement and also an explicit
    /// position that fits inside. Only labels meeting all four conditions are skipped.
    /// </summary>
    private static SizeF MeasureLabelOverflow(RectangleF area, ChartSeries2 series)
    {
        SizeF overflow = new SizeF(0f, 0f);
        for (int index = 0; index < series.Values2().Count; index++)
        {
            DataPoint point = series.Values2().GetPoint(index);
            SliceLabel label = point.Label();
            bool skip = label.Placement() != LabelPlacement.BestFit
                && label.Placement() != LabelPlacement.Default
                && label.TextProperties().HasPosition()
                && label.TextProperties().FitsInside();
            if (!skip)
            {
                ExpandOverflow(area, label.Bounds, ref overflow);
            }
        }
        return overflow;
    }

    private static SizeF MeasureLabelOverflow(Rectangle area, ChartSeries2 series)
    {
        RectangleF bounds = new RectangleF((float)area.X, (float)area.Y, (float)area.Width, (float)area.Height);
        return MeasureLabelOverflow(bounds, series);
    }

    /// <summary>
    /// Empty label rectangles add nothing. The width keeps the largest spill past either the left
    /// or the right edge, and the height does the same for top and bottom. A single value per axis
    /// is kept because the caller trims it from both sides.
    /// </summary>
    private static void ExpandOverflow(RectangleF area, RectangleF label, ref SizeF overflow)
    {
        if (label.IsEmpty)
        {
            return;
        }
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
