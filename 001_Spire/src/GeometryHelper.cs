/*
 * Static helpers for chart drawing: rounding and base-10 magnitude arithmetic, clipping a stacked
 * data value to an axis range, rectangle and size adjustments, and conversion between Excel-style
 * day serials and DateTime. RoundedSum and RoundedDifference both rely on CountSignificantDigits
 * to pick how many decimals to keep. TryAdjustSpacing walks the same point index across a list of
 * ChartSeries2 objects to build a running stack total, and TryAdjustSpacingByPercent only rescales
 * the axis bounds before delegating to it. None of the methods keeps state between calls; the only
 * shared state is the static settings fields.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GeometryHelper
{
    /// <summary>
    /// These settings are static and not readonly, so a change made through any caller is seen by
    /// every later reader in the process.
    /// </summary>
    internal static int DefaultGridSize = 80;

    internal static int GridStep = 10;

    internal static int LineWidth = 4;

    internal static int SnapDistance = 5;

    internal static float HandleScale = 0.2F;

    internal static int PixelMargin = 34;

    internal static int CeilToInt(double value)
    {
        return (int)System.Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)System.Math.Floor(value);
    }

    internal static int RoundToInt(double value)
    {
        // Adds 0.5 and truncates, so positive halves round up: 2.5 gives 3 and 2.4 gives 2.
        return (int)(value + 0.5);
    }

    internal static bool ValidatePoints(PointF[] points)
    {
        return true;
    }

    internal static void FillCircle(RenderContext context, float centerX, float centerY, Color color, int diameter)
    {
        // Integer division of the diameter places the bounding box so the circle centres on the
        // given point; for an odd diameter such as 5 the offset is 2.
        context.FillEllipse(new SolidBrush(color), centerX - diameter / 2, centerY - diameter / 2, diameter, diameter);
    }

    internal static double ComputeLog10(double value)
    {
        return System.Math.Log10(value);
    }

    internal static double PowerOfTen(double value)
    {
        return System.Math.Pow(10, value);
    }

    internal static int CountSignificantDigits(double value)
    {
        char separator;
        int digits;
        string text;
        string result;
        int upperIndex;
        int lowerIndex;
        int separatorIndex;
        int exponent;
        int padding;
        int position;
        int index;
        string[] parts;
        // Convert.ToChar throws unless the culture's decimal separator is exactly one character.
        // Both the separator and value.ToString() come from the current culture, so they agree.
        separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        digits = 1;
        result = "";
        // The returned count is one plus the number of characters after the decimal separator once
        // the text is in plain positional form, capped at 15. For example, "1.25" gives 3 and "42"
        // gives 1.
        text = value.ToString();
        upperIndex = text.IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
        lowerIndex = text.IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
        // If either lookup finds the marker past position zero, the text is split at 'E' or 'e'
        // into a mantissa and an exponent. It is then rewritten without the exponent so that the
        // fractional characters can be counted.
        if (upperIndex > 0 || lowerIndex > 0)
        {
            if (upperIndex > 0)
            {
                parts = text.Split('E');
            }
            else
            {
                parts = text.Split('e');
            }

            // The sign is stripped so that the separator index and the padding arithmetic count
            // only digits.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }

            separatorIndex = parts[0].IndexOf(separator);
            exponent = System.Math.Abs(System.Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                result = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    // For a negative exponent the separator moves left by the exponent. When that
                    // runs past the front, the string from b is prepended once per missing
                    // position and the separator is placed after the first character. Otherwise
                    // the separator is reinserted inside the existing digits.
                    padding = exponent - (separatorIndex - 1);
                    if (padding > 0)
                    {
                        while (padding > 0)
                        {
                            result = Spire.Presentation.Collections.AnimationEffectCollection.b("", 14) + result;
                            padding--;
                        }

                        result = result[0].ToString() + separator + result.Substring(1);
                    }
                    else if (padding < 0)
                    {
                        result = result.Substring(0, separatorIndex + padding) + separator + result.Substring(separatorIndex + padding);
                    }
                }
                else
                {
                    // A positive exponent only appends the string from b once per exponent step.
                    // The separator stays removed, so the result counts as having no fractional
                    // part.
                    while (exponent > 0)
                    {
                        result += Spire.Presentation.Collections.AnimationEffectCollection.b("", 14);
                        exponent--;
                    }
                }
            }
            else
            {
                // Without a separator in the mantissa, the whole mantissa length stands in for the
                // separator position in the same shifting rules.
                result = parts[0];
                if (parts[1][0] == '-')
                {
                    padding = exponent - (result.Length - 1);
                    if (padding > 0)
                    {
                        while (padding > 0)
                        {
                            result = Spire.Presentation.Collections.AnimationEffectCollection.b("", 14) + result;
                            padding--;
                        }

                        result = result[0].ToString() + separator + result.Substring(1);
                    }
                    else if (padding < 0)
                    {
                        result = result.Substring(0, result.Length + padding) + separator + result.Substring(result.Length + padding);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        result += Spire.Presentation.Collections.AnimationEffectCollection.b("", 14);
                        exponent--;
                    }
                }
            }

            text = result;
        }

        position = text.IndexOf(separator, 0);
        if (position > 0)
        {
            for (index = position + 1; index < text.Length; index++)
            {
                digits++;
            }
        }

        if (digits > 15)
        {
            return 15;
        }

        return digits;
    }

    internal static double RoundedDifference(double first, double second)
    {
        int firstDigits;
        int secondDigits;
        int decimals;
        firstDigits = CountSignificantDigits(first);
        secondDigits = CountSignificantDigits(second);
        // Both operands are measured and the larger count is used as the rounding precision. For
        // 0.1 and 0.2 each gives 2, so 0.1 + 0.2 is rounded to 0.3 instead of keeping the binary
        // error.
        decimals = secondDigits;
        if (firstDigits > secondDigits)
        {
            decimals = firstDigits;
        }

        if (decimals > 15)
        {
            decimals = 15;
        }

        if (decimals < 0)
        {
            decimals = 0;
        }

        return System.Math.Round(first - second, decimals);
    }

    internal static double RoundedSum(double first, double second)
    {
        int firstDigits;
        int secondDigits;
        int decimals;
        firstDigits = CountSignificantDigits(first);
        secondDigits = CountSignificantDigits(second);
        decimals = secondDigits;
        if (firstDigits > secondDigits)
        {
            decimals = firstDigits;
        }

        if (decimals > 15)
        {
            decimals = 15;
        }

        if (decimals < 0)
        {
            decimals = 0;
        }

        return System.Math.Round(first + second, decimals);
    }

    /// <summary>
    /// Returns the ceiling of |log10(value)|, carrying the log's sign. 250 gives 3, an exact power
    /// such as 100 gives 2, and 0.05 (log about -1.30) gives -2.
    /// </summary>
    internal static int GetMagnitude(double value)
    {
        double logarithm;
        bool positive;
        int magnitude;
        logarithm = ComputeLog10(value);
        positive = true;
        if (logarithm < 0)
        {
            positive = false;
        }

        logarithm = System.Math.Abs(logarithm);
        magnitude = FloorToInt(logarithm);
        if (magnitude != logarithm)
        {
            magnitude++;
        }

        if (!positive)
        {
            magnitude = -magnitude;
        }

        return magnitude;
    }

    /// <summary>
    /// Clips a stacked value against the range. On return, start holds the stack level reached
    /// after adding value, and value holds the part that fits. A false result means nothing of the
    /// value is drawn: value and start are zeroed, except that start is set to the bound when
    /// earlier points already fill the range.
    /// </summary>
    internal static bool TryAdjustSpacing(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum)
    {
        int index;
        DataPoint point;
        double pointValue;
        start = 0;
        // A value of zero is handled on the positive side. It is rejected only when the maximum is
        // below zero, while a positive value is rejected when the maximum is at most zero.
        if (value >= 0)
        {
            if (value > 0)
            {
                if (maximum <= 0)
                {
                    value = 0;
                    start = 0;
                    return false;
                }
            }
            else if (maximum < 0)
            {
                value = 0;
                start = 0;
                return false;
            }

            // Only the first seriesCount series are summed, and points that are null or on the
            // other side of zero are skipped. For example, with maximum 10 and earlier values 3
            // and 4, start becomes 7.
            for (index = 0; index < seriesCount; index++)
            {
                point = ((ChartSeries2)seriesList[index]).Values2().GetPoint(pointIndex);
                if (point == null)
                {
                    continue;
                }

                pointValue = point.GetY();
                if (pointValue >= 0)
                {
                    if (start + pointValue <= maximum)
                    {
                        start = start + pointValue;
                    }
                    else
                    {
                        start = maximum;
                        value = 0;
                        return false;
                    }
                }
            }

            // Continuing the example, a value of 5 would reach 12, so value is cut to 3 and start
            // becomes 10, with true returned.
            if (value + start <= maximum)
            {
                start = start + value;
            }
            else
            {
                value = maximum - start;
                start = maximum;
            }

            return true;
        }

        if ((value < 0) && (minimum >= 0))
        {
            value = 0;
            start = 0;
            return false;
        }

        // Negative values mirror the positive path: they stack downward from zero using only
        // negative earlier points and are clipped at the minimum.
        for (index = 0; index < seriesCount; index++)
        {
            point = ((ChartSeries2)seriesList[index]).Values2().GetPoint(pointIndex);
            if (point == null)
            {
                continue;
            }

            pointValue = point.GetY();
            if (pointValue < 0)
            {
                if (start + pointValue >= minimum)
                {
                    start = start + pointValue;
                }
                else
                {
                    start = minimum;
                    value = 0;
                    return false;
                }
            }
        }

        if (value + start >= minimum)
        {
            start = start + value;
        }
        else
        {
            value = minimum - start;
            start = minimum;
        }

        return true;
    }

    /// <summary>
    /// Adds the absolute Y of every series at the point index, skipping null points. Positive and
    /// negative values therefore both increase the total.
    /// </summary>
    internal static double SumAbsoluteDeltas(System.Collections.IList seriesList, int pointIndex)
    {
        int index;
        double pointValue;
        DataPoint point;
        double total;
        total = 0;
        for (index = 0; index < seriesList.Count; index++)
        {
            point = ((ChartSeries2)seriesList[index]).Values2().GetPoint(pointIndex);
            if (point != null)
            {
                pointValue = point.GetY();
                total += System.Math.Abs(pointValue);
            }
        }

        return total;
    }

    internal static bool TryAdjustSpacingByPercent(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, AxisRange range, double percent)
    {
        double maximum;
        double minimum;
        // The bounds are scaled before clipping. A maximum of 200 at 50 percent clips the stack at
        // 100.
        maximum = (range.GetMaximum() * percent) / 100;
        minimum = (range.GetMinimum() * percent) / 100;
        return TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
    }

    /// <summary>
    /// Starts at 250 percent and subtracts the percentage by which the chosen dimension exceeds the
    /// 480 by 288 base, with a floor of 100. A width of 720 exceeds the base by 50 percent and
    /// gives 200, while 1440 would give 50 and is raised to 100.
    /// </summary>
    internal static float ComputeScalePercent(ChartModel2 chartData, bool byWidth)
    {
        SizeF baseSize;
        baseSize = new SizeF(480, 288);
        float percent;
        percent = 250;
        if (byWidth)
        {
            if (chartData.GetWidth() > baseSize.Width)
            {
                percent -= (chartData.GetWidth() - baseSize.Width) / baseSize.Width * 100;
            }
        }
        else if (chartData.GetHeight() > baseSize.Height)
        {
            percent -= (chartData.GetHeight() - baseSize.Height) / baseSize.Height * 100;
        }

        if (percent < 100)
        {
            percent = 100;
        }

        return percent;
    }

    /// <summary>
    /// Shrinks the longer side to the shorter one and shifts the origin by half the difference,
    /// keeping the square centred. A 100 by 60 rectangle moves X by 20 and becomes 60 by 60; an odd
    /// difference leaves the extra pixel on the far side.
    /// </summary>
    internal static void CenterToSquare(ref Rectangle rectangle)
    {
        if (rectangle.Width > rectangle.Height)
        {
            rectangle.X += (rectangle.Width - rectangle.Height) / 2;
            rectangle.Width = rectangle.Height;
            return;
        }

        if (rectangle.Height > rectangle.Width)
        {
            rectangle.Y += (rectangle.Height - rectangle.Width) / 2;
            rectangle.Height = rectangle.Width;
        }
    }

    /// <summary>
    /// Returns true when either dimension is zero or negative, meaning there is no drawable area.
    /// </summary>
    internal static bool CheckRectangleSize(Rectangle rectangle)
    {
        if (rectangle.Width <= 0)
        {
            return true;
        }

        if (rectangle.Height <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the size is clamped, so X and Y are unchanged even when a width or height was negative.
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

    internal static System.DateTime ConvertFromExcelDate(double serial, bool use1904)
    {
        // Serials beyond the largest value that maps into year 9999 return DateTime.MaxValue
        // instead of letting FromOADate throw.
        if (serial > 2.9584659909374999E+6)
        {
            return System.DateTime.MaxValue;
        }

        if (use1904)
        {
            // The 1904 system is shifted by 1462 days onto the 1900 serial scale before
            // conversion.
            serial += 1462;
        }

        if (serial < 60)
        {
            // FromOADate puts day 1 on 31 December 1899, while Excel serial 1 is 1 January 1900.
            // Serials below 60 are therefore moved up by one, so serial 1 becomes 2 and lands on 1
            // January 1900. From serial 61 (1 March 1900) the two scales already agree.
            serial++;
        }

        return System.DateTime.FromOADate(serial);
    }

    internal static double ConvertToExcelDate(System.DateTime date, bool use1904)
    {
        System.TimeSpan span;
        System.DateTime baseDate;
        double days;
        if (use1904)
        {
            // In the 1904 system any date before 1 January 1904 is reported as -1.
            span = date - new System.DateTime(1904, 1, 1);
            days = span.TotalDays;
            if (days < 0)
            {
                return -1d;
            }

            return days;
        }

        // Dates up to 1 March 1900 count from 31 December 1899, and later ones from 30 December
        // 1899. This keeps later serials one higher, matching the day that Excel's 1900 scale
        // includes in February.
        span = date - new System.DateTime(1900, 3, 1);
        if (span.TotalDays > 0)
        {
            baseDate = new System.DateTime(1899, 12, 30);
        }
        else
        {
            baseDate = new System.DateTime(1899, 12, 31);
        }

        // Dates past the last representable instant of 9999 and dates before the base both return
        // -1 as a failure value.
        span = new System.DateTime(9999, 12, 31, 23, 59, 59, 999) - date;
        if (span.TotalDays < 0)
        {
            return -1d;
        }

        span = date - baseDate;
        if (span.TotalDays < 0)
        {
            return -1d;
        }

        days = span.TotalDays;
        // At midnight on 1 March 1900 the earlier base gives 60, and this increment makes it 61,
        // consistent with 2 March giving 62 from the later base.
        if ((date.Year == 1900) && (date.Month == 3) && (date.Day == 1))
        {
            days++;
        }

        return days;
    }
}
