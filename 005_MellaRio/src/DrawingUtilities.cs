/*
 * Static helpers for chart drawing and data preparation: drawing error bars clipped to a plot
 * rectangle, removing data points and categories beyond fixed axis limits, log-transforming point
 * values, clamping stacked values, and number, rectangle, date and font conversions. The methods
 * keep no state between calls and most are independent; RemovePointsAt and
 * RemoveDatePointOutsideLimits serve the filter methods above them, and the precision arithmetic
 * builds on CountSignificantDigits and RoundToSignificantDigits. The filter, log and list helpers
 * change the passed collections and points in place, so callers see points, categories and values
 * removed or rewritten. Removals pair a category index with the same point index in each series.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal struct DrawingUtilities
{
    /// <summary>
    /// These defaults are static and not readonly, so assigning one changes the value seen by every
    /// caller in the process.
    /// </summary>
    internal static int DefaultPlotWidth = 80;
    internal static int DefaultTickLength = 10;
    internal static int DefaultCapWidth = 4;
    internal static int DefaultLabelPadding = 5;
    internal static float DefaultLineSpacing = 0.2f;

    /// <summary>
    /// Draws one or two stems per error point through the error bars' own renderer, with optional
    /// end caps, clipped to plotArea. It returns without drawing when the plot area has a zero or
    /// negative width or height, or when errorBars is null.
    /// </summary>
    internal static void DrawErrorBars(IGraphicsCanvas canvas, DataLabel2 errorBars, ChartKind chartKind, Rectangle plotArea)
    {
        if (IsRectangleEmpty(plotArea))
        {
            return;
        }
        if (errorBars == null)
        {
            return;
        }
        for (int index = 0; index < errorBars.errorPoints.Count; index++)
        {
            ErrorBarPoint point = (ErrorBarPoint) errorBars.errorPoints[index];
            PointF location = point.location;
            float minusLength = point.minusLength;
            float plusLength = point.plusLength;
            // PointF.IsEmpty is true when both X and Y are zero, so a point located exactly at the
            // origin is skipped as well.
            if (location.IsEmpty)
            {
                continue;
            }
            // Display type Value2 draws nothing for any point. Of the other types, Value0 draws
            // both sides, Value3 only the plus side and Value1 only the minus side.
            if (errorBars.GetDisplayType() == AuthScheme.Value2)
            {
                continue;
            }
            // Caps run capHalfWidth units each side of the stem, so every cap is 6 units long.
            int capHalfWidth = 3;
            bool vertical = errorBars.IsVertical();
            // Bar charts always take the horizontal branch, whatever IsVertical reports.
            if (SeriesValueHelper.IsBarChart(chartKind))
            {
                vertical = false;
            }
            float x = location.X;
            float y = location.Y;
            // Vertical branch: a point whose X lies outside the plot area is skipped entirely,
            // while its Y start is clamped to the top and bottom edges.
            if (vertical)
            {
                if ((x < plotArea.Left) || (x > plotArea.Right))
                {
                    continue;
                }
                if (y < plotArea.Top)
                {
                    y = plotArea.Top;
                }
                if (y > plotArea.Bottom)
                {
                    y = plotArea.Bottom;
                }
                if ((errorBars.GetDisplayType() == AuthScheme.Value0) || (errorBars.GetDisplayType() == AuthScheme.Value3))
                {
                    float plusEndX = location.X;
                    // The plus side extends toward smaller Y, which is upward on screen. Example:
                    // location.Y 50, plusLength 80, Top 10 gives an end of -30, which is clamped
                    // to 10, so the stem runs from 50 to 10.
                    float plusEndY = location.Y - plusLength;
                    if (plusEndY < plotArea.Top)
                    {
                        plusEndY = plotArea.Top;
                    }
                    if (plusEndY > plotArea.Bottom)
                    {
                        plusEndY = plotArea.Bottom;
                    }
                    // A zero length draws no stem, but the cap below may still be drawn at the
                    // point itself.
                    if (plusLength != 0f)
                    {
                        errorBars.GetRenderer().DrawLine(x, y, plusEndX, plusEndY);
                    }
                    // The cap test uses the unclamped end, so a stem cut off at the plot edge gets
                    // no cap. In the example above, -30 is below Top 10, so no cap is drawn.
                    if ((errorBars.HasEndCap() && ((location.Y - plusLength) >= plotArea.Top)) && ((location.Y - plusLength) <= plotArea.Bottom))
                    {
                        errorBars.GetRenderer().DrawLine(location.X - capHalfWidth, location.Y - plusLength, location.X + capHalfWidth, location.Y - plusLength);
                    }
                }
                if ((errorBars.GetDisplayType() == AuthScheme.Value0) || (errorBars.GetDisplayType() == AuthScheme.Value1))
                {
                    float minusEndX = location.X;
                    // The minus side extends toward larger Y, and is clamped and capped the same
                    // way as the plus side.
                    float minusEndY = location.Y + minusLength;
                    if (minusEndY < plotArea.Top)
                    {
                        minusEndY = plotArea.Top;
                    }
                    if (minusEndY > plotArea.Bottom)
                    {
                        minusEndY = plotArea.Bottom;
                    }
                    if (minusLength != 0f)
                    {
                        errorBars.GetRenderer().DrawLine(x, y, minusEndX, minusEndY);
                    }
                    if ((errorBars.HasEndCap() && ((location.Y + minusLength) >= plotArea.Top)) && ((location.Y + minusLength) <= plotArea.Bottom))
                    {
                        errorBars.GetRenderer().DrawLine(location.X - capHalfWidth, location.Y + minusLength, location.X + capHalfWidth, location.Y + minusLength);
                    }
                }
                continue;
            }
            // Horizontal branch: here X is clamped to the left and right edges, and a point whose
            // Y lies outside the plot area is skipped.
            if (x < plotArea.Left)
            {
                x = plotArea.Left;
            }
            if (x > plotArea.Right)
            {
                x = plotArea.Right;
            }
            if ((y < plotArea.Top) || (y > plotArea.Bottom))
            {
                continue;
            }
            if ((errorBars.GetDisplayType() == AuthScheme.Value0) || (errorBars.GetDisplayType() == AuthScheme.Value3))
            {
                // Unlike the vertical branch, horizontal lengths are scaled by plot width divided
                // by the number of error points. Example: plusLength 2, Width 400 and 8 points put
                // the end 2*400/8 = 100 units to the right. The count is at least 1 inside this
                // loop, so the division is defined.
                float plusEndX = location.X + (plusLength * plotArea.Width) / errorBars.errorPoints.Count;
                float plusEndY = location.Y;
                if (plusEndX < plotArea.Left)
                {
                    plusEndX = plotArea.Left;
                }
                if (plusEndX > plotArea.Right)
                {
                    plusEndX = plotArea.Right;
                }
                if (plusLength != 0f)
                {
                    errorBars.GetRenderer().DrawLine(x, y, plusEndX, plusEndY);
                }
                // As in the vertical branch, the cap is drawn only when the
                // unscaled-then-unclamped end lies within the plot area. The cap is vertical here
                // because the stem is horizontal.
                if ((errorBars.HasEndCap() && ((location.X + (plusLength * plotArea.Width) / errorBars.errorPoints.Count) >= plotArea.Left)) && ((location.X + (plusLength * plotArea.Width) / errorBars.errorPoints.Count) <= plotArea.Right))
                {
                    errorBars.GetRenderer().DrawLine(location.X + (plusLength * plotArea.Width) / errorBars.errorPoints.Count, location.Y - capHalfWidth, location.X + (plusLength * plotArea.Width) / errorBars.errorPoints.Count, location.Y + capHalfWidth);
                }
            }
            if ((errorBars.GetDisplayType() == AuthScheme.Value0) || (errorBars.GetDisplayType() == AuthScheme.Value1))
            {
                float minusEndX = location.X - (minusLength * plotArea.Width) / errorBars.errorPoints.Count;
                float minusEndY = location.Y;
                if (minusEndX < plotArea.Left)
                {
                    minusEndX = plotArea.Left;
                }
                if (minusEndX > plotArea.Right)
                {
                    minusEndX = plotArea.Right;
                }
                if (minusLength != 0f)
                {
                    errorBars.GetRenderer().DrawLine(x, y, minusEndX, minusEndY);
                }
                if ((errorBars.HasEndCap() && ((location.X - (minusLength * plotArea.Width) / errorBars.errorPoints.Count) >= plotArea.Left)) && ((location.X - (minusLength * plotArea.Width) / errorBars.errorPoints.Count) <= plotArea.Right))
                {
                    errorBars.GetRenderer().DrawLine(location.X - (minusLength * plotArea.Width) / errorBars.errorPoints.Count, location.Y - capHalfWidth, location.X - (minusLength * plotArea.Width) / errorBars.errorPoints.Count, location.Y + capHalfWidth);
                }
            }
        }
    }

    /// <summary>
    /// Works only for axes of type Value2 with at least one fixed limit and with non-empty
    /// categories and series. Each category value is converted with the chart area's date1904 flag
    /// and compared with the fixed limits. When it falls outside, that index is removed from every
    /// series and from the categories, and i is stepped back so that the item shifted into slot i
    /// is examined next.
    /// </summary>
    internal static void FilterPointsOutsideLimits(ChartAxis axis, System.Collections.ArrayList categories, SeriesCollection seriesCollection)
    {
        if (axis.GetAxisType() != SelectionMode2.Value2)
        {
            return;
        }
        if (categories.Count <= 0)
        {
            return;
        }
        if (seriesCollection.Count <= 0)
        {
            return;
        }
        if (axis.IsMaxAuto() && axis.IsMinAuto())
        {
            return;
        }
        for (int i = 0; i < categories.Count; i++)
        {
            double value = SeriesValueHelper.ToDouble(((CategoryItem) categories[i]).Value, axis.GetChartArea().GetDate1904());
            if (!axis.IsMaxAuto() && (value > axis.GetMaxValue()))
            {
                RemovePointsAt(seriesCollection, i);
                categories.RemoveAt(i);
                i--;
            }
            if (!axis.IsMinAuto() && (value < axis.GetMinValue()))
            {
                RemovePointsAt(seriesCollection, i);
                categories.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Called with the same index that is taken out of the category list, so each series loses the
    /// point at that position.
    /// </summary>
    private static void RemovePointsAt(SeriesCollection seriesCollection, int pointIndex)
    {
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            DataPointCollection points = seriesCollection.GetItem(i).GetPoints();
            // A point is removed only when the series has a point at this index.
            if (points.Count > pointIndex)
            {
                points.RemoveAt(pointIndex);
            }
        }
    }

    /// <summary>
    /// Walks every point of every series and hands it to RemoveDatePointOutsideLimits. Series in
    /// axis group Value0 are checked against the primary category axis and categories; all others
    /// are checked against the secondary ones. The check runs only when that axis is of type
    /// Value2.
    /// </summary>
    internal static void FillDateCategoryGaps(ChartArea chartArea)
    {
        SeriesCollection seriesCollection = chartArea.GetSeries();
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            ChartSeries series = seriesCollection.GetItem(i);
            DataPointCollection points = series.GetPoints();
            int position = 0;
            for (int j = 0; j < points.Count; j++)
            {
                if (series.GetAxisGroup() == AccessLevel.Value0)
                {
                    if (chartArea.GetPrimaryCategoryAxis().GetAxisType() == SelectionMode2.Value2)
                    {
                        // j is passed by reference so a removal can step it back, and the loop's
                        // j++ then revisits the slot that the next point has moved into.
                        RemoveDatePointOutsideLimits(chartArea.GetPrimaryCategoryAxis(), chartArea.GetSeries().GetPrimaryCategories(), seriesCollection, ref j, points, position);
                    }
                }
                else if (chartArea.GetSecondaryCategoryAxis().GetAxisType() == SelectionMode2.Value2)
                {
                    RemoveDatePointOutsideLimits(chartArea.GetSecondaryCategoryAxis(), chartArea.GetSeries().GetSecondaryCategories(), seriesCollection, ref j, points, position);
                }
                // position grows on every pass, including passes that revisit a slot after a
                // removal, so it can run ahead of j. It supplies the value of synthetic categories
                // created by the callee.
                position++;
            }
        }
    }

    /// <summary>
    /// When a limit is fixed, reads the category value at pointIndex. If the category list is too
    /// short, it appends a synthetic category whose value is position + 1 and whose Name is a date
    /// format chosen by the axis base unit. A point whose value exceeds the maximum or falls below
    /// the minimum is removed together with its category, and pointIndex is decremented. Example:
    /// base unit Value1, 3 categories, pointIndex 3, position 3 appends a category with value 4
    /// named "MMM-yy"; with a maximum of 3.5 both are removed and pointIndex becomes 2.
    /// </summary>
    private static void RemoveDatePointOutsideLimits(ChartAxis axis, System.Collections.ArrayList categories, SeriesCollection seriesCollection, ref int pointIndex, DataPointCollection points, int position)
    {
        ChartArea chartArea = axis.GetChartArea();
        if (axis.IsMaxAuto() == false)
        {
            double value;
            if (categories.Count > pointIndex)
            {
                value = SeriesValueHelper.ToDouble(((IListItem) categories[pointIndex]).Value, chartArea.GetDate1904());
            }
            else
            {
                string format = "";
                if (axis.GetBaseUnit() == RankTier.Value0)
                {
                    format = "M/d/yy";
                }
                else if (axis.GetBaseUnit() == RankTier.Value1)
                {
                    format = "MMM-yy";
                }
                else
                {
                    format = "yyyy";
                }
                value = position + 1;
                CategoryItem category = new CategoryItem(null, value);
                category.Name = format;
                // Add appends at the end, so the new category lands at pointIndex only when the
                // list held exactly pointIndex items.
                categories.Add(category);
            }
            if (value > axis.GetMaxValue())
            {
                points.RemoveAt(pointIndex);
                categories.RemoveAt(pointIndex);
                pointIndex = pointIndex - 1;
                // Returning here skips the minimum check for an index that has already been
                // removed.
                return;
            }
        }
        if (axis.IsMinAuto() != false)
        {
            return;
        }
        double minValue;
        if (categories.Count > pointIndex)
        {
            minValue = SeriesValueHelper.ToDouble(((CategoryItem) categories[pointIndex]).Value, chartArea.GetDate1904());
        }
        else
        {
            string minFormat = "";
            if (axis.GetBaseUnit() == RankTier.Value0)
            {
                minFormat = "M/d/yy";
            }
            else if (axis.GetBaseUnit() == RankTier.Value1)
            {
                minFormat = "MMM-yy";
            }
            else
            {
                minFormat = "yyyy";
            }
            minValue = position + 1;
            CategoryItem minCategory = new CategoryItem(null, minValue);
            minCategory.Name = minFormat;
            categories.Add(minCategory);
        }
        if (minValue < axis.GetMinValue())
        {
            points.RemoveAt(pointIndex);
            categories.RemoveAt(pointIndex);
            pointIndex = pointIndex - 1;
        }
    }

    /// <summary>
    /// The cast is unchecked by default, so a result beyond the int range is unspecified.
    /// </summary>
    internal static int CeilingToInt(double value)
    {
        int result = (int) Math.Ceiling(value);
        return result;
    }

    internal static int FloorToInt(double value)
    {
        int result = (int) Math.Floor(value);
        return result;
    }

    /// <summary>
    /// Adds 0.5 and then truncates toward zero, which rounds half up only for non-negative input.
    /// Examples: 2.5 gives 3, while -2.7 gives -2.2, truncated to -2.
    /// </summary>
    internal static int RoundHalfUpToInt(double value)
    {
        int result = (int) (value + 0.5);
        return result;
    }

    /// <summary>
    /// Returns true for any argument, including null.
    /// </summary>
    internal static bool AcceptPointArray(PointF[] points)
    {
        return true;
    }

    internal static void FillMarker(IGraphicsCanvas canvas, float x, float y, Color color, int size)
    {
        // size/2 is integer division, so an odd size is not centered exactly. Example: size 5
        // offsets by 2, and the marker spans x-2 to x+3.
        canvas.FillRectFloatsSpan(new SolidBrush(color), x - (size/2), y - (size/2), size, size);
    }

    /// <summary>
    /// Replaces X values (when the category axis is logarithmic and the series has numeric X
    /// values) and Y values (when the value axis is logarithmic) with their logarithms in the axis
    /// base. A value of zero or less cannot be logged, so its point is marked empty and the value
    /// is left as it was. Every series in the collection is transformed, not just the one passed
    /// in. Values are overwritten, so a second call would take the logarithm again. Example: base
    /// 10 turns Y 1000 into 3.
    /// </summary>
    internal static void ApplyLogScaleTransform(ChartAxis categoryAxis, ChartAxis valueAxis, SeriesCollection seriesCollection, ChartSeries series)
    {
        if (series.IgnoresLogScale() || series.IgnoresValueScale())
        {
            return;
        }
        if (categoryAxis.IsLogScale() && series.HasNumericXValues())
        {
            for (int j = 0; j < seriesCollection.Count; j++)
            {
                for (int index = 0; index < seriesCollection.GetSeriesItem(j).GetPointList().Count; index++)
                {
                    DataPoint point = seriesCollection.GetItem(j).GetPoints().GetPoint(index);
                    if (point != null)
                    {
                        if (point.GetXValue() > 0.0)
                        {
                            point.SetXValue(Math.Log(point.GetXValue(), categoryAxis.GetLogBase()));
                        }
                        else
                        {
                            point.SetIsEmpty(true);
                        }
                    }
                }
            }
        }
        if (!valueAxis.IsLogScale())
        {
            return;
        }
        for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
        {
            for (int i = 0; i < seriesCollection.GetSeriesItem(seriesIndex).GetPointList().Count; i++)
            {
                DataPoint valuePoint = seriesCollection.GetItem(seriesIndex).GetPoints().GetPoint(i);
                if (valuePoint != null)
                {
                    if (valuePoint.GetYValue() > 0.0)
                    {
                        valuePoint.SetYValue(Math.Log(valuePoint.GetYValue(), valueAxis.GetLogBase()));
                    }
                    else
                    {
                        valuePoint.SetIsEmpty(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 plus the number of characters after the decimal separator in the value's default
    /// string form, after expanding exponent notation into plain digits. Examples: 3.25 gives 3, 12
    /// gives 1, and "1.5E-05" expands to 0.000015 and gives 7. Convert.ToChar requires the
    /// culture's decimal separator to be exactly one character.
    /// </summary>
    internal static int CountSignificantDigits(double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int digits = 1;
        string expanded = "";
        string text = value.ToString();
        int upperIndex = text.IndexOf("E");
        int lowerIndex = text.IndexOf("e");
        if ((upperIndex > 0) || (lowerIndex > 0))
        {
            string[] parts = null;
            if (upperIndex > 0)
            {
                parts = text.Split(new char[] { 'E' });
            }
            else
            {
                parts = text.Split(new char[] { 'e' });
            }
            // The sign is dropped only in the exponent branch; elsewhere a leading minus does not
            // affect the separator search, because the index is still greater than zero.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            // Convert.ToInt32 accepts the signed exponent text such as "-05" or "+20"; its sign is
            // tested separately through parts[1][0].
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                expanded = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    // For a negative exponent, shift is the number of zeros needed in front of the
                    // integer digits. For "1.5E-05": separatorIndex 1, so shift 5, giving
                    // "0000015" and then "0.000015".
                    int shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            expanded = "0" + expanded;
                            shift--;
                        }
                        char first = expanded[0];
                        expanded = first.ToString() + separator.ToString() + expanded.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        // A negative shift means enough integer digits already exist, so the
                        // separator is simply moved left inside the digit string.
                        expanded = expanded.Substring(0, separatorIndex + shift) + separator.ToString() + expanded.Substring(separatorIndex + shift);
                    }
                }
                else
                {
                    // For a positive exponent, zeros are appended with no separator, so the final
                    // count is 1. Example: "1.5E+20" becomes "15" followed by twenty zeros.
                    while (exponent > 0)
                    {
                        expanded = expanded + "0";
                        exponent--;
                    }
                }
            }
            else
            {
                // A mantissa without a separator is padded the same way. Example: "1E-05" has
                // shift 5 - 0 = 5, becomes "000001" and then "0.00001", which gives 6.
                expanded = parts[0];
                if (parts[1][0] == '-')
                {
                    int shift = exponent - (expanded.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            expanded = "0" + expanded;
                            shift--;
                        }
                        char first = expanded[0];
                        expanded = first.ToString() + separator.ToString() + expanded.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        expanded = expanded.Substring(0, expanded.Length + shift) + separator.ToString() + expanded.Substring(expanded.Length + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        expanded = expanded + "0";
                        exponent--;
                    }
                }
            }
            text = expanded;
        }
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
    /// Returns 0 when no values are passed.
    /// </summary>
    internal static int MaxSignificantDigits(params double[] values)
    {
        int max = 0;
        for (int i = 0; i < values.Length; i++)
        {
            int digits = CountSignificantDigits(values[i]);
            if (digits > max)
            {
                max = digits;
            }
        }
        return max;
    }

    /// <summary>
    /// Rounds the difference to the larger count of the two operands. Because that count is decimal
    /// places plus 1, the result keeps one place more than the more precise operand. Example: 0.3 -
    /// 0.1 is rounded to 2 places, giving 0.2.
    /// </summary>
    internal static double SubtractWithPrecision(double left, double right)
    {
        int leftDigits = CountSignificantDigits(left);
        int rightDigits = CountSignificantDigits(right);
        int digits = (leftDigits > rightDigits) ? leftDigits : rightDigits;
        return RoundToSignificantDigits(left - right, digits);
    }

    internal static double RoundToSignificantDigits(double value, int digits)
    {
        // Math.Round accepts at most 15 digits, so a larger count scales the value, rounds to 15
        // places and scales back. Example: 17 multiplies by 10, rounds to 15 places and divides by
        // 10, which rounds to 16 places in effect.
        if (digits > 15)
        {
            return (Math.Round(value * Math.Pow(10.0, (digits - 15) - 1), 15) * Math.Pow(10.0, 16 - digits));
        }
        return Math.Round(value, digits);
    }

    internal static double AddWithPrecision(double left, double right)
    {
        int leftDigits = CountSignificantDigits(left);
        int rightDigits = CountSignificantDigits(right);
        int digits = (leftDigits > rightDigits) ? leftDigits : rightDigits;
        return RoundToSignificantDigits(left + right, digits);
    }

    /// <summary>
    /// Returns the ceiling of the absolute base-10 logarithm, with the sign of the logarithm
    /// restored. Examples: 500 gives 3, 100 gives 2 exactly, and 0.05 (log -1.301) gives -2. The
    /// value must be positive: Log10 returns -Infinity for 0 and NaN for negative input.
    /// </summary>
    internal static int GetOrderOfMagnitude(double value)
    {
        double d = Math.Log10(value);
        bool positive = true;
        if (d < 0.0)
        {
            positive = false;
        }
        d = Math.Abs(d);
        int order = FloorToInt(d);
        if (order != d)
        {
            order++;
        }
        if (!positive)
        {
            order = -order;
        }
        return order;
    }

    /// <summary>
    /// Moves the rectangle, without resizing it, so that it lies within 0 to the chart area's width
    /// and height. The far-edge steps run last, so a rectangle larger than the area ends with a
    /// negative position. Example: width 120 in an area 100 wide gives X = -20.
    /// </summary>
    internal static void ClampRectangleToPlotArea(ChartArea chartArea, ref RectangleF bounds)
    {
        if (bounds.X < 0f)
        {
            bounds.X = 0f;
        }
        if (bounds.Right > chartArea.GetWidth())
        {
            bounds.X = chartArea.GetWidth() - bounds.Width;
        }
        if (bounds.Y < 0f)
        {
            bounds.Y = 0f;
        }
        if (bounds.Bottom > chartArea.GetHeight())
        {
            bounds.Y = chartArea.GetHeight() - bounds.Height;
        }
    }

    /// <summary>
    /// Removes null entries from the caller's list in place, then unboxes each remaining entry. Any
    /// entry that is not a PointF raises InvalidCastException.
    /// </summary>
    internal static PointF[] ToPointFArray(System.Collections.ArrayList points)
    {
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] == null)
            {
                points.RemoveAt(i);
                i--;
            }
        }
        PointF[] result = new PointF[points.Count];
        for (int j = 0; j < points.Count; j++)
        {
            result[j] = (PointF) points[j];
        }
        return result;
    }

    /// <summary>
    /// Fits value into a stack of the same point across the first seriesCount series, capped at
    /// maximum for values of zero or more and at minimum for negative values. Only earlier values
    /// of the same sign count toward the stack. It returns false and zeroes value when no room is
    /// left; otherwise it trims value to the remaining room and returns true. stackedTotal reports
    /// the stack height afterwards. Example: maximum 10 with earlier positives 3 and 4 gives a
    /// stack of 7, so a value of 5 is trimmed to 3, stackedTotal becomes 10, and the method returns
    /// true.
    /// </summary>
    internal static bool AdjustValueWithinLimits(ref double value, out double stackedTotal, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum)
    {
        stackedTotal = 0.0;
        if (value >= 0.0)
        {
            // A positive value with no room above zero, or a zero value with a negative maximum,
            // cannot be placed on the stack.
            if (((value > 0.0) && (maximum <= 0.0)) || ((value == 0.0) && (maximum < 0.0)))
            {
                value = 0.0;
                stackedTotal = 0.0;
                return false;
            }
            for (int i = 0; i < seriesCount; i++)
            {
                DataPoint point = ((ChartSeries) seriesList[i]).GetPoints().GetPoint(pointIndex);
                if (point == null)
                {
                    continue;
                }
                double pointValue = point.GetYValue();
                if (pointValue < 0.0)
                {
                    continue;
                }
                // Once the earlier values alone overflow the maximum, the stack is pinned at the
                // maximum and nothing of value is shown.
                if (!((stackedTotal + pointValue) <= maximum))
                {
                    stackedTotal = maximum;
                    value = 0.0;
                    return false;
                }
                stackedTotal += pointValue;
            }
            if ((value + stackedTotal) <= maximum)
            {
                stackedTotal += value;
            }
            else
            {
                value = maximum - stackedTotal;
                stackedTotal = maximum;
            }
        }
        else
        {
            // Mirror of the positive branch: negative values stack downward toward the minimum.
            if (((value < 0.0) && (minimum >= 0.0)) || ((value == 0.0) && (minimum > 0.0)))
            {
                value = 0.0;
                stackedTotal = 0.0;
                return false;
            }
            for (int j = 0; j < seriesCount; j++)
            {
                DataPoint negativePoint = ((ChartSeries) seriesList[j]).GetPoints().GetPoint(pointIndex);
                if (negativePoint == null)
                {
                    continue;
                }
                double negativeValue = negativePoint.GetYValue();
                if (!(negativeValue < 0.0))
                {
                    continue;
                }
                if (!((stackedTotal + negativeValue) >= minimum))
                {
                    stackedTotal = minimum;
                    value = 0.0;
                    return false;
                }
                stackedTotal += negativeValue;
            }
            if ((value + stackedTotal) >= minimum)
            {
                stackedTotal += value;
            }
            else
            {
                value = minimum - stackedTotal;
                stackedTotal = minimum;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums magnitudes across every series in the list, unlike the seriesCount limit used above,
    /// and skips null points. Example: 3, -2 and a null point give 5.
    /// </summary>
    internal static double SumAbsoluteValues(System.Collections.IList seriesList, int pointIndex)
    {
        double sum = 0.0;
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataPoint point = ((ChartSeries) seriesList[i]).GetPoints().GetPoint(pointIndex);
            if (point != null)
            {
                double pointValue = point.GetYValue();
                sum += Math.Abs(pointValue);
            }
        }
        return sum;
    }

    internal static bool AdjustValueByPercent(ref double value, out double stackedTotal, System.Collections.IList seriesList, int seriesCount, int pointIndex, ChartAxis axis, double total)
    {
        // The axis limits are read as percentages of total. Example: total 200 with an axis
        // maximum of 50 allows an absolute maximum of 100.
        double maximum = (axis.GetMaxValue() * total)/ 100.0;
        double minimum = (axis.GetMinValue() * total)/ 100.0;
        return AdjustValueWithinLimits(ref value, out stackedTotal, seriesList, seriesCount, pointIndex, maximum, minimum);
    }

    /// <summary>
    /// Starts at 250 and subtracts the percentage by which the chart's width (horizontal) or height
    /// exceeds 480 by 288, with a floor of 100. Example: width 600 exceeds 480 by 25%, giving 225.
    /// Any width of 1200 or more, or height of 720 or more, gives 100.
    /// </summary>
    internal static float GetZoomPercent(ChartArea chartArea, bool horizontal)
    {
        System.Drawing.SizeF baseSize = new System.Drawing.SizeF(480f, 288f);
        float percent = 250f;
        if (horizontal)
        {
            if (chartArea.GetWidth() > baseSize.Width)
            {
                percent -= ((chartArea.GetWidth() - baseSize.Width)/baseSize.Width )* 100f;
            }
        }
        else if (chartArea.GetHeight() > baseSize.Height)
        {
            percent -= ((chartArea.GetHeight() - baseSize.Height)/baseSize.Height )* 100f;
        }
        if (percent < 100f)
        {
            percent = 100f;
        }
        return percent;
    }

    /// <summary>
    /// Shrinks the longer side to match the shorter one and centers the result along that axis.
    /// Example: 100 by 60 moves X by 20 and sets Width to 60. With an odd difference, the integer
    /// division leaves the extra unit on the far side.
    /// </summary>
    internal static void MakeRectangleSquare(ref Rectangle rectangle)
    {
        if (rectangle.Width > rectangle.Height)
        {
            rectangle.X += (rectangle.Width - rectangle.Height)/ 2;
            rectangle.Width = rectangle.Height;
        }
        else if (rectangle.Height > rectangle.Width)
        {
            rectangle.Y += (rectangle.Height - rectangle.Width)/ 2;
            rectangle.Height = rectangle.Width;
        }
    }

    internal static bool IsRectangleEmpty(Rectangle rectangle)
    {
        // Unlike Rectangle.IsEmpty, which requires all fields to be zero, this treats any zero or
        // negative size as empty, whatever the position.
        if ((rectangle.Width <= 0) || (rectangle.Height <= 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the size is clamped; the position is unchanged.
    /// </summary>
    internal static void ClampRectangleSize(ref Rectangle rectangle)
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
    /// Size, SizeF, Rectangle and RectangleF are structs, so these copies equal their inputs field
    /// for field.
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

    internal static DateTime FromExcelDate(double serial, bool date1904)
    {
        // Serials above this threshold return DateTime.MaxValue instead of reaching FromOADate.
        // Otherwise the 1904 flag adds 1462, and serials still below 60 get one extra day.
        // Example: 30 without the flag becomes FromOADate(31); 30 with the flag becomes 1492 and
        // gets no extra day.
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (date1904)
        {
            serial += 1462.0;
        }
        if (serial < 60.0)
        {
            serial += 1.0;
        }
        return DateTime.FromOADate(serial);
    }

    internal static double ToExcelDate(DateTime date, bool date1904)
    {
        DateTime baseDate;
        DateTime leapBugDate;
        TimeSpan span;
        TimeSpan span1904;
        double days1904;
        if (date1904)
        {
            span1904 = date - new DateTime(0x770, 1, 1);
            days1904 = span1904.TotalDays;
            if (days1904 < 0.0)
            {
                return -1.0;
            }
            return days1904;
        }
        leapBugDate = new DateTime(0x76c, 3, 1);
        span = date - leapBugDate;
        if (span.TotalDays > 0.0)
        {
            baseDate = new DateTime(0x76b, 12, 30);
        }
        else
        {
            baseDate = new DateTime(0x76b, 12, 0x1f);
        }
        span = new DateTime(0x270f, 12, 0x1f, 0x17, 0x3b, 0x3b, 0x3e7) - date;
        if (span.TotalDays < 0.0)
        {
            return -1.0;
        }
        span = date - baseDate;
        if (span.TotalDays < 0.0)
        {
            return -1.0;
        }
        double days = span.TotalDays;
        // The exact leapBugDate day, which took the later base, gets one day added.
        if (((date.Year == 0x76c) && (date.Month == 3)) && (date.Day == 1))
        {
            days += 1.0;
        }
        return days;
    }

    /// <summary>
    /// A null value throws when ToString is called. The pattern accepts only an optional minus sign
    /// followed by digits, so "+5", " 5" and "5.0" give the default. Text that matches but does not
    /// fit an int, such as "99999999999", fails TryParse and also gives the default.
    /// </summary>
    internal static int ParseIntOrDefault(object value, int defaultValue)
    {
        string input = value.ToString();
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^-?\d+$");
        if (input == "")
        {
            return defaultValue;
        }
        int result;
        if (regex.IsMatch(input) && int.TryParse(input, out result))
        {
            return result;
        }
        return defaultValue;
    }

    internal static string TrimFloatingNoise(double value)
    {
        string text = value.ToString();
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // Applies only to plain notation longer than 10 characters with the separator at index 1,
        // meaning a single integer digit, and to a run of seven zeros after index 2. Example:
        // "0.30000000000000004" has its zero run at index 3, and the next digit is 0, so the
        // result is "0.3".
        if (((text.IndexOf("E") < 0) && (text.Length > 10)) && ((text[1] == separator) && (text.IndexOf("0000000") > 2)))
        {
            int zerosIndex = text.IndexOf("0000000");
            char nextDigit = text[zerosIndex + 7];
            // A following digit of 5 or more keeps six of the zeros and ends with 1. Example:
            // "0.10000000721" becomes "0.10000001".
            if (Convert.ToInt32(nextDigit.ToString()) >= 5)
            {
                return (text.Substring(0, zerosIndex + 6) + "1");
            }
            return text.Substring(0, zerosIndex);
        }
        return text;
    }

    /// <summary>
    /// If the constructor throws, for example because the family lacks the requested style,
    /// FontFamilyResolver picks a face for the same family and the font is rebuilt with that face's
    /// style. An exception from this second attempt is not caught.
    /// </summary>
    internal static Font CreateFontSafe(string familyName, float size, FontStyle style)
    {
        try
        {
            return new Font(familyName, size, style);
        }
        catch
        {
            FontFace fontFace = FontFamilyResolver.Resolve(familyName, style);
            return new Font(familyName, size, fontFace.Style());
        }
    }

    internal static Font CloneFont(Font font)
    {
        // Only name, size and style are passed on. The constructor used here measures size in
        // points, so a source font in another unit comes back with its Size read as points.
        return CreateFontSafe(font.Name, font.Size, font.Style);
    }
}
