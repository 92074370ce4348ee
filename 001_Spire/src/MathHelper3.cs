using System;
using System.Drawing;

// Number and box arithmetic of the chart renderer's layout under the name some of its files use
// (written from its callers): axis values subtracted and added without the binary noise of doubles,
// placed boxes rounded to whole pixels, spreadsheet date serials read as dates.
internal static class MathHelper3
{
	internal static double Subtract(double a, double b)
	{
		try
		{
			return (double)((decimal)a - (decimal)b);
		}
		catch (OverflowException)
		{
			return a - b;
		}
	}

	internal static double Add(double a, double b) => Subtract(a, -b);

	internal static double PreciseSubtract(double a, double b) => Subtract(a, b);

	internal static double PreciseAdd(double a, double b) => Add(a, b);

	internal static double SafeAdd(double a, double b) => Add(a, b);

	internal static double Difference(double a, double b) => Subtract(a, b);

	internal static double Remainder(double a, double b) => Subtract(a, b);

	internal static double rcf(double a, double b) => Subtract(a, b);

	// A date serial of a spreadsheet (days since 1900, or since 1904 in a 1904-based book).
	internal static DateTime rcb(double serial, bool date1904) => DateTime.FromOADate(date1904 ? serial + 1462d : serial);
	// A span's decimal magnitude (ChartLayout2 scales a curve's tension by it) and a point list as an array.
	internal static int rcb(double value) => GeometryHelper.GetMagnitude(value);
	internal static System.Drawing.PointF[] rcb(System.Collections.ArrayList points) => (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF));

	internal static int GetDecimalPlaces(double value) => MathUtil.GetDecimalPlaces(value);

	internal static int GetDecimals(double value) => MathUtil.GetDecimalPlaces(value);

	internal static bool IsEmpty(Rectangle bounds) => bounds.Width <= 0 || bounds.Height <= 0;

	internal static bool IsEmptyRect(Rectangle bounds) => IsEmpty(bounds);

	internal static bool rce(Rectangle bounds) => IsEmpty(bounds);

	// A box with a negative width or height as the same box with positive sides.
	internal static RectangleF Normalize(RectangleF rect)
	{
		return RectangleF.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom), Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));
	}

	internal static void NormalizeRect(ref RectangleF rect) => rect = Normalize(rect);

	internal static void NormalizeRect(ref Rectangle rect) => rect = Rectangle.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom), Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));

	internal static double rcd(double value) => Math.Truncate(value);

	internal static int rcd(float value) => (int)Math.Floor(value);

	internal static int Round(double value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

	internal static int Round(float value) => Round((double)value);

	internal static int RoundDouble(double value) => Round(value);

	internal static int RoundSingle(float value) => Round(value);

	internal static int RoundToInt(double value) => Round(value);

	internal static int RoundToInt(float value) => Round(value);

	internal static int ToInt(double value) => Round(value);

	internal static int ToInt(float value) => Round(value);

	internal static int rce(double value) => Round(value);

	internal static int FloorToInt(double value) => (int)Math.Floor(value);

	internal static int CeilingToInt(float value) => (int)Math.Ceiling(value);

	internal static int Ceiling(float value) => (int)Math.Ceiling(value);

	internal static int RoundSize(float value) => (int)Math.Ceiling(value);

	internal static int rcc(float value) => (int)Math.Ceiling(value);

	// A stacked point's start and value within the axis range, under the names the stacked layouts use
	// (GeometryHelper.TryAdjustSpacing does the stacking); and the sum of the series' absolute values at a point.
	internal static bool rcb(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum) => GeometryHelper.TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
	internal static bool TryGetStackedRange(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum) => GeometryHelper.TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
	internal static double SumAtIndex(System.Collections.IList seriesList, int pointIndex) => GeometryHelper.SumAbsoluteDeltas(seriesList, pointIndex);
}
