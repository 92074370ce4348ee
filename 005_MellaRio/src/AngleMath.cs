/// <summary>
/// Angle helpers of the painters: an angle in degrees as radians (AngleConversion's), under the names they call it by.
/// </summary>
internal partial struct AngleMath
{
	internal static double agsk(double degrees)
	{
		return AngleConversion.DegreesToRadians(degrees);
	}

	internal static double ToRadians(double degrees)
	{
		return agsk(degrees);
	}
}
