using System;
using System.Drawing;

// Number and box arithmetic of the chart renderer's layout under the name some of its files use
// (written from its callers): axis values subtracted and added without the binary noise of doubles,
// placed boxes rounded to whole pixels, spreadsheet date serials read as dates.
internal static class MathHelper
{
	internal static double Subtract(double a, double b) => MathHelper3.Subtract(a, b);

	internal static double Add(double a, double b) => MathHelper3.Add(a, b);

	internal static double Difference(double a, double b) => Subtract(a, b);

	internal static double rci(double a, double b) => Subtract(a, b);

	internal static double rce(double a, double b) => Add(a, b);

	internal static double Divide(double a, double b) => a / b;

	internal static DateTime FromOADate(double serial, bool date1904) => MathHelper3.rcb(serial, date1904);

	internal static DateTime rce(double serial, bool date1904) => MathHelper3.rcb(serial, date1904);

	internal static bool ahfi(double value, double tolerance) => Math.Abs(value) < tolerance;

	// The most decimals among the values.
	internal static int GetDecimalPlaces(double[] values)
	{
		int decimals = 0;
		foreach (double value in values)
		{
			decimals = Math.Max(decimals, MathUtil.GetDecimalPlaces(value));
		}
		return decimals;
	}

	internal static int GetDecimals(double value) => MathUtil.GetDecimalPlaces(value);

	internal static bool IsEmpty(Rectangle bounds) => bounds.Width <= 0 || bounds.Height <= 0;

	internal static bool IsEmptyRect(Rectangle bounds) => IsEmpty(bounds);

	internal static bool IsTooSmall(Rectangle bounds) => IsEmpty(bounds);

	internal static bool rch(Rectangle bounds) => IsEmpty(bounds);

	internal static RectangleF Normalize(RectangleF rect) => MathHelper3.Normalize(rect);

	internal static int Round(double value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

	internal static int RoundToInt(double value) => Round(value);

	internal static int RoundToInt(float value) => Round(value);

	internal static int ToExponent(double value) => Round(value);

	internal static int ToInt(double value) => Round(value);

	internal static int ToInt(float value) => Round(value);

	internal static int rch(double value) => Round(value);

	internal static int rcf(float value) => Round(value);

	internal static int Truncate(double value) => (int)Math.Truncate(value);

	internal static int Ceiling(float value) => (int)Math.Ceiling(value);

	internal static int RoundSize(float value) => (int)Math.Ceiling(value);

	// A stacked point's start and value within the axis range, under the names the stacked layouts use
	// (GeometryHelper.TryAdjustSpacing does the stacking).
	internal static bool TryGetStackBounds(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum) => GeometryHelper.TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
}
