/*
 * Fits a 3D pie chart's plot area to its tilted shape, builds and places its data labels, and
 * draws the chart. WriteChartSeriesLabels colours the first series' points and builds each label's
 * text with BuildLabelText. LayoutPieChart then runs a first layout to place labels and measure
 * how far they reach past the plot area, shrinks the area by that amount, and calls
 * FitBoundsToRotatedText to reshape it and store a depth ratio. The result is written back to the
 * plot area, and a second layout built on those bounds creates and renders the labels.
 * InsetBoundsForRotation pads Pie3D plot areas by an inset that grows with chart size.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Holds no fields; every member is static and works only on the chart objects passed in.
/// </summary>
internal struct TextRotationHelper
{
    internal static void InsetBoundsForRotation(BoundsSource source, ref Rectangle bounds)
    {
        // Empty or inverted bounds are left untouched so the insets below cannot drive them
        // further negative.
        if (bounds.Width <= 0 || bounds.Height <= 0)
        {
            return;
        }
        // Only the two 3D pie types are padded; every other chart type keeps its bounds.
        if (source.GetChartType() != ComparisonOperator.Pie3D && source.GetChartType() != ComparisonOperator.Pie3DExploded)
        {
            return;
        }

        int size = Math.Min(source.GetWidth(), source.GetHeight());
        int inset = 6;
        // The inset grows linearly with the chart's smaller side: 70 gives 6, 300 gives 6 +
        // round(230*14/230) = 20, and sizes below 70 give less than 6.
        inset += MathHelper.RoundToInt((size - 70) * 14f / 230f);

        // A bordered plot area is shrunk by the inset on each side here, and
        // FitBoundsToRotatedText may shrink it by the same inset again.
        if (source.GetPlotArea().HasBorder())
        {
            bounds.X += inset;
            bounds.Y += inset;
            bounds.Width -= 2 * inset;
            bounds.Height -= 2 * inset;
        }
        FitBoundsToRotatedText(ref bounds, source, inset);
    }

    internal static void FitBoundsToRotatedText(ref Rectangle bounds, BoundsSource source, int inset)
    {
        // Fixed skew factor of about 0.145 (one seventh divided by the cosine of 0.1745 radians),
        // scaled below by the perspective percentage.
        double skew = 0.14285714285714285 / Math.Cos(0.17453292519943295);
        double elevation = source.GetElevation() * Math.PI / 180d;
        // Height the ellipse would need at the current width: width times (sin(elevation) +
        // skew*perspective/100*cos(elevation)). The next line is the width the current height
        // allows.
        double height = bounds.Width * (Math.Sin(elevation) + skew * source.GetPerspective() / 100d * Math.Cos(elevation));
        double width = bounds.Height / (Math.Sin(elevation) + skew * source.GetPerspective() / 100d * Math.Cos(elevation));

        // If the needed height fits, the width is kept and the height is cut down. Example with
        // inset 0, elevation 30 and perspective 0: factor 0.5, so 200x150 bounds become height 100
        // and Y moves down 25.
        if (height <= bounds.Height)
        {
            bounds.X += inset;
            bounds.Y += inset;
            bounds.Width -= 2 * inset;
            bounds.Height -= 2 * inset;
            // The height is recomputed because the inset above narrowed the width.
            height = bounds.Width * (Math.Sin(elevation) + skew * source.GetPerspective() / 100d * Math.Cos(elevation));
            bounds.Y = MathHelper.Round(bounds.Y + bounds.Height / 2f - height / 2d);
            bounds.Height = MathHelper.Round(height);
        }
        else
        {
            // Otherwise the height is kept and the width is cut to height/factor, centred
            // horizontally; no inset is applied on this path.
            bounds.X = MathHelper.Round(bounds.X + bounds.Width / 2f - width / 2d);
            bounds.Width = MathHelper.Round(width);
        }

        // Depth is the perspective part of the projection, stored as a ratio of the final height;
        // with perspective 0 the ratio is 0.
        double depth = bounds.Width * skew * source.GetPerspective() / 100d * Math.Cos(elevation);
        double depthRatio = depth / bounds.Height;
        source.SetDepthRatio((float)depthRatio);
    }

    internal static void WriteChartSeriesLabels(ShapeContext context, BoundsSource chart)
    {
        // Only the first series is laid out; the chart must have at least one.
        ChartSeries series = (ChartSeries)chart.GetChartData().GetSeriesList()[0];
        PointCollection points = series.GetPoints();

        Color[] colors = new Color[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            // With varied colours each point takes colour i from the scheme picked by the series
            // index; otherwise all points share the series colour.
            if (series.IsVaryColors())
            {
                point.GetFormat().SetColor(chart.GetColorScheme(series.GetIndex()).GetColor(i));
            }
            else
            {
                point.GetFormat().SetColor(series.GetFormat().GetColor());
            }
            colors[i] = point.GetFormat().GetColor();
        }

        double[] values = new double[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            values[i] = points.GetPoint(i).GetValue();
        }

        string[] labels = new string[points.Count];
        double total = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            // The total uses absolute values, so a negative point still adds to it, while the
            // percentage below keeps the sign of the point's value.
            total += Math.Abs(points.GetPointAt(i).GetValue());
        }

        for (int i = 0; i < points.Count; i++)
        {
            double value = points.GetPoint(i).GetValue();
            double percentage = value / total;
            labels[i] = BuildLabelText(series, i, percentage);
        }

        Rectangle plotBounds = chart.GetPlotArea().Bounds;
        // The exploded type loses 5 units top and bottom before layout, leaving room for slices
        // pushed out from the centre.
        if (chart.GetChartType() == ComparisonOperator.Pie3DExploded)
        {
            plotBounds.Y += 5;
            plotBounds.Height -= 10;
        }

        // First pass: this only measures labels and returns shrunken bounds; nothing is drawn.
        plotBounds = LayoutPieChart(context, series, plotBounds, values, colors, labels);
        chart.GetPlotArea().Bounds = new Rectangle(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
        ChartBoundsUtil.UpdatePlotArea(context, chart.GetPlotArea());

        // Second layout with the final bounds; the first one was built on the unshrunk area and is
        // not reused.
        PieChartLayout layout = new PieChartLayout(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height, values, colors, chart.GetRenderMode(), labels, points);
        layout.Initialize(series);
        layout.CreateLabels(context);
        layout.Render(context);
    }

    private static string BuildLabelText(ChartSeries series, int index, double percentage)
    {
        BoundsSource chart = series.GetChart();
        DataPoint point = series.GetPoints().GetPoint(index);
        ArrayList categoryItems = chart.GetChartData().GetCategoryItems();
        NumberFormatTable categoryValues = chart.GetCategoryValues();
        DataLabel label = point.GetDataLabel();
        bool formatLinked = label.IsFormatLinked();
        bool useSourceFormat = label.UseSourceFormat();

        // When percentages are shown the value gets an empty format, and the label's number format
        // goes to the percentage instead.
        string valueFormat = label.ShowPercentage() ? "" : label.GetNumberFormat();
        // Percentages fall back to two decimals, so 0.25 shows as 25.00%.
        string percentageFormat = label.GetNumberFormat() == "" ? "0.00%" : label.GetNumberFormat();
        string seriesName = series.GetName();

        string categoryText;
        // Source format uses each category item's own number format and link flag, with an empty
        // format when the index has no item.
        if (useSourceFormat)
        {
            bool hasItem = index >= 0 && index < categoryItems.Count;
            string categoryFormat = hasItem ? ((ChartTextItem)categoryItems[index]).GetNumberFormat() : "";
            bool categoryLinked = hasItem && ((ChartTextItem)categoryItems[index]).IsSourceLinked();
            categoryText = (index >= 0 && index < categoryValues.Values.Count)
                ? TextFormatter.FormatValue(chart.GetWorkbook(), categoryValues.Values[index], categoryFormat, categoryLinked)
                : "";
        }
        else
        {
            categoryText = index < categoryValues.Values.Count
                ? TextFormatter.FormatValue(chart.GetWorkbook(), categoryValues.Values[index], valueFormat, formatLinked)
                : "";
        }

        string valueText;
        if (useSourceFormat)
        {
            valueText = TextFormatter.FormatValue(chart.GetWorkbook(), (object)point.GetValue(), point.GetNumberFormat(), point.IsSourceLinked());
        }
        else
        {
            valueText = TextFormatter.FormatValue(chart.GetWorkbook(), (object)point.GetValue(), valueFormat, formatLinked);
        }

        string percentageText = TextFormatter.FormatValue(chart.GetWorkbook(), (object)percentage, percentageFormat, formatLinked);
        string separator = TextFormatter.FormatSeparator(label.GetSeparator());

        // Parts join in the fixed order series name, category, value, percentage. A separator is
        // added only once text is non-empty, so with category "East" and 0.25 shown you get
        // "East", separator, "25.00%".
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
            text += percentageText;
        }
        return text;
    }

    internal static Rectangle LayoutPieChart(ShapeContext context, ChartSeries series, Rectangle bounds, double[] values, Color[] colors, string[] labels)
    {
        BoundsSource chart = series.GetChart();
        PointCollection points = series.GetPoints();
        PieChartLayout layout = new PieChartLayout(bounds.X, bounds.Y, bounds.Width, bounds.Height, values, colors, chart.GetRenderMode(), labels, points);
        layout.Initialize(series);

        Rectangle result = bounds;
        // Runs even without data labels. Its list is discarded, but it writes each label's Bounds,
        // which MeasureLabelOverflow reads.
        LayoutDataLabels(context, layout);

        if (!series.GetChart().GetPlotArea().HasDataLabels())
        {
            return result;
        }

        SizeF overflow = MeasureLabelOverflow(bounds, series);
        // Overflow on each axis is capped at 30% of that side. A width of 400 with a 150 overflow
        // is cut to 120, so X moves 120 right and the width drops to 160.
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
        // Inset 0 only reshapes to the tilt here, which also refreshes the depth ratio for the
        // shrunken area.
        FitBoundsToRotatedText(ref result, chart, 0);
        return result;
    }

    private static ArrayList LayoutDataLabels(ShapeContext context, PieChartLayout layout)
    {
        BoundsSource chart = layout.GetOwner().GetChart();

        double total = 0d;
        double[] values = layout.GetValues();
        for (int i = 0; i < values.Length; i++)
        {
            // Unlike WriteChartSeriesLabels, this total adds signed values.
            total += values[i];
        }

        ArrayList labelBounds = new ArrayList();
        LabelText[] labels = layout.GetLabels();
        for (int i = 0; i < labels.Length; i++)
        {
            LabelText labelText = labels[i];
            if (labelText == null || labelText.GetText().Length < 1)
            {
                continue;
            }

            DataPoint point = labelText.GetDataPoint();
            ChartSeries series = point.GetParent().GetSeries();
            DataLabel label = point.GetDataLabel();

            double ratio;
            if (total != 0d)
            {
                ratio = Math.Abs(point.GetValue()) / total;
            }
            else
            {
                // A zero total gives every label a fixed 1% share instead of dividing by zero.
                ratio = 0.01;
            }

            float maxWidth;
            // Bold labels get a narrower width limit, 17.5% of the chart width against 20%.
            if (label.GetTextArea().GetFont().IsBold())
            {
                maxWidth = chart.GetWidth() * 0.175f;
            }
            else
            {
                maxWidth = chart.GetWidth() * 0.2f;
            }

            float maxHeight = chart.GetHeight();
            SizeF size = LabelLayoutHelper.MeasureLabel(context, chart.GetChartData(), series.GetTextStyle(), point.GetLabelStyle(), ratio, maxWidth, maxHeight, 0d);

            float angle;
            PointF location;
            switch (label.GetPosition())
            {
                case LabelPosition.Center:
                    {
                        // The label box is centred on the anchor fetched with 0.25.
                        location = labelText.GetAnchor(0.25f, out angle);
                        location.X -= size.Width / 2f;
                        location.Y -= size.Height / 2f;
                        break;
                    }
                case LabelPosition.InsideEnd:
                    {
                        location = labelText.GetAnchor(0.5f, out angle);
                        double radians = angle * Math.PI / 180d;
                        // The box is pulled back by its width times the cosine in the right half
                        // and by its height times the sine between 0 and 180 degrees.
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
                case LabelPosition.OutsideEnd:
                default:
                    {
                        location = labelText.GetAnchor(0.5f, out angle);

                        // Between 67.5 and 112.5 degrees the box slides left linearly, so at 90 it
                        // sits half its width left of the anchor. From 112.5 to 247.5 it sits
                        // fully left, then slides back by 292.5.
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

                        // From 0 to 180 degrees the layout's vertical offset is added. From 180 to
                        // 225 the shift runs from half to full height (0.5h at 180, h at 225),
                        // from 225 to 315 it is full height, and past 315 it returns to half
                        // height at 360.
                        if (angle >= 0f && angle <= 180f)
                        {
                            location.Y += labelText.GetVerticalOffset();
                        }
                        else if (angle > 180f && angle < 225f)
                        {
                            location.Y = location.Y - (angle - 135f) * size.Height / 90f;
                        }
                        else if (angle >= 225f && angle <= 315f)
                        {
                            location.Y = location.Y - size.Height;
                        }
                        else if (angle > 315f && angle <= 360f)
                        {
                            location.Y = location.Y - size.Height + (angle - 315f) * size.Height / 90f;
                        }
                        break;
                    }
            }

            RectangleF rect = new RectangleF(location, size);
            // Stored on the data label so MeasureLabelOverflow can read it later.
            label.Bounds = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            labelBounds.Add(rect);
        }
        return labelBounds;
    }

    private static SizeF MeasureLabelOverflow(RectangleF area, ChartSeries series)
    {
        SizeF overflow = new SizeF(0f, 0f);
        for (int i = 0; i < series.GetPoints().Count; i++)
        {
            DataPoint point = series.GetPoints().GetPoint(i);
            DataLabel label = point.GetDataLabel();
            LabelPosition position = label.GetPosition();
            // Only labels at Auto, BestFit or Outside count toward overflow.
            if (position == LabelPosition.Auto || position == LabelPosition.BestFit || position == LabelPosition.Outside)
            {
                // Each axis keeps the largest protrusion of any one label on any side. Left 10 and
                // right 25 give a width of 25, which LayoutPieChart then removes from both sides.
                ExpandOverflow(area, label.Bounds, ref overflow);
            }
        }
        return overflow;
    }

    private static SizeF MeasureLabelOverflow(Rectangle area, ChartSeries series)
    {
        RectangleF areaF = new RectangleF(area.X, area.Y, area.Width, area.Height);
        return MeasureLabelOverflow(areaF, series);
    }

    private static void ExpandOverflow(RectangleF area, RectangleF label, ref SizeF overflow)
    {
        // Labels never placed, with zero or negative size, are skipped.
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
