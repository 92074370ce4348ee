/// <summary>
/// Angle helpers of the painters: an angle in degrees as radians, under the names they call it by.
/// </summary>
internal partial struct AngleMath
{
	internal static double agsk(double degrees)
	{
		return degrees * System.Math.PI / 180.0;
	}

	internal static double ToRadians(double degrees)
	{
		return agsk(degrees);
	}
}
