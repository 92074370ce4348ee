/// <summary>
/// Converts angles between degrees and radians by scaling with pi over 180.
/// </summary>
internal struct AngleConverter2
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
