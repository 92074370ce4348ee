/*
 * Static helpers for chart rendering. They cover error bar drawing clipped to a plot rectangle,
 * removal of category points that fall outside fixed axis limits, and log-scale conversion of
 * series values. They also provide decimal-aware rounding, clamping of stacked values, rectangle
 * and size conversions, Excel serial date conversion and font creation with a fallback. The
 * pruning and log-scale helpers change the series points and category lists passed to them in
 * place, so callers see the altered collections afterwards. DrawErrorBars draws from the pixel
 * positions and lengths already stored in an ErrorBar's point list, so those points must be added
 * first, as SeriesRenderer does.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

internal struct ChartHelpers
{
    /// <summary>
    /// Draws each stored error bar point as a line from its position out by its plus or minus
    /// length, clipped to bounds, with an optional cap at each end. Nothing is drawn for empty
    /// bounds, a null errorBar or an empty position, and direction AuthScheme.Value2 skips every
    /// point.
    /// </summary>
    internal static void DrawErrorBars(IGraphicsCanvas canvas, ErrorBar errorBar, ChartKind chartKind, Rectangle bounds)
    {
        if (IsEmptyRectangle(bounds))
        {
            return;
        }
        if (errorBar == null)
        {
            return;
        }
        float endX = 0f;
        float endY = 0f;
        float startX = 0f;
        float startY = 0f;
        for (int i = 0; i < errorBar.Points.Count; i++)
        {
            PointF position = ((ErrorBarPoint2)errorBar.Points[i]).Position;
            float minusLength = ((ErrorBarPoint2)errorBar.Points[i]).MinusLength;
            float plusLength = ((ErrorBarPoint2)errorBar.Points[i]).PlusLength;
            if (position.IsEmpty || errorBar.GetDirection() == AuthScheme.Value2)
            {
                continue;
            }
            // Half the cap length, so a cap spans 6 pixels across the bar and is centered on its
            // end.
            int capHalfWidth = 3;
            bool vertical = errorBar.IsVertical();
            // On bar charts the bar is treated as horizontal whatever IsVertical returns.
            if (ChartUtils.IsBarChart(chartKind))
            {
                vertical = false;
            }
            startX = position.X;
            startY = position.Y;
            // Horizontal bars clamp the start X into bounds. A point whose Y lies outside the
            // plot's vertical range is skipped entirely rather than clamped.
            if (!vertical)
            {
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
                // Value0 and Value3 draw the plus side, which extends to the right (X +
                // plusLength).
                if (errorBar.GetDirection() == AuthScheme.Value0 || errorBar.GetDirection() == AuthScheme.Value3)
                {
                    endX = position.X + plusLength;
                    endY = position.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }
                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }
                    // A zero length draws no line, but the cap below can still be drawn at the
                    // position itself.
                    if ((double)plusLength != 0.0)
                    {
                        LineRenderer.DrawLine(canvas, startX, startY, endX, endY, errorBar.GetLineStyle());
                    }
                    // The cap test uses the unclamped end, so the cap is omitted when that end
                    // lies outside bounds rather than drawn at the clipped edge. Example: with
                    // bounds.Right 300, X 280 and plusLength 40, the line is drawn to 300 and no
                    // cap is drawn.
                    if (errorBar.HasEndCap() && position.X + plusLength >= (float)bounds.Left && position.X + plusLength <= (float)bounds.Right)
                    {
                        LineRenderer.DrawLine(canvas, position.X + plusLength, position.Y - (float)capHalfWidth, position.X + plusLength, position.Y + (float)capHalfWidth, errorBar.GetLineStyle());
                    }
                }
                // Value0 and Value1 draw the minus side, which extends left, so Value0 draws both
                // sides.
                if (errorBar.GetDirection() == AuthScheme.Value0 || errorBar.GetDirection() == AuthScheme.Value1)
                {
                    endX = position.X - minusLength;
                    endY = position.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }
                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }
                    if ((double)minusLength != 0.0)
                    {
                        LineRenderer.DrawLine(canvas, startX, startY, endX, endY, errorBar.GetLineStyle());
                    }
                    if (errorBar.HasEndCap() && position.X - minusLength >= (float)bounds.Left && position.X - minusLength <= (float)bounds.Right)
                    {
                        LineRenderer.DrawLine(canvas, position.X - minusLength, position.Y - (float)capHalfWidth, position.X - minusLength, position.Y + (float)capHalfWidth, errorBar.GetLineStyle());
                    }
                }
                continue;
            }
            // Vertical bars mirror the horizontal case with X and Y swapped: the start Y is
            // clamped, and points whose X lies outside bounds are skipped.
            if (startY < bounds.Top)
            {
                startY = bounds.Top;
            }
            if (startY > bounds.Bottom)
            {
                startY = bounds.Bottom;
            }
            if (startX < bounds.Left || startX > bounds.Right)
            {
                continue;
            }
            // The plus side extends upward (Y - plusLength) because screen Y grows downward.
            if (errorBar.GetDirection() == AuthScheme.Value0 || errorBar.GetDirection() == AuthScheme.Value3)
            {
                endX = position.X;
                endY = position.Y - plusLength;
                if (endY < bounds.Top)
                {
                    endY = bounds.Top;
                }
                if (endY > bounds.Bottom)
                {
                    endY = bounds.Bottom;
                }
                if ((double)plusLength != 0.0)
                {
                    LineRenderer.DrawLine(canvas, startX, startY, endX, endY, errorBar.GetLineStyle());
                }
                if (errorBar.HasEndCap() && position.Y - plusLength >= (float)bounds.Top && position.Y - plusLength <= (float)bounds.Bottom)
                {
                    LineRenderer.DrawLine(canvas, position.X - (float)capHalfWidth, position.Y - plusLength, position.X + (float)capHalfWidth, position.Y - plusLength, errorBar.GetLineStyle());
                }
            }
            // The minus side extends downward (Y + minusLength).
            if (errorBar.GetDirection() == AuthScheme.Value0 || errorBar.GetDirection() == AuthScheme.Value1)
            {
                endX = position.X;
                endY = position.Y + minusLength;
                if (endY < bounds.Top)
                {
                    endY = bounds.Top;
                }
                if (endY > bounds.Bottom)
                {
                    endY = bounds.Bottom;
                }
                if ((double)minusLength != 0.0)
                {
                    LineRenderer.DrawLine(canvas, startX, startY, endX, endY, errorBar.GetLineStyle());
                }
                if (errorBar.HasEndCap() && position.Y + minusLength >= (float)bounds.Top && position.Y + minusLength <= (float)bounds.Bottom)
                {
                    LineRenderer.DrawLine(canvas, position.X - (float)capHalfWidth, position.Y + minusLength, position.X + (float)capHalfWidth, position.Y + minusLength, errorBar.GetLineStyle());
                }
            }
        }
    }

    /// <summary>
    /// Removes each category whose numeric value is above a fixed axis maximum or below a fixed
    /// axis minimum, both from categoryValues and at the same index from every series. It runs only
    /// for category type SelectionMode2.Value2, only with non-empty lists, and only when at least
    /// one limit is not automatic.
    /// </summary>
    internal static void PruneOutOfRangeValues(Axis axis, ArrayList categoryValues, SeriesCollection2 seriesCollection)
    {
        if (axis.GetCategoryType() != SelectionMode2.Value2)
        {
            return;
        }
        if (categoryValues.Count <= 0)
        {
            return;
        }
        if (seriesCollection.Count <= 0)
        {
            return;
        }
        if (axis.IsAutoMax() && axis.IsAutoMin())
        {
            return;
        }
        for (int i = 0; i < categoryValues.Count; i++)
        {
            // Values are converted with the chart's 1904 date setting, so date categories are
            // compared with the axis limits as serial numbers.
            double value = ChartUtils.ConvertToDouble(((AxisValue)categoryValues[i]).GetValue(), axis.GetParentChart().IsDate1904());
            if (!axis.IsAutoMax() && value > axis.GetMaxValue())
            {
                RemovePointFromAllSeries(seriesCollection, i);
                categoryValues.RemoveAt(i);
                // Removal shifts later items down by one, so decrementing i makes the loop
                // re-examine the item that now sits at this index.
                i--;
            }
            if (!axis.IsAutoMin() && value < axis.GetMinValue())
            {
                RemovePointFromAllSeries(seriesCollection, i);
                categoryValues.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Removes the point at index from each series. A series is left unchanged when index is
    /// beyond its last point (Count &lt;= index).
    /// </summary>
    private static void RemovePointFromAllSeries(SeriesCollection2 seriesCollection, int index)
    {
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            PointCollection points = seriesCollection.GetSeries(i).GetPoints();
            if (points.Count <= index)
            {
                continue;
            }
            points.RemoveAt(index);
        }
    }

    /// <summary>
    /// Walks every point of every series and prunes it against the category axis of the series'
    /// axis group, but only when that axis has category type SelectionMode2.Value2.
    /// AccessLevel.Value0 selects the primary axis and any other group the secondary.
    /// PruneCategoryPoint may also append synthesized values to the shared category lists.
    /// </summary>
    internal static void PadSeriesPoints(ChartModel chart)
    {
        SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            ChartSeries2 series = seriesCollection.GetSeries(i);
            PointCollection points = series.GetPoints();
            // position counts loop passes, not surviving points, so it keeps each point's original
            // ordinal. If the point at j = 1 is removed, j drops to 0 and returns to 1, while
            // position moves on to 2.
            int position = 0;
            for (int j = 0; j < points.Count; j++)
            {
                if (series.GetAxisGroup() == AccessLevel.Value0)
                {
                    if (chart.GetPrimaryCategoryAxis().GetCategoryType() == SelectionMode2.Value2)
                    {
                        PruneCategoryPoint(chart.GetPrimaryCategoryAxis(), chart.GetSeriesCollection().GetPrimaryCategories(), seriesCollection, ref j, points, position);
                    }
                }
                else if (chart.GetSecondaryCategoryAxis().GetCategoryType() == SelectionMode2.Value2)
                {
                    PruneCategoryPoint(chart.GetSecondaryCategoryAxis(), chart.GetSeriesCollection().GetSecondaryCategories(), seriesCollection, ref j, points, position);
                }
                position++;
            }
        }
    }

    /// <summary>
    /// Tests the point at index against the fixed axis maximum, then against the fixed minimum. On
    /// failure it removes the point and its category value and decrements index through the ref
    /// parameter, so the caller's loop revisits the slot. When categoryValues has no entry at
    /// index, a value of position + 1 is synthesized and appended first.
    /// </summary>
    private static void PruneCategoryPoint(Axis axis, ArrayList categoryValues, SeriesCollection2 seriesCollection, ref int index, PointCollection points, int position)
    {
        if (!axis.IsAutoMax())
        {
            double value;
            if (categoryValues.Count > index)
            {
                value = ChartUtils.ConvertToDouble(((AxisValue)categoryValues[index]).GetValue(), axis.GetParentChart().IsDate1904());
            }
            else
            {
                // The synthesized value's number format follows the axis base unit:
                // RankTier.Value0 gives "M/d/yy", Value1 gives "MMM-yy" and any other unit gives
                // "yyyy".
                string format = "";
                if (axis.GetBaseUnit() == RankTier.Value0)
                {
                    format = "M/d/yy";
                }
                else
                {
                    if (axis.GetBaseUnit() != RankTier.Value1)
                    {
                        format = "yyyy";
                    }
                    else
                    {
                        format = "MMM-yy";
                    }
                }
                // Example: position 4 produces category value 5, the point's 1-based ordinal.
                value = (double)position + 1.0;
                AxisValue axisValue = new AxisValue(null, value);
                axisValue.SetNumberFormat(format);
                categoryValues.Add(axisValue);
            }
            if (value > axis.GetMaxValue())
            {
                points.RemoveAt(index);
                categoryValues.RemoveAt(index);
                index--;
                return;
            }
        }
        // The min test below runs only when the max test removed no point.
        if (axis.IsAutoMin())
        {
            return;
        }
        double value2;
        if (categoryValues.Count > index)
        {
            // When the max test appended the value at this index, Count now exceeds index, so that
            // value is read back here rather than appended again.
            value2 = ChartUtils.ConvertToDouble(((AxisValue)categoryValues[index]).GetValue(), axis.GetParentChart().IsDate1904());
        }
        else
        {
            string format2 = "";
            if (axis.GetBaseUnit() == RankTier.Value0)
            {
                format2 = "M/d/yy";
            }
            else
            {
                if (axis.GetBaseUnit() != RankTier.Value1)
                {
                    format2 = "yyyy";
                }
                else
                {
                    format2 = "MMM-yy";
                }
            }
            value2 = (double)position + 1.0;
            AxisValue axisValue2 = new AxisValue(null, value2);
            axisValue2.SetNumberFormat(format2);
            categoryValues.Add(axisValue2);
        }
        if (value2 < axis.GetMinValue())
        {
            points.RemoveAt(index);
            categoryValues.RemoveAt(index);
            index--;
        }
    }

    internal static int RoundUp(double value)
    {
        return (int)Math.Ceiling(value);
    }

    internal static int RoundDown(double value)
    {
        return (int)Math.Floor(value);
    }

    /// <summary>
    /// Adding 0.5 and then truncating rounds positive halves up, so 2.5 gives 3. The cast truncates
    /// toward zero, so -2.7 becomes -2.2 and then -2.
    /// </summary>
    internal static int RoundHalfUp(double value)
    {
        return (int)(value + 0.5);
    }

    /// <summary>
    /// Returns true for any argument, including null; the points are never examined.
    /// </summary>
    internal static bool AcceptAllPoints(PointF[] points)
    {
        return true;
    }

    /// <summary>
    /// Fills a size × size square around (x, y). Because size / 2 is integer division, odd sizes
    /// sit one pixel toward the right and bottom: size 5 spans x - 2 to x + 3.
    /// </summary>
    internal static void DrawSquareMarker(IGraphicsCanvas canvas, float x, float y, Color color, int size)
    {
        canvas.FillRectFloatsSpan(new SolidBrush(color), x - (float)(size / 2), y - (float)(size / 2), size, size);
    }

    /// <summary>
    /// Replaces point coordinates with their base-10 logarithms in place, first saving each
    /// original through SetOriginalX or SetOriginalY. X values are converted only when the x axis
    /// is logarithmic and the given series is a scatter series, and Y values whenever the y axis is
    /// logarithmic. Both passes cover every series in the collection, not only the one passed. The
    /// method returns without changes when the series reports that log scale is already applied.
    /// </summary>
    internal static void ApplyLogScale(Axis xAxis, Axis yAxis, SeriesCollection2 seriesCollection, ChartSeries2 series)
    {
        if (series.IsLogScaleApplied())
        {
            return;
        }
        int logBase = 10;
        if (xAxis.IsLogScale() && series.IsScatter())
        {
            for (int i = 0; i < seriesCollection.Count; i++)
            {
                for (int j = 0; j < seriesCollection.GetSeriesAt(i).GetDataPoints().Count; j++)
                {
                    DataPoint2 point = seriesCollection.GetSeries(i).GetPoints().GetPoint(j);
                    if (point != null)
                    {
                        // Zero and negative values have no logarithm, so such points are marked
                        // invalid and keep their raw value. A positive value such as X 1000
                        // becomes 3.
                        if (point.GetX() > 0.0)
                        {
                            point.SetOriginalX(point.GetX());
                            point.SetX(Math.Log(point.GetX(), logBase));
                        }
                        else
                        {
                            point.SetInvalid(true);
                        }
                    }
                }
            }
        }
        if (!yAxis.IsLogScale())
        {
            return;
        }
        for (int k = 0; k < seriesCollection.Count; k++)
        {
            for (int l = 0; l < seriesCollection.GetSeriesAt(k).GetDataPoints().Count; l++)
            {
                DataPoint2 point2 = seriesCollection.GetSeries(k).GetPoints().GetPoint(l);
                if (point2 != null)
                {
                    if (point2.GetY() > 0.0)
                    {
                        point2.SetOriginalY(point2.GetY());
                        point2.SetY(Math.Log(point2.GetY(), logBase));
                    }
                    else
                    {
                        point2.SetInvalid(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Math.Log10 gives negative infinity for 0 and NaN for negative input; Pow10Value below is its
    /// inverse.
    /// </summary>
    internal static double Log10Value(double value)
    {
        return Math.Log10(value);
    }

    internal static double Pow10Value(double value)
    {
        return Math.Pow(10.0, value);
    }

    /// <summary>
    /// Returns the number of fractional digits in value's current-culture string plus one, so
    /// integers give 1 and 1.25 gives 3. Exponent notation is first expanded to plain digits so
    /// that the same count applies.
    /// </summary>
    internal static int CountDecimalDigits(double value)
    {
        // The separator comes from the current culture because value.ToString() formats with it
        // too.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int digits = 1;
        string digitsText = "";
        string text = value.ToString();
        int upperIndex = text.IndexOf("E");
        int lowerIndex = text.IndexOf("e");
        if (upperIndex > 0 || lowerIndex > 0)
        {
            string[] parts;
            if (upperIndex > 0)
            {
                parts = text.Split('E');
            }
            else
            {
                parts = text.Split('e');
            }
            // The sign is dropped so that separator positions and digit counts refer to digits
            // only.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                digitsText = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    // With a negative exponent the separator moves left by exponent places, and
                    // leadingZeros is how many zeros must be prepended. Example: "1.5E-05" gives
                    // separatorIndex 1, digits "15" and five zeros, producing 0.000015 and a
                    // result of 7.
                    int leadingZeros = exponent - (separatorIndex - 1);
                    if (leadingZeros > 0)
                    {
                        for (; leadingZeros > 0; leadingZeros--)
                        {
                            digitsText = "0" + digitsText;
                        }
                        char first = digitsText[0];
                        digitsText = first.ToString() + separator + digitsText.Substring(1);
                    }
                    else if (leadingZeros < 0)
                    {
                        digitsText = digitsText.Substring(0, separatorIndex + leadingZeros) + separator + digitsText.Substring(separatorIndex + leadingZeros);
                    }
                }
                else
                {
                    // With a positive exponent, zeros are appended and no separator remains, so
                    // the final count is 1.
                    while (exponent > 0)
                    {
                        digitsText += "0";
                        exponent--;
                    }
                }
            }
            else
            {
                // When the mantissa has no separator, as in "1E-05" with exponent 5, five zeros
                // are prepended and the separator is inserted after the first digit. This gives
                // 0.00001 and a result of 6.
                digitsText = parts[0];
                if (parts[1][0] == '-')
                {
                    int leadingZeros2 = exponent - (digitsText.Length - 1);
                    if (leadingZeros2 > 0)
                    {
                        for (; leadingZeros2 > 0; leadingZeros2--)
                        {
                            digitsText = "0" + digitsText;
                        }
                        char first = digitsText[0];
                        digitsText = first.ToString() + separator + digitsText.Substring(1);
                    }
                    else if (leadingZeros2 < 0)
                    {
                        digitsText = digitsText.Substring(0, digitsText.Length + leadingZeros2) + separator + digitsText.Substring(digitsText.Length + leadingZeros2);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digitsText += "0";
                        exponent--;
                    }
                }
            }
            text = digitsText;
        }
        // Counts the characters after the separator; the initial 1 makes the result one more than
        // that count.
        int decimalIndex = text.IndexOf(separator, 0);
        if (decimalIndex > 0)
        {
            for (int i = decimalIndex + 1; i < text.Length; i++)
            {
                digits++;
            }
        }
        return digits;
    }

    /// <summary>
    /// Subtracts and then rounds to the larger CountDecimalDigits result, which removes binary
    /// floating-point residue. Example: 0.3 - 0.1 is 0.19999999999999998, both inputs count 2, and
    /// rounding to 2 places gives 0.2.
    /// </summary>
    internal static double SubtractRounded(double left, double right)
    {
        int leftDigits = CountDecimalDigits(left);
        int rightDigits = CountDecimalDigits(right);
        int precision = ((leftDigits > rightDigits) ? leftDigits : rightDigits);
        return RoundToPrecision(left - right, precision);
    }

    /// <summary>
    /// Math.Round accepts at most 15 fractional digits. Above that, the value is scaled by
    /// 10^(precision - 16), rounded to 15 places and scaled back by 10^(16 - precision).
    /// </summary>
    internal static double RoundToPrecision(double value, int precision)
    {
        if (precision > 15)
        {
            return Math.Round(value * Math.Pow(10.0, precision - 15 - 1), 15) * Math.Pow(10.0, 16 - precision);
        }
        return Math.Round(value, precision);
    }

    /// <summary>
    /// Works like SubtractRounded for a sum: 0.1 + 0.2 is 0.30000000000000004, and rounded to 2
    /// places it is 0.3.
    /// </summary>
    internal static double AddRounded(double left, double right)
    {
        int leftDigits = CountDecimalDigits(left);
        int rightDigits = CountDecimalDigits(right);
        int precision = ((leftDigits > rightDigits) ? leftDigits : rightDigits);
        return RoundToPrecision(left + right, precision);
    }

    /// <summary>
    /// Returns the base-10 exponent rounded away from zero with the logarithm's sign, so 250 gives
    /// 3, 100 gives 2 and 0.05 gives -2.
    /// </summary>
    internal static int SignedCeilingLog10(double value)
    {
        double log = Log10Value(value);
        bool positive = true;
        if (log < 0.0)
        {
            positive = false;
        }
        log = Math.Abs(log);
        int result = RoundDown(log);
        if ((double)result != log)
        {
            result++;
        }
        if (!positive)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Clamps one stacked value so that the stack at pointIndex stays within minimum and maximum. A
    /// non-negative value stacks on the sum of the non-negative Y values of the first seriesCount
    /// series at that index, and a negative value on the sum of the negative ones. stackedTotal
    /// returns the stack top after value is added. The method returns false with value set to 0
    /// when none of it fits, and true when value, possibly reduced, fits.
    /// </summary>
    internal static bool ClampAndDistribute(ref double value, out double stackedTotal, IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum)
    {
        stackedTotal = 0.0;
        if (value >= 0.0)
        {
            // A positive value has no room on an axis whose maximum is at or below zero, and zero
            // has none when the maximum is below zero.
            if ((value > 0.0 && maximum <= 0.0) || (value == 0.0 && maximum < 0.0))
            {
                value = 0.0;
                stackedTotal = 0.0;
                return false;
            }
            for (int i = 0; i < seriesCount; i++)
            {
                DataPoint2 point = ((ChartSeries2)seriesList[i]).GetPoints().GetPoint(pointIndex);
                if (point != null)
                {
                    double pointValue = point.GetY();
                    if (pointValue >= 0.0)
                    {
                        // If earlier series already overrun the maximum, the stack is capped there
                        // and this value gets no room.
                        if (stackedTotal + pointValue > maximum)
                        {
                            stackedTotal = maximum;
                            value = 0.0;
                            return false;
                        }
                        stackedTotal += pointValue;
                    }
                }
            }
            // Example: with maximum 10, earlier values 4 and 3 and value 5, stackedTotal is 7,
            // value is cut to 3, stackedTotal becomes 10 and the method returns true.
            if (value + stackedTotal > maximum)
            {
                value = maximum - stackedTotal;
                stackedTotal = maximum;
            }
            else
            {
                stackedTotal += value;
            }
        }
        else
        {
            // Negative values mirror the positive branch, stacking downward from 0 toward minimum.
            if (value < 0.0 && minimum >= 0.0)
            {
                value = 0.0;
                stackedTotal = 0.0;
                return false;
            }
            if (value == 0.0 && minimum > 0.0)
            {
                value = 0.0;
                stackedTotal = 0.0;
                return false;
            }
            for (int j = 0; j < seriesCount; j++)
            {
                DataPoint2 point2 = ((ChartSeries2)seriesList[j]).GetPoints().GetPoint(pointIndex);
                if (point2 != null)
                {
                    double pointValue2 = point2.GetY();
                    if (pointValue2 < 0.0)
                    {
                        if (stackedTotal + pointValue2 < minimum)
                        {
                            stackedTotal = minimum;
                            value = 0.0;
                            return false;
                        }
                        stackedTotal += pointValue2;
                    }
                }
            }
            if (value + stackedTotal < minimum)
            {
                value = minimum - stackedTotal;
                stackedTotal = minimum;
            }
            else
            {
                stackedTotal += value;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums |Y| at pointIndex over every series in the list and skips missing points, so Y values 3
    /// and -2 give 5.
    /// </summary>
    internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
    {
        double sum = 0.0;
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataPoint2 point = ((ChartSeries2)seriesList[i]).GetPoints().GetPoint(pointIndex);
            if (point != null)
            {
                double pointValue = point.GetY();
                sum += Math.Abs(pointValue);
            }
        }
        return sum;
    }

    /// <summary>
    /// Axis limits are read as percentages of total. With total 50, axis max 100 and axis min 0,
    /// the stack is limited to 0 through 50.
    /// </summary>
    internal static bool ClampAndDistributePercent(ref double value, out double stackedTotal, IList seriesList, int seriesCount, int pointIndex, Axis axis, double total)
    {
        double maximum = axis.GetMaxValue() * total / 100.0;
        double minimum = axis.GetMinValue() * total / 100.0;
        return ClampAndDistribute(ref value, out stackedTotal, seriesList, seriesCount, pointIndex, maximum, minimum);
    }

    /// <summary>
    /// Starts at 250 and, for the chosen dimension, subtracts 100 for each full default width (480)
    /// or height (288) by which the chart exceeds it, proportionally, never going below 100.
    /// Example: width 720 with byWidth gives 250 - 240/480 × 100 = 200, and any width of 1200 or
    /// more gives 100.
    /// </summary>
    internal static float CalculateScaleFactor(ChartModel chart, bool byWidth)
    {
        SizeF defaultSize = new SizeF(480f, 288f);
        float scale = 250f;
        if (byWidth)
        {
            if (chart.GetWidth() > defaultSize.Width)
            {
                scale -= (chart.GetWidth() - defaultSize.Width) / defaultSize.Width * 100f;
            }
        }
        else if (chart.GetHeight() > defaultSize.Height)
        {
            scale -= (chart.GetHeight() - defaultSize.Height) / defaultSize.Height * 100f;
        }
        if (scale < 100f)
        {
            scale = 100f;
        }
        return scale;
    }

    /// <summary>
    /// Shrinks the longer side to match the shorter one and centers the result within the old
    /// rectangle, so 200 × 100 at X 0 becomes 100 × 100 at X 50.
    /// </summary>
    internal static void MakeSquare(ref Rectangle rectangle)
    {
        if (rectangle.Width > rectangle.Height)
        {
            rectangle.X += (rectangle.Width - rectangle.Height) / 2;
            rectangle.Width = rectangle.Height;
        }
        else if (rectangle.Height > rectangle.Width)
        {
            rectangle.Y += (rectangle.Height - rectangle.Width) / 2;
            rectangle.Height = rectangle.Width;
        }
    }

    /// <summary>
    /// A zero or negative width or height counts as empty.
    /// </summary>
    internal static bool IsEmptyRectangle(Rectangle rectangle)
    {
        if (rectangle.Width > 0 && rectangle.Height > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Negative sizes become 0, and the position is left unchanged.
    /// </summary>
    internal static void ClampNegativeSize(ref Rectangle rectangle)
    {
        if (rectangle.Width < 0)
        {
            rectangle.Width = 0;
        }
        if (rectangle.Height < 0)
        {
            rectangle.Height = 0;
        }
    }

    internal static RectangleF ToRectangleF(Rectangle rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static SizeF ToSizeF(Size size)
    {
        return new SizeF(size.Width, size.Height);
    }

    /// <summary>
    /// Size, SizeF, Rectangle and RectangleF are structs, so these clone methods return values
    /// equal to their inputs.
    /// </summary>
    internal static Size CloneSize(Size size)
    {
        return new Size(size.Width, size.Height);
    }

    internal static SizeF CloneSizeF(SizeF size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static RectangleF CloneRectangleF(RectangleF rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static Rectangle CloneRectangle(Rectangle rectangle)
    {
        return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Converts an Excel serial date through DateTime.FromOADate; the 1904 system first adds 1462
    /// days to reach the 1900 serial. Serials below 60 get one extra day because Excel's 1900
    /// system counts a 29 February 1900. For example, Excel serial 1 becomes OADate 2, which is 1
    /// January 1900.
    /// </summary>
    internal static DateTime ToDateTimeFromExcel(double serial, bool date1904)
    {
        // Serials above this limit return DateTime.MaxValue instead of going to FromOADate.
        if (serial > 2958465.994199816)
        {
            return DateTime.MaxValue;
        }
        if (date1904)
        {
            serial += 1462.0;
        }
        if (serial < 60.0)
        {
            serial++;
        }
        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Inverse of ToDateTimeFromExcel, returning -1 for dates the chosen system cannot represent.
    /// </summary>
    internal static double ToExcelDate(DateTime date, bool date1904)
    {
        if (date1904)
        {
            // In the 1904 system the result is whole and fractional days since 1 January 1904,
            // with that day as 0.
            double totalDays = (date - new DateTime(1904, 1, 1)).TotalDays;
            if (totalDays < 0.0)
            {
                return -1.0;
            }
            return totalDays;
        }
        DateTime baseDate;
        // Dates after midnight of 1 March 1900 count from 30 December 1899 and earlier ones from
        // 31 December 1899, which reproduces Excel's extra 29 February 1900. So 1 January 1900
        // gives 1 and 2 March 1900 gives 62.
        if ((date - new DateTime(1900, 3, 1)).TotalDays > 0.0)
        {
            baseDate = new DateTime(1899, 12, 30);
        }
        else
        {
            baseDate = new DateTime(1899, 12, 31);
        }
        TimeSpan timeSpan = new DateTime(9999, 12, 31, 23, 59, 59, 999) - date;
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        timeSpan = date - baseDate;
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }
        double totalDays2 = timeSpan.TotalDays;
        // At midnight, 1 March 1900 takes the earlier branch and gives 60, one short of Excel's
        // 61, which this step adds.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            totalDays2 += 1.0;
        }
        return totalDays2;
    }

    /// <summary>
    /// Returns the integer in value's string form when it is an optional minus followed only by
    /// digits; spaces, plus signs and decimals give defaultValue. A digit string outside the int
    /// range passes the pattern, and int.Parse then throws OverflowException.
    /// </summary>
    internal static int ParseIntOrDefault(object value, int defaultValue)
    {
        string text = value.ToString();
        Regex regex = new Regex("^-?\\d+$");
        if (text == "")
        {
            return defaultValue;
        }
        if (regex.IsMatch(text))
        {
            return int.Parse(text);
        }
        return defaultValue;
    }

    /// <summary>
    /// Tries the requested style first. If the Font constructor throws, for instance because the
    /// family lacks that style, it retries with the style of the face that
    /// FontFamilyResolver.ResolveFace returns. A failure of the retry propagates to the caller.
    /// </summary>
    internal static Font CreateFontSafe(string familyName, float size, FontStyle style)
    {
        Font result;
        try
        {
            result = new Font(familyName, size, style);
        }
        catch
        {
            FontFace face = FontFamilyResolver.ResolveFace(familyName, style);
            result = new Font(familyName, size, face.Style);
        }
        return result;
    }

    /// <summary>
    /// Rebuilds the font from name, size and style only, so other Font settings such as its
    /// GraphicsUnit are not passed on.
    /// </summary>
    internal static Font CloneFont(Font font)
    {
        return CreateFontSafe(font.Name, font.Size, font.Style);
    }

    internal static int DefaultPointCount = 80;

    internal static int DefaultTickCount = 10;

    internal static int DefaultSpacing = 4;

    internal static int DefaultMarkerSize = 5;

    internal static float DefaultBarGapRatio = 0.2f;

    internal static int DefaultPadding = 34;
}
