/// <summary>
/// Converts angles between degrees and radians, multiplying by pi/180 or its inverse.
/// </summary>
internal struct AngleConversion
{
    internal static double DegreesToRadians(double degrees)
    {
        return 0.017453292519943295 * degrees;
    }

    internal static double RadiansToDegrees(double radians)
    {
        return 180 * radians / 3.1415926535897931;
    }
}
