/*
 * Draws the axis of a radar chart into a rectangle, and measures the space its value labels need.
 * DrawRadarSeries draws one spoke per category from the centre, labels the value positions along
 * the upward spoke, then draws major and minor tick marks across every spoke. ComputeLabelBounds
 * measures those same labels, keeps the largest width and height, and stores them on the axis.
 * Both methods read the axis Values list. DrawRadarSeries sorts that list in place, while
 * ComputeLabelBounds uses it in whatever order it holds.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    internal static void DrawRadarSeries(RenderContext A_0, Calendar A_1, CellContext2 A_2, Rectangle A_3)
    {
        if (MathHelper.IsEmpty(A_3))
        {
            return;
        }
        if (!A_2.IsVisible())
        {
            return;
        }

        CellFormat3 format = A_1.GetFormat(0);
        ChartArea area = A_2.GetChartArea();
        LabelStyle style = A_2.GetLabelStyle();
        DataPoint point = format.GetDataPoints().GetItem(0);
        // Source-linked formatting is used only when the label style asks for it and the first
        // format has a first data point to take the number format from.
        bool linkedFormat = false;
        if (style.IsLinkedToSource() && point != null)
        {
            linkedFormat = true;
        }

        int spokeCount = SeriesFactory.GetCount(A_1.GetCategoryValues());
        // The full circle (2π) is split evenly among the categories. With 4 categories the step is
        // π/2, so the spokes point up, right, down and left.
        double step = 6.283185307179586 / spokeCount;
        double centerX = A_3.X + A_3.Width / 2d;
        double centerY = A_3.Y + A_3.Height / 2d;
        PointF center = new PointF((float)centerX, (float)centerY);
        // Starts one step past straight up (π/2) because the loop subtracts the step before its
        // first use, so the first spoke points straight up. Lowering the angle while subtracting
        // the sine from Y turns the spokes clockwise on screen.
        double angle = 1.5707963267948966 + step;
        double radius = A_3.Width / 2;

        for (int spoke = 0; spoke < spokeCount; spoke++)
        {
            angle -= step;
            double spokeX = centerX + radius * Math.Cos(angle);
            double spokeY = centerY - radius * Math.Sin(angle);
            PointF end = new PointF((float)spokeX, (float)spokeY);
            A_2.GetLineRenderer().DrawLine(end, center);
        }

        // Sorting makes neighbouring entries adjacent scale values, so the gap checks below
        // compare real steps.
        A_2.Values.Sort();
        double maximum = A_2.GetMaximum();
        double minimum = A_2.GetMinimum();
        double majorUnit = A_2.GetMajorUnit();
        ArrayList values = A_2.Values;

        if (A_2.IsVisible() && A_2.GetAxisKind() != AxisKind2.None)
        {
            for (int index = 0; index < A_2.Values.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue = A_2.IsLogScale() ? A_2.FromLog(value) : value;

                bool drawLabel;
                // From index 2 on, an entry is compared with the one before it. Indexes 0 and 1
                // are compared with the next entry, and a lone entry with no next entry is always
                // labelled.
                if (index - 1 > 0)
                {
                    // A label is drawn only when the gap equals the major unit exactly. With
                    // values 0, 20, 40 and a major unit of 20, each gap is 20, so every value gets
                    // a label.
                    drawLabel = Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                else
                {
                    drawLabel = index + 1 >= values.Count
                        || Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                if (!drawLabel)
                {
                    continue;
                }

                // The value's share of the min-to-max range, scaled to the radius, gives its
                // distance from the centre.
                double distance = radius * Math.Abs(value - minimum) / (maximum - minimum);
                // At π/2 the cosine is 0 and the sine is 1, so the label anchor sits on the upward
                // spoke, distance pixels above the centre.
                double labelX = centerX + distance * Math.Cos(1.5707963267948966);
                double labelY = centerY - distance * Math.Sin(1.5707963267948966);
                string text = FormatCellValue(A_2, (object)labelValue);
                Color color = A_2.GetLabelStyle().GetColor();
                color = TextFormatter3.ResolveColor((object)labelValue, A_2.GetLabelStyle().GetNumberFormat(), color);
                // Linked formatting replaces both the text and its colour with the data point's
                // number format.
                if (linkedFormat)
                {
                    text = TextFormatter3.FormatValue(area.GetFormatProvider(), (object)labelValue, point.GetNumberFormat(), point.IsFormatLinked());
                    color = TextFormatter3.ResolveColor((object)labelValue, point.GetNumberFormat(), color);
                }

                Font font = A_2.GetLabelStyle().GetFont();
                int rotation = A_2.GetLabelStyle().GetRotation();
                Size size = TextMeasurer2.MeasureText(A_2.GetChartArea().GetMeasureContext(), text, rotation, font, A_3.Size, Alignment4.Center, Alignment4.Center);
                // Moves the label fully to the left of the spoke, with a gap of 1.1% of the chart
                // area width, and centres it vertically on the anchor.
                labelX = labelX - size.Width - A_2.GetChartArea().GetWidth() * 0.011;
                labelY -= size.Height / 2;
                Rectangle bounds = new Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
                DrawRotatedText(A_0, bounds, text, rotation, font, color, Alignment4.Center, Alignment4.Center);
            }
        }

        CellContext2 axis = A_2;
        double max;
        double min;
        double major;
        double minor;
        // When the chart area uses the source scale and this axis is its value axis, the stored
        // raw limits and units are used, moved into log space if the axis is logarithmic.
        // Otherwise the computed scale is used.
        if (axis.GetChartArea().UsesSourceScale && ReferenceEquals(axis, axis.GetChartArea().GetValueAxis()))
        {
            max = axis.IsLogScale() ? axis.ToLog(axis.MaxValue) : axis.MaxValue;
            min = axis.IsLogScale() ? axis.ToLog(axis.MinValue) : axis.MinValue;
            major = axis.IsLogScale() ? axis.ToLog(axis.MajorUnitValue) : axis.MajorUnitValue;
            minor = axis.IsLogScale() ? axis.ToLog(axis.MinorUnitValue) : axis.MinorUnitValue;
        }
        else
        {
            max = axis.GetMaximum();
            min = axis.GetMinimum();
            major = axis.GetMajorUnit();
            minor = axis.GetMinorUnit();
        }

        if (major > 0d)
        {
            // Starts one unit past the minimum, so no tick is drawn at the centre.
            for (double tick = min + major; tick <= max; tick = MathHelper.Add(tick, major))
            {
                double distance = radius * Math.Abs(tick - min) / (max - min);
                // Each tick ring walks the spokes in the same order as the first loop, starting
                // straight up.
                angle = 1.5707963267948966;
                for (int spoke = 0; spoke < spokeCount; spoke++)
                {
                    if (!axis.GetTickLine().IsHidden()
                        && axis.GetMajorTickMark() != EdgeKind.None
                        && !axis.GetAxisLine().IsHidden()
                        && axis.IsVisible())
                    {
                        // The two endpoints sit at the same radius, turned ±atan(tick length /
                        // distance) from the spoke. This gives a segment across the spoke that
                        // reaches tick length on each side. With distance 40 and tick length 3,
                        // halfAngle ≈ 0.0749 rad and length ≈ 40.11.
                        double halfAngle = Math.Atan(axis.GetTickLength() / distance);
                        double length = Math.Sqrt(Math.Pow(distance, 2d) + Math.Pow((double)axis.GetTickLength(), 2d));
                        PointF start = new PointF(
                            (float)(centerX + length * Math.Cos(angle + halfAngle)),
                            (float)(centerY - length * Math.Sin(angle + halfAngle)));
                        PointF end = new PointF(
                            (float)(centerX + length * Math.Cos(angle - halfAngle)),
                            (float)(centerY - length * Math.Sin(angle - halfAngle)));
                        axis.GetLineRenderer().DrawLine(start, end);
                    }
                    angle -= step;
                }
            }
        }

        if (!(minor > 0d))
        {
            return;
        }
        // Minor ticks follow the same geometry as major ticks, but use the minor unit and minor
        // tick length and do not check the tick line.
        for (double tick = min + minor; tick <= max; tick = MathHelper.Add(tick, minor))
        {
            double distance = radius * Math.Abs(tick - min) / (max - min);
            angle = 1.5707963267948966;
            for (int spoke = 0; spoke < spokeCount; spoke++)
            {
                if (!axis.GetAxisLine().IsHidden()
                    && axis.GetMinorTickMark() != EdgeKind.None
                    && axis.IsVisible())
                {
                    double halfAngle = Math.Atan(axis.GetMinorTickLength() / distance);
                    double length = Math.Sqrt(Math.Pow(distance, 2d) + Math.Pow((double)axis.GetMinorTickLength(), 2d));
                    PointF start = new PointF(
                        (float)(centerX + length * Math.Cos(angle + halfAngle)),
                        (float)(centerY - length * Math.Sin(angle + halfAngle)));
                    PointF end = new PointF(
                        (float)(centerX + length * Math.Cos(angle - halfAngle)),
                        (float)(centerY - length * Math.Sin(angle - halfAngle)));
                    axis.GetLineRenderer().DrawLine(start, end);
                }
                angle -= step;
            }
        }
    }

    /// <summary>
    /// Returns an empty size when the axis is hidden, has no axis kind, or its plot area is empty.
    /// Otherwise it returns the largest label width and height, with tick room added, and also
    /// writes them to LabelWidth and LabelHeight.
    /// </summary>
    internal static Size ComputeLabelBounds(RenderContext A_0, CellContext2 A_1, CellFormat3 A_2, bool A_3)
    {
        if (!A_1.IsVisible())
        {
            return new Size(0, 0);
        }
        if (A_1.GetAxisKind() == AxisKind2.None)
        {
            return new Size(0, 0);
        }
        if (A_1.GetChartArea().GetPlotArea().IsEmpty())
        {
            return new Size(0, 0);
        }

        ChartArea area = A_1.GetChartArea();
        DataPoint point = A_2.GetDataPoints().GetItem(0);
        CellKind4 kind = A_2.GetCellKind();
        LabelStyle style = A_1.GetLabelStyle();
        string numberFormat = point != null ? point.GetNumberFormat() : null;
        bool formatLinked = point != null && point.IsFormatLinked();
        bool linkedFormat = false;
        if (style.IsLinkedToSource() && point != null)
        {
            linkedFormat = true;
        }

        int width = 0;
        int height = 0;
        ArrayList values = A_1.Values;

        if (A_1.IsLogScale())
        {
            A_1.ToLog(A_1.GetScaleMinimum());
        }
        else
        {
            A_1.GetScaleMinimum();
        }
        if (A_1.IsLogScale())
        {
            A_1.ToLog(A_1.GetScaleMaximum());
        }
        else
        {
            A_1.GetScaleMaximum();
        }

        // On a log axis the major unit is moved into log space, so it compares directly with the
        // gaps between the stored values.
        double majorUnit = A_1.IsLogScale() ? A_1.ToLog(A_1.GetScaleMajorUnit()) : A_1.GetScaleMajorUnit();
        double tolerance = 1e-10;

        for (int index = 0; index < A_1.Values.Count; index++)
        {
            double value = Convert.ToDouble(values[index]);
            double labelValue = A_1.IsLogScale() ? A_1.FromLog(value) : value;

            if (index - 1 > 0)
            {
                // An entry is skipped when its gap differs from the major unit by more than 1e10
                // times the major unit. Indexes 0 and 1 are tested against the next entry, and a
                // lone entry is always measured.
                if (Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index - 1]))))) / majorUnit > 1e+10)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count)
            {
                if (Math.Abs(MathHelper.Subtract(majorUnit, Math.Abs(MathHelper.Subtract(value, Convert.ToDouble(values[index + 1]))))) / tolerance > 1e+10)
                {
                    continue;
                }
            }

            // Percent kinds are measured as fractions with no number format. A value of 50 becomes
            // 0.5.
            if (SeriesFactory.IsPercentKind(kind))
            {
                labelValue /= 100d;
                numberFormat = "";
            }

            if (!A_1.IsLogScale())
            {
                // Applies the display unit's power of ten. With a power of 3, a value of 2.5 is
                // measured as 2500.
                labelValue = labelValue * Math.Pow(10d, (double)(int)A_1.GetDisplayUnit().GetPower());
            }

            string text;
            if (linkedFormat)
            {
                text = TextFormatter3.FormatValue(area.GetFormatProvider(), (object)labelValue, numberFormat, formatLinked);
            }
            else
            {
                text = FormatCellValue(A_1, (object)labelValue);
            }

            // Every label is measured with the style's rotation and font, bounded by the plot area
            // size. Only the largest width and height are kept.
            Size size = TextMeasurer2.MeasureText(A_1.GetChartArea().GetMeasureContext(), text, style.GetRotation(), style.GetFont(), A_1.GetChartArea().GetPlotArea().Bounds.Size, Alignment4.Center, Alignment4.Center);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }

        // Room for tick marks on both sides of the axis is added to the height when the flag is
        // set, or to the width otherwise. Adding 0.5 before the int cast rounds the result. A tick
        // length of 3.3 adds 7.
        if (A_3)
        {
            height += (int)(2 * A_1.GetTickLength() + 0.5);
        }
        else
        {
            width += (int)(2 * A_1.GetTickLength() + 0.5);
        }

        A_1.LabelWidth = width;
        A_1.LabelHeight = height;
        return new Size(width, height);
    }
}
