// The names that the renderer's files give GeometryHelper's steps when they call it ShapeLayoutHelper
// (GlobalUsings.Chart.cs; ShapeLayoutHelper.cs and ShapeLayoutHelper.2.cs are two other copies of this helper, in
// Copies.props). Each hands on to the step it names.
using System;
using System.Collections;
using System.Drawing;

internal partial struct GeometryHelper
{
    internal static float ScaleRatio => HandleScale;
    internal static float Tolerance => HandleScale;

    internal static int RoundUp(double value) => CeilToInt(value);
    internal static int CeilingToInt(double value) => CeilToInt(value);
    internal static int RoundDown(double value) => FloorToInt(value);
    internal static int RoundHalfUp(double value) => RoundToInt(value);
    internal static double ToLog10(double value) => ComputeLog10(value);
    internal static double RoundDifference(double first, double second) => RoundedDifference(first, second);
    internal static double RoundSum(double first, double second) => RoundedSum(first, second);
    internal static int GetSignificantDigits(double value) => CountSignificantDigits(value);
    internal static int ComputeDigitCount(double value) => CountSignificantDigits(value);
    internal static int OrderOfMagnitude(double value) => GetMagnitude(value);
    internal static bool IsDegenerateRectangle(Rectangle rectangle) => CheckRectangleSize(rectangle);
    internal static bool IsEmptyRect(Rectangle rectangle) => CheckRectangleSize(rectangle);
    internal static double SumAbsoluteValues(IList seriesList, int pointIndex) => SumAbsoluteDeltas(seriesList, pointIndex);
    internal static DateTime FromExcelDate(double serial, bool use1904) => ConvertFromExcelDate(serial, use1904);

    internal static bool TryRedistribute(ref double delta, out double total, IList seriesList, int count, int pointIndex, double maximum, double minimum)
        => TryAdjustSpacing(ref delta, out total, seriesList, count, pointIndex, maximum, minimum);

    internal static bool ResolveOverlap(ref double delta, out double offset, IList seriesList, int seriesCount, int pointIndex, double positiveLimit, double negativeLimit)
        => TryAdjustSpacing(ref delta, out offset, seriesList, seriesCount, pointIndex, positiveLimit, negativeLimit);

    internal static int MaxSignificantDigits(params double[] values)
    {
        int digits = 0;
        foreach (double value in values)
        {
            digits = Math.Max(digits, CountSignificantDigits(value));
        }
        return digits;
    }

    // The list's points as an array; empty (null) entries are dropped from the list first.
    internal static PointF[] ToPointArray(ArrayList list)
    {
        for (int index = list.Count - 1; index >= 0; index--)
        {
            if (list[index] == null)
            {
                list.RemoveAt(index);
            }
        }
        return (PointF[])list.ToArray(typeof(PointF));
    }
}
