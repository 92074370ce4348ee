/*
 * Draws and measures the value axis of a radar chart. DrawRadialSeries draws one spoke per
 * category from the center of the bounds, labels the values that sit one major unit from a
 * neighbour along the upward spoke, and then draws major and minor tick marks across every spoke
 * through DrawRadialTick. MeasureAxisLabel runs a similar filter over the axis values to find the
 * widest and tallest label, adds room for the tick marks and stores the result in the axis
 * LabelWidth and LabelHeight.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct DashPainter
{
    /// <summary>
    /// Draws the spokes, value labels and tick marks of a radar value axis.
    /// </summary>
    internal static void DrawRadialSeries(RenderContext context, SeriesCollection seriesCollection, ValueAxis axis, Rectangle bounds)
    {
        if (MathUtil.IsEmpty(bounds))
            return;
        if (!axis.IsVisible())
            return;

        DataSeries series = seriesCollection.GetItem(0);
        CellStyle5 textStyle = axis.GetTextStyle();
        DataPoint3 firstPoint = series.GetDataPoints().GetItem(0);
        bool useSourceFormat = false;
        // Source-linked formatting needs a first data point to take the number format from, so a
        // missing point leaves the axis text style in charge.
        if (textStyle.IsSourceLinked() && firstPoint != null)
            useSourceFormat = true;

        // The spoke count is the size of the largest category group, and the full circle is split
        // evenly among the spokes.
        int count = LayoutEngine2.GetMaxGroupSize(seriesCollection.GetCategories());
        double step = 6.283185307179586 / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        PointF center = new PointF((float)centerX, (float)centerY);
        // The angle starts one step past straight up so the first decrement puts the first spoke
        // at π/2; with four categories the spokes point up, right, down and left, going clockwise
        // on screen because y is subtracted.
        double angle = 1.5707963267948966 + step;
        // The radius comes from the width alone, halved with integer division, so a width of 201
        // gives 100.
        double radius = bounds.Width / 2;

        for (int spoke = 0; spoke < count; spoke++)
        {
            angle -= step;
            double endX = centerX + radius * Math.Cos(angle);
            double endY = centerY - radius * Math.Sin(angle);
            PointF end = new PointF((float)endX, (float)endY);
            StrokeDrawer.DrawLine(context, end, center, axis.GetLineStroke());
        }

        ArrayList values = axis.Values;
        // Sorting puts values that are close together next to each other, so the gap test below
        // compares consecutive values.
        values.Sort();
        double maximum = axis.GetMaximum();
        double minimum = axis.GetMinimum();
        double majorUnit = axis.GetMajorUnit();
        double minorUnit = axis.GetMinorUnit();

        if (axis.IsVisible() && axis.GetLabelPosition() != ItemKind.None)
        {
            for (int index = 0; index < values.Count; index++)
            {
                double rawValue = Convert.ToDouble(values[index]);
                double value = axis.IsLogarithmic() ? MathUtil.ToLogValue(rawValue) : rawValue;

                bool atMajorStep;
                // From index 2 on, a value is kept when it sits exactly one major unit from the
                // previous entry; indexes 0 and 1 are compared with the next entry instead, and a
                // lone last entry is always kept.
                if (index - 1 > 0)
                    atMajorStep = Math.Abs(MathUtil.Subtract(rawValue, Convert.ToDouble(values[index - 1]))) == majorUnit;
                else
                    atMajorStep = index + 1 >= values.Count
                        || Math.Abs(MathUtil.Subtract(rawValue, Convert.ToDouble(values[index + 1]))) == majorUnit;
                if (!atMajorStep)
                    continue;

                // The label distance is linear in the raw value: with radius 100, minimum 0 and
                // maximum 50, a value of 25 sits 50 units above the center.
                double distance = Math.Abs(rawValue - minimum);
                double offset = radius * distance / (maximum - minimum);
                // Labels always sit on the vertical spoke, since the cosine of π/2 is zero and the
                // sine is one.
                double labelX = centerX + offset * Math.Cos(1.5707963267948966);
                double labelY = centerY - offset * Math.Sin(1.5707963267948966);

                string text = FormatCellValue(axis, value);
                Color color = axis.GetTextStyle().GetFontColor();
                color = TextFormatter.GetFormatColor(value, axis.GetTextStyle().GetNumberFormat(), color);
                // Source-linked labels replace both the text and the color with the first data
                // point's format, starting from the color already computed.
                if (useSourceFormat)
                {
                    text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, firstPoint.GetNumberFormat(), firstPoint.HasCustomFormat());
                    color = TextFormatter.GetFormatColor(value, firstPoint.GetNumberFormat(), color);
                }

                Font font = axis.GetTextStyle().GetFont();
                int rotation = axis.GetTextStyle().GetRotation();
                Size textSize = TextMeasurer.MeasureText(axis.GetChart().GetWorkbook(), text, rotation, font,
                    new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
                // The label is moved left of the spoke by its own width plus 1.1% of the chart
                // width, and centered vertically on the value's position.
                labelX = labelX - textSize.Width - axis.GetChart().GetWidth() * 0.011;
                labelY -= textSize.Height / 2;
                Rectangle labelBounds = new Rectangle((int)labelX, (int)labelY, textSize.Width, textSize.Height);
                DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
            }
        }

        ValueAxis tickAxis = axis;
        // When this axis is the chart's secondary axis, the raw limit and unit properties are
        // used, converted to log scale for logarithmic axes; otherwise the getters supply them.
        if (tickAxis.GetChart().UsesSecondaryAxis && object.ReferenceEquals(tickAxis, tickAxis.GetChart().GetSecondaryAxis()))
        {
            maximum = tickAxis.IsLogarithmic() ? MathUtil.ToLogScale(tickAxis.MaximumValue) : tickAxis.MaximumValue;
            minimum = tickAxis.IsLogarithmic() ? MathUtil.ToLogScale(tickAxis.MinimumValue) : tickAxis.MinimumValue;
            majorUnit = tickAxis.IsLogarithmic() ? MathUtil.ToLogScale(tickAxis.MajorUnitValue) : tickAxis.MajorUnitValue;
            minorUnit = tickAxis.IsLogarithmic() ? MathUtil.ToLogScale(tickAxis.MinorUnitValue) : tickAxis.MinorUnitValue;
        }
        else
        {
            maximum = tickAxis.GetMaximum();
            minimum = tickAxis.GetMinimum();
            majorUnit = tickAxis.GetMajorUnit();
            minorUnit = tickAxis.GetMinorUnit();
        }

        if (majorUnit > 0d)
        {
            // The first ring is one major unit above the minimum, so no tick is drawn at the
            // center itself.
            for (double mark = minimum + majorUnit; mark <= maximum; mark = MathUtil.AddStep(mark, majorUnit))
            {
                double distance = Math.Abs(mark - minimum);
                double tickRadius = radius * distance / (maximum - minimum);
                // Every ring restarts at the upward spoke and steps clockwise the same way as the
                // spoke loop, so the ticks land on the spokes.
                angle = 1.5707963267948966;
                for (int spoke = 0; spoke < count; spoke++)
                {
                    // Major ticks also need a visible major tick format, which minor ticks do not
                    // check.
                    if (!tickAxis.GetMajorTickFormat().IsHidden()
                        && tickAxis.GetMajorTickMark() != Alignment3.None
                        && !tickAxis.GetAxisLine().IsHidden()
                        && tickAxis.IsVisible())
                    {
                        DrawRadialTick(context, tickAxis, centerX, centerY, tickRadius, tickAxis.GetMajorTickLength(), angle);
                    }
                    angle -= step;
                }
            }
        }

        if (minorUnit > 0d)
        {
            for (double mark = minimum + minorUnit; mark <= maximum; mark = MathUtil.AddStep(mark, minorUnit))
            {
                double distance = Math.Abs(mark - minimum);
                double tickRadius = radius * distance / (maximum - minimum);
                angle = 1.5707963267948966;
                for (int spoke = 0; spoke < count; spoke++)
                {
                    if (!tickAxis.GetAxisLine().IsHidden()
                        && tickAxis.GetMinorTickMark() != Alignment3.None
                        && tickAxis.IsVisible())
                    {
                        DrawRadialTick(context, tickAxis, centerX, centerY, tickRadius, tickAxis.GetMinorTickLength(), angle);
                    }
                    angle -= step;
                }
            }
        }
    }

    /// <summary>
    /// Draws one tick mark crossing a spoke at the given distance from the center.
    /// </summary>
    private static void DrawRadialTick(RenderContext context, ValueAxis axis, double centerX, double centerY, double tickRadius, double length, double angle)
    {
        // Both endpoints lie at the same distance from the center, rotated by
        // ±atan(length/radius), so the tick is a chord that crosses the spoke at right angles and
        // reaches length units on each side. With a radius of 40 and a length of 3, the ends sit 3
        // units either side of the spoke point.
        double halfAngle = Math.Atan(length / tickRadius);
        double reach = Math.Sqrt(Math.Pow(tickRadius, 2d) + Math.Pow(length, 2d));
        double startX = centerX + reach * Math.Cos(angle + halfAngle);
        double startY = centerY - reach * Math.Sin(angle + halfAngle);
        PointF start = new PointF((float)startX, (float)startY);
        double endX = centerX + reach * Math.Cos(angle - halfAngle);
        double endY = centerY - reach * Math.Sin(angle - halfAngle);
        PointF end = new PointF((float)endX, (float)endY);
        StrokeDrawer.DrawLine(context, start, end, axis.GetLineStroke());
    }

    /// <summary>
    /// Measures the largest value label of the axis and stores the result on the axis.
    /// </summary>
    internal static Size MeasureAxisLabel(RenderContext context, ValueAxis axis, DataSeries series, bool vertical)
    {
        // An axis that is hidden, has no labels, or lies in a plot area with manual layout takes
        // no space.
        if (!axis.IsVisible())
            return new Size(0, 0);
        if (axis.GetLabelPosition() == ItemKind.None)
            return new Size(0, 0);
        if (axis.GetChart().GetPlotArea().IsManualLayout())
            return new Size(0, 0);

        DataPoint3 firstPoint = series.GetDataPoints().GetItem(0);
        ElementKind2 kind = series.GetKind();
        CellStyle5 textStyle = axis.GetTextStyle();
        // The number format and the custom-format flag are read once from the first point and stay
        // null or false when there is no point.
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
        bool customFormat = firstPoint != null && firstPoint.HasCustomFormat();
        bool useSourceFormat = false;
        if (textStyle.IsSourceLinked() && firstPoint != null)
            useSourceFormat = true;

        int width = 0;
        int height = 0;
        ArrayList values = axis.Values;
        double majorUnit = axis.IsLogarithmic() ? MathUtil.ToLogScale(axis.GetDisplayMajorUnit()) : axis.GetDisplayMajorUnit();
        double tolerance = 1e-10;

        for (int index = 0; index < values.Count; index++)
        {
            double rawValue = Convert.ToDouble(values[index]);
            double value = axis.IsLogarithmic() ? MathUtil.ToLogValue(rawValue) : rawValue;

            // Values are skipped by the same neighbour rule as the drawn labels: previous entry
            // from index 2 on, next entry for the first two.
            if (index - 1 > 0)
            {
                double gap = Math.Abs(MathUtil.Subtract(rawValue, Convert.ToDouble(values[index - 1])));
                if (Math.Abs(MathUtil.Subtract(majorUnit, gap)) / majorUnit > 1e+10)
                    continue;
            }
            else if (index + 1 < values.Count)
            {
                double gap = Math.Abs(MathUtil.Subtract(rawValue, Convert.ToDouble(values[index + 1])));
                if (Math.Abs(MathUtil.Subtract(majorUnit, gap)) / tolerance > 1e+10)
                    continue;
            }

            // For series of a kind that LayoutEngine2.IsDelimiter accepts, the value is divided by
            // 100 and the format is replaced, after the neighbour test has used the raw value.
            if (LayoutEngine2.IsDelimiter(kind))
            {
                value /= 100d;
                numberFormat = RecordTableEnumerator.b("", 15);
            }

            // Linear axes scale the value by ten to the display-unit power before formatting, so a
            // power of 3 turns 2.5 into 2500.
            if (!axis.IsLogarithmic())
                value = value * Math.Pow(10d, (int)axis.GetDisplayUnit().GetPower());

            string text;
            if (useSourceFormat)
                text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, numberFormat, customFormat);
            else
                text = FormatCellValue(axis, value);

            // Labels are measured against the plot area bounds, not the axis bounds.
            Rectangle plotBounds = axis.GetChart().GetPlotArea().Bounds;
            Size textSize = TextMeasurer.MeasureText(axis.GetChart().GetWorkbook(), text, textStyle.GetRotation(), textStyle.GetFont(),
                new SizeF(plotBounds.Width, plotBounds.Height), TextAlignment.Center, TextAlignment.Center);
            // Width and height are tracked separately, so the result can combine the widest label
            // with a taller one.
            if (textSize.Width > width)
                width = textSize.Width;
            if (textSize.Height > height)
                height = textSize.Height;
        }

        // Twice the major tick length, rounded, is added along the measured direction; a tick
        // length of 5 adds 10 to the width when vertical is false.
        if (!vertical)
            width += (int)(2 * axis.GetMajorTickLength() + 0.5);
        else
            height += (int)(2 * axis.GetMajorTickLength() + 0.5);

        axis.LabelWidth = width;
        axis.LabelHeight = height;
        return new Size(width, height);
    }
}
