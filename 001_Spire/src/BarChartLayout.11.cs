/*
 * Lays out horizontal bars for one bar-type series and then places their data labels. BuildLines
 * splits the plot height into one slot per category and sizes each bar from the series count,
 * overlap and gap width. It measures each bar's length from the crossing value, registers error
 * bars, clips the rectangle to the plot area and returns one object array per bar. PlaceLines
 * unpacks those arrays in the same order and hands each to PlaceItem, which aligns the point's
 * label against the bar and draws it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an empty list when the series is not found among its group's bar series. Blank
    /// points and bars clipped mostly out of view add no entry, but they still take up their slot.
    /// </summary>
    internal static ArrayList BuildLines(LayoutContext context, DataSource source, SeriesFormat series, Rectangle bounds, float origin, double crossValue, int categoryCount)
    {
        Orientation group = series.AxisGroup();
        Cell2 barType = Cell2.Bar;
        SeriesFormatList allSeries = source.Series();

        Axis2 categoryAxis;
        Axis2 valueAxis;
        int seriesCount;
        if (group == Orientation.Primary)
        {
            categoryAxis = source.PrimaryCategoryAxis();
            valueAxis = source.PrimaryValueAxis();
            seriesCount = allSeries.CountSeries(Orientation.Primary, Cell2.Bar);
        }
        else
        {
            categoryAxis = source.SecondaryCategoryAxis();
            valueAxis = source.SecondaryValueAxis();
            seriesCount = allSeries.CountSeries(Orientation.Secondary, Cell2.Bar);
        }

        // Date category axes go to LayoutRows, so none of the slot arithmetic below applies to
        // them.
        if (categoryAxis.Kind() == AxisKind.Date)
        {
            return LayoutRows(context, source, series, bounds, origin, crossValue);
        }

        // On a logarithmic axis, the maximum, the minimum and the crossing value are moved to the
        // axis scale through ToScale before the length arithmetic.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToScale(valueAxis.Maximum()) : valueAxis.Maximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToScale(valueAxis.Minimum()) : valueAxis.Minimum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToScale(crossValue) : crossValue;

        // Overlap and gap width are percentages of a bar height, so a gap width of 150 becomes
        // 1.5.
        float overlap = series.Overlap() / 100f;
        float gap = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();

        int slotCount;
        // Bars between tick marks, or a category-based source, give each category its own slot.
        // Otherwise categories sit on the ticks and leave one fewer interval, with a floor of one
        // so that a single category spans the whole height.
        if (categoryAxis.CrossesBetween() || source.IsCategoryBased())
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
        // The series' rank among same-group bar series decides where its bar sits inside each
        // slot.
        int seriesPosition = allSeries.IndexOf(series, group, new Cell2[] { barType });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.Index();
        CellRow points = series.Points();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint point = points.GetPoint(pointIndex);
            // Each slot holds seriesCount bars, minus the overlapped parts, plus one gap. Example:
            // slot 100, two series, overlap 0, gap 1.5 gives a bar height of 100 / 3.5 = 28.57.
            // Half of the 42.86 gap goes on each side, so 21.43 + 57.14 + 21.43 = 100.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gap);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gap;
            // Each later series shifts down by one bar height, less the overlapped part. With
            // overlap 1, all series draw on top of each other.
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;

            // Categories on tick marks shift up half a slot, so each bar group is centered on its
            // tick instead of starting at it.
            if (!categoryAxis.CrossesBetween() && !source.IsCategoryBased())
            {
                top -= (float)(slotHeight / 2d);
            }

            // Slot positions count from the bottom. Unless the category axis is reversed, top is
            // mirrored, and the bar's own height subtracted, so point 0 lands at the bottom of the
            // plot.
            if (categoryAxis.IsReversed())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            // The test comes after top is computed, so a blank point leaves its slot empty rather
            // than shifting later bars.
            if (point == null || point.IsBlank())
            {
                continue;
            }

            double value = point.Value();
            // Bar length is measured from the crossing value to the point value as a fraction of
            // the axis span, on the same scale as the cross value, so a positive length means the
            // value lies left of the cross on a normal axis. Example: cross 0, value 50, span 100,
            // width 400 gives -200, which flips to a bar 200 wide starting at origin.
            float length = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Width;
            bool zeroLength = length == 0f;

            ErrorBarFormat errorBars = series.ErrorBars();
            PointF anchor = new PointF(origin, top + barHeight / 2f);
            double minus = 0d;
            double plus = 0d;
            float minusLength = 0f;
            float plusLength = 0f;

            if (errorBars != null)
            {
                // Value types not listed here leave both amounts at 0.
                switch (errorBars.ValueType())
                {
                    case FillMode.Custom:
                        double custom = 0d;
                        try
                        {
                            // A missing entry counts as 0. A failed conversion is reported through
                            // ErrorReporter and does not stop the layout.
                            custom = errorBars.MinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.MinusValues()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorReporter.Report(ex);
                        }
                        minus = custom;
                        try
                        {
                            custom = errorBars.PlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.PlusValues()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorReporter.Report(ex);
                        }
                        plus = custom;
                        break;
                    case FillMode.Fixed:
                        minus = errorBars.Value();
                        plus = minus;
                        break;
                    case FillMode.Percentage:
                        // The amount is a percentage of the value's magnitude, so 10 on a value of
                        // -30 gives 3 on each side.
                        minus = errorBars.Value() * Math.Abs(value) / 100d;
                        plus = minus;
                        break;
                }

                // Error amounts become pixels with the same span-to-width ratio as the bar length.
                minusLength = (float)minus / (float)(maximum - minimum) * bounds.Width;
                plusLength = (float)plus / (float)(maximum - minimum) * bounds.Width;

                // The anchor moves to the bar's far end. Example: cross 0, value 50, span 100,
                // width 400 gives a length of -200, so on a normal axis the anchor ends at origin
                // + 200.
                if (valueAxis.IsReversed())
                {
                    anchor.X += length;
                }
                else
                {
                    anchor.X -= length;
                }
            }

            if (errorBars != null)
            {
                errorBars.AddBar(anchor, minusLength, plusLength);
            }

            // The length is made positive and left becomes the bar's left edge. On a normal axis a
            // positive length (value left of the cross) places the bar to the left of origin. On a
            // reversed axis a negative length does.
            float left = origin;
            if (!valueAxis.IsReversed())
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
            else if (length < 0f)
            {
                length = -length;
                left -= length;
            }

            // The width gets one extra pixel beyond the computed length.
            RectangleF barBounds = new RectangleF(left, top, length + 1f, barHeight);
            if (barBounds.X < bounds.X)
            {
                barBounds.Width -= bounds.X - barBounds.X;
                barBounds.X = bounds.X;
            }
            // A bar reaching up to one pixel past the right edge is allowed, and anything beyond
            // that is trimmed so the bar ends exactly at bounds.Right.
            if (barBounds.Right > bounds.Right + 1)
            {
                barBounds.Width -= barBounds.Right - bounds.Right;
            }
            // Bars lying wholly above or below the plot area are dropped before the vertical
            // clipping.
            if (barBounds.Bottom < bounds.Y || barBounds.Y > bounds.Bottom)
            {
                continue;
            }
            if (barBounds.Y < bounds.Y)
            {
                barBounds.Height -= bounds.Y - barBounds.Y;
                barBounds.Y = bounds.Y;
            }
            else if (barBounds.Bottom > bounds.Bottom)
            {
                barBounds.Height -= barBounds.Bottom - bounds.Bottom;
            }
            // Bars with under about a third of their height left visible are dropped. Example:
            // barHeight 28 gives (27) / 3 = 9, so a clipped height below 8 is skipped.
            if (barBounds.Height + 1f < (barHeight - 1f) / 3f)
            {
                continue;
            }

            // Bars of zero length get no fill or line bounds.
            if (!zeroLength)
            {
                ApplyBorderInset(context, point, barBounds, origin, valueAxis);
            }

            // A bar starting left of origin points left. A zero value has no direction of its own,
            // so it takes the axis direction.
            bool extendsRight;
            if (barBounds.X < origin)
            {
                extendsRight = false;
            }
            else if (value != 0d)
            {
                extendsRight = true;
            }
            else
            {
                extendsRight = !valueAxis.IsReversed();
            }

            // PlaceLines reads these four entries by position, so their order and types must stay
            // as they are.
            result.Add(new object[] { seriesIndex, pointIndex, barBounds, extendsRight });
        }

        return result;
    }

    private static void ApplyBorderInset(LayoutContext context, DataPoint point, RectangleF bounds, float origin, Axis2 valueAxis)
    {
        ArcPointFactory.Initialize(point);
        // The fill gets the full bar rectangle.
        if (point.Fill().FillType() != FillKind.None)
        {
            point.Fill().SetBounds(bounds);
        }
        // bounds is a copy of the caller's struct, so shrinking it by half the line width changes
        // only the line bounds, not the fill bounds set above or the caller's bar.
        bounds.Width -= point.Line().Width() / 2f;
        bounds.Height -= point.Line().Width() / 2f;
        point.Line().SetBounds(bounds);
    }

    internal static void PlaceLines(LayoutContext context, DataSource source, Rectangle bounds, ArrayList items)
    {
        // Nothing is placed when BarGeometry.IsEmpty reports the plot area empty.
        if (BarGeometry.IsEmpty(bounds))
        {
            return;
        }

        SeriesFormatList allSeries = source.Series();
        for (int index = 0; index < items.Count; index++)
        {
            object[] item = (object[])items[index];
            int seriesIndex = (int)item[0];
            int pointIndex = (int)item[1];
            RectangleF barBounds = (RectangleF)item[2];
            bool extendsRight = (bool)item[3];
            SeriesFormat series = allSeries.GetSeries(seriesIndex);
            Axis2 axis;
            // The label is measured against the category axis of the series' own axis group.
            if (series.AxisGroup() == Orientation.Primary)
            {
                axis = source.PrimaryCategoryAxis();
            }
            else
            {
                axis = source.SecondaryCategoryAxis();
            }
            PlaceItem(context, axis, allSeries, seriesIndex, pointIndex, barBounds, extendsRight, bounds.Width);
        }
    }

    private static void PlaceItem(LayoutContext context, Axis2 axis, SeriesFormatList allSeries, int seriesIndex, int pointIndex, RectangleF barBounds, bool extendsRight, int areaWidth)
    {
        PointLabel label = allSeries.GetSeries(seriesIndex).Points().GetPoint(pointIndex).Label();
        SizeF size = Measure.MeasureLabel(context, axis, allSeries, seriesIndex, pointIndex, areaWidth);
        float left;
        // The label is centered vertically on the clipped bar.
        float top = barBounds.Y + (barBounds.Height - size.Height) / 2f;

        switch (label.Position())
        {
            case LabelAlignment.Center:
                left = barBounds.X + barBounds.Width / 2f - size.Width / 2f;
                break;
            // InsideBase hugs the origin side of the bar, which is the right edge for a bar
            // pointing left.
            case LabelAlignment.InsideBase:
                if (!extendsRight)
                {
                    left = barBounds.X + barBounds.Width - size.Width;
                }
                else
                {
                    left = barBounds.X + 5;
                }
                break;
            // InsideEnd hugs the far end, which is the left edge for a bar pointing left.
            case LabelAlignment.InsideEnd:
                if (!extendsRight)
                {
                    left = barBounds.X + 6;
                }
                else
                {
                    left = barBounds.X + barBounds.Width - size.Width - 1;
                }
                break;
            // Any other position puts the label outside the far end, 5 pixels clear for rightward
            // bars and flush for leftward ones.
            default:
                if (!extendsRight)
                {
                    left = barBounds.X - size.Width;
                }
                else
                {
                    left = barBounds.X + barBounds.Width + 5;
                }
                break;
        }

        // The label may not cross the bar's origin-side edge by more than the padding. A leftward
        // bar caps left at Right - Padding - width. A rightward bar raises left to at least X +
        // Padding.
        if (!extendsRight)
        {
            if (left + Measure.Padding + size.Width > barBounds.Right)
            {
                left -= left + Measure.Padding + size.Width - barBounds.Right;
            }
        }
        else if (left - Measure.Padding < barBounds.X)
        {
            left += barBounds.X - (left - Measure.Padding);
        }

        // The position is rounded and the size rounded up before the frame is laid out and drawn.
        label.Frame().Bounds = new Rectangle(BarGeometry.Round(left), BarGeometry.Round(top), BarGeometry.RoundUp(size.Width), BarGeometry.RoundUp(size.Height));
        label.Frame().Layout();
        Measure.DrawLabel(context, axis, allSeries, seriesIndex, pointIndex, label.Frame().Content);
    }
}
