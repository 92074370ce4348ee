/// <summary>AngleConverter's conversions under the names the 97-2003 geometry calls.</summary>
internal partial struct AngleConverter
{
	/// <summary>Radians as degrees.</summary>
	internal static double myp(double radians)
	{
		return ToDegrees(radians);
	}

	/// <summary>Degrees as radians.</summary>
	internal static double myo(double degrees)
	{
		return ToRadians(degrees);
	}
}
