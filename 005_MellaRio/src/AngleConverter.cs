using System;

internal partial struct AngleConverter
{
	internal static double DegreesToRadians(double degrees)
	{
		// This factor equals pi divided by 180.
		return 0.017453292519943295 * degrees;
	}

	internal static double RadiansToDegrees(double radians)
	{
		return 180.0 * radians / Math.PI;
	}
}
