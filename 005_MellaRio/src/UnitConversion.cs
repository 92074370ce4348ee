/*
 * Static helpers convert lengths between points and pixels, inches, millimetres, centimetres,
 * picas, twips and EMUs, and move values between integer and fractional fixed scales. Points are
 * the hub: screen pixel conversions pass through PointsToUnits or ToPoints with
 * DeviceSettings.ScreenDpi. Integer variants differ in rounding: some go through
 * ConversionUtils.RoundToInt, while others truncate toward zero with a cast, so the two kinds can
 * differ by one for the same input.
 */
using System;
using System.Drawing;

internal class UnitConversion
{
	private UnitConversion()
	{
	}

	public static double PointsToPixels(double A_0)
	{
		return UnitConversion.PointsToUnits(A_0, (double)DeviceSettings.ScreenDpi);
	}

	/// <summary>
	/// Points are 1/72 inch, so dividing by 72 gives inches and multiplying by units per inch gives
	/// the target; 36 points at 96 dpi gives 48.
	/// </summary>
	public static double PointsToUnits(double A_0, double A_1)
	{
		return A_0 / 72.0 * A_1;
	}

	public static int PointsToPixelsInt(double A_0)
	{
		return ConversionUtils.RoundToInt(UnitConversion.PointsToPixels(A_0));
	}

	public static int PointsToUnitsInt(double A_0, double A_1)
	{
		return ConversionUtils.RoundToInt(UnitConversion.PointsToUnits(A_0, A_1));
	}

	/// <summary>
	/// Rounds up, then raises the result to at least 1, so zero, negative or tiny sizes all give 1;
	/// 0.2 points at 96 dpi is about 0.27, which ceils to 1.
	/// </summary>
	public static int PointsToUnitsAtLeastOne(double A_0, double A_1)
	{
		return Math.Max((int)Math.Ceiling(UnitConversion.PointsToUnits(A_0, A_1)), 1);
	}

	public static double HundredthsMmToPoints(double A_0)
	{
		// Multiplies by points per hundredth of a millimetre; 2540 hundredths (one inch) gives about
		// 72 points.
		return A_0 * (UnitConversion.PointsPerMillimeter / 100.0);
	}

	public static int HundredthsMmToPointsInt(double A_0)
	{
		return ConversionUtils.RoundToInt(UnitConversion.HundredthsMmToPoints(A_0));
	}

	public static double PixelsToPoints(double A_0)
	{
		return UnitConversion.ToPoints(A_0, (double)DeviceSettings.ScreenDpi);
	}

	/// <summary>
	/// Inverse of PointsToUnits: 48 units at 96 per inch gives 36 points. A zero resolution gives
	/// infinity or NaN rather than an exception, since these are doubles.
	/// </summary>
	public static double ToPoints(double A_0, double A_1)
	{
		return A_0 / A_1 * 72.0;
	}

	/// <summary>
	/// Truncates rather than rounds: 1.5 units at 96 per inch is 22.5 twips, returned as 22.
	/// </summary>
	public static int ToTwipsInt(double A_0, double A_1)
	{
		return (int)(A_0 / A_1 * 1440.0);
	}

	/// <summary>
	/// Multiplies before dividing, then truncates: 10 moved from scale 3 to scale 4 is 13.33,
	/// returned as 13.
	/// </summary>
	public static int ScaleInt(double A_0, double A_1, double A_2)
	{
		return (int)(A_0 * A_2 / A_1);
	}

	public static double InchesToPoints(double A_0)
	{
		return A_0 * 72.0;
	}

	public static double MillimetersToPoints(double A_0)
	{
		return A_0 * 2.834645669291339;
	}

	public static double PointsToInches(double A_0)
	{
		return A_0 / 72.0;
	}

	public static double MmToPointsFactor(double A_0)
	{
		return A_0 * 2.834645669291339;
	}

	public static int CentimetersToTwipsInt(double A_0)
	{
		return (int)(A_0 * 56.69291338582678);
	}

	public static int MillimetersToPixelsInt(double A_0)
	{
		return ConversionUtils.RoundToInt(A_0 * DeviceSettings.ScreenDpi / 25.4);
	}

	public static double CentimetersToPoints(double A_0)
	{
		return A_0 * 28.34645669291339;
	}

	public static double PicasToPoints(double A_0)
	{
		return A_0 * 12.0;
	}

	public static int PercentOf240(int A_0)
	{
		return (int)((double)A_0 * 240.0 / 100.0);
	}

	public static double PointsToPicas(double A_0)
	{
		return A_0 / 12.0;
	}

	/// <summary>
	/// Truncates, so 10.75 points gives 21 half-points, and HalfPointsToPoints(21) returns 10.5; a
	/// round trip can lose almost half a point.
	/// </summary>
	public static int HalfPointsToInt(double A_0)
	{
		return (int)(A_0 * 2.0);
	}

	public static double HalfPointsToPoints(int A_0)
	{
		return A_0 / 2.0;
	}

	public static int EighthPointsToInt(double A_0)
	{
		return (int)(A_0 * 8.0);
	}

	public static double EighthPointsToPoints(int A_0)
	{
		return A_0 / 8.0;
	}

	public static int ScaleByTwoAndHalf(int A_0)
	{
		return (int)((double)A_0 * 2.5);
	}

	public static int PointsToTwips(double A_0)
	{
		return ConversionUtils.RoundToInt(A_0 * 20.0);
	}

	public static double TwipsToPoints(int A_0)
	{
		return A_0 / 20.0;
	}

	public static double TwipsDoubleToPoints(double A_0)
	{
		return A_0 / 20.0;
	}

	public static double TwipsToCentimeters(int A_0)
	{
		return A_0 / 56.69291338582678;
	}

	public static double PercentToFraction(int A_0)
	{
		return (double)A_0 / 240.0;
	}

	/// <summary>
	/// Goes from twips to points and then to rounded screen pixels; 300 twips is 15 points, which
	/// is 20 pixels at 96 dpi.
	/// </summary>
	public static int TwipsToPercentInt(int A_0)
	{
		return UnitConversion.PointsToPixelsInt(UnitConversion.TwipsToPoints(A_0));
	}

	public static int InchesToTwipsInt(double A_0)
	{
		return (int)(A_0 * 1440.0);
	}

	/// <summary>
	/// Integer division by EmuPerTwip truncates toward zero: 1905 gives 3, and 634 gives 0.
	/// </summary>
	public static int EmuToPointUnits(int A_0)
	{
		return A_0 / 635;
	}

	public static int PointUnitsToEmu(int A_0)
	{
		return (int)((double)A_0 * 635.0);
	}

	public static int PointsToEmu(double A_0)
	{
		return ConversionUtils.RoundToInt(A_0 * 12700.0);
	}

	public static double EmuToPoints(int A_0)
	{
		return (double)A_0 / 12700.0;
	}

	public static double EmuToInches(int A_0)
	{
		return A_0 / 914400.0;
	}

	/// <summary>
	/// Divides by EmuPerPoint, then converts to screen pixels; 12700 EMU is one point, about 1.33
	/// pixels at 96 dpi.
	/// </summary>
	public static float EmuToPixelsFloat(int A_0)
	{
		return (float)UnitConversion.PointsToPixels((double)A_0 / 12700.0);
	}

	public static double AngleToDegrees(int A_0)
	{
		return A_0 / 36000.00000000001;
	}

	/// <summary>
	/// Treats A_0 as thousandths of a point, with 72000 of them per inch, and scales by A_1 per
	/// inch; 72000 at 96 gives 96.
	/// </summary>
	public static float ApplyThousandthsScale(float A_0, float A_1)
	{
		return A_1 * A_0 / 72000f;
	}

	/// <summary>
	/// Computes A_0 * 96 / 72000 in float, so 720 gives 0.96.
	/// </summary>
	public static double PixelsToPointsDouble(int A_0)
	{
		return (double)UnitConversion.ApplyThousandthsScale((float)A_0, 96f);
	}

	/// <summary>
	/// Inverse of ApplyThousandthsScale: 96 at 96 per inch gives 72000.
	/// </summary>
	public static float RatioToThousandths(float A_0, float A_1)
	{
		return A_0 / A_1 * 72000f;
	}

	public static float PixelsToThousandths(float A_0)
	{
		return A_0 / 96f * 72000f;
	}

	public static Size ScaleSize(Size A_0, float A_1)
	{
		// Each dimension is converted on its own, and the int cast truncates the fractional part.
		return new Size((int)UnitConversion.RatioToThousandths((float)A_0.Width, A_1), (int)UnitConversion.RatioToThousandths((float)A_0.Height, A_1));
	}

	public static Size SizeToThousandths(Size A_0)
	{
		return new Size((int)UnitConversion.RatioToThousandths((float)A_0.Width, 96f), (int)UnitConversion.RatioToThousandths((float)A_0.Height, 96f));
	}

	public static int ThousandsToInt(float A_0)
	{
		return (int)(A_0 * 1000f);
	}

	public static float IntToThousandths(int A_0)
	{
		return (float)A_0 / 1000f;
	}

	public static int FiftiethsToInt(float A_0)
	{
		return (int)(A_0 * 50f);
	}

	public static float IntToFiftieths(int A_0)
	{
		return A_0 / 50f;
	}

	public static int FiveHundredthsToInt(float A_0)
	{
		return (int)(A_0 * 500f);
	}

	public static float IntToFiveHundredths(int A_0)
	{
		return A_0 / 500f;
	}

	/// <summary>
	/// Reads each integer as thousandths, so an X of 1500 becomes 1.5.
	/// </summary>
	public static RectangleF ToRectangleF(Rectangle A_0)
	{
		return new RectangleF(UnitConversion.IntToThousandths(A_0.X), UnitConversion.IntToThousandths(A_0.Y), UnitConversion.IntToThousandths(A_0.Width), UnitConversion.IntToThousandths(A_0.Height));
	}

	public static PointF ToPointF(Point A_0)
	{
		return new PointF(UnitConversion.IntToThousandths(A_0.X), UnitConversion.IntToThousandths(A_0.Y));
	}

	public static SizeF ToSizeF(Size A_0)
	{
		return new SizeF(UnitConversion.IntToThousandths(A_0.Width), UnitConversion.IntToThousandths(A_0.Height));
	}

	/// <summary>
	/// Casts truncate toward zero, so 1.9999 becomes 1999 rather than 2000.
	/// </summary>
	public static Rectangle ToRectangle(RectangleF A_0)
	{
		return new Rectangle(UnitConversion.ThousandsToInt(A_0.X), UnitConversion.ThousandsToInt(A_0.Y), UnitConversion.ThousandsToInt(A_0.Width), UnitConversion.ThousandsToInt(A_0.Height));
	}

	public static Point ToPoint(PointF A_0)
	{
		return new Point(UnitConversion.ThousandsToInt(A_0.X), UnitConversion.ThousandsToInt(A_0.Y));
	}

	public static float ThousandthsToPicas(int A_0)
	{
		return (float)A_0 / 1000f / 12f;
	}

	public static Color OpaqueColor(Color A_0)
	{
		return Color.FromArgb(255, (int)A_0.R, (int)A_0.G, (int)A_0.B);
	}

	/// <summary>
	/// Reads a 16.16 fixed-point value: 65536 gives 1.0, and 98304 gives 1.5.
	/// </summary>
	public static double FixedPointToDouble(int A_0)
	{
		return (double)A_0 / 65536.0;
	}

	/// <summary>
	/// Clamps to the bounds before scaling by 65536; the upper bound scales to exactly 2147483647,
	/// and 1.25 gives 81920.
	/// </summary>
	public static int ToFixedPoint(double A_0)
	{
		if (A_0 < -32768.99998474121)
		{
			A_0 = -32768.99998474121;
		}
		else if (A_0 > 32767.99998474121)
		{
			A_0 = 32767.99998474121;
		}
		return ConversionUtils.RoundToInt(A_0 * 65536.0);
	}

	public const double MaxFixedPointValue = 32767.99998474121;

	public const double MinFixedPointValue = -32768.99998474121;

	public const double MillimetersPerInch = 25.4;

	private const double PointsPerInch = 72.0;

	public const float PointScaleHundredths = 0.71999997f;

	public const float PointScaleThousandths = 0.072000004f;

	public const double InchToMillimeterRatio = 25.4;

	/// <summary>
	/// 72 points per inch divided by 25.4 millimetres per inch.
	/// </summary>
	private const double PointsPerMillimeter = 2.834645669291339;

	private const double PointsPerMillimeterAlt = 2.834645669291339;

	public const float CentimetersPerPoint = 0.28346458f;

	public const float MetersPerPoint = 0.028346457f;

	public const float ThousandthPointsFactor = 0.0028346458f;

	public const float CentimetersPerPointAlt = 0.28346458f;

	public const float MetersPerPointAlt = 0.028346457f;

	public const float PointScaleAlt = 0.71999997f;

	public const float PointScaleThousandthsAlt = 0.072000004f;

	private const double PointsPerCentimeter = 28.34645669291339;

	private const double PointsPerPica = 12.0;

	public const double TwipsPerPoint = 20.0;

	private const double TwipsPerInch = 1440.0;

	private const double TwipsPerCentimeter = 56.69291338582678;

	private const double TwipsPerPica = 240.0;

	public const float ScaleFactorFloat = 0.05f;

	public const double ScaleFactor = 0.05;

	public const double EmuPerPoint = 12700.0;

	/// <summary>
	/// EmuPerPoint times 72 points per inch.
	/// </summary>
	private const double EmuPerInch = 914400.0;

	private const double EmuPerMillimeter = 36000.00000000001;

	/// <summary>
	/// EmuPerPoint divided by TwipsPerPoint, that is 12700 / 20.
	/// </summary>
	private const double EmuPerTwip = 635.0;

	public const int ThousandthsScale = 1000;

	/// <summary>
	/// 72 points per inch times ThousandthsScale.
	/// </summary>
	private const int ThousandthPointsPerInch = 72000;

	public const int FiftiethsScale = 50;

	private const int FiveHundredthsScale = 500;

	public const double PageUnitBase = 1584.0;

	public const int PageUnitBaseThousandths = 1584000;
}
