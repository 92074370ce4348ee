/*
 * Converts angles between degrees and radians by scaling with pi over 180 or its inverse.
 */
using System;

internal class AngleConversion2
{
	private AngleConversion2()
	{
	}

	public static double ToRadians(double degrees)
	{
		return Math.PI / 180.0 * degrees;
	}

	public static double ToDegrees(double radians)
	{
		return 180.0 / Math.PI * radians;
	}
}
