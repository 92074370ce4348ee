/*
 * Lays out one series as horizontal bars inside a plot rectangle and later places each bar's data
 * label. LayoutColumns derives every bar's rectangle from the category slot size, the overlap and
 * gap percentages and the value-axis range. It clips each bar to the bounds, passes error-bar
 * anchors to the error-bar series, styles the point through ArrangeCell and returns one entry per
 * kept bar. DrawEntries takes that list afterwards, so layout must run first. For each entry it
 * resolves the series through the area's layout engine and has PlaceLabel position and draw the
 * label beside the bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    /// <summary>
    /// Returns object[4] entries holding the series index, the point index, the clipped RectangleF
    /// and an isPositive flag. Blank, out-of-bounds and over-clipped points produce no entry.
    /// </summary>
    internal static ArrayList LayoutColumns(RenderContext context, ChartArea area, DataSeries2 series, Rectangle bounds, float origin, double crossValue, int categoryCount)
    {
        AxisKind axisKind = series.GetAxis();
        ElementKind2 elementKind = ElementKind2.Bar;
        LayoutEngine layout = area.GetLayout();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.GetPrimaryCategoryAxis();
            valueAxis = area.GetPrimaryValueAxis();
            groupCount = layout.CountSeries(AxisKind.Primary, ElementKind2.Bar);
        }
        else
        {
            categoryAxis = area.GetSecondaryCategoryAxis();
            valueAxis = area.GetSecondaryValueAxis();
            groupCount = layout.CountSeries(AxisKind.Secondary, ElementKind2.Bar);
        }

        // A vertical category axis goes to the overload without categoryCount, so the rest of this
        // method handles only horizontal bars.
        if (categoryAxis.GetOrientation() == Orientation3.Vertical)
        {
            return LayoutColumns(context, area, series, bounds, origin, crossValue);
        }

        // On logarithmic axes the maximum, minimum and cross value are all transformed, so the
        // length below is linear in transformed space.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        if (valueAxis.IsLogarithmic())
        {
            crossValue = valueAxis.Transform(crossValue);
        }

        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();

        // Between categories, each category owns a full slot. Otherwise categories sit on slot
        // boundaries, so n categories span n-1 slots, and one category is forced to one slot to
        // avoid dividing by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || area.IsBetweenCategories())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        // A series not counted among this axis's bar series gets an empty list instead of a slot
        // position.
        int seriesIndex = layout.IndexOfSeries(series, axisKind, new ElementKind2[] { elementKind });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int index = series.GetIndex();
        ValueList points = series.GetPoints();
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.GetAt(i);
            // The slot holds groupCount bars, shortened by the overlaps, plus one gap. For
            // example, slotHeight 100, two series, overlap 0 and gap 150% give 100 / (2 - 0 + 1.5)
            // = 28.57 per bar, a 42.86 gap, and an offset of 28.57 for series index 1.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * i + gapHeight / 2f + offset;
            if (!categoryAxis.IsBetweenCategories() && !area.IsBetweenCategories())
            {
                // Categories placed on boundaries are centred on the slot edge, so the bar group
                // moves back half a slot.
                top -= (float)(slotHeight / 2d);
            }
            // On a non-reversed category axis the first category is at the bottom, so top is
            // mirrored and then raised by barHeight to become the upper edge.
            if (categoryAxis.IsReversed())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            // Blank points are skipped only after top is computed, so the loop index i still
            // matches the category slot.
            if (point == null || point.IsBlank())
            {
                continue;
            }

            double value = point.GetValue();
            // The length is signed: positive when the value lies below the cross value.
            float length = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Width;
            // isZero is recorded before the sign is normalised. A zero-length bar still gets an
            // entry but skips ArrangeCell.
            bool isZero = length == 0f;

            PlotSeries errorBars = series.GetErrorBars();
            PointF anchor = new PointF(origin, top + barHeight / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBars != null)
            {
                // Custom reads per-point plus and minus amounts, using 0 when a list is shorter
                // than the point index. Fixed uses one amount for both sides. Percentage scales
                // |value|, e.g. 10 with value -40 gives 4.
                switch (errorBars.Kind())
                {
                    case LabelPosition2.Custom:
                        plus = errorBars.Labels().Count > i ? errorBars.ConvertToDouble(errorBars.Labels()[i]) : 0d;
                        minus = errorBars.MinusValues().Count > i ? errorBars.ConvertToDouble(errorBars.MinusValues()[i]) : 0d;
                        break;
                    case LabelPosition2.Fixed:
                        plus = errorBars.Opacity();
                        minus = plus;
                        break;
                    case LabelPosition2.Percentage:
                        plus = errorBars.Opacity() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }
                plusLength = (float)plus / (float)(maximum - minimum) * bounds.Width;
                minusLength = (float)minus / (float)(maximum - minimum) * bounds.Width;
                // The error-bar anchor moves from the origin to the bar's far end, mirrored on a
                // reversed value axis.
                if (valueAxis.IsReversed())
                {
                    anchor.X += length;
                }
                else
                {
                    anchor.X -= length;
                }
                errorBars.AddPoint(anchor, plusLength, minusLength);
            }

            // Length becomes non-negative and left is chosen so the bar lies on the correct side
            // of origin. On a non-reversed axis, a positive length (value below cross) extends
            // left of origin and a negative one extends right. On a reversed axis this is
            // mirrored.
            float left = origin;
            if (valueAxis.IsReversed())
            {
                if (length < 0f)
                {
                    length = -length;
                    left -= length;
                }
            }
            else
            {
                if (length < 0f)
                {
                    length = -length;
                }
                else
                {
                    left -= length;
                }
            }

            RectangleF column = new RectangleF(left, top, length + 1f, barHeight);
            // Horizontal clipping trims the bar to the bounds, with one pixel of slack on the
            // right matching the one pixel added to the width.
            if (column.X < bounds.X)
            {
                column.Width -= bounds.X - column.X;
                column.X = (float)bounds.X;
            }
            if (column.Right > bounds.Right + 1)
            {
                column.Width -= column.Right - bounds.Right;
            }
            if (column.Bottom < bounds.Y || column.Y > bounds.Bottom)
            {
                continue;
            }
            if (column.Y < bounds.Y)
            {
                column.Height -= bounds.Y - column.Y;
                column.Y = (float)bounds.Y;
            }
            else if (column.Bottom > bounds.Bottom)
            {
                column.Height -= column.Bottom - bounds.Bottom;
            }
            // Bars clipped vertically to less than about a third of their height are dropped. For
            // example, barHeight 28 gives a threshold of 9, so a remaining height under 8 is
            // skipped.
            if (column.Height + 1f < (barHeight - 1f) / 3f)
            {
                continue;
            }

            if (!isZero)
            {
                ArrangeCell(context, point, column, origin, valueAxis);
            }

            object[] entry = new object[4];
            // A bar left of origin is negative. A zero value has no direction, so it follows the
            // value axis: positive unless the axis is reversed.
            bool isPositive;
            if (column.X < origin)
            {
                isPositive = false;
            }
            else if (value != 0d)
            {
                isPositive = true;
            }
            else
            {
                isPositive = !valueAxis.IsReversed();
            }
            entry[0] = index;
            entry[1] = i;
            entry[2] = column;
            entry[3] = isPositive;
            result.Add(entry);
        }
        return result;
    }

    private static void ArrangeCell(RenderContext context, DataPoint2 point, RectangleF column, float origin, AxisRange valueAxis)
    {
        // The point's bounds are set only when it has a non-zero fill type or a default border.
        // Then the cell style is reset before the fill and border get their own rectangles.
        if (point.GetFill().GetFillType() != 0 || point.GetBorder().IsDefault())
        {
            point.SetBounds(new RectangleF(column.X, column.Y, column.Width, column.Height));
        }
        BarChartLayout.ResetCellStyle(point);
        if (point.GetFill().GetFillType() != 0)
        {
            point.GetFill().SetBounds(column);
        }
        // RectangleF is a value type, so shrinking it by half the border width here changes only
        // the border rectangle, not the caller's column or the fill bounds set above.
        column.Width -= point.GetBorder().GetWidth() / 2f;
        column.Height -= point.GetBorder().GetWidth() / 2f;
        point.GetBorder().SetBounds(column);
    }

    internal static void DrawEntries(RenderContext context, ChartArea area, Rectangle bounds, ArrayList entries)
    {
        // An empty plot rectangle draws no labels at all.
        if (MathHelper.IsEmptyRect(bounds))
        {
            return;
        }
        LayoutEngine layout = area.GetLayout();
        for (int i = 0; i < entries.Count; i++)
        {
            object[] entry = (object[])entries[i];
            // entry[0] holds the value that LayoutColumns took from series.GetIndex(), and it is
            // resolved back to a series through the layout engine.
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF column = (RectangleF)entry[2];
            bool isPositive = (bool)entry[3];
            DataSeries2 series = layout.GetSeries(seriesIndex);
            AxisRange categoryAxis;
            if (series.GetAxis() == AxisKind.Primary)
            {
                categoryAxis = area.GetPrimaryCategoryAxis();
            }
            else
            {
                categoryAxis = area.GetSecondaryCategoryAxis();
            }
            PlaceLabel(context, categoryAxis, layout, seriesIndex, pointIndex, column, isPositive, bounds.Width);
        }
    }

    private static void PlaceLabel(RenderContext context, AxisRange axis, LayoutEngine layout, int seriesIndex, int pointIndex, RectangleF column, bool isPositive, int width)
    {
        LabelInfo label = layout.GetSeries(seriesIndex).GetPoints().GetAt(pointIndex).GetLabel();
        SizeF size = TextFormatter2.MeasureLabel(context, axis, layout, seriesIndex, pointIndex, width);
        float x = 0f;
        // The label is always centred vertically on the bar. Only its horizontal position depends
        // on the label position setting.
        float y = column.Y + (column.Height - size.Height) / 2f;
        LabelPosition position = label.GetPosition();
        // Automatic is resolved to the default position for the series' chart type before the
        // switch.
        if (position == LabelPosition.Automatic)
        {
            position = TextFormatter2.GetDefaultPosition(layout.GetSeries(seriesIndex).GetChartType());
        }

        switch (position)
        {
            case LabelPosition.Center:
                x = column.X + column.Width / 2f - size.Width / 2f;
                break;
            case LabelPosition.InsideBase:
                if (isPositive)
                {
                    x = column.X + 5;
                }
                else
                {
                    x = column.X + column.Width - size.Width;
                }
                break;
            case LabelPosition.InsideEnd:
                if (isPositive)
                {
                    x = column.X + column.Width - size.Width - 1;
                }
                else
                {
                    x = column.X + 6;
                }
                break;
            // Any other position puts the label outside the bar: after its right end when
            // positive, and ending at its left edge when negative.
            default:
                if (isPositive)
                {
                    x = column.X + column.Width + 5;
                }
                else
                {
                    x = column.X - size.Width;
                }
                break;
        }

        // A positive label is pushed right until x minus Padding reaches the bar's left edge. A
        // negative label is pushed left until its right side plus Padding reaches the bar's right
        // edge.
        if (isPositive)
        {
            if (x - TextFormatter2.Padding < column.X)
            {
                x += column.X - (x - TextFormatter2.Padding);
            }
        }
        else
        {
            if (x + TextFormatter2.Padding + size.Width > column.Right)
            {
                x -= x + TextFormatter2.Padding + size.Width - column.Right;
            }
        }

        // The position is truncated and the size rounded up, so the integer frame spans at least
        // the measured text. The frame is flipped for positive bars before the label is drawn into
        // its region.
        label.GetTextFrame().Bounds = new Rectangle(MathHelper.Truncate(x), MathHelper.Truncate(y), MathHelper.RoundUp(size.Width), MathHelper.RoundUp(size.Height));
        label.GetTextFrame().SetFlipped(isPositive);
        label.GetTextFrame().Update();
        TextFormatter2.DrawLabel(context, axis, layout, seriesIndex, pointIndex, label.GetTextFrame().Region);
    }
}
