/*
 * Static helpers for chart layout and drawing. They draw plus and minus bars with small end caps,
 * clipped to a rectangle. On a date-scaled axis with a fixed minimum or maximum, they remove
 * category items and the matching series points that fall outside the range. They also convert
 * point values to base-10 logarithms, round sums and differences to the decimal precision of their
 * operands, and cap running totals at axis limits. The rest are small geometry helpers and
 * conversions between serial day numbers and DateTime. LayoutItems moves through each series with
 * a position cursor that FilterItem steps back after each removal, and PruneEmptyItems calls
 * RemoveColLine so that every series drops the same index as the item list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;
using Spire.Presentation.Collections;

internal partial struct ShapeLayoutHelper
{
    /// <summary>
    /// These six values are static and not readonly, so any code in the assembly can reassign them,
    /// and every later caller sees the change.
    /// </summary>
    internal static int BaseSize = 80;
    internal static int MinSpacing = 10;
    internal static int LineStep = 4;
    internal static int MarginUnit = 5;
    internal static float ScaleRatio = 0.2f;
    internal static int DefaultOffset = 34;

    /// <summary>
    /// Draws, for each point, a line from the point toward Position minus MinusValue, a line toward
    /// Position plus PlusValue, or both, as the series item kind selects. Both lines are clamped to
    /// bounds. Nothing is drawn for an empty rectangle, a null series or ItemKind.None.
    /// </summary>
    internal static void ClipEdges(RenderContext5 context, ValueSeries series, AxisKind axisKind, Rectangle bounds)
    {
        if (IsEmptyRect(bounds))
        {
            return;
        }
        if (series == null)
        {
            return;
        }
        for (int index = 0; index < series.Points.Count; index++)
        {
            LinePoint point = (LinePoint)series.Points[index];
            PointF position = point.Position;
            float plusValue = point.PlusValue;
            float minusValue = point.MinusValue;
            if (position.IsEmpty)
            {
                continue;
            }
            // The item kind is checked inside the loop, so a series with kind None still walks all
            // its points but draws nothing.
            if (series.GetItemKind() == ItemKind.None)
            {
                continue;
            }
            // Half the length of each end cap. A cap drawn at X = 50 runs from 47 to 53.
            int capHalf = 3;
            bool isVertical = series.IsVertical();
            // On a bar axis the lines are always laid out horizontally, whatever the series says
            // about its own orientation.
            if (ListFilter.IsBarAxis(axisKind))
            {
                isVertical = false;
            }
            float startX = position.X;
            float startY = position.Y;
            float endX;
            float endY;
            if (isVertical)
            {
                // In vertical mode a point whose X lies outside the bounds is skipped whole, while
                // a Y outside the bounds is only clamped. For example, Y = 5 with Top = 10 starts
                // the line at 10.
                if (startX < bounds.Left || startX > bounds.Right)
                {
                    continue;
                }
                if (startY < bounds.Top)
                {
                    startY = bounds.Top;
                }
                if (startY > bounds.Bottom)
                {
                    startY = bounds.Bottom;
                }
                if (series.GetItemKind() == ItemKind.Both || series.GetItemKind() == ItemKind.Minus)
                {
                    endX = position.X;
                    // Vertically the minus line goes up in screen terms: Y 100 with MinusValue 20
                    // ends at 80 before clamping.
                    endY = position.Y - minusValue;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }
                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }
                    // A zero value draws no line, but its cap can still be drawn below if the
                    // position is inside the bounds.
                    if (minusValue != 0f)
                    {
                        Painter.DrawLine(context, startX, startY, endX, endY, series.GetLineColor());
                    }
                    // The cap is tested against the unclamped end position, so a line that was cut
                    // off at the edge gets no cap.
                    if (series.HasEndCap() && position.Y - minusValue >= bounds.Top && position.Y - minusValue <= bounds.Bottom)
                    {
                        Painter.DrawLine(context, position.X - capHalf, position.Y - minusValue, position.X + capHalf, position.Y - minusValue, series.GetLineColor());
                    }
                }
                if (series.GetItemKind() == ItemKind.Both || series.GetItemKind() == ItemKind.Plus)
                {
                    endX = position.X;
                    endY = position.Y + plusValue;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }
                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }
                    if (plusValue != 0f)
                    {
                        Painter.DrawLine(context, startX, startY, endX, endY, series.GetLineColor());
                    }
                    if (series.HasEndCap() && position.Y + plusValue >= bounds.Top && position.Y + plusValue <= bounds.Bottom)
                    {
                        Painter.DrawLine(context, position.X - capHalf, position.Y + plusValue, position.X + capHalf, position.Y + plusValue, series.GetLineColor());
                    }
                }
            }
            else
            {
                // In horizontal mode the roles swap: an X outside the bounds is clamped, and a Y
                // outside the bounds skips the point.
                if (startX < bounds.Left)
                {
                    startX = bounds.Left;
                }
                if (startX > bounds.Right)
                {
                    startX = bounds.Right;
                }
                if (startY < bounds.Top || startY > bounds.Bottom)
                {
                    continue;
                }
                if (series.GetItemKind() == ItemKind.Both || series.GetItemKind() == ItemKind.Minus)
                {
                    // Horizontally the minus value is added to X and the plus value is subtracted.
                    // This is the reverse of the vertical case, where minus is subtracted from Y
                    // and plus is added.
                    endX = position.X + minusValue;
                    endY = position.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }
                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }
                    if (minusValue != 0f)
                    {
                        Painter.DrawLine(context, startX, startY, endX, endY, series.GetLineColor());
                    }
                    if (series.HasEndCap() && position.X + minusValue >= bounds.Left && position.X + minusValue <= bounds.Right)
                    {
                        Painter.DrawLine(context, position.X + minusValue, position.Y - capHalf, position.X + minusValue, position.Y + capHalf, series.GetLineColor());
                    }
                }
                if (series.GetItemKind() == ItemKind.Both || series.GetItemKind() == ItemKind.Plus)
                {
                    endX = position.X - plusValue;
                    endY = position.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }
                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }
                    if (plusValue != 0f)
                    {
                        Painter.DrawLine(context, startX, startY, endX, endY, series.GetLineColor());
                    }
                    if (series.HasEndCap() && position.X - plusValue >= bounds.Left && position.X - plusValue <= bounds.Right)
                    {
                        Painter.DrawLine(context, position.X - plusValue, position.Y - capHalf, position.X - plusValue, position.Y + capHalf, series.GetLineColor());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only on a date-scaled axis that has at least one fixed bound, at least one item and at
    /// least one series. Each item whose numeric value lies above a fixed maximum or below a fixed
    /// minimum is removed, along with the point at the same index in every series.
    /// </summary>
    internal static void PruneEmptyItems(AxisRange range, ArrayList items, AxisScaler scaler)
    {
        if (range.GetScaleMode() != ScaleMode.Date)
        {
            return;
        }
        if (items.Count <= 0)
        {
            return;
        }
        if (scaler.Count <= 0)
        {
            return;
        }
        if (range.IsAutoMax() && range.IsAutoMin())
        {
            return;
        }
        for (int index = 0; index < items.Count; index++)
        {
            // The item value is parsed with the axis number format code, so the comparison is made
            // in the same numeric space as GetMaximum and GetMinimum.
            double value = ListFilter.ToDouble(((BulletItem)items[index]).GetValue(), range.GetNumberFormat().GetFormatCode());
            if (!range.IsAutoMax() && value > range.GetMaximum())
            {
                RemoveColLine(scaler, index);
                items.RemoveAt(index);
                // Stepping the index back makes the loop revisit the slot that the next item has
                // shifted into.
                index--;
            }
            if (!range.IsAutoMin() && value < range.GetMinimum())
            {
                RemoveColLine(scaler, index);
                items.RemoveAt(index);
                index--;
            }
        }
    }

    /// <summary>
    /// Removes the point at a given index from every series. The removal happens only when that
    /// index is before the last point: with 5 points, positions 0 to 3 are removed and position 4
    /// is left alone.
    /// </summary>
    private static void RemoveColLine(AxisScaler scaler, int position)
    {
        for (int index = 0; index < scaler.Count; index++)
        {
            BeamGroup points = scaler.GetSeries(index).GetPoints();
            if (points.Count - 1 > position)
            {
                points.RemoveAt(position);
            }
        }
    }

    /// <summary>
    /// For each series, moves a position cursor over its points and, when the series' axis (primary
    /// or secondary) is date-scaled, passes the cursor by reference to FilterItem so that removals
    /// step it back.
    /// </summary>
    internal static void LayoutItems(ChartData chart)
    {
        AxisScaler columns = chart.GetScaler();
        for (int index = 0; index < columns.Count; index++)
        {
            DataSeries series = columns.GetSeries(index);
            BeamGroup points = series.GetPoints();
            // pointIndex counts the points visited, not the current position. After a removal it
            // keeps growing while position stays put, so it stays tied to the original ordinal of
            // the point.
            int pointIndex = 0;
            for (int position = 0; position < points.Count; position++)
            {
                if (series.GetAxisGroup() == SeriesKind.Primary)
                {
                    if (chart.GetPrimaryAxis().GetScaleMode() == ScaleMode.Date)
                    {
                        FilterItem(chart.GetPrimaryAxis(), chart.GetScaler().GetPrimaryItems(), columns, ref position, points, pointIndex);
                    }
                }
                else if (chart.GetSecondaryAxis().GetScaleMode() == ScaleMode.Date)
                {
                    FilterItem(chart.GetSecondaryAxis(), chart.GetScaler().GetSecondaryItems(), columns, ref position, points, pointIndex);
                }
                pointIndex++;
            }
        }
    }

    /// <summary>
    /// Tests the item at position against a fixed maximum and then a fixed minimum. If the value is
    /// outside, the point and the item are both removed and position is decremented so the caller's
    /// loop lands on the shifted element. When the item list is too short, a placeholder item is
    /// appended first.
    /// </summary>
    private static void FilterItem(AxisRange range, ArrayList items, AxisScaler scaler, ref int position, BeamGroup points, int pointIndex)
    {
        double value;
        string text;
        if (!range.IsAutoMax())
        {
            if (items.Count > position)
            {
                value = ListFilter.ToDouble(((BulletItem)items[position]).GetValue(), range.GetNumberFormat().GetFormatCode());
            }
            else
            {
                if (range.GetRangeType() == ValueRange.Default)
                {
                    text = TextLineFormatCollection.b("", 0x4);
                }
                else if (range.GetRangeType() == ValueRange.Custom)
                {
                    text = TextLineFormatCollection.b("", 0x4);
                }
                else
                {
                    text = TextLineFormatCollection.b("", 0x4);
                }
                // The placeholder's value is the 1-based ordinal of the point. For pointIndex 2 it
                // is 3, and that value is then compared against the range.
                value = pointIndex + 1;
                BulletItem item = new BulletItem(null, value);
                item.SetText(text);
                items.Add(item);
            }
            // The item and the point are removed at the same index to keep both lists aligned. The
            // item list is the shared primary or secondary list, not a per-series copy.
            if (value > range.GetMaximum())
            {
                points.RemoveAt(position);
                items.RemoveAt(position);
                position -= 1;
            }
        }
        // position can already be -1 after a maximum-side removal at index 0. The guard keeps the
        // minimum check from indexing at -1.
        if (!range.IsAutoMin() && position >= 0)
        {
            if (items.Count > position)
            {
                value = ListFilter.ToDouble(((BulletItem)items[position]).GetValue(), range.GetNumberFormat().GetFormatCode());
            }
            else
            {
                if (range.GetRangeType() == ValueRange.Default)
                {
                    text = TextLineFormatCollection.b("", 0x4);
                }
                else if (range.GetRangeType() == ValueRange.Custom)
                {
                    text = TextLineFormatCollection.b("", 0x4);
                }
                else
                {
                    text = TextLineFormatCollection.b("", 0x4);
                }
                value = pointIndex + 1;
                BulletItem item = new BulletItem(null, value);
                item.SetText(text);
                items.Add(item);
            }
            if (value < range.GetMinimum())
            {
                points.RemoveAt(position);
                items.RemoveAt(position);
                position -= 1;
            }
        }
    }

    /// <summary>
    /// Math.Ceiling followed by a cast, so 2.1 gives 3 and -2.1 gives -2.
    /// </summary>
    internal static int CeilingToInt(double value)
    {
        return (int)System.Math.Ceiling(value);
    }

    /// <summary>
    /// Math.Floor followed by a cast, so 2.9 gives 2 and -2.1 gives -3.
    /// </summary>
    internal static int FloorToInt(double value)
    {
        return (int)System.Math.Floor(value);
    }

    /// <summary>
    /// Adds one half and then truncates toward zero: 2.5 gives 3 and 2.4 gives 2, while -2.6 gives
    /// -2.
    /// </summary>
    internal static int RoundToInt(double value)
    {
        return (int)(value + 0.5);
    }

    internal static bool IsPolygonValid(PointF[] points)
    {
        return true;
    }

    /// <summary>
    /// Fills a circle of diameter size centered on (x, y). size / 2 is integer division, so with
    /// size 5 the ellipse starts at x - 2 and its center lies half a pixel right of x.
    /// </summary>
    internal static void FillDot(RenderContext5 context, float x, float y, Color color, int size)
    {
        context.FillEllipse(new SolidBrush(color), x - size / 2, y - size / 2, (float)size, (float)size);
    }

    /// <summary>
    /// Replaces X values (when the X axis is log-scaled and the series has X values) and Y values
    /// (when the Y axis is log-scaled) with their base-10 logarithms, saving the raw value first.
    /// Points whose value is zero or negative are marked invalid instead, because their logarithm
    /// is undefined. Nothing is done if the series reports that the logarithms are already applied.
    /// </summary>
    internal static void ApplyCellFormatting(AxisRange xRange, AxisRange yRange, AxisScaler scaler, DataSeries series)
    {
        if (series.IsLogApplied())
        {
            return;
        }
        int logBase = 10;
        if (xRange.IsLogScale() && series.HasXValues())
        {
            for (int index = 0; index < scaler.Count; index++)
            {
                // The inner bound comes from the category values at the same index, while the
                // points come from GetSeries(index). A point index past the available points is
                // handled by the null check below.
                for (int pointIndex = 0; pointIndex < scaler.GetCategory(index).GetValues().Count; pointIndex++)
                {
                    DataPoint2 point = scaler.GetSeries(index).GetPoints().GetPoint(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }
                    if (point.GetXValue() > 0.0)
                    {
                        point.SetOriginalXValue(point.GetXValue());
                        // The original is stored before it is overwritten, so the untransformed
                        // value stays available. For example, 1000 becomes 3 and 0.01 becomes -2.
                        point.SetXValue(System.Math.Log(point.GetXValue(), logBase));
                    }
                    else
                    {
                        point.SetInvalid(true);
                    }
                }
            }
        }
        if (yRange.IsLogScale())
        {
            for (int index = 0; index < scaler.Count; index++)
            {
                for (int pointIndex = 0; pointIndex < scaler.GetCategory(index).GetValues().Count; pointIndex++)
                {
                    DataPoint2 point = scaler.GetSeries(index).GetPoints().GetPoint(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }
                    if (point.GetYValue() > 0.0)
                    {
                        point.SetOriginalYValue(point.GetYValue());
                        point.SetYValue(System.Math.Log(point.GetYValue(), logBase));
                    }
                    else
                    {
                        point.SetInvalid(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Math.Log10 of the value: 0 yields negative infinity and negative values yield NaN.
    /// </summary>
    internal static double ToLog10(double value)
    {
        double result = System.Math.Log10(value);
        return result;
    }

    internal static double PowerOfTen(double exponent)
    {
        return System.Math.Pow(10.0, exponent);
    }

    /// <summary>
    /// Returns the number of characters after the culture decimal separator plus one, capped at 15.
    /// For example, 0.125 formats as "0.125" under a '.' separator and gives 3 + 1 = 4, and a whole
    /// number gives 1. Text in exponent form is first rebuilt as positional digits so that the
    /// count covers the full fractional part.
    /// </summary>
    internal static int ComputeExponentDigits(double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int digits = 1;
        string text = "";
        string valueText = value.ToString();
        int upperIndex = valueText.IndexOf(TextLineFormatCollection.b("", 0x4));
        int lowerIndex = valueText.IndexOf(TextLineFormatCollection.b("", 0x4));
        // The exponent branch runs only when a marker was found after the first character. The
        // text is split on 'E' when the first search matched, and on 'e' otherwise.
        if (upperIndex > 0 || lowerIndex > 0)
        {
            string[] parts;
            if (upperIndex > 0)
            {
                parts = valueText.Split(new char[] { 'E' });
            }
            else
            {
                parts = valueText.Split(new char[] { 'e' });
            }
            // The sign is removed so that it does not count as a digit when the separator is moved
            // below.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                // The mantissa digits are joined without their separator, so "1.5" becomes "15".
                // The separator is then placed again according to the exponent.
                text = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 0x1);
                if (parts[1][0] == '-')
                {
                    // shift is how many places the separator must move beyond the leading digits.
                    // For "1.5E-05", separatorIndex is 1 and exponent is 5, so shift = 5 - 0 = 5:
                    // the padding is prepended five times and the separator goes after the first
                    // character.
                    int shift = exponent - (separatorIndex - 0x1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            text = TextLineFormatCollection.b("", 0x4) + text;
                            shift--;
                        }
                        text = $"{text[0]}{separator}{text.Substring(0x1)}";
                    }
                    else if (shift < 0)
                    {
                        // A negative shift means the separator stays inside the existing digits,
                        // so it is inserted shift places left of its old position.
                        text = $"{text.Substring(0, separatorIndex + shift)}{separator}{text.Substring(separatorIndex + shift)}";
                    }
                }
                else
                {
                    // With a positive exponent, padding is appended once per exponent step,
                    // leaving an integer form with no separator. The digit count then stays 1.
                    while (exponent > 0)
                    {
                        text += TextLineFormatCollection.b("", 0x4);
                        exponent--;
                    }
                }
            }
            else
            {
                text = parts[0];
                if (parts[1][0] == '-')
                {
                    // With no separator in the mantissa, the whole mantissa length minus one plays
                    // the role that separatorIndex minus one plays above.
                    int shift = exponent - (text.Length - 0x1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            text = TextLineFormatCollection.b("", 0x4) + text;
                            shift--;
                        }
                        text = $"{text[0]}{separator}{text.Substring(0x1)}";
                    }
                    else if (shift < 0)
                    {
                        text = $"{text.Substring(0, text.Length + shift)}{separator}{text.Substring(text.Length + shift)}";
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        text += TextLineFormatCollection.b("", 0x4);
                        exponent--;
                    }
                }
            }
            valueText = text;
        }
        int separatorPosition = valueText.IndexOf(separator, 0);
        if (separatorPosition > 0)
        {
            for (int index = separatorPosition + 1; index < valueText.Length; index++)
            {
                digits++;
            }
        }
        // 15 is the largest digit count that Math.Round accepts.
        if (digits > 15)
        {
            return 15;
        }
        return digits;
    }

    /// <summary>
    /// Rounds the difference to the larger digit count of the two operands, which removes binary
    /// noise that the precision of the inputs does not justify. For example, 0.3 - 0.1 uses 2
    /// digits and returns 0.2.
    /// </summary>
    internal static double SubtractRounded(double first, double second)
    {
        int firstDigits = ComputeExponentDigits(first);
        int secondDigits = ComputeExponentDigits(second);
        int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
        if (digits > 15)
        {
            digits = 15;
        }
        if (digits < 0)
        {
            digits = 0;
        }
        return System.Math.Round(first - second, digits);
    }

    /// <summary>
    /// Same rounding as SubtractRounded, applied to the sum. 0.1 + 0.2 uses 2 digits, so
    /// 0.30000000000000004 becomes 0.3.
    /// </summary>
    internal static double AddRounded(double first, double second)
    {
        int firstDigits = ComputeExponentDigits(first);
        int secondDigits = ComputeExponentDigits(second);
        int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
        if (digits > 15)
        {
            digits = 15;
        }
        if (digits < 0)
        {
            digits = 0;
        }
        return System.Math.Round(first + second, digits);
    }

    /// <summary>
    /// Returns the ceiling of the absolute base-10 logarithm, carrying the log's sign. For example,
    /// 500 (log 2.699) gives 3, 1000 gives 3, 0.01 gives -2, and 1 gives 0.
    /// </summary>
    internal static int ComputeDigitCount(double value)
    {
        double logValue = ToLog10(value);
        bool isPositive = true;
        if (logValue < 0.0)
        {
            isPositive = false;
        }
        logValue = System.Math.Abs(logValue);
        int count = FloorToInt(logValue);
        // The count is bumped only when the logarithm has a fractional part, which turns the floor
        // into a ceiling for non-integer logs.
        if (count != logValue)
        {
            count++;
        }
        if (!isPositive)
        {
            count = -count;
        }
        return count;
    }

    /// <summary>
    /// Adds delta to a running total of the first count series at pointIndex and keeps the result
    /// within [minimum, maximum]. A non-negative delta is summed with the non-negative values and
    /// capped at maximum. A negative delta is summed with the negative values and floored at
    /// minimum. The method returns false, with delta set to 0, when there is no room left. When it
    /// returns true, total includes the delta, which may have been trimmed to fit.
    /// </summary>
    internal static bool TryRedistribute(ref double delta, out double total, IList seriesList, int count, int pointIndex, double maximum, double minimum)
    {
        total = 0.0;
        if (delta >= 0.0)
        {
            // A positive delta cannot fit under a maximum at or below zero. A zero delta is
            // rejected only when the maximum is strictly negative.
            if (delta > 0.0 && maximum <= 0.0)
            {
                delta = 0.0;
                total = 0.0;
                return false;
            }
            if (delta == 0.0 && maximum < 0.0)
            {
                delta = 0.0;
                total = 0.0;
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                DataPoint2 val = ((DataSeries)seriesList[i]).GetPoints().GetPoint(pointIndex);
                if (val == null)
                {
                    continue;
                }
                double val2 = val.GetYValue();
                // The negated comparison also skips NaN values, since NaN >= 0 is false.
                if (!(val2 >= 0.0))
                {
                    continue;
                }
                if (total + val2 <= maximum)
                {
                    total = total + val2;
                }
                else
                {
                    // The earlier values alone already exceed the maximum, so total is pinned to
                    // the limit and the new delta is dropped.
                    total = maximum;
                    delta = 0.0;
                    return false;
                }
            }
            if (delta + total <= maximum)
            {
                total = total + delta;
            }
            else
            {
                // Trims delta to the remaining headroom. With maximum 100, earlier values 30 and
                // 40 and delta 50, total is 70, delta becomes 30 and total becomes 100.
                delta = maximum - total;
                total = maximum;
            }
            return true;
        }
        // A negative delta has no room when the minimum is zero or above.
        if (delta < 0.0 && minimum >= 0.0)
        {
            delta = 0.0;
            total = 0.0;
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            DataPoint2 val = ((DataSeries)seriesList[i]).GetPoints().GetPoint(pointIndex);
            if (val == null)
            {
                continue;
            }
            double val2 = val.GetYValue();
            if (!(val2 < 0.0))
            {
                continue;
            }
            if (total + val2 >= minimum)
            {
                total = total + val2;
            }
            else
            {
                total = minimum;
                delta = 0.0;
                return false;
            }
        }
        if (delta + total >= minimum)
        {
            total = total + delta;
        }
        else
        {
            // Mirror of the maximum case. With minimum -50, earlier values summing to -40 and
            // delta -20, delta becomes -10 and total becomes -50.
            delta = minimum - total;
            total = minimum;
        }
        return true;
    }

    /// <summary>
    /// Sums the absolute Y values of all series at one point index, skipping missing points. For
    /// example, 10, -5 and 3 give 18.
    /// </summary>
    internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
    {
        double sum = 0.0;
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataPoint2 val;
            if ((val = ((DataSeries)seriesList[i]).GetPoints().GetPoint(pointIndex)) != null)
            {
                sum += System.Math.Abs(val.GetYValue());
            }
        }
        return sum;
    }

    /// <summary>
    /// Scales both axis bounds by percentBase / 100 before delegating. A maximum of 100 with
    /// percentBase 250 gives a limit of 250.
    /// </summary>
    internal static bool TryRedistributeByPercent(ref double delta, out double total, IList seriesList, int count, int pointIndex, AxisRange range, double percentBase)
    {
        double maximum = range.GetMaximum() * percentBase / 100.0;
        double minimum = range.GetMinimum() * percentBase / 100.0;
        return TryRedistribute(ref delta, out total, seriesList, count, pointIndex, maximum, minimum);
    }

    /// <summary>
    /// Starts from 250 and subtracts 100 for each full multiple of the reference size (480 wide or
    /// 288 high) by which the chart exceeds it, with a floor of 100. A width of 720 gives 250 - 50
    /// = 200, and a width of 1440 would give 50, so it is raised to 100. Charts at or below the
    /// reference size keep 250.
    /// </summary>
    internal static float ComputeScaleFactor(ChartData chart, bool byWidth)
    {
        SizeF sizeF = new SizeF(480f, 288f);
        float defaultFactor = 250f;
        float factor = defaultFactor;
        if (byWidth)
        {
            if (chart.GetWidth() > sizeF.Width)
            {
                factor -= (chart.GetWidth() - sizeF.Width) / sizeF.Width * 100f;
            }
        }
        else if (chart.GetHeight() > sizeF.Height)
        {
            factor -= (chart.GetHeight() - sizeF.Height) / sizeF.Height * 100f;
        }
        if (factor < 100f)
        {
            factor = 100f;
        }
        return factor;
    }

    /// <summary>
    /// Shrinks the longer side to match the shorter and centers the square on the old rectangle. A
    /// 100 × 60 rectangle at X 0 becomes 60 × 60 at X 20. With an odd difference, integer division
    /// places the square one pixel left of center or one pixel above center.
    /// </summary>
    internal static void SquareRectangle(ref Rectangle rect)
    {
        if (rect.Width > rect.Height)
        {
            rect.X += (rect.Width - rect.Height) / 2;
            rect.Width = rect.Height;
        }
        else if (rect.Height > rect.Width)
        {
            rect.Y += (rect.Height - rect.Width) / 2;
            rect.Height = rect.Width;
        }
    }

    /// <summary>
    /// A zero or negative width or height counts as empty. ClipEdges uses this to skip drawing
    /// entirely.
    /// </summary>
    internal static bool IsEmptyRect(Rectangle rect)
    {
        if (rect.Width <= 0)
        {
            return true;
        }
        if (rect.Height <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clamps only negative sizes to zero and leaves the position unchanged.
    /// </summary>
    internal static void ClampNegativeSize(ref Rectangle rect)
    {
        if (rect.Width < 0)
        {
            rect.Width = 0;
        }
        if (rect.Height < 0)
        {
            rect.Height = 0;
        }
    }

    /// <summary>
    /// Copies the integer fields into a float rectangle. int to float is exact up to 2^24.
    /// </summary>
    internal static RectangleF ToRectangleF(Rectangle rect)
    {
        RectangleF result = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return result;
    }

    internal static SizeF ToSizeF(Size size)
    {
        SizeF result = new SizeF(size.Width, size.Height);
        return result;
    }

    internal static Size CloneSize(Size size)
    {
        Size result = new Size(size.Width, size.Height);
        return result;
    }

    internal static SizeF CloneSizeF(SizeF size)
    {
        SizeF result = new SizeF(size.Width, size.Height);
        return result;
    }

    internal static RectangleF CloneRectangleF(RectangleF rect)
    {
        RectangleF result = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        return result;
    }

    internal static Rectangle CloneRectangle(Rectangle rect)
    {
        Rectangle result = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        return result;
    }

    /// <summary>
    /// Converts a serial day number to a DateTime. Serials above 2958465.99 return
    /// DateTime.MaxValue. The 1904 base is shifted onto the 1900 base by 1462 days.
    /// </summary>
    internal static DateTime FromExcelDate(double serial, bool use1904)
    {
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (use1904)
        {
            serial += 1462.0;
        }
        // Below 60 one day is added, so that serials before the fictitious 29 February 1900 map to
        // the right dates through FromOADate, whose day 0 is 30 December 1899. For example, serial
        // 1 becomes 2, which is 1 January 1900.
        if (serial < 60.0)
        {
            serial += 1.0;
        }
        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Returns days since 1 January 1904, or for the 1900 system a serial that counts the
    /// fictitious 29 February 1900. Dates before the chosen base return -1.
    /// </summary>
    internal static double ToExcelDate(DateTime date, bool use1904)
    {
        if (use1904)
        {
            TimeSpan span = date - new DateTime(1904, 1, 1);
            double days = span.TotalDays;
            if (days < 0.0)
            {
                return -1.0;
            }
            return days;
        }
        DateTime baseDate;
        TimeSpan timeSpan = date - new DateTime(1900, 3, 1);
        // The base date differs by one day on either side of 1 March 1900. 1 January 1900 against
        // 31 December 1899 gives 1, and 2 March 1900 against 30 December 1899 gives 62.
        if (timeSpan.TotalDays > 0.0)
        {
            baseDate = new DateTime(1899, 12, 30);
        }
        else
        {
            baseDate = new DateTime(1899, 12, 31);
        }
        DateTime maxDate = new DateTime(9999, 12, 31, 23, 59, 59, 999);
        timeSpan = maxDate - date;
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        timeSpan = date - baseDate;
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        double result = timeSpan.TotalDays;
        // 1 March 1900 itself takes the earlier base, giving 60, so it gets one extra day to reach
        // 61. Serial 60 is left for the fictitious leap day.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            result++;
        }
        return result;
    }
}
