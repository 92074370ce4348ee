using System;
using System.Drawing;

// Number and box arithmetic of the chart renderer's layout (written from its callers): axis values are
// subtracted and added without the binary noise of doubles, kept as logarithms on a logarithmic axis, and
// placed boxes are rounded to whole pixels.
internal static class MathUtil
{
	// a - b without the binary noise (0.3 - 0.1 is 0.2), as axis steps are compared for equality.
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

	internal static double Add(double a, double b)
	{
		return Subtract(a, -b);
	}

	internal static double Difference(double a, double b) => Subtract(a, b);

	internal static double avna(double a, double b) => Subtract(a, b);

	internal static double avmv(double a, double b) => Subtract(a, b);

	internal static double avmp(double a, double b) => Add(a, b);
	// The share of the chart's width a data label may take (GeometryHelper.HandleScale, 0.2; ShapeLayoutHelper.Tolerance in
	// its copy), under the names the label layouts use.
	internal static float ScaleFactor => GeometryHelper.HandleScale;
	internal static float avmn => GeometryHelper.HandleScale;
	// The decimal magnitude of a value (GeometryHelper.GetMagnitude).
	internal static int avmp(double value) => GeometryHelper.GetMagnitude(value);
	// A spreadsheet date serial as a date and back (1904 base optional), as ChartLabelLayout3's date arithmetic calls them.
	internal static DateTime avmp(double serial, bool date1904) => MathHelper3.rcb(serial, date1904);
	internal static double avmp(DateTime date, bool date1904) => date1904 ? date.ToOADate() - 1462d : date.ToOADate();

	internal static double Normalize(double value, double step) => Add(value, step);

	internal static int Normalize(double value) => RoundToInt(value);

	// A box with a negative width or height is turned into the same box with positive sides.
	internal static void Normalize(ref Rectangle bounds)
	{
		if (bounds.Width < 0)
		{
			bounds.X += bounds.Width;
			bounds.Width = -bounds.Width;
		}
		if (bounds.Height < 0)
		{
			bounds.Y += bounds.Height;
			bounds.Height = -bounds.Height;
		}
	}

	// The largest square centred in the box.
	internal static void MakeSquare(ref Rectangle bounds)
	{
		int side = Math.Min(bounds.Width, bounds.Height);
		bounds = new Rectangle(bounds.X + (bounds.Width - side) / 2, bounds.Y + (bounds.Height - side) / 2, side, side);
	}

	// Values on a logarithmic axis are kept as their base-10 logarithm.
	internal static double Log10(double value) => Math.Log10(value);

	internal static double Log(double value) => Math.Log10(value);

	internal static double ToLog(double value) => Math.Log10(value);

	internal static double ToLogScale(double value) => Math.Log10(value);

	internal static double avmt(double value) => Math.Log10(value);

	internal static double avmy(double value) => Math.Log10(value);

	internal static double FromLogScale(double value) => Math.Pow(10d, value);

	internal static double Pow10(double value) => Math.Pow(10d, value);

	internal static double avmu(double value) => Math.Pow(10d, value);

	internal static double avmz(double value) => Math.Pow(10d, value);

	// A box with no area is not drawn.
	internal static bool IsEmpty(Rectangle bounds) => bounds.Width <= 0 || bounds.Height <= 0;

	internal static bool IsEmpty(RectangleF bounds) => bounds.Width <= 0f || bounds.Height <= 0f;

	internal static bool IsEmptyRect(Rectangle bounds) => IsEmpty(bounds);

	internal static bool IsDegenerate(Rectangle bounds) => IsEmpty(bounds);

	internal static bool avmz(Rectangle bounds) => IsEmpty(bounds);

	internal static bool IsZero(float value, float tolerance) => Math.Abs(value) < tolerance;

	// Number of digits after the decimal point of a step (0.25 has 2).
	internal static int GetDecimalPlaces(double value)
	{
		string text = Math.Abs(value).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
		int exponent = text.IndexOfAny(new char[] { 'E', 'e' });
		int decimals = 0;
		string mantissa = exponent >= 0 ? text.Substring(0, exponent) : text;
		int point = mantissa.IndexOf('.');
		if (point >= 0)
		{
			decimals = mantissa.Length - point - 1;
		}
		if (exponent >= 0)
		{
			decimals -= int.Parse(text.Substring(exponent + 1), System.Globalization.CultureInfo.InvariantCulture);
		}
		return Math.Max(decimals, 0);
	}

	internal static int GetDecimalDigits(double value) => GetDecimalPlaces(value);

	internal static double Round(double value) => Math.Round(value, 10);

	internal static double RoundValue(double value) => Math.Round(value, 10);

	internal static double Truncate(double value) => Math.Truncate(value);

	internal static double ToDouble(double value) => value;

	// Rounding of placed positions and sizes to whole pixels.
	internal static int Round(float value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

	internal static int RoundToInt(float value) => Round(value);

	internal static int RoundToInt(double value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

	internal static int ToInt(double value) => RoundToInt(value);

	internal static int avms(double value) => RoundToInt(value);

	internal static int avmx(double value) => RoundToInt(value);

	internal static int avmq(float value) => Round(value);

	internal static int avmv(float value) => (int)Math.Ceiling(value);

	internal static int __n4fc82b26aecb47d2868c4efb(double value) => RoundToInt(value);

	internal static int RoundPosition(float value) => (int)Math.Floor(value);

	internal static int RoundSize(float value) => (int)Math.Ceiling(value);

	internal static int ToCoordinate(float value) => (int)Math.Floor(value);

	internal static int ToExtent(float value) => (int)Math.Ceiling(value);

	internal static int FloorToInt(float value) => (int)Math.Floor(value);

	internal static int CeilingToInt(float value) => (int)Math.Ceiling(value);

	internal static int Floor(float value) => (int)Math.Floor(value);

	internal static int Ceiling(float value) => (int)Math.Ceiling(value);

	// A length in pixels at the given resolution, in points.
	internal static double ToPoints(double value, double dpi) => value * 72d / dpi;

	// A stacked point's start and value within the axis range, under the names the stacked layouts use
	// (GeometryHelper.TryAdjustSpacing does the stacking); and the sum of the series' absolute values at a point.
	internal static bool GetStackedRange(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum) => GeometryHelper.TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
	internal static bool avmu(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum) => GeometryHelper.TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
	internal static double avmu(System.Collections.IList seriesList, int pointIndex) => GeometryHelper.SumAbsoluteDeltas(seriesList, pointIndex);
}
