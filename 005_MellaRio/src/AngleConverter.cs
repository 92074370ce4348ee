/*
 * Converts angles between degrees and radians: one way by a shared factor, the other by 180/π.
 */
using System;

internal partial struct AngleConverter
{
	internal static double DegreesToRadians(double degrees)
	{
		return AngleUnits.DegreesToRadians * degrees;
	}

	internal static double RadiansToDegrees(double radians)
	{
		return 180.0 * radians / Math.PI;
	}
}
