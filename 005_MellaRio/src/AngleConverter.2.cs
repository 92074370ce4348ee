/*
 * Converts angles between degrees and radians; ToDegrees multiplies by 180 and divides by pi.
 */
using System;

internal partial struct AngleConverter
{
	internal static double ToRadians(double degrees)
	{
		return AngleUnits.DegreesToRadians * degrees;
	}

	internal static double ToDegrees(double radians)
	{
		return 180.0 * radians / Math.PI;
	}
}
