/*
 * Measures the largest label box an axis needs for its tick values, and grows a size by steps
 * while halving a width. MeasureCell returns an empty size when the axis, its tick labels or the
 * chart text area are hidden. Otherwise it formats each tick, measures the rotated text and keeps
 * the widest and tallest results. It then adds padding on one side and stores the totals in the
 * axis's LabelWidth and LabelHeight.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelLayout2
{
    internal static Size MeasureCell(RenderContext2 context, AxisScale axis, DataSeries series, bool addToHeight)
    {
        if (!axis.IsVisible())
        {
            return new Size(0, 0);
        }
        if (axis.GetTickLabelPosition() == ValueKind8.None)
        {
            return new Size(0, 0);
        }
        if (axis.GetChart().GetTextArea().IsHidden())
        {
            return new Size(0, 0);
        }

        ChartModel chart = axis.GetChart();
        DataPoint2 firstPoint = series.GetDataPoints().GetAt(0);
        TokenKind chartType = series.GetChartType();
        LabelStyle labelStyle = axis.GetLabelStyle();
        // firstPoint can be null, so the format falls back to an empty string, the local flag to
        // false, and source-linked formatting stays off.
        string pointFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool pointFormatFlag = firstPoint != null && firstPoint.UsesLocalFormat();
        bool usePointFormat = false;
        if (labelStyle.IsSourceLinked() && firstPoint != null)
        {
            usePointFormat = true;
        }

        int width = 0;
        int height = 0;
        ArrayList tickValues = axis.TickValues;

        if (axis.IsLogScale())
        {
            axis.ApplyLogBase(axis.GetMinimum());
        }
        else
        {
            axis.GetMinimum();
        }

        if (axis.IsLogScale())
        {
            axis.ApplyLogBase(axis.GetMaximum());
        }
        else
        {
            axis.GetMaximum();
        }

        double majorUnit = axis.IsLogScale() ? axis.ApplyLogBase(axis.GetMajorUnit()) : axis.GetMajorUnit();
        double tolerance = 1e-10;
        Color color = default(Color);

        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double tick = Convert.ToDouble(tickValues[index]);
            double value = axis.IsLogScale() ? axis.ToLogScale(tick) : tick;

            // The first two ticks are checked against the next tick and later ticks against the
            // previous one; a tick whose gap differs too much from majorUnit is skipped and not
            // measured.
            if (index - 1 > 0)
            {
                double previous = Convert.ToDouble(tickValues[index - 1]);
                if (Math.Abs(ShapeGeometry2.SubtractRounded(majorUnit, Math.Abs(ShapeGeometry2.SubtractRounded(tick, previous)))) / majorUnit > 1e+10)
                {
                    continue;
                }
            }
            else if (index + 1 < tickValues.Count)
            {
                double next = Convert.ToDouble(tickValues[index + 1]);
                if (Math.Abs(ShapeGeometry2.SubtractRounded(majorUnit, Math.Abs(ShapeGeometry2.SubtractRounded(tick, next)))) / tolerance > 1e+10)
                {
                    continue;
                }
            }

            // For chart types this test accepts, the value is divided by 100, so 45 becomes 0.45,
            // and the point format is replaced.
            if (AxisLabelLayout.IsIdentifierStart(chartType))
            {
                value /= 100d;
                pointFormat = RecordTableEnumerator.b("", 10);
            }

            string text = "";
            // Linear axes multiply by ten to the display unit's power, cast to int: a power of 3
            // turns 2.5 into 2500.
            if (!axis.IsLogScale())
            {
                value = value * Math.Pow(10d, (double)(int)axis.GetDisplayUnit().GetPower());
            }
            color = labelStyle.GetFontColor();

            if (usePointFormat)
            {
                text = CellRenderer3.FormatValue(chart.GetWorkbook(), (object)value, pointFormat, pointFormatFlag);
                color = CellRenderer3.ResolveColor((object)value, pointFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, (object)value);
                color = CellRenderer3.ResolveColor((object)value, labelStyle.GetNumberFormat(), color);
            }

            Size size = TextMeasurer3.MeasureString(axis.GetChart().GetRenderer(), text, labelStyle.GetFont(), labelStyle.GetRotationAngle(), axis.GetChart().GetTextArea().Font.Size, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }

        // Padding is doubled, rounded to the nearest int and added to one side only: padding 2.3
        // gives (int)(4.6 + 0.5) = 5.
        if (addToHeight)
        {
            height += (int)(2 * axis.GetLabelPadding() + 0.5);
        }
        else
        {
            width += (int)(2 * axis.GetLabelPadding() + 0.5);
        }

        axis.LabelWidth = width;
        axis.LabelHeight = height;
        return new Size(width, height);
    }

    /// <summary>
    /// Size is a value type, so only the returned size carries the growth. If result.Width is below
    /// area.Width, each call adds one step to Width when angle is 90 and to Height otherwise, then
    /// halves area.Width. It recurses only while the halved width is below minimum. With angle 90,
    /// area 200, result 50, step 30 and minimum 120, the values go to 80 and 100, then 110 and 50,
    /// and 110 is returned.
    /// </summary>
    internal static Size SplitRectangle(Size area, Size result, Size step, int minimum, int angle)
    {
        if (angle == 90)
        {
            if (result.Width < area.Width)
            {
                result.Width += step.Width;
                area.Width = area.Width / 2;
                if (area.Width < minimum)
                {
                    result = SplitRectangle(area, result, step, minimum, angle);
                }
            }
        }
        else
        {
            if (result.Width < area.Width)
            {
                result.Height += step.Height;
                area.Width = area.Width / 2;
                if (area.Width < minimum)
                {
                    result = SplitRectangle(area, result, step, minimum, angle);
                }
            }
        }
        return result;
    }
}
