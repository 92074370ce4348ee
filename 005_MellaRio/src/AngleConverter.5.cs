/*
 * Converts angles between degrees and radians; ToRadians multiplies by pi/180, so 180 becomes pi.
 */
using System;

internal struct AngleConverter
{
	internal static double ToRadians(double degrees)
	{
		return 0.017453292519943295 * degrees;
	}

	internal static double ToDegrees(double radians)
	{
		return 180.0 * radians / System.Math.PI;
	}
}
