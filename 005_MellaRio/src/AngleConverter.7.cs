/// <summary>
/// Converts angles between degrees and radians by scaling with pi over 180 or its inverse.
/// </summary>
internal struct AngleConverter
{
    internal static double ToRadians(double degrees)
    {
        return (0.017453292519943295d * degrees);
    }

    internal static double ToDegrees(double radians)
    {
        return ((180.0 * radians) / 3.1415926535897931);
    }
}
