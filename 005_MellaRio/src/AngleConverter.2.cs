using System;

internal partial struct AngleConverter
{
	/// <summary>
	/// The constant is π / 180.
	/// </summary>
	internal static double ToRadians(double A_0)
	{
		return 0.017453292519943295 * A_0;
	}

	internal static double ToDegrees(double A_0)
	{
		return 180.0 * A_0 / Math.PI;
	}
}
