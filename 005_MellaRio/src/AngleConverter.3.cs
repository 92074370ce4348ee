/// <summary>
/// Static helpers that convert angles between degrees and radians, in both directions.
/// </summary>
internal struct AngleConverter
{
	internal static double ToRadians(double degrees)
	{
		return 0.017453292519943295 * degrees;
	}

	internal static double ToDegrees(double radians)
	{
		return 180.0 * radians / 3.1415926535897931;
	}
}
